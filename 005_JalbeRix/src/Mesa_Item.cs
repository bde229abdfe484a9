/*
 * Holds one item placed on a Mesa_Pedido, with qtd, ValorUnitario, Desconto, DataHora and a
 * cancelado flag, plus references to its Funcionario, M_Item and Mesa_Pedido.
 */
namespace JalbeRix
{
    using System;
    
    public partial class Mesa_Item
    {
        public bool cancelado { get; set; }
        /// <summary>
        /// Nullable, so an item can carry no cod_vendedor value.
        /// </summary>
        public Nullable<int> cod_vendedor { get; set; }
        public string codbar { get; set; }
        public System.DateTime DataHora { get; set; }
        public int decimal_qtd { get; set; }
        public int decimal_unit { get; set; }
        public decimal Desconto { get; set; }
        public string id_mesa { get; set; }
        public int id_mesa_item { get; set; }
        public string id_mesa_transfer { get; set; }
        public decimal qtd { get; set; }
        public string trunc_arredond { get; set; }
        public decimal ValorUnitario { get; set; }
    
        public virtual Funcionario Funcionario { get; set; }
        public virtual M_Item M_Item { get; set; }
        public virtual Mesa_Pedido Mesa_Pedido { get; set; }
    }
}
