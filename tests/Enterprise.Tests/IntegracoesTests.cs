/*
 * Exercises the budget sources read by MultiORC (JSON .ORC files, the turnstile folder, the Khan
 * SQL database, store pre-sales, orders from an HTTP server), the POS payment of PdvMobi and the
 * IBPT table load. Each test sets static parameter values that point the code at temp folders, a
 * SQL Server process started from Khan.sql, or a ServidorHttp process. The budget tests then
 * follow CarregarListaOrcamentos, CarregarOrcamento, EmitirOrcamento and VendaFinalizada and check
 * the files, rows or saved orders left behind. The parameters are static, so tests reset them with
 * Fontes() in finally blocks so that later tests do not read a previous test's sources.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Enterprise.Tests.BancoLoja;
using Enterprise.Tests.Integracoes;
using Enterprise.Tests.SqlServer;
using JalbeRix;
using JalbeRix.DAL;
using JalbeRix.Orcamento;
using JalbeRix.ParametrosSQL;
using JalbeRix.PosControle;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>As integrações de 005 (orçamentos do MultiORC e suas fontes, catraca, POS do PosControle, tabela do IBPT), cada uma
    /// com o seu stand-in em stubs/ e a configuração que aponta o código para esta máquina.</summary>
    [Collection("BancoLoja")]
    public class IntegracoesTests
    {
        /// <summary>As fontes de orçamento que o MultiORC abre, como a loja as configurou (vazio: não usa).</summary>
        static void Fontes(string importacao = "", string exportacao = "", string tokenAnotaAI = "", string empresaKhan = "", string catraca = "")
        {
            // Every call sets all five sources; Fontes() with no arguments clears whatever an
            // earlier call turned on.
            JalbeRix.ParametrosSQL.Orcamento.DiretorioImportacao.Valor = importacao;
            JalbeRix.ParametrosSQL.Orcamento.DiretorioExportacao.Valor = exportacao;
            AnotaAI.Token.Valor = tokenAnotaAI;
            Khan.Khan_CodEmpresa.Valor = empresaKhan;
            JalbeRix.ParametrosSQL.Catraca.AcessoSolucoes.Diretorio.Valor = catraca;
        }

        static string Pasta()
        {
            // A new folder per call, so two folders in one test never collide.
            string pasta = Path.Combine(Path.GetTempPath(), "integracoes-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            return pasta;
        }

        /// <summary>
        /// Builds the sale data VendaFinalizada receives from a loaded budget. Each item's SubTotal
        /// is Qtd times ValorUnitario, for example 2 × 24.9 = 49.8. The fixed access key is the
        /// value the Khan test later finds in NFE_IDNOTA.
        /// </summary>
        static BaseOrcamento.dadosCupom Cupom(string identificacao, BaseOrcamento.orcamento orc) => new BaseOrcamento.dadosCupom
        {
            Id_VendaSQL = 9, IdentificacaoCupom = identificacao, ChaveDeAcesso = "35250312345678000195650010000000771000000770",
            DataHoraEmissao = DateTime.Now, XmlVenda = "<nfeProc/>",
            ListaItens = orc.ListaItens.Select(i => new BaseOrcamento.itensCupom { CodBar = i.CodBar, Qtd = i.Qtd, ValorUnitario = i.ValorUnitario, SubTotal = i.Qtd * i.ValorUnitario, Obs = i.Obs }).ToList(),
        };

        [Fact]
        public void Orcamento_em_arquivo_importado_na_venda_e_devolvido_como_FIN()
        {
            string importacao = Pasta(), exportacao = Pasta();
            try
            {
                // The file name gives the code 0042. One item of 2 × 24.9 with a 0.8 discount
                // makes the total asserted below: 49.8 − 0.8 = 49.
                File.WriteAllText(Path.Combine(importacao, "0042.ORC"), "{\"Cliente\":{\"Nome\":\"JOAO\",\"CpfCnpj\":\"12345678909\"}," +
                    "\"ListaItens\":[{\"CodBar\":\"7891000100103\",\"Descricao\":\"ARROZ 5KG\",\"Qtd\":2,\"ValorUnitario\":24.9,\"Desconto\":0.8}]}");
                // Dated 40 days back, this budget is moved to ArquivoMorto by the listing and
                // never appears in it.
                File.WriteAllText(Path.Combine(importacao, "0007.ORC"), "{}");
                File.SetLastWriteTime(Path.Combine(importacao, "0007.ORC"), DateTime.Now.AddDays(-40));
                Fontes(importacao, exportacao);

                // The factory builds the budget reader from the parameters Fontes just set.
                var multi = JalbeRix.ParametrosSQL.Orcamento.FabricaOrcamento();
                multi.CarregarListaOrcamentos();

                Assert.Equal(new[] { "0042" }, multi.ListaOrcamentos.Select(o => o.Codigo));
                Assert.True(File.Exists(Path.Combine(importacao, "ArquivoMorto", "0007.ORC")));   // mais velho que ARQ_ORC.DaysDeadFile
                Assert.True(multi.CarregarOrcamento("0042"));
                Assert.Equal(49m, multi.OrcamentoAtivo.Total);
                Assert.Equal("12345678909", multi.OrcamentoAtivo.Cliente.CpfCnpj);
                Assert.True(multi.EmitirOrcamento());
                // Emitting writes a .LCK file holding this machine's name next to the budget.
                Assert.Equal(Environment.MachineName, File.ReadAllText(Path.Combine(importacao, "0042.LCK")));

                multi.VendaFinalizada(true, Cupom("NFCE_1_77", multi.OrcamentoAtivo));

                // The .FIN goes to the export folder and carries the cupom identification passed
                // to VendaFinalizada.
                Assert.Equal("NFCE_1_77", (string)JObject.Parse(File.ReadAllText(Path.Combine(exportacao, "0042.FIN")))["IdentificacaoCupom"]);
                Assert.True(File.Exists(Path.Combine(importacao, "ArquivoMorto", "0042.ORC")));
                // GetFiles lists only top-level files, so this shows both the .ORC and the .LCK
                // left the folder while ArquivoMorto kept the budget.
                Assert.Empty(Directory.GetFiles(importacao));
            }
            finally
            {
                // Runs even after a failed assertion, so the static sources never point at deleted
                // folders.
                Fontes();
                Directory.Delete(importacao, true);
                Directory.Delete(exportacao, true);
            }
        }

        [Fact]
        public void Orcamento_levado_para_a_venda_do_caixa_e_devolvido_com_o_que_ela_vendeu()
        {
            string importacao = Pasta(), exportacao = Pasta();
            try
            {
                // Registered at 6.99 so the sale can show it takes the budget's price of 7.49
                // instead.
                Assert.True(daoMercadorias.CadastrarNovaMercadoria("7896000000048", "OLEO DE SOJA 900ML", 6.99m, "0", "UN", 18m, "00", "15079011"));
                // 3 × 7.49 = 22.47, the same value as the single payment, so the sale total and
                // the payment agree.
                File.WriteAllText(Path.Combine(importacao, "0051.ORC"), "{\"ListaItens\":[{\"CodBar\":\"7896000000048\",\"Descricao\":\"OLEO DE SOJA 900ML\",\"Qtd\":3,\"ValorUnitario\":7.49}]," +
                    "\"ListaPagamento\":[{\"Codigo\":1,\"CodigoInterno\":1,\"ValorPago\":22.47}]}");
                Fontes(importacao, exportacao);

                // boVenda owns its own oOrcamento, so the list and load go through it, and the
                // sale's EmitirOrcamento copies items and payments into the sale.
                var venda = new JetLojaVenda.Class.boVenda();
                venda.oOrcamento.CarregarListaOrcamentos();
                Assert.True(venda.oOrcamento.CarregarOrcamento("0051"));
                Assert.True(venda.EmitirOrcamento());

                var item = Assert.Single(venda.ListaItens);
                Assert.Equal(new object[] { "7896000000048", 3m, 7.49m }, new object[] { item.Codbar, item.Qtd, item.ValorUnitario });   // o preço do orçamento
                Assert.Equal(22.47m, venda.Total);
                Assert.Equal(22.47m, Assert.Single(venda.ListaPagamentos).ValorPago);
                // The lock stays while the sale is open.
                Assert.True(File.Exists(Path.Combine(importacao, "0051.LCK")));

                // gerarDadosOrcamento builds the cupom data from the sale itself, so the .FIN
                // reflects what was sold.
                venda.oOrcamento.VendaFinalizada(true, venda.gerarDadosOrcamento());   // o que a venda finalizada (e a reimpressão) devolve

                var fin = JObject.Parse(File.ReadAllText(Path.Combine(exportacao, "0051.FIN")));
                // The SubTotal 22.47 is the budget's 3 × 7.49.
                Assert.Equal(new object[] { "7896000000048", 22.47m, 22.47m },
                    new object[] { (string)fin["ListaItens"][0]["CodBar"], (decimal)fin["ListaItens"][0]["SubTotal"], (decimal)fin["ListaPagamento"][0]["ValorPago"] });
            }
            finally
            {
                Fontes();
                Directory.Delete(importacao, true);
                Directory.Delete(exportacao, true);
            }
        }

        [Fact]
        public void Catraca_bloqueia_as_comandas_da_lista_e_libera_a_vendida()
        {
            string importacao = Pasta(), catraca = Pasta();
            try
            {
                // Budgets "15" and "16" with one item each.
                foreach (string comanda in new[] { "15", "16" })
                    File.WriteAllText(Path.Combine(importacao, comanda + ".ORC"), "{\"ListaItens\":[{\"CodBar\":\"1\",\"Qtd\":1,\"ValorUnitario\":9.5}]}");
                Fontes(importacao, catraca: catraca);

                var multi = new MultiORC();
                multi.CarregarListaOrcamentos();
                // Listing writes one file per budget in the turnstile folder, with the code padded
                // to three digits.
                Assert.Equal(new[] { "015", "016" }, Directory.GetFiles(catraca).Select(Path.GetFileName).OrderBy(f => f));

                Assert.True(multi.CarregarOrcamento("15"));
                Assert.True(multi.EmitirOrcamento());
                // Finishing budget 15 removes only its file, so "016" stays blocked.
                multi.VendaFinalizada(true, Cupom("SAT_000015", multi.OrcamentoAtivo));

                Assert.Equal(new[] { "016" }, Directory.GetFiles(catraca).Select(Path.GetFileName));
            }
            finally
            {
                Fontes();
                Directory.Delete(importacao, true);
                Directory.Delete(catraca, true);
            }
        }

        static void ConectarKhan(ServidorSql khan, string modo)
        {
            // Points the Khan parameters at this test's server and sets the mode that chooses the
            // direction ("Importa Orçamento" or "Exporta Venda").
            Khan.Khan_SQL_Server.Valor = "127.0.0.1";
            Khan.Khan_SQL_Porta.Valor = khan.Porta.ToString();
            Khan.Khan_SQL_DataBase.Valor = khan.BaseDados;
            Khan.Khan_SQL_User.Valor = "sa";
            Khan.Khan_SQL_Pass.Valor = "standin";
            Khan.Khan_Modo.Valor = modo;
            // Company "01" matches CODEMPRESA in the seeded and exported rows. The call also
            // clears the file sources, so only Khan is read.
            Fontes(empresaKhan: "01");
        }

        /// <summary>
        /// ExecuteScalar returns the first column of the first row, so one helper serves both the
        /// inserts and the single-value checks.
        /// </summary>
        static object SqlKhan(ServidorSql khan, string sql)
        {
            using (var c = new SqlConnection(khan.StringConexao()))
            {
                c.Open();
                return new SqlCommand(sql, c).ExecuteScalar();
            }
        }

        static string ScriptKhan => Path.Combine(ServidorSql.RaizRepositorio(), "stubs", "Khan", "Khan.sql");

        [Fact]
        public void Pedido_do_KHAN_vira_orcamento_e_recebe_a_nota_emitida()
        {
            using (var khan = ServidorSql.Iniciar(ScriptKhan, "KHAN"))
            {
                try
                {
                    // Order 501, sequence 1, with one item of 2 units at 24.906 and a 1.5
                    // discount.
                    SqlKhan(khan, "INSERT INTO ARFAT (NUMPED, SEQPED, DATPED, NOMCAD, NUMDOC1, CODEMPRESA) VALUES (501, 1, '2025-03-10', 'JOSE DA SILVA', '12345678909', '01')");
                    SqlKhan(khan, "INSERT INTO ARFAT_ITENS (NUMPED, SEQPED, SEQ, CODPRO, NOMPRO, UNIPRO, CODCLASS, PICMS, SITTRIB, PPIS, SITTRIB_PIS, PCOFINS, SITTRIB_COFINS, PRUNIT, QTDPRO, VDESC) " +
                                  "VALUES (501, 1, 1, '7891000100103', 'ARROZ 5KG', 'UN', '10063021', 7, '00', 1.65, '01', 7.6, '01', 24.906, 2, 1.5)");
                    ConectarKhan(khan, "Importa Orçamento");

                    var multi = new MultiORC();
                    multi.CarregarListaOrcamentos();
                    var pedido = Assert.Single(multi.ListaOrcamentos);
                    // The budget code joins order and sequence as "501-1".
                    Assert.Equal("501-1", pedido.Codigo);
                    Assert.Equal(new DateTime(2025, 3, 10), pedido.DataHora);
                    Assert.Equal("12345678909", pedido.Cliente.CpfCnpj);
                    var item = Assert.Single(pedido.ListaItens);
                    // The price is read back rounded to 24.91, the rates with two decimals, and
                    // Obs holds the code in a tag that links the item to the order.
                    Assert.Equal(new[] { "7891000100103", "7.00", "1.65", "24.91", "2", "1.5", "<KAN>501-1</KAN>" },
                        new[] { item.CodBar, item.Aliquota, item.AliquotaPis, item.ValorUnitario.ToString(CultureInfo.InvariantCulture), item.Qtd.ToString(CultureInfo.InvariantCulture), item.Desconto.ToString(CultureInfo.InvariantCulture), item.Obs });

                    Assert.True(multi.CarregarOrcamento("501-1"));
                    Assert.True(multi.EmitirOrcamento());
                    multi.VendaFinalizada(true, Cupom("NFCe_1_77", multi.OrcamentoAtivo));   // como boVenda nomeia a NFC-e

                    // Finishing writes the number "77" from the identification and the access key
                    // from Cupom onto the order row.
                    Assert.Equal("77", SqlKhan(khan, "SELECT NUMNF FROM ARFAT WHERE NUMPED = 501 AND SEQPED = 1"));
                    Assert.Equal("35250312345678000195650010000000771000000770", SqlKhan(khan, "SELECT NFE_IDNOTA FROM ARFAT WHERE NUMPED = 501"));
                    multi.CarregarListaOrcamentos();
                    Assert.Empty(multi.ListaOrcamentos);   // faturado: sai da lista do caixa
                }
                finally { Fontes(); }
            }
        }

        [Fact]
        public void Venda_exportada_ao_KHAN_como_pedido_e_depois_cancelada()
        {
            using (var khan = ServidorSql.Iniciar(ScriptKhan, "KHAN"))
            {
                try
                {
                    ConectarKhan(khan, "Exporta Venda");
                    // The document is punctuated here, but the exported row holds digits only.
                    var cupom = new BaseOrcamento.dadosCupom
                    {
                        Id_VendaSQL = 12, IdentificacaoCupom = "NFCe_1_123", DataHoraEmissao = new DateTime(2025, 3, 11, 9, 30, 0),
                        Cliente = new BaseOrcamento.clienteOrc { CpfCnpj = "123.456.789-09", Nome = "MARIA", UF = "SP" },
                    };
                    cupom.ListaItens.Add(new BaseOrcamento.itensCupom { CodBar = "7891000100103", Qtd = 2, ValorUnitario = 3.5m, SubTotal = 7m, Cod_Vendedor = 4 });
                    cupom.ListaItens.Add(new BaseOrcamento.itensCupom { CodBar = "BRINDE", Qtd = 1 });   // sem valor: não vai
                    cupom.ListaPagamento.Add(new BaseOrcamento.pagOrc { TipoPagamento = 3, Descricao = "CARTAO DE CREDITO", ValorPago = 7m });

                    var multi = new MultiORC();
                    // No budget was loaded. In export mode, VendaFinalizada alone writes the sale
                    // as a Khan order.
                    multi.VendaFinalizada(true, cupom);

                    using (var c = new SqlConnection(khan.StringConexao()))
                    {
                        c.Open();
                        var r = new SqlCommand("SELECT NUMPED_INT, TIPPAG, TIPODOC1, NUMDOC1, CODVEN, NUMNF, ESTENT, CODEMPRESA, FLAGCAN FROM vINT_Ecommerce_Pedidos", c).ExecuteReader();
                        Assert.True(r.Read());
                        // One order row: seller 4 comes from the item, NUMNF "123" matches the end
                        // of the identification, state SP and company "01" are passed through, and
                        // FLAGCAN starts false.
                        Assert.Equal(new object[] { 122, 35, 2, "12345678909", 4, "123", "SP", "01", false }, Enumerable.Range(0, 9).Select(r.GetValue));
                        Assert.False(r.Read());
                    }
                    Assert.Equal("7891000100103", SqlKhan(khan, "SELECT CODPRO FROM vINT_Ecommerce_Pedidos_Itens WHERE NUMPED_INT = 122 AND SEQ_INT = 1"));
                    // Only one item row, since the item without a value is dropped.
                    Assert.Equal(1, SqlKhan(khan, "SELECT COUNT(*) FROM vINT_Ecommerce_Pedidos_Itens"));
                    // The single parcel holds the 7.0 card payment.
                    Assert.Equal(7.0, SqlKhan(khan, "SELECT VALOR FROM vINT_Ecommerce_Pedidos_Parcelas WHERE NUMPED_INT = 122"));

                    multi.VendaCancelada(cupom);

                    // Cancelling flips FLAGCAN on the same order row instead of adding one.
                    Assert.Equal(true, SqlKhan(khan, "SELECT FLAGCAN FROM vINT_Ecommerce_Pedidos WHERE NUMPED_INT = 122"));
                }
                finally { Fontes(); }
            }
        }

        [Fact]
        public void Pre_venda_NossaLoja_importada_e_encerrada_com_o_cupom()
        {
            // An empty file with this name sits in the current folder for the whole test and is
            // removed in finally; the pre-sale listing runs while it exists.
            File.WriteAllText("JetLojaVenda_NL.exe", "");
            try
            {
                // The pre-sale number 345 is the code it is listed and loaded under.
                var venda = new Vendas { Modelo = "55", Serie = "1", Numero = 345, cod_sit = -1, dt_recebimento = DateTime.Now, dtModify = DateTime.Now, Operator = "NL", id_turno = 1 };
                venda.VendaItens.Add(new VendaItens { seq_item = 1, codbar = "7891000100103", Descricao = "ARROZ 5KG", quantidade = 2, ValorUnitario = 24.9m, sigla_unid = "UN", cod_vendedor = 3, SubTotal = 49.8m });
                venda.VendaPag.Add(new VendaPag { CodForma = "1", TipoFormaPagamento = 1, Valor = 49.8m });
                // Semear.Gravar stores the sale, its item and its payment in the store database,
                // which fills id_Venda used below.
                Semear.Gravar(venda);
                // With every other source cleared, the listing still shows the pre-sale; Contains
                // is used since other entries may also be present.
                Fontes();

                var multi = new MultiORC();
                multi.CarregarListaOrcamentos();
                Assert.Contains(multi.ListaOrcamentos, o => o.Codigo == "345");
                Assert.True(multi.CarregarOrcamento("345"));
                var item = Assert.Single(multi.OrcamentoAtivo.ListaItens);
                Assert.Equal(new object[] { "7891000100103", 2m, 24.9m, 3 }, new object[] { item.CodBar, item.Qtd, item.ValorUnitario, item.Cod_Vendedor });
                Assert.Equal(49.8m, Assert.Single(multi.OrcamentoAtivo.ListaPagamento).ValorPago);
                // carregada de novo, a pré-venda não repete o pagamento
                Assert.True(multi.CarregarOrcamento("345"));
                Assert.Equal(49.8m, Assert.Single(multi.OrcamentoAtivo.ListaPagamento).ValorPago);
                Assert.True(multi.EmitirOrcamento());

                // Finishing closes the pre-sale with a VendasCancelamento row naming the cupom,
                // and the pre-sale then leaves the list.
                multi.VendaFinalizada(true, Cupom("NFCE_1_88", multi.OrcamentoAtivo));

                Assert.Equal("Emitido cupom NFCE_1_88", Semear.Sql("SELECT Justificativa FROM VendasCancelamento WHERE IdNotaCancelada = @p0", venda.id_Venda));
                multi.CarregarListaOrcamentos();
                Assert.DoesNotContain(multi.ListaOrcamentos, o => o.Codigo == "345");
            }
            finally { File.Delete("JetLojaVenda_NL.exe"); }
        }

        /// <summary>
        /// One open order (check 1) with item 50, a subitem 8 and delivery 6, less a 4 discount: 50
        /// + 8 + 6 − 4 = 60, the card payment.
        /// </summary>
        const string PedidoAnotaAI = "{\"id\":\"64f0a1\",\"shortReference\":1234,\"check\":1,\"createdAt\":\"2025-03-10T18:30:00Z\",\"salesChannel\":\"DELIVERY\"," +
            "\"customer\":{\"name\":\"ANA CLIENTE\",\"phone\":\"11987654321\"},\"deliveryAddress\":{\"state\":\"SP\",\"city\":\"SAO PAULO\",\"streetName\":\"RUA A\",\"streetNumber\":\"10\",\"postalCode\":\"01001000\"}," +
            "\"items\":[{\"name\":\"PIZZA GRANDE\",\"quantity\":1,\"externalId\":\"7890001\",\"price\":50.0,\"observation\":\"sem cebola\",\"subitems\":[{\"name\":\"BORDA\",\"quantity\":1,\"externalId\":\"7890002\",\"price\":8.0}]}]," +
            "\"deliveryFee\":6.0,\"discounts\":[{\"amount\":4.0,\"tag\":\"CUPOM10\"}],\"payments\":[{\"code\":\"card\",\"value\":60.0,\"cardSelected\":\"VISA\"}]}";

        [Fact]
        public void Pedido_do_anota_ai_vira_orcamento_e_fica_pronto_com_a_venda()
        {
            using (var anotaAi = new ServidorHttp("AnotaAi", "--token tok-loja"))
            {
                try
                {
                    string pedidos = Path.Combine(anotaAi.PastaDados, "pedidos");
                    File.WriteAllText(Path.Combine(pedidos, "64f0a1.json"), PedidoAnotaAI);
                    // A copy of the order with a new id and reference 1235 in state 2, which the
                    // listing must skip.
                    File.WriteAllText(Path.Combine(pedidos, "64f0b2.json"), PedidoAnotaAI.Replace("64f0a1", "64f0b2").Replace("1234", "1235").Replace("\"check\":1", "\"check\":2"));
                    // A client whose phone equals the order's customer phone, so the budget can
                    // find the client through it.
                    var cliente = Semear.Gravar(new Cliente { Nome_Razao = "ANA CLIENTE", Cpf_Cnpj = "52998224725", Fisica_Juridica = 1, DtModify = DateTime.Now });
                    Semear.Gravar(new Fone_Cliente { Id_Cliente = cliente.Id_Cliente, Fone_Cliente1 = "11987654321" });
                    // The order source calls this server under this path, with the token set
                    // through Fontes.
                    AnotaAI.UrlBase.Valor = anotaAi.Url + "/partnerauth";
                    Fontes(tokenAnotaAI: "tok-loja");

                    var multi = new MultiORC();
                    multi.CarregarListaOrcamentos();
                    Assert.Equal(new[] { "1234" }, multi.ListaOrcamentos.Select(o => o.Codigo));   // o pronto (check 2) não vem
                    Assert.True(multi.CarregarOrcamento("1234"));
                    var orc = multi.OrcamentoAtivo;
                    // The subitem becomes its own line and the delivery fee a last item.
                    Assert.Equal(new[] { "PIZZA GRANDE", "BORDA", "Taxa de Entrega" }, orc.ListaItens.Select(i => i.Descricao));
                    Assert.Equal("<AnotaAI:1234>sem cebola", orc.ListaItens[0].Obs);
                    Assert.Equal(4m, orc.Desconto);
                    Assert.Equal("52998224725", orc.Cliente.CpfCnpj);   // pelo telefone
                    var pagamento = Assert.Single(orc.ListaPagamento);
                    // The card payment maps to internal code 3 with its full 60.
                    Assert.Equal(new object[] { 3, 60m }, new object[] { pagamento.CodigoInterno, pagamento.ValorPago });
                    Assert.True(multi.EmitirOrcamento());

                    multi.VendaFinalizada(true, Cupom("NFCE_1_90", orc));

                    // Finishing moves the order file to check 2, the state that kept the copy out
                    // of the list.
                    Assert.Equal(2, (int)JObject.Parse(File.ReadAllText(Path.Combine(pedidos, "64f0a1.json")))["check"]);   // AnotaAI.MudarStatusPara 1: pronto
                }
                finally { Fontes(); }
            }
        }

        [Fact]
        public void Pagamento_no_POS_do_PosControle_aguarda_ate_o_cliente_pagar()
        {
            using (var pos = new ServidorHttp("PosControle", "--key chave-loja --user loja --password segredo"))
            {
                // All five POS parameters point PdvMobi at this server with the credentials it was
                // started with.
                JalbeRix.ParametrosSQL.PosControle.EndPoint.Valor = pos.Url + "/";
                JalbeRix.ParametrosSQL.PosControle.SubscriptionKey.Valor = "chave-loja";
                JalbeRix.ParametrosSQL.PosControle.UserName.Valor = "loja";
                JalbeRix.ParametrosSQL.PosControle.Password.Valor = "segredo";
                JalbeRix.ParametrosSQL.PosControle.NumSerialPOS.Valor = "POS123";
                Assert.False(PdvMobi.Authentication("loja", "errada"));
                Assert.True(PdvMobi.Authentication("loja", "segredo"));

                // o cliente passa o cartão no POS um pouco depois de a cobrança chegar lá
                var terminal = Task.Run(() =>
                {
                    // Polls up to 100 × 100 ms (10 s) for the charge file, waits 1.5 s more, then
                    // tells the server the card was paid on terminal POS123.
                    for (int i = 0; i < 100 && Directory.GetFiles(Path.Combine(pos.PastaDados, "cobrancas")).Length == 0; i++) Thread.Sleep(100);
                    Thread.Sleep(1500);
                    using (var web = new WebClient()) web.UploadString(pos.Url + "/pos/POS123/pagar", "");
                });
                var pdv = new PdvMobi();
                // Returns true only after the payment arrives, so the call waits through the
                // terminal's delay.
                Assert.True(pdv.SmartTef_Pagamento(25.9m, PdvMobi.TipoTransacao.Credito));

                // Wait rethrows a failure inside the terminal task, such as a failed upload.
                terminal.Wait();
                Assert.StartsWith("2", pdv.TransacaoPOS.ComandaStatus);
                var pago = Assert.Single(pdv.TransacaoPOS.Pagamentos());
                // A credit sale of 25.9 paid at once, so TEFType "02" and a single installment.
                Assert.Equal(new object[] { 25.9m, "02", "1" }, new object[] { pago.PaidAmount, pago.TEFType, pago.TEFParcelas });
                var cobranca = JObject.Parse(File.ReadAllText(Directory.GetFiles(Path.Combine(pos.PastaDados, "cobrancas")).Single()));
                // The charge file the server saved holds the serial, payment id "2" and the amount
                // sent.
                Assert.Equal(new[] { "POS123", "2", "25.9" }, new[] { (string)cobranca["NumSerialPOS"], (string)cobranca["IDPagamento"], (string)cobranca["Amount"] });
            }
        }

        [Fact]
        public void Tabela_do_IBPT_baixada_do_servidor_NT_e_carregada_em_NCM_NBS()
        {
            using (var servidorNT = new ServidorHttp("ServidorNT"))
            {
                // The trailing "/" lets later paths be built by plain concatenation, as in pasta +
                // "programa.exe".
                string ibpt = Path.Combine(servidorNT.PastaDados, "ibpt"), pasta = Pasta() + "/";
                Directory.CreateDirectory(ibpt);
                // Two months ahead in dd/MM/yyyy, so the downloaded table is in force and its
                // validity can be checked exactly.
                string validade = DateTime.Today.AddMonths(2).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                // Two NCM lines, both expected in NCM_NBS; the full code's description is the one
                // later shown.
                File.WriteAllText(Path.Combine(ibpt, "NCM_Completo.CSV"),
                    "22030000;;01/01/2012;31/12/9999;Ato Declaratorio 34;Cervejas de malte\n2203;;01/01/2012;31/12/9999;Ato Declaratorio 34;Cervejas\n");
                File.WriteAllText(Path.Combine(ibpt, "TabelaIBPTaxSP.csv"), "codigo;ex;tipo;descricao;nacionalfederal;importadosfederal;estadual;municipal;vigenciainicio;vigenciafim;chave;versao;fonte\n" +
                    "22030000;;0;CERVEJAS;13.45;15.45;18.00;0.00;01/01/2025;" + validade + ";A1B2C3;25.1.A;IBPT\n");
                // Emptied so the count after the load reflects only this run.
                Semear.Sql("DELETE FROM NCM_NBS");
                // State SP is the one whose table the request log later shows being fetched.
                Emitente.UF.Valor = "SP";

                // o programa, num processo seu, com "ServidorNT" (NTWeb.getUrlServidorNT) no seu .config: o shell C# do Mono copiado
                // como programa.exe roda o trabalho (num AppDomain novo o Mono troca esse .config pelo da web se há System.Web carregado)
                string bin = AppDomain.CurrentDomain.BaseDirectory, programa = pasta + "programa.exe";
                // The runtime's C# shell, copied as a program so it can carry its own .config.
                File.Copy(Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location), "csharp.exe"), programa);
                File.WriteAllText(programa + ".config", "<configuration><appSettings><add key=\"ServidorNT\" value=\"" + servidorNT.Url.Substring(7) + "\"/></appSettings></configuration>");
                // The script reads Parconex.ini and runs the table check with the folder as its
                // argument.
                File.WriteAllText(pasta + "trabalho.cs", "System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(\"pt-BR\");\n" +
                    "JalbeRix.JetLojaSQL.LerParconex();\nJalbeRix.DeOlhoNoImposto.VerificarValidadeTabelaSQL(\"" + pasta + "\");\n");
                // The working directory is the tests' own, so the relative Parconex path resolves
                // as it does here; MONO_PATH lets the two referenced assemblies find their
                // dependencies in bin.
                var inicio = new ProcessStartInfo("mono", $"\"{programa}\" -r:\"{Path.Combine(bin, "JalbeRix.dll")}\" -r:\"{Path.Combine(bin, "NtClass.dll")}\" \"{pasta}trabalho.cs\"")
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Environment.CurrentDirectory };
                inicio.EnvironmentVariables["MONO_PATH"] = bin;
                string saida;
                using (var processo = Process.Start(inicio))
                {
                    // Standard error is read in the background while standard output is read to
                    // the end, so neither pipe fills up and blocks the process.
                    var erros = processo.StandardError.ReadToEndAsync();
                    saida = processo.StandardOutput.ReadToEnd() + erros.Result;
                    processo.WaitForExit();
                }
                // Deleted before the assertions so a failing assertion does not leave it behind.
                Directory.Delete(pasta, true);

                // The process output is the failure message, so a crash in the child shows up in
                // the test result.
                Assert.True(2.Equals(Semear.Sql("SELECT COUNT(*) FROM NCM_NBS")), saida);
                var cerveja = DeOlhoNoImposto.BuscarNCM_SQL("22030000", "");
                Assert.Equal(new[] { 13.45m, 15.45m, 18m }, new[] { cerveja.NacionalFederal, cerveja.ImportadosFederal, cerveja.Estadual });
                Assert.Equal(DateTime.Today.AddMonths(2), cerveja.ValidadeIBPT);
                // The description comes from the NCM list, joined to the code, not from the rate
                // table.
                Assert.Equal("22030000-Cervejas de malte", cerveja.Descricao);
                // Each download adds a cache query value, so the server log shows the request with
                // it.
                Assert.Contains("GET /ibpt/TabelaIBPTaxSP.csv?cache=", File.ReadAllText(Path.Combine(servidorNT.PastaDados, "acessos.log")));
            }
        }
    }
}
