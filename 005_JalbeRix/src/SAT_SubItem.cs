/*
 * Entity linking a SAT_Item to an M_Item with codbar and quantidade; it carries the same id_SAT
 * and seq_item fields as SAT_Item.
 */
namespace JalbeRix
{
    public partial class SAT_SubItem
    {
        public string codbar { get; set; }
        public int id_SAT { get; set; }
        public int id_SAT_SubItem { get; set; }
        public decimal quantidade { get; set; }
        public int seq_item { get; set; }
    
        public virtual M_Item M_Item { get; set; }
        public virtual SAT_Item SAT_Item { get; set; }
    }
}
