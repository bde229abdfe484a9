using System;
using System.IO;
using System.Security.Cryptography.Xml;
using System.Xml;
using Enterprise.Tests.Sefaz;
using Nfe;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Part 007's jobs with the SEFAZ web services through ProxyNfe, in the order 006's ntNFCe drives them (authorise,
    /// service status, query, cancel, void numbers), against the SEFAZ stand-in started for each test.
    /// </summary>
    public class SefazTests : IClassFixture<CertificadoTeste>, IDisposable
    {
        /// <summary>
        /// Same CNPJ as the issuer set in VendaNfceTeste and the certificate subject; used again
        /// for the cancel event and number voiding.
        /// </summary>
        private const string Cnpj = "11222333000181";

        /// <summary>
        /// Class fixture: one certificate instance serves every test in this class.
        /// </summary>
        private readonly CertificadoTeste certificado;

        private readonly ServidorSefaz sefaz;

        /// <summary>
        /// Root deleted in Dispose. The batch file that lands beside diretorio is still inside it,
        /// so it is removed too.
        /// </summary>
        private readonly string raiz;

        private readonly string diretorio;

        private readonly ProxyNfe nfce;

        public SefazTests(CertificadoTeste certificado)
        {
            this.certificado = certificado;
            // Erro runs here before sefaz is assigned, which is why Erro reads the log through
            // "?.".
            this.nfce = NovoProxy();
            // CriarLoteNfe joins the folder and the batch name with "\": under Mono that file lands beside the folder
            this.raiz = Path.Combine(Path.GetTempPath(), "sefaz-testes-" + Guid.NewGuid().ToString("N"));
            this.diretorio = Path.Combine(this.raiz, "nfe");
            Directory.CreateDirectory(this.diretorio);
            this.sefaz = new ServidorSefaz();
        }

        public void Dispose()
        {
            this.sefaz.Dispose();
            Directory.Delete(this.raiz, true);
        }

        [Fact]
        public void EnviarLoteNfeDoArquivo_AutorizaNfceAssinadaEGravaProcNfe()
        {
            // As the asserts show, a successful send gives transmission status 104 and processing
            // status 100, and the key in the answer equals the proxy's own access key.
            var autorizacao = Enviar(AssinarLote());

            Assert.Equal(104, autorizacao.StatusTransmissao);
            Assert.Equal(100, autorizacao.StatusProcessamento);
            string chave = "";
            Assert.True(this.nfce.ObterChaveAcesso(ref chave));
            Assert.Equal(chave, autorizacao.Chave);
            // A protocol is 15 digits starting with 135; the cancel and void tests check their
            // protocols against the same pattern.
            Assert.Matches("^135[0-9]{12}$", autorizacao.Protocolo);

            string arquivoProcNfe = Path.Combine(this.diretorio, "ProcNfe" + chave + ".xml");
            // Joins the signed NF-e and the returned protocol into one procNFe file, whose
            // protocol number and digest must match the send results.
            Assert.True(this.nfce.GravarArquivoProcNfe(autorizacao.XmlNfeAssinada, autorizacao.XmlProtocolo, arquivoProcNfe), Erro(this.nfce));

            var procNfe = new XmlDocument { PreserveWhitespace = true };
            procNfe.Load(arquivoProcNfe);
            Assert.Equal("nfeProc", procNfe.DocumentElement.LocalName);
            Assert.Equal(autorizacao.Protocolo, procNfe.GetElementsByTagName("nProt")[0].InnerText);
            Assert.Equal(autorizacao.DigestValue, procNfe.GetElementsByTagName("digVal")[0].InnerText);

            // the NF-e in the procNFe is the one that was signed
            var nfe = new XmlDocument { PreserveWhitespace = true };
            // The NFe element is copied into its own document so that SignedXml can resolve the
            // reference by Id within it. PreserveWhitespace keeps the bytes that were digested;
            // dropping it would change the canonical form and fail the check.
            nfe.LoadXml(procNfe.GetElementsByTagName("NFe")[0].OuterXml);
            var verificador = new SignedXml(nfe);
            verificador.LoadXml((XmlElement)nfe.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0]);
            // With true, CheckSignature checks only the signature against the certificate's key,
            // not the chain, which a self-signed certificate would not pass.
            Assert.True(verificador.CheckSignature(this.certificado.Certificado, true));
        }

        [Fact]
        public void ConsultarStatusServico_InformaServicoEmOperacao()
        {
            // The motive text of status 107 is checked right below.
            Assert.True(this.nfce.ConsultarStatusServico(TipoAmbiente.tahhHomologacao, UfHomologada.SP), Erro(this.nfce));

            int status = 0;
            string motivo = "";
            Assert.True(this.nfce.ObterStatusServico(ref status));
            Assert.True(this.nfce.ObterMotivoStatusServico(ref motivo));
            Assert.Equal(107, status);
            Assert.Equal("Serviço em Operação", motivo);

            // the request is written to the current folder (BllComunicacao.ConsultarStatusServico)
            foreach (string arquivo in Directory.GetFiles(Environment.CurrentDirectory, "ConsultaStatuServico*.xml"))
                File.Delete(arquivo);
        }

        [Fact]
        public void ConsultarStatusNfe_DevolveOProtocoloDaNfceAutorizada()
        {
            // The query needs an authorised NFC-e, so the test sends one first and then queries
            // its key.
            var autorizacao = Enviar(AssinarLote());

            int status = 0, ambiente = 0;
            string motivo = "", versaoAplicacao = "", digestValue = "", protocolo = "", xmlProtocolo = "";
            DateTime dataRecebimento = default(DateTime);
            // The query request is written to consulta.xml inside the test folder, which Dispose
            // removes.
            Assert.True(this.nfce.ConsultarStatusNfe(Path.Combine(this.diretorio, "consulta.xml"), (int)TipoAmbiente.tahhHomologacao, (int)UfHomologada.SP,
                autorizacao.Chave, ref status, ref motivo, ref ambiente, ref versaoAplicacao, ref dataRecebimento, ref digestValue, ref protocolo,
                ref xmlProtocolo), Erro(this.nfce));

            Assert.Equal(100, status);
            Assert.Equal("Autorizado o uso da NF-e", motivo);
            Assert.Equal(autorizacao.Protocolo, protocolo);
            Assert.Equal(autorizacao.DigestValue, digestValue);
        }

        [Fact]
        public void EnviarLoteEventoDoArquivo_CancelaNfceAutorizada()
        {
            // A separate proxy carries the cancellation. Its only inputs from the sale are the key
            // and protocol returned by the authorisation.
            var autorizacao = Enviar(AssinarLote());

            var cancelamento = NovoProxy();
            Assert.True(cancelamento.IniciarCancelamentoVenda());
            Assert.True(cancelamento.DefinirDadosCancelamento(autorizacao.Chave, Cnpj, UfHomologada.SP, DateTime.Now, 1, TipoAmbiente.tahhHomologacao,
                "Venda cancelada a pedido do cliente", autorizacao.Protocolo));
            string idCancelamento = "";
            Assert.True(cancelamento.CalcularIdCancelamento(ref idCancelamento));
            // One file passes through every stage: serialized, signed in place over infEvento,
            // wrapped as a batch, then sent by path.
            string arquivoEvento = Path.Combine(this.diretorio, "NFe" + autorizacao.Chave + "-canc.xml");
            Assert.True(cancelamento.SerializarCancelamentoParaArquivo(arquivoEvento), Erro(cancelamento));
            Assinar(cancelamento, arquivoEvento, "infEvento");
            string idLote = "";
            Assert.True(cancelamento.CriarXmlLoteCancelamento(arquivoEvento, ref idLote));

            string chave = "", motivo = "", protocolo = "", codigoEvento = "", nomeEvento = "", versaoAplicacao = "", xmlRecibo = "";
            int status = 0, ambiente = 0, sequencia = 0;
            DateTime dataRecebimento = default(DateTime);
            Assert.True(cancelamento.EnviarLoteEventoDoArquivo(arquivoEvento, UfHomologada.SP, TipoAmbiente.tahhHomologacao, ref chave, ref status,
                ref motivo, ref protocolo, ref ambiente, ref codigoEvento, ref dataRecebimento, ref nomeEvento, ref sequencia, ref versaoAplicacao,
                ref xmlRecibo), Erro(cancelamento));

            // Event status 135, code 110111 and sequence 1 match what DefinirDadosCancelamento
            // received. The event gets a protocol of its own, and that protocol must appear inside
            // the returned receipt.
            Assert.Equal(135, status);
            Assert.Equal(autorizacao.Chave, chave);
            Assert.Equal("110111", codigoEvento);
            Assert.Equal(1, sequencia);
            Assert.Matches("^135[0-9]{12}$", protocolo);
            Assert.NotEqual(autorizacao.Protocolo, protocolo);
            Assert.Contains("<nProt>" + protocolo + "</nProt>", xmlRecibo);
        }

        [Fact]
        public void EnviarSolicitacaoInutilizacaoNumeroDoArquivo_InutilizaAFaixa()
        {
            string arquivo = Path.Combine(this.diretorio, "NFe-ped-inu.xml");
            // Voids numbers 124 to 130 of model 65, year 19; the answer must echo these values
            // back.
            Assert.True(this.nfce.GravarXmlInutilizacao(TipoAmbiente.tahhHomologacao, UfHomologada.SP, 19, Cnpj, 65, 1, 124, 130,
                "Falha na emissao das NFC-e", arquivo));
            // Signed in place over infInut before sending.
            Assinar(this.nfce, arquivo, "infInut");

            int ambiente = 0, status = 0, ano = 0, modelo = 0, inicial = 0, final = 0;
            string versaoAplicacao = "", motivo = "", cUf = "", cnpj = "", protocolo = "", assinatura = "", xmlRecibo = "";
            DateTime dataProcessamento = default(DateTime);
            Assert.True(this.nfce.EnviarSolicitacaoInutilizacaoNumeroDoArquivo(arquivo, UfHomologada.SP, TipoAmbiente.tahhHomologacao, ref ambiente,
                ref versaoAplicacao, ref status, ref motivo, ref cUf, ref ano, ref cnpj, ref modelo, ref inicial, ref final, ref dataProcessamento,
                ref protocolo, ref assinatura, ref xmlRecibo), Erro(this.nfce));

            Assert.Equal(102, status);
            Assert.Equal("Inutilização de número homologado", motivo);
            // Compared as arrays, so one failure message shows all six echoed fields at once.
            Assert.Equal(new object[] { "35", 19, Cnpj, 65, 124, 130 }, new object[] { cUf, ano, cnpj, modelo, inicial, final });
            Assert.Matches("^135[0-9]{12}$", protocolo);
        }

        private ProxyNfe NovoProxy()
        {
            var proxy = new ProxyNfe();
            // Fails the test with the proxy's error when no certificate with that name is found in
            // the store.
            Assert.True(proxy.SelecionarCertificadoNome(CertificadoTeste.Nome), Erro(proxy));
            return proxy;
        }

        /// <summary>The NFC-e of VendaNfceTeste serialized, signed and put in a batch, as ntNFCe does.</summary>
        private string AssinarLote()
        {
            // The sale's access key names the NF-e file, and the same file is then signed in place
            // and batched.
            VendaNfceTeste.Montar(this.nfce);
            string chave = "";
            Assert.True(this.nfce.ObterChaveAcesso(ref chave));
            string arquivoNfe = Path.Combine(this.diretorio, chave + "-nfe.xml");
            Assert.True(this.nfce.SerializarVendaParaArquivo(arquivoNfe), Erro(this.nfce));
            Assinar(this.nfce, arquivoNfe, "infNFe");

            string arquivoLote = "";
            // CriarLoteNfe returns the batch file's path by ref; that path is what Enviar sends.
            Assert.True(this.nfce.CriarLoteNfe(arquivoNfe, ref arquivoLote), Erro(this.nfce));
            return arquivoLote;
        }

        private void Assinar(ProxyNfe proxy, string arquivo, string uri)
        {
            string xmlAssinatura = "", digestValue = "", x509Certificate = "", signatureValue = "", xmlAssinado = "";
            // The ref outputs are discarded; only success matters. The last argument equals the
            // input path, so the signed XML replaces the unsigned file.
            Assert.True(proxy.AssinarXml(arquivo, uri, ref xmlAssinatura, ref digestValue, ref x509Certificate, ref signatureValue, ref xmlAssinado, arquivo),
                Erro(proxy));
        }

        private Autorizacao Enviar(string arquivoLote)
        {
            // Autorizacao fields are passed by ref straight into the call; outputs the tests do
            // not read stay in locals.
            var a = new Autorizacao();
            string recibo = "", versaoAplicacao = "", xmlReciboTransmissao = "";
            int ambiente = 0;
            DateTime dataProcessamento = default(DateTime);
            Assert.True(this.nfce.EnviarLoteNfeDoArquivo(arquivoLote, UfHomologada.SP, TipoAmbiente.tahhHomologacao, ref a.StatusTransmissao,
                ref a.MotivoTransmissao, ref recibo, ref a.StatusProcessamento, ref a.Motivo, ref ambiente, ref a.Chave, ref a.Protocolo,
                ref a.DigestValue, ref dataProcessamento, ref versaoAplicacao, ref a.XmlNfeAssinada, ref xmlReciboTransmissao, ref a.XmlProtocolo),
                Erro(this.nfce));
            return a;
        }

        private string Erro(ProxyNfe proxy)
        {
            string erro = "";
            proxy.ObterUltimoErro(ref erro);
            // sefaz may still be null when called from the constructor through NovoProxy; "?."
            // then adds nothing.
            return erro + Environment.NewLine + this.sefaz?.Log;
        }

        private class Autorizacao
        {
            /// <summary>
            /// Public fields rather than properties, because Enviar passes them by ref and C# does
            /// not allow ref to a property.
            /// </summary>
            public int StatusTransmissao, StatusProcessamento;

            public string MotivoTransmissao = "", Motivo = "", Chave = "", Protocolo = "", DigestValue = "", XmlNfeAssinada = "", XmlProtocolo = "";
        }
    }
}
