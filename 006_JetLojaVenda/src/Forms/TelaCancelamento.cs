/*
 * Lists the sales of a chosen reference date in a grid, shows a text preview of the selected sale,
 * and either cancels it or reloads it into the main sales form. dataPicker_ValueChanged fills
 * _listaPedidos and the grid. Every selection change goes through AtualizarTela, which starts a
 * worker thread for the preview and decides which of the two buttons can be used. Cancelling
 * checks permissions by emission date and may ask for a justification. It then either cancels
 * through the loaded sale or cancels from the stored XML, and cancelled rows are drawn struck out.
 */
using JalbeRix;
using DAL = JalbeRix.DAL;
using JetLojaVenda.Class;
using NtClass;
using NtClass.Controls;
using NtClass.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ParametrosSQL = JetLojaVenda.Class.ParametrosSQL;

namespace JetLojaVenda.Forms
{
    public class TelaCancelamento : ntFormBase
    {
        private ntButton btnCancelar;
        private ntGrid ntGrid1;
        private ntButton cmdReload;
        private RichTextBox richText_CupomPreview;
        private ntLabel ntLabel1;
        private DataGridViewTextBoxColumn clData;
        private DataGridViewTextBoxColumn clNumSerieSat;
        private DataGridViewTextBoxColumn Cliente;
        private DataGridViewTextBoxColumn clValorTotal;
        private ntLabel lblData;
        private ntTextDate dataPicker;

        private IContainer components = null;

        /// <summary>
        /// Sales bound to the grid for the current date; each row's DataBoundItem is one of these
        /// objects, so flags set on a row's item are the list's own data.
        /// </summary>
        BindingList<dtoVenda> _listaPedidos = null;

        public TelaCancelamento()
        {
            InitializeComponent();

            this.SempreEditando = true;
        }

