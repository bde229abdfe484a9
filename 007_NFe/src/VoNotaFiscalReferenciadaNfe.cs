/*
 * Identifies one referenced fiscal document through six mandatory entries, BA04 to BA09 under
 * BA03. They hold the state code, AAMM, CNPJ, model, series and number. Four are strings and two
 * are ints. Each property passes its value through unchanged, so the length limits in the
 * attributes are declarations only, and nothing here pads or trims.
 */
namespace Nfe
{
    using LorviRex.Fiscal.Serializacao;

    public class VoNotaFiscalReferenciadaNfe
    {
        private string codigoUfEmitente;
        private string anoMesDocumento;
        private string cnpjEmitente;
        private string modeloDocumento;
        private int serieDocumento;
        private int numeroDocumento;

        /// <summary>
        /// Declared with a fixed length of 2 (minimum and maximum both 2), so a one-digit code has
        /// to be supplied with its leading zero, for example "05" rather than "5".
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "cUF",
            Id = "BA04",
            IdPai = "BA03",
            MinimoOcorrencias = 1,
            ComprimentoMinimo = 2,
            ComprimentoMaximo = 2)]
        public string CodigoUfEmitente
        {
            get { return this.codigoUfEmitente; }
            set { this.codigoUfEmitente = value; }
        }

        /// <summary>
        /// Fixed length 4, like the state code's fixed length 2; the string is stored as given,
        /// with no check that its characters are digits.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "AAMM",
            Id = "BA05",
            IdPai = "BA03",
            MinimoOcorrencias = 1,
            ComprimentoMinimo = 4,
            ComprimentoMaximo = 4)]
        public string AnoMesDocumento
        {
            get { return this.anoMesDocumento; }
            set { this.anoMesDocumento = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "CNPJ",
            Id = "BA06",
            IdPai = "BA03",
            MinimoOcorrencias = 1,
            ComprimentoMinimo = 4,
            ComprimentoMaximo = 14)]
        public string CnpjEmitente
        {
            get { return this.cnpjEmitente; }
            set { this.cnpjEmitente = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "mod",
            Id = "BA07",
            IdPai = "BA03",
            MinimoOcorrencias = 1,
            ComprimentoMinimo = 2,
            ComprimentoMaximo = 2)]
        public string ModeloDocumento
        {
            get { return this.modeloDocumento; }
            set { this.modeloDocumento = value; }
        }

        /// <summary>
        /// Declared as text of 1 to 3 characters but held as an int, so the length refers to the
        /// number's text form. Series 1 is one character and 999 is three, and a leading zero such
        /// as in "001" cannot be kept in an int.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "serie",
            Id = "BA08",
            IdPai = "BA03",
            MinimoOcorrencias = 1,
            ComprimentoMinimo = 1,
            ComprimentoMaximo = 3)]
        public int SerieDocumento
        {
            get { return this.serieDocumento; }
            set { this.serieDocumento = value; }
        }

        /// <summary>
        /// Follows the same int-with-text-length pattern as the series, here 1 to 9 characters:
        /// 123456789 fits, and the default 0 reads as the single character "0".
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "nNF",
            Id = "BA09",
            IdPai = "BA03",
            MinimoOcorrencias = 1,
            ComprimentoMinimo = 1,
            ComprimentoMaximo = 9)]
        public int NumeroDocumento
        {
            get { return this.numeroDocumento; }
            set { this.numeroDocumento = value; }
        }
    }
}
