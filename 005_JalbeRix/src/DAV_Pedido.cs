/*
 * Header of a DAV keyed by the long id_dav: customer, emitter, legend, discount, timestamps and
 * optional CCF, COO, CRO and ECF numbers, with its DAV_Item lines.
 */
using System;
using System.Collections.Generic;

namespace JalbeRix
{
	using System;
	using System.Collections.Generic;
	
	public partial class DAV_Pedido
	{
		/// <summary>
		/// DAV_Item starts empty, so lines can be added to a new instance without a null check.
		/// </summary>
		public DAV_Pedido()
		{
			this.DAV_Item = new HashSet<DAV_Item>();
		}
	
		public Nullable<int> CCF { get; set; }
		public Nullable<int> COO { get; set; }
		public Nullable<int> CRO { get; set; }
		public Nullable<System.DateTime> DataEmissao { get; set; }
		public System.DateTime DataHora { get; set; }
		public Nullable<System.DateTime> Delivery { get; set; }
		public decimal Desconto { get; set; }
		public System.DateTime DtModify { get; set; }
		public Nullable<int> ECF { get; set; }
		public int id_Cliente { get; set; }
		public long id_dav { get; set; }
		/// <summary>
		/// id_dav_destino is nullable; null means the DAV has no onward link.
		/// </summary>
		public Nullable<long> id_dav_destino { get; set; }
		public string id_emissor { get; set; }
		public int id_Legenda { get; set; }
		public string obs { get; set; }
		public string Operator { get; set; }
	
		public virtual Cliente Cliente { get; set; }
		public virtual ICollection<DAV_Item> DAV_Item { get; set; }
	}
}
