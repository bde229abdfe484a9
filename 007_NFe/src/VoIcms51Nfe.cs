/*
 * Describes the ICMS group for CST 51 under parent N07, where only orig and CST are required and
 * every other element has MinimoOcorrencias 0. Besides the usual base, reduction, rate and tax, it
 * carries the operation amount, the deferral percentage and the deferred amount. These have Ids
 * N16a to N16c and are placed between pICMS and vICMS. The class computes none of these amounts;
 * each is set on its own.
 */
using LorviRex.Fiscal.Serializacao;
namespace Nfe
{
  /// <summary>
  /// ICMS51 (N07), grupo do ICMS (N01)
  /// </summary>
  public class VoIcms51Nfe
  {
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "orig", Id = "N11", IdPai = "N07", MinimoOcorrencias = 1)]
    public string Origem { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "CST", Id = "N12", IdPai = "N07", MinimoOcorrencias = 1, ListaPermitida = "51")]
    public string Cst { get; set; }

    /// <summary>
    /// Unlike in the 00, 20 and 70 classes, modBC is optional here, though it is still limited to
    /// codes 0 to 3.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "modBC", Id = "N13", IdPai = "N07", MinimoOcorrencias = 0, ListaPermitida = "0,1,2,3")]
    public string ModalidadeBaseCalculoIcms { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pRedBC", Id = "N14", IdPai = "N07", MinimoOcorrencias = 0, Formato = "{0:0.0000}")]
    public double PercentualReducaoBaseCalculoIcms { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vBC", Id = "N15", IdPai = "N07", MinimoOcorrencias = 0, Formato = "{0:0.00}")]
    public double ValorBaseCalculoIcms { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pICMS", Id = "N16", IdPai = "N07", MinimoOcorrencias = 0, Formato = "{0:0.0000}")]
    public double AliquotaIcms { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vICMSOp", Id = "N16a", IdPai = "N07", MinimoOcorrencias = 0, Formato = "{0:0.00}")]
    public double ValorIcmsOperacao { get; set; }

    /// <summary>
    /// Four decimals, so 100 renders as 100.0000.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pDif", Id = "N16b", IdPai = "N07", MinimoOcorrencias = 0, Formato = "{0:0.0000}")]
    public double PerecentualDiferimento { get; set; }

    /// <summary>
    /// Deferred amount with two decimals. As with every double here, an unset value reads 0.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vICMSDif", Id = "N16c", IdPai = "N07", MinimoOcorrencias = 0, Formato = "{0:0.00}")]
    public double ValorIcmsDiferido { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vICMS", Id = "N17", IdPai = "N07", MinimoOcorrencias = 0, Formato = "{0:0.00}")]
    public double ValorIcms { get; set; }
  }
}
