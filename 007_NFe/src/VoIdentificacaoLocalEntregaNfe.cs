/*
 * Holds the delivery location, group G01, as plain properties whose InformacaoFiscal attributes
 * declare each XML element name, its schema id, its parent G01, its occurrence range and its
 * length bounds. CNPJ and CPF are both optional, with at most one occurrence each, and every
 * address field is mandatory except xCpl. Apart from its F ids, VoIdentificacaoLocalRetiradaNfe
 * declares the same elements.
 */
namespace Nfe
{
    using LorviRex.Fiscal.Serializacao;

    public class VoIdentificacaoLocalEntregaNfe
    {
        /// <summary>
        /// Only a maximum length of 14 is declared, with no minimum, unlike CPF below, which is
        /// fixed at 11. It uses the CNPJ property type instead of texto.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.CNPJ, Nome = "CNPJ", Id = "G02", IdPai = "G01", MinimoOcorrencias = 0, MaximoOcorrencias = 1, ComprimentoMaximo = 14)]
        public string Cnpj { get; set; }

        /// <summary>
        /// The length is fixed at exactly 11 characters, and the element is optional like CNPJ.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.CPF, Nome = "CPF", Id = "G02a", IdPai = "G01", MinimoOcorrencias = 0, MaximoOcorrencias = 1, ComprimentoMinimo = 11, ComprimentoMaximo = 11)]
        public string Cpf { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "xLgr", Id = "G03", IdPai = "G01", MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 2, ComprimentoMaximo = 60)]
        public string Logradouro { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "nro", Id = "G04", IdPai = "G01", MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 60)]
        public string Numero { get; set; }

        /// <summary>
        /// The only optional address element here. If it is present, the declared length is 1 to
        /// 60.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "xCpl", Id = "G05", IdPai = "G01", MinimoOcorrencias = 0, MaximoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 60)]
        public string Complemento { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "xBairro", Id = "G06", IdPai = "G01", MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 60)]
        public string Bairro { get; set; }

        /// <summary>
        /// A fixed 7-character string, the same rule the identification group applies to cMunFG.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "cMun", Id = "G07", IdPai = "G01", MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 7, ComprimentoMaximo = 7)]
        public string CodigoMunicipio { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "xMun", Id = "G08", IdPai = "G01", MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 2, ComprimentoMaximo = 60)]
        public string NomeMunicipio { get; set; }

        /// <summary>
        /// Exactly 2 characters are declared for the state abbreviation.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "UF", Id = "G09", IdPai = "G01", MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 2, ComprimentoMaximo = 2)]
        public string SiglaUf { get; set; }
    }
}
