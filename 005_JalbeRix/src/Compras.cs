/*
 * Purchase header with supplier, note number, series, subseries, model, NF-e key and XML, note and
 * receipt dates, freight, insurance, IPI, expenses and discounts, and a PDC_Sync flag; CompraItens
 * holds its lines.
 */
using System;
using System.Collections.Generic;

namespace JalbeRix
{
	using System;
	using System.Collections.Generic;
	
	public partial class Compras
	{
		/// <summary>
		/// CompraItens starts empty, so lines can be added to a new purchase at once.
		/// </summary>
		public Compras()
		{
			this.CompraItens = new HashSet<CompraItens>();
		}
	
		public string CHV_NFE { get; set; }
		public Nullable<int> Cod_Fornecedor { get; set; }
		public int cod_sit { get; set; }
		public decimal Despesas { get; set; }
		/// <summary>
		/// dt_nota may be null, while dt_recebimento and dtModify always hold a value.
		/// </summary>
		public Nullable<System.DateTime> dt_nota { get; set; }
		public System.DateTime dt_recebimento { get; set; }
		public System.DateTime dtModify { get; set; }
		public int Emitente { get; set; }
		public decimal Frete { get; set; }
		public int id_compra { get; set; }
		public Nullable<int> ind_frt { get; set; }
		public Nullable<int> ind_pgto { get; set; }
		public decimal IPI { get; set; }
		public string Modelo { get; set; }
		public string NFe_XML { get; set; }
		public int Numero { get; set; }
		public string Operator { get; set; }
		public decimal Seguro { get; set; }
		public string Serie { get; set; }
		public string SubSerie { get; set; }
		public Nullable<decimal> vl_abat_nt { get; set; }
		public Nullable<decimal> vl_desc { get; set; }
		/// <summary>
		/// PDC_Sync is a plain bool and is false on a new instance.
		/// </summary>
		public bool PDC_Sync { get; set; }
	
		public virtual ICollection<CompraItens> CompraItens { get; set; }
		public virtual Fornecedor Fornecedor { get; set; }
	}
}
