/*
 * Lets the user edit the customer of a sale through a working copy of the sale's customer data.
 * The oVenda setter must be assigned before the form is shown, because Shown calls AtualizaTela,
 * which reads the copy. The user fills the copy by typing a code or CPF/CNPJ, or by opening the
 * search dialog with F11 or a right click. Confirmar, or a successful Cadastro, starts the sale if
 * needed and writes the copy into the sale. Cancelar or Escape rebuilds the copy from the sale and
 * closes.
 */
using System;
using System.Windows.Forms;
using NtClass.Forms;

namespace JetLojaVenda.Forms
{
    public partial class BuscaCliente : ntFormBase
    {
        // Referência ao objeto de venda
        private Class.boVenda Venda;
        /// <summary>
        /// Working copy of the customer data; edits reach the sale only when it is assigned to
        /// Venda.oDadosCliente.
        /// </summary>
        private Class.boVenda.DadosCliente dadosCliente;

        /// <summary>
        /// A venda da qual será definida o cliente
        /// </summary>
        public Class.boVenda oVenda
        {
            get { return Venda; }
            set
            {
                Venda = value;
                // Clones so that editing in this form leaves the sale's own customer data
                // unchanged until the user confirms.
                dadosCliente = Venda.oDadosCliente.CloneMe(); 
            }
        }

        /// <summary>
        /// Construtor. Inicializa os componentes
        /// </summary>
        public BuscaCliente()
        {
            InitializeComponent();
        }

        private void txtCpfCnpj_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            dadosCliente.CpfCnpj = txtCpfCnpj.Text;
            // The typed text is assigned first; if the text is non-empty but CpfCnpj is still
            // empty and no code is set, the value was not accepted, so focus stays in the field.
            if (txtCpfCnpj.Text.Length != 0 && string.IsNullOrWhiteSpace(dadosCliente.CpfCnpj) &&
                string.IsNullOrWhiteSpace(dadosCliente.Codigo))
            {
                e.Cancel = true;
                // Keeps the typed text, because AtualizaTela overwrites the box with the empty
                // CpfCnpj; it is then put back and selected for correction.
                string cpf = txtCpfCnpj.Text;
                AtualizaTela();
                txtCpfCnpj.Text = cpf;
                txtCpfCnpj.SelectAll();
            }
            else
            {
                cmdConfirmar.Focus();
                AtualizaTela();
            }
        }

