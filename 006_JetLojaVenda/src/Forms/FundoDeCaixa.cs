/*
 * Records a cash withdrawal (Sangria) or a cash supply (Suprimento), chosen once in the
 * constructor, and lists that day's entries of the same kind. The constructor sets Tipo and the
 * captions, Load builds the grid columns and fills the grid, and Shown closes the form if the
 * login check fails. Validating the payment-method code decides whether the value and OBS fields
 * can be edited. Confirming checks the permission, inserts through daoFundoDeCaixa and, if a
 * non-fiscal printer is available, prints a receipt before the form closes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using JetLojaVenda.Class;
using JalbeRix.DAL;
using JalbeRix;
using ImpressaoNaoFiscal.Infra;
using ParametrosSQL = JetLojaVenda.Class.ParametrosSQL;

namespace JetLojaVenda.Forms {
    public partial class FundoDeCaixa : NtClass.Forms.ntFormBase {

        /// <summary>
        /// The receipt heading prints Tipo.ToString(), so renaming these members changes the
        /// printed text.
        /// </summary>
        public enum FundoCaixa {
            Sangria = 1, Suprimento = 2
        }

        /// <summary>
        /// Set only in the constructor; it picks the captions, the list and insert calls, and the
        /// permission key.
        /// </summary>
        FundoCaixa Tipo;

        #region Construtor
        /// <summary>
        /// Operator and shift come from boVenda.Login and are only displayed here; the insert reads
        /// them again from Login.
        /// </summary>
        public FundoDeCaixa(FundoCaixa fc) {
            InitializeComponent();
            Tipo = fc;
            this.txtOperador.Text = boVenda.Login.Operador;
            this.txtTurno.Text = boVenda.Login.Turno.ToString();

            if (fc == FundoCaixa.Sangria) {
                this.Text = "Retirada de Caixa";
                this.tabPage1.Text = "Nova Retirada do Caixa";
                this.tabPage2.Text = "Retiradas Efetuadas Hoje";
                lblFormaDePgto.Text = "Retirada de Caixa em:";
            }
            else {
                this.Text = "Suprimento";
                this.tabPage1.Text = "Novo Suprimento";
                this.tabPage2.Text = "Suprimentos Efetuados Hoje";
                lblFormaDePgto.Text = "Suprimento em:";
            }
        }
        #endregion

        #region void FundoDeCaixa_Load
        private void FundoDeCaixa_Load(object sender, EventArgs e) {
            // Each DataPropertyName must match a property of the objects returned by
            // ListarSangria/ListarSuprimento. AutoGenerateColumns is turned off before
            // AtualizarGrid assigns a DataSource, so only these five columns appear.
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = "Forma Pgto", DataPropertyName = "DescForma" });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = "Valor", DataPropertyName = "Valor" });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = "Obs", DataPropertyName = "obs" });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = "Operador", DataPropertyName = "operator" });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn() { Name = "Turno", DataPropertyName = "id_turno" });
            ntGrid1.ReadOnly = true;
            ntGrid1.AutoGenerateColumns = false;
            // The reference movement date shown here can differ from today; cmdOK compares the two
            // to decide whether to print an extra line.
            txtData.Value = boVenda.Login.DtRef_Movimento();
            AtualizarGrid();
        }
        #endregion

        /// <summary>
        /// The list is filtered by DateTime.Now.Date, not by the reference date in txtData.
        /// </summary>
        private void AtualizarGrid() {
            if (Tipo == FundoCaixa.Sangria)
                ntGrid1.DataSource = daoFundoDeCaixa.ListarSangria(DateTime.Now.Date);
            else
                ntGrid1.DataSource = daoFundoDeCaixa.ListarSuprimento(DateTime.Now.Date);
        }

        #region void FundoDeCaixa_Shown(object sender, EventArgs e)
        private void FundoDeCaixa_Shown(object sender, EventArgs e) {
            // Shown runs after Load, so the grid is already filled when a failed login check
            // closes the form.
            if (!boVenda.Login.VerificarLogin()) {
                Close();
                return;
            }
            else {
                this.txtCodigoMeioPagamento.Focus();
                this.txtCodigoMeioPagamento.Select();
            }
        }
        #endregion

        #region void txtCodigoMeioPagamento_KeyDown(object sender, KeyEventArgs e)
        private void txtCodigoMeioPagamento_KeyDown(object sender, KeyEventArgs e) {
            // F11 opens the payment-method search. On OK it writes the code and moves focus away,
            // which raises Validating on the code field and fills the description.
            if (e.KeyCode == Keys.F11) {
                JalbeRix.Forms.BuscaFormaPagamento f = new JalbeRix.Forms.BuscaFormaPagamento();
                f.Owner = this;
                f.StartPosition = FormStartPosition.CenterParent;
                if (f.ShowDialog() == DialogResult.OK) {
                    this.txtCodigoMeioPagamento.Text = f.CodigoSelecionado;
                    this.txtValorPago.Focus();
                }
            }
        }
        #endregion

        #region void txtCodigoMeioPagamento_MouseDown(object sender, MouseEventArgs e)
        /// <summary>
        /// A right-click takes the F11 path by building a synthetic KeyEventArgs. Focusing first
        /// puts the code field in focus before the dialog opens.
        /// </summary>
        private void txtCodigoMeioPagamento_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Right) {
                ((System.Windows.Forms.Control)sender).Focus();
                this.txtCodigoMeioPagamento_KeyDown(sender, new KeyEventArgs(Keys.F11));
            }
        }
        #endregion

        #region void txtCodigoMeioPagamento_Validating(object sender, CancelEventArgs e)
        /// <summary>
        /// Value and OBS are locked and the description cleared up front, so every early return or
        /// failure leaves them locked. An empty code returns without cancelling, so the user can
        /// leave the field with nothing entered.
        /// </summary>
        private void txtCodigoMeioPagamento_Validating(object sender, CancelEventArgs e) {
            txtValorPago.ReadOnly = true;
            txtOBS.ReadOnly = true;
            this.txtNomeMeioPagamento.Text = "";
            if (this.txtCodigoMeioPagamento.Text == "")
                return;

            try {
                // The code has at most two characters. Non-numeric text such as "ab" makes
                // Convert.ToInt32 throw, and any exception from the parse or the lookup ends in
                // the catch below.
                JalbeRix.FormasPgto f = JalbeRix.DAL.daoFormasPgto.BuscaFormaPagamento(Convert.ToInt32(this.txtCodigoMeioPagamento.Text.Trim()));
                this.txtNomeMeioPagamento.Text = f.DescForma;

                // TROCA, nao permite fazer tranferencia de troca do caixa...
                if (f.troca) {
                    MessageBox.Show("Forma de pagamento TROCA é inválida no Fundo de Caixa", "Forma de Pagamento Inválida", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.txtCodigoMeioPagamento.SelectAll();
                    // Cancelling the Validating event keeps focus in the code field until a valid
                    // method is entered.
                    e.Cancel = true;
                    return;
                }

                // Divida, nao permite fazer tranferencia de divida do caixa...
                if (f.divida) {
                    MessageBox.Show("Forma de pagamento DÍVIDA é inválida no Fundo de Caixa", "Forma de Pagamento Inválida", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.txtCodigoMeioPagamento.SelectAll();
                    e.Cancel = true;
                    return;
                }

                // These fields are unlocked only on this path, which is reached after a lookup
                // that is neither troca nor divida.
                txtValorPago.ReadOnly = false;
                txtOBS.ReadOnly = false;
            }
            catch (Exception) {
                MessageBox.Show("Forma de Pagamento inválida");
                this.txtCodigoMeioPagamento.SelectAll();
                e.Cancel = true;
            }
        }
        #endregion

        /// <summary>
        /// TryParse leaves valor at 0 when the text does not parse. Confirmation is asked only when
        /// a code is filled and the value is nonzero; a blank code closes the form at once.
        /// </summary>
        private void cmdExit_Click(object sender, EventArgs e) {
            decimal valor;
            valor = 0;
            decimal.TryParse(txtValorPago.Text, out valor);
            if (!string.IsNullOrWhiteSpace(txtCodigoMeioPagamento.Text) && valor != 0)
                if (MessageBox.Show("Deseja realmente cancelar esta operação", "Fundo de Caixa",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No) return;
            this.Close();
        }

        #region void cmdOK_Click(object sender, EventArgs e)
        private void cmdOK_Click(object sender, EventArgs e) {
            bool R = false;
            // The timestamp is taken once, so the stored record and the printed date/time match.
            DateTime d = DateTime.Now;
            int codigoPgto;
            decimal valorInformado;
            // This guard also makes the int.Parse and decimal.Parse calls below succeed on the
            // same text.
            if (!int.TryParse(this.txtCodigoMeioPagamento.Text, out codigoPgto) || !decimal.TryParse(this.txtValorPago.Text, out valorInformado)) {
                MessageBox.Show("Informe uma forma de pagamento e um valor válidos", "Fundo de Caixa", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (Tipo == FundoCaixa.Sangria) {
                // A denied permission leaves R false and shows the same message as a failed
                // insert.
                if (!NtClass.Login.Permitir("MOVIMENT-FUNDO_SANGRIA")) R = false;
                else R = daoFundoDeCaixa.InserirSangria(int.Parse(this.txtCodigoMeioPagamento.Text), this.txtNomeMeioPagamento.Text,
                                                               decimal.Parse(this.txtValorPago.Text), d, this.txtOBS.Text, boVenda.Login.Turno,
                                                               boVenda.Login.Operador, boVenda.Login.DtRef_Movimento());
            }
            else {
                if (!NtClass.Login.Permitir("MOVIMENT-FUNDO_SUPRIMENTO")) R = false;
                else R = daoFundoDeCaixa.InserirSuprimento(int.Parse(this.txtCodigoMeioPagamento.Text), this.txtNomeMeioPagamento.Text,
                                                                 decimal.Parse(this.txtValorPago.Text), d, this.txtOBS.Text, boVenda.Login.Turno,
                                                                 boVenda.Login.Operador, boVenda.Login.DtRef_Movimento());
            }

            if (!R) {
                MessageBox.Show("Não foi possivel inserir o Fundo de Caixa", "Erro no Fundo de Caixa");
                return;
            }

            #region Impressora não Fiscal
            NaoFiscalBase ImpNFiscal = null;
            // When no non-fiscal printer is returned, the form just closes. The record is already
            // inserted and no receipt is printed.
            if (!ParametrosSQL.Impressora.GetImpressoraNaoFiscal(out ImpNFiscal)) {
                this.Close(); return;
            }
            if (ImpNFiscal == null) {
                this.Close(); return;
            }

            // The value is formatted with pt-BR separators, e.g. 1234.5 prints as "1.234,50".
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.GetCultureInfo("Pt-BR");

            if (ImpNFiscal.Gaveta) ImpNFiscal.adicionarAberturaGaveta();

            daoParamGeral g = new daoParamGeral();
            g.NumeroHD = NtClass.ProtNt.dadosProtecao.NumeroHD;
            string nomeempresa = g.LerParametro("ESTABELECIMENTO.NOMEFANTASIA");
            ImpNFiscal.adicionarTextoCentralizado(nomeempresa ?? "");

            ImpNFiscal.pularLinha(1);
            ImpNFiscal.habilitarNegrito();
            ImpNFiscal.completarLinhaComCaracter('-');
            ImpNFiscal.adicionarTextoCentralizado(Tipo.ToString());
            ImpNFiscal.pularLinha(1);
            // UltimoID is padded to six digits, e.g. 42 prints as "000042", followed by the insert
            // timestamp.
            ImpNFiscal.adicionarTextoCentralizado(daoFundoDeCaixa.UltimoID.ToString("000000") + " - " + d.ToString("dd/MM/yyyy HH:mm:ss"));
            ImpNFiscal.pularLinha(1);
            // Comparing the date parts adds the reference-date line only when the movement date is
            // not the calendar day of d.
            if (d.Date.Ticks != txtData.Value.Date.Ticks) {
                ImpNFiscal.adicionarTextoCentralizado("Dt.Ref. Movimento do dia " + txtData.Value.Date.ToString("dd/MM/yyyy"));
                ImpNFiscal.pularLinha(1);
            }
            ImpNFiscal.completarLinhaComCaracter('-');
            ImpNFiscal.pularLinha(1);
            ImpNFiscal.desabilitarNegrito();
            ImpNFiscal.adicionarTexto(txtNomeMeioPagamento.Text);
            ImpNFiscal.adicionarTextoAlinhadoDireita(string.Format(ci, "{0:###,###,##0.00}", decimal.Parse(txtValorPago.Text)));
            ImpNFiscal.pularLinha(1);
            ImpNFiscal.adicionarTexto(txtOBS.Text);
            ImpNFiscal.pularLinha(1);
            ImpNFiscal.adicionarTextoAlinhadoDireita("Operador: " + txtOperador.Text.Trim());

            ImpNFiscal.pularLinha(4);
            ImpNFiscal.completarLinhaComCaracter('-');

            // Adds the printer's configured trailing lines, if any, before the paper cut.
            if (ImpNFiscal.LinhasFinalCupom > 0) ImpNFiscal.pularLinha(ImpNFiscal.LinhasFinalCupom);
            ImpNFiscal.adicionarCortePapel();
            ImpNFiscal.imprimir();
            this.Close();
            #endregion
        }
        #endregion

        #region void tabPage2_Enter(object sender, EventArgs e)
        /// <summary>
        /// The grid is reloaded each time this tab is entered, so it shows the database as it is
        /// then rather than as it was at Load.
        /// </summary>
        private void tabPage2_Enter(object sender, EventArgs e) {
            AtualizarGrid();
        }
        #endregion

    }
}
