/*
 * Describes the ICMS group for CST 70 under parent N09, the broadest of these classes. It joins
 * the own-operation block with a required reduction percentage, the full substitution block, and
 * the optional relief amount and reason. The required elements are orig, CST, both modalities,
 * pRedBC, vBC, pICMS, vICMS, vBCST, pICMSST and vICMSST. pMVAST, pRedBCST, vICMSDeson and
 * motDesICMS are optional. As in the other classes, values are plain auto-properties with no
 * computation or checks.
 */
using LorviRex.Fiscal.Serializacao;
namespace Nfe
{
  /// <summary>
  /// ICMS70 (N09), grupo do ICMS (N01)
  /// </summary>
  public class VoIcms70Nfe
  {
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "orig", Id = "N11", IdPai = "N09", MinimoOcorrencias = 1)]
    public string Origem { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "CST", Id = "N12", IdPai = "N09", MinimoOcorrencias = 1, ListaPermitida = "70")]
    public string Cst { get; set; }

    /// <summary>
    /// Own-operation modality limited to codes 0 to 3.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "modBC", Id = "N13", IdPai = "N09", MinimoOcorrencias = 1, ListaPermitida = "0,1,2,3")]
    public string ModalidadeBaseCalculoIcms { get; set; }

    /// <summary>
    /// Required here, as in the 20 class. With the four-decimal pattern, 61.11 renders as 61.1100,
    /// and the class does not apply the percentage to the base.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pRedBC", Id = "N14", IdPai = "N09", MinimoOcorrencias = 1, Formato = "{0:0.0000}")]
    public double PercentualReducaoBaseCalculoIcms { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vBC", Id = "N15", IdPai = "N09", MinimoOcorrencias = 1, Formato = "{0:0.00}")]
    public double ValorBaseCalculoIcms { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pICMS", Id = "N16", IdPai = "N09", MinimoOcorrencias = 1, Formato = "{0:0.0000}")]
    public double AliquotaIcms { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vICMS", Id = "N17", IdPai = "N09", MinimoOcorrencias = 1, Formato = "{0:0.00}")]
    public double ValorIcms { get; set; }

    /// <summary>
    /// The substitution modality allows codes 0 to 5, two more than modBC above.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "modBCST", Id = "N18", IdPai = "N09", MinimoOcorrencias = 1, ListaPermitida = "0,1,2,3,4,5")]
    public string ModalidadeBaseCalculoIcmsSt { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pMVAST", Id = "N19", IdPai = "N09", MinimoOcorrencias = 0, Formato = "{0:0.0000}")]
    public double PercentualMargemValorAdicionado { get; set; }

    /// <summary>
    /// Optional reduction of the substitution base. It is separate from pRedBC, which has Id N14
    /// and is required.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pRedBCST", Id = "N20", IdPai = "N09", MinimoOcorrencias = 0, Formato = "{0:0.0000}")]
    public double PercentualReducaoBaseCalculoIcmsSt { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vBCST", Id = "N21", IdPai = "N09", MinimoOcorrencias = 1, Formato = "{0:0.00}")]
    public double ValorBaseCalculoIcmsSt { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pICMSST", Id = "N22", IdPai = "N09", MinimoOcorrencias = 1, Formato = "{0:0.0000}")]
    public double AliquotaIcmsSt { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vICMSST", Id = "N23", IdPai = "N09", MinimoOcorrencias = 1, Formato = "{0:0.00}")]
    public double ValorIcmsSt { get; set; }

    /// <summary>
    /// Optional relief amount with two decimals, which reads 0 when unset.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vICMSDeson", Id = "N27a", IdPai = "N09", MinimoOcorrencias = 0, Formato = "{0:0.00}")]
    public double ValorIcmsDesonerado { get; set; }

    /// <summary>
    /// Free text with no declared code list, null until set.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "motDesICMS", Id = "N28", IdPai = "N09", MinimoOcorrencias = 0)]
    public string MotivoDesoneracaoIcms { get; set; }
  }
}
