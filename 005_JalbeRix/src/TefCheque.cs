/*
 * Entity holding check data, namely Banco, Agencia, C_Corrente and Num_Cheque with their _DC
 * companions, CMC7, holder document and dates. It is attached to one TefVenda and shares that
 * row's coo, coo_cupom_tef, cro and id_emissor fields.
 */
namespace JalbeRix
{
    using System;
    
    public partial class TefCheque
    {
        public string Agencia { get; set; }
        public string Agencia_DC { get; set; }
        public int Banco { get; set; }
        public string C_Corrente { get; set; }
        public string C_Corrente_DC { get; set; }
        public string CMC7 { get; set; }
        public int coo { get; set; }
        public int coo_cupom_tef { get; set; }
        public int cro { get; set; }
        public string Doc_Pessoa { get; set; }
        /// <summary>
        /// DPredatado is optional, while DT_Cheque holds DateTime.MinValue until it is set.
        /// </summary>
        public Nullable<System.DateTime> DPredatado { get; set; }
        public System.DateTime DT_Cheque { get; set; }
        public string id_emissor { get; set; }
        public bool inativa { get; set; }
        public string Num_Cheque { get; set; }
        public string Num_Cheque_DC { get; set; }
        public Nullable<long> seq_alteracao { get; set; }
        public int TipoPessoa { get; set; }
    
        public virtual TefVenda TefVenda { get; set; }
    }
}
