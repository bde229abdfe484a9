/*
 * Wraps a SAT device library behind IComunicacaoSat. Each public command calls the IDllSat held in
 * _dll, writes the raw reply to a per-session log file and turns it into a typed result through
 * FactorySatRetorno. A sale or cancellation reply without error also has its XML saved as a backup
 * copy. A reply whose code ends in 098 triggers one delayed query of the last fiscal session. Log
 * folders, encoding and the command date are static fields, so all instances in the process share
 * them. Session numbers come from a per-machine counter file guarded by a named mutex, read first
 * and then rewritten.
 */
namespace SyroRo.ComunicacaoDll
{
    using SyroRo.Infra;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;

    public class ComunicacaoSatLocal : IComunicacaoSat
    {
        /// <summary>
        /// Sent with the sale, cancellation, status, session-lookup and retry calls; the other
        /// commands use the activation code passed to them instead.
        /// </summary>
        private readonly string codigoDeAtivacao;
        /// <summary>
        /// Reassigned by CriarDiretoriosGravacao before every log write, so a value set through
        /// DiretorioCopiaSeguranca lasts only until the next write.
        /// </summary>
        private static string diretorioCopiaSeguranca = "";
        /// <summary>
        /// Picks the day folders. It is set to the current time after sale, cancellation and status
        /// calls, and on first use if still MinValue, so other commands write into the folder of
        /// the last such call.
        /// </summary>
        private static DateTime dataComando;
        /// <summary>
        /// Root for the session logs and also the root searched by ConsultarNumeroSessaoSistema;
        /// the DiretorioLogs setter keeps it ending in a backslash.
        /// </summary>
        private static string diretorioLogs = @"CopiaSeguranca\";
        private Random Random;
        private static Encoding tipoEncoding;
        private static string diretorioRetornoSessao = "";
        /// <summary>
        /// Also used as the mutex name, so all processes on one machine share one sequence. Dots
        /// and spaces are stripped from the machine name: "PDV 01.loja" gives
        /// "ultimoCodigo_PDV01loja.txt".
        /// </summary>
        private static string _NomeArquivoCodigo = "ultimoCodigo_" + Environment.MachineName.Replace(".", "").Replace(" ", "") + ".txt";

        /// <summary>
        /// Falls back to DllPadrao when no library is given. Encoding and backup folder are static,
        /// so building an instance also resets them to Encoding.Default and "" for every existing
        /// instance.
        /// </summary>
        public ComunicacaoSatLocal(string codigoDeAtivacao, IDllSat dll = null)
        {
            if (string.IsNullOrEmpty(codigoDeAtivacao))
                throw new ArgumentException("Não foi possível criar o objeto 'DLLSat', o código de ativação recebido está em branco ou é null", "codigoDeAtivacao");

            //Dll
            if (dll == null)
                dll = new DllPadrao();

            //verifica a Dll
            if (dll == null)
                throw new ArgumentException("Não foi possível criar o objeto 'DllSat', o objeto recebido não é uma implementação válida da interface 'IDllSat'", "dll");

            _dll = dll;
            this.codigoDeAtivacao = codigoDeAtivacao;
            this.TipoEncoding = Encoding.Default;
            this.DiretorioCopiaSeguranca = "";
            this.LogHabilitado = true;
            this.Random = new Random(100);
        }

        /// <summary>
        /// Rebuilds both day folders from dataComando and creates them relative to the current
        /// directory; CreateDirectory leaves existing folders as they are. With the default root
        /// the paths are CopiaSeguranca\Xml_Sat\yyyyMM\dd and CopiaSeguranca\Log_Sat\yyyyMM\dd. The
        /// backup path does not follow DiretorioLogs. Returns true only when both folders exist.
        /// </summary>
        private static bool CriarDiretoriosGravacao()
        {
            if (ComunicacaoSatLocal.dataComando == DateTime.MinValue)
                ComunicacaoSatLocal.dataComando = DateTime.Now;

            ComunicacaoSatLocal.diretorioCopiaSeguranca = string.Format(@"CopiaSeguranca\Xml_Sat\{0:yyyy}{0:MM}\{0:dd}", ComunicacaoSatLocal.dataComando);
            ComunicacaoSatLocal.diretorioRetornoSessao = string.Format(ComunicacaoSatLocal.diretorioLogs + @"Log_Sat\{0:yyyy}{0:MM}\{0:dd}", ComunicacaoSatLocal.dataComando);

            return Directory.CreateDirectory(ComunicacaoSatLocal.diretorioCopiaSeguranca).Exists
                && Directory.CreateDirectory(ComunicacaoSatLocal.diretorioRetornoSessao).Exists;
        }

