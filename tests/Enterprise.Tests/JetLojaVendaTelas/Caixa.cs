// O caixa dos testes das telas de 006: um banco da loja só para eles (stand-in do SQL Server), a fila do spooler
// (WINSPOOL_DIR) e o estado do SAT substituto (SAT_DIRETORIO) numa pasta temporária, a impressora do cupom nos
// parâmetros, e o operador, os níveis de acesso e o turno como o início do programa (Program.Main) os define. Os
// parâmetros (ParametroSQL) ficam na memória do processo: no fim voltam ao que eram antes destes testes.
// As telas abrem pelo menu da janela principal; as modais são respondidas por Janelas.AoAbrir.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Enterprise.Tests.BancoLoja;
using JalbeRix.DAL;
using JetLojaVenda.Class;
using JetLojaVenda.Forms;
using ParametrosSQL = JetLojaVenda.Class.ParametrosSQL;
using SyroRo.Infra;
using Xunit;

namespace Enterprise.Tests.JetLojaVendaTelas
{
    public sealed class Caixa : IDisposable
    {
        public readonly BancoDaLoja Banco = new BancoDaLoja();
        /// <summary>
        /// A new folder per fixture, so prints from earlier runs don't show up in Impresso.
        /// </summary>
        public readonly string Pasta = Path.Combine(Path.GetTempPath(), "jetloja-telas-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read at construction so Dispose can restore what the process had, including null when
        /// the variable was unset.
        /// </summary>
        readonly string spoolAnterior = Environment.GetEnvironmentVariable("WINSPOOL_DIR");
        readonly string satAnterior = Environment.GetEnvironmentVariable("SAT_DIRETORIO");

        /// <summary>
        /// Field initialisers run before the constructor body, so this snapshot holds every
        /// parameter as it was before the printer, operator and test values are set. Open generic
        /// types are skipped in Parametros because their static fields can't be read. Both private
        /// fields are saved, so value and read state are restored together.
        /// </summary>
        readonly List<(object parametro, object valor, object leitura)> parametros = Parametros()
            .Select(p => (p, Campo(p, "valueString").GetValue(p), Campo(p, "UltimaLeitura").GetValue(p))).ToList();

        public Caixa()
        {
            Directory.CreateDirectory(Pasta);
            Environment.SetEnvironmentVariable("WINSPOOL_DIR", Pasta);
            Environment.SetEnvironmentVariable("SAT_DIRETORIO", Pasta);
            ParametrosSQL.Impressora.Fabricante.Valor = "EPSON";
            ParametrosSQL.Impressora.NomeImpressora.Valor = "CUPOM";
            NtClass.Login.Operador = "CAIXA1";
            boVenda.Login.Turno = 1;
            // The fixture fails if either product can't be registered. The tests' totals are built
            // on these prices, for example 2 Feijao = 16,90.
            Assert.True(daoMercadorias.CadastrarNovaMercadoria(Arroz, "ARROZ TIPO 1 5KG", 21.90m, "0", "UN", 18m, "00", "10063021"));
            Assert.True(daoMercadorias.CadastrarNovaMercadoria(Feijao, "FEIJAO CARIOCA 1KG", 8.45m, "0", "UN", 18m, "00", "07133399"));
        }

        public const string Arroz = "7896000000017", Feijao = "7896000000024";

        /// <summary>O que a impressora do cupom recebeu desde o início (a fila do spooler substituto)</summary>
        public string Impresso => File.Exists(Path.Combine(Pasta, "CUPOM.prn")) ? File.ReadAllText(Path.Combine(Pasta, "CUPOM.prn"), System.Text.Encoding.GetEncoding(1252)) : "";

        /// <summary>
        /// Runs once after all of the class's tests. The environment, database and folder are
        /// released, then every parameter gets back the value and read state saved at construction.
        /// </summary>
        public void Dispose()
        {
            Environment.SetEnvironmentVariable("WINSPOOL_DIR", spoolAnterior);
            Environment.SetEnvironmentVariable("SAT_DIRETORIO", satAnterior);
            Banco.Dispose();
            Directory.Delete(Pasta, true);
            foreach (var (parametro, valor, leitura) in parametros)
            {
                Campo(parametro, "valueString").SetValue(parametro, valor);
                Campo(parametro, "UltimaLeitura").SetValue(parametro, leitura);
            }
        }

        /// <summary>Os parâmetros do caixa e da retaguarda (campos estáticos ParametroSQL_*)</summary>
        static IEnumerable<object> Parametros() => new[] { typeof(boVenda).Assembly, typeof(JalbeRix.ParametrosSQL.ParametroSQL_string).Assembly }
            .SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => typeof(JalbeRix.ParametrosSQL.ParametroSQL_string).IsAssignableFrom(f.FieldType)).Select(f => f.GetValue(null)).Where(p => p != null).ToList();

