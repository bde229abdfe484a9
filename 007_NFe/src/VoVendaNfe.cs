/*
 * Represents the top-level NF-e document, which implements IDocumentoFiscalSerializavel. Its
 * constructor creates the main data group and the supplementary group and fixes the namespace URI.
 * Its three tagged members carry IdPai "-" instead of a parent id. NoAtual starts as "NFe", and
 * DocumentoXml stays null until a caller assigns an XmlDocument.
 */
namespace Nfe
{
    using System.Xml;

    using LorviRex.Fiscal.Serializacao;

    public class VoVendaNfe : IDocumentoFiscalSerializavel
    {
        private string noAtual = "NFe";
        private XmlDocument documentoXml;
        private string nameSpace;
        private VoDadosVendaNfe dadosVenda;
        private VoInformacoesSuplementaresNfe informacoesSuplementaresNfe;

        /// <summary>
        /// NameSpace is set through its property, so the value described by the xmlns metadata is
        /// present from construction, and both groups are non-null on a new instance.
        /// </summary>
        public VoVendaNfe()
        {
            this.DadosVenda = new VoDadosVendaNfe();
            this.InformacoesSuplementaresNfe = new VoInformacoesSuplementaresNfe();
            this.NameSpace = "http://www.portalfiscal.inf.br/nfe";
        }

        /// <summary>
        /// This property has no attribute, so it is not part of the metadata; it holds whatever
        /// XmlDocument the caller assigns and is null by default.
        /// </summary>
        public XmlDocument DocumentoXml
        {
            get { return this.documentoXml; }
            set { this.documentoXml = value; }
        }

        public string NoAtual
        {
            get { return this.noAtual; }
            set { this.noAtual = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.A,
            Nome = "xmlns",
            IdPai = "-")]
        public string NameSpace
        {
            get { return this.nameSpace; }
            set { this.nameSpace = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.G,
            Nome = "infNFe",
            Id = "A01",
            IdPai = "-")]
        public VoDadosVendaNfe DadosVenda
        {
            get { return this.dadosVenda; }
            set { this.dadosVenda = value; }
        }

        [InformacaoFiscal(
           TipoElemento = TipoElementoXml.G,
           Nome = "infNFeSupl",
           Id = "ZX01",
           IdPai = "-")]
        public VoInformacoesSuplementaresNfe InformacoesSuplementaresNfe
        {
            get { return this.informacoesSuplementaresNfe; }
            set { this.informacoesSuplementaresNfe = value; }
        }
    }
}
