/*
 * Holds one observation under I17: xCampoDet as an AtributoTag of 1 to 20 characters and xTextoDet
 * of 1 to 60 characters, both required. The lengths match VoObsFisco, but the names, the Ids and
 * the Origem Sat differ.
 */
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoObservacaoFiscoSat
    {
        [InformacaoFiscal(TipoElemento = TipoElementoXml.AtributoTag, Nome = "xCampoDet", Id = "I18", IdPai = "I17", TipoPropriedade = TipoPropriedadeXml.String, Origem = OrigemElemento.Sat, MinimoOcorrencias = 1, ComprimentoMinimo=1, ComprimentoMaximo=20)]
        public string IdentificacaoCampo { get; set; }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "xTextoDet", Id = "I19", IdPai = "I17", TipoPropriedade = TipoPropriedadeXml.String, Origem = OrigemElemento.Sat, MinimoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 60)]
        public string ConteudoCampo { get; set; }
    }
}
