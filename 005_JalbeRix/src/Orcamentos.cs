/*
 * Holds an Orcamentos record and its OrcamentoItens lines. Valor is a stored decimal; nothing here
 * computes it from the items.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class Orcamentos
    {
        public Orcamentos()
        {
            // Empty at construction so items can be added to a new record. Items of an existing
            // record load only when a query through Entities includes them.
            this.OrcamentoItens = new HashSet<OrcamentoItens>();
        }
    
        public Nullable<System.DateTime> AgendaPara { get; set; }
        public string DadosJson { get; set; }
        /// <summary>
        /// Not nullable, unlike AgendaPara, so leaving it unset leaves DateTime.MinValue in it.
        /// </summary>
        public System.DateTime DataPedido { get; set; }
        public long id_Orcamento { get; set; }
        public string Mesa { get; set; }
        public string NomeCliente { get; set; }
        public string Pedido { get; set; }
        public int Status { get; set; }
        public string TipoPedido { get; set; }
        public decimal Valor { get; set; }
    
        public virtual ICollection<OrcamentoItens> OrcamentoItens { get; set; }
    }
}
