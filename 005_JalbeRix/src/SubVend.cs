/*
 * Entity holding codbar and quant_total for an IteVend, with the coo, cro, id_emissor and seq_item
 * fields also found on other tables here.
 */
namespace JalbeRix
{
    public partial class SubVend
    {
        public string codbar { get; set; }
        public int coo { get; set; }
        public int cro { get; set; }
        public string id_emissor { get; set; }
        public int id_subVend { get; set; }
        public decimal quant_total { get; set; }
        public int seq_item { get; set; }
    
        public virtual IteVend IteVend { get; set; }
    }
}
