using System.Collections.Generic;

namespace Nfe
{
    /// <summary>
    /// Quantitativos totais de meios de pagamentos e valor do troco.
    /// </summary>
    public class VoPagamentosNfe
    {
        #region PROPRIEDADES

        /// <summary>
        /// Meios de pagamento e os respectivos valores atribuídos ao pagamento.
        /// </summary>
        public List<VoMeioPagamentoNfe> MeiosPagamento { get; set; }

        /// <summary>
        /// Valor do troco
        /// </summary>
        public double Troco { get; set; }

        #endregion PROPRIEDADES

        #region CONSTRUTORES

        public VoPagamentosNfe()
        {
            // Starts empty rather than null so callers can add payment means directly. The public
            // setter can still replace it.
            MeiosPagamento = new List<VoMeioPagamentoNfe>();
        }

        #endregion CONSTRUTORES
    }
}