        private void txtCpfCnpj_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter on an empty CPF/CNPJ closes with OK without copying dadosCliente into the
                // sale, unlike cmdConfirmar.
                if (txtCpfCnpj.Text.Length == 0)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
            else
                if (e.KeyCode == Keys.F11)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                JalbeRix.Forms.BuscaClientes cs =new JalbeRix.Forms.BuscaClientes("JetLojaVenda: Pesquisa");
                cs.ShowDialog();
                if (cs.cliente != null)
                {
                    cmdConfirmar.Select();
                    // Only the customer's Id is stored, as text; AtualizaTela then shows whatever
                    // fields dadosCliente holds after that assignment.
                    dadosCliente.Codigo = cs.cliente.Id_Cliente.ToString();
                    AtualizaTela();
                }
            }
        }

        private void txtCpfCnpj_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ((Control)sender).Focus();
                // A right click focuses the box, then reuses the F11 search path with a synthetic
                // key event.
                txtCpfCnpj_KeyDown(sender, new KeyEventArgs(Keys.F11));
            }
        }

        private void txtCodigo_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            dadosCliente.Codigo = txtCodigo.Text;
            // An empty Codigo after assigning non-empty text means the code was not accepted, so
            // validation is cancelled and focus stays here.
            if (dadosCliente.Codigo.Length == 0 && txtCodigo.Text.Length != 0)
                e.Cancel = true;
            else
                cmdConfirmar.Focus();
            AtualizaTela();
        }

        private void txtCodigo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F11)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                JalbeRix.Forms.BuscaClientes cs = new JalbeRix.Forms.BuscaClientes("JetLojaVenda: Pesquisa");
                cs.ShowDialog();
                if (cs.cliente != null)
                {
                    dadosCliente.Codigo = cs.cliente.Id_Cliente.ToString();
                    AtualizaTela();
                }
            }
        }

        private void txtCodigo_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ((Control)sender).Focus();
                txtCodigo_KeyDown(sender, new KeyEventArgs(Keys.F11));
            }
        }

        private void cancelar()
        {
            // Discards edits by recloning from the sale; the sale itself is not touched.
            dadosCliente = Venda.oDadosCliente.CloneMe();
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Atualiza os campos da tela de acordo com o estado dos dados do cliente
        /// </summary>
        private void AtualizaTela()
        {
            txtCpfCnpj.Text = dadosCliente.CpfCnpj;
            txtCodigo.Text = dadosCliente.Codigo;
            txtNome.Text = dadosCliente.Nome;
            txtEndereco.Text = dadosCliente.Endereco;
            txtEmail.Text = dadosCliente.email;
            // The extra fields unlock only once a code or CPF/CNPJ is set. For example, with an
            // empty code and a filled CPF, Nome, Endereço and e-mail are all editable. Nome stays
            // read-only whenever a code is set.
            if (dadosCliente.Codigo.Length != 0 || dadosCliente.CpfCnpj.Length != 0)
            {
                txtNome.ReadOnly = dadosCliente.Codigo.Length != 0;
                txtEndereco.ReadOnly = false;
                txtEmail.ReadOnly = false;
            }
            else
            {
                txtNome.ReadOnly = true;
                txtEndereco.ReadOnly = true;
                txtEmail.ReadOnly = true;
            }
            // Financial history is offered only for a loaded customer with a non-zero Id.
            cmdFinanceiro.Enabled = (dadosCliente.OCliente != null) && (dadosCliente.OCliente.Id_Cliente != 0);
        }

        private void cmdConfirmar_Click(object sender, EventArgs e)
        {
            // Opens the sale on demand; if that fails, the form stays open and nothing is written
            // to the sale.
            if (!Venda.IsVendaAberta)
                if (!Venda.IniciarVenda())
                {
                    MessageBox.Show("Não foi possível iniciar a venda", "Erro ao abrir a venda", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return;
                }
            // Copies the text boxes into the copy here, because the boxes are not bound to
            // dadosCliente.
            dadosCliente.Nome = txtNome.Text;
            dadosCliente.Endereco = txtEndereco.Text;
            dadosCliente.email = txtEmail.Text;
            Venda.oDadosCliente = dadosCliente;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void cmdClear_Click(object sender, EventArgs e)
        {
            dadosCliente.Clear();
            AtualizaTela();
            txtCpfCnpj.Focus();
            txtCpfCnpj.SelectAll();
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            cancelar();
        }

        private void BuscaCliente_Shown(object sender, EventArgs e)
        {
            AtualizaTela();
        }

        private void BuscaCliente_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                cancelar();
        }

        private void btnCadastrar_Click(object sender, EventArgs e)
        {
            // Endereco is not copied before the registration dialog. The same dadosCliente
            // instance is passed to it, and that instance is assigned to the sale after OK.
            dadosCliente.Nome = txtNome.Text;
            dadosCliente.email = txtEmail.Text;
            CadastroCliente cd = new CadastroCliente(dadosCliente);
            if (cd.ShowDialog() == DialogResult.OK)
            {
                if (!Venda.IsVendaAberta)
                    if (!Venda.IniciarVenda())
                    {
                        MessageBox.Show("Não foi possível iniciar a venda", "Erro ao abrir a venda", MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        return;
                    }
                Venda.oDadosCliente = dadosCliente;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void cmdFinanceiro_Click(object sender, EventArgs e)
        {
            // Repeats the rule that enables cmdFinanceiro in AtualizaTela.
            if(dadosCliente.OCliente == null || dadosCliente.OCliente.Id_Cliente == 0)
                return;
            SituacaoFinanceira cd = new SituacaoFinanceira(dadosCliente.OCliente);
            cd.ShowDialog();

        }
    }
}
