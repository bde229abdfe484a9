/*
 * Describes the ICMS group for CST 00 as six auto-properties whose InformacaoFiscal attributes all
 * share parent N02 and all set MinimoOcorrencias 1, so every element is declared required. The
 * class does no arithmetic: ValorIcms is stored as set and is not derived from
 * ValorBaseCalculoIcms and AliquotaIcms.
 */
using LorviRex.Fiscal.Serializacao;
namespace Nfe
{
  /// <summary>
  /// ICMS00 (N02), grupo do ICMS (N01)
  /// </summary>
  public class VoIcms00Nfe
  {
    /// <summary>
    /// Origem declares no ListaPermitida, so no accepted codes are listed for it.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "orig", Id = "N11", IdPai = "N02", MinimoOcorrencias = 1)]
    public string Origem { get; set; }

    /// <summary>
    /// Only "00" is listed. The Ids N11 and N12 repeat across all the ICMS classes, so the IdPai
    /// value is what places them in this group.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "CST", Id = "N12", IdPai = "N02", MinimoOcorrencias = 1, ListaPermitida = "00")]
    public string Cst { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "modBC", Id = "N13", IdPai = "N02", MinimoOcorrencias = 1, ListaPermitida = "0,1,2,3")]
    public string ModalidadeBaseCalculo { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vBC", Id = "N15", IdPai = "N02", MinimoOcorrencias = 1, Formato = "{0:0.00}")]
    public double ValorBaseCalculoIcms { get; set; }

    /// <summary>
    /// The rate uses four decimals and the amounts use two, so 18 renders as 18.0000 and 100 as
    /// 100.00.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pICMS", Id = "N16", IdPai = "N02", MinimoOcorrencias = 1, Formato = "{0:0.0000}")]
    public double AliquotaIcms { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vICMS", Id = "N17", IdPai = "N02", MinimoOcorrencias = 1, Formato = "{0:0.00}")]
    public double ValorIcms { get; set; }
  }
}
