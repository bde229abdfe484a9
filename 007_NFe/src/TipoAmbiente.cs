namespace Nfe
{
    /// <summary>
    /// Identificação do ambiente (tpAmb)
    /// </summary>
    public enum TipoAmbiente
    {
        /// <summary>
        /// Aliases share a value, so a switch can name only one of each pair. ToString may return
        /// either name.
        /// </summary>
        Producao = 1,
        Homologacao = 2,
        tahhProducao = Producao,
        tahhHomologacao = Homologacao
    }
}
