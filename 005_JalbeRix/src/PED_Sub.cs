/*
 * Stores one PED_Sub row with its own id_Ped_sub, plus the header fields and seq_item it shares
 * with its PED_Item.
 */
namespace JalbeRix
{
    public partial class PED_Sub
    {
        public string codbar { get; set; }
        public int id_Ped_sub { get; set; }
        public string Modelo { get; set; }
        public int Numero { get; set; }
        public decimal quant_total { get; set; }
        public int seq_item { get; set; }
        public string Serie { get; set; }
        public string SubSerie { get; set; }
    
        public virtual PED_Item PED_Item { get; set; }
    }
}
