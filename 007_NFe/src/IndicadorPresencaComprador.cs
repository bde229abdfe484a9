namespace Nfe
{
    /// <summary>
    /// Indicador de presença do comprador no estabelecimento (indPres)
    /// </summary>
    public enum IndicadorPresencaComprador
    {
        /// <summary>
        /// Only this value is declared; the integer is the layout code (indPres).
        /// </summary>
        ipcOperacaoPresencial = 1
    }
}
