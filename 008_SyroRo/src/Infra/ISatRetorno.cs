/*
 * Read-only view of a SAT call's outcome: codes, messages, error flags and the raw DLL string.
 */
namespace SyroRo.Infra
{
    public interface ISatRetorno
    {
        int NumeroSessao { get; }
        string CodigoRetornoEEEEEE { get; }
        string MensagemRetorno { get; }
        string CodigoSEFAZ { get; }
        string MensagemSEFAZ { get; }
        bool DeuErroSat { get; }
        bool DeuErroAplicacao { get; }
        bool AltertaSEFAZ { get; }
        string RetornoDLL { get; }
    }
}
