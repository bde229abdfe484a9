using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using SyroRo.Infra;

namespace SyroRo.ComunicacaoDll
{
    /// <summary>
    /// Classe responsável pelas chamadas a camada de aplicação (Dll_SAT)
    /// </summary>
    public class ComunicacaoSatLocal : IComunicacaoSat
    {
        #region Propriedades
        private readonly string codigoDeAtivacao;
        /// <summary>
        /// The date, the encoding and the directories are static. Every instance and the static
        /// LogErro share them, and the instance properties below read and write these shared
        /// fields.
        /// </summary>
        private static DateTime dataComando;
        private static Encoding tipoEncoding;
        private static string diretorioCopiaSeguranca = "";
        private static string diretorioRetornoSessao = "";
        private static string diretorioLogs = "CopiaSeguranca\\";
        /// <summary>
        /// Only assigned in the constructor, either the injected wrapper or the native binding.
        /// </summary>
        public IDllSat _dll { get; private set; }

        /// <summary>
        /// Setting this on any instance changes the encoding for all instances and for LogErro.
        /// </summary>
        public Encoding TipoEncoding
        {
            get { return tipoEncoding; }
            set { tipoEncoding = value; }
        }

        /// <summary>
        /// Every log write rebuilds this path and the session path from dataComando, so a value set
        /// through these properties is replaced before the next file is written.
        /// </summary>
        public string DiretorioCopiaSeguranca
        {
            get { return diretorioCopiaSeguranca; }
            set
            {
                diretorioCopiaSeguranca = value;
            }
        }

        public string DiretorioRetornoSessao
        {
            get { return diretorioRetornoSessao; }
            set
            {
                diretorioRetornoSessao = value;
            }
        }

