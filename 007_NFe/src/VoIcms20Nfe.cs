/*
 * Describes the ICMS group for CST 20 under parent N04: the own-operation fields plus a required
 * base-reduction percentage, with no substitution block. vICMSDeson is the only optional element,
 * and unlike the 30, 40 and 70 classes there is no motDesICMS property beside it.
 */
using LorviRex.Fiscal.Serializacao;
namespace Nfe
{
  /// <summary>
  /// ICMS20 (N04), grupo do ICMS (N01)
  /// </summary>
  public class VoIcms20Nfe
  {
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "orig", Id = "N11", IdPai = "N04", MinimoOcorrencias = 1)]
    public string Origem { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "CST", Id = "N12", IdPai = "N04", MinimoOcorrencias = 1, ListaPermitida = "20")]
    public string Cst { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "modBC", Id = "N13", IdPai = "N04", MinimoOcorrencias = 1, ListaPermitida = "0,1,2,3")]
    public string ModalidadeBaseCalculoIcms { get; set; }

    /// <summary>
    /// Required here, with four decimals, so 33.33 renders as 33.3300. The class does not apply it
    /// to ValorBaseCalculoIcms; the two are stored independently.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pRedBC", Id = "N14", IdPai = "N04", MinimoOcorrencias = 1, Formato = "{0:0.0000}")]
    public double PercentualReducaoBaseCalculoIcms { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vBC", Id = "N15", IdPai = "N04", MinimoOcorrencias = 1, Formato = "{0:0.00}")]
    public double ValorBaseCalculoIcms { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pICMS", Id = "N16", IdPai = "N04", MinimoOcorrencias = 1, Formato = "{0:0.0000}")]
    public double AliquotaIcms { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vICMS", Id = "N17", IdPai = "N04", MinimoOcorrencias = 1, Formato = "{0:0.00}")]
    public double ValorIcms { get; set; }

    /// <summary>
    /// Optional amount with two decimals. As a double, it reads 0 when never set.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vICMSDeson", Id = "N27a", IdPai = "N04", MinimoOcorrencias = 0, Formato = "{0:0.00}")]
    public double ValorIcmsDesonerado { get; set; }
  }
}
