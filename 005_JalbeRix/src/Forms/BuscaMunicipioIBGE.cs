/*
 * Lets the user pick an IBGE municipality from a grid, filtered by what is typed in txtDigitacao.
 * The full list is fetched once from daoCEP.buscarMunicipioIBGE and cached sorted. Clicking the
 * "UF" or "Cidade" column header sets which field the text filters on, and header colours mark the
 * active field. Enter in the text box, the button or F11 runs the search. Enter on a grid row
 * stores that row in municipio and closes the form, so municipio stays null if the form is closed
 * without a choice.
 */
using NtClass.Code;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace JalbeRix.Forms
{
    public partial class BuscaMunicipioIBGE : NtClass.Forms.ntFormBase
    {
        public JalbeRix.DAL.daoCEP.MunicipioIBGE municipio = null;
        private List<JalbeRix.DAL.daoCEP.MunicipioIBGE> _listaMunicipio = null;
        /// <summary>
        /// Loads the list on the first call only and reuses it afterwards. The sort key joins UF
        /// and name, so every "RJ" city comes before every "SP" city, and cities within one UF come
        /// out alphabetical.
        /// </summary>
        private List<JalbeRix.DAL.daoCEP.MunicipioIBGE> listaMunicipio()
        {
            if (_listaMunicipio == null)
                _listaMunicipio = JalbeRix.DAL.daoCEP.buscarMunicipioIBGE().OrderBy(m => m.UF + m.NomeMunicipio).ToList();

            return _listaMunicipio;
        }

        public BuscaMunicipioIBGE()
        {
            InitializeComponent();
        }

        private void BuscaMunicipioIBGE_Load(object sender, EventArgs e)
        {
            ntGrid1.EnableHeadersVisualStyles = false;
            // Column Name values must equal the TipoBusca member names, because AtualizarTela
            // compares col.Name with BuscarPor.ToString(). "Cod. IBGE" matches neither, so it
            // always gets the default style.
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = "Cod. IBGE", DataPropertyName = "CodigoIBGE", AutoSizeMode = DataGridViewAutoSizeColumnMode.None, Width = 100 });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = "UF", DataPropertyName = "UF", AutoSizeMode = DataGridViewAutoSizeColumnMode.None, Width = 30 });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = "Cidade", DataPropertyName = "NomeMunicipio", AutoSizeMode = DataGridViewAutoSizeColumnMode.None, Width = 450 });

            ntGrid1.ReadOnly = true;
            ntGrid1.AutoGenerateColumns = false;
            // Binds an empty list, so the grid starts blank until a search runs.
            ntGrid1.DataSourceSortable<JalbeRix.DAL.daoCEP.MunicipioIBGE>(new List<JalbeRix.DAL.daoCEP.MunicipioIBGE>());

            // Paints the headers for the initial Cidade mode.
            AtualizarTela();
        }

        private void txtDigitacao_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                CmdBusca_Click(sender, e);
            }

            // Up or Down moves focus into the grid, so the arrow keys go straight to browsing the
            // results.
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                ntGrid1.Select();
        }

        enum TipoBusca
        {
            Cidade,
            UF
        }

        /// <summary>
        /// The current filter field. It starts as Cidade and changes only through a header click in
        /// AtualizarTela(string).
        /// </summary>
        TipoBusca BuscarPor = TipoBusca.Cidade;

        private void BuscaPorCidade(string chave)
        {
            // An empty key matches every name, since Contains("") is true; that is how a blank
            // search lists all municipalities.
            chave = Util.TiraAcentos(chave).ToUpper();
            List<JalbeRix.DAL.daoCEP.MunicipioIBGE> busca = listaMunicipio().Where(m => m.NomeMunicipio.ToUpper().Contains(chave)).ToList();

            if (busca == null)
                ntGrid1.DataSourceSortable(new List<JalbeRix.DAL.daoCEP.MunicipioIBGE>());
            else
                ntGrid1.DataSourceSortable(busca);
        }

        private void BuscaPorUF(string chave)
        {
            // This is a case-insensitive substring test, so the key "S" matches SP, SC, SE, RS and
            // MS.
            List<JalbeRix.DAL.daoCEP.MunicipioIBGE> busca = listaMunicipio().Where(m => m.UF.ToUpper().Contains(chave.ToUpper())).ToList();            

            if (busca == null)
                ntGrid1.DataSourceSortable(new List<JalbeRix.DAL.daoCEP.MunicipioIBGE>());
            else
                ntGrid1.DataSourceSortable(busca);
        }

        private void ntGrid1_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+F11 in the grid shows the whole cached list, whatever text is typed.
            if (e.Control && e.KeyCode == Keys.F11)
                ntGrid1.DataSourceSortable(listaMunicipio());
            else
            {
                if (e.KeyCode == Keys.Enter)
                {
                    // The return stops an Enter that picked a row from also going on to the typing
                    // logic below.
                    if (ntGrid1.CurrentRow != null)
                    {
                        municipio = (JalbeRix.DAL.daoCEP.MunicipioIBGE)ntGrid1.CurrentRow.DataBoundItem;
                        Close();
                        return;
                    }
                }

                // Any other key's KeyCode number is turned into a char. A letter or digit replaces
                // the search text with just that char and moves the selection past it, so further
                // keystrokes go on typing after it.
                char nova = Convert.ToChar(e.KeyCode);
                if (Char.IsLetterOrDigit(nova))
                {
                    txtDigitacao.Text = nova.ToString();
                    txtDigitacao.Focus();
                    txtDigitacao.Select(1, 1);
                }
            }
        }

        private void ntGrid1_Enter(object sender, EventArgs e)
        {
            // Entering an empty grid sends focus back to the text box.
            if (ntGrid1.RowCount == 0)
            {
                txtDigitacao.Select();
                txtDigitacao.Focus();
            }            
        }

        private void ntGrid1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // The clicked header's HeaderText picks the mode. Headers other than "UF" and "Cidade"
            // leave BuscarPor unchanged but still trigger a repaint.
            AtualizarTela(ntGrid1.Columns[e.ColumnIndex].HeaderText);
        }

        private void AtualizarTela(string nomeColuna)
        {
            if (nomeColuna == "UF")
                BuscarPor = TipoBusca.UF;
            else if (nomeColuna == "Cidade")
                BuscarPor = TipoBusca.Cidade;

            AtualizarTela();
        }

        private void AtualizarTela()
        {            
            // The column whose Name equals the mode name is shown light green and every other
            // column grey.
            foreach (DataGridViewColumn col in ntGrid1.Columns)
            {
                if (col.Name == BuscarPor.ToString())
                    col.HeaderCell.Style = styleSelected;
                else
                    col.HeaderCell.Style = styleDefault;
            }
        }

        DataGridViewCellStyle styleSelected = new DataGridViewCellStyle()
        {
            BackColor = Color.LightGreen
        };

        DataGridViewCellStyle styleDefault = new DataGridViewCellStyle()
        {
            BackColor = Color.Gray
        };

        private void CmdBusca_Click(object sender, EventArgs e)
        {
            // Blank or whitespace text lists everything through an empty city key, whatever the
            // mode is.
            if (string.IsNullOrWhiteSpace(txtDigitacao.Text))
                BuscaPorCidade("");
            else
            {
                switch (BuscarPor)
                {
                    case TipoBusca.UF:
                        BuscaPorUF(txtDigitacao.Text);
                        break;
                    case TipoBusca.Cidade:
                        BuscaPorCidade(txtDigitacao.Text);
                        break;
                    default:
                        BuscaPorCidade(txtDigitacao.Text);
                        break;
                }
            }                

            // Focus goes to the results when there are any. Otherwise the text is selected, so the
            // next keystroke replaces it.
            if (ntGrid1.Rows.Count != 0)
                ntGrid1.Select();
            else
            {
                txtDigitacao.Select();
                txtDigitacao.SelectAll();
            }                
        }

        private void BuscaMunicipioIBGE_KeyDown(object sender, KeyEventArgs e)
        {
            // Plain F11 anywhere on the form runs the search. Ctrl+F11 is excluded, which leaves
            // that combination to the grid's show-all handler.
            if (!e.Control && e.KeyCode == Keys.F11)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                CmdBusca_Click(sender, e);
            }
        }
    }
}
