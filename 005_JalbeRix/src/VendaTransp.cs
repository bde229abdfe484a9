/*
 * Holds one row of transport data tied to a sale through id_Venda and the Vendas reference; it has
 * no logic, so every value is whatever the caller or loader assigns.
 */
namespace JalbeRix
{
    using System;
    
    public partial class VendaTransp
    {
        public string Cpf_Cnpj { get; set; }
        public string Endereco { get; set; }
        public string esp { get; set; }
        public int id_Venda { get; set; }
        public string IE { get; set; }
        public string marca { get; set; }
        public string Municipio { get; set; }
        public string Nome { get; set; }
        public string nVol { get; set; }
        /// <summary>
        /// pesoB and pesoL are nullable, so a missing weight stays null rather than becoming 0;
        /// code that sums them must handle null.
        /// </summary>
        public Nullable<decimal> pesoB { get; set; }
        public Nullable<decimal> pesoL { get; set; }
        public Nullable<int> qVol { get; set; }
        public string UF { get; set; }
        public string veicPlaca { get; set; }
        public string veicRNTC { get; set; }
        public string veicUF { get; set; }
    
        /// <summary>
        /// Virtual, so a subclass can override it; Vendas points back here through its own
        /// VendaTransp property.
        /// </summary>
        public virtual Vendas Vendas { get; set; }
    }
}
