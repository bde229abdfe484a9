/*
 * Declares the higher-level SAT contract, which callers use instead of calling the DLL directly:
 * each operation takes a session number and returns a typed result object rather than the raw
 * string that the IDllSat methods return. The raw DLL stays reachable through _dll. Four settings
 * sit beside the operations: backup directory, session-return directory, a logging switch and the
 * text encoding.
 */
using System.Text;
using SyroRo.Infra;

namespace SyroRo.ComunicacaoDll
{
    public interface IComunicacaoSat
    {
        /// <summary>
        /// The underlying contract, whose methods return plain strings.
        /// </summary>
        IDllSat _dll { get; }
        string DiretorioCopiaSeguranca { get; set; }

        string DiretorioRetornoSessao { get; set; }

        SatRetornoBase AssociarAssinatura(int numeroSessao, string codigoAtivacao, string CNPJvalue,
                                          string assinaturaCNPJs);

        SatRetornoBase AtualizarSoftwareSat(int numeroSessao, string codigoAtivacao);

        SatRetornoBase BloquearSat(int numeroSessao, string codigoAtivacao);

        SatRetornoVendaCancelamento CancelarUltimaVenda(int numeroSessao, string chaveAcesso, string xmlParaCancelar);

        /// <summary>
        /// Takes two session numbers: one for this call's control and one to search for.
        /// </summary>
        SatRetornoBase ConsultarNumeroSessaoSat(int numeroSessaoControle, int numeroSessaoParaBusca);

        SatRetornoBase ConsultarNumeroSessaoSistema(int numeroSessao);

        SatRetornoBase ConsultarSat(int numeroSessao);

        SatRetornoConsultarStatusOperacional ConsultarStatusOperacional(int numeroSessao);

        SatRetornoBase DesbloquearSat(int numeroSessao, string codigoAtivacao);

        SatRetornoBase EnviarDadosVenda(int numeroSessao, string xmlDeVenda);

        SatRetornoExtrairLogs ExtrairLogs(int numeroSessao, string codigoAtivacao);
        bool LogHabilitado { get; set; }

        SatRetornoBase TesteFimAFim(int numeroSessao, string codigoAtivacao, string xmlTeste);

        Encoding TipoEncoding { get; set; }

        /// <summary>
        /// opcao selects the kind of code change; the new code is passed together with its
        /// confirmation.
        /// </summary>
        SatRetornoBase TrocarCodigoDeAtivacao(int numeroSessao, string codigoAtivacao, int opcao,
                                              string novoCodigoAtivacao, string confNovoCodigo);
    }
}
