namespace ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf
{
    /// <summary>
    /// Estilo da fonte, nos valores do iTextSharp (Font.NORMAL, BOLD, ITALIC, BOLDITALIC).
    /// </summary>
    public enum EnumEstiloFonte
    {
        Normal = 0,
        Negrito = 1,
        Italico = 2,
        NegritoItalico = 3
    }
}