        /// <summary>
        /// The file is named by the caller's prefix and the query key: "AD" for sales and "ADC" for
        /// cancellations, e.g. "AD" plus the key, then ".xml".
        /// </summary>
        private void LogCopiaSeguranca(string nome, string xmlCfe)
        {
            // Salva o XML retornado pelo SAT
            if (CriarDiretoriosGravacao())
            {
                File.WriteAllText(string.Format(@"{0}\{1}.xml", this.DiretorioCopiaSeguranca, nome), xmlCfe, TipoEncoding);

            }
        }

        /// <summary>
        /// Session 42 gives 000042.txt. ConsultarNumeroSessaoSistema reads this file back later,
        /// and a second reply for the same session on the same day overwrites it.
        /// </summary>
        private void LogSessao(int numeroSessao, string retornoDLL)
        {
            // Salva o Retorn da DLL
            if (CriarDiretoriosGravacao())
            {
                File.WriteAllText(string.Format(@"{0}\{1:000000}.txt", this.DiretorioRetornoSessao, numeroSessao), retornoDLL, TipoEncoding);

            }
        }

        /// <summary>
        /// Always written as UTF-8, whatever TipoEncoding is. Session 42 with "EnviarDadosVenda"
        /// gives 000042_envio_EnviarDadosVenda.xml. It is called on error paths and for unexpected
        /// replies, not for every send.
        /// </summary>
        private void LogEnvio(int numeroSessao, string comando, string dadosEnviados, string extensao = "xml")
        {
            //salva o xml enviado
            if (CriarDiretoriosGravacao())
            {
                File.WriteAllText(string.Format(@"{0}\{1:000000}_envio_{2}.{3}", DiretorioRetornoSessao, numeroSessao, comando, extensao), string.Format("{0}", dadosEnviados), Encoding.UTF8);

            }
        }

        /// <summary>
        /// Static and public, so it works only from the static fields. Session 42 gives
        /// 000042_erro_&lt;comando&gt;.txt, holding the day of dataComando (not the moment of the
        /// error), the full exception text and the data sent.
        /// </summary>
        public static void LogErro(int numeroSessao, string comando, string dadosEnviados, Exception erro)
        {

            //Salva o log do erro
            if (CriarDiretoriosGravacao())
            {
                File.WriteAllText(string.Format(@"{0}\{1:000000}_erro_{2}.txt", diretorioRetornoSessao, numeroSessao, comando), 
                    string.Format("{0} - {1}\n\n\nDados:\n{2}", dataComando.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), erro.ToString(), dadosEnviados), tipoEncoding);

            }
        }

        /// <summary>
        /// Rejects empty XML before the device is called. A sale reply without error has its XML
        /// backed up under "AD" plus the key. A sale reply with error gets the sent XML logged and
        /// may be replaced by the 098 retry. Any other reply type is returned as is, after the sent
        /// XML is logged.
        /// </summary>
        public SatRetornoBase EnviarDadosVenda(int numeroSessao, string xmlDeVenda)
        {
            if (string.IsNullOrEmpty(xmlDeVenda))
                throw new ArgumentException("Não foi possível executar o comando, o 'xmlDeVenda' está em branco ou é null", "xmlDeVenda");

            SatRetornoVendaCancelamento satRetornoSessao = null;
            SatRetornoBase resultado = null;
            string retornoLog = "";

            try
            {
                retornoLog = this._dll.EnviarDadosVenda(numeroSessao, this.codigoDeAtivacao, xmlDeVenda);
                // Taken after the device call, so the day folders follow the moment the reply came
                // back.
                dataComando = DateTime.Now;
                if (this.LogHabilitado) LogSessao(numeroSessao, retornoLog);

                resultado = FactorySatRetorno.getInstanciaRetorno(retornoLog);

                satRetornoSessao = resultado as SatRetornoVendaCancelamento;
                if (satRetornoSessao != null)
                {
                    if (!satRetornoSessao.DeuErroSat)
                        this.LogCopiaSeguranca("AD" + satRetornoSessao.ChaveConsulta, satRetornoSessao.XmlCfe);
                    else
                    {
                        LogEnvio(numeroSessao, "EnviarDadosVenda", xmlDeVenda);
                        resultado = satEmProcessamentoTenteNovamente(satRetornoSessao, "AD");
                    }
                }
                else
                {
                    LogEnvio(numeroSessao, "EnviarDadosVenda", xmlDeVenda);
                }
            }
            catch (Exception ex)
            {
                LogErro(numeroSessao, "EnviarDadosVenda", xmlDeVenda, ex);
                LogEnvio(numeroSessao, "EnviarDadosVenda", xmlDeVenda);

                //Salva o log do seu retorno
                LogSessao(numeroSessao, retornoLog);

                throw new SatException(numeroSessao, string.Format("Entre em contato com o suporte. Erro ao executar o comando 'EnviarDadosVenda':\r\n {0}", ex.Message), ex);
            }

            return resultado;
        }

