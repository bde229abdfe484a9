/*
 * Groups six PIS values (two rates, CST, quantity sold, amount and base) as plain get/set
 * properties with no InformacaoFiscal attributes. The class has no access modifier, so it is
 * internal to its assembly. Nothing in it derives one value from another.
 */
namespace Nfe
{
    class VoPis
    {
        private double aliquotaPercentual;
        private double aliquotaReais;
        private string cst;
        private double quantidadeVendida;
        private double valor;
        private double valorBaseCalculo;

        /// <summary>
        /// The percentage rate and the currency rate are stored independently, so setting one
        /// neither clears nor recomputes the other.
        /// </summary>
        public double AliquotaPercentual
        {
            get { return this.aliquotaPercentual; }
            set { this.aliquotaPercentual = value; }
        }

        public double AliquotaReais
        {
            get { return this.aliquotaReais; }
            set { this.aliquotaReais = value; }
        }

        public string CST
        {
            get { return this.cst; }
            set { this.cst = value; }
        }

        public double QuantidadeVendida
        {
            get { return this.quantidadeVendida; }
            set { this.quantidadeVendida = value; }
        }

        public double Valor
        {
            get { return this.valor; }
            set { this.valor = value; }
        }

        public double ValorBaseCalculo
        {
            get { return this.valorBaseCalculo; }
            set { this.valorBaseCalculo = value; }
        }
    }
}
