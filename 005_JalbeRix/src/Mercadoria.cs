/*
 * Holds one Mercadoria record: descriptive text, selling values, fiscal codes and rates, and
 * integer keys for its Aliquota, Fornecedor, Grupo and GruposFiscais. Each of those four keys sits
 * beside a navigation reference of the matching type. The related M_Item and M_SubItem rows are
 * reached through two collections. The class only stores these values; nothing here checks that a
 * key and its reference agree.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class Mercadoria
    {
        /// <summary>
        /// Only the two collections are created; Aliquota, Fornecedor, Grupo, GruposFiscais and
        /// Unidade stay null until assigned.
        /// </summary>
        public Mercadoria()
        {
            this.M_Item = new HashSet<M_Item>();
            this.M_SubItem = new HashSet<M_SubItem>();
        }
    
        public string ANP_CODIF { get; set; }
        public string ANP_Descricao { get; set; }
        public Nullable<decimal> ANP_pGLP { get; set; }
        public Nullable<decimal> ANP_pGNi { get; set; }
        public Nullable<decimal> ANP_pGNn { get; set; }
        public Nullable<decimal> ANP_vPart { get; set; }
        public string cbenef { get; set; }
        public string cest { get; set; }
        public string clas_fisc { get; set; }
        public string clas_fisc_ex { get; set; }
        public string Cod_ANP_SIMP { get; set; }
        public string Cod_Servico { get; set; }
        public string Cod_Servico_Municipio { get; set; }
        public Nullable<decimal> cofins_aliq { get; set; }
        public string cofins_cst { get; set; }
        public string cofins_NatRec { get; set; }
        public Nullable<System.DateTime> DataCadastro { get; set; }
        public string descricao { get; set; }
        public string detalhes { get; set; }
        public System.DateTime dtmodify { get; set; }
        public Nullable<decimal> estoque_minimo { get; set; }
        public string foto { get; set; }
        public Nullable<decimal> IcmsSTAliq { get; set; }
        public Nullable<decimal> IcmsSTpReducao { get; set; }
        public Nullable<decimal> IcmsSTRetido { get; set; }
        /// <summary>
        /// id_aliq, id_Fornecedor, id_grupo and id_GrupoFiscal are nullable, so a mercadoria can
        /// exist with none of these keys set. id_merc is a plain int and defaults to 0 on a new
        /// object.
        /// </summary>
        public Nullable<int> id_aliq { get; set; }
        public Nullable<int> id_Fornecedor { get; set; }
        public Nullable<int> id_grupo { get; set; }
        public Nullable<int> id_GrupoFiscal { get; set; }
        public int id_merc { get; set; }
        public bool inativa { get; set; }
        public bool IncentivoFiscal_ISSQN { get; set; }
        public Nullable<decimal> ipi { get; set; }
        public Nullable<decimal> mva_original { get; set; }
        public int NatOp_ISSQN { get; set; }
        public string obs { get; set; }
        /// <summary>
        /// Escaped with @ because operator is a C# keyword.
        /// </summary>
        public string @operator { get; set; }
        public string origem { get; set; }
        public int p_decimal { get; set; }
        public Nullable<decimal> pFCP { get; set; }
        public Nullable<decimal> pis_aliq { get; set; }
        public string pis_cst { get; set; }
        public string pis_NatRec { get; set; }
        public string propria_terceiros { get; set; }
        public Nullable<decimal> QtdMinAtacado { get; set; }
        public Nullable<long> seq_alteracao { get; set; }
        public string sigla_unidade { get; set; }
        public int tipo_merc { get; set; }
        public string truncar_arredondar { get; set; }
        /// <summary>
        /// venda is required and defaults to 0, while VendaAtacado and QtdMinAtacado are nullable,
        /// so an unset VendaAtacado reads as null rather than 0.
        /// </summary>
        public decimal venda { get; set; }
        public Nullable<decimal> VendaAtacado { get; set; }
        public Nullable<decimal> Estoque_Ideal { get; set; }
        public bool descricaoEdit { get; set; }
    
        public virtual Aliquota Aliquota { get; set; }
        public virtual Fornecedor Fornecedor { get; set; }
        public virtual Grupo Grupo { get; set; }
        public virtual GruposFiscais GruposFiscais { get; set; }
        public virtual ICollection<M_Item> M_Item { get; set; }
        public virtual ICollection<M_SubItem> M_SubItem { get; set; }
        public virtual Unidade Unidade { get; set; }
    }
}
