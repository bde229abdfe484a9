namespace ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf
{
    /// <summary>
    /// Bordas da célula, nos valores do iTextSharp (Rectangle.NO_BORDER, Rectangle.BOX).
    /// </summary>
    public enum EnumBorda
    {
        Nenhum = 0,
        Todas = 15,
        Tudo = Todas
    }
}