        /// <summary>
        /// The fields are looked up on ParametroSQL_string itself, so one FieldInfo serves every
        /// derived parameter type that inherits them.
        /// </summary>
        static FieldInfo Campo(object parametro, string nome) => typeof(JalbeRix.ParametrosSQL.ParametroSQL_string).GetField(nome, BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>O SAT do caixa (o substituto, código de ativação 12345678) e o emitente nos parâmetros</summary>
        public static void ConfigurarSat()
        {
            // These emitter and software-house values must stay equal to the literals EmitirSat
            // passes.
            JalbeRix.ParametrosSQL.Emitente.Cnpj.Valor = "08723218000186";
            JalbeRix.ParametrosSQL.Emitente.IE.Valor = "149626224113";
            ParametrosSQL.SAT.CodigoAtivacao.Valor = "12345678";
            ParametrosSQL.SAT.CNPJ_SofwareHouse.Valor = "16716114000172";
            ParametrosSQL.SAT.AssinaturaAC.Valor = "SGR-SAT SISTEMA DE GESTAO E RETAGUARDA DO SAT";
            ParametrosSQL.SAT.NumeroCaixa.Valor = 1;
            ParametrosSQL.SAT.ExtratoResumido.Valor = false;
            ParametrosSQL.NFCe.Vinco_URLBaseWebService.Valor = ""; // o SAT próprio (ntSat), não o do integrador Vinco
            ParametroDaVenda("CstPis").Valor = "01"; // PIS e COFINS dos itens sem os seus (ECF.CST_PIS, ECF.PIS, ...)
            ParametroDaVenda("AliquotaPis").Valor = "1.65";
            ParametroDaVenda("CstCofins").Valor = "01";
            ParametroDaVenda("AliquotaCofins").Valor = "7.6";
        }

        /// <summary>Os parâmetros que a boVenda lê (ECF.*) são campos privados dela</summary>
        public static JalbeRix.ParametrosSQL.ParametroSQL_string ParametroDaVenda(string campo) =>
            (JalbeRix.ParametrosSQL.ParametroSQL_string)typeof(boVenda).GetField(campo, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

        /// <summary>A NFC-e do caixa (ntNFCe, pelo ProxyNfe) e o emitente completo nos parâmetros; o certificado de teste e o
        /// substituto da SEFAZ ficam com quem emite (CertificadoTeste, ServidorSefaz)</summary>
        public static void ConfigurarNfce()
        {
            var emitente = JalbeRix.ParametrosSQL.Emitente.Cnpj; // CNPJ do certificado de teste
            emitente.Valor = "11222333000181";
            JalbeRix.ParametrosSQL.Emitente.IE.Valor = "111111111111";
            JalbeRix.ParametrosSQL.Emitente.Razao.Valor = "EMPRESA TESTE LTDA";
            JalbeRix.ParametrosSQL.Emitente.Fantasia.Valor = "LOJA TESTE";
            JalbeRix.ParametrosSQL.Emitente.Endereco.Valor = "RUA DAS FLORES";
            JalbeRix.ParametrosSQL.Emitente.Numero.Valor = "100";
            JalbeRix.ParametrosSQL.Emitente.Bairro.Valor = "CENTRO";
            JalbeRix.ParametrosSQL.Emitente.Cod_IBGE.Valor = "4314902";
            JalbeRix.ParametrosSQL.Emitente.Municipio.Valor = "PORTO ALEGRE";
            JalbeRix.ParametrosSQL.Emitente.UF.Valor = "RS";
            JalbeRix.ParametrosSQL.Emitente.CEP.Valor = "90010000";
            ParametrosSQL.NFCe.NomeCertificado.Valor = CertificadoTeste.Nome;
            ParametrosSQL.NFCe.IdToken.Valor = "000001";
            ParametrosSQL.NFCe.CscTOKEN.Valor = "0123456789ABCDEF0123456789ABCDEF";
            ParametrosSQL.NFCe.Vinco_URLBaseWebService.Valor = "";
            // o esquema que o ntNFCe nomeia com "\" (no Mono, um arquivo com esse nome na pasta atual)
            File.Copy(Path.Combine("Schemas", "NFe", "nfe_v3.10.xsd"), @"Schemas\NFe\nfe_v3.10.xsd", true);
            File.Delete(@"c:\ntdir\numeracaoNfce.txt"); // número reservado por outra execução, de outro banco
        }

        /// <summary>O integrador Vinco criado de novo, como num caixa recém-iniciado, com a URL do serviço que está nos parâmetros
        /// (os integradores ficam em campos estáticos, criados uma vez por processo)</summary>
        public static void ReiniciarVinco()
        {
            // Both statics are cleared so Start builds a new integrator with the current URL
            // instead of keeping the one from an earlier test.
            JetLojaVenda.VincoNFCe.integrator = null;
            typeof(JetLojaVenda.VincoNFCe).GetField("oNFeRetaguarda", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            JetLojaVenda.VincoNFCe.Start();
            // The integrator isn't set at once. This waits up to 30 s and fails the test if it
            // never appears.
            Assert.True(SpinWait.SpinUntil(() => JetLojaVenda.VincoNFCe.integrator != null, 30000));
        }

        /// <summary>Uma venda de arroz emitida no SAT substituto pela BllVendaSat, como o ntSat a monta; devolve o CF-e</summary>
        public static string EmitirSat(decimal qtd)
        {
            // The calls follow the order in which the ntSat builds a sale.
            var bll = new BllVendaSat();
            int item = 0, sessao = 0;
            string cfe = null;
            Assert.True(bll.InformarCodigoAtivacaoSat("12345678"));
            Assert.True(bll.DefinirDllFabricante(SatFabricante.Padrao.ToString()));
            Assert.True(bll.IniciarVenda());
            Assert.True(bll.DefinirVersaoDadosAC(0.08));
            Assert.True(bll.DefinirIdentificacaoCfe("16716114000172", "SGR-SAT SISTEMA DE GESTAO E RETAGUARDA DO SAT", 1));
            Assert.True(bll.DefinirEmitente("08723218000186", "149626224113", "", "", "N"));
            // item receives the index that the ICMS, PIS and COFINS calls below refer to.
            Assert.True(bll.AdicionarItem(Arroz, Arroz, "ARROZ TIPO 1 5KG", 21.90, (double)qtd, 0, "UN", 0, 0, "10063021", "", "5102", ref item));
            Assert.True(bll.DefinirIcms(item, 0, "00", 18.0));
            Assert.True(bll.DefinirPis(item, "04"));
            Assert.True(bll.DefinirCofins(item, "04"));
            // Computed in decimal, then cast: 2 units give 21,90 × 2 = 43,80, the item total.
            Assert.True(bll.RegistrarPagamento("01", (double)(21.90m * qtd)));
            Assert.True(bll.GerarNumeroSessao(ref sessao));
            // On failure, the assert message carries the SAT's error list.
            Assert.True(bll.FinalizarVenda(sessao, ref cfe), string.Join("\n", bll.MensagensErro));
            return cfe;
        }

        /// <summary>Uma venda de arroz emitida no SAT e gravada no banco pelo ntSat (como o caixa a grava); devolve o CF-e</summary>
        public static string VendaSat(decimal qtd)
        {
            string cfe = EmitirSat(qtd);
            // The import is given the text from <infCFe onwards, without the closing </CFe>.
            // Substring throws if the CF-e has no <infCFe.
            Assert.True(new boVenda().ImportarXmlSat(cfe.Substring(cfe.IndexOf("<infCFe")).Replace("</CFe>", "")));
            return cfe;
        }

        /// <summary>A janela principal do caixa aberta (Program.frm), como o programa a abre</summary>
        public static TelaPrincipal Abrir()
        {
            TelaPrincipal principal = new TelaPrincipal();
            JetLojaVenda.Program.frm = principal;
            principal.Show();
            Application.DoEvents();
            return principal;
        }

        /// <summary>Digita o código na tela de venda e tecla Enter</summary>
        public static void Vender(TelaPrincipal principal, string codigo)
        {
            principal.frmVenda.txtCodigo.Text = codigo;
            Tecla(principal.frmVenda.txtCodigo, Keys.Return);
        }

        /// <summary>A tecla como o controle a recebe (OnKeyDown)</summary>
        public static void Tecla(Control controle, Keys tecla)
        {
            // The message pump runs after the key so work queued by the handler finishes before
            // the test goes on.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(controle, new object[] { new KeyEventArgs(tecla) });
            Application.DoEvents();
        }

        /// <summary>Clica no item do menu da janela principal pelo texto (sem o &amp;)</summary>
        public static void Menu(TelaPrincipal principal, string texto)
        {
            // Only second-level items are searched. Single throws if the text matches none or more
            // than one.
            ToolStripMenuItem item = principal.MainMenuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>())
                .Single(i => i.Text.Replace("&", "") == texto);
            item.PerformClick();
            Application.DoEvents();
        }

        /// <summary>Seleciona a venda na grade das telas de cancelamento e reimpressão, esperando a prévia do cupom (feita numa
        /// thread, que também lê a venda do banco)</summary>
        public static void Selecionar(Form tela, DataGridViewRow linha)
        {
            RichTextBox previa = Controle<RichTextBox>(tela, "richText_CupomPreview");
            Action esperar = () =>
            {
                // Waits up to 250 × 20 ms = 5 s while the preview is empty or still loading. It
                // returns without failing when time runs out.
                for (int i = 0; i < 250 && (previa.Text == "" || previa.Text == "Carregando..."); i++, Thread.Sleep(20))
                    Application.DoEvents();
            };
            // The first wait lets the preview of the row selected on opening finish before the
            // selection changes. The second waits for the chosen row's preview.
            esperar();
            linha.DataGridView.CurrentCell = linha.Cells[0];
            esperar();
        }

        /// <summary>
        /// Searches all descendants. Single throws when the name is missing or repeated.
        /// </summary>
        public static T Controle<T>(Control tela, string nome) where T : Control => (T)tela.Controls.Find(nome, true).Single();

        public static object Chamar(object tela, string metodo, params object[] argumentos) =>
            tela.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(tela, argumentos);

        /// <summary>Entra no campo, digita e sai dele com Tab (a saída valida o campo)</summary>
        public static void Digitar(Form tela, string campo, string texto)
        {
            TextBox caixa = Controle<TextBox>(tela, campo);
            // Three tries at most; the text is set even if focus never arrives.
            for (int i = 0; i < 3 && !caixa.Focused; i++)
                caixa.Focus(); // a validação do campo anterior pode levar o foco a outro
            caixa.Text = texto;
            // Moving to the next control makes the field validate, which may show a message.
            tela.SelectNextControl(caixa, true, true, true, true);
            Application.DoEvents();
        }

        /// <summary>Enquanto não descartado, responde cada caixa de mensagem (MessageBox ou Message_Box) com o primeiro botão
        /// (ou o de texto dado) e guarda o texto dela</summary>
        public static IDisposable Responder(List<string> mensagens, string botao = null) => Responder(mensagens, m => botao);

        /// <summary>Idem, com o botão escolhido pela mensagem</summary>
        public static IDisposable Responder(List<string> mensagens, Func<string, string> escolha)
        {
            return Janelas.AoAbrir(f => f.GetType().Name == "MessageBoxForm" || (f.GetType() == typeof(Form) && Todos(f).OfType<Button>().Any()), f =>
            {
                // The text comes from the private msgbox_text field when the form has one,
                // otherwise from the first label found.
                FieldInfo texto = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                string mensagem = texto == null ? Todos(f).OfType<Label>().First().Text : (string)texto.GetValue(f);
                string botao = escolha(mensagem);
                // Recorded before the click, so the message is kept even if the click's handler
                // throws.
                mensagens.Add(mensagem);
                // With no button name, the first button in control order is clicked. A name that
                // isn't found throws.
                Todos(f).OfType<Button>().First(b => botao == null || b.Text.Replace("&", "") == botao).PerformClick();
            });
        }

        /// <summary>
        /// Depth-first list of all descendants, each control before its children.
        /// </summary>
        static IEnumerable<Control> Todos(Control c) => c.Controls.Cast<Control>().SelectMany(f => new[] { f }.Concat(Todos(f)));
    }
}
