/*
 * Holds one ReducaoZ record of integer counters plus the GT and VendaBruta decimals. Its
 * ReducaoDetalhe rows carry fields with the same CRO, CRZ and id_emissor names.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class ReducaoZ
    {
        public ReducaoZ()
        {
            // Empty at construction so details can be added to a new record; when read through
            // Entities it stays empty unless included.
            this.ReducaoDetalhe = new HashSet<ReducaoDetalhe>();
        }
    
        public int CCF { get; set; }
        public int CDC { get; set; }
        public int CFC { get; set; }
        public int CFD { get; set; }
        /// <summary>
        /// COO_Inicial and COO_Final are stored separately; nothing here checks their order.
        /// </summary>
        public int COO_Final { get; set; }
        public int COO_Inicial { get; set; }
        public int CRO { get; set; }
        public int CRZ { get; set; }
        public System.DateTime DataHoraEmissao { get; set; }
        public System.DateTime DataMovimento { get; set; }
        public int GNF { get; set; }
        public int GRG { get; set; }
        public decimal GT { get; set; }
        public string id_emissor { get; set; }
        public bool inativa { get; set; }
        public int NCN { get; set; }
        public int NFC { get; set; }
        /// <summary>
        /// Non-nullable here, unlike seq_alteracao on ReducaoDetalhe, so it holds 0 when unset.
        /// </summary>
        public long seq_alteracao { get; set; }
        public decimal VendaBruta { get; set; }
    
        public virtual ICollection<ReducaoDetalhe> ReducaoDetalhe { get; set; }
    }
}
