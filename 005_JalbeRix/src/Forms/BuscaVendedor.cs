/*
 * Lets the user pick a salesperson by typing part of a name. The form load and every text change
 * rerun the search and rebind the grid to the results sorted by name. A double click or Enter
 * stores the current row's Id_Funcionario in codigo and closes the form. Escape closes it and
 * leaves codigo at 0.
 */
using JalbeRix.DAL;
using NtClass.Controls;
using NtClass.Forms;
using System;
using System.Linq;
using System.Windows.Forms;

namespace JalbeRix.Forms
{
    /// <summary>
    /// Busca de vendedor (funcionários ativos) por parte do nome; o escolhido fica em codigo (0 = nenhum)
    /// </summary>
    public class BuscaVendedor : ntFormBase
    {
        public int codigo { get; private set; }

        private readonly ntText txtNome = new ntText { Dock = DockStyle.Top };
        private readonly ntGrid ntGrid1 = new ntGrid { Dock = DockStyle.Fill, ReadOnly = true, AutoGenerateColumns = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false };

        public BuscaVendedor()
        {
            Text = "Vendedores";
            Width = 420;
            Height = 360;
            StartPosition = FormStartPosition.CenterParent;
            // KeyPreview lets the form see Enter and Escape even while the text box or the grid
            // has focus.
            KeyPreview = true;
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Código", DataPropertyName = "Id_Funcionario" });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Nome", DataPropertyName = "Nome_Funcionario", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            Controls.Add(ntGrid1);
            // The Fill grid is added before the Top text box so that the grid takes only the space
            // left under the text box.
            Controls.Add(txtNome);
            txtNome.TextChanged += (s, e) => Buscar();
            ntGrid1.CellDoubleClick += (s, e) => Escolher();
            KeyDown += BuscaVendedor_KeyDown;
            Load += (s, e) => Buscar();
        }

        private void Buscar()
        {
            ntGrid1.DataSource = daoRetaguarda.Funcionarios.BuscaPorNome(txtNome.Text.Trim()).OrderBy(f => f.Nome_Funcionario).ToList();
        }

        private void Escolher()
        {
            // When the search finds nothing there is no current row, so nothing is chosen and the
            // form stays open.
            if (ntGrid1.CurrentRow == null)
                return;
            codigo = ((Funcionario)ntGrid1.CurrentRow.DataBoundItem).Id_Funcionario;
            Close();
        }

        private void BuscaVendedor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Marking Enter as handled keeps the key from also reaching the focused control.
                e.Handled = true;
                Escolher();
            }
            else if (e.KeyCode == Keys.Escape)
                Close();
        }
    }
}
