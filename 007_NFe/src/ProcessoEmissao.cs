namespace Nfe
{
    /// <summary>
    /// Processo de emissão da NF-e (procEmi)
    /// </summary>
    public enum ProcessoEmissao
    {
        /// <summary>
        /// Zero is the enum default, so an unset ProcessoEmissao means this.
        /// </summary>
        peAplicativoContribuinte = 0
    }
}
