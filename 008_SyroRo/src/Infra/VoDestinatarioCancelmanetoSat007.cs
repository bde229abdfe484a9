/*
 * Subclass of VoDestinatarioCancelmanetoSat that adds the CNPJ and CPF text elements, both
 * optional under parent E01. Each value is stored as set and returned through
 * RemoverCaracteresFormatacao.
 */
using System.Xml.Serialization;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoDestinatarioCancelmanetoSat007: VoDestinatarioCancelmanetoSat
    {
        private string _cnpj;
        private string _cpf;

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Texto,
            Nome = "CNPJ",
            Id = "E02",
            IdPai = "E01",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 14,
            ComprimentoMaximo = 14,
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public string Cnpj
        {
            // The raw value stays in _cnpj and RemoverCaracteresFormatacao runs on every read, so
            // the fixed length of 14 in the attribute applies to what the getter returns, not to
            // what was assigned.
            get { return _cnpj.RemoverCaracteresFormatacao(); }
            set { _cnpj = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Texto,
            Nome = "CPF",
            Id = "E03",
            IdPai = "E01",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 0,
            ComprimentoMaximo = 11,
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public string Cpf
        {
            // Unlike CNPJ, the attribute here allows any length from 0 to 11, and the same
            // read-time call shapes the returned value.
            get { return _cpf.RemoverCaracteresFormatacao(); }
            set { _cpf = value; }
        }
    }
}
