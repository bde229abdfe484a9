/*
 * Builds and prints a cash-register closing report on a non-fiscal printer for one date, operator
 * and shift. printReport loads three emitter summaries and the cash-fund movements, keeps only the
 * emitters that have data, and then calls the section builders in a fixed order: header, totals,
 * sales plus fund, payments merged with funds, and optional fund details. Each builder only queues
 * text, bold toggles, separators and line feeds on ImpressoraNaoFiscal. Nothing reaches paper
 * until the cut and imprimir calls at the end of printReport, so every property must be set before
 * that call.
 */
namespace JetLojaVenda.Class
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using ImpressaoNaoFiscal.Infra;
    using JalbeRix.ClassesAuxiliares;
    using JalbeRix.DAL;
    using JalbeRix;

    /// <summary>
    /// Holds the report filters as properties; DataMovimento, Operador and Turno go to every data
    /// query, and ImpressoraNaoFiscal is the shared output buffer that every section method writes
    /// into.
    /// </summary>
    public class RelatorioFechamento
    {
        public DateTime DataMovimento { get; set; }

        public string Operador { get; set; }

        public int Turno { get; set; }

        public bool ImprimirDetalhesFundoCaixa { get; set; }

        /// <summary>
        /// Passed only to the model-55 query, and when true the header leaves out the shift line.
        /// </summary>
        public bool ImprimirNFe { get; set; }

        public IImpressoraNaoFiscal ImpressoraNaoFiscal { get; set; }

        public void printReport()
        {
            // Each summary is added here only if it passes its own test below, and the section
            // methods treat this list as the set of emitters that had movement.
            List<RelatorioFechamento_Emissor> listaEmissores = new List<RelatorioFechamento_Emissor>();
            // The two daoNFe calls are dereferenced below without a null check, so they must
            // return an object even when no movement exists; only the SAT result may be null.
            RelatorioFechamento_Emissor resumoNFCe = daoNFe.MovimentoModelo55Dia(DataMovimento, Operador, Turno, ImprimirNFe);
            RelatorioFechamento_Emissor resumoNFCe_NFe = daoNFe.MovimentoModelo65Dia(DataMovimento, Operador, Turno);
            RelatorioFechamento_Emissor resumoNFCe_SAT = daoSAT_Pedido.MovimentoSatNoDia(DataMovimento, Operador, Turno);

            RelatorioFechamento_FundoDeCaixa listaFundos = daoFundoDeCaixa.ListarFundos(DataMovimento, Operador, Turno);

            // Each source has a different inclusion rule: model 55 needs at least one issued
            // coupon, model 65 needs at least one payment line, and SAT only needs a non-null
            // summary.
            if (resumoNFCe.QtdCuponsEmitidos > 0)
                listaEmissores.Add(resumoNFCe);

            if (resumoNFCe_NFe.ListaPagamentos.Count > 0)
                listaEmissores.Add(resumoNFCe_NFe);

            if (resumoNFCe_SAT != null)
                listaEmissores.Add(resumoNFCe_SAT);

            // The call order fixes the layout on paper, and the header goes first so that the
            // drawer-open command is queued before any text.
            this.GerarStringImpressaoCabecalho();

            this.GerarResumoTotalizadores(listaEmissores.ToArray(), listaFundos);

            this.GerarResumoVendasEFundos(listaEmissores.ToArray(), listaFundos);

            this.GerarResumoPagamentos(listaEmissores.ToArray(), listaFundos);

            // Imprimir detalhes das sangrias e suprimentos
            if (this.ImprimirDetalhesFundoCaixa)
                this.GerarDetalhesSangriaSuprimento(listaFundos);

            // Imprimir o corte
            this.ImpressoraNaoFiscal.adicionarCortePapel();

            // Imprimir o relatorio
            this.ImpressoraNaoFiscal.imprimir();
        }

        /// <summary>
        /// Lists each fund entry with its note, then its form description with the value
        /// right-aligned, then a dashed separator; it runs only when ImprimirDetalhesFundoCaixa is
        /// true.
        /// </summary>
        private void GerarDetalhesSangriaSuprimento(RelatorioFechamento_FundoDeCaixa listaFundos)
        {
            // The two single line feeds leave a blank gap after the payments section's '=' rule
            // before the centered title.
            this.ImpressoraNaoFiscal.pularLinha(1);
            this.ImpressoraNaoFiscal.pularLinha(1);

            this.ImpressoraNaoFiscal.adicionarTextoCentralizado("Detalhes de Sangria e Suprimento");
            this.ImpressoraNaoFiscal.pularLinha(1);

            foreach (var fundoCaixa in listaFundos.FundosDeCaixa)
            {
                this.ImpressoraNaoFiscal.adicionarTexto(fundoCaixa.obs);
                this.ImpressoraNaoFiscal.pularLinha(1);

                this.ImpressoraNaoFiscal.adicionarTexto(fundoCaixa.DescForma);
                // The pt-BR culture gives '.' for thousands and ',' for decimals, so 1234.5 prints
                // as "1.234,50"; the same pattern is used for every amount in this class.
                this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", fundoCaixa.Valor));
                this.ImpressoraNaoFiscal.pularLinha(1);

                this.ImpressoraNaoFiscal.completarLinhaComCaracter('-');
                this.ImpressoraNaoFiscal.pularLinha(1);
            }

            this.ImpressoraNaoFiscal.pularLinha(1);
        }

        /// <summary>
        /// Prints a per-emitter block with a title, one line per payment form, the emitter total,
        /// the discount, and acrescimo and cancellation lines only when those amounts are above
        /// zero; an empty array prints nothing.
        /// </summary>
        private void GerarDetalheEmissor(RelatorioFechamento_Emissor[] emissores)
        {
            if (emissores.Count() == 0)
                return;

            foreach (var emissor in emissores)
            {
                this.ImpressoraNaoFiscal.adicionarTexto(string.Format("VENDAS NO {0}", emissor.IdentificacaoEmissor));
                this.ImpressoraNaoFiscal.pularLinha(1);
                // Underlines the title: "------" sits under VENDAS, "--" sits under NO, and
                // PadLeft gives one dash per character of the identification, with a minimum of
                // one dash.
                this.ImpressoraNaoFiscal.adicionarTexto(string.Format("------ -- {0}", "-".PadLeft(emissor.IdentificacaoEmissor.Count(), '-')));
                this.ImpressoraNaoFiscal.pularLinha(1);

                foreach (RelatorioFechamento_Pagamentos pagamentoEmitido in emissor.ListaPagamentos)
                {
                    this.ImpressoraNaoFiscal.adicionarTexto(pagamentoEmitido.FormaPagamento.DescForma);

                    // Debt and exchange forms get a "0 x" marker padded so that it ends at column
                    // 16 plus 5. For a 5-character description x is 11, so "0 x" is padded to 16
                    // characters. A description longer than 21 characters makes the width
                    // negative, and PadLeft then throws.
                    if (pagamentoEmitido.FormaPagamento.divida || pagamentoEmitido.FormaPagamento.troca)
                    {
                        int x = 16 - pagamentoEmitido.FormaPagamento.DescForma.Length;
                        int y = 5;  // Quantidade de caracteres que vai comprimir

                        this.ImpressoraNaoFiscal.adicionarTexto("0 x".PadLeft(x + y, ' '));
                    }

                    this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", pagamentoEmitido.ValorTotal));
                }

                this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita("          -----------");
                this.ImpressoraNaoFiscal.adicionarTexto(string.Format("VENDAS {0}:", emissor.IdentificacaoEmissor));
                this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", emissor.TotalEmissor));
                this.ImpressoraNaoFiscal.adicionarTexto("DESCONTO:");
                this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", emissor.TotalDescontos));
                
                if (emissor.TotalAcrescimos > 0)
                {
                    this.ImpressoraNaoFiscal.adicionarTexto("ACRESCIMO:");
                    this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", emissor.TotalAcrescimos));
                }

                if (emissor.TotalCancelamentosItensCupomAberto > 0)
                {
                    this.ImpressoraNaoFiscal.adicionarTexto("CANCELAMENTO ITENS:");
                    this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", emissor.TotalCancelamentosItensCupomAberto));
                }

                if (emissor.TotalCancelamentosCupomFechado > 0)
                {
                    this.ImpressoraNaoFiscal.adicionarTexto("CANCELAMENTO CUPOM:");
                    this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", emissor.TotalCancelamentosCupomFechado));
                }

                this.ImpressoraNaoFiscal.pularLinha(1);

                this.ImpressoraNaoFiscal.completarLinhaComCaracter('=');
                this.ImpressoraNaoFiscal.pularLinha(1);
            }
        }

        /// <summary>
        /// Prints the consolidated totals over all included emitters, plus sangria and suprimento
        /// from the fund summary, and does nothing when no emitter was included.
        /// </summary>
        private void GerarResumoTotalizadores(RelatorioFechamento_Emissor[] emissores, RelatorioFechamento_FundoDeCaixa fundos)
        {
            if (emissores.Count() == 0)
                return;

            // The per-emitter subtotal lines and the rule under them appear only when there are
            // two or more emitters; with a single emitter its total would just repeat the VENDAS
            // line.
            if (emissores.Count() > 1)
            {
                for (int indexEmissor = 0; indexEmissor < emissores.Count(); indexEmissor++)
                {
                    this.ImpressoraNaoFiscal.adicionarTexto(emissores[indexEmissor].IdentificacaoEmissor);
                    this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", emissores[indexEmissor].TotalEmissor));
                    this.ImpressoraNaoFiscal.pularLinha(1);
                }

                this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita("------------");
                this.ImpressoraNaoFiscal.pularLinha(1);
            }

            // Calcula os totalizadores
            decimal TotalVendas = emissores.Sum(x => x.TotalEmissor);
            decimal TotalSangria = fundos.TotalSangria;
            decimal TotalSuprimento = fundos.TotalSuprimento;
            decimal TotalDesconto = emissores.Sum(x => x.TotalDescontos);
            decimal TotalAcrescimo = emissores.Sum(x => x.TotalAcrescimos);
            int TotalCuponsEmitidos = emissores.Sum(x => x.QtdCuponsEmitidos);
            int TotalCuponsCancelados = emissores.Sum(x => x.QtdCuponsCancelados);
            // Cancellations combine closed-coupon cancellations and item cancellations on open
            // coupons from every emitter.
            decimal TotalCancelamento = emissores.Sum(x => x.TotalCancelamentosCupomFechado + x.TotalCancelamentosItensCupomAberto);
            // Exchange and debt totals come from payment lines whose form has the troca or divida
            // flag set, summed across all emitters.
            decimal TotalTroca = emissores.Sum(x => x.ListaPagamentos.Where(pgto => pgto.FormaPagamento.troca).ToList().Sum(y => y.ValorTotal));
            decimal TotalDivida = emissores.Sum(x => x.ListaPagamentos.Where(pgto => pgto.FormaPagamento.divida).ToList().Sum(y => y.ValorTotal));

            // Emitters[0] is safe to read because the empty case has already returned; the loop
            // joins the rest, so identifications A and B give "(A + B)".
            string ListaEmissores = "(" + emissores[0].IdentificacaoEmissor;

            for (int index = 1; index < emissores.Count(); index++)
            {
                ListaEmissores += " + " + emissores[index].IdentificacaoEmissor;
            }
            ListaEmissores += ")";

            this.ImpressoraNaoFiscal.adicionarTexto("VENDAS " + ListaEmissores);
            this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", TotalVendas));
            this.ImpressoraNaoFiscal.pularLinha(1);
            this.ImpressoraNaoFiscal.adicionarTexto("SANGRIA");
            this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", TotalSangria));
            this.ImpressoraNaoFiscal.pularLinha(1);
            this.ImpressoraNaoFiscal.adicionarTexto("SUPRIMENTO");
            this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", TotalSuprimento));
            this.ImpressoraNaoFiscal.pularLinha(1);
            this.ImpressoraNaoFiscal.adicionarTexto("TOTAL DE DESCONTO");
            this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", TotalDesconto));
            this.ImpressoraNaoFiscal.pularLinha(1);
            this.ImpressoraNaoFiscal.adicionarTexto("TOTAL DE ACRESCIMO");
            this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", TotalAcrescimo));
            this.ImpressoraNaoFiscal.pularLinha(1);
            this.ImpressoraNaoFiscal.adicionarTexto("QTD. CUPONS EMITIDOS");
            this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0}", TotalCuponsEmitidos));
            this.ImpressoraNaoFiscal.pularLinha(1);

            // Calcular o ticket medio
            decimal TicketMedio = 0.0M;

            // Average ticket is sales divided by issued coupons, for example 1500.00 / 30 = 50.00.
            // With zero coupons the whole sales total is shown instead, which also avoids a
            // division by zero.
            if (TotalCuponsEmitidos > 0)
                TicketMedio = TotalVendas / TotalCuponsEmitidos;

            else
                TicketMedio = TotalVendas;

            this.ImpressoraNaoFiscal.adicionarTexto("VALOR MEDIO DE CUPOM");
            this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", TicketMedio));
            this.ImpressoraNaoFiscal.pularLinha(2);

            this.ImpressoraNaoFiscal.adicionarTexto("QTD. CUPONS CANCELADOS");
            this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(TotalCuponsCancelados.ToString());
            this.ImpressoraNaoFiscal.adicionarTexto("TOTAL DE CANCELAMENTO");
            this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", TotalCancelamento));
            this.ImpressoraNaoFiscal.adicionarTexto("TOTAL DE TROCA");
            this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", TotalTroca));
            this.ImpressoraNaoFiscal.adicionarTexto("TOTAL DE DIVIDA");
            this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", TotalDivida));
            this.ImpressoraNaoFiscal.pularLinha(1);

            this.ImpressoraNaoFiscal.completarLinhaComCaracter('=');
        }

        /// <summary>
        /// Prints emitter sales plus the fund total in bold as a single line. Unlike the other
        /// sections it has no empty check, so with no emitters it still prints the fund total
        /// alone.
        /// </summary>
        private void GerarResumoVendasEFundos(RelatorioFechamento_Emissor[] emissores, RelatorioFechamento_FundoDeCaixa fundos)
        {
            decimal TotalEmissores = emissores.Sum(x => x.TotalEmissor);
            decimal TotalFundo = fundos.TotalFundos;

            this.ImpressoraNaoFiscal.habilitarNegrito();
            this.ImpressoraNaoFiscal.adicionarTexto("VENDA + FUNDO CAIXA");
            this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", TotalEmissores + TotalFundo));
            this.ImpressoraNaoFiscal.desabilitarNegrito();
            this.ImpressoraNaoFiscal.pularLinha(1);

            this.ImpressoraNaoFiscal.completarLinhaComCaracter('=');
        }

        /// <summary>
        /// Merges the payment lines of all emitters by CodForma, adds each fund entry to the
        /// matching form or to a new line, then prints one line per form ordered by description.
        /// </summary>
        private void GerarResumoPagamentos(RelatorioFechamento_Emissor[] emissores, RelatorioFechamento_FundoDeCaixa fundos)
        {
            if (emissores.Count() == 0)
                return;

            List<RelatorioFechamento_Pagamentos> ListaPagamentosAuxiliar = new List<RelatorioFechamento_Pagamentos>();

            foreach (RelatorioFechamento_Emissor emissor in emissores)
            {
                foreach (RelatorioFechamento_Pagamentos forma in emissor.ListaPagamentos)
                {
                    // The first line found for a CodForma is added to the list as is, not copied,
                    // so later amounts for the same code are summed into that same object.
                    RelatorioFechamento_Pagamentos ItemPagamentos = ListaPagamentosAuxiliar.FirstOrDefault(x => x.FormaPagamento.CodForma == forma.FormaPagamento.CodForma);

                    if (ItemPagamentos != null)
                    {
                        // Soma ao item existente
                        int index = ListaPagamentosAuxiliar.IndexOf(ItemPagamentos);
                        ListaPagamentosAuxiliar[index].ValorTotal += forma.ValorTotal;
                    }
                    else
                    {
                        // Cria um novo item
                        ListaPagamentosAuxiliar.Add(forma);
                    }
                }
            }

            // Adicionando os fundos de caixa
            foreach (FundoDeCaixa fundo in fundos.FundosDeCaixa)
            {
                // Fund entries carry the form code as a string, so the integer code is formatted
                // with two digits to match; for example, code 3 matches "03".
                RelatorioFechamento_Pagamentos ItemPagamentos = ListaPagamentosAuxiliar.FirstOrDefault(x => x.FormaPagamento.CodForma.ToString("00") == fundo.CodForma);

                if (ItemPagamentos != null)
                {
                    // Soma ao item existente
                    ItemPagamentos.ValorTotal += fundo.Valor;
                }
                else
                {
                    // Cria um novo item
                    FormasPgto formaAux = new FormasPgto()
                    {
                        CodForma = Convert.ToInt32(fundo.CodForma),
                        DescForma = fundo.DescForma
                    };

                    ListaPagamentosAuxiliar.Add(new RelatorioFechamento_Pagamentos()
                    {
                        FormaPagamento = formaAux,
                        ValorTotal = fundo.Valor
                    });
                }
            }

            // Sorting by description sets the printed order, regardless of which emitter or fund a
            // form came from.
            foreach (RelatorioFechamento_Pagamentos or in ListaPagamentosAuxiliar.OrderBy(x => x.FormaPagamento.DescForma))
            {
                this.ImpressoraNaoFiscal.adicionarTexto(or.FormaPagamento.DescForma);

                if (or.FormaPagamento.divida || or.FormaPagamento.troca)
                {
                    int x = 16 - or.FormaPagamento.DescForma.Length;
                    int y = 5;  // Quantidade de caracteres que vai comprimir

                    this.ImpressoraNaoFiscal.adicionarTexto("0 x".PadLeft(x + y, ' '));
                }

                this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CultureInfo.GetCultureInfo("Pt-BR"), "{0:###,###,##0.00}", or.ValorTotal));
            }

            this.ImpressoraNaoFiscal.pularLinha(1);

            this.ImpressoraNaoFiscal.completarLinhaComCaracter('=');
        }

        /// <summary>
        /// Queues the drawer opening when Gaveta is set, then the title, reference date, operator,
        /// optional shift, and the time of printing, in bold. Any exception is rethrown with a
        /// prefixed message and the original as the inner exception.
        /// </summary>
        private bool GerarStringImpressaoCabecalho()
        {
            try
            {
                if (this.ImpressoraNaoFiscal.Gaveta)
                    this.ImpressoraNaoFiscal.adicionarAberturaGaveta();

                this.ImpressoraNaoFiscal.habilitarNegrito();
                this.ImpressoraNaoFiscal.adicionarTextoCentralizado("RELATORIO DE CONFERENCIA DE CAIXA");
                this.ImpressoraNaoFiscal.desabilitarNegrito();
                this.ImpressoraNaoFiscal.pularLinha(1);

                this.ImpressoraNaoFiscal.pularLinha(1);
                this.ImpressoraNaoFiscal.habilitarNegrito();
                this.ImpressoraNaoFiscal.adicionarTexto("Referente ao dia:");
                this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format("{0:dd/MM/yyy}", this.DataMovimento));
                this.ImpressoraNaoFiscal.desabilitarNegrito();
                this.ImpressoraNaoFiscal.pularLinha(1);

                this.ImpressoraNaoFiscal.habilitarNegrito();
                this.ImpressoraNaoFiscal.adicionarTexto("Operador:");
                this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(this.Operador);
                this.ImpressoraNaoFiscal.desabilitarNegrito();
                this.ImpressoraNaoFiscal.pularLinha(1);

                // The shift line is printed only when ImprimirNFe is false, and Turno is padded to
                // two digits, so 3 prints as "03".
                if (!this.ImprimirNFe)
                {
                    this.ImpressoraNaoFiscal.habilitarNegrito();
                    this.ImpressoraNaoFiscal.adicionarTexto("Turno:");
                    this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(this.Turno.ToString("00"));
                    this.ImpressoraNaoFiscal.desabilitarNegrito();
                    this.ImpressoraNaoFiscal.pularLinha(1);
                }

                this.ImpressoraNaoFiscal.habilitarNegrito();
                this.ImpressoraNaoFiscal.adicionarTexto("Emitido as:");
                this.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format("{0:dd/MM/yyyy HH:mm:ss}", DateTime.Now));
                this.ImpressoraNaoFiscal.desabilitarNegrito();
                this.ImpressoraNaoFiscal.pularLinha(1);

                this.ImpressoraNaoFiscal.completarLinhaComCaracter('=');
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Erro ao imprimir o cabeçalho: {0}", ex.Message), ex);
            }
        }
    }
    }
