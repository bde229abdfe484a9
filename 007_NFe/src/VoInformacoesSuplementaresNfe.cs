/*
 * Holds a single QR-Code string whose InformacaoFiscal attribute declares it as the qrCode element
 * under ZX01, with 100 to 600 characters.
 */
using Nfe;
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    public class VoInformacoesSuplementaresNfe
    {
        #region Atributos

        /// <summary>
        /// Backing field for QrCode; it stays null until the setter runs, because no constructor
        /// assigns it.
        /// </summary>
        private string qrCode;

        #endregion

        #region Propriedades

        /// <summary>
        /// QR-Code
        /// Texto com caracteres alfanuméricos
        /// </summary>
        [InformacaoFiscal(ComprimentoMinimo = 100, MinimoOcorrencias = 1, ComprimentoMaximo = 600, Id = "ZX02", IdPai = "ZX01", MaximoOcorrencias = 1, Nome = "qrCode", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto)]
        public string QrCode
        {
            get { return qrCode; }
            set { qrCode = value; }
        }

        #endregion
    }
}
