/*
 * Holds the PIS fields under IdPai Q03, where CST may only be 03. All four fields are required
 * exactly once: qBCProd, vAliqProd and the value vPIS. They use the same Ids Q11, Q12 and Q10 as
 * VoImpostoPisOutrSat, but here they are non-nullable doubles because every field is required.
 */
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoImpostoPisQtdeSat
    {
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "CST", TipoPropriedade = TipoPropriedadeXml.String, ListaPermitida = "03", MinimoOcorrencias = 1, MaximoOcorrencias = 1, Origem = OrigemElemento.Sat, Id="Q07", IdPai = "Q03")]
        public string Cst { get; set; }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "qBCProd", TipoPropriedade = TipoPropriedadeXml.Decimal, ValorMinimo = 0, ValorMaximo = 999999999999.9999, MinimoOcorrencias = 1, MaximoOcorrencias = 1, Formato="{0:0.0000}", Origem = OrigemElemento.Sat, Id="Q11", IdPai = "Q03")]
        public double QuantidadeVendida { get; set; }
        /// <summary>
        /// Formato {0:0.0000} writes four decimals, so 0.12 becomes 0.1200.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "vAliqProd", TipoPropriedade = TipoPropriedadeXml.Decimal, ValorMinimo = 0, ValorMaximo = 99999999999.9999, MinimoOcorrencias = 1, MaximoOcorrencias = 1, Formato="{0:0.0000}", Origem = OrigemElemento.Sat, Id="Q12", IdPai = "Q03")]
        public double AliquotaReais { get; set; }
        /// <summary>
        /// Origem Documento sets vPIS apart from the Sat-origin fields above it.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "vPIS", TipoPropriedade = TipoPropriedadeXml.Decimal, ValorMinimo = 0, ValorMaximo = 9999999999999.99, MinimoOcorrencias = 1, MaximoOcorrencias = 1, Formato="{0:0.00}", Origem = OrigemElemento.Documento, Id="Q10", IdPai = "Q03")]
        public double Valor { get; set; }
    }
}
