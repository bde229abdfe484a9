/*
 * Lookup keyed by the string cod_cor, with a description, modify data and an inativa flag, listing
 * the M_Item rows that use it.
 */
using System;
using System.Collections.Generic;

namespace JalbeRix
{
	using System;
	using System.Collections.Generic;
	
	public partial class Cor
	{
		public Cor()
		{
			this.M_Item = new HashSet<M_Item>();
		}
	
		public string cod_cor { get; set; }
		public string desc_cor { get; set; }
		public System.DateTime dtmodify { get; set; }
		public bool inativa { get; set; }
		/// <summary>
		/// The @ prefix allows the keyword operator as a property name.
		/// </summary>
		public string @operator { get; set; }
		public Nullable<long> seq_alteracao { get; set; }
	
		public virtual ICollection<M_Item> M_Item { get; set; }
	}
}
