//------------------------------------------------------------------------------
// Cliente SOAP do web service NfeStatusServico2 da SEFAZ (NF-e/NFC-e leiaute 3.10), no formato gerado por wsdl.exe
// (Web Reference "SefazStatusServico"). A Url é definida por BllComunicacao (UtilUrls) antes de cada chamada.
//------------------------------------------------------------------------------

namespace SefazStatusServico
{
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "NfeStatusServico2Soap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeStatusServico2")]
    public partial class NfeStatusServico2 : SoapHttpClientProtocol
    {
        /// <summary>
        /// Header state of this client instance, kept across calls until reassigned or overwritten
        /// by the response. The type is the nfeCabecMsg of the NfeStatusServico2 namespace, so a
        /// header object from another service namespace will not fit.
        /// </summary>
        private nfeCabecMsg nfeCabecMsgValueField;

        public NfeStatusServico2()
        {
            // SOAP 1.2 is required by the NfeStatusServico2Soap12 binding. Left unset, the client
            // would use SOAP 1.1.
            this.SoapVersion = SoapProtocolVersion.Soap12;
        }

        /// <summary>
        /// The SoapHeader attribute on nfeStatusServicoNF2 names this property. The framework reads
        /// it for the request header and, with InOut direction, writes the response header back
        /// into it.
        /// </summary>
        public nfeCabecMsg nfeCabecMsgValue
        {
            get { return this.nfeCabecMsgValueField; }
            set { this.nfeCabecMsgValueField = value; }
        }

        /// <summary>
        /// With the Bare style, nfeDadosMsg is the SOAP body element directly, in the
        /// NfeStatusServico2 namespace, with no operation wrapper. Literal use keeps the XML
        /// exactly as supplied.
        /// </summary>
        [SoapHeader("nfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NfeStatusServico2/nfeStatusServicoNF2", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeStatusServicoNF2Result", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeStatusServico2")]
        public System.Xml.XmlNode nfeStatusServicoNF2([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeStatusServico2")] System.Xml.XmlNode nfeDadosMsg)
        {
            // Invoke posts the header and body to Url and returns the out values as an array. SOAP
            // faults become exceptions.
            object[] results = this.Invoke("nfeStatusServicoNF2", new object[] { nfeDadosMsg });
            // Index 0 is the return value, the nfeStatusServicoNF2Result content, returned
            // unparsed as an XmlNode.
            return ((System.Xml.XmlNode)(results[0]));
        }
    }

    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeStatusServico2")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeStatusServico2", IsNullable = false)]
    public partial class nfeCabecMsg : SoapHeader
    {
        /// <summary>
        /// Written as the cUF child element of the header. It is kept as text, so no numeric check
        /// is done here.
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
        /// Collects any header-element attributes that match no property on read, and writes them
        /// out again on serialization.
        /// </summary>
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get { return this.anyAttrField; }
            set { this.anyAttrField = value; }
        }
    }
}
