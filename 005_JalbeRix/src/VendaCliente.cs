/*
 * Entity holding buyer data for a Vendas row: cpf_cnpj, name, email and address text, an optional
 * id_cliente, and a separate group of Entrega_ fields with their own document, IE, contact and
 * address values.
 */
namespace JalbeRix
{
    using System;
    
    public partial class VendaCliente
    {
        public string cpf_cnpj { get; set; }
        public string email { get; set; }
        public string Endereco { get; set; }
        /// <summary>
        /// id_cliente is optional, and nothing in this class ties it to the text fields beside it.
        /// </summary>
        public Nullable<int> id_cliente { get; set; }
        public int id_Venda { get; set; }
        public string nome_razao { get; set; }
        public string Entrega_Bairro { get; set; }
        public string Entrega_CEP { get; set; }
        public string Entrega_Cidade { get; set; }
        public string Entrega_CodMunic { get; set; }
        public string Entrega_Complemen { get; set; }
        public string Entrega_CpfCnpj { get; set; }
        public string Entrega_Email { get; set; }
        public string Entrega_IE { get; set; }
        public string Entrega_Logradouro { get; set; }
        public string Entrega_NomeRazao { get; set; }
        public string Entrega_Numero { get; set; }
        public string Entrega_Telefone { get; set; }
        public string Entrega_UF { get; set; }
    
        public virtual Vendas Vendas { get; set; }
    }
}
