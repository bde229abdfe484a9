/*
 * Holds one obsFisco entry under Z03: xCampo, declared as an AtributoTag of 1 to 20 characters,
 * and xTexto, of 1 to 60 characters. Both are required once and carry Origem Documento. The
 * attributes match those of VoObsFiscoCancelamentoSat field for field.
 */
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoObsFisco
    {
        [InformacaoFiscal(TipoElemento = TipoElementoXml.AtributoTag, Nome = "xCampo", Id = "Z04", IdPai = "Z03", TipoPropriedade = TipoPropriedadeXml.String, Origem = OrigemElemento.Documento, MinimoOcorrencias = 1, ComprimentoMinimo=1, ComprimentoMaximo=20)]
        public string IdentificacaoCampo { get; set; }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "xTexto", Id = "Z05", IdPai = "Z03", TipoPropriedade = TipoPropriedadeXml.String, Origem = OrigemElemento.Documento, MinimoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 60)]
        public string ConteudoCampo { get; set; }
    }
}
