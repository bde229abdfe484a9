/*
 * Lists three XML element kinds, named only A, E and G, for serialization.
 */
namespace LorviRex.Fiscal.Serializacao
{
    public enum TipoElementoXml
    {
        A, E, G
    }
}
