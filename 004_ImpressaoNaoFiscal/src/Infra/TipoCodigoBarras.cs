namespace ImpressaoNaoFiscal.Infra
{
    /// <summary>
    /// Tipos de código de barras aceitos pelas impressoras não fiscais.
    /// CODE128 é a grafia usada pelo SAT para o mesmo CODE_128_C.
    /// </summary>
    public enum TipoCodigoBarras
    {
        CODE_128_C = 0,
        /// <summary>
        /// Same value as CODE_128_C, so ToString of 0 may give either name.
        /// </summary>
        CODE128 = CODE_128_C,
        EAN_13 = 1,
        EAN_08 = 2
    }
}
