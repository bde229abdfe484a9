namespace Nfe
{
    /// <summary>
    /// Tipo de operação (tpNF)
    /// </summary>
    public enum TipoOperacao
    {
        /// <summary>
        /// This is the only member. default(TipoOperacao) is 0, which has no name.
        /// </summary>
        toSaida = 1
    }
}
