/*
 * Holds the PISST values that sit under R01, the Id that VoImpostoSat gives its PisSt property.
 * Unlike the PIS classes, it has no CST field. Every field except vPIS is an optional double? with
 * MinimoOcorrencias 0, so null marks an absent value. The Ids run from R02 to R06 and do not reuse
 * the Q series.
 */
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoImpostoPisStSat
    {
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "vBC", TipoPropriedade = TipoPropriedadeXml.Decimal, ValorMinimo = 0, ValorMaximo = 9999999999999.99, MinimoOcorrencias = 0, MaximoOcorrencias = 1, Origem = OrigemElemento.Sat, Id = "R02", IdPai = "R01", Formato="{0:0.00}")]
        public double? ValorBaseCalculo { get; set; }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "pPIS", TipoPropriedade = TipoPropriedadeXml.Decimal, ValorMinimo = 0, ValorMaximo = 9.9999, MinimoOcorrencias = 0, MaximoOcorrencias = 1, Origem = OrigemElemento.Sat, Id = "R03", IdPai = "R01", Formato="{0:0.0000}")]
        public double? AliquotaPercentual { get; set; }
        /// <summary>
        /// qBCProd is written with four decimals, so 3 becomes 3.0000.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "qBCProd", TipoPropriedade = TipoPropriedadeXml.Decimal, ValorMinimo = 0, ValorMaximo = 999999999999.9999, MinimoOcorrencias = 0, MaximoOcorrencias = 1, Origem = OrigemElemento.Sat, Id = "R04", IdPai = "R01", Formato="{0:0.0000}")]
        public double? QuantidadeVendida { get; set; }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "vAliqProd", TipoPropriedade = TipoPropriedadeXml.Decimal, ValorMinimo = 0, ValorMaximo = 99999999999.9999, MinimoOcorrencias = 0, MaximoOcorrencias = 1, Origem = OrigemElemento.Sat, Id = "R05", IdPai = "R01", Formato="{0:0.###0}")]
        public double? AliquotaReais { get; set; }
        /// <summary>
        /// vPIS is the one required field and the one field with Origem Documento.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "vPIS", TipoPropriedade = TipoPropriedadeXml.Decimal, ValorMinimo = 0, ValorMaximo = 9999999999999.99, MinimoOcorrencias = 1, MaximoOcorrencias = 1, Origem = OrigemElemento.Documento, Id = "R06", IdPai = "R01", Formato="{0:0.00}")]
        public double Valor { get; set; }
    }
}
