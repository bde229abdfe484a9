/*
 * Lists the TEF transactions stored for the current date and lets the user cancel one. The Load
 * handler defines the grid columns, then calls AtualizaGrid to bind the day's records. The button
 * handler sends the selected record to GerenciadorTEF.CancelamentoTef. Only when that call returns
 * true does it delete the local record and call AtualizaGrid again, so the grid reflects the
 * result.
 */
using JalbeRix;
using JalbeRix.DAL;
using ntClass.Forms;
using System;
using System.Windows.Forms;

namespace JetLojaVenda.Class.TEF
{
    public class frmCancelaTEF : NtClass.Forms.ntFormBase
    {
        private NtClass.Controls.ntGrid ntGrid1;
        private NtClass.Controls.ntButton cmdDelete;
        private System.ComponentModel.IContainer components = null;

        public frmCancelaTEF()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Columns are bound by DataPropertyName to TefVenda properties. AutoGenerateColumns is
        /// switched off before AtualizaGrid binds, so only these seven columns appear.
        /// </summary>
        private void frmCancelaTEF_Load(object sender, EventArgs e)
        {
            ntGrid1.EnableHeadersVisualStyles = false;
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Data", DataPropertyName = "DTransacao" });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Rede", DataPropertyName = "Rede" });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Valor", DataPropertyName = "Valor" });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Parcelas", DataPropertyName = "QtdParcelas" });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Autorização", DataPropertyName = "Autorizacao" });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "NSU", DataPropertyName = "NSU" });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Administradora", DataPropertyName = "Administradora" });
            // These lookups use the column Name values set above; renaming a column without
            // updating them makes the indexer return null.
            ntGrid1.Columns["Valor"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            ntGrid1.Columns["Parcelas"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            ntGrid1.ReadOnly = true;
            ntGrid1.AutoGenerateColumns = false;
            AtualizaGrid();
        }

        private void cmdDelete_Click(object sender, EventArgs e)
        {
            if (ntGrid1.CurrentRow != null)
            {
                var transacao = (TefVenda)ntGrid1.CurrentRow.DataBoundItem;
                // Records already marked inactive are not sent to the TEF manager again; the user
                // is told to use its administrative functions instead.
                if (transacao.inativa)
                {
                    Message_Box.Aviso("Transação já consta como cancelada. \nVocê pode verificar/cancelar pelas funções administrativas do gerenciador TEF", "Alerta");
                    return;
                }
                // A new GerenciadorTEF over a fresh boVenda is built per cancellation. If
                // CancelamentoTef returns false, the record is kept and the grid is left
                // unchanged.
                GerenciadorTEF tef = new GerenciadorTEF(new boVenda());
                if (tef.CancelamentoTef(transacao.id_gerenciador,transacao.NSU,transacao.rede,transacao.valor,transacao.Autorizacao.ToString(),transacao.DTransacao))
                {
                    daoRetaguarda.TefVenda.Delete(transacao);
                    AtualizaGrid();
                }
            }
        }

        /// <summary>
        /// Rebinds the grid to today's records, draws inactive ones struck through, and selects the
        /// last row. The Count check keeps an empty result from indexing a row that does not exist.
        /// </summary>
        private void AtualizaGrid()
        {
            ntGrid1.DataSourceSortable(daoRetaguarda.TefVenda.BuscaPorData(DateTime.Now));
            foreach (DataGridViewRow item in ntGrid1.Rows)
            {
                var transacao = (TefVenda)item.DataBoundItem;
                if (transacao.inativa)
                {
                    // The struck-out font is derived from the grid's default font, so only the
                    // style changes.
                    item.DefaultCellStyle.Font = new System.Drawing.Font(ntGrid1.DefaultCellStyle.Font, System.Drawing.FontStyle.Strikeout);
                }
            }
            if (ntGrid1.Rows.Count > 0)
            {
                int rowCont = ntGrid1.Rows.Count - 1;
                ntGrid1.Rows[rowCont].Selected = true;
                ntGrid1.Rows[rowCont].Cells[0].Selected = true;
                // MultiSelect is false, so SelectedRows[0] is the last row just selected; this
                // scrolls it into view.
                ntGrid1.FirstDisplayedScrollingRowIndex = ntGrid1.SelectedRows[0].Index;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ntGrid1 = new NtClass.Controls.ntGrid();
            this.cmdDelete = new NtClass.Controls.ntButton();
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // ntGrid1
            // 
            this.ntGrid1.AllowUserToAddRows = false;
            this.ntGrid1.AllowUserToDeleteRows = false;
            this.ntGrid1.AllowUserToOrderColumns = true;
            this.ntGrid1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.ntGrid1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.ntGrid1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.ntGrid1.BackgroundColor = System.Drawing.Color.White;
            this.ntGrid1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ntGrid1.Location = new System.Drawing.Point(12, 12);
            this.ntGrid1.MultiSelect = false;
            this.ntGrid1.Name = "ntGrid1";
            this.ntGrid1.ReadOnly = true;
            this.ntGrid1.RowHeadersWidth = 25;
            this.ntGrid1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.ntGrid1.Size = new System.Drawing.Size(620, 271);
            this.ntGrid1.TabIndex = 0;
            // 
            // cmdDelete
            // 
            this.cmdDelete.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.cmdDelete.Image = global::JetLojaVenda.Properties.Resources.DELETE;
            this.cmdDelete.Location = new System.Drawing.Point(12, 289);
            this.cmdDelete.Name = "cmdDelete";
            this.cmdDelete.Size = new System.Drawing.Size(160, 61);
            this.cmdDelete.TabIndex = 1;
            this.cmdDelete.Text = "Cancelar Transação TEF";
            this.cmdDelete.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.cmdDelete.UseVisualStyleBackColor = true;
            this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
            // 
            // frmCancelaTEF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(644, 362);
            this.Controls.Add(this.cmdDelete);
            this.Controls.Add(this.ntGrid1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCancelaTEF";
            this.SempreEditando = true;
            this.Text = "Cancelamento de Transação TEF";
            this.Load += new System.EventHandler(this.frmCancelaTEF_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
