/*
 * Entity row for an item with description, quantity, unit price, subtotal, discount and surcharge
 * values, plus ICMS, PIS, COFINS and ISS fields. It links to a SAT_Pedido, an M_Item and
 * SAT_SubItem rows that carry the same id_SAT and seq_item fields.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class SAT_Item
    {
        /// <summary>
        /// The collection starts empty, so sub-items can be added to a new instance before it is
        /// saved.
        /// </summary>
        public SAT_Item()
        {
            this.SAT_SubItem = new HashSet<SAT_SubItem>();
        }
    
        /// <summary>
        /// Acrescimo and Desconto are nullable, but their Rateio counterparts are not. Lifted
        /// arithmetic gives null if any operand is null, e.g. 5m + (decimal?)null is null, so apply
        /// GetValueOrDefault before summing them.
        /// </summary>
        public Nullable<decimal> Acrescimo { get; set; }
        public decimal AcrescimoRateio { get; set; }
        public bool Cancelado { get; set; }
        public string Descricao { get; set; }
        public Nullable<decimal> ICMS_Aliq { get; set; }
        public int id_SAT { get; set; }
        public int Kit { get; set; }
        public string Obs { get; set; }
        public Nullable<decimal> OutrasDespesas { get; set; }
        public decimal quantidade { get; set; }
        public int seq_item { get; set; }
        public string sigla_unid { get; set; }
        public decimal SubTotal { get; set; }
        public decimal ValorUnitario { get; set; }
        public string CFOP { get; set; }
        public string ICMS_CST { get; set; }
        public Nullable<decimal> ICMS_Vl_BC { get; set; }
        public Nullable<decimal> ICMS_Aliq_ST { get; set; }
        public string PIS_CST { get; set; }
        public Nullable<decimal> PIS_Vl_BC { get; set; }
        public Nullable<decimal> PIS_Aliq { get; set; }
        public Nullable<decimal> PIS_Aliq_ST { get; set; }
        public string COFINS_CST { get; set; }
        public Nullable<decimal> COFINS_Vl_BC { get; set; }
        public Nullable<decimal> COFINS_Aliq { get; set; }
        public Nullable<decimal> COFINS_Aliq_ST { get; set; }
        public Nullable<decimal> ISS_BaseCalculo { get; set; }
        public Nullable<decimal> ISS_Aliq { get; set; }
        public Nullable<decimal> ISS_Valor { get; set; }
        public string ISS_CodigoListaServico { get; set; }
        public string ISS_CodigoServicoMun { get; set; }
        public Nullable<decimal> ISS_Deducao { get; set; }
        /// <summary>
        /// Nullable bool, so null is a third state distinct from false.
        /// </summary>
        public Nullable<bool> ISS_IncentivoFiscal { get; set; }
        public Nullable<int> ISS_NaturezaOperacao { get; set; }
        public Nullable<int> cod_vendedor { get; set; }
        public Nullable<decimal> Desconto { get; set; }
        public decimal DescontoRateio { get; set; }
        public int decimal_qtd { get; set; }
        public int decimal_unit { get; set; }
        public string codbar { get; set; }
        public int Sub_Item { get; set; }
    
        /// <summary>
        /// Virtual so EF can supply lazy-loading proxies; each navigation stays null until it is
        /// assigned or loaded.
        /// </summary>
        public virtual M_Item M_Item { get; set; }
        public virtual SAT_Pedido SAT_Pedido { get; set; }
        public virtual ICollection<SAT_SubItem> SAT_SubItem { get; set; }
    }
}
