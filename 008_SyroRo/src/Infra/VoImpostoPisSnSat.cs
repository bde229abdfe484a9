/*
 * Holds only the PIS CST under IdPai Q05. ListaPermitida limits it to the single value 49, and it
 * is required exactly once.
 */
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoImpostoPisSnSat
    {
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "CST", TipoPropriedade = TipoPropriedadeXml.String, ListaPermitida = "49", MinimoOcorrencias = 1, MaximoOcorrencias = 1, Origem = OrigemElemento.Sat, Id="Q07", IdPai = "Q05")]
        public string Cst { get; set; }
    }
}