        private void TelaCancelamento_Load(object sender, EventArgs e)
        {
            // The date picker is shown only when cancelling sales of earlier days is enabled; when
            // hidden, it still holds the movement date set below.
            if (!ParametrosSQL.Venda.CancelarCupomDiaAnterior.Valor)
            {
                this.lblData.Visible = false;
                this.dataPicker.Visible = false;
            }

            // Columns are declared in InitializeComponent with DataPropertyName, so
            // auto-generation is turned off to avoid extra columns built from dtoVenda's
            // properties.
            ntGrid1.AutoGenerateColumns = false;

            this.ntGrid1.EnableHeadersVisualStyles = false;
            ntGrid1.Columns["clData"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            ntGrid1.Columns["clNumSerieSat"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            ntGrid1.Columns["clNumSerieSat"].Width = 160;
            ntGrid1.Columns["Cliente"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            ntGrid1.Columns["Cliente"].Width = 110;
            ntGrid1.Columns["clValorTotal"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

            // Without the access permission the form closes before any sale is loaded.
            if (!Login.Permitir("CANCELA-ACESSAR"))
            {
                this.Close();
            }
            else
            {
                // Setting the movement date here feeds dataPicker_ValueChanged, the only place
                // that fills the grid.
                dataPicker.Value = boVenda.Login.DtRef_Movimento();

                AtualizarTela();
            }
        }

        private void dataPicker_ValueChanged(object sender, EventArgs e)
        {
            // No query runs while _calendarioAberto is set; the list is loaded only on a value
            // change made with it cleared.
            if (!dataPicker._calendarioAberto)
            {
                // The query is limited to the document models that boVenda.CFesDisponiveis
                // returns, passed as their numeric enum values in text form.
                List<string> modeloFiscalPermitidos = new List<string>();
                foreach (DAL.CodigoModeloDocumento modelo in boVenda.CFesDisponiveis())
                {
                    modeloFiscalPermitidos.Add(((int)modelo).ToString());
                }

                _listaPedidos = JalbeRix.DAL.daoVendasLazyLoad.BuscarDataRef<dtoVenda>(dataPicker.Value, modeloFiscalPermitidos.ToArray(), 0);
                // ToList iterates over a copy, so entries can be removed from _listaPedidos inside
                // the loop.
                foreach (dtoVenda dtoVenda in _listaPedidos.ToList())
                {
                    if (dtoVenda.CFe == DAL.CodigoModeloDocumento.SAT_SAT || dtoVenda.CFe == DAL.CodigoModeloDocumento.SAT_NFCE)
                    {
                        // SAT_SAT and SAT_NFCE sales older than five hours are dropped: emitted at
                        // 08:00 with the time now 14:00, 08:00 is before 09:00, so the row is
                        // removed. Other models stay whatever their age.
                        if (dtoVenda.DataHoraEmissao < DateTime.Now.AddHours(-5))
                        {
                            _listaPedidos.Remove(dtoVenda);
                        }
                    }
                }
                 

                ntGrid1.DataSource = _listaPedidos;
                // Sorting ascending on the first column (clData, emission date and time) puts the
                // latest sale last, which the block below selects.
                this.ntGrid1.Sort(this.ntGrid1.Columns[0], ListSortDirection.Ascending);

                foreach (DataGridViewRow dataGridViewRow in ntGrid1.Rows)
                {
                    dtoVenda dtoVenda = (dtoVenda)dataGridViewRow.DataBoundItem;

                    if (dtoVenda.Cancelado)
                    {
                        // Cancelled sales are struck out; those whose justification starts with
                        // "Emitido cupom SAT" are also shaded light coral.
                        dataGridViewRow.DefaultCellStyle.Font = new Font(ntGrid1.DefaultCellStyle.Font, FontStyle.Strikeout);

                        if (dtoVenda.JustificativaCancelamento != null)
                            if (dtoVenda.JustificativaCancelamento.StartsWith("Emitido cupom SAT"))
                                dataGridViewRow.DefaultCellStyle.BackColor = Color.LightCoral;
                    }
                }

                // When rows exist, the last one is selected and scrolled into view; when there are
                // none, nothing is selected and AtualizarTela hides the reload button.
                if (ntGrid1.Rows.Count > 0)
                {
                    int index = ntGrid1.Rows.Count - 1;
                    ntGrid1.Rows[index].Selected = true;
                    ntGrid1.Rows[index].Cells[0].Selected = true;

                    ntGrid1.FirstDisplayedScrollingRowIndex = ntGrid1.SelectedRows[0].Index;
                }                
            }
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            if (_listaPedidos.Count < 1) return;
            if (ntGrid1.SelectedRows.Count < 1) return;

            // MultiSelect is off, so SelectedRows[0] is the only selected row.
            dtoVenda pedidoParaCancelar = (dtoVenda)ntGrid1.SelectedRows[0].DataBoundItem;

            // checar se ja foi cancelada
            if (pedidoParaCancelar.Cancelado)
            {
                MessageBox.Show("Venda já cancelada", "Cancelamento", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // checar se quer cancelar
            if (MessageBox.Show("Tem certeza que deseja cancelar esta venda?", "Cancelar venda", MessageBoxButtons.YesNo) != DialogResult.Yes) return;

            #region Segurança para cancelamento do Cupom conforme data

            // Permission depends on the emission day: a sale from today needs the cupom-cancel
            // right, and any other day needs the earlier-day right. A refusal ends here with
            // nothing changed.
            if(pedidoParaCancelar.DataHoraEmissao.Date == DateTime.Now.Date)
            {
                if (!Login.Permitir("MOVIMENT-VENDA-CANCELAR_CUPOM")) return;
            }
            else
            {
                if (!Login.Permitir("MOVIMENT-VENDA-CANC_NFE_ONTEM")) return;             
            }

            #endregion


            // buscar a venda
            boVenda oVenda = boVenda.Fabrica(pedidoParaCancelar);

            // The flag is rewritten below with the outcome of the cancel call, so a failed attempt
            // leaves the row not cancelled.
            pedidoParaCancelar.Cancelado = false;

            string motivoParaCancelar = "";
            // A justification is asked for every SAT_NFCE sale, and for every sale when
            // JustificarCancelamento is on. TelaCancelamentoJustificativa closes only with
            // non-blank text, so motivoParaCancelar is then non-empty; otherwise it stays "".
            if (oVenda.OCFe.codigoModeloDocumento == DAL.CodigoModeloDocumento.SAT_NFCE
                || ParametrosSQL.Venda.JustificarCancelamento.Valor)
            {
                TelaCancelamentoJustificativa tela = new TelaCancelamentoJustificativa();
                tela.ShowDialog(this);
                motivoParaCancelar = tela.Justificativa;
            }


            // The condition reduces to: the sale's model is SAT_NFCE, or the row's model is
            // NFE_NFE, or OCFe is an ntSat_Vinco. Those cases go through CancelarVenda with the
            // sale loaded; any other case, such as a plain SAT_SAT, is cancelled from the row's
            // stored XML.
            if (!(oVenda.OCFe.codigoModeloDocumento != DAL.CodigoModeloDocumento.SAT_NFCE
                && pedidoParaCancelar.CFe != DAL.CodigoModeloDocumento.NFE_NFE)
                || oVenda.OCFe is Class.CFe.ntSat_Vinco)
            {
                #region cancelamento para NFe, NFC-e e Vinco

                // The sale is loaded into OCFe first because CancelarVenda receives the SQL id
                // taken from it.
                oVenda.OCFe.CarregarVenda(oVenda);

                pedidoParaCancelar.Cancelado = oVenda.CancelarVenda(oVenda.OCFe.Id_VendaSQL, motivoParaCancelar);

                // The justification is copied to the row only on success, and the grid's coral
                // shading reads it.
                if (pedidoParaCancelar.Cancelado)
                    pedidoParaCancelar.JustificativaCancelamento = motivoParaCancelar;

                #endregion                
            }
            else
            {
                #region cancelamento pelo XML

                // On this path the justification travels on the sale object, since
                // CancelarVendaXML takes only the XML.
                oVenda.JustificativaCancelamento = motivoParaCancelar;

                pedidoParaCancelar.Cancelado = oVenda.CancelarVendaXML(pedidoParaCancelar.Xml);

                #endregion
            }        

            // On success the row is struck out at once, and AtualizarTela refreshes the preview
            // and swaps the buttons: cancel is disabled and reload is shown.
            if (pedidoParaCancelar.Cancelado)
            {
                // marcar visualmente que foi cancelado
                ntGrid1.SelectedRows[0].DefaultCellStyle.Font = new Font(ntGrid1.DefaultCellStyle.Font, FontStyle.Strikeout);

                // atualizar dados da tela
                AtualizarTela();
            }
        }

        private void ntGrid1_SelectionChanged(object sender, EventArgs e)
        {
            // Controls are reset first so that, when nothing is selected, AtualizarTela leaves
            // them in this state.
            cmdReload.Visible = false;
            btnCancelar.Enabled = false;
            richText_CupomPreview.Text = "";
            AtualizarTela();
        }

        /// <summary>
        /// The most recently started preview thread; Texto_PreviewCupom compares against it so only
        /// the newest preview reaches the text box.
        /// </summary>
        Thread atualizandoPreview = null;

        /// <summary>
        /// Shows "Carregando..." at once, while PreviewCupom runs on a worker thread instead of the
        /// UI thread.
        /// </summary>
        private void AtualizarTela()
        {
            if (ntGrid1.SelectedRows.Count == 0 || ntGrid1.SelectedRows[0].DataBoundItem == null)
            {
                cmdReload.Visible = false;
                return;
            }

            WriteTextSafe_richText_CupomPreview("Carregando...");

            dtoVenda pedidoParaCancelar = (dtoVenda)ntGrid1.SelectedRows[0].DataBoundItem;

            // sem Abort: sob Mono abortar a thread no meio da consulta ou do Invoke derruba o processo; a prévia velha não é escrita

            atualizandoPreview = new Thread(() => Texto_PreviewCupom(pedidoParaCancelar));
            atualizandoPreview.Start();

            // Reload is offered only for cancelled sales and cancel only for active ones, so
            // exactly one of the two can be used.
            cmdReload.Visible = pedidoParaCancelar.Cancelado;
            btnCancelar.Enabled = !cmdReload.Visible;
        }

        /// <summary>
        /// Runs on the worker thread; if a newer selection has started another thread meanwhile,
        /// atualizandoPreview no longer matches and the result is discarded.
        /// </summary>
        private void Texto_PreviewCupom(dtoVenda pedidoParaCancelar)
        {
            string txt = pedidoParaCancelar.PreviewCupom();

            if (Thread.CurrentThread == atualizandoPreview)
                WriteTextSafe_richText_CupomPreview(txt.ToString());
        }

        private delegate void SafeCallDelegate(string text);

        /// <summary>
        /// Can be called from any thread: off the UI thread it re-invokes itself through Invoke,
        /// which then runs the else branch on the UI thread.
        /// </summary>
        private void WriteTextSafe_richText_CupomPreview(string text)
        {
            if (richText_CupomPreview.IsDisposed || richText_CupomPreview.Disposing) return;

            if (richText_CupomPreview.InvokeRequired)
            {
                SafeCallDelegate d = new SafeCallDelegate(WriteTextSafe_richText_CupomPreview);
                try
                {
                    richText_CupomPreview.Invoke(d, new object[] { text });
                }
                catch (ObjectDisposedException) { }
                catch (InvalidOperationException) { }
            }
            else
            {
                richText_CupomPreview.Text = text;
            }
        }

        /// <summary>
        /// Reloads the cancelled sale into the main sales form by casting TabelaSQL to the table
        /// type of its model: Vendas for NFE_NFE and SAT_NFCE, SAT_Pedido for SAT_SAT. Any other
        /// model returns with this form still open.
        /// </summary>
        private void cmdReload_Click(object sender, EventArgs e)
        {
            dtoVenda pedidoModelo = (dtoVenda)ntGrid1.SelectedRows[0].DataBoundItem;
            switch (pedidoModelo.CFe)
            {
                case DAL.CodigoModeloDocumento.NFE_NFE:
                    Program.frm.frmVenda.oVenda.LoadFromSQL((JalbeRix.Vendas)pedidoModelo.TabelaSQL);
                    break;
                case DAL.CodigoModeloDocumento.SAT_SAT:
                    Program.frm.frmVenda.oVenda.LoadFromSQL((JalbeRix.SAT_Pedido)pedidoModelo.TabelaSQL);
                    break;
                case DAL.CodigoModeloDocumento.SAT_NFCE:
                    Program.frm.frmVenda.oVenda.LoadFromSQL((JalbeRix.Vendas)pedidoModelo.TabelaSQL);
                    break;
                default:
                    return;
            }

            // The seller of the first loaded item with a non-blank employee name becomes the
            // form's seller; if there is none, the seller is left as it was.
            boVenda.ItemVenda itemVendedor = Program.frm.frmVenda.oVenda.ListaItens.Where(iv => iv.Vendedor != null && !string.IsNullOrWhiteSpace(iv.Vendedor.Nome_Funcionario)).FirstOrDefault();
            if (itemVendedor != null)
                Program.frm.frmVenda.SetVendedor(itemVendedor.Vendedor);

            // After this form closes, post_it is hidden and the sales form gets focus.
            Close();
            Program.frm.frmVenda.post_it.Visible = false;
            Program.frm.frmVenda.Select();
        }

        /// <summary>
        /// Enter acts like the usable button: cancel when it is enabled, otherwise reload when it
        /// is visible. SuppressKeyPress keeps the grid from also moving the selection down a row.
        /// </summary>
        private void ntGrid1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                if (btnCancelar.Enabled)
                    btnCancelar_Click(sender, e);
                else
                    if (cmdReload.Visible)
                    cmdReload_Click(sender, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            this.btnCancelar = new ntButton();
            this.ntGrid1 = new ntGrid();
            this.clData = new DataGridViewTextBoxColumn();
            this.clNumSerieSat = new DataGridViewTextBoxColumn();
            this.Cliente = new DataGridViewTextBoxColumn();
            this.clValorTotal = new DataGridViewTextBoxColumn();
            this.cmdReload = new ntButton();
            this.richText_CupomPreview = new RichTextBox();
            this.ntLabel1 = new ntLabel();
            this.lblData = new ntLabel();
            this.dataPicker = new ntTextDate();
            ((ISupportInitialize)(this.ntGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancelar
            // 
            this.btnCancelar.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnCancelar.Location = new Point(409, 343);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new Size(129, 25);
            this.btnCancelar.TabIndex = 4;
            this.btnCancelar.Text = "Cancelar Nota";
            this.btnCancelar.UseVisualStyleBackColor = true;
            this.btnCancelar.Click += new EventHandler(this.btnCancelar_Click);
            // 
            // ntGrid1
            // 
            this.ntGrid1.AllowUserToAddRows = false;
            this.ntGrid1.AllowUserToDeleteRows = false;
            this.ntGrid1.AllowUserToOrderColumns = true;
            this.ntGrid1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            this.ntGrid1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.ntGrid1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.ntGrid1.BackgroundColor = Color.White;
            this.ntGrid1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ntGrid1.Columns.AddRange(new DataGridViewColumn[] {
            this.clData,
            this.clNumSerieSat,
            this.Cliente,
            this.clValorTotal});
            this.ntGrid1.Location = new Point(12, 12);
            this.ntGrid1.MultiSelect = false;
            this.ntGrid1.Name = "ntGrid1";
            this.ntGrid1.ReadOnly = true;
            this.ntGrid1.RowHeadersWidth = 25;
            this.ntGrid1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.ntGrid1.Size = new Size(526, 325);
            this.ntGrid1.TabIndex = 0;
            this.ntGrid1.SelectionChanged += new EventHandler(this.ntGrid1_SelectionChanged);
            this.ntGrid1.KeyDown += new KeyEventHandler(this.ntGrid1_KeyDown);
            // 
            // clData
            // 
            this.clData.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.clData.DataPropertyName = "DataHoraEmissao";
            this.clData.HeaderText = "Data e Hora";
            this.clData.Name = "clData";
            this.clData.ReadOnly = true;
            this.clData.Width = 130;
            // 
            // clNumSerieSat
            // 
            this.clNumSerieSat.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.clNumSerieSat.DataPropertyName = "IdVenda";
            this.clNumSerieSat.HeaderText = "Cupom";
            this.clNumSerieSat.Name = "clNumSerieSat";
            this.clNumSerieSat.ReadOnly = true;
            // 
            // Cliente
            // 
            this.Cliente.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.Cliente.DataPropertyName = "Cliente";
            this.Cliente.HeaderText = "Cliente";
            this.Cliente.Name = "Cliente";
            this.Cliente.ReadOnly = true;
            this.Cliente.Width = 135;
            // 
            // clValorTotal
            // 
            this.clValorTotal.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.clValorTotal.DataPropertyName = "TOTAL";
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.clValorTotal.DefaultCellStyle = dataGridViewCellStyle1;
            this.clValorTotal.HeaderText = "Valor";
            this.clValorTotal.Name = "clValorTotal";
            this.clValorTotal.ReadOnly = true;
            this.clValorTotal.Width = 80;
            // 
            // cmdReload
            // 
            this.cmdReload.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.cmdReload.Location = new Point(260, 343);
            this.cmdReload.Name = "cmdReload";
            this.cmdReload.Size = new Size(130, 25);
            this.cmdReload.TabIndex = 3;
            this.cmdReload.Text = "Carregar Venda";
            this.cmdReload.UseVisualStyleBackColor = true;
            this.cmdReload.Click += new EventHandler(this.cmdReload_Click);
            // 
            // richText_CupomPreview
            // 
            this.richText_CupomPreview.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.richText_CupomPreview.Location = new Point(544, 29);
            this.richText_CupomPreview.Name = "richText_CupomPreview";
            this.richText_CupomPreview.ReadOnly = true;
            this.richText_CupomPreview.Size = new Size(228, 308);
            this.richText_CupomPreview.TabIndex = 2;
            this.richText_CupomPreview.TabStop = false;
            this.richText_CupomPreview.Text = "";
            this.richText_CupomPreview.WordWrap = false;
            // 
            // ntLabel1
            // 
            this.ntLabel1.AutoSize = true;
            this.ntLabel1.BackColor = Color.Transparent;
            this.ntLabel1.Location = new Point(544, 12);
            this.ntLabel1.Name = "ntLabel1";
            this.ntLabel1.Size = new Size(56, 14);
            this.ntLabel1.TabIndex = 1;
            this.ntLabel1.Text = "Resumo";
            // 
            // lblData
            // 
            this.lblData.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.lblData.AutoSize = true;
            this.lblData.BackColor = Color.Transparent;
            this.lblData.Location = new Point(14, 347);
            this.lblData.Name = "lblData";
            this.lblData.Size = new Size(36, 14);
            this.lblData.TabIndex = 6;
            this.lblData.Text = "Data";
            // 
            // dataPicker
            // 
            this.dataPicker.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.dataPicker.CustomFormat = "dd-MM-yyyy";
            this.dataPicker.Format = DateTimePickerFormat.Short;
            this.dataPicker.Location = new Point(56, 343);
            this.dataPicker.Name = "dataPicker";
            this.dataPicker.Size = new Size(123, 22);
            this.dataPicker.TabIndex = 5;
            this.dataPicker.TabStop = false;
            this.dataPicker.TextAnterior = null;
            this.dataPicker.ValueChanged += new EventHandler(this.dataPicker_ValueChanged);
            // 
            // TelaCancelamento
            // 
            this.AutoScaleDimensions = new SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(784, 372);
            this.Controls.Add(this.lblData);
            this.Controls.Add(this.dataPicker);
            this.Controls.Add(this.ntLabel1);
            this.Controls.Add(this.richText_CupomPreview);
            this.Controls.Add(this.cmdReload);
            this.Controls.Add(this.ntGrid1);
            this.Controls.Add(this.btnCancelar);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(639, 329);
            this.Name = "TelaCancelamento";
            this.ShowInTaskbar = false;
            this.Text = "Cancelamento de cupom";
            this.Load += new EventHandler(this.TelaCancelamento_Load);
            ((ISupportInitialize)(this.ntGrid1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
