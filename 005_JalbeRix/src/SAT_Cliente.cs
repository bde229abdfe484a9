/*
 * Keeps name, document, email and address text for a SAT_Pedido, linked to it through id_SAT.
 */
namespace JalbeRix
{
    using System;
    
    public partial class SAT_Cliente
    {
        public string Bairro { get; set; }
        public string Cep { get; set; }
        public string Cidade { get; set; }
        public string Comp_Endereco { get; set; }
        public string cpf_cnpj { get; set; }
        public string email { get; set; }
        public string Endereco { get; set; }
        public string Estado { get; set; }
        /// <summary>
        /// Nullable, so a row can be saved with no id_cliente while still holding its own name,
        /// document and address text.
        /// </summary>
        public Nullable<int> id_cliente { get; set; }
        public int id_SAT { get; set; }
        public string nome_razao { get; set; }
        public string Num_Endereco { get; set; }
    
        public virtual SAT_Pedido SAT_Pedido { get; set; }
    }
}
