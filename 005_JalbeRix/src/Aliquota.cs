/*
 * Rate record: Valor and AliqOriginal are required decimals, reducao and AliqCreditoSimples are
 * optional, and cst and csosn are strings. It also carries modify data and an inativa flag, and
 * Mercadoria lists the items that use the rate.
 */
using System;
using System.Collections.Generic;

namespace JalbeRix
{
	using System;
	using System.Collections.Generic;
	
	public partial class Aliquota
	{
		/// <summary>
		/// Mercadoria starts empty, so it is never null on a new instance.
		/// </summary>
		public Aliquota()
		{
			this.Mercadoria = new HashSet<Mercadoria>();
		}
	
		public Nullable<decimal> AliqCreditoSimples { get; set; }
		public string csosn { get; set; }
		public string cst { get; set; }
		public string desc_aliquota { get; set; }
		public System.DateTime dtmodify { get; set; }
		public int id_aliq { get; set; }
		public bool inativa { get; set; }
		/// <summary>
		/// The @ prefix lets the C# keyword operator serve as the property name.
		/// </summary>
		public string @operator { get; set; }
		public Nullable<decimal> reducao { get; set; }
		public Nullable<long> seq_alteracao { get; set; }
		public string Sigla { get; set; }
		public string tipo { get; set; }
		public decimal Valor { get; set; }
		public decimal AliqOriginal { get; set; }
	
		public virtual ICollection<Mercadoria> Mercadoria { get; set; }
	}
}
