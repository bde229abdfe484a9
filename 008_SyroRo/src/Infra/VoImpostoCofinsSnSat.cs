/*
 * COFINS group S05 with a single required CST element, which its ListaPermitida limits to 49; it
 * carries no amounts.
 */
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoImpostoCofinsSnSat
    {
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            Nome = "CST",
            TipoPropriedade = TipoPropriedadeXml.Texto,
            ListaPermitida = "49",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            Origem = OrigemElemento.GeradoAutomaticamentePeloAplicativoComercial,
            IdPai = "S05",
            Id = "S07")]
        public string Cst { get; set; }
    }
}
