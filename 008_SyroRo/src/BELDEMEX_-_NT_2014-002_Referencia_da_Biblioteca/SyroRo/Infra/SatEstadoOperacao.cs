namespace SyroRo.Infra
{
    public enum SatEstadoOperacao
    {
        Desbloqueado = 0,
        Bloqueio_SEFAZ = 1,
        Bloqueio_Contribuinte = 2,
        Bloqueio_Autonomo = 3,
        Bloqueio_Para_Desativacao = 4
    }
}
