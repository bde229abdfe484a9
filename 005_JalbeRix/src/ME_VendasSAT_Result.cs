/*
 * Holds one result row whose fields are all strings or nullable. The Produto and Insumo flags can
 * therefore be null, and Data is text rather than a DateTime.
 */
namespace JalbeRix
{
    using System;
    
    public partial class ME_VendasSAT_Result
    {
        public string CodBar { get; set; }
        public string Data { get; set; }
        public string Tipo { get; set; }
        public Nullable<decimal> Qtd { get; set; }
        public Nullable<decimal> Vl_Unit_Venda { get; set; }
        public Nullable<decimal> Vl_Unit_Compra { get; set; }
        public Nullable<decimal> SubTotal { get; set; }
        public Nullable<bool> Produto { get; set; }
        public Nullable<bool> Insumo { get; set; }
    }
}
