/*
 * Drives whole cash-register sales through the program's real forms and business classes, then
 * checks what ends up in the database and in the printer spool. The constructor gives each test a
 * fresh temp folder for WINSPOOL_DIR and SAT_DIRETORIO, switches the thread to pt-BR and loads the
 * store parameters, and Dispose undoes all of it. A test registers products and builds a boVenda
 * in one of two ways: directly through Venda and Pagamento, or by raising key and validation
 * events on the forms through reflection. Responder answers and records each dialog in mensagens.
 * The test then reads rows back through Entities and the printed text through Impresso.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Enterprise.Tests.BancoLoja;
using JalbeRix;
using JalbeRix.DAL;
using JetLojaVenda.Class;
using JetLojaVenda.Forms;
using Xunit;
using JalbeRix.ParametrosSQL;
using Parametros = JetLojaVenda.Class.ParametrosSQL;

namespace Enterprise.Tests
{
    /// <summary>
    /// A venda do caixa (006) de ponta a ponta, pelas janelas e classes do programa, atrás da licença, nos substitutos:
    /// banco (stubs/SqlServer), SAT (stubs/Sat), SEFAZ (stubs/Sefaz), integrador Vinco (stubs/Vinco) e spooler
    /// (stubs/Impressoras). Coleção "Impressora": corre sozinha, pois WINSPOOL_DIR, SAT_DIRETORIO, SEFAZ_SERVIDOR e a
    /// cultura são um por processo; o banco é só desta classe.
    /// </summary>
    [Collection("Impressora")]
    public class JetLojaVendaFiscalTests : IClassFixture<BancoDaLoja>, IDisposable
    {
        /// <summary>
        /// Printer name in the store parameters. Impresso reads the spool file of the same name, so
        /// the two must match.
        /// </summary>
        const string Impressora = "CAIXA-VENDA";
        /// <summary>
        /// Consumer CPF that Venda sets on each sale. The tests look for it in the saved XML, in
        /// the client row and on the printed receipt.
        /// </summary>
        const string Cpf = "12345678909";
        /// <summary>
        /// Temp folder with a random suffix. xUnit builds a new instance for each test, so each
        /// test gets its own spool and SAT folder.
        /// </summary>
        readonly string pasta = Path.Combine(Path.GetTempPath(), "vendafiscal-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the thread's
        /// culture before the switch to pt-BR. Dispose puts it back.
        /// </summary>
        readonly CultureInfo cultura = Thread.CurrentThread.CurrentCulture;

        public JetLojaVendaFiscalTests(BancoDaLoja banco)
        {
            // The folder must exist before WINSPOOL_DIR and SAT_DIRETORIO point at it. Impresso
            // later reads the printer output from here.
            Directory.CreateDirectory(pasta);
            Environment.SetEnvironmentVariable("WINSPOOL_DIR", pasta);
            Environment.SetEnvironmentVariable("SAT_DIRETORIO", pasta);
            // o caixa roda em pt-BR (Program.Main)
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = JetLojaVenda.Program.CultureInfoPtBr;

            // Loads the test store's emitter, printer and PIS/COFINS parameters. Dispose calls
            // Configurar(false) to blank them again.
            Configurar(true);
        }

        /// <summary>A loja e o caixa dos testes, ou os valores padrão dos parâmetros</summary>
        static void Configurar(bool loja)
        {
            // Twelve emitter values, in the order the assignments below read them. The blank
            // branch needs the Select because new string[12] holds nulls; it turns them into
            // twelve empty strings, so every index below stays valid.
            string[] emitente = loja ? new[] { "11222333000181", "111111111111", "EMPRESA TESTE LTDA", "LOJA TESTE", "RUA DAS FLORES", "100", "CENTRO", "4314902", "PORTO ALEGRE", "RS", "90010000", "5133334444" }
                : new string[12].Select(v => "").ToArray();
            JalbeRix.ParametrosSQL.Emitente.Cnpj.Valor = emitente[0];
            JalbeRix.ParametrosSQL.Emitente.IE.Valor = emitente[1];
            JalbeRix.ParametrosSQL.Emitente.Razao.Valor = emitente[2];
            JalbeRix.ParametrosSQL.Emitente.Fantasia.Valor = emitente[3];
            JalbeRix.ParametrosSQL.Emitente.Endereco.Valor = emitente[4];
            JalbeRix.ParametrosSQL.Emitente.Numero.Valor = emitente[5];
            JalbeRix.ParametrosSQL.Emitente.Bairro.Valor = emitente[6];
            JalbeRix.ParametrosSQL.Emitente.Cod_IBGE.Valor = emitente[7];
            JalbeRix.ParametrosSQL.Emitente.Municipio.Valor = emitente[8];
            JalbeRix.ParametrosSQL.Emitente.UF.Valor = emitente[9];
            JalbeRix.ParametrosSQL.Emitente.CEP.Valor = emitente[10];
            JalbeRix.ParametrosSQL.Emitente.Telefone.Valor = emitente[11];
            // The printer make stays set in both modes; only the printer name depends on loja.
            Parametros.Impressora.Fabricante.Valor = "EPSON";
            Parametros.Impressora.NomeImpressora.Valor = loja ? Impressora : "";
            // Reset to 0. The SAT and integrator tests set it to their own document model before
            // selling.
            Parametros.Impressora.SelectedCFe.Valor = 0;
            Parametros.SAT.ModoGrafico.Valor = false;
            Parametros.SAT.CodigoAtivacao.Valor = "";
            Parametros.NFCe.CscTOKEN.Valor = "";
            Parametros.NFCe.Vinco_URLBaseWebService.Valor = "";
            Parametros.NFCe.ContingenciaLastTry.Valor = ""; // a última tentativa da tela das pendentes
            Parametros.Producao.NomeImpressora.Valor = "";
            // The tip test raises this to 10 and then expects a tip of 3.04 on a 30.35 sale.
            JalbeRix.ParametrosSQL.Gorjeta.Taxa.Valor = -1;
            // These parameters are private static fields of boVenda, so they are reached through
            // ParametroDaVenda. The scale layout stays blank unless the scale-label test sets one.
            ParametroDaVenda<ParametroSQL_string>("LayOutBalanca").Valor = "";
            ParametroDaVenda<ParametroSQL_string>("CstPis").Valor = loja ? "01" : "";
            ParametroDaVenda<ParametroSQL_decimal>("AliquotaPis").Valor = loja ? 1.65m : 0;
            ParametroDaVenda<ParametroSQL_string>("CstCofins").Valor = loja ? "01" : "";
            ParametroDaVenda<ParametroSQL_decimal>("AliquotaCofins").Valor = loja ? 7.6m : 0;
        }

        /// <summary>
        /// Undoes the constructor and whatever the tests changed. Deleting the folder ignores
        /// IOException, so a spool file still held open does not fail the test.
        /// </summary>
        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = cultura;
            // The discount test raises Poder to 9. Resetting it keeps that access level from
            // leaking into later tests.
            NtClass.Login.Poder = 0;
            Configurar(false); // os parâmetros ficam na memória (ParametroSQL) para os testes seguintes, de outros bancos
            File.Delete(@"c:\ntdir\numeracaoNfce.txt"); // número de NFC-e reservado neste banco
            Environment.SetEnvironmentVariable("WINSPOOL_DIR", null);
            Environment.SetEnvironmentVariable("SAT_DIRETORIO", null);
            try { Directory.Delete(pasta, true); } catch (IOException) { }
        }

        /// <summary>Os parâmetros que a boVenda lê (ECF.*) são campos privados dela</summary>
        static T ParametroDaVenda<T>(string campo) =>
            (T)typeof(boVenda).GetField(campo, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

        /// <summary>
        /// Text of each dialog Responder answered, plus exceptions collected in the discount test.
        /// Several tests assert on its exact count or content and use it as the failure message.
        /// </summary>
        readonly List<string> mensagens = new List<string>();

        /// <summary>
        /// Responde as caixas de mensagem (MessageBox, que no Mono é um Form, e Message_Box) e guarda os textos
        /// </summary>
        IDisposable Responder(Func<string, DialogResult> resposta)
        {
            // Matches either Mono's message box form by type name or a plain Form that has an
            // AcceptButton. Setting DialogResult on a modal form ends its loop, so the call that
            // opened the dialog gets the chosen answer.
            return Janelas.AoAbrir(f => f.GetType().Name == "MessageBoxForm" || (f.GetType() == typeof(Form) && f.AcceptButton != null), f =>
            {
                FieldInfo texto = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                // Mono's form keeps its text in the private field msgbox_text. For the plain Form,
                // the text is taken from the first child of the first control, so a change in that
                // dialog's layout breaks this lookup.
                string mensagem = texto != null ? (string)texto.GetValue(f) : f.Controls[0].Controls[0].Text;
                mensagens.Add(mensagem);
                f.DialogResult = resposta(mensagem);
            });
        }

        /// <summary>
        /// Searches the whole control tree by name and takes the first hit. A name that is not
        /// found throws IndexOutOfRangeException rather than returning null.
        /// </summary>
        static T Campo<T>(Control tela, string nome) where T : Control => (T)tela.Controls.Find(nome, true)[0];

        /// <summary>O evento que o WinForms levantaria no controle (OnKeyDown, OnValidating, ...)</summary>
        static void Evento(Control controle, string metodo, EventArgs e)
        {
            // Finds the protected method on Control whose parameter is the exact runtime type of
            // e, so a KeyEventArgs reaches OnKeyDown(KeyEventArgs). MethodInfo.Invoke dispatches
            // virtually, so overrides in the program's controls run too.
            typeof(Control).GetMethod(metodo, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(controle, new object[] { e });
        }

        internal static void Digitar(TextBox campo, string texto)
        {
            // Text plus Enter imitates a scan or a typed entry. DoEvents then runs the messages
            // queued by the handler before the test checks the outcome.
            campo.Text = texto;
            Evento(campo, "OnKeyDown", new KeyEventArgs(Keys.Return));
            Application.DoEvents();
        }

        /// <summary>Um pagamento na tela como o operador o digita: código da forma, Enter no valor</summary>
        static void Pagar(TelaPagamento tela, string forma, string valor)
        {
            // Validates the payment-code box before typing the value, in the same order the
            // operator's Tab and Enter produce.
            var codigo = Campo<TextBox>(tela, "txtCodigoMeioPagamento");
            codigo.Text = forma;
            Evento(codigo, "OnValidating", new CancelEventArgs());
            Digitar(Campo<TextBox>(tela, "txtValorPago"), valor);
        }

        /// <summary>
        /// Depth-first search. A Button child is matched by its exact text, and any other child
        /// that has children is searched recursively. It returns null when no button matches, and
        /// PerformClick on that null then throws.
        /// </summary>
        static Button Botao(Control tela, string texto) =>
            tela.Controls.Cast<Control>().Select(c => c as Button ?? (c.HasChildren ? Botao(c, texto) : null)).FirstOrDefault(b => b != null && b.Text == texto);

        /// <summary>Uma venda como a TelaPagamento a fecha: itens, o cliente, pagamentos; FinalizarVenda no modelo escolhido</summary>
        static boVenda Venda(params (string codigo, decimal qtd)[] itens)
        {
            // Each item goes through VenderItem, and the assertion stops the test at the first
            // item refused. The CPF is set last, so every sale carries a consumer document.
            var venda = new boVenda();
            foreach (var (codigo, qtd) in itens)
                Assert.True(venda.VenderItem(new boVenda.ItemVenda(venda, codigo, qtd, true, false)));
            venda.oDadosCliente.CpfCnpj = Cpf;
            return venda;
        }

        static void Pagamento(boVenda venda, int forma, decimal valor)
        {
            // Adds the payment straight to the sale, without TelaPagamento. A sale can take
            // several payments; the tip test adds 20 and then 13.39 to reach its 33.39 total.
            var pagamento = new boVenda.ItemPagamento();
            Assert.True(pagamento.CarregarItemPagamento(forma));
            pagamento.ValorPago = valor;
            Assert.True(venda.AdicionarPagamento(pagamento, true));
        }

        static void CadastrarMercadorias()
        {
            // The two products most tests use, priced 21.90 and 8.45. One of each totals 30.35,
            // and two of the second total 16.90.
            Assert.True(daoMercadorias.CadastrarNovaMercadoria("7896000000017", "ARROZ TIPO 1 5KG", 21.90m, "0", "UN", 18m, "00", "10063021"));
            Assert.True(daoMercadorias.CadastrarNovaMercadoria("7896000000024", "FEIJAO CARIOCA 1KG", 8.45m, "0", "UN", 18m, "00", "07133399"));
        }

        /// <summary>Os 44 dígitos da chave de acesso em grupos de 4, como os extratos e DANFEs a imprimem</summary>
        static string EmGrupos(string chave)
        {
            // Keeps the last 44 characters, which drops a prefix such as CFe from SAT keys. A
            // 47-character CFe key loses its first 3 characters before the 11 groups of 4 are
            // joined with spaces.
            chave = chave.Substring(chave.Length - 44);
            return string.Join(" ", Enumerable.Range(0, 11).Select(i => chave.Substring(i * 4, 4)));
        }

        /// <summary>
        /// Reads the .prn file named after the printer under the current WINSPOOL_DIR, decoded as
        /// code page 850. Impresso() gives the cash-register printer; Impresso("COZINHA") gives the
        /// production printer.
        /// </summary>
        static string Impresso(string impressora = Impressora) => File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("WINSPOOL_DIR"), impressora + ".prn"), System.Text.Encoding.GetEncoding(850));


        [Fact]
        public void VendaComDesconto_DentroDoLimiteDoVendedorEAlemDele()
        {
            // Seller 7 may give up to 10%. The access entry and Poder 9 are what let a Yes to the
            // rice prompt keep a discount above that limit.
            Assert.True(daoMercadorias.CadastrarNovaMercadoria("7896000000017", "ARROZ TIPO 1 5KG", 21.90m, "0", "UN", 18m, "00", "10063021"));
            Assert.True(daoMercadorias.CadastrarNovaMercadoria("7896000000024", "FEIJAO CARIOCA 1KG", 8.45m, "0", "UN", 18m, "00", "07133399"));
            Semear.Gravar(new Funcionario { Id_Funcionario = 7, Nome_Funcionario = "ANA", Max_Desconto = 10, DtModify = DateTime.Now });
            NtClass.Login.DefinirNivelAcesso("MOVIMENT-VENDA-DESC_MAIOR_PERM", "", "5", "");
            NtClass.Login.Poder = 9;
            var venda = new boVenda();

            // Answers Yes only to prompts that name ARROZ. The over-limit discount on the rice is
            // therefore authorized, while the one on the feijão is refused.
            using (Responder(m => m.Contains("ARROZ") ? DialogResult.Yes : DialogResult.No))
            using (var tela = new TelaVendaComDesconto(venda, "7"))
            {
                tela.Show();
                Application.DoEvents();
                // Each round scans the code, types the discount and validates it, then presses
                // Enter on the subtotal box. Focus moves first, as the operator's keystrokes would
                // move it, because the events are raised by hand.
                foreach (var (codigo, desconto) in new[] { ("7896000000017", "2,00"), ("7896000000024", "2,00"), ("7896000000017", "5,00") })
                {
                    Digitar(Campo<TextBox>(tela, "txtDigitacao"), codigo);
                    var campo = Campo<TextBox>(tela, "txtDesconto");
                    campo.Focus();
                    campo.Text = desconto;
                    Evento(campo, "OnValidating", new CancelEventArgs());
                    Campo<TextBox>(tela, "txtSubTotal").Focus();
                    Evento(Campo<TextBox>(tela, "txtSubTotal"), "OnKeyDown", new KeyEventArgs(Keys.Return));
                }
                ThreadExceptionEventHandler erro = (o, e) => mensagens.Add(e.Exception.Message); // como Program.Main ("Erro na aplicação")
                Application.ThreadException += erro;
                Botao(tela, "Cancelar Operação").PerformClick(); // fecha a tela, validando cada campo; os itens vendidos ficam
                Application.ThreadException -= erro;
                // The form must have closed. If it did not, the collected texts and exceptions
                // become the failure message.
                Assert.False(tela.Visible, string.Join("\n", mensagens));
            }

            // 9,1% passa; 23,7% sem autorização fica em 10% - 0,03; 22,8% autorizado fica
            Assert.Equal(new[] { 2m, 0.84m, 5m }, venda.ListaItens.Select(i => i.Desconto).ToArray());
            // All three rows carry seller 7, the id handed to TelaVendaComDesconto.
            Assert.Equal(new[] { 7, 7, 7 }, venda.ListaItens.Select(i => i.Vendedor.Id_Funcionario).ToArray());
            // Exactly two dialogs are expected, and the seller's 10% limit warning comes first.
            Assert.Equal(2, mensagens.Count);
            Assert.StartsWith("Desconto máximo permitido para esse vendedor é de 10", mensagens[0]);
        }

        [Fact]
        public void VendaNfce_AutorizadaNaSefazEComOServicoForaEmContingencia()
        {
            CadastrarMercadorias();
            // The certificate name, token id and CSC are what the NFC-e emission uses to sign and
            // to build the QR code.
            Parametros.NFCe.NomeCertificado.Valor = CertificadoTeste.Nome;
            Parametros.NFCe.IdToken.Valor = "000001";
            Parametros.NFCe.CscTOKEN.Valor = "0123456789ABCDEF0123456789ABCDEF";
            // o esquema que o ntNFCe nomeia com "\" (no Mono, um arquivo com esse nome na pasta atual)
            File.Copy(Path.Combine("Schemas", "NFe", "nfe_v3.10.xsd"), @"Schemas\NFe\nfe_v3.10.xsd", true);
            File.Delete(@"c:\ntdir\numeracaoNfce.txt"); // número reservado por outra execução, de outro banco

            // Baseline for pending documents. The authorized sale must not add one, and the
            // contingency sale must add exactly one.
            int pendentes = daoNFe.SelecionarNFesPendentes().Count;
            int ultima = Convert.ToInt32(Semear.Sql("SELECT ISNULL(MAX(id_Venda), 0) FROM Vendas")); // o banco é de todos os testes da classe
            // o certificado entra no repositório do usuário só durante a emissão (o repositório é de todos os processos)
            using (new CertificadoTeste())
            {
                // The SEFAZ server is disposed at the end of this block, which is why the next
                // sale finds nothing listening.
                using (new Sefaz.ServidorSefaz())
                using (Responder(m => DialogResult.OK))
                {
                    var venda = Venda(("7896000000017", 1), ("7896000000024", 1));
                    Pagamento(venda, 1, 50m);
                    Assert.True(venda.FinalizarVenda(CodigoModeloDocumento.NFCe), string.Join("\n", mensagens));
                    Assert.Equal(pendentes, daoNFe.SelecionarNFesPendentes().Count);
                }
                Assert.Empty(mensagens);

                // o serviço fora: a venda entra em contingência off-line com a justificativa que o operador dá
                Thread.Sleep(1000); // o lote (CriarLoteNfe) tem o segundo da emissão no nome
                // Nothing listens on port 1 of the loopback address, so transmission fails. The
                // handler below fills in the justification form and confirms it.
                Environment.SetEnvironmentVariable("SEFAZ_SERVIDOR", "http://127.0.0.1:1");
                using (Responder(m => DialogResult.OK))
                using (Janelas.AoAbrir(f => f is NfeJustificativaContingencia, f =>
                {
                    f.Controls.OfType<TextBox>().First().Text = "SEFAZ FORA DO AR NO MOMENTO";
                    Botao(f, "Entrar em contingência").PerformClick();
                }))
                {
                    var venda = Venda(("7896000000024", 2));
                    Pagamento(venda, 1, 20m);
                    Assert.True(venda.FinalizarVenda(CodigoModeloDocumento.NFCe), string.Join("\n", mensagens));
                    // FinalizarVenda still returns true. Exactly one pending sale must have
                    // cod_sit -100.
                    Assert.Single(daoNFe.SelecionarNFesPendentes(), v => v.cod_sit == -100);
                }
                // Cleared before the server is started again for the pending screen.
                Environment.SetEnvironmentVariable("SEFAZ_SERVIDOR", null);
                Assert.Equal(JetLojaVenda.Program.CultureInfoPtBr, Thread.CurrentThread.CurrentCulture); // depois dos DANFEs

                // a SEFAZ de volta: a tela das pendentes (Ctrl+N) envia a NFC-e de contingência pelo emissor da venda
                using (new Sefaz.ServidorSefaz())
                using (Janelas.AoAbrir(f => f is NFePendente, f =>
                {
                    // With the server back, Atualizar sends the pending contingency NFC-e. Closing
                    // the form afterwards lets ShowAsDialog return.
                    Campo<Button>(f, "btnAtualizar").PerformClick();
                    f.Close();
                }))
                    NFePendente.ShowAsDialog(NFePendente.modoVerificacao.Forçado);
            }

            using (var db = new Entities(JetLojaSQL.StringConnection()))
            {
                // Both sales of this test, ordered by number: first the one authorized directly,
                // then the one sent from the pending screen. Both must end with cod_sit 100 and a
                // 15-digit protocol.
                var nfces = db.Vendas.Include("VendaItens").Include("VendaPag").Include("VendaCliente").Where(v => v.id_Venda > ultima && v.Modelo == "65" && (v.cod_sit == 100 || v.cod_sit == -100)).OrderBy(v => v.Numero).ToList();
                Assert.Equal(new int?[] { 100, 100 }, nfces.Select(v => v.cod_sit).ToArray());
                Assert.All(nfces, v => Assert.Matches("^[0-9]{15}$", v.ProtocoloAutorizacao));
                Assert.Contains("<nProt>" + nfces[0].ProtocoloAutorizacao + "</nProt>", nfces[0].Xml_Autorizacao);
                // 21.90 + 8.45 = 30.35. It appears in the stored XML as a query parameter followed
                // by &.
                Assert.Contains("vNF=30.35&", nfces[0].NFe_XML);
                Assert.Equal(new[] { 2, 1 }, nfces.Select(v => v.VendaItens.Count).ToArray());
                // The 50.00 payment and the change, 50 - 30.35 = 19.65, which is stored as a
                // negative payment.
                Assert.Equal(new[] { 50m, -19.65m }, nfces[0].VendaPag.Select(p => p.Valor).ToArray());
                Assert.Equal(Cpf, nfces[0].VendaCliente.cpf_cnpj);
                Assert.Contains("<tpEmis>9</tpEmis>", nfces[1].NFe_XML);
                Assert.Contains("SEFAZ FORA DO AR", nfces[1].NFe_XML);
                // os dois DANFEs, o segundo em contingência
                string[] danfes = Impresso().Split(new[] { "CONSUMIDOR" }, StringSplitOptions.None);
                Assert.Contains(EmGrupos(nfces[0].CHV_NFE), danfes[0]);
                Assert.Contains("CPF: " + Cpf, danfes[1]);
                Assert.Contains("EMITIDA EM CONTING", danfes[1]);
                Assert.Contains(EmGrupos(nfces[1].CHV_NFE), danfes[1]);
            }
        }

        [Fact]
        public void ControleInterno55_PagamentoCurtoCreditoDaLojaGorjetaEProducao()
        {
            CadastrarMercadorias();
            // The tip is sold as product 999 at price 0, named through Gorjeta.Codigo. A rate of
            // 10 gives 30.35 × 10% = 3.035, expected as 3.04, for a total of 33.39.
            Assert.True(daoMercadorias.CadastrarNovaMercadoria("999", "GORJETA", 0m, "0", "UN", 0m, "40", "00"));
            // Client with the sale's CPF and a 10.00 credit limit, low enough to refuse the 13.39
            // debt below.
            var cliente = Semear.Gravar(new Cliente { Cpf_Cnpj = Cpf, Nome_Razao = "JOSE DA SILVA", Fisica_Juridica = 1, Limite_Credito = 10, DtModify = DateTime.Now });
            JalbeRix.ParametrosSQL.Gorjeta.Taxa.Valor = 10;
            JalbeRix.ParametrosSQL.Gorjeta.Codigo.Valor = "999";
            // Debt text template. <<VALORDIVIDA>> becomes the amount in pt-BR format, and the
            // printout must read 13,39.
            ParametroDaVenda<ParametroSQL_string>("TextoDivida").Valor = "RECONHECO A DIVIDA DE R$ <<VALORDIVIDA>>";
            // Production printer with one copy. Its spool file is read with Impresso("COZINHA").
            Parametros.Producao.NomeImpressora.Valor = "COZINHA";
            Parametros.Producao.Fabricante.Valor = "EPSON";
            Parametros.Producao.QtdVias.Valor = 1;

            var venda = Venda(("7896000000017", 1), ("7896000000024", 1));
            Assert.Equal(3.04m, venda.gorjeta.Valor);
            Assert.Equal(33.39m, venda.Total);
            using (Responder(m => DialogResult.OK))
            {
                Pagamento(venda, 1, 20m);
                Assert.False(venda.FinalizarVenda(CodigoModeloDocumento.NFe));   // pago menos que o total
                // Form 5 carries the remaining 13.39, and VendaPag later shows it as Divida.
                // Together, 20 + 13.39 = 33.39 covers the total.
                Pagamento(venda, 5, 13.39m);
                Assert.False(venda.FinalizarVenda(CodigoModeloDocumento.NFe));   // a dívida passa do limite de crédito
                // With the limit raised to 50, the same sale finishes with both payments kept.
                Semear.Sql("UPDATE Cliente SET Limite_Credito = 50 WHERE Id_Cliente = @p0", cliente.Id_Cliente);
                Assert.True(venda.FinalizarVenda(CodigoModeloDocumento.NFe));
            }
            // Each refused attempt leaves exactly one dialog text, in this order.
            Assert.Equal(new[] { "Valor pago insuficiente", "Valor total que ficará à pagar supera o Limite de Crédito" }, mensagens);

            using (var db = new Entities(JetLojaSQL.StringConnection()))
            {
                Vendas pedido = db.Vendas.Include("VendaItens").Include("VendaPag").Include("VendaCliente").Single(v => v.Modelo == "55");
                // The test expects the model 55 internal-control record to have cod_sit -1.
                Assert.Equal(-1, pedido.cod_sit);
                Assert.Equal(33.39m, pedido.TotalLiquido);
                Assert.Equal(new[] { "7896000000017", "7896000000024", "999" }, pedido.VendaItens.OrderBy(i => i.seq_item).Select(i => i.codbar.Trim()).ToArray());
                Assert.Equal(3.04m, pedido.VendaItens.Single(i => i.codbar.Trim() == "999").SubTotal);
                // Ordered by form code: form 1 is not debt, form 5 is.
                Assert.Equal(new[] { false, true }, pedido.VendaPag.OrderBy(p => p.CodForma).Select(p => p.Divida).ToArray());
                Assert.Equal(Cpf, pedido.VendaCliente.cpf_cnpj);
                // The client's open debt equals the form-5 payment.
                Assert.Equal(13.39m, daoClientes.DividaAtiva(cliente.Id_Cliente));
                // id_Venda is padded to 9 digits, and the kitchen ticket shows only the last 3 of
                // them.
                string numero = pedido.id_Venda.ToString("000000000");
                Assert.Contains("CONTROLE INTERNO", Impresso());
                Assert.Contains("GORJETA", Impresso());
                Assert.Contains("RECONHECO A DIVIDA DE R$ 13,39", Impresso());
                Assert.Contains("PEDIDO: " + numero.Substring(6), Impresso("COZINHA"));
                Assert.Contains("7896000000024-FEIJAO CARIOCA 1KG", Impresso("COZINHA"));
            }
        }

        /// <summary>
        /// SAT activation and software-house settings shared by both SAT tests. The integrator URL
        /// is a loopback address in one test and empty in the screen test.
        /// </summary>
        static void ConfigurarSat(string vincoUrl)
        {
            Parametros.SAT.CodigoAtivacao.Valor = "12345678";
            Parametros.SAT.Fabricante.Valor = 0;
            Parametros.SAT.CNPJ_SofwareHouse.Valor = "16716114000172";
            Parametros.SAT.AssinaturaAC.Valor = "SGR-SAT SISTEMA DE GESTAO E RETAGUARDA DO SAT";
            Parametros.SAT.VersaoDadosAC.Valor = "0.07";
            Parametros.NFCe.Vinco_URLBaseWebService.Valor = vincoUrl;
        }

        [Fact]
        public void VendaSatPeloIntegradorVinco_CupomDoSatGravado()
        {
            CadastrarMercadorias();
            // Nothing listens at the portal URL, yet the sale is still expected to finish through
            // the integrator that the open sale starts.
            ConfigurarSat("http://127.0.0.1:1/iContNFe");
            Parametros.Impressora.SelectedCFe.Valor = (int)CodigoModeloDocumento.SAT;
            var venda = Venda(("7896000000017", 2), ("7896000000024", 1));
            // o emissor da venda aberta inicia o integrador em segundo plano; o caixa segue quando ele está pronto
            Assert.True(SpinWait.SpinUntil(() => JetLojaVenda.Class.CFe.ntSat_Vinco.vincoSAT != null, 30000));
            // 2 × 21.90 + 8.45 = 52.25, and adding 10% gives 57.475. The XML must show vCFe 57.47
            // and change of 60 - 57.47 = 2.53.
            venda.AcrescimoPorcentagem = 10;
            venda.ListaItens[0].ISS = new boVenda.Imposto { Aliquota = 5m }; // o serviço com ISS, como a importação do orçamento o traz
            Pagamento(venda, 1, 60m);
            using (Responder(m => DialogResult.OK))
                Assert.True(venda.FinalizarVenda(CodigoModeloDocumento.SAT), string.Join("\n", mensagens));

            using (var db = new Entities(JetLojaSQL.StringConnection()))
            {
                SAT_Pedido pedido = db.SAT_Pedido.Include("SAT_Item").Include("SAT_Pag").Include("SAT_Cliente").OrderByDescending(p => p.id_SAT).First();
                Assert.Matches("^CFe[0-9]{44}$", pedido.CHV_SAT);
                Assert.Contains("Id=\"" + pedido.CHV_SAT + "\"", pedido.SAT_XML);
                Assert.Contains("<CPF>" + Cpf + "</CPF>", pedido.SAT_XML);
                Assert.Contains("<vCFe>57.47</vCFe>", pedido.SAT_XML);
                Assert.Contains("<vTroco>2.53</vTroco>", pedido.SAT_XML);
                // The Substring offsets count the 3-character CFe prefix. The coupon number and
                // the SAT serial must equal the key digits at those positions.
                Assert.Equal(pedido.CHV_SAT.Substring(34, 6), pedido.NUM_CFE.PadLeft(6, '0'));
                Assert.Equal(pedido.CHV_SAT.Substring(25, 9), pedido.NR_SAT); // o número de série do SAT
                // Payments sorted by value: the change as a negative entry, then the 60.00.
                Assert.Equal(new[] { -2.53m, 60m }, pedido.SAT_Pag.Select(p => p.Valor).OrderBy(v => v).ToArray());
                Assert.Equal(2, pedido.SAT_Item.Count);
                Assert.Equal(2.19m, pedido.SAT_Item.Single(i => i.ISS_Aliq == 5m).ISS_Valor); // 5% de 43,80
            }
        }

        [Fact]
        public void VendaNfcePeloIntegradorVinco_AutorizadaNaSefazEComOServicoForaFicaPendente()
        {
            CadastrarMercadorias();
            // One NCM_NBS row for each of the two product NCMs, with fixed national and state
            // rates.
            foreach (string ncm in new[] { "10063021", "07133399" })
                Semear.Sql("INSERT INTO NCM_NBS (id_ncm_nbs, id_ncmex, id_tabela, Descricao, NacionalFederal, Estadual) VALUES (@p0, '', 0, 'NCM', 4.2, 12)", ncm);
            Semear.Sql("UPDATE Mercadoria SET pFCP = 0"); // sem fundo de combate à pobreza
            Parametros.NFCe.CscTOKEN.Valor = "0123456789ABCDEF0123456789ABCDEF";
            Parametros.NFCe.Vinco_URLBaseWebService.Valor = "http://127.0.0.1:1/iContNFe"; // o portal do iContNFe (fora do ar: a emissão não passa por ele)
            Parametros.Impressora.SelectedCFe.Valor = (int)CodigoModeloDocumento.NFCe;
            // Removes the NFC-e number a previous run reserved, as the other NFC-e test also does.
            File.Delete(@"c:\ntdir\numeracaoNfce.txt");
            // o integrador assina com o certificado do emitente, no repositório do usuário só durante a emissão
            using (new CertificadoTeste())
            {
                using (new Sefaz.ServidorSefaz())
                using (Responder(m => DialogResult.OK))
                {
                    var venda = Venda(("7896000000017", 1), ("7896000000024", 1));
                    // Waits up to 30 s for the integrator that the open sale starts. The payment
                    // is added only after the integrator exists.
                    Assert.True(SpinWait.SpinUntil(() => JetLojaVenda.VincoNFCe.integrator != null, 30000));
                    Pagamento(venda, 1, 50m);
                    Assert.True(venda.FinalizarVenda(CodigoModeloDocumento.NFCe), string.Join("\n", mensagens));
                }

                // a SEFAZ fora do ar; o operador não tenta de novo: a venda fica gravada como não enviada, na lista das pendentes
                Environment.SetEnvironmentVariable("SEFAZ_SERVIDOR", "http://127.0.0.1:1");
                // Answers No to the retry prompt and Yes to everything else. The sale is therefore
                // not resent, and FinalizarVenda returns false.
                using (Responder(m => m.Contains("tentar emitir novamente") ? DialogResult.No : DialogResult.Yes))
                {
                    var venda = Venda(("7896000000024", 2));
                    Pagamento(venda, 1, 20m);
                    Assert.False(venda.FinalizarVenda(CodigoModeloDocumento.NFCe));
                }
                Environment.SetEnvironmentVariable("SEFAZ_SERVIDOR", null);
            }
            Assert.Contains("Deseja tentar emitir novamente", mensagens);

            // Exactly one pending sale has cod_sit -101: the second sale, 2 × 8.45 = 16.90.
            Vendas pendente = daoNFe.SelecionarNFesPendentes().Single(v => v.cod_sit == -101);
            Assert.Equal(16.90m, pendente.TotalLiquido);
            using (var db = new Entities(JetLojaSQL.StringConnection()))
            {
                // The newest authorized model 65 sale, which is the first sale of this test.
                Vendas nfce = db.Vendas.Include("VendaItens").Include("VendaPag").Include("VendaCliente").Where(v => v.Modelo == "65" && v.cod_sit == 100).OrderByDescending(v => v.id_Venda).First();
                Assert.Matches("^[0-9]{44}$", nfce.CHV_NFE);
                Assert.Matches("^[0-9]{15}$", nfce.ProtocoloAutorizacao);
                Assert.Contains("<nProt>" + nfce.ProtocoloAutorizacao + "</nProt>", nfce.Xml_Autorizacao);
                Assert.Contains("Id=\"NFe" + nfce.CHV_NFE + "\"", nfce.Xml_Autorizacao);
                Assert.Equal(30.35m, nfce.TotalLiquido);
                Assert.Equal(new[] { "7896000000017", "7896000000024" }, nfce.VendaItens.OrderBy(i => i.seq_item).Select(i => i.codbar.Trim()).ToArray());
                Assert.Equal(50m, nfce.VendaPag.Max(p => p.Valor));
                Assert.Equal(Cpf, nfce.VendaCliente.cpf_cnpj);
            }
        }

        [Fact]
        public void VendaSat_PelaTela_ItensPagamentosCupomGravadoEImpresso()
        {
            Assert.True(daoMercadorias.CadastrarNovaMercadoria("7896000000017", "ARROZ TIPO 1 5KG", 21.90m, "0", "UN", 18m, "00", "10063021"));
            Assert.True(daoMercadorias.CadastrarNovaMercadoria("456", "BISCOITO", 4.50m, "0", "UN", 18m, "00", "19053100"));
            Assert.True(daoMercadorias.CadastrarNovaMercadoria("123", "PICANHA", 59.90m, "0", "KG", 18m, "00", "02013000"));
            // Layout: a leading 2, five code digits, six value digits and a final digit. The label
            // 2001230017970 therefore gives code 00123 and value 001797, read as 17.97, which is
            // 17.97 / 59.90 = 0.3 kg of product 123.
            ParametroDaVenda<ParametroSQL_string>("LayOutBalanca").Valor = "2CCCCCVVVVVVD";
            ConfigurarSat("");
            Parametros.Impressora.SelectedCFe.Valor = (int)CodigoModeloDocumento.SAT;

            using (Responder(m => DialogResult.OK))
            using (var principal = new TelaPrincipal())
            using (Janelas.AoAbrir(f => f is BuscaCliente, f =>
            {
                // Fills in the client search with the CPF, validates the field and confirms,
                // whenever the sale opens that form.
                Campo<TextBox>(f, "txtCpfCnpj").Text = Cpf;
                Evento(Campo<TextBox>(f, "txtCpfCnpj"), "OnValidating", new CancelEventArgs());
                Campo<Button>(f, "cmdConfirmar").PerformClick();
            }))
            {
                principal.Show();
                TelaVenda venda = principal.frmVenda;
                Digitar(venda.txtCodigo, "2*7896000000017"); // código de barras, quantidade 2
                Digitar(venda.txtCodigo, "456");             // código interno
                Digitar(venda.txtCodigo, "2001230017970");   // etiqueta da balança: código 123, R$ 17,97
                // Quantities 2, 1 and 0.3 give 43.80 + 4.50 + 17.97 = 66.27.
                Assert.Equal(new[] { 2m, 1m, 0.3m }, venda.oVenda.ListaItens.Select(i => i.Qtd).ToArray());
                Assert.Equal(66.27m, venda.oVenda.Total);

                // Shown non-modally on the same boVenda, so everything done on this form changes
                // venda.oVenda.
                var tela = new TelaPagamento { oVenda = venda.oVenda };
                tela.Show();
                Application.DoEvents();
                Evento(tela, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Left)); // acréscimo/desconto em %
                var acrescimo = Campo<TextBox>(tela, "txtAcrescimo");
                acrescimo.Text = "10";
                Evento(acrescimo, "OnValidating", new CancelEventArgs());
                // 66.27 plus 10% is 72.897, expected as 72.90.
                Assert.Equal(72.90m, venda.oVenda.Total);
                // Form 03 for 30.00, then form 01 for 50.00. The total of 80.00 - 72.90 gives 7.10
                // change.
                Pagar(tela, "03", "30,00");
                Pagar(tela, "01", "50,00");
                Assert.Equal("7,10", Campo<TextBox>(tela, "txtTroco").Text);
                // Closing the receipt finalizes the sale. The asserts then require
                // DialogResult.Yes, a closed sale and a disposed form.
                Campo<Button>(tela, "cmdFecharCupom").PerformClick();
                Application.DoEvents();
                Assert.Equal(DialogResult.Yes, tela.DialogResult);
                Assert.False(venda.oVenda.IsVendaAberta);
                Assert.True(tela.IsDisposed); // fechada e descartada: a grade dela largou a lista de pagamentos

                // a segunda venda, na mesma lista de pagamentos: Del na linha do pagamento o tira da lista e da grade
                Digitar(venda.txtCodigo, "456");
                using (var segunda = new TelaPagamento { oVenda = venda.oVenda })
                {
                    segunda.Show();
                    Application.DoEvents();
                    Pagar(segunda, "01", "2,00");
                    var grade = Campo<DataGridView>(segunda, "ntGrid1");
                    Assert.Equal(1, grade.Rows.Count);
                    // Delete goes to the grid with its only payment row current. Both the sale's
                    // payment list and the grid must end up empty.
                    grade.CurrentCell = grade.Rows[0].Cells[0];
                    Evento(grade, "OnKeyDown", new KeyEventArgs(Keys.Delete));
                    Assert.Empty(venda.oVenda.ListaPagamentos);
                    Assert.Equal(0, grade.Rows.Count);
                }
            }

            using (var db = new Entities(JetLojaSQL.StringConnection()))
            {
                // The newest SAT record belongs to the first sale, because the second sale is
                // never closed.
                SAT_Pedido pedido = db.SAT_Pedido.Include("SAT_Item").Include("SAT_Pag").Include("SAT_Cliente").OrderByDescending(p => p.id_SAT).First();
                Assert.Matches("^CFe[0-9]{44}$", pedido.CHV_SAT);
                Assert.Contains("Id=\"" + pedido.CHV_SAT + "\"", pedido.SAT_XML);
                Assert.Contains("<CPF>" + Cpf + "</CPF>", pedido.SAT_XML);
                Assert.Equal(72.90m, pedido.Total_Liquido);
                Assert.Equal(new[] { "7896000000017", "456", "123" }, pedido.SAT_Item.OrderBy(i => i.seq_item).Select(i => i.codbar.Trim()).ToArray());
                // The change of -7.10 and the two payments, sorted by value.
                Assert.Equal(new[] { -7.10m, 30m, 50m }, pedido.SAT_Pag.Select(p => p.Valor).OrderBy(v => v).ToArray());
                Assert.Equal(Cpf, pedido.SAT_Cliente.cpf_cnpj);
                // The printed extract must hold the 44 key digits in groups of four.
                Assert.Contains(EmGrupos(pedido.CHV_SAT), Impresso());
            }
        }
    }
}
