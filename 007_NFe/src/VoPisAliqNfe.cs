/*
 * Holds the PIS group tagged Q02 as four mandatory entries, Q06 to Q09: a CST code, a base, a rate
 * and an amount. Values pass through unchanged, and the amount is stored as given rather than
 * computed from the base and rate.
 */
namespace Nfe
{
    using LorviRex.Fiscal.Serializacao;

    public class VoPisAliqNfe
    {
        private string cst;
        private double valorBaseCalculo;
        private double aliquotaPis;
        private double valorPis;

        /// <summary>
        /// The CST is limited by declaration to "01" or "02" as two-digit strings. The CST of the
        /// not-taxed group shares id Q06 but declares a different list, 04 to 09, and the two are
        /// told apart by their parent id.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "CST",
            Id = "Q06",
            IdPai = "Q02",
            MinimoOcorrencias = 1,
            ListaPermitida = "01,02")]
        public string Cst
        {
            get { return this.cst; }
            set { this.cst = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.numerico,
            Nome = "vBC",
            Id = "Q07",
            IdPai = "Q02",
            MinimoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorBaseCalculo
        {
            get { return this.valorBaseCalculo; }
            set { this.valorBaseCalculo = value; }
        }

        /// <summary>
        /// The rate uses four decimals, so 1.65 prints as "1.6500", while the base and amount use
        /// two, so 100 prints as "100.00".
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.numerico,
            Nome = "pPIS",
            Id = "Q08",
            IdPai = "Q02",
            MinimoOcorrencias = 1,
            Formato = "{0:0.0000}")]
        public double AliquotaPis
        {
            get { return this.aliquotaPis; }
            set { this.aliquotaPis = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.numerico,
            Nome = "vPIS",
            Id = "Q09",
            IdPai = "Q02",
            MinimoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorPis
        {
            get { return this.valorPis; }
            set { this.valorPis = value; }
        }
    }
}
