/*
 * Gathers the sale limits and behaviour flags as static parameters: three decimal ceilings for a
 * CFe SAT sale, a unit price and a payment, a maximum discount, and flags for negative stock
 * alerts, notes without CPF, cancelling a coupon from the day before, requiring a cancellation
 * reason, and quick mode.
 */
using JalbeRix.ParametrosSQL;

namespace JetLojaVenda.Class.ParametrosSQL
{
    public class Venda
    {
        public Venda()
        {
        }

        /// <summary>
        /// All three ceilings are built with 10000.00m, while DescontoMaximo is built with 0.00m.
        /// </summary>
        public static ParametroSQL_decimal ValorMaximoVendaCFeSat = new ParametroSQL_decimal("Venda.ValorMaximoVendaCFeSat", false, 10000.00m);
        public static ParametroSQL_decimal ValorMaximoPrecoUnitario = new ParametroSQL_decimal("Venda.ValorMaximoPrecoUnitario", false, 10000.00m);
        public static ParametroSQL_decimal ValorMaximoPagamento = new ParametroSQL_decimal("Venda.ValorMaximoPagamento", false, 10000.00m);
        public static ParametroSQL_decimal DescontoMaximo = new ParametroSQL_decimal("Venda.DescontoMaximo", false, 0.00m);
        /// <summary>
        /// The key names differ from the field names for AlertaEstoqueNegativo and SemCpfNaNota,
        /// and ModoRapido uses an ECF key rather than a Venda one.
        /// </summary>
        public static ParametroSQL_bool AlertaEstoqueNegativo = new ParametroSQL_bool("Venda.AlertaEstoque", false, false);
        public static ParametroSQL_bool SemCpfNaNota = new ParametroSQL_bool("Venda.SemCPF", false, false);
        public static ParametroSQL_bool CancelarCupomDiaAnterior = new ParametroSQL_bool("Venda.CancelarCupomDiaAnterior", false, false);
        public static ParametroSQL_bool JustificarCancelamento = new ParametroSQL_bool("Venda.JustificarCancelamento", false, false);
        public static ParametroSQL_bool ModoRapido = new ParametroSQL_bool("ECF.MODORAPIDO", false, false);
    }
}
