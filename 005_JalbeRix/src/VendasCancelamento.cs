/*
 * Holds one cancellation record for a sale: justification, protocol and XML strings, a nullable
 * timestamp and a sync flag, plus a Vendas reference back to the sale.
 */
namespace JalbeRix
{
    using System;
    
    public partial class VendasCancelamento
    {
        public int ID { get; set; }
        public string IdCancelamento { get; set; }
        /// <summary>
        /// IdNotaCancelada is a plain int, separate from the Vendas reference; nothing here keeps
        /// the two in step.
        /// </summary>
        public int IdNotaCancelada { get; set; }
        public string Justificativa { get; set; }
        public string Modelo { get; set; }
        public string Protocolo { get; set; }
        public string XmlCancelamento { get; set; }
        public string XmlProtocolo { get; set; }
        public Nullable<System.DateTime> DataHora { get; set; }
        public bool PDC_Sync { get; set; }
    
        /// <summary>
        /// Vendas holds a collection of these, so one sale can carry several cancellation records.
        /// </summary>
        public virtual Vendas Vendas { get; set; }
    }
}
