/*
 * Builds the list of exchanged goods for the sale passed to the constructor. A product code is
 * looked up into itemTrocaAtual, quantity and unit price are edited into it, and the add button
 * copies the items built from it into oVenda.ListaTrocas, which the grid shows. Each Validating
 * handler writes into itemTrocaAtual and then calls AtualizarTela, so the inputs always show the
 * item's stored values rather than raw typed text. A seller code is prefilled from the sale and
 * resolved to a name by the employee lookup in the Leave handler.
 */
using NtClass.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using NtClass.Controls;
using ntClass.Controls;
using JalbeRix;
using JalbeRix.DAL;
using JalbeRix.Forms;

namespace JetLojaVenda.Forms
{
    public partial class TelaTroca : ntFormBase
    {
        
        /// <summary>
        /// Sale being edited; its ListaTrocas is the grid's data source and the target of every add
        /// and delete.
        /// </summary>
        public Class.boVenda oVenda;
        /// <summary>
        /// Item under construction; replaced by a fresh instance after each add, which clears the
        /// inputs.
        /// </summary>
        public Class.boVenda.ItemTroca itemTrocaAtual = new Class.boVenda.ItemTroca();

        public TelaTroca(Class.boVenda venda)
        {
            this.oVenda = venda;
            InitializeComponent();

            // Seller prefill order: the first exchange item with a nonzero seller, else the first
            // sale item whose seller id is nonzero. The value is formatted as two digits, so 7
            // becomes "07".
            Class.boVenda.ItemTroca itemTroca = oVenda.ListaTrocas.Where(t => t.Cod_Vendedor != 0).FirstOrDefault();

            if (itemTroca != null)
            {
                txtCodVendedor.Text = itemTroca.Cod_Vendedor.ToString("00");
            }
            else
            {
                Class.boVenda.ItemVenda itemVenda = oVenda.ListaItens.Where(i => i.Vendedor != null && i.Vendedor.Id_Funcionario != 0).FirstOrDefault();

                if (itemVenda != null)
                {
                    txtCodVendedor.Text = itemVenda.Vendedor.Id_Funcionario.ToString("00");
                }
            }

            // Calls the Leave handler directly to fill the seller name; an unknown code shows an
            // error and clears the field.
            if (txtCodVendedor.Text.Trim() != "") txtCodVendedor_Leave(new object(), new EventArgs());
        }

