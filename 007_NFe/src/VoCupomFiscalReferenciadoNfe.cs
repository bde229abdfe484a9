namespace Nfe
{
    /// <summary>
    /// Cupom fiscal referenciado (refECF, BA20). Nenhum campo é definido por BllNfe.
    /// </summary>
    public class VoCupomFiscalReferenciadoNfe
    {
    }
}
