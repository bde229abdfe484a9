/*
 * Entity for one item line of a Vendas row. It holds product code and description, quantity and
 * unit price, discounts and apportioned charges, and field groups for ICMS, ICMS ST, FCP, IPI,
 * PIS, COFINS and ISS. It carries id_Venda and seq_item, links back to Vendas, and holds
 * VendaRastro and VendasSub collections. As a partial class, it may have further members defined
 * in other files.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class VendaItens
    {
        /// <summary>
        /// Both child collections start as empty HashSets, so VendaRastro and VendasSub rows can be
        /// added to a new item before it is saved.
        /// </summary>
        public VendaItens()
        {
            this.VendaRastro = new HashSet<VendaRastro>();
            this.VendasSub = new HashSet<VendasSub>();
        }
    
        /// <summary>
        /// Acrescimo, Desconto and their Rateio counterparts are non-nullable here, while SAT_Item
        /// declares Acrescimo and Desconto nullable. Mapping from SAT_Item therefore needs a
        /// default, e.g. item.Desconto ?? 0m.
        /// </summary>
        public decimal Acrescimo { get; set; }
        public decimal AcrescimoRateio { get; set; }
        public bool CanceladoItem { get; set; }
        public string cBenef { get; set; }
        public string CFOP { get; set; }
        public string cod_aliq { get; set; }
        public string COD_CTA { get; set; }
        public string cod_nat { get; set; }
        public int cod_vendedor { get; set; }
        public string codbar { get; set; }
        public string CodmerNFe { get; set; }
        public Nullable<decimal> COFINS_ALIQ { get; set; }
        public string COFINS_CST { get; set; }
        public Nullable<decimal> COFINS_QUANT_BC { get; set; }
        public Nullable<decimal> COFINS_VL { get; set; }
        public Nullable<decimal> COFINS_VL_BC { get; set; }
        /// <summary>
        /// decimal_qtd is required but decimal_unit is nullable here, whereas both are plain int on
        /// SAT_Item.
        /// </summary>
        public int decimal_qtd { get; set; }
        public Nullable<int> decimal_unit { get; set; }
        public decimal Desconto { get; set; }
        public decimal DescontoRateio { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// DespesasRateio, FreteRateio and SeguroRateio are nullable, so a sum such as SubTotal +
        /// FreteRateio is null whenever FreteRateio is null. For example, 100m + (decimal?)null
        /// gives null, not 100, so default these values first.
        /// </summary>
        public Nullable<decimal> DespesasRateio { get; set; }
        /// <summary>
        /// Every Fcp_ST field is nullable, so null and zero remain distinguishable in each one.
        /// </summary>
        public Nullable<decimal> Fcp_ST_Aliq { get; set; }
        public Nullable<decimal> Fcp_ST_AliqRetido { get; set; }
        public Nullable<decimal> Fcp_ST_AliqSuport { get; set; }
        public Nullable<decimal> Fcp_ST_Bc { get; set; }
        public Nullable<decimal> Fcp_ST_BcRetido { get; set; }
        public Nullable<decimal> Fcp_ST_Valor { get; set; }
        public Nullable<decimal> Fcp_ST_ValorRetido { get; set; }
        public Nullable<decimal> FreteRateio { get; set; }
        public Nullable<decimal> ICMS_ALIQ { get; set; }
        public Nullable<decimal> ICMS_ALIQ_ST { get; set; }
        public string ICMS_CST { get; set; }
        public Nullable<decimal> ICMS_Redu_BC { get; set; }
        public Nullable<decimal> ICMS_ST_BcDest { get; set; }
        public Nullable<decimal> ICMS_ST_BcOrig { get; set; }
        public Nullable<int> ICMS_ST_ModBC { get; set; }
        public Nullable<decimal> ICMS_ST_Mva { get; set; }
        public Nullable<decimal> ICMS_ST_Redu { get; set; }
        public Nullable<decimal> ICMS_ST_ValorDest { get; set; }
        public Nullable<decimal> ICMS_ST_ValorOrig { get; set; }
        public Nullable<decimal> ICMS_VL { get; set; }
        public Nullable<decimal> ICMS_VL_BC { get; set; }
        public Nullable<decimal> ICMS_VL_BC_ST { get; set; }
        public Nullable<decimal> ICMS_VL_ST { get; set; }
        public Nullable<decimal> IcmsEfet_Aliq { get; set; }
        public Nullable<decimal> IcmsEfet_BC { get; set; }
        public Nullable<decimal> IcmsEfet_pRed { get; set; }
        public Nullable<decimal> IcmsEfet_Valor { get; set; }
        /// <summary>
        /// id_Venda together with seq_item matches the pair carried by VendaRastro rows, which
        /// navigate back here.
        /// </summary>
        public int id_Venda { get; set; }
        public bool ind_mov { get; set; }
        public string infAdProd { get; set; }
        public Nullable<decimal> IPI_ALIQ { get; set; }
        public string IPI_COD_ENQ { get; set; }
        public string IPI_CST { get; set; }
        public string IPI_IND_APUR { get; set; }
        public Nullable<decimal> IPI_VL { get; set; }
        public Nullable<decimal> IPI_VL_BC { get; set; }
        public Nullable<decimal> ISS_Aliq { get; set; }
        public Nullable<decimal> ISS_BaseCalculo { get; set; }
        public string ISS_CodigoListaServico { get; set; }
        public string ISS_CodigoServicoMun { get; set; }
        public Nullable<decimal> ISS_Deducao { get; set; }
        /// <summary>
        /// Nullable bool, so null is a third state separate from false.
        /// </summary>
        public Nullable<bool> ISS_IncentivoFiscal { get; set; }
        public Nullable<int> ISS_NaturezaOperacao { get; set; }
        public Nullable<decimal> ISS_Valor { get; set; }
        public int Kit { get; set; }
        public string NAT_BC_CRED { get; set; }
        public string Obs { get; set; }
        public Nullable<decimal> pCredSN { get; set; }
        public Nullable<decimal> pFcp { get; set; }
        public Nullable<decimal> pFcpUfDest { get; set; }
        public Nullable<decimal> pIcmsInter { get; set; }
        public Nullable<decimal> pIcmsInterPart { get; set; }
        public Nullable<decimal> pIcmsUfDest { get; set; }
        public Nullable<decimal> pIpiDevol { get; set; }
        public Nullable<decimal> PIS_ALIQ { get; set; }
        public string PIS_CST { get; set; }
        public Nullable<decimal> PIS_QUANT_BC { get; set; }
        public Nullable<decimal> PIS_VL { get; set; }
        public Nullable<decimal> PIS_VL_BC { get; set; }
        public decimal quantidade { get; set; }
        public Nullable<decimal> SeguroRateio { get; set; }
        public int seq_item { get; set; }
        public string sigla_unid { get; set; }
        /// <summary>
        /// Sub_Item is nullable here but a plain int on SAT_Item.
        /// </summary>
        public Nullable<int> Sub_Item { get; set; }
        public decimal SubTotal { get; set; }
        /// <summary>
        /// ValorUnitario is nullable here while SAT_Item's is not. A quantity times a null price
        /// yields null, e.g. 2m * (decimal?)null is null.
        /// </summary>
        public Nullable<decimal> ValorUnitario { get; set; }
        public Nullable<decimal> vBcFcp { get; set; }
        public Nullable<decimal> vBcFcpUfDest { get; set; }
        public Nullable<decimal> vBcUfDest { get; set; }
        public Nullable<decimal> vCredIcmsSN { get; set; }
        public Nullable<decimal> vFcp { get; set; }
        public Nullable<decimal> vFcpUfDest { get; set; }
        public Nullable<decimal> vICMSSubstituto { get; set; }
        public Nullable<decimal> vIcmsUfDest { get; set; }
        public Nullable<decimal> vIcmsUfRemet { get; set; }
        public Nullable<decimal> vIpiDevol { get; set; }
    
        /// <summary>
        /// Virtual so EF can return lazy-loading proxies; Vendas is null on a new instance until it
        /// is assigned.
        /// </summary>
        public virtual Vendas Vendas { get; set; }
        public virtual ICollection<VendaRastro> VendaRastro { get; set; }
        public virtual ICollection<VendasSub> VendasSub { get; set; }
    }
}
