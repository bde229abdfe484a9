/*
 * Entity for a TEF transaction with value, dates, Administradora, rede, NSU, Lote, installment
 * fields and Operator. It carries the same coo, coo_cupom_tef, cro and id_emissor fields as its
 * child rows, and holds at most one TefCheque and a collection of TefParcel.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class TefVenda
    {
        /// <summary>
        /// Only TefParcel is initialized here; TefCheque is a single reference that stays null
        /// until it is assigned or loaded.
        /// </summary>
        public TefVenda()
        {
            this.TefParcel = new HashSet<TefParcel>();
        }
    
        public string Administradora { get; set; }
        public Nullable<int> Autorizacao { get; set; }
        public int coo { get; set; }
        public int coo_cupom_tef { get; set; }
        public int cro { get; set; }
        public Nullable<System.DateTime> DPreDatado { get; set; }
        public System.DateTime DtModify { get; set; }
        public System.DateTime DTransacao { get; set; }
        public string id_emissor { get; set; }
        public int id_gerenciador { get; set; }
        public bool inativa { get; set; }
        public string Lote { get; set; }
        public string NSU { get; set; }
        public string Operacao { get; set; }
        public string Operator { get; set; }
        public string Origem { get; set; }
        public string rede { get; set; }
        public Nullable<long> seq_alteracao { get; set; }
        public string TipoParcelamento { get; set; }
        public int TipoTransacao { get; set; }
        public decimal valor { get; set; }
        /// <summary>
        /// QtdParcelas is nullable and separate from the TefParcel collection, and nothing in this
        /// class keeps the two in step.
        /// </summary>
        public Nullable<int> QtdParcelas { get; set; }
        public bool lanc_full { get; set; }
    
        public virtual TefCheque TefCheque { get; set; }
        public virtual ICollection<TefParcel> TefParcel { get; set; }
    }
}
