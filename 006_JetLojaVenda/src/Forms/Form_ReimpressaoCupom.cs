/*
 * Lists the sales of one reference date and lets the user reprint, preview as PDF, export files
 * for, send, or turn into a budget the selected sale. Changing the date loads that day's sales for
 * the document models that boVenda.CFesDisponiveis returns, binds them sorted by the first column
 * and marks cancelled rows. Each selection change clears the buttons and the preview, then starts
 * a worker thread that builds the preview text; only the newest thread's text is written back,
 * through the UI thread. Reprint, PDF view and file export each rebuild a boVenda from the
 * selected dtoVenda with boVenda.Fabrica and call RatearDesconto(true) before
 * ReImprimirUltimoCupom.
 */
using NtClass.Forms;
using NtClass;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using JalbeRix;
using JalbeRix.DAL;
using JetLojaVenda.Class;
using ntClass;
using Settings = ImpressaoNaoFiscal.ModoGraficoPDF.Settings;

namespace JetLojaVenda.Forms
{
    public partial class ReimpressaoCupom : ntFormBase
    {
        /// <summary>
        /// Bound to the grid; replaced with a new list on every date change.
        /// </summary>
        private NtClass.Controls.ntGrid.SortableBindingList<dtoVenda> _listaPedidos = null;
        /// <summary>
        /// Used only to decide whether the budget button is visible (oOrcamento not null); the
        /// budget itself comes from a boVenda built for the selected sale.
        /// </summary>
        private boVenda oVenda = new boVenda();

        public ReimpressaoCupom()
        {
            InitializeComponent();
            SempreEditando = true;
        }

