/*
 * Implementers hand back their content as a single iTextSharp IElement through one method.
 */
using iTextSharp.text;

namespace ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf
{
    public interface IDocumentoPdf
    {
        IElement GetObject();
    }
}