        /// <summary>
        /// Root of the session logs and of the search in ConsultarNumeroSessaoSistema. It is always
        /// kept ending in a backslash.
        /// </summary>
        public static string DiretorioLogs
        {
            get { return diretorioLogs; }
            set
            {
                // "Logs" and "Logs " both become "Logs\". Trimming applies only when the backslash
                // is missing. A null value throws from EndsWith.
                if (value.EndsWith(@"\"))
                    diretorioLogs = value;
                else
                    diretorioLogs = (value.Trim() + "\\");                
            }
        }

        /// <summary>
        /// Governs only the response log of calls that succeed. Failure paths write their files
        /// regardless of this flag.
        /// </summary>
        public bool LogHabilitado { get; set; }

        private System.Random Random;
        #endregion

        #region Construtor
        /// <summary>
        /// Cria um objeto da DLL local.
        /// </summary>
        /// <param name="codigoDeAtivacao">String contendo código de ativacão do estabelecimento.</param>
        /// <param name="dll">Objeto contendo o wraper da DLL do SAT.</param>
        public ComunicacaoSatLocal(string codigoDeAtivacao, IDllSat dll = null)
        {
            string mensagemErro = @"Não foi possível criar o objeto 'DLLSat', o código de ativação recebido está em branco ou é null";

            // An empty or null activation code is rejected before anything is stored.
            if (string.IsNullOrEmpty(codigoDeAtivacao)) { throw new ArgumentException(mensagemErro, "codigoDeAtivacao"); }
            
            // Without an injected wrapper, the native Sat.dll binding is used.
            if (dll == null)
                dll = new DllPadrao();

            mensagemErro =
                @"Não foi possível criar o objeto 'DllSat', o objeto recebido não é uma implementação válida da interface 'IDllSat'";

            if (dll == null) { throw new ArgumentException(mensagemErro, "dll"); }

            _dll = dll;
            this.codigoDeAtivacao = codigoDeAtivacao;
            // Resets the shared encoding for every existing instance. Encoding.Default depends on
            // the runtime: the ANSI code page on .NET Framework, UTF-8 on .NET Core.
            TipoEncoding = Encoding.Default;
            DiretorioCopiaSeguranca = "";
            LogHabilitado = true;
            Random = new System.Random(100);
        }
        #endregion

        #region Gerenciamento de arquivos
        /// <summary>
        /// Cria os diretoris de gravação de cópia de segurança e retorno da sessão
        /// </summary>
        private static bool CriarDiretoriosGravacao()
        {
            // The date is fixed on first use. After that it changes only where a command stamps
            // it, so commands that do not stamp it log into the folder of the last stamped date.
            if (dataComando == DateTime.MinValue)
            {
                dataComando = DateTime.Now;
            }


            // The backup path is always under CopiaSeguranca\ whatever DiretorioLogs holds, while
            // the session path follows DiretorioLogs. Both end in a yyyyMM folder holding one dd
            // folder per day.
            diretorioCopiaSeguranca = string.Format("CopiaSeguranca\\Xml_Sat\\{0:yyyy}{0:MM}\\{0:dd}", dataComando);
            diretorioRetornoSessao = string.Format(diretorioLogs + "Log_Sat\\{0:yyyy}{0:MM}\\{0:dd}", dataComando);

            // CreateDirectory does nothing for existing folders. Because of the &&, the session
            // folder is not created when the first result is false.
            return System.IO.Directory.CreateDirectory(diretorioCopiaSeguranca).Exists &&
                   System.IO.Directory.CreateDirectory(diretorioRetornoSessao).Exists;
        }

        /// <summary>
        /// Cria uma cópia da CF-e emitida
        /// </summary>
        /// <param name="nome">Comando utilizado para emitir o CPF-e</param>
        /// <param name="xmlCfe">XML da CFe emitida</param>
        private void LogCopiaSeguranca(string nome, string xmlCfe)
        {
            // WriteAllText overwrites, so a later copy with the same name replaces the earlier
            // one.
            if (CriarDiretoriosGravacao())
            {
                System.IO.File.WriteAllText(string.Format("{0}\\{1}.xml", DiretorioCopiaSeguranca, nome), xmlCfe, TipoEncoding);
            }
        }

        /// <summary>
        /// Armazena o retorno da execução de um comando
        /// </summary>
        /// <param name="numeroSessao">Número da sessão do comando</param>
        /// <param name="retornoDLL">Retorno do comando executado</param>
        private void LogSessao(Int32 numeroSessao, String retornoDLL)
        {
            if (CriarDiretoriosGravacao())
            {                
                // The session number is padded to six digits, so 123 becomes 000123.txt. A
                // repeated session number on the same day overwrites the earlier response.
                System.IO.File.WriteAllText(string.Format("{0}\\{1:000000}.txt", DiretorioRetornoSessao, numeroSessao), retornoDLL, TipoEncoding);
            }
        }

        /// <summary>
        /// Armazena o xml envio para a execução de um determinado comando
        /// </summary>
        /// <param name="numeroSessao">Número da sessão do comando</param>
        /// <param name="comando">Comando executado que consome o offline</param>
        /// <param name="dadosEnviados">XML de dados enviados</param>
        private void LogEnvio(Int32 numeroSessao, String comando, String dadosEnviados)
        {
            if (CriarDiretoriosGravacao())
            {
                // The sent XML is always written as UTF-8, unlike the other log files, which use
                // TipoEncoding.
                System.IO.File.WriteAllText(string.Format("{0}\\{1:000000}_envio_{2}.xml", DiretorioRetornoSessao, numeroSessao, comando), string.Format("{0}", dadosEnviados), Encoding.UTF8);
            }
        }

        /// <summary>
        /// Armazena o erro da execução de um determinado comando
        /// </summary>
        /// <param name="numeroSessao">Número da sessão do comando</param>
        /// <param name="comando">Comando executado que consome o offline</param>
        /// <param name="dadosEnviados">Xml contendo dados enviados</param>
        /// <param name="erro">Erro obtido</param>
        public static void LogErro(Int32 numeroSessao, String comando, String dadosEnviados, System.Exception erro)
        {
            // Being static, this reads the shared fields directly. The header date uses dd/MM/yyyy
            // with the invariant culture. A null erro throws at erro.ToString().
            if (CriarDiretoriosGravacao())
            {
                System.IO.File.WriteAllText(string.Format("{0}\\{1:000000}_erro_{2}.txt", diretorioRetornoSessao, numeroSessao, comando), string.Format("{0} - {1}\n\n\nDados:\n{2}", dataComando.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture), erro.ToString(), dadosEnviados), tipoEncoding);
            }
        }
        #endregion

        #region Execução de comandos

        /// <summary>
        /// Envia o XML de venda que tem como resultado a emisão e gravação de uma CF-e de venda
        /// </summary>
        /// <param name="numeroSessao">Número da sessão usado como referência na chamada do comando</param>
        /// <param name="xmlDeVenda">XML de venda (CF-e de venda)</param>
        /// <returns>Objeto contendo os dados retorno, podendo ser um objeto "SatRetornoVendaCancelamento" em caso de sucesso no envio e emissão do CF-e</returns>
        public SatRetornoBase EnviarDadosVenda(Int32 numeroSessao, String xmlDeVenda)
        {
            SatRetornoVendaCancelamento resultadoDecodificado = null;
            SatRetornoBase resultadoBase = null;
            string retornoDll = "";
            string mensagemErro = @"Não foi possível executar o comando, o 'xmlDeVenda' está em branco ou é null";

            // An empty XML is rejected before the device is called, so nothing is logged for it.
            if (String.IsNullOrEmpty(xmlDeVenda)) { throw new ArgumentException(mensagemErro, "xmlDeVenda"); }

            try
            {
                retornoDll = _dll.EnviarDadosVenda(numeroSessao, codigoDeAtivacao, xmlDeVenda);
                // The date is stamped after the device returns, so the response and the backup
                // land in the folder of the day the call finished.
                dataComando = DateTime.Now;
                // The raw response is saved before parsing, so it survives a parsing failure.
                if (LogHabilitado)
                    LogSessao(numeroSessao, retornoDll);

                resultadoBase = FactorySatRetorno.getInstanciaRetorno(retornoDll);
                resultadoDecodificado = resultadoBase as SatRetornoVendaCancelamento;

                // A successful sale keeps its CF-e under "AD" plus the access key. A SAT error, or
                // a response of another type, keeps the sent XML instead.
                if (resultadoDecodificado != null)
                {
                    if (!resultadoDecodificado.DeuErroSat)
                        LogCopiaSeguranca("AD" + resultadoDecodificado.ChaveConsulta, resultadoDecodificado.XmlCfe);
                    else
                        LogEnvio(numeroSessao, "EnviarDadosVenda", xmlDeVenda);
                }
                else
                {
                    LogEnvio(numeroSessao, "EnviarDadosVenda", xmlDeVenda);
                }                
            }
            catch (Exception ex)
            {
                // On any failure this writes the error, the sent XML and whatever response
                // arrived, whether or not LogHabilitado is set. The response is empty if the
                // device call itself threw. The exception is then wrapped with the session number.
                LogErro(numeroSessao, "EnviarDadosVenda", xmlDeVenda, ex);
                LogEnvio(numeroSessao, "EnviarDadosVenda", xmlDeVenda);
                LogSessao(numeroSessao, retornoDll);
                throw new SatException(numeroSessao, string.Format("Entre em contato com o suporte. Erro ao executar o comando 'EnviarDadosVenda':\r\n {0}", ex.Message), ex);
            }

            return resultadoBase;
        }

        /// <summary>
        /// Envia o XML contendo os dados de cancelamento para o Equipamento SAT, o SAT Fiscal fará a verificação dos dados e gerará o arquivo de CF-e de cancelamento
        /// </summary>
        /// <param name="numeroSessao">Número da sessão do comando</param>
        /// <param name="chaveAcesso">Chave de acesso do registro que será cancelado (CF-e-SAT que está sendo cancelado)</param>
        /// <param name="xmlParaCancelar">XML de dados para cancelamento - (CF-e de cancelamento)</param>
        /// <returns>Objeto contendo os dados retorno. Caso o equipamento SAT Fiscal tenha retornado 0 (zero), este objeto será do tipo 'SatRetornoVendaCancelamento'</returns>
        public SatRetornoVendaCancelamento CancelarUltimaVenda(Int32 numeroSessao, string chaveAcesso, string xmlParaCancelar)
        {
            string retornoDll = "";
            SatRetornoVendaCancelamento resultadoFinal = null;
            string msgErro = @"Não foi possível executar o comando, o 'xmlParaCanvelar' está em branco ou é null";

            // Only the XML is checked; chaveAcesso reaches the device unchecked.
            if (string.IsNullOrEmpty(xmlParaCancelar)) { throw new ArgumentException(msgErro, "xmlParaCanvelar"); }

            try
            {
                retornoDll = _dll.CancelarUltimaVenda(numeroSessao, codigoDeAtivacao, chaveAcesso, xmlParaCancelar);
                // Stamped after the device call, as in the sale, so cancel files go to the folder
                // of that day.
                dataComando = DateTime.Now;
                if (LogHabilitado)
                    LogSessao(numeroSessao, retornoDll);
                resultadoFinal = FactorySatRetorno.getInstanciaRetorno(retornoDll) as SatRetornoVendaCancelamento;

                // Cancellation copies are named "ADC" plus the access key.
                if (!resultadoFinal.DeuErroSat)
                    LogCopiaSeguranca("ADC" + resultadoFinal.ChaveConsulta, resultadoFinal.XmlCfe);
                else
                    LogEnvio(numeroSessao, "CancelarUltimaVenda", xmlParaCancelar);
            }
            catch (Exception ex)
            {
                // Same failure logging as the sale in a different order. The original exception is
                // kept as the inner exception.
                LogSessao(numeroSessao, retornoDll);
                LogEnvio(numeroSessao, "CancelarUltimaVenda", xmlParaCancelar);
                LogErro(numeroSessao, "CancelarUltimaVenda", xmlParaCancelar, ex);
                throw new SatException(numeroSessao, string.Format("Entre em contato com o suporte. Erro ao executar o comando 'CancelarUltimaVenda':\r\n {0}", ex.Message), ex);
            }

            return resultadoFinal;
        }

        /// <summary>
        /// Retorna informações sobre o Equipamento SAT
        /// </summary>
        /// <param name="numeroSessao">Número da sessão usado como referência na chamada do comando</param>
        /// <returns>Objeto contendo os dados retorno</returns>
        public SatRetornoBase ConsultarSat(Int32 numeroSessao)
        {
            string retornoDll = "";
            SatRetornoBase resultadoFinal = null;

            try
            {               
                // This command does not stamp dataComando, so its log goes to the folder of the
                // last stamped date.
                retornoDll = _dll.ConsultarSAT(numeroSessao);
                if (LogHabilitado)
                    LogSessao(numeroSessao, retornoDll);

                resultadoFinal = FactorySatRetorno.getInstanciaRetorno(retornoDll);
            }
            catch (Exception ex)
            {
                LogSessao(numeroSessao, retornoDll);
                LogErro(numeroSessao, "ConsultarSessaoSat", numeroSessao.ToString(), ex);
                // Rethrown unchanged, unlike sale, cancel and status, which wrap it in
                // SatException.
                throw;
            }

            return resultadoFinal;
        }

        /// <summary>
        /// Executa o teste fim a fim no Equipamento SAT
        /// </summary>
        /// <param name="numeroSessao">Número da sessão usado como referência na chamada do comando</param>
        /// <param name="codigoAtivacao">Código de ativação ou Assinatura da aplicação para o aplicativo comercial</param>
        /// <param name="xmlTeste">XML de venda (CF-e de venda)</param>
        /// <returns>Objeto contendo os dados retorno. Caso o equipamento SAT Fiscal tenha retornado 0 (zero), este objeto será do tipo 'TesteFimAFim'</returns>
        public SatRetornoBase TesteFimAFim(Int32 numeroSessao, string codigoAtivacao, string xmlTeste)
        {
            string retornoDll = "";
            SatRetornoBase resultadoFinal = null;

            try
            {                
                // Sends the activation code passed in, not the one given to the constructor.
                retornoDll = _dll.TesteFimAFim(numeroSessao, codigoAtivacao, xmlTeste);
                if (LogHabilitado)
                    LogSessao(numeroSessao, retornoDll);

                resultadoFinal = FactorySatRetorno.getInstanciaRetorno(retornoDll);
            }
            catch (Exception ex)
            {
                LogSessao(numeroSessao, retornoDll);
                LogErro(numeroSessao, "AtualizarSoftwareSAT", numeroSessao.ToString(), ex);
                throw;
            }

            return resultadoFinal;
        }

        /// <summary>
        /// Consulta o status operacional do equipamento SAT, retornando informações à respeito de seu funcionamento atual.
        /// </summary>
        /// <param name="numeroSessao">Número da sessão usado como referência na chamada do comando</param>
        /// <returns>Objeto contendo os dados retorno. Caso o equipamento SAT Fiscal tenha retornado 0 (zero), este objeto será do tipo 'SatRetornoConsultarStatusOperacional'</returns>
        public SatRetornoConsultarStatusOperacional ConsultarStatusOperacional(Int32 numeroSessao)
        {
            string retornoDll = "";
            SatRetornoConsultarStatusOperacional resultadoFinal = null;

            try
            {               
                retornoDll = _dll.ConsultarStatusOperacional(numeroSessao, this.codigoDeAtivacao);
                // Stamps the date, so this command moves later logs of unstamped commands into its
                // day folder.
                dataComando = DateTime.Now;
                if (LogHabilitado)
                    LogSessao(numeroSessao, retornoDll);

                // A response of any other type yields null rather than an exception.
                resultadoFinal = FactorySatRetorno.getInstanciaRetorno(retornoDll) as SatRetornoConsultarStatusOperacional;
            }
            catch (Exception ex)
            {
                LogSessao(numeroSessao, retornoDll);
                // Nothing is sent for this command, so the envio file is written empty.
                LogEnvio(numeroSessao, "ConsultarStatusOperacional", "");
                LogErro(numeroSessao, "ConsultarStatusOperacional", "", ex);
                throw new SatException(numeroSessao, string.Format("Entre em contato com o suporte. Erro ao executar o comando 'ConsultarStatusOperacional':\r\n {0}", ex.Message), ex);
            }

            return resultadoFinal;
        }

        /// <summary>
        /// Retorna os dados contidos no retorno de um comando executado anteriormente
        /// </summary>
        /// <param name="numeroSessao">Número da sessão a ser consultada (retornará informações sobre esta sessão)</param>
        /// <returns>Objeto contendo os dados retorno</returns>
        public SatRetornoBase ConsultarNumeroSessaoSistema(Int32 numeroSessao)
        {
            SatRetornoBase retornoConsulta = null;
            // Reads the locally saved response without asking the device. Session 42 is looked up
            // as 000042.txt anywhere below DiretorioLogs. Error and envio files carry other names
            // and never match.
            string nomeArquivo = string.Format("{0:000000}.txt", numeroSessao);
            // GetFiles throws when DiretorioLogs does not exist.
            string[] arquivosComNomeIndicado = System.IO.Directory.GetFiles(diretorioLogs, nomeArquivo, System.IO.SearchOption.AllDirectories);
            // With no saved file the result is null. With several, for example the same session on
            // different days, the last one GetFiles returns is read.
            if (arquivosComNomeIndicado.Count() > 0)
            {
                retornoConsulta = FactorySatRetorno.getInstanciaRetorno(System.IO.File.ReadAllText(arquivosComNomeIndicado.Last(), TipoEncoding));
            }

            return retornoConsulta;
        }

        /// <summary>
        /// Retorna os dados contidos no retorno de um comando executado anteriormente
        /// </summary>
        /// <param name="numeroSessaoControle">Número da sessão a que será usada como referência na execução do comando</param>
        /// <param name="numeroSessaoParaBusca">Número da sessão a ser consultada (retornará informações sobre esta sessão)</param>
        /// <returns>Objeto contendo os dados retorno</returns>
        public SatRetornoBase ConsultarNumeroSessaoSat(Int32 numeroSessaoControle, Int32 numeroSessaoParaBusca)
        {
            SatRetornoBase resultadoFinal = null;
            string retornoDll = "";

            try
            {                
                // The control number identifies this call and the searched number is only a
                // parameter. The response is therefore logged under the control number.
                retornoDll = _dll.ConsultarNumeroSessao(numeroSessaoControle, codigoDeAtivacao, numeroSessaoParaBusca);
                if (LogHabilitado)
                    LogSessao(numeroSessaoControle, retornoDll);
                    
                resultadoFinal = FactorySatRetorno.getInstanciaRetorno(retornoDll);
                if (resultadoFinal != null)
                {
                    // A recovered sale response saves its CF-e copy again, replacing any file
                    // already written under that name.
                    if (!resultadoFinal.DeuErroSat)
                    {
                        if (resultadoFinal is SatRetornoVendaCancelamento)
                        {
                            LogCopiaSeguranca("AD" + (resultadoFinal as SatRetornoVendaCancelamento).ChaveConsulta, (resultadoFinal as SatRetornoVendaCancelamento).XmlCfe);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogSessao(numeroSessaoControle, retornoDll);
                LogErro(numeroSessaoControle, "ConsultarSessaoSat", numeroSessaoParaBusca.ToString(), ex);
                throw;
            }
            return resultadoFinal;
        }

        /// <summary>
        /// Associa o equipamento SAT Fiscal com o software utilizado no estabelecimento comercial para geração dos arquivos XML de venda (CF-e de venda).
        /// </summary>
        /// <param name="numeroSessao">Número da sessão usado como referência na chamada do comando</param>
        /// <param name="codigoAtivacao">Código de ativação ou Assinatura da aplicação para o aplicativo comercial</param>
        /// <param name="CNPJvalue">CNPJ da empresa desenvolvedora e comercializadora do software utilizado no estabelecimento comercial</param>
        /// <param name="assinaturaCNPJs">Assinatura dos CNPJs</param>
        /// <returns>Objeto contendo os dados retorno. Caso o equipamento SAT Fiscal tenha retornado 0 (zero), este objeto será do tipo 'SatRetornoBase'</returns>
        public SatRetornoBase AssociarAssinatura(Int32 numeroSessao, string codigoAtivacao, string CNPJvalue, string assinaturaCNPJs)
        {
            string retornoDll = "";
            SatRetornoBase resultadoFinal = null;

            try
            {                
                // Sends the caller's activation code. On failure only the session number is logged
                // as the sent data.
                retornoDll = _dll.AssociarAssinatura(numeroSessao, codigoAtivacao, CNPJvalue, assinaturaCNPJs);
                if (LogHabilitado)
                {
                    LogSessao(numeroSessao, retornoDll);                    
                }

                resultadoFinal = FactorySatRetorno.getInstanciaRetorno(retornoDll);
            }
            catch (Exception ex)
            {
                LogSessao(numeroSessao, retornoDll);
                LogErro(numeroSessao, "AssociarAssinatura", numeroSessao.ToString(), ex);
                throw;
            }

            return resultadoFinal;
        }

        /// <summary>
        /// Comando utilizado para buscar por atualizações da Equipamento SAT Fiscal
        /// </summary>
        /// <param name="numeroSessao">Número da sessão usado como referência na chamada do comando</param>
        /// <param name="codigoAtivacao">Código de ativação ou Assinatura da aplicação para o aplicativo comercial</param>
        /// <returns>Objeto contendo os dados retorno. Caso o equipamento SAT Fiscal tenha retornado 0 (zero), este objeto será do tipo 'SatRetornoBase'</returns>
        public SatRetornoBase AtualizarSoftwareSat(Int32 numeroSessao, string codigoAtivacao)
        {
            string retornoDll = "";
            SatRetornoBase resultadoFinal = null;

            try
            {                
                // The caller supplies the activation code here and in the commands below; the
                // constructor's code is not used.
                retornoDll = _dll.AtualizarSoftwareSAT(numeroSessao, codigoAtivacao);
                if (LogHabilitado)
                {
                    LogSessao(numeroSessao, retornoDll);                    
                }

                resultadoFinal = FactorySatRetorno.getInstanciaRetorno(retornoDll);
            }
            catch (Exception ex)
            {
                LogSessao(numeroSessao, retornoDll);
                LogErro(numeroSessao, "AtualizarSoftwareSAT", numeroSessao.ToString(), ex);
                throw;
            }

            return resultadoFinal;
        }

        /// <summary>
        /// Comando utilizado para extrair os arquivos de Logs e Backup do Equipamento SAT Fiscal
        /// </summary>
        /// <param name="numeroSessao">Número da sessão usado como referência na chamada do comando</param>
        /// <param name="codigoAtivacao">Código de ativação ou Assinatura da aplicação para o aplicativo comercial</param>
        /// <returns>Objeto contendo os dados retorno. Caso o equipamento SAT Fiscal tenha retornado 0 (zero), este objeto será do tipo 'SatRetornoExtrairLogs'</returns>
        public SatRetornoExtrairLogs ExtrairLogs(Int32 numeroSessao, string codigoAtivacao)
        {
            string retornoDll = "";
            SatRetornoExtrairLogs resultadoFinal = null;

            try
            {
                retornoDll = _dll.ExtrairLogs(numeroSessao, codigoAtivacao);
                if (LogHabilitado)
                {
                    LogSessao(numeroSessao, retornoDll);
                    
                }
                    
                // A response of any other type yields null rather than an exception.
                resultadoFinal = FactorySatRetorno.getInstanciaRetorno(retornoDll) as SatRetornoExtrairLogs;
            }
            catch (Exception ex)
            {
                LogSessao(numeroSessao, retornoDll);
                LogErro(numeroSessao, "ExtrairLogs", numeroSessao.ToString(), ex);
                throw;
            }

            return resultadoFinal;
        }

        /// <summary>
        /// Comando utilizado para bloquear a comunicação com o equipamento SAT Fiscal
        /// </summary>
        /// <param name="numeroSessao">Número da sessão usado como referência na chamada do comando</param>
        /// <param name="codigoAtivacao">Código de ativação ou Assinatura da aplicação para o aplicativo comercial</param>
        /// <returns>Objeto contendo os dados retorno. Caso o equipamento SAT Fiscal tenha retornado 0 (zero), este objeto será do tipo 'SatRetornoBase'</returns>
        public SatRetornoBase BloquearSat(Int32 numeroSessao, string codigoAtivacao)
        {
            string retornoDll = "";
            SatRetornoBase resultadoFinal = null;

            try
            {
                // Block, unblock and code change all follow the same pattern: the response is
                // logged when enabled, and on failure it is logged anyway before rethrowing.
                retornoDll = _dll.BloquearSAT(numeroSessao, codigoAtivacao);
                if (LogHabilitado)
                {
                    LogSessao(numeroSessao, retornoDll);
                    
                }

                resultadoFinal = FactorySatRetorno.getInstanciaRetorno(retornoDll);
            }
            catch (Exception ex)
            {
                LogSessao(numeroSessao, retornoDll);
                LogErro(numeroSessao, "BloquearSAT", numeroSessao.ToString(), ex);
                throw;
            }

            return resultadoFinal;
        }

        /// <summary>
        /// Comando utilizado para desbloquear a comunicação com o equipamento SAT Fiscal.
        /// </summary>
        /// <param name="numeroSessao">Número da sessão usado como referência na chamada do comando</param>
        /// <param name="codigoAtivacao">Código de ativação ou Assinatura da aplicação para o aplicativo comercial</param>
        /// <returns>Objeto contendo os dados retorno. Caso o equipamento SAT Fiscal tenha retornado 0 (zero), este objeto será do tipo 'SatRetornoBase'</returns>
        public SatRetornoBase DesbloquearSat(Int32 numeroSessao, string codigoAtivacao)
        {
            string retornoDll = "";
            SatRetornoBase resultadoFinal = null;

            try
            {
                retornoDll = _dll.DesbloquearSAT(numeroSessao, codigoAtivacao);
                if (LogHabilitado)
                    LogSessao(numeroSessao, retornoDll);

                resultadoFinal = FactorySatRetorno.getInstanciaRetorno(retornoDll);
            }
            catch (Exception ex)
            {
                LogSessao(numeroSessao, retornoDll);
                LogErro(numeroSessao, "DesbloquearSat", numeroSessao.ToString(), ex);
                throw;
            }

            return resultadoFinal;
        }

        /// <summary>
        /// Comando utilizado para trocar o código de ativação do Equipamento SAT
        /// </summary>
        /// <param name="numeroSessao">Número da sessão usado como referência na chamada do comando</param>
        /// <param name="codigoAtivacao">Código de ativação ou Assinatura da aplicação para o aplicativo comercial</param>
        /// <param name="opcao">Código de Opções para Troca de Código de Ativação</param>
        /// <param name="novoCodigoAtivacao">Novo Código de Ativação ou Assinatura Opção 1</param>
        /// <param name="confNovoCodigo">Nova Assinatura Opção 2</param>
        /// <returns>Objeto contendo os dados retorno</returns>
        public SatRetornoBase TrocarCodigoDeAtivacao(Int32 numeroSessao, string codigoAtivacao, int opcao, string novoCodigoAtivacao, string confNovoCodigo)
        {
            string retornoDll = "";
            SatRetornoBase resultadoFinal = null;

            try
            {
                // The code stored at construction is readonly and is not changed here. Sale,
                // cancel and status calls keep sending it.
                retornoDll = _dll.TrocarCodigoDeAtivacao(numeroSessao, codigoAtivacao, opcao, novoCodigoAtivacao, confNovoCodigo);
                if (LogHabilitado)
                    LogSessao(numeroSessao, retornoDll);

                resultadoFinal = FactorySatRetorno.getInstanciaRetorno(retornoDll);
            }
            catch (Exception ex)
            {
                LogSessao(numeroSessao, retornoDll);
                LogErro(numeroSessao, "TrocarCodigoDeAtivacao", numeroSessao.ToString(), ex);
                throw;
            }
            return resultadoFinal;
        }
        #endregion

        #region Gerar Numeros de Sessao
        /// <summary>
        /// Returns the next session number and persists it in a per-machine file. No file or
        /// unreadable content (-1) gives 100000, 100041 gives 100042, and anything above 999999
        /// restarts at 100000.
        /// </summary>
        public static int GerarNumeroSessao()
        {
            // The read has already emptied the file, which holds nothing until the write below
            // succeeds. A failure in between makes the next call start again at 100000.
            int novoCodigo = lerUltimoCodigo();

            try
            {
                if (novoCodigo == -1)
                    novoCodigo = 100000;
                else if (novoCodigo > 999999)
                    novoCodigo = 100000;
                else
                    novoCodigo++;

                gravarUltimoCodigo(novoCodigo);
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possivel gerar o numero de sessão", ex);
            }

            return novoCodigo;
        }

        /// <summary>
        /// A relative path, so it resolves against the current working directory. Dots and spaces
        /// are removed from the machine name.
        /// </summary>
        private static string _NomeArquivoCodigo = "ultimoCodigo_" + Environment.MachineName.Replace(".", "").Replace(" ", "") + ".txt";

        /// <summary>
        /// Reads the first line, then truncates the file. An empty or non-numeric value gives -1.
        /// FileShare.None makes an open by another process fail while this one holds the file, and
        /// that failure is rethrown wrapped.
        /// </summary>
        public static int lerUltimoCodigo()
        {
            int ultimoCodigoGerado = -1;

            try
            {
                using (System.IO.FileStream stream = System.IO.File.Open(_NomeArquivoCodigo, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None))
                {
                    System.IO.StreamReader sr = new System.IO.StreamReader(stream);
                    if (!System.IO.File.Exists(_NomeArquivoCodigo))
                        ultimoCodigoGerado = -1;
                    else
                    {
                        string codigo = sr.ReadLine();
                        // Truncating after the read lets gravarUltimoCodigo, which does not
                        // truncate, write into an empty file.
                        stream.Seek(0, System.IO.SeekOrigin.Begin);
                        stream.SetLength(0);

                        if (string.IsNullOrEmpty(codigo))
                            ultimoCodigoGerado = -1;
                        else if (!int.TryParse(codigo, out ultimoCodigoGerado))
                            ultimoCodigoGerado = -1;
                    }
                    sr.Dispose();
                }
            }

            catch (Exception ex)
            {
                throw new Exception("Não foi possivel gerar o numero de sessão", ex);
            }

            return ultimoCodigoGerado;
        }

        /// <summary>
        /// Opens without truncating and writes from the start, so it relies on lerUltimoCodigo
        /// having emptied the file. Otherwise a shorter number would leave the tail of the old one
        /// behind.
        /// </summary>
        public static void gravarUltimoCodigo(int codigo)
        {
            int ultimoCodigoGerado = codigo;

            try
            {
                using (System.IO.FileStream stream = System.IO.File.Open(_NomeArquivoCodigo, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None))
                {
                    System.IO.StreamWriter sw = new System.IO.StreamWriter(stream);
                    sw.WriteLine(ultimoCodigoGerado.ToString());
                    sw.Dispose();
                }
            }

            catch (Exception ex)
            {
                throw new Exception("Não foi possivel gravar o numero de sessão", ex);
            }
        }
        #endregion
    }

    /// <summary>
    /// Classe responsável por encapsular o chamado das funções para consulto o (arquivo 'sat.dll')
    /// </summary>
    public class DllPadrao : DllBaseSat, IDllSat
    {
        /// <summary>
        /// Binds the functions exported by Sat.dll using cdecl and ANSI strings. Each native call
        /// returns a pointer that is passed to tratarRetorno to obtain the string given back to the
        /// caller.
        /// </summary>
        private const string _DLLNAME = "Sat.dll";

        #region DllRetorno
        /// <summary>
        /// ativar um Equipamento SAT e enviar os dados do emitente (selo da receita) para que seja configurada a 
        /// interface de rede do mesmo. A interface criada é usada na impressão do QrCode no espelho do 
        /// extrato de venda, espelho do extrato de cancelamento e nos comandos de consultas efetuadas no 
        /// Equipamento SAT
        /// </summary>
        [DllImport(_DLLNAME, EntryPoint = "AtivarSAT", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr AtivarSAT(Int32 numeroSessao, Int32 subComando, String codigoDeAtivacao, String CNPJ, Int32 cUF);

        /// <summary>
        /// Envio do XML de Venda para o Equipamento SAT
        /// </summary>
        [DllImport(_DLLNAME, EntryPoint = "EnviarDadosVenda", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr EnviarDadosVenda(Int32 numeroSessao, String codigoDeAtivacao, String dadosVenda);

        /// <summary>
        /// Envio do XML contendo os dados de cancelamento para o Equipamento SAT. O SAT fará a verificação dos 
        /// dados e gerará o arquivo CF-e de cancelamento
        /// </summary>
        [DllImport(_DLLNAME, EntryPoint = "CancelarUltimaVenda", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CancelarUltimaVenda(Int32 numeroSessao, String codigoDeAtivacao, String chave, String dadosCancelamento);

        /// <summary>
        /// ConsultarSAT - Esta função retorna informações sobre o status do Equipamento SAT. Em caso de 
        /// não-resposta do Equipamento SAT, o aplicativo comercial deve assumir que o Equipamento SAT esteja 
        /// inacessível para as operações subsequentes de venda.
        /// Essa consulta de status pode ser utilizada para fornecer as informações do Anexo IV ou Espelho 
        /// SAT para impressão da Declaração Simplificada do Usuário (atualmente “Informe de 
        /// Rendimentos”)
        /// </summary>
        [DllImport(_DLLNAME, EntryPoint = "ConsultarSAT", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr ConsultarSAT(Int32 numeroSessao);

        /// <summary>
        /// A função TesteFimAFim permite testar a comunicação entre todos os módulos de um equipamento SAT, 
        /// a impressora, periférico de cópia de segurança e o processador fiscal, desde a geração do CF-e pela 
        /// aplicação até a gravação no meio de armazenamento, a impressão em uma impressora chamada pelo SAT 
        /// e a comunicação com o servidor da SEFAZ para verificação da validade do CPF-e.
        /// </summary>
        [DllImport(_DLLNAME, EntryPoint = "TesteFimAFim", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr TesteFimAFim(Int32 numeroSessao, String codigoDeAtivacao, String dadosVenda);
        
        /// <summary>
        /// ConsultarStatusOperacional - Consulta o status operacional do equipamento SAT, retornando informações à respeito de 
        /// seu funcionamento atual.
        /// Destina-se a ser utilizada na interface do Equipamento SAT, como apoio para o técnico verificar o 
        /// funcionamento do equipamento.
        /// O aplicativo de automação comercial não deve utilizar, necessariamente, esta função para determinar se 
        /// o Equipamento SAT está disponível, visto que o status DESBLOQUEADO ou BLOQUEADO pode oscilar a 
        /// qualquer momento.
        /// Caso o Equipamento SAT atinja seu limite de documentos emitidos, ele será bloqueado. Caso o 
        /// Equipamento SAT não esteja disponível, a função ConsultarSAT deve ser utilizada para verificar sua 
        /// disponibilidade, ou o aplicativo comercial deve tratar o retorno do SAT de uma chamada de qualquer 
        /// função, pois esta, quando retornar uma resposta, será conclusiva.
        /// </summary>
        [DllImport(_DLLNAME, EntryPoint = "ConsultarStatusOperacional", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr ConsultarStatusOperacional(Int32 numeroSessao, String codigoDeAtivacao);

        /// <summary>
        /// ConsultarNumeroSessao - Esta função retorna a resposta do comando / TIPO DE RETORNO executado pelo Equipamento 
        /// SAT que tenha o número de sessão indicado em “NUMERO_SESSAO_RETORNO”.
        /// </summary>
        [DllImport(_DLLNAME, EntryPoint = "ConsultarNumeroSessao", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr ConsultarNumeroSessao(Int32 numeroSessaoControle, String codigoDeAtivacao, Int32 numeroSessaoConsulta);

        /// <summary>
        ///  AssociarAssinatura - Associa o Equipamento SAT com a aplicação comercial utilizada no processo de venda.
        /// </summary>
        [DllImport(_DLLNAME, EntryPoint = "AssociarAssinatura", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr AssociarAssinatura(Int32 numeroSessao, String codigoDeAtivacao, String CNPJvalue, String assinaturaCNPJs);

        /// <summary>
        /// AtualizarSoftwareSAT - Esta função busca atualizações, caso a impressora esteja configurada para tal, e caso exista alguma 
        /// atualização baixa para o Equipamento SAT, o mesmo será atualizado e será fechada a sessão em curso.
        /// Portanto, um novo número de sessão deve ser gerado pelo subsistema de automação comercial para a 
        /// sessão imediatamente subseqüente.
        /// Para realizar esse procedimento, a impressora do Equipamento SAT neste momento deverá estar 
        /// conectada a Internet de forma a permitir o recebimento da atualização.
        /// Essa função poderá também atualizar as configurações predefinidas do Equipamento SAT e, quando 
        /// aplicável (Leiaute 1.1 ou posterior), atualizar também as configurações referentes ao leiaute de 
        /// impressão do CF-e de venda ou CF-e de cancelamento.
        /// A aplicação comercial não deverá utilizar, necessariamente, esta função para determinar se a 
        /// impressora do Equipamento SAT está conectada ou não a Internet para verificar a existência de novas 
        /// versões de atualização para o Equipamento SAT. Os técnicos do Equipamento SAT poderão utilizar 
        /// esta facilidades através do acesso da interface do Equipamento SAT.
        /// </summary>
        [DllImport(_DLLNAME, EntryPoint = "AtualizarSoftwareSAT", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr AtualizarSoftwareSAT(Int32 numeroSessao, String codigoDeAtivacao);

        /// <summary>
        /// ExtrairLogs - Esta função extrai um arquivo compactado contendo os arquivos de logs LG* e backup do arquivo chaveRecuperação.dat, 
        /// usados na recuperação do Equipamento SAT. Esse arquivo será posicionado no subdiretório 
        /// “..\satfiscal\logs” e poderá ser utilizado por técnico autorizado ou pelo próprio SAT Fiscal.
        /// </summary>
        [DllImport(_DLLNAME, EntryPoint = "ExtrairLogs", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr ExtrairLogs(Int32 numeroSessao, String codigoDeAtivacao);

        /// <summary>
        /// BloquearSAT - Esta função bloqueia a comunicação com o Equipamento SAT, fazendo com que o equipamento não responda 
        /// mais ao aplicativo de automação comercial.
        /// Toda vez que o aplicativo de automação comercial iniciar a comunicação com o Equipamento SAT, será 
        /// apenas necessário executar a função DesbloquearSAT para liberar o equipamento a responder a todas 
        /// as funções.
        /// </summary>
        [DllImport(_DLLNAME, EntryPoint = "BloquearSAT", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr BloquearSAT(Int32 numeroSessao, String codigoDeAtivacao);

        /// <summary>
        /// DesbloquearSAT - Esta função desbloqueia a comunicação com o Equipamento SAT, sendo que as sessões de comunicação
        /// deste aplicativo de automação comercial devem ser iniciadas com essa função a menos que já tenha sido executada a função 
        /// “BloquearSAT”.
        /// Ao ser executada a função “DesbloquearSAT”, o Equipamento SAT verifica se a impressão de lançamentos
        /// está ativa, imprimindo o conteúdo caso o status da impressão seja Ligado. Caso o status da impressão esteja 
        /// inativo, a função “DesbloquearSAT” verifica se existem documentos para serem impressos. Se existirem 
        /// quaisquer documentos, então o status da impressão será ativado automaticamente e os documentos serão
        /// impressos.
        /// A função pode ser utilizada para ativar a impressão de lançamentos caso o aplicativo de automação 
        /// comercial não necessite da impressão de lançamentos.
        /// </summary>
        [DllImport(_DLLNAME, EntryPoint = "DesbloquearSAT", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr DesbloquearSAT(Int32 numeroSessao, String codigoDeAtivacao);        

        /// <summary>
        ///TrocarCodigoDeAtivacao - Esta função altera o código de ativação para cada Equipamento SAT. Esse código é utilizado para 
        ///proteção dos dados e acesso aos comandos de Itens 6, 7, 8, 12, 13 e 14.  Deve ser alterado em caso de 
        ///suspeita de quebra de sigilo.
        /// </summary>
        [DllImport(_DLLNAME, EntryPoint = "TrocarCodigoDeAtivacao", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr TrocarCodigoDeAtivacao(Int32 numeroSessao, String codigoDeAtivacao, Int32 opcao, String novoCodigo, String confNovoCodigo);
        #endregion

        #region Interface com a DLL
        string IDllSat.EnviarDadosVenda(Int32 numeroSessao, String codigoDeAtivacao, String dadosVenda)
        {
            // Only sale data has its accents stripped and goes through ConverterToUTF8 before the
            // call. Cancellation and end-to-end test XML are passed unchanged.
            return tratarRetorno(DllPadrao.EnviarDadosVenda(numeroSessao, codigoDeAtivacao, ConverterToUTF8(retiraAcentos(dadosVenda))));
        }

        string IDllSat.CancelarUltimaVenda(Int32 numeroSessao, String codigoDeAtivacao, String chave, String dadosCancelamento)
        {
            return tratarRetorno(DllPadrao.CancelarUltimaVenda(numeroSessao, codigoDeAtivacao, chave, dadosCancelamento));
        }

        string IDllSat.ConsultarSAT(Int32 numeroSessao)
        {
            return tratarRetorno(DllPadrao.ConsultarSAT(numeroSessao));
        }

        string IDllSat.TesteFimAFim(Int32 numeroSessao, String codigoDeAtivacao, String dadosVenda)
        {
            return tratarRetorno(DllPadrao.TesteFimAFim(numeroSessao, codigoDeAtivacao, dadosVenda));
        }

        string IDllSat.ConsultarStatusOperacional(Int32 numeroSessao, String codigoDeAtivacao)
        {
            return tratarRetorno(DllPadrao.ConsultarStatusOperacional(numeroSessao, codigoDeAtivacao));
        }

        string IDllSat.ConsultarNumeroSessao(Int32 numeroSessaoControle, String codigoDeAtivacao, Int32 numeroSessaoConsulta)
        {
            return tratarRetorno(DllPadrao.ConsultarNumeroSessao(numeroSessaoControle, codigoDeAtivacao, numeroSessaoConsulta));
        }

        string IDllSat.ConsultarInterfaceDeRede(Int32 numeroSessao, String codigoDeAtivacao, String dadosConfiguracao)
        {            
            // Not available through this binding; callers always get NotSupportedException.
            throw new NotSupportedException();
        }

        string IDllSat.AssociarAssinatura(Int32 numeroSessao, String codigoDeAtivacao, String CNPJvalue, String assinaturaCNPJs)
        {
            return tratarRetorno(DllPadrao.AssociarAssinatura(numeroSessao, codigoDeAtivacao, CNPJvalue, assinaturaCNPJs));
        }

        string IDllSat.AtualizarSoftwareSAT(Int32 numeroSessao, String codigoDeAtivacao)
        {
            return tratarRetorno(DllPadrao.AtualizarSoftwareSAT(numeroSessao, codigoDeAtivacao));
        }

        string IDllSat.ExtrairLogs(Int32 numeroSessao, String codigoDeAtivacao)
        {
            return tratarRetorno(DllPadrao.ExtrairLogs(numeroSessao, codigoDeAtivacao));
        }

        string IDllSat.BloquearSAT(Int32 numeroSessao, String codigoDeAtivacao)
        {
            return tratarRetorno(DllPadrao.BloquearSAT(numeroSessao, codigoDeAtivacao));
        }

        string IDllSat.DesbloquearSAT(Int32 numeroSessao, String codigoDeAtivacao)
        {
            return tratarRetorno(DllPadrao.DesbloquearSAT(numeroSessao, codigoDeAtivacao));
        }

        string IDllSat.TrocarCodigoDeAtivacao(Int32 numeroSessao, String codigoDeAtivacao, Int32 opcao, String novoCodigo, String confNovoCodigo)
        {
            return tratarRetorno(DllPadrao.TrocarCodigoDeAtivacao(numeroSessao, codigoDeAtivacao, opcao, novoCodigo, confNovoCodigo));
        }
        #endregion
    }
}
