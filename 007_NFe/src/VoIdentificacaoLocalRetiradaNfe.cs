/*
 * Holds the pickup location, group F01, as attribute-tagged properties with no behaviour of their
 * own. Element names, lengths and occurrence bounds match the delivery location class, and only
 * the schema ids use the F prefix. Either CNPJ or CPF may be filled, since both are optional. The
 * street, number, district, municipality code and name, and state are declared mandatory.
 */
namespace Nfe
{
    using LorviRex.Fiscal.Serializacao;

    public class VoIdentificacaoLocalRetiradaNfe
    {
        /// <summary>
        /// Declares no minimum length, only a maximum of 14, and uses the CNPJ property type.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.CNPJ, Nome = "CNPJ", Id = "F02", IdPai = "F01", MinimoOcorrencias = 0, MaximoOcorrencias = 1, ComprimentoMaximo = 14)]
        public string Cnpj { get; set; }

        /// <summary>
        /// Exactly 11 characters are declared, and the element may be left out.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.CPF, Nome = "CPF", Id = "F02a", IdPai = "F01", MinimoOcorrencias = 0, MaximoOcorrencias = 1, ComprimentoMinimo = 11, ComprimentoMaximo = 11)]
        public string Cpf { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "xLgr", Id = "F03", IdPai = "F01", MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 2, ComprimentoMaximo = 60)]
        public string Logradouro { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "nro", Id = "F04", IdPai = "F01", MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 60)]
        public string Numero { get; set; }

        /// <summary>
        /// Optional. When given, the declared length is 1 to 60 characters.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "xCpl", Id = "F05", IdPai = "F01", MinimoOcorrencias = 0, MaximoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 60)]
        public string Complemento { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "xBairro", Id = "F06", IdPai = "F01", MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 60)]
        public string Bairro { get; set; }

        /// <summary>
        /// A string of exactly 7 characters, so leading digits are kept as written.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "cMun", Id = "F07", IdPai = "F01", MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 7, ComprimentoMaximo = 7)]
        public string CodigoMunicipio { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "xMun", Id = "F08", IdPai = "F01", MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 2, ComprimentoMaximo = 60)]
        public string NomeMunicipio { get; set; }

        /// <summary>
        /// The state abbreviation is declared with a fixed length of 2.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "UF", Id = "F09", IdPai = "F01", MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 2, ComprimentoMaximo = 2)]
        public string SiglaUf { get; set; }
    }
}
