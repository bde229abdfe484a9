//------------------------------------------------------------------------------
// Cliente SOAP do web service RecepcaoEvento da SEFAZ (NF-e/NFC-e leiaute 3.10), no formato gerado por wsdl.exe
// (Web Reference "SefazRecepcaoEvento"). A Url é definida por BllComunicacao (UtilUrls) antes de cada chamada.
//------------------------------------------------------------------------------

namespace SefazRecepcaoEvento
{
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "RecepcaoEventoSoap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento")]
    public partial class RecepcaoEvento : SoapHttpClientProtocol
    {
        /// <summary>
        /// Keeps this instance's header until it is replaced, either by assignment or by the header
        /// the service returns. The nfeCabecMsg here is bound to the RecepcaoEvento namespace and
        /// is a different type from the other services' headers.
        /// </summary>
        private nfeCabecMsg nfeCabecMsgValueField;

        public RecepcaoEvento()
        {
            // Uses SOAP 1.2 so requests match the RecepcaoEventoSoap12 binding rather than the
            // default SOAP 1.1.
            this.SoapVersion = SoapProtocolVersion.Soap12;
        }

        /// <summary>
        /// Referenced by name from the SoapHeader attribute on nfeRecepcaoEvento. It is read for
        /// the outgoing header and, because the direction is InOut, overwritten with the incoming
        /// one.
        /// </summary>
        public nfeCabecMsg nfeCabecMsgValue
        {
            get { return this.nfeCabecMsgValueField; }
            set { this.nfeCabecMsgValueField = value; }
        }

        /// <summary>
        /// Bare style sends nfeDadosMsg as the body element itself, in the RecepcaoEvento
        /// namespace, with no wrapper. Literal use leaves the XML unencoded.
        /// </summary>
        [SoapHeader("nfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento/nfeRecepcaoEvento", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeRecepcaoEventoResult", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento")]
        public System.Xml.XmlNode nfeRecepcaoEvento([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento")] System.Xml.XmlNode nfeDadosMsg)
        {
            // Invoke sends the header and body to Url and returns the out values. A fault from the
            // service is raised as an exception.
            object[] results = this.Invoke("nfeRecepcaoEvento", new object[] { nfeDadosMsg });
            // The first element is the return value, the nfeRecepcaoEventoResult content, given
            // back as an XmlNode to be parsed by the caller.
            return ((System.Xml.XmlNode)(results[0]));
        }
    }

    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/RecepcaoEvento", IsNullable = false)]
    public partial class nfeCabecMsg : SoapHeader
    {
        /// <summary>
        /// Serialized as the cUF element. It is a string, so it is not checked as a number here.
        /// </summary>
        private string cUFField;

        private string versaoDadosField;

        private System.Xml.XmlAttribute[] anyAttrField;

        public string cUF
        {
            get { return this.cUFField; }
            set { this.cUFField = value; }
        }

        public string versaoDados
        {
            get { return this.versaoDadosField; }
            set { this.versaoDadosField = value; }
        }

        /// <summary>
        /// Holds attributes of the header element that match no property when a response is read,
        /// and writes them back out when serializing.
        /// </summary>
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get { return this.anyAttrField; }
            set { this.anyAttrField = value; }
        }
    }
}
