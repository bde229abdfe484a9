using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    /// <summary>
    /// Formas de Pagamento
    /// <para>YA02. Meio de pagamento utilizado</para>
    /// <para>YA03. Valor do pagarmento efetuado com o meio de pagamento informado em YA02</para>
    /// </summary>
    public class VoFormasPagamentoNfe
    {
        /// <summary>
        /// Meio de Pagamento
        /// </summary>
        private string formaPagamento;

        /// <summary>
        /// Valor do Pagamento
        /// </summary>
        private double valorPagamento;

        private VoCartoesNfe cartoes;

        /// <summary>
        /// Meio de Pagamento
        /// </summary>
        [InformacaoFiscal(MinimoOcorrencias = 0, Id = "YA02", IdPai = "YA01", Nome = "tPag", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, ListaPermitida = "01,02,03,04,05,10,11,12,13,99")]
        public string FormaPagamento
        {
            // Only the listed codes are accepted. The element itself may be omitted, since its
            // minimum occurrence is 0.
            get { return formaPagamento; }
            set { formaPagamento = value; }
        }

        /// <summary>
        /// Valor do Pagamento
        /// </summary>
        [InformacaoFiscal(MinimoOcorrencias = 1, Id = "YA03", IdPai = "YA01", Nome = "vPag", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Formato = "{0:0.00}")]
        public double ValorPagamento
        {
            // Written with two decimals, e.g. 10 becomes "10.00".
            get { return valorPagamento; }
            set { valorPagamento = value; }
        }

        /// <summary>
        /// Dados do Cartão
        /// </summary>
        [InformacaoFiscal(MinimoOcorrencias = 0, Id = "YA04", IdPai = "YA01", MaximoOcorrencias = 1, Nome = "card", TipoElemento = TipoElementoXml.G)]
        public VoCartoesNfe Cartoes
        {
            // Optional, with at most one occurrence. It stays null unless assigned.
            get { return cartoes; }
            set { cartoes = value; }
        }
    }
}