        /// <summary>
        /// Follows the same flow as EnviarDadosVenda, but the success backup uses the "ADC" prefix
        /// and the factory result is cast straight to the sale/cancel type.
        /// </summary>
        public SatRetornoVendaCancelamento CancelarUltimaVenda(int numeroSessao, string chaveAcesso, string xmlParaCancelar)
        {
            if (string.IsNullOrEmpty(xmlParaCancelar))
                throw new ArgumentException("Não foi possível executar o comando, o 'xmlParaCanvelar' está em branco ou é null", "xmlParaCanvelar");

            string retorno = "";
            SatRetornoVendaCancelamento resultado = null;

            try
            {
                retorno = this._dll.CancelarUltimaVenda(numeroSessao, this.codigoDeAtivacao, chaveAcesso, xmlParaCancelar);

                dataComando = DateTime.Now;
                if (this.LogHabilitado) LogSessao(numeroSessao, retorno);

                resultado = (FactorySatRetorno.getInstanciaRetorno(retorno) as SatRetornoVendaCancelamento);

                if (!resultado.DeuErroSat)
                    this.LogCopiaSeguranca("ADC" + resultado.ChaveConsulta, resultado.XmlCfe);
                else
                {
                    LogEnvio(numeroSessao, "CancelarUltimaVenda", xmlParaCancelar);
                    resultado = satEmProcessamentoTenteNovamente(resultado, "ADC");
                }
            }
            catch (Exception ex)
            {
                //Salva o log do seu retorno
                LogSessao(numeroSessao, retorno);
                LogEnvio(numeroSessao, "CancelarUltimaVenda", xmlParaCancelar);
                LogErro(numeroSessao, "CancelarUltimaVenda", xmlParaCancelar, ex);
                throw new SatException(numeroSessao, string.Format("Entre em contato com o suporte. Erro ao executar o comando 'CancelarUltimaVenda':\r\n {0}", ex.Message), ex);
            }
            return resultado;
        }

        /// <summary>
        /// Returns the first reply unchanged unless its code ends in "098". Otherwise it waits two
        /// seconds, takes a fresh session number and queries the last fiscal session with the
        /// stored activation code. If that query throws, the first reply is returned. If the query
        /// yields a sale/cancel reply, that reply replaces the first one even when it carries an
        /// error; its XML is backed up with the caller's prefix only when it has no error.
        /// </summary>
        private SatRetornoVendaCancelamento satEmProcessamentoTenteNovamente(SatRetornoVendaCancelamento retPrimeiraTentativa, string prefixoNomeArquivo)
        {

            if (!retPrimeiraTentativa.CodigoRetornoEEEEEE.EndsWith("098"))
                return retPrimeiraTentativa;

            SatRetornoBase resultado;
            SatRetornoVendaCancelamento retTentativaConsultar = null;
            Thread.Sleep(2000);
            // The query needs its own number, separate from the session that got 098.
            int sessao2 = GerarNumeroSessao();

            try
            {
                // Links the two sessions in the logs: new session 57 after session 42 writes
                // 000057_envio_ConsultarUltimaSessaoFiscal.txt containing "Sessão Anterior:42".
                LogEnvio(sessao2, "ConsultarUltimaSessaoFiscal", "Sessão Anterior:" + retPrimeiraTentativa.NumeroSessao.ToString(), "txt");
                resultado = ConsultarUltimaSessaoFiscal(sessao2, codigoDeAtivacao);
            }
            catch (Exception)
            {
                return retPrimeiraTentativa;
            }

            try
            {
                retTentativaConsultar = resultado as SatRetornoVendaCancelamento;
                if (retTentativaConsultar != null)
                {
                    if (!retTentativaConsultar.DeuErroSat)
                        this.LogCopiaSeguranca(prefixoNomeArquivo+retTentativaConsultar.ChaveConsulta, retTentativaConsultar.XmlCfe);
                    else
                        LogEnvio(sessao2, "satEmProcessamentoTenteNovamente", "Sessão Anterior:" + retPrimeiraTentativa.NumeroSessao.ToString(), "txt");
                }
                else 
                    LogEnvio(sessao2, "satEmProcessamentoTenteNovamente", "Sessão Anterior:" + retPrimeiraTentativa.NumeroSessao.ToString(), "txt");
            }
            catch (Exception ex)
            {
                LogErro(sessao2, "satEmProcessamentoTenteNovamente", "Sessão Anterior:" + retPrimeiraTentativa.NumeroSessao.ToString(), ex);
                throw new SatException(sessao2, string.Format("Entre em contato com o suporte. Erro ao executar o comando 'satEmProcessamentoTenteNovamente':\r\n {0}", ex.Message), ex);
            }
            return retTentativaConsultar ?? retPrimeiraTentativa;
        }

