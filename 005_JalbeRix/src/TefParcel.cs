/*
 * Entity for one installment row of a TefVenda, numbered by seq_parcela, with date, value and
 * NsuParcela. It shares TefVenda's coo, coo_cupom_tef, cro and id_emissor fields.
 */
namespace JalbeRix
{
    using System;
    
    public partial class TefParcel
    {
        public int coo { get; set; }
        public int coo_cupom_tef { get; set; }
        public int cro { get; set; }
        public System.DateTime Dt_Parcela { get; set; }
        public string id_emissor { get; set; }
        public bool inativa { get; set; }
        public string NsuParcela { get; set; }
        public Nullable<long> seq_alteracao { get; set; }
        public int seq_parcela { get; set; }
        public decimal ValParcela { get; set; }
    
        public virtual TefVenda TefVenda { get; set; }
    }
}
