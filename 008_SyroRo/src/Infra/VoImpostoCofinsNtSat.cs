/*
 * COFINS group S04, whose only element is a CST that its ListaPermitida restricts to 04, 06, 07,
 * 08 or 09.
 */
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoImpostoCofinsNtSat
    {
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            Nome = "CST",
            TipoPropriedade = TipoPropriedadeXml.Texto,
            ListaPermitida = "04,06,07,08,09",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            Origem = OrigemElemento.GeradoAutomaticamentePeloAplicativoComercial,
            IdPai = "S04",
            Id = "S07")]
        public string Cst { get; set; }
    }
}
