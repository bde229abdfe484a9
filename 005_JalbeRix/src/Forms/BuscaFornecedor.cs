/*
 * Lets the user find a supplier, or only carriers when Transportadora is set, by typing a key and
 * searching by name or by CPF/CNPJ, then choosing a row with Enter. BuscarPor holds the search
 * mode: it decides which header is highlighted and which data-access lookup CmdBusca_Click calls.
 * Every search result, including a null one, is bound to the grid as a list, so the grid never
 * holds a null source. The caller sets Transportadora before the form loads and reads fornecedor
 * after it closes.
 */
using NtClass.Controls;
using NtClass.Forms;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JalbeRix.DAL;

namespace JalbeRix.Forms
{
    public partial class BuscaFornecedor : ntFormBase
    {
        /// <summary>
        /// Set only when Enter is pressed on a grid row, just before the form closes; stays null if
        /// the form is closed any other way.
        /// </summary>
        public Fornecedor fornecedor = null;
        /// <summary>
        /// Read in Load for the title and on every search, so it must be set before the form is
        /// shown.
        /// </summary>
        public bool Transportadora = false;
        TipoBusca BuscarPor = TipoBusca.Nome;

        DataGridViewCellStyle styleSelected = new DataGridViewCellStyle { BackColor = System.Drawing.Color.LightGreen };
        DataGridViewCellStyle styleDefault = new DataGridViewCellStyle { BackColor = System.Drawing.Color.Gray };

        enum TipoBusca
        {
            Nome,
            Cpf_Cnpj
        }

        public BuscaFornecedor()
        {
            InitializeComponent();
        }

        private void BuscaFornecedor_Load(object sender, EventArgs e)
        {
            // Header visual styles are turned off so the per-header BackColor set in AtualizarTela
            // is actually drawn.
            ntGrid1.EnableHeadersVisualStyles = false;
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = TipoBusca.Nome.ToString(), DataPropertyName = "Nome_Fornecedor", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = TipoBusca.Cpf_Cnpj.ToString(), DataPropertyName = "Cpf_Cnpj", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });

            ntGrid1.ReadOnly = true;
            // With auto-generation off, only the two columns above appear, each bound through its
            // DataPropertyName.
            ntGrid1.AutoGenerateColumns = false;

            // Binds an empty list so the columns exist and the grid is empty before the first
            // search.
            ntGrid1.DataSourceSortable<Fornecedor>(new List<Fornecedor>());

            if (Transportadora) Text = "Busca de Transportadoras";

            AtualizarTela();
        }

        private void txtDigitacao_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                CmdBusca_Click(sender, e);
            }

            // Ctrl+F11 lists every record by name with an empty key, whatever the current mode.
            if (e.Control && e.KeyCode == Keys.F11)
            {
                BuscaPorNome("");
            }
            else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                ntGrid1.Select();
        }

        void BuscaPorNome(string chave)
        {
            List<Fornecedor> lista = daoFornecedor.BuscaPorNome(chave, Transportadora);
            if (lista == null)
                ntGrid1.DataSourceSortable<Fornecedor>(new List<Fornecedor>());
            else
                ntGrid1.DataSourceSortable<Fornecedor>(lista);
        }

        void BuscaPorCpfCnpj(string chave)
        {
            List<Fornecedor> lista = daoFornecedor.BuscaPorCpfCnpj_incompleto(chave);
            // Carrier filtering is done here in memory, because this lookup takes no carrier flag,
            // unlike the name search.
            if (Transportadora && lista != null)
                lista = lista.FindAll(f => f.Transportadora);
            if (lista == null)
                ntGrid1.DataSourceSortable<Fornecedor>(new List<Fornecedor>());
            else
                ntGrid1.DataSourceSortable<Fornecedor>(lista);
        }

        private void ntGrid1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                if (ntGrid1.CurrentRow != null)
                {
                    fornecedor = (Fornecedor)ntGrid1.CurrentRow.DataBoundItem;
                    Close();
                    return;
                }
            }

            // Letter and digit KeyCodes share their character codes (Keys.A is 'A', Keys.D0 is
            // '0'), so typing in the grid starts a new search text with that character and moves
            // the caret after it.
            char chr = (char)e.KeyCode;
            if (char.IsLetterOrDigit(chr))
            {
                txtDigitacao.Text = chr + "";
                txtDigitacao.Focus();
                txtDigitacao.Select(1, 1);
            }
        }

        /// <summary>
        /// An empty grid has nothing to choose, so focus goes straight back to the text box.
        /// </summary>
        private void ntGrid1_Enter(object sender, EventArgs e)
        {
            if (ntGrid1.RowCount == 0)
            {
                txtDigitacao.Select();
                txtDigitacao.Focus();
            }
        }

        private void ntGrid1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            AtualizarTela(ntGrid1.Columns[e.ColumnIndex].HeaderText);
        }

        void AtualizarTela(string nomeColuna)
        {
            // Any header text other than the two mode names falls back to name search.
            if (nomeColuna == TipoBusca.Nome.ToString())
                BuscarPor = TipoBusca.Nome;
            else if (nomeColuna == TipoBusca.Cpf_Cnpj.ToString())
                BuscarPor = TipoBusca.Cpf_Cnpj;
            else
                BuscarPor = TipoBusca.Nome;

            AtualizarTela();
        }

        void AtualizarTela()
        {
            foreach (DataGridViewColumn c in ntGrid1.Columns)
            {
                // Columns are matched by Name, which Load sets to the enum names, so exactly one
                // header turns green.
                if (c.Name == BuscarPor.ToString())
                    c.HeaderCell.Style = styleSelected;
                else
                    c.HeaderCell.Style = styleDefault;
            }
        }

        private void CmdBusca_Click(object sender, EventArgs e)
        {
            // Blank or whitespace input always lists all by name, even in CPF/CNPJ mode.
            if (string.IsNullOrWhiteSpace(txtDigitacao.Text))
                BuscaPorNome("");
            else
            {
                switch (BuscarPor)
                {
                    case TipoBusca.Nome:
                        BuscaPorNome(txtDigitacao.Text);
                        break;

                    case TipoBusca.Cpf_Cnpj:
                        BuscaPorCpfCnpj(txtDigitacao.Text);
                        break;

                    default:
                        BuscaPorNome(txtDigitacao.Text);
                        break;
                }
            }

            // After a search focus moves to the results if any, otherwise the text is selected so
            // it can be retyped.
            if (ntGrid1.Rows.Count != 0)
                ntGrid1.Select();
            else
            {
                txtDigitacao.Select();
                txtDigitacao.SelectAll();
            }
        }

        private void BuscaFornecedor_KeyDown(object sender, KeyEventArgs e)
        {
            // Plain F11 runs the same search as the button; the key is marked handled so it goes
            // no further.
            if (!e.Control && e.KeyCode == Keys.F11)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;

                CmdBusca_Click(sender, e);
            }
        }
    }
}
