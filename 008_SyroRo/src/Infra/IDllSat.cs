/*
 * Describes the DLL's own calls. Each takes the session number first and returns the DLL's answer
 * as a string. Most also take the activation code.
 */
namespace SyroRo.Infra
{
    /// <summary>
    ///     Interface que describe os metodos oficias da DLL do CF-e-SAT
    /// </summary>
    public interface IDllSat
    {
        string EnviarDadosVenda(int numeroSessao, string codigoDeAtivacao, string dadosVenda);

        string CancelarUltimaVenda(int numeroSessao, string codigoDeAtivacao, string chave, string dadosCancelamento);

        /// <summary>
        /// ConsultarSAT is the only call here without an activation code.
        /// </summary>
        string ConsultarSAT(int numeroSessao);

        string TesteFimAFim(int numeroSessao, string codigoDeAtivacao, string dadosVenda);

        string ConsultarStatusOperacional(int numeroSessao, string codigoDeAtivacao);

        /// <summary>
        /// cNumeroDeSessao is a second session number, separate from the one that identifies this
        /// call.
        /// </summary>
        string ConsultarNumeroSessao(int numeroSessao, string codigoDeAtivacao, int cNumeroDeSessao);

        /// <summary>
        /// The network configuration is passed as a string in dadosConfiguracao.
        /// </summary>
        string ConsultarInterfaceDeRede(int numeroSessao, string codigoDeAtivacao, string dadosConfiguracao);

        string AssociarAssinatura(int numeroSessao, string codigoDeAtivacao, string CNPJvalue, string assinaturaCNPJs);

        string AtualizarSoftwareSAT(int numeroSessao, string codigoDeAtivacao);

        string ExtrairLogs(int numeroSessao, string codigoDeAtivacao);

        string BloquearSAT(int numeroSessao, string codigoDeAtivacao);

        string DesbloquearSAT(int numeroSessao, string codigoDeAtivacao);

        /// <summary>
        /// The new code and its confirmation are separate arguments.
        /// </summary>
        string TrocarCodigoDeAtivacao(int numeroSessao, string codigoDeAtivacao, int opcao, string novoCodigo,
                                      string confNovoCodigo);

        string ConsultarUltimaSessaoFiscal(int numeroSessao, string codigoDeAtivacao);
    }
}
