/*
 * Maps spreadsheet rows onto Cliente records. The base class hands GravarRegistro a lookup of cell
 * values per field. The CPF/CNPJ decides between updating an existing client and creating a new
 * one, and daoClientes.CadastrarClienteVenda saves the result together with the phone.
 */
using System;
using System.Linq;
using JalbeRix;
using JalbeRix.DAL;
using NtClass.Code;

namespace ImportarExcel{
    /// <summary>Importação de clientes: CPF/CNPJ já cadastrado tem o cadastro alterado (só os campos com valor), os demais são cadastrados.</summary>
    public class ClienteCfg : BaseImportarCfg{
        /// <summary>
        /// Only Nome/Razão Social is required, so rows with an empty name never reach
        /// GravarRegistro; every other field may be unmapped and then reads as an empty string.
        /// </summary>
        public ClienteCfg()
            : base("Clientes", new[] { "Nome/Razão Social", "Apelido/Fantasia", "CPF/CNPJ", "RG/IE", "E-mail", "CEP", "Endereço", "Número",
                "Complemento", "Bairro", "Cidade", "UF", "Cód. IBGE", "Telefone" }, "Nome/Razão Social"){
        }

        protected override void GravarRegistro(Func<string, string> valor){
            string cpfCnpj = Util.ChrTran(valor("CPF/CNPJ"), "/\\.,- ", "");
            Cliente cliente = null;
            // An empty CPF/CNPJ skips the search, so such rows always create a new client;
            // otherwise a returned client is reused only if its Cpf_Cnpj equals the cleaned value
            // exactly.
            if (cpfCnpj != "")
                cliente = daoClientes.BuscaPorCpfCnpj(cpfCnpj, "Imp_Excel").FirstOrDefault(c => c.Cpf_Cnpj == cpfCnpj);
            if (cliente == null){
                cliente = new Cliente();
                cliente.Dt_Cadastro = DateTime.Now.Date;
            }
            // Preencher assigns only non-empty values, so on an existing client a blank or
            // unmapped cell keeps the stored value instead of clearing it.
            Preencher(valor("Nome/Razão Social"), v => cliente.Nome_Razao = v);
            Preencher(valor("Apelido/Fantasia"), v => cliente.Apelido_Fantasia = v);
            Preencher(cpfCnpj, v => cliente.Cpf_Cnpj = v);
            Preencher(valor("RG/IE"), v => cliente.Rg_Inscricao = v);
            Preencher(valor("E-mail"), v => cliente.Email = v);
            Preencher(Util.ChrTran(valor("CEP"), "/-. ", ""), v => cliente.Cep = v);
            Preencher(valor("Endereço"), v => cliente.Endereco = v);
            Preencher(valor("Número"), v => cliente.Num_Endereco = v);
            Preencher(valor("Complemento"), v => cliente.Comp_Endereco = v);
            Preencher(valor("Bairro"), v => cliente.Bairro = v);
            Preencher(valor("Cidade"), v => cliente.Cidade = v);
            Preencher(valor("UF"), v => cliente.Estado = v.ToUpper());
            Preencher(valor("Cód. IBGE"), v => cliente.CodMunicIBGE = v);
            // A CPF/CNPJ of up to 11 characters, including an empty one, gives Fisica_Juridica 1,
            // and anything longer gives 2.
            if (cpfCnpj.Length <= 11)
                cliente.Fisica_Juridica = 1;
            else
                cliente.Fisica_Juridica = 2;
            cliente.DtModify = DateTime.Now;
            cliente.Operator = NtClass.Login.Operador;
            daoClientes.CadastrarClienteVenda(cliente, valor("Telefone"), "Imp_Excel");
        }

        private static void Preencher(string valor, Action<string> campo){
            if (valor != "") campo(valor);
        }
    }
}
