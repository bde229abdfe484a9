/*
 * Holds the identification group B01 of the document as plain settable properties, with no logic
 * of its own. Each property carries an InformacaoFiscal attribute giving its XML element name, its
 * schema id, its parent id B01, its minimum occurrences and either length bounds, value bounds, a
 * date format or an allowed list. The bounds exist only as attribute metadata, so they take effect
 * only where other code reads them. Most fields have MinimoOcorrencias = 1, while dhSaiEnt, dhCont
 * and xJust have 0, and the two optional dates are nullable so their absence can be held.
 */
namespace Nfe
{
    using LorviRex.Fiscal.Serializacao;
    using System;
    using System.Collections.Generic;

    public class VoIdentificacaoDocumentoNfe
    {
        #region B01 - Identificação do Documento

        /// <summary>
        /// The length is fixed at exactly 2, and the element uses its own cUF property type rather
        /// than plain texto like most fields here.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.cUF, Nome = "cUF", Id = "B02", IdPai = "B01", MinimoOcorrencias = 1
            , ComprimentoMinimo = 2, ComprimentoMaximo = 2)]
        public string CodigoUfEmitente { get; set; }

        /// <summary>
        /// Kept as a string with a fixed length of 8, so leading zeros survive, for example
        /// "00001234", which an int would reduce to 1234.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "cNF", Id = "B03", IdPai = "B01", MinimoOcorrencias = 1
            , ComprimentoMinimo = 8, ComprimentoMaximo = 8)]
        public string CodigoSegurancaChaveAcesso { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "natOp", Id = "B04", IdPai = "B01", MinimoOcorrencias = 1
            , ComprimentoMinimo = 1, ComprimentoMaximo = 60)]
        public string NaturezaOperacao { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "indPag", Id = "B05", IdPai = "B01", MinimoOcorrencias = 1
            , ComprimentoMinimo = 1, ComprimentoMaximo = 1)]
        public string IndicadorFormaPagamento { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "mod", Id = "B06", IdPai = "B01", MinimoOcorrencias = 1
            , ComprimentoMinimo = 2, ComprimentoMaximo = 2)]
        public string CodigoModeloDocumento { get; set; }

        /// <summary>
        /// Bounded by value rather than by length, because the property is an int. Any series from
        /// 0 to 999 fits the declared range.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.inteiro, Nome = "serie", Id = "B07", IdPai = "B01", MinimoOcorrencias = 1
            , ValorMinimo = 0, ValorMaximo = 999)]
        public int Serie { get; set; }

        /// <summary>
        /// The declared range is 1 to 999999999. That maximum is below int.MaxValue (2147483647),
        /// so an int can hold every allowed number. The default of 0 falls below the declared
        /// minimum.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.inteiro, Nome = "nNF", Id = "B08", IdPai = "B01", MinimoOcorrencias = 1
            , ValorMinimo = 1, ValorMaximo = 999999999)]
        public int NumeroDocumento { get; set; }

        /// <summary>
        /// The property is non-nullable, so an unset value stays DateTime.MinValue instead of being
        /// absent. The format string ends with zzz, which in .NET custom date formatting writes a
        /// signed hours:minutes offset.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.datahora, Nome = "dhEmi", Id = "B09", IdPai = "B01", MinimoOcorrencias = 1, Formato = "yyyy-MM-ddTHH:mm:sszzz")]
        public DateTime DataEmissao { get; set; }

        /// <summary>
        /// The attribute allows zero occurrences, and the nullable type lets null stand for the
        /// element being left out.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.datahora, Nome = "dhSaiEnt", Id = "B10", IdPai = "B01", MinimoOcorrencias = 0, Formato = "yyyy-MM-ddTHH:mm:sszzz")]
        public DateTime? DataSaida { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "tpNF", Id = "B11", IdPai = "B01", MinimoOcorrencias = 1
            , ComprimentoMinimo = 1, ComprimentoMaximo = 1)]
        public string TipoOperacao { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "idDest", Id = "B11a", IdPai = "B01", MinimoOcorrencias = 1
            , ComprimentoMinimo = 1, ComprimentoMaximo = 1)]
        public string IdentificadorLocalDestino { get; set; }

        /// <summary>
        /// Declared as text of exactly 7 characters rather than as a number, so the code keeps its
        /// digits as written.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "cMunFG", Id = "B12", IdPai = "B01", MinimoOcorrencias = 1
            , ComprimentoMinimo = 7, ComprimentoMaximo = 7)]
        public string CodigoMunicipioFatoGerador { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "tpImp", Id = "B21", IdPai = "B01", MinimoOcorrencias = 1
            , ComprimentoMinimo = 1, ComprimentoMaximo = 1)]
        public string FormatoImpressaoDanfe { get; set; }

        /// <summary>
        /// Of the fields in this class, only this one uses ListaPermitida instead of length bounds.
        /// The list contains 1 to 7 and 9, and leaves out 8.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "tpEmis", Id = "B22", IdPai = "B01", MinimoOcorrencias = 1
            , ListaPermitida = "1,2,3,4,5,6,7,9")]
        public string TipoEmissaoNfe { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "cDV", Id = "B23", IdPai = "B01", MinimoOcorrencias = 1
            , ComprimentoMinimo = 1, ComprimentoMaximo = 1)]
        public string DigitoVerificadorChaveAcesso { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "tpAmb", Id = "B24", IdPai = "B01", MinimoOcorrencias = 1
            , ComprimentoMinimo = 1, ComprimentoMaximo = 1)]
        public string TipoAmbiente { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "finNFe", Id = "B25", IdPai = "B01", MinimoOcorrencias = 1
            , ComprimentoMinimo = 1, ComprimentoMaximo = 1)]
        public string FinalidadeEmissao { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "indFinal", Id = "B25a", IdPai = "B01", MinimoOcorrencias = 1
            , ComprimentoMinimo = 1, ComprimentoMaximo = 1)]
        public string IndicadorOperacaoConsumidorFinal { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "indPres", Id = "B25b", IdPai = "B01", MinimoOcorrencias = 1
            , ComprimentoMinimo = 1, ComprimentoMaximo = 1)]
        public string IndicadorPresencaComprador { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "procEmi", Id = "B26", IdPai = "B01", MinimoOcorrencias = 1
            , ComprimentoMinimo = 1, ComprimentoMaximo = 1)]
        public string ProcessoEmissao { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "verProc", Id = "B27", IdPai = "B01", MinimoOcorrencias = 1
            , ComprimentoMinimo = 1, ComprimentoMaximo = 20)]
        public string VersaoProcessoEmissao { get; set; }

        /// <summary>
        /// The attribute allows zero occurrences, and the nullable type holds its absence, as with
        /// dhSaiEnt.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.datahora, Nome = "dhCont", Id = "B28", IdPai = "B01", MinimoOcorrencias = 0, Formato = "yyyy-MM-ddTHH:mm:sszzz")]
        public DateTime? DataHoraEntradaContingencia { get; set; }

        /// <summary>
        /// The element itself is optional, but when it is present the declared length runs from 15
        /// to 256 characters. A 10-character text would break the declared minimum.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "xJust", Id = "B29", IdPai = "B01", MinimoOcorrencias = 0
            , ComprimentoMinimo = 15, ComprimentoMaximo = 256)]
        public string JustificativaContingencia { get; set; }

        /// <summary>
        /// Marked as a group (G) with no property type or occurrence bounds. The auto-property has
        /// no initializer, so it is null until a list is assigned.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G, Nome = "NFref", Id = "BA01", IdPai = "B01")]
        public List<VoDocumentosReferenciadosNfe> DocumentosReferenciados { get; set; }

        #endregion B01 - Identificação do Documento
    }
}
