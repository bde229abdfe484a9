/*
 * Issues and cancels SAT CF-e fiscal coupons through a shared NFeIntegrator engine, and records
 * each sale with its items, customer, payments and exchanges in the SQL database. The constructor
 * starts a background thread that builds the static engine. SetVinco rebuilds the engine if it is
 * missing or failed, then reloads the issuer, software-house and register parameters before every
 * engine call. FinalizarVenda saves a pending SAT_Pedido row, passes its id to Autorizar, and then
 * either deletes the row on refusal or fills it from the response. CarregarVenda and the cancel
 * path set the access key, identifier and PDF path that the printing and query methods read later.
 */
using JalbeRix;
using JalbeRix.DAL;
using NtClass.Code;
using ntClass.Forms;
using SyroRo.Infra;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Vinco.iContNFe.NFeIntegratorInterOp;
using static ImpressaoNaoFiscal.ModoGraficoPDF;

namespace JetLojaVenda.Class.CFe
{
    /// <summary>
    /// One instance serves one sale at a time: its fields are set by CarregarVenda, FinalizarVenda
    /// or CancelarVendaXML, and read afterwards by Imprimir, IdentificadorVenda, ChaveDeAcesso and
    /// NumeroNF.
    /// </summary>
    public class ntSat_Vinco : JetLojaVenda.Class.CFe.iCFe
    {
        /// <summary>
        /// Defaults to the SAT CF-e model, so callers that inspect codigoModeloDocumento see SAT
        /// without setting it.
        /// </summary>
        public JalbeRix.DAL.CodigoModeloDocumento codigoModeloDocumento { get; set; } = JalbeRix.DAL.CodigoModeloDocumento.SAT_CF_e;
        public DadosEquipamento DadosEquipamento { get; set; } = new DadosEquipamento();
       

        /// <summary>
        /// Set only by CarregarVenda. FinalizarVenda, the SQL save methods, CancelarVendaXML and
        /// Imprimir all dereference it, so a sale must be loaded before any of them runs.
        /// </summary>
        private boVenda oVenda;

        /// <summary>
        /// Selects which system id key SetVinco sends to the engine. Concentrador has no key, and
        /// SetVinco throws NotSupportedException for it.
        /// </summary>
        private enum projeto
        {
            Venda,
            Cancelamento,
            Concentrador
        }

        /// <summary>
        /// Static, so every instance shares one start-up thread. StartThread creates a new thread
        /// only when none exists yet or the last attempt failed.
        /// </summary>
        static Thread ThreadVinco;
        /// <summary>
        /// InstanciarVinco clears this at the start of each attempt and sets it when the engine
        /// fails to start. StartThread and SetVinco then use it as the signal to retry.
        /// </summary>
        static bool ThreadFalhou = false;

        /// <summary>
        /// The CFe and CFeCanc fragments of the loaded sale XML. They are kept only to derive
        /// chaveDeAcesso in CarregarVenda.
        /// </summary>
        string xmlCfe;
        string xmlCfeCancelado;
        /// <summary>
        /// Built as "SAT_" + serial + "_" + coupon number. It stays empty until a pedido is loaded
        /// or a sale is authorized, and IdentificadorVenda throws while it is empty.
        /// </summary>
        string identificador = "";
        /// <summary>
        /// Always carries the "CFe" prefix when it is not empty. The PDF file names are built by
        /// removing that prefix again.
        /// </summary>
        string chaveDeAcesso = "";
        /// <summary>
        /// Cached SAT serial number. When it is empty, FinalizarVenda calls EmissorAtivo to read it
        /// from the device status before authorizing.
        /// </summary>
        string numeroSerieSAT = "";
        /// <summary>
        /// An empty value means there is no PDF to print. Every path that cannot find the file on
        /// disk resets it to "".
        /// </summary>
        string pathPDF = "";
        /// <summary>
        /// Coupon number kept as text. NumeroNF parses it and returns 0 when it is empty or not
        /// numeric.
        /// </summary>
        string numeroDocumento = "";

        /// <summary>
        /// Static and public, so all instances and the start-up thread share one engine. It stays
        /// null until the background thread or SetVinco assigns a started instance.
        /// </summary>
        public static NFeIntegrator vincoSAT;
        /// <summary>
        /// Read once in the constructor and handed to the engine as the "Retaguarda" data source on
        /// every SetVinco call.
        /// </summary>
        readonly string ConectionStringOdbc = string.Empty;

