/*
 * Exercises the store-database data-access classes of the JalbeRix module against a shared test
 * database. Each test either seeds rows through Semear.Gravar or calls a DAO directly, then reads
 * the data back through DAO queries and asserts on the shapes and totals they return. The
 * BancoLoja collection gives the tests one database fixture, and xUnit runs the tests of a
 * collection one after another. Because that database is shared, the tests rely on distinct
 * numbers, operators, days and codes rather than on empty tables. Some tests also set static
 * configuration (Emitente, BackupSQL, Login) or drive WinForms screens, and the import test feeds
 * files from a temporary folder through a screen subclass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Enterprise.Tests.BancoLoja;
using JalbeRix;
using JalbeRix.DAL;
using JalbeRix.Forms;
using JalbeRix.ParametrosSQL;
using NtClass;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>Os demais trabalhos de dados de 005 no banco da loja (vendas, clientes, caixa, cadastros, backup, CEP).</summary>
    [Collection("BancoLoja")]
    public class JalbeRixDaosTests
    {
        /// <summary>
        /// Builds an unsaved sale whose note time and receipt time are both 10:00 of the given day,
        /// so the sale sits inside that day whichever of the two dates a query filters on; Serie is
        /// fixed at "1", and operator and shift default to "CAIXA" and 1, which the day-close tests
        /// override.
        /// </summary>
        static Vendas Venda(string modelo, int numero, DateTime dia, int codSit, decimal total, string operador = "CAIXA", int turno = 1) => new Vendas
        {
            Modelo = modelo, Serie = "1", Numero = numero, cod_sit = codSit, TotalLiquido = total, dt_nota = dia.AddHours(10),
            dt_recebimento = dia.AddHours(10), dtModify = DateTime.Now, Operator = operador, id_turno = turno,
        };

        /// <summary>
        /// Seeds an NFC-e (model 65) with a customer CPF, a cancelled NF-e (model 55), an NFC-e on
        /// the next day and a SAT coupon on the same day. BuscarDataRef is expected to merge the
        /// chosen models into one list keyed by strings such as "NFCe_1_10" (kind, series, number)
        /// or "SAT_900001_123" (kind, SAT number, coupon number). The next-day NFC-e must not
        /// appear, and asking for model "65" alone drops both the NF-e and the SAT entry.
        /// </summary>
        [Fact]
        public void Vendas_do_dia_juntam_SAT_NFe_e_NFCe_filtradas_por_modelo_com_cancelada_e_lista_de_NFes()
        {
            var dia = new DateTime(2024, 2, 10);
            var nfce = Venda("65", 10, dia, 100, 30m);
            nfce.VendaCliente = new VendaCliente { nome_razao = "CONSUMIDOR", cpf_cnpj = "12345678909" };
            Semear.Gravar(nfce);
            var nfe = Venda("55", 20, dia, 100, 80m);
            nfe.VendasCancelamento.Add(new VendasCancelamento { IdCancelamento = "ID11011135240200", Justificativa = "VALOR ERRADO", Modelo = "55" });
            Semear.Gravar(nfe);
            Semear.Gravar(Venda("65", 11, dia.AddDays(1), 100, 5m));
            Semear.Gravar(new SAT_Pedido { NR_SAT = "900001", NUM_CFE = "123", COD_SIT = 0, DT_DOC = dia.AddHours(9), Total_Liquido = 12.5m, SAT_XML = "<CFe><infCFe/></CFe>" });

            var lista = daoVendasLazyLoad.BuscarDataRef(dia, new[] { "59", "55", "65" }).ToDictionary(d => d.IdVenda);

            // Ordinal ordering keeps the expected key order independent of the current culture's
            // string comparison.
            Assert.Equal(new[] { "NFCe_1_10", "NFe_1_20", "SAT_900001_123" }, lista.Keys.OrderBy(k => k, StringComparer.Ordinal));
            // The NF-e counts as cancelled because a VendasCancelamento row was attached to it,
            // even though its cod_sit is still 100.
            Assert.Equal(new[] { false, true, false }, new[] { "NFCe_1_10", "NFe_1_20", "SAT_900001_123" }.Select(k => lista[k].Cancelado));
            Assert.Equal("12345678909", lista["NFCe_1_10"].Cliente);
            Assert.Equal("VALOR ERRADO", lista["NFe_1_20"].JustificativaCancelamento);
            Assert.Equal("<CFe><infCFe/></CFe>", lista["SAT_900001_123"].Xml);
            Assert.Equal(new[] { "NFCe_1_10" }, daoVendasLazyLoad.BuscarDataRef(dia, new[] { "65" }).Select(d => d.IdVenda));

            // ListarNFes reports the cancelled note as "Cancelada", and with the extra argument 30
            // the same note is no longer listed, so that argument narrows the result.
            var nfes = daoVendas.ListarNFes("55", "1");
            Assert.Equal("Cancelada", nfes.Single(n => n.Numero == 20).Situacao);
            Assert.DoesNotContain(daoVendas.ListarNFes("55", "1", 30), n => n.Numero == 20);
        }

        /// <summary>
        /// The sale XML and its cancellation event carry the same emitter CNPJ and access key, and
        /// the test expects the imported cancellation to attach to the sale with that key.
        /// </summary>
        const string Cnpj = "12345678000195";
        const string Chave = "35240212345678000195650010000000421123456780";

        /// <summary>
        /// Minimal authorised NFC-e process: one item of 2 units at 3.50 (7.00) with ICMS00 at 18%,
        /// a payment of 7.00 with code 01, and a protocol with status 100. The test later expects
        /// this exact string back from Busca_XML, so any edit here also changes that assertion.
        /// </summary>
        static string XmlNFCe() =>
            "<nfeProc versao=\"4.00\" xmlns=\"http://www.portalfiscal.inf.br/nfe\"><NFe><infNFe Id=\"NFe" + Chave + "\" versao=\"4.00\">" +
            "<ide><cNF>12345678</cNF><natOp>VENDA</natOp><mod>65</mod><serie>1</serie><nNF>42</nNF><dhEmi>2024-02-11T10:00:00-03:00</dhEmi>" +
            "<tpNF>1</tpNF><idDest>1</idDest><tpAmb>1</tpAmb><finNFe>1</finNFe><indFinal>1</indFinal><indPres>1</indPres></ide>" +
            "<emit><CNPJ>" + Cnpj + "</CNPJ></emit><dest><CPF>98765432100</CPF><xNome>JOSE IMPORTADO</xNome></dest>" +
            "<det nItem=\"1\"><prod><cProd>1</cProd><cEAN>7890000000017</cEAN><xProd>SABAO EM BARRA</xProd><NCM>34011190</NCM><CFOP>5102</CFOP>" +
            "<uCom>UN</uCom><qCom>2.0000</qCom><vUnCom>3.50</vUnCom><vProd>7.00</vProd></prod><imposto><ICMS><ICMS00><CST>00</CST><vBC>7.00</vBC>" +
            "<pICMS>18.00</pICMS><vICMS>1.26</vICMS></ICMS00></ICMS></imposto></det><total><ICMSTot><vNF>7.00</vNF></ICMSTot></total>" +
            "<transp><modFrete>9</modFrete></transp><pag><detPag><tPag>01</tPag><vPag>7.00</vPag></detPag></pag></infNFe></NFe>" +
            "<protNFe><infProt><nProt>135240000000001</nProt><cStat>100</cStat></infProt></protNFe></nfeProc>";

        /// <summary>
        /// Cancellation event for the same key and protocol; its xJust text is what the test
        /// expects to find as the stored justification.
        /// </summary>
        static string XmlCancelamento() =>
            "<procEventoNFe versao=\"1.00\"><evento><infEvento Id=\"ID110111" + Chave + "01\"><CNPJ>" + Cnpj + "</CNPJ><chNFe>" + Chave + "</chNFe>" +
            "<dhEvento>2024-02-11T10:20:00-03:00</dhEvento><tpEvento>110111</tpEvento><detEvento><nProt>135240000000001</nProt>" +
            "<xJust>CLIENTE DESISTIU DA COMPRA</xJust></detEvento></infEvento></evento></procEventoNFe>";

        /// <summary>A tela de importação como o 006 a usa (SalvarXmlVenda): os XMLs de uma pasta, importados de uma vez.</summary>
        class ImportacaoDePasta : ImportarXmlVenda
        {
            /// <summary>
            /// Mimics one import run. The protected file list is reset first so a second call does
            /// not carry over the previous run's files, then the folder's XMLs are added, the grid
            /// is bound to the list and the import button handler is invoked directly. Returns true
            /// only if every listed file ended with BdSaved set; for an empty list All returns
            /// true.
            /// </summary>
            public bool Importar(string pasta)
            {
                listaXmls = new List<ItemXMLBD>();
                AdicionarArquivos(pasta);
                ntGrid1.DataSource = listaXmls;
                btnImportar_Click_1(this, EventArgs.Empty);
                return listaXmls.All(x => x.BdSaved);
            }
        }

        /// <summary>
        /// Imports the sale XML, then deletes it and imports only the cancellation XML from the
        /// same folder. It then checks the stored sale, item and payment, the customer and product
        /// created from the XML, and the attached cancellation. Finally it expects the accountant
        /// export to list the sale twice, once as emitted and once as cancelled.
        /// </summary>
        [Fact]
        public void XML_de_NFCe_e_do_seu_cancelamento_importados_da_pasta_e_exportados_para_o_contador()
        {
            // The emitter CNPJ is set with punctuation, while the XML carries the bare digits of
            // the same number.
            Emitente.Cnpj.Valor = "12.345.678/0001-95";
            string pasta = Path.Combine(Path.GetTempPath(), "xmlvenda" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            File.WriteAllText(Path.Combine(pasta, "venda.xml"), XmlNFCe());

            // Forms whose type name is MessageBoxForm are closed as they open, so a message raised
            // during the import does not leave the test waiting for a click.
            using (var tela = new ImportacaoDePasta())
            using (Janelas.AoAbrir(f => f.GetType().Name == "MessageBoxForm", f => f.Close()))
            {
                // The screen is shown before importing, since the import runs through its grid and
                // its button handler.
                tela.Show();
                Assert.True(tela.Importar(pasta));
                File.Delete(Path.Combine(pasta, "venda.xml"));
                File.WriteAllText(Path.Combine(pasta, "cancelamento.xml"), XmlCancelamento());
                Assert.True(tela.Importar(pasta));
            }

            Vendas venda = daoVendas.BuscarNFe("65", 42, "1");
            Assert.Equal(Chave, venda.CHV_NFE);
            Assert.Equal(7m, venda.TotalLiquido);
            var item = Assert.Single(venda.VendaItens);
            // The 18% ICMS00 item is expected to map to the aliquot with code "T18", and qCom
            // 2.0000 to a quantity of 2.
            Assert.Equal(("7890000000017", 2m, "T18"), (item.codbar, item.quantidade, item.cod_aliq));
            Assert.Equal("01", Assert.Single(venda.VendaPag).CodForma);
            Assert.Equal("JOSE IMPORTADO", daoClientes.BuscaPorCodigo(venda.VendaCliente.id_cliente.Value, "Teste").Nome_Razao);
            Assert.Equal("SABAO EM BARRA", daoMercadorias.BuscaCodigoSQL("7890000000017").Mercadoria.descricao);
            Assert.Equal("CLIENTE DESISTIU DA COMPRA", Assert.Single(venda.VendasCancelamento).Justificativa);

            // The pending-only export is filtered to this sale's id because other tests share the
            // database and could add rows for the same day.
            var exportados = daoVendas.Busca_XML(new DateTime(2024, 2, 11), new DateTime(2024, 2, 11), apenasPDC_Pendente: true).Where(x => x.id == venda.id_Venda);
            Assert.Equal(new[] { "Emitido", "Cancelado" }, exportados.Select(x => x.Situacao.ToString()));
            Assert.Equal(XmlNFCe(), exportados.First().xml);
        }

        /// <summary>
        /// Inserts two cancellations for the same sale. The second, which has an IdCancelamento,
        /// must replace the first so only one row remains. Cancelling a sale linked to an exchange
        /// (Acertos of type "T") must also mark that exchange cancelled and append a line to its
        /// Obs.
        /// </summary>
        [Fact]
        public void Cancelamento_de_venda_com_troca_substitui_o_anterior_e_cancela_a_troca()
        {
            var troca = Semear.Gravar(new Acertos { Tipo = "T", Data = new DateTime(2024, 2, 12), dtModify = DateTime.Now, Obs = "Troca de tamanho" });
            Semear.Gravar(new AcertoItem { id_Acertos = troca.id_Acertos, codbar = "7891111111111", qtd = 1, ValorUnitario = 10m });
            var venda = Venda("65", 30, new DateTime(2024, 2, 12), 100, 10m);
            venda.id_troca = troca.id_Acertos;
            Semear.Gravar(venda);

            Assert.True(daoVendas.InserirCancelamento(new VendasCancelamento { IdNotaCancelada = venda.id_Venda, Justificativa = "PRIMEIRA TENTATIVA", Modelo = "65" }));
            Assert.True(daoVendas.InserirCancelamento(new VendasCancelamento { IdNotaCancelada = venda.id_Venda, Justificativa = "CLIENTE DESISTIU", Modelo = "65", IdCancelamento = "ID110111" }));

            Vendas cancelada = daoVendas.BuscarNFe(venda.id_Venda);
            var cancelamento = Assert.Single(cancelada.VendasCancelamento);
            Assert.Equal("CLIENTE DESISTIU", cancelamento.Justificativa);
            Assert.NotNull(cancelamento.DataHora);
            Assert.True(cancelada.Acertos.Cancelado);
            Assert.Equal("7891111111111", Assert.Single(cancelada.Acertos.AcertoItem).codbar);
            // Expected Obs: the original text, a newline, then "Troca cancelada em " followed by
            // text the test does not check.
            Assert.StartsWith("Troca de tamanho\nTroca cancelada em ", daoAcertos.BuscarAcerto(troca.id_Acertos).Obs);
            // A nonexistent exchange id makes CancelarTroca return false.
            Assert.False(daoAcertos.CancelarTroca(-5));
        }

        /// <summary>
        /// Three coupons on the same day and shift: 456 issued by CX1, 457 cancelled (COD_SIT 2) by
        /// CX1, and 458 issued by CX9, which the CX1 day-close must leave out.
        /// </summary>
        [Fact]
        public void CFe_SAT_achado_pelo_numero_e_fechamento_do_dia_do_operador_com_cancelado_e_pagamentos()
        {
            var dia = new DateTime(2024, 2, 13);
            var vendido = new SAT_Pedido { NR_SAT = "900001", NUM_CFE = "456", COD_SIT = 0, DT_DOC = dia.AddHours(9), DtRef = dia, Operator = "CX1", id_turno = 1, Total_Liquido = 20m };
            vendido.SAT_Item.Add(new SAT_Item { seq_item = 1, codbar = "7891234500017", quantidade = 2, ValorUnitario = 10.5m, SubTotal = 21m, Desconto = 1m, DescontoRateio = 0.5m, Acrescimo = 0 });
            vendido.SAT_Pag.Add(new SAT_Pag { CodForma = "1", TipoFormaPagamento = 1, Valor = 20m });
            vendido.SAT_Cliente = new SAT_Cliente { cpf_cnpj = "12345678909" };
            Semear.Gravar(vendido);
            Semear.Gravar(new SAT_Pedido { NR_SAT = "900001", NUM_CFE = "457", COD_SIT = 2, DT_DOC = dia.AddHours(10), DtRef = dia, Operator = "CX1", id_turno = 1, Total_Liquido = 15m });
            Semear.Gravar(new SAT_Pedido { NR_SAT = "900001", NUM_CFE = "458", COD_SIT = 0, DT_DOC = dia.AddHours(11), DtRef = dia, Operator = "CX9", id_turno = 1, Total_Liquido = 99m });

            // The lookup takes the coupon number padded to six digits, "000456", and still finds
            // NUM_CFE "456" with its item, payment and customer loaded.
            SAT_Pedido achado = Assert.Single(daoSAT_Pedido.BuscarPorID("000456"));
            Assert.Equal((1, 1, "12345678909"), (achado.SAT_Item.Count, achado.SAT_Pag.Count, achado.SAT_Cliente.cpf_cnpj));
            Assert.Equal(21m, Assert.Single(daoSAT_Pedido.Buscar_Id_SAT(achado.id_SAT).SAT_Item).SubTotal);

            // Worked totals for CX1, shift 1: one coupon issued (456) and one cancelled (457,
            // worth 15). Discounts add the item discount and its share of the coupon discount, 1 +
            // 0.5 = 1.5, and there are no additions.
            var fechamento = daoSAT_Pedido.MovimentoSatNoDia(dia, "CX1", 1);
            Assert.Equal((1, 1), (fechamento.QtdCuponsEmitidos, fechamento.QtdCuponsCancelados));
            Assert.Equal((15m, 1.5m, 0m), (fechamento.TotalCancelamentosCupomFechado, fechamento.TotalDescontos, fechamento.TotalAcrescimos));
            var pagamento = Assert.Single(fechamento.ListaPagamentos);
            // Payment code "1" must resolve to the form named "DINHEIRO" from the payment-form
            // data already in the database.
            Assert.Equal(("DINHEIRO", 20m), (pagamento.FormaPagamento.DescForma, pagamento.ValorTotal));
            // With no coupons on shift 2, the day-close is null rather than an empty summary.
            Assert.Null(daoSAT_Pedido.MovimentoSatNoDia(dia, "CX1", 2));
        }

        /// <summary>
        /// Seeds model-65 sales in several states for operator CX2, plus a shift-2 sale and a
        /// model-55 note. It then checks which notes are pending transmission and what the
        /// day-close summary for each model holds.
        /// </summary>
        [Fact]
        public void NFCe_pendentes_de_envio_e_fechamento_do_dia_do_operador()
        {
            var dia = new DateTime(2024, 2, 14);
            var emitida = Venda("65", 50, dia, 100, 25m, "CX2");
            emitida.VendaItens.Add(new VendaItens { seq_item = 1, codbar = "1", quantidade = 1, SubTotal = 27m, Desconto = 2m, DescontoRateio = 0, Acrescimo = 0, AcrescimoRateio = 0 });
            emitida.VendaPag.Add(new VendaPag { CodForma = "01", TipoFormaPagamento = 1, Valor = 25m });
            var cancelada = Venda("65", 51, dia, 135, 9m, "CX2");
            cancelada.VendasCancelamento.Add(new VendasCancelamento { IdCancelamento = "ID110111", Justificativa = "DESISTIU", Modelo = "65" });
            var contingencia = Venda("65", 52, dia, -100, 4m, "CX2");
            var denegada = Venda("65", 53, dia, 301, 4m, "CX2");
            var rejeitada = Venda("65", 54, dia, 225, 4m, "CX2");
            var nfe = Venda("55", 56, dia, 100, 12m, "CX2");
            nfe.VendaPag.Add(new VendaPag { CodForma = "03", TipoFormaPagamento = 3, Valor = 12m });
            Semear.Gravar(emitida, cancelada, contingencia, denegada, rejeitada, Venda("65", 55, dia, 100, 70m, "CX2", turno: 2), nfe);

            // The contingency note (-100) and the rejected note (225) are expected among the
            // pending ones; the denied (301) and authorised (100) notes are not.
            var pendentes = daoNFe.SelecionarNFesPendentes().Select(v => v.id_Venda).ToList();
            Assert.Contains(contingencia.id_Venda, pendentes);
            Assert.Contains(rejeitada.id_Venda, pendentes);
            Assert.DoesNotContain(denegada.id_Venda, pendentes);
            Assert.DoesNotContain(emitida.id_Venda, pendentes);

            // Shift 1, model 65: number 50 counts as emitted, and 51 (status 135 with a
            // cancellation row) as cancelled, worth 9. The discount total is 2 + 0 = 2. Number 55
            // is on shift 2 and number 56 is model 55, so neither counts here.
            var fechamento = daoNFe.MovimentoModelo65Dia(dia, "CX2", 1);
            Assert.Equal((1, 1), (fechamento.QtdCuponsEmitidos, fechamento.QtdCuponsCancelados));
            Assert.Equal((9m, 2m), (fechamento.TotalCancelamentosCupomFechado, fechamento.TotalDescontos));
            Assert.Equal(25m, Assert.Single(fechamento.ListaPagamentos).ValorTotal);
            // The model-55 summary holds only number 56, paid with code "03", which must resolve
            // to "CARTAO DE CREDITO".
            var fechamentoNFe = daoNFe.MovimentoModelo55Dia(dia, "CX2", 1);
            Assert.Equal((1, "CARTAO DE CREDITO", 12m), (fechamentoNFe.QtdCuponsEmitidos, fechamentoNFe.ListaPagamentos.Single().FormaPagamento.DescForma, fechamentoNFe.ListaPagamentos.Single().ValorTotal));
            // BuscarPorData keeps the authorised, cancelled and contingency NFC-e and the shift-2
            // one, but not the denied (53), the rejected (54) or the model-55 note (56).
            Assert.Equal(new[] { 50, 51, 52, 55 }, daoNFe.BuscarPorData(dia).Select(v => v.Numero).OrderBy(n => n));
        }

        /// <summary>
        /// DefinirNta11 is called after seeding so the new entries are among those it loads. The
        /// active entry demands level 5, so level 4 is refused and level 5 allowed, while the
        /// inactive entry with level 9 does not block level 4.
        /// </summary>
        [Fact]
        public void Niveis_de_acesso_ativos_da_Nta11_valem_para_as_permissoes_do_operador()
        {
            Semear.Gravar(new Nta11 { C = "TESTE-NTA-ATIVA", D = "Permissão de teste", N = "5" }, new Nta11 { C = "TESTE-NTA-INATIVA", N = "9", inativa = true });
            daoNta.DefinirNta11();
            Login.Poder = 4;
            Assert.False(Login.Permitir("TESTE-NTA-ATIVA"));
            Assert.True(Login.Permitir("TESTE-NTA-INATIVA"));
            Login.Poder = 5;
            Assert.True(Login.Permitir("TESTE-NTA-ATIVA"));
        }

        /// <summary>
        /// Seeds a customer without debt, with an e-mail and a phone, and a debtor whose NFC-e was
        /// paid with a payment flagged Divida; only the first may be anonymised.
        /// </summary>
        [Fact]
        public void Cliente_anonimizado_pela_LGPD_so_sem_divida_com_registro_do_acesso()
        {
            var semDivida = Semear.Gravar(new Cliente { Nome_Razao = "CARLOS SEM DIVIDA", Cpf_Cnpj = "11122233344", Email = "carlos@exemplo.com", Fisica_Juridica = 1, DtModify = DateTime.Now });
            Semear.Gravar(new Fone_Cliente { Id_Cliente = semDivida.Id_Cliente, Fone_Cliente1 = "(11) 95555-1234" });
            var devedor = Semear.Gravar(new Cliente { Nome_Razao = "DORA DEVEDORA", Cpf_Cnpj = "55566677788", Fisica_Juridica = 1, DtModify = DateTime.Now });
            var fiado = Venda("65", 60, new DateTime(2024, 2, 15), 100, 40m);
            fiado.VendaCliente = new VendaCliente { id_cliente = devedor.Id_Cliente, cpf_cnpj = "55566677788" };
            fiado.VendaPag.Add(new VendaPag { CodForma = "05", TipoFormaPagamento = 5, Valor = 40m, Divida = true });
            Semear.Gravar(fiado);

            // Anonymising the debtor returns false and leaves the name unchanged, as checked
            // below.
            Assert.False(daoClientes.Anonimizar("55566677788", "MinhaLGPD"));
            Assert.True(daoClientes.Anonimizar("11122233344", "MinhaLGPD"));
            Assert.True(daoClientes.Anonimizar("00000000000", "MinhaLGPD"));

            Assert.Equal("DORA DEVEDORA", daoClientes.BuscaPorCodigo(devedor.Id_Cliente, "").Nome_Razao);
            Cliente anonimo = daoClientes.BuscaPorCodigo(semDivida.Id_Cliente, "");
            // The anonymised name is built from the zero-padded customer id, today's date and the
            // given summary. For id 7 it reads "Cliente: 000007 anonimizado em ", then today's
            // date as dd/MM/yyyy, then " MinhaLGPD".
            Assert.Equal($"Cliente: {semDivida.Id_Cliente:000000} anonimizado em {DateTime.Now:dd/MM/yyyy} MinhaLGPD", anonimo.Nome_Razao);
            // The nickname becomes "Anônimo", the CPF and e-mail become empty, and the phones are
            // removed.
            Assert.Equal(("Anônimo", "", ""), (anonimo.Apelido_Fantasia, anonimo.Cpf_Cnpj, anonimo.Email));
            Assert.Empty(anonimo.Fone_Cliente);
            // Polls up to 100 times, sleeping 100 ms after each zero count (about ten seconds in
            // all), because the test allows the log row linking the customer to the summary to
            // appear after Anonimizar returns. Exactly one such row is expected.
            int registros = 0;
            for (int i = 0; i < 100 && registros == 0; i++, Thread.Sleep(100))
                registros = Convert.ToInt32(Semear.Sql("SELECT COUNT(*) FROM ClienteLOG l JOIN LGPD_Log g ON g.id_LGPD_Log = l.id_LGPD_Log WHERE l.id_Cliente = @p0 AND g.Resumo = 'MinhaLGPD'", semDivida.Id_Cliente));
            Assert.Equal(1, registros);
        }

        /// <summary>
        /// Worked totals for CX3, shift 1: a supply of 100 and a withdrawal of 60 give TotalSangria
        /// -60, TotalSuprimento 100 and TotalFundos 40. The withdrawal of 5 is on shift 2 and is
        /// left out.
        /// </summary>
        [Fact]
        public void Sangria_e_suprimento_numerados_no_fechamento_do_operador()
        {
            var dia = new DateTime(2024, 2, 16);
            Assert.True(daoFundoDeCaixa.InserirSuprimento(1, "DINHEIRO", 100m, dia.AddHours(8), "Troco inicial", 1, "CX3", dia.AddHours(8)));
            // UltimoID holds the number given to the supply just inserted, and the withdrawal
            // after it is expected to get the next number.
            int primeiro = daoFundoDeCaixa.UltimoID;
            Assert.True(daoFundoDeCaixa.InserirSangria(1, "DINHEIRO", 60m, dia.AddHours(18), "Recolhimento", 1, "CX3", dia.AddHours(18)));
            Assert.True(daoFundoDeCaixa.InserirSangria(1, "DINHEIRO", 5m, dia.AddHours(18), "Outro turno", 2, "CX3", dia));

            var fundos = daoFundoDeCaixa.ListarFundos(dia, "CX3", 1);
            Assert.Equal((-60m, 100m, 40m), (fundos.TotalSangria, fundos.TotalSuprimento, fundos.TotalFundos));
            // The list comes newest first, the withdrawal (primeiro + 1) before the supply, and
            // the withdrawal's payment name "DINHEIRO" is expected to carry code "01".
            Assert.Equal(new[] { primeiro + 1, primeiro }, fundos.FundosDeCaixa.Select(f => f.coo));
            Assert.Equal(("01", "Recolhimento"), (fundos.FundosDeCaixa[0].CodForma, fundos.FundosDeCaixa[0].obs));
        }

        /// <summary>
        /// Four purchase NF-e for one day, each numbered 700 plus its status: status 0 not yet
        /// sent, status 2, status 1 already sent, and status 6 with no XML.
        /// </summary>
        [Fact]
        public void XML_das_NFe_de_compra_recebidas_para_o_contador()
        {
            var dia = new DateTime(2024, 2, 17);
            Func<int, bool, string, Compras> compra = (codSit, enviada, xml) => new Compras
            { Modelo = "55", Serie = "1", Numero = 700 + codSit, cod_sit = codSit, dt_nota = dia, dt_recebimento = dia, dtModify = dia, PDC_Sync = enviada, NFe_XML = xml };
            var recebida = Semear.Gravar(compra(0, false, "<nfeProc>compra</nfeProc>"));
            Semear.Gravar(compra(2, false, "<nfeProc>cancelada</nfeProc>"), compra(1, true, "<nfeProc>enviada</nfeProc>"), compra(6, false, ""));

            // With the pending-only flag, only the unsent status-0 purchase comes back, as
            // "Recebido" with its XML; without the flag, two of the four are returned.
            var xmls = daoCompras.Busca_XML(dia, dia, apenasPDC_Pendente: true);

            var x = Assert.Single(xmls);
            Assert.Equal((recebida.id_compra, "Recebido", "<nfeProc>compra</nfeProc>", true), (x.id, x.Situacao.ToString(), x.xml, x.PDC_Pendente));
            Assert.Equal(2, daoCompras.Busca_XML(dia, dia).Count);
        }

        /// <summary>
        /// Seeds an ECF coupon with coo 77 under two cro values, together with its item, customer
        /// and payment, and two emitter records with different change dates.
        /// </summary>
        [Fact]
        public void Cupom_do_ECF_com_itens_cliente_e_pagamentos_e_o_emissor_na_ultima_mudanca()
        {
            Semear.Gravar(new PedVend { id_emissor = "ECF01", coo = 77, cro = 1, Data_Inicio = DateTime.Now, dtmodify = DateTime.Now, total_liquido = 9m },
                new IteVend { id_emissor = "ECF01", coo = 77, cro = 1, seq_item = 1, codbar = "1", descricao = "PAO", qtd = 3, subtotal = 9m },
                new CliVend { id_emissor = "ECF01", coo = 77, cro = 1, nome_razao = "ANA" },
                new FrmVend { id_emissor = "ECF01", coo = 77, cro = 1, seq_item = 1, codforma = "01", valor = 9m },
                new PedVend { id_emissor = "ECF01", coo = 77, cro = 2, Data_Inicio = DateTime.Now, dtmodify = DateTime.Now },
                new EmissorFiscal { id_emissor = "ECF01", DataMudanca = new DateTime(2020, 1, 1), DataEHoraDoSB = DateTime.Now, NumeroFabricacao = "BE0001" },
                new EmissorFiscal { id_emissor = "ECF01", DataMudanca = new DateTime(2022, 1, 1), DataEHoraDoSB = DateTime.Now, NumeroFabricacao = "BE0002" });

            // Buscar filters on cro as well as coo, so only the cro 1 coupon is found, with its
            // child rows loaded.
            PedVend cupom = Assert.Single(daoECF.Buscar("ECF01", 77, 1));
            Assert.Equal(("PAO", "ANA", 9m), (Assert.Single(cupom.IteVend).descricao, cupom.CliVend.nome_razao, Assert.Single(cupom.FrmVend).valor));
            // BuscarEmissor returns the record with the later DataMudanca.
            Assert.Equal("BE0002", daoECF.BuscarEmissor("ECF01").NumeroFabricacao);
        }

        [Fact]
        public void Fornecedor_achado_por_CNPJ_codigo_e_nome_com_filtro_de_transportadora()
        {
            var distribuidora = Semear.Gravar(new Fornecedor { Nome_Fornecedor = "Distribuidora Norte", Cpf_Cnpj = "11222333000181", Dtmodify = DateTime.Now });
            var transportes = Semear.Gravar(new Fornecedor { Nome_Fornecedor = "Norte Transportes", Cpf_Cnpj = "44555666000172", Transportadora = true, Dtmodify = DateTime.Now });

            // The CNPJ lookup matches punctuated input against the bare digits stored, and passing
            // the supplier code as a string also finds that supplier.
            Assert.Equal(distribuidora.Cod_Fornecedor, daoFornecedor.BuscaPorCpfCnpj("11.222.333/0001-81").Cod_Fornecedor);
            Assert.Equal("Norte Transportes", daoFornecedor.BuscaPorCpfCnpj(transportes.Cod_Fornecedor.ToString()).Nome_Fornecedor);
            // Name search ignores case and matches the word at either end of a name, so "norte"
            // finds both suppliers; the carrier filter keeps only the transport company. A partial
            // CNPJ finds the supplier whose number contains those digits.
            Assert.Equal(2, daoFornecedor.BuscaPorNome("norte").Count);
            Assert.Equal(transportes.Cod_Fornecedor, Assert.Single(daoFornecedor.BuscaPorNome("norte", apenasTransportadora: true)).Cod_Fornecedor);
            Assert.Equal(distribuidora.Cod_Fornecedor, Assert.Single(daoFornecedor.BuscaPorCpfCnpj_incompleto("112223")).Cod_Fornecedor);
        }

        [Fact]
        public void Funcionario_cadastrado_uma_vez_pelo_codigo_e_achado_pelo_nome()
        {
            // Registering code 77 twice keeps the first name, and a new employee gets Operator
            // "Imp ORC".
            Funcionario novo = daoRetaguarda.Funcionarios.CadastrarFuncionario(77, "ANA VENDEDORA");
            Funcionario denovo = daoRetaguarda.Funcionarios.CadastrarFuncionario(77, "OUTRO NOME");

            Assert.Equal(("ANA VENDEDORA", "Imp ORC"), (novo.Nome_Funcionario, novo.Operator));
            Assert.Equal("ANA VENDEDORA", denovo.Nome_Funcionario);
            Assert.Equal(77, Assert.Single(daoRetaguarda.Funcionarios.BuscaPorNome("VENDEDORA")).Id_Funcionario);
            // A non-numeric code yields null.
            Assert.Null(daoRetaguarda.Funcionarios.BuscaPorCodigo("x"));
        }

        /// <summary>
        /// Unknown colour and size codes give an empty string. The unit "kg" is looked up in lower
        /// case and returns the stored "KG" row with 3 decimals. Shift 1 already exists in the
        /// database, and the inactive shift 8 is not returned.
        /// </summary>
        [Fact]
        public void Descricoes_de_cor_tamanho_unidade_e_turno_pelo_codigo()
        {
            Semear.Gravar(new Cor { cod_cor = "AZ", desc_cor = "AZUL", dtmodify = DateTime.Now }, new Tamanho { cod_tamanho = "GG", descricao = "EXTRA GRANDE", dtmodify = DateTime.Now },
                new Turno { id_turno = 8, DescTurno = "NOITE ANTIGO", inativa = true });

            Assert.Equal(("AZUL", ""), (daoCor.DescricaoCor("AZ"), daoCor.DescricaoCor("XX")));
            Assert.Equal(("EXTRA GRANDE", ""), (daoTamanho.DescricaoTamanho("GG"), daoTamanho.DescricaoTamanho("XX")));
            Assert.Equal(("KG", "QUILOGRAMA", 3), (daoUnidade.BuscaUnidade("kg").sigla_unid, daoUnidade.BuscaUnidade("kg").Desc_Unid, daoUnidade.BuscaUnidade("kg").q_decimal));
            Assert.Equal("TURNO UNICO", daoRetaguarda.Turnos.BuscaPorCodigo(1).DescTurno);
            Assert.Null(daoRetaguarda.Turnos.BuscaPorCodigo(8));
        }

        /// <summary>
        /// id looks up an aliquot's database id by its code in the full list, so the expectations
        /// do not depend on generated ids.
        /// </summary>
        [Fact]
        public void Aliquota_achada_pelo_percentual_e_CST_ou_pelo_CST_equivalente_do_Simples()
        {
            Func<string, int> id = sigla => daoAliquotas.ListaAliquotas().Single(a => a.Sigla == sigla).id_aliq;

            // 18% resolves to "T18" both with CST 00 and with the Simples code 102. 0% with 500
            // resolves to "F", and 5% with the third argument true resolves to "S05". 7% has no
            // match, and a null percentage with a blank code also gives null.
            Assert.Equal(id("T18"), daoAliquotas.Get_IdAliq(18m, "00"));
            Assert.Equal(id("T18"), daoAliquotas.Get_IdAliq(18m, "102"));
            Assert.Equal(id("F"), daoAliquotas.Get_IdAliq(0m, "500"));
            Assert.Equal(id("S05"), daoAliquotas.Get_IdAliq(5m, "00", true));
            Assert.Null(daoAliquotas.Get_IdAliq(7m, "00"));
            Assert.Null(daoAliquotas.Get_IdAliq(null, " "));
            Assert.Equal("SUBSTITUICAO TRIBUTARIA", daoAliquotas.BuscaAliquota(id("F")).desc_aliquota);
        }

        /// <summary>
        /// Three TEF transactions, identified by NSU: two on the test day and one on the next. All
        /// are for CAIXA02 with cro 1 and equal coo and coupon coo.
        /// </summary>
        [Fact]
        public void Transacoes_TEF_do_dia_e_as_desfeitas_pela_funcao_administrativa_ou_excluidas()
        {
            var dia = new DateTime(2024, 2, 18, 15, 30, 0);
            Func<int, DateTime, string, TefVenda> tef = (coo, quando, nsu) => new TefVenda
            { id_emissor = "CAIXA02", coo = coo, coo_cupom_tef = coo, cro = 1, DTransacao = quando, DtModify = quando, valor = 10m, rede = "REDE", NSU = nsu };
            foreach (var t in new[] { tef(1, dia, "111"), tef(2, dia.AddMinutes(5), "222"), tef(3, dia.AddDays(1), "333") })
                Assert.True(daoRetaguarda.TefVenda.Insert(t));

            // BuscaPorData returns the two same-day transactions, at 15:30 and five minutes later,
            // and not the next day's.
            Assert.Equal(new[] { "111", "222" }, daoRetaguarda.TefVenda.BuscaPorData(dia).Select(t => t.NSU).OrderBy(n => n));
            // Cancelling NSU 111 through the administrative function and deleting transaction 2
            // both leave the rows in place, marked inactive. BuscaPorPK no longer finds them, a
            // second Delete returns false, and BuscaPorData still returns both with inativa set.
            daoRetaguarda.TefVenda.CancelamentoFuncaoADM("111", dia);
            Assert.True(daoRetaguarda.TefVenda.Delete("CAIXA02", 2, 2, 1));

            Assert.Null(daoRetaguarda.TefVenda.BuscaPorPK("CAIXA02", 1, 1, 1));
            Assert.Null(daoRetaguarda.TefVenda.BuscaPorPK("CAIXA02", 2, 2, 1));
            Assert.False(daoRetaguarda.TefVenda.Delete("CAIXA02", 2, 2, 1));
            Assert.Equal(2, daoRetaguarda.TefVenda.BuscaPorData(dia).Count(t => t.inativa));
        }

        /// <summary>
        /// Salvar inserts when the id is null, updates all three fields for an existing id and
        /// returns null for an unknown id; the CNPJ is stored as passed. Excluir succeeds once and
        /// then returns false.
        /// </summary>
        [Fact]
        public void Intermediador_da_venda_incluido_alterado_e_excluido()
        {
            Intermediador novo = daoIntermediador.Salvar(null, "IFOOD", "14.380.200/0001-21", "ifood-loja-1");
            Intermediador alterado = daoIntermediador.Salvar(novo.Id_Intermed, "IFOOD LTDA", "14380200000121", "ifood-loja-2");

            Assert.Equal(("IFOOD LTDA", "14380200000121", "ifood-loja-2"), (alterado.Nome, alterado.CNPJ_Intermed, alterado.Id_CadIntTran));
            Assert.Equal("IFOOD LTDA", daoIntermediador.Listar().Single(i => i.Id_Intermed == novo.Id_Intermed).Nome);
            Assert.Null(daoIntermediador.Salvar(99999, "NINGUEM", "", ""));
            Assert.True(daoIntermediador.Excluir(novo.Id_Intermed));
            Assert.False(daoIntermediador.Excluir(novo.Id_Intermed));
        }

        /// <summary>
        /// The twelve default fiscal operations are expected first. After operation 50 and its
        /// group-1 config rows are seeded, default 1 is no longer listed, while 2 to 12 remain.
        /// </summary>
        [Fact]
        public void Operacoes_fiscais_do_banco_com_as_padrao_que_faltam_e_os_tres_grupos_fiscais()
        {
            Assert.Equal(Enumerable.Range(1, 12), daoOperacoesFiscais.ListarOperacoesFiscais().Select(o => o.id_OperacaoFiscal));
            // Each config row names the NF-e field in campoNfe and carries its value in tipoTexto
            // or tipoNumerico. ListarOperacoesFiscais is expected to turn these rows into the CFOP
            // and ICMS_Aliq properties of group 1.
            Semear.Gravar(new OperacoesFiscais { id_OperacaoFiscal = 50, OperacaoFiscal = "Venda ao consumidor final", TipoOperacao = 1, Destino = 1, Finalidade = 1 },
                new OperacaoFiscalCfg { id_OperacaoFiscal = 50, id_GrupoFiscal = 1, campoNfe = "CFOP", tipoTexto = "5102" },
                new OperacaoFiscalCfg { id_OperacaoFiscal = 50, id_GrupoFiscal = 1, campoNfe = "ICMS_Aliq", tipoNumerico = 18m });

            var operacoes = daoOperacoesFiscais.ListarOperacoesFiscais();

            var venda = operacoes.Single(o => o.id_OperacaoFiscal == 50);
            Assert.Equal(("5102", 18m), (venda.Grupos.Single(g => g.id_GrupoFiscal == 1).CFOP, venda.Grupos.Single(g => g.id_GrupoFiscal == 1).ICMS_Aliq));
            Assert.Equal(Enumerable.Range(2, 11), operacoes.Where(o => o.id_OperacaoFiscal != 50).Select(o => o.id_OperacaoFiscal));
            Assert.Equal("6404", operacoes.Single(o => o.id_OperacaoFiscal == 2).Grupos.Single(g => g.id_GrupoFiscal == 2).CFOP);
            Assert.Equal(new[] { "Mercadoria sem ST", "Mercadoria com ST", "Produção Própria" }, daoOperacoesFiscais.ListarGruposFiscais().Select(g => g.GrupoFiscal));
        }

        /// <summary>
        /// Seeds twelve old backups in the local folder, file i aged 60 + i days, and configures a
        /// backup every 3 days with 30 days kept.
        /// </summary>
        [Fact]
        public void Backup_automatico_a_cada_N_dias_movido_para_a_pasta_local_e_antigos_apagados()
        {
            string publico = Path.Combine(Path.GetTempPath(), "bkp-publico" + Guid.NewGuid().ToString("N")), local = publico.Replace("publico", "local");
            Directory.CreateDirectory(publico);
            Directory.CreateDirectory(local);
            for (int i = 0; i < 12; i++)
            {
                string antigo = Path.Combine(local, $"JetLoja2023010{i:00}.BAK");
                File.WriteAllText(antigo, "antigo");
                File.SetLastWriteTime(antigo, DateTime.Now.AddDays(-60 - i));
            }
            BackupSQL.DiretorioPublico.Valor = publico;
            BackupSQL.DiretorioBkpAuto.Valor = local;
            BackupSQL.AutomaticoDias.Valor = 3;
            BackupSQL.ManterBkpDias.Valor = 30;
            // The last backup was 2 days ago, under the 3-day interval, so nothing is created or
            // deleted and the 12 files remain.
            BackupSQL.UltimoBkpData.Valor = DateTime.Today.AddDays(-2);

            BackupSQL.BackupAutomatico();
            Assert.Equal(12, Directory.GetFiles(local).Length);

            // Now the last backup was 3 days ago, so a new backup is made and moved out of the
            // public folder. The local folder ends with 10 files: the new one, which starts with
            // the SQLite header, and old files 0 to 8, while the oldest, 9 to 11, are gone.
            // UltimoBkpArquivo records the new local path and UltimoBkpData becomes today.
            BackupSQL.UltimoBkpData.Valor = DateTime.Today.AddDays(-3);
            BackupSQL.BackupAutomatico();

            Assert.Empty(Directory.GetFiles(publico));
            var arquivos = new DirectoryInfo(local).GetFiles().OrderByDescending(f => f.LastWriteTime).ToList();
            Assert.Equal(10, arquivos.Count);
            Assert.Equal("SQLite format 3", File.ReadAllText(arquivos[0].FullName).Substring(0, 15));
            Assert.Equal(new[] { "JetLoja202301000.BAK", "JetLoja202301008.BAK" }, new[] { arquivos[1].Name, arquivos[9].Name });
            Assert.StartsWith("<ArquivoLocal>" + arquivos[0].FullName + "</ArquivoLocal>", BackupSQL.UltimoBkpArquivo.Valor);
            Assert.Equal(DateTime.Today, BackupSQL.UltimoBkpData.Valor);
        }
    }
}
