/*
 * Holds the issuer address that VoEmitenteCancelamentoSat exposes as its enderEmit element. Every
 * property is tagged IdPai C05, which is the Id of that element. All six are plain string
 * auto-properties with no normalisation. Each attribute fixes the XML name, id, occurrence bounds
 * and length range, and the ids run from C06 to C11 in declaration order.
 */
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoEnderecoEmitenteCancelamentoSat
    {
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Texto,
            Nome = "xLgr",
            Id = "C06",
            IdPai = "C05",
            MinimoOcorrencias = 1,
            ComprimentoMinimo = 2,
            ComprimentoMaximo = 60,
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public string Logradouro { get; set; }

        /// <summary>
        /// Only MaximoOcorrencias is given, so nro has no explicit minimum occurrence. Its length
        /// range starts at 1, while the other address texts start at 2.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Texto,
            Nome = "nro",
            Id = "C07",
            IdPai = "C05",
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 1,
            ComprimentoMaximo = 60,
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public string Numero { get; set; }

        /// <summary>
        /// xCpl likewise sets no minimum occurrence, and its length range is 2 to 60.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Texto,
            Nome = "xCpl",
            Id = "C08",
            IdPai = "C05",
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 2,
            ComprimentoMaximo = 60,
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public string Complemento { get; set; }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Texto,
            Nome = "xBairro",
            Id = "C09",
            IdPai = "C05",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 2,
            ComprimentoMaximo = 60,
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public string Bairro { get; set; }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Texto,
            Nome = "xMun",
            Id = "C10",
            IdPai = "C05",
            MinimoOcorrencias = 1,
            ComprimentoMinimo = 2,
            ComprimentoMaximo = 60,
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public string NomeMunicipio { get; set; }

        /// <summary>
        /// CEP is stored as entered, with no call to RemoverCaracteresFormatacao as in Cnpj. A
        /// value set with a separator, such as nine characters in the form 12345-678, does not fit
        /// the fixed length of 8.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Texto,
            Nome = "CEP",
            Id = "C11",
            IdPai = "C05",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 8,
            ComprimentoMaximo = 8,
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public string Cep { get; set; }
    }
}