        private void ReimpressaoCupom_Load(object sender, EventArgs e)
        {
            // AutoGenerateColumns false keeps only the four designed columns, bound by
            // DataPropertyName; auto-size is turned off for all of them and the Cupom column gets
            // a fixed 170 instead of Fill.
            ntGrid1.AutoGenerateColumns = false;
            ntGrid1.EnableHeadersVisualStyles = false;
            ntGrid1.Columns["clData"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            ntGrid1.Columns["clNumSerieSat"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            ntGrid1.Columns["clNumSerieSat"].Width = 170;
            ntGrid1.Columns["Cliente"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            ntGrid1.Columns["clValorTotal"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

            dataPicker.Value = boVenda.Login.DtRef_Movimento();
            cmdOrcamento.Visible = oVenda.oOrcamento != null;
            // Without this permission the date controls are hidden, so the list stays on the
            // current movement date.
            if (!Login.Permite("REIMPRESSAO-DIA-ANTERIOR"))
            {
                lblData.Visible = false;
                dataPicker.Visible = false;
            }
        }

        /// <summary>
        /// Reprints the selected sale on the configured non-fiscal printer; AtualizarTela disables
        /// it for cancelled sales.
        /// </summary>
        private void btnCancelar_Click(object sender, EventArgs e)
        {
            if (ntGrid1.SelectedRows.Count <= 0) return;
            dtoVenda pedidoParaCancelar = ((dtoVenda)ntGrid1.SelectedRows[0].DataBoundItem);
            if (pedidoParaCancelar == null) return;
            boVenda bo = boVenda.Fabrica(pedidoParaCancelar);
            if (bo.VerificarImpressoraNaoFiscal())
            {
                bo.RatearDesconto(true);
                bo.ReImprimirUltimoCupom();
            }
            else
                MessageBox.Show("Impressora não selecionada");
        }

        private void dataPicker_ValueChanged(object sender, EventArgs e)
        {
            // While the calendar dropdown is open, changes are ignored, so browsing it does not
            // query the database.
            if (dataPicker._calendarioAberto) return;
            var modelosParaVerificar = new List<string>();
            
            // Each available model is passed as its enum value's integer written as text.
            foreach (var cfe in boVenda.CFesDisponiveis())
                modelosParaVerificar.Add(((int) cfe).ToString());
            
            _listaPedidos = (daoVendasLazyLoad.BuscarDataRef<dtoVenda>(dataPicker.Value, modelosParaVerificar.ToArray(), 0));
            ntGrid1.DataSource = _listaPedidos;
            // Reloading resets any user sort to date ascending; AtualizarGrade must run after
            // binding because it walks the bound rows.
            ntGrid1.Sort(ntGrid1.Columns[0], System.ComponentModel.ListSortDirection.Ascending);
            AtualizarGrade();
        }

        private void dataPicker_Validated(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Strikes through cancelled sales and also colours light coral those whose cancellation
        /// reason starts with "Emitido cupom SAT"; a null reason only gets the strikethrough.
        /// </summary>
        void AtualizarGrade()
        {
            foreach (DataGridViewRow linha in ntGrid1.Rows)
            {
                var venda = (dtoVenda)linha.DataBoundItem;
                if (venda.Cancelado)
                {
                    linha.DefaultCellStyle.Font = new Font(ntGrid1.DefaultCellStyle.Font, FontStyle.Strikeout);
                    if (venda.JustificativaCancelamento != null)
                        if (venda.JustificativaCancelamento.StartsWith("Emitido cupom SAT"))
                            linha.DefaultCellStyle.BackColor = Color.LightCoral;
                }
            }
        }

        private void AtualizarTela()
        {
            // With no bound row selected only the budget button is hidden; the reset in
            // ntGrid1_SelectionChanged has already disabled reprint and cleared the preview.
            if (ntGrid1.SelectedRows.Count == 0 || ntGrid1.SelectedRows[0].DataBoundItem == null)
            {
                cmdOrcamento.Visible = false;
            }
            else
            {
                // Placeholder shown at once and replaced when the worker thread finishes.
                WriteTextSafe_richText_CupomPreview("Carregando...");
                var pedidoParaCancelar = (dtoVenda)ntGrid1.SelectedRows[0].DataBoundItem;
                // sem Abort: sob Mono abortar a thread no meio da consulta ou do Invoke derruba o processo; a prévia velha não é escrita
                atualizandoPreview = new Thread(() => Texto_PreviewCupom(pedidoParaCancelar));
                // A new thread per selection overwrites atualizandoPreview; earlier threads keep
                // running but fail the identity check in Texto_PreviewCupom, so their text is
                // discarded.
                atualizandoPreview.Start();

                cmdOrcamento.Visible = oVenda.oOrcamento != null;
                btnCancelar.Enabled = !pedidoParaCancelar.Cancelado;
            }
        }

        /// <summary>
        /// Runs on the worker thread, so building the preview does not block the grid.
        /// </summary>
        private void Texto_PreviewCupom( dtoVenda pedidoParaCancelar)
        {
            var previewText = pedidoParaCancelar.PreviewCupom();
            if (Thread.CurrentThread == atualizandoPreview)
                WriteTextSafe_richText_CupomPreview(previewText);
        }
        /// <summary>
        /// Holds the most recently started preview thread; set on the UI thread and compared by the
        /// workers.
        /// </summary>
        private Thread atualizandoPreview = null;
        private delegate void SafeCallDelegate(string text);

        /// <summary>
        /// From a worker thread it calls itself again through Invoke, and the UI-thread call takes
        /// the else branch and sets the text.
        /// </summary>
        private void WriteTextSafe_richText_CupomPreview(string text)
        {
            if (richText_CupomPreview.InvokeRequired)
            {
                // Exceptions from Invoke, for example when the form has been closed before the
                // worker finishes, are ignored.
                try
                {
                var d = new SafeCallDelegate(WriteTextSafe_richText_CupomPreview);
                    richText_CupomPreview.Invoke(d, new object[] { text });
                }
                catch (Exception)
                {
                }
            }
            else
            {
                richText_CupomPreview.Text = text;
            }
        }
        private void cmdOrcamento_Click(object sender, EventArgs e)
        {
            if (ntGrid1.SelectedRows.Count <= 0) return;
            dtoVenda pedidoParaCancelar = ((dtoVenda)ntGrid1.SelectedRows[0].DataBoundItem);
            if (pedidoParaCancelar == null) return;
            boVenda bo = boVenda.Fabrica(pedidoParaCancelar);
            bo.oOrcamento.VendaFinalizada(true, bo.gerarDadosOrcamento());
        }

        private void ntGrid1_SelectionChanged(object sender, EventArgs e)
        {
            // Reset first so that, when nothing is selected, the reprint button stays disabled and
            // the preview empty.
            cmdOrcamento.Visible = false;
            btnCancelar.Enabled = false;
            richText_CupomPreview.Text = "";
            AtualizarTela();
        }

        /// <summary>
        /// Replaces the printer with ImpressoraPDF so the same reprint path renders a PDF instead
        /// of printing.
        /// </summary>
        private void cmdVisualizar_Click(object sender, EventArgs e)
        {
            if (ntGrid1.SelectedRows.Count <= 0) return;
            var pedidoParaCancelar = ((dtoVenda)ntGrid1.SelectedRows[0].DataBoundItem);
            if (pedidoParaCancelar == null) return;
            boVenda bo = boVenda.Fabrica(pedidoParaCancelar);
            var impressoraPDF = new ImpressaoNaoFiscal.ModoGrafico_PDF.ImpressoraPDF();
            bo.ImpressoraNaoFiscal = impressoraPDF;
            bo.RatearDesconto(true);
            bo.ReImprimirUltimoCupom();
        }

        /// <summary>
        /// Returns the folder that holds the generated files, or "" when no sale is selected, which
        /// both callers treat as nothing to do.
        /// </summary>
        private string gerarArquivos()
        {
            if (ntGrid1.SelectedRows.Count <= 0) return "";
            var pedidoParaCancelar = ((dtoVenda)ntGrid1.SelectedRows[0].DataBoundItem);
            if (pedidoParaCancelar == null) return "";
            // For NFe, IdVenda is copied into Chave, which names the files below.
            if (pedidoParaCancelar.CFe == CodigoModeloDocumento.NFe)
            {
                pedidoParaCancelar.Chave = pedidoParaCancelar.IdVenda;
            }
            ntClass.Forms.WaitWindow.NoWait("Gerando arquivos...", 10);
            boVenda bo = boVenda.Fabrica(pedidoParaCancelar);
            bo.ImpressoraNaoFiscal = new ImpressaoNaoFiscal.ModoGrafico_PDF.ImpressoraPDF();

            // For example, an NFe sale with IdVenda "123" gets C:\NtDir\NFe\123\.
            string diretorio = String.Format(@"C:\NtDir\{0}\{1}\", pedidoParaCancelar.CFe.ToString(),
                                             pedidoParaCancelar.IdVenda);

            if (!Directory.Exists(diretorio)) Directory.CreateDirectory(diretorio);
            // Each XML is written in ISO-8859-1 only when present; the cancellation XML gets a
            // "_Cancelamento" suffix.
            if (!String.IsNullOrWhiteSpace(pedidoParaCancelar.Xml))
                File.WriteAllText(diretorio + pedidoParaCancelar.Chave + ".xml", pedidoParaCancelar.Xml,
                                  System.Text.Encoding.GetEncoding("ISO-8859-1"));
            if (!String.IsNullOrWhiteSpace(pedidoParaCancelar.Xml_Cancelamento))
                File.WriteAllText(diretorio + pedidoParaCancelar.Chave + "_Cancelamento.xml",
                                  pedidoParaCancelar.Xml_Cancelamento,
                                  System.Text.Encoding.GetEncoding("ISO-8859-1"));
            // Sets the static PDF output path to <Chave>.pdf in the folder before the reprint
            // runs, then the mirror is generated into the same folder.
            Settings.SalvarComo = diretorio + pedidoParaCancelar.Chave + ".pdf";
            bo.RatearDesconto(true);
            bo.ReImprimirUltimoCupom();
            bo.GerarEspelho(diretorio);
            return diretorio;
        }

        private void cmdArquivos_Click(object sender, EventArgs e)
        {
            string diretorio = gerarArquivos();
            if (String.IsNullOrWhiteSpace(diretorio)) return;
            // Starting a directory path opens it in the shell's file browser; the wait window is
            // cleared afterwards.
            Process.Start(diretorio);
            ntClass.Forms.WaitWindow.ClearAll();
        }

        private void cmdEnviar_Click(object sender, EventArgs e)
        {
            // Stays null when no bound sale is selected, but then gerarArquivos returns "" and no
            // dialog opens.
            Cliente cli = null;
            if (ntGrid1.SelectedRows.Count > 0)
            {
                var pedidoParaCancelar = ((dtoVenda)ntGrid1.SelectedRows[0].DataBoundItem);
                if (pedidoParaCancelar != null)
                {
                    cli= daoClientes.BuscaPorCodigo(pedidoParaCancelar.idCliente, "Formas de contato para enviar arquivo (e-mail/tel)");
                }
            }

            string diretorio = gerarArquivos();
            if (String.IsNullOrWhiteSpace(diretorio)) return;
            // The contact dialog receives the client, possibly null, and the folder with the
            // files.
            var frm = new JalbeRix.Forms.ContatoCliente(cli, diretorio);
            frm.ShowDialog();
            
        }
    }
}
