namespace Nfe
{
    /// <summary>
    /// Valor do pagamento e meio de pagamento escolhido.
    /// </summary>
    public class VoMeioPagamentoNfe
    {
        #region PROPRIEDADES

        /// <summary>
        /// Código do meio de pagamento conforme lista estabelecida no MOC
        /// </summary>
        public string CodigoMeioPagamento { get; set; }

        /// <summary>
        /// Valor do vegamento efetuado com o meio de pagamento descrito acima.
        /// Caso não tenha valor, será preenchido com 0 (zero).
        /// </summary>
        public double Valor { get; set; }

        /// <summary>
        /// CNPJ da operadora de cartão de crédito/débito
        /// </summary>
        public string CodigoCredenciadoraCartaoCreditoDebito { get; set; }

        #endregion PROPRIEDADES
    }
}
