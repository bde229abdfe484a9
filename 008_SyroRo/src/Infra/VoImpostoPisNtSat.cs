/*
 * Holds only the PIS CST under IdPai Q04. ListaPermitida restricts it to 04, 06, 07, 08 or 09, and
 * it is required exactly once.
 */
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoImpostoPisNtSat
    {
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "CST", TipoPropriedade = TipoPropriedadeXml.String, ListaPermitida = "04,06,07,08,09", MinimoOcorrencias = 1, MaximoOcorrencias = 1, Origem = OrigemElemento.Sat, Id="Q07", IdPai="Q04")]
        public string Cst { get; set; }
    }
}
