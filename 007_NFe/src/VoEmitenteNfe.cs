/*
 * Holds the issuer data of an NFe as properties whose InformacaoFiscal attributes place each value
 * in the XML layout under parent C01, giving its tag name, layout identifier, element kind and
 * length and occurrence bounds. The address is a nested group element (enderEmit, C05) backed by a
 * VoEnderecoEmitenteNfe that the constructor creates, so a new instance already has an address
 * object to fill in. No property checks its value; the bounds live only in the attributes.
 */
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    /// <summary>
    /// Classe VO para conter as informações do emitente da NFe.
    /// Atente-se que as propriedades dessa classe serão transformadas em XML do Lay-out da NFe, como segue especificado no nome do atributo de
    /// cada propriedade, e a propriedade 'Id' indica exatamente as informações presentes no layout da NFe.
    /// Essa classe foi especialmente pensada para apenas retornar o XML pela propriedade:
    /// 
    /// string xml = LorviRex.Fiscal.Serializacao.SerializacaoFiscal.ConverterParaXml(vo);
    /// 
    /// Nesse vo, não há nenhuma tarefa de salvar em banco a informação.
    /// </summary>
    public class VoEmitenteNfe
    {
        #region Atributos        
        /// <summary>
        /// cnpj and cpf back two sibling elements, C02 and C02a, each with an exact length (14 and
        /// 11) and no MinimoOcorrencias, so the attributes themselves do not say that either one is
        /// required.
        /// </summary>
        private string cnpj;
        private string cpf;
        private string razaoSocial;
        private string nomeFantasia;
        /// <summary>
        /// Set in the constructor, but the setter accepts any value, null included, so a caller
        /// that replaces it decides what the address group holds.
        /// </summary>
        private VoEnderecoEmitenteNfe enderecoEmitente;
        private string inscEstadual;
        private string inscEstadualSubsTributario;
        private string inscMunicipal;
        private string cnae;
        private string crt;        
        #endregion

        #region Construtores
        public VoEmitenteNfe()
        {
            // Creating the address here means EnderecoEmitente returns an empty object instead of
            // null, so callers can set its fields directly after new VoEmitenteNfe().
            enderecoEmitente = new VoEnderecoEmitenteNfe();            
        }
        #endregion

        #region Propriedades       
        /// <summary>
        /// CNPJ
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,                          
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "CNPJ",
                          Id = "C02",
                          IdPai = "C01",                          
                          ComprimentoMinimo = 14,
                          ComprimentoMaximo = 14)]
        public string Cnpj
        {
            // CNPJ must be exactly 14 characters, so the same number written with its separators,
            // 18 characters, exceeds the range.
            get { return cnpj; }
            set { cnpj = value; }
        }

                /// <summary>
        /// CPF
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,                          
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "CPF",
                          Id = "C02a",
                          IdPai = "C01",                          
                          ComprimentoMinimo = 11,
                          ComprimentoMaximo = 11)]
        public string Cpf
        {
            get { return cpf; }
            set { cpf = value; }
        }

        /// <summary>
        /// Razão Social
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "xNome",
                          Id = "C03",
                          IdPai = "C01",
                          MinimoOcorrencias = 1,                          
                          ComprimentoMinimo = 2,
                          ComprimentoMaximo = 60)]
        public string RazaoSocial
        {
            // xNome carries MinimoOcorrencias 1 with 2 to 60 characters, so an empty or
            // one-character name is outside the declared range.
            get { return razaoSocial; }
            set { razaoSocial = value; }
        }

        /// <summary>
        /// Nome fantasia.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "xFant",
                          Id = "C04",
                          IdPai = "C01",                          
                          ComprimentoMinimo = 1,
                          ComprimentoMaximo = 60)]
        public string NomeFantasia
        {
            // xFant has no MinimoOcorrencias, so it is optional in the metadata, with 1 to 60
            // characters.
            get { return nomeFantasia; }
            set { nomeFantasia = value; }
        }

        /// <summary>
        /// Propriedade que retorna os dados de endereço do emitente.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                          Nome = "enderEmit",
                          Id = "C05",
                          IdPai = "C01")]
        public VoEnderecoEmitenteNfe EnderecoEmitente
        {
            get { return enderecoEmitente; }
            set { enderecoEmitente = value; }
        }

        /// <summary>
        /// Inscrição estadual.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "IE",
                          Id = "C17",
                          IdPai = "C01",
                          MinimoOcorrencias = 1,
                          ComprimentoMinimo = 2,
                          ComprimentoMaximo = 14)]
        public string InscricaoEstadual
        {
            // IE is one of the three elements here with MinimoOcorrencias 1 and allows 2 to 14
            // characters. IEST below shares the same length range but has no minimum occurrence.
            get { return inscEstadual; }
            set { inscEstadual = value; }
        }

        /// <summary>
        /// Inscrição Estadual Substitudo Tributário.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "IEST",
                          Id = "C18",
                          IdPai = "C01",                          
                          ComprimentoMinimo = 2,
                          ComprimentoMaximo = 14)]
        public string InscricaoEstadualSubstitutoTributario
        {
            get { return inscEstadualSubsTributario; }
            set { inscEstadualSubsTributario = value; }
        }

        /// <summary>
        /// Inscrição municipal.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "IM",
                          Id = "C19",
                          IdPai = "C01",
                          ComprimentoMinimo = 1,
                          ComprimentoMaximo = 15)]
        public string InscricaoMunicipal
        {
            // IM allows 1 to 15 characters, one more than the IE and IEST maximum.
            get { return inscMunicipal; }
            set { inscMunicipal = value; }
        }

        /// <summary>
        /// CNAE
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "CNAE",
                          Id = "C20",
                          IdPai = "C01",
                          ComprimentoMinimo = 7,
                          ComprimentoMaximo = 7)]
        public string Cnae
        {
            // CNAE is fixed at exactly 7 characters, so a value written with punctuation such as
            // 1234-5/67 (9 characters) is outside the range.
            get { return cnae; }
            set { cnae = value; }
        }

        /// <summary>
        /// Código de Regime Tributário.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "CRT",
                          Id = "C21",
                          IdPai = "C01",
                          MinimoOcorrencias = 1,
                          ComprimentoMinimo = 1,
                          ComprimentoMaximo = 1)]
        public string Crt
        {
            // CRT is a required single character held as a string, so a value such as 3 must be
            // given as "3", and two characters fall outside the range.
            get { return crt; }
            set { crt = value; }
        }        
        #endregion
    }
}
