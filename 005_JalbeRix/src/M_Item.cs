/*
 * Holds one M_Item record tied to a single Mercadoria and optionally to a Cor and a Tamanho, with
 * its own codbar, estoque and related values. Ten collections reach the rows that refer to it,
 * such as IteVend, DAV_Item, Mesa_Item, SAT_Item and VendasSub. The class holds data only; it does
 * not change estoque when any of those rows are added.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class M_Item
    {
        /// <summary>
        /// All ten collections start as empty sets, while the three single references Cor,
        /// Mercadoria and Tamanho are left null until assigned.
        /// </summary>
        public M_Item()
        {
            this.AcertoItem = new HashSet<AcertoItem>();
            this.CompraItens = new HashSet<CompraItens>();
            this.DAV_Item = new HashSet<DAV_Item>();
            this.IteVend = new HashSet<IteVend>();
            this.M_SubItem = new HashSet<M_SubItem>();
            this.Mesa_Item = new HashSet<Mesa_Item>();
            this.PED_Item = new HashSet<PED_Item>();
            this.SAT_Item = new HashSet<SAT_Item>();
            this.SAT_SubItem = new HashSet<SAT_SubItem>();
            this.VendasSub = new HashSet<VendasSub>();
        }
    
        public string AtalhoBalanca { get; set; }
        public string cod_cor { get; set; }
        public string cod_tamanho { get; set; }
        public string codbar { get; set; }
        /// <summary>
        /// compra and reserva_estoque are nullable, while estoque and qtd_embalagem are not. The
        /// former can be missing; the latter default to 0 on a new object.
        /// </summary>
        public Nullable<decimal> compra { get; set; }
        public Nullable<int> Dias_Validade { get; set; }
        public Nullable<System.DateTime> dt_estoque { get; set; }
        public decimal estoque { get; set; }
        public int id_merc { get; set; }
        public int id_mitem { get; set; }
        public bool inativa { get; set; }
        public bool isGTIN { get; set; }
        public decimal qtd_embalagem { get; set; }
        public string referencia { get; set; }
        public Nullable<decimal> reserva_estoque { get; set; }
        public Nullable<long> seq_alteracao { get; set; }
        public int sub_item { get; set; }
        public decimal Adicional { get; set; }
    
        public virtual ICollection<AcertoItem> AcertoItem { get; set; }
        public virtual ICollection<CompraItens> CompraItens { get; set; }
        public virtual Cor Cor { get; set; }
        public virtual ICollection<DAV_Item> DAV_Item { get; set; }
        public virtual ICollection<IteVend> IteVend { get; set; }
        public virtual ICollection<M_SubItem> M_SubItem { get; set; }
        public virtual Mercadoria Mercadoria { get; set; }
        public virtual ICollection<Mesa_Item> Mesa_Item { get; set; }
        public virtual ICollection<PED_Item> PED_Item { get; set; }
        public virtual ICollection<SAT_Item> SAT_Item { get; set; }
        public virtual ICollection<SAT_SubItem> SAT_SubItem { get; set; }
        public virtual Tamanho Tamanho { get; set; }
        public virtual ICollection<VendasSub> VendasSub { get; set; }
    }
}