        /// <summary>
        /// Takes no activation code and leaves dataComando unchanged. On failure the logs are
        /// written and the original exception is rethrown without wrapping.
        /// </summary>
        public SatRetornoBase ConsultarSat(int numeroSessao)
        {
            SatRetornoBase resultado = null;
            string retorno = "";

            try
            {
                retorno = this._dll.ConsultarSAT(numeroSessao);
                if (LogHabilitado) LogSessao(numeroSessao, retorno);
                resultado = FactorySatRetorno.getInstanciaRetorno(retorno);
            }
            catch (Exception ex)
            {
                //Salva o log do seu retorno
                LogSessao(numeroSessao, retorno);
                LogErro(numeroSessao, "ConsultarSessaoSat", numeroSessao.ToString(), ex);
                throw;
            }

            return resultado;
        }


        /// <summary>
        /// Sends the codigoAtivacao argument, not the stored code. Failures are logged and rethrown
        /// unwrapped.
        /// </summary>
        public SatRetornoBase TesteFimAFim(int numeroSessao, string codigoAtivacao, string xmlTeste)
        {
            SatRetornoBase resultado = null;
            string retorno = "";

            try
            {
                retorno = this._dll.TesteFimAFim(numeroSessao, codigoAtivacao, xmlTeste);
                if (LogHabilitado) LogSessao(numeroSessao, retorno);
                resultado = FactorySatRetorno.getInstanciaRetorno(retorno);
            }
            catch (Exception ex)
            {
                //Salva o log do seu retorno
                LogSessao(numeroSessao, retorno);
                LogErro(numeroSessao, "AtualizarSoftwareSAT", numeroSessao.ToString(), ex);
                throw;
            }

            return resultado;
        }

        /// <summary>
        /// Updates dataComando after the device call. The result is null when the reply is of
        /// another type. Failures are wrapped in SatException.
        /// </summary>
        public SatRetornoConsultarStatusOperacional ConsultarStatusOperacional(int numeroSessao)
        {
            SatRetornoConsultarStatusOperacional resultado = null;
            string retorno = "";

            try
            {
                retorno = this._dll.ConsultarStatusOperacional(numeroSessao, this.codigoDeAtivacao);
                dataComando = DateTime.Now;
                if (LogHabilitado) LogSessao(numeroSessao, retorno);
                resultado = (FactorySatRetorno.getInstanciaRetorno(retorno) as SatRetornoConsultarStatusOperacional);
            }
            catch (Exception ex)
            {
                //Salva o log do seu retorno
                LogSessao(numeroSessao, retorno);
                LogEnvio(numeroSessao, "ConsultarStatusOperacional", "");
                LogErro(numeroSessao, "ConsultarStatusOperacional", "", ex);


                throw new SatException(numeroSessao, string.Format("Entre em contato com o suporte. Erro ao executar o comando 'ConsultarStatusOperacional':\r\n {0}", ex.Message), ex);
            }

            return resultado;
        }

