/*
 * Describes the ICMS group for CST 60 under parent N08. It holds only origin and CST as required
 * elements, plus two optional amounts for the retained base and tax.
 */
using LorviRex.Fiscal.Serializacao;
namespace Nfe
{
  /// <summary>
  /// ICMS60 (N08), grupo do ICMS (N01)
  /// </summary>
  public class VoIcms60Nfe
  {
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "orig", Id = "N11", IdPai = "N08", MinimoOcorrencias = 1)]
    public string Origem { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "CST", Id = "N12", IdPai = "N08", MinimoOcorrencias = 1, ListaPermitida = "60")]
    public string Cst { get; set; }

    /// <summary>
    /// Both retained values use two decimals and read 0 when never set.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vBCSTRet", Id = "N26", IdPai = "N08", MinimoOcorrencias = 0, Formato = "{0:0.00}")]
    public double ValorBaseCalculoIcmsRetido { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vICMSSTRet", Id = "N27", IdPai = "N08", MinimoOcorrencias = 0, Formato = "{0:0.00}")]
    public double ValorIcmsRetido { get; set; }
  }
}
