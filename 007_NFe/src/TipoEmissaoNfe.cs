namespace Nfe
{
    /// <summary>
    /// Tipo de emissão da NF-e (tpEmis)
    /// </summary>
    public enum TipoEmissaoNfe
    {
        /// <summary>
        /// The Normal and ContigenciaOffLine aliases share values, so a switch can name only one
        /// per value.
        /// </summary>
        Normal = 1,
        tenNormal = Normal,
        FormaEmissaoNormal1 = Normal,
        ContigenciaOffLine = 9,
        tenOffLine = ContigenciaOffLine,
        ContingenciaOffLine9 = ContigenciaOffLine
    }
}