        /// <summary>
        /// Does not call the device. It searches every subfolder of DiretorioLogs for NNNNNN.txt
        /// and rebuilds the result from the last path in the array Directory.GetFiles returns.
        /// Session 42 logged on two days gives two matches, and only one is used. Returns null when
        /// nothing matches.
        /// </summary>
        public SatRetornoBase ConsultarNumeroSessaoSistema(int numeroSessao)
        {
            SatRetornoBase resultado = null;
            string arquivoLog = string.Format(@"{0:000000}.txt", numeroSessao);
            string[] files = Directory.GetFiles(diretorioLogs, arquivoLog, SearchOption.AllDirectories);
            if (files.Count() > 0)
            {
                // Reads with TipoEncoding, the encoding LogSessao writes with.
                resultado = FactorySatRetorno.getInstanciaRetorno(File.ReadAllText(files.Last<string>(), TipoEncoding));
            }

            return resultado;
        }

        /// <summary>
        /// Asks the device about another session through a separate control session; the reply is
        /// logged under the control number. A reply of the sale/cancel type without error is backed
        /// up with the "AD" prefix.
        /// </summary>
        public SatRetornoBase ConsultarNumeroSessaoSat(int numeroSessaoControle, int numeroSessaoParaBusca)
        {
            SatRetornoBase resultado = null;
            string retorno = "";

            try
            {
                retorno = this._dll.ConsultarNumeroSessao(numeroSessaoControle, this.codigoDeAtivacao, numeroSessaoParaBusca);
                if (LogHabilitado)
                    LogSessao(numeroSessaoControle, retorno);

                resultado = FactorySatRetorno.getInstanciaRetorno(retorno);
                if (resultado != null && !resultado.DeuErroSat)
                    if (resultado is SatRetornoVendaCancelamento)
                        this.LogCopiaSeguranca("AD" + (resultado as SatRetornoVendaCancelamento).ChaveConsulta, (resultado as SatRetornoVendaCancelamento).XmlCfe);
            }
            catch (Exception ex)
            {
                //Salva o log do seu retorno
                LogSessao(numeroSessaoControle, retorno);
                LogErro(numeroSessaoControle, "ConsultarSessaoSat", numeroSessaoParaBusca.ToString(), ex);
                throw;
            }

            return resultado;
        }

        /// <summary>
        /// Uses the codigoAtivacao argument, logs the reply, and rethrows failures unwrapped after
        /// logging them.
        /// </summary>
        public SatRetornoBase AssociarAssinatura(int numeroSessao, string codigoAtivacao, string CNPJvalue, string assinaturaCNPJs)
        {
            SatRetornoBase resultado = null;
            string retorno = "";

            try
            {
                retorno = this._dll.AssociarAssinatura(numeroSessao, codigoAtivacao, CNPJvalue, assinaturaCNPJs);
                if (LogHabilitado) LogSessao(numeroSessao, retorno);
                resultado = FactorySatRetorno.getInstanciaRetorno(retorno);
            }
            catch (Exception ex)
            {
                //Salva o log do seu retorno
                LogSessao(numeroSessao, retorno);
                LogErro(numeroSessao, "AssociarAssinatura", numeroSessao.ToString(), ex);
                throw;
            }

            return resultado;
        }

        /// <summary>
        /// Same pattern as AssociarAssinatura: the activation code comes from the argument.
        /// </summary>
        public SatRetornoBase AtualizarSoftwareSat(int numeroSessao, string codigoAtivacao)
        {
            SatRetornoBase resultado = null;
            string retorno = "";

            try
            {
                retorno = this._dll.AtualizarSoftwareSAT(numeroSessao, codigoAtivacao);
                if (LogHabilitado) LogSessao(numeroSessao, retorno);
                resultado = FactorySatRetorno.getInstanciaRetorno(retorno);
            }
            catch (Exception ex)
            {
                //Salva o log do seu retorno
                LogSessao(numeroSessao, retorno);
                LogErro(numeroSessao, "AtualizarSoftwareSAT", numeroSessao.ToString(), ex);
                throw;
            }

            return resultado;
        }

