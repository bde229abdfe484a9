/*
 * Stores one item of an Orcamentos record, tied to it through id_Orcamento and the Orcamentos
 * navigation, with quantidade, valorUnitario, desconto and subTotal kept as separate stored
 * values.
 */
namespace JalbeRix
{
    public partial class OrcamentoItens
    {
        public string codbar { get; set; }
        /// <summary>
        /// Holds JSON as plain text; nothing in this class parses or validates it.
        /// </summary>
        public string dadosJsonItem { get; set; }
        public decimal desconto { get; set; }
        public string descricao { get; set; }
        public long id_Orcamento { get; set; }
        public long id_OrcamentoItem { get; set; }
        public int p_decimal { get; set; }
        public int q_decimal { get; set; }
        public decimal quantidade { get; set; }
        public int statusItem { get; set; }
        public decimal subTotal { get; set; }
        public decimal valorUnitario { get; set; }
    
        public virtual Orcamentos Orcamentos { get; set; }
    }
}
