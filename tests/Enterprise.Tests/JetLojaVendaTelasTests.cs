/*
 * Drives the cashier's other screens through the main window's menu, as an operator would. Modal
 * windows are answered by Janelas.AoAbrir handlers, and message boxes are answered and recorded by
 * Caixa.Responder. Every test shares the Caixa class fixture: a shop database with rice and beans
 * registered, the print queue folder, and parameters restored when the fixture ends. The
 * constructor puts the operator back to CAIXA1 and sets the program's culture, and Dispose
 * restores the thread's culture. Results are checked in the database through DAO classes or SQL,
 * and in the printed text. The print queue file only grows, so several tests compare just the part
 * printed after a snapshot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Enterprise.Tests.BancoLoja;
using Enterprise.Tests.JetLojaVendaTelas;
using JalbeRix;
using JalbeRix.DAL;
using JetLojaVenda.Class;
using JetLojaVenda.Forms;
using FundoDeCaixa = JetLojaVenda.Forms.FundoDeCaixa;
using ParametrosSQL = JetLojaVenda.Class.ParametrosSQL;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// As outras telas do caixa (006), abertas pelo menu da janela principal sob Xvfb, no banco, na impressora e no SAT
    /// substitutos. Coleção "Impressora": imprimem, e a fila do spooler e a pasta do SAT são uma por processo.
    /// </summary>
    [Collection("Impressora")]
    public class JetLojaVendaTelasTests : IClassFixture<Caixa>, IDisposable
    {
        readonly Caixa caixa;
        readonly System.Globalization.CultureInfo cultura = Thread.CurrentThread.CurrentCulture;

        public JetLojaVendaTelasTests(Caixa caixa)
        {
            this.caixa = caixa;
            // Reset for each test because the closing-report test switches the shared login to
            // CAIXA2.
            NtClass.Login.Operador = "CAIXA1";
            Thread.CurrentThread.CurrentCulture = JetLojaVenda.Program.CultureInfoPtBr; // como Program.Main
        }

        public void Dispose() => Thread.CurrentThread.CurrentCulture = cultura;

        [Fact]
        public void SangriaESuprimento_SoComPermissaoENaoEmDivida_GravamEImprimemOComprovante()
        {
            // The seeded Nta11 row is loaded by DefinirNta11 before the screens open. The sangria
            // attempt below is made first with power level 4 and then with level 5.
            Semear.Gravar(new Nta11 { C = "MOVIMENT-FUNDO_SANGRIA", D = "Sangria", N = "5" });
            daoNta.DefinirNta11();
            NtClass.Login.Poder = 4;
            var mensagens = new List<string>();
            using (TelaPrincipal principal = Caixa.Abrir())
            using (Caixa.Responder(mensagens))
            using (Janelas.AoAbrir(f => f is FundoDeCaixa, f =>
            {
                // Trace of the two screens, opened Sangria then Suprimento. In Suprimento, code 5
                // is rejected on leaving the field ("DÍVIDA ... inválida"), and the code is then
                // typed again as 1. In Sangria, the first OK at power 4 yields "Não foi possivel
                // inserir o Fundo de Caixa" and the second at power 5 saves it. Suprimento then
                // saves at power 5, which is still set, so its second click adds no message. That
                // is why exactly two messages arrive, in this order.
                Caixa.Digitar(f, "txtCodigoMeioPagamento", f.Text == "Suprimento" ? "5" : "1");
                Caixa.Digitar(f, "txtCodigoMeioPagamento", "1");
                Caixa.Digitar(f, "txtValorPago", f.Text == "Suprimento" ? "100" : "50");
                Caixa.Digitar(f, "txtOBS", f.Text == "Suprimento" ? "TROCO INICIAL" : "DEPOSITO NO BANCO");
                Caixa.Controle<Button>(f, "cmdOK").PerformClick();
                NtClass.Login.Poder = 5;
                Caixa.Controle<Button>(f, "cmdOK").PerformClick();
            }))
            {
                // Sangria is opened first, so its power-4 refusal happens before Poder becomes 5
                // and stays 5 for Suprimento.
                Caixa.Menu(principal, "Sangria");
                Caixa.Menu(principal, "Suprimento");
            }
            Assert.Equal(new[] { "Não foi possivel inserir o Fundo de Caixa", "Forma de pagamento DÍVIDA é inválida no Fundo de Caixa" }, mensagens);
            // A withdrawal is stored as a negative value (-50) with the operator and the fixture's
            // turn 1. The filter on CAIXA1 ignores rows other tests write the same day.
            Assert.Equal(("DINHEIRO", -50m, "DEPOSITO NO BANCO", "CAIXA1", 1), daoFundoDeCaixa.ListarSangria(DateTime.Today).Where(f => f.@operator == "CAIXA1").Select(f => (f.DescForma, f.Valor, f.obs, f.@operator, f.id_turno)).Single());
            Assert.Equal(100m, daoFundoDeCaixa.ListarSuprimento(DateTime.Today).Single(f => f.@operator == "CAIXA1").Valor);
            // The pattern requires the title, a six-digit number with date and time, a dashed
            // line, and the printer control sequence before the form name and amount, with the
            // observation on the next line.
            Assert.Matches(@"Sangria\s+\d{6} - [\d/: ]+\s+-+\s+\u001bE2DINHEIRO\s+50,00\r?\nDEPOSITO NO BANCO", caixa.Impresso);
            Assert.Matches(@"Suprimento\s+\d{6} - [\d/: ]+\s+-+\s+\u001bE2DINHEIRO\s+100,00\r?\nTROCO INICIAL", caixa.Impresso);
        }

        [Fact]
        public void RelatorioDeFechamento_PeloMenu_ImprimeVendasFundosEPagamentosDoOperadorNoTurno()
        {
            // Only CAIXA2's movements count in the report, which keeps other tests' sales out of
            // it.
            NtClass.Login.Operador = "CAIXA2";
            // Seeds one SAT sale of 30,00 paid with form 01 and one model-65 sale of 20,00 paid
            // with form 03, both in turn 1 today.
            var sat = new SAT_Pedido { NR_SAT = "900001", NUM_CFE = "500", COD_SIT = 0, DT_DOC = DateTime.Now, DtRef = DateTime.Today, Operator = "CAIXA2", id_turno = 1, Total_Liquido = 30m };
            sat.SAT_Pag.Add(new SAT_Pag { CodForma = "01", TipoFormaPagamento = 1, Valor = 30m });
            var nfce = new Vendas { Modelo = "65", Serie = "1", Numero = 500, cod_sit = 100, TotalLiquido = 20m, dt_nota = DateTime.Now, dt_recebimento = DateTime.Now, DtRef = DateTime.Today, dtModify = DateTime.Now, Operator = "CAIXA2", id_turno = 1 };
            nfce.VendaPag.Add(new VendaPag { CodForma = "03", TipoFormaPagamento = 3, Valor = 20m });
            Semear.Gravar(sat, nfce);
            Assert.True(daoFundoDeCaixa.InserirSuprimento(1, "DINHEIRO", 100m, DateTime.Now, "TROCO", 1, "CAIXA2", DateTime.Today));
            Assert.True(daoFundoDeCaixa.InserirSangria(1, "DINHEIRO", 40m, DateTime.Now, "BANCO", 1, "CAIXA2", DateTime.Today));

            using (TelaPrincipal principal = Caixa.Abrir())
                Caixa.Menu(principal, "Relatório de fechamento");

            // Only the last report in the queue is checked; earlier runs of the menu in the same
            // queue are skipped.
            string relatorio = caixa.Impresso.Substring(caixa.Impresso.LastIndexOf("RELATORIO DE CONFERENCIA DE CAIXA"));
            // Expected figures: sales 30 + 20 = 50, two coupons, sales plus cash fund 50 + 100 −
            // 40 = 110, cash 30 + 100 − 40 = 90, and credit card 20.
            foreach (string linha in new[] { @"Operador:\s+CAIXA2", @"Turno:\s+01", @"VENDAS \(NFc_e \+ SAT\)\s+50,00", @"SANGRIA\s+-40,00", @"SUPRIMENTO\s+100,00",
                @"QTD. CUPONS EMITIDOS\s+2", @"VENDA \+ FUNDO CAIXA\s+110,00", @"CARTAO DE CREDITO\s+20,00", @"DINHEIRO\s+90,00", @"TROCO\s+DINHEIRO\s+100,00" })
                Assert.Matches(linha, relatorio);
        }

        [Fact]
        public void Troca_MercadoriaDevolvidaPagaParteDaVenda_ObservacaoNoCupom()
        {
            // Form 9 is flagged troca, so returned goods can pay part of the sale under this name.
            Semear.Gravar(new FormasPgto { CodForma = 9, DescForma = "TROCA", TipoFormaPagamento = 99, troca = true, dtmodify = DateTime.Now });
            Caixa.ConfigurarSat();
            // The coupon model is set to SAT, which the printed-coupon checks below depend on.
            ParametrosSQL.Impressora.SelectedCFe.Valor = (int)CodigoModeloDocumento.SAT;
            // The <<OBS>> marker is replaced by the text typed in TelaOBS, giving "OBS: ENTREGAR
            // NA PORTARIA" on the coupon.
            Caixa.ParametroDaVenda("MensagemCupom").Valor = "OBS: <<OBS>>"; // ECF.MENSAGEMPROMOCIONAL: a observação que a TelaOBS pede
            // Snapshot of the queue so only this sale's coupon is compared.
            string impressoAntes = caixa.Impresso;
            var mensagens = new List<string>();
            using (TelaPrincipal principal = Caixa.Abrir())
            using (Caixa.Responder(mensagens))
            {
                Caixa.Vender(principal, Caixa.Arroz);
                Form telaTroca = null;
                // The first exchange returns 2 beans, 2 × 8,45 = 16,90, which later becomes a
                // TROCA payment of the same value.
                using (Janelas.AoAbrir(f => f is TelaTroca, f =>
                {
                    telaTroca = f;
                    Caixa.Digitar(f, "txtCodigo", Caixa.Feijao);
                    Caixa.Digitar(f, "txtQtd", "2");
                    Caixa.Controle<Button>(f, "cmdAdd").PerformClick();
                    f.Close();
                }))
                    Caixa.Menu(principal, "Troca");
                Assert.True(telaTroca.IsDisposed); // descartada ao fechar: no Mono, o finalizador dela falhava na saída do programa

                // numa troca seguinte, Del na linha tira a mercadoria da lista (a grade da tela descartada já a largou)
                using (Janelas.AoAbrir(f => f is TelaTroca, f =>
                {
                    Caixa.Digitar(f, "txtCodigo", Caixa.Arroz);
                    Caixa.Digitar(f, "txtQtd", "1");
                    Caixa.Controle<Button>(f, "cmdAdd").PerformClick();
                    DataGridView grade = Caixa.Controle<DataGridView>(f, "ntGrid1");
                    // Row 1 is the rice just added in this second exchange, because row 0 is the
                    // beans kept from the first. Deleting it leaves a single exchanged item.
                    grade.CurrentCell = grade.Rows[1].Cells[0];
                    Caixa.Tecla(grade, Keys.Delete);
                    f.Close();
                }))
                    Caixa.Menu(principal, "Troca");

                boVenda venda = principal.frmVenda.oVenda;
                boVenda.ItemTroca troca = Assert.Single(venda.ListaTrocas);
                Assert.Equal((Caixa.Feijao, 2m, 16.90m), (troca.Codbar, troca.Qtd, troca.SubTotal));
                boVenda.ItemPagamento pagamento = Assert.Single(venda.ListaPagamentos);
                Assert.Equal(("TROCA", 16.90m), (pagamento.NomeMeioPagamento, pagamento.ValorPago));
                // 21,90 sold minus 16,90 exchanged leaves 5,00 to pay in cash.
                Assert.Equal(5.00m, venda.Total - venda.ValorPago);

                // o resto em dinheiro; ao fechar, sem cliente, a TelaOBS pede a observação da mensagem do cupom
                using (Janelas.AoAbrir(f => f is BuscaCliente, f => Caixa.Controle<Button>(f, "cmdConfirmar").PerformClick()))
                using (Janelas.AoAbrir(f => f is TelaOBS, f =>
                {
                    Caixa.Controle<TextBox>(f, "TxtOBS").Text = "ENTREGAR NA PORTARIA";
                    Caixa.Controle<Button>(f, "cmdFecharTela").PerformClick();
                }))
                using (Janelas.AoAbrir(f => f is TelaPagamento, f =>
                {
                    Caixa.Digitar(f, "txtCodigoMeioPagamento", "1");
                    Caixa.Controle<TextBox>(f, "txtValorPago").Text = "5,00";
                    // Enter on the amount field adds the 5,00 cash payment before cmdFecharCupom
                    // closes the coupon.
                    Caixa.Tecla(Caixa.Controle<TextBox>(f, "txtValorPago"), Keys.Return);
                    Caixa.Controle<Button>(f, "cmdFecharCupom").PerformClick();
                }))
                    Caixa.Menu(principal, "Pagamento");
                // The collected message texts are the failure message if the sale did not close.
                Assert.False(venda.IsVendaAberta, string.Join("\n", mensagens));
                principal.Close();
            }
            string cupom = caixa.Impresso.Substring(impressoAntes.Length);
            // The TROCA form prints under "Outros" next to the 16,90, followed by the 5,00 in
            // cash.
            Assert.Matches(@"Outros\s+16,90\r?\nDinheiro\s+5,00", cupom);
            Assert.Contains("OBSERVAÇÕES DO CONTRIBUINTE", cupom);
            Assert.Contains("OBS: ENTREGAR NA PORTARIA", cupom);
            Assert.Matches(@"TROCA DE MERCADORIAS[\s\S]*" + Caixa.Feijao + @"-FEIJAO CARIOCA 1KG\s+2,000 R\$ 16,90", cupom);
            using (var db = new Entities(JetLojaSQL.StringConnection()))
            {
                // The newest SAT_Pedido by id_SAT is this sale. Its id_troca links the AcertoItem
                // rows, and the barcodes are trimmed because the stored value may carry padding.
                SAT_Pedido pedido = db.SAT_Pedido.OrderByDescending(p => p.id_SAT).First();
                Assert.Equal((Caixa.Feijao, 2m), db.AcertoItem.Where(i => i.id_Acertos == pedido.id_troca).Select(i => new { i.codbar, i.qtd }).AsEnumerable().Select(i => (i.codbar.Trim(), i.qtd)).Single());
            }
        }

        [Fact]
        public void Venda_DelNaGradeCancelaSoOItemEscolhido()
        {
            var mensagens = new List<string>();
            using (TelaPrincipal principal = Caixa.Abrir())
            using (Caixa.Responder(mensagens))
            {
                // Rice is sold twice, so the test can tell which of two equal items Delete
                // removes.
                foreach (string codigo in new[] { Caixa.Arroz, Caixa.Feijao, Caixa.Arroz })
                    Caixa.Vender(principal, codigo);
                DataGridView grade = principal.frmVenda.ntGrid1;
                // Row 0, the first rice, is made current, so Delete must cancel it and leave the
                // second.
                grade.CurrentCell = grade.Rows[0].Cells[0];

                Caixa.Tecla(grade, Keys.Delete);

                boVenda venda = principal.frmVenda.oVenda;
                Assert.Equal(new[] { Caixa.Feijao, Caixa.Arroz }, venda.ListaItens.Select(i => i.Codbar));
                Assert.Equal(Caixa.Arroz, Assert.Single(venda.ListaItensCancelados).Codbar);
                // Delete raises exactly one message box, answered with its first button.
                Assert.Single(mensagens);
            }
        }

        [Fact]
        public void Cliente_PeloCodigoEPeloCpf_CpfInvalidoRecusado_DividasImpressas()
        {
            Cliente maria = Semear.Gravar(new Cliente { Nome_Razao = "MARIA DA SILVA", Cpf_Cnpj = "12345678909", Fisica_Juridica = 1, Endereco = "RUA DAS FLORES", Num_Endereco = "10", DtModify = DateTime.Now });
            // Two authorised notes at 9h and 10h, each fully paid with form 05 marked Divida, owe
            // 40 + 25,50 = 65,50.
            foreach (var (numero, valor) in new[] { (70, 40m), (71, 25.5m) })
                Semear.Gravar(new Vendas
                {
                    Modelo = "65", Serie = "1", Numero = numero, cod_sit = 100, TotalLiquido = valor, dt_nota = DateTime.Today.AddHours(9 + numero - 70),
                    dt_recebimento = DateTime.Today, dtModify = DateTime.Now, Operator = "CAIXA1", id_turno = 1,
                    VendaCliente = new VendaCliente { id_cliente = maria.Id_Cliente, cpf_cnpj = "12345678909" },
                    VendaPag = { new VendaPag { CodForma = "05", TipoFormaPagamento = 5, Valor = valor, Divida = true } },
                });
            var mensagens = new List<string>();
            var nomes = new List<string>();
            using (TelaPrincipal principal = Caixa.Abrir())
            using (Caixa.Responder(mensagens))
            using (Janelas.AoAbrir(f => f is SituacaoFinanceira, f =>
            {
                // The financial screen must sum both debts, 65,50, before printing them.
                Assert.Equal(65.50m, Caixa.Controle<NtClass.Controls.ntTextNumber>(f, "txtValorDevido").getValor());
                Caixa.Controle<Button>(f, "cmdPrint").PerformClick();
                f.Close();
            }))
            using (Janelas.AoAbrir(f => f is BuscaCliente, f =>
            {
                Caixa.Digitar(f, "txtCpfCnpj", maria.Id_Cliente.ToString()); // até 7 dígitos: o código
                nomes.Add(Caixa.Controle<TextBox>(f, "txtNome").Text);
                // Wrong check digits: the name is cleared and "CPF / CNPJ inválido" is raised. The
                // valid number typed next restores the customer's name.
                Caixa.Digitar(f, "txtCpfCnpj", "123.456.789-00");
                nomes.Add(Caixa.Controle<TextBox>(f, "txtNome").Text);
                Caixa.Digitar(f, "txtCpfCnpj", "123.456.789-09");
                nomes.Add(Caixa.Controle<TextBox>(f, "txtNome").Text);
                // cmdFinanceiro opens SituacaoFinanceira, answered by the handler above, before
                // the customer is confirmed into the sale.
                Caixa.Controle<Button>(f, "cmdFinanceiro").PerformClick();
                Caixa.Controle<Button>(f, "cmdConfirmar").PerformClick();
            }))
            {
                Caixa.Menu(principal, "Cliente");
                Assert.Equal(new[] { "MARIA DA SILVA", "", "MARIA DA SILVA" }, nomes);
                Assert.Equal(new[] { "CPF / CNPJ inválido" }, mensagens);
                // The customer goes into the open sale and the sale stays open.
                Assert.Equal(maria.Id_Cliente, principal.frmVenda.oVenda.oDadosCliente.OCliente.Id_Cliente);
                Assert.True(principal.frmVenda.oVenda.IsVendaAberta);
                principal.Close();
            }
            Assert.Contains("Histórico de Pendências", caixa.Impresso);
            Assert.Contains("Total Devido: R$ 65,50", caixa.Impresso);
        }
    

        [Fact]
        public void XmlDoSatQueOBancoNaoGravou_ImportadoNoInicioNoTurnoZero()
        {
            Caixa.ConfigurarSat();
            string pasta = @"CopiaSeguranca\Xml_NaoSalvoBD\"; // a pasta de ntSat.CopiarVendaErroSQL, relativa à pasta atual
            // Cleared first so files left by earlier runs are not imported too and cannot add
            // messages.
            if (Directory.Exists(pasta))
                Directory.Delete(pasta, true);
            Directory.CreateDirectory(pasta);
            // Emitted on the SAT but never written to the database, so only the file in the folder
            // holds this sale.
            string cfe = Caixa.EmitirSat(2m);
            string chave = System.Xml.Linq.XElement.Parse(cfe).Element("infCFe").Attribute("Id").Value;
            File.WriteAllText(Path.Combine(pasta, "SAT_1.xml"), cfe);
            var mensagens = new List<string>();
            using (Caixa.Responder(mensagens))
                new SalvarXmlVenda().SalvarXmlNaoSalvo(pasta, new boVenda()); // como Program.Main no início
            // Puts the fixture's turn 1 back before the menu part, which must find it unchanged.
            boVenda.Login.Turno = 1;

            Assert.Equal(new[] { "Arquivos XML importados com sucesso" }, mensagens);
            SAT_Pedido pedido = daoSAT_Pedido.BuscarPorData(DateTime.Today).Single(p => p.CHV_SAT == chave);
            // 2 × 21,90 = 43,80, stored in turn 0 with COD_SIT 0.
            Assert.Equal((43.80m, 0, 0), (pedido.Total_Liquido, pedido.id_turno, pedido.COD_SIT));
            Assert.Equal((Caixa.Arroz, 2m), daoSAT_Pedido.Buscar_Id_SAT(pedido.id_SAT).SAT_Item.Select(i => (i.codbar.Trim(), i.quantidade)).Single());
            // The import moves the file into xmlImportado under a name that starts with "SAT_1.xml
            // ", so the original is gone.
            Assert.False(File.Exists(Path.Combine(pasta, "SAT_1.xml")));
            Assert.Single(Directory.GetFiles(Path.Combine(pasta, "xmlImportado"), "SAT_1.xml *"));
            Directory.Delete(pasta, true);

            // pelo menu, no meio do dia: o caixa segue no turno aberto
            using (TelaPrincipal principal = Caixa.Abrir())
            using (Janelas.AoAbrir(f => f is SalvarXmlVenda, f => f.Close()))
                Caixa.Menu(principal, "Salvar XML de vendas");
            Assert.Equal(1, boVenda.Login.Turno);
        }
    

        /// <summary>Preenche os campos da aba (texto, marca, item da lista, número) e clica no botão de gravar dela</summary>
        static void Gravar(Form tela, string aba, string botao, params (string campo, object valor)[] campos)
        {
            // The tab is selected before its fields are filled, so each field is in the visible
            // tab.
            TabControl abas = Caixa.Controle<TabControl>(tela, "tbControlParametros");
            abas.SelectedTab = Caixa.Controle<TabPage>(tela, aba);
            foreach (var (campo, valor) in campos)
            {
                Control c = Caixa.Controle<Control>(tela, campo);
                // Each value must fit its control: a CheckBox needs a bool, and a NumericUpDown
                // needs an int, otherwise the cast throws. A ComboBox gets SelectedItem only if
                // the value is among its items. Anything else, including a combo value not in its
                // list, falls back to setting Text.
                if (c is CheckBox) ((CheckBox)c).Checked = (bool)valor;
                else if (c is NumericUpDown) ((NumericUpDown)c).Value = (int)valor;
                else if (c is ComboBox && ((ComboBox)c).Items.Contains(valor)) ((ComboBox)c).SelectedItem = valor;
                else c.Text = valor.ToString();
            }
            Caixa.Controle<Button>(tela, botao).PerformClick();
        }

        /// <summary>
        /// Each entry gives the tab, its save button and the fields with their values. The
        /// read-back compares each value's ToString with what the reopened screen shows, so a value
        /// must print as the control shows it. For example, true must read back as "True" from
        /// Checked.
        /// </summary>
        static readonly (string aba, string botao, (string, object)[] campos)[] Abas =
        {
            ("tabPage2", "btnSalvarCfgSat", new (string, object)[] { ("txtCnpjSH", "16716114000172"), ("txtNumCaixa", "3"), ("txtAssinaturaAC", "SGR-SAT SISTEMA DE GESTAO E RETAGUARDA DO SAT"),
                ("txtCodigoAtivacaoSat", "12345678"), ("cmbFabricanteSat", SyroRo.Infra.SatFabricante.Padrao), ("chkExtratoResumido", true) }),
            ("tabPage4", "btnSalvarNFce", new (string, object)[] { ("txtNomeCertificado", "CN=LOJA DE TESTE"), ("txtCscToken", "CSC-TESTE"), ("txtIdToken", "000001") }),
            ("tabPage3", "btnSalvarCfgImpressora", new (string, object)[] { ("cmbFabricante", "EPSON"), ("cmbLocalImpressora", "EPSON"), ("chkGaveta", true), ("txtLinhasFinalCupom", "005") }),
            ("tabPage5", "btnSalvarCfgOrcamento", new (string, object)[] { ("txtOrcNcmPadrao", "21069090"), ("txtDirImport", "/tmp/orc/in"), ("txtDirExport", "/tmp/orc/out"), ("txtDaysToDeadFile", "15") }),
            ("tabPage9", "btnSalvarCatraca", new (string, object)[] { ("txtCatracaAS_Diretorio", "/tmp/catraca"), ("txtCatracaAS_Tamanho", "6") }),
            ("tabPage6", "btnSalvarTeclasProgramadas", new (string, object)[] { ("txtCodigoMeioPagamento1", "1"), ("txtCodigoMeioPagamento2", "3"), ("txtCodigoMeioPagamento3", "4"), ("txtCodigoMeioPagamento4", "17"), ("txtCodigoMeioPagamentoPadrao", "1") }),
            ("tabPage7", "btnSalvarImpProducao", new (string, object)[] { ("cmbImpressoraProdução", "COZINHA"), ("cmbModeloProducao", "EPSON"), ("chkGuilhotinaProducao", true), ("spnQtdVias", 2) }),
            ("tabPage8", "btnSalvarBalanca", new (string, object)[] { ("cbBalancaModelo", JetLojaVenda.Forms.Balanca.ModeloBalanca.Toledo_Prt2), ("cbBalancaVelocidade", 4800), ("cbBalancaParidade", System.IO.Ports.Parity.Even) }),
        };

        [Fact]
        public void Parametros_CadaAbaGravadaELidaDeNovo_TesteDoSat()
        {
            var mensagens = new List<string>();
            var lidos = new List<string>();
            // An empty .prn file per name makes EPSON and COZINHA available for the printer combos
            // and the later print checks.
            foreach (string impressora in new[] { "EPSON", "COZINHA" }) // instaladas no spooler substituto (stubs/Impressoras)
                File.Create(Path.Combine(caixa.Pasta, impressora + ".prn")).Dispose();
            using (TelaPrincipal principal = Caixa.Abrir())
            using (Caixa.Responder(mensagens))
            {
                using (Janelas.AoAbrir(f => f is ParametrosSistema, f =>
                {
                    // Every tab is saved in the table's order, and tab 2 is selected again so
                    // cmdTesteSat acts on the SAT settings just saved.
                    foreach (var aba in Abas)
                        Gravar(f, aba.aba, aba.botao, aba.campos);
                    Caixa.Controle<TabControl>(f, "tbControlParametros").SelectedTab = Caixa.Controle<TabPage>(f, "tabPage2");
                    Caixa.Controle<Button>(f, "cmdTesteSat").PerformClick();
                    f.Close();
                }))
                    Caixa.Menu(principal, "Parâmetros do sistema");
                using (Janelas.AoAbrir(f => f is ParametrosSistema, f =>
                {
                    // Reads the fields in the same order as Abas: Checked for check boxes, the
                    // selected item for combos that have one, and Text otherwise.
                    lidos.AddRange(Abas.SelectMany(a => a.campos).Select(c => Caixa.Controle<Control>(f, c.Item1)).Select(c => c is CheckBox ? ((CheckBox)c).Checked.ToString() : c is ComboBox && ((ComboBox)c).SelectedItem != null ? ((ComboBox)c).SelectedItem.ToString() : c.Text));
                    f.Close();
                }))
                    Caixa.Menu(principal, "Parâmetros do sistema");
            }
            // Exactly one message is allowed: the SAT test result, so no tab save raised a
            // message.
            string testeSat = Assert.Single(mensagens);
            Assert.Contains("Emissor Comunicando: OK\nSérie: 900000001\n", testeSat);
            Assert.Contains("Estado Operação: Desbloqueado", testeSat);
            Assert.Equal(Abas.SelectMany(a => a.campos).Select(c => c.Item2.ToString()), lidos);
            // a venda seguinte imprime o cupom e a produção nas impressoras escolhidas
            var venda = new boVenda();
            Assert.True(venda.VenderItem(new boVenda.ItemVenda(venda, Caixa.Arroz, 1m)));
            venda.oDadosCliente.CpfCnpj = "12345678909"; // o controle interno pede o cliente
            venda.ExtratoResumido = false; // a aba do SAT gravou o extrato resumido, que não imprime
            var pagamento = new boVenda.ItemPagamento();
            Assert.True(pagamento.CarregarItemPagamento(1));
            pagamento.ValorPago = 21.90m;
            Assert.True(venda.AdicionarPagamento(pagamento, false));
            using (Caixa.Responder(mensagens))
                Assert.True(venda.FinalizarVenda(CodigoModeloDocumento.NFe), string.Join("\n", mensagens));
            // The control-interno receipt goes to the printer chosen in tab 3, and the production
            // copy of the item goes to COZINHA from tab 7.
            Assert.Contains("CONTROLE INTERNO", File.ReadAllText(Path.Combine(caixa.Pasta, "EPSON.prn")));
            Assert.Contains(Caixa.Arroz + "-ARROZ TIPO 1 5KG", File.ReadAllText(Path.Combine(caixa.Pasta, "COZINHA.prn")));
            ParametrosSQL.Impressora.NomeImpressora.Valor = "CUPOM"; // a impressora dos outros testes, sem a de produção
            // Cleared so later tests print no production copy.
            ParametrosSQL.Producao.NomeImpressora.Valor = "";
            // Param_Geral stores each value with a leading letter, as the expected strings show:
            // "C12345678" for the activation code typed as 12345678, "N4800" for the speed.
            Assert.Equal(new object[] { "C12345678", "C3", "N4800" }, new[] { "SAT.CodigoAtivacao", "TeclaProgramada.F8", "BALANCACAIXA.VELOCIDADE" }.Select(n => Semear.Sql("SELECT ValorParam FROM Param_Geral WHERE NomeParametro = @p0", n)));
        }
    

        [Fact]
        public void Cancelamento_CupomSatDoDiaComJustificativa_CarregadoDeVoltaNaVenda()
        {
            Caixa.ConfigurarSat();
            // With justification required, cancelling opens TelaCancelamentoJustificativa, which
            // the handler fills.
            ParametrosSQL.Venda.JustificarCancelamento.Valor = true;
            string chave = System.Xml.Linq.XElement.Parse(Caixa.VendaSat(3m)).Element("infCFe").Attribute("Id").Value;
            var mensagens = new List<string>();
            var previa = new List<string>();
            using (TelaPrincipal principal = Caixa.Abrir())
            using (Caixa.Responder(mensagens))
            using (Janelas.AoAbrir(f => f is TelaCancelamentoJustificativa, f =>
            {
                Caixa.Controle<TextBox>(f, "ntText1").Text = "CLIENTE DESISTIU";
                Caixa.Controle<Button>(f, "btnOK").PerformClick();
            }))
            {
                using (Janelas.AoAbrir(f => f is TelaCancelamento, f =>
                {
                    DataGridView grade = Caixa.Controle<DataGridView>(f, "ntGrid1");
                    // The grid row is picked by the SAT key, so other sales listed the same day
                    // are ignored.
                    DataGridViewRow linha = grade.Rows.Cast<DataGridViewRow>().Single(r => ((dtoVenda)r.DataBoundItem).Chave == chave);
                    // Waits for the preview before and after the selection, so the text read next
                    // belongs to this sale.
                    Caixa.Selecionar(f, linha);
                    previa.Add(Caixa.Controle<RichTextBox>(f, "richText_CupomPreview").Text);
                    // btnCancelar asks for confirmation, which is the one message expected, then
                    // for the justification.
                    Caixa.Controle<Button>(f, "btnCancelar").PerformClick();
                    // After the cancellation, cmdReload is clicked. The assertions below then
                    // expect the cancelled sale's 3 rice back in the open sale.
                    Caixa.Controle<Button>(f, "cmdReload").PerformClick();
                }))
                    Caixa.Menu(principal, "Cancelamento");

                Assert.Equal(new[] { "Tem certeza que deseja cancelar esta venda?" }, mensagens);
                Assert.Contains("ARROZ TIPO 1 5KG", previa.Single());
                SAT_Pedido pedido = daoSAT_Pedido.BuscarPorData(DateTime.Today).Single(p => p.CHV_SAT == chave);
                // Cancelled SAT sales end with COD_SIT 2 and the typed justification, and the
                // stored XML must then contain the CFeCanc.
                Assert.Equal((2, "CLIENTE DESISTIU"), (pedido.COD_SIT, pedido.Justificativa));
                Assert.Contains("<CFeCanc>", pedido.SAT_XML);
                Assert.Equal((Caixa.Arroz, 3m), principal.frmVenda.oVenda.ListaItens.Select(i => (i.Codbar, i.Qtd)).Single());
                Assert.False(principal.frmVenda.post_it.Visible);
                principal.Close();
            }
        }

        [Fact]
        public void Cancelamento_NfceAutorizadaNaSefaz()
        {
            Caixa.ConfigurarNfce();
            var mensagens = new List<string>();
            // The certificate and the SEFAZ server live for the whole block; issuing the note and
            // cancelling it both need them.
            using (new CertificadoTeste())
            using (new Sefaz.ServidorSefaz())
            using (Caixa.Responder(mensagens))
            {
                var emitida = new boVenda(); // a venda como a TelaPagamento a fecha
                Assert.True(emitida.VenderItem(new boVenda.ItemVenda(emitida, Caixa.Feijao, 2m)));
                var pagamento = new boVenda.ItemPagamento();
                Assert.True(pagamento.CarregarItemPagamento(1));
                pagamento.ValorPago = 16.90m;
                Assert.True(emitida.AdicionarPagamento(pagamento, false));
                Assert.True(emitida.FinalizarVenda(CodigoModeloDocumento.NFCe), string.Join("\n", mensagens));
                // The newest authorised model-65 note with a key, which is the one just issued.
                Vendas nfce = daoNFe.BuscarPorData(DateTime.Today).Where(v => v.Modelo == "65" && v.cod_sit == 100 && !string.IsNullOrEmpty(v.CHV_NFE)).OrderBy(v => v.id_Venda).Last();

                using (TelaPrincipal principal = Caixa.Abrir())
                using (Janelas.AoAbrir(f => f is TelaCancelamentoJustificativa, f =>
                {
                    Caixa.Controle<TextBox>(f, "ntText1").Text = "VALOR DIGITADO ERRADO";
                    Caixa.Controle<Button>(f, "btnOK").PerformClick();
                }))
                using (Janelas.AoAbrir(f => f is TelaCancelamento, f =>
                {
                    DataGridView grade = Caixa.Controle<DataGridView>(f, "ntGrid1");
                    Caixa.Selecionar(f, grade.Rows.Cast<DataGridViewRow>().Single(r => ((dtoVenda)r.DataBoundItem).Chave == nfce.CHV_NFE));
                    Caixa.Controle<Button>(f, "btnCancelar").PerformClick();
                    f.Close();
                }))
                    Caixa.Menu(principal, "Cancelamento");

                Assert.Equal(new[] { "Tem certeza que deseja cancelar esta venda?" }, mensagens);
                using (var db = new Entities(JetLojaSQL.StringConnection()))
                {
                    Vendas cancelada = db.Vendas.Include("VendasCancelamento").Single(v => v.id_Venda == nfce.id_Venda);
                    // An authorised cancellation leaves cod_sit 135.
                    Assert.Equal(135, cancelada.cod_sit);
                    VendasCancelamento evento = cancelada.VendasCancelamento.Single();
                    // The event id is a fixed prefix, then the note key, then "01".
                    Assert.Equal(("VALOR DIGITADO ERRADO", "110111" + nfce.CHV_NFE + "01"), (evento.Justificativa, evento.IdCancelamento));
                    // The protocol returned for the cancellation must be 15 digits.
                    Assert.Matches("^[0-9]{15}$", evento.Protocolo);
                }
            }
        }

        [Fact]
        public void CancelamentoPeloXml_CupomSatColado()
        {
            Caixa.ConfigurarSat();
            string cfe = Caixa.VendaSat(1m);
            var mensagens = new List<string>();
            using (TelaPrincipal principal = Caixa.Abrir())
            using (Caixa.Responder(mensagens))
            using (Janelas.AoAbrir(f => f is TelaCancelamentoXML, f =>
            {
                // The whole CF-e text is pasted, the same string VendaSat returned.
                Caixa.Controle<TextBox>(f, "textBox1").Text = cfe;
                Caixa.Controle<Button>(f, "button1").PerformClick();
                f.Close();
            }))
                Caixa.Menu(principal, "Cancelamento pelo XML");

            Assert.Equal(new[] { "Venda cancelada com sucesso" }, mensagens);
            string chave = System.Xml.Linq.XElement.Parse(cfe).Element("infCFe").Attribute("Id").Value;
            // Cancelling from the pasted XML leaves the same COD_SIT 2 as the grid cancellation.
            Assert.Equal(2, daoSAT_Pedido.BuscarPorData(DateTime.Today).Single(p => p.CHV_SAT == chave).COD_SIT);
        }
    

        [Fact]
        public void Reimpressao_CupomSatNaImpressoraEmPdfEEmArquivos()
        {
            Caixa.ConfigurarSat();
            string cfe = Caixa.VendaSat(2m);
            string chave = System.Xml.Linq.XElement.Parse(cfe).Element("infCFe").Attribute("Id").Value;
            // Snapshot so only the reprint is compared.
            string impressoAntes = caixa.Impresso;
            string segundaVia = @"C:\NtDir\SegundaViaPDF\" + DateTime.Now.ToString("yyyyMM"); // sob Mono, nomes de arquivo com '\'
            // Counts files in the working folder whose names start with the second-copy path text.
            // The backslashes are part of the file name, as the existing comment says.
            Func<int> segundasVias = () => Directory.GetFiles(".").Count(a => Path.GetFileName(a).StartsWith(segundaVia));
            int segundasViasAntes = segundasVias();
            using (TelaPrincipal principal = Caixa.Abrir())
            using (Janelas.AoAbrir(f => f is ReimpressaoCupom, f =>
            {
                DataGridView grade = Caixa.Controle<DataGridView>(f, "ntGrid1");
                Caixa.Selecionar(f, grade.Rows.Cast<DataGridViewRow>().Single(r => ((dtoVenda)r.DataBoundItem).Chave == chave));
                // The three buttons are clicked in turn; the reprint, the second-copy PDF and the
                // saved files are checked afterwards.
                foreach (string botao in new[] { "btnCancelar", "cmdVisualizar", "cmdArquivos" })
                    try { Caixa.Controle<Button>(f, botao).PerformClick(); }
                    catch (System.ComponentModel.Win32Exception) { } // sob Mono nenhum programa abre a pasta dos arquivos
                f.Close();
            }))
                Caixa.Menu(principal, "Reimpressão");

            string reimpresso = caixa.Impresso.Substring(impressoAntes.Length);
            Assert.Contains("Extrato No.", reimpresso);
            Assert.Contains("001 " + Caixa.Arroz + " ARROZ TIPO 1 5KG    2 UN X 21,90", reimpresso);
            Assert.Equal(segundasViasAntes + 1, segundasVias());
            // The folder name is built from key characters 25 to 33 and from characters 34 to 39
            // read as a number, which drops leading zeros; "000123" gives 123.
            string pasta = @"C:\NtDir\" + CodigoModeloDocumento.SAT + @"\SAT_" + chave.Substring(25, 9) + "_" + int.Parse(chave.Substring(34, 6)) + @"\";
            // The saved XML must equal the CF-e from "<CFe>" onward, read in ISO-8859-1.
            Assert.Equal(cfe.Substring(cfe.IndexOf("<CFe>")), File.ReadAllText(pasta + chave + ".xml", System.Text.Encoding.GetEncoding("ISO-8859-1")));
            // Both files must really be PDFs, which is checked by their "%PDF" header.
            foreach (string pdf in new[] { pasta + chave + ".pdf", pasta + "Espelho SAT_" + chave.Substring(25, 9) + "_" + int.Parse(chave.Substring(34, 6)) + ".PDF" })
                Assert.StartsWith("%PDF", File.ReadAllText(pdf));
        }
    

        [Fact]
        public void NfcePendente_VendaQueNaoChegouAoServicoTemONumeroInutilizado()
        {
            Caixa.ConfigurarNfce();
            // The tax table row for rice's NCM 10063021 is needed to issue its NFC-e.
            Semear.Sql("INSERT INTO NCM_NBS (id_ncm_nbs, id_ncmex, id_tabela, Descricao, NacionalFederal, Estadual) VALUES ('10063021', '', 0, 'NCM', 4.2, 12)");
            Semear.Sql("UPDATE Mercadoria SET pFCP = 0"); // sem fundo de combate à pobreza
            ParametrosSQL.NFCe.Vinco_URLBaseWebService.Valor = "http://127.0.0.1:1/iContNFe"; // o portal fora do ar
            // The integrator reads the URL only when it is created, hence the restart after each
            // change.
            Caixa.ReiniciarVinco();
            var mensagens = new List<string>();
            var listadas = new List<int>();
            using (new CertificadoTeste())
            {
                Environment.SetEnvironmentVariable("SEFAZ_SERVIDOR", "http://127.0.0.1:1"); // a SEFAZ fora do ar
                var venda = new boVenda();
                Assert.True(venda.VenderItem(new boVenda.ItemVenda(venda, Caixa.Arroz, 1m)));
                var pagamento = new boVenda.ItemPagamento();
                Assert.True(pagamento.CarregarItemPagamento(1));
                pagamento.ValorPago = 21.90m;
                Assert.True(venda.AdicionarPagamento(pagamento, false));
                // The retry question is answered "Não" and any other box gets its first button, so
                // the sale stays unissued.
                using (Caixa.Responder(mensagens, m => m.Contains("tentar emitir novamente") ? "Não" : null))
                    Assert.False(venda.FinalizarVenda(CodigoModeloDocumento.NFCe));
                // Cleared so the ServidorSefaz created below supplies SEFAZ_SERVIDOR, which the
                // URL below is built from.
                Environment.SetEnvironmentVariable("SEFAZ_SERVIDOR", null);
                // The failed note is left pending with cod_sit -101.
                Vendas pendente = daoNFe.SelecionarNFesPendentes().Single(v => v.cod_sit == -101);
                // a tela só tenta as que falharam há mais de 10 minutos
                Semear.Sql("UPDATE Vendas SET dt_nota = @p0 WHERE id_Venda = @p1", DateTime.Now.AddMinutes(-11), pendente.id_Venda);

                using (var sefaz = new Sefaz.ServidorSefaz())
                {
                    // o integrador só verifica que a porta do portal responde; a inutilização vai à SEFAZ
                    ParametrosSQL.NFCe.Vinco_URLBaseWebService.Valor = Environment.GetEnvironmentVariable("SEFAZ_SERVIDOR") + "/iContNFe";
                    // Restarted with the URL of the running server, so the integrator finds its
                    // port answering.
                    Caixa.ReiniciarVinco();
                    using (TelaPrincipal principal = Caixa.Abrir())
                    using (Janelas.AoAbrir(f => f is NFePendente, f =>
                    {
                        // The ids are recorded before btnAtualizar, which shows which pending
                        // notes the screen offered.
                        listadas.AddRange(Caixa.Controle<DataGridView>(f, "ntGrid1").Rows.Cast<DataGridViewRow>().Select(r => ((Vendas)r.DataBoundItem).id_Venda));
                        Caixa.Controle<Button>(f, "btnAtualizar").PerformClick();
                        f.Close();
                    }))
                        Caixa.Menu(principal, "NFC-e pendentes");
                    // The server must have written exactly one inutilização file for the pending
                    // number.
                    Assert.Single(Directory.GetFiles(sefaz.PastaDados, "*-procInutNFe.xml"));
                }
                // Only the note dated over 10 minutes ago is listed.
                Assert.Equal(new[] { pendente.id_Venda }, listadas);
                // After the inutilização the note ends with cod_sit 102 and drops out of the
                // pending list.
                Assert.Equal(102, Convert.ToInt32(Semear.Sql("SELECT cod_sit FROM Vendas WHERE id_Venda = @p0", pendente.id_Venda)));
                Assert.DoesNotContain(daoNFe.SelecionarNFesPendentes(), v => v.id_Venda == pendente.id_Venda);
            }
        }
    }
}
