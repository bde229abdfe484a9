using System.Xml;
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    /// <summary>
    /// Classe de negócio de NFE que lida com o XML do Cancelamento
    /// </summary>
    public class VoEventoCancelamentoNfe
    {
        /// <summary>
        /// Documento Xml de cancelamento NF-e
        /// </summary>
        private XmlDocument documentoXml;

        /// <summary>
        /// Caminho do documento no Xml
        /// </summary>
        private string noAtual = "evento";

        /// <summary>
        /// Namespace Xml da NF-e
        /// </summary>
        private string nameSpace;

        /// <summary>
        /// Versão do XML
        /// </summary>
        private string versao;

        private VoDadosCancelamentoNfe dadosCancelamento;

        /// <summary>
        /// Construtor do VoEventoCancelamento
        /// </summary>
        public VoEventoCancelamentoNfe()
        {
            // Created here so infEvento is not null after construction. Its DetalheEvento still
            // starts null and the caller must assign it.
            DadosCancelamento = new VoDadosCancelamentoNfe();
            // O namespace é fixo para NFE
            NameSpace = "http://www.portalfiscal.inf.br/nfe";

            // Layout version written as the root "versao" attribute, separate from the version
            // inside the event detail.
            Versao = "1.00";
        }

        /// <summary>
        /// Documento Xml de cancelamento NF-e
        /// </summary>
        public XmlDocument DocumentoXml
        {
            get
            {
                // Null until assigned. This class neither builds nor loads the document.
                return documentoXml;
            }
            set
            {
                documentoXml = value;
            }
        }


        /// <summary>
        /// Caminho do documento no Xml
        /// </summary>
        public string NoAtual
        {
            get
            {
                // Starts at "evento", the root element.
                return noAtual;
            }
            set
            {
                noAtual = value;
            }
        }

        /// <summary>
        /// Namespace Xml da NF-e
        /// </summary>
        [InformacaoFiscal(IdPai = "-", Nome = "xmlns", TipoElemento = TipoElementoXml.A)]
        public string NameSpace
        {
            get { return nameSpace; }
            set { nameSpace = value; }
        }

        /// <summary>
        /// Versão do layout utilizado
        /// </summary>
        [InformacaoFiscal(IdPai = "-", Nome = "versao", TipoElemento = TipoElementoXml.A)]
        public string Versao
        {
            get { return versao; }
            set { versao = value; }
        }

        /// <summary>
        /// Dados do cancelamento NF-e
        /// </summary>
        [InformacaoFiscal(Id = "A01", IdPai = "-", Nome = "infEvento", TipoElemento = TipoElementoXml.G)]
        public VoDadosCancelamentoNfe DadosCancelamento
        {
            get { return dadosCancelamento; }
            set { dadosCancelamento = value; }
        }
    }
}
