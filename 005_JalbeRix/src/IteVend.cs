/*
 * Holds one line item of a PedVend: identifiers, qtd, valorunitario, desconto, acrescimo and
 * subtotal, plus links to its M_Item, its PedVend and a collection of SubVend rows. subtotal is
 * stored as its own field rather than computed. Nothing here recomputes it when qtd or
 * valorunitario change, so code that edits one must keep the others consistent.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class IteVend
    {
        /// <summary>
        /// Only SubVend is a collection, and it starts empty; M_Item and PedVend stay null until
        /// assigned.
        /// </summary>
        public IteVend()
        {
            this.SubVend = new HashSet<SubVend>();
        }
    
        public decimal acrescimo { get; set; }
        public string cancelamento { get; set; }
        public string cod_aliq_emissor { get; set; }
        public int cod_vendedor { get; set; }
        public string codbar { get; set; }
        public int coo { get; set; }
        public int cro { get; set; }
        /// <summary>
        /// decimal_qtd and decimal_unit are plain ints kept next to qtd and valorunitario. Nothing
        /// in this class rounds the decimal values to them, so the decimals keep whatever precision
        /// they are given.
        /// </summary>
        public int decimal_qtd { get; set; }
        public int decimal_unit { get; set; }
        public decimal desconto { get; set; }
        public string descricao { get; set; }
        public string id_emissor { get; set; }
        public int id_merc { get; set; }
        public bool inativa { get; set; }
        public Nullable<decimal> ipi { get; set; }
        public int kit { get; set; }
        public int kititem { get; set; }
        public string obs { get; set; }
        public string @operator { get; set; }
        public string propria_terceiros { get; set; }
        public decimal qtd { get; set; }
        public Nullable<long> seq_alteracao { get; set; }
        public int seq_item { get; set; }
        public string sigla_unid { get; set; }
        public Nullable<int> sub_item { get; set; }
        public decimal subtotal { get; set; }
        public string trunc_arredond { get; set; }
        public decimal valorunitario { get; set; }
    
        public virtual M_Item M_Item { get; set; }
        public virtual PedVend PedVend { get; set; }
        public virtual ICollection<SubVend> SubVend { get; set; }
    }
}
