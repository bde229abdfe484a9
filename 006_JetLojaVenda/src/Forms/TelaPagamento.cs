/*
 * Payment dialog for one sale: the caller assigns oVenda, which binds the grid to the sale's
 * payment list and subscribes to its PropertyChanged, so every change in the sale re-runs
 * AtualizarTela, the single routine that derives totals, change, read-only states and the
 * document-model list. The operator types a payment method code; validating it loads an
 * ItemPagamento into oPgto and suggests the remaining amount, and Enter in the paid value adds
 * that payment to the sale. When the amount paid covers the total, closing the receipt checks
 * customer and delivery data and the SAT limits, then calls FinalizarVenda, and a DialogResult of
 * Yes reports success. The fechandoCupom flag is state shared by all handlers: while it is set,
 * shortcuts are ignored and the inputs stay locked during an add or a close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NtClass.Forms;
using JetLojaVenda.Class;
using JalbeRix;
using JalbeRix.DAL;
using JalbeRix.Forms;
using JetLojaVenda.Properties;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalbeRix.ParametrosSQL;

namespace JetLojaVenda.Forms
{
    public partial class TelaPagamento : ntFormBase
    {
        private JetLojaVenda.Class.boVenda _Venda;
        /// <summary>
        /// Must be assigned before the form loads, because TelaPagamento_Load reads oVenda.CFes and
        /// AtualizarTela reads the sale's totals.
        /// </summary>
        public JetLojaVenda.Class.boVenda oVenda
        {
            get 
            { 
                return _Venda; 
            }
            set 
            {
                _Venda = value;
                // With automatic columns off, the grid shows only the three bound columns added in
                // TelaPagamento_Load.
                ntGrid1.AutoGenerateColumns = false;
                ntGrid1.DataSource = value.ListaPagamentos;
                // After this subscription, any property change raised by the sale refreshes the
                // whole screen through oVenda_PropertyChanged.
                value.PropertyChanged += new PropertyChangedEventHandler(oVenda_PropertyChanged);
                AtualizarTela();
                // AtualizarTela has just written ValorPago - Total into txtTroco, so a
                // non-negative value means the sale is already fully paid. Example: total 50 and
                // paid 60 gives 10, so the close button gets the selection.
                if (Decimal.Parse(txtTroco.Text) >= 0)
                    cmdFecharCupom.Select();
            }
        }

        /// <summary>
        /// Sets how txtDesconto and txtAcrescimo are read: as currency amounts (Valor) or as
        /// percentages (Porcentagem). SemCalculo keeps both fields hidden.
        /// </summary>
        private enum TiposCalculo
        {
            SemCalculo = 0,
            Valor = 1,
            Porcentagem = 2
        }
        
        /// <summary>
        /// Public snapshot of the total and the change, taken from the sale just before
        /// FinalizarVenda runs, so it can still be read after the dialog closes.
        /// </summary>
        public decimal ValorTotal = 0;
        public decimal ValorTroco = 0;
        /// <summary>
        /// Set while a payment is being added or the receipt is being closed. AtualizarTela then
        /// locks the code and value boxes and the close button, and TelaPagamento_KeyDown ignores
        /// keys.
        /// </summary>
        private bool fechandoCupom = false;
        
        /// <summary>
        /// Default payment method. It is prefilled into the code box at construction and again
        /// after a payment is deleted while the box is empty.
        /// </summary>
        private FormasPgto formaDin = null;
        private TiposCalculo tipoCalculo = TiposCalculo.SemCalculo;

        /// <summary>
        /// Payment being built between code validation and Enter in the value box. It is replaced
        /// with a fresh instance after each successful add, so the next method does not reuse it.
        /// </summary>
        public boVenda.ItemPagamento oPgto = new boVenda.ItemPagamento();

        public TelaPagamento()
        {
            this.InitializeComponent();
            this.SempreEditando = true;

            // Defaults to No, so closing the dialog any other way reports an unfinished sale; only
            // the success paths set Yes.
            this.DialogResult = DialogResult.No;

            // The PgtoPadrao parameter is used only when it parses as an integer; otherwise the
            // first method with TipoFormaPagamento 1 is taken, and formaDin stays null if none
            // exists.
            if (!string.IsNullOrWhiteSpace(JetLojaVenda.Class.ParametrosSQL.Pagamentos.PgtoPadrao.Valor))
            {
                int cod = 0;
                if (int.TryParse(JetLojaVenda.Class.ParametrosSQL.Pagamentos.PgtoPadrao.Valor, out cod))
                    this.formaDin = JalbeRix.DAL.daoFormasPgto.BuscaFormaPagamento(cod);
            }
            if (this.formaDin == null)
                this.formaDin = JalbeRix.DAL.daoFormasPgto.BuscaFormaPagamento().Where(pg => pg.TipoFormaPagamento == 1).FirstOrDefault(); //DINHEIRO

            if (this.formaDin != null)
            {
                // Formatted to two digits to fit the code box's MaxLength of 2. Example: method 1
                // becomes "01".
                txtCodigoMeioPagamento.Text = this.formaDin.CodForma.ToString("00");
            }
            txtCodigoMeioPagamento.Focus();
            txtCodigoMeioPagamento.SelectAll();

            // The checkbox starts from the SAT GerarDadosEntrega parameter, and
            // chkEhDelivery_CheckedChanged writes every later change back to that parameter.
            chkEhDelivery.Checked = JetLojaVenda.Class.ParametrosSQL.SAT.GerarDadosEntrega.Valor;
        }

        private void TelaPagamento_Load(object sender, EventArgs e)
        {
            // The grid does not cause validation, so moving focus into it does not fire the code
            // box's Validating and its payment lookup.
            ntGrid1.CausesValidation = false;
            // Columns are bound through DataPropertyName to ItemPagamento properties, and their
            // Name values serve as the keys used in the lines below.
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = "Código", DataPropertyName = "CodigoMeioPagamento" });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = "Forma de Pagamento", DataPropertyName = "NomeMeioPagamento" });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = "Valor", DataPropertyName = "ValorPago"});
            ntGrid1.ReadOnly = true;
            ntGrid1.AutoGenerateColumns = false;
            // The "N" format with pt-BR number rules shows 1234.5 as "1.234,50".
            ntGrid1.Columns["Valor"].DefaultCellStyle.FormatProvider = CultureInfo.GetCultureInfo("Pt-BR").NumberFormat;
            ntGrid1.Columns["Valor"].DefaultCellStyle.Format = "N";
            ntGrid1.Columns["Valor"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            ntGrid1.Columns["Forma de Pagamento"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            
            foreach (CodigoModeloDocumento cod in this.oVenda.CFes)
            {
                cmbCFe.Items.Add(cod);            
            }

            try
            {
                // Preselects the configured SelectedCFe by matching its display text. If the cast
                // or the lookup throws, the first entry is used instead.
                cmbCFe.SelectedIndex = cmbCFe.FindStringExact(
                    ((CodigoModeloDocumento)JetLojaVenda.Class.ParametrosSQL.Impressora.SelectedCFe.Valor).ToString());
            }
            catch (Exception) 
            {
                cmbCFe.SelectedIndex = 0;            
            }

            // With a single model there is nothing to choose, so the selector is hidden, and
            // AtualizarTela then skips its list adjustments because they only run when the combo
            // is visible.
            if (this.oVenda.CFes.Count == 1)
            {
                this.lblCfe.Visible = false;
                this.cmbCFe.Visible = false;
            }

            AtualizarTela();
        }

        private void TelaPagamento_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys are ignored while a payment or a close is in progress, so no second finish can
            // start.
            if (fechandoCupom)
                return;

            // The code is cleared before moving focus to txtDesconto, so that if leaving the code
            // box validates it, the empty-text branch runs instead of a payment lookup; the code
            // is put back afterwards.
            string currentPgtoCod = txtCodigoMeioPagamento.Text;
            if (e.KeyCode == Keys.Right && e.Control)
            {
                //Modo Valor
                txtCodigoMeioPagamento.Text = "";
                // Ctrl+Right switches to amount mode, and AtualizarTela then shows both fields
                // with R$ labels.
                tipoCalculo = TiposCalculo.Valor;
                AtualizarTela();
                txtDesconto.Select();
                txtDesconto.SelectAll();
                txtCodigoMeioPagamento.Text = currentPgtoCod;
            }

            if (e.KeyCode == Keys.Left && e.Control)
            {
                //Modo Porcentagem
                txtCodigoMeioPagamento.Text = "";
                // Ctrl+Left switches to percentage mode, and both fields show the sale's
                // percentage values.
                tipoCalculo = TiposCalculo.Porcentagem;
                AtualizarTela();
                txtDesconto.Select();
                txtDesconto.SelectAll();
                txtCodigoMeioPagamento.Text = currentPgtoCod;
            }

            // The E key is swallowed so it is not typed, and it puts focus on the last payment row
            // so Delete in ntGrid1_KeyDown can cancel it.
            if (e.KeyCode == Keys.E)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                if (ntGrid1.Rows.Count >= 1)
                {
                    // GetLastRow with DataGridViewElementStates.None gives the index of the last
                    // row whatever its state.
                    ntGrid1.Rows[ntGrid1.Rows.GetLastRow(DataGridViewElementStates.None)].Selected = true;
                    ntGrid1.CurrentCell = ntGrid1[0, ntGrid1.Rows[ntGrid1.Rows.GetLastRow(DataGridViewElementStates.None)].Index];
                    ntGrid1.Focus();
                    ntGrid1.Refresh();
                }
            }

            if (e.KeyCode == Keys.F5)
            {
                // F5 cycles through the models and wraps around. Example: with 3 items, index 2
                // goes back to 0.
                if (this.cmbCFe.Items.Count > 1)
                {
                    if (this.cmbCFe.SelectedIndex == this.cmbCFe.Items.Count - 1)
                        this.cmbCFe.SelectedIndex = 0;
                    else
                        this.cmbCFe.SelectedIndex++;
                }
            }

            if(e.KeyCode == Keys.F6)
            {
                telaCadastroCliente();
            }            

            // When the sale treats the key as a quick-finish key, the screen is refreshed, the
            // totals are captured and the sale is finished with the currently selected model.
            if (this.oVenda.FinalizarVenda_TeclaRapida(e))
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                AtualizarTela();
                ValorTotal = this.oVenda.Total;
                ValorTroco = this.oVenda.ValorPago - this.oVenda.Total;
                if (this.oVenda.FinalizarVenda(modeloCupom()))
                {
                        // Only success sets Yes and closes; a failed finish leaves the dialog
                        // open.
                        this.DialogResult = DialogResult.Yes;
                        this.Close();
                }
            }

        }

        private void TelaPagamento_Shown(object sender, EventArgs e)
        {
            // With multi-card TEF, a customer with no code, CPF/CNPJ or name is asked for when the
            // form appears. cmdFecharCupom_Click skips this prompt in the same TEF case.
            if (oVenda.TEF != null && oVenda.TEF.PermiteMultiCartoes)
            {
                if (string.IsNullOrWhiteSpace(oVenda.oDadosCliente.Codigo) 
                  && string.IsNullOrWhiteSpace(oVenda.oDadosCliente.CpfCnpj) 
                  && string.IsNullOrWhiteSpace(oVenda.oDadosCliente.Nome))
                    {
                        telaCadastroCliente();
                    }
            }
        }

        void oVenda_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            AtualizarTela();
        }

        /// <summary>
        /// Rebuilds all derived display state from oVenda. Most handlers call it after they change
        /// the sale, and it also runs on every PropertyChanged raised by the sale.
        /// </summary>
        private void AtualizarTela()
        {
            txtTotalAPagar.Text = this.oVenda.Total.ToString();
            // A discount or surcharge that already exists forces amount mode so the values are
            // visible. A mode chosen earlier is kept.
            if (this.oVenda.Desconto != 0 || this.oVenda.Acrescimo != 0)
            {
                if (tipoCalculo == TiposCalculo.SemCalculo)
                {
                    tipoCalculo = TiposCalculo.Valor;
                }
            }

            chkExtratoResumido.Checked = this.oVenda.ExtratoResumido;
            
            // tipoCalculo is never set back to SemCalculo, so once the fields are shown they stay
            // visible.
            if (tipoCalculo != TiposCalculo.SemCalculo)
            {
                lblAcrescimo.Visible = true;
                lblDesconto.Visible = true;
                txtAcrescimo.Visible = true;
                txtDesconto.Visible = true;
                if (tipoCalculo == TiposCalculo.Valor)
                {
                    lblAcrescimo.Text = "Acréscimo R$";
                    lblDesconto.Text = "Desconto R$";
                    txtDesconto.Text = this.oVenda.Desconto.ToString();
                    txtAcrescimo.Text = this.oVenda.Acrescimo.ToString();
                }
                else
                {
                    lblAcrescimo.Text = "Acréscimo  %";
                    lblDesconto.Text = "Desconto  %";
                    txtDesconto.Text = this.oVenda.DescontoPorcentagem.ToString();
                    txtAcrescimo.Text = this.oVenda.AcrescimoPorcentagem.ToString();
                }
            }

            // A negative tip rate turns the tip feature off, and all three tip controls are
            // hidden.
            if (this.oVenda.gorjeta.Taxa < 0)
            {
                txtValorGorjeta.Visible = false;
                lblGorjeta.Visible = false;
                cmdGorjeta.Visible = false;
            }
            else
            {
                this.txtValorGorjeta.Text = this.oVenda.gorjeta.Valor.ToString();
                // In automatic mode the button shows "X" and the value box is disabled; clicking
                // the button switches to manual entry.
                if (oVenda.gorjeta.CalculoAutomatico)
                {
                    cmdGorjeta.Text = "X";
                    cmdGorjeta.Image = null;
                    txtValorGorjeta.Enabled = false;
                    toolTip1.SetToolTip(cmdGorjeta, "Definir gorjeta manualmente");
                }
                else
                {
                    cmdGorjeta.Text = "";
                    cmdGorjeta.Image = Resources.calcula;
                    txtValorGorjeta.Enabled = true;
                    toolTip1.SetToolTip(cmdGorjeta, "Calcular " + oVenda.gorjeta.Taxa.ToString() + "%");
                }
            }

            // A negative value is the amount still owed and is drawn in DarkRed. Example: total
            // 100 and paid 30 shows -70.
            txtTroco.Text = (this.oVenda.ValorPago - this.oVenda.Total).ToString();
            // Once paid covers the total, or while closing, no further payment can be entered, and
            // the code and name are cleared so nothing is left pending.
            txtCodigoMeioPagamento.ReadOnly = (this.oVenda.ValorPago - this.oVenda.Total) >= 0 || fechandoCupom;
            if (txtCodigoMeioPagamento.ReadOnly)
            {
                txtCodigoMeioPagamento.Text = String.Empty;
                txtNomeMeioPagamento.Text = String.Empty;
            }
            txtValorPago.ReadOnly = txtCodigoMeioPagamento.ReadOnly;
            // Example: total 100 and paid 100 gives 0 <= 0, so the button is enabled unless a
            // close is already running.
            cmdFecharCupom.Enabled = this.oVenda.Total - this.oVenda.ValorPago <= 0 && !fechandoCupom;

            if (this.cmbCFe.Visible)
            {
                // With multi-card TEF, once any card payment exists the model choice is narrowed.
                // If NotaConsumidor is selected, only it remains; otherwise NotaConsumidor is
                // removed. With no card payment, every missing model is appended again.
                if (oVenda.TEF != null && oVenda.TEF.PermiteMultiCartoes)
                {
                    bool isCartao = this.oVenda.ListaPagamentos.Where(p =>
                        p.Tef).Count() > 0;
                    
                    if(isCartao)
                    {
                        CodigoModeloDocumento selecionadoAtualmente;
                        try
                        {
                            selecionadoAtualmente = (CodigoModeloDocumento)cmbCFe.SelectedItem;
                        }
                        catch (Exception) 
                        {
                            selecionadoAtualmente = CodigoModeloDocumento.SAT;                        
                        }

                        if (selecionadoAtualmente == CodigoModeloDocumento.NotaConsumidor)
                        {
                            foreach (CodigoModeloDocumento cod in oVenda.CFes)
                                if (cod != CodigoModeloDocumento.NotaConsumidor)
                                    this.cmbCFe.Items.Remove(cod);
                        }
                        else
                            this.cmbCFe.Items.Remove(CodigoModeloDocumento.NotaConsumidor); //remove NFe da lista de seleção se for cartão
                    }
                    else
                    {
                        foreach (CodigoModeloDocumento cod in oVenda.CFes)
                        {
                            if (this.cmbCFe.Items.IndexOf(cod) < 0)
                                this.cmbCFe.Items.Add(cod);
                        }
                    }
                
                }
            }
        }

        /// <summary>
        /// Entering the code box when the sale is already fully paid sends focus to the close
        /// button instead.
        /// </summary>
        private void txtCodigoMeioPagamento_Enter(object sender, EventArgs e)
        {
            if (oVenda != null)
                if (this.oVenda.ValorPago - this.oVenda.Total >= 0)
                {
                    cmdFecharCupom.Focus();
                    AtualizarTela();
                }
        }

        private void txtCodigoMeioPagamento_KeyDown(object sender, KeyEventArgs e)
        {
            // F11 opens the payment method search. A confirmed choice fills the code and unlocks
            // the value box, whose focus change validates the code.
            if (e.KeyCode == Keys.F11)
            {
                BuscaFormaPagamento frm = new BuscaFormaPagamento();
                frm.Owner = this;
                frm.StartPosition = FormStartPosition.CenterParent;
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    txtCodigoMeioPagamento.Text = frm.CodigoSelecionado;
                    txtValorPago.ReadOnly = false;
                    txtValorPago.Focus();
                }

                frm.Close();
            }
        }

        /// <summary>
        /// A right click gives focus to the box and then acts exactly like F11.
        /// </summary>
        private void txtCodigoMeioPagamento_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ((Control)sender).Focus();
                txtCodigoMeioPagamento_KeyDown(sender, new KeyEventArgs(Keys.F11));
            }
        }

        private void txtCodigoMeioPagamento_Validating(object sender, CancelEventArgs e)
        {
            // An empty code clears and locks the value box, so no amount can be entered without a
            // method.
            if (txtCodigoMeioPagamento.Text == "")
            {
                txtValorPago.Text = string.Empty;
                txtValorPago.ReadOnly = true;
            }
            else
            {
                try
                {
                    // A non-numeric code, or a null returned by getFormaPagamento (the next line
                    // then dereferences it), ends in the catch. The catch shows a message and
                    // cancels validation so focus stays in the code box.
                    oPgto = getFormaPagamento(Convert.ToInt32(txtCodigoMeioPagamento.Text.Trim()));   
                    
                    txtNomeMeioPagamento.Text = oPgto.NomeMeioPagamento;
                    // Exchange-type methods are added right away with false as the second
                    // argument, then TelaTroca edits the exchange. Afterwards the inputs are reset
                    // and VerificarTrocas runs before the paid state is checked.
                    if (oPgto.Troca)
                    {
                        if (oVenda.AdicionarPagamento(oPgto, false))
                        {
                            oPgto = new Class.boVenda.ItemPagamento();
                        }
                        TelaTroca frmTroca = new TelaTroca(oVenda);
                        frmTroca.ShowDialog();
                        ntGrid1.Refresh();
                        txtCodigoMeioPagamento.Text = "";
                        txtCodigoMeioPagamento.Select();
                        txtValorPago.Text = "0";
                        txtValorPago.ReadOnly = true;
                        txtNomeMeioPagamento.Text = "";
                        oVenda.VerificarTrocas();
                        if (oVenda.ValorPago - oVenda.Total >= 0)
                        {
                            cmdFecharCupom.Select();
                            AtualizarTela();
                        }
                    }
                    else
                    {
                        // Suggests the remaining balance. Example: total 80 with 30 already paid
                        // suggests 50.
                        decimal valorsugerido = oVenda.Total - oVenda.ListaPagamentos.Sum(p => p.ValorPago);
                        txtValorPago.Text = valorsugerido.ToString();
                        txtValorPago.ReadOnly = false;
                        txtValorPago.SelectAll();
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Forma de Pagamento inválida");
                    txtValorPago.ReadOnly = true;
                    txtNomeMeioPagamento.Text = "";
                    txtCodigoMeioPagamento.SelectAll();
                    e.Cancel = true;            
                }
            }

        }

        private void txtValorPago_NtKeyDown(object sender, ntClass.Controls.ntKeyDownEvent e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;

                    // The prompt character is a space, so removing spaces from the display string
                    // leaves only the digits and the separator, which are parsed with the current
                    // culture.
                    string valor = txtValorPago.MaskedTextProvider.ToDisplayString().Replace(" ", "");
                    oPgto.ValorPago = decimal.Parse(valor);

                    CodigoModeloDocumento ModeloDocumento;
                    ModeloDocumento = modeloCupom();

                    // For SAT, each single payment is capped by ValorMaximoPagamento. Returning
                    // here keeps the form editable and leaves fechandoCupom unset.
                    if (ModeloDocumento == CodigoModeloDocumento.SAT)
                    {
                        ParametroSQL_decimal ValorMaximoPagamento = JetLojaVenda.Class.ParametrosSQL.Venda.ValorMaximoPagamento;
                        if (oPgto.ValorPago > ValorMaximoPagamento.Valor)
                        {
                            MessageBox.Show("Valor máximo para forma de pagamento em cupons SAT: " +
                                ValorMaximoPagamento.Valor.ToString("C"));
                            return;
                        }
                    }

                    // The flag is set and the screen refreshed before AdicionarPagamento, so the
                    // inputs and the close button are locked while the add runs.
                    fechandoCupom = true;

                    AtualizarTela();

                    // The second argument is true for every model except NotaConsumidor.
                    bool resultado = oVenda.AdicionarPagamento(oPgto,
                        modeloCupom() != CodigoModeloDocumento.NotaConsumidor);
          
                    fechandoCupom = false;
                    if (resultado)
                    {
                        // With multi-card TEF, a card payment that completes the total closes the
                        // receipt at once.
                        if (this.oVenda.TEF != null && this.oVenda.TEF.PermiteMultiCartoes && oPgto.Tef)
                        {
                            if (this.oVenda.ValorPago >= this.oVenda.Total)
                            {
                                cmdFecharCupom_Click(sender, e);
                                return;
                            }
                        }

                        // The next method starts from a fresh ItemPagamento, and the screen
                        // returns to code entry, or to the close button when the sale is fully
                        // paid.
                        oPgto = new boVenda.ItemPagamento();
                        txtCodigoMeioPagamento.Focus();
                        txtCodigoMeioPagamento.SelectAll();
                        txtValorPago.Text = "0";
                        txtValorPago.ReadOnly = true;
                        txtCodigoMeioPagamento.Text = "";
                        txtNomeMeioPagamento.Text = "";
                        AtualizarTela();
                        if (this.oVenda.ValorPago - this.oVenda.Total >= 0)
                        {
                            cmdFecharCupom.Focus();
                        }
                        else
                            txtCodigoMeioPagamento.Focus();
                    }
                    else
                    {
                        // A rejected payment keeps oPgto and reopens the value box for another
                        // attempt.
                        AtualizarTela();
                        txtValorPago.ReadOnly = false;
                        txtValorPago.Focus();
                        txtValorPago.SelectAll();
                        return;
                    }

                }
                catch (Exception)
                {
                    // Any exception, such as a parse failure or an error thrown while adding,
                    // shows this message and clears the flag so the inputs unlock again.
                    MessageBox.Show("Meio de Pagamento não aceito");
                    fechandoCupom = false;
                    AtualizarTela();
                    txtValorPago.ReadOnly = false;
                    txtValorPago.Focus();
                    txtValorPago.SelectAll();
                    e.Handled = true;
                }
                
            }
        }

        private void ntGrid1_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete cancels the selected payment, then AtualizarTela decides whether the code box
            // is editable again; if it is and empty, the default method is prefilled.
            if (e.KeyCode == Keys.Delete)
            {
                e.Handled = true;
                if (ntGrid1.SelectedRows.Count >= 1)
                    oVenda.CancelarPagamento((JetLojaVenda.Class.boVenda.ItemPagamento)ntGrid1.SelectedRows[0].DataBoundItem);
    
                AtualizarTela();
                txtCodigoMeioPagamento.Focus();
                if (!txtCodigoMeioPagamento.ReadOnly && string.IsNullOrWhiteSpace(txtCodigoMeioPagamento.Text))
                {
                    if (this.formaDin != null)
                    {
                        txtCodigoMeioPagamento.Text = this.formaDin.CodForma.ToString("00");
                    }
                    txtCodigoMeioPagamento.Focus();
                    txtCodigoMeioPagamento.SelectAll();
                }
            }
            // Enter in the grid hands control back to code entry.
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                txtCodigoMeioPagamento.Focus();
                AtualizarTela();
            }
        }

        /// <summary>
        /// Only when delivery is checked: a customer must be attached, and Endereco, Num_Endereco,
        /// Bairro, Cidade and Estado must all be non-blank. Every missing field is listed in one
        /// message and the method returns false.
        /// </summary>
        public bool verificarEnderecoCorretoParaDelivery()
        {
            if (chkEhDelivery.Checked)
            {
                if (oVenda.oDadosCliente.OCliente == null)
                {
                    string msg = string.Format("Para vendas de delivery o cliente deve ser informado");

                    MessageBox.Show(msg, "Atenção", MessageBoxButtons.OK);
                    return false;
                }
                else
                {
                    string msg = "";
                    if (string.IsNullOrWhiteSpace(oVenda.oDadosCliente.OCliente.Endereco))
                        msg += "-> Logradouro" + Environment.NewLine;
                    if (string.IsNullOrWhiteSpace(oVenda.oDadosCliente.OCliente.Num_Endereco))
                        msg += "-> Numero" + Environment.NewLine;
                    if (string.IsNullOrWhiteSpace(oVenda.oDadosCliente.OCliente.Bairro))
                        msg += "-> Bairro" + Environment.NewLine;
                    if (string.IsNullOrWhiteSpace(oVenda.oDadosCliente.OCliente.Cidade))
                        msg += "-> Cidade" + Environment.NewLine;
                    if (string.IsNullOrWhiteSpace(oVenda.oDadosCliente.OCliente.Estado))
                        msg += "-> Estado" + Environment.NewLine;

                    if (!string.IsNullOrWhiteSpace(msg))
                    {
                        string txtmsg = string.Format("Dados de entrega incompletos para venda de delivery. Dados faltando: {0}{1}", 
                            Environment.NewLine,
                            msg);

                        MessageBox.Show(txtmsg, "Dados incompletos", MessageBoxButtons.OK);
                        return false;
                    }
                    else
                        return true;
                }

            }
            else //se não é delivery, sempre retorna true
            {
                return true;
            }
        }
        
        private void cmdFecharCupom_Click(object sender, EventArgs e)
        {
            // The flag, the disabled button and DoEvents let the screen repaint in its locked
            // state before any dialog or long finish runs.
            fechandoCupom = true;
            cmdFecharCupom.Enabled = false;
            Application.DoEvents();
            // The customer search opens only when code, CPF/CNPJ and name are all blank and
            // multi-card TEF is off (that case is handled in TelaPagamento_Shown). Cancelling the
            // search aborts the close.
            if (string.IsNullOrWhiteSpace(oVenda.oDadosCliente.Codigo))
                if (string.IsNullOrWhiteSpace(oVenda.oDadosCliente.CpfCnpj))
                    if (string.IsNullOrWhiteSpace(oVenda.oDadosCliente.Nome))
                        if (oVenda.TEF == null || !oVenda.TEF.PermiteMultiCartoes)
                            if (!telaCadastroCliente())
                            {
                                fechandoCupom = false;
                                AtualizarTela();
                                return;
                            }
            
            // An invalid delivery address unlocks the screen and leaves the dialog open for
            // correction.
            if (!verificarEnderecoCorretoParaDelivery()) //se delivery configurado, verificar o endereço do cliente
            {
                fechandoCupom = false;
                AtualizarTela();
            }
            else
            {
                ValorTotal = this.oVenda.Total;
                ValorTroco = this.oVenda.ValorPago - this.oVenda.Total;


                // When the promotional message has an observation, the typed text is stored in
                // CampoOBS before finishing.
                if (oVenda.mensagemPromocional.temOBS())
                {
                    TelaOBS telaOBS = new TelaOBS();
                    telaOBS.ShowDialog();

                    oVenda.mensagemPromocional.CampoOBS = telaOBS.textoobs;
                }

                CodigoModeloDocumento ModeloDocumento;

                ModeloDocumento = modeloCupom();
                    
                // For SAT, the whole receipt is capped by ValorMaximoVendaCFeSat. Unlike the
                // per-payment cap, going over it closes the dialog with No.
                if (ModeloDocumento == CodigoModeloDocumento.SAT)
                {
                    ParametroSQL_decimal ValorMaximoVendaCFeSat = JetLojaVenda.Class.ParametrosSQL.Venda.ValorMaximoVendaCFeSat;
                    if (oVenda.Total > ValorMaximoVendaCFeSat.Valor)
                    {
                        MessageBox.Show("O valor máximo de um cupom SAT é de: " +
                            ValorMaximoVendaCFeSat.Valor.ToString("C"));
                        this.DialogResult = DialogResult.No;
                        this.Close();
                        return;
                    }
                }
                
                if (this.oVenda.FinalizarVenda(ModeloDocumento))
                {
                    this.DialogResult = DialogResult.Yes;
                    this.Close();
                }
                else
                {
                    // On failure the screen unlocks and focus goes to the close button if it is
                    // still enabled, or to the code box otherwise.
                    fechandoCupom = false;
                    AtualizarTela();
                    ntGrid1.Refresh();
                    if(cmdFecharCupom.Enabled)
                        cmdFecharCupom.Focus();
                    else
                    {
                        txtCodigoMeioPagamento.Focus();
                        txtCodigoMeioPagamento.SelectAll();
                    }
                }
            }
        }

        private CodigoModeloDocumento modeloCupom()
        {
            CodigoModeloDocumento ModeloDocumento;
            try
            {
                // Unboxing a null SelectedItem throws, so with nothing selected the model falls
                // back to SAT.
                ModeloDocumento = (CodigoModeloDocumento)cmbCFe.SelectedItem;
            }
            catch (Exception)
            {
                ModeloDocumento = CodigoModeloDocumento.SAT;                        
            }
            return ModeloDocumento;
        }
                
        private bool telaCadastroCliente()
        {
            //Abrir tela buscar cliente
            BuscaCliente frm = new BuscaCliente();
            frm.oVenda = this.oVenda;
            frm.StartPosition = FormStartPosition.CenterParent;
            frm.ShowDialog();

            // Only a Cancel result counts as refusal; any other way of closing the search counts
            // as success.
            if (frm.DialogResult == DialogResult.Cancel)
                return false;

            return true;
        }

        private boVenda.ItemPagamento getFormaPagamento(int id)
        {
            //Buscar informações paga forma de pagamento
            boVenda.ItemPagamento objCarregar = new boVenda.ItemPagamento();

            // Returns null when the method cannot be loaded; callers must handle that.
            if (!objCarregar.CarregarItemPagamento(id))
                return null;

            return objCarregar;
        }

        private void txtDesconto_Validating(object sender, CancelEventArgs e)
        {
            // Acts only when the text differs from TextAnterior. Without the
            // MOVIMENT-VENDA-DESCONTO permission the old text is restored.
            if (txtDesconto.Text != txtDesconto.TextAnterior)
            {
                if (!NtClass.Login.Permitir("MOVIMENT-VENDA-DESCONTO"))
                {
                    txtDesconto.Text = txtDesconto.TextAnterior;
                    txtCodigoMeioPagamento.Select();
                }
                else
                {
                    // The value is read in the current mode: amount mode sets Desconto and
                    // percentage mode sets DescontoPorcentagem.
                    if (tipoCalculo == TiposCalculo.Valor)
                    {
                        oVenda.Desconto = decimal.Parse(txtDesconto.Text);
                    }
                    else
                    {
                        oVenda.DescontoPorcentagem = decimal.Parse(txtDesconto.Text);
                    }
                    AtualizarTela();
                }
            }
        }

        private void txtAcrescimo_Validating(object sender, CancelEventArgs e)
        {
            // Same flow as the discount field, read in the current mode, but with no permission
            // check.
            if (txtAcrescimo.Text != txtAcrescimo.TextAnterior)
            {
                if (tipoCalculo == TiposCalculo.Valor)
                {
                    oVenda.Acrescimo = decimal.Parse(txtAcrescimo.Text);
                }
                else
                {
                    oVenda.AcrescimoPorcentagem = decimal.Parse(txtAcrescimo.Text);
                }
                AtualizarTela();
            }
        }

        private void chkExtratoResumido_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox is copied straight to the sale, whose ExtratoResumido AtualizarTela
            // reads back on every refresh.
            oVenda.ExtratoResumido = chkExtratoResumido.Checked;
        }

        private void chkEhDelivery_CheckedChanged(object sender, EventArgs e)
        {
            // Writes directly to the shared SAT parameter, so the choice also sets the initial
            // state of later payment screens.
            JetLojaVenda.Class.ParametrosSQL.SAT.GerarDadosEntrega.Valor = chkEhDelivery.Checked;
        }

        private void cmbCFe_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter leaves the combo for the close button when the sale is fully paid, or for the
            // code box otherwise.
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                if ((this.oVenda.ValorPago - this.oVenda.Total) >= 0)
                {
                    cmdFecharCupom.Select();
                    cmdFecharCupom.Focus();
                }
                else
                {
                    txtCodigoMeioPagamento.Select();
                    txtCodigoMeioPagamento.Focus();
                }
            }
        }

        private void cmdGorjeta_Click(object sender, EventArgs e)
        {
            // Toggles the tip mode. Switching to manual resets the tip to 0, then RecalcularTotal
            // updates the total before the refresh.
            if (oVenda.gorjeta.CalculoAutomatico)
            {
                oVenda.gorjeta.CalculoAutomatico = false;
                oVenda.gorjeta.Valor = 0;
            }
            else
            {
                oVenda.gorjeta.CalculoAutomatico = true;
            }

            oVenda.RecalcularTotal();

            AtualizarTela();

            // In manual mode focus goes to the tip value and the value box is locked. Otherwise
            // focus goes back to code entry if it is open, or to the close button.
            if (!oVenda.gorjeta.CalculoAutomatico)
            {
                txtValorPago.Text = "0";
                txtValorPago.ReadOnly = true;
                txtValorGorjeta.Focus();
                txtValorGorjeta.SelectAll();
            }
            else if (!txtCodigoMeioPagamento.ReadOnly)
            {
                txtCodigoMeioPagamento.Focus();
                txtValorPago.Text = "0";
                txtValorPago.ReadOnly = true;
            }
            else
            {
                cmdFecharCupom.Focus();
            }
        }

        private void txtValorGorjeta_Validating(object sender, CancelEventArgs e)
        {
            // Only a manual tip is read from the box and put into the total; an automatic tip is
            // left as the sale computed it.
            if (!oVenda.gorjeta.CalculoAutomatico)
            {
                oVenda.gorjeta.Valor = txtValorGorjeta.getValor();
                oVenda.RecalcularTotal();
            }
            AtualizarTela();
        }

        private void txtValorGorjeta_MouseUp(object sender, MouseEventArgs e)
        {

        }
        

    }
}
