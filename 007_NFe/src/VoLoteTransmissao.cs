/*
 * Models the batch-submission XML sent to SEFAZ. Its attribute-tagged properties cover the
 * namespace and version attributes plus the batch id and synchronous indicator. It also holds a
 * node name defaulting to enviNFe, an XmlDocument property, and the list of NF-e documents in the
 * batch. The constructor fills in the namespace and an empty list, leaving versao, idLote and
 * indSinc to be set by callers.
 */
using System.Collections.Generic;
using System.Xml;
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    /// <summary>
    /// XML de transmissão de lote pela SEFAZ
    /// </summary>
    public class VoLoteTransmissao
    {
        /// <summary>
        /// Defaults to enviNFe and can be replaced through NoAtual; unlike the tagged properties,
        /// it carries no InformacaoFiscal attribute.
        /// </summary>
        private string noAtual = "enviNFe";

        public VoLoteTransmissao()
        {
            // A fresh instance therefore already has xmlns filled in, and the list starts empty
            // rather than null, so documents can be added straight away.
            this.NameSpace = "http://www.portalfiscal.inf.br/nfe";
            this.ListaNFes = new List<System.Xml.XmlDocument>();
        }

        #region Propriedades

        private XmlDocument documentoXml;
        public System.Xml.XmlDocument DocumentoXml
        {
            get { return this.documentoXml; }
            set { this.documentoXml = value; }
        }

        public string NoAtual
        {
            get { return noAtual; }
            set { noAtual = value; }
        }

        private string nameSpace;
        /// <summary>
        /// Declared as an attribute (A) named xmlns with parent "-", while the other tagged
        /// properties use parent A01.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.A,
            Nome = "xmlns",
            IdPai = "-")]
        public string NameSpace
        {
            get { return this.nameSpace; }
            set { this.nameSpace = value; }
        }

        private string versao;
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.A,
            Nome = "versao",
            Id = "A02",
            IdPai = "A01",
            TipoPropriedade = TipoPropriedadeXml.texto,
            MinimoOcorrencias = 1)]
        public string Versao
        {
            get { return this.versao; }
            set { this.versao = value; }
        }

        private string idLote;
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            Nome = "idLote",
            Id = "A02",
            IdPai = "A01",
            TipoPropriedade = TipoPropriedadeXml.texto,
            MinimoOcorrencias = 1)]
        public string IdLote
        {
            get { return this.idLote; }
            set { this.idLote = value; }
        }

        private string indicadorTransmissaoSincrona;
        /// <summary>
        /// ListaPermitida restricts indSinc to 0 or 1; Versao, idLote and indSinc all share Id A02
        /// and parent A01.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            Nome = "indSinc",
            Id = "A02",
            IdPai = "A01",
            TipoPropriedade = TipoPropriedadeXml.texto,
            MinimoOcorrencias = 1,
            ListaPermitida = "0,1")]
        public string IndicadorTransmissaoSincrona
        {
            get { return this.indicadorTransmissaoSincrona; }
            set { this.indicadorTransmissaoSincrona = value; }
        }

        /// <summary>
        /// Neither this list nor DocumentoXml has an InformacaoFiscal attribute, and the setter can
        /// replace the whole list, including with null.
        /// </summary>
        private List<XmlDocument> listaNFes;
        public System.Collections.Generic.List<System.Xml.XmlDocument> ListaNFes
        {
            get { return this.listaNFes; }
            set { this.listaNFes = value; }
        }
        #endregion
    }
}
