/*
 * One line of a Compras purchase, keyed by id_compra and seq_item. It carries barcode,
 * description, unit, quantity, subtotal, discount, freight and insurance, plus bases, rates and
 * amounts for ICMS with ST, IPI, PIS and COFINS, and CFOP and nature codes.
 */
using System;

namespace JalbeRix
{
	using System;
	
	public partial class CompraItens
	{
		public string CFOP { get; set; }
		public string cod_aliq { get; set; }
		public string COD_CTA { get; set; }
		public string cod_nat { get; set; }
		public string codbar { get; set; }
		public Nullable<decimal> COFINS_ALIQ { get; set; }
		public string COFINS_CST { get; set; }
		public Nullable<decimal> COFINS_QUANT_BC { get; set; }
		public Nullable<decimal> COFINS_VL { get; set; }
		public Nullable<decimal> COFINS_VL_BC { get; set; }
		public string CST { get; set; }
		public int decimal_qtd { get; set; }
		/// <summary>
		/// Desconto, Frete, Seguro, IPI and SubTotal are non-null and default to 0, while the
		/// per-tax fields are nullable and stay null when unset.
		/// </summary>
		public decimal Desconto { get; set; }
		public string Descricao { get; set; }
		public decimal Frete { get; set; }
		public Nullable<decimal> ICMS_ALIQ { get; set; }
		public Nullable<decimal> ICMS_ALIQ_ST { get; set; }
		public string ICMS_CST { get; set; }
		public Nullable<decimal> ICMS_VL { get; set; }
		public Nullable<decimal> ICMS_VL_BC { get; set; }
		public Nullable<decimal> ICMS_VL_BC_ST { get; set; }
		public Nullable<decimal> ICMS_VL_ST { get; set; }
		public int id_compra { get; set; }
		/// <summary>
		/// ind_mov is nullable, so an unset flag is distinct from false.
		/// </summary>
		public Nullable<bool> ind_mov { get; set; }
		public decimal IPI { get; set; }
		public Nullable<decimal> IPI_ALIQ { get; set; }
		public string IPI_COD_ENQ { get; set; }
		public string IPI_CST { get; set; }
		public string IPI_IND_APUR { get; set; }
		public Nullable<decimal> IPI_VL { get; set; }
		public Nullable<decimal> IPI_VL_BC { get; set; }
		public string NAT_BC_CRED { get; set; }
		public Nullable<decimal> PIS_ALIQ { get; set; }
		public string PIS_CST { get; set; }
		public Nullable<decimal> PIS_QUANT_BC { get; set; }
		public Nullable<decimal> PIS_VL { get; set; }
		public Nullable<decimal> PIS_VL_BC { get; set; }
		public decimal quantidade { get; set; }
		public decimal Seguro { get; set; }
		public int seq_item { get; set; }
		public string sigla_unid { get; set; }
		public decimal SubTotal { get; set; }
	
		/// <summary>
		/// Navigation properties to the parent purchase and to the item record.
		/// </summary>
		public virtual Compras Compras { get; set; }
		public virtual M_Item M_Item { get; set; }
	}
}
