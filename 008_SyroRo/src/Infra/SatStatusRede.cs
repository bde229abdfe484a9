/*
 * Maps network connection state to integers, with connected as zero.
 */
namespace SyroRo.Infra
{
    public enum SatStatusRede
    {
        Conectado = 0,
        Nao_Conectado = 1,
    }
}
