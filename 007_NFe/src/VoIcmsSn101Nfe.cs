/*
 * A plain data object; the InformacaoFiscal attributes on each property give the serializer its
 * XML element name, identifiers, required occurrence count and number format.
 */
using LorviRex.Fiscal.Serializacao;
namespace Nfe
{
  public class VoIcmsSn101Nfe
  {
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "orig", Id = "N11", IdPai = "N10", MinimoOcorrencias = 1)]
    public string Origem { get; set; }

    /// <summary>
    /// Only "101" is in ListaPermitida, so this element accepts that single code.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "CSOSN", Id = "N12a", IdPai = "N10c", MinimoOcorrencias = 1, ListaPermitida = "101")]
    public string Csosn { get; set; }

    /// <summary>
    /// The format "{0:0.0000}" writes four decimals, so 2.5 becomes 2.5000.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pCredSN", Id = "N29", IdPai = "N10c", MinimoOcorrencias = 1, Formato = "{0:0.0000}")]
    public double PercentualCreditoSn { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vCredICMSSN", Id = "N30", IdPai = "N10c", MinimoOcorrencias = 1, Formato = "{0:0.00}")]
    public double ValorCreditoIcmsSn { get; set; }
  }
}
