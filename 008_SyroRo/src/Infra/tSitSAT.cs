namespace SyroRo.Infra
{
    /// <summary>
    /// Situação do CF-e SAT gravada em SAT_Pedido.COD_SIT: os mesmos valores de ntSat.COD_SIT (006)
    /// </summary>
    public enum tSitSAT
    {
        Autorizado = 0, // ntSat.COD_SIT.DocumentoRegular
        /// <summary>
        /// There is no member for 1. A stored code other than 0 or 2 casts to an unnamed tSitSAT
        /// value.
        /// </summary>
        Cancelado = 2   // ntSat.COD_SIT.DocumentoCancelado
    }
}
