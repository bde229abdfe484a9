/*
 * Converts imported quote lines and payments into sale items and payment entries, and turns
 * returned merchandise (negative quantities) into exchange records paid by a single exchange
 * payment. It also prints the exchange voucher, loads SAT CF-e XML into the sale, and holds two
 * nested helpers: one for the service tip and one for the issuing establishment's data.
 * FabricaItemVenda and FabricaFormaPagamento each build one object from a quote record.
 * VerificarTrocas edits ListaItens, ListaPagamentos and ListaTrocas in place, and ImprimirTrocas
 * prints what it left. Gorjeta reads and writes the owning sale's item list, surcharge and
 * discount, so its results depend on when it is called.
 */
using JalbeRix;
using JalbeRix.DAL;
using JalbeRix.Orcamento;
using Newtonsoft.Json;
using ntClass.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace JetLojaVenda.Class
{
    public partial class boVenda : INotifyPropertyChanged
    {
        public static int ModuloAtacado = 1;

        /// <summary>
        /// Builds a sale item from a quote line and may register new merchandise on the way. It
        /// returns null when the line has neither barcode nor a usable description and price, when
        /// no barcode can be generated, or when the service rate is not registered. An unregistered
        /// ICMS rate only shows a warning and keeps the item.
        /// </summary>
        private ItemVenda FabricaItemVenda(BaseOrcamento.itensOrc io)
        {
            // Becomes true only when the description lookup below finds an existing record; every
            // other path reaches the registration call in the next block.
            bool mercadoriaEncontrada = false;
            ItemVenda item;

            if (string.IsNullOrWhiteSpace(io.CodBar))
            {
                // A line with no barcode needs both a description and a nonzero unit price to be
                // matched or registered.
                if (string.IsNullOrWhiteSpace(io.Descricao) || io.ValorUnitario == 0M)
                    return null;

                // Only the first merchandise matching the description is used, and its barcode is
                // written back into the quote line.
                daoMercadorias.PocoMerc mercadoria = daoMercadorias.BuscarPorDescricao(io.Descricao).FirstOrDefault();
                if (mercadoria != null)
                {
                    io.CodBar = mercadoria.codbar;
                    mercadoriaEncontrada = true;
                }
                else
                {
                    io.CodBar = daoMercadorias.GerarCodigoMercadoria();
                    mercadoriaEncontrada = false;
                    // A blank generated code means no code could be reserved, so the line is
                    // dropped.
                    if (string.IsNullOrWhiteSpace(io.CodBar))
                        return null;
                }
            }

            if (!mercadoriaEncontrada)
            {
                if (!string.IsNullOrWhiteSpace(io.Aliquota))
                {
                    decimal aliquota = 0M;
                    // Prefixing "0" lets a rate such as ".5" parse as 0.5 and leaves "18" as 018 =
                    // 18. If the parse fails, the out value is 0.
                    decimal.TryParse("0" + io.Aliquota, NumberStyles.Any, CultureInfo.InvariantCulture, out aliquota);
                    daoMercadorias.CadastrarNovaMercadoria(io.CodBar, io.Descricao, io.ValorUnitario, io.Tipo, io.SiglaUnidade, aliquota, io.CstIcms, io.Ncm);
                }
                else
                {
                    daoMercadorias.CadastrarNovaMercadoria(io.CodBar, io.Descricao, io.ValorUnitario, io.Tipo, io.SiglaUnidade, null, io.CstIcms, io.Ncm);
                }
            }

            // The item is built from the barcode and quantity only; price, description and taxes
            // are then overwritten from the quote so the quote's values win over the registered
            // ones.
            item = new ItemVenda(this, io.CodBar, io.Qtd, false, false);
            item.ItemOrcamento = io;
            item.ValorUnitario = io.ValorUnitario;

            if (!string.IsNullOrEmpty(io.Descricao))
                item.Descricao = io.Descricao;

            // Tax data is applied only when the quote carries a rate or an ICMS CST. Otherwise the
            // item keeps whatever ItemVenda loaded.
            if (!string.IsNullOrEmpty(io.Aliquota) || !string.IsNullOrEmpty(io.CstIcms))
            {
                // Type "S" (any case) or "9" is treated as a service and taxed by ISSQN; every
                // other type goes through ICMS.
                if (io.Tipo.ToUpper() == "S" || io.Tipo == "9")
                {
                    decimal issValor = 0M;
                    decimal.TryParse("0" + io.Aliquota, NumberStyles.Any, CultureInfo.InvariantCulture, out issValor);

                    // The service rate must already exist among the registered rates whose type
                    // ends in ISSQN. A missing one rejects the whole line.
                    Aliquota aliquotaIss = Aliquotas.Where(p => p.Valor == issValor && p.tipo.EndsWith("ISSQN")).FirstOrDefault();
                    if (aliquotaIss == null)
                    {
                        Message_Box.Error("Alíquota de " + issValor.ToString() + " % de Serviço não cadastrada.", "Importação de orçamento", false);
                        return null;
                    }

                    item.ISS = new Imposto() { Aliquota = issValor };
                }
                else
                {
                    decimal icmsValor = 0M;
                    decimal.TryParse("0" + io.Aliquota, NumberStyles.Any, CultureInfo.InvariantCulture, out icmsValor);
                    string icmsCst = io.CstIcms ?? "";

                    // CSTs are compared after trimming and left-padding to three digits, so "60"
                    // matches "060". Only active ICMS rates with the same percentage qualify.
                    Aliquota aliquotaIcms = Aliquotas.Where(p => p.Valor == icmsValor && p.cst.Trim().PadLeft(3, '0') == icmsCst.Trim().PadLeft(3, '0') && p.tipo.EndsWith("ICMS") && !p.inativa).FirstOrDefault();
                    if (aliquotaIcms == null)
                    {
                        // Fallback mapping to a CST with the same rate: ending 60 gives 500;
                        // blank, 000, ending 20 or 101 gives 102; ending 40 or 41 gives 300. Any
                        // other CST leaves this empty, and an empty string can never equal a
                        // padded three-character code, so the second lookup finds nothing.
                        string cstEquivalente = "";
                        if (icmsCst.EndsWith("60"))
                            cstEquivalente = "500";
                        else if (string.IsNullOrWhiteSpace(icmsCst) || icmsCst.Equals("000") || icmsCst.EndsWith("20") || icmsCst.Equals("101"))
                            cstEquivalente = "102";
                        else if (icmsCst.EndsWith("40") || icmsCst.EndsWith("41"))
                            cstEquivalente = "300";

                        aliquotaIcms = Aliquotas.Where(p => p.Valor == icmsValor && p.cst.Trim().PadLeft(3, '0') == cstEquivalente && p.tipo.EndsWith("ICMS") && !p.inativa).FirstOrDefault();
                    }

                    // With no active match, the warning says the default rate will be used and the
                    // item's ICMS is left as loaded.
                    if (aliquotaIcms == null || aliquotaIcms.inativa)
                    {
                        Message_Box.Error("Alíquota de " + icmsValor.ToString() + " % de ICMS, CST " + icmsCst + " não cadastrada. Será usada a alíquota padrão", "Importação de orçamento", false);
                    }
                    else
                    {
                        // The CST stored is the registered one, which may be the mapped equivalent
                        // rather than the quote's CST.
                        item.ICMS.Aliquota = icmsValor;
                        item.ICMS.CST = aliquotaIcms.cst;
                    }
                }
            }

            if (!string.IsNullOrEmpty(io.CstPis))
            {
                item.PIS.CST = io.CstPis;
                // A PIS rate that fails to parse becomes 0 while the CST is still applied; COFINS
                // below works the same way.
                decimal.TryParse(io.AliquotaPis, NumberStyles.Any, CultureInfo.InvariantCulture, out item.PIS.Aliquota);
            }

            if (!string.IsNullOrEmpty(io.CstCofins))
            {
                item.COFINS.CST = io.CstCofins;
                decimal.TryParse(io.AliquotaCofins, NumberStyles.Any, CultureInfo.InvariantCulture, out item.COFINS.Aliquota);
            }

            // Maps the quote type to the numeric merchandise type: S/9 becomes 9, M/0 becomes 0,
            // and any other numeric text is used as is. Type 4 also marks the merchandise as own
            // production ("P").
            if (io.Tipo == "S" || io.Tipo == "9")
                item.ItemCadastro.Mercadoria.tipo_merc = 9;
            else if (io.Tipo == "M" || io.Tipo == "0")
                item.ItemCadastro.Mercadoria.tipo_merc = 0;
            else
            {
                int tipoMercadoria = 0;
                if (int.TryParse(io.Tipo, out tipoMercadoria))
                    item.ItemCadastro.Mercadoria.tipo_merc = tipoMercadoria;
                if (tipoMercadoria == 4)
                    item.ItemCadastro.Mercadoria.propria_terceiros = "P";
            }

            if (!string.IsNullOrEmpty(io.Ncm))
            {
                // For services the NCM field carries the service code, so the fiscal class is set
                // to "99" and the NCM exception is cleared.
                if (io.Tipo == "S" || io.Tipo == "9")
                {
                    item.ItemCadastro.Mercadoria.clas_fisc = "99";
                    item.ItemCadastro.Mercadoria.Cod_Servico = io.Ncm.Trim();
                    item.ItemCadastro.Mercadoria.clas_fisc_ex = null;
                }
                else
                {
                    item.ItemCadastro.Mercadoria.clas_fisc = io.Ncm;
                    if (!string.IsNullOrEmpty(io.Ncm))
                        item.ItemCadastro.Mercadoria.clas_fisc_ex = io.NcmEx;
                }
            }

            if (!string.IsNullOrEmpty(io.Cest))
            {
                item.Cest = io.Cest;
                item.ItemCadastro.Mercadoria.cest = io.Cest;
            }

            // The seller is looked up by the quote's seller code; the first match, or null if
            // none, is assigned.
            item.setVendedor(daoRetaguarda.Funcionarios.BuscaPorCodigo(io.Cod_Vendedor).FirstOrDefault(), false);

            // A negative quote discount is a surcharge: a discount of -5.00 becomes a surcharge of
            // 5.00 and leaves the discount untouched.
            if (io.Desconto < 0M)
                item.Acrescimo = io.Desconto * -1M;
            else
                item.Desconto = io.Desconto;

            // The quote's note is appended to any note the item already had.
            item.Obs += io.Obs;

            return item;
        }

        /// <summary>
        /// Resolves a quote payment to a registered payment method, first by description and then
        /// by internal code when the description is empty or not found. A mismatch in the exchange
        /// flag is reported but the payment is still returned.
        /// </summary>
        private ItemPagamento FabricaFormaPagamento(BaseOrcamento.pagOrc pg)
        {
            int codigoInterno = pg.CodigoInterno;
            ItemPagamento pagamento = new ItemPagamento();

            if (string.IsNullOrEmpty(pg.Descricao) || !pagamento.CarregarItemPagamento(pg.Descricao))
                pagamento.CarregarItemPagamento(codigoInterno);

            pagamento.PagamentoOrc = pg;
            pagamento.ValorPago = pg.ValorPago;

            // Especial "5" means the quote's method triggers an exchange. When that disagrees with
            // the local method's exchange flag, both sides are shown to the user.
            if ((pg.Especial == "5") != pagamento.Troca)
            {
                string textoOrcamento = " \n Orçamento: " + pg.Codigo.ToString() + " - " + (pg.Descricao ?? "").Trim() + (pg.Especial == "5" ? "" : " não") + " aciona TROCA";
                string textoSistema = " \n JetLoja: " + pagamento.CodigoMeioPagamento.ToString() + " - " + pagamento.NomeMeioPagamento.Trim() + (pagamento.Troca ? "" : " não") + " aciona TROCA";
                Message_Box.Error("Diferença no cadastro da forma de pagamento" + textoOrcamento + textoSistema, "Erro no Cadastro de Formas de Pagamento", false);
            }

            return pagamento;
        }

        /// <summary>
        /// Reconciles exchanges in a fixed order. First it drops zero-value exchange payments and
        /// keeps only the first remaining one. Then it moves every negative-quantity item into
        /// ListaTrocas, creating the exchange payment if none exists. Finally it checks the payment
        /// value against the exchange total. It returns false on any error or whenever it had to
        /// change the total, so the caller must review the sale again.
        /// </summary>
        public bool VerificarTrocas()
        {
            // Copied into a separate list so items can be removed from ListaPagamentos while
            // looping.
            List<ItemPagamento> pagamentosTroca = ListaPagamentos.Where(p => p.Troca).ToList();

            foreach (ItemPagamento pagamento in pagamentosTroca)
            {
                if (pagamento.ValorPago == 0M)
                    ListaPagamentos.Remove(pagamento);
            }

            // Re-read after the removals so that only non-zero exchange payments remain.
            pagamentosTroca = ListaPagamentos.Where(p => p.Troca).ToList();

            if (pagamentosTroca.Count > 1)
            {
                // Starting at index 1 keeps the first exchange payment and removes every other
                // one; e.g. three payments leave only the first.
                for (int i = 1; i < pagamentosTroca.Count; i++)
                {
                    ListaPagamentos.Remove(pagamentosTroca[i]);
                }
                pagamentosTroca = ListaPagamentos.Where(p => p.Troca).ToList();
            }

            ItemPagamento pagamentoTroca = pagamentosTroca.FirstOrDefault();
            List<ItemVenda> itensDevolvidos = ListaItens.Where(i => i.Qtd < 0M).ToList();

            if (itensDevolvidos.Count > 0)
            {
                if (pagamentoTroca == null)
                {
                    // Uses the first registered payment method flagged as exchange; if there is
                    // none, the returned items cannot be processed.
                    FormasPgto formaTroca = daoFormasPgto.BuscaFormaPagamento().Where(fp => fp.troca).FirstOrDefault();
                    if (formaTroca == null)
                    {
                        Message_Box.Error("Não existe forma de pagamento para TROCA cadastrada", "Troca de Mercadorias", true);
                        return false;
                    }

                    pagamentoTroca = new ItemPagamento();
                    if (!pagamentoTroca.CarregarItemPagamento(formaTroca.CodForma))
                    {
                        Message_Box.Error("Falha ao carregar forma de pagamento TROCA", "Troca de Mercadorias", true);
                        return false;
                    }

                    ListaPagamentos.Add(pagamentoTroca);
                    // Also added to the local list so the final check below sees the new payment.
                    pagamentosTroca.Add(pagamentoTroca);
                }

                foreach (ItemVenda itemDevolvido in itensDevolvidos)
                {
                    ItemTroca troca = new ItemTroca();
                    // A returned item must match registered merchandise. A failure stops
                    // processing, and any items already moved to ListaTrocas stay moved.
                    if (troca.BuscaCodigoSQL(itemDevolvido.Codbar, null, 0M))
                    {
                        troca.Qtd = itemDevolvido.Qtd * -1M;
                        // Unit value is subtotal divided by quantity, rounded to cents; e.g. 10.00
                        // over 3 units gives 3.33.
                        troca.ValorUnitario = decimal.Round(itemDevolvido.subTotal / itemDevolvido.Qtd, 2);
                        if (itemDevolvido.Vendedor != null)
                            troca.Cod_Vendedor = itemDevolvido.Vendedor.Id_Funcionario;
                        troca.Recalcular();
                        // Each exchange's subtotal is added to the payment, so a reused payment
                        // keeps its earlier value and adds to it.
                        pagamentoTroca.ValorPago += troca.SubTotal;
                        ListaTrocas.Add(troca);
                        // The returned item leaves the sale list and lives only as an exchange
                        // record from here on.
                        ListaItens.Remove(itemDevolvido);
                    }
                    else
                    {
                        Message_Box.Error("Não é possivel realizar a troca de uma mercadoria não cadastrada: " + itemDevolvido.Codbar + " - " + itemDevolvido.Descricao, "Troca de Mercadorias", true);
                        return false;
                    }
                }
            }

            // Without an exchange payment, any leftover exchange records are discarded.
            if (pagamentosTroca.Count == 0 || pagamentoTroca == null)
            {
                ListaTrocas.Clear();
            }
            else
            {
                decimal totalTrocas = decimal.Round(ListaTrocas.Sum(t => t.SubTotal), 2);
                // The exchange payment must equal the exchange total rounded to cents. If they
                // differ, the payment is corrected, or removed when the total is zero, and false
                // is returned so the user sees the new value.
                if (pagamentoTroca.ValorPago != totalTrocas)
                {
                    Message_Box.Error("Total da Troca foi recalculado para R$ " + totalTrocas.ToString("0.00"), "Troca de Mercadorias", true);
                    if (totalTrocas == 0M)
                    {
                        ListaTrocas.Clear();
                        // Any exception from removing the payment is ignored.
                        try
                        {
                            ListaPagamentos.Remove(pagamentoTroca);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                        pagamentoTroca.ValorPago = totalTrocas;

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Prints an exchange voucher on the non-fiscal printer. It does nothing when there are no
        /// exchanges or the printer check fails. The total comes from the exchange payment's value,
        /// which matches the item list only after VerificarTrocas has returned true.
        /// </summary>
        public void ImprimirTrocas()
        {
            if (ListaTrocas.Count == 0)
                return;

            if (!VerificarImpressoraNaoFiscal())
                return;

            ImpressoraNaoFiscal.habilitarNegrito();
            ImpressoraNaoFiscal.completarLinhaComCaracter('-');
            ImpressoraNaoFiscal.adicionarTextoCentralizado("TROCA DE MERCADORIAS");
            ImpressoraNaoFiscal.pularLinha(1);
            ImpressoraNaoFiscal.adicionarTextoCentralizado(IdVenda + " - " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
            ImpressoraNaoFiscal.pularLinha(1);
            ImpressoraNaoFiscal.completarLinhaComCaracter('-');
            ImpressoraNaoFiscal.adicionarTexto("#|CÓDIGO|DESCRIÇÃO|");
            ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita("|QTD|VL ITEM R$");
            ImpressoraNaoFiscal.completarLinhaComCaracter('-');
            ImpressoraNaoFiscal.desabilitarNegrito();
            // Header lines are bold and the item lines after this point are printed in normal
            // weight.
            ImpressoraNaoFiscal.pularLinha(2);

            foreach (ItemTroca troca in ListaTrocas)
            {
                ImpressoraNaoFiscal.adicionarTexto(troca.Codbar + "-" + troca.Descricao);
                // Quantity is printed with three decimals and subtotal with two, right-aligned
                // after the code and description.
                ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(troca.Qtd.ToString("0.000") + " R$ " + troca.SubTotal.ToString("0.00"));
                ImpressoraNaoFiscal.pularLinha(1);
            }

            ImpressoraNaoFiscal.pularLinha(1);
            ImpressoraNaoFiscal.completarLinhaComCaracter('-');

            ItemPagamento pagamentoTroca = ListaPagamentos.Where(p => p.Troca).FirstOrDefault();
            if (pagamentoTroca != null)
            {
                ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita("Total em produtos devolvidos R$: " + pagamentoTroca.ValorPago.ToString("0.00"));
                ImpressoraNaoFiscal.completarLinhaComCaracter('-');
            }

            ImpressoraNaoFiscal.adicionarCortePapel();
            ImpressoraNaoFiscal.imprimir();
        }

        /// <summary>
        /// Loads a SAT CF-e XML into a freshly cleared sale and saves it to the database. The sale
        /// is cleared before the model check, so an XML rejected for not being model 59 still
        /// leaves the sale empty.
        /// </summary>
        public bool ImportarXmlSat(string xml)
        {
            Clear();

            if (xml.Contains("<mod>59</mod>"))
            {
                // Starts a CF-e sale only if none is open or the current document is of another
                // model.
                if (OCFe == null || OCFe.codigoModeloDocumento != CodigoModeloDocumento.CFe)
                    IniciarVenda(CodigoModeloDocumento.CFe);
            }
            else
            {
                return false;
            }

            // Extracts the opening infCFe tag; a chCanc attribute there marks a cancellation
            // document.
            string infCFe = NtClass.Code.Util.StrExtract(xml, "<infCFe", ">", 1, true, true);
            if (!infCFe.Contains("chCanc"))
            {
                // Only a sale XML is stored in the Xml property; both branches save the document
                // wrapped in a root element that names its kind.
                Xml = "<CFe>" + xml + "</CFe>";
                OCFe.CarregarVenda(this);
                return SalvarXmlBancoDados("<CFe>" + xml + "</CFe>");
            }
            else
            {
                OCFe.CarregarVenda(this);
                return SalvarXmlBancoDados("<CFeCanc>" + xml + "</CFeCanc>");
            }
        }

        /// <summary>
        /// Computes the service tip as a percentage of the sale and posts it as sale items. A
        /// negative rate disables it, a zero rate allows only a manual value, and a positive rate
        /// recalculates on every read until the value is set by hand or posted.
        /// </summary>
        public class Gorjeta
        {
            private boVenda oVenda;
            private decimal valor;
            private bool calculoAutomatico;
            /// <summary>
            /// Once set, Valor reads zero so the same tip cannot be posted twice;
            /// RemoverLancamentoGorjeta clears it.
            /// </summary>
            private bool GorjetaLancada = false;

            public decimal Valor
            {
                get
                {
                    // A negative rate means the tip is disabled. An already posted tip reads as
                    // zero.
                    if (Taxa < 0M)
                        return 0M;
                    else if (GorjetaLancada)
                        return 0M;
                    else if (!CalculoAutomatico)
                        return valor;
                    else
                    {
                        // Automatic mode recalculates on every read, so the value tracks later
                        // item and discount changes.
                        valor = CalcularGorjeta();
                        return valor;
                    }
                }
                set
                {
                    // Assigning a value different from the current one switches to manual mode,
                    // even when it came from the calculation.
                    if (valor != value)
                    {
                        CalculoAutomatico = false;
                        valor = value;
                    }
                }
            }

            public bool CalculoAutomatico
            {
                get
                {
                    // A zero or negative rate forces manual mode regardless of the stored flag.
                    if (Taxa <= 0M)
                        calculoAutomatico = false;
                    return calculoAutomatico;
                }
                set => calculoAutomatico = value;
            }

            public decimal Taxa { get; set; }

            public Gorjeta(boVenda venda)
            {
                oVenda = venda;
                Clear();
            }

            /// <summary>
            /// Resets to the configured rate, turning on automatic mode only when that rate is
            /// positive.
            /// </summary>
            public void Clear()
            {
                valor = 0M;
                Taxa = JalbeRix.ParametrosSQL.Gorjeta.Taxa.Valor;
                CalculoAutomatico = Taxa > 0M;
                GorjetaLancada = false;
            }

            /// <summary>
            /// Base is item subtotals, excluding kit components (Kit &gt; 0) and items whose code
            /// is a tip code, plus sale surcharge minus sale discount. E.g. items 200.00, discount
            /// 20.00, rate 10 gives 18.00.
            /// </summary>
            private decimal CalcularGorjeta()
            {
                decimal taxa = Taxa;
                if (taxa < 0M)
                    return 0M;

                taxa /= 100M;
                List<string> codigosGorjeta = JalbeRix.ParametrosSQL.Gorjeta.CodigosGorjeta();
                decimal totalItens = oVenda.listaItens.Where(i => i.Kit <= 0 && !codigosGorjeta.Contains(i.Codbar)).Sum(s => s.subTotal);
                return decimal.Round((totalItens + oVenda.Acrescimo - oVenda.Desconto) * taxa, 2);
            }

            /// <summary>
            /// Posts the tip as a sale item capped at 10% of the items total. Anything above the
            /// cap, or a tip item that fails to post, goes to the excess code. If that also fails,
            /// the amount is added to the sale surcharge.
            /// </summary>
            public void LancarGorjeta()
            {
                if (Taxa < 0M)
                    return;

                decimal valorGorjeta = Valor;
                if (valorGorjeta == 0M)
                    return;

                // Set before posting so reads of Valor return zero from here on, whatever the
                // outcome below.
                GorjetaLancada = true;

                decimal totalItens = oVenda.listaItens.Where(i => i.Kit <= 0).Sum(s => s.subTotal);
                decimal excedente = 0M;
                // This cap total includes existing tip items because only kits are filtered. E.g.
                // a 30.00 tip on 200.00 of items is capped at 20.00, with 10.00 excess.
                decimal limite = totalItens * 0.1M;

                if (valorGorjeta > limite)
                {
                    excedente = valorGorjeta - limite;
                    valorGorjeta = limite;
                }

                // Distinct seller ids on the sale; a posted item gets a seller only when exactly
                // one seller is involved.
                List<int> vendedores = oVenda.ListaItens.Where(i => i.Vendedor != null).GroupBy(i => i.Vendedor.Id_Funcionario).Select(v => v.Key).ToList();

                if (valorGorjeta > 0M)
                {
                    string codigo = JalbeRix.ParametrosSQL.Gorjeta.Codigo.Valor;
                    if (!string.IsNullOrWhiteSpace(codigo))
                    {
                        try
                        {
                            ItemVenda itemGorjeta = new ItemVenda(oVenda, codigo, 1M, false, false) { ValorUnitario = valorGorjeta };
                            if (!oVenda.VenderItem(itemGorjeta))
                                excedente += valorGorjeta;
                            else if (vendedores.Count == 1)
                                itemGorjeta.setVendedor(vendedores.FirstOrDefault(), false);
                        }
                        catch (Exception)
                        {
                            excedente += valorGorjeta;
                        }
                    }
                }

                if (excedente > 0M)
                {
                    string codigoExcedente = JalbeRix.ParametrosSQL.Gorjeta.CodExced.Valor;
                    if (!string.IsNullOrWhiteSpace(codigoExcedente))
                    {
                        try
                        {
                            ItemVenda itemExcedente = new ItemVenda(oVenda, codigoExcedente, 1M, false, false) { ValorUnitario = excedente };
                            if (!oVenda.VenderItem(itemExcedente))
                            {
                                // When the excess item cannot be sold, the amount moves into the
                                // sale surcharge and the tip is switched to a manual zero so it is
                                // not counted again.
                                oVenda.Acrescimo += excedente;
                                CalculoAutomatico = false;
                                valor = 0M;
                            }
                            else if (vendedores.Count == 1)
                                itemExcedente.setVendedor(vendedores.FirstOrDefault(), false);
                        }
                        catch (Exception)
                        {
                            oVenda.Acrescimo += excedente;
                            CalculoAutomatico = false;
                            valor = 0M;
                        }
                    }
                }
            }

            /// <summary>
            /// Removes every item whose code is a tip code and returns the sum of their subtotals.
            /// It returns null when the tip is disabled or nothing was removed.
            /// </summary>
            public decimal? RemoverLancamentoGorjeta()
            {
                decimal? valorRemovido = null;

                if (Taxa < 0M)
                    return valorRemovido;

                List<string> codigosGorjeta = JalbeRix.ParametrosSQL.Gorjeta.CodigosGorjeta();
                List<ItemVenda> itensGorjeta = oVenda.listaItens.Where(i => codigosGorjeta.Contains(i.Codbar)).ToList();

                foreach (ItemVenda item in itensGorjeta)
                {
                    valorRemovido = valorRemovido.GetValueOrDefault() + item.subTotal;
                    oVenda.listaItens.Remove(item);
                }

                // With no tip items on the sale, the sale surcharge is reset to zero, which covers
                // an excess that was posted as surcharge.
                if (itensGorjeta.Count == 0)
                {
                    oVenda.Acrescimo = 0M;
                }

                // A removed posted tip comes back as a manual value equal to what was removed, so
                // posting again restores the same amount.
                if (GorjetaLancada && valorRemovido.HasValue)
                {
                    GorjetaLancada = false;
                    CalculoAutomatico = false;
                    valor = valorRemovido.GetValueOrDefault();
                }

                return valorRemovido;
            }
        }

        /// <summary>
        /// Issuing establishment data read from the emitter parameters. A per-machine JSON file may
        /// override any non-blank field.
        /// </summary>
        public class DadosEstabelecimento
        {
            /// <summary>
            /// Static, so the override notice is shown at most once per process run.
            /// </summary>
            private static bool jaAvisei;

            public string NomeFantasia { get; set; }
            public string CNAE { get; set; }
            public string RazaoSocial { get; set; }
            public string CNPJ { get; set; }
            public string IE { get; set; }
            public string IM { get; set; }
            public string RegimeTributario { get; set; }
            public string RegimeEspecialISSQN { get; set; }
            public string RatioDescontoIISSQN { get; set; }
            public string Endereco { get; set; }
            public string Numero { get; set; }
            public string Complemento { get; set; }
            public string Bairro { get; set; }
            public string CodigoMunicipio { get; set; }
            public string Municipio { get; set; }
            public string UF { get; set; }
            public string CEP { get; set; }
            public string Telefone { get; set; }

            /// <summary>
            /// Loads every field from the emitter parameters, then applies the optional override
            /// file.
            /// </summary>
            public void Carregar()
            {
                CNPJ = JalbeRix.ParametrosSQL.Emitente.Cnpj.Valor;
                IE = JalbeRix.ParametrosSQL.Emitente.IE.Valor;
                IM = JalbeRix.ParametrosSQL.Emitente.IM.Valor;
                RazaoSocial = JalbeRix.ParametrosSQL.Emitente.Razao.Valor;
                NomeFantasia = JalbeRix.ParametrosSQL.Emitente.Fantasia.Valor;
                RegimeTributario = JalbeRix.ParametrosSQL.Emitente.CRT.Valor.ToString();
                // A discount-apportion parameter of 1 becomes "S" and any other value becomes "N".
                RatioDescontoIISSQN = JalbeRix.ParametrosSQL.Emitente.RATITE_ISSQN.Valor == 1 ? "S" : "N";
                CNAE = JalbeRix.ParametrosSQL.Emitente.CNAE.Valor;
                // A special ISSQN regime of zero or less is stored as an empty string.
                if (JalbeRix.ParametrosSQL.Emitente.REGIME_ISSQN.Valor > 0)
                    RegimeEspecialISSQN = JalbeRix.ParametrosSQL.Emitente.REGIME_ISSQN.Valor.ToString();
                else
                    RegimeEspecialISSQN = "";
                Endereco = JalbeRix.ParametrosSQL.Emitente.Endereco.Valor;
                Numero = JalbeRix.ParametrosSQL.Emitente.Numero.Valor;
                Complemento = JalbeRix.ParametrosSQL.Emitente.Complemento.Valor;
                Bairro = JalbeRix.ParametrosSQL.Emitente.Bairro.Valor;
                CodigoMunicipio = JalbeRix.ParametrosSQL.Emitente.Cod_IBGE.Valor;
                Municipio = JalbeRix.ParametrosSQL.Emitente.Municipio.Valor;
                UF = JalbeRix.ParametrosSQL.Emitente.UF.Valor;
                CEP = JalbeRix.ParametrosSQL.Emitente.CEP.Valor;
                Telefone = JalbeRix.ParametrosSQL.Emitente.Telefone.Valor;

                // The override file is named after the machine and sits in the application folder,
                // so each workstation can carry its own values.
                string arquivo = Path.Combine(Application.StartupPath, Environment.MachineName + "_DadosEstabelecimento.json");
                if (File.Exists(arquivo))
                {
                    string json = File.ReadAllText(arquivo);
                    DadosEstabelecimento personalizado = JsonConvert.DeserializeObject<DadosEstabelecimento>(json);

                    // Only non-blank values in the file replace the parameter values; blank or
                    // missing fields keep what the parameters gave.
                    if (!string.IsNullOrWhiteSpace(personalizado.CNPJ)) CNPJ = personalizado.CNPJ;
                    if (!string.IsNullOrWhiteSpace(personalizado.IE)) IE = personalizado.IE;
                    if (!string.IsNullOrWhiteSpace(personalizado.IM)) IM = personalizado.IM;
                    if (!string.IsNullOrWhiteSpace(personalizado.RazaoSocial)) RazaoSocial = personalizado.RazaoSocial;
                    if (!string.IsNullOrWhiteSpace(personalizado.NomeFantasia)) NomeFantasia = personalizado.NomeFantasia;
                    if (!string.IsNullOrWhiteSpace(personalizado.RegimeTributario)) RegimeTributario = personalizado.RegimeTributario;
                    if (!string.IsNullOrWhiteSpace(personalizado.RatioDescontoIISSQN)) RatioDescontoIISSQN = personalizado.RatioDescontoIISSQN;
                    if (!string.IsNullOrWhiteSpace(personalizado.CNAE)) CNAE = personalizado.CNAE;
                    if (!string.IsNullOrWhiteSpace(personalizado.RegimeEspecialISSQN)) RegimeEspecialISSQN = personalizado.RegimeEspecialISSQN;
                    if (!string.IsNullOrWhiteSpace(personalizado.Endereco)) Endereco = personalizado.Endereco;
                    if (!string.IsNullOrWhiteSpace(personalizado.Numero)) Numero = personalizado.Numero;
                    if (!string.IsNullOrWhiteSpace(personalizado.Complemento)) Complemento = personalizado.Complemento;
                    if (!string.IsNullOrWhiteSpace(personalizado.Bairro)) Bairro = personalizado.Bairro;
                    if (!string.IsNullOrWhiteSpace(personalizado.CodigoMunicipio)) CodigoMunicipio = personalizado.CodigoMunicipio;
                    if (!string.IsNullOrWhiteSpace(personalizado.Municipio)) Municipio = personalizado.Municipio;
                    if (!string.IsNullOrWhiteSpace(personalizado.UF)) UF = personalizado.UF;
                    if (!string.IsNullOrWhiteSpace(personalizado.CEP)) CEP = personalizado.CEP;
                    if (!string.IsNullOrWhiteSpace(personalizado.Telefone)) Telefone = personalizado.Telefone;

                    if (!jaAvisei)
                        Message_Box.Aviso("CNPJ: " + CNPJ + "\nInscr.Estadual:" + IE + "\nRazão Social: " + RazaoSocial, "Dados personalizados", 2000);
                    jaAvisei = true;
                }
            }
        }
    }
}
