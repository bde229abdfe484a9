namespace Nfe
{
    /// <summary>
    /// Finalidade de emissão da NF-e (finNFe)
    /// </summary>
    public enum FinalidadeEmissaoNfe
    {
        /// <summary>
        /// Only this value is declared; the integer is the layout code (finNFe).
        /// </summary>
        feNormal = 1
    }
}
