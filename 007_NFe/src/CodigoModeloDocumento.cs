namespace Nfe
{
    /// <summary>
    /// Código do modelo do documento fiscal (mod)
    /// </summary>
    public enum CodigoModeloDocumento
    {
        /// <summary>
        /// Only this value is declared; the integer is the layout code (mod).
        /// </summary>
        code65 = 65
    }
}
