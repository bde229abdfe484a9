/*
 * Entity for one numbered text and XML record (seq_Carta) attached to a Vendas row through
 * id_venda, with Protocolo, DataHora and a PDC_Sync flag.
 */
namespace JalbeRix
{
    using System;
    
    public partial class VendaCartaCorrecao
    {
        public System.DateTime DataHora { get; set; }
        public int id_carta { get; set; }
        public string Id_CCe { get; set; }
        public int id_venda { get; set; }
        public string Protocolo { get; set; }
        public int seq_Carta { get; set; }
        public string Texto { get; set; }
        public string XmlCarta { get; set; }
        public bool PDC_Sync { get; set; }
    
        public virtual Vendas Vendas { get; set; }
    }
}
