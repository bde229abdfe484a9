/*
 * Holds the invoice recipient's identification, tax registrations, e-mail and address as private
 * fields behind plain properties, with InformacaoFiscal metadata describing each XML element under
 * parent E01. Setters store whatever they receive, so lengths, allowed codes and occurrence counts
 * exist only in the attribute declarations, for code that reads those attributes. The address is a
 * separate VoEnderecoDestinatarioNfe object declared as a group element, and this class holds only
 * a reference to it. Tipo is the one property without an attribute and so declares no XML element.
 */
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    /// <summary>
    /// Classe VO para conter as informações do destinatário (consumidor) da NFe: grupo dest (E01).
    /// </summary>
    public class VoDestinatarioNfe
    {
        #region Atributos
        /// <summary>
        /// None of these backing fields is initialised, so an unset property reads back null rather
        /// than an empty string.
        /// </summary>
        private string tipo;
        private string cnpj;
        private string cpf;
        private string identificacaoEstrageiro;
        private string nome;
        /// <summary>
        /// Reference to a separate address object, which stays null until a caller assigns one.
        /// </summary>
        private VoEnderecoDestinatarioNfe enderecoDestinatario;
        private string indicadorInscricaoEstadual;
        private string inscricaoEstadual;
        private string inscricaoSuframa;
        private string inscricaoMunicipal;
        private string email;
        #endregion

        #region Propriedades
        /// <summary>
        /// Tipo do cliente (F, J, E)
        /// </summary>
        public string Tipo
        {
            // No InformacaoFiscal attribute is attached here, so this value declares no XML
            // element and is only held alongside the others.
            get { return tipo; }
            set { tipo = value; }
        }

        /// <summary>
        /// CNPJ
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.CNPJ,
                          Nome = "CNPJ",
                          Id = "E02",
                          IdPai = "E01",
                          ComprimentoMinimo = 14,
                          ComprimentoMaximo = 14)]
        public string Cnpj
        {
            // The attribute fixes the length at exactly 14 characters (minimum and maximum are
            // both 14) and tags the value with the CNPJ property type. No MinimoOcorrencias is set
            // on this property, on Cpf or on idEstrangeiro, and the class does not check which of
            // them is filled.
            get { return cnpj; }
            set { cnpj = value; }
        }

        /// <summary>
        /// CPF
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.CPF,
                          Nome = "CPF",
                          Id = "E03",
                          IdPai = "E01",
                          ComprimentoMinimo = 11,
                          ComprimentoMaximo = 11)]
        public string Cpf
        {
            // The attribute requires exactly 11 characters, so a value written with dots and a
            // dash, 14 characters long, exceeds the limit.
            get { return cpf; }
            set { cpf = value; }
        }

        /// <summary>
        /// Identificação do destinatário estrangeiro (passaporte)
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "idEstrangeiro",
                          Id = "E03a",
                          IdPai = "E01",
                          ComprimentoMaximo = 20)]
        public string IdentificacaoEstrageiro
        {
            // Only a maximum length of 20 is declared, with no minimum, so the metadata does not
            // rule out an empty string.
            get { return identificacaoEstrageiro; }
            set { identificacaoEstrageiro = value; }
        }

        /// <summary>
        /// Nome ou razão social
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "xNome",
                          Id = "E04",
                          IdPai = "E01",
                          MinimoOcorrencias = 0,
                          ComprimentoMinimo = 2,
                          ComprimentoMaximo = 60)]
        public string Nome
        {
            // MinimoOcorrencias 0 makes the name optional, but when present it must have 2 to 60
            // characters, so a one-letter name falls below the range.
            get { return nome; }
            set { nome = value; }
        }

        /// <summary>
        /// Endereço do destinatário
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                          Nome = "enderDest",
                          Id = "E05",
                          IdPai = "E01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1)]
        public VoEnderecoDestinatarioNfe EnderecoDestinatario
        {
            // Declared as a G (group) element with zero or one occurrence, so the whole address
            // block is optional and never repeated.
            get { return enderecoDestinatario; }
            set { enderecoDestinatario = value; }
        }

        /// <summary>
        /// Indicador da IE do destinatário: 1-Contribuinte ICMS; 2-Contribuinte isento; 9-Não contribuinte
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "indIEDest",
                          Id = "E16a",
                          IdPai = "E01",
                          MinimoOcorrencias = 1,
                          ListaPermitida = "1,2,9")]
        public string IndicadorInscricaoEstadual
        {
            // Required (MinimoOcorrencias 1) and limited to the codes 1, 2 or 9. It is held as a
            // string, so a caller passes "1" rather than a number.
            get { return indicadorInscricaoEstadual; }
            set { indicadorInscricaoEstadual = value; }
        }

        /// <summary>
        /// Inscrição estadual
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "IE",
                          Id = "E17",
                          IdPai = "E01",
                          ComprimentoMinimo = 2,
                          ComprimentoMaximo = 14)]
        public string InscricaoEstadual
        {
            // The attribute allows 2 to 14 characters. The value is held as text, so leading zeros
            // are kept.
            get { return inscricaoEstadual; }
            set { inscricaoEstadual = value; }
        }

        /// <summary>
        /// Inscrição na SUFRAMA
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "ISUF",
                          Id = "E18",
                          IdPai = "E01",
                          ComprimentoMinimo = 8,
                          ComprimentoMaximo = 9)]
        public string InscricaoSuframa
        {
            // Accepts 8 or 9 characters only.
            get { return inscricaoSuframa; }
            set { inscricaoSuframa = value; }
        }

        /// <summary>
        /// Inscrição municipal
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "IM",
                          Id = "E18a",
                          IdPai = "E01",
                          ComprimentoMinimo = 1,
                          ComprimentoMaximo = 15)]
        public string InscricaoMunicipal
        {
            // Declared with 1 to 15 characters and no occurrence minimum.
            get { return inscricaoMunicipal; }
            set { inscricaoMunicipal = value; }
        }

        /// <summary>
        /// E-mail
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "email",
                          Id = "E19",
                          IdPai = "E01",
                          ComprimentoMinimo = 1,
                          ComprimentoMaximo = 60)]
        public string Email
        {
            // Allows 1 to 60 characters. The attribute declares only length and type, with no
            // check of the address format.
            get { return email; }
            set { email = value; }
        }
        #endregion
    }
}
