/*
 * Entity header with CHV_SAT, NR_SAT and NUM_CFE strings, date, totals, COD_SIT, sync flags, a
 * justification text and the stored SAT_XML. It holds collections of SAT_Item and SAT_Pag rows
 * plus single Acertos and SAT_Cliente navigations.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class SAT_Pedido
    {
        /// <summary>
        /// Both collections start as empty HashSets, so items and payments can be added to a new
        /// instance before it is saved.
        /// </summary>
        public SAT_Pedido()
        {
            this.SAT_Item = new HashSet<SAT_Item>();
            this.SAT_Pag = new HashSet<SAT_Pag>();
        }
    
        public string CHV_SAT { get; set; }
        public int COD_SIT { get; set; }
        public Nullable<decimal> Despesas { get; set; }
        /// <summary>
        /// DT_DOC is non-nullable and holds DateTime.MinValue unless it is assigned.
        /// </summary>
        public System.DateTime DT_DOC { get; set; }
        public Nullable<System.DateTime> DtRef { get; set; }
        public int id_SAT { get; set; }
        public Nullable<int> id_troca { get; set; }
        public Nullable<int> id_turno { get; set; }
        public string NR_SAT { get; set; }
        public string NUM_CFE { get; set; }
        public string Operator { get; set; }
        public string SAT_XML { get; set; }
        public decimal Total_Liquido { get; set; }
        public Nullable<decimal> VL_ACRES { get; set; }
        public Nullable<decimal> VL_DESC { get; set; }
        public bool PDC_Sync { get; set; }
        public bool PDC_SyncCanc { get; set; }
        public string Justificativa { get; set; }
    
        public virtual Acertos Acertos { get; set; }
        public virtual SAT_Cliente SAT_Cliente { get; set; }
        public virtual ICollection<SAT_Item> SAT_Item { get; set; }
        public virtual ICollection<SAT_Pag> SAT_Pag { get; set; }
    }
}
