/*
 * Ties a sale item to a quantity of another item by codbar, with references to both the M_Item and
 * the VendaItens row.
 */
namespace JalbeRix
{
    public partial class VendasSub
    {
        public string codbar { get; set; }
        public int id_Venda { get; set; }
        public int id_VendasSub { get; set; }
        /// <summary>
        /// quantidade is decimal, so fractional quantities are kept exactly.
        /// </summary>
        public decimal quantidade { get; set; }
        public int seq_item { get; set; }
    
        public virtual M_Item M_Item { get; set; }
        public virtual VendaItens VendaItens { get; set; }
    }
}
