/*
 * Lets the user pick one TEF manager from the shared GerenciadorTEF.listaGerenciadores list. The
 * caller reads the public gerenciador field after the form closes. Enter on the grid or a click on
 * any cell stores the current row there and closes the form. The Shown handler skips the choice
 * when the list holds one or no entries.
 */
using System;
using System.Windows.Forms;

namespace JetLojaVenda.Class.TEF
{
    public class frmSelectTEF : NtClass.Forms.ntFormBase
    {
        GerenciadorTEF GerTef;
        private NtClass.Controls.ntGrid ntGrid1;
        /// <summary>
        /// Result read by the caller. It stays null unless a row is chosen or the list has exactly
        /// one entry.
        /// </summary>
        public GerenciadorTEF.Gerenciadores gerenciador = null;
        private System.ComponentModel.IContainer components = null;

        public frmSelectTEF(GerenciadorTEF gerTef)
        {
            GerTef = gerTef;
            InitializeComponent();
        }

        private void frmSelectTEF_Load(object sender, EventArgs e)
        {
            ntGrid1.EnableHeadersVisualStyles = false;
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Gerenciador", DataPropertyName = "Descricao", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            ntGrid1.ReadOnly = true;
            ntGrid1.AutoGenerateColumns = false;
            ntGrid1.DataSourceSortable(GerenciadorTEF.listaGerenciadores);
            this.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            StartPosition = FormStartPosition.CenterScreen;
        }

        private void ntGrid1_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter picks the current row, the same as a cell click.
            if (e.KeyCode == Keys.Return)
            {
                if (ntGrid1.CurrentRow != null)
                {
                    gerenciador = (GerenciadorTEF.Gerenciadores)ntGrid1.CurrentRow.DataBoundItem;
                    Close();
                }
            }
        }

        /// <summary>
        /// Any cell click chooses at once, so a single click both selects and confirms.
        /// </summary>
        private void ntGrid1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (ntGrid1.CurrentRow != null)
            {
                gerenciador = (GerenciadorTEF.Gerenciadores)ntGrid1.CurrentRow.DataBoundItem;
                Close();
            }
        }

        /// <summary>
        /// With exactly one manager it is chosen without asking. With none, the form closes and
        /// gerenciador stays null, which the caller must handle.
        /// </summary>
        private void frmSelectTEF_Shown(object sender, EventArgs e)
        {
            if(GerenciadorTEF.listaGerenciadores.Count == 1) gerenciador = GerenciadorTEF.listaGerenciadores[0];
            if (GerenciadorTEF.listaGerenciadores.Count <= 1) Close();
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
            this.ntGrid1.Location = new System.Drawing.Point(11, 11);
            this.ntGrid1.Margin = new Padding(2);
            this.ntGrid1.MultiSelect = false;
            this.ntGrid1.Name = "ntGrid1";
            this.ntGrid1.ReadOnly = true;
            this.ntGrid1.RowHeadersWidth = 25;
            this.ntGrid1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.ntGrid1.Size = new System.Drawing.Size(161, 94);
            this.ntGrid1.TabIndex = 0;
            this.ntGrid1.CellClick += new DataGridViewCellEventHandler(this.ntGrid1_CellClick);
            this.ntGrid1.KeyDown += new KeyEventHandler(this.ntGrid1_KeyDown);
            // 
            // frmSelectTEF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(183, 116);
            this.Controls.Add(this.ntGrid1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSelectTEF";
            this.SempreEditando = true;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Selecionar Gerenciador";
            this.Load += new System.EventHandler(this.frmSelectTEF_Load);
            this.Shown += new System.EventHandler(this.frmSelectTEF_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
