/*
 * Represents one line of a PED_Cabecalho. It carries the header's Modelo, Serie, SubSerie and
 * Numero plus seq_item, fields that its PED_Sub rows repeat in turn, and it refers to an M_Item.
 */
namespace JalbeRix
{
    using System.Collections.Generic;
    
    public partial class PED_Item
    {
        public PED_Item()
        {
            // Empty at construction so sub-rows can be added to a new line before saving.
            this.PED_Sub = new HashSet<PED_Sub>();
        }
    
        public string cod_aliq { get; set; }
        public string codbar { get; set; }
        /// <summary>
        /// Decimal_qtd and Decimal_unit are int fields stored beside qtd and valorunitario; nothing
        /// in this class rounds or formats with them.
        /// </summary>
        public int Decimal_qtd { get; set; }
        public int Decimal_unit { get; set; }
        public string descricao { get; set; }
        public int Kit { get; set; }
        public string Modelo { get; set; }
        public int Numero { get; set; }
        public decimal qtd { get; set; }
        public int seq_item { get; set; }
        public string Serie { get; set; }
        public string sigla_unid { get; set; }
        public int sub_item { get; set; }
        public string SubSerie { get; set; }
        public decimal subtotal { get; set; }
        public decimal valorunitario { get; set; }
    
        /// <summary>
        /// Both references are null on a row read through Entities unless the query included them.
        /// </summary>
        public virtual M_Item M_Item { get; set; }
        public virtual PED_Cabecalho PED_Cabecalho { get; set; }
        public virtual ICollection<PED_Sub> PED_Sub { get; set; }
    }
}
