/*
 * Exposes a fiscal document's XML content as an XmlDocument that callers can both read and
 * replace.
 */
using System.Xml;

namespace LorviRex.Fiscal.Serializacao
{
    public interface IDocumentoFiscalSerializavel
    {
        XmlDocument DocumentoXml { get; set; }
    }
}
