namespace ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf
{
    /// <summary>
    /// Alinhamento vertical, nos valores do iTextSharp (Element.ALIGN_TOP, ALIGN_MIDDLE).
    /// </summary>
    public enum AlinhamentoVertical
    {
        Superior = 4,
        Middle = 5
    }
}
