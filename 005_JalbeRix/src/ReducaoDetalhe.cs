/*
 * Stores one Totalizador and Valor pair belonging to a ReducaoZ, and repeats that record's CRO,
 * CRZ and id_emissor fields.
 */
namespace JalbeRix
{
    using System;
    
    public partial class ReducaoDetalhe
    {
        public int CRO { get; set; }
        public int CRZ { get; set; }
        public string id_emissor { get; set; }
        public bool inativa { get; set; }
        public Nullable<long> seq_alteracao { get; set; }
        public string Totalizador { get; set; }
        public decimal Valor { get; set; }
    
        public virtual ReducaoZ ReducaoZ { get; set; }
    }
}
