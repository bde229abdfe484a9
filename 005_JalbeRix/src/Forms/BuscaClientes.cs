/*
 * Lets the user search for a client and returns the chosen one to the caller through the public
 * cliente field. On load the grid gets four columns whose names equal the TipoBusca member names,
 * and the search mode saved in a text file is restored. Clicking a column header switches the
 * mode, saves it to that file and repaints the headers so the active one is green. Enter or F11
 * runs the search for the typed text using the current mode and binds the result to the grid.
 * Enter on a row, or a client picked in the BuscaComplemento dialog opened by Ctrl+F11, stores the
 * client and closes the form.
 */
using JalbeRix.DAL;
using NtClass;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace JalbeRix.Forms
{
    public class BuscaClientes : NtClass.Forms.ntFormBase
    {
        /// <summary>
        /// Member names are used as column Names, compared with header text and written to the
        /// settings file, so renaming a member changes all three.
        /// </summary>
        private enum TipoBusca
        {
            Código,
            Nome,
            Cpf_Cnpj,
            Apelido_Fantasia
        }

        private NtClass.Controls.ntGrid ntGrid1;
        private NtClass.Controls.ntText txtDigitacao;
        private NtClass.Controls.ntButton CmdBusca;
        /// <summary>
        /// Stays null unless a row or a BuscaComplemento result is chosen; callers read it after
        /// the form closes.
        /// </summary>
        public Cliente cliente = null;

        /// <summary>
        /// Passed to every DAO lookup as an extra argument.
        /// </summary>
        private string Operacao = "";
        private TipoBusca BuscarPor = TipoBusca.Nome;
        /// <summary>
        /// Both style objects are shared by every header cell they are assigned to.
        /// </summary>
        private DataGridViewCellStyle styleSelected = new DataGridViewCellStyle() { BackColor = Color.LightGreen };
        private DataGridViewCellStyle styleDefault = new DataGridViewCellStyle() { BackColor = Color.Gray };
        private System.ComponentModel.IContainer components = null;

        public BuscaClientes(string operacao)
        {
            InitializeComponent();
            this.Operacao = operacao;
        }

        private void BuscaClientes_Load(object sender, EventArgs e)
        {
            this.ntGrid1.EnableHeadersVisualStyles = false;

            this.ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = TipoBusca.Código.ToString(), DataPropertyName = "Id_Cliente"});

            this.ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = TipoBusca.Nome.ToString(), DataPropertyName = "Nome_Razao", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });

            this.ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = TipoBusca.Cpf_Cnpj.ToString(), DataPropertyName = "Cpf_Cnpj", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });

            this.ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = TipoBusca.Apelido_Fantasia.ToString(), DataPropertyName = "Apelido_Fantasia", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });

            this.ntGrid1.ReadOnly = true;
            // With auto-generation off, only the four columns above appear, bound to the list
            // items through DataPropertyName; the empty list gives the grid a source before any
            // search.
            ntGrid1.AutoGenerateColumns = false;
            ntGrid1.DataSourceSortable(new List<Cliente>());

            // A saved value goes through AtualizarTela(string), which falls back to Nome for
            // unknown text; without the file only the headers are painted for the default Nome
            // mode and nothing is written.
            if (System.IO.File.Exists(@"C:\NtDir\BuscaClientes.txt"))
                this.AtualizarTela(System.IO.File.ReadAllText(@"C:\NtDir\BuscaClientes.txt"));
            else
                this.AtualizarTela();
        }

        /// <summary>
        /// Return runs the search; Up/Down move focus to the grid so the arrow keys browse the
        /// results.
        /// </summary>
        private void txtDigitacao_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                CmdBusca_Click(sender, e);
            }
            if (e.Control && e.KeyCode == Keys.F11)
            {
                this.BuscarPorComplemento();
            }
            else if ((e.KeyCode == Keys.Up || e.KeyCode == Keys.Down))
                this.ntGrid1.Select();
        }

        private void BuscaPorNome(string chave)
        {
            // A null result is replaced by an empty list so the grid is cleared instead of keeping
            // the previous results.
            var lista = daoClientes.BuscaPorNome(chave, this.Operacao);

            if (lista == null)
                this.ntGrid1.DataSourceSortable(new List<Cliente>());
            else
                this.ntGrid1.DataSourceSortable(lista);
        }

        private void BuscaPorCodigo(string chave)
        {
            // The lookup yields a single client or null, wrapped here in a list of zero or one
            // item.
            var c = daoClientes.BuscaPorCodigo(chave, this.Operacao);
            var l = new List<Cliente>();
            if (c != null)
                l.Add(c);

            ntGrid1.DataSourceSortable(l);
        }

        private void BuscaPorCpfCnpj(string chave)
        {
            // Unlike the other lookups, the second argument also carries the key: with operacao
            // "X" and key "123" it is "X: CPF = 123".
            string m = this.Operacao + ": CPF = " + chave;

            var lista = daoClientes.BuscaPorCpfCnpj(chave, m);

            if (lista == null)
                this.ntGrid1.DataSourceSortable(new List<Cliente>());
            else
                this.ntGrid1.DataSourceSortable(lista);
        }

        private void BuscaPorApelidoFantasia(string chave)
        {
            var lista = daoClientes.BuscaPorApelidoFantasia(chave, this.Operacao);

            if (lista == null)
                this.ntGrid1.DataSourceSortable(new List<Cliente>());
            else
                this.ntGrid1.DataSourceSortable(lista);
        }


        private void BuscarPorComplemento()
        {
            // The dialog is modal; only when it returns a client does this form take it and close,
            // otherwise this form stays open.
            BuscaComplemento frm = new BuscaComplemento();
            frm.ShowDialog();

            if (frm.cliente != null)
            {
                this.cliente = frm.cliente;
                this.Close();
            }
        }

        /// <summary>
        /// Ctrl+F11 is checked first; Return always returns, even with no current row, so Enter is
        /// never copied into the text box.
        /// </summary>
        private void ntGrid1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.F11)
            {
                this.BuscarPorComplemento();
                return;
            }

            if (e.KeyCode == Keys.Return)
            {
                if (ntGrid1.CurrentRow != null)
                {
                    this.cliente = (Cliente)ntGrid1.CurrentRow.DataBoundItem;
                    this.Close();
                }
                return;
            }

            // The key code is cast to a char, so pressing A (KeyValue 65) gives 'A'; it restarts
            // the search text and the caret is left after it so typing continues.
            char c = (Char)e.KeyValue;
            if (char.IsLetterOrDigit(c))
            {
                txtDigitacao.Text = c.ToString();
                txtDigitacao.Focus();
                txtDigitacao.Select(1, 1);
            }
        }

        private void ntGrid1_Enter(object sender, EventArgs e)
        {
            // An empty grid sends focus straight back to the text box.
            if (this.ntGrid1.RowCount == 0)
            {
                this.txtDigitacao.Select();
                this.txtDigitacao.Focus();
            }

        }

        private void ntGrid1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            this.AtualizarTela(this.ntGrid1.Columns[e.ColumnIndex].HeaderText);
        }

        /// <summary>
        /// Example: "Cpf_Cnpj" selects Cpf_Cnpj mode, that header turns green and the text is saved
        /// for the next load.
        /// </summary>
        private void AtualizarTela(string nomeColuna)
        {
            if (nomeColuna == TipoBusca.Código.ToString())
                this.BuscarPor = TipoBusca.Código;
            else if (nomeColuna == TipoBusca.Nome.ToString())
                this.BuscarPor = TipoBusca.Nome;
            else if (nomeColuna == TipoBusca.Cpf_Cnpj.ToString())
                this.BuscarPor = TipoBusca.Cpf_Cnpj;
            else if (nomeColuna == TipoBusca.Apelido_Fantasia.ToString())
                this.BuscarPor = TipoBusca.Apelido_Fantasia;
            else
                this.BuscarPor = TipoBusca.Nome;

            // An IOException while saving is ignored, so the mode still changes for this session.
            try
            {
                System.IO.File.WriteAllText(@"C:\NtDir\BuscaClientes.txt", nomeColuna);
            }
            catch (System.IO.IOException)
            {
            }

            AtualizarTela();
        }

        /// <summary>
        /// Headers are matched by column Name against the current mode.
        /// </summary>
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

        private void CmdBusca_Click(object sender, EventArgs e)
        {
            // Blank text runs a name search with an empty key whatever the mode.
            if (string.IsNullOrWhiteSpace(this.txtDigitacao.Text))
                this.BuscaPorNome("");
            else
            {
                switch (BuscarPor)
                {
                    case TipoBusca.Código:
                        this.BuscaPorCodigo(this.txtDigitacao.Text);
                        break;

                    case TipoBusca.Nome:
                        this.BuscaPorNome(this.txtDigitacao.Text);
                        break;

                    case TipoBusca.Cpf_Cnpj:
                        this.BuscaPorCpfCnpj(this.txtDigitacao.Text);
                        break;

                    case TipoBusca.Apelido_Fantasia:
                        this.BuscaPorApelidoFantasia(this.txtDigitacao.Text);
                        break;

                    default:
                        this.BuscaPorNome(this.txtDigitacao.Text);
                        break;
                }
            }

            // Focus goes to the grid when there are results, otherwise the search text is selected
            // so it can be retyped.
            if (this.ntGrid1.Rows.Count != 0)
                this.ntGrid1.Select();
            else
            {
                this.txtDigitacao.Select();
                this.txtDigitacao.SelectAll();
            }
        }

        private void BuscaClientes_KeyDown(object sender, KeyEventArgs e)
        {
            // F11 without Ctrl acts as the search button; marking it handled stops further
            // processing of the key, while Ctrl+F11 is left to the grid and text box handlers.
            if (!e.Control && e.KeyCode == Keys.F11)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                this.CmdBusca_Click(sender, e);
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

        /// <summary>
        /// Wires the Load, key, click and header-click handlers; the grid columns are created later
        /// in BuscaClientes_Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.ntGrid1 = new NtClass.Controls.ntGrid();
            this.txtDigitacao = new NtClass.Controls.ntText();
            this.CmdBusca = new NtClass.Controls.ntButton();
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).BeginInit();
            this.SuspendLayout();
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
            this.ntGrid1.Location = new System.Drawing.Point(12, 12);
            this.ntGrid1.MultiSelect = false;
            this.ntGrid1.Name = "ntGrid1";
            this.ntGrid1.ReadOnly = true;
            this.ntGrid1.RowHeadersWidth = 25;
            this.ntGrid1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ntGrid1.Size = new System.Drawing.Size(641, 323);
            this.ntGrid1.TabIndex = 0;
            this.ntGrid1.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.ntGrid1_ColumnHeaderMouseClick);
            this.ntGrid1.Enter += new System.EventHandler(this.ntGrid1_Enter);
            this.ntGrid1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ntGrid1_KeyDown);
            // 
            // txtDigitacao
            // 
            this.txtDigitacao.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDigitacao.Location = new System.Drawing.Point(12, 345);
            this.txtDigitacao.Name = "txtDigitacao";
            this.txtDigitacao.Size = new System.Drawing.Size(597, 22);
            this.txtDigitacao.TabIndex = 1;
            this.txtDigitacao.TextAnterior = null;
            this.txtDigitacao.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtDigitacao_KeyDown);
            // 
            // CmdBusca
            // 
            this.CmdBusca.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CmdBusca.Image = global::JalbeRix.Properties.Resources.lupa;
            this.CmdBusca.Location = new System.Drawing.Point(615, 336);
            this.CmdBusca.Name = "CmdBusca";
            this.CmdBusca.Size = new System.Drawing.Size(38, 38);
            this.CmdBusca.TabIndex = 2;
            this.CmdBusca.UseVisualStyleBackColor = true;
            this.CmdBusca.Click += new System.EventHandler(this.CmdBusca_Click);
            // 
            // BuscaClientes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(665, 378);
            this.ControlBox = false;
            this.Controls.Add(this.CmdBusca);
            this.Controls.Add(this.txtDigitacao);
            this.Controls.Add(this.ntGrid1);
            this.MaximizeBox = false;
            this.Name = "BuscaClientes";
            this.SempreEditando = true;
            this.ShowInTaskbar = false;
            this.Text = "Busca de Clientes";
            this.Load += new System.EventHandler(this.BuscaClientes_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BuscaClientes_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
