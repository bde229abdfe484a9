/*
 * Runs TEF sales on a POS device through PdvMobi. Venda sends the amount and a debit or credit
 * type, then copies the first returned payment's authorization, NSU, installments, time and
 * network into the baseTef fields that GerenciadorTEF reads. Cancellation and administrative
 * functions only tell the operator to use the machine and return false. The confirmation and
 * cancel hooks do nothing, and VerificarTefAtivo always reports the handler as active.
 */
using JalbeRix.DAL;
using JalbeRix.PosControle;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace JetLojaVenda.Class.TEF
{
    public class PosControleTef : baseTef
    {
        public PosControleTef()
        {
            Id_Gerenciador = 5;
        }

        public override bool Cancelamento()
        {
            ntClass.Forms.Message_Box.Aviso("Realize essa operação diretamente na máquina POS", "Alerta");
            return false;
        }

        public override void CancelarTransacao()
        {
        }

        public override void ConfirmarImpressao(bool ImpressaoOK)
        {
        }

        public override void ConfirmarVenda(bool CupomOK)
        {
        }

        public override bool FuncaoAdministrativa()
        {
            ntClass.Forms.Message_Box.Aviso("Realize essa operação diretamente na máquina POS", "Alerta");
            return false;
        }

        public override bool PreAutorizacao()
        {
            return false;
        }

        public override bool Venda()
        {
            
            PdvMobi oPOS = new PdvMobi();
            // Stays 0 for payment types other than debit or credit.
            PdvMobi.TipoTransacao tipo = 0;
            if (TipoPagamento == daoFormasPgto.TipoFormaPagamento.DebitoVista)
                tipo = PdvMobi.TipoTransacao.DEBITO;
            if (TipoPagamento == daoFormasPgto.TipoFormaPagamento.CreditoVista)
                tipo = PdvMobi.TipoTransacao.CREDITO;
            
            if(oPOS.SmartTef_Pagamento(Valor, tipo))
            {
                var pgto = oPOS.TransacaoPOS.Pagamentos().FirstOrDefault();
                // An approval with no payment entries still returns true with every field left
                // unset.
                if (pgto != null)
                {
                    TransacaoConfirmada = true;
                    if (pgto.NameBase.ToUpper() == "DINHEIRO")
                    {
                        TipoPagamento = daoFormasPgto.TipoFormaPagamento.Dinheiro;
                        // A cash result stays unconfirmed, so GerenciadorTEF moves the payment to
                        // a cash form and does not store it.
                        TransacaoConfirmada = false;
                    }
                    else
                    if (pgto.TEFType == "01") TipoPagamento = daoFormasPgto.TipoFormaPagamento.DebitoVista;
                    else
                    if (pgto.TEFType == "02") TipoPagamento = daoFormasPgto.TipoFormaPagamento.CreditoVista;
                    else
                    if (pgto.TEFType == "06") TipoPagamento = daoFormasPgto.TipoFormaPagamento.VoucherAlimentacao;
                    Autorizacao = pgto.TEFAutorizacao;
                    // Falls back from the Sitef NSU to the host NSU, then to the authorization
                    // code.
                    if (!string.IsNullOrWhiteSpace(pgto.TEFNSUSitef)) NSU = pgto.TEFNSUSitef;
                    else
                        if (!string.IsNullOrWhiteSpace(pgto.TEFNSUHost)) NSU = pgto.TEFNSUHost;
                    else NSU = pgto.TEFAutorizacao;
                    // The "0" prefix makes an empty value parse as 0; " 3 " becomes "03", which
                    // gives 3.
                    int.TryParse("0" + pgto.TEFParcelas.Trim(), out QtdParcelas);
                    DataTransacao = DateTime.Now;
                    DateTime dataHoraPos;
                    // Dashes, colons and spaces are removed to match yyyyMMddHHmmss; if parsing
                    // fails, the current time is kept.
                    if (DateTime.TryParseExact(pgto.TEFDataHora.Replace("-","").Replace(":","").Replace(" ",""), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dataHoraPos))
                        DataTransacao = dataHoraPos;
                    Rede = pgto.TEFRede;
                    Operacao = pgto.TEFType;
                    // Padded or cut to exactly 12 characters.
                    Administradora = pgto.TEFRedeStr.PadRight(12).Substring(0, 12);
                    IdTermPag = JalbeRix.ParametrosSQL.PosControle.NumSerialPOS.Valor;
                }
                 
                return true;
            }
            else
                return false;
        }

        public override bool VerificarTefAtivo(bool VerificarOperacaoPendente)
        {
            return true;
        }
    }
}
