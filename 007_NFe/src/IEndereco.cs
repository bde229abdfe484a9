namespace Nfe
{
    /// <summary>
    /// Endereço do leiaute da NF-e (enderEmit, enderDest)
    /// </summary>
    public interface IEndereco
    {
    }
}
