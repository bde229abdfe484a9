/*
 * Holds one Funcionario record as settable properties, plus four collections linking it to
 * DAV_Item, Mesa_Item, PagDivida and Cliente objects. The partial class adds no behaviour beyond
 * creating those collections.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class Funcionario
    {
        /// <summary>
        /// All four collections start empty rather than null, so enumerating or adding to them
        /// needs no null check.
        /// </summary>
        public Funcionario()
        {
            this.DAV_Item = new HashSet<DAV_Item>();
            this.Mesa_Item = new HashSet<Mesa_Item>();
            this.PagDivida = new HashSet<PagDivida>();
            this.Cliente = new HashSet<Cliente>();
        }
    
        /// <summary>
        /// Comissao and Max_Desconto are nullable, so an unset value stays null instead of reading
        /// as zero.
        /// </summary>
        public Nullable<decimal> Comissao { get; set; }
        public System.DateTime DtModify { get; set; }
        public int Id_Funcionario { get; set; }
        public bool Inativa { get; set; }
        public Nullable<decimal> Max_Desconto { get; set; }
        public string Nome_Funcionario { get; set; }
        public string Obs { get; set; }
        public string Operator { get; set; }
        public Nullable<long> Seq_Alteracao { get; set; }
    
        public virtual ICollection<DAV_Item> DAV_Item { get; set; }
        public virtual ICollection<Mesa_Item> Mesa_Item { get; set; }
        public virtual ICollection<PagDivida> PagDivida { get; set; }
        public virtual ICollection<Cliente> Cliente { get; set; }
    }
}
