/*
 * Maps LAN configuration kinds to explicit integers zero through two.
 */
namespace SyroRo.Infra
{
    public enum SatTipoLan
    {
        DHCP = 0,
        PPPoe = 1,
        IPFIX = 2,
    }
}
