namespace Nfe
{
    /// <summary>
    /// Indicador da forma de pagamento (indPag)
    /// </summary>
    public enum IndicadorFormaPagamentoNfe
    {
        /// <summary>
        /// Only this value is declared; the integer is the layout code (indPag).
        /// </summary>
        iPagamentoVista = 0
    }
}
