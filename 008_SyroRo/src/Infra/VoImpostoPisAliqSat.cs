/*
 * Holds four required PIS fields under IdPai Q02: a CST string that ListaPermitida limits to 01,
 * 02 or 05, the base vBC, the rate pPIS and the value vPIS.
 */
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoImpostoPisAliqSat
    {
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "CST", TipoPropriedade = TipoPropriedadeXml.String, ListaPermitida = "01,02,05", MinimoOcorrencias = 1, MaximoOcorrencias = 1, Origem = OrigemElemento.Sat, Id="Q07", IdPai = "Q02")]
        public string Cst { get; set; }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "vBC", TipoPropriedade = TipoPropriedadeXml.Decimal, ValorMinimo = 0, ValorMaximo = 9999999999999.99, MinimoOcorrencias = 1, MaximoOcorrencias = 1, Formato="{0:0.00}", Origem = OrigemElemento.Sat, Id="Q08", IdPai = "Q02")]
        public double ValorBaseCalculo { get; set; }
        /// <summary>
        /// The rate is capped at 9.9999 and written with four decimals, so 0.5 becomes 0.5000.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "pPIS", TipoPropriedade = TipoPropriedadeXml.Decimal, ValorMinimo = 0, ValorMaximo = 9.9999, MinimoOcorrencias = 1, MaximoOcorrencias = 1, Formato = "{0:0.0000}", Origem = OrigemElemento.Sat, Id="Q09", IdPai = "Q02")]
        public double AliquotaPercentual { get; set; }
        /// <summary>
        /// Only vPIS carries Origem Documento; the other three fields carry Origem Sat.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "vPIS", TipoPropriedade = TipoPropriedadeXml.Decimal, ValorMinimo = 0, ValorMaximo = 9999999999999.99, MinimoOcorrencias = 1, MaximoOcorrencias = 1, Formato="{0:0.00}", Origem = OrigemElemento.Documento, Id="Q10", IdPai = "Q02")]
        public double Valor { get; set; }
    }
}
