/*
 * Internal contract that turns an entity of type T into an XmlDocument under a root tag named by
 * the caller, with the SAT tag flag false unless set.
 */
using System.Xml;

namespace LorviRex.Fiscal.Serializacao
{
    internal interface ISerializarFiscal<T>
    {
        XmlDocument Serializar(T entidade, string nomeTagRaiz, bool serializarTagSat = false);
    }
}
