/*
 * Runs the sale entry screen. Typed codes go through VenderCodigo, which builds a
 * boVenda.ItemVenda and hands it to the sale, and the grid is bound to the sale's item list. The
 * oVenda setter subscribes to PropertyChanged, so any change in the sale calls AtualizarTela to
 * redraw the total, the free-till notice and the grid. KeyPreview sends keys to TelaVenda_KeyDown
 * first, which lets the sale finish on its quick keys when the code box is empty. oVenda must be
 * assigned before the screen is used, since every handler dereferences it.
 */
using JalbeRix;
using JetLojaVenda.Class;
using NtClass.Controls;
using NtClass.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace JetLojaVenda.Forms
{
    /// <summary>
    /// Tela de venda: o código (ou código de barras, "qtd*código" para quantidade) vende o item pela boVenda;
    /// a grade mostra os itens e o rodapé o total. F7 a F10 pagam o restante com a forma programada e fecham a venda.
    /// </summary>
    public class TelaVenda : ntFormBase
    {
        public ntText txtCodigo;
        public ntGrid ntGrid1;
        public ntLabel lblTotal;
        public ntLabel lblVendedor;
        public ntLabel post_it;

        private boVenda _Venda;
        /// <summary>
        /// Vendor stamped on the items sold afterwards; while it is null, items are sold without a
        /// vendor.
        /// </summary>
        private Funcionario vendedor;

        /// <summary>
        /// The setter unsubscribes from the previous sale before subscribing to the new one, so a
        /// replaced sale no longer refreshes this screen. The value must not be null, because it is
        /// subscribed and bound at once.
        /// </summary>
        public boVenda oVenda
        {
            get { return _Venda; }
            set
            {
                if (_Venda != null)
                    _Venda.PropertyChanged -= oVenda_PropertyChanged;
                _Venda = value;
                _Venda.PropertyChanged += oVenda_PropertyChanged;
                ntGrid1.DataSource = _Venda.ListaItens;
                AtualizarTela();
            }
        }

        public TelaVenda()
        {
            InitializeComponent();
            SempreEditando = true;
        }

        /// <summary>
        /// Vendedor dos próximos itens vendidos
        /// </summary>
        public void SetVendedor(Funcionario funcionario)
        {
            vendedor = funcionario;
            // Id 7 shows as "07" followed by the trimmed name, and a null vendor clears the label.
            lblVendedor.Text = funcionario == null ? "" : "Vendedor: " + funcionario.Id_Funcionario.ToString("00") + " " + (funcionario.Nome_Funcionario ?? "").Trim();
        }

        /// <summary>
        /// Empty string when no vendor is set; otherwise the id without padding, so 7 gives "7"
        /// while the label shows "07".
        /// </summary>
        public string CodigoVendedor => vendedor == null ? "" : vendedor.Id_Funcionario.ToString();

        void oVenda_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            AtualizarTela();
        }

        public void AtualizarTela()
        {
            lblTotal.Text = "Total R$ " + oVenda.Total.ToString("N2", Program.CultureInfoPtBr);
            // The "CAIXA LIVRE" notice shows only while no sale is open.
            post_it.Visible = !oVenda.IsVendaAberta;
            ntGrid1.Refresh();
        }

        /// <summary>
        /// Vende o item digitado; "3*789..." vende 3 unidades
        /// </summary>
        public bool VenderCodigo(string texto)
        {
            texto = (texto ?? "").Trim();
            if (texto.Length == 0)
                return false;
            decimal qtd = 1;
            int asterisco = texto.IndexOf('*');
            // A quantity needs digits before the "*", so "*789" is looked up as it stands. "3*789"
            // gives quantity 3 and code "789", and "2,5*789" parses as 2.5 under pt-BR. "0*789"
            // and "x*789" show "Quantidade inválida".
            if (asterisco > 0)
            {
                if (!decimal.TryParse(texto.Substring(0, asterisco), NumberStyles.Number, Program.CultureInfoPtBr, out qtd) || qtd == 0)
                {
                    MessageBox.Show("Quantidade inválida", "Venda");
                    return false;
                }
                texto = texto.Substring(asterisco + 1).Trim();
            }
            try
            {
                // Building or selling the item may throw. The message is shown and false is
                // returned, so the caller leaves the typed text in place for correction.
                boVenda.ItemVenda item = new boVenda.ItemVenda(oVenda, texto, qtd, true, false);
                if (vendedor != null)
                    item.setVendedor(vendedor, false);
                if (!oVenda.VenderItem(item))
                    return false;
            }
            catch (Exception erro)
            {
                MessageBox.Show(erro.Message, "Venda");
                return false;
            }
            AtualizarTela();
            // Scrolls to the last row, where the newly sold item is expected.
            if (ntGrid1.Rows.Count > 0)
                ntGrid1.FirstDisplayedScrollingRowIndex = ntGrid1.Rows.Count - 1;
            return true;
        }

        private void txtCodigo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // SuppressKeyPress keeps Enter from reaching the text box. The box is cleared only
                // when the item sold, and its text is selected so the next scan overwrites it.
                e.Handled = e.SuppressKeyPress = true;
                if (VenderCodigo(txtCodigo.Text))
                    txtCodigo.Text = "";
                txtCodigo.SelectAll();
            }
            else if (e.KeyCode == Keys.F11)
            {
                e.Handled = true;
                // The flag passed to the search is true only when ModuloAtacado is 2 and this sale
                // is wholesale. An empty codbar after the dialog sells nothing.
                JalbeRix.Forms.BuscaMercadoria busca = new JalbeRix.Forms.BuscaMercadoria(boVenda.ModuloAtacado == 2 && oVenda.VendaAtacado);
                busca.ShowDialog();
                if (!string.IsNullOrEmpty(busca.codbar) && VenderCodigo(busca.codbar))
                    txtCodigo.Text = "";
            }
        }

        private void ntGrid1_KeyDown(object sender, KeyEventArgs e)
        {
            // The bound row item is the ItemVenda itself, so it is passed straight to CancelarItem
            // after confirmation. The screen refreshes whether or not the user confirms.
            if (e.KeyCode == Keys.Delete && ntGrid1.CurrentRow != null)
            {
                e.Handled = true;
                boVenda.ItemVenda item = (boVenda.ItemVenda)ntGrid1.CurrentRow.DataBoundItem;
                if (MessageBox.Show("Cancelar o item " + item.Codbar + " - " + item.Descricao + "?", "Cancelar item", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    oVenda.CancelarItem(item);
                AtualizarTela();
            }
        }

        private void TelaVenda_KeyDown(object sender, KeyEventArgs e)
        {
            // Quick finish keys act only with an empty code box, so keys pressed while a code is
            // being typed are not taken as payment. FinalizarVenda_TeclaRapida decides whether the
            // key is one of the programmed ones.
            if (string.IsNullOrWhiteSpace(txtCodigo.Text) && oVenda.FinalizarVenda_TeclaRapida(e))
            {
                e.Handled = e.SuppressKeyPress = true;
                oVenda.FinalizarVenda();
                AtualizarTela();
            }
        }

        /// <summary>
        /// Builds the layout by hand. The grid is added before the docked panels, so the top and
        /// bottom panels claim their edges first and the grid fills what remains. Grid columns bind
        /// by DataPropertyName to ItemVenda properties, and KeyPreview routes keys to
        /// TelaVenda_KeyDown before the focused control gets them.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodigo = new NtClass.Controls.ntText();
            this.ntGrid1 = new NtClass.Controls.ntGrid();
            this.lblTotal = new NtClass.Controls.ntLabel();
            this.lblVendedor = new NtClass.Controls.ntLabel();
            this.post_it = new NtClass.Controls.ntLabel();
            Panel topo = new Panel { Dock = DockStyle.Top, Height = 44 };
            Panel rodape = new Panel { Dock = DockStyle.Bottom, Height = 48 };
            //
            // txtCodigo
            //
            this.txtCodigo.Font = new Font("Tahoma", 14F);
            this.txtCodigo.Location = new Point(130, 8);
            this.txtCodigo.Name = "txtCodigo";
            this.txtCodigo.Width = 320;
            this.txtCodigo.KeyDown += new KeyEventHandler(this.txtCodigo_KeyDown);
            topo.Controls.Add(new ntLabel { Text = "Código", Location = new Point(10, 12), AutoSize = true, Font = new Font("Tahoma", 12F) });
            topo.Controls.Add(this.txtCodigo);
            //
            // post_it
            //
            this.post_it.Name = "post_it";
            this.post_it.Text = "CAIXA LIVRE";
            this.post_it.AutoSize = true;
            this.post_it.BackColor = Color.LightYellow;
            this.post_it.Font = new Font("Tahoma", 14F, FontStyle.Bold);
            this.post_it.Location = new Point(470, 10);
            topo.Controls.Add(this.post_it);
            //
            // ntGrid1
            //
            this.ntGrid1.Name = "ntGrid1";
            this.ntGrid1.Dock = DockStyle.Fill;
            this.ntGrid1.AutoGenerateColumns = false;
            this.ntGrid1.ReadOnly = true;
            this.ntGrid1.AllowUserToAddRows = false;
            this.ntGrid1.AllowUserToDeleteRows = false; // Del cancela o item (ntGrid1_KeyDown); a grade não apaga a linha
            this.ntGrid1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Código", DataPropertyName = "Codbar", Width = 130 });
            this.ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Descrição", DataPropertyName = "Descricao", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            this.ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Qtd", DataPropertyName = "Qtd", Width = 80 });
            this.ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Unitário", DataPropertyName = "ValorUnitario", Width = 90, DefaultCellStyle = new DataGridViewCellStyle { Format = "N2" } });
            this.ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "SubTotal", DataPropertyName = "subTotal", Width = 100, DefaultCellStyle = new DataGridViewCellStyle { Format = "N2" } });
            this.ntGrid1.KeyDown += new KeyEventHandler(this.ntGrid1_KeyDown);
            //
            // lblTotal, lblVendedor
            //
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Dock = DockStyle.Right;
            this.lblTotal.AutoSize = true;
            this.lblTotal.Font = new Font("Tahoma", 20F, FontStyle.Bold);
            this.lblVendedor.Name = "lblVendedor";
            this.lblVendedor.Dock = DockStyle.Left;
            this.lblVendedor.AutoSize = true;
            this.lblVendedor.Font = new Font("Tahoma", 12F);
            rodape.Controls.Add(this.lblTotal);
            rodape.Controls.Add(this.lblVendedor);
            //
            // TelaVenda
            //
            this.Name = "TelaVenda";
            this.Text = "Venda";
            this.KeyPreview = true;
            this.ClientSize = new Size(800, 500);
            this.Controls.Add(this.ntGrid1);
            this.Controls.Add(topo);
            this.Controls.Add(rodape);
            this.KeyDown += new KeyEventHandler(this.TelaVenda_KeyDown);
        }
    }
}
