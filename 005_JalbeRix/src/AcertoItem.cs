/*
 * Item line of an Acertos record: a barcode, a quantity and an optional unit value, tied to its
 * parent through id_Acertos.
 */
using System;

namespace JalbeRix
{
	using System;
	
	public partial class AcertoItem
	{
		public Nullable<int> Cod_Vendedor { get; set; }
		public string codbar { get; set; }
		public int id_AcertoItem { get; set; }
		public int id_Acertos { get; set; }
		public decimal qtd { get; set; }
		public Nullable<decimal> ValorUnitario { get; set; }
	
		public virtual Acertos Acertos { get; set; }
		public virtual M_Item M_Item { get; set; }
	}
}
