/*
 * Plain data classes for fiscal-document groups, each property tagged with an InformacaoFiscal
 * attribute that gives its XML element name, its own Id, its parent's IdPai, a value type,
 * occurrence counts, length or value limits, allowed lists, format patterns and an Origem marker.
 * The Ids link the classes into a tree: a complex-type property in VoImpostoIcmsSat carries an Id
 * such as N02, and every property of the matching child class, VoImpostoIcms00Sat, names N02 as
 * its IdPai. Most members are auto-properties with no logic. The CNPJ and CPF getters return the
 * stored text passed through RemoverCaracteresFormatacao. HoraEmissao has no storage of its own;
 * it reads and rewrites the time of day inside DataEmissao, so DataEmissao has to be set before
 * HoraEmissao.
 */
using System;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    #region [VoDadosEntregaSat]

    /// <summary>
    /// Address group whose six text properties all name G01 as parent and use Ids G02 through G07;
    /// every one is marked with Origem EstadoAplicacao.
    /// </summary>
    public class VoDadosEntregaSat
    {
        #region [Properties]

        /// <summary>
        /// Required, with 2 to 60 characters; the other required text fields here accept a single
        /// character, except Municipio, which also needs 2.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "xLgr", Id = "G02", IdPai = "G01",
            Origem = OrigemElemento.EstadoAplicacao, MinimoOcorrencias = 1, ComprimentoMinimo = 2,
            ComprimentoMaximo = 60)]
        public string Logradouro { get; set; }

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "nro", Id = "G03", IdPai = "G01",
            Origem = OrigemElemento.EstadoAplicacao, MinimoOcorrencias = 1, ComprimentoMinimo = 1,
            ComprimentoMaximo = 60)]
        public string Numero { get; set; }

        /// <summary>
        /// The only optional field in this group, since MinimoOcorrencias is 0; when present it
        /// must have 1 to 60 characters.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "xCpl", Id = "G04", IdPai = "G01",
            Origem = OrigemElemento.EstadoAplicacao, MinimoOcorrencias = 0, ComprimentoMinimo = 1,
            ComprimentoMaximo = 60)]
        public string Complemento { get; set; }

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "xBairro", Id = "G05", IdPai = "G01",
            Origem = OrigemElemento.EstadoAplicacao, MinimoOcorrencias = 1, ComprimentoMinimo = 1,
            ComprimentoMaximo = 60)]
        public string Bairro { get; set; }

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "xMun", Id = "G06", IdPai = "G01",
            Origem = OrigemElemento.EstadoAplicacao, MinimoOcorrencias = 1, ComprimentoMinimo = 2,
            ComprimentoMaximo = 60)]
        public string Municipio { get; set; }

        /// <summary>
        /// Declared as Caractere rather than Texto, and its attribute sets no length bounds, unlike
        /// the other fields of this group.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Caractere, Nome = "UF", Id = "G07", IdPai = "G01",
            Origem = OrigemElemento.EstadoAplicacao, MinimoOcorrencias = 1)]
        public string Uf { get; set; }

        #endregion

    }

    #endregion

    #region [class VoDestinatarioSat]

    /// <summary>
    /// Recipient group under parent E01; CNPJ and CPF each set only MaximoOcorrencias = 1 and no
    /// minimum, so the attributes leave both of them optional.
    /// </summary>
    public class VoDestinatarioSat
    {
        #region [Properties]

        /// <summary>
        /// Holds the CNPJ exactly as it was assigned, formatting included; only reads pass through
        /// the formatting-removal call.
        /// </summary>
        private string _cnpj;
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "CNPJ", Id = "E02", IdPai = "E01",
            MaximoOcorrencias = 1, ComprimentoMinimo = 14, ComprimentoMaximo = 14,
            Origem = OrigemElemento.EstadoAplicacao)]
        public string Cnpj
        {
            // The 14-character limit on this element is set next to a getter that returns the
            // processed text, not the raw value kept in _cnpj.
            get { return _cnpj.RemoverCaracteresFormatacao(); }
            set { _cnpj = value; }
        }

        /// <summary>
        /// Raw CPF as assigned; the getter below gives the processed form and the attribute limits
        /// it to exactly 11 characters.
        /// </summary>
        private string _cpf;
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "CPF", Id = "E03", IdPai = "E01",
            MaximoOcorrencias = 1, ComprimentoMinimo = 11, ComprimentoMaximo = 11,
            Origem = OrigemElemento.EstadoAplicacao)]
        public string Cpf
        {
            get { return _cpf.RemoverCaracteresFormatacao(); }
            set { _cpf = value; }
        }

        /// <summary>
        /// Requires 2 to 60 characters. Only a maximum of one occurrence is declared, with no
        /// minimum.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "xNome", Id = "E04", IdPai = "E01",
            MaximoOcorrencias = 1, ComprimentoMinimo = 2, ComprimentoMaximo = 60,
            Origem = OrigemElemento.EstadoAplicacao)]
        public string Nome { get; set; }

        #endregion
    }

    #endregion

    #region [VoEnderecoEmitenteSat]

    /// <summary>
    /// Issuer address group, Ids C06 to C11 under parent C05; unlike the delivery group, every
    /// field is marked with Origem AplicacaoPrincipal, and it carries a postal code but no state
    /// field.
    /// </summary>
    public class VoEnderecoEmitenteSat
    {
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "xLgr", Id = "C06", IdPai = "C05",
            MinimoOcorrencias = 1, ComprimentoMinimo = 2, ComprimentoMaximo = 60,
            Origem = OrigemElemento.AplicacaoPrincipal)]
        public string Logradouro { get; set; }

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "nro", Id = "C07", IdPai = "C05",
            MaximoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 60,
            Origem = OrigemElemento.AplicacaoPrincipal)]
        public string Numero { get; set; }

        /// <summary>
        /// Declares no MinimoOcorrencias, and when filled it needs at least 2 characters, where the
        /// delivery group's complement accepts 1.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "xCpl", Id = "C08", IdPai = "C05",
            MaximoOcorrencias = 1, ComprimentoMinimo = 2, ComprimentoMaximo = 60,
            Origem = OrigemElemento.AplicacaoPrincipal)]
        public string Complemento { get; set; }

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "xBairro", Id = "C09", IdPai = "C05",
            MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 2, ComprimentoMaximo = 60,
            Origem = OrigemElemento.AplicacaoPrincipal)]
        public string Bairro { get; set; }

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "xMun", Id = "C10", IdPai = "C05",
            MinimoOcorrencias = 1, ComprimentoMinimo = 2, ComprimentoMaximo = 60,
            Origem = OrigemElemento.AplicacaoPrincipal)]
        public string NomeMunicipio { get; set; }

        /// <summary>
        /// Must be exactly 8 characters. Nothing strips formatting here, unlike the CNPJ getters,
        /// so a value with a separator adds a ninth character and breaks the 8-character limit.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "CEP", Id = "C11", IdPai = "C05",
            MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 8, ComprimentoMaximo = 8,
            Origem = OrigemElemento.AplicacaoPrincipal)]
        public string Cep { get; set; }
    }

    #endregion

    #region [VoImpostoIcms00Sat]

    /// <summary>
    /// ICMS group whose four elements all point to N02, the Id of the Icms00 property in
    /// VoImpostoIcmsSat; it is the only ICMS variant here that carries both a CST code and a rate
    /// with an amount.
    /// </summary>
    public class VoImpostoIcms00Sat
    {
        /// <summary>
        /// Integer origin code restricted to the listed values 0 through 8; pattern {0:0} writes it
        /// as a single digit, so 3 becomes "3".
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType, Nome = "Orig",
            TipoPropriedade = TipoPropriedadeXml.Inteiro, Formato = "{0:0}",
            ListaPermitida = "0,1,2,3,4,5,6,7,8", MinimoOcorrencias = 1, MaximoOcorrencias = 1,
            Origem = OrigemElemento.EstadoAplicacao, Id = "N06", IdPai = "N02")]
        public int Origem { get; set; }

        /// <summary>
        /// Kept as text, and must be one of the seven listed codes.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType, Nome = "CST",
            TipoPropriedade = TipoPropriedadeXml.Texto, Formato = "{0:00}",
            ListaPermitida = "00,20,40,41,50,60,90", MinimoOcorrencias = 1, MaximoOcorrencias = 1,
            Origem = OrigemElemento.EstadoAplicacao, Id = "N07", IdPai = "N02")]
        public string Cst { get; set; }

        /// <summary>
        /// Rate limited to 0 through 999.99. Pattern {0:00.00} gives at least two integer digits
        /// and two decimals, so 7.5 is written as 07.50 and 18 as 18.00.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType, Nome = "pICMS",
            TipoPropriedade = TipoPropriedadeXml.Decimal, Formato = "{0:00.00}", ValorMinimo = 0,
            ValorMaximo = 999.99, MinimoOcorrencias = 1, MaximoOcorrencias = 1,
            Origem = OrigemElemento.EstadoAplicacao, Id = "N08", IdPai = "N02")]
        public double Aliquota { get; set; }

        /// <summary>
        /// Amount with pattern {0:0.00}, so 12.3 is written as 12.30; unlike the other fields of
        /// this class it is marked with Origem AplicacaoPrincipal.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType, Nome = "vICMS",
            TipoPropriedade = TipoPropriedadeXml.Decimal, Formato = "{0:0.00}", ValorMinimo = 0,
            ValorMaximo = 9999999999999.99, MinimoOcorrencias = 1, MaximoOcorrencias = 1,
            Origem = OrigemElemento.AplicacaoPrincipal, Id = "N09", IdPai = "N02")]
        public double Valor { get; set; }
    }

    #endregion

    #region [VoImpostoIcms40Sat]

    /// <summary>
    /// ICMS variant under N03 that carries only origin and CST, with no rate or amount elements.
    /// </summary>
    public class VoImpostoIcms40Sat
    {
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType, Nome = "Orig",
            TipoPropriedade = TipoPropriedadeXml.Decimal, Formato = "{0:0}",
            ListaPermitida = "0,1,2,3,4,5,6,7,8", MinimoOcorrencias = 1, MaximoOcorrencias = 1,
            Origem = OrigemElemento.EstadoAplicacao, Id = "N06", IdPai = "N03")]
        public int Origem { get; set; }

        /// <summary>
        /// Accepts only the three listed codes, a subset of the Icms00 list apart from 60.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType, Nome = "CST",
            TipoPropriedade = TipoPropriedadeXml.Texto, Formato = "{0:00}", ListaPermitida = "40,41,60",
            MinimoOcorrencias = 1, MaximoOcorrencias = 1, Origem = OrigemElemento.EstadoAplicacao, Id = "N07", IdPai = "N03")]
        public string Cst { get; set; }
    }

    #endregion

    #region [VoImpostoIcmsSn102Sat]

    /// <summary>
    /// Variant under N04 that uses a CSOSN element with Id N10 in place of the CST element (N07)
    /// used by the N02 and N03 groups.
    /// </summary>
    public class VoImpostoIcmsSn102Sat
    {
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType, Nome = "Orig",
            TipoPropriedade = TipoPropriedadeXml.Inteiro, Formato = "{0:0}",
            ListaPermitida = "0,1,2,3,4,5,6,7,8", MinimoOcorrencias = 1, MaximoOcorrencias = 1,
            Origem = OrigemElemento.EstadoAplicacao, Id = "N06", IdPai = "N04")]
        public int Origem { get; set; }

        /// <summary>
        /// Three-digit code limited to the four listed values. The 900 code belongs to the separate
        /// N05 group below.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType, Nome = "CSOSN",
            TipoPropriedade = TipoPropriedadeXml.Texto, Formato = "{0:000}",
            ListaPermitida = "102,300,400,500", MinimoOcorrencias = 1, MaximoOcorrencias = 1,
            Origem = OrigemElemento.EstadoAplicacao, Id = "N10", IdPai = "N04")]
        public string CodigoSituacaoOperacaoSn { get; set; }
    }

    #endregion

    #region [VoImpostoIcmsSn900Sat]

    /// <summary>
    /// Variant under N05 that pairs the CSOSN code with the same rate and amount elements as the
    /// N02 group (Ids N08 and N09).
    /// </summary>
    public class VoImpostoIcmsSn900Sat
    {
        #region [Properties]

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType, Nome = "Orig",
            TipoPropriedade = TipoPropriedadeXml.Inteiro, Formato = "{0:0}",
            ListaPermitida = "0,1,2,3,4,5,6,7,8", MinimoOcorrencias = 1, MaximoOcorrencias = 1,
            Origem = OrigemElemento.EstadoAplicacao, Id = "N06", IdPai = "N05")]
        public int Origem { get; set; }

        /// <summary>
        /// Only the single value 900 is allowed here.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType, Nome = "CSOSN",
            TipoPropriedade = TipoPropriedadeXml.Texto, Formato = "{0:000}", ListaPermitida = "900",
            MinimoOcorrencias = 1, MaximoOcorrencias = 1, Origem = OrigemElemento.EstadoAplicacao, Id = "N10", IdPai = "N05")]
        public string CodigoSituacaoOperacaoSn { get; set; }

        /// <summary>
        /// Same range and {0:00.00} pattern as the N02 rate, so 4 is written as 04.00.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType, Nome = "pICMS",
            TipoPropriedade = TipoPropriedadeXml.Decimal, Formato = "{0:00.00}", ValorMinimo = 0,
            ValorMaximo = 999.99, MinimoOcorrencias = 1, MaximoOcorrencias = 1,
            Origem = OrigemElemento.EstadoAplicacao, Id = "N08", IdPai = "N05")]
        public double Aliquota { get; set; }

        /// <summary>
        /// Like its N02 counterpart, this is the only field of this class marked with Origem
        /// AplicacaoPrincipal.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType, Nome = "vICMS",
            TipoPropriedade = TipoPropriedadeXml.Decimal, Formato = "{0:0.00}", ValorMinimo = 0,
            ValorMaximo = 9999999999999.99, MinimoOcorrencias = 1, MaximoOcorrencias = 1,
            Origem = OrigemElemento.AplicacaoPrincipal, Id = "N09", IdPai = "N05")]
        public double Valor { get; set; }

        #endregion
    }

    #endregion

    #region [class VoIdentificacaoDocumentoSat]

    /// <summary>
    /// Identification group under B01. Most fields are fixed-length strings. The issue date and
    /// time share a single DateTime, and the software-house CNPJ read is processed by its getter.
    /// </summary>
    public class VoIdentificacaoDocumentoSat
    {
        /// <summary>
        /// Typed Numerico but stored as a string, with exactly 2 characters required.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Numerico, Nome = "cUF", Id = "B03", IdPai = "B01",
            MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 2, 
            ComprimentoMaximo = 2, Origem = OrigemElemento.AplicacaoPrincipal)]
        public string CodigoUfEmitente { get; set; }

        /// <summary>
        /// Exactly 6 characters, held as text so that any leading zeros are kept.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "cNF", Id = "B03", IdPai = "B01",
            MinimoOcorrencias = 1, MaximoOcorrencias = 1,
            ComprimentoMinimo = 6, ComprimentoMaximo = 6, Origem = OrigemElemento.AplicacaoPrincipal)]
        public string CodigoSegurancaChaveAcesso { get; set; }

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "mod", Id = "B04", IdPai = "B01",
            MinimoOcorrencias = 1, MaximoOcorrencias = 1,
            ComprimentoMinimo = 2, ComprimentoMaximo = 2, Origem = OrigemElemento.AplicacaoPrincipal)]
        public string CodigoModeloDocumento { get; set; }

        /// <summary>
        /// The serial must be exactly 9 characters long.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "nserieSAT", Id = "B05", IdPai = "B01",
            MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 9, ComprimentoMaximo = 9,
            Origem = OrigemElemento.AplicacaoPrincipal)]
        public string NumeroSerieEquipamento { get; set; }

        /// <summary>
        /// Integer from 0 to 999999. No Formato is set, so the attribute asks for no zero-padding.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Inteiro, Nome = "nCFe", Id = "B06", IdPai = "B01",
            MinimoOcorrencias = 1, MaximoOcorrencias = 1, ValorMinimo = 0, ValorMaximo = 999999,
            Origem = OrigemElemento.AplicacaoPrincipal)]
        public int NumeroDocumento { get; set; }

        /// <summary>
        /// Carries both date and time; the yyyyMMdd pattern on this element uses only the date
        /// part, while hEmi below is derived from the same value.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.DataHora, Nome = "dEmi", Id = "B07", IdPai = "B01",
            MinimoOcorrencias = 1, MaximoOcorrencias = 1, Formato = "yyyyMMdd", Origem = OrigemElemento.AplicacaoPrincipal)]
        public DateTime DataEmissao { get; set; }

        /// <summary>
        /// Computed property with no field of its own; reading and writing go straight to
        /// DataEmissao.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "hEmi", Id = "B08", IdPai = "B01",
            MinimoOcorrencias = 1, MaximoOcorrencias = 1, Formato = "hhmmss",
            Origem = OrigemElemento.AplicacaoPrincipal)]
        public string HoraEmissao
        {
            // Uses a 24-hour format, so a DataEmissao at 14:30:05 reads as "143005" and one at
            // 9:05:00 reads as "090500".
            get { return DataEmissao.ToString("HHmmss"); }

            set
            {
                string valorString = value;
                int hora = 0;
                int minuto = 0;
                int segundo = 0;

                // The length check runs before any parsing; a null value fails here with a
                // NullReferenceException when Length is read.
                if (valorString.Length != 6)
                {
                    // The message is fixed text; the argument passed to Format is not placed into
                    // it.
                    string msg = string.Format("Tamanho inválido para HoraEmissao", 0);
                    throw new ArgumentException(msg);
                }

                // Splits the six characters into pairs; "143005" becomes hour 14, minute 30,
                // second 5.
                try
                {
                    // A pair such as "1a" makes Convert.ToInt32 throw, and the catch below wraps
                    // that exception. A pair that parses but is out of range, such as "25", passes
                    // this block and fails later.
                    hora = Convert.ToInt32(valorString.Substring(0, 2));
                    minuto = Convert.ToInt32(valorString.Substring(2, 2));
                    segundo = Convert.ToInt32(valorString.Substring(4, 2));
                }
                catch (Exception e)
                {
                    // Rethrown as ArgumentException with the parse error kept as the inner
                    // exception, so callers see one exception type for bad digits.
                    string errMsg = string.Format("Erro ao tentar converter o valor {0} para hora, " +
                                                 "minuto e segundo", valorString);
                    ArgumentException ex = new ArgumentException(errMsg, e);

                    throw ex;
                }


                // Keeps the current calendar date. If DataEmissao was never set, this is the
                // DateTime default (year 1, month 1, day 1), so the time lands on that date.
                int ano = DataEmissao.Year;
                int mes = DataEmissao.Month;
                int dia = DataEmissao.Day;

                // Replaces the whole DataEmissao. Out-of-range parts such as hour 25 or minute 61
                // make this constructor throw ArgumentOutOfRangeException without the wrapping
                // above. Assigning DataEmissao afterwards discards the time set here.
                DataEmissao = new DateTime(ano, mes, dia, hora, minuto, segundo);
            }
        }


        /// <summary>
        /// Single-character field.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "cDV", Id = "B09", IdPai = "B01",
            MinimoOcorrencias = 1, MaximoOcorrencias = 1,
            ComprimentoMinimo = 1, ComprimentoMaximo = 1, Origem = OrigemElemento.AplicacaoPrincipal)]
        public string DigitoVerificadorChaveAcesso { get; set; }

        /// <summary>
        /// Single character, with no list of allowed values declared.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "tpAmb", Id = "B10", IdPai = "B01",
            MinimoOcorrencias = 1, MaximoOcorrencias = 1,
            ComprimentoMinimo = 1, ComprimentoMaximo = 1, Origem = OrigemElemento.AplicacaoPrincipal)]
        public string TipoAmbiente { get; set; }

        /// <summary>
        /// Separate from the recipient's _cnpj; it stores the software-house CNPJ exactly as it was
        /// assigned.
        /// </summary>
        private string _cnpj;
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "CNPJ", Id = "B11", IdPai = "B01",
            MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 14, ComprimentoMaximo = 14,
            Origem = OrigemElemento.EstadoAplicacao)]
        public string CnpjSoftwareHouse
        {
            // As in the recipient group, the 14-character limit is declared on the value this
            // getter returns.
            get { return _cnpj.RemoverCaracteresFormatacao(); }
            set { _cnpj = value; }
        }

        /// <summary>
        /// Accepts 1 to 344 characters, while the QR-code signature below must be exactly 344.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "signAC", Id = "B12", IdPai = "B01",
            MinimoOcorrencias = 1, MaximoOcorrencias = 1,
            ComprimentoMinimo = 1, ComprimentoMaximo = 344, Origem = OrigemElemento.EstadoAplicacao)]
        public string AssinaturaAplicativoComercial { get; set; }

        /// <summary>
        /// Fixed length of 344 characters, marked with Origem AplicacaoPrincipal.
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "assinaturaQRCODE", Id = "B13", IdPai = "B01",
            MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 344, ComprimentoMaximo = 344,
            Origem = OrigemElemento.AplicacaoPrincipal)]
        public string AssinaturaDigitalQrcode { get; set; }

        /// <summary>
        /// Integer from 0 to 999. Pattern {0:000} zero-pads to three digits, so 7 becomes "007" and
        /// 42 becomes "042".
        /// </summary>
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.SimpleType,
            TipoPropriedade = TipoPropriedadeXml.Inteiro, Nome = "numeroCaixa", Id = "B14", IdPai = "B01",
            MinimoOcorrencias = 1, MaximoOcorrencias = 1, ValorMinimo = 0, ValorMaximo = 999,
            Formato = "{0:000}", Origem = OrigemElemento.EstadoAplicacao)]
        public int NumeroCaixa { get; set; }
    }

    #endregion

    #region [class VoImpostoCofins]

    /// <summary>
    /// COFINS container whose five complex-type properties use Ids S02 to S06 under S01. Each is
    /// optional with at most one occurrence, and the attributes alone do not require any of them to
    /// be filled.
    /// </summary>
    public class VoImpostoCofins
    {
        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.ComplexType,
            Nome = "COFINSAliq", Id = "S02", IdPai = "S01", Origem = OrigemElemento.EstadoAplicacao,
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoCofinsAliqSat CofinsAqliq { get; set; }

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.ComplexType,
            Nome = "COFINSQtde", Id = "S03", IdPai = "S01", Origem = OrigemElemento.EstadoAplicacao,
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoCofinsQtdeSat CofinsQtde { get; set; }

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.ComplexType,
            Nome = "COFINSNT", Id = "S04", IdPai = "S01", Origem = OrigemElemento.EstadoAplicacao,
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoCofinsNtSat CofinsNt { get; set; }

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.ComplexType,
            Nome = "COFINSSN", Id = "S05", IdPai = "S01", Origem = OrigemElemento.EstadoAplicacao,
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoCofinsSnSat CofinsSn { get; set; }

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.ComplexType,
            Nome = "COFINSOutr", Id = "S06", IdPai = "S01", Origem = OrigemElemento.EstadoAplicacao,
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoCofinsOutrSat CofinsOutr { get; set; }
    }

    #endregion

    #region [class VoImpostoIcmsSat]

    /// <summary>
    /// ICMS container under N01. Each property's Id (N02 to N05) is the IdPai on every property of
    /// its child class, which is how a child's elements are tied to the right group. All four are
    /// optional, at most once each.
    /// </summary>
    public class VoImpostoIcmsSat
    {
        #region [Properties]

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.ComplexType, Nome = "ICMS00",
            Id = "N02", IdPai = "N01", Origem = OrigemElemento.EstadoAplicacao,
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoIcms00Sat Icms00 { get; set; }

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.ComplexType, Nome = "ICMS40",
            Id = "N03", IdPai = "N01", Origem = OrigemElemento.EstadoAplicacao,
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoIcms40Sat Icms40 { get; set; }

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.ComplexType, Nome = "ICMSSN102",
            Id = "N04", IdPai = "N01", Origem = OrigemElemento.EstadoAplicacao,
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoIcmsSn102Sat IcmsSn102 { get; set; }

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.ComplexType, Nome = "ICMSSN900",
            Id = "N05", IdPai = "N01", Origem = OrigemElemento.EstadoAplicacao,
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoIcmsSn900Sat IcmsSn900 { get; set; }

        #endregion
    }

    #endregion

    #region [class VoImpostoPisSat]

    /// <summary>
    /// PIS container built like the COFINS one: five optional complex-type properties, Ids Q02 to
    /// Q06 under Q01, each allowed at most once.
    /// </summary>
    public class VoImpostoPisSat
    {
        #region [Properties]

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.ComplexType,
            Nome = "PISAliq", Id = "Q02", IdPai = "Q01", Origem = OrigemElemento.EstadoAplicacao,
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoPisAliqSat PisAqliq { get; set; }

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.ComplexType,
            Nome = "PISQtde", Id = "Q03", IdPai = "Q01", Origem = OrigemElemento.EstadoAplicacao,
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoPisQtdeSat PisQtde { get; set; }

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.ComplexType, Nome = "PISNT",
            Id = "Q04", IdPai = "Q01", Origem = OrigemElemento.EstadoAplicacao,
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoPisNtSat PisNt { get; set; }

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.ComplexType, Nome = "PISSN",
            Id = "Q05", IdPai = "Q01", Origem = OrigemElemento.EstadoAplicacao,
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoPisSnSat PisSn { get; set; }

        [XmlSerializer.Atributos.InformacaoFiscal(TipoElemento = TipoElementoXml.ComplexType, Nome = "PISOutr",
            Id = "Q06", IdPai = "Q01", Origem = OrigemElemento.EstadoAplicacao,
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoPisOutrSat PisOutr { get; set; }

        #endregion
    }

    #endregion

}
