/*
 * Holds one Intermediador record, including its CNPJ_Intermed and UF_Intermed text fields, and the
 * collection of Vendas that reference it, which the constructor creates empty.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class Intermediador
    {
        public Intermediador()
        {
            this.Vendas = new HashSet<Vendas>();
        }
    
        public int Id_Intermed { get; set; }
        public string Nome { get; set; }
        public string CNPJ_Intermed { get; set; }
        public string Id_CadIntTran { get; set; }
        public string Operator { get; set; }
        /// <summary>
        /// dtModify is a non-nullable DateTime, so an unset value is DateTime.MinValue rather than
        /// null.
        /// </summary>
        public System.DateTime dtModify { get; set; }
        public bool ResponsavelPgto { get; set; }
        public string UF_Intermed { get; set; }
    
        public virtual ICollection<Vendas> Vendas { get; set; }
    }
}
