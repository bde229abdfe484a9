/*
 * Links an M_Item and a Mercadoria through codbarsub and quant, with no constructor or
 * collections.
 */
namespace JalbeRix
{
    public partial class M_SubItem
    {
        public string codbarsub { get; set; }
        public int id_merc { get; set; }
        public int id_SubItem { get; set; }
        public decimal quant { get; set; }
    
        public virtual M_Item M_Item { get; set; }
        public virtual Mercadoria Mercadoria { get; set; }
    }
}
