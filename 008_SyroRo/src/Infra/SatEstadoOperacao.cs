/*
 * Lists lock states 0 to 4. The lowercase members are aliases with the same values, so either
 * spelling yields identical numbers.
 */
namespace SyroRo.Infra
{
    public enum eEstadoOperacao
    {
        Desbloqueado = 0,
        Bloqueio_SEFAZ = 1,
        Bloqueio_Contribuinte = 2,
        Bloqueio_Autonomo = 3,
        Bloqueio_Para_Desativacao = 4,

        // grafias usadas por 006 (ntSat.AlertaSatBloqueado)
        desbloqueado = Desbloqueado,
        bloqueio_sefaz = Bloqueio_SEFAZ,
        bloqueio_contribuinte = Bloqueio_Contribuinte,
        bloqueio_autonomo = Bloqueio_Autonomo,
        para_desativacao = Bloqueio_Para_Desativacao
    }
}
