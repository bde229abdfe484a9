/*
 * Holds the figures of a register closing report: per-issuer totals with payment sums by form,
 * cash-fund movements split into negative and positive entries, and a label for each payment line.
 * The totals are computed again from the lists on every read and are not stored, so each list must
 * be assigned before any total is read.
 */
using JalbeRix.DAL;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalbeRix.ClassesAuxiliares
{
    public class RelatorioFechamento_Emissor
    {
        public string IdentificacaoEmissor { get; set; }
        public List<RelatorioFechamento_Pagamentos> ListaPagamentos { get; set; }

        public decimal TotalAcrescimos { get; set; }
        public decimal TotalDescontos { get; set; }
        public decimal TotalCancelamentosCupomFechado { get; set; }
        public decimal TotalCancelamentosItensCupomAberto { get; set; }
        public decimal TotalEmissor
        {
            get
            {
                // Entries whose form is flagged troca or divida are dropped by matching CodForma,
                // so any entry sharing a code with a flagged one goes too; e.g. cash 100, card 50
                // and a troca entry of 20 give 150.
                var listaIginorar = ListaPagamentos.Where(tipoPgto => tipoPgto.FormaPagamento.troca || tipoPgto.FormaPagamento.divida).ToList();
                return ListaPagamentos.Where(pgto => !listaIginorar.Any(ig => ig.FormaPagamento.CodForma == pgto.FormaPagamento.CodForma)) .Sum(x => x.ValorTotal);
            }
        }

        public int QtdCuponsEmitidos { get; set; }
        public int QtdCuponsCancelados { get; set; }
        public override string ToString()
        {
            return this.IdentificacaoEmissor;
        }


    }

    public class RelatorioFechamento_FundoDeCaixa
    {
        public List<FundoDeCaixa> FundosDeCaixa { get; set; }

        /// <summary>
        /// Sangria adds only negative entries, so it is zero or below, and Suprimento adds only
        /// positive ones; TotalFundos is their net, e.g. -30 and +100 give -30, 100 and 70.
        /// </summary>
        public decimal TotalSangria { get { return FundosDeCaixa.Where(san => san.Valor < 0).Sum(san => san.Valor); } }
        public decimal TotalSuprimento { get { return FundosDeCaixa.Where(sup => sup.Valor > 0).Sum(san => san.Valor); } }
        public decimal TotalFundos { get { return FundosDeCaixa.Sum(x => x.Valor); } }

    }

    public class RelatorioFechamento_Pagamentos
    {
        public FormasPgto FormaPagamento { get; set; }
        public decimal ValorTotal { get; set; }

        public override string ToString()
        {
            if (this.FormaPagamento != null)
            {
                // Shows code and description when a payment form is set; otherwise it falls back
                // to object.ToString, which returns the type name.
                return String.Format("{0:00} - {1}", this.FormaPagamento.CodForma, this.FormaPagamento.DescForma);
            }
            else
            {
                return base.ToString();
            }
        }
    }

}
