using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    /// <summary>
    /// Classe que representa os documentos referenciados pela nota fiscal de emissão.
    /// </summary>
    public class VoDocumentosReferenciadosNfe
    {
        #region Atributos
        /// <summary>
        /// The three references are alternatives, all children of BA01. Nothing in this class
        /// prevents more than one from being set.
        /// </summary>
        private string chaveAcesso;
        private VoNotaFiscalReferenciadaNfe notaReferenciada;
        private VoCupomFiscalReferenciadoNfe cupomFiscalReferenciado;        
        #endregion

        #region Propriedades
        /// <summary>
        /// Propriedade que retorna a chave de acesso da nota fiscal referenciada.
        /// </summary>        
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "refNFe", 
                          Id = "BA02", 
                          IdPai = "BA01",
                          ComprimentoMinimo = 44,
                          ComprimentoMaximo = 44)]
        public string ChaveAcesso
        {
            // Minimum and maximum length are both 44, so the key must be exactly 44 characters.
            // The setter does no checking.
            get { return chaveAcesso; }
            set { chaveAcesso = value; }
        }

        /// <summary>
        /// Propriedade que retorna o modelo 1 ou 1A da nota referenciada.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                          Nome = "refNF",
                          Id = "BA03  ",
                          IdPai = "BA01")]
        public VoNotaFiscalReferenciadaNfe NotaReferenciada
        {
            // This is declared as a group (G) with no TipoPropriedade or length limits, unlike the
            // text element ChaveAcesso.
            get
            {
                return notaReferenciada;
            }
            set
            {
                notaReferenciada = value;
            }
        }

        /// <summary>
        /// Propriedade que retorna o modelo 06, 2D ou 2E do cupom fiscal referenciado.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                          Nome = "refECF",
                          Id = "BA20  ",
                          IdPai = "BA01")]
        public VoCupomFiscalReferenciadoNfe CupomFiscalReferenciado
        {
            get { return cupomFiscalReferenciado; }
            set { cupomFiscalReferenciado = value; }
        }
        #endregion
    }
}
