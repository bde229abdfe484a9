/*
 * Exercises the NF-e/NFC-e proxy in the order the sale flow calls it. Each test fills a sale with
 * VendaNfceTeste.Montar, then reads the key, writes the XML, signs it, builds the QR code,
 * validates it against the 3.10 schema, cancels it, reloads it or prints it. The XML files are
 * checked with XmlDocument and namespace-bound XPath through Ns and Texto, and signatures are
 * verified with SignedXml against one shared certificate fixture. Separate classes test the fiscal
 * serializer's layout rules on the Vo classes and send a DANFE to the printer spool. The printing
 * class joins the non-parallel Impressora collection because it changes WINSPOOL_DIR.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography.Xml;
using System.Xml;
using Nfe;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Part 007 (NF-e/NFC-e) through its public face ProxyNfe, in the order 006's ntNFCe drives it.
    /// </summary>
    public class NfeTests : IClassFixture<CertificadoTeste>, IDisposable
    {
        /// <summary>
        /// Namespace of NF-e documents. Ns binds it to the prefix n for every XPath query.
        /// </summary>
        private const string NsNfe = "http://www.portalfiscal.inf.br/nfe";

        /// <summary>
        /// Class fixture: xUnit creates one for the class and hands it to each test instance.
        /// Signatures are verified against its Certificado.
        /// </summary>
        private readonly CertificadoTeste certificado;

        private readonly string diretorio;

        public NfeTests(CertificadoTeste certificado)
        {
            this.certificado = certificado;
            // A new folder per test, because xUnit builds a new instance for each test.
            this.diretorio = Path.Combine(Path.GetTempPath(), "nfe-testes-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.diretorio);
        }

        public void Dispose()
        {
            // Deletes everything the test wrote, recursively.
            Directory.Delete(this.diretorio, true);
        }

        [Fact]
        public void SerializarVendaParaArquivo_GravaNfceComChaveDigitoETotais()
        {
            var nfce = new ProxyNfe();
            VendaNfceTeste.Montar(nfce);
            // A ref argument must be initialized. The call fills it with the 44-digit key.
            string chave = "";
            Assert.True(nfce.ObterChaveAcesso(ref chave));
            string arquivo = Path.Combine(this.diretorio, chave + "-nfe.xml");

            Assert.True(nfce.SerializarVendaParaArquivo(arquivo));

            XmlDocument xml = new XmlDocument();
            xml.Load(arquivo);
            var ns = Ns(xml);
            Assert.Equal("NFe", xml.DocumentElement.LocalName);
            Assert.Equal(NsNfe, xml.DocumentElement.NamespaceURI);

            var infNFe = (XmlElement)xml.SelectSingleNode("/n:NFe/n:infNFe", ns);
            Assert.Equal("3.10", infNFe.GetAttribute("versao"));
            string id = infNFe.GetAttribute("Id");
            Assert.Equal("NFe" + chave, id);
            // The key built from the data Montar sets. Its last digit must be the modulo-11 check
            // digit of the first 43 digits, recomputed independently below.
            Assert.Matches("^NFe35190811222333000181650010000001231123456780$", id);
            Assert.Equal(DigitoModulo11(chave.Substring(0, 43)), chave.Substring(43));
            // The same check digit also appears as cDV in ide.
            Assert.Equal(chave.Substring(43), Texto(xml, "//n:ide/n:cDV", ns));

            Assert.Equal(2, xml.SelectNodes("//n:det", ns).Count);
            // Items are numbered from 1, so the second det carries nItem 2.
            Assert.Equal("2", ((XmlElement)xml.SelectNodes("//n:det", ns)[1]).GetAttribute("nItem"));
            Assert.Equal("00", Texto(xml, "//n:det[1]/n:imposto/n:ICMS/n:ICMS00/n:CST", ns));
            Assert.Equal("40", Texto(xml, "//n:det[2]/n:imposto/n:ICMS/n:ICMS40/n:CST", ns));
            // The first item's tax groups must be exactly these, in this order.
            Assert.Equal(new[] { "ICMS", "PIS", "COFINS" },
                xml.SelectSingleNode("//n:det[1]/n:imposto", ns).ChildNodes.Cast<XmlNode>().Select(n => n.LocalName).ToArray());

            Assert.Equal("40.00", Texto(xml, "//n:ICMSTot/n:vBC", ns));
            Assert.Equal("7.20", Texto(xml, "//n:ICMSTot/n:vICMS", ns));
            Assert.Equal("47.50", Texto(xml, "//n:ICMSTot/n:vProd", ns));
            Assert.Equal("0.50", Texto(xml, "//n:ICMSTot/n:vDesc", ns));
            Assert.Equal("0.78", Texto(xml, "//n:ICMSTot/n:vPIS", ns));
            Assert.Equal("3.57", Texto(xml, "//n:ICMSTot/n:vCOFINS", ns));
            // vNF = vProd - vDesc, that is 47.50 - 0.50 = 47.00, and the single payment covers
            // that amount.
            Assert.Equal("47.00", Texto(xml, "//n:ICMSTot/n:vNF", ns));
            Assert.Equal("01", Texto(xml, "//n:pag/n:tPag", ns));
            Assert.Equal("47.00", Texto(xml, "//n:pag/n:vPag", ns));
            // Placeholder padded to 100 characters. The signing test replaces this exact text with
            // the real QR code URL.
            Assert.Equal("qrCodeTemporario".PadRight(100), Texto(xml, "//n:infNFeSupl/n:qrCode", ns));

            // o código de segurança com menos de 8 dígitos entra na chave com zeros à esquerda
            var curta = new ProxyNfe();
            VendaNfceTeste.Montar(curta, "1234567");
            string chaveCurta = "";
            Assert.True(curta.ObterChaveAcesso(ref chaveCurta));
            // Against the first key, the digits after ...1231 change from 12345678 to 01234567.
            // The check digit is left open with \d.
            Assert.Matches(@"^3519081122233300018165001000000123101234567\d$", chaveCurta);

            // a dedução da base do ISSQN chega ao total do ISSQN; cada parcela da cobrança tem a sua duplicata
            Assert.True(curta.DefinirIssqn(2, 7.0, 2.0, 0.14, "3550308", "14.01", 1.5, 0, 0, 0, 0, "1", "", "", "", "", "2"));
            // A 47.00 invoice split into two duplicates of 23.50. Both must appear under cobr, in
            // the order they were added.
            Assert.True(curta.DefinirFatura("123", 47.0, 0, 47.0));
            Assert.True(curta.DefinirDuplicata("001", new DateTime(2019, 9, 22), 23.5));
            Assert.True(curta.DefinirDuplicata("002", new DateTime(2019, 10, 22), 23.5));
            string arquivoCurta = Path.Combine(this.diretorio, chaveCurta + "-nfe.xml");
            Assert.True(curta.SerializarVendaParaArquivo(arquivoCurta));
            XmlDocument xmlCurta = new XmlDocument();
            xmlCurta.Load(arquivoCurta);
            Assert.Equal("1.50", Texto(xmlCurta, "//n:ISSQNtot/n:vDeducao", Ns(xmlCurta)));
            Assert.Equal(new[] { "001", "002" }, xmlCurta.SelectNodes("//n:cobr/n:dup/n:nDup", Ns(xmlCurta)).Cast<XmlNode>().Select(n => n.InnerText).ToArray());
        }

        [Fact]
        public void AssinarXml_AssinaInfNFeComCertificadoDoRepositorioEValidaPeloSchema()
        {
            var nfce = new ProxyNfe();
            // Selects by name the certificate the fixture holds, before any signing.
            Assert.True(nfce.SelecionarCertificadoNome(CertificadoTeste.Nome));
            VendaNfceTeste.Montar(nfce);
            string arquivo = Path.Combine(this.diretorio, "venda-nfe.xml");
            Assert.True(nfce.SerializarVendaParaArquivo(arquivo));

            string xmlAssinatura = "", digestValue = "", x509Certificate = "", signatureValue = "", xmlNfeAssinado = "";
            // Signs the infNFe element and writes the result over the same file. The ref arguments
            // return the signature XML, the digest, the certificate and the signed document.
            Assert.True(nfce.AssinarXml(arquivo, "infNFe", ref xmlAssinatura, ref digestValue, ref x509Certificate, ref signatureValue, ref xmlNfeAssinado, arquivo));

            // QR code como o ntNFCe: URL com o digestValue no lugar do texto provisório, fora da parte assinada
            string qrCode = "";
            // Built from the digest that signing just produced, so it cannot come before
            // AssinarXml.
            Assert.True(nfce.ObterUrlQrCode("000001", "CSC-TESTE", digestValue, UfHomologada.SP, ref qrCode));
            Assert.Contains("digVal=" + Funcoes.ConverterStringParaHexadecimal(digestValue), qrCode);
            string conteudo = File.ReadAllText(arquivo);
            string tagVazia = "<qrCode>" + "qrCodeTemporario".PadRight(100) + "</qrCode>";
            Assert.Contains(tagVazia, conteudo);
            // Inserted as CDATA after signing. If the QR code sat inside infNFe, this edit would
            // make the check below fail.
            File.WriteAllText(arquivo, conteudo.Replace(tagVazia, "<qrCode><![CDATA[" + qrCode + "]]></qrCode>"));

            XmlDocument xml = new XmlDocument();
            xml.Load(arquivo);
            var assinatura = (XmlElement)xml.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0];
            Assert.Equal("NFe", assinatura.ParentNode.LocalName);
            var verificador = new SignedXml(xml);
            verificador.LoadXml(assinatura);
            // Passing true checks only the signature value, not the certificate chain.
            Assert.True(verificador.CheckSignature(this.certificado.Certificado, true));
            // The single reference points at infNFe through its Id, which is NFe followed by the
            // key.
            Assert.Equal("#" + ((XmlElement)xml.GetElementsByTagName("infNFe")[0]).GetAttribute("Id"), ((Reference)verificador.SignedInfo.References[0]).Uri);
            Assert.Equal(digestValue, assinatura.GetElementsByTagName("DigestValue")[0].InnerText);
            Assert.Equal(Convert.ToBase64String(this.certificado.Certificado.RawData), x509Certificate);

            string schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schemas", "NFe", "nfe_v3.10.xsd");
            // On failure, the schema messages become the assertion text. MensagensErro may be
            // null, which is why there is an empty fallback list.
            Assert.True(nfce.ValidarXml(arquivo, schema), string.Join("\n", nfce.MensagensErro ?? new System.Collections.Generic.List<string>()));

            // um valor fora do formato do leiaute é recusado com a mensagem do schema
            File.WriteAllText(arquivo, File.ReadAllText(arquivo).Replace("<vNF>47.00</vNF>", "<vNF>47,00</vNF>"));
            // A comma as decimal separator breaks the layout pattern for vNF. ObterUltimoErro
            // returns the schema text, and that text must name the element.
            Assert.False(nfce.ValidarXml(arquivo, schema));
            string erro = "";
            Assert.True(nfce.ObterUltimoErro(ref erro));
            Assert.Contains("vNF", erro);
        }

        [Fact]
        public void SerializarCancelamentoParaArquivo_GravaEventoAssinadoNoLote()
        {
            var nfce = new ProxyNfe();
            Assert.True(nfce.SelecionarCertificadoNome(CertificadoTeste.Nome));
            VendaNfceTeste.Montar(nfce);
            string chave = "";
            Assert.True(nfce.ObterChaveAcesso(ref chave));

            Assert.True(nfce.IniciarCancelamentoVenda());
            // Cancels the same key, giving emitter CNPJ, state, event time, sequence 1,
            // homologation environment, justification and authorization protocol. The asserts
            // below map each of these to its tag.
            Assert.True(nfce.DefinirDadosCancelamento(chave, "11222333000181", UfHomologada.SP, new DateTime(2019, 8, 22, 12, 0, 0), 1,
                TipoAmbiente.tahhHomologacao, "CANCELAMENTO POR ERRO DE DIGITACAO", "135190000000001"));
            string idCancelamento = "";
            Assert.True(nfce.CalcularIdCancelamento(ref idCancelamento));
            // Event type 110111, then the 44-digit key, then the two-digit sequence: 6 + 44 + 2 =
            // 52 characters.
            Assert.Equal("110111" + chave + "01", idCancelamento);
            string arquivo = Path.Combine(this.diretorio, idCancelamento + "-evento.xml");
            Assert.True(nfce.SerializarCancelamentoParaArquivo(arquivo));

            XmlDocument evento = new XmlDocument();
            evento.Load(arquivo);
            var ns = Ns(evento);
            Assert.Equal("evento", evento.DocumentElement.LocalName);
            Assert.Equal(NsNfe, evento.DocumentElement.NamespaceURI);
            Assert.Equal("1.00", evento.DocumentElement.GetAttribute("versao"));
            Assert.Equal("ID" + idCancelamento, ((XmlElement)evento.SelectSingleNode("/n:evento/n:infEvento", ns)).GetAttribute("Id"));
            // SP comes out as cOrgao 35, and homologation as tpAmb 2.
            Assert.Equal("35", Texto(evento, "//n:infEvento/n:cOrgao", ns));
            Assert.Equal("2", Texto(evento, "//n:infEvento/n:tpAmb", ns));
            Assert.Equal(chave, Texto(evento, "//n:infEvento/n:chNFe", ns));
            // Only the date and time part is compared, not what follows the seconds.
            Assert.StartsWith("2019-08-22T12:00:00", Texto(evento, "//n:infEvento/n:dhEvento", ns));
            Assert.Equal("110111", Texto(evento, "//n:infEvento/n:tpEvento", ns));
            Assert.Equal("1", Texto(evento, "//n:infEvento/n:nSeqEvento", ns));
            Assert.Equal("1.00", ((XmlElement)evento.SelectSingleNode("//n:detEvento", ns)).GetAttribute("versao"));
            Assert.Equal("Cancelamento", Texto(evento, "//n:detEvento/n:descEvento", ns));
            Assert.Equal("135190000000001", Texto(evento, "//n:detEvento/n:nProt", ns));
            Assert.Equal("CANCELAMENTO POR ERRO DE DIGITACAO", Texto(evento, "//n:detEvento/n:xJust", ns));

            string xmlAssinatura = "", digestValue = "", x509Certificate = "", signatureValue = "", xmlAssinado = "";
            // The event is signed on infEvento and saved in place before the batch wraps it.
            Assert.True(nfce.AssinarXml(arquivo, "infEvento", ref xmlAssinatura, ref digestValue, ref x509Certificate, ref signatureValue, ref xmlAssinado, arquivo));
            string idLote = "";
            // Rewrites the file as an envEvento batch and returns its idLote, which must match the
            // idLote in the file.
            Assert.True(nfce.CriarXmlLoteCancelamento(arquivo, ref idLote));

            XmlDocument lote = new XmlDocument();
            lote.Load(arquivo);
            Assert.Equal("envEvento", lote.DocumentElement.LocalName);
            Assert.Equal(idLote, Texto(lote, "/n:envEvento/n:idLote", Ns(lote)));
            var assinatura = (XmlElement)lote.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0];
            // After wrapping, the Signature is still inside evento and still verifies.
            Assert.Equal("evento", assinatura.ParentNode.LocalName);
            var verificador = new SignedXml(lote);
            verificador.LoadXml(assinatura);
            Assert.True(verificador.CheckSignature(this.certificado.Certificado, true));
        }

        [Fact]
        public void DesserializarVenda_RecarregaVendaAssinadaParaReimpressao()
        {
            // One proxy emits and signs the sale. A fresh proxy then reads the signed XML, so the
            // checks show what survives the round trip.
            var emissor = new ProxyNfe();
            Assert.True(emissor.SelecionarCertificadoNome(CertificadoTeste.Nome));
            VendaNfceTeste.Montar(emissor);
            string chave = "";
            Assert.True(emissor.ObterChaveAcesso(ref chave));
            string arquivo = Path.Combine(this.diretorio, chave + "-nfe.xml");
            Assert.True(emissor.SerializarVendaParaArquivo(arquivo));
            string xmlAssinatura = "", digestValue = "", x509Certificate = "", signatureValue = "", xmlNfeAssinado = "";
            Assert.True(emissor.AssinarXml(arquivo, "infNFe", ref xmlAssinatura, ref digestValue, ref x509Certificate, ref signatureValue, ref xmlNfeAssinado, arquivo));

            var nfce = new ProxyNfe();
            // Takes the signed XML text returned by AssinarXml, not the file path.
            Assert.True(nfce.DesserializarVenda(xmlNfeAssinado));

            string chaveLida = "";
            Assert.True(nfce.ObterChaveAcesso(ref chaveLida));
            Assert.Equal(chave, chaveLida);
            string endereco = "";
            Assert.True(nfce.ObterEndereco(TipoEndereco.Emitente, ref endereco, 1));
            Assert.Contains("RUA DAS FLORES", endereco);

            double valorVenda = 0;
            Assert.True(nfce.ObterValorVenda(ref valorVenda));
            // The value read back equals the 47.00 vNF written before.
            Assert.Equal(47.0, valorVenda);

            // a URL do QR code (chave, ambiente, CPF do consumidor, data de emissão, vNF, vICMS) sai igual à da venda original
            string qrCodeOriginal = "", qrCodeRelido = "";
            Assert.True(emissor.ObterUrlQrCode("000001", "CSC-TESTE", digestValue, UfHomologada.SP, ref qrCodeOriginal));
            Assert.True(nfce.ObterUrlQrCode("000001", "CSC-TESTE", digestValue, UfHomologada.SP, ref qrCodeRelido));
            Assert.Contains("&cDest=12345678909&", qrCodeRelido);
            // Given the same token, CSC, digest and state, both proxies must produce the same URL.
            Assert.Equal(qrCodeOriginal, qrCodeRelido);
        }

        private static XmlNamespaceManager Ns(XmlDocument xml)
        {
            // Maps n to the NF-e namespace on the document's name table. Unprefixed names in XPath
            // 1.0 would not match the namespaced elements.
            var ns = new XmlNamespaceManager(xml.NameTable);
            ns.AddNamespace("n", NsNfe);
            return ns;
        }

        private static string Texto(XmlDocument xml, string caminho, XmlNamespaceManager ns)
        {
            XmlNode no = xml.SelectSingleNode(caminho, ns);
            // Fails with the XPath as the message when the node is missing, instead of a
            // NullReferenceException on InnerText.
            Assert.True(no != null, caminho);
            return no.InnerText;
        }

        private static string DigitoModulo11(string chave43)
        {
            int soma = 0;
            int peso = 2;
            // Weights run from 2 to 9 starting at the rightmost digit, then restart at 2. For
            // "12": 2×2 + 1×3 = 7, and 7 % 11 = 7, so the digit is 11 - 7 = 4.
            for (int i = chave43.Length - 1; i >= 0; i--)
            {
                soma += (chave43[i] - '0') * peso;
                peso = peso == 9 ? 2 : peso + 1;
            }

            int resto = soma % 11;
            // Remainders 0 and 1 give 0 and any other remainder gives 11 - remainder, so the
            // result is always a single digit.
            return (resto < 2 ? 0 : 11 - resto).ToString(CultureInfo.InvariantCulture);
        }
    }
}

namespace Enterprise.Tests
{
    using System.Threading;
    using LorviRex.Fiscal.Serializacao;

    /// <summary>
    /// Rules of the fiscal XML serializer (LorviRex.Fiscal.Serializacao) on 007's own Vo classes.
    /// </summary>
    public class SerializadorFiscalTests
    {
        [Fact]
        public void Serializar_RegistraViolacoesDoLeiauteSemInterromper()
        {
            // A sale with known layout violations. Serializar must list each violation in Erros
            // and still write the whole document.
            var venda = new VoVendaNfe();
            // A 13-digit CNPJ, one short of the 14 minimum. It is still written exactly as given.
            venda.DadosVenda.Emitente = new VoEmitenteNfe { Cnpj = "1122233300018", RazaoSocial = "EMPRESA TESTE LTDA", InscricaoEstadual = "111111111111", Crt = "3" };
            // 991 items, one over the 990 limit for det. The last nItem is flagged too, and no
            // item has a product description.
            for (int i = 1; i <= 991; i++)
            {
                venda.DadosVenda.Itens.Add(new VoItemNfe { NumeroItem = i });
            }

            // CST 07 inside the PisAliq group must produce an error against Q06.
            venda.DadosVenda.Itens[0].Imposto.Pis = new VoPisNfe { PisAliq = new VoPisAliqNfe { Cst = "07", ValorBaseCalculo = 10, AliquotaPis = 1.65, ValorPis = 0.17 } };

            var serializador = new SerializarDocumentoFiscal<VoVendaNfe>();
            XmlDocument xml = serializador.Serializar(venda, "NFe", false);

            Assert.True(serializador.DeuErro);
            Assert.Contains(serializador.Erros, e => e.StartsWith("CNPJ (C02)") && e.Contains("mínimo 14"));
            Assert.Contains(serializador.Erros, e => e.StartsWith("CST (Q06)") && e.Contains("'07'"));
            Assert.Contains(serializador.Erros, e => e.StartsWith("det (H01)") && e.Contains("máximo 990"));
            Assert.Contains(serializador.Erros, e => e.StartsWith("nItem (H02)") && e.Contains("991"));
            Assert.Contains(serializador.Erros, e => e.StartsWith("xProd (I04)") && e.Contains("obrigatória"));
            // All 991 det elements are written despite the errors.
            Assert.Equal(991, xml.GetElementsByTagName("det").Count);
            Assert.Equal("1122233300018", xml.GetElementsByTagName("CNPJ")[0].InnerText);

        }

        [Fact]
        public void Serializar_OmiteOpcionalVazioEEscreveObrigatorioNoFormatoInvariante()
        {
            // Serialized on its own with det as the root and nItem 3 as an attribute.
            var item = new VoItemNfe { NumeroItem = 3 };
            item.Produto = new VoProdutoNfe
            {
                Codigo = "123", Ean = "", Descricao = "FEIJAO 1KG", Ncm = "07133399", Cfop = "5102", UnidadeComercial = "UN",
                Quantidade = 1.5, PrecoUnitario = 2, ValorBrutoItem = 3, EanTributavel = "", UnidadeTributavel = "UN",
                QuantidadeTributavel = 1.5, ValorUnitarioTributacao = 2, Desconto = 0.5, IndicadorValorItemValorNFe = "1"
            };
            // An empty PIS object and no ICMS at all. Both groups must be left out of the XML.
            item.Imposto.Pis = new VoPisNfe();
            item.Imposto.Cofins = new VoCofinsNfe
            {
                CofinsOutr = new VoCofinsOutrNfe { Cst = "99", QuantidadeVendida = 2, AliquotaReais = 0.5, ValorCofins = 1 }
            };

            // Serializes under pt-BR, where the decimal separator is a comma, to show that numbers
            // are still written with a dot. The finally block restores the culture even if
            // Serializar throws.
            CultureInfo cultura = Thread.CurrentThread.CurrentCulture;
            XmlDocument xml;
            var serializador = new SerializarDocumentoFiscal<VoItemNfe>();
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
                xml = serializador.Serializar(item, "det");
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultura;
            }

            Assert.False(serializador.DeuErro, string.Join("\n", serializador.Erros));
            Assert.Equal("3", xml.DocumentElement.GetAttribute("nItem"));
            XmlNode prod = xml.SelectSingleNode("/det/prod");
            // The empty Ean is written as an empty cEAN, while the unset optional vFrete is left
            // out.
            Assert.Equal("", prod.SelectSingleNode("cEAN").InnerText);
            // Quantities get three decimals (1.5 becomes 1.500), values get two (0.5 becomes
            // 0.50), and vAliqProd gets four (0.5 becomes 0.5000).
            Assert.Equal("1.500", prod.SelectSingleNode("qCom").InnerText);
            Assert.Equal("0.50", prod.SelectSingleNode("vDesc").InnerText);
            Assert.Null(prod.SelectSingleNode("vFrete"));
            Assert.Null(xml.SelectSingleNode("/det/imposto/ICMS"));
            Assert.Null(xml.SelectSingleNode("/det/imposto/PIS"));
            // Children come out in the declared layout order, and unset members are not written.
            Assert.Equal(new[] { "CST", "qBCProd", "vAliqProd", "vCOFINS" },
                xml.SelectSingleNode("/det/imposto/COFINS/COFINSOutr").ChildNodes.Cast<XmlNode>().Select(n => n.Name).ToArray());
            Assert.Equal("0.5000", xml.SelectSingleNode("/det/imposto/COFINS/COFINSOutr/vAliqProd").InnerText);
        }
    }
}

namespace Enterprise.Tests
{
    using System.Linq;

    /// <summary>
    /// With parallelization disabled, xUnit runs this collection's classes one at a time and never
    /// alongside other collections.
    /// </summary>
    [CollectionDefinition("Impressora", DisableParallelization = true)]
    public class NfeDanfeColecao
    {
    }

    /// <summary>
    /// DANFE NFC-e on the Daruma printer stand-in (stubs/Impressoras). Collection "Impressora": the tests that print run
    /// alone, as WINSPOOL_DIR and ModoGraficoPDF.Settings are one per process.
    /// </summary>
    [Collection("Impressora")]
    public class NfeDanfeTests
    {
        [Fact]
        public void ImprimirDanfeNfce_MandaEspelhoDaVendaAImpressoraDaruma()
        {
            // A fresh spool folder. The previous WINSPOOL_DIR is restored in finally so later
            // tests see their own value.
            string fila = Path.Combine(Path.GetTempPath(), "nfe-danfe-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(fila);
            string filaAnterior = Environment.GetEnvironmentVariable("WINSPOOL_DIR");
            Environment.SetEnvironmentVariable("WINSPOOL_DIR", fila);
            try
            {
                var nfce = new ProxyNfe();
                VendaNfceTeste.Montar(nfce);
                string chave = "";
                Assert.True(nfce.ObterChaveAcesso(ref chave));

                // Printer settings must be given before the DANFE text is built.
                Assert.True(nfce.DefinirImpressoraNaoFiscal("DARUMA", "DR700", 57, ""));
                string espelho = "";
                // Builds the receipt text from the token, CSC, state, protocol, authorization time
                // and a digest value. Printing then sends that same text.
                Assert.True(nfce.MontarEspelhoDanfeNfce(false, "000001", "CSC-TESTE", UfHomologada.SP, "135190000000001",
                    new DateTime(2019, 8, 22, 11, 51, 0), "dGVzdGU=", ref espelho, false));
                Assert.True(nfce.ImprimirDanfeNfce(espelho));

                string impresso = File.ReadAllText(Path.Combine(fila, "DarumaFrameWork.prn"));
                // The spool file must hold exactly the receipt text, with nothing added.
                Assert.Equal(espelho, impresso);
                Assert.Contains("EMPRESA TESTE LTDA", impresso);
                Assert.Contains("DANFE NFCe", impresso);
                Assert.Contains("1 7891234567895 ARROZ 5KG", impresso);
                Assert.Contains("2 123 FEIJAO 1KG", impresso);
                // The total is right-aligned in 15 characters with N2, in the current culture.
                Assert.Contains("Total R$" + string.Format("{0,15:N2}", 47.0), impresso);
                Assert.Contains("EMITIDA EM AMBIENTE DE HOMOLOGAÇÃO", impresso);
                // The key in 11 groups of four, the same grouping EmGrupos produces in the sale
                // tests.
                Assert.Contains(string.Join(" ", Enumerable.Range(0, 11).Select(i => chave.Substring(i * 4, 4))), impresso);
                Assert.Contains("CPF: 12345678909", impresso);
                Assert.Contains("<qrcode>", impresso);
                Assert.Contains("chNFe=" + chave, impresso);
                // The protocol and time passed in must come out as 22/08/2019 11:51:00.
                Assert.Contains("Prot. Autorização: 135190000000001 22/08/2019 11:51:00", impresso);
            }
            finally
            {
                Environment.SetEnvironmentVariable("WINSPOOL_DIR", filaAnterior);
                Directory.Delete(fila, true);
            }
        }
    }
}
