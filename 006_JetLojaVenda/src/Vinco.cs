/*
 * Drives the issuing of NFC-e consumer invoices through the NFeIntegrator library: issuing a sale
 * normally or in offline contingency, authorizing offline notes later, cancelling, voiding numbers
 * and querying a note's status. Two integrators live in static fields shared by every instance.
 * The main one is built on a background thread at construction and used for issuing, cancelling
 * and status queries. A second one, with its own cache folder, is built after the main one
 * succeeds and is used for offline authorization and voiding. A failure counter and the time of
 * the first failure are updated by all methods, and PodeEntrarEmContingencia reads them to decide
 * whether contingency may start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Vinco.iContNFe.NFeIntegratorInterOp;
using Vinco.iContNFe.NFeIntegratorInterOp.Interface;
using Util = NtClass.Code.Util;

namespace JetLojaVenda
{
    /// <summary>
    /// Each instance holds only the ODBC string and output folder. The integrators, the start-up
    /// thread and the failure counters are static, so all instances share them.
    /// </summary>
    public class VincoNFCe
    {
        /// <summary>
        /// Holds the thread started last. Start puts the main-integrator thread here, and
        /// InstanciarVinco() then replaces it with the thread that builds the offline integrator.
        /// </summary>
        private static Thread ThreadVinco;

        /// <summary>
        /// Main integrator, null until instantiation succeeds. It is written from the start-up
        /// thread and read from the UI thread.
        /// </summary>
        public static NFeIntegrator integrator = null;

        /// <summary>
        /// Recebe uma conexão ODBC com seus respectivos parametros
        /// </summary>
        private string ConectionStringOdbc;

        /// <summary>
        /// Diretório onde serão criados os sub-diretorios de Autorizada e Cancelados
        /// </summary>
        private String DiretorioXml;

        /// <summary>
        /// Second integrator, built with its own cache folder, used by Autorizar_NFCeOffLine and
        /// Inutilizar_NFCe and created lazily by them if still null.
        /// </summary>
        private static NFeIntegrator oNFeRetaguarda = null;
        /// <summary>
        /// Starts true so the first Checkup may build the integrator itself. InstanciarVinco(bool)
        /// sets it false on entry and true again on an exception, so while a build is in progress
        /// Checkup does not start another on its own.
        /// </summary>
        private static bool ThreadFalhou = true;

        /// <summary>
        /// Copied into each integrator when it is created, so changing it later does not affect
        /// integrators already built.
        /// </summary>
        public static bool DebugLog = true;

        /// <summary>
        /// Counts communication failures since the last successful exchange with the service. It is
        /// reset on a normal issue, a cancellation or a voiding that returns without an exception.
        /// </summary>
        private static int FalhasDeComunicacao = 0;
        private static DateTime? PrimeiraFalha = null;

        /// <summary>
        /// Contingency is allowed only when all three hold: at least 3 failures, more than 50
        /// seconds since the first one, and the PermitirContingencia parameter set. For example,
        /// three failures within 20 seconds still give false until 50 seconds have passed since the
        /// first.
        /// </summary>
        public bool PodeEntrarEmContingencia()
        {
            // No recorded failure means the counter was reset or never incremented, so contingency
            // is refused without reading the parameter.
            if (PrimeiraFalha == null) return false;
            return FalhasDeComunicacao >= 3 && (DateTime.Now - PrimeiraFalha.Value).TotalSeconds > 50 && JetLojaVenda.Class.ParametrosSQL.NFCe.PermitirContingencia.Valor == true;
        }

        /// <summary>
        /// Construtor de Venda NFCe
        /// Recebe uma conexão ODBC com seus respectivos parâmetros;
        /// Recebe também seu diretório onde serão criados os sub-diretorios de 
        /// Autorizada contendo o XML e o PDF da Venda.
        /// </summary>
        /// <param name="conectionStringOdbc"></param>
        /// <param name="diretorioXml"></param>
        public VincoNFCe(string conectionStringOdbc, String diretorioXml)
        {
            // Used as the "Retaguarda" data source connection string of the integrator in every
            // operation except the status query.
            this.ConectionStringOdbc = conectionStringOdbc;
            // A relative folder is resolved against the current directory now, so later changes to
            // the current directory do not move the output folders.
            this.DiretorioXml = Path.GetFullPath(diretorioXml);
            // Starts the shared integrator in the background. Creating further instances does not
            // start another build once the integrator exists.
            VincoNFCe.Start();
        }

        /// <summary>
        /// Returns at once. The integrator may still be null afterwards, so callers go through
        /// Checkup before using it.
        /// </summary>
        public static void Start()
        {
            // Only a null integrator triggers a new thread. A build already running is not
            // detected here, so two quick calls can start two threads.
            if (integrator == null)
            {
                // The delegate assigns the result of InstanciarVinco() to integrator. That method
                // also assigns it internally.
                ThreadVinco = new Thread(new ThreadStart(
                    delegate
                    {
                        integrator = InstanciarVinco();
                    }
                ));
                ThreadVinco.Start();
            }
        }

        /// <summary>
        /// Returns whether the main integrator is usable. If it is null and no build is running, it
        /// builds one synchronously. If it is still null, the user is asked whether to restart,
        /// which aborts any live start-up thread and builds again on the calling thread.
        /// </summary>
        public bool Checkup()
        {
            if (integrator == null)
            {
                // ThreadFalhou false here means a build is still in progress, so the code goes on
                // to ask the user instead of building twice.
                if (ThreadFalhou)
                    integrator = InstanciarVinco();
                if (integrator == null)
                {
                    // Button2 is the default, so pressing Enter declines the restart and the
                    // method returns false.
                    if (ntClass.Forms.Message_Box.SN("Integrador Vinco ainda não está pronto. Tentar reiniciar o processo", "Vinco.NFeIntegrator", MessageBoxDefaultButton.Button2))
                    {
                        if (integrator == null)
                        {
                            // The thread aborted here may be either the main-integrator thread or
                            // the offline-integrator thread, whichever was stored last.
                            if (ThreadVinco != null && ThreadVinco.IsAlive)
                                ThreadVinco.Abort();
                            integrator = InstanciarVinco();
                        }
                    }
                }
            }
            return integrator != null;
        }

        /// <summary>
        /// Builds the main integrator on the calling thread. Only on success does it start a second
        /// thread for the offline integrator, so the offline one is never built ahead of the main
        /// one by this path.
        /// </summary>
        private static NFeIntegrator InstanciarVinco()
        {
            // Assigns the shared field directly so other threads see the integrator as soon as it
            // exists, before this method returns.
            integrator = InstanciarVinco(false);
            if (integrator != null)
            {
                // The offline integrator is built in the background so the caller is not held up
                // by its start-up and its 3-second failure pause.
                ThreadVinco = new Thread(new ThreadStart(delegate { oNFeRetaguarda = InstanciarVinco(true); }));
                ThreadVinco.Start();
            }
            return integrator;
        }
        /// <summary>
        /// Builds one integrator. With retaguardaOffLine true it uses the "OffLine" cache folder
        /// and skips the success notice. It returns null, after logging and showing a notice, if
        /// construction or Start throws.
        /// </summary>
        private static NFeIntegrator InstanciarVinco(bool retaguardaOffLine)
        {
            // Marks a build as in progress for Checkup. The catch below sets it back to true on
            // failure.
            ThreadFalhou = false;
            // This local shadows the static field of the same name. The field is set only by the
            // callers that assign the returned value.
            NFeIntegrator oNFeRetaguarda = null;
            // Removes spaces and the characters . , / \ - from the issuer CNPJ so it can be a
            // folder name. For example, "11.222.333/0001-44" becomes "11222333000144\", giving
            // C:\NtDir\Vinco\11222333000144\CacheFolderNFCe.
            var cnpj = NtClass.Code.Util.ChrTran(JalbeRix.ParametrosSQL.Emitente.Cnpj.Valor, " .,/\\-", "");
            if (!string.IsNullOrWhiteSpace(cnpj))
                cnpj += @"\";
            // With an empty CNPJ no backslash is added and the cache folder sits directly under
            // C:\NtDir\Vinco.
            var cacheFolder = @"C:\NtDir\Vinco\" + cnpj + "CacheFolderNFCe";
            if (retaguardaOffLine)
                cacheFolder = @"C:\NtDir\Vinco\" + cnpj + "CacheFolderNFCeOffLine";

            if (!Directory.Exists(cacheFolder))
                Directory.CreateDirectory(cacheFolder);
            // The shared ..\Comum copy takes precedence over one in the working directory. If
            // neither exists, nothing is copied and the integrator starts with whatever is already
            // in the cache folder.
            string sourceEmpresaConfig = "";
            if (File.Exists(@"..\Comum\Empresa.config"))
                sourceEmpresaConfig = @"..\Comum\Empresa.config";
            else if (File.Exists("Empresa.config"))
                sourceEmpresaConfig = "Empresa.config";

            if (!string.IsNullOrWhiteSpace(sourceEmpresaConfig))
            {
                try
                {
                    // The old copy is deleted first because File.Copy without overwrite throws
                    // when the target exists. Any failure in the delete or copy is ignored,
                    // leaving the previous file in place.
                    if (File.Exists(cacheFolder + @"\Empresa.config"))
                        System.IO.File.Delete(cacheFolder + @"\Empresa.config");
                    System.IO.File.Copy(sourceEmpresaConfig, cacheFolder + @"\Empresa.config");
                }
                catch (Exception)
                {
                }
            }

            try
            {
                // Each integrator starts outside contingency. Emitir_NFCe reads Contingencia to
                // choose between normal and offline issuing.
                oNFeRetaguarda = new NFeIntegrator { CacheFolder = cacheFolder , DebugLog = DebugLog };

                oNFeRetaguarda.Contingencia = false;
                // Throwable is set so that integrator failures arrive as exceptions, which
                // TryAutorizar and the catch blocks rely on.
                oNFeRetaguarda.Throwable = true;
                if (JetLojaVenda.Class.ParametrosSQL.NFCe.Expect100Continue.Valor == true)
                    oNFeRetaguarda.Expect100Continue = true;
                if (!string.IsNullOrWhiteSpace(JetLojaVenda.Class.ParametrosSQL.NFCe.Vinco_URLBaseWebService.Valor))
                    oNFeRetaguarda.URLBaseWebService = JetLojaVenda.Class.ParametrosSQL.NFCe.Vinco_URLBaseWebService.Valor;
                oNFeRetaguarda.Start();
                // The success notice and its 3-second pause run only for the main integrator, so
                // the background build of the offline one shows nothing on success.
                if (!retaguardaOffLine)
                {
                    ntClass.Forms.WaitWindow.NoWait("Vinco.NFeIntegrator() iniciada com sucesso", 5);
                    Thread.Sleep(3000);
                    ntClass.Forms.WaitWindow.ClearAll();
                }
            }
            catch (Exception e)
            {
                // Lets the next Checkup try a synchronous build again.
                ThreadFalhou = true;
                NtClass.Login.Log(e.ToString(), "InstanciarVinco" + ((retaguardaOffLine) ? " Retaguarda" : ""));
                ntClass.Forms.WaitWindow.NoWait("Falha ao instanciar Vinco.NFeIntegrator(" + ((retaguardaOffLine) ? "true" : "") + ")", 5);
                Thread.Sleep(3000);
                ntClass.Forms.WaitWindow.ClearAll();
                oNFeRetaguarda = null;
            }
            // Null here means either construction or Start threw.
            return oNFeRetaguarda;
        }

        /// <summary>
        /// Fluxo de Emissão, Autorização, Encerramento em Desenvolvimento 
        /// </summary>
        /// <param name="nfe">Passar o objeto NFCe preenchido com todos os seus respectivos parametros</param>
        public bool Emitir_NFCe(JetLojaVenda.Class.CFe.ntNFCe_Vinco nfe, out string pdfPath)
        {
            var ambiente = nfe.getTipoAmbiente();
            // This local shadows the static field. It is read again after Checkup because Checkup
            // may have just created the integrator.
            var integrator = VincoNFCe.integrator;
            int intTipoEmissao = 1;
            string vincoAutorizadaEndereco = "";
            string eAno = "", eDia = "";
            pdfPath = "";
            var dAgora = DateTime.Now.Date;
            // Output folders are split by month and day. For example, the 7th day of a month gives
            // eDia "07" under a folder named by year and month in yyyyMM form.
            eAno = dAgora.ToString("yyyyMM");
            eDia = DateTime.Now.Day.ToString("00");
            try
            {
                // Checkup runs here only when the integrator is null. If it still cannot provide
                // one, the sale is not issued.
                if (integrator == null && !Checkup())
                    return false;
                // Picks up an integrator that Checkup may have created after the local was first
                // read.
                integrator = VincoNFCe.integrator;
                if (!integrator.Contingencia)
                {
                    intTipoEmissao = 1;
                    nfe.tipoEmissaoNfe = Nfe.TipoEmissaoNfe.Normal;
                    if (ambiente == Ambiente.Homologacao)
                        vincoAutorizadaEndereco = Path.Combine(@"C:\NtDir\NFCe_Homologacao\", eAno, eDia);
                    else
                        vincoAutorizadaEndereco = Path.Combine(DiretorioXml, "Autorizada", eAno, eDia);
                    // A second check on the normal path. Contingency issuing skips it and proceeds
                    // without it.
                    if (!Checkup())
                        return false;
                }
                else
                {
                    // Contingency issuing uses emission type 9 and writes under
                    // EmitidaOffLine\yyyyMM\dd\Emitida. Normal issuing uses type 1 and the
                    // Autorizada folder.
                    intTipoEmissao = 9;
                    nfe.tipoEmissaoNfe = Nfe.TipoEmissaoNfe.ContigenciaOffLine;
                    DateTime dt;
                    // When the ContingenciaData parameter holds a yyyy-MM-dd date, the offline
                    // folders are named after that date instead of today. An unparsable or empty
                    // value keeps today's folders.
                    if (DateTime.TryParseExact(JetLojaVenda.Class.ParametrosSQL.NFCe.ContingenciaData.Valor, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt))
                    {
                        dAgora = dt.Date;
                        eAno = dAgora.ToString("yyyyMM");
                        eDia = dt.Day.ToString("00");
                    }
                    if (ambiente == Ambiente.Homologacao)
                        vincoAutorizadaEndereco = Path.Combine(@"C:\NtDir\NFCe_HomologacaoOffLine\", eAno, eDia);
                    else
                        vincoAutorizadaEndereco = Path.Combine(DiretorioXml, "EmitidaOffLine", eAno, eDia);
                    vincoAutorizadaEndereco = Path.Combine(vincoAutorizadaEndereco, "Emitida");
                }

                // The integrator reads the sale from the "Retaguarda" data source, so the
                // connection string must be set before AddParams and Autorizar.
                integrator.AlterarStringDeConexaoDaFonteDeDados("Retaguarda", ConectionStringOdbc);
                integrator.SetIdKeySistema("<ID_KEY_SISTEMA>");

                // The environment code and emission type chosen above are passed together, so
                // homologation and contingency both reach the integrator through this call.
                integrator.SetEnvironment((int)ambiente, 4, 1, intTipoEmissao);

                integrator.SetTipoNota(1);

                integrator.EnderecoAutorizada = vincoAutorizadaEndereco;
                if (!Directory.Exists(integrator.EnderecoAutorizada))
                    Directory.CreateDirectory(integrator.EnderecoAutorizada);
                // Contingency prints two copies and normal issuing prints one, although
                // PrintToDefaultPrinter is switched off just below.
                if (!integrator.Contingencia)
                    integrator.SetNumeroCopias(1);
                else
                    integrator.SetNumeroCopias(2);

                integrator.PrintToDefaultPrinter = false;

                integrator.ClearParams();

                // Clearing first leaves the sale id as the only parameter, so no id from an
                // earlier call is sent.
                integrator.AddParams(nfe.Id_VendaSQL.ToString());


                // May throw after counting a communication failure. Exceptions land in the catch
                // blocks at the end and the method returns false.
                var retorno = TryAutorizar(nfe.SerieNF().ToString(), nfe.NumeroNF().ToString());


                // Messages from an earlier attempt on this note are dropped before the new results
                // are added.
                nfe.MensagensErro.Clear();

                // Schema validation errors are reported even when the note was authorized. They
                // are logged, shown one by one and saved together with a header line stating
                // contingency and homologation.
                var erros = integrator.GetErroXSD();
                if (erros != null && erros.Length > 0)
                {
                    nfe.MensagensErro.Add("Emitir_NFCe: " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + ((intTipoEmissao == 9) ? " em Contingência" : "") + ((ambiente == Ambiente.Homologacao) ? " em Homologação" : ""));
                    for (var i = 0; i < erros.Length; i++)
                    {
                        nfe.MensagensErro.Add(erros[i].Titulo + ":\n" + erros[i].Descricao);
                        NtClass.Login.Log(erros[i].Descricao, "vincoNFCe.Emitir_NFCe ID:" + nfe.Id_VendaSQL);
                        MessageBox.Show(erros[i].Descricao, erros[i].Titulo, MessageBoxButtons.OK,
                            MessageBoxIcon.Stop);
                    }

                    JalbeRix.LOG.NFCe.Salvar(nfe.dataEmissao, nfe.SerieNF().ToString(), nfe.NumeroNF(), nfe.MensagensErro);
                }
                // Any normal issue that returns from TryAutorizar, authorized or rejected, counts
                // as successful communication and resets the counters. Contingency issuing leaves
                // them unchanged.
                if (nfe.tipoEmissaoNfe == Nfe.TipoEmissaoNfe.Normal)
                {
                    FalhasDeComunicacao = 0;
                    PrimeiraFalha = null;
                }

                nfe.statusProcessamento = retorno.cStat;


                // 100 and 150 are both treated as authorized. The key, protocol and processed XML
                // are copied into the note.
                if (retorno.cStat == 100 || retorno.cStat == 150) //autorizada
                {
                    nfe.ChaveAcesso = retorno.ChaveNFe;
                    DateTime dataRecebimento = DateTime.Now;
                    DateTime.TryParseExact(retorno.DataRecebimento, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dataRecebimento);

                    nfe.numeroProtocoloProcessamento = retorno.Protocolo;
                    nfe.xmlProtocoloAutorizacaoNfe = retorno.XMLProc;
                    // The PDF path is only reported if the integrator actually wrote the file. For
                    // example, folder "D:\Xml\Autorizada\...\07" and key K give
                    // "D:\Xml\Autorizada\...\07\K-procNFe.pdf".
                    var pdf = integrator.EnderecoAutorizada.Trim();
                    if (!pdf.EndsWith(@"\"))
                        pdf += @"\";
                    pdf += retorno.ChaveNFe + "-procNFe.pdf";
                    if (File.Exists(pdf))
                        pdfPath = pdf;

                    // Takes the eight characters starting at index 35 of the access key. In the
                    // standard 44-digit key these follow the emission-type digit and are the
                    // note's numeric code. A shorter or non-numeric key throws and the method
                    // returns false.
                    nfe.codigoSegurancaChaveAcesso = int.Parse(retorno.ChaveNFe.Substring(35, 8));


                    if (!string.IsNullOrEmpty(retorno.ErrorEnvioEmail))
                    {
                        MessageBox.Show("Erro no email: " + retorno.ErrorEnvioEmail);
                    }
                    return true;
                }
                else if (intTipoEmissao == 9 && !string.IsNullOrWhiteSpace(retorno.EnderecoArquivoNFCeOffLine))
                {
                    // Reached only in contingency when the integrator produced an offline file.
                    // The note is marked -100 and the Base64 content is stored in
                    // xmlProtocoloAutorizacaoNfe, where Autorizar_NFCeOffLine later reads it.
                    nfe.ChaveAcesso = retorno.ChaveNFe;
                    nfe.statusProcessamento = -100; // EnviadaOffLine
                    nfe.xmlProtocoloAutorizacaoNfe = retorno.Base64NFCeOffLine;
                    // The whole path is upper-cased before the suffix is replaced, so
                    // "C:\x\abc-nfce.xmlvco" becomes "C:\X\ABC-procNFe.pdf". File.Exists still
                    // finds it because Windows paths are case-insensitive.
                    var pdf = retorno.EnderecoArquivoNFCeOffLine.ToUpper().Replace("-NFCE.XMLVCO", "-procNFe.pdf");
                    if (File.Exists(pdf))
                        pdfPath = pdf;

                    return true;
                }
                else
                {
                    if (retorno.xMotivo != null)
                    {
                        nfe.MensagensErro.Add("Rejeição: " + retorno.cStat + "\n" + retorno.xMotivo);
                        MessageBox.Show("Mensagem: " + retorno.xMotivo);
                    }
                    else
                        nfe.MensagensErro.Add("Rejeição: " + retorno.cStat);

                    // Status 108 and 109 report the service as unavailable. Forcing 10 failures
                    // with a first failure one hour ago makes PodeEntrarEmContingencia true at
                    // once if the parameter allows it.
                    if (retorno.cStat == 108)
                    {
                        FalhasDeComunicacao = 10;
                        PrimeiraFalha = DateTime.Now.AddHours(-1);
                    }
                    else if (retorno.cStat == 109)
                    {
                        FalhasDeComunicacao = 10;
                        PrimeiraFalha = DateTime.Now.AddHours(-1);
                    }
                }
            }
            catch (ApplicationException er)
            {
                NtClass.Login.Log(er.Message, "vincoNFCe.Emitir_NFCe ApplicationException NFCe ID:" + nfe.Id_VendaSQL);
                MessageBox.Show(er.Message, "ApplicationException", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception er)
            {
                NtClass.Login.Log(er.Message, "vincoNFCe.Emitir_NFCe Exception NFCe ID:" + nfe.Id_VendaSQL);
                MessageBox.Show(string.Format("{0}", er), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            return false;
        }

        /// <summary>
        /// Tries authorization once. If it throws and the integrator is not in contingency, it
        /// queries the note's status instead, since the note may have been received despite the
        /// error. A failed query counts a communication failure and rethrows the original
        /// exception.
        /// </summary>
        private static IRetornoAutorizar TryAutorizar(string serie, string numero)
        {
            IRetornoAutorizar retorno = null;
            try
            {
                // Uses the static main integrator, the same object Emitir_NFCe configured.
                retorno = integrator.Autorizar();
            }
            catch (Exception Ex)
            {
                NtClass.Login.Log(Ex.ToString(), "vincoNFCe.TryAutorizar Série: " + serie + " Número:" + numero);
                // In contingency no query is made and null is returned, leaving the caller without
                // a result.
                try
                {
                    if (!integrator.Contingencia)
                        retorno = integrator.Verificar();
                }
                catch (Exception exV)
                {
                    NtClass.Login.Log(exV.ToString(), "vincoNFCe.TryAutorizar Verificar() Série: " + serie + " Número:" + numero);
                    // Only the failure of the fallback query is counted. An Autorizar exception
                    // followed by a successful Verificar counts nothing.
                    FalhasDeComunicacao++;
                    if (PrimeiraFalha == null)
                        PrimeiraFalha = DateTime.Now;
                    throw Ex;
                }
            }
            return retorno;
        }

        /// <summary>
        /// Sends a note issued offline, identified by its stored Base64 content, for authorization
        /// through the second integrator. It returns true only on status 100, after updating the
        /// note's key, emission date, protocol and XML.
        /// </summary>
        public bool Autorizar_NFCeOffLine(JetLojaVenda.Class.CFe.ntNFCe_Vinco nfe)
        {
            var ambiente = nfe.getTipoAmbiente();

            string vincoAutorizadaEndereco = "";
            string eAno, eDia;

            var dAgora = DateTime.Now.Date;
            eAno = dAgora.ToString("yyyyMM");
            eDia = DateTime.Now.Day.ToString("00");

            NtClass.Login.Log("Autorizar NFCe OffLine Série" + nfe.SerieNF().ToString() + " Número:" + nfe.NumeroNF().ToString(), "vincoNFCe.Autorizar_NFCeOffLine");

            try
            {
                // Builds the second integrator on the calling thread if the background build has
                // not produced it yet.
                if (oNFeRetaguarda == null)
                {
                    oNFeRetaguarda = InstanciarVinco(true);
                    if (oNFeRetaguarda == null)
                        return false;
                }

                // Stops before any configuration when the integrator's own check fails. No message
                // or failure count is recorded here.
                if (!oNFeRetaguarda.VerificaPortaliContNFe())
                    return false;

                var integrator = oNFeRetaguarda;
                
                // Clears a contingency flag and restarts the integrator before use, because
                // authorizing offline notes needs normal mode.
                if (integrator.Contingencia)
                {
                    integrator.Contingencia = false;
                    integrator.Start();
                }

                if (ambiente == Ambiente.Homologacao)
                    vincoAutorizadaEndereco = Path.Combine(@"C:\NtDir\NFCe_Homologacao\", eAno, eDia);
                else
                    vincoAutorizadaEndereco = Path.Combine(DiretorioXml, "Autorizada", eAno, eDia);

                integrator.AlterarStringDeConexaoDaFonteDeDados("Retaguarda", ConectionStringOdbc);
                integrator.SetIdKeySistema("<ID_KEY_SISTEMA>");

                // Always emission type 1 here, since the note is now being authorized online.
                integrator.SetEnvironment((int)ambiente, 4, 1, 1);

                integrator.SetTipoNota(1);

                integrator.EnderecoAutorizada = vincoAutorizadaEndereco;
                if (!Directory.Exists(integrator.EnderecoAutorizada))
                    Directory.CreateDirectory(integrator.EnderecoAutorizada);

                integrator.SetNumeroCopias(1);

                integrator.PrintToDefaultPrinter = false;

                integrator.ClearParams();

                integrator.AddParams(nfe.Id_VendaSQL.ToString());

                nfe.MensagensErro.Clear();

                // Expects the Base64 text that Emitir_NFCe stored in xmlProtocoloAutorizacaoNfe on
                // the offline path.
                var retornoOffLine = TryAutorizarOffline(nfe.xmlProtocoloAutorizacaoNfe);

                var erros = integrator.GetErroXSD();
                if (erros != null && (erros.Length > 0))
                {
                    nfe.MensagensErro.Add("Autorizar_NFCeOffLine: " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + ((integrator.Contingencia) ? " em Contingência" : "") + ((ambiente == Ambiente.Homologacao) ? " em Homologação" : ""));
                    for (var i = 0; i < erros.Length; i++)
                    {
                        nfe.MensagensErro.Add(erros[i].Titulo + ":\n" + erros[i].Descricao);
                        NtClass.Login.Log(erros[i].Titulo + "\n" + erros[i].Descricao, "vincoNFCe.Autorizar_NFCeOffLine(" + nfe.NumeroNF().ToString() + ")");
                        MessageBox.Show(erros[i].Descricao, erros[i].Titulo, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                    JalbeRix.LOG.NFCe.Salvar(nfe.dataEmissao, nfe.SerieNF().ToString(), nfe.NumeroNF(), nfe.MensagensErro);
                }
                // Only 100 counts as success here, unlike Emitir_NFCe which also accepts 150.
                if (retornoOffLine.cStat == 100)
                {
                    nfe.statusProcessamento = 100;

                    nfe.ChaveAcesso = retornoOffLine.ChaveNFe;
                    DateTime dataRecebimento = DateTime.Now;
                    DateTime.TryParseExact(retornoOffLine.DataRecebimento, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dataRecebimento);
                    // The emission date is replaced with the date the service reports receiving
                    // the note.
                    nfe.dataEmissao = dataRecebimento;

                    nfe.numeroProtocoloProcessamento = retornoOffLine.Protocolo;
                    nfe.xmlProtocoloAutorizacaoNfe = retornoOffLine.XMLProc;

                    // Same extraction of the numeric code from characters 35 to 42 of the key as
                    // in Emitir_NFCe.
                    nfe.codigoSegurancaChaveAcesso = int.Parse(retornoOffLine.ChaveNFe.Substring(35, 8));

                    if (!string.IsNullOrEmpty(retornoOffLine.ErrorEnvioEmail))
                    {
                        MessageBox.Show("Erro no email: " + retornoOffLine.ErrorEnvioEmail);
                    }
                    return true;
                }
                else
                {
                    if (retornoOffLine.xMotivo != null)
                    {
                        nfe.MensagensErro.Add("Rejeição: " + retornoOffLine.cStat + "\n" + retornoOffLine.xMotivo);
                        MessageBox.Show("Mensagem: " + retornoOffLine.xMotivo);
                    }
                    else
                        nfe.MensagensErro.Add("Rejeição: " + retornoOffLine.cStat);
                }
            }
            catch (ApplicationException er)
            {
                NtClass.Login.Log(er.Message, "vincoNFCe.Autorizar_NFCeOffLine ApplicationException NFCe ID:" + nfe.Id_VendaSQL);
                ntClass.Forms.Message_Box.Aviso(er.Message, "ApplicationException");
            }
            catch (Exception er)
            {
                NtClass.Login.Log(er.Message, "vincoNFCe.Autorizar_NFCeOffLine Exception NFCe ID:" + nfe.Id_VendaSQL);
                ntClass.Forms.Message_Box.Aviso(string.Format("{0}", er), "Exception");
            }
            return false;
        }

        /// <summary>
        /// Offline counterpart of TryAutorizar on the second integrator. ApplicationException is
        /// passed on at once without querying or counting. Other exceptions fall back to a status
        /// query, and if that fails the failure is counted and the exception is rethrown.
        /// </summary>
        private static IRetornoAutorizar TryAutorizarOffline(string base64offline)
        {
            IRetornoAutorizar retornoOffLine = null;
            try
            {
                retornoOffLine = oNFeRetaguarda.AutorizarNFCeOffLine(base64offline);
            }
            catch (ApplicationException)
            {
                // Application errors are not treated as communication failures, so they do not
                // move the contingency counters.
                throw;
            }
            catch (Exception)
            {
                // Contingencia was cleared by Autorizar_NFCeOffLine before this call, so the query
                // normally runs.
                try
                {
                    if (!oNFeRetaguarda.Contingencia)
                        retornoOffLine = oNFeRetaguarda.Verificar();
                }
                catch (Exception)
                {
                    // Here the exception rethrown is the one from Verificar, not the one from the
                    // authorization attempt.
                    FalhasDeComunicacao++;
                    if (PrimeiraFalha == null)
                        PrimeiraFalha = DateTime.Now;
                    throw;
                }
            }
            return retornoOffLine;
        }


        /// <summary>
        /// Cancels an authorized note by event through the main integrator. It returns true for the
        /// accepted status codes, after copying the event id, protocol and event XML into vcanc.
        /// </summary>
        public bool Cancelar_NFCe(JalbeRix.VendasCancelamento vcanc, Ambiente ambiente)
        {
            var idVenda = vcanc.ID;
            var txtJustificativa = vcanc.Justificativa;
            try
            {
                if (!Checkup())
                    return false;

                integrator.AlterarStringDeConexaoDaFonteDeDados("Retaguarda", ConectionStringOdbc);
                // Cancellation uses its own system key, different from the one used for issuing.
                integrator.SetIdKeySistema("<ID_KEY_SISTEMA_CANCELAMENTO>");

                integrator.SetEnvironment((int)ambiente, 4, 1, 1);


                // Event XML is filed under Cancelada\yyyyMM\dd for today's date, not the note's
                // original date.
                var Ano = DateTime.Now.Date.ToString("yyyyMM");
                var Data = DateTime.Now.Day.ToString("00");
                if (ambiente == Ambiente.Homologacao)
                {
                    integrator.EnderecoCancelada = Path.Combine(@"C:\NtDir\NFCe_Homologacao\", Ano, Data);
                }
                else
                {
                    integrator.EnderecoCancelada = Path.Combine(DiretorioXml, "Cancelada", Ano, Data);
                }

                if (!Directory.Exists(integrator.EnderecoCancelada))
                    Directory.CreateDirectory(integrator.EnderecoCancelada);

                integrator.SetNumeroCopias(1);
                integrator.PrintToDefaultPrinter = false;

                integrator.ClearParams();

                integrator.AddParams(idVenda.ToString());

                // The sale id added above tells the integrator which note to cancel. The
                // justification text is sent as given.
                var retorno = integrator.CancelarPorEvento(txtJustificativa);

                var erros = integrator.GetErroXSD();
                if (erros != null && erros.Length > 0)
                {
                    List<string> erroes = new List<string>();
                    erroes.Add("Cancelar_NFCe: " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + ((ambiente == Ambiente.Homologacao) ? " em Homologação" : ""));
                    for (var i = 0; i < erros.Length; i++)
                    {
                        erroes.Add(erros[i].Titulo + ":\n" + erros[i].Descricao);
                        MessageBox.Show(erros[i].Descricao, erros[i].Titulo, MessageBoxButtons.OK,
                            MessageBoxIcon.Stop);
                    }
                    // Errors are saved by the sale id rather than by series and number.
                    JalbeRix.LOG.NFCe.Salvar(idVenda, erroes);
                }

                // Reaching this line means the service answered, so the counters reset even when
                // the cancellation is refused.
                FalhasDeComunicacao = 0;
                PrimeiraFalha = null;
                // cStat is text here. Prefixing the character '0' lets empty text parse as 0, and
                // "135" parses as 0135, i.e. 135.
                switch (int.Parse('0' + retorno.cStat.Trim()))
                {
                    case 101: // Cancelamento NFC-e
                    case 128: // Cancelamento NF-e
                    case 135: // Cancelamento NFC-e
                    case 136: // Cancelamento NF-e
                    // 151 is accepted along with the commented codes, so all five count as a
                    // completed cancellation.
                    case 151:
                        //aceitos
                        vcanc.IdCancelamento = retorno.Id;
                        vcanc.Protocolo = retorno.nProt;
                        vcanc.XmlCancelamento = retorno.ProcEventoNFe;
                        return true;
                    default:
                        if (retorno.xMotivo != null)
                            MessageBox.Show("Mensagem: " + retorno.xMotivo);
                        break;
                }
            }
            catch (ApplicationException er)
            {
                MessageBox.Show(er.Message, "ApplicationException", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception er)
            {
                // Only non-application exceptions count as communication failures.
                FalhasDeComunicacao++;
                if (PrimeiraFalha == null)
                    PrimeiraFalha = DateTime.Now;
                MessageBox.Show(string.Format("{0}", er), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            return false;
        }

        /// <summary>
        /// Voids a single number (start and end are both vInutilizar.Numero) through the second
        /// integrator, without the sale database. It returns true when the voiding is confirmed or
        /// the service reports it was already voided.
        /// </summary>
        public bool Inutilizar_NFCe(JalbeRix.Vendas vInutilizar,  string motivo, Ambiente ambiente)
        {
            try
            {
                NtClass.Login.Log("Inutilizar Série: " + vInutilizar.Serie + " Número:" + vInutilizar.Numero.ToString(), "InutilizarNFCe() ");

                // Like Autorizar_NFCeOffLine, it builds the second integrator synchronously if it
                // is still missing.
                if (oNFeRetaguarda == null)
                {
                    oNFeRetaguarda = InstanciarVinco(true);
                    if (oNFeRetaguarda == null)
                        return false;
                }
                // Stops without a message if the integrator's check fails.
                if (!oNFeRetaguarda.VerificaPortaliContNFe())
                    return false;

                var Ano = DateTime.Now.Date.ToString("yyyyMM");
                var Data = DateTime.Now.Day.ToString("00");

                oNFeRetaguarda.AlterarStringDeConexaoDaFonteDeDados("Retaguarda", ConectionStringOdbc);
                oNFeRetaguarda.SetIdKeySistema("<ID_KEY_SISTEMA>");
                oNFeRetaguarda.SetEnvironment((int)ambiente, 4, 1, 1);

                if (ambiente == Ambiente.Homologacao)
                {
                    oNFeRetaguarda.EnderecoInutilizada = Path.Combine(@"C:\NtDir\NFCe_Homologacao\", Ano, Data);
                }
                else
                {
                    oNFeRetaguarda.EnderecoInutilizada = Path.Combine(DiretorioXml, "Inutilizada", Ano, Data);
                }

                if (!Directory.Exists(oNFeRetaguarda.EnderecoInutilizada))
                    Directory.CreateDirectory(oNFeRetaguarda.EnderecoInutilizada);

                oNFeRetaguarda.SetNumeroCopias(1);
                oNFeRetaguarda.PrintToDefaultPrinter = false;

                oNFeRetaguarda.ClearParams();

                int serie = 1;
                int.TryParse(vInutilizar.Serie, out serie);

                // The CNPJ is stripped of punctuation and spaces. The first two characters of the
                // municipality IBGE code are the state code, and the year comes from the sale's
                // reception date.
                var retorno = oNFeRetaguarda.InutilizarSemIntegracao(motivo,
                    Util.ChrTran(JalbeRix.ParametrosSQL.Emitente.Cnpj.Valor, ".-/\\, ", ""), JalbeRix.ParametrosSQL.Emitente.Cod_IBGE.Valor.Substring(0, 2),
                    vInutilizar.dt_recebimento.Year, serie, vInutilizar.Numero, vInutilizar.Numero);

                var erros = oNFeRetaguarda.GetErroXSD();
                if (erros != null && (erros.Length > 0))
                {
                    List<string> erroes = new List<string>();
                    erroes.Add("Inutilizar_NFCe: " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + ((ambiente == Ambiente.Homologacao) ? " em Homologação" : ""));
                    for (var i = 0; i < erros.Length; i++)
                    {
                        // Validation entries with an empty description are skipped, so the saved
                        // log can hold only the header line.
                        if (!string.IsNullOrWhiteSpace(erros[i].Descricao))
                        {
                            erroes.Add(erros[i].Titulo + ":\n" + erros[i].Descricao);
                            ntClass.Forms.Message_Box.Aviso(erros[i].Descricao, erros[i].Titulo);
                        }
                    }
                    JalbeRix.LOG.NFCe.Salvar(vInutilizar.dt_nota ?? DateTime.Now, vInutilizar.Serie, vInutilizar.Numero, erroes);
                }
                // The service answered, so the counters reset whatever the outcome.
                FalhasDeComunicacao = 0;
                PrimeiraFalha = null;
                // 102 is confirmed voiding. The note records status 102, the protocol, the return
                // XML, the reason as infAdFisco and the service's reception date as dt_nota.
                if (retorno.cStat == 102)
                {
                    vInutilizar.cod_sit = 102;
                    vInutilizar.ProtocoloAutorizacao = retorno.Protocolo;
                    vInutilizar.Xml_Autorizacao = retorno.XMLRetorno;
                    vInutilizar.infAdFisco = motivo;
                    DateTime dataRecebimento = DateTime.Now;
                    DateTime.TryParseExact(retorno.DataRecebimento, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dataRecebimento);
                    vInutilizar.dt_nota = dataRecebimento;
                    return true;
                }
                else
                {
                    List<string> erroes = new List<string>();
                    erroes.Add("Inutilizar_NFCe: " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + ((ambiente == Ambiente.Homologacao) ? " em Homologação" : ""));
                    erroes.Add("cStat: " + retorno.cStat.ToString() + " Motivo: " + retorno.xMotivo);
                    JalbeRix.LOG.NFCe.Salvar(vInutilizar.dt_nota ?? DateTime.Now, vInutilizar.Serie, vInutilizar.Numero, erroes);
                    // Status 563 means a voiding for this range already exists. The note is marked
                    // 102 as if voided now and keeps any infAdFisco it already had.
                    if (retorno.cStat == 563)
                    {
                        vInutilizar.cod_sit = 102;
                        // Takes the protocol from the reason text between "[nProt:" and "]", since
                        // no protocol field is filled for this status.
                        vInutilizar.ProtocoloAutorizacao = NtClass.Code.Util.StrExtract(retorno.xMotivo, "[nProt:", "]");
                        if (string.IsNullOrWhiteSpace(vInutilizar.infAdFisco))
                            vInutilizar.infAdFisco = motivo;
                        ntClass.Forms.WaitWindow.NoWait(retorno.xMotivo);
                        return true;
                    }
                    else
                    {
                        // Other statuses are stored in cod_sit so the caller can see why the
                        // voiding was refused.
                        vInutilizar.cod_sit = retorno.cStat;
                        ntClass.Forms.Message_Box.Aviso("Mensagem: " + retorno.xMotivo, "Atenção");
                    }
                }
            }
            catch (ApplicationException er)
            {
                ntClass.Forms.Message_Box.Aviso(er.Message, "ApplicationException");
            }
            catch (Exception er)
            {
                FalhasDeComunicacao++;
                if (PrimeiraFalha == null)
                    PrimeiraFalha = DateTime.Now;
                ntClass.Forms.Message_Box.Aviso(string.Format("{0}", er), "Exception");
            }
            return false;
        }

        /// <summary>
        /// Queries the service for a note's current status and writes cStat into nfce.cod_sit. It
        /// returns true whenever the query completes, whatever the status, so callers must read
        /// cod_sit. It returns false only on a failed Checkup or an exception.
        /// </summary>
        public bool VerificarStatus_NFeEmitida(JalbeRix.Vendas nfce,  Ambiente ambiente, bool exibirMensagemNaoConstaNaBase = true)
        {
            try
            {
                NtClass.Login.Log("Verificar Série: " + nfce.Serie + " Número:" + nfce.Numero.ToString(), "VerificarStatus_NFeEmitida()");
                if (!Checkup())
                    return false;

                // This method takes its connection string from JetLojaSQL instead of the one
                // passed to the constructor.
                integrator.AlterarStringDeConexaoDaFonteDeDados("Retaguarda", JalbeRix.JetLojaSQL.OdbcStringConnection());
                integrator.SetIdKeySistema("<ID_KEY_SISTEMA>");

                integrator.SetEnvironment((int)ambiente, 4, 1, 1);

                integrator.SetTipoNota(1);

                var Ano = DateTime.Now.Date.ToString("yyyyMM");
                var Data = DateTime.Now.Day.ToString("00");
                if (ambiente == Ambiente.Homologacao)
                    integrator.EnderecoAutorizada = Path.Combine(@"C:\NtDir\NFCe_Homologacao\", Ano, Data);
                else
                    integrator.EnderecoAutorizada = Path.Combine(DiretorioXml, "Autorizada", Ano, Data);

                // Event files from the query go to the same dated folder as authorized notes.
                integrator.EnderecoEvento = integrator.EnderecoAutorizada;


                if (!Directory.Exists(integrator.EnderecoAutorizada))
                    Directory.CreateDirectory(integrator.EnderecoAutorizada);

                integrator.SetNumeroCopias(1);
                integrator.PrintToDefaultPrinter = false;

                integrator.ClearParams();

                integrator.AddParams(nfce.id_Venda.ToString());

                var retorno = integrator.Verificar();


                var erros = integrator.GetErroXSD();
                if (erros != null && erros.Length > 0)
                {
                    List<string> erroes = new List<string>();
                    erroes.Add("VerificarStatus_NFeEmitida: " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + ((ambiente == Ambiente.Homologacao) ? " em Homologação" : ""));
                    for (var i = 0; i < erros.Length; i++)
                    {
                        erroes.Add(erros[i].Titulo + ":\n" + erros[i].Descricao);
                        NtClass.Login.Log(erros[i].Titulo + "\n" + erros[i].Descricao, "VerificarStatus_NFeEmitida()");
                        ntClass.Forms.Message_Box.Aviso(erros[i].Descricao, erros[i].Titulo);
                    }
                    JalbeRix.LOG.NFCe.Salvar(nfce.dt_nota ?? DateTime.Now, nfce.Serie, nfce.Numero, erroes);
                }

                // Stored before branching, so a refusal also leaves its status in the note.
                nfce.cod_sit = retorno.cStat;

                if (retorno.cStat == 100) // venda confirmada no SEFAZ
                {
                    nfce.CHV_NFE = retorno.ChaveNFe;
                    DateTime dataRecebimento = DateTime.Now;
                    DateTime.TryParseExact(retorno.DataRecebimento, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dataRecebimento);
                    nfce.dt_nota = dataRecebimento;

                    nfce.ProtocoloAutorizacao = retorno.Protocolo;
                    nfce.Xml_Autorizacao = retorno.XMLProc;

                    if (!string.IsNullOrEmpty(retorno.ErrorEnvioEmail))
                    {
                        ntClass.Forms.Message_Box.Aviso("Erro no email: " + retorno.ErrorEnvioEmail, "Atenção");
                    }
                }
                else
                {
                    List<string> erroes = new List<string>();
                    erroes.Add("VerificarStatus_NFeEmitida: " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + ((ambiente == Ambiente.Homologacao) ? " em Homologação" : ""));
                    erroes.Add("cStat: " + retorno.cStat.ToString() + " Motivo: " + retorno.xMotivo);
                    JalbeRix.LOG.NFCe.Salvar(nfce.dt_nota ?? DateTime.Now, nfce.Serie, nfce.Numero, erroes);
                    // Status 217 says the note is not on the service's records. Callers can
                    // silence that message by passing false, while it is still saved to the log
                    // above.
                    if (!exibirMensagemNaoConstaNaBase && retorno.cStat == 217)
                    {
                        
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(retorno.xMotivo))
                        {
                            ntClass.Forms.Message_Box.Aviso("Mensagem: " + retorno.xMotivo, "Atenção");
                        }
                    }
                }
                // True here means the query ran, not that the note is authorized.
                return true;
            }
            catch (ApplicationException er)
            {
                ntClass.Forms.Message_Box.Aviso(er.Message, "ApplicationException");
            }
            catch (Exception er)
            {
                ntClass.Forms.Message_Box.Aviso(string.Format("{0}", er), "Exception");
            }
            return false;
        }

        /// <summary>
        /// Lets the user download the certificate-authority chain archive and feeds the chosen zip
        /// to an integrator. It returns false if the dialog is cancelled or any step throws.
        /// </summary>
        public static bool AtualizarCadeiaCertificados()
        {
            try
            {
                // Opens the download page in the default browser before showing the file dialog,
                // so the user can save the archive and then pick it.
                System.Diagnostics.Process.Start("https://www.gov.br/iti/pt-br/assuntos/repositorio/certificados-das-acs-da-icp-brasil-arquivo-unico-compactado");
                OpenFileDialog f = new OpenFileDialog();
                f.Filter = "zip|*.zip";
                f.FileName = "ACcompactado.zip";
                f.Title = "Arquivo Único - Cadeia Vigente";

                if (f.ShowDialog() != DialogResult.OK) return false;
                // Uses the main integrator if it exists. Otherwise it starts a separate one with
                // default settings and a company key, held only for this call.
                var i = integrator;
                if (i == null)
                {
                    i = new NFeIntegrator();
                    i.Throwable = true;
                    i.Contingencia = false;
                    i.IdKeyEmpresa = "<ID_KEY_EMPRESA>";
                    i.Start();
                }
                i.SetIdKeySistema("<ID_KEY_SISTEMA>");
                i.AtualizaCadeiaDeCertificados(f.FileName);
            }
            catch (Exception er)
            {
                ntClass.Forms.Message_Box.Error(er.ToString(), "Erro", true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Cast to int and passed as the first argument of SetEnvironment. Homologacao also
        /// redirects output to the fixed C:\NtDir homologation folders.
        /// </summary>
        public enum Ambiente
        {
            Producao = 1,
            Homologacao = 2
        }
    }
}
