/*
 * Holds one electronic invoice as a tree of value objects. Each tagged property carries an
 * InformacaoFiscal attribute that records the XML element name, an identifier, a parent
 * identifier, and occurrence or length bounds. Every tagged group here names A01 as its parent, so
 * these groups sit side by side under one root element. The class only stores references: callers
 * build and assign the child objects, and no setter checks the bounds that the attributes declare.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
namespace Nfe
{
    public class VoDadosVendaNfe
    {
        string mVersaoLayout;
        string mChaveAcesso;
        VoIdentificacaoDocumentoNfe mIdentificacaoDocumento;
        VoEmitenteNfe mEmitente;
        VoDestinatarioNfe mDestinatario;
        VoIdentificacaoLocalRetiradaNfe mLocalRetirada;
        VoIdentificacaoLocalEntregaNfe mLocalEntrega;
        VoAutorizacaoObterXmlNfe mAutorizacaoObterXml;
        VoDadosEntregaNfe mDadosEntrega;
        List<VoItemNfe> mItens;
        VoTotaisNfe mTotais;
        VoInformacoesTransporteNfe mInformacoesTransporte;
        VoDadosCobrancaNfe mCobranca;
        List<VoFormasPagamentoNfe> mPagamentos;
        VoInformacoesAdicionaisNFe mInformacoesAdicionais;
        VoInformacoesComercioExteriorNfe mInformacoesComercioExterior;
        VoInformacoesComprasNfe mInformacoesCompra;
        string mmensagemPromocional;
        string mAssinaturaXml;
        string mFonteCalculoImpostos;

        /// <summary>
        /// Creates only the item list and the totals object and sets the layout version. Every
        /// other group stays null until a caller assigns it, including Pagamentos, so code that
        /// adds payments must assign a list first.
        /// </summary>
        public VoDadosVendaNfe()
        {            
            Itens = new List<VoItemNfe>();
            Totais = new VoTotaisNfe();
            VersaoLayout = "3.10";
        }

        /// <summary>
        /// Tagged as type A with a minimum of one occurrence, so a layout version is always
        /// expected. It holds "3.10" from the constructor unless a caller overwrites it.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.A,
            Nome = "versao",
            Id = "A02",
            IdPai = "A01",
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.texto,
            MinimoOcorrencias = 1)]
        public string VersaoLayout
        {
            get { return mVersaoLayout; }

            set { mVersaoLayout = value; }
        }

        /// <summary>
        /// The attribute bounds the access key to exactly 47 characters, both minimum and maximum.
        /// Nothing in this class builds the key or checks its length, so the caller must supply the
        /// complete value.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.A,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.texto,
            Nome = "Id",
            Id = "A03",
            IdPai = "A01",
            ComprimentoMinimo = 47,
            ComprimentoMaximo = 47)]
        public string ChaveAcesso
        {
            get { return mChaveAcesso; }

            set { mChaveAcesso = value; }
        }

        /// <summary>
        /// Identification, issuer and recipient groups carry no occurrence bounds on their
        /// attributes and all start null. The caller must assign each one.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.G,
            Nome = "ide",
            Id = "B01",
            IdPai = "A01")]
        public VoIdentificacaoDocumentoNfe IdentificacaoDocumento
        {
            get { return mIdentificacaoDocumento; }

            set { mIdentificacaoDocumento = value; }
        }

        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.G,
            Nome = "emit",
            Id = "C01",
            IdPai = "A01")]
        public VoEmitenteNfe Emitente
        {
            get { return mEmitente; }

            set { mEmitente = value; }
        }

        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
           TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.G,
           Nome = "dest",
           Id = "E01",
           IdPai = "A01")]
        public VoDestinatarioNfe Destinatario
        {
            get { return mDestinatario; }

            set { mDestinatario = value; }
        }

        /// <summary>
        /// The pickup and delivery location groups are optional single occurrences, from 0 to 1.
        /// Leaving either property null is how it stays unset.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
           TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.G,
           Nome = "retirada",
           Id = "F01",
           IdPai = "A01",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1)]
        public VoIdentificacaoLocalRetiradaNfe LocalRetirada
        {
            get { return mLocalRetirada; }

            set { mLocalRetirada = value; }
        }

        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
          TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.G,
          Nome = "entrega",
          Id = "G01",
          IdPai = "A01",
          MinimoOcorrencias = 0,
          MaximoOcorrencias = 1)]
        public VoIdentificacaoLocalEntregaNfe LocalEntrega
        {
            get { return mLocalEntrega; }

            set { mLocalEntrega = value; }
        }

        /// <summary>
        /// Optional group, with a minimum of 0 occurrences. It starts null like the other groups
        /// the constructor does not create.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
         TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.G,
         Nome = "autXML",
         Id = "G50",
         IdPai = "A01",
         MinimoOcorrencias = 0,
         MaximoOcorrencias = 10)]
        public VoAutorizacaoObterXmlNfe AutorizacaoObterXml
        {
            get { return mAutorizacaoObterXml; }

            set { mAutorizacaoObterXml = value; }
        }

        /// <summary>
        /// DadosEntrega carries no InformacaoFiscal attribute, and neither do mensagemPromocional
        /// and FonteCalculoImpostos further down. They hold data for the program without any
        /// element description attached.
        /// </summary>
        public VoDadosEntregaNfe DadosEntrega
        {
            get { return mDadosEntrega; }

            set { mDadosEntrega = value; }
        }

        /// <summary>
        /// Starts as the empty list created in the constructor. The attribute caps it at 990
        /// entries, so a sale with 991 lines would exceed the bound, yet the setter and the list
        /// accept it. Assigning a new list through the setter replaces the constructor's instance.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
          TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.G,
          Nome = "det",
          Id = "H01",
          IdPai = "A01",
          MaximoOcorrencias = 990)]
        public List<VoItemNfe> Itens
        {
            get { return mItens; }

            set { mItens = value; }
        }

        /// <summary>
        /// Required, with a minimum of 1, and prefilled by the constructor. The VoTotaisNfe
        /// constructor in turn creates the ICMS totals, so Totais.TotaisIcms is usable right after
        /// construction.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
         TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.G,
         Nome = "total",
         Id = "W01",
         IdPai = "A01",
         MinimoOcorrencias = 1)]
        public VoTotaisNfe Totais
        {
            get { return mTotais; }

            set { mTotais = value; }
        }

        /// <summary>
        /// Marked for exactly one occurrence, minimum and maximum both 1, yet it starts null. A
        /// caller must assign it before the data describes a complete invoice.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
         TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.G,
         Nome = "transp",
         Id = "X01",
         IdPai = "A01",
         MinimoOcorrencias = 1,
         MaximoOcorrencias = 1)]
        public VoInformacoesTransporteNfe InformacoesTransporte
        {
            get { return mInformacoesTransporte; }

            set { mInformacoesTransporte = value; }
        }

        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
         TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.G,
         Nome = "cobr",
         Id = "Y01",
         IdPai = "A01",
         MinimoOcorrencias = 0)]
        public VoDadosCobrancaNfe Cobranca
        {
            get { return mCobranca; }

            set { mCobranca = value; }
        }

        /// <summary>
        /// The attribute allows up to 100 payment entries. Unlike Itens, this list is not created
        /// by the constructor and stays null until set.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
        TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.G,
        Nome = "pag",
        Id = "YA01",
        IdPai = "A01",
        MinimoOcorrencias = 0,
        MaximoOcorrencias = 100)]
        public List<VoFormasPagamentoNfe> Pagamentos
        {
            get { return mPagamentos; }

            set { mPagamentos = value; }
        }

        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
        TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.G,
        Nome = "infAdic",
        Id = "Z01",
        IdPai = "A01",
        MinimoOcorrencias = 0,
        MaximoOcorrencias = 1)]
        public VoInformacoesAdicionaisNFe InformacoesAdicionais
        {
            get { return mInformacoesAdicionais; }

            set { mInformacoesAdicionais = value; }
        }

        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
        TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.G,
        Nome = "exporta",
        Id = "ZA01",
        IdPai = "A01",
        MinimoOcorrencias = 0,
        MaximoOcorrencias = 1)]
        public VoInformacoesComercioExteriorNfe InformacoesComercioExterior
        {
            get { return mInformacoesComercioExterior; }

            set { mInformacoesComercioExterior = value; }
        }

        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
          TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.G,
          Nome = "compra",
          Id = "ZB01",
          IdPai = "A01",
          MinimoOcorrencias = 0,
          MaximoOcorrencias = 1)]
        public VoInformacoesComprasNfe InformacoesCompra
        {
            get { return mInformacoesCompra; }

            set { mInformacoesCompra = value; }
        }

        public string mensagemPromocional
        {
            get { return mmensagemPromocional; }

            set { mmensagemPromocional = value; }
        }

        /// <summary>
        /// Holds the signature as a string while describing it as a group element with exactly one
        /// occurrence. The value starts null and nothing here produces it.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
         TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.G,
         Nome = "Signature",
         Id = "ZZ01",
         IdPai = "A01",
         MinimoOcorrencias = 1,
         MaximoOcorrencias = 1)]
        public string AssinaturaXml
        {
            get { return mAssinaturaXml; }

            set { mAssinaturaXml = value; }
        }

        public string FonteCalculoImpostos
        {
            get { return mFonteCalculoImpostos; }
            set { mFonteCalculoImpostos = value; }
        }
    }
}
