//------------------------------------------------------------------------------
// Cliente SOAP do web service NfeInutilizacao2 da SEFAZ (NF-e/NFC-e leiaute 3.10), no formato gerado por wsdl.exe
// (Web Reference "SefazInutilizacao"). A Url é definida por BllComunicacao (UtilUrls) antes de cada chamada.
//------------------------------------------------------------------------------

namespace SefazInutilizacao
{
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "NfeInutilizacao2Soap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeInutilizacao2")]
    public partial class NfeInutilizacao2 : SoapHttpClientProtocol
    {
        /// <summary>
        /// Header object for this client instance. It persists between calls until reassigned or
        /// overwritten by the response. Its type is tied to the NfeInutilizacao2 namespace, so
        /// another service's nfeCabecMsg cannot be assigned here.
        /// </summary>
        private nfeCabecMsg nfeCabecMsgValueField;

        public NfeInutilizacao2()
        {
            // Chooses SOAP 1.2 to fit the NfeInutilizacao2Soap12 binding. The default would be
            // SOAP 1.1.
            this.SoapVersion = SoapProtocolVersion.Soap12;
        }

        /// <summary>
        /// The SoapHeader attribute on nfeInutilizacaoNF2 names this property. It is read to build
        /// the request header and, with InOut direction, replaced by the header in the response.
        /// </summary>
        public nfeCabecMsg nfeCabecMsgValue
        {
            get { return this.nfeCabecMsgValueField; }
            set { this.nfeCabecMsgValueField = value; }
        }

        /// <summary>
        /// Bare style puts nfeDadosMsg straight into the SOAP body, in the NfeInutilizacao2
        /// namespace, without an operation wrapper. Literal use keeps the XML unencoded.
        /// </summary>
        [SoapHeader("nfeCabecMsgValue", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NfeInutilizacao2/nfeInutilizacaoNF2", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeInutilizacaoNF2Result", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeInutilizacao2")]
        public System.Xml.XmlNode nfeInutilizacaoNF2([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeInutilizacao2")] System.Xml.XmlNode nfeDadosMsg)
        {
            // Invoke posts header and body to Url and returns the out values. A SOAP fault is
            // thrown as an exception instead of being returned.
            object[] results = this.Invoke("nfeInutilizacaoNF2", new object[] { nfeDadosMsg });
            // Element 0 is the return value, the nfeInutilizacaoNF2Result content, returned as a
            // raw XmlNode.
            return ((System.Xml.XmlNode)(results[0]));
        }
    }

    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeInutilizacao2")]
    [XmlRoot(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NfeInutilizacao2", IsNullable = false)]
    public partial class nfeCabecMsg : SoapHeader
    {
        /// <summary>
        /// Written as the cUF child element of the header. As text, it gets no numeric check here.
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
        /// Attributes on the header element that no property matches are gathered here on read and
        /// written back on serialization.
        /// </summary>
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get { return this.anyAttrField; }
            set { this.anyAttrField = value; }
        }
    }
}
