/*
 * Carries just the orig and CSOSN text elements, both required at least once.
 */
using LorviRex.Fiscal.Serializacao;
namespace Nfe
{
  public class VoIcmsSn102Nfe
  {
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "orig", Id = "N11", IdPai = "N10d", MinimoOcorrencias = 1)]
    public string Origem { get; set; }

    /// <summary>
    /// ListaPermitida is comma-separated, so this one class serves codes 102, 103, 300 and 400.
    /// </summary>
    [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "CSOSN", Id = "N12a", IdPai = "N10d", MinimoOcorrencias = 1, ListaPermitida = "102,103,300,400")]
    public string Csosn { get; set; }
  }
}
