/*
 * Modal client search by complement text or telephone, opened by BuscaClientes, which reads the
 * public cliente field after the dialog closes. The mode is chosen by clicking a column header,
 * saved to a text file and restored on load, and the active header is painted green. Enter in the
 * text box, the search button or F11 runs the DAO lookup for the trimmed text and binds the
 * result. Enter on a grid row unwraps the bound item into a Cliente and closes the dialog.
 */
using JalbeRix.DAL;
using NtClass;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace JalbeRix.Forms
{
    public class BuscaComplemento : NtClass.Forms.ntFormBase
    {
        /// <summary>
        /// Member names match the last two column Names and the text kept in the settings file.
        /// </summary>
        private enum TipoBusca
        {
            Complemento,
            Telefone
        }

        /// <summary>
        /// Null unless the user confirms a row with Enter.
        /// </summary>
        public Cliente cliente;
        private NtClass.Controls.ntText txtDigitacao;
        private NtClass.Controls.ntGrid ntGrid1;
        private NtClass.Controls.ntButton CmdBusca;

        /// <summary>
        /// Holds the header text of the last chosen search column.
        /// </summary>
        string LAST_COLUMN_SELECT_FILE_NAME = @"C:\NtDir\BuscaClientesComplemento.txt";
        private TipoBusca BuscarPor = TipoBusca.Complemento;
        private DataGridViewCellStyle styleSelected = new DataGridViewCellStyle() { BackColor = Color.LightGreen };
        private DataGridViewCellStyle styleDefault = new DataGridViewCellStyle() { BackColor = Color.Gray };
        private System.ComponentModel.IContainer components = null;

        public BuscaComplemento()
        {
            InitializeComponent();
        }

        private void BuscaComplemento_Load(object sender, EventArgs e)
        {
            this.ntGrid1.EnableHeadersVisualStyles = false;

            // The first two columns are named with literals rather than enum members, so they
            // never match BuscarPor and their headers stay gray.
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = "Código", DataPropertyName = "Id_Cliente" });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = "Nome", DataPropertyName = "Nome_Razao", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = TipoBusca.Complemento.ToString(), DataPropertyName = "Complemento", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = TipoBusca.Telefone.ToString(), DataPropertyName = "Telefone", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });


            ntGrid1.ReadOnly = true;
            ntGrid1.AutoGenerateColumns = false;
            ntGrid1.DataSourceSortable(new List<Cliente>());

            // A missing file is treated as Complemento, which AtualizarTela(string) then writes,
            // so the file exists after the first load.
            if (System.IO.File.Exists(LAST_COLUMN_SELECT_FILE_NAME))
                this.AtualizarTela(System.IO.File.ReadAllText(LAST_COLUMN_SELECT_FILE_NAME));
            else
                this.AtualizarTela(TipoBusca.Complemento.ToString());

            this.AtualizarTela();
        }

        /// <summary>
        /// Any text other than "Complemento" selects Telefone; clicking the Nome header, for
        /// example, switches to telephone search. The choice is written to the file on every call.
        /// </summary>
        private void AtualizarTela(string nomeColuna)
        {
            if (nomeColuna == TipoBusca.Complemento.ToString())
                this.BuscarPor = TipoBusca.Complemento;
            else
                this.BuscarPor = TipoBusca.Telefone;

            System.IO.File.WriteAllText(LAST_COLUMN_SELECT_FILE_NAME, nomeColuna);

            AtualizarTela();
        }

        private void AtualizarTela()
        {
            foreach (DataGridViewColumn c in this.ntGrid1.Columns)
            {
                if (c.Name == BuscarPor.ToString())
                    c.HeaderCell.Style = this.styleSelected;
                else
                    c.HeaderCell.Style = this.styleDefault;
            }
        }

        /// <summary>
        /// Return searches; Up/Down move focus to the grid for browsing.
        /// </summary>
        private void txtDigitacao_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.Buscar();
            }
            if ((e.KeyCode == Keys.Up || e.KeyCode == Keys.Down))
                this.ntGrid1.Select();
        }

        private void Buscar()
        {
            // The typed text is trimmed before being passed to either lookup.
            if (this.BuscarPor == TipoBusca.Complemento)
                this.BuscaPorComplemento(this.txtDigitacao.Text.Trim());
            else
                this.BuscarPorTelefone(this.txtDigitacao.Text.Trim());
        }

        private void BuscarPorTelefone(string telefone)
        {
            var lista = daoClientes.BuscarPorTelefone(telefone);

            // A null list clears the grid and returns focus to the text box; any non-null list,
            // even an empty one, moves focus to the grid.
            if (lista == null)
            {
                ntGrid1.DataSourceSortable(new List<Cliente>());
                this.txtDigitacao.Select();
                this.txtDigitacao.SelectAll();
            }
            else
            {
                ntGrid1.DataSourceSortable(lista);
                this.ntGrid1.Select();
            }
        }

        private void BuscaPorComplemento(string complemento)
        {
            var lista = daoClientes.BuscaPorComplemento(complemento);

            if (lista == null)
            {
                ntGrid1.DataSourceSortable(new List<Cliente>());
                this.txtDigitacao.Select();
                this.txtDigitacao.SelectAll();
            }
            else
            {
                ntGrid1.DataSourceSortable(lista);
                this.ntGrid1.Select();
            }
        }



        private void ntGrid1_KeyDown(object sender, KeyEventArgs e)
        {
            // A letter or digit restarts the search text with that character; Return is not a
            // letter or digit, so it reaches only the check below.
            char ch = (Char)e.KeyValue;
            if (char.IsLetterOrDigit(ch))
            {
                txtDigitacao.Text = ch.ToString();
                txtDigitacao.Focus();
                txtDigitacao.Select(1, 1);
            }

            if (e.KeyCode == Keys.Return)
            {
                if (ntGrid1.CurrentRow != null)
                {
                    // Grid rows hold pocoClienteComplemento items; the client is taken from their
                    // cliente field.
                    Cliente c = ((daoClientes.pocoClienteComplemento)ntGrid1.CurrentRow.DataBoundItem).cliente;
                    this.cliente = c;
                    this.Close();
                }
            }
        }

        private void CmdBusca_Click(object sender, EventArgs e)
        {
            this.Buscar();
        }

        private void BuscaComplemento_KeyDown(object sender, KeyEventArgs e)
        {
            // F11 runs the search here with or without Ctrl.
            if (e.KeyCode == Keys.F11)
                this.CmdBusca_Click(sender, e);
        }

        private void ntGrid1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // The clicked header's text decides the new mode through AtualizarTela(string).
            this.AtualizarTela(this.ntGrid1.Columns[e.ColumnIndex].HeaderText);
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
            this.txtDigitacao = new NtClass.Controls.ntText();
            this.ntGrid1 = new NtClass.Controls.ntGrid();
            this.CmdBusca = new NtClass.Controls.ntButton();
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // txtDigitacao
            // 
            this.txtDigitacao.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDigitacao.Location = new System.Drawing.Point(17, 376);
            this.txtDigitacao.Name = "txtDigitacao";
            this.txtDigitacao.Size = new System.Drawing.Size(598, 22);
            this.txtDigitacao.TabIndex = 3;
            this.txtDigitacao.TextAnterior = null;
            this.txtDigitacao.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtDigitacao_KeyDown);
            // 
            // ntGrid1
            // 
            this.ntGrid1.AllowUserToAddRows = false;
            this.ntGrid1.AllowUserToDeleteRows = false;
            this.ntGrid1.AllowUserToOrderColumns = true;
            this.ntGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ntGrid1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.ntGrid1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.ntGrid1.BackgroundColor = System.Drawing.Color.White;
            this.ntGrid1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ntGrid1.Location = new System.Drawing.Point(17, 13);
            this.ntGrid1.MultiSelect = false;
            this.ntGrid1.Name = "ntGrid1";
            this.ntGrid1.ReadOnly = true;
            this.ntGrid1.RowHeadersWidth = 25;
            this.ntGrid1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ntGrid1.Size = new System.Drawing.Size(642, 348);
            this.ntGrid1.TabIndex = 2;
            this.ntGrid1.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.ntGrid1_ColumnHeaderMouseClick);
            this.ntGrid1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ntGrid1_KeyDown);
            // 
            // CmdBusca
            // 
            this.CmdBusca.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CmdBusca.Image = global::JalbeRix.Properties.Resources.lupa;
            this.CmdBusca.Location = new System.Drawing.Point(621, 367);
            this.CmdBusca.Name = "CmdBusca";
            this.CmdBusca.Size = new System.Drawing.Size(38, 38);
            this.CmdBusca.TabIndex = 4;
            this.CmdBusca.UseVisualStyleBackColor = true;
            this.CmdBusca.Click += new System.EventHandler(this.CmdBusca_Click);
            // 
            // BuscaComplemento
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(673, 416);
            this.Controls.Add(this.CmdBusca);
            this.Controls.Add(this.txtDigitacao);
            this.Controls.Add(this.ntGrid1);
            this.MinimizeBox = false;
            this.Name = "BuscaComplemento";
            this.SempreEditando = true;
            this.ShowInTaskbar = false;
            this.Text = "Buscar em Informação Complementar do Cliente";
            this.Load += new System.EventHandler(this.BuscaComplemento_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BuscaComplemento_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