        private void TelaTroca_Load(object sender, EventArgs e)
        {
            // With this off, moving focus into the grid does not raise Validating on the field
            // being left.
            ntGrid1.CausesValidation = false;

            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = "Código", DataPropertyName = "Codbar" });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = "Descrição", DataPropertyName = "Descricao" });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = "Qtd", DataPropertyName = "Qtd" });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = "Subtotal", DataPropertyName = "SubTotal" });

            ntGrid1.ReadOnly = true;
            // Only the four columns above are shown, bound through DataPropertyName.
            ntGrid1.AutoGenerateColumns = false;

            // "N" with pt-BR formatting shows 1234.5 as "1.234,50".
            ntGrid1.Columns["Qtd"].DefaultCellStyle.FormatProvider = System.Globalization.CultureInfo.GetCultureInfo("Pt-BR").NumberFormat;
            ntGrid1.Columns["Qtd"].DefaultCellStyle.Format = "N";
            ntGrid1.Columns["Qtd"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            ntGrid1.Columns["Subtotal"].DefaultCellStyle.FormatProvider = System.Globalization.CultureInfo.GetCultureInfo("Pt-BR").NumberFormat;
            ntGrid1.Columns["Subtotal"].DefaultCellStyle.Format = "N";
            ntGrid1.Columns["Subtotal"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            ntGrid1.DataSource = oVenda.ListaTrocas;
        }

        private void TelaTroca_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;

                txtCodVendedor.Select();
            }
        }

        /// <summary>
        /// Rewrites every input from itemTrocaAtual. This discards any text that was not accepted
        /// into the item.
        /// </summary>
        private void AtualizarTela()
        {
            txtCodigo.Text = itemTrocaAtual.Codbar;
            txtDescricao.Text = itemTrocaAtual.Descricao;
            txtQtd.Text = itemTrocaAtual.Qtd.ToString();
            txtValorUnitario.Text = itemTrocaAtual.ValorUnitario.ToString();
            txtSubTotal.Text = itemTrocaAtual.SubTotal.ToString();
        }

        private void txtCodigo_Validating(object sender, CancelEventArgs e)
        {
            if (txtCodigo.Text != "")
            {
                // On a failed lookup, focus returns to the code field, but the screen is still
                // redrawn from the item.
                if (!itemTrocaAtual.BuscaCodigoSQL(txtCodigo.Text, null, 0))
                {
                    txtCodigo.Select();
                }

                AtualizarTela();
            }
        }

        private void txtCodigo_NtKeyDown(object sender, ntKeyDownEvent e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter on an empty code closes the form; this is how the user finishes the
                // exchange list.
                if (txtCodigo.Text == "")
                {
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    Close();
                }
                else
                {
                    txtQtd.Select();
                }
            }
            else if (e.KeyCode == Keys.F11)
            {
                e.SuppressKeyPress = true;

                // The wholesale flag is true only when ModuloAtacado is 2 and the sale is
                // wholesale. An empty codbar means nothing was picked.
                JalbeRix.Forms.BuscaMercadoria busca = new JalbeRix.Forms.BuscaMercadoria((Class.boVenda.ModuloAtacado == 2) && oVenda.VendaAtacado);
                busca.ShowDialog();

                if (busca.codbar == "")
                {
                    return;
                }

                txtCodigo.Text = busca.codbar;
                txtQtd.Select();
            }
        }

        private void txtCodigo_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ((Control)sender).Focus();
                // A right-click opens the same search as F11.
                txtCodigo_NtKeyDown(sender, new ntKeyDownEvent(Keys.F11));
            }
        }
        
        private void txtQtd_Validating(object sender, CancelEventArgs e)
        {
            decimal qtd;
            // Text that does not parse leaves the previous Qtd in place, and AtualizarTela then
            // puts that value back into the field.
            if (decimal.TryParse(txtQtd.Text, out qtd)) itemTrocaAtual.Qtd = qtd;
                                    
            AtualizarTela();
        }

        private void txtValorUnitario_Validating(object sender, CancelEventArgs e)
        {
            decimal valorUnitario;
            // Works the same way as quantity: only parsed values reach the item.
            if (decimal.TryParse(txtValorUnitario.Text, out valorUnitario)) itemTrocaAtual.ValorUnitario = valorUnitario;
            AtualizarTela();
        }

        private void ntGrid1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                e.Handled = true;

                // The grid allows a single selection, so at most one row is removed, and its bound
                // item is taken out of ListaTrocas.
                if (ntGrid1.SelectedRows.Count >= 1) oVenda.ListaTrocas.Remove((Class.boVenda.ItemTroca)ntGrid1.SelectedRows[0].DataBoundItem);

                txtCodigo.Focus();

                AtualizarTela();
            }

            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                txtCodigo.Focus();
                AtualizarTela();
            }
        }

        private void cmdAdd_Click(object sender, EventArgs e)
        {
            // Nothing is added unless SubTotal is positive. An empty item, or one with zero
            // quantity or price, is ignored silently.
            if (itemTrocaAtual.SubTotal > 0)
            {
                // The seller code is stored on the item only when the field is not blank.
                if (txtCodVendedor.Text.Trim() != "") itemTrocaAtual.Cod_Vendedor = int.Parse(txtCodVendedor.Text);

                // ListaTroca turns the current item into a list of items, and each one is appended
                // to the sale.
                List<Class.boVenda.ItemTroca> lista = Class.boVenda.ItemTroca.ListaTroca(itemTrocaAtual);

                foreach (Class.boVenda.ItemTroca item in lista) oVenda.ListaTrocas.Add(item);

                itemTrocaAtual = new Class.boVenda.ItemTroca();

                AtualizarTela();

                txtCodigo.Select();
            }
        }

        private void txtCodVendedor_Leave(object sender, EventArgs e)
        {
            string codigo = txtCodVendedor.Text.Trim();

            if (codigo == "")
            {
                txtNomeVendedor.Text = "";
            }
            else
            {
                // The code is searched as text, and the first matching employee is used.
                Funcionario funcionario = daoRetaguarda.Funcionarios.BuscaPorCodigo(codigo).FirstOrDefault();

                if (funcionario == null)
                {
                    MessageBox.Show("Código de vendedor não encontrado", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    txtCodVendedor.Text = "";
                    txtCodVendedor.Select();
                    txtNomeVendedor.Text = "";
                }
                else
                {
                    // Normalizes the code to two digits and moves the focus on to the product
                    // code.
                    txtCodVendedor.Text = funcionario.Id_Funcionario.ToString("00");
                    txtNomeVendedor.Text = funcionario.Nome_Funcionario.Trim();
                    txtCodigo.Select();
                }

            }
        }

        private void txtCodVendedor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F11)
            {
                JalbeRix.Forms.BuscaVendedor v = new JalbeRix.Forms.BuscaVendedor();
                v.ShowDialog();

                // A code of zero means the dialog closed without a choice; the field is then left
                // unchanged.
                if (v.codigo != 0)
                {
                    txtCodVendedor.Text = v.codigo.ToString("00");
                    txtCodVendedor_Leave(new object(), new EventArgs());
                }
            }
        }

        private void txtCodVendedor_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ((Control)sender).Focus();
                // A right-click opens the seller search, just as F11 does.
                txtCodVendedor_KeyDown(sender, new KeyEventArgs(Keys.F11));
            }
        }
    }
}
