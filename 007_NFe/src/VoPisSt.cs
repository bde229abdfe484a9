/*
 * Declares an empty class with no fields, properties or attributes.
 */
namespace Nfe
{
    public class VoPisSt
    {
    }
}