        /// <summary>
        /// Starting the engine here lets it warm up in the background. The constructor does not
        /// wait for it, and SetVinco covers the case where it is still not ready.
        /// </summary>
        public ntSat_Vinco()
        {
            ConectionStringOdbc = JalbeRix.JetLojaSQL.OdbcStringConnection();
            StartThread();
        }
        /// <summary>
        /// Creates and starts an engine whose cache folder is separated per issuer CNPJ. It returns
        /// null instead of throwing when start-up fails.
        /// </summary>
        private static NFeIntegrator InstanciarVinco()
        {
            ThreadFalhou = false;

            NFeIntegrator Vinco = null;
            // Punctuation and spaces are removed, so a CNPJ written as "12.345.678/0001-90" yields
            // the folder C:\NtDir\Vinco\12345678000190\CacheFolderSAT.
            string Cnpj = Util.ChrTran(JalbeRix.ParametrosSQL.Emitente.Cnpj.Valor, " .,/\\-", "");
            // The separator is added only for a non-blank CNPJ. A blank CNPJ therefore gives
            // C:\NtDir\Vinco\CacheFolderSAT with no empty path segment.
            if (!string.IsNullOrWhiteSpace(Cnpj)) Cnpj += "\\";
            string CacheFolderSAT = @"C:\NtDir\Vinco\" + Cnpj + "CacheFolderSAT";
            if (!Directory.Exists(CacheFolderSAT)) Directory.CreateDirectory(CacheFolderSAT);

            // Empresa.config is looked for in ..\Comum first and then in the working folder. The
            // file found replaces any older copy in the cache folder.
            string filePath = "";
            if (File.Exists(@"..\Comum\Empresa.config")) filePath = @"..\Comum\Empresa.config";
            else if (File.Exists("Empresa.config")) filePath = "Empresa.config";
            if (!string.IsNullOrWhiteSpace(filePath))
            {
                try
                {
                    if (File.Exists(CacheFolderSAT + "\\Empresa.config")) File.Delete(CacheFolderSAT + "\\Empresa.config");
                    File.Copy(filePath, CacheFolderSAT + "\\Empresa.config");
                }
                catch (Exception) { }
            }

            try
            {
                // All properties are assigned before Start(), which is called last.
                Vinco = new NFeIntegrator();
                Vinco.CacheFolder = CacheFolderSAT;
                Vinco.DebugLog = false;
                Vinco.Contingencia = false;
                Vinco.Throwable = true;
                Vinco.Start(); // Iniciar o motor da nota fiscal Eletrônica
                // Each message stays up for about 3 seconds. When this runs from SetVinco rather
                // than the start-up thread, the caller is blocked for that time.
                WaitWindow.NoWait("Vinco.NFeIntegrator() iniciada com sucesso", 5);
                Thread.Sleep(3000);
                WaitWindow.ClearAll();
            }
            catch (Exception ex)
            {
                // On failure the flag is set and the engine is nulled, so the next StartThread or
                // SetVinco call builds a new engine.
                ThreadFalhou = true;
                NtClass.Login.Log(ex.ToString(), "InstanciarVinco SAT");
                Vinco = null;
                WaitWindow.NoWait("Falha ao instanciar Vinco.NFeIntegrator()", 5);
                Thread.Sleep(3000);
                WaitWindow.ClearAll();
            }
            return Vinco;
        }
        /// <summary>
        /// Fire-and-forget: the lambda writes the result to the static vincoSAT only when the
        /// thread finishes, and vincoSAT stays null until then.
        /// </summary>
        public static void StartThread()
        {
            if (ThreadVinco == null || ThreadFalhou)
            {
                ThreadVinco = new Thread(new ThreadStart(() => vincoSAT = InstanciarVinco()));
                ThreadVinco.Start();
            }
        }
        public Int32 Id_VendaSQL { get; set; }
        /// <summary>
        /// Prepares the engine for a sale and queries the SAT device, showing any SEFAZ message
        /// returned. It fills numeroSerieSAT only when the serial is still unknown. It returns
        /// false only when the engine could not be set up.
        /// </summary>
        public bool EmissorAtivo()
        {
            if (!SetVinco(projeto.Venda)) return false;

            var consultarSATResponse = vincoSAT.ConsultarSAT();
            if (!string.IsNullOrWhiteSpace(consultarSATResponse.SATmensagemSEFAZ))
                WaitWindow.NoWait(consultarSATResponse.SATmensagemSEFAZ, 5);
            if (string.IsNullOrWhiteSpace(numeroSerieSAT))
            {
                var consultarStatusOperacionalResponse = vincoSAT.ConsultarStatusOperacional();
                if (!string.IsNullOrWhiteSpace(consultarStatusOperacionalResponse.SATConteudoRetorno))
                {
                    // The serial is the fourth '|' field; for example "a|b|c|900123|..." yields
                    // "900123". A reply with fewer than four fields yields null.
                    numeroSerieSAT = consultarStatusOperacionalResponse.SATConteudoRetorno.Split('|').ElementAtOrDefault(3);
                }
            }
            return true;
        }
        /// <summary>
        /// Must run right before each engine operation, because it clears and rebuilds the
        /// positional parameter list. Callers then append the sale or cancel id as the twelfth
        /// parameter. Returns false only when no engine can be started.
        /// </summary>
        bool SetVinco(projeto Projeto)
        {
            if (vincoSAT == null || ThreadFalhou)
            {
                // If the background start is still running, it is aborted and the engine is built
                // synchronously on the caller's thread instead.
                if (ThreadVinco != null && ThreadVinco.IsAlive) ThreadVinco.Abort();
                vincoSAT = InstanciarVinco();
                if (vincoSAT == null) return false;
            }

            vincoSAT.AlterarStringDeConexaoDaFonteDeDados("Retaguarda", ConectionStringOdbc);
            if (Projeto == projeto.Venda)
                vincoSAT.SetIdKeySistema("<ID_KEY_SISTEMA_VENDA>");
            else if (Projeto == projeto.Cancelamento)
                vincoSAT.SetIdKeySistema("<ID_KEY_SISTEMA_CANCELAMENTO>");
            else
                throw new NotSupportedException();
            // Activation code, vendor and DLL path are taken from the SAT settings on every call,
            // so changes to the settings apply to the next operation.
            vincoSAT.CodigoDeAtivacaoSAT = ParametrosSQL.SAT.CodigoAtivacao.Valor;
            vincoSAT.VendorSAT = ParametrosSQL.SAT.FabricanteEnum().ToString();
            vincoSAT.DllPathSAT = pathDLLs();

            vincoSAT.SetEnvironment(1, 1, 1, 1);
            vincoSAT.SetTipoNota(1);
            // Backup folder relative to the working directory, one per day, shaped
            // CopiaSeguranca\Xml_Sat\yyyy_MM\dd. Authorized and cancelled XML share it, and
            // CarregarVenda rebuilds the same pattern to find old PDFs.
            string BackupXmlSatFolder = string.Format(@"CopiaSeguranca\Xml_Sat\{0:yyyy}_{0:MM}\{0:dd}", DateTime.Now);
            vincoSAT.EnderecoAutorizada = BackupXmlSatFolder;
            vincoSAT.EnderecoCancelada = BackupXmlSatFolder;

            if (!Directory.Exists(vincoSAT.EnderecoAutorizada)) Directory.CreateDirectory(vincoSAT.EnderecoAutorizada);

            vincoSAT.SetNumeroCopias(1);
            vincoSAT.PrintToDefaultPrinter = false;

            // Parameters are positional. The eleven values below must keep this order, with the
            // operation's id added last by the caller.
            vincoSAT.ClearParams();
            vincoSAT.AddParams(JalbeRix.ParametrosSQL.Emitente.Cnpj.Valor);
            vincoSAT.AddParams(JalbeRix.ParametrosSQL.Emitente.IE.Valor);
            vincoSAT.AddParams(JalbeRix.ParametrosSQL.Emitente.IM.Valor);
            vincoSAT.AddParams(JalbeRix.ParametrosSQL.Emitente.CRT.Valor.ToString());
            // Sends "S" when REGIME_ISSQN is above 0 and "N" otherwise. RATITE_ISSQN sends "S"
            // only when it equals exactly 1.
            vincoSAT.AddParams(JalbeRix.ParametrosSQL.Emitente.REGIME_ISSQN.Valor > 0 ? "S" : "N");
            vincoSAT.AddParams(JalbeRix.ParametrosSQL.Emitente.RATITE_ISSQN.Valor == 1 ? "S" : "N");

            // Dots, dashes and slashes are removed, so "12.345.678/0001-90" is sent as
            // "12345678000190".
            vincoSAT.AddParams(ParametrosSQL.SAT.CNPJ_SofwareHouse.Valor.Replace(".", "").Replace("-", "").Replace("/", ""));
            vincoSAT.AddParams(ParametrosSQL.SAT.VersaoDadosAC.Valor);
            vincoSAT.AddParams(ParametrosSQL.SAT.AssinaturaAC.Valor);

            vincoSAT.AddParams(ParametrosSQL.SAT.NumeroCaixa.Valor.ToString());
            vincoSAT.AddParams(ParametrosSQL.SAT.CodigoAtivacao.Valor);
            return true;
        }
        /// <summary>
        /// Maps the configured manufacturer to a DLL path relative to the working directory, made
        /// absolute by GetFullPath. Unlisted values fall back to Sat.dll, and two manufacturers
        /// share the same Dimep_Elgin DLL.
        /// </summary>
        string pathDLLs()
        {
            SatFabricante fabricante = ParametrosSQL.SAT.FabricanteEnum();
            string dllName = "";
            switch (fabricante)
            {
                case SatFabricante.Padrao: dllName = "Sat.dll"; break;
                case SatFabricante.Bematech: dllName = "Bematech\\BemaSAT.dll"; break;
                case SatFabricante.ControlId: dllName = "ControlId\\libsatid.dll"; break;
                case SatFabricante.Dimep: dllName = "Dimep_Elgin\\dllsat.dll"; break;
                case SatFabricante.Elgin: dllName = "Dimep_Elgin\\dllsat.dll"; break;
                case SatFabricante.Gertec: dllName = "Gertec\\GERSAT.dll"; break;
                case SatFabricante.Sweda: dllName = "Sweda\\SATDLL.dll"; break;
                case SatFabricante.Tanca: dllName = "Tanca\\Sat.dll"; break;
                case SatFabricante.Daruma: dllName = "Daruma\\dllsat.dll"; break;
                default: dllName = "Sat.dll"; break;
            }
            return Path.GetFullPath(dllName);
        }

