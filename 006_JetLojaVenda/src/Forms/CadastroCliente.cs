/*
 * A quick customer registration form for the current sale. Labelled text boxes are stacked in a
 * two-column table and prefilled with the document, name, address and e-mail of the given
 * DadosCliente. On Gravar it validates the input, saves a new Cliente through
 * daoClientes.CadastrarClienteVenda together with the phone, and links the customer to
 * DadosCliente. It then closes with OK; any other way of closing reports Cancel.
 */
using JalbeRix;
using JalbeRix.DAL;
using JetLojaVenda.Class;
using NtClass.Code;
using NtClass.Controls;
using NtClass.Forms;
using System;
using System.Windows.Forms;

namespace JetLojaVenda.Forms
{
    /// <summary>
    /// Cadastro rápido do cliente da venda: grava o cliente (daoClientes.CadastrarClienteVenda) e o põe nos dados do
    /// cliente da venda
    /// </summary>
    public class CadastroCliente : ntFormBase
    {
        private readonly boVenda.DadosCliente dadosCliente;
        private readonly TableLayoutPanel tabela = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
        private readonly ntText txtCpfCnpj = new ntText(), txtNome = new ntText(), txtEndereco = new ntText(), txtNumero = new ntText(),
            txtComplemento = new ntText(), txtBairro = new ntText(), txtCidade = new ntText(), txtUF = new ntText(), txtCep = new ntText(),
            txtTelefone = new ntText(), txtEmail = new ntText();
        private readonly ntButton btnGravar = new ntButton { Text = "Gravar", Dock = DockStyle.Bottom };

        public CadastroCliente(boVenda.DadosCliente dadosCliente)
        {
            this.dadosCliente = dadosCliente;
            Text = "Cadastro de Cliente";
            Width = 520;
            Height = 460;
            StartPosition = FormStartPosition.CenterParent;
            SempreEditando = true;
            EnterProximoCampo = true;
            // Cancel is the default, so closing the window without saving reports Cancel to the
            // caller.
            DialogResult = DialogResult.Cancel;

            Campo("CPF/CNPJ", txtCpfCnpj, dadosCliente.CpfCnpj);
            Campo("Nome", txtNome, dadosCliente.Nome);
            Campo("Endereço", txtEndereco, dadosCliente.Endereco);
            // These fields start empty because DadosCliente supplies only document, name, address
            // and e-mail.
            Campo("Número", txtNumero, "");
            Campo("Complemento", txtComplemento, "");
            Campo("Bairro", txtBairro, "");
            Campo("Cidade", txtCidade, "");
            Campo("UF", txtUF, "");
            Campo("CEP", txtCep, "");
            Campo("Telefone", txtTelefone, "");
            Campo("E-mail", txtEmail, dadosCliente.email);
            Controls.Add(tabela);
            Controls.Add(btnGravar);
            btnGravar.Click += btnGravar_Click;
        }

        /// <summary>
        /// The table has two columns, so each label and its box form one row, and the order of the
        /// Campo calls is the order on screen. A null value is shown as an empty box.
        /// </summary>
        private void Campo(string rotulo, ntText campo, string valor)
        {
            campo.Width = 320;
            campo.Text = valor ?? "";
            tabela.Controls.Add(new ntLabel { Text = rotulo, AutoSize = true });
            tabela.Controls.Add(campo);
        }

        private void btnGravar_Click(object sender, EventArgs e)
        {
            // The document keeps only its digits and other characters, e.g. "123.456.789-09"
            // becomes "12345678909".
            string documento = Util.ChrTran(txtCpfCnpj.Text, @"/\.,- ", "");
            if (string.IsNullOrWhiteSpace(txtNome.Text))
            {
                MessageBox.Show("Informe o nome do cliente");
                txtNome.Focus();
                return;
            }
            // An empty document is accepted. Up to 11 characters is checked as a CPF padded to 11,
            // otherwise as a CNPJ padded to 14, e.g. "191" is checked as "00000000191".
            if (documento.Length > 0 && !(documento.Length <= 11 ? Validacao.IsCpf(documento.PadLeft(11, '0')) : Validacao.IsCnpj(documento.PadLeft(14, '0'))))
            {
                MessageBox.Show("CPF / CNPJ inválido");
                txtCpfCnpj.Focus();
                return;
            }

            Cliente cliente = new Cliente();
            cliente.Cpf_Cnpj = documento;
            cliente.Nome_Razao = txtNome.Text.Trim();
            cliente.Endereco = txtEndereco.Text.Trim();
            cliente.Num_Endereco = txtNumero.Text.Trim();
            cliente.Comp_Endereco = txtComplemento.Text.Trim();
            cliente.Bairro = txtBairro.Text.Trim();
            cliente.Cidade = txtCidade.Text.Trim();
            cliente.Estado = txtUF.Text.Trim().ToUpper();
            cliente.Cep = Util.ChrTran(txtCep.Text, "-. ", "");
            cliente.Email = txtEmail.Text.Trim();
            // An empty or short document counts as type 1; only more than 11 characters gives type
            // 2.
            cliente.Fisica_Juridica = documento.Length <= 11 ? 1 : 2;
            daoClientes.CadastrarClienteVenda(cliente, txtTelefone.Text.Trim(), "JetLojaVenda: Cadastro");

            // The new customer is always attached. Name, address and e-mail are copied into
            // DadosCliente only when the sale has no customer code and Id_Cliente is still 0 after
            // saving.
            dadosCliente.OCliente = cliente;
            if (string.IsNullOrWhiteSpace(dadosCliente.Codigo) && cliente.Id_Cliente == 0)
            {
                dadosCliente.Nome = cliente.Nome_Razao;
                dadosCliente.Endereco = cliente.Endereco;
                dadosCliente.email = cliente.Email;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
