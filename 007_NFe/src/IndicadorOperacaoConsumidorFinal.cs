namespace Nfe
{
    /// <summary>
    /// Indica operação com consumidor final (indFinal)
    /// </summary>
    public enum IndicadorOperacaoConsumidorFinal
    {
        /// <summary>
        /// Only this value is declared; the integer is the layout code (indFinal).
        /// </summary>
        cofOperacaoConsumidorFinal = 1
    }
}
