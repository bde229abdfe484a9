namespace Nfe
{
    /// <summary>
    /// Formato de impressão do DANFE (tpImp)
    /// </summary>
    public enum FormatoImpressaoDanfe
    {
        /// <summary>
        /// Only this value is declared; the integer is the layout code (tpImp).
        /// </summary>
        fidNFCe = 4
    }
}
