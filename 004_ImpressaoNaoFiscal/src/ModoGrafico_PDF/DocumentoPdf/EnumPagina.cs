namespace ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf
{
    /// <summary>
    /// Tamanho da página do DocumentoPDF.
    /// </summary>
    public enum EnumPagina
    {
        /// <summary>
        /// Explicit values keep the numbering fixed if members are reordered.
        /// </summary>
        A4 = 0,
        Customizado = 1,
        Automatico = 2
    }
}
