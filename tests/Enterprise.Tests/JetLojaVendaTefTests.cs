/*
 * Pays one-item sales by card through the payment screen and checks what each card manager
 * records, confirms and prints. Every test shares the CaixaTef class fixture, whose Log and
 * Impresso() expose what the card side received and what was printed. The constructor switches the
 * thread to pt-BR and Dispose puts back the culture captured when the instance was built.
 * NovaVenda builds the sale and PagarNaTela programs F7 with a payment code, then presses it on
 * TelaPagamento. Every lookup reads today's TefVenda rows, so a test finds its own payment as the
 * newest row by DtModify or by its NSU.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Enterprise.Tests.BancoLoja;
using Enterprise.Tests.Tef;
using JalbeRix;
using JalbeRix.DAL;
using JetLojaVenda.Class;
using JetLojaVenda.Class.TEF;
using JetLojaVenda.Forms;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Card payments (TEF) of the point of sale through the card stand-in (stubs/Tef), behind the licence check. The
    /// receipts are printed: collection "Impressora", run alone, with its own shop database. The culture is the one the
    /// program's start sets (pt-BR).
    /// </summary>
    [Collection("Impressora")]
    public class JetLojaVendaTefTests : IClassFixture<CaixaTef>, IDisposable
    {
        readonly CaixaTef caixa;
        /// <summary>
        /// Captured when the field is initialised, before the constructor switches to pt-BR. xUnit
        /// builds one instance per test, so Dispose restores the culture each test started with.
        /// </summary>
        readonly CultureInfo cultura = Thread.CurrentThread.CurrentCulture;

        public JetLojaVendaTefTests(CaixaTef caixa)
        {
            this.caixa = caixa;
            // The thread can be reused by later tests in the run, which is why Dispose undoes
            // this.
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("pt-BR");
        }

        public void Dispose() => Thread.CurrentThread.CurrentCulture = cultura;

        /// <summary>
        /// Invokes the protected Control.OnKeyDown through reflection, so the control's KeyDown
        /// handlers run as if the key were pressed, with no focus or window message needed. Unlike
        /// Caixa.Tecla, it does not pump Application.DoEvents afterwards.
        /// </summary>
        static void Tecla(Control controle, Keys tecla) =>
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(controle, new object[] { new KeyEventArgs(tecla) });

        /// <summary>
        /// Reads a private instance field of a form by name. A wrong or renamed name makes GetField
        /// return null, and the call then fails with a NullReferenceException instead of a clear
        /// assertion.
        /// </summary>
        static T Campo<T>(object janela, string nome) =>
            (T)janela.GetType().GetField(nome, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(janela);

        /// <summary>
        /// One unit of 7896000000017 makes a 21,90 sale, which the first test asserts as the
        /// transaction value; 30 units give 30 × 21,90 = 657,00. The Assert fails at once if
        /// VenderItem rejects the item.
        /// </summary>
        static boVenda NovaVenda(decimal qtd)
        {
            var venda = new boVenda();
            Assert.True(venda.VenderItem(new boVenda.ItemVenda(venda, "7896000000017", qtd)));
            venda.oDadosCliente.Nome = "CLIENTE DO CARTAO";
            return venda;
        }

        /// <summary>Na tela de pagamento, a tecla F7 paga o restante com a forma programada nela e fecha a venda.</summary>
        static DialogResult PagarNaTela(boVenda venda, int codigoForma)
        {
            // The F7 parameter is process-wide and is set before the screen is built. It is never
            // reset, so the last code used stays programmed for later tests.
            JetLojaVenda.Class.ParametrosSQL.Pagamentos.Tecla_F7.Valor = codigoForma.ToString();
            using (var tela = new TelaPagamento())
            {
                tela.oVenda = venda;
                tela.Show();
                // Show followed by DoEvents lets the form's load handlers run before the key
                // arrives.
                Application.DoEvents();
                Tecla(tela, Keys.F7);
                // DialogResult is read before the using block disposes the form. Yes means the
                // sale was closed; No means the payment was refused and the sale is still open.
                return tela.DialogResult;
            }
        }

        /// <summary>
        /// Single throws if the NSU is missing from today's rows or appears more than once.
        /// </summary>
        static TefVenda Transacao(string nsu) => daoRetaguarda.TefVenda.BuscaPorData(DateTime.Now).Single(t => t.NSU == nsu);

        [Fact]
        public void PagamentoComCartao_CadaGerenciadorAprovaGravaEConfirma()
        {
            var nsus = new string[5];
            // Payment codes 11 to 15 are used, 10 + tef, and the next assertion expects them to
            // pick managers 1 to 5 in that order.
            for (int tef = 1; tef <= 5; tef++)
            {
                // Only the fifth payment starts PagarNoPos before the screen opens. The task it
                // returns is awaited once the screen has closed and before the newest NSU is read.
                var terminal = tef == 5 ? caixa.PagarNoPos() : null;
                Assert.Equal(DialogResult.Yes, PagarNaTela(NovaVenda(1), 10 + tef));
                terminal?.Wait();
                // Takes the row with the latest DtModify as the payment just made, so rows written
                // by other tests the same day must be older.
                nsus[tef - 1] = daoRetaguarda.TefVenda.BuscaPorData(DateTime.Now).OrderBy(t => t.DtModify).Last().NSU;
            }

            var transacoes = nsus.Select(Transacao).ToList();
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, transacoes.Select(t => t.id_gerenciador).ToArray());
            Assert.All(transacoes, t => Assert.Equal(21.90m, t.valor));
            Assert.All(transacoes, t => Assert.Equal("NFe", t.Origem));
            // Only the first four NSUs are checked for a CONFIRMADA line in the log; the fifth,
            // paid on the POS, is not.
            Assert.All(nsus.Take(4), nsu => Assert.Contains("CONFIRMADA NSU " + nsu, caixa.Log));
            // crédito em 2 parcelas pelos gerenciadores por arquivo; débito no POS
            Assert.Equal(new int?[] { 2, 2, 2, 2, 1 }, transacoes.Select(t => t.QtdParcelas).ToArray());
            // Operacao stores the debit payment type as its number in text, so the enum is cast to
            // int and then formatted.
            Assert.Equal(((int)daoFormasPgto.TipoFormaPagamento.CartaoDebito).ToString(), transacoes[4].Operacao);
            // The third transaction's two installments, read from TefParcel by its coo and
            // seq_parcela 1 and 2, split 21,90 into 10,95 + 10,95.
            Assert.Equal(new[] { 10.95m, 10.95m }, Enumerable.Range(1, 2).Select(p =>
                (decimal)Semear.Sql("SELECT ValParcela FROM TefParcel WHERE id_emissor = 'NFe' AND coo = @p0 AND seq_parcela = @p1", transacoes[2].coo, p)).ToArray());
            Assert.Contains("COMPROVANTE DE CREDITO", caixa.Impresso());
        }

        [Fact]
        public void PagamentoComCartao_AcimaDoLimiteRecusado_VendaContinuaAberta()
        {
            // The existing comment's 657,00 is 30 × 21,90.
            var venda = NovaVenda(30); // 657,00, acima do limite do cartão
            // Today's row count before the attempt; an equal count afterwards proves the refusal
            // wrote no TefVenda.
            int antes = daoRetaguarda.TefVenda.BuscaPorData(DateTime.Now).Count;
            string aviso = null;
            // The handler fires when a form titled "TEF" opens. It keeps the text of the first
            // child of that form's first control, which holds the refusal message, and closes the
            // form so the payment screen can return.
            using (Janelas.AoAbrir(f => f.Text == "TEF", f => { aviso = f.Controls[0].Controls[0].Text; f.Close(); }))
                Assert.Equal(DialogResult.No, PagarNaTela(venda, 13));

            Assert.Equal("TRANSACAO NEGADA - LIMITE INSUFICIENTE", aviso);
            // A refusal must leave the sale open so the operator can choose another payment.
            Assert.True(venda.IsVendaAberta);
            Assert.Equal(antes, daoRetaguarda.TefVenda.BuscaPorData(DateTime.Now).Count);
        }

        [Fact]
        public void CancelaTransacaoDoDia_EFuncaoAdministrativaNoGerenciadorEscolhido()
        {
            // Two units (43,80) paid with code 13, the third manager in the first test's mapping.
            Assert.Equal(DialogResult.Yes, PagarNaTela(NovaVenda(2), 13));
            TefVenda compra = daoRetaguarda.TefVenda.BuscaPorData(DateTime.Now).OrderBy(t => t.DtModify).Last();
            JetLojaVenda.Class.ParametrosSQL.NFCe.CscTOKEN.Valor = "CSC-TESTE"; // caixa fiscal: o gerenciador TEF é iniciado
            try
            {
                using (var principal = new TelaPrincipal())
                {
                    principal.Show();
                    // The TEF submenu is addressed by position: item 1 is the cancellation and
                    // item 0 the administrative functions. Reordering the menu would click the
                    // wrong entry.
                    var menuTef = (ToolStripMenuItem)principal.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "&TEF");

                    // Cancelar transação: a compra do dia, escolhida na lista, é cancelada no gerenciador
                    using (Janelas.AoAbrir(f => f is frmCancelaTEF, f =>
                    {
                        var grade = Campo<DataGridView>(f, "ntGrid1");
                        // Moves the private grid's current cell to the row bound to the purchase's
                        // NSU, so cmdDelete acts on that transaction.
                        grade.CurrentCell = grade.Rows.Cast<DataGridViewRow>().Single(r => ((TefVenda)r.DataBoundItem).NSU == compra.NSU).Cells[0];
                        Campo<Button>(f, "cmdDelete").PerformClick();
                        f.Close();
                    }))
                        menuTef.DropDownItems[1].PerformClick();
                    Assert.True(Transacao(compra.NSU).inativa);
                    // The cancellation takes the next NSU after the purchase, formatted to six
                    // digits. For example, purchase "000041" gives "000042".
                    Assert.Contains($"CANCELAMENTO NSU {int.Parse(compra.NSU) + 1:000000} da compra {compra.NSU} aprovado", caixa.Log);
                    Assert.Contains($"CONFIRMADA NSU {int.Parse(compra.NSU) + 1:000000}", caixa.Log);
                    Assert.Contains("COMPROVANTE DE CANCELAMENTO", caixa.Impresso());

                    // Funções administrativas: escolhido o Cliente Sitef, ele reimprime o último comprovante
                    using (Janelas.AoAbrir(f => f is frmSelectTEF, f =>
                    {
                        var grade = Campo<DataGridView>(f, "ntGrid1");
                        // Chooses the manager row whose id is 3, and Enter on the grid confirms
                        // the choice.
                        grade.CurrentCell = grade.Rows.Cast<DataGridViewRow>().Single(r => ((GerenciadorTEF.Gerenciadores)r.DataBoundItem).id == 3).Cells[0];
                        Tecla(grade, Keys.Return);
                    }))
                        menuTef.DropDownItems[0].PerformClick();
                    // Exactly one log line may end in " ADM". This proves the administrative
                    // function was sent once, to the chosen manager only.
                    Assert.Equal(new[] { @"C:\CLIENT\ ADM" }, caixa.Log.Split('\n').Select(l => l.Trim()).Where(l => l.EndsWith(" ADM")).ToArray());
                    string impresso = caixa.Impresso();
                    // Only the text after the last REIMPRESSAO is searched. The reprint must
                    // repeat the most recent receipt, which is the cancellation printed just
                    // before.
                    Assert.Contains("COMPROVANTE DE CANCELAMENTO", impresso.Substring(impresso.LastIndexOf("REIMPRESSAO")));
                    principal.Close();
                }
            }
            finally
            {
                // Cleared in finally so later tests do not run as a fiscal cashier with the TEF
                // manager started.
                JetLojaVenda.Class.ParametrosSQL.NFCe.CscTOKEN.Valor = "";
            }
        }
    }
}

namespace Enterprise.Tests
{
    /// <summary>The scale on a serial port (stubs/Balanca, a pseudo-terminal) weighs the item sold by the kilo.</summary>
    [Collection("BancoLoja")]
    public class JetLojaVendaBalancaTests
    {
        public JetLojaVendaBalancaTests(BancoDaLoja banco)
        {
        }

        [Fact]
        public void ItemPorQuilo_BalancaDeCadaProtocoloPesa_PesoVaiParaOItem()
        {
            // Registered with unit "KG" at 8,90, so selling the code asks the scale for the
            // weight.
            Assert.True(daoMercadorias.CadastrarNovaMercadoria("2000017", "TOMATE", 8.90m, "0", "KG", 0m, "00", "07020000"));
            // Each scale model is paired with the protocol name the BalancaSerial device speaks
            // and the weight it reports. The weights use three decimals so any rounding in the
            // parse would show.
            var balancas = new (Balanca.ModeloBalanca Modelo, string Protocolo, decimal Peso)[]
            {
                (Balanca.ModeloBalanca.Filizola_Pluris, "filizola-pluris", 1.250m),
                (Balanca.ModeloBalanca.Filizola_Star, "filizola-star", 0.875m),
                (Balanca.ModeloBalanca.Urano_USE_P2, "urano-p2", 2.340m),
                (Balanca.ModeloBalanca.Urano_USE_CB2, "urano-cb2", 0.505m),
                (Balanca.ModeloBalanca.Toledo_Prt2, "toledo-prt2", 3.100m),
                (Balanca.ModeloBalanca.Toledo_Prt3, "toledo-prt3", 1.005m),
            };
            try
            {
                using (TelaPrincipal principal = new TelaPrincipal())
                {
                    principal.Show();
                    foreach (var b in balancas)
                        using (var balanca = new BalancaSerial(b.Protocolo, b.Peso))
                        {
                            // Both parameters point the program at this model and at this device's
                            // port before the code is typed, because the scale form reads them
                            // when it opens.
                            JetLojaVenda.Class.ParametrosSQL.BalancaSerial.Modelo.Valor = (int)b.Modelo;
                            JetLojaVenda.Class.ParametrosSQL.BalancaSerial.Porta.Valor = balanca.Porta;
                            // o operador espera o peso aparecer e confirma a leitura
                            using (Janelas.AoAbrir(f => f is Balanca, f =>
                            {
                                // Polls the form's private "peso" field for up to 10 seconds,
                                // pumping messages so the serial reading can land. ntButton1 is
                                // clicked even if the time runs out, and a zero weight then fails
                                // the quantity assertion.
                                for (DateTime limite = DateTime.Now.AddSeconds(10); (decimal)f.GetType().GetField("peso", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f) == 0 && DateTime.Now < limite;)
                                {
                                    Application.DoEvents();
                                    Thread.Sleep(20);
                                }
                                ((Button)f.GetType().GetField("ntButton1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f)).PerformClick();
                            }))
                                JetLojaVendaFiscalTests.Digitar(principal.frmVenda.txtCodigo, "2000017");
                            // The weight read must become the item's quantity exactly, for example
                            // 1,250 for the first protocol.
                            Assert.Equal(b.Peso, principal.frmVenda.oVenda.ListaItens.Last().Qtd);
                        }
                    principal.Close();
                }
            }
            finally
            {
                // Reset in finally so later sales of kilo items do not open the scale form.
                JetLojaVenda.Class.ParametrosSQL.BalancaSerial.Modelo.Valor = (int)Balanca.ModeloBalanca.Nenhuma;
            }
        }
    }
}
