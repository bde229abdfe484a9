/*
 * Holds required orig and CSOSN text and two optional numeric elements, each mapped to XML by its
 * InformacaoFiscal attribute.
 */
using LorviRex.Fiscal.Serializacao;
namespace Nfe
{
  public class VoIcmsSn500Nfe
  {
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "orig", Id = "N11", IdPai = "N10g", MinimoOcorrencias = 1)]
    public string Origem { get; set; }

    /// <summary>
    /// No ListaPermitida is set, so this attribute gives no allowed-code list for CSOSN.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "CSOSN", Id = "N12a", IdPai = "N10g", MinimoOcorrencias = 1)]
    public string Csosn { get; set; }

    /// <summary>
    /// MinimoOcorrencias 0 with no MaximoOcorrencias; being a double, an unset value reads as 0,
    /// formatted to two decimals.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vBCSTRet", Id = "N25.1", IdPai = "N10f", MinimoOcorrencias = 0, Formato = "{0:0.00}")]
    public double ValorBaseCalculoIcmsRetido { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vICMSSTRet", Id = "N25.1", IdPai = "N10f", MinimoOcorrencias = 0, Formato = "{0:0.00}")]
    public double ValorIcmsRetido { get; set; }
  }
}
