using System.Xml;

namespace QuanoNex
{
    public class VoTeste
    {
        private XmlDocument DocXml;
        private VoConsultaStatusServico _voConsultaStatusServico;

        /// <summary>
        /// Aqui esta indo o valor do nó, definido dentro do atributo do
        /// objeto principal no arquivo VoParaXml.cs. O valor é um segmento
        /// da própria tag
        /// </summary>
        private string noAtual = "nfeDadosMsg";

        /// <summary>
        /// Construtor
        /// </summary>
        public VoTeste()
        {
            VoConsultaStatusServico = new VoConsultaStatusServico();
        }

        /// <summary>
        /// Nó que representa a primeira tag do objeto... Usado na
        /// validação do Xml
        /// </summary>
        public string NoAtual
        {
            get { return noAtual; }
            set { noAtual = value; }
        }

        /// <summary>
        /// Propriedade que expõe o XML de retorno da validação do documento
        /// que fica armazenado em memória
        /// </summary>
        public XmlDocument DocumentoXml
        {
            get { return DocXml; }
            set { DocXml = value; }
        }

        /// <summary>
        /// <tag id="FP01" pai="-">
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal
            (TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.G,
            Nome = "consStatServ", Id = "FP01", IdPai = "-")]
        public VoConsultaStatusServico VoConsultaStatusServico
        {
            get { return _voConsultaStatusServico; }
            set { _voConsultaStatusServico = value; }
        }
    }
}
