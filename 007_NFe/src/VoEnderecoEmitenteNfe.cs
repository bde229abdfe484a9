/*
 * Holds the NF-e emitter's address as plain string fields. Each field is exposed through a
 * property whose InformacaoFiscal attribute declares the XML element name, an identifier, the
 * shared parent identifier C05, and limits on length and occurrence. The setters store whatever
 * they are given, so those limits are only checked wherever the attributes are read. The class
 * implements IEndereco, so callers can hold it through that interface.
 */
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    /// <summary>
    /// Endereço do emitente da NF-e
    /// </summary>
    public class VoEnderecoEmitenteNfe : IEndereco
    {
        #region Propriedades

        /// <summary>
        /// Backing field for the street name; it stays null until set, and nothing here trims or
        /// pads the value.
        /// </summary>
        private string logradouro;
        /// <summary>
        /// Declares xLgr as mandatory (MinimoOcorrencias 1) with a length of 2 to 60 characters, so
        /// a one-character street name such as "A" falls outside the range.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "xLgr",
            Id = "C06",
            IdPai = "C05",
            MinimoOcorrencias = 1,
            ComprimentoMinimo = 2,
            ComprimentoMaximo = 60)]
        public string Logradouro
        {
            get { return this.logradouro; }
            set { this.logradouro = value; }
        }

        private string numero;
        /// <summary>
        /// Number is mandatory but may be a single character, so a lone digit such as "5" fits the
        /// declared 1 to 60 range.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "nro",
            Id = "C07",
            IdPai = "C05",
            MinimoOcorrencias = 1,
            ComprimentoMinimo = 1,
            ComprimentoMaximo = 60)]
        public string Numero
        {
            get { return this.numero; }
            set { this.numero = value; }
        }

        private string complemento;
        /// <summary>
        /// This declaration has no MinimoOcorrencias, and neither do country code, country name and
        /// telephone below; that is the only thing setting these four apart from the mandatory
        /// fields.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "xCpl",
            Id = "C08",
            IdPai = "C05",
            ComprimentoMinimo = 1,
            ComprimentoMaximo = 60)]
        public string Complemento
        {
            get { return this.complemento; }
            set { this.complemento = value; }
        }

        private string bairro;
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "xBairro",
            Id = "C09",
            IdPai = "C05",
            MinimoOcorrencias = 1,
            ComprimentoMinimo = 2,
            ComprimentoMaximo = 60)]
        public string Bairro
        {
            get { return this.bairro; }
            set { this.bairro = value; }
        }

        private string codigoMunicipio;
        /// <summary>
        /// Municipality code is fixed at exactly 7 characters because its minimum and maximum are
        /// both 7. Being a string, it keeps leading zeros, and a 6-character value breaks the
        /// declared length.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "cMun",
            Id = "C10",
            IdPai = "C05",
            MinimoOcorrencias = 1,
            ComprimentoMinimo = 7,
            ComprimentoMaximo = 7)]
        public string CodigoMunicipio
        {
            get { return this.codigoMunicipio; }
            set { this.codigoMunicipio = value; }
        }

        private string nomeMunicipio;
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "xMun",
            Id = "C11",
            IdPai = "C05",
            MinimoOcorrencias = 1,
            ComprimentoMinimo = 2,
            ComprimentoMaximo = 60)]
        public string NomeMunicipio
        {
            get { return this.nomeMunicipio; }
            set { this.nomeMunicipio = value; }
        }

        private string siglaUf;
        /// <summary>
        /// State abbreviation is fixed at two characters, e.g. "SP".
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "UF",
            Id = "C12",
            IdPai = "C05",
            MinimoOcorrencias = 1,
            ComprimentoMinimo = 2,
            ComprimentoMaximo = 2)]
        public string SiglaUf
        {
            get { return this.siglaUf; }
            set { this.siglaUf = value; }
        }

        private string cep;
        /// <summary>
        /// CEP must be exactly 8 characters, so a value written with a hyphen (9 characters)
        /// exceeds the maximum and only the bare 8 digits fit.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "CEP",
            Id = "C13",
            IdPai = "C05",
            MinimoOcorrencias = 1,
            ComprimentoMinimo = 8,
            ComprimentoMaximo = 8)]
        public string Cep
        {
            get { return this.cep; }
            set { this.cep = value; }
        }

        private string codigoPais;
        /// <summary>
        /// Country code has a fixed width of 4 characters and, like the country name, has no
        /// minimum occurrence declared.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "cPais",
            Id = "C14",
            IdPai = "C05",
            ComprimentoMinimo = 4,
            ComprimentoMaximo = 4)]
        public string CodigoPais
        {
            get { return this.codigoPais; }
            set { this.codigoPais = value; }
        }

        private string nomePais;
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "xPais",
            Id = "C15",
            IdPai = "C05",
            ComprimentoMinimo = 1,
            ComprimentoMaximo = 60)]
        public string NomePais
        {
            get { return this.nomePais; }
            set { this.nomePais = value; }
        }

        private string telefone;
        /// <summary>
        /// Telephone length runs from 6 to 14 characters; the property is a string, so the digits
        /// travel as text with no numeric conversion.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "fone",
            Id = "C16",
            IdPai = "C05",
            ComprimentoMinimo = 6,
            ComprimentoMaximo = 14)]
        public string Telefone
        {
            get { return this.telefone; }
            set { this.telefone = value; }
        }

        #endregion
    }
}
