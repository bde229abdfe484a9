namespace Nfe
{
    /// <summary>
    /// Endereço obtido por ProxyNfe.ObterEndereco
    /// </summary>
    public enum TipoEndereco
    {
        /// <summary>
        /// There are no explicit values, so Emitente is 0 and Destinatario is 1.
        /// </summary>
        Emitente,
        Destinatario
    }
}
