/*
 * Issues a model 65 NFC-e for a sale through a VincoNFCe emitter. A sale is loaded, checked,
 * numbered, saved to the Vendas tables with Entity Framework and then sent, and the status that
 * comes back decides whether the code renumbers, records the result, retries, switches to offline
 * contingency or reports success. Series, number and security code are first reserved in a text
 * file, so an interrupted sale reuses the same number. That file is deleted in the branches that
 * settle or renumber the sale. Cancellation, number voiding, offline authorization and PDF
 * printing all work on the same instance fields (statusProcessamento, Id_VendaSQL, ChaveAcesso,
 * pdfFile), so CarregarVenda has to run first. The static Start and the contingency switches act
 * on the shared VincoNFCe.integrator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.IO.Ports;
using System.Data;
using System.Timers;
using System.Data.SqlClient;
using System.Globalization;
using System.Data.Entity;

using JalbeRix;
using JalbeRix.DAL;
using JetLojaVenda.Class.CFe;
using ImpressaoNaoFiscal;

using NtClass.Code;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;
using System.Xml;
using ntClass.Extensions;
using ntClass.Forms;
using NumeracaoNfe = JalbeRix.SequenciaNFe;

namespace JetLojaVenda.Class.CFe
{
    /// <summary>
    /// One instance holds the state of one document at a time. CarregarVenda calls Clear to reset
    /// that state before a new sale or a stored record is loaded.
    /// </summary>
    public class ntNFCe_Vinco : iCFe
    {
        /// <summary>
        /// The emitter gets the ODBC connection string and the backup XML folder. CarregarVenda
        /// later looks in an "Autorizada" subfolder of that same folder for the PDF of a production
        /// note.
        /// </summary>
        private VincoNFCe o_NFCe = new VincoNFCe(JetLojaSQL.OdbcStringConnection(), @"CopiaSeguranca\Xml_NFCe_V4\");
        public VincoNFCe oNFCe { get { if (o_NFCe == null) o_NFCe = new VincoNFCe(JetLojaSQL.OdbcStringConnection(), @"CopiaSeguranca\Xml_NFCe_V4\"); return o_NFCe; } }

        /// <summary>
        /// Shared by every instance, so VincoNFCe.Start runs at most once per process. The flag is
        /// set only after Start returns without throwing.
        /// </summary>
        private static bool started;

        /// <summary>
        /// The sale being issued. It is read by the NCM and address checks, by the save methods and
        /// by Imprimir, so it must be set through CarregarVenda before any of them run.
        /// </summary>
        private boVenda oVenda;
        /// <summary>
        /// Key of the saved Vendas row. FinalizarVenda sets it to 0 for a new attempt and
        /// Finalizar_SalvarSQL fills it after inserting. SalvarSQL locates its row only through
        /// this value, so it returns false while the key is 0.
        /// </summary>
        public int Id_VendaSQL { get; set; }

        public JalbeRix.DAL.CodigoModeloDocumento codigoModeloDocumento
        { get; set; } = JalbeRix.DAL.CodigoModeloDocumento.Modelo65_NFCe;

        public DadosEquipamento DadosEquipamento { get; set; } = new DadosEquipamento();
        /// <summary>
        /// Zero means no number has been assigned yet. GerarNumeracaoNFce or CarregarVenda fill
        /// these fields, and InutilizarNFCe(int) looks up a series when it is still 0.
        /// </summary>
        private int serieDocumento = 0;
        private int numeroDocumento = 0;
        public string identificador
        {
            get;
            private set;
        }
        /// <summary>
        /// Comes from the reservation file or from daoNFe. Finalizar_SalvarSQL stores cNF as null,
        /// and cNF only receives this value when SalvarSQL runs later.
        /// </summary>
        public int codigoSegurancaChaveAcesso = 0;

        public List<string> MensagensErro { get; set; } = new List<string>();
        /// <summary>
        /// FinalizarVenda reads this after Emitir_NFCe to pick its branch. The class itself writes
        /// -100 for a contingency emission, -101 for a failed send or a void, and 102 in place of
        /// 206.
        /// </summary>
        public int statusProcessamento = 0;
        public string ChaveAcesso { get; set; }
        /// <summary>
        /// Path of the PDF to print. For a status -100 record the path is kept in the NFe_XML
        /// column: SalvarSQL writes it there and CarregarVenda reads it back.
        /// </summary>
        private string pdfFile;

        /// <summary>
        /// The file holds "series|number|code" from the moment a number is generated until an
        /// outcome deletes it, so a crash in between does not consume a new number.
        /// </summary>
        private string NumNfcefileName = @"c:\ntdir\numeracaoNfce.txt";//backup para caso da venda ter dado erro na emissao

        /// <summary>
        /// Stored as dt_recebimento. When loading a stored record it also picks the year-month and
        /// day folders where the PDF is searched.
        /// </summary>
        private DateTime dataProcessamento = DateTime.Today;
        /// <summary>
        /// Reset to the current time at each new finalization and written as dt_nota by SalvarSQL.
        /// </summary>
        public DateTime dataEmissao = DateTime.Now;
        public string numeroProtocoloProcessamento = "";
        public string xmlProtocoloAutorizacaoNfe = "";

        public string naturezaOperacao = "Venda de mercadorias";

        /// <summary>
        /// After a successful emission, the value ContingenciaOffLine9 turns the result into a
        /// pending local record (-100) instead of requiring status 100.
        /// </summary>
        public Nfe.TipoEmissaoNfe tipoEmissaoNfe = Nfe.TipoEmissaoNfe.FormaEmissaoNormal1;

        /// <summary>
        /// Captured once by the constructor and used for emission checks and voids. CarregarVenda
        /// and CancelarVendaXML call getTipoAmbiente again, so changing the marker file affects
        /// them without a new instance.
        /// </summary>
        private VincoNFCe.Ambiente tipoAmbiente;
        /// <summary>
        /// The environment is chosen only by whether a marker file exists: present means
        /// Homologacao, absent means Producao.
        /// </summary>
        public VincoNFCe.Ambiente getTipoAmbiente()
        {
            if (System.IO.File.Exists(@"C:\ntdir\NfceHomologação.dat"))
                return VincoNFCe.Ambiente.Homologacao;
            else
                return VincoNFCe.Ambiente.Producao;
        }

        /// <summary>
        /// Both file checks run on every call, even after a successful start. A missing DLL, or an
        /// Empresa.config found neither in the working folder nor in ..\Comum, shows an error and
        /// returns without starting.
        /// </summary>
        public static void Start()
        {
            if (!System.IO.File.Exists("Vinco.iContNFe.NFeIntegratorInterOpCOMLess.dll"))
            {
                Message_Box.Error("Não foi encontrado a dll Vinco.iContNFe.NFeIntegratorInterOpCOMLess.dll", "Erro");
            }
            else if (!System.IO.File.Exists("Empresa.config") && !System.IO.File.Exists(@"..\Comum\Empresa.config"))
            {
                Message_Box.Error("Não foi encontrado o arquivo Empresa.config", "Erro");
            }
            else
            {
                if (started)
                    return;
                VincoNFCe.Start();
                started = true;
            }
        }

        public ntNFCe_Vinco()
        {
            tipoAmbiente = getTipoAmbiente();
        }
        /// <summary>
        /// Used for a new sale. It discards the number, status, key and PDF of any previous
        /// document held by this instance.
        /// </summary>
        public bool CarregarVenda(boVenda oVenda)
        {
            this.Clear();
            this.oVenda = oVenda;
            return true;
        }

        /// <summary>
        /// Loads a stored record for reprinting or cancelling. The sale has already been replaced
        /// and the state cleared before the type check, so a non-Vendas argument returns false with
        /// the instance emptied.
        /// </summary>
        public bool CarregarVenda(boVenda oVenda, object Pedido)
        {
            this.Clear();
            this.oVenda = oVenda;

            if (!(Pedido is Vendas))
                return false;
            Vendas pedido = (Vendas)Pedido;

            this.ChaveAcesso = pedido.CHV_NFE;


            // A series that is not numeric leaves serieDocumento at 0, which InutilizarNFCe(int)
            // then treats as unknown.
            int.TryParse(pedido.Serie, out this.serieDocumento);
            this.numeroDocumento = pedido.Numero;
            this.numeroProtocoloProcessamento = pedido.ProtocoloAutorizacao;
            this.dataProcessamento = pedido.dt_recebimento;
            this.Id_VendaSQL = pedido.id_Venda;
            this.statusProcessamento = pedido.cod_sit.GetValueOrDefault();
            // A contingency record has no authorized PDF folder, so its stored path is taken
            // directly from NFe_XML; null becomes empty so Imprimir reports the file as missing.
            if (pedido.cod_sit.GetValueOrDefault() == -100)
            {
                pdfFile = pedido.NFe_XML ?? "";
            }
            else
            {
                // The PDF folder is the processing month as yyyyMM, then the day padded to two
                // digits; a day 5 gives the folder "05".
                string ano_mes = this.dataProcessamento.ToString("yyyyMM");
                string dia = this.dataProcessamento.Day.ToString("00");

                if (getTipoAmbiente() == VincoNFCe.Ambiente.Homologacao)
                    pdfFile = Path.Combine(@"C:\NtDir\NFCe_Homologacao\", ano_mes, dia);
                else
                    pdfFile = Path.GetFullPath(Path.Combine(@"CopiaSeguranca\Xml_NFCe_V4\", "Autorizada", ano_mes, dia));
                // Path.Combine does not add a trailing separator, so one is added before the file
                // name is appended.
                if (!pdfFile.EndsWith(@"\"))
                    pdfFile += @"\";
                // The file name is the access key plus "-procNFe.pdf". If the file does not exist
                // the path is cleared, and Imprimir then shows its not-found error.
                pdfFile = pdfFile + this.ChaveAcesso + "-procNFe.pdf";
                if (!File.Exists(pdfFile))
                    pdfFile = "";
            }


            return true;
        }
        /// <summary>
        /// Runs the checks that need the operator's attention, then hands over to the private
        /// overload with null, which numbers and saves a new record before emitting.
        /// </summary>
        public bool FinalizarVenda()
        {
            // Each sale starts online again: an integrator left in contingency is switched back
            // first. The result of the switch is not checked.
            if (VincoNFCe.integrator != null && VincoNFCe.integrator.Contingencia)
                Desativar_ModoContingenciaOffLine();

            foreach (boVenda.ItemVenda item in oVenda.ListaItens)
            {
                // Kit items skip the NCM check. Finalizar_SalvarSQL writes them after the regular
                // items, without tax fields.
                if (item.Kit > 0)
                {

                }
                else
                {
                    // The catalog item and NCM data are loaded once and cached on the item, so a
                    // later attempt does not query them again.
                    if (item.Dados_DeOlhoNoImposto == null)
                    {
                        item.ItemCadastro = daoMercadorias.BuscaCodigoSQL(item.Codbar);
                        item.Dados_DeOlhoNoImposto = DeOlhoNoImposto.BuscarNCM_SQL(item.Ncm, item.Ncm_Ex);
                    }
                    // Nulling the cached data forces a fresh lookup on the next attempt, so a
                    // corrected NCM in the catalog is picked up.
                    if (!item.Dados_DeOlhoNoImposto.Ncm_IsValid())
                    {
                        Message_Box.Error("Mercadoria " + item.Descricao.Trim() + " com inconsistência no NCM.\n" + item.Dados_DeOlhoNoImposto.GetMensagemErro(), "Erro no NCM");
                        item.Dados_DeOlhoNoImposto = null;
                        return false;
                    }
                }
            }

            // Only an identified customer, one with a code, is checked; anonymous sales go
            // straight to emission.
            if (oVenda.oDadosCliente != null && !string.IsNullOrWhiteSpace(oVenda.oDadosCliente.Codigo))
            {
                int validos = 0;
                String naoPreenchidos = "";
                if (!string.IsNullOrWhiteSpace(oVenda.oDadosCliente.Endereco))
                    validos++;
                else
                    naoPreenchidos += "Logradouro\n";

                // Without a loaded OCliente only the street line is counted, so at most one of the
                // seven fields can be valid.
                if (oVenda.oDadosCliente.OCliente != null)
                {
                    // A CEP that is only dashes counts as missing because the dashes are removed
                    // before the blank test.
                    if (!string.IsNullOrWhiteSpace(oVenda.oDadosCliente.OCliente.Cep.Replace("-", "")))
                        validos++;
                    else
                        naoPreenchidos += "CEP\n";

                    if (!string.IsNullOrWhiteSpace(oVenda.oDadosCliente.OCliente.Bairro))
                        validos++;
                    else
                        naoPreenchidos += "Bairro\n";
                    if (!string.IsNullOrWhiteSpace(oVenda.oDadosCliente.OCliente.Cidade))
                        validos++;
                    else
                        naoPreenchidos += "Cidade\n";
                    if (!string.IsNullOrWhiteSpace(oVenda.oDadosCliente.OCliente.CodMunicIBGE))
                        validos++;
                    else
                        naoPreenchidos += "Cód. do Municipio IBGE\n";
                    if (!string.IsNullOrWhiteSpace(oVenda.oDadosCliente.OCliente.Estado))
                        validos++;
                    else
                        naoPreenchidos += "UF\n";
                    if (!string.IsNullOrWhiteSpace(oVenda.oDadosCliente.OCliente.Num_Endereco))
                        validos++;
                    else
                        naoPreenchidos += "Número do Logradouro\n";
                }
                // Seven fields are counted. Nothing filled (0) or everything filled (7) passes
                // silently. With only the street and CEP filled, validos is 2 and the operator
                // sees the other five names and must confirm. The default button is the negative
                // answer.
                if (!validos.InList(0, 7))
                {
                    if (!Message_Box.SN("Os seguintes campos não estão preenchidos:\n" + naoPreenchidos + "\n\nDeseja tentar emitir mesmo assim ?", "Dados do Endereço estão incopletos", MessageBoxDefaultButton.Button2))
                        return false;
                }

            }

            return FinalizarVenda(null);
        }

        /// <summary>
        /// With null, a new attempt generates or reuses a reserved number and saves the record.
        /// With a record, this is a retry that skips numbering and saving. The method calls itself
        /// for renumbering and retries, so every branch must return a value.
        /// </summary>
        private bool FinalizarVenda(Vendas pedido)
        {
            //gera uma numeracao ao finalizar a venda e salva em disco ate ser emitida e confirmada na tabela SQL de vendas
            if (pedido == null)
            {
                this.dataEmissao = DateTime.Now;
                this.Id_VendaSQL = 0;

                this.MensagensErro.Clear();

                // If the reservation file exists its number is reused, so a sale that failed
                // before emission keeps its number.
                if (!GerarNumeracaoNFce())
                {
                    return this.nfceError();
                }
                // In the test environment the customer name and each non-kit item description are
                // overwritten before saving, so both the stored record and the emitted document
                // carry the test marker.
                if (tipoAmbiente == VincoNFCe.Ambiente.Homologacao)
                {
                    this.oVenda.oDadosCliente.Nome = "NF-E EMITIDA EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL";
                    foreach (boVenda.ItemVenda item in oVenda.ListaItens)
                    {
                        if (item.Kit > 0)
                        {

                        }
                        else
                            item.Descricao = "NOTA FISCAL EMITIDA EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL";
                    }
                }

                // If the save returns false, finalization stops. The reservation file stays in
                // place, so the next attempt tries the same number again.
                if (!daoUtil.TrataErroSQL<bool>(() =>
                {
                    return Finalizar_SalvarSQL(out pedido);
                }))
                {
                    return false;
                }
            }

            bool emitiu = false;
            // Emission runs while the wait window is shown. The result is captured through the
            // assignment inside the lambda, and pdfFile is filled through the out parameter.
            WaitWindow.WaitProcess<bool>(
            () =>
            {
                return emitiu = oNFCe.Emitir_NFCe(this, out pdfFile);
            },
            "Emitindo NFC-e...aguarde"
            );
            if (!emitiu)
            {
                // For 539 and 204 the reservation is dropped and the whole finalization runs again
                // with null. The next number therefore comes from daoNFe, and the pending flag is
                // raised.
                if (this.statusProcessamento == 539 || this.statusProcessamento == 204)
                {
                    this.ApagarReservaNumeracaoNFce();
                    bool r = FinalizarVenda(null);

                    ParametrosSQL.NFCe.ExistemPendencias = true;
                    return r;
                }
                else if (
                    this.statusProcessamento == 110
    || this.statusProcessamento == 205
    || this.statusProcessamento == 301
                    || this.statusProcessamento == 303
                    )
                {
                    this.SalvarSQL();
                    this.ApagarReservaNumeracaoNFce();
                    return false;
                }
                else if (this.statusProcessamento == 206)
                {
                    this.statusProcessamento = 102;
                    this.SalvarSQL();
                    this.ApagarReservaNumeracaoNFce();
                    return false;
                }
                else if (this.statusProcessamento >= 200)
                {
                    return false;
                }
                else
                {
                    // A status below 200 that is not a success is treated as a failed send. The
                    // record is marked -101 so that a later attempt on the same number first asks
                    // the emitter whether the note was actually issued.
                    this.statusProcessamento = -101;
                    this.SalvarSQL();
                    if (!this.oNFCe.PodeEntrarEmContingencia())
                    {
                        if (Message_Box.SN("Deseja tentar emitir novamente", "Falha ao emitir"))
                        {
                            // Before resending, the note is queried. If the query reports 100, the
                            // returned key, protocol and XML are stored and the sale finishes as
                            // issued; otherwise the retry resends the same saved record.
                            if (oNFCe.VerificarStatus_NFeEmitida(pedido, this.tipoAmbiente))
                            {
                                if (pedido.cod_sit.GetValueOrDefault() == 100)
                                {
                                    daoUtil.TrataErroSQL<bool>(() =>
                                    {
                                        return this.SalvarSqlStatusNFCe(pedido.id_Venda, pedido.cod_sit.GetValueOrDefault(100), pedido.CHV_NFE, pedido.dt_nota ?? DateTime.Now.Date, pedido.ProtocoloAutorizacao, pedido.Xml_Autorizacao);
                                    });
                                    this.statusProcessamento = 100;
                                    this.ApagarReservaNumeracaoNFce();
                                    this.IdentificadorVenda();
                                    return true;
                                }
                            }
                            return this.FinalizarVenda(pedido);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (this.oNFCe.PodeEntrarEmContingencia())
                        {
                            // The default button is the negative answer. If contingency is turned
                            // on, the reservation is dropped and finalization reruns with null, so
                            // the contingency note gets a fresh number and is flagged as pending.
                            if (Message_Box.SN("Deseja emitir em modo de Contingência OFF LINE", "Falha de Comunicação com a Sefaz", MessageBoxDefaultButton.Button2))
                            {
                                if (Ativar_ModoContingenciaOffLine())
                                {
                                    this.ApagarReservaNumeracaoNFce();
                                    bool r = FinalizarVenda(null);


                                    ParametrosSQL.NFCe.ExistemPendencias = true;
                                    return r;
                                }

                            }
                        }
                        return false;
                    }
                }
            }
            else
            {
                // A contingency emission succeeds without status 100: it is marked -100 and
                // pending. Otherwise only 100 counts as success.
                if (tipoEmissaoNfe == Nfe.TipoEmissaoNfe.ContingenciaOffLine9)
                {
                    ParametrosSQL.NFCe.ExistemPendencias = true;
                    this.statusProcessamento = -100;
                }
                else if (this.statusProcessamento != 100)
                {
                    return false;
                }
                // On either success the reservation is released and identificador is filled, which
                // happens only when the status is 100.
                this.ApagarReservaNumeracaoNFce();
                this.IdentificadorVenda();
                return true;
            }
        }

        /// <summary>
        /// The justification dialog appears only if no justification is stored yet. If one exists,
        /// res stays OK and only the integrator is switched. A Retry or Cancel from the dialog
        /// returns false without touching the integrator.
        /// </summary>
        private static bool Ativar_ModoContingenciaOffLine()
        {
            DialogResult res = DialogResult.OK;
            if (string.IsNullOrWhiteSpace(ParametrosSQL.NFCe.ContingenciaJustificativa.Valor))
            {
                Forms.NfeJustificativaContingencia f = new Forms.NfeJustificativaContingencia();
                f.btnTentarNovamente.Enabled = false;
                res = f.ShowDialog();
                if (res == DialogResult.OK)
                {
                    NtClass.Login.Log("Contingência Vinco ativada");
                    ParametrosSQL.NFCe.ContingenciaJustificativa.Valor = f.Justificativa;
                    // Date and time are stored as separate texts in the formats yyyy-MM-dd and
                    // HH:mm:ss.
                    ParametrosSQL.NFCe.ContingenciaData.Valor = DateTime.Now.ToString("yyyy-MM-dd");
                    ParametrosSQL.NFCe.ContingenciaHora.Valor = DateTime.Now.ToString("HH:mm:ss");
                    NtClass.Login.Log("Justificativa: " + f.Justificativa);
                }
                else if (res == DialogResult.Retry)
                {
                    return false;
                }
                else if (res == DialogResult.Cancel)
                    return false;
            }
            if (res == DialogResult.OK)
            {
                try
                {
                    // The flag is set before Start, so the integrator restarts in contingency
                    // mode. Any exception from either step is reported as false.
                    VincoNFCe.integrator.Contingencia = true;
                    VincoNFCe.integrator.Start();
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Returns the integrator to normal mode. The log entry is written only when the restart
        /// did not throw.
        /// </summary>
        public static bool Desativar_ModoContingenciaOffLine()
        {
            try
            {
                VincoNFCe.integrator.Contingencia = false;
                VincoNFCe.integrator.Start();
            }
            catch (Exception)
            {
                return false;
            }

            NtClass.Login.Log("Contingencia Vinco desativada");
            return true;
        }

        /// <summary>
        /// A reservation file is tried first. "1|1234|56789" gives series 1, number 1234 and code
        /// 56789. A file with fewer parts or non-numeric parts throws, is deleted, and a new number
        /// is generated.
        /// </summary>
        private bool GerarNumeracaoNFce()
        {
            if (System.IO.File.Exists(NumNfcefileName))
            {

                try
                {
                    string[] vals = System.IO.File.ReadAllText(NumNfcefileName).Split('|');
                    serieDocumento = Convert.ToInt32(vals[0]);
                    numeroDocumento = Convert.ToInt32(vals[1]);
                    codigoSegurancaChaveAcesso = Convert.ToInt32(vals[2]);
                    return true;
                }
                catch (Exception)
                {
                    this.ApagarReservaNumeracaoNFce();
                }
            }
            // The values returned through the ref parameters are written to the file before
            // returning true, so the reservation exists before anything is saved to SQL.
            if (!daoNFe.GerarNumeracaoNFce(ref serieDocumento, ref numeroDocumento, ref codigoSegurancaChaveAcesso))
            {
                MensagensErro.Add("Erro ao gerar numeração da NFCe");
                return false;
            }
            else
            {
                string texto = string.Format("{0}|{1}|{2}", serieDocumento, numeroDocumento, codigoSegurancaChaveAcesso);
                System.IO.File.WriteAllText(NumNfcefileName, texto);
                return true;
            }
        }
        /// <summary>
        /// File.Delete does not throw when the file is already absent, so every outcome branch can
        /// call this without checking first.
        /// </summary>
        private void ApagarReservaNumeracaoNFce()
        {
            System.IO.File.Delete(NumNfcefileName);
        }
        /// <summary>
        /// Builds a relative folder from the type and date. Type "X" with a date in month 03, day
        /// 05 gives CopiaSeguranca\X\ followed by the four-digit year and 03, then \05\.
        /// </summary>
        private string CriarStringDiretorio(DateTime data, string tipoDiretorio)
        {
            return string.Format(@"CopiaSeguranca\{0}\{1:yyyy}{1:MM}\{1:dd}\", tipoDiretorio, data);
        }

        /// <summary>
        /// Joins the collected messages one per line, shows them and logs them. It returns false so
        /// callers can return its result directly.
        /// </summary>
        private bool nfceError()
        {
            string mensagem = "";
            foreach (string item in MensagensErro)
            {
                mensagem += item + "\n";
            }
            MessageBox.Show(mensagem, "Erros na NFCe", MessageBoxButtons.OK, MessageBoxIcon.Error);
            NtClass.Login.Log(mensagem);


            return false;
        }


        /// <summary>
        /// Writes the current instance fields onto the existing row found by Id_VendaSQL and never
        /// creates a row. For a sale that includes returned goods paid with an exchange payment, it
        /// also creates one Acertos entry.
        /// </summary>
        public bool SalvarSQL()
        {
            using (Entities context = new Entities(JetLojaSQL.StringConnection()))
            {
                Vendas pedido = null;

                pedido = context.Vendas.Where(nf => nf.id_Venda == Id_VendaSQL).FirstOrDefault();
                if (pedido == null)
                    return false;
                pedido.cNF = codigoSegurancaChaveAcesso;
                pedido.ProtocoloAutorizacao = numeroProtocoloProcessamento;
                pedido.CHV_NFE = ChaveAcesso;
                pedido.cod_sit = statusProcessamento;
                pedido.dt_nota = dataEmissao;
                // NFe_XML holds the PDF path only for a contingency record; any other status
                // clears it.
                if (statusProcessamento == -100)
                    pedido.NFe_XML = pdfFile;
                else
                    pedido.NFe_XML = "";
                pedido.Xml_Autorizacao = xmlProtocoloAutorizacaoNfe;

                if (oVenda != null)
                {
                    // The record must have no exchange linked yet, so repeated saves of the same
                    // sale do not create a second Acertos entry.
                    if (oVenda.ListaTrocas.Count > 0 && oVenda.ListaPagamentos.Where(p => p.Troca).Any() && pedido.id_troca.GetValueOrDefault() == 0)
                    {
                        Acertos acerto = new Acertos();
                        context.Acertos.Add(acerto);
                        acerto.Vendas.Add(pedido);
                        acerto.Data = DateTime.Now;
                        acerto.dtModify = DateTime.Now;
                        if (oVenda.oDadosCliente != null && !string.IsNullOrWhiteSpace(oVenda.oDadosCliente.CpfCnpj))
                            acerto.Cpf_Cnpj = Util.ChrTran(oVenda.oDadosCliente.CpfCnpj, "/\\.,- ", "");
                        acerto.Operator = boVenda.Login.Operador;
                        acerto.Tipo = "Troca NFCe";
                        // Obs receives identificador, which stays empty unless IdentificadorVenda
                        // ran with status 100.
                        acerto.Obs = this.identificador;

                        foreach (boVenda.ItemTroca troca in oVenda.ListaTrocas)
                        {
                            AcertoItem acertoItem = new AcertoItem();
                            acerto.AcertoItem.Add(acertoItem);
                            acertoItem.codbar = troca.Codbar;
                            acertoItem.qtd = troca.Qtd;
                            acertoItem.ValorUnitario = troca.ValorUnitario;
                            acertoItem.Cod_Vendedor = troca.Cod_Vendedor;

                        }
                    }
                }
                context.SaveChanges();



            }
            // oVenda.Xml is updated only after the context has been disposed; a record that was
            // not found returns before this point.
            if (oVenda != null)
                oVenda.Xml = xmlProtocoloAutorizacaoNfe;
            return true;
        }
        /// <summary>
        /// Saves the sale under the reserved model 65 series and number and returns the tracked
        /// record through pedido. An existing row with the same number is reused, replaced or
        /// rejected depending on its status, and a rejection deletes the reservation.
        /// </summary>
        private bool Finalizar_SalvarSQL(out Vendas pedido)
        {
            // Divisor that turns the percentage fields into fractions in the FCP formulas below.
            int iNCMeEX = 100;
            using (Entities context = new Entities(JetLojaSQL.StringConnection()))
            {
                string NFserie = serieDocumento.ToString();
                pedido = context.Vendas.Include("VendaItens").Include("VendaPag").Where(nf => nf.Modelo == "65" && nf.Serie == NFserie && nf.Numero == this.numeroDocumento).FirstOrDefault();
                if (pedido != null)
                {
                    // A row with no status and no items is reused as it stands; its items and
                    // payments are replaced further down.
                    if (pedido.cod_sit == null && pedido.VendaItens.Count == 0)
                    {
                        //falsas venda anteriormente instanciada
                    }
                    else if (pedido.cod_sit == 0 || !(pedido.cod_sit < 200) || pedido.cod_sit == -101)
                    {
                        // Only unconfirmed rows (0 or -101) are queried. The status is read from
                        // pedido after the query. If it reports 100, the result is stored, the
                        // reservation deleted and the save refused as a duplicate.
                        if ((pedido.cod_sit == 0 || pedido.cod_sit == -101) && oNFCe.VerificarStatus_NFeEmitida(pedido, this.tipoAmbiente))
                        {
                            if (pedido.cod_sit == 100)
                            {
                                // An out parameter cannot be used inside a lambda, so the record
                                // is copied to a local first.
                                Vendas localPedido = pedido;
                                daoUtil.TrataErroSQL<bool>(() =>
                                {
                                    return this.SalvarSqlStatusNFCe(localPedido.id_Venda, localPedido.cod_sit.GetValueOrDefault(100), localPedido.CHV_NFE, localPedido.dt_nota ?? DateTime.Now.Date, localPedido.ProtocoloAutorizacao, localPedido.Xml_Autorizacao);
                                });
                                this.ApagarReservaNumeracaoNFce();
                                Message_Box.Error("NFCe: (" + this.numeroDocumento.ToString() + ") Já consta na Base de Dados da Sefaz.\nUse a Reimpressão para verificar se você não está emitindo um cupom duplicado", "Erro", true);
                                return false;
                            }
                        }


                        // The old row and its items are deleted and saved before a new row is
                        // added, so the old row is gone before its replacement is inserted.
                        context.Vendas.Remove(pedido);
                        int idVenda = pedido.id_Venda;
                        var vendaItens = context.VendaItens.Where(it => it.id_Venda == idVenda);
                        foreach (var itIt in vendaItens)
                        {
                            context.VendaItens.Remove(itIt);
                        }
                        context.SaveChanges();
                        // The replacement starts empty; every header field is assigned below.
                        pedido = new Vendas();
                        context.Vendas.Add(pedido);
                    }
                    else
                    {
                        this.ApagarReservaNumeracaoNFce();
                        Message_Box.Error("Número (" + this.numeroDocumento.ToString() + ") e Série (" + NFserie + ") duplicado no Banco de Dados", "Erro", true);
                        return false;
                    }

                }
                else
                {
                    pedido = new Vendas();
                    context.Vendas.Add(pedido);
                }
                // Header values for a fresh attempt. Status 0 marks the row as saved but not
                // confirmed, which both the retry path and the duplicate check above depend on.
                pedido.Modelo = "65";
                pedido.Serie = this.serieDocumento.ToString();
                pedido.Numero = this.numeroDocumento;
                pedido.cNF = null;
                pedido.TotalLiquido = this.oVenda.Total;
                pedido.ProtocoloAutorizacao = "";
                pedido.CHV_NFE = "";
                pedido.cod_sit = 0;
                pedido.Despesas = this.oVenda.Acrescimo;
                pedido.Desconto = this.oVenda.Desconto;
                pedido.dt_nota = DateTime.Now;
                pedido.dt_recebimento = this.dataProcessamento;
                pedido.Emitente = 1;
                pedido.Frete = 0;
                pedido.id_troca = null;
                pedido.ind_frt = 9;
                pedido.ind_pgto = 0;
                pedido.NFe_XML = "";
                pedido.Xml_Autorizacao = "";
                pedido.NaturezaOp_B04 = naturezaOperacao;
                pedido.indFinal_B25a = true;
                pedido.finNFe_B25 = 1;
                pedido.indPres_B25b = 1;
                pedido.idDest_B11a = 1;
                pedido.infAdFisco = "";
                // Line breaks in the promotional message become "; " so the text stays on one
                // line.
                pedido.infCpl = oVenda.mensagemPromocional.ToString(null).Replace("\n", "; ");

                pedido.id_turno = boVenda.Login.Turno;
                pedido.Operator = boVenda.Login.Operador;
                pedido.DtRef = boVenda.Login.DtRef_Movimento();
                pedido.dtModify = DateTime.Now;


                // Clears items left on a reused row before the current items are added.
                foreach (VendaItens vIt in pedido.VendaItens)
                    context.VendaItens.Remove(vIt);

                // Regular items are numbered by their position in the list, so kits leave gaps.
                // For A, a kit K, then B, A gets 1 and B gets 3, and the kit is appended later as
                // 4.
                for (int i = 0; i < oVenda.ListaItens.Count; i++)
                {
                    boVenda.ItemVenda itemVenda = oVenda.ListaItens[i];
                    if (itemVenda.Kit > 0)
                    {
                    }
                    else
                    {
                        VendaItens novoVendaItem = new VendaItens();
                        pedido.VendaItens.Add(novoVendaItem);

                        // First throws if the barcode is not in M_Item. The include brings in the
                        // rate used for cod_aliq.
                        M_Item itemCadastro = context.M_Item.Include("Mercadoria.Aliquota").First(mI => mI.codbar == itemVenda.Codbar);
                        novoVendaItem.codbar = itemCadastro.codbar;
                        novoVendaItem.seq_item = i + 1;
                        // Descriptions are cut to 40 characters and then trimmed; shorter ones
                        // only lose trailing spaces.
                        novoVendaItem.Descricao = itemVenda.Descricao.PadRight(40, ' ').Substring(0, 40).Trim();
                        novoVendaItem.quantidade = itemVenda.Qtd;
                        novoVendaItem.decimal_qtd = itemVenda.Qtd_CasasDecimais;
                        novoVendaItem.ind_mov = true;
                        novoVendaItem.ValorUnitario = itemVenda.ValorUnitario;
                        novoVendaItem.decimal_unit = itemVenda.ValorUnitario_CasasDecimais;
                        novoVendaItem.Acrescimo = itemVenda.Acrescimo;
                        novoVendaItem.Desconto = itemVenda.Desconto;
                        novoVendaItem.AcrescimoRateio = itemVenda.AcrescimoRateio;
                        novoVendaItem.DescontoRateio = itemVenda.DescontoRateio;
                        novoVendaItem.DespesasRateio = 0;
                        novoVendaItem.FreteRateio = 0;
                        novoVendaItem.SeguroRateio = 0;
                        novoVendaItem.SubTotal = itemVenda.subTotal;

                        // The unit comes from the catalog item loaded during the NCM check; a
                        // blank unit is stored as "UN".
                        novoVendaItem.sigla_unid = itemVenda.ItemCadastro.Mercadoria.Unidade.sigla_unid.Trim();
                        if (string.IsNullOrWhiteSpace(novoVendaItem.sigla_unid))
                            novoVendaItem.sigla_unid = "UN";

                        novoVendaItem.CFOP = itemVenda.Cfop;


                        if (itemVenda.Vendedor != null)
                            novoVendaItem.cod_vendedor = itemVenda.Vendedor.Id_Funcionario;

                        novoVendaItem.Obs = itemVenda.Obs;


                        novoVendaItem.Kit = itemVenda.Kit;
                        novoVendaItem.infAdProd = "";
                        if (itemVenda.ICMS != null)
                        {
                            // CST 101 is changed to 102 on the sale item itself, not only in the
                            // stored copy.
                            if (itemVenda.ICMS.CST == "101")
                            {
                                itemVenda.ICMS.CST = "102";
                            }
                            novoVendaItem.ICMS_ALIQ = itemVenda.ICMS.Aliquota;
                            novoVendaItem.ICMS_CST = itemVenda.ICMS.CST;
                            novoVendaItem.ICMS_VL_BC = itemVenda.subTotal;
                            // The ICMS base is the item subtotal, and the value is subtotal times
                            // rate over 100: a subtotal of 200.00 at rate 18 gives 36.00.
                            novoVendaItem.ICMS_VL = itemVenda.subTotal * (itemVenda.ICMS.Aliquota / 100);
                            novoVendaItem.cod_aliq = itemCadastro.Mercadoria.Aliquota != null ? itemCadastro.Mercadoria.Aliquota.Sigla : "";
                        }

                        novoVendaItem.PIS_VL_BC = itemVenda.PIS.BaseCalculo;
                        novoVendaItem.PIS_ALIQ = itemVenda.PIS.Aliquota;
                        novoVendaItem.PIS_CST = itemVenda.PIS.CST;
                        // A base of 100.00 at rate 1.65 gives a PIS value of 1.65; COFINS below
                        // uses the same formula.
                        novoVendaItem.PIS_VL = itemVenda.PIS.BaseCalculo * itemVenda.PIS.Aliquota / 100;

                        novoVendaItem.COFINS_VL_BC = itemVenda.COFINS.BaseCalculo;
                        novoVendaItem.COFINS_ALIQ = itemVenda.COFINS.Aliquota;
                        novoVendaItem.COFINS_CST = itemVenda.COFINS.CST;
                        novoVendaItem.COFINS_VL = itemVenda.COFINS.BaseCalculo * itemVenda.COFINS.Aliquota / 100;


                        // The value stays -1 when there is no ICMS or the CST is not numeric, so
                        // none of the CST lists below match.
                        int iCST = -1;
                        if (itemVenda.ICMS != null)
                            int.TryParse(itemVenda.ICMS.CST, out iCST);

                        // FCP is filled only for these CSTs when the product has a non-zero
                        // percentage. A base of 50.00 at 2 percent gives 1.00, rounded to two
                        // decimals.
                        if (new int[] { 0, 10, 20, 51, 70, 90 }.Contains(iCST))
                        {
                            if (itemCadastro.Mercadoria.pFCP != 0)
                            {
                                novoVendaItem.pFcp = itemCadastro.Mercadoria.pFCP;
                                novoVendaItem.vBcFcp = novoVendaItem.ICMS_VL_BC;
                                novoVendaItem.vFcp = Math.Round((decimal)(
                                    novoVendaItem.ICMS_VL_BC * (novoVendaItem.pFcp / iNCMeEX)
                                )
                                , 2);
                            }
                        }
                        if (new int[] { 10, 30, 70, 90, 201, 202, 900 }.Contains(iCST))
                        {
                            novoVendaItem.Fcp_ST_Bc = 0;
                            novoVendaItem.Fcp_ST_Aliq = 0;
                            novoVendaItem.Fcp_ST_Valor = 0;
                        }
                        // Retained FCP ST uses the product's retained amount times the quantity as
                        // its base: 3.50 times 2 units is 7.00, and at 2 percent the value is
                        // 0.14.
                        if (new int[] { 60, 500 }.Contains(iCST))
                        {
                            if (itemCadastro.Mercadoria.pFCP != 0 && itemCadastro.Mercadoria.IcmsSTRetido != 0)
                            {
                                novoVendaItem.Fcp_ST_BcRetido = Math.Round((decimal)(
                                    itemCadastro.Mercadoria.IcmsSTRetido * novoVendaItem.quantidade
                                )
                                , 2);
                                novoVendaItem.Fcp_ST_AliqRetido = itemCadastro.Mercadoria.pFCP;
                                novoVendaItem.Fcp_ST_ValorRetido = Math.Round((decimal)(
                                    novoVendaItem.Fcp_ST_BcRetido * (novoVendaItem.Fcp_ST_AliqRetido / iNCMeEX)
                                )
                                , 2);
                            }
                        }
                        // A different NCM on the sale is written back to the tracked catalog
                        // product and saved with the sale. The EX code is compared and copied only
                        // when the NCM itself changed.
                        if (!string.IsNullOrEmpty(itemVenda.Ncm))
                        {
                            if (itemCadastro.Mercadoria.clas_fisc != itemVenda.Ncm)
                            {
                                itemCadastro.Mercadoria.clas_fisc = itemVenda.Ncm;
                                if (itemCadastro.Mercadoria.clas_fisc_ex != itemVenda.Ncm_Ex)
                                {
                                    itemCadastro.Mercadoria.clas_fisc_ex = itemVenda.Ncm_Ex;
                                }
                            }
                        }
                        // A one-character EX code is zero-padded, so "1" becomes "01".
                        if (!string.IsNullOrWhiteSpace(itemCadastro.Mercadoria.clas_fisc_ex))
                        {
                            if (itemCadastro.Mercadoria.clas_fisc_ex.Trim().Length == 1)
                            {
                                itemCadastro.Mercadoria.clas_fisc_ex = "0" + itemCadastro.Mercadoria.clas_fisc_ex.Trim();
                            }
                        }

                        // CEST codes are compared without dots, and a differing one overwrites the
                        // catalog value.
                        if (!string.IsNullOrEmpty(itemVenda.Cest.Replace(".", "")))
                        {
                            if (itemCadastro.Mercadoria.cest != itemVenda.Cest.Replace(".", ""))
                            {
                                itemCadastro.Mercadoria.cest = itemVenda.Cest.Replace(".", "");
                            }
                        }
                    }
                }
                // Kits and then cancelled items are appended after the highest sequence given to
                // regular items, each call returning the number it used.
                int seqItemKits = pedido.VendaItens.OrderBy(i => i.seq_item).LastOrDefault().seq_item;
                List<boVenda.ItemVenda> itensKit = oVenda.ListaItens.Where(i => i.Kit > 0).ToList();
                foreach (boVenda.ItemVenda itemKit in itensKit)
                {
                    seqItemKits = SalvarSQL_InsertItem(context, pedido, seqItemKits, itemKit, false);
                }
                foreach (boVenda.ItemVenda itemCancelado in oVenda.ListaItensCancelados)
                {
                    seqItemKits = SalvarSQL_InsertItem(context, pedido, seqItemKits, itemCancelado, true);
                }


                // Customer data is saved only when a CPF or CNPJ is present. Name and address are
                // padded and cut to 60 characters, email to 50.
                if (!string.IsNullOrWhiteSpace(oVenda.oDadosCliente.CpfCnpj))
                {
                    var vendaCliente = new VendaCliente();
                    vendaCliente.cpf_cnpj = Util.ChrTran(oVenda.oDadosCliente.CpfCnpj, "/*-.,", "");
                    vendaCliente.nome_razao = oVenda.oDadosCliente.Nome.Trim().PadRight(60, ' ').Substring(0, 60);
                    vendaCliente.Endereco = oVenda.oDadosCliente.Endereco.Trim().PadRight(60, ' ').Substring(0, 60);
                    vendaCliente.email = oVenda.oDadosCliente.email.Trim().PadRight(50, ' ').Substring(0, 50);
                    pedido.VendaCliente = vendaCliente;
                }
                // Payments left on a reused row are removed before the current ones are written.
                foreach (VendaPag vpe in pedido.VendaPag)
                    context.VendaPag.Remove(vpe);
                foreach (boVenda.ItemPagamento pagamento in oVenda.ListaPagamentos)
                {
                    var vendaPag = new VendaPag();
                    pedido.VendaPag.Add(vendaPag);
                    // The payment code is stored as two digits, so 3 becomes "03".
                    vendaPag.CodForma = pagamento.CodigoMeioPagamento.ToString("00");
                    vendaPag.Valor = pagamento.ValorPago;
                    vendaPag.ContraVale = pagamento.ContraVale;
                    vendaPag.Divida = pagamento.Divida;
                    vendaPag.CadastrarCheque = pagamento.CadastrarCheque;
                    vendaPag.AutorizacaoNSU = "";
                    vendaPag.ConsultarCheque = pagamento.ConsultarCheque;
                    vendaPag.TipoFormaPagamento = (int)pagamento.TipoPagamento;
                    vendaPag.CodAdmCDC = pagamento.CodAdmCDC;
                    vendaPag.BandeiraCartao = pagamento.BandeiraCartao;
                    vendaPag.Troca = pagamento.Troca;
                    vendaPag.obs = pagamento.Obs;


                    // TEF fields are filled only when an NSU is present, and the card brand is
                    // then replaced by the transaction's network.
                    if (pagamento.transacaoTef != null && !string.IsNullOrWhiteSpace(pagamento.transacaoTef.NSU))
                    {
                        vendaPag.TEF = pagamento.transacaoTef.Id_Gerenciador;
                        vendaPag.AutorizacaoNSU = pagamento.transacaoTef.NSU;
                        vendaPag.AutorizacaoDH = pagamento.transacaoTef.DataTransacao;
                        vendaPag.BandeiraCartao = pagamento.transacaoTef.Rede;
                        vendaPag.InstituicaoPgCnpj = pagamento.InstituicaoPgCnpj;
                        vendaPag.InstituicaoPgUf = pagamento.InstituicaoPgUf;
                        vendaPag.idTermPag = pagamento.transacaoTef.IdTermPag;
                    }


                }

                // Overpayment is recorded as a negative cash row: paid 50.00 against 42.30 stores
                // -7.70. The code defaults to "01" and is replaced by the first form whose
                // upper-cased description starts with "DINH".
                if (oVenda.ValorPago > oVenda.Total)
                {
                    var vendaPag = new VendaPag();
                    pedido.VendaPag.Add(vendaPag);
                    vendaPag.CodForma = "01";
                    vendaPag.Valor = (oVenda.ValorPago - oVenda.Total) * -1;

                    FormasPgto forma = context.FormasPgto.Where(f => f.DescForma.ToUpper().StartsWith("DINH")).FirstOrDefault();
                    if (forma != null)
                        vendaPag.CodForma = forma.CodForma.ToString("00");
                }

                // The generated key is available only after SaveChanges, and it is what SalvarSQL
                // later uses to find the row.
                context.SaveChanges();
                this.Id_VendaSQL = pedido.id_Venda;
                return true;
            }
        }
        /// <summary>
        /// Adds a kit or cancelled item with descriptive fields only, no tax fields and an empty
        /// cod_aliq. It increments the sequence and returns it for the next call. First throws if
        /// the barcode is missing.
        /// </summary>
        private int SalvarSQL_InsertItem(Entities context, Vendas pedido, int lastSeq_Item, boVenda.ItemVenda itemVenda, bool Cancelado)
        {
            lastSeq_Item++;

            VendaItens novoVendaItem = new VendaItens();
            pedido.VendaItens.Add(novoVendaItem);

            novoVendaItem.CanceladoItem = Cancelado;
            novoVendaItem.codbar = context.M_Item.Where(mI => mI.codbar == itemVenda.Codbar).First().codbar;
            novoVendaItem.seq_item = lastSeq_Item;
            novoVendaItem.Descricao = itemVenda.Descricao.PadRight(40, ' ').Substring(0, 40).Trim();
            novoVendaItem.quantidade = itemVenda.Qtd;
            novoVendaItem.decimal_qtd = itemVenda.Qtd_CasasDecimais;
            novoVendaItem.ValorUnitario = itemVenda.ValorUnitario;
            novoVendaItem.decimal_unit = itemVenda.ValorUnitario_CasasDecimais;
            novoVendaItem.Acrescimo = itemVenda.Acrescimo;
            novoVendaItem.Desconto = itemVenda.Desconto;
            novoVendaItem.SubTotal = itemVenda.subTotal;
            novoVendaItem.ind_mov = true;
            novoVendaItem.sigla_unid = itemVenda.ItemCadastro.Mercadoria.Unidade.sigla_unid.Trim();
            novoVendaItem.CFOP = itemVenda.Cfop;
            if (itemVenda.Vendedor != null)
                novoVendaItem.cod_vendedor = itemVenda.Vendedor.Id_Funcionario;
            novoVendaItem.Obs = itemVenda.Obs;
            novoVendaItem.Kit = itemVenda.Kit;
            novoVendaItem.cod_aliq = "";

            return lastSeq_Item;
        }
        /// <summary>
        /// Resets the per-document fields before a load. Id_VendaSQL, the protocol number, the
        /// security code and the dates keep their previous values.
        /// </summary>
        private void Clear()
        {
            this.numeroDocumento = 0;
            this.serieDocumento = 0;
            this.statusProcessamento = 0;
            this.ChaveAcesso = "";
            pdfFile = "";
            this.identificador = "";

            this.MensagensErro.Clear();
            this.statusProcessamento = 0;
            this.xmlProtocoloAutorizacaoNfe = "";
        }
        public bool CancelarVendaXML(string xml)
        {
            return false;
        }
        /// <summary>
        /// The database is prepared first. A contingency record is settled locally, without
        /// contacting the emitter. Otherwise the emitter cancels, and a second save stores its
        /// result and zeroes any linked exchange.
        /// </summary>
        public bool CancelarVendaXML(int idVenda, string justifi)
        {
            int id_troca = 0;
            Vendas pedidoCancelado = JalbeRix.DAL.daoUtil.TrataErroSQL<Vendas>(() =>
            {
                return this.SalvarCancelamento(idVenda, justifi, out id_troca);
            });

            // Null comes from a record already recorded as cancelled, and possibly from a failed
            // database call; each collected message is shown separately.
            if (pedidoCancelado == null)
            {
                foreach (string msg in MensagensErro)
                    Message_Box.Error(msg, "Erro ao cancelar NFCe");
                return false;
            }
            VendasCancelamento canc = pedidoCancelado.VendasCancelamento.FirstOrDefault();
            // -101 is set by SalvarCancelamento for a contingency record, so no cancellation entry
            // exists and none is sent.
            if (pedidoCancelado.cod_sit == -101)
            {
                return true;
            }
            else if (canc == null)
            {
                return false;
            }
            else if (!oNFCe.Cancelar_NFCe(canc, getTipoAmbiente()))
                return false;
            else
            {
                daoUtil.TrataErroSQL<bool>(() =>
                {
                    return this.SalvarCancelamento(canc, id_troca);
                });
                return true;
            }
        }
        /// <summary>
        /// A cancellation with a non-blank id means the record is already cancelled: the status is
        /// set to 101 and null returned. A cancellation without an id is reused with the new
        /// justification. A contingency record becomes -101. Otherwise a blank cancellation entry
        /// is created. id_troca is set only in the last two cases.
        /// </summary>
        private Vendas SalvarCancelamento(int idVenda, string justificativa, out int id_troca)
        {
            using (Entities context = new Entities(JetLojaSQL.StringConnection()))
            {
                id_troca = 0;
                VendasCancelamento cancelamento;
                Vendas venda = context.Vendas.Include("VendasCancelamento").Where(c => c.id_Venda == idVenda).FirstOrDefault();
                var findCancelamento = venda.VendasCancelamento.FirstOrDefault();
                if (findCancelamento != null)
                {
                    if (!string.IsNullOrWhiteSpace(findCancelamento.IdCancelamento))
                    {
                        MensagensErro.Add("NFCe idVenda=" + idVenda.ToString() + " já consta como cancelada no Banco de Dados");
                        venda.cod_sit = 101;
                        context.SaveChanges();
                        return null;
                    }
                    cancelamento = findCancelamento;
                    cancelamento.Justificativa = justificativa;
                }
                else if (venda.cod_sit == -100)
                {
                    id_troca = venda.id_troca.GetValueOrDefault();
                    venda.cod_sit = -101;
                }
                else if (findCancelamento == null)
                {
                    id_troca = venda.id_troca.GetValueOrDefault();
                    cancelamento = new VendasCancelamento();
                    venda.VendasCancelamento.Add(cancelamento);
                    cancelamento.IdNotaCancelada = idVenda; cancelamento.IdCancelamento = ""; cancelamento.Protocolo = ""; cancelamento.XmlCancelamento = "";
                    cancelamento.XmlProtocolo = ""; cancelamento.Modelo = "65"; cancelamento.Justificativa = justificativa; cancelamento.DataHora = DateTime.Now;
                    context.VendasCancelamento.Add(cancelamento);
                }
                context.SaveChanges();
                return venda;
            }
        }
        /// <summary>
        /// Reloads the cancellation for the same note, copies the id, protocol and XML obtained
        /// from the emitter and sets the sale to 101. If an exchange was linked, its item
        /// quantities are zeroed and a timestamped note appended to Obs.
        /// </summary>
        private bool SalvarCancelamento(VendasCancelamento cancelamento, int id_troca)
        {
            using (Entities context = new Entities(JetLojaSQL.StringConnection()))
            {
                VendasCancelamento objCancelamento = context.VendasCancelamento.Include(nameof(VendasCancelamento.Vendas)).Where(c => c.IdNotaCancelada == cancelamento.IdNotaCancelada).FirstOrDefault();

                objCancelamento.IdCancelamento = cancelamento.IdCancelamento;
                objCancelamento.Protocolo = cancelamento.Protocolo;
                objCancelamento.XmlCancelamento = cancelamento.XmlCancelamento;
                objCancelamento.Vendas.cod_sit = 101;

                context.SaveChanges();

                if (id_troca != 0)
                {
                    Acertos troca = context.Acertos.Where(t => t.id_Acertos == id_troca).FirstOrDefault();
                    if (troca != null)
                    {
                        troca.AcertoItem = context.AcertoItem.Where(i => i.id_Acertos == troca.id_Acertos).ToList();
                        foreach (AcertoItem item in troca.AcertoItem)
                        {
                            item.qtd = 0;
                        }
                        troca.Obs += "\nCupom Cancelado em " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

                        context.SaveChanges();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Requires the PDF located by CarregarVenda or produced by emission. A printer passed in
        /// replaces the sale's printer.
        /// </summary>
        public void Imprimir(ImpressaoNaoFiscal.Infra.NaoFiscalBase impressora = null)
        {
            if (!File.Exists(pdfFile))
            {
                Message_Box.Error("Arquivo PDF não encontrado\n" + pdfFile, "Erro");
                return;
            }

            if (impressora != null)
                oVenda.ImpressoraNaoFiscal = impressora;

            // A PDF printer with no Windows printer name prints through the system default without
            // the printer check; any other printer must pass VerificarImpressoraNaoFiscal.
            if (oVenda.ImpressoraNaoFiscal is ImpressaoNaoFiscal.ModoGrafico_PDF.ImpressoraPDF && string.IsNullOrWhiteSpace(oVenda.ImpressoraNaoFiscal.NomeImpressoraWindows))
            {
                //nao faz nada, imprime no padrao do sistema operacional
            }
            else if (!oVenda.VerificarImpressoraNaoFiscal())
                return;
            ModoGraficoPDF.ImprimirPDF(pdfFile, oVenda.ImpressoraNaoFiscal);
        }

        /// <summary>
        /// Computed once and only for status 100, as "NFCe_" plus series and number, so series 1
        /// number 1234 gives "NFCe_1_1234". It stays empty otherwise until Clear resets it.
        /// </summary>
        public string IdentificadorVenda()
        {
            if (string.IsNullOrEmpty(identificador))
            {
                if (statusProcessamento == 100)
                {
                    identificador = "NFCe_" + string.Format("{0}_{1}",
                        serieDocumento, numeroDocumento
                    );
                }
            }
            return identificador;
        }
        /// <summary>
        /// Recreates the emitter when the field is null; the method returns true in every case.
        /// </summary>
        public bool EmissorAtivo()
        {
            if (o_NFCe == null)
                o_NFCe = new VincoNFCe(JetLojaSQL.OdbcStringConnection(), @"CopiaSeguranca\Xml_NFCe_V4\");
            return true;
        }
        /// <summary>
        /// Overwrites status, protocol and authorization XML on the row. A blank key leaves the
        /// stored key unchanged, and the date goes into both dtModify and dt_nota.
        /// </summary>
        private bool SalvarSqlStatusNFCe(int id_Venda, int statusProcessamento, string chave, DateTime dataProcessamento, string numeroProtocoloProcessamento, string xmlReciboProcessamento)
        {
            using (Entities context = new Entities(JetLojaSQL.StringConnection()))
            {
                Vendas venda = context.Vendas.Where(nt => nt.id_Venda == id_Venda).FirstOrDefault();
                venda.cod_sit = statusProcessamento;
                if (!string.IsNullOrWhiteSpace(chave))
                    venda.CHV_NFE = chave;
                venda.ProtocoloAutorizacao = numeroProtocoloProcessamento;
                venda.dtModify = dataProcessamento;
                venda.dt_nota = dataProcessamento;
                venda.Xml_Autorizacao = xmlReciboProcessamento;
                context.SaveChanges();
            }
            return true;
        }
        /// <summary>
        /// Runs under the invariant culture and restores pt-BR in finally, even when an exception
        /// propagates. A void that succeeds stores the record's status, defaulting to 102, and
        /// returns true.
        /// </summary>
        internal bool InutilizarNFCe(Vendas item)
        {
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                if (oNFCe.Inutilizar_NFCe(item, "Falha ao tentar emitir a NFCe", this.tipoAmbiente))
                {
                    daoUtil.TrataErroSQL<bool>(() =>
                    {
                        return SalvarSqlStatusNFCe(item.id_Venda, item.cod_sit ?? 102, item.CHV_NFE, item.dt_nota ?? DateTime.Now.Date, item.ProtocoloAutorizacao, item.Xml_Autorizacao);
                    });
                    return true;
                }
                else
                {
                    // For 241 the note is queried. If it turns out to have been issued (100), the
                    // result is stored and that note is cancelled instead of voided.
                    if (item.cod_sit == 241)
                    {
                        if (oNFCe.VerificarStatus_NFeEmitida(item, this.tipoAmbiente, true))
                        {
                            if (item.cod_sit == 100)
                                if (daoUtil.TrataErroSQL<bool>(() =>
                                {
                                    return SalvarSqlStatusNFCe(item.id_Venda, item.cod_sit.GetValueOrDefault(100), item.CHV_NFE, item.dt_nota ?? DateTime.Now.Date, item.ProtocoloAutorizacao, item.Xml_Autorizacao);
                                })
                                )
                                {
                                    return CancelarVendaXML(item.id_Venda, "Falha ao tentar emitir a NFCe, outra NFCe foi emitida no lugar");
                                }

                        }
                    }
                    else if (JalbeRix.DAL.COD_SIT_Util.IsDenegado(item.cod_sit.GetValueOrDefault()))
                    {
                        daoUtil.TrataErroSQL<bool>(() =>
                        {
                            return SalvarSqlStatusNFCe(item.id_Venda, item.cod_sit.GetValueOrDefault(110), item.CHV_NFE, item.dt_nota ?? DateTime.Now.Date, item.ProtocoloAutorizacao, item.Xml_Autorizacao);
                        });
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = Program.CultureInfoPtBr;
            }
            return false;
        }
        /// <summary>
        /// Records a number to be voided later by marking it -101, creating a placeholder row when
        /// none exists. The series comes from the model 65 sequence when none is loaded. Rows
        /// already in one of the listed statuses are refused, and any exception returns false.
        /// </summary>
        internal bool InutilizarNFCe(int numero)
        {
            try
            {
                using (Entities context = new Entities(JetLojaSQL.StringConnection()))
                {
                    if (this.serieDocumento == 0)
                    {
                        NumeracaoNfe numNfe = context.SequenciaNFe.Where(seq => seq.modelo == 65).FirstOrDefault();
                        if (numNfe != null)
                            this.serieDocumento = numNfe.ProximoNumeroSerie;
                    }
                    Vendas item = context.Vendas.Where(nfcei => nfcei.Modelo == "65" && nfcei.Serie == this.serieDocumento.ToString() && nfcei.Numero == numero).FirstOrDefault();
                    if (item != null)
                    {
                        if (item.cod_sit.GetValueOrDefault().InList(100, 151, 101, 135, -100, 102, 539, 204, 110, 205, 301, 303))
                            return false;
                        item.cod_sit = -101;
                    }
                    else
                    {
                        item = new Vendas() { Modelo = "65", Serie = this.serieDocumento.ToString(), Numero = numero, cod_sit = -101, dt_recebimento = DateTime.Now, dt_nota = DateTime.Now, dtModify = DateTime.Now, Operator = NtClass.Login.Operador };
                        context.Vendas.Add(item);
                    }
                    context.SaveChanges();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes the XML and key of a pending contingency record and asks the emitter to authorize
        /// it. Success is saved through SalvarSQL with the instance fields; fields not set here
        /// keep their current values.
        /// </summary>
        internal bool AutorizarNFCeOffLine(Vendas vendaContingencia)
        {
            this.xmlProtocoloAutorizacaoNfe = vendaContingencia.Xml_Autorizacao;
            this.Id_VendaSQL = vendaContingencia.id_Venda;
            if (oNFCe.Autorizar_NFCeOffLine(this))
            {
                this.SalvarSQL();
                return true;
            }
            else
                return false;
        }

        public void CopiarVendaErroSQL()
        {
        }

        public bool SalvarXMLSQL(string xml)
        {
            return false;
        }

        /// <summary>
        /// These accessors return the loaded document's values, which are zero or empty after Clear
        /// until numbering or CarregarVenda sets them.
        /// </summary>
        public string ChaveDeAcesso()
        {
            return this.ChaveAcesso;
        }

        public int NumeroNF()
        {
            return this.numeroDocumento;
        }

        public int SerieNF()
        {
            return this.serieDocumento;
        }

        public string Protocolo()
        {
            return this.numeroProtocoloProcessamento;
        }
    }
}
