namespace Nfe
{
    /// <summary>
    /// Identificador de local de destino da operação (idDest)
    /// </summary>
    public enum IndicadorLocalDestino
    {
        /// <summary>
        /// Only this value is declared; the integer is the layout code (idDest).
        /// </summary>
        ldInterna = 1
    }
}
