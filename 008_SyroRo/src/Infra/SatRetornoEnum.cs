/*
 * Names SAT outcomes as integer codes: two sentinel members sit at the bottom of the int range,
 * apart from operation codes 4 to 18.
 */
namespace SyroRo.Infra
{
    public enum SatRetornoEnum
    {
        /// <summary>
        /// Starting at int.MinValue keeps both sentinels clear of every SAT code.
        /// </summary>
        RetornoInvalido = int.MinValue,
        Timeout = int.MinValue + 1,

        #region Conforme Regras SAT

        AtivarSat = 4,
        ComunicarCertificadoICPBRASIl = 5,
        EnviarDadosVenda = 6,
        CancelarUltimaVenda = 7,
        ConsultarSat = 8,
        TesteFimAFim = 9,
        ConsultarStatusOperacional = 10,
        ConsultarNumeroSessao = 11,
        ConfigurarInterfaceRede = 12,
        AssociarAssinatura = 13,
        AtualizarSoftwareSat = 14,
        ExtrairLogs = 15,
        BloquearSat = 16,
        DesbloquearSat = 17,
        TrocarCodigoDeAtivacao = 18,

        #endregion Conforme Regras SAT
    }
}
