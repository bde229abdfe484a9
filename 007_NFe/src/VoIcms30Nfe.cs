/*
 * Describes the ICMS group for CST 30 under parent N05. It holds only the substitution block and
 * the relief fields, with none of the own-operation modBC, vBC, pICMS or vICMS elements found in
 * the 00, 10 and 20 classes. The required elements are orig, CST, modBCST, vBCST, pICMSST and
 * vICMSST. The margin, reduction and relief values are optional.
 */
using LorviRex.Fiscal.Serializacao;
namespace Nfe
{
  /// <summary>
  /// ICMS30 (N05), grupo do ICMS (N01)
  /// </summary>
  public class VoIcms30Nfe
  {
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "orig", Id = "N11", IdPai = "N05", MinimoOcorrencias = 1)]
    public string Origem { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "CST", Id = "N12", IdPai = "N05", MinimoOcorrencias = 1, ListaPermitida = "30")]
    public string Cst { get; set; }

    /// <summary>
    /// Accepts modality codes 0 through 5.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "modBCST", Id = "N18", IdPai = "N05", MinimoOcorrencias = 1, ListaPermitida = "0,1,2,3,4,5")]
    public string ModalidadeBaseCalculoIcmsSt { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pMVAST", Id = "N19", IdPai = "N05", MinimoOcorrencias = 0, Formato = "{0:0.0000}")]
    public double PercentualMargemValorAdicionado { get; set; }

    /// <summary>
    /// Optional reduction percentage with four decimals. This class does not apply it to
    /// ValorBaseCalculoIcmsSt.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pRedBCST", Id = "N20", IdPai = "N05", MinimoOcorrencias = 0, Formato = "{0:0.0000}")]
    public double PercentualReducaoBaseCalculoIcmsSt { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vBCST", Id = "N21", IdPai = "N05", MinimoOcorrencias = 1, Formato = "{0:0.00}")]
    public double ValorBaseCalculoIcmsSt { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pICMSST", Id = "N22", IdPai = "N05", MinimoOcorrencias = 1, Formato = "{0:0.0000}")]
    public double AliquotaIcmsSt { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vICMSST", Id = "N23", IdPai = "N05", MinimoOcorrencias = 1, Formato = "{0:0.00}")]
    public double ValorIcmsSt { get; set; }

    /// <summary>
    /// Optional relief amount. As a double, it starts at 0.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vICMSDeson", Id = "N27a", IdPai = "N05", MinimoOcorrencias = 0, Formato = "{0:0.00}")]
    public double ValorIcmsDesonerado { get; set; }

    /// <summary>
    /// Text with no ListaPermitida or length bounds declared, so the metadata places no limit on
    /// the reason given. It reads null when unset.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "motDesICMS", Id = "N28", IdPai = "N05", MinimoOcorrencias = 0)]
    public string MotivoDesoneracaoIcms { get; set; }
  }
}
