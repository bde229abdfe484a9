/*
 * Holds one Fornecedor record as plain settable properties, plus three collections of related
 * Compras, Fone_Fornec and Mercadoria objects. The class is partial, so other declarations can add
 * members. Apart from the constructor filling those collections, it has no logic.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class Fornecedor
    {
        /// <summary>
        /// Starts each collection as an empty HashSet, so callers can add related objects right
        /// away without a null check. A set also keeps the same object reference from being stored
        /// twice.
        /// </summary>
        public Fornecedor()
        {
            this.Compras = new HashSet<Compras>();
            this.Fone_Fornec = new HashSet<Fone_Fornec>();
            this.Mercadoria = new HashSet<Mercadoria>();
        }
    
        public string Bairro { get; set; }
        public string Cep { get; set; }
        public string Cidade { get; set; }
        public int Cod_Fornecedor { get; set; }
        public string Comp_Endereco { get; set; }
        public string Cpf_Cnpj { get; set; }
        public System.DateTime Dtmodify { get; set; }
        public string Email { get; set; }
        public string Endereco { get; set; }
        public string Estado { get; set; }
        public decimal Fisica_Juridica { get; set; }
        public string Home_Page { get; set; }
        public string Nome_Fornecedor { get; set; }
        public string Num_Endereco { get; set; }
        public string Obs { get; set; }
        public string Operator { get; set; }
        public string Representante { get; set; }
        public string Rg_Inscricao { get; set; }
        public bool Transportadora { get; set; }
    
        public virtual ICollection<Compras> Compras { get; set; }
        public virtual ICollection<Fone_Fornec> Fone_Fornec { get; set; }
        public virtual ICollection<Mercadoria> Mercadoria { get; set; }
    }
}
