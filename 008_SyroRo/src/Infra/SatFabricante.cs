namespace SyroRo.Infra
{
    /// <summary>
    ///     Enumeração para cada um dos fabricantes com homologação
    /// </summary>
    public enum SatFabricante
    {
        /// <summary>
        /// Padrao is set to zero, so a default-initialized value means Padrao.
        /// </summary>
        Padrao = 0,
        Bematech,
        Dimep,
        Elgin,
        Gertec,
        Sweda,
        Tanca,
        Daruma,
        CsCare,
        ControlId
    }
}
