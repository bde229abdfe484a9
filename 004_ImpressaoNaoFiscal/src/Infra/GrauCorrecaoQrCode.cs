namespace ImpressaoNaoFiscal.Infra
{
    /// <summary>
    /// Nível de correção de erro do QrCode. Baixo é a grafia usada pelo SAT para o mesmo Low.
    /// </summary>
    public enum GrauCorrecaoQrCode
    {
        Low = 0,
        /// <summary>
        /// Baixo has the same value as Low, so a comparison with either one matches both.
        /// </summary>
        Baixo = Low,
        Medium = 1,
        Quartil = 2
    }
}
