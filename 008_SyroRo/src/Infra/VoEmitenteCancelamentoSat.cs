/*
 * Describes the issuer block of a SAT cancellation, parent element C01, as properties whose
 * InformacaoFiscal attributes give each element's XML name, id, parent id, occurrence counts and
 * length bounds. Cnpj and InscricaoEstadual keep the value exactly as set in a private field and
 * return it through RemoverCaracteresFormatacao on each read. The other text properties are plain
 * auto-properties. The address is a nested VoEnderecoEmitenteCancelamentoSat element with id C05,
 * and its own properties name C05 as their parent.
 */
using System.Xml.Serialization;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoEmitenteCancelamentoSat
    {
        private string _cnpj;
        private string _inscricaoEstadual;

        /// <summary>
        /// Marked Numerico rather than Texto, unlike the other CNPJ properties in these classes.
        /// Its length of exactly 14 refers to the getter's result, not the raw field.
        /// </summary>
        [InformacaoFiscal(
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente,
            TipoElemento = TipoElementoXml.Propriedade,
            Nome = "CNPJ",
            Id = "C02",
            IdPai = "C01",
            MinimoOcorrencias = 1,
            ComprimentoMinimo = 14,
            ComprimentoMaximo = 14,
            TipoPropriedade = TipoPropriedadeXml.Numerico)]
        public string Cnpj
        {
            get { return _cnpj.RemoverCaracteresFormatacao(); }
            set { _cnpj = value; }
        }

        [InformacaoFiscal(
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente,
            TipoElemento = TipoElementoXml.Propriedade,
            Nome = "xNome",
            Id = "C03",
            IdPai = "C01",
            MinimoOcorrencias = 1,
            ComprimentoMinimo = 1,
            ComprimentoMaximo = 60,
            TipoPropriedade = TipoPropriedadeXml.Texto)]
        public string RazaoSocial { get; set; }

        [InformacaoFiscal(
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente,
            TipoElemento = TipoElementoXml.Propriedade,
            Nome = "xFant",
            Id = "C04",
            IdPai = "C01",
            MinimoOcorrencias = 0,
            ComprimentoMinimo = 1,
            ComprimentoMaximo = 60,
            TipoPropriedade = TipoPropriedadeXml.Texto)]
        public string NomeFantasia { get; set; }

        /// <summary>
        /// An element rather than a property, so the nested object's own attributes describe its
        /// children. MinimoOcorrencias 1 marks it as expected to be present.
        /// </summary>
        [InformacaoFiscal(
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente,
            TipoElemento = TipoElementoXml.Elemento,
            Nome = "enderEmit",
            Id = "C05",
            IdPai = "C01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1)]
        public VoEnderecoEmitenteCancelamentoSat EnderecoEmitente { get; set; }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Texto,
            Nome = "IE",
            Id = "C12",
            IdPai = "C01",
            MinimoOcorrencias = 1,
            ComprimentoMinimo = 12,
            ComprimentoMaximo = 12,
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public string InscricaoEstadual
        {
            // Same pattern as Cnpj: the raw input is kept in _inscricaoEstadual, and the fixed
            // length of 12 refers to the transformed value returned here.
            get { return _inscricaoEstadual.RemoverCaracteresFormatacao(); }
            set { _inscricaoEstadual = value; }
        }

        /// <summary>
        /// No MinimoOcorrencias is given here, so whether IM may be omitted rests on the
        /// attribute's default.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Texto,
            Nome = "IM",
            Id = "C13",
            IdPai = "C01",
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 1,
            ComprimentoMaximo = 15,
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public string InscricaoMunicipal { get; set; }

    }
}
