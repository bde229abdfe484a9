/*
 * Declares no members. VoDadosVendaSat.SoftwareHouse uses it, with no InformacaoFiscal attribute.
 */
namespace SyroRo.Infra
{
    public class VoSoftwareHouseSat
    {

    }
}
