/*
 * Entity with NumeroLote, Qtd, CodAgregacao, and Fabricacao and Validade dates. It shares
 * VendaItens' id_Venda and seq_item fields and navigates to that item.
 */
namespace JalbeRix
{
    using System;
    
    public partial class VendaRastro
    {
        public string CodAgregacao { get; set; }
        public System.DateTime Fabricacao { get; set; }
        public int id_Venda { get; set; }
        public int id_VendaRastro { get; set; }
        public string NumeroLote { get; set; }
        public decimal Qtd { get; set; }
        public int seq_item { get; set; }
        public System.DateTime Validade { get; set; }
    
        public virtual VendaItens VendaItens { get; set; }
    }
}
