/*
 * Describes the ICMS group under parent N06, which carries no base or rate: only origin, CST, and
 * the optional relief amount and reason.
 */
using LorviRex.Fiscal.Serializacao;
namespace Nfe
{
  /// <summary>
  /// ICMS40 (N06), grupo do ICMS (N01)
  /// </summary>
  public class VoIcms40Nfe
  {
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "orig", Id = "N11", IdPai = "N06", MinimoOcorrencias = 1)]
    public string Origem { get; set; }

    /// <summary>
    /// Among these ICMS classes this is the only CST list with more than one code, so 40, 41 and 50
    /// are all accepted by the same group.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "CST", Id = "N12", IdPai = "N06", MinimoOcorrencias = 1, ListaPermitida = "40,41,50")]
    public string Cst { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "vICMSDeson", Id = "N27a", IdPai = "N06", MinimoOcorrencias = 0, Formato = "{0:0.00}")]
    public double ValorIcmsDesonerado { get; set; }

    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "motDesICMS", Id = "N28", IdPai = "N06", MinimoOcorrencias = 0)]
    public string MotivoDesoneracaoIcms { get; set; }
  }
}
