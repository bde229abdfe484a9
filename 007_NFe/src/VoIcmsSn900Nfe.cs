/*
 * Holds the widest element set of these classes: required orig and CSOSN text, a mostly required
 * block of base, rate and value elements, then an all-optional block of modBCST-group and credit
 * elements. As elsewhere, each property's InformacaoFiscal attribute gives the serializer its
 * element name, Id, IdPai, occurrence bounds and number format.
 */
using LorviRex.Fiscal.Serializacao;
namespace Nfe
{
  public class VoIcmsSn900Nfe
  {
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "orig", Id = "N11", IdPai = "N10h", MinimoOcorrencias = 1)]
    public string Origem { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "CSOSN", Id = "N12a", IdPai = "N10h", MinimoOcorrencias = 1)]
    public string Csosn { get; set; }

    /// <summary>
    /// modBC is required text, unlike modBCST further down, which is optional.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "modBC", Id = "N13", IdPai = "N10h", MinimoOcorrencias = 1)]
    public string ModalidadeBaseCalculoIcms { get; set; }

    /// <summary>
    /// vBC is required; like every numeric property here it is a double, so an unset value means 0.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vBC", Id = "N15", IdPai = "N10h", MinimoOcorrencias = 1, Formato = "{0:0.00}")]
    public double ValorBaseCalculoIcms { get; set; }

    /// <summary>
    /// pRedBC is the one optional element in the required block; an unset value is 0, which the
    /// four-decimal format renders as 0.0000.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pRedBC", Id = "N14", IdPai = "N10h", MinimoOcorrencias = 0, Formato = "{0:0.0000}")]
    public double PercentualReducaoBaseCalculoIcms { get; set; }

    /// <summary>
    /// Rates use four decimals, e.g. 18 as 18.0000, while the v-prefixed elements use two.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pICMS", Id = "N16", IdPai = "N10h", MinimoOcorrencias = 1, Formato = "{0:0.0000}")]
    public double AliquotaIcms { get; set; }

    /// <summary>
    /// vICMS is required and formatted to two decimals, e.g. 54.1 as 54.10.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vICMS", Id = "N17", IdPai = "N10h", MinimoOcorrencias = 1, Formato = "{0:0.00}")]
    public double ValorIcms { get; set; }

    /// <summary>
    /// From modBCST on, every element has MinimoOcorrencias 0, so all of these are optional; only
    /// modBCST and pMVAST also cap occurrences at one.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "modBCST", Id = "N18", IdPai = "N10h", MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
    public string ModalidadeBaseCalculoIcmsSt { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pMVAST", Id = "N19", IdPai = "N10h", MinimoOcorrencias = 0, MaximoOcorrencias = 1, Formato = "{0:0.0000}")]
    public double PercentualMargemValorAdicionado { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pRedBCST", Id = "N20", IdPai = "N10h", MinimoOcorrencias = 0, Formato = "{0:0.0000}")]
    public double PercentualReducaoBaseCalculoIcmsSt { get; set; }

    /// <summary>
    /// Unlike the 201 and 202 classes, vBCST, pICMSST and vICMSST are optional here.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vBCST", Id = "N21", IdPai = "N10h", MinimoOcorrencias = 0, Formato = "{0:0.00}")]
    public double ValorBaseCalculoIcmsSt { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pICMSST", Id = "N22", IdPai = "N10h", MinimoOcorrencias = 0, Formato = "{0:0.0000}")]
    public double AliquotaIcmsSt { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vICMSST", Id = "N23", IdPai = "N10h", MinimoOcorrencias = 0, Formato = "{0:0.00}")]
    public double ValorIcmsSt { get; set; }

    /// <summary>
    /// The credit elements are optional here, whereas the 101 and 201 classes require them.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pCredSN", Id = "N29", IdPai = "N10c", MinimoOcorrencias = 0, Formato = "{0:0.0000}")]
    public double PercentualCreditoSn { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vCredICMSSN", Id = "N29", IdPai = "N10c", MinimoOcorrencias = 0, Formato = "{0:0.00}")]
    public double ValorCreditoIcmsSn { get; set; }
  }
}
