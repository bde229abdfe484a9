/*
 * One item line of a DAV_Pedido with barcode, quantity, unit value, discount, an optional seller
 * code and a DataHora stamp.
 */
using System;

namespace JalbeRix
{
	using System;
	
	public partial class DAV_Item
	{
		public Nullable<int> cod_vendedor { get; set; }
		public string codbar { get; set; }
		public System.DateTime DataHora { get; set; }
		/// <summary>
		/// Each line carries its own decimal_qtd, decimal_unit and trunc_arredond values.
		/// </summary>
		public int decimal_qtd { get; set; }
		public int decimal_unit { get; set; }
		public decimal Desconto { get; set; }
		public long id_Dav { get; set; }
		public int id_Dav_item { get; set; }
		/// <summary>
		/// id_dav_origem is an optional long that refers to another DAV.
		/// </summary>
		public Nullable<long> id_dav_origem { get; set; }
		public decimal qtd { get; set; }
		public string trunc_arredond { get; set; }
		public decimal ValorUnitario { get; set; }
	
		public virtual DAV_Pedido DAV_Pedido { get; set; }
		public virtual Funcionario Funcionario { get; set; }
		public virtual M_Item M_Item { get; set; }
	}
}
