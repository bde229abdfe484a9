/*
 * Holds one result row in which every field is a string or nullable, so any column can arrive
 * empty; it has no references to other objects and no behaviour.
 */
namespace JalbeRix
{
    using System;
    
    public partial class Inventario_Result
    {
        public string CodBar { get; set; }
        public Nullable<int> Id_MItem { get; set; }
        public string Sigla_Unidade { get; set; }
        public string Mes { get; set; }
        public Nullable<decimal> Vl_Unit_Venda { get; set; }
        public Nullable<decimal> Vl_Unit_Compra { get; set; }
        public Nullable<decimal> Estoque { get; set; }
    }
}
