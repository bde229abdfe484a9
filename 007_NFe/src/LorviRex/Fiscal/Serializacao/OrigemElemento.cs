/*
 * Lists two origins, AC and SAT, that a serialized XML element can be marked with.
 */
namespace LorviRex.Fiscal.Serializacao
{
    public enum OrigemElemento
    {
        AC, SAT
    }
}
