/*
 * Holds one sold-item row with the same columns as vw_VendasPorMovimento, combining sale
 * identifiers, item description, price, quantity, adjustments and group data; it has no navigation
 * properties or methods.
 */
namespace JalbeRix
{
    using System;
    
    public partial class vw_VendasPorReducao
    {
        public string id_emissor { get; set; }
        public string COO { get; set; }
        public string CRO { get; set; }
        /// <summary>
        /// DataRef is a non-nullable DateTime here, so a row with no date cannot be represented,
        /// and an unset value reads as DateTime.MinValue.
        /// </summary>
        public System.DateTime DataRef { get; set; }
        public string Hora { get; set; }
        public string NomeNaVenda { get; set; }
        public string cpf_cnpj { get; set; }
        public string CodBar { get; set; }
        public string Descricao { get; set; }
        public decimal valorunitario { get; set; }
        /// <summary>
        /// Among the price fields, only valorunitario is non-nullable; QTD, AcrescimoItem,
        /// DescontoItem and SubTotal may be null, and SubTotal is stored rather than computed from
        /// the others.
        /// </summary>
        public Nullable<decimal> QTD { get; set; }
        public Nullable<decimal> AcrescimoItem { get; set; }
        public Nullable<decimal> DescontoItem { get; set; }
        public Nullable<decimal> SubTotal { get; set; }
        /// <summary>
        /// decimal_unit and decimal_qtd travel as ints beside the values; any rounding or display
        /// based on them happens outside this class.
        /// </summary>
        public int decimal_unit { get; set; }
        public int decimal_qtd { get; set; }
        public string NomeNoCadastro { get; set; }
        public int id_turno { get; set; }
        public Nullable<int> cod_vendedor { get; set; }
        public string sigla_unid { get; set; }
        public string @operator { get; set; }
        public string TipoVenda { get; set; }
        public string Modelo { get; set; }
        public Nullable<int> Numero { get; set; }
        public string Serie { get; set; }
        public string SubSerie { get; set; }
        public Nullable<int> id_grupo { get; set; }
        public string referencia { get; set; }
        /// <summary>
        /// compra is nullable, so null marks a missing value, which is distinct from 0.
        /// </summary>
        public Nullable<decimal> compra { get; set; }
        public Nullable<int> tipo_merc { get; set; }
        public string desc_grupo { get; set; }
    }
}