        /// <summary>
        /// Same pattern; the result is null when the factory returns another type.
        /// </summary>
        public SatRetornoExtrairLogs ExtrairLogs(int numeroSessao, string codigoAtivacao)
        {
            SatRetornoExtrairLogs resultado = null;
            string retorno = "";

            try
            {
                retorno = this._dll.ExtrairLogs(numeroSessao, codigoAtivacao);
                if (LogHabilitado) LogSessao(numeroSessao, retorno);
                resultado = (FactorySatRetorno.getInstanciaRetorno(retorno) as SatRetornoExtrairLogs);
            }
            catch (Exception ex)
            {
                //Salva o log do seu retorno
                LogSessao(numeroSessao, retorno);
                LogErro(numeroSessao, "ExtrairLogs", numeroSessao.ToString(), ex);
                throw;
            }

            return resultado;
        }

        /// <summary>
        /// Same pattern, with the activation code from the argument.
        /// </summary>
        public SatRetornoBase BloquearSat(int numeroSessao, string codigoAtivacao)
        {
            SatRetornoBase resultado = null;
            string retorno = "";

            try
            {
                retorno = this._dll.BloquearSAT(numeroSessao, codigoAtivacao);
                if (LogHabilitado) LogSessao(numeroSessao, retorno);
                resultado = FactorySatRetorno.getInstanciaRetorno(retorno);
            }
            catch (Exception ex)
            {
                //Salva o log do seu retorno
                LogSessao(numeroSessao, retorno);
                LogErro(numeroSessao, "BloquearSAT", numeroSessao.ToString(), ex);
                throw;
            }

            return resultado;
        }

        public SatRetornoBase DesbloquearSat(int numeroSessao, string codigoAtivacao)
        {
            SatRetornoBase resultado = null;
            string retorno = "";

            try
            {
                retorno = this._dll.DesbloquearSAT(numeroSessao, codigoAtivacao);
                if (LogHabilitado) LogSessao(numeroSessao, retorno);
                resultado = FactorySatRetorno.getInstanciaRetorno(retorno);
            }
            catch (Exception ex)
            {
                //Salva o log do seu retorno
                LogSessao(numeroSessao, retorno);
                LogErro(numeroSessao, "DesbloquearSat", numeroSessao.ToString(), ex);
                throw;
            }

            return resultado;
        }

        /// <summary>
        /// Passes option, new code and confirmation straight through. The stored codigoDeAtivacao
        /// is readonly, so it is not updated after a change.
        /// </summary>
        public SatRetornoBase TrocarCodigoDeAtivacao(int numeroSessao, string codigoAtivacao, int opcao, string novoCodigoAtivacao, string confNovoCodigo)
        {
            SatRetornoBase resultado = null;
            string retorno = "";

            try
            {
                retorno = this._dll.TrocarCodigoDeAtivacao(numeroSessao, codigoAtivacao, opcao, novoCodigoAtivacao, confNovoCodigo);
                if (LogHabilitado) LogSessao(numeroSessao, retorno);
                resultado = FactorySatRetorno.getInstanciaRetorno(retorno);
            }
            catch (Exception ex)
            {
                //Salva o log do seu retorno
                LogSessao(numeroSessao, retorno);
                LogErro(numeroSessao, "TrocarCodigoDeAtivacao", numeroSessao.ToString(), ex);
                throw;
            }

            return resultado;
        }

        /// <summary>
        /// Also used by the 098 retry, which passes the stored activation code.
        /// </summary>
        public SatRetornoBase ConsultarUltimaSessaoFiscal(int numeroSessao, string codigoAtivacao)
        {
            SatRetornoBase resultado = null;
            string retorno = "";

            try
            {
                retorno = this._dll.ConsultarUltimaSessaoFiscal(numeroSessao, codigoAtivacao);
                if (LogHabilitado) LogSessao(numeroSessao, retorno);
                resultado = FactorySatRetorno.getInstanciaRetorno(retorno);
            }
            catch (Exception ex)
            {
                //Salva o log do seu retorno
                LogSessao(numeroSessao, retorno);
                LogErro(numeroSessao, "ConsultarUltimaSessaoFiscal", numeroSessao.ToString(), ex);
                throw;
            }

            return resultado;
        }

        /// <summary>
        /// Static backing field: setting it through any instance changes the encoding for all
        /// instances and for LogErro.
        /// </summary>
        public Encoding TipoEncoding
        {
            get
            {
                return tipoEncoding;
            }
            set
            {
                tipoEncoding = value;
            }
        }

