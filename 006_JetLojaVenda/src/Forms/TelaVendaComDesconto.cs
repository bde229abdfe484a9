/*
 * Drives a point-of-sale entry screen where the operator types a product code, then sets quantity,
 * unit price, discount, surcharge and seller. The screen then either sells the item through the
 * shared boVenda or writes the changes back into an existing item. All edits go into the working
 * item _boVendaDesc: field Leave and Validating handlers parse the text into its properties, and
 * AtualizarTela redraws every field from it. Enter in the subtotal field commits the item. The
 * choice between money and percentage for discount and surcharge is kept between openings by the
 * presence of a marker file.
 */
using JalbeRix.DAL;
using JetLojaVenda.Class;
using NtClass.Controls;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace JetLojaVenda.Forms
{
    public class TelaVendaComDesconto : NtClass.Forms.ntFormBase
    {
        /// <summary>
        /// Decides whether the discount and surcharge fields are shown and read back as money
        /// amounts or as percentages of the item.
        /// </summary>
        private enum tipoCalculo { Valor, Porcentagem };
        private boVenda _boVenda;
        /// <summary>
        /// Working item the screen edits. It is null while no code is loaded, and every field
        /// handler writes into it.
        /// </summary>
        private boVenda.ItemVenda _boVendaDesc;
        /// <summary>
        /// Item handed in by the edit constructor. While it is non-null, committing copies the
        /// working item back into it instead of selling a new one.
        /// </summary>
        private boVenda.ItemVenda _alterarItemVenda;
        const string textoPorcentagem = "(%)";
        const string textoValor = "(R$)";
        private tipoCalculo TipoCalculo = tipoCalculo.Valor;
        /// <summary>
        /// Kept equal to txtCodVendedor.Text after each successful seller lookup, so the caller can
        /// read the last seller code used.
        /// </summary>
        public string CodigoVendedor = "";
        /// <summary>
        /// True except while txtSubTotal has focus, so AtualizarTela writing into txtSubTotal does
        /// not trigger the reverse calculation in txtSubTotal_TextChanged.
        /// </summary>
        private bool pularTextChanged = true;
        /// <summary>
        /// Enables the unit price field. It is turned on by a general parameter or when the item's
        /// price is zero or less, and nothing here turns it back off.
        /// </summary>
        private bool AcessarValorUnitario = false;
        /// <summary>
        /// When on, focus jumps to the subtotal after a code is read, so the operator types a total
        /// and CalcularSubTotal works out the rest.
        /// </summary>
        private bool RecalcularQuantidade = false;
        
        private System.ComponentModel.IContainer components = null;

        private NtClass.Controls.ntLabel ntLabel1;
        private NtClass.Controls.ntLabel ntLabel2;
        private NtClass.Controls.ntLabel ntLabel4;
        private NtClass.Controls.ntLabel lblDesconto;
        private NtClass.Controls.ntLabel lblAcrescimo;
        private NtClass.Controls.ntText txtDigitacao;
        private NtClass.Controls.ntText txtDescricao;
        private NtClass.Controls.ntTextNumber txtQuantidade;
        private NtClass.Controls.ntTextNumber txtUnitario;
        private NtClass.Controls.ntLabel ntLabel7;
        private NtClass.Controls.ntTextNumber txtDesconto;
        private NtClass.Controls.ntTextNumber txtAcrescimo;
        private NtClass.Controls.ntLabel lblSinal;
        private NtClass.Controls.ntTextNumber txtSubTotal;
        private NtClass.Controls.ntLabel ntLabel9;
        private NtClass.Controls.ntButton btnCancelar;
        private NtClass.Controls.ntLabel ntLabel3;
        private NtClass.Controls.ntLabel ntLabel8;
        private NtClass.Controls.ntLabel ntLabel10;
        private NtClass.Controls.ntLabel ntLabel5;
        private NtClass.Controls.ntText txtNomeVendedor;
        private NtClass.Controls.ntText txtCodVendedor;
        private NtClass.Controls.ntLabel ntLabel6;

        /// <summary>
        /// Edit mode builds a new ItemVenda for the same code and copies the existing item into it,
        /// so the original is touched only on commit. processaDigitacao then finds the same code
        /// and keeps this copy instead of rebuilding it.
        /// </summary>
        public TelaVendaComDesconto(boVenda venda, boVenda.ItemVenda item, string codigoVendedor) : base()
        {
            InitializeComponent();
            _alterarItemVenda = item;
            _boVendaDesc = new boVenda.ItemVenda(venda, item.Codbar, false, false);
            CopiarItemVenda(_alterarItemVenda, _boVendaDesc);
            InicializarTela(venda, codigoVendedor);
            txtDigitacao.Text = item.Codbar;
            // A price of zero or less, on the item or on its registered product, unlocks the unit
            // price field so a price can be typed.
            if (item.ValorUnitario <= 0) AcessarValorUnitario = true;
            if (item.ItemCadastro != null && item.ItemCadastro.Mercadoria != null) if (item.ItemCadastro.Mercadoria.venda <= 0) AcessarValorUnitario = true;
            processaDigitacao();
        }

        /// <summary>
        /// New-sale mode starts with no working item, so AtualizarTela shows every value field
        /// empty and disabled until a code is read.
        /// </summary>
        public TelaVendaComDesconto(boVenda venda, string codigoVendedor)
        {
            InitializeComponent();
            InicializarTela(venda, codigoVendedor);
        }

        private void TelaVendaComDesconto_Load(object sender, EventArgs e)
        {
            // Only edit mode checks this permission. Without it the form closes as soon as it
            // loads.
            if(_alterarItemVenda != null){
                if (!NtClass.Login.Permitir("MOVIMENT-VENDA-ALTERARITEM")) Close();
            }
        }

        /// <summary>
        /// Shared setup for both constructors. The two parameters count as on only when the
        /// trimmed, upper-cased value equals ".T.", so " .t. " turns a flag on, and neither
        /// parameter can turn a flag off.
        /// </summary>
        private void InicializarTela(boVenda venda, string codigoVendedor)
        {
            this.Font = new Font(this.Font.FontFamily, 18);
            SempreEditando = true;
            _boVenda = venda;
            JalbeRix.DAL.daoParamGeral paramGeral = new JalbeRix.DAL.daoParamGeral();
            if (paramGeral.LerParametro("ECF.ACESSARVALORUNITARIO").Trim().ToUpper() == ".T.") AcessarValorUnitario = true;
            if (paramGeral.LerParametro("ECF.RecalcularQtd").Trim().ToUpper() == ".T.") RecalcularQuantidade = true;

            txtCodVendedor.Text = codigoVendedor;
            CodigoVendedor = codigoVendedor;
            // Runs the seller lookup so the name is filled in. That handler clears the code again
            // if no employee matches.
            if (!string.IsNullOrEmpty(txtCodVendedor.Text))
            {
                txtCodVendedor_Leave(new object(), new EventArgs());
            }
            // The marker file is created and deleted with Ctrl+Left and Ctrl+Right, so the chosen
            // mode carries over to the next opening.
            if (File.Exists(@"C:\NtDir\porcentagem.txt")) TipoCalculo = tipoCalculo.Porcentagem;
            AtualizarTela();
        }

        private void AtualizarTela()
        {
            AtualizarTela(true);
        }

        /// <summary>
        /// With AtualizarSubTotal false, txtSubTotal is left untouched so the text the operator is
        /// typing there is not overwritten while the other fields are recalculated.
        /// </summary>
        private void AtualizarTela(bool AtualizarSubTotal)
        {
            if (TipoCalculo == tipoCalculo.Valor)
            {
                lblAcrescimo.Text = textoValor;
                lblDesconto.Text = textoValor;
            }
            else
            {
                lblAcrescimo.Text = textoPorcentagem;
                lblDesconto.Text = textoPorcentagem;
            }
            // An empty code and a null item both reset the screen to zeros and disable every value
            // field.
            if (_boVendaDesc == null || txtDigitacao.Text == "")
            {
                txtDigitacao.Text = "";
                txtDescricao.Text = "";
                txtDesconto.Text = "0.00";
                txtAcrescimo.Text = "0.00";
                txtQuantidade.QuantidadeCasasDecimais = 3;
                txtQuantidade.Mask = "999999999.999";
                txtQuantidade.Text = "0.000";
                txtUnitario.Text = "0.00";
                txtSubTotal.Text = "0.00";
                txtDescricao.Enabled = false;
                txtDescricao.TabStop = false;
                txtDescricao.ReadOnly = true;
                txtDesconto.Enabled = false;
                txtAcrescimo.Enabled = false;
                txtQuantidade.Enabled = false;
                txtUnitario.Enabled = false;
                txtSubTotal.Enabled = false;
            }
            else
            {
                txtDigitacao.Text = _boVendaDesc.Codbar;
                txtDescricao.Text = _boVendaDesc.Descricao;
                txtQuantidade.QuantidadeCasasDecimais = _boVendaDesc.Qtd_CasasDecimais;
                // Builds the quantity mask from the item's decimal places: 2 gives "999999999.99",
                // and 0 gives "999999999" with no decimal point.
                string mask = "999999999";
                if (txtQuantidade.QuantidadeCasasDecimais > 0) mask = mask + "." + new string('9', txtQuantidade.QuantidadeCasasDecimais);
                txtQuantidade.Mask = mask;
                txtQuantidade.Text = _boVendaDesc.Qtd.ToString();
                txtUnitario.Text = _boVendaDesc.ValorUnitario.ToString();
                txtUnitario.QuantidadeCasasDecimais = _boVendaDesc.ValorUnitario_CasasDecimais;
                // Shown in the same unit that the discount and surcharge handlers use when parsing
                // the fields back.
                if (TipoCalculo == tipoCalculo.Valor)
                {
                    txtDesconto.Text = _boVendaDesc.Desconto.ToString();
                    txtAcrescimo.Text = _boVendaDesc.Acrescimo.ToString();
                }
                else
                {
                    txtDesconto.Text = _boVendaDesc.DescontoPorcentagem.ToString();
                    txtAcrescimo.Text = _boVendaDesc.AcrescimoPorcentagem.ToString();
                }
                txtDescricao.Enabled = _boVendaDesc.DescricaoEdit;
                txtDescricao.TabStop = true;
                txtDescricao.ReadOnly = !txtDescricao.Enabled;
                txtDesconto.Enabled = true;
                txtAcrescimo.Enabled = true;
                txtQuantidade.Enabled = true;
                txtUnitario.Enabled = AcessarValorUnitario;
                // When false, txtSubTotal keeps its current text and enabled state.
                if (AtualizarSubTotal)
                {
                    txtSubTotal.Text = _boVendaDesc.subTotal.ToString();
                    txtSubTotal.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Copies an item field by field, into the working copy when the form opens and back into
        /// the original on commit. The seller is copied only if the target already has a Vendedor,
        /// whose two fields are overwritten in place rather than replacing the object.
        /// </summary>
        private void CopiarItemVenda(boVenda.ItemVenda de, boVenda.ItemVenda para){
            para.ItemCadastro = de.ItemCadastro;
            para.ItemOrcamento = de.ItemOrcamento;
            para.Codbar = de.Codbar;
            para.DescricaoEdit = de.DescricaoEdit;
            para.Descricao = de.Descricao;
            para.Qtd = de.Qtd;
            para.ValorUnitario = de.ValorUnitario;
            para.Acrescimo = de.Acrescimo;
            para.Desconto = de.Desconto;
            para.AutorizouDescontoAcimaPermitido = de.AutorizouDescontoAcimaPermitido;
            if(para.Vendedor != null){
                para.Vendedor.Id_Funcionario = de.Vendedor.Id_Funcionario;
                para.Vendedor.Nome_Funcionario = de.Vendedor.Nome_Funcionario;
            }
        }

        /// <summary>
        /// Ctrl+Right switches to money values and deletes the marker file. Ctrl+Left switches to
        /// percentages and creates it. Both work only while a code is present. A failed delete is
        /// ignored, so the mode still changes for this session. The refresh then redisplays the
        /// item's values in the new unit, and the active numeric field is selected so typing
        /// replaces it.
        /// </summary>
        private void TelaVendaComDesconto_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control)
            {
                if(!String.IsNullOrEmpty(txtDigitacao.Text)){
                    if (e.KeyCode == Keys.Right)
                    {
                        e.Handled = e.SuppressKeyPress = true;
                        TipoCalculo = tipoCalculo.Valor;
                        if (File.Exists(@"C:\NtDir\porcentagem.txt"))
                        {
                            try
                            {
                                File.Delete(@"C:\NtDir\porcentagem.txt");
                            }
                            catch (Exception){
                            }
                        }
                        AtualizarTela();
                        if (ActiveControl is NtClass.Controls.ntTextNumber) ((NtClass.Controls.ntTextNumber)ActiveControl).SelectAll();
                    }
                    else if (e.KeyCode == Keys.Left)
                    {
                        TipoCalculo = tipoCalculo.Porcentagem;
                        if (!File.Exists(@"C:\NtDir\porcentagem.txt")) File.Create(@"C:\NtDir\porcentagem.txt").Dispose();
                        AtualizarTela();
                        if (ActiveControl is NtClass.Controls.ntTextNumber) ((NtClass.Controls.ntTextNumber)ActiveControl).SelectAll();
                    }
                }

            }
            // F5 jumps to the seller code, matching the "Vendedor (F5)" label.
            if(e.KeyCode == Keys.F5){
                txtCodVendedor.Select();
                txtCodVendedor.SelectAll();
            }
            else if (string.IsNullOrWhiteSpace(txtDigitacao.Text.Trim()) && _boVenda.FinalizarVenda_TeclaRapida(e))
            {
                // Only with no code typed, a key that boVenda treats as its finish-sale shortcut
                // finalizes the whole sale and closes this screen. The key is suppressed so it
                // never reaches a field.
                e.SuppressKeyPress = true;
                e.Handled = true;
                _boVenda.FinalizarVenda();
                Close();
            }
        }

        /// <summary>
        /// Enter on an empty code closes the screen, and Enter with a code loads it. F11 opens the
        /// product search, passing true only when ModuloAtacado is 2 and the sale is wholesale. A
        /// returned code is loaded at once.
        /// </summary>
        private void txtDigitacao_NtKeyDown(object sender, ntClass.Controls.ntKeyDownEvent e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (string.IsNullOrEmpty(txtDigitacao.Text)) Close();
                else
                {
                    processaDigitacao();
                }
            }
            else
            {
                if (e.KeyCode == Keys.F11)
                {
                    e.Handled = true;
                    JalbeRix.Forms.BuscaMercadoria buscaMercadoria = new JalbeRix.Forms.BuscaMercadoria(boVenda.ModuloAtacado == 2 && _boVenda.VendaAtacado);
                    buscaMercadoria.ShowDialog();
                    if (!string.IsNullOrEmpty(buscaMercadoria.codbar))
                    {
                        txtDigitacao.Text = buscaMercadoria.codbar;
                        processaDigitacao();
                    }
                }
            }
                
        }
        /// <summary>
        /// A right click works like F11. Focus moves to the code field first, so the chosen product
        /// lands there.
        /// </summary>
        private void txtDigitacao_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ((Control)sender).Focus();
                txtDigitacao_NtKeyDown(sender, new ntClass.Controls.ntKeyDownEvent(Keys.F11));
            }
        }

        /// <summary>
        /// Leaving the code field also loads the code, so tabbing away has the same effect as
        /// Enter.
        /// </summary>
        private void txtDigitacao_Validating(object sender, CancelEventArgs e)
        {
            processaDigitacao();
        }

        /// <summary>
        /// Loads the typed code into the working item and picks where focus goes next. The order
        /// is: unit price when the price is zero, then description when it is editable, then
        /// subtotal when RecalcularQuantidade is on, otherwise quantity. It returns false after
        /// showing the message of any exception.
        /// </summary>
        private bool processaDigitacao()
        {
            try
            {
                if (!string.IsNullOrEmpty(txtDigitacao.Text.Trim()))
                {
                    // Compared trimmed and case-insensitively, so " abc" and "ABC" count as the
                    // same code. The current item and its edits are kept, which also lets repeated
                    // Validating events run harmlessly.
                    if (_boVendaDesc != null && _boVendaDesc.Codbar.Trim().ToUpper() == txtDigitacao.Text.Trim().ToUpper())
                    {
                    }
                    else
                    {
                        _boVendaDesc = new boVenda.ItemVenda(_boVenda,txtDigitacao.Text.Trim(),true, false);
                        // A new item starts without the seller, so the current seller code is
                        // applied to it again.
                        if (!String.IsNullOrWhiteSpace(txtCodVendedor.Text)) txtCodVendedor_Leave(new object(), new EventArgs());
                    }
                    AtualizarTela();
                    if (_boVendaDesc.ValorUnitario == 0) {
                        AcessarValorUnitario = true;
                        txtUnitario.Select(); 
                        txtUnitario.Focus();
                        txtUnitario.SelectAll();
                    }
                    else if (_boVendaDesc.DescricaoEdit)
                    {
                        txtDescricao.Select();
                        txtDescricao.Focus();
                    }
                    else if (RecalcularQuantidade)
                    {
                        txtSubTotal.Select();
                        txtSubTotal.Focus();
                        txtSubTotal.SelectAll();
                    }
                    else
                    {
                        txtQuantidade.Select();
                        txtQuantidade.Focus();
                        txtQuantidade.SelectAll();
                    }
                }
                else
                {
                    // An empty code drops the working item, and the refresh then clears and
                    // disables the fields.
                    _boVendaDesc = null;
                    txtDigitacao.Select();
                    txtDigitacao.Focus();
                    txtDigitacao.SelectAll();
                    AtualizarTela();
                }
                return true;
            }
            catch (Exception erro)
            {
                // If the ItemVenda constructor threw, _boVendaDesc still holds the earlier item
                // because the assignment never ran, and the refresh redraws that item.
                MessageBox.Show(erro.Message);
                txtDigitacao.SelectAll();
                txtDigitacao.Focus();
                AtualizarTela();
                return false;
            }
        }

        /// <summary>
        /// Text that does not parse gives 0, not 1, because TryParse overwrites its out value on
        /// failure. The item changes only when the quantity differs. Outside ModuloAtacado 1 the
        /// wholesale or retail price is then re-evaluated, and a resulting price of zero or less
        /// unlocks the unit price field.
        /// </summary>
        private void txtQuantidade_Leave(object sender, EventArgs e)
        {
            decimal _qtd = 1;
            decimal.TryParse(txtQuantidade.Text, out _qtd);
            if (_boVendaDesc.Qtd != _qtd)
            {
                _boVendaDesc.Qtd = _qtd;
                if (boVenda.ModuloAtacado != 1)
                {
                    _boVendaDesc.AtacadoVarejoChanged();
                    if (_boVendaDesc.ValorUnitario <= 0)
                    {
                        AcessarValorUnitario = true;
                        txtUnitario.Enabled = true;
                    }
                }
            }
            AtualizarTela();
        }

        /// <summary>
        /// A value above the configured maximum is rejected: the message shows the maximum as
        /// currency, e.Cancel keeps focus here, and the item keeps its old price. Unparsable text
        /// counts as 0.
        /// </summary>
        private void txtUnitario_Validating(object sender, CancelEventArgs e)
        {
            if (_boVendaDesc == null) return;
            decimal _Valor = 0;
            decimal.TryParse(txtUnitario.Text, out _Valor);
            var _MaxUnitario = JetLojaVenda.Class.ParametrosSQL.Venda.ValorMaximoPrecoUnitario;
            if (_Valor > _MaxUnitario.Valor)
            {
                MessageBox.Show("Valor máximo unitário do produto é de:" + _MaxUnitario.Valor.ToString("C"));
                e.Cancel = true;
            }
            else
            {
                _boVendaDesc.ValorUnitario = _Valor;
                AtualizarTela();
            }
        }

        private void txtDesconto_Validating(object sender, CancelEventArgs e)
        {
            if (_boVendaDesc == null) return; // item já vendido: a tela fecha sem ele
            // Permission is asked only when the text differs from TextAnterior. On denial the old
            // text is restored and the item's discount is left as it was.
            if (txtDesconto.Text != txtDesconto.TextAnterior)
            {
                if (!NtClass.Login.Permitir("MOVIMENT-VENDA-DESCONTO"))
                {
                    txtDesconto.Text = txtDesconto.TextAnterior;
                    return;
                }
            }
            decimal _Valor;
            _Valor = 0;
            decimal.TryParse(txtDesconto.Text, out _Valor);
            // The value is read back after it is set. If the item does not hold what was typed,
            // for example 15 typed but 10 kept, focus stays here.
            if (TipoCalculo == tipoCalculo.Valor)
            {
                _boVendaDesc.Desconto = _Valor;
                if (_boVendaDesc.Desconto != _Valor) e.Cancel = true;
            }
            else
            {
                _boVendaDesc.DescontoPorcentagem = _Valor;
                if (_boVendaDesc.DescontoPorcentagem != _Valor) e.Cancel = true;
            }
            AtualizarTela();
        }

        /// <summary>
        /// Applies the surcharge in the current unit. Unlike the discount, it has no permission
        /// check and no read-back check.
        /// </summary>
        private void txtAcrescimo_Leave(object sender, EventArgs e)
        {
            decimal _Valor;
            _Valor = 0;
            decimal.TryParse(txtAcrescimo.Text, out _Valor);
            if (TipoCalculo == tipoCalculo.Valor)
                _boVendaDesc.Acrescimo = _Valor;
            else
                _boVendaDesc.AcrescimoPorcentagem = _Valor;
            AtualizarTela();
        }

        /// <summary>
        /// Enter commits the item. A quantity of zero or less sends focus back to quantity, and a
        /// subtotal of zero or less does nothing. A numeric seller code is looked up again and must
        /// be accepted by setVendedor, while a non-numeric code skips this check.
        /// </summary>
        private void txtSubTotal_NtKeyDown(object sender, ntClass.Controls.ntKeyDownEvent e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                if (_boVendaDesc.Qtd <= 0)
                {
                    txtQuantidade.SelectAll();
                    txtQuantidade.Focus();
                }
                else
                {
                    if (_boVendaDesc.subTotal <= 0) return;
                    if (!string.IsNullOrEmpty(txtCodVendedor.Text))
                    {
                        int _novoCod = 0;
                        if (int.TryParse(txtCodVendedor.Text, out _novoCod))
                            if (!_boVendaDesc.setVendedor(daoRetaguarda.Funcionarios.BuscaPorCodigo(_novoCod).FirstOrDefault<JalbeRix.Funcionario>(), false))
                            {
                                AtualizarTela();
                                return;
                            }
                    }
                    // Edit mode writes the working copy back into the original and closes.
                    // New-sale mode hands the item to VenderItem and clears the screen for the
                    // next code on success, or keeps focus on the subtotal on failure.
                    if (_alterarItemVenda != null)
                    {
                        CopiarItemVenda(_boVendaDesc, _alterarItemVenda);
                        _alterarItemVenda = null;
                        Close();
                    }
                    else
                    {
                        if (_boVenda.VenderItem(_boVendaDesc))
                        {
                            _boVendaDesc = null;
                            txtDigitacao.SelectAll();
                            txtDigitacao.Focus();
                            AtualizarTela();
                        }
                        else
                        {
                            txtSubTotal.SelectAll();
                            txtSubTotal.Focus();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reverse calculation: while the subtotal has focus, each change that differs from the
        /// item's subtotal calls CalcularSubTotal. For example, typing 20.00 over 18.50 passes 20,
        /// then the other fields are redrawn and the typed text is left alone.
        /// </summary>
        private void txtSubTotal_TextChanged(object sender, EventArgs e)
        {
            if(!pularTextChanged && _boVendaDesc != null){
                decimal _val = 0;
                decimal.TryParse(txtSubTotal.Text, out _val);
                if (_val != _boVendaDesc.subTotal)
                {
                    _boVendaDesc.CalcularSubTotal(_val);
                    AtualizarTela(false);
                }
            }
        }

        private void txtSubTotal_Enter(object sender, EventArgs e)
        {
            // Reverse calculation is active only between Enter and Leave of this field.
            pularTextChanged = false;
        }

        private void txtSubTotal_Leave(object sender, EventArgs e)
        {
            // The full refresh on leaving replaces the typed text with the item's own subtotal.
            pularTextChanged = true;
            AtualizarTela();
        }

        /// <summary>
        /// An empty code removes the seller from the item. An unknown code shows an error, clears
        /// the field and returns before CodigoVendedor is updated, so that field keeps its previous
        /// value. A match is shown with two digits, so 7 becomes "07", and the screen is refreshed
        /// if the item refuses the seller.
        /// </summary>
        private void txtCodVendedor_Leave(object sender, EventArgs e)
        {
            string _cod = txtCodVendedor.Text.Trim();
            if (_cod == "")
            {
                txtNomeVendedor.Text = "";
                if (_boVendaDesc != null) _boVendaDesc.setVendedor(null, false);
            }
            else
            {
                var _funcionario = daoRetaguarda.Funcionarios.BuscaPorCodigo(_cod).FirstOrDefault<JalbeRix.Funcionario>();
                if (_funcionario == null)
                {
                    MessageBox.Show("Código de vendedor não encontrado", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    txtCodVendedor.Text = "";
                    txtCodVendedor.Select();
                    txtNomeVendedor.Text = "";
                    return;
                }
                else
                {
                    txtCodVendedor.Text = _funcionario.Id_Funcionario.ToString("00");
                    txtNomeVendedor.Text = _funcionario.Nome_Funcionario.Trim();
                    if (_boVendaDesc != null) if (!_boVendaDesc.setVendedor(_funcionario, false)) AtualizarTela();
                    // After a valid seller, focus goes back to the product code.
                    txtDigitacao.Select();
                }
            }
            CodigoVendedor = txtCodVendedor.Text;
        }

        private void txtCodVendedor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F11)
            {
                JalbeRix.Forms.BuscaVendedor buscaVendedor = new JalbeRix.Forms.BuscaVendedor();
                buscaVendedor.ShowDialog();
                // A code of 0 means the search closed without a choice, so the current seller is
                // kept.
                if (buscaVendedor.codigo != 0)
                {
                    txtCodVendedor.Text = buscaVendedor.codigo.ToString("00");
                    txtCodVendedor_Leave(new object(), new EventArgs());
                }
            }
        }

        /// <summary>
        /// Also runs on Esc, because this button is the form's CancelButton.
        /// </summary>
        private void btnCancelar_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void txtDescricao_Validating(object sender, CancelEventArgs e)
        {
            // Only an editable description is stored, with trailing spaces trimmed.
            if (_boVendaDesc != null && _boVendaDesc.DescricaoEdit)
            {
                _boVendaDesc.Descricao = txtDescricao.Text.TrimEnd();
            }
        }

        private void txtDescricao_Enter(object sender, EventArgs e)
        {
            // Queued messages run first, and then the caret is placed after the last character.
            Application.DoEvents();
            txtDescricao.SelectionStart = txtDescricao.Text.Length;
        }

        /// <summary>
        /// Builds the fixed-size layout and wires the handlers that feed the working item. Leave is
        /// used for quantity, surcharge and seller. Validating is used for code, unit price,
        /// discount and description. NtKeyDown is used for code and subtotal.
        /// </summary>
        private void InitializeComponent()
        {
			this.btnCancelar = new NtClass.Controls.ntButton();
			this.txtSubTotal = new NtClass.Controls.ntTextNumber();
			this.ntLabel9 = new NtClass.Controls.ntLabel();
			this.txtAcrescimo = new NtClass.Controls.ntTextNumber();
			this.txtDesconto = new NtClass.Controls.ntTextNumber();
			this.txtUnitario = new NtClass.Controls.ntTextNumber();
			this.txtQuantidade = new NtClass.Controls.ntTextNumber();
			this.txtDescricao = new NtClass.Controls.ntText();
			this.txtDigitacao = new NtClass.Controls.ntText();
			this.lblAcrescimo = new NtClass.Controls.ntLabel();
			this.lblDesconto = new NtClass.Controls.ntLabel();
			this.ntLabel4 = new NtClass.Controls.ntLabel();
			this.ntLabel2 = new NtClass.Controls.ntLabel();
			this.ntLabel1 = new NtClass.Controls.ntLabel();
			this.lblSinal = new NtClass.Controls.ntLabel();
			this.ntLabel7 = new NtClass.Controls.ntLabel();
			this.ntLabel3 = new NtClass.Controls.ntLabel();
			this.ntLabel8 = new NtClass.Controls.ntLabel();
			this.ntLabel10 = new NtClass.Controls.ntLabel();
			this.ntLabel5 = new NtClass.Controls.ntLabel();
			this.txtNomeVendedor = new NtClass.Controls.ntText();
			this.txtCodVendedor = new NtClass.Controls.ntText();
			this.ntLabel6 = new NtClass.Controls.ntLabel();
			this.SuspendLayout();
			// 
			// btnCancelar
			// 
			this.btnCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancelar.Font = new System.Drawing.Font("Tahoma", 18F);
			this.btnCancelar.Location = new System.Drawing.Point(494, 254);
			this.btnCancelar.Name = "btnCancelar";
			this.btnCancelar.Size = new System.Drawing.Size(225, 55);
			this.btnCancelar.TabIndex = 22;
			this.btnCancelar.Text = "Cancelar Operação";
			this.btnCancelar.UseVisualStyleBackColor = true;
			this.btnCancelar.Click += new System.EventHandler(this.btnCancelar_Click);
			// 
			// txtSubTotal
			// 
			this.txtSubTotal.ColorOnFocus = System.Drawing.Color.Empty;
			this.txtSubTotal.CorFonteNegativo = System.Drawing.Color.Empty;
			this.txtSubTotal.CorFontePositivo = System.Drawing.Color.Empty;
			this.txtSubTotal.Font = new System.Drawing.Font("Tahoma", 18F);
			this.txtSubTotal.HabilitarValorNegativo = true;
			this.txtSubTotal.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
			this.txtSubTotal.Location = new System.Drawing.Point(7, 273);
			this.txtSubTotal.Mask = "999999999.99";
			this.txtSubTotal.Name = "txtSubTotal";
			this.txtSubTotal.PromptChar = ' ';
			this.txtSubTotal.QuantidadeCasasDecimais = 2;
			this.txtSubTotal.Size = new System.Drawing.Size(311, 36);
			this.txtSubTotal.TabIndex = 21;
			this.txtSubTotal.Text = "        000";
			this.txtSubTotal.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtSubTotal.TextAnterior = null;
			this.txtSubTotal.NtKeyDown += new NtClass.Controls.ntTextNumber.NtKeyDownHandler(this.txtSubTotal_NtKeyDown);
			this.txtSubTotal.TextChanged += new System.EventHandler(this.txtSubTotal_TextChanged);
			this.txtSubTotal.Enter += new System.EventHandler(this.txtSubTotal_Enter);
			this.txtSubTotal.Leave += new System.EventHandler(this.txtSubTotal_Leave);
			// 
			// ntLabel9
			// 
			this.ntLabel9.AutoSize = true;
			this.ntLabel9.BackColor = System.Drawing.Color.Transparent;
			this.ntLabel9.Font = new System.Drawing.Font("Tahoma", 18F);
			this.ntLabel9.Location = new System.Drawing.Point(7, 241);
			this.ntLabel9.Name = "ntLabel9";
			this.ntLabel9.Size = new System.Drawing.Size(161, 29);
			this.ntLabel9.TabIndex = 20;
			this.ntLabel9.Text = "Sub total (R$)";
			// 
			// txtAcrescimo
			// 
			this.txtAcrescimo.ColorOnFocus = System.Drawing.Color.Empty;
			this.txtAcrescimo.CorFonteNegativo = System.Drawing.Color.Empty;
			this.txtAcrescimo.CorFontePositivo = System.Drawing.Color.Empty;
			this.txtAcrescimo.Enabled = false;
			this.txtAcrescimo.Font = new System.Drawing.Font("Tahoma", 18F);
			this.txtAcrescimo.HabilitarValorNegativo = false;
			this.txtAcrescimo.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
			this.txtAcrescimo.Location = new System.Drawing.Point(545, 194);
			this.txtAcrescimo.Mask = "999999999.99";
			this.txtAcrescimo.Name = "txtAcrescimo";
			this.txtAcrescimo.PromptChar = ' ';
			this.txtAcrescimo.QuantidadeCasasDecimais = 2;
			this.txtAcrescimo.Size = new System.Drawing.Size(174, 36);
			this.txtAcrescimo.TabIndex = 19;
			this.txtAcrescimo.Text = "        000";
			this.txtAcrescimo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtAcrescimo.TextAnterior = null;
			this.txtAcrescimo.Leave += new System.EventHandler(this.txtAcrescimo_Leave);
			// 
			// txtDesconto
			// 
			this.txtDesconto.ColorOnFocus = System.Drawing.Color.Empty;
			this.txtDesconto.CorFonteNegativo = System.Drawing.Color.Empty;
			this.txtDesconto.CorFontePositivo = System.Drawing.Color.Empty;
			this.txtDesconto.Enabled = false;
			this.txtDesconto.Font = new System.Drawing.Font("Tahoma", 18F);
			this.txtDesconto.HabilitarValorNegativo = false;
			this.txtDesconto.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
			this.txtDesconto.Location = new System.Drawing.Point(344, 194);
			this.txtDesconto.Mask = "999999999.99";
			this.txtDesconto.Name = "txtDesconto";
			this.txtDesconto.PromptChar = ' ';
			this.txtDesconto.QuantidadeCasasDecimais = 2;
			this.txtDesconto.Size = new System.Drawing.Size(174, 36);
			this.txtDesconto.TabIndex = 14;
			this.txtDesconto.Text = "        000";
			this.txtDesconto.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtDesconto.TextAnterior = null;
			this.txtDesconto.Validating += new System.ComponentModel.CancelEventHandler(this.txtDesconto_Validating);
			// 
			// txtUnitario
			// 
			this.txtUnitario.ColorOnFocus = System.Drawing.Color.Empty;
			this.txtUnitario.CorFonteNegativo = System.Drawing.Color.Empty;
			this.txtUnitario.CorFontePositivo = System.Drawing.Color.Empty;
			this.txtUnitario.Font = new System.Drawing.Font("Tahoma", 18F);
			this.txtUnitario.HabilitarValorNegativo = false;
			this.txtUnitario.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
			this.txtUnitario.Location = new System.Drawing.Point(172, 194);
			this.txtUnitario.Mask = "999999999.99";
			this.txtUnitario.Name = "txtUnitario";
			this.txtUnitario.PromptChar = ' ';
			this.txtUnitario.QuantidadeCasasDecimais = 2;
			this.txtUnitario.Size = new System.Drawing.Size(146, 36);
			this.txtUnitario.TabIndex = 11;
			this.txtUnitario.Text = "        000";
			this.txtUnitario.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtUnitario.TextAnterior = null;
			this.txtUnitario.Validating += new System.ComponentModel.CancelEventHandler(this.txtUnitario_Validating);
			// 
			// txtQuantidade
			// 
			this.txtQuantidade.ColorOnFocus = System.Drawing.Color.Empty;
			this.txtQuantidade.CorFonteNegativo = System.Drawing.Color.Empty;
			this.txtQuantidade.CorFontePositivo = System.Drawing.Color.Empty;
			this.txtQuantidade.Font = new System.Drawing.Font("Tahoma", 18F);
			this.txtQuantidade.HabilitarValorNegativo = false;
			this.txtQuantidade.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
			this.txtQuantidade.Location = new System.Drawing.Point(7, 194);
			this.txtQuantidade.Mask = "999999999.999";
			this.txtQuantidade.Name = "txtQuantidade";
			this.txtQuantidade.PromptChar = ' ';
			this.txtQuantidade.QuantidadeCasasDecimais = 3;
			this.txtQuantidade.Size = new System.Drawing.Size(134, 36);
			this.txtQuantidade.TabIndex = 8;
			this.txtQuantidade.Text = "        0000";
			this.txtQuantidade.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtQuantidade.TextAnterior = null;
			this.txtQuantidade.Leave += new System.EventHandler(this.txtQuantidade_Leave);
			// 
			// txtDescricao
			// 
			this.txtDescricao.BackColor = System.Drawing.SystemColors.Window;
			this.txtDescricao.Font = new System.Drawing.Font("Tahoma", 18F);
			this.txtDescricao.Location = new System.Drawing.Point(7, 116);
			this.txtDescricao.Name = "txtDescricao";
			this.txtDescricao.ReadOnly = true;
			this.txtDescricao.Size = new System.Drawing.Size(712, 36);
			this.txtDescricao.TabIndex = 6;
			this.txtDescricao.TabStop = false;
			this.txtDescricao.TextAnterior = null;
			this.txtDescricao.Enter += new System.EventHandler(this.txtDescricao_Enter);
			this.txtDescricao.Validating += new System.ComponentModel.CancelEventHandler(this.txtDescricao_Validating);
			// 
			// txtDigitacao
			// 
			this.txtDigitacao.Font = new System.Drawing.Font("Tahoma", 18F);
			this.txtDigitacao.Location = new System.Drawing.Point(7, 45);
			this.txtDigitacao.Name = "txtDigitacao";
			this.txtDigitacao.Size = new System.Drawing.Size(193, 36);
			this.txtDigitacao.TabIndex = 1;
			this.txtDigitacao.TextAnterior = null;
			this.txtDigitacao.NtKeyDown += new NtClass.Controls.ntText.NtKeyDownHandler(this.txtDigitacao_NtKeyDown);
			this.txtDigitacao.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtDigitacao_MouseDown);
			this.txtDigitacao.Validating += new System.ComponentModel.CancelEventHandler(this.txtDigitacao_Validating);
			// 
			// lblAcrescimo
			// 
			this.lblAcrescimo.AutoSize = true;
			this.lblAcrescimo.BackColor = System.Drawing.Color.Transparent;
			this.lblAcrescimo.Font = new System.Drawing.Font("Tahoma", 18F);
			this.lblAcrescimo.Location = new System.Drawing.Point(651, 162);
			this.lblAcrescimo.Name = "lblAcrescimo";
			this.lblAcrescimo.Size = new System.Drawing.Size(82, 29);
			this.lblAcrescimo.TabIndex = 18;
			this.lblAcrescimo.Text = "(R$%)";
			// 
			// lblDesconto
			// 
			this.lblDesconto.AutoSize = true;
			this.lblDesconto.BackColor = System.Drawing.Color.Transparent;
			this.lblDesconto.Font = new System.Drawing.Font("Tahoma", 18F);
			this.lblDesconto.Location = new System.Drawing.Point(452, 162);
			this.lblDesconto.Name = "lblDesconto";
			this.lblDesconto.Size = new System.Drawing.Size(82, 29);
			this.lblDesconto.TabIndex = 15;
			this.lblDesconto.Text = "(R$%)";
			// 
			// ntLabel4
			// 
			this.ntLabel4.AutoSize = true;
			this.ntLabel4.BackColor = System.Drawing.Color.Transparent;
			this.ntLabel4.Font = new System.Drawing.Font("Tahoma", 18F);
			this.ntLabel4.Location = new System.Drawing.Point(167, 162);
			this.ntLabel4.Name = "ntLabel4";
			this.ntLabel4.Size = new System.Drawing.Size(149, 29);
			this.ntLabel4.TabIndex = 10;
			this.ntLabel4.Text = "Unitário (R$)";
			// 
			// ntLabel2
			// 
			this.ntLabel2.AutoSize = true;
			this.ntLabel2.BackColor = System.Drawing.Color.Transparent;
			this.ntLabel2.Font = new System.Drawing.Font("Tahoma", 18F);
			this.ntLabel2.Location = new System.Drawing.Point(7, 84);
			this.ntLabel2.Name = "ntLabel2";
			this.ntLabel2.Size = new System.Drawing.Size(115, 29);
			this.ntLabel2.TabIndex = 5;
			this.ntLabel2.Text = "Descrição";
			// 
			// ntLabel1
			// 
			this.ntLabel1.AutoSize = true;
			this.ntLabel1.BackColor = System.Drawing.Color.Transparent;
			this.ntLabel1.Font = new System.Drawing.Font("Tahoma", 18F);
			this.ntLabel1.Location = new System.Drawing.Point(7, 13);
			this.ntLabel1.Name = "ntLabel1";
			this.ntLabel1.Size = new System.Drawing.Size(84, 29);
			this.ntLabel1.TabIndex = 0;
			this.ntLabel1.Text = "Código";
			// 
			// lblSinal
			// 
			this.lblSinal.AutoSize = true;
			this.lblSinal.BackColor = System.Drawing.Color.Transparent;
			this.lblSinal.Font = new System.Drawing.Font("Tahoma", 18F);
			this.lblSinal.Location = new System.Drawing.Point(321, 197);
			this.lblSinal.Name = "lblSinal";
			this.lblSinal.Size = new System.Drawing.Size(22, 29);
			this.lblSinal.TabIndex = 12;
			this.lblSinal.Text = "-";
			// 
			// ntLabel7
			// 
			this.ntLabel7.AutoSize = true;
			this.ntLabel7.BackColor = System.Drawing.Color.Transparent;
			this.ntLabel7.Font = new System.Drawing.Font("Tahoma", 18F);
			this.ntLabel7.Location = new System.Drawing.Point(146, 197);
			this.ntLabel7.Name = "ntLabel7";
			this.ntLabel7.Size = new System.Drawing.Size(27, 29);
			this.ntLabel7.TabIndex = 9;
			this.ntLabel7.Text = "X";
			// 
			// ntLabel3
			// 
			this.ntLabel3.AutoSize = true;
			this.ntLabel3.BackColor = System.Drawing.Color.Transparent;
			this.ntLabel3.Font = new System.Drawing.Font("Tahoma", 18F);
			this.ntLabel3.Location = new System.Drawing.Point(7, 162);
			this.ntLabel3.Name = "ntLabel3";
			this.ntLabel3.Size = new System.Drawing.Size(134, 29);
			this.ntLabel3.TabIndex = 7;
			this.ntLabel3.Text = "Quantidade";
			// 
			// ntLabel8
			// 
			this.ntLabel8.AutoSize = true;
			this.ntLabel8.BackColor = System.Drawing.Color.Transparent;
			this.ntLabel8.Font = new System.Drawing.Font("Tahoma", 18F);
			this.ntLabel8.Location = new System.Drawing.Point(540, 162);
			this.ntLabel8.Name = "ntLabel8";
			this.ntLabel8.Size = new System.Drawing.Size(120, 29);
			this.ntLabel8.TabIndex = 17;
			this.ntLabel8.Text = "Acréscimo";
			// 
			// ntLabel10
			// 
			this.ntLabel10.AutoSize = true;
			this.ntLabel10.BackColor = System.Drawing.Color.Transparent;
			this.ntLabel10.Font = new System.Drawing.Font("Tahoma", 18F);
			this.ntLabel10.Location = new System.Drawing.Point(339, 162);
			this.ntLabel10.Name = "ntLabel10";
			this.ntLabel10.Size = new System.Drawing.Size(111, 29);
			this.ntLabel10.TabIndex = 13;
			this.ntLabel10.Text = "Desconto";
			// 
			// ntLabel5
			// 
			this.ntLabel5.AutoSize = true;
			this.ntLabel5.BackColor = System.Drawing.Color.Transparent;
			this.ntLabel5.Font = new System.Drawing.Font("Tahoma", 18F);
			this.ntLabel5.Location = new System.Drawing.Point(518, 197);
			this.ntLabel5.Name = "ntLabel5";
			this.ntLabel5.Size = new System.Drawing.Size(30, 29);
			this.ntLabel5.TabIndex = 16;
			this.ntLabel5.Text = "+";
			// 
			// txtNomeVendedor
			// 
			this.txtNomeVendedor.Font = new System.Drawing.Font("Tahoma", 18F);
			this.txtNomeVendedor.Location = new System.Drawing.Point(402, 45);
			this.txtNomeVendedor.Name = "txtNomeVendedor";
			this.txtNomeVendedor.Size = new System.Drawing.Size(317, 36);
			this.txtNomeVendedor.TabIndex = 4;
			this.txtNomeVendedor.TabStop = false;
			this.txtNomeVendedor.TextAnterior = null;
			// 
			// txtCodVendedor
			// 
			this.txtCodVendedor.Font = new System.Drawing.Font("Tahoma", 18F);
			this.txtCodVendedor.Location = new System.Drawing.Point(360, 45);
			this.txtCodVendedor.Name = "txtCodVendedor";
			this.txtCodVendedor.Size = new System.Drawing.Size(36, 36);
			this.txtCodVendedor.TabIndex = 3;
			this.txtCodVendedor.TabStop = false;
			this.txtCodVendedor.TextAnterior = null;
			this.txtCodVendedor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCodVendedor_KeyDown);
			this.txtCodVendedor.Leave += new System.EventHandler(this.txtCodVendedor_Leave);
			// 
			// ntLabel6
			// 
			this.ntLabel6.AutoSize = true;
			this.ntLabel6.BackColor = System.Drawing.Color.Transparent;
			this.ntLabel6.Font = new System.Drawing.Font("Tahoma", 18F);
			this.ntLabel6.Location = new System.Drawing.Point(355, 13);
			this.ntLabel6.Name = "ntLabel6";
			this.ntLabel6.Size = new System.Drawing.Size(166, 29);
			this.ntLabel6.TabIndex = 2;
			this.ntLabel6.Text = "Vendedor (F5)";
			// 
			// TelaVendaComDesconto
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(13F, 29F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancelar;
			this.ClientSize = new System.Drawing.Size(725, 323);
			this.Controls.Add(this.txtNomeVendedor);
			this.Controls.Add(this.txtCodVendedor);
			this.Controls.Add(this.ntLabel6);
			this.Controls.Add(this.btnCancelar);
			this.Controls.Add(this.txtSubTotal);
			this.Controls.Add(this.ntLabel9);
			this.Controls.Add(this.txtAcrescimo);
			this.Controls.Add(this.txtDesconto);
			this.Controls.Add(this.txtUnitario);
			this.Controls.Add(this.txtQuantidade);
			this.Controls.Add(this.txtDescricao);
			this.Controls.Add(this.txtDigitacao);
			this.Controls.Add(this.lblAcrescimo);
			this.Controls.Add(this.lblDesconto);
			this.Controls.Add(this.ntLabel4);
			this.Controls.Add(this.ntLabel3);
			this.Controls.Add(this.ntLabel2);
			this.Controls.Add(this.ntLabel1);
			this.Controls.Add(this.lblSinal);
			this.Controls.Add(this.ntLabel7);
			this.Controls.Add(this.ntLabel8);
			this.Controls.Add(this.ntLabel10);
			this.Controls.Add(this.ntLabel5);
			this.EnterProximoCampo = true;
			this.Font = new System.Drawing.Font("Tahoma", 18F);
			this.Margin = new System.Windows.Forms.Padding(6);
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(741, 362);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(741, 362);
			this.Name = "TelaVendaComDesconto";
			this.SempreEditando = true;
			this.ShowInTaskbar = false;
			this.Text = "Venda de mercadoria com desconto";
			this.Load += new System.EventHandler(this.TelaVendaComDesconto_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TelaVendaComDesconto_KeyDown);
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        protected override void Dispose(bool disposing)
        {
            // Releases the component container only on an explicit dispose, then lets the base
            // form dispose itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
