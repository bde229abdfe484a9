/*
 * Holds one Mesa_Pedido, identified by its id_mesa text, with header values such as DataHora,
 * pessoas and Desconto, and the collection of its Mesa_Item rows.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class Mesa_Pedido
    {
        /// <summary>
        /// The item collection starts empty, so a new pedido can take Mesa_Item objects straight
        /// away.
        /// </summary>
        public Mesa_Pedido()
        {
            this.Mesa_Item = new HashSet<Mesa_Item>();
        }
    
        public int CER_cm { get; set; }
        public int COO_cm { get; set; }
        public string cpf_cnpj { get; set; }
        public int CRO_cm { get; set; }
        public System.DateTime DataHora { get; set; }
        /// <summary>
        /// Delivery is the only nullable DateTime here; DataHora and DtModify default to
        /// DateTime.MinValue when not set.
        /// </summary>
        public Nullable<System.DateTime> Delivery { get; set; }
        public decimal Desconto { get; set; }
        public System.DateTime DtModify { get; set; }
        public int ECF_cm { get; set; }
        public string id_emissor_cm { get; set; }
        public string id_mesa { get; set; }
        public string nome_razao { get; set; }
        public string obs { get; set; }
        public string Operator { get; set; }
        public int pessoas { get; set; }
    
        public virtual ICollection<Mesa_Item> Mesa_Item { get; set; }
    }
}
