/*
 * Holds the recipient address of an NFe as eleven string properties. Each carries an
 * InformacaoFiscal attribute that places it under parent E05 with a tag name, a layout identifier
 * from E06 through E16, occurrence bounds and length bounds. Six elements (xLgr, nro, xBairro,
 * cMun, xMun, UF) have MinimoOcorrencias 1, the other five have 0, and every one has
 * MaximoOcorrencias 1. The class declares IEndereco, and its setters store values unchecked, so
 * the bounds exist only as attribute metadata.
 */
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    /// <summary>
    /// Classe VO para conter as informações de endereço do destinatário da NFe.
    /// </summary>
    public class VoEnderecoDestinatarioNfe : IEndereco
    {
        #region Atributos
        /// <summary>
        /// Each field backs the property of the same meaning below. None is initialized, so every
        /// element starts as null.
        /// </summary>
        private string logradouro;        
        private string numero;
        private string complemento;
        private string bairro;
        private string codigoMunicipio;
        private string nomeMunicipio;
        private string siglaUf;
        private string cep;
        private string codigoPais;
        private string nomePais;
        private string telefone;        
        #endregion

        #region Propriedades
        /// <summary>
        /// xLgr is required with 2 to 60 characters; the same 2 to 60 range applies to xBairro,
        /// xMun and xPais.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "xLgr",
                          Id = "E06",
                          IdPai = "E05",
                          MinimoOcorrencias = 1,
                          MaximoOcorrencias = 1,
                          ComprimentoMinimo = 2,
                          ComprimentoMaximo = 60)]
        public string Logradouro
        {
            get { return logradouro; }
            set { logradouro = value; }
        }

        /// <summary>
        /// nro is required but accepts a single character, so a value such as 7 fits the 1 to 60
        /// range.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "nro",
                          Id = "E07",
                          IdPai = "E05",
                          MinimoOcorrencias = 1,
                          MaximoOcorrencias = 1,                          
                          ComprimentoMinimo = 1,
                          ComprimentoMaximo = 60)]
        public string Numero
        {
            get { return numero; }
            set { numero = value; }
        }

        /// <summary>
        /// xCpl is the first optional element here (MinimoOcorrencias 0), with 1 to 60 characters
        /// when present.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "xCpl",
                          Id = "E08",
                          IdPai = "E05",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1,                          
                          ComprimentoMinimo = 1,
                          ComprimentoMaximo = 60)]
        public string Complemento
        {
            get { return complemento; }
            set { complemento = value; }
        }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "xBairro",
                          Id = "E09",
                          IdPai = "E05",
                          MinimoOcorrencias = 1,
                          MaximoOcorrencias = 1,                          
                          ComprimentoMinimo = 2,
                          ComprimentoMaximo = 60)]
        public string Bairro
        {
            get { return bairro; }
            set { bairro = value; }
        }

        /// <summary>
        /// cMun must be exactly 7 characters. A code converted from a number that loses a leading
        /// zero, such as 0123456 becoming 123456, drops to 6 characters and falls outside the
        /// range.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "cMun",
                          Id = "E10",
                          IdPai = "E05",
                          MinimoOcorrencias = 1,
                          MaximoOcorrencias = 1,                          
                          ComprimentoMinimo = 7,
                          ComprimentoMaximo = 7)]
        public string CodigoMunicipio
        {
            get { return codigoMunicipio; }
            set { codigoMunicipio = value; }
        }
        
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "xMun",
                          Id = "E11",
                          IdPai = "E05",
                          MinimoOcorrencias = 1,
                          MaximoOcorrencias = 1,                          
                          ComprimentoMinimo = 2,
                          ComprimentoMaximo = 60)]
        public string NomeMunicipio
        {
            // Both cMun and xMun carry MinimoOcorrencias 1, so the metadata asks for the code and
            // the name together.
            get { return nomeMunicipio; }
            set { nomeMunicipio = value; }
        }

        /// <summary>
        /// UF is exactly 2 characters. The property is named SiglaUf here, while the delivery
        /// address class exposes Uf.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "UF",
                          Id = "E12",
                          IdPai = "E05",
                          MinimoOcorrencias = 1,
                          MaximoOcorrencias = 1,                          
                          ComprimentoMinimo = 2,
                          ComprimentoMaximo = 2)]
        public string SiglaUf
        {
            get { return siglaUf; }
            set { siglaUf = value; }
        }

        /// <summary>
        /// CEP is optional but exactly 8 characters when given, so a value with its hyphen,
        /// 12345-678, has 9 and exceeds the bound.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "CEP",
                          Id = "E13",
                          IdPai = "E05",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1,                          
                          ComprimentoMinimo = 8,
                          ComprimentoMaximo = 8)]
        public string Cep
        {
            get { return cep; }
            set { cep = value; }
        }

        /// <summary>
        /// cPais is optional with 2 to 4 characters, a narrower range than the 60 allowed for
        /// xPais.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "cPais",
                          Id = "E14",
                          IdPai = "E05",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1,                          
                          ComprimentoMinimo = 2,
                          ComprimentoMaximo = 4)]
        public string CodigoPais
        {
            get { return codigoPais; }
            set { codigoPais = value; }
        }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "xPais",
                          Id = "E15",
                          IdPai = "E05",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1,                          
                          ComprimentoMinimo = 2,
                          ComprimentoMaximo = 60)]
        public string NomePais
        {
            get { return nomePais; }
            set { nomePais = value; }
        }

        /// <summary>
        /// fone is optional and bounded to 6 through 14 characters, so a 5-character number is too
        /// short and a 15-character one too long.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "fone",
                          Id = "E16",
                          IdPai = "E05",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1,                          
                          ComprimentoMinimo = 6,
                          ComprimentoMaximo = 14)]
        public string Telefone
        {
            get { return telefone; }
            set { telefone = value; }
        }
        #endregion
    }
}