        /// <summary>
        /// Resets the per-sale state and takes the access key from the sale XML, preferring the
        /// cancel XML when present. For Id="CFe123" the text after Id="CFe is "123", stored as
        /// "CFe123". An empty or null XML leaves the key empty. This always returns true.
        /// </summary>
        public bool CarregarVenda(boVenda oVenda)
        {
            pathPDF = "";
            this.oVenda = oVenda;
            xmlCfe = Util.StrExtract(oVenda.Xml ?? "", "<CFe>", "</CFe>", 1, false, true);
            xmlCfeCancelado = Util.StrExtract(oVenda.Xml ?? "", "<CFeCanc>", "</CFeCanc>", 1, false, true);
            identificador = "";
            numeroDocumento = "";

            if (!string.IsNullOrWhiteSpace(xmlCfeCancelado))
                chaveDeAcesso = Util.StrExtract(xmlCfeCancelado ?? "", "Id=\"CFe", "\"", 1, false, false);
            else
                chaveDeAcesso = Util.StrExtract(xmlCfe ?? "", "Id=\"CFe", "\"", 1, false, false);
            if (!string.IsNullOrWhiteSpace(chaveDeAcesso))
                chaveDeAcesso = "CFe" + chaveDeAcesso;
            return true;
        }
        /// <summary>
        /// Loads the sale as above and then requires a SAT_Pedido row. Any other object, including
        /// null, returns false after the sale state has already been replaced.
        /// </summary>
        public bool CarregarVenda(boVenda oVenda, object pedido = null)
        {
            if (!CarregarVenda(oVenda)) return false;
            if (!(pedido is SAT_Pedido)) return false;
            SAT_Pedido SatPedido = (SAT_Pedido)pedido;

            this.numeroSerieSAT = SatPedido.NR_SAT.Trim();
            // The parts are trimmed, so NR_SAT " 900 " and NUM_CFE " 45 " give "SAT_900_45".
            identificador = ("SAT_" + numeroSerieSAT + "_" + SatPedido.NUM_CFE.Trim());
            numeroDocumento = SatPedido.NUM_CFE.Trim();

            // DtRef wins over DT_DOC, so the PDF is looked for in the same day folder SetVinco
            // used when the coupon was issued.
            DateTime Data = SatPedido.DtRef ?? SatPedido.DT_DOC;
            pathPDF = string.Format(@"CopiaSeguranca\Xml_Sat\{0:yyyy}_{0:MM}\{0:dd}\", Data) + chaveDeAcesso.Replace("CFe", "");
            if (oVenda.Cancelado) pathPDF += "-cancSAT.pdf";
            else pathPDF += "-procSAT.pdf";
            // Cleared when the file is absent, so Imprimir silently does nothing for this sale.
            if (!File.Exists(pathPDF)) pathPDF = "";

            return true;
        }
        /// <summary>
        /// The XML-based cancel is not performed by this emitter and always reports false.
        /// </summary>
        public bool CancelarVendaXML(string xml)
        {
            return false;
        }
        /// <summary>
        /// Cancels the coupon whose SAT_Pedido id is idVenda. On success it updates the database
        /// and prints the cancel PDF when possible. It returns false on setup failure or on any
        /// engine code other than 7000.
        /// </summary>
        public bool CancelarVendaXML(int idVenda, string justificativa)
        {
            if (!SetVinco(projeto.Cancelamento)) return false;
            vincoSAT.AddParams(idVenda.ToString());
            var retorno = vincoSAT.CancelarPorEvento("O cliente desistiu da venda");

            // XSD validation errors are logged and shown, but they do not stop the method; only
            // the return code below decides success.
            var Erros = vincoSAT.GetErroXSD();
            if (Erros != null && Erros.Length > 0)
            {
                for (int i = 0; i < Erros.Length; i++)
                {
                    NtClass.Login.Log(Erros[i].Descricao, "ntSat_Vinco.CancelarVendaXML ID:" + idVenda.ToString());
                    Message_Box.Error(Erros[i].Descricao, Erros[i].Titulo, false);
                }
            }

            int SATCCCC = -1;
            // TryParse writes 0 when the text is not numeric, so an unparsable code is also
            // treated as a failure.
            Int32.TryParse(retorno.SATEEEEE, out SATCCCC);
            if (SATCCCC != 7000)
            {
                if (!string.IsNullOrWhiteSpace(retorno.SATmensagem)) Message_Box.Error(retorno.SATmensagem, "Erro SAT", false);
                if (!string.IsNullOrWhiteSpace(retorno.SATmensagemSEFAZ)) Message_Box.Error(retorno.SATmensagemSEFAZ, "Mensagem SEFAZ", false);
                return false;
            }

            // The database is updated only after the engine accepted the cancellation.
            daoUtil.TrataErroSQL(() =>
                SalvarCancelamentoSAT(idVenda, retorno, justificativa));

            // The PDF name is the access key without its "CFe" prefix plus "-cancSAT.pdf". A
            // missing file or an unavailable printer still returns true.
            pathPDF = Path.Combine(vincoSAT.EnderecoCancelada, retorno.SATchaveConsulta.Replace("CFe", "") + "-cancSAT.pdf");
            if (File.Exists(pathPDF))
            {
                if (oVenda.VerificarImpressoraNaoFiscal())
                    ImprimirPDF(pathPDF, oVenda.ImpressoraNaoFiscal);
            }
            return true;
        }
        /// <summary>
        /// Marks the row as cancelled, puts the event XML in front of the stored XML and saves. If
        /// the row is linked to an exchange record, it also zeroes every exchanged quantity and
        /// adds a timestamped note. A missing row changes nothing, and the method returns true
        /// unless something throws.
        /// </summary>
        private static bool SalvarCancelamentoSAT(Int32 idVenda, Vinco.iContNFe.NFeIntegratorInterOp.Interface.IRetornoEvento retorno, string justificativa)
        {
            using (var context = new JalbeRix.Entities(JalbeRix.JetLojaSQL.StringConnection()))
            {
                var VendaSQL = context.SAT_Pedido.Where(s => s.id_SAT == idVenda).FirstOrDefault();
                if (VendaSQL != null)
                {
                    VendaSQL.COD_SIT = (Int32)tSitSAT.Cancelado;
                    VendaSQL.SAT_XML = retorno.ProcEventoNFe + VendaSQL.SAT_XML;
                    VendaSQL.Justificativa = justificativa ?? "";
                    // The cancellation is committed here on its own, so a later failure in the
                    // exchange part does not undo it.
                    context.SaveChanges();

                    if (VendaSQL.id_troca != 0)
                    {
                        var troca = context.Acertos.Where(t => t.id_Acertos == VendaSQL.id_troca).FirstOrDefault();
                        if (troca != null)
                        {
                            troca.AcertoItem = context.AcertoItem.Where(i => i.id_Acertos == troca.id_Acertos).ToList();
                            foreach (var item in troca.AcertoItem)
                            {
                                item.qtd = 0;
                            }
                            troca.Obs += "\nCupom Cancelado em " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                            context.SaveChanges();
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Sends the loaded sale to the SAT. The pending row is stored first so its id can be
        /// passed to the engine. On refusal the row is deleted and the messages are shown; on
        /// success it is completed and the PDF path is kept for Imprimir.
        /// </summary>
        public bool FinalizarVenda() //Id_VendaSQL
        {
            if (string.IsNullOrWhiteSpace(numeroSerieSAT))
                if (!EmissorAtivo()) return false;
            pathPDF = "";
            // Runs even after EmissorAtivo so the parameter list is rebuilt clean before the id is
            // appended.
            if (!SetVinco(projeto.Venda)) return false;
            using (JalbeRix.Entities context = new JalbeRix.Entities(JalbeRix.JetLojaSQL.StringConnection()))
            {
                // Saving here assigns id_SAT, which is sent as the twelfth engine parameter. A
                // save error propagates out of this method.
                var Pedido = FinalizarVenda_SalvarSQL(context);
                if (Pedido == null) return false;

                vincoSAT.AddParams(this.Id_VendaSQL.ToString());
                //******************************* Envia Venda para SAT *******************************
                var retorno = vincoSAT.Autorizar();

                var Erros = vincoSAT.GetErroXSD();
                if (Erros != null && Erros.Length > 0)
                {
                    for (int i = 0; i < Erros.Length; i++)
                    {
                        NtClass.Login.Log(Erros[i].Descricao, "ntSat_Vinco.FinalizarVenda ID:" + this.Id_VendaSQL.ToString());
                        Message_Box.Error(Erros[i].Descricao, Erros[i].Titulo, false);
                    }
                }

                // Success needs a code that parses to 0 and a non-blank coupon number. Anything
                // else rolls back the pending row.
                int SATCCCC = -1;
                Int32.TryParse(retorno.SATCCCC, out SATCCCC);
                if (SATCCCC != 0 || string.IsNullOrWhiteSpace(retorno.SATNumeroCFe))
                {
                    try
                    {
                        // The delete is attempted once. If it fails the error is only logged, and
                        // the pending row stays in the table.
                        context.SAT_Pedido.Remove(Pedido);
                        context.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        NtClass.Login.Log(ex.ToString(), "Não conseguiu apagar SAT_Venda.id_SAT: " + this.Id_VendaSQL.ToString());
                    }
                    if (!string.IsNullOrWhiteSpace(retorno.SATmensagem)) Message_Box.Error(retorno.SATmensagem, "Erro SAT", true);
                    if (!string.IsNullOrWhiteSpace(retorno.SATmensagemSEFAZ)) Message_Box.Error(retorno.SATmensagemSEFAZ, "Mensagem SEFAZ", true);
                    return false;
                }

                // The same context is reused, so the tracked pending row is updated in place
                // rather than inserted again.
                daoUtil.TrataErroSQL(() => FinalizarVenda_SalvarSQL(context, Pedido, retorno));
                // An authorized PDF is named from the key without "CFe" plus "-procSAT.pdf". The
                // path is blanked when the engine did not write it.
                pathPDF = Path.Combine(vincoSAT.EnderecoAutorizada, retorno.SATchaveConsulta.Replace("CFe", "") + "-procSAT.pdf");
                if (!File.Exists(pathPDF)) pathPDF = "";
            }
            return true;
        }
        /// <summary>
        /// Builds and saves the pending SAT_Pedido with its items, customer and payments from
        /// oVenda, and sets Id_VendaSQL to the new id. Kit items are left for the second save. Any
        /// error is logged and rethrown.
        /// </summary>
        private JalbeRix.SAT_Pedido FinalizarVenda_SalvarSQL(JalbeRix.Entities context)
        {
            try
            {
                SAT_Pedido VendaSQL = new SAT_Pedido();
                context.SAT_Pedido.Add(VendaSQL);

                VendaSQL.COD_SIT = 4;
                VendaSQL.NUM_CFE = "";
                VendaSQL.DtRef = DateTime.Now.Date;
                VendaSQL.DT_DOC = DateTime.Now;
                VendaSQL.NR_SAT = "";
                VendaSQL.Total_Liquido = this.oVenda.Total;
                VendaSQL.Operator = boVenda.Login.Operador;
                VendaSQL.id_turno = boVenda.Login.Turno;
                // This overrides the DtRef set a few lines above, so the stored reference date is
                // the login's movement date.
                VendaSQL.DtRef = boVenda.Login.DtRef_Movimento();
                VendaSQL.VL_ACRES = this.oVenda.Acrescimo;
                VendaSQL.VL_DESC = 0;
                // Until authorization replaces it, SAT_XML holds only the promotional text, with
                // line breaks turned into "; ".
                VendaSQL.SAT_XML = "<infCpl>" + this.oVenda.mensagemPromocional.ToString(null).Replace("\n", "; ") + "</infCpl>";

                // Items are numbered from 1 in list order. The number is written back to the sale
                // item so the second save can continue after the highest one.
                int SAT_Item_Seq = 1;
                foreach (var itemVenda in this.oVenda.ListaItens)
                {
                    if (itemVenda.Kit > 0)
                    {
                        /* Não será salvo pois o cupom foi emitido com o codigo original do produto */
                        continue;
                    }

                    SAT_Item SAT_ItemVenda = new SAT_Item();
                    string codigoParaPesquisa = itemVenda.Codbar;
                    // Items are matched by trimmed barcode. An unknown barcode is registered as
                    // new merchandise and then queried again.
                    SAT_ItemVenda.M_Item = context.M_Item.Include("Mercadoria").Where(i => i.codbar.Trim() == codigoParaPesquisa).FirstOrDefault();
                    if (SAT_ItemVenda.M_Item == null)
                    {
                        decimal? AliqNova = null;
                        string cstNovo = "", tipo = "", Ncm = "";
                        // An ISS CST marks the item as a service ("S") and sends CodServico in the
                        // NCM slot. Otherwise it is merchandise ("M") with ICMS rate and CST when
                        // present.
                        if (itemVenda.ISS != null && !string.IsNullOrWhiteSpace(itemVenda.ISS.CST))
                        {
                            tipo = "S";
                            AliqNova = itemVenda.ISS.Aliquota;
                            Ncm = itemVenda.CodServico;
                        }
                        else
                        {
                            tipo = "M";
                            if (itemVenda.ICMS != null)
                            {
                                AliqNova = itemVenda.ICMS.Aliquota;
                                cstNovo = itemVenda.ICMS.CST;
                            }
                            Ncm = itemVenda.Ncm;
                        }
                        daoMercadorias.CadastrarNovaMercadoria(
                            codigoParaPesquisa, itemVenda.Descricao, itemVenda.ValorUnitario,
                            tipo, itemVenda.SiglaUnidadeMedida, AliqNova, cstNovo, Ncm);
                        SAT_ItemVenda.M_Item = context.M_Item.Include("Mercadoria").Where(i => i.codbar.Trim() == codigoParaPesquisa).FirstOrDefault();
                    }
                    SAT_ItemVenda.codbar = SAT_ItemVenda.M_Item.codbar;
                    SAT_ItemVenda.Descricao = itemVenda.Descricao;
                    SAT_ItemVenda.seq_item = SAT_Item_Seq++;
                    itemVenda.numeroItemSat = SAT_ItemVenda.seq_item;

                    SAT_ItemVenda.quantidade = itemVenda.Qtd;
                    SAT_ItemVenda.sigla_unid = itemVenda.SiglaUnidadeMedida;
                    SAT_ItemVenda.Cancelado = false;
                    SAT_ItemVenda.CFOP = itemVenda.Cfop;
                    SAT_ItemVenda.Acrescimo = itemVenda.Acrescimo;
                    SAT_ItemVenda.Desconto = itemVenda.Desconto;
                    SAT_ItemVenda.AcrescimoRateio = itemVenda.AcrescimoRateio;
                    SAT_ItemVenda.DescontoRateio = itemVenda.DescontoRateio;
                    SAT_ItemVenda.OutrasDespesas = 0;
                    // The stored subtotal includes the prorated surcharge. For example, 100 plus a
                    // 5 share gives 105, while the tax bases below use the plain subTotal.
                    SAT_ItemVenda.SubTotal = itemVenda.subTotal + itemVenda.AcrescimoRateio;

                    SAT_ItemVenda.ValorUnitario = itemVenda.ValorUnitario;
                    if (itemVenda.ICMS != null && !string.IsNullOrWhiteSpace(itemVenda.ICMS.CST))
                    {
                        SAT_ItemVenda.ICMS_Aliq = itemVenda.ICMS.Aliquota;
                        string origemMercadoria = "0";
                        if (itemVenda.ItemCadastro != null)
                            if (!string.IsNullOrWhiteSpace(itemVenda.ItemCadastro.Mercadoria.origem))
                                origemMercadoria = itemVenda.ItemCadastro.Mercadoria.origem;
                        // The origin digit comes first, defaulting to "0", so origin "0" with CST
                        // "00" is stored as "000".
                        SAT_ItemVenda.ICMS_CST = origemMercadoria + itemVenda.ICMS.CST;
                        Int32 icms_cst;
                        Int32.TryParse(itemVenda.ICMS.CST, out icms_cst);
                        // Only these codes keep the subtotal as ICMS base; any other code zeroes
                        // rate and base. A CST that fails to parse becomes 0, which matches 00.
                        if (new int[] { 00, 10, 20, 51, 70, 90, 900 }.Contains(icms_cst))
                            SAT_ItemVenda.ICMS_Vl_BC = itemVenda.subTotal;
                        else
                        {
                            SAT_ItemVenda.ICMS_Aliq = 0;
                            SAT_ItemVenda.ICMS_Vl_BC = 0;
                        }
                    }
                    if (itemVenda.ISS != null && itemVenda.ISS.Aliquota != 0)
                    {
                        SAT_ItemVenda.ISS_Aliq = itemVenda.ISS.Aliquota;
                        SAT_ItemVenda.ISS_CodigoListaServico = itemVenda.CodServico;
                        SAT_ItemVenda.ISS_CodigoServicoMun = itemVenda.ItemCadastro.Mercadoria.Cod_Servico_Municipio;
                        SAT_ItemVenda.ISS_NaturezaOperacao = itemVenda.ItemCadastro.Mercadoria.NatOp_ISSQN;
                        // The ISS value is derived from subTotal, for example 200 × (5 / 100) =
                        // 10.
                        SAT_ItemVenda.ISS_Valor = itemVenda.subTotal * (itemVenda.ISS.Aliquota / 100);
                    }
                    SAT_ItemVenda.PIS_Aliq = itemVenda.PIS.Aliquota;
                    SAT_ItemVenda.PIS_CST = itemVenda.PIS.CST;
                    SAT_ItemVenda.PIS_Vl_BC = itemVenda.subTotal;
                    SAT_ItemVenda.COFINS_Aliq = itemVenda.COFINS.Aliquota;
                    SAT_ItemVenda.COFINS_CST = itemVenda.COFINS.CST;
                    SAT_ItemVenda.COFINS_Vl_BC = itemVenda.subTotal;

                    VendaSQL.SAT_Item.Add(SAT_ItemVenda);
                    if (itemVenda.Vendedor != null)
                        SAT_ItemVenda.cod_vendedor = itemVenda.Vendedor.Id_Funcionario;
                    SAT_ItemVenda.decimal_qtd = itemVenda.ItemCadastro.Mercadoria.Unidade.q_decimal;
                    SAT_ItemVenda.decimal_unit = itemVenda.ItemCadastro.Mercadoria.p_decimal;
                    SAT_ItemVenda.Obs = itemVenda.Obs;
                    SAT_ItemVenda.Kit = itemVenda.Kit;

                    // The merchandise entity is tracked, so NCM and CEST corrections are saved
                    // with the pending row. NCM_Ex is compared only when the NCM itself differs.
                    if (!string.IsNullOrEmpty(itemVenda.Ncm))
                    {
                        if (SAT_ItemVenda.M_Item.Mercadoria.clas_fisc != itemVenda.Ncm)
                        {
                            SAT_ItemVenda.M_Item.Mercadoria.clas_fisc = itemVenda.Ncm;
                            if (SAT_ItemVenda.M_Item.Mercadoria.clas_fisc_ex != itemVenda.Ncm_Ex)
                            {
                                SAT_ItemVenda.M_Item.Mercadoria.clas_fisc_ex = itemVenda.Ncm_Ex;
                            }
                        }
                    }
                    // CEST is compared without dots, so "12.345.67" is checked and stored as
                    // "1234567".
                    if (!string.IsNullOrEmpty(itemVenda.Cest.Replace(".", "")))
                    {
                        if (SAT_ItemVenda.M_Item.Mercadoria.cest != itemVenda.Cest.Replace(".", ""))
                        {
                            SAT_ItemVenda.M_Item.Mercadoria.cest = itemVenda.Cest.Replace(".", "");
                        }
                    }
                }
                if (this.oVenda != null &&
                    this.oVenda.oDadosCliente != null)
                {
                    // A customer row is added only when there is a CPF/CNPJ or a code. The name
                    // and address are cut to 40 characters and then trimmed.
                    if (!string.IsNullOrWhiteSpace(this.oVenda.oDadosCliente.CpfCnpj) ||
                        !string.IsNullOrWhiteSpace(this.oVenda.oDadosCliente.Codigo))
                    {
                        SAT_Cliente SAT_Cliente = new SAT_Cliente();
                        VendaSQL.SAT_Cliente = SAT_Cliente;
                        Int32 idCliente;
                        if (Int32.TryParse(this.oVenda.oDadosCliente.Codigo, out idCliente))
                            SAT_Cliente.id_cliente = idCliente;
                        SAT_Cliente.cpf_cnpj = Util.ChrTran(this.oVenda.oDadosCliente.CpfCnpj, @"/\.,- ", "");
                        SAT_Cliente.nome_razao = (this.oVenda.oDadosCliente.Nome ?? "").PadRight(40, ' ').Substring(0, 40).Trim();
                        SAT_Cliente.Endereco = (this.oVenda.oDadosCliente.Endereco ?? "").PadRight(40, ' ').Substring(0, 40).Trim();
                        if (this.oVenda.oDadosCliente.email != null)
                            SAT_Cliente.email =
                                this.oVenda.oDadosCliente.email.Length > 50 ?
                                    this.oVenda.oDadosCliente.email.Substring(0, 50) :
                                    this.oVenda.oDadosCliente.email;
                    }
                }
                List<boVenda.ItemPagamento> ListaPagamentos = this.oVenda.ListaPagamentos.ToList();
                foreach (var itemPagamento in ListaPagamentos)
                {
                    SAT_Pag SAT_Pag = new SAT_Pag();
                    VendaSQL.SAT_Pag.Add(SAT_Pag);
                    // Codes are zero-padded, so payment code 3 becomes "03" and administrator 7
                    // becomes "007".
                    SAT_Pag.CodForma = itemPagamento.CodigoMeioPagamento.ToString().PadLeft(2, '0');
                    SAT_Pag.Valor = itemPagamento.ValorPago;
                    SAT_Pag.CadastrarCheque = itemPagamento.CadastrarCheque;
                    SAT_Pag.ConsultarCheque = itemPagamento.ConsultarCheque;
                    SAT_Pag.ContraVale = itemPagamento.ContraVale;
                    SAT_Pag.Divida = itemPagamento.Divida;
                    SAT_Pag.ID_Administradora = itemPagamento.CodAdmCDC.ToString("000");
                    if (itemPagamento.transacaoTef != null)
                        SAT_Pag.TEF = itemPagamento.transacaoTef.Id_Gerenciador;
                    else
                        SAT_Pag.TEF = 0;
                    SAT_Pag.BandeiraCartao = itemPagamento.BandeiraCartao;
                    SAT_Pag.CodAdmCDC = itemPagamento.CodAdmCDC;
                    SAT_Pag.TipoFormaPagamento = (Int32)itemPagamento.TipoPagamento;
                    SAT_Pag.Troca = itemPagamento.Troca;
                    if (itemPagamento.PagamentoOrc != null)
                        if (!string.IsNullOrEmpty(itemPagamento.PagamentoOrc.Obs))
                        {
                            SAT_Pag.obs = itemPagamento.PagamentoOrc.Obs;
                            // Payment notes longer than 50 characters are truncated to 50.
                            if (SAT_Pag.obs.Length > 50)
                                SAT_Pag.obs = SAT_Pag.obs.Substring(0, 50);
                        }
                }
                // Change is stored as a negative payment. For example, 50 paid on a 42.50 total
                // adds -7.50 under the first payment form whose description starts with "DINH", or
                // "01" if none matches.
                if (this.oVenda.ValorPago > this.oVenda.Total)
                {
                    SAT_Pag SAT_Pag = new SAT_Pag();
                    VendaSQL.SAT_Pag.Add(SAT_Pag);
                    SAT_Pag.CodForma = "01";
                    SAT_Pag.Valor = (this.oVenda.ValorPago - this.oVenda.Total) * -1;

                    FormasPgto frmPgto = context.FormasPgto.Where(f => f.DescForma.ToUpper().StartsWith("DINH")).FirstOrDefault();
                    if (frmPgto != null)
                        SAT_Pag.CodForma = frmPgto.CodForma.ToString("00");
                }

                // id_SAT is generated by this save, which is why Id_VendaSQL is read only
                // afterwards.
                context.SaveChanges();
                Id_VendaSQL = VendaSQL.id_SAT;
                return VendaSQL;
            }
            catch (Exception ex)
            {
                NtClass.Login.Log(ex.ToString(), "ntSat_Vinco.FinalizarVenda_SalvarSQL(Entities)");
                throw ex;
            }
        }
        /// <summary>
        /// Completes the pending row from the engine response: XML, key, coupon number, emission
        /// date and serial. It then adds kit and cancelled items numbered after the sold ones and
        /// records an exchange when present. It saves once at the end and rethrows on error.
        /// </summary>
        private bool FinalizarVenda_SalvarSQL(JalbeRix.Entities context, JalbeRix.SAT_Pedido VendaSQL, Vinco.iContNFe.NFeIntegratorInterOp.Interface.IRetornoAutorizar retorno)
        {
            try
            {
                VendaSQL.SAT_XML = retorno.XMLProc;
                this.oVenda.Xml = VendaSQL.SAT_XML;
                VendaSQL.CHV_SAT = retorno.SATchaveConsulta;
                chaveDeAcesso = retorno.SATchaveConsulta;
                // Leading zeros are removed, so coupon number "000045" with serial 900 gives
                // "SAT_900_45".
                identificador = ("SAT_" + numeroSerieSAT + "_" + retorno.SATNumeroCFe.TrimStart(new char[] { '0' }));

                VendaSQL.COD_SIT = (Int32)tSitSAT.Autorizado;
                VendaSQL.NUM_CFE = retorno.SATNumeroCFe.TrimStart(new char[] { '0' });
                DateTime dataEmisao = DateTime.Now;
                // DT_DOC is replaced only when the timestamp parses exactly as dd/MM/yyyy.
                // Otherwise it keeps the value written with the pending row.
                if (DateTime.TryParseExact(retorno.SATtimeStamp, "dd/MM/yyyy",
                    System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.AdjustToUniversal, out dataEmisao))
                    VendaSQL.DT_DOC = dataEmisao;
                VendaSQL.NR_SAT = numeroSerieSAT;

                int SAT_Item_Seq = 1;
                // Starts from the highest number used in the first save. Salvar_Sql_InsertItem
                // increments before use, so after item 3 the first kit becomes 4.
                if (this.oVenda.ListaItens.Count > 0)
                    SAT_Item_Seq = this.oVenda.ListaItens.OrderBy(i => i.numeroItemSat).LastOrDefault().numeroItemSat;
                var kits = this.oVenda.ListaItens.Where(i => i.Kit > 0).ToList();
                foreach (var itemVenda in kits)
                {
                    SAT_Item_Seq = Salvar_Sql_InsertItem(context, VendaSQL, SAT_Item_Seq, itemVenda, false);
                }
                /* Cancelar Itens Cancelados */
                foreach (var itemVenda in this.oVenda.ListaItensCancelados)
                {
                    SAT_Item_Seq = Salvar_Sql_InsertItem(context, VendaSQL, SAT_Item_Seq, itemVenda, true);
                }

                bool Troca = false;
                Troca = this.oVenda.ListaPagamentos.Where(t => t.Troca == true).FirstOrDefault() != null;
                // An exchange record needs both exchanged items and at least one payment flagged
                // as exchange. The record is linked to this coupon and uses the identifier as its
                // note.
                if (this.oVenda.ListaTrocas.Count > 0 &
                    Troca)
                {
                    JalbeRix.Acertos Acerto = new JalbeRix.Acertos();
                    context.Acertos.Add(Acerto);
                    Acerto.SAT_Pedido.Add(VendaSQL);
                    Acerto.Data = DateTime.Now;
                    Acerto.dtModify = DateTime.Now;
                    Acerto.Operator = boVenda.Login.Operador;
                    Acerto.Tipo = "Troca SAT";
                    Acerto.Obs = identificador;
                    foreach (var itemTroca in this.oVenda.ListaTrocas)
                    {
                        JalbeRix.AcertoItem AcertoItem = new JalbeRix.AcertoItem();
                        Acerto.AcertoItem.Add(AcertoItem);
                        AcertoItem.codbar = itemTroca.Codbar;
                        AcertoItem.qtd = itemTroca.Qtd;
                        AcertoItem.ValorUnitario = itemTroca.ValorUnitario;
                        AcertoItem.Cod_Vendedor = itemTroca.Cod_Vendedor;
                    }
                }

                context.SaveChanges();

                return true;
            }
            catch (Exception ex)
            {
                NtClass.Login.Log(ex.ToString(), "ntSat_Vinco.FinalizarVenda_SalvarSQL(Entities , SAT_Pedido , IRetornoAutorizar )");
                throw;
            }
        }
        /// <summary>
        /// Appends one item to the coupon and returns the number it used, which is seq + 1. A
        /// missing barcode is registered as merchandise, with ICMS taking priority over ISS.
        /// Matched merchandise gets its NCM and CEST updated.
        /// </summary>
        int Salvar_Sql_InsertItem(JalbeRix.Entities context, JalbeRix.SAT_Pedido pedVend, int seq, boVenda.ItemVenda item, bool itemCancelado)
        {
            seq++;
            JalbeRix.SAT_Item itemSQL = new JalbeRix.SAT_Item()
            {
                codbar = item.Codbar,
                Acrescimo = item.Acrescimo,
                Desconto = item.Desconto,
                Descricao = item.Descricao,
                CFOP = "    ",
                quantidade = item.Qtd,
                decimal_qtd = item.Qtd_CasasDecimais,
                ValorUnitario = item.ValorUnitario,
                decimal_unit = item.ValorUnitario_CasasDecimais,
                seq_item = seq,
                sigla_unid = item.SiglaUnidadeMedida,
                ICMS_Aliq = item.ICMS?.Aliquota,
                ICMS_CST = item.ICMS?.CST,
                SubTotal = item.subTotal,
                Obs = item.Obs,
                Kit = item.Kit,
                Cancelado = itemCancelado
            };
            pedVend.SAT_Item.Add(itemSQL);
            if (item.Vendedor != null) itemSQL.cod_vendedor = item.Vendedor.Id_Funcionario;
            itemSQL.M_Item = context.M_Item.Include("Mercadoria").Where(i =>
                i.codbar.Trim() == item.Codbar).FirstOrDefault();

            if (itemSQL.M_Item == null)
            {
                string tipo = "M";
                decimal? aliq = null;
                string cst = "";
                string Ncm = "";
                if (item.ICMS != null)
                {
                    tipo = "M";
                    aliq = item.ICMS.Aliquota;
                    // NCM and its exception code are joined into a single string when new
                    // merchandise is registered.
                    Ncm = item.Ncm + item.Ncm_Ex;
                }
                else if (item.ISS != null)
                {
                    tipo = "S";
                    aliq = item.ISS.Aliquota;
                    Ncm = item.CodServico;
                }
                daoMercadorias.CadastrarNovaMercadoria(
                    item.Codbar, item.Descricao, item.ValorUnitario,
                    tipo, itemSQL.sigla_unid, aliq, cst, Ncm);

                itemSQL.M_Item = context.M_Item.Include("Mercadoria").Where(i =>
                    i.codbar.Trim() == item.Codbar).FirstOrDefault();
            } 
            else
            {
                if (itemSQL.M_Item.Mercadoria != null)
                {
                    if (!string.IsNullOrEmpty(item.Ncm))
                    {
                        if (itemSQL.M_Item.Mercadoria.clas_fisc != item.Ncm)
                        {
                            itemSQL.M_Item.Mercadoria.clas_fisc = item.Ncm;
                            if (itemSQL.M_Item.Mercadoria.clas_fisc_ex != item.Ncm_Ex)
                            {
                                itemSQL.M_Item.Mercadoria.clas_fisc_ex = item.Ncm_Ex;
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(item.Cest.Replace(".", "")))
                    {
                        if (itemSQL.M_Item.Mercadoria.cest != item.Cest.Replace(".", ""))
                        {
                            itemSQL.M_Item.Mercadoria.cest = item.Cest.Replace(".", "");
                        }
                    }
                }
            }

            // When the merchandise has no rate id (null or 0), an Aliquota row with that same id
            // is looked up. If one is found, it overrides the ICMS rate and CST taken from the
            // sale item.
            if (itemSQL.M_Item != null &&
                itemSQL.M_Item.Mercadoria != null &&
                itemSQL.M_Item.Mercadoria.id_aliq.GetValueOrDefault() == 0)
            {
                var aliquota = context.Aliquota.Where(a => a.id_aliq == itemSQL.M_Item.Mercadoria.id_aliq).FirstOrDefault();
                if (aliquota != null)
                {
                    itemSQL.ICMS_Aliq = aliquota.Valor;
                    itemSQL.ICMS_CST = aliquota.cst;
                }
            }
            return seq;
        }

        /// <summary>
        /// Persistence happens inside FinalizarVenda, so this reports success without doing
        /// anything.
        /// </summary>
        public bool SalvarSQL()
        {
            return true;
        }
        public bool SalvarXMLSQL(string xml)
        {
            return false;
        }
        public void CopiarVendaErroSQL()
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Prints the stored PDF. It returns quietly when there is no file or the non-fiscal
        /// printer fails verification. A printer passed in replaces the sale's printer first.
        /// </summary>
        public void Imprimir(ImpressaoNaoFiscal.Infra.NaoFiscalBase impressora = null)
        {
            if (string.IsNullOrWhiteSpace(pathPDF) || !File.Exists(pathPDF)) return;

            if (impressora != null) oVenda.ImpressoraNaoFiscal = impressora;
            if (!oVenda.VerificarImpressoraNaoFiscal()) return;

            ImprimirPDF(pathPDF, oVenda.ImpressoraNaoFiscal);
        }
        /// <summary>
        /// Throws when no identifier has been built by CarregarVenda with a pedido or by a
        /// successful FinalizarVenda.
        /// </summary>
        public string IdentificadorVenda()
        {
            if (string.IsNullOrWhiteSpace(identificador))
            {
                throw new Exception("Não foi possível ler o identificador da venda");
            }
            return identificador;
        }
        public string ChaveDeAcesso()
        {
            return chaveDeAcesso;
        }
        public Int32 NumeroNF()
        {
            int num = 0;
            Int32.TryParse(numeroDocumento, out num);
            return num;
        }
        /// <summary>
        /// The series is always 1, and Protocolo is always empty.
        /// </summary>
        public Int32 SerieNF()
        {
            return 1;
        }
        public string Protocolo()
        {
            return "";
        }
    }
}