        /// <summary>
        /// Returns the folder built by the last log write.
        /// </summary>
        public string DiretorioCopiaSeguranca
        {
            get
            {
                return diretorioCopiaSeguranca;
            }
            set
            {
                diretorioCopiaSeguranca = value;
            }
        }
        /// <summary>
        /// Trims only when a backslash has to be added: "Logs " becomes "Logs\", while "Logs\" is
        /// kept exactly.
        /// </summary>
        public static string DiretorioLogs
        {
            get => diretorioLogs;
            set
            {
                if (value.EndsWith(@"\"))

                    diretorioLogs = value;
                else

                    diretorioLogs = value.Trim() + @"\";
            }
        }

        /// <summary>
        /// Like DiretorioCopiaSeguranca, a set value lasts only until the next log write rebuilds
        /// it.
        /// </summary>
        public string DiretorioRetornoSessao
        {
            get
            {
                return diretorioRetornoSessao;
            }
            set
            {
                diretorioRetornoSessao = value;
            }
        }

        public bool LogHabilitado { get; set; }

        public IDllSat _dll { get; private set; }

        /// <summary>
        /// Returns the next number of the machine-wide sequence. No stored value or an unreadable
        /// one gives 100000. A stored 100005 gives 100006. Only values above 999999 restart at
        /// 100000, so a stored 999999 first gives 1000000 and the call after that gives 100000.
        /// </summary>
        public static int GerarNumeroSessao()
        {
            int codigo = -1;
            // Takes the counter file's name, so threads and processes on the machine take turns
            // through the read, increment and write.
            Mutex mutexSessao = new Mutex(false, _NomeArquivoCodigo);
            // An abandoned mutex still passes ownership to the waiting thread, so the code
            // continues as if the wait had succeeded.
            try { mutexSessao.WaitOne(); } catch (AbandonedMutexException) { }
            try
            {
                codigo = lerUltimoCodigo();
                //fazer o set do código que será retornado
                if (codigo == -1)
                    codigo = 100000; 
                else
                {
                    if (codigo > 999999)
                        codigo = 100000; 
                    else
                        codigo++; 
                    
                }

                // Has to follow lerUltimoCodigo, which leaves the file empty.
                gravarUltimoCodigo(codigo);
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível gerar o número de sessão", ex);
            }
            finally
            {
                mutexSessao.ReleaseMutex();
                mutexSessao.Dispose();
            }
            return codigo;
        }
        /// <summary>
        /// retorna o número da última sessão
        /// </summary>
        public static int lerUltimoCodigo()
        {
            // Returns -1 for an empty or non-numeric file. Read and parse failures are wrapped in
            // a new Exception.
            int codigo = -1;
            try
            {
                //todo o sistema que utilizar a mesma máquina terá os mesmos números de sessão
                using (FileStream fs = File.Open(_NomeArquivoCodigo, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                {
                    StreamReader sr = new StreamReader(fs);
                    if (!File.Exists(_NomeArquivoCodigo))
                        codigo = -1;
                    else
                    {
                        string lastCode = sr.ReadLine();
                        // Empties the file right after the read. It stays empty until
                        // gravarUltimoCodigo writes, and FileShare.None plus the mutex keep other
                        // callers out meanwhile.
                        fs.Seek(0, SeekOrigin.Begin);
                        fs.SetLength(0);

                        if (string.IsNullOrEmpty(lastCode))
                            codigo = -1;
                        else
                        {
                            // A non-numeric line falls back to -1, which restarts the sequence at
                            // 100000.
                            if (!int.TryParse(lastCode, out codigo))
                                codigo = -1;
                        }
                    }
                    sr.Dispose();

                    return codigo;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possivel gerar o numero de sessão", ex);
            }

        }
        /// <summary>
        /// Atualiza o código dos número de sessão
        /// </summary>
        public static void gravarUltimoCodigo(int codigo)
        {
            int newCodigo = codigo;
            try
            {
                // Opens without truncating and writes the number and a newline from position 0, so
                // it relies on the earlier read having emptied the file.
                using (FileStream fs = File.Open(_NomeArquivoCodigo, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                {
                    StreamWriter sw = new StreamWriter(fs);
                    sw.WriteLine(newCodigo.ToString());
                    sw.Dispose();
                }
            }
            catch (Exception ex)
            {

                throw new Exception("Não foi possivel gravar o numero de sessão", ex);
            }


        }
    }
}
