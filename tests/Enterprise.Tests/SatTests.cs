/*
 * Tests drive BllVendaSat end to end against a substitute SAT library, check the layouts it
 * produces, and check how FactorySatRetorno parses the raw pipe-separated replies. Most tests
 * build the same two-item sale with VendaDoisItens, emit it through Emitir, and then cancel it,
 * print it, query status or read logs. Those steps use shared process state: the thread culture,
 * the static ModoGraficoPDF.Settings, the SAT log folder and the print queue file. A second group
 * uses DllSatTeste to script replies and FactorySatRetorno to parse fixed strings, so the parsed
 * fields can be compared with known values.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Enterprise.Tests.Sat;
using ImpressaoNaoFiscal;
using iTextSharp.text.pdf;
using SyroRo.Infra;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection do not run in parallel, which keeps the static print
    /// settings and the shared log folder from being changed by two tests at once.
    /// </summary>
    [Collection("Impressora")]
    public class SatTests
    {
        /// <summary>
        /// Returns the local names of the direct child elements in document order, so an array
        /// equality also checks the order of the layout, not just which elements are present.
        /// </summary>
        private static string[] Filhos(XElement e)
        {
            return e.Elements().Select(f => f.Name.LocalName).ToArray();
        }

        private const string Chave = "CFe35240108723218000186599000040190000241234567";
        /// <summary>
        /// A minimal CF-e whose infCFe Id is Chave. The scripted tests pass it through a reply and
        /// expect it back unchanged.
        /// </summary>
        private const string XmlVenda = "<CFe><infCFe Id=\"" + Chave + "\" versaoDadosEnt=\"0.07\"><ide><CNPJ>16716114000172</CNPJ></ide></infCFe></CFe>";

        /// <summary>Venda como ntSat a monta, para o SAT substituto (stubs/Sat: 'Sat.dll' da DllPadrao, código de ativação 12345678)</summary>
        private static BllVendaSat VendaDoisItens(string codigoAtivacao = "12345678")
        {
            // The ref variable receives the number that each AdicionarItem assigns, and the
            // following tax calls use it to attach to that item, so every Definir* call must come
            // after its own AdicionarItem.
            var bll = new BllVendaSat();
            int item = 0;
            // The activation code and the library choice are set before IniciarVenda. Cancelar and
            // the status test repeat that same order.
            Assert.True(bll.InformarCodigoAtivacaoSat(codigoAtivacao));
            Assert.True(bll.DefinirDllFabricante(SatFabricante.Padrao.ToString()));
            Assert.True(bll.IniciarVenda());
            Assert.True(bll.DefinirVersaoDadosAC(0.07));
            Assert.True(bll.DefinirIdentificacaoCfe("16716114000172", "SGR-SAT SISTEMA DE GESTAO E RETAGUARDA DO SAT", 1));
            Assert.True(bll.DefinirEmitente("08.723.218/0001-86", "149.626.224.113", "", "", "N"));
            // Item 1 is 2 × 10.50 = 21.00. ICMS is 18% and PIS/COFINS use CST 01, with the base
            // 21.0 and rates 0.0165 and 0.076.
            Assert.True(bll.AdicionarItem("1", "", "ARROZ", 10.5, 2, 0, "UN", 0, 0, "10063021", "", "5102", ref item));
            Assert.True(bll.DefinirIcms(item, 0, "00", 18.0));
            Assert.True(bll.DefinirPis(item, "01", 21.0, 0.0165));
            Assert.True(bll.DefinirCofins(item, "01", 21.0, 0.076));
            // Item 2 is 1 × 4.00 with an item discount of 0.50, so it contributes 3.50. The
            // non-taxed CSTs 40 and 04 take no rates.
            Assert.True(bll.AdicionarItem("2", "", "FEIJAO", 4.0, 1, 0, "UN", 0.5, 0, "", "", "5102", ref item));
            Assert.True(bll.DefinirIcms(item, 0, "40"));
            Assert.True(bll.DefinirPis(item, "04"));
            Assert.True(bll.DefinirCofins(item, "04"));
            // The subtotal is 21.00 + 3.50 = 24.50, and this discount brings it to 23.25, the vCFe
            // the tests expect.
            Assert.True(bll.AplicarDescontoSubtotal(1.25));
            Assert.True(bll.RegistrarPagamento("01", 20.0));
            Assert.True(bll.RegistrarPagamento("03", 5.75, "999"));
            return bll;
        }

        /// <summary>
        /// An absent Id attribute yields null through the explicit string cast. A missing infCFe
        /// element throws instead.
        /// </summary>
        private static string Id(string xmlCfe)
        {
            return (string)XElement.Parse(xmlCfe).Element("infCFe").Attribute("Id");
        }

        /// <summary>Os 44 dígitos da chave em grupos de 4, como no rodapé do extrato</summary>
        private static string EmGrupos(string id)
        {
            // Skips the three-letter "CFe" prefix and takes 11 slices of 4, from Substring(3, 4)
            // to Substring(43, 4), which together cover the 44 digits.
            return string.Join(" ", Enumerable.Range(0, 11).Select(i => id.Substring(3 + i * 4, 4)));
        }

        /// <summary>
        /// Every emission needs a fresh session number, so a BllVendaSat can emit more than once
        /// only by calling this again. The failure message joins MensagensErro, so the reason shows
        /// in the test output.
        /// </summary>
        private static string Emitir(BllVendaSat bll)
        {
            int sessao = 0;
            string cfe = null;
            Assert.True(bll.GerarNumeroSessao(ref sessao));
            Assert.True(bll.FinalizarVenda(sessao, ref cfe), string.Join("\n", bll.MensagensErro));
            return cfe;
        }

        /// <summary>
        /// The test checks three things: the XML the application sends, the CF-e the substitute
        /// returns, and that CF-e read back into VoCFe.
        /// </summary>
        [Fact]
        public void VendaComDoisItensEmitidaNoLeiauteDoCFe()
        {
            // The test switches to pt-BR, where the decimal separator is a comma, to prove that
            // the serialized numbers still use a dot (for example "10.50").
            CultureInfo cultura = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                var bll = VendaDoisItens();

                // o XML que o AC envia (a chamada de FinalizarVenda): só os campos que o AC preenche, na ordem do leiaute
                XElement inf = XElement.Parse(new XmlSerializer.SerializarDocumentoFiscal<VoCFe>().Serializar(bll.Venda, "CFe", false).InnerXml).Element("infCFe");
                // Only versaoDadosEnt is present: the Id is absent from what the application sends
                // and appears only in the CF-e the SAT returns.
                Assert.Equal(new[] { "versaoDadosEnt" }, inf.Attributes().Select(a => a.Name.LocalName).ToArray());
                Assert.Equal("0.07", (string)inf.Attribute("versaoDadosEnt"));
                // The empty dest is still emitted, and each item gets its own det, so two items
                // give two det siblings between dest and total.
                Assert.Equal(new[] { "ide", "emit", "dest", "det", "det", "total", "pgto" }, Filhos(inf));
                Assert.Equal(new[] { "CNPJ", "signAC", "numeroCaixa" }, Filhos(inf.Element("ide")));
                // The caixa number 1 passed to DefinirIdentificacaoCfe is zero-padded to three
                // digits.
                Assert.Equal("001", (string)inf.Element("ide").Element("numeroCaixa"));
                Assert.Equal(new[] { "CNPJ", "IE", "indRatISSQN" }, Filhos(inf.Element("emit")));
                Assert.Equal("08723218000186", (string)inf.Element("emit").Element("CNPJ"));
                Assert.Equal("149626224113", (string)inf.Element("emit").Element("IE"));
                Assert.Empty(inf.Element("dest").Nodes());
                XElement[] det = inf.Elements("det").ToArray();
                Assert.Equal(new[] { "1", "2" }, det.Select(d => (string)d.Attribute("nItem")).ToArray());
                Assert.Equal(new[] { "prod", "imposto" }, Filhos(det[0]));
                Assert.Equal(new[] { "cProd", "xProd", "NCM", "CFOP", "uCom", "qCom", "vUnCom", "indRegra" }, Filhos(det[0].Element("prod")));
                // Quantities are written with four decimals and unit values with two, so 2 becomes
                // "2.0000" and 10.5 becomes "10.50".
                Assert.Equal("2.0000", (string)det[0].Element("prod").Element("qCom"));
                Assert.Equal("10.50", (string)det[0].Element("prod").Element("vUnCom"));
                Assert.Equal("0.50", (string)det[1].Element("prod").Element("vDesc"));
                XElement imposto = det[0].Element("imposto");
                Assert.Equal(new[] { "ICMS", "PIS", "COFINS" }, Filhos(imposto));
                // CST "00" selects the ICMS00 group, and the origin 0 passed to DefinirIcms is
                // written as Orig.
                Assert.Equal(new[] { "Orig", "CST", "pICMS" }, Filhos(imposto.Element("ICMS").Element("ICMS00")));
                Assert.Equal("18.00", (string)imposto.Element("ICMS").Element("ICMS00").Element("pICMS"));
                Assert.Equal(new[] { "CST", "vBC", "pPIS" }, Filhos(imposto.Element("PIS").Element("PISAliq")));
                Assert.Equal("0.0165", (string)imposto.Element("PIS").Element("PISAliq").Element("pPIS"));
                Assert.Equal(new[] { "CST", "vBC", "pCOFINS" }, Filhos(imposto.Element("COFINS").Element("COFINSAliq")));
                // CST "40" selects the ICMS40 group and PIS CST "04" selects PISNT. Neither
                // carries a base or a rate.
                Assert.Equal("40", (string)det[1].Element("imposto").Element("ICMS").Element("ICMS40").Element("CST"));
                Assert.Equal("04", (string)det[1].Element("imposto").Element("PIS").Element("PISNT").Element("CST"));
                // Only the subtotal discount appears under total, because the computed totals are
                // produced by the SAT and are absent from what is sent.
                Assert.Equal(new[] { "DescAcrEntr" }, Filhos(inf.Element("total")));
                Assert.Equal("1.25", (string)inf.Element("total").Element("DescAcrEntr").Element("vDescSubtot"));
                XElement[] mp = inf.Element("pgto").Elements("MP").ToArray();
                Assert.Equal(new[] { "MP", "MP" }, Filhos(inf.Element("pgto")));
                Assert.Equal(new[] { "cMP", "vMP" }, Filhos(mp[0]));
                Assert.Equal("01", (string)mp[0].Element("cMP"));
                Assert.Equal("999", (string)mp[1].Element("cAdmC"));

                // o CF-e que o SAT devolve, calculado do que recebeu
                string xmlCfe = Emitir(bll);
                // From here on the XML is what the substitute computed from the sent data, so Id,
                // totals and change are present.
                XElement cfe = XElement.Parse(xmlCfe);
                Assert.Equal("CFe", cfe.Name.LocalName);
                XElement infSat = cfe.Element("infCFe");
                string id = (string)infSat.Attribute("Id");
                Assert.Matches("^CFe[0-9]{44}$", id);
                Assert.Equal("0.07", (string)infSat.Attribute("versaoDadosEnt"));
                Assert.Equal(new[] { "1", "2" }, infSat.Elements("det").Select(d => (string)d.Attribute("nItem")).ToArray());
                // 3.59 is consistent with 18% on item 1's 21.00 minus its proportional share of
                // the 1.25 subtotal discount: 21 / 24.5 × 1.25 ≈ 1.07, so 18% × 19.93 ≈ 3.59.
                Assert.Equal("3.59", (string)infSat.Element("total").Element("ICMSTot").Element("vICMS"));
                Assert.Equal("23.25", (string)infSat.Element("total").Element("vCFe"));
                // The change is the sum of the payments minus vCFe: 25.75 − 23.25 = 2.50.
                Assert.Equal("2.50", (string)infSat.Element("pgto").Element("vTroco"));

                // lido de volta como ntSat.SalvarSQL o guarda: chave, número, série do SAT e valor
                VoCFe lida;
                // CarregarVendaDoXml parses the returned CF-e into VoCFe and reports failure
                // through MensagensErro.
                Assert.True(bll.CarregarVendaDoXml(xmlCfe, out lida), string.Join("\n", bll.MensagensErro));
                VoIdentificacaoDocumentoSat ide = lida.DadosVenda.IdentificacaoDocumento;
                Assert.Equal(id, lida.DadosVenda.IdentificadorTagAssinada);
                // The key's digits are sliced at fixed offsets, each counted after the "CFe"
                // prefix: 14 digits from index 9 match the issuer CNPJ, 9 from index 25 the
                // equipment serial number, and 6 from index 34 the document number.
                Assert.Equal("08723218000186", id.Substring(9, 14));
                Assert.Equal(id.Substring(25, 9), ide.NumeroSerieEquipamento);
                // The document number is formatted with six zero-padded digits to compare with the
                // key slice; for example, 24 becomes "000024".
                Assert.Equal(id.Substring(34, 6), ide.NumeroDocumento.ToString("000000"));
                Assert.True(ide.NumeroDocumento > 0);
                XElement ideSat = infSat.Element("ide");
                // The date and the time sit in separate elements, dEmi and hEmi. Concatenated,
                // they parse with the pattern yyyyMMddHHmmss, and the result must equal
                // DataEmissao.
                Assert.Equal(DateTime.ParseExact((string)ideSat.Element("dEmi") + (string)ideSat.Element("hEmi"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture), ide.DataEmissao);
                Assert.Equal(23.25, lida.DadosVenda.Totais.ValorTotal);

                // PIS ST pela base e a alíquota em percentual, sem quantidade nem alíquota em reais
                Assert.True(VendaDoisItens().DefinirPisSt(1, 21.0, 0.0165));
            }
            finally
            {
                // The original culture is restored even when an assertion throws, so later tests
                // on the same thread are unaffected.
                Thread.CurrentThread.CurrentCulture = cultura;
            }
        }

        /// <summary>Como ntSat.CancelarVendaXML: outra venda iniciada, o XML da venda emitida</summary>
        private static string Cancelar(BllVendaSat bll, string xmlVenda)
        {
            // The cancellation follows the same start-up order as a sale: activation code,
            // library, IniciarVenda, data version. Then it takes its own session number.
            Assert.True(bll.InformarCodigoAtivacaoSat("12345678"));
            Assert.True(bll.DefinirDllFabricante(SatFabricante.Padrao.ToString()));
            Assert.True(bll.IniciarVenda());
            Assert.True(bll.DefinirVersaoDadosAC(0.07));
            int sessao = 0;
            string xmlCancelamento = null;
            Assert.True(bll.GerarNumeroSessao(ref sessao));
            // The emitted sale XML is passed whole. The cancellation is assembled from it and
            // returned through the ref parameter.
            Assert.True(bll.CancelarVenda(sessao, xmlVenda, ref xmlCancelamento), string.Join("\n", bll.MensagensErro));
            return xmlCancelamento;
        }

        /// <summary>
        /// A separate BllVendaSat does the cancelling, which shows that nothing from the emitting
        /// instance is needed beyond its XML.
        /// </summary>
        [Fact]
        public void CancelamentoMontadoDoXmlDaVenda()
        {
            string xmlVenda = Emitir(VendaDoisItens());
            string chave = Id(xmlVenda);
            var bll = new BllVendaSat();

            string xmlCancelamento = Cancelar(bll, xmlVenda);

            XElement inf = XElement.Parse(xmlCancelamento).Element("infCFe");
            Assert.Equal("CFeCanc", XElement.Parse(xmlCancelamento).Name.LocalName);
            Assert.Equal(chave, (string)inf.Attribute("chCanc"));
            Assert.NotEqual(chave, (string)inf.Attribute("Id"));
            VoCFeCancelamento cancelamento;
            Assert.True(bll.CarregarCancelamentoDoXml(xmlCancelamento, out cancelamento));
            // The software-house CNPJ and the 23.25 total are carried over from the cancelled sale
            // into the parsed cancellation.
            Assert.Equal("16716114000172", cancelamento.DadosVendaCancelamento.IdentificacaoCancelamento.CnpjSoftwareHouse);
            Assert.Equal(23.25, cancelamento.DadosVendaCancelamento.Totais.ValorTotalCFe);
        }

        /// <summary>
        /// The sale is built with an activation code other than the 12345678 the substitute
        /// accepts, so the SAT must reject it at emission.
        /// </summary>
        [Fact]
        public void VendaRecusadaPorCodigoDeAtivacaoErrado()
        {
            var bll = VendaDoisItens("00000000");
            int sessao = 0;
            string cfe = null;
            Assert.True(bll.GerarNumeroSessao(ref sessao));

            // Building the sale still succeeds; the rejection only appears when FinalizarVenda
            // sends it.
            Assert.False(bll.FinalizarVenda(sessao, ref cfe));

            Assert.Null(cfe);
            // Neither flag is set, so the failure came back as a documented SAT reply, not as a
            // malformed reply or a timeout.
            Assert.False(bll.RetornoInvalido || bll.ErroTimout);
            // Exactly one message is expected: the SAT's own text, prefixed by the emission step.
            Assert.Equal(new[] { "Erro na emissão da venda: Código de ativação inválido." }, bll.MensagensErro.ToArray());
        }

        /// <summary>
        /// TestFimAFim sends the built sale as a test CF-e. The check reads the raw reply from the
        /// communication log instead of from the return value.
        /// </summary>
        [Fact]
        public void TesteFimAFimComAVendaDeTeste()
        {
            var bll = VendaDoisItens();
            int sessao = 0;
            Assert.True(bll.GerarNumeroSessao(ref sessao));

            Assert.True(bll.TestFimAFim(sessao), string.Join("\n", bll.MensagensErro));

            // a resposta da sessão, como ComunicacaoSatLocal a guarda na pasta de logs: o CF-e de teste que o SAT devolveu
            string pasta = Path.GetDirectoryName(Path.GetFullPath(SyroRo.ComunicacaoDll.ComunicacaoSatLocal.DiretorioLogs + "Log_Sat"));
            // Log files carry the six-digit session number in their names. The newest match is
            // chosen by write time, and the reply is split on '|'.
            string[] resposta = File.ReadAllText(Directory.GetFiles(pasta, "*Log_Sat*" + sessao.ToString("000000") + ".txt").OrderBy(File.GetLastWriteTime).Last()).Split('|');
            // Field 1 is the reply code and field 5 is the Base64 test CF-e. That field is decoded
            // as UTF-8 and parsed, and its vCFe must be the built sale's 23.25.
            Assert.Equal(new[] { "09000", "23.25" }, new[] { resposta[1], (string)XElement.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(resposta[5]))).Element("infCFe").Element("total").Element("vCFe") });
        }

        /// <summary>Como ntSat.EmissorAtivo e ConsultarStatus, depois de uma venda</summary>
        [Fact]
        public void ConsultaStatusOperacionalELogsDoSat()
        {
            string chave = Id(Emitir(VendaDoisItens()));
            var bll = new BllVendaSat();
            // Only the activation code and the library are set here; consulting the SAT and its
            // status does not call IniciarVenda.
            Assert.True(bll.InformarCodigoAtivacaoSat("12345678"));
            Assert.True(bll.DefinirDllFabricante(SatFabricante.Padrao.ToString()));
            int sessao = 0;
            Assert.True(bll.GerarNumeroSessao(ref sessao));
            Assert.True(bll.ConsultarSat(sessao), string.Join("\n", bll.MensagensErro));

            string serie, tipoLan, ip, mac, mascara, gw, dns1, dns2, statusLan, bateria, mtTotal, mtUsada, verSb, verLayout, ultimo, listaInicial, listaFinal, estado;
            DateTime dhAtual, dhCfe, dhUltima, certEmissao, certVencimento;
            // Each SAT call takes its own session number, so one is generated before ConsultarSat,
            // one before the status query, and one before ExtrairLogs.
            Assert.True(bll.GerarNumeroSessao(ref sessao));
            Assert.True(bll.ConsultarStatusOperacional(sessao, out serie, out tipoLan, out ip, out mac, out mascara, out gw, out dns1, out dns2,
                out statusLan, out bateria, out mtTotal, out mtUsada, out dhAtual, out verSb, out verLayout, out ultimo, out listaInicial,
                out listaFinal, out dhCfe, out dhUltima, out certEmissao, out certVencimento, out estado), string.Join("\n", bll.MensagensErro));
            // The status serial number matches the slice of the emitted key at index 25, and the
            // last CF-e field equals that key without its "CFe" prefix.
            Assert.Equal(chave.Substring(25, 9), serie);
            Assert.Equal(chave.Substring(3), ultimo);
            // The SAT clock must be within one minute of local time. The last communication must
            // fall in the minute before that clock.
            Assert.InRange((DateTime.Now - dhAtual).TotalMinutes, -1, 1);
            Assert.InRange(dhUltima, dhAtual.AddMinutes(-1), dhAtual);
            Assert.True(certVencimento > dhAtual);
            Assert.Equal(eEstadoOperacao.desbloqueado, (eEstadoOperacao)int.Parse(estado));

            string logs;
            // The status session is kept because sessao is overwritten by the next
            // GerarNumeroSessao.
            int sessaoStatus = sessao;
            Assert.True(bll.GerarNumeroSessao(ref sessao));
            Assert.True(bll.ExtrairLogs(sessao, out logs), string.Join("\n", bll.MensagensErro));
            // The extracted log must hold an entry for the status call: its six-digit session, the
            // method name and code 10000.
            Assert.Contains(string.Format("|{0:000000}|ConsultarStatusOperacional|10000", sessaoStatus), logs);
        }

        /// <summary>Como ntSat.Imprimir e CancelarVendaXML: extratos em modo texto numa impressora da família Epson (stubs/Impressoras)</summary>
        [Fact]
        public void ExtratosDaVendaEDoCancelamentoNaImpressoraEpson()
        {
            // A unique printer name gives each run its own queue file under WINSPOOL_DIR, or under
            // /tmp/winspool when that variable is unset.
            string impressora = "SAT " + Guid.NewGuid().ToString("N");
            string fila = Path.Combine(Environment.GetEnvironmentVariable("WINSPOOL_DIR") ?? "/tmp/winspool", impressora + ".prn");
            // Turning graphic mode off sends the extracts as text into the queue file. The finally
            // block turns it back on for the other tests.
            ModoGraficoPDF.Settings.Ativo = false;
            try
            {
                var bll = VendaDoisItens();
                Assert.True(bll.DefinirImpressoraNaoFiscal("EPSON", impressora, false));
                string xmlVenda = Emitir(bll);
                string chave = Id(xmlVenda);
                string numero = "Extrato No." + chave.Substring(34, 6);
                string chaveEmGrupos = EmGrupos(chave);

                Assert.True(bll.ImprimirExtratoSimplificado(xmlVenda), string.Join("\n", bll.MensagensErro));
                // The queue file is read as code page 1252. The simplified extract has the number,
                // issuer, total and grouped key but no item lines.
                string simplificado = File.ReadAllText(fila, Encoding.GetEncoding(1252));
                Assert.Contains(numero, simplificado);
                Assert.Contains("CNPJ 08.723.218/0001-86 IE 149.626.224.113", simplificado);
                Assert.Contains("TOTAL R$ 23,25", simplificado);
                Assert.Contains(chaveEmGrupos, simplificado);
                Assert.DoesNotContain("ARROZ", simplificado);

                Assert.True(bll.ImprimirExtratoCompleto(xmlVenda), string.Join("\n", bll.MensagensErro));
                // Each print appends to the same file, so each later extract is taken as the text
                // after the earlier ones' lengths.
                string completo = File.ReadAllText(fila, Encoding.GetEncoding(1252)).Substring(simplificado.Length);
                Assert.Contains("001 1 ARROZ", completo);
                Assert.Contains("002 2 FEIJAO", completo);
                Assert.Contains("Dinheiro", completo);
                // The discount line adds the item discount and the subtotal discount: 0.50 + 1.25
                // = 1.75. It is printed with a comma after one or more spaces.
                Assert.Matches(@"Descontos +-1,75", completo);
                Assert.Contains(chaveEmGrupos, completo);

                // The cancellation reuses the same bll; Cancelar starts a new sale on it before
                // cancelling.
                string xmlCancelamento = Cancelar(bll, xmlVenda);
                string chaveCancelamento = Id(xmlCancelamento);
                Assert.True(bll.ImprimirExtratoCancelamento(xmlVenda, xmlCancelamento), string.Join("\n", bll.MensagensErro));
                // The cancellation extract must show both the sale key and the cancellation's own
                // key, each in groups of four.
                string cancelamento = File.ReadAllText(fila, Encoding.GetEncoding(1252)).Substring(simplificado.Length + completo.Length);
                Assert.Contains("CANCELAMENTO", cancelamento);
                Assert.Contains("Extrato No." + chaveCancelamento.Substring(34, 6), cancelamento);
                Assert.Contains(chaveEmGrupos, cancelamento);
                Assert.Contains(EmGrupos(chaveCancelamento), cancelamento);
            }
            finally
            {
                // Graphic mode is restored and the queue file deleted even when an assertion
                // fails.
                ModoGraficoPDF.Settings.Ativo = true;
                File.Delete(fila);
            }
        }

        /// <summary>Extrato em PDF (modo gráfico, impressora "SALVAR PDF"), salvo como Form_ReimpressaoCupom o pede</summary>
        [Fact]
        public void ExtratoCompletoEmPdf()
        {
            // A unique temporary path keeps parallel or repeated runs from sharing a PDF file.
            string arquivo = Path.Combine(Path.GetTempPath(), "sat-" + Guid.NewGuid().ToString("N") + ".pdf");
            try
            {
                var bll = VendaDoisItens();
                Assert.True(bll.DefinirImpressoraNaoFiscal("SALVAR PDF", "", false));
                string xmlVenda = Emitir(bll);
                string chave = Id(xmlVenda);
                // The output path is set in the static settings before printing; the "SALVAR PDF"
                // printer writes the extract to that file.
                ModoGraficoPDF.Settings.SalvarComo = arquivo;

                Assert.True(bll.ImprimirExtratoCompleto(xmlVenda), string.Join("\n", bll.MensagensErro));

                // The text checks search the raw content stream of page 1, decoded byte for byte
                // as ISO-8859-1.
                var pdf = new PdfReader(arquivo);
                string texto = Encoding.GetEncoding("ISO-8859-1").GetString(pdf.GetPageContent(1));
                Assert.Contains("Extrato No." + chave.Substring(34, 6), texto);
                Assert.Contains("ARROZ", texto);
                Assert.Contains("23,25", texto);
                // Counts the XObjects in page 1's resources.
                Assert.Equal(2, pdf.GetPageN(1).GetAsDict(PdfName.Resources).GetAsDict(PdfName.Xobject).Size);  // Code128 e QR Code
            }
            finally
            {
                File.Delete(arquivo);
            }
        }

        /// <summary>
        /// The substitute library is replaced by a scripted one, so the busy reply followed by a
        /// recovery can be forced.
        /// </summary>
        [Fact]
        public void VendaComSatOcupadoBuscaAUltimaSessaoFiscal()
        {
            var bll = VendaDoisItens();
            var dll = DllSatTeste.Instalar(bll, "12345678");
            // Replies are dequeued one per call. Code 06098 on the first call makes FinalizarVenda
            // try to recover instead of failing.
            dll.Respostas.Enqueue("123456|06098|1099|SAT em processamento. Tente novamente.||");
            // The second reply is a success for the same session 123456, so the recovered CF-e is
            // returned as if the sale had gone through.
            dll.Respostas.Enqueue(DllSatTeste.RespostaSucesso(123456, "06000", XmlVenda, Chave));
            string cfe = null;

            Assert.True(bll.FinalizarVenda(123456, ref cfe), string.Join("\n", bll.MensagensErro));

            // The recorded calls show that one sale was sent and the last fiscal session was then
            // queried, with no second EnviarDadosVenda.
            Assert.Equal(new[] { "EnviarDadosVenda", "ConsultarUltimaSessaoFiscal" }, dll.Chamadas.ToArray());
            Assert.Equal(XmlVenda, cfe);
        }

        /// <summary>
        /// FactorySatRetorno picks the reply type from the code in field 1: 06xxx maps to a sale
        /// and 07xxx to a cancellation, with xx000 as success.
        /// </summary>
        [Fact]
        public void RetornosDeVendaECancelamento()
        {
            // RespostaSucesso builds a full success reply around XmlVenda and Chave. Every parsed
            // field is compared against that reply.
            var sucesso = (SatRetornoVendaCancelamento)FactorySatRetorno.getInstanciaRetorno(
                DllSatTeste.RespostaSucesso(123456, "06000", XmlVenda, Chave));
            Assert.False(sucesso.DeuErroSat);
            Assert.Equal(SatRetornoEnum.EnviarDadosVenda, sucesso.TipoRetorno);
            Assert.Equal(123456, sucesso.NumeroSessao);
            Assert.Equal(XmlVenda, sucesso.XmlCfe);
            // ChaveConsulta is the Id without its "CFe" prefix.
            Assert.Equal("35240108723218000186599000040190000241234567", sucesso.ChaveConsulta);
            Assert.Equal(new System.DateTime(2024, 1, 15, 10, 30, 0), sucesso.DataVenda);
            Assert.Equal(14.00, sucesso.ValorTotal);
            Assert.Equal("12345678909", sucesso.CPF_CNPJ);
            Assert.Equal(344, sucesso.AssinaturaQrCode.Length);

            var erro = (SatRetornoVendaCancelamento)FactorySatRetorno.getInstanciaRetorno(
                "123457|07001|1001|Código de ativação inválido|0000|Rejeição");
            Assert.True(erro.DeuErroSat);
            Assert.Equal(SatRetornoEnum.CancelarUltimaVenda, erro.TipoRetorno);
            // On an error reply, field 2 is kept as CodigoCCCC and field 3 as MensagemRetorno, and
            // no CF-e is filled in.
            Assert.Equal("1001", erro.CodigoCCCC);
            Assert.Equal("Código de ativação inválido", erro.MensagemRetorno);
            Assert.Null(erro.XmlCfe);
        }

        [Fact]
        public void RetornosDeStatusOperacionalELogs()
        {
            // The reply lists the status fields in fixed positions after the session, code,
            // message and two more fields. Dates in it use yyyyMMddHHmmss, or yyyyMMdd for the
            // certificate.
            string status = "123456|10000|Resposta com Sucesso|0000||900004019|DHCP|192.168.0.2|00:11:22:33:44:55|255.255.255.0|" +
                            "192.168.0.1|8.8.8.8|8.8.4.4|CONECTADO|ALTO|2 GB|30 MB|20240115103000|01.00.00|00.07|" +
                            "35240108723218000186599000040190000241234567|35240108723218000186599000040190000011234561|" +
                            "35240108723218000186599000040190000241234567|20240115102000|20240115101500|20200101|20300101|0";
            var ok = (SatRetornoConsultarStatusOperacional)FactorySatRetorno.getInstanciaRetorno(status);
            Assert.False(ok.DeuErroSat);
            Assert.Equal("900004019", ok.NumeroSerie);
            Assert.Equal(new System.DateTime(2024, 1, 15, 10, 30, 0), ok.Dh_Atual);
            Assert.Equal(new System.DateTime(2024, 1, 15, 10, 15, 0), ok.Dh_Ultima);
            Assert.Equal(new System.DateTime(2030, 1, 1), ok.Cert_Vencimento);
            // The last field is the operating state, kept as the raw string "0".
            Assert.Equal("0", ok.Estado_Operacao);
            Assert.Equal(eEstadoOperacao.desbloqueado, (eEstadoOperacao)int.Parse(ok.Estado_Operacao));

            var falhaStatus = (SatRetornoConsultarStatusOperacional)FactorySatRetorno.getInstanciaRetorno(
                "123456|10001|Código de ativação inválido||");
            Assert.True(falhaStatus.DeuErroSat);
            // On code 10001 the reply stops after the message, and the status fields stay null.
            Assert.Null(falhaStatus.NumeroSerie);

            // The sixth field is the Base64 log file, which the parser decodes into
            // ArquivoLogDecodificado.
            var logs = (SatRetornoExtrairLogs)FactorySatRetorno.getInstanciaRetorno(
                "123457|15000|Transferência completa||" + "|" + DllSatTeste.Base64("20240115 SAT ligado"));
            Assert.False(logs.DeuErroSat);
            Assert.Equal("20240115 SAT ligado", logs.ArquivoLogDecodificado);

            var falhaLogs = (SatRetornoExtrairLogs)FactorySatRetorno.getInstanciaRetorno("123457|15002|Falha na transferência||");
            Assert.True(falhaLogs.DeuErroSat);
            // On failure 15002 there is no log field, so nothing is decoded and the property stays
            // null.
            Assert.Null(falhaLogs.ArquivoLogDecodificado);
        }

        /// <summary>
        /// The test covers the cases without a specific reply class, plus the two non-standard
        /// shapes: a timeout text and a reply without a code.
        /// </summary>
        [Fact]
        public void RetornosGenericoTimeoutENaoDocumentado()
        {
            SatRetornoBase consulta = FactorySatRetorno.getInstanciaRetorno("123456|08000|SAT em operação||");
            // Codes 08xxx, 04xxx and 05xxx produce a plain SatRetornoBase whose type is taken from
            // the code prefix.
            Assert.Equal(typeof(SatRetornoBase), consulta.GetType());
            Assert.False(consulta.DeuErroSat);
            Assert.Equal(SatRetornoEnum.ConsultarSat, consulta.TipoRetorno);
            Assert.Equal(new[] { SatRetornoEnum.AtivarSat, SatRetornoEnum.ComunicarCertificadoICPBRASIl },
                new[] { "123456|04000|SAT ativado||", "123456|05000|Certificado transmitido||" }.Select(r => FactorySatRetorno.getInstanciaRetorno(r).TipoRetorno).ToArray());

            // The 16097 reply is flagged as an error with NumeroSessaoInvalido set, and field 4 is
            // kept as CodigoSEFAZ.
            SatRetornoBase bloqueio = FactorySatRetorno.getInstanciaRetorno("123457|16097|Número de sessão inválido|0000|");
            Assert.True(bloqueio.DeuErroSat);
            Assert.True(bloqueio.NumeroSessaoInvalido);
            Assert.Equal("0000", bloqueio.CodigoSEFAZ);

            // A text without pipes that starts with TIMEOUT becomes SatRetornoTimeout, which
            // counts as an error.
            SatRetornoBase timeout = FactorySatRetorno.getInstanciaRetorno("TIMEOUT na comunicação com o SAT");
            Assert.IsType<SatRetornoTimeout>(timeout);
            Assert.True(timeout.DeuErroSat);
            Assert.Equal(SatRetornoEnum.Timeout, timeout.TipoRetorno);

            // A reply whose second field is not a numeric code becomes SatRetornoNaoDocumentado,
            // typed as RetornoInvalido.
            SatRetornoBase naoDocumentado = FactorySatRetorno.getInstanciaRetorno("123458|Falha na leitura da porta");
            Assert.IsType<SatRetornoNaoDocumentado>(naoDocumentado);
            Assert.True(naoDocumentado.DeuErroSat);
            Assert.Equal(SatRetornoEnum.RetornoInvalido, naoDocumentado.TipoRetorno);
        }
    }
}
