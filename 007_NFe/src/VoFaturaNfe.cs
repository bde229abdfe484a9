/*
 * Carries an NF-e invoice: a number and three monetary amounts. Each is tagged with an
 * InformacaoFiscal attribute naming its XML element under parent Y02, allowing zero or one
 * occurrence, with a two-decimal format for the amounts. Values are only stored; none is computed
 * from another.
 */
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    /// <summary>
    /// Fatura NF-e
    /// </summary>
    public class VoFaturaNfe
    {
        #region Propriedades

        private string numeroFatura;
        /// <summary>
        /// nFat declares only a 60-character maximum and no ComprimentoMinimo.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "nFat",
            Id = "Y03",
            IdPai = "Y02",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            ComprimentoMaximo = 60)]
        public string NumeroFatura
        {
            get { return this.numeroFatura; }
            set { this.numeroFatura = value; }
        }

        /// <summary>
        /// As a double this field holds 0 when never set, so an optional amount always has a value
        /// to format.
        /// </summary>
        private double valorOriginalFatura;
        /// <summary>
        /// The format {0:0.00} renders two decimals, so 1500 becomes 1500.00 and 99.999 rounds to
        /// 100.00 (shown with a point as the separator).
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.numerico,
            Nome = "vOrig",
            Id = "Y04",
            IdPai = "Y02",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorOriginalFatura
        {
            get { return this.valorOriginalFatura; }
            set { this.valorOriginalFatura = value; }
        }

        private double valorDesconto;
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.numerico,
            Nome = "vDesc",
            Id = "Y05",
            IdPai = "Y02",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorDesconto
        {
            get { return this.valorDesconto; }
            set { this.valorDesconto = value; }
        }

        private double valorLiquidoFatura;
        /// <summary>
        /// The net amount is set independently: with vOrig 1500 and vDesc 100, a caller must store
        /// 1400 itself, because no code here subtracts.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.numerico,
            Nome = "vLiq",
            Id = "Y06",
            IdPai = "Y02",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorLiquidoFatura
        {
            get { return this.valorLiquidoFatura; }
            set { this.valorLiquidoFatura = value; }
        }
        #endregion
    }
}
