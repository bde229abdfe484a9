namespace ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf
{
    /// <summary>
    /// Alinhamento horizontal, nos valores do iTextSharp (Element.ALIGN_LEFT, ALIGN_CENTER, ALIGN_RIGHT).
    /// </summary>
    public enum AlinhamentoHorizontal
    {
        Esquerda = 0,
        Left = Esquerda,
        Center = 1,
        Right = 2
    }
}
