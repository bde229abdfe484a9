/*
 * Represents one point-of-sale sale: its items, payments, exchanged goods, customer, discount,
 * surcharge and totals, plus the iCFe emitter that issues it. The constructor hooks list-change
 * events so Total, ValorPago and the exchange payment stay in step with the lists, then loads
 * parameters and calls Clear. IniciarVenda creates an emitter through FabricaCFe and opens the
 * sale. VenderItem and AdicionarPagamento then fill the lists, and FinalizarVenda checks, spreads
 * the discount, runs card transactions, hands the sale to the emitter, saves, prints and clears.
 * LoadFromSQL rebuilds a stored sale into an open one, and Fabrica picks the overload from a
 * screen row.
 */
using ImpressaoNaoFiscal.Infra;
using JalbeRix;
using JalbeRix.DAL;
using JalbeRix.ParametrosSQL;
using JetLojaVenda.Class.CFe;
using JetLojaVenda.Class.TEF;
using NtClass;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace JetLojaVenda.Class
{
    /// <summary>
    /// A venda do caixa: itens, pagamentos, trocas, cliente, totais, e o emissor fiscal (SAT, NFC-e ou controle interno)
    /// que a registra. As outras partes da classe ficam em boVenda.cs/boVenda.2.cs (Class e JetLojaVenda/Class) e Venda.cs.
    /// </summary>
    public partial class boVenda : INotifyPropertyChanged
    {
        #region Parâmetros
        /// <summary>
        /// Static parameter handles shared by every instance. CarregarParametros copies their Valor
        /// into instance fields on each construction, and Clear reads MensagemCupom and
        /// MensagemCliente again on every reset.
        /// </summary>
        private static ParametroSQL_string LayOutBalanca = new ParametroSQL_string("ECF.LAYOUTBALANCA", false, "");
        private static ParametroSQL_int Atacado = new ParametroSQL_int("ECF.MODULOATACADO", false, 1);
        private static ParametroSQL_int AliquotaPadrao = new ParametroSQL_int("ECF.ALIQUOTAPADRAO", false, 0);
        private static ParametroSQL_string CstPis = new ParametroSQL_string("ECF.CST_PIS", false, "");
        private static ParametroSQL_decimal AliquotaPis = new ParametroSQL_decimal("ECF.PIS", false, 0);
        private static ParametroSQL_string CstCofins = new ParametroSQL_string("ECF.CST_COFINS", false, "");
        private static ParametroSQL_decimal AliquotaCofins = new ParametroSQL_decimal("ECF.COFINS", false, 0);
        private static ParametroSQL_string MensagemCupom = new ParametroSQL_string("ECF.MENSAGEMPROMOCIONAL", false, "");
        private static ParametroSQL_string MensagemCliente = new ParametroSQL_string("ECF.MENSAGEMCLIENTE", false, "");
        private static ParametroSQL_string TextoDivida = new ParametroSQL_string("ECF.TEXTODIVIDA", false, "");
        private static ParametroSQL_int ViasDivida = new ParametroSQL_int("ECF.VIASDIVIDA", false, 1);

        /// <summary>
        /// Layout do código de barras das etiquetas da balança (C código, P peso, V valor, D dígito); vazio = sem etiquetas
        /// </summary>
        public static string LayOutCodigoBalanca = null;
        #endregion

        #region Campos
        /// <summary>
        /// Raised through OnPropertyChanged. Clear raises it with an empty name, which binding
        /// clients treat as every property having changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// BindingLists raise ListChanged on adds, removes and clears. The constructor routes those
        /// events to RecalcularTotal and RecalcularValorPago, so Total and ValorPago never need to
        /// be set by callers.
        /// </summary>
        private BindingList<ItemVenda> listaItens = new BindingList<ItemVenda>();
        private BindingList<ItemPagamento> listaPagamentos = new BindingList<ItemPagamento>();
        /// <summary>
        /// Set to true only by IniciarVenda(modelo) after an emitter exists, and back to false by
        /// Clear. VenderItem, AdicionarPagamento and both FinalizarVenda overloads refuse to work
        /// while it is false.
        /// </summary>
        private bool isVendaAberta = false;
        /// <summary>
        /// Sale-level amounts kept at zero or above by their property setters. LoadFromSQL writes
        /// them directly, and RatearDesconto zeroes desconto once it has been moved onto the items.
        /// </summary>
        private decimal desconto = 0;
        private decimal acrescimo = 0;
        /// <summary>
        /// RecalcularTotal adds the tip only when this is not null, so a missing tip counts as zero
        /// in the total.
        /// </summary>
        private Gorjeta _gorjeta;
        private DadosCliente dadosCliente = new DadosCliente();
        /// <summary>
        /// Created lazily by the TEF property and kept for the life of the instance. Clear resets
        /// it but does not discard it.
        /// </summary>
        private GerenciadorTEF tef;
        /// <summary>
        /// Highest kit number used in this sale. VenderItem increments it for each new kit,
        /// CarregarItem raises it to the largest stored Kit so new kits never reuse a loaded
        /// number, and Clear resets it to zero.
        /// </summary>
        private int ultimoKit = 0;

        public BindingList<ItemVenda> ListaItens => listaItens;
        /// <summary>
        /// A plain List with no change event, so moving items here takes them out of every total.
        /// </summary>
        public List<ItemVenda> ListaItensCancelados { get; } = new List<ItemVenda>();
        public BindingList<ItemPagamento> ListaPagamentos => listaPagamentos;
        /// <summary>
        /// Every change to this list calls AtualizarPagamentoTroca, which keeps the exchange
        /// payment equal to the value of the returned goods.
        /// </summary>
        public BindingList<ItemTroca> ListaTrocas { get; } = new BindingList<ItemTroca>();

        public iCFe OCFe { get; set; }
        /// <summary>
        /// A second name for OCFe; both read and write the same emitter.
        /// </summary>
        public iCFe oCFe { get => OCFe; set => OCFe = value; }
        public NaoFiscalBase ImpressoraNaoFiscal { get; set; }
        public DadosEstabelecimento estabelecimento { get; } = new DadosEstabelecimento();
        public JalbeRix.Orcamento.BaseOrcamento oOrcamento { get; set; }
        public MensagemPromocional mensagemPromocional { get; private set; }
        public string mensagemPromocionalReimpressao { get; set; } = "";
        public string DividaTexto { get; set; } = "";
        public int DividaQtdVias { get; set; } = 1;

        /// <summary>
        /// Loaded once, in CarregarParametros. The TEF property and AtualizarPagamentoTroca search
        /// this list for active forms that use TEF or exchange.
        /// </summary>
        public List<FormasPgto> FormasPagamento { get; private set; } = new List<FormasPgto>();
        public List<Aliquota> Aliquotas { get; private set; } = new List<Aliquota>();
        public string IcmsPadrao { get; set; } = "0";
        public Imposto PisPadrao { get; set; } = new Imposto();
        public Imposto CofinsPadrao { get; set; } = new Imposto();

        public string IdVenda { get; set; } = "";
        public string Xml { get; set; } = "";
        public string XmlCancelamento { get; set; } = "";
        public string JustificativaCancelamento { get; set; } = "";
        public DateTime DataHoraEmissao { get; set; } = DateTime.Now;
        public DateTime DataHoraEmissaoCancelamento { get; set; }
        public bool Cancelado { get; set; }
        public bool ExtratoResumido { get; set; }
        public bool VendaAtacado { get; set; }
        /// <summary>
        /// Only RecalcularTotal sets this: item subtotal plus acrescimo, minus desconto, plus tip,
        /// rounded to two places.
        /// </summary>
        public decimal Total { get; private set; }
        /// <summary>
        /// Only RecalcularValorPago sets this: the sum of ValorPago over all payments.
        /// </summary>
        public decimal ValorPago { get; private set; }
        #endregion

        #region Construtores
        /// <summary>
        /// Hooking the events first means the list clears inside Clear already trigger
        /// recalculation. mensagemPromocional must exist before Clear runs, because Clear calls its
        /// setters.
        /// </summary>
        public boVenda()
        {
            listaItens.ListChanged += (s, e) => RecalcularTotal();
            listaPagamentos.ListChanged += (s, e) => RecalcularValorPago();
            ListaTrocas.ListChanged += (s, e) => AtualizarPagamentoTroca();
            mensagemPromocional = new MensagemPromocional(this);
            CarregarParametros();
            Clear();
        }

        /// <summary>
        /// Venda já emitida, lida do banco (reimpressão do controle interno)
        /// </summary>
        public boVenda(Vendas pedido) : this()
        {
            // Runs after the parameterless constructor. It opens the sale in the NFC-e or model 55
            // emitter and fills it from the stored record.
            LoadFromSQL(pedido);
        }

        /// <summary>
        /// LayOutCodigoBalanca is static, so the value read by the most recently built instance
        /// applies to all instances.
        /// </summary>
        private void CarregarParametros()
        {
            LayOutCodigoBalanca = LayOutBalanca.Valor;
            ModuloAtacado = Atacado.Valor;
            // Besides listing payment forms, this list decides whether a TEF manager can ever be
            // created, because the TEF property checks it.
            FormasPagamento = daoFormasPgto.BuscaFormaPagamento();
            Aliquotas = daoAliquotas.ListaAliquotas();
            IcmsPadrao = AliquotaPadrao.Valor.ToString();
            PisPadrao = new Imposto { CST = CstPis.Valor, Aliquota = AliquotaPis.Valor };
            CofinsPadrao = new Imposto { CST = CstCofins.Valor, Aliquota = AliquotaCofins.Valor };
            DividaTexto = TextoDivida.Valor;
            DividaQtdVias = ViasDivida.Valor;
            estabelecimento.Carregar();
            ParametrosSQL.SAT.AtualizarConfiguracoes(); // modo gráfico (PDF) ou texto dos extratos, como configurado
            oOrcamento = JalbeRix.ParametrosSQL.Orcamento.FabricaOrcamento();
        }
        #endregion

        #region Cliente, TEF
        /// <summary>
        /// The setter swaps null for an empty DadosCliente, so readers never see null, and it
        /// notifies bindings on every assignment.
        /// </summary>
        public DadosCliente oDadosCliente
        {
            get => dadosCliente;
            set
            {
                dadosCliente = value ?? new DadosCliente();
                OnPropertyChanged("oDadosCliente");
            }
        }

        /// <summary>
        /// Gerenciador das transações com cartão; só existe quando alguma forma de pagamento ativa usa TEF
        /// </summary>
        public GerenciadorTEF TEF
        {
            // Creates the manager the first time an active form has a nonzero tef flag. If no such
            // form exists, it returns null, so callers must check for null as FinalizarVenda does.
            // FormasPagamento is only loaded in the constructor, so the result does not change
            // during the instance's life.
            get
            {
                if (tef == null && FormasPagamento.Any(f => !f.Inativa && f.tef != 0))
                    tef = new GerenciadorTEF(this);
                return tef;
            }
        }
        #endregion

        #region Estado da venda
        public bool IsVendaAberta => isVendaAberta;

        /// <summary>
        /// Calls CFesDisponiveis on each access, so it reflects the current parameter values.
        /// </summary>
        public List<CodigoModeloDocumento> CFes => CFesDisponiveis();

        /// <summary>
        /// Payments are cleared before exchanges. When ListaTrocas then raises its event,
        /// AtualizarPagamentoTroca finds no exchange payment and no exchanges, so it adds nothing.
        /// Clear leaves OCFe in place, which lets ReImprimirUltimoCupom work after a sale is
        /// finished.
        /// </summary>
        public void Clear()
        {
            listaItens.Clear();
            ListaItensCancelados.Clear();
            listaPagamentos.Clear();
            ListaTrocas.Clear();
            desconto = 0;
            acrescimo = 0;
            oDadosCliente = new DadosCliente();
            gorjeta.Clear();
            if (tef != null) tef.Clear();
            IdVenda = "";
            Xml = "";
            XmlCancelamento = "";
            JustificativaCancelamento = "";
            Cancelado = false;
            ExtratoResumido = ParametrosSQL.SAT.ExtratoResumido.Valor;
            VendaAtacado = false;
            ultimoKit = 0;
            mensagemPromocional.SetMensagemPromocional(MensagemCupom.Valor);
            mensagemPromocional.SetMensagemCliente(MensagemCliente.Valor);
            // Passes the text flag .T. when the issuer's CRT parameter equals 1, and .F. for any
            // other value.
            mensagemPromocional.SetSimplesNacional(JalbeRix.ParametrosSQL.Emitente.CRT.Valor == 1 ? ".T." : ".F.");
            mensagemPromocional.CampoOBS = "";
            mensagemPromocionalReimpressao = "";
            isVendaAberta = false;
            // The list clears already triggered recalculation, but the resets of desconto,
            // acrescimo and the tip raise no event, so these explicit calls are still needed.
            RecalcularTotal();
            RecalcularValorPago();
            OnPropertyChanged("");
        }

        /// <summary>
        /// Abre uma venda no documento fiscal configurado no caixa
        /// </summary>
        public bool IniciarVenda()
        {
            // CFesDisponiveis always ends with NFe, so First never fails. For example, if
            // SelectedCFe is SAT but no activation code is set, the sale opens in the first model
            // left, which is NFC-e when a CSC token exists, or NFe otherwise.
            List<CodigoModeloDocumento> disponiveis = CFesDisponiveis();
            CodigoModeloDocumento modelo = (CodigoModeloDocumento)ParametrosSQL.Impressora.SelectedCFe.Valor;
            if (!disponiveis.Contains(modelo))
                modelo = disponiveis.First();
            return IniciarVenda(modelo);
        }

        /// <summary>
        /// Clears first, so any earlier sale is wiped even when no emitter can be built; in that
        /// case the method returns false with the sale closed. The emitter is created with null
        /// venda, so it is not loaded until finalization.
        /// </summary>
        public bool IniciarVenda(CodigoModeloDocumento modelo)
        {
            Clear();
            OCFe = FabricaCFe(modelo, null);
            if (OCFe == null)
                return false;
            DataHoraEmissao = DateTime.Now;
            isVendaAberta = true;
            Login.Log("Venda iniciada em " + modelo, "boVenda.IniciarVenda");
            OnPropertyChanged("IsVendaAberta");
            return true;
        }

        protected void OnPropertyChanged(string propriedade)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propriedade));
        }
        #endregion

        #region Itens e totais
        /// <summary>
        /// Opens a sale automatically if none is open. The item is rejected when it has no
        /// ItemCadastro, or when no sale can be opened.
        /// </summary>
        public bool VenderItem(ItemVenda item)
        {
            if (item == null || item.ItemCadastro == null)
                return false;
            if (!isVendaAberta && !IniciarVenda())
                return false;
            item.Venda = this;

            List<ItemVenda> componentes = new List<ItemVenda>();
            // Expands the item into a kit only when the catalogue entry has sub-items and the item
            // is not already part of a kit. The parent gets a new positive number and its
            // components get the same number negated.
            if (item.ItemCadastro.sub_item != 0 && item.Kit == 0)
            {
                // Kit: o item pai (Kit > 0) fica oculto; os componentes (Kit < 0) levam o valor do kit
                item.Kit = ++ultimoKit;
                // Each component's quantity is the catalogue sub-item quantity multiplied by the
                // parent quantity; for example, 2 per kit times 3 kits gives 6.
                foreach (M_SubItem sub in daoMercadorias.BuscaSubItens(item.ItemCadastro.id_merc))
                    componentes.Add(new ItemVenda(this, sub.codbarsub, sub.quant * item.Qtd) { Kit = -item.Kit });
                decimal soma = componentes.Sum(c => c.subTotal);
                if (soma != 0)
                {
                    // Scales every component price by parentSubtotal/componentSum, so the
                    // components together charge the kit's price. If the scaled subtotals add up
                    // to 9.99 against a 10.00 kit, the largest component gets 0.01 acrescimo; if
                    // they add up to 10.01, it gets 0.01 desconto.
                    foreach (ItemVenda c in componentes)
                        c.ValorUnitario = c.ValorUnitario * item.subTotal / soma;
                    ItemVenda ajuste = componentes.OrderByDescending(c => c.subTotal).First();
                    ajuste.Acrescimo += Math.Max(0, item.subTotal - componentes.Sum(c => c.subTotal));
                    ajuste.Desconto += Math.Max(0, componentes.Sum(c => c.subTotal) - item.subTotal);
                }
                foreach (ItemVenda c in componentes)
                    c.setVendedor(item.Vendedor, item.AutorizouDescontoAcimaPermitido);
            }

            // The parent goes in first and its components follow. Each Add raises ListChanged, so
            // Total is recalculated after every insert.
            listaItens.Add(item);
            foreach (ItemVenda c in componentes)
                listaItens.Add(c);
            Login.Log("Item " + item.Codbar + " qtd " + item.Qtd + " R$ " + item.subTotal, "boVenda.VenderItem");
            return true;
        }

        /// <summary>
        /// Retira o item da venda (com os componentes, se for kit); fica na lista de cancelados
        /// </summary>
        public bool CancelarItem(ItemVenda item)
        {
            // A parent (Kit > 0) takes every component with Kit == -parent.Kit along with it,
            // while a single component is removed alone. ToList takes a snapshot, because removing
            // items from the BindingList while enumerating it would fail.
            if (item == null || !listaItens.Contains(item))
                return false;
            foreach (ItemVenda i in listaItens.Where(i => i == item || (item.Kit > 0 && i.Kit == -item.Kit)).ToList())
            {
                listaItens.Remove(i);
                ListaItensCancelados.Add(i);
            }
            return true;
        }

        /// <summary>
        /// Soma dos itens (os kits contam pelos componentes)
        /// </summary>
        private decimal TotalBruto => listaItens.Where(i => i.Kit <= 0).Sum(i => i.subTotal);

        /// <summary>
        /// Sums quantities over items with Kit &lt;= 0, so a kit counts through its components and
        /// its hidden parent is left out.
        /// </summary>
        public decimal TotalItens => listaItens.Where(i => i.Kit <= 0).Sum(i => i.Qtd);

        /// <summary>
        /// Negative values become zero, and the total is recalculated immediately.
        /// </summary>
        public decimal Desconto
        {
            get => desconto;
            set
            {
                desconto = Math.Max(0, value);
                RecalcularTotal();
            }
        }

        public decimal Acrescimo
        {
            get => acrescimo;
            set
            {
                acrescimo = Math.Max(0, value);
                RecalcularTotal();
            }
        }

        /// <summary>
        /// A percentage of item subtotal only, excluding the tip, rounded to two places. For
        /// example, a subtotal of 80.00 with 10.00 off reads as 12.5, and setting 12.5 stores
        /// 10.00. A zero subtotal reads as 0, which avoids dividing by zero.
        /// </summary>
        public decimal DescontoPorcentagem
        {
            get => TotalBruto == 0 ? 0 : decimal.Round(desconto * 100 / TotalBruto, 2);
            set => Desconto = decimal.Round(TotalBruto * value / 100, 2);
        }

        public decimal AcrescimoPorcentagem
        {
            get => TotalBruto == 0 ? 0 : decimal.Round(acrescimo * 100 / TotalBruto, 2);
            set => Acrescimo = decimal.Round(TotalBruto * value / 100, 2);
        }

        /// <summary>
        /// Raises Total only when the rounded value actually changes, so repeated list events do
        /// not flood the bindings.
        /// </summary>
        public void RecalcularTotal()
        {
            decimal total = decimal.Round(TotalBruto + acrescimo - desconto + (_gorjeta == null ? 0 : _gorjeta.Valor), 2);
            if (total == Total)
                return;
            Total = total;
            OnPropertyChanged("Total");
        }

        /// <summary>
        /// Same change-only notification as RecalcularTotal, applied to the sum of payments.
        /// </summary>
        public void RecalcularValorPago()
        {
            decimal valor = listaPagamentos.Sum(p => p.ValorPago);
            if (valor == ValorPago)
                return;
            ValorPago = valor;
            OnPropertyChanged("ValorPago");
        }

        /// <summary>
        /// Passa o desconto da venda para os itens (DescontoRateio), proporcional ao valor de cada um;
        /// com ratearAcrescimo também informa a parte do acréscimo de cada item (AcrescimoRateio).
        /// </summary>
        public void RatearDesconto(bool ratearAcrescimo)
        {
            // Spreads the discount only over items with Kit <= 0 and a positive subtotal; with no
            // such items, the method does nothing.
            List<ItemVenda> itens = listaItens.Where(i => i.Kit <= 0 && i.subTotal > 0).ToList();
            if (itens.Count == 0)
                return;
            if (desconto != 0)
            {
                // Adds each item's earlier DescontoRateio back into the base and the amount to
                // spread, so running this again spreads the whole discount afresh. For example,
                // with 1.00 off on items of 2.00 and 1.00, the first item gets round(1×2/3) = 0.67
                // and the last takes the remaining 0.33, so the shares always sum exactly.
                decimal baseRateio = itens.Sum(i => i.subTotal + i.DescontoRateio);
                decimal restante = desconto + itens.Sum(i => i.DescontoRateio);
                decimal descontoTotal = restante;
                for (int n = 0; n < itens.Count; n++)
                {
                    ItemVenda i = itens[n];
                    decimal parte = n == itens.Count - 1 ? restante : decimal.Round(descontoTotal * (i.subTotal + i.DescontoRateio) / baseRateio, 2);
                    restante -= parte;
                    // Set before the share is applied, as CarregarItem also does, so the item
                    // takes its share without a limit check based on the user's permission.
                    i.AutorizouDescontoAcimaPermitido = true;
                    i.setDescontoRateio(parte);
                }
                // Once the items carry the discount, the sale-level value is zeroed so it is not
                // subtracted twice, and the total is then recomputed.
                desconto = 0;
                RecalcularTotal();
            }
            // Only writes AcrescimoRateio and never zeroes acrescimo, so Total is unchanged. The
            // last item takes the remainder, the same way as the discount.
            if (ratearAcrescimo)
            {
                decimal baseRateio = itens.Sum(i => i.subTotal);
                decimal restante = acrescimo;
                for (int n = 0; n < itens.Count; n++)
                {
                    decimal parte = n == itens.Count - 1 ? restante : decimal.Round(acrescimo * itens[n].subTotal / baseRateio, 2);
                    restante -= parte;
                    itens[n].AcrescimoRateio = parte;
                }
            }
        }
        #endregion

        #region Pagamentos
        /// <summary>
        /// Inclui o pagamento; com transacaoTef o cartão é passado na hora (TEF com vários cartões)
        /// </summary>
        public bool AdicionarPagamento(ItemPagamento pagamento, bool transacaoTef)
        {
            // Refuses payments with no form name, payments while the sale is closed, and zero or
            // negative amounts unless the payment is an exchange or a contra-vale.
            if (pagamento == null || string.IsNullOrWhiteSpace(pagamento.NomeMeioPagamento))
                return false;
            if (!isVendaAberta)
                return false;
            if (pagamento.ValorPago <= 0 && !pagamento.Troca && !pagamento.ContraVale)
                return false;
            pagamento.Venda = this;
            // The payment is added before the card transaction so VendaTEF finds it in the list.
            // If the card fails, it is removed again and the method returns false.
            listaPagamentos.Add(pagamento);
            if (transacaoTef && pagamento.Tef && TEF != null && TEF.PermiteMultiCartoes)
            {
                if (!TEF.VendaTEF(this))
                {
                    listaPagamentos.Remove(pagamento);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// As mercadorias devolvidas pagam parte da venda: o pagamento na forma TROCA vale o total delas
        /// (criado como VerificarTrocas o cria para os itens devolvidos)
        /// </summary>
        private void AtualizarPagamentoTroca()
        {
            // Runs on every exchange-list change. It creates the exchange payment only once, when
            // exchanges exist and an active exchange form is configured. After that it sets the
            // payment to the rounded sum of exchange subtotals, which is 0 once the list is empty.
            ItemPagamento pagamentoTroca = listaPagamentos.FirstOrDefault(p => p.Troca);
            FormasPgto formaTroca = FormasPagamento.FirstOrDefault(f => f.troca && !f.Inativa);
            if (pagamentoTroca == null && ListaTrocas.Count > 0 && formaTroca != null)
            {
                pagamentoTroca = new ItemPagamento { Venda = this };
                pagamentoTroca.CarregarItemPagamento(formaTroca);
                listaPagamentos.Add(pagamentoTroca);
            }
            if (pagamentoTroca != null)
                pagamentoTroca.ValorPago = decimal.Round(ListaTrocas.Sum(t => t.SubTotal), 2);
        }

        /// <summary>
        /// Cancels the card transaction before removing the payment, and drops it from the
        /// manager's list so the manager no longer holds it. Removing the payment recalculates
        /// ValorPago.
        /// </summary>
        public bool CancelarPagamento(ItemPagamento pagamento)
        {
            if (pagamento == null || !listaPagamentos.Contains(pagamento))
                return false;
            if (pagamento.transacaoTef != null)
            {
                pagamento.transacaoTef.CancelarTransacao();
                if (tef != null)
                    tef.TransacoesTEF.Remove(pagamento.transacaoTef);
            }
            listaPagamentos.Remove(pagamento);
            return true;
        }

        /// <summary>
        /// F7 a F10: paga o restante com a forma de pagamento programada na tecla
        /// </summary>
        public bool FinalizarVenda_TeclaRapida(KeyEventArgs e)
        {
            // Each of F7 to F10 reads a payment-form code from its own parameter; any other key
            // returns false.
            string codigo;
            switch (e.KeyCode)
            {
                case Keys.F7: codigo = ParametrosSQL.Pagamentos.Tecla_F7.Valor; break;
                case Keys.F8: codigo = ParametrosSQL.Pagamentos.Tecla_F8.Valor; break;
                case Keys.F9: codigo = ParametrosSQL.Pagamentos.Tecla_F9.Valor; break;
                case Keys.F10: codigo = ParametrosSQL.Pagamentos.Tecla_F10.Valor; break;
                default: return false;
            }
            int codigoForma;
            // Fails when no sale is open, the sale has no items, or the configured code is not an
            // integer.
            if (!isVendaAberta || listaItens.Count == 0 || !int.TryParse(codigo, out codigoForma))
                return false;
            // Nothing is left to pay, so the key succeeds without adding a payment.
            if (Total - ValorPago <= 0)
                return true;
            ItemPagamento pagamento = new ItemPagamento();
            if (!pagamento.CarregarItemPagamento(codigoForma))
                return false;
            pagamento.TeclaRapida = true;
            // Pays exactly what remains; for example, a Total of 50.00 with 20.00 already paid
            // adds a 30.00 payment.
            pagamento.ValorPago = Total - ValorPago;
            return AdicionarPagamento(pagamento, true);
        }
        #endregion

        #region Finalização
        /// <summary>
        /// Builds a new emitter only when the requested model differs from the current one. If that
        /// emitter cannot be built, the current one is kept and the method returns false.
        /// </summary>
        public bool FinalizarVenda(CodigoModeloDocumento modelo)
        {
            if (!isVendaAberta)
                return false;
            if (OCFe == null || OCFe.codigoModeloDocumento != modelo)
            {
                iCFe emissor = FabricaCFe(modelo, null);
                if (emissor == null)
                    return false;
                OCFe = emissor;
            }
            return FinalizarVenda();
        }

        /// <summary>
        /// Fecha a venda: confere trocas e dívida, lança a gorjeta, passa os cartões, emite o documento no emissor (que confere
        /// itens e pagamento), grava, imprime e limpa a venda
        /// </summary>
        public bool FinalizarVenda()
        {
            // The order matters. The checks come first, then the tip and the discount spread, so
            // the emitter sees the final values. Cards are charged before issuing, so a card
            // failure stops the sale before any document is issued.
            if (!isVendaAberta || OCFe == null)
                return false;
            if (!VerificarTrocas() || !VerificarFiado())
                return false;

            gorjeta.LancarGorjeta();
            if (!(OCFe is ntSat))
                RatearDesconto(false); // só o SAT próprio manda o desconto no subtotal; os outros levam o desconto nos itens
            if (TEF != null && !TEF.VendaTEF(this))
                return false;

            // Stamped just before CarregarVenda, so the emitter receives the moment of issue
            // rather than the moment the sale opened.
            DataHoraEmissao = DateTime.Now;
            OCFe.CarregarVenda(this);
            if (!OCFe.FinalizarVenda())
            {
                // If the emitter refuses the sale, the TEF manager is reset and the sale stays
                // open for correction.
                if (tef != null) tef.Clear();
                return false;
            }
            // A failed save does not stop the sale; CopiarVendaErroSQL is called instead and the
            // process goes on to printing.
            if (!OCFe.SalvarSQL())
                OCFe.CopiarVendaErroSQL();
            // Read before Clear, which empties IdVenda, so the log line can carry it.
            IdVenda = OCFe.IdentificadorVenda();
            Login.Log("Venda finalizada " + IdVenda + " R$ " + Total, "boVenda.FinalizarVenda");

            OCFe.Imprimir(ImpressoraNaoFiscal);
            if (tef != null)
                tef.ImprimirComprovanteTef();
            ImprimirTrocas();
            ImprimirFiado();
            if (!string.IsNullOrWhiteSpace(ParametrosSQL.Producao.NomeImpressora.Valor))
                ImprimirProducao();
            // The quote module is notified only when some of its quotes were sold in this sale.
            if (oOrcamento != null && oOrcamento.ListarOrcamentosVendidos().Count > 0)
                oOrcamento.VendaFinalizada(true, gerarDadosOrcamento());

            // Closes and empties the sale but keeps OCFe, so ReImprimirUltimoCupom can still print
            // this document.
            Clear();
            return true;
        }

        /// <summary>
        /// The printer is set up once and cached, applying the column count and the start-up string
        /// only when they are configured. Later calls return true at once.
        /// </summary>
        public bool VerificarImpressoraNaoFiscal()
        {
            if (ImpressoraNaoFiscal != null)
                return true;
            NaoFiscalBase impressora;
            if (!ParametrosSQL.Impressora.GetImpressoraNaoFiscal(out impressora) || impressora == null)
                return false;
            if (ParametrosSQL.Impressora.QuantidadeColunas.Valor > 0)
                impressora.QuantidadeColunas = ParametrosSQL.Impressora.QuantidadeColunas.Valor;
            if (!string.IsNullOrWhiteSpace(ParametrosSQL.Impressora.StringInicializacao.Valor))
                impressora.adicionarTexto(ParametrosSQL.Impressora.GetString(ParametrosSQL.Impressora.StringInicializacao.Valor));
            ImpressoraNaoFiscal = impressora;
            return true;
        }

        /// <summary>
        /// Relies on OCFe surviving Clear. It sets the reprint message before printing.
        /// </summary>
        public void ReImprimirUltimoCupom()
        {
            if (OCFe == null)
                return;
            mensagemPromocional.SetMensagemReimpressao(mensagemPromocionalReimpressao);
            OCFe.Imprimir(ImpressoraNaoFiscal);
        }
        #endregion

        #region Cancelamento e XML
        /// <summary>
        /// The justification is stored even when cancellation fails. Cancelado becomes true only on
        /// success.
        /// </summary>
        public bool CancelarVenda(int idVenda, string justificativa)
        {
            if (OCFe == null)
                return false;
            JustificativaCancelamento = justificativa;
            if (!OCFe.CancelarVendaXML(idVenda, justificativa))
                return false;
            Cancelado = true;
            Login.Log("Venda cancelada " + idVenda + ": " + justificativa, "boVenda.CancelarVenda");
            return true;
        }

        /// <summary>
        /// Cancela pelo XML do documento (SAT)
        /// </summary>
        public bool CancelarVendaXML(string xml)
        {
            // Forces a SAT emitter, replacing any other model, and loads the current sale into it
            // before cancelling by XML.
            if (string.IsNullOrWhiteSpace(xml))
                return false;
            if (OCFe == null || OCFe.codigoModeloDocumento != CodigoModeloDocumento.SAT)
                OCFe = FabricaCFe(CodigoModeloDocumento.SAT, null);
            if (OCFe == null)
                return false;
            OCFe.CarregarVenda(this);
            if (!OCFe.CancelarVendaXML(xml))
                return false;
            Cancelado = true;
            Login.Log("Venda cancelada pelo XML", "boVenda.CancelarVendaXML");
            return true;
        }

        /// <summary>
        /// The result depends on daoUtil.TrataErroSQL wrapping the emitter's XML save.
        /// </summary>
        public bool SalvarXmlBancoDados(string xml)
        {
            if (OCFe == null)
                return false;
            return daoUtil.TrataErroSQL(() => OCFe.SalvarXMLSQL(xml));
        }
        #endregion

        #region Venda gravada
        /// <summary>
        /// Carrega na venda aberta um documento gravado (controle interno ou NFC-e) com itens, pagamentos e cliente
        /// ("Carregar Venda" do cancelamento; Fabrica marca depois se o documento está cancelado)
        /// </summary>
        public void LoadFromSQL(Vendas pedido)
        {
            // Compares the stored Modelo text with the NFC-e enum value written as an integer
            // string. Any other value loads as model 55.
            CodigoModeloDocumento modelo = pedido.Modelo == ((int)CodigoModeloDocumento.NFCe).ToString() ? CodigoModeloDocumento.NFCe : CodigoModeloDocumento.NFe;
            IniciarVenda(modelo);
            // Items are added directly, in seq_item order, so kits are not expanded again and keep
            // their stored Kit numbers. Items flagged as cancelled go to ListaItensCancelados and
            // stay out of the totals.
            foreach (VendaItens vi in (pedido.VendaItens ?? new List<VendaItens>()).OrderBy(i => i.seq_item))
            {
                ItemVenda item = CarregarItem(vi.codbar, vi.Descricao, vi.quantidade, vi.ValorUnitario ?? 0, vi.Desconto, vi.Acrescimo, vi.cod_vendedor, vi.Kit, vi.Obs);
                if (item == null) continue;
                item.setDescontoRateio(vi.DescontoRateio);
                item.AcrescimoRateio = vi.AcrescimoRateio;
                if (vi.CanceladoItem) ListaItensCancelados.Add(item); else listaItens.Add(item);
            }
            // Payments bypass AdicionarPagamento, so no TEF transaction runs and its value checks
            // are skipped.
            foreach (VendaPag vp in pedido.VendaPag ?? new List<VendaPag>())
                CarregarPagamento(vp.CodForma, vp.Valor, vp.obs);
            if (pedido.VendaCliente != null)
                CarregarCliente(pedido.VendaCliente.id_cliente, pedido.VendaCliente.cpf_cnpj, pedido.VendaCliente.nome_razao, pedido.VendaCliente.Endereco, pedido.VendaCliente.email);
            // The fields are written directly without raising events, which is why RecalcularTotal
            // is called explicitly further down. The surcharge falls back to Despesas when
            // Acrescimo is null.
            desconto = pedido.Desconto ?? 0;
            acrescimo = pedido.Acrescimo ?? pedido.Despesas;
            DataHoraEmissao = pedido.dt_nota ?? pedido.dt_recebimento;
            Xml = string.IsNullOrWhiteSpace(pedido.Xml_Autorizacao) ? (pedido.NFe_XML ?? "") : pedido.Xml_Autorizacao;
            // Pads the id to nine digits; for example, id_Venda 123 gives "NFe_000000123".
            if (modelo == CodigoModeloDocumento.NFe)
                IdVenda = "NFe_" + pedido.id_Venda.ToString().PadLeft(9, '0');
            else
                IdVenda = "NFCe_" + pedido.Serie + "_" + pedido.Numero;
            RecalcularTotal();
            OCFe.CarregarVenda(this, pedido);
        }

        /// <summary>
        /// Carrega na venda um cupom SAT gravado
        /// </summary>
        public void LoadFromSQL(SAT_Pedido pedido)
        {
            // The same rebuild for a SAT coupon. Nulls are mapped to zero or to an empty string,
            // and IdVenda joins the trimmed SAT number and coupon number.
            IniciarVenda(CodigoModeloDocumento.SAT);
            foreach (SAT_Item si in (pedido.SAT_Item ?? new List<SAT_Item>()).OrderBy(i => i.seq_item))
            {
                ItemVenda item = CarregarItem(si.codbar, si.Descricao, si.quantidade, si.ValorUnitario, si.Desconto ?? 0, si.Acrescimo ?? 0, si.cod_vendedor ?? 0, si.Kit, si.Obs);
                if (item == null) continue;
                item.setDescontoRateio(si.DescontoRateio);
                item.AcrescimoRateio = si.AcrescimoRateio;
                if (si.Cancelado) ListaItensCancelados.Add(item); else listaItens.Add(item);
            }
            foreach (SAT_Pag sp in pedido.SAT_Pag ?? new List<SAT_Pag>())
                CarregarPagamento(sp.CodForma, sp.Valor, sp.obs);
            if (pedido.SAT_Cliente != null)
                CarregarCliente(pedido.SAT_Cliente.id_cliente, pedido.SAT_Cliente.cpf_cnpj, pedido.SAT_Cliente.nome_razao, pedido.SAT_Cliente.Endereco, pedido.SAT_Cliente.email);
            desconto = pedido.VL_DESC ?? 0;
            acrescimo = pedido.VL_ACRES ?? 0;
            DataHoraEmissao = pedido.DT_DOC;
            Xml = pedido.SAT_XML ?? "";
            IdVenda = "SAT_" + (pedido.NR_SAT ?? "").Trim() + "_" + (pedido.NUM_CFE ?? "").Trim();
            RecalcularTotal();
            OCFe.CarregarVenda(this, pedido);
        }

        /// <summary>
        /// The ItemVenda constructor can throw for a code it cannot load. That error is logged and
        /// null is returned, and both LoadFromSQL overloads skip the item.
        /// </summary>
        private ItemVenda CarregarItem(string codbar, string descricao, decimal qtd, decimal valorUnitario, decimal descontoItem, decimal acrescimoItem, int vendedor, int kit, string obs)
        {
            ItemVenda item;
            try
            {
                item = new ItemVenda(this, codbar.Trim(), qtd);
            }
            catch (Exception ex)
            {
                Login.Log(codbar + ": " + ex.Message, "boVenda.LoadFromSQL");
                return null;
            }
            // Set before the stored prices and discounts are applied, so they are restored as
            // recorded. Quantity is assigned again after construction, and the description is
            // replaced only when the stored one is not blank.
            item.AutorizouDescontoAcimaPermitido = true;
            item.Qtd = qtd;
            item.ValorUnitario = valorUnitario;
            if (!string.IsNullOrWhiteSpace(descricao)) item.Descricao = descricao;
            item.Desconto = descontoItem;
            item.Acrescimo = acrescimoItem;
            item.Kit = kit;
            item.Obs = obs ?? "";
            if (kit > ultimoKit) ultimoKit = kit;
            item.setVendedor(vendedor, true);
            return item;
        }

        /// <summary>
        /// A non-numeric or unknown form code drops the payment silently. Zero amounts are kept,
        /// because AdicionarPagamento's checks are not used here.
        /// </summary>
        private void CarregarPagamento(string codForma, decimal valor, string obs)
        {
            int codigo;
            ItemPagamento pagamento = new ItemPagamento();
            if (!int.TryParse(codForma, out codigo) || !pagamento.CarregarItemPagamento(codigo))
                return;
            pagamento.Venda = this;
            pagamento.Obs = obs;
            pagamento.ValorPago = valor;
            listaPagamentos.Add(pagamento);
        }

        /// <summary>
        /// A positive customer id takes precedence over CPF/CNPJ. The stored name, address and
        /// email are used only when OCliente is still null after that lookup.
        /// </summary>
        private void CarregarCliente(int? idCliente, string cpfCnpj, string nome, string endereco, string email)
        {
            DadosCliente cliente = new DadosCliente();
            if (idCliente.GetValueOrDefault() > 0)
                cliente.Codigo = idCliente.Value.ToString();
            else if (!string.IsNullOrWhiteSpace(cpfCnpj))
                cliente.CpfCnpj = cpfCnpj;
            if (cliente.OCliente == null)
            {
                cliente.Nome = nome ?? "";
                cliente.Endereco = endereco ?? "";
                cliente.email = email ?? "";
            }
            oDadosCliente = cliente;
        }
        #endregion

        #region Fábricas
        /// <summary>
        /// Documentos fiscais que este caixa emite: controle interno sempre, SAT com o código de ativação configurado,
        /// NFC-e com o token CSC configurado
        /// </summary>
        public static List<CodigoModeloDocumento> CFesDisponiveis()
        {
            // Listed in the order SAT, then NFC-e, then NFe. Model 55 is always added, so the list
            // is never empty, and IniciarVenda's fallback prefers SAT over NFC-e.
            List<CodigoModeloDocumento> lista = new List<CodigoModeloDocumento>();
            if (!string.IsNullOrWhiteSpace(ParametrosSQL.SAT.CodigoAtivacao.Valor))
                lista.Add(CodigoModeloDocumento.SAT);
            if (!string.IsNullOrWhiteSpace(ParametrosSQL.NFCe.CscTOKEN.Valor))
                lista.Add(CodigoModeloDocumento.NFCe);
            lista.Add(CodigoModeloDocumento.NFe);
            return lista;
        }

        /// <summary>
        /// Emissor do modelo: SAT e NFC-e pelo integrador Vinco quando ele está configurado (URL do serviço), senão
        /// pelas bibliotecas próprias; o modelo 55 é o controle interno
        /// </summary>
        public static iCFe FabricaCFe(CodigoModeloDocumento modelo, boVenda venda)
        {
            // A non-blank Vinco URL switches both SAT and NFC-e to the Vinco emitters. Model 55
            // ignores it, and an unknown model returns null.
            bool vinco = !string.IsNullOrWhiteSpace(ParametrosSQL.NFCe.Vinco_URLBaseWebService.Valor);
            iCFe emissor;
            switch (modelo)
            {
                case CodigoModeloDocumento.SAT:
                    emissor = vinco ? new ntSat_Vinco() : new ntSat();
                    break;
                case CodigoModeloDocumento.NFCe:
                    emissor = vinco ? new ntNFCe_Vinco() : new ntNFCe();
                    break;
                case CodigoModeloDocumento.NFe:
                    emissor = new ntNFe();
                    break;
                default:
                    return null;
            }
            // With null venda the emitter is returned unloaded; IniciarVenda relies on this.
            if (venda != null)
                emissor.CarregarVenda(venda);
            return emissor;
        }

        /// <summary>
        /// Venda gravada de uma linha das telas de cancelamento e reimpressão
        /// </summary>
        public static boVenda Fabrica(dtoVenda dto)
        {
            // Loads the record behind the row, then picks the LoadFromSQL overload by its type.
            // With neither type, the result is an empty sale opened in the row's model.
            daoVendasLazyLoad.CarregarTabelaSQL(dto);
            boVenda venda = new boVenda();
            if (dto.TabelaSQL is SAT_Pedido)
                venda.LoadFromSQL((SAT_Pedido)dto.TabelaSQL);
            else if (dto.TabelaSQL is Vendas)
                venda.LoadFromSQL((Vendas)dto.TabelaSQL);
            else
                venda.IniciarVenda(dto.CFe);
            // The row's XML is used only when loading produced none. The cancellation flag and
            // justification always come from the row.
            if (string.IsNullOrWhiteSpace(venda.Xml))
                venda.Xml = dto.Xml;
            venda.Cancelado = dto.Cancelado;
            venda.JustificativaCancelamento = dto.JustificativaCancelamento;
            return venda;
        }
        #endregion
    }
}
