/*
 * Entity attached to a Vendas row, holding a ChaveNFeRef string and nullable EcfCOO, EcfSeq and
 * EcfModelo fields.
 */
namespace JalbeRix
{
    using System;
    
    public partial class VendaRef
    {
        public string ChaveNFeRef { get; set; }
        public Nullable<int> EcfCOO { get; set; }
        public string EcfModelo { get; set; }
        public Nullable<int> EcfSeq { get; set; }
        public int id_Venda { get; set; }
        public int id_VendaRef { get; set; }
    
        public virtual Vendas Vendas { get; set; }
    }
}
