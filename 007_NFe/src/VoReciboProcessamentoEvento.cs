/*
 * Holds the values read from one event-processing receipt as plain settable properties, with no
 * logic of its own.
 */
using System;
using System.Xml;

namespace Nfe
{
    /// <summary>
    /// Recibo do processamento de um evento da NF-e na SEFAZ (retEvento)
    /// </summary>
    public class VoReciboProcessamentoEvento
    {
        public TipoAmbiente Ambiente { get; set; }

        public string VersaoAplicacaoServidor { get; set; }

        public string OrgaoAutorizador { get; set; }

        public int Status { get; set; }

        public string Motivo { get; set; }

        public string ChaveNfe { get; set; }

        public string CodigoEvento { get; set; }

        public string NomeEvento { get; set; }

        public int NumeroSequencial { get; set; }

        public DateTime DataRecebimento { get; set; }

        public string NumeroProtocolo { get; set; }

        /// <summary>
        /// Keeps the receipt's XML node itself next to the parsed values, so the full response
        /// stays available.
        /// </summary>
        public XmlNode XmlReciboProcessamento { get; set; }
    }
}
