/*
 * Lists content kinds with fixed integer values: text, image and four barcode formats.
 */
namespace ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf
{
    public enum EnumTipoDado
    {
        Texto = 0,
        Imagem = 1,
        EAN8 = 2,
        EAN13 = 3,
        QrCode = 4,
        Code128 = 5
    }
}
