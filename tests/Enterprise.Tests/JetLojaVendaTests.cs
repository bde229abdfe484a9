/*
 * Checks the point-of-sale program in two ways. The first test runs the built JetLojaVenda.exe
 * under mono in a scratch folder with no licence, and reads what it reports on standard error and
 * in its log. The other tests share the "BancoLoja" collection fixture, register goods through
 * daoMercadorias, and drive boVenda directly to check discount and surcharge arithmetic,
 * scale-label barcodes and the promotional message.
 */
using System;
using System.Diagnostics;
using System.IO;
using Enterprise.Tests.BancoLoja;
using JalbeRix.DAL;
using Xunit;

namespace Enterprise.Tests
{
    public class JetLojaVendaTests
    {
        [Fact]
        public void Inicio_SemLicenca_AvisaEEncerra()
        {
            // O caixa iniciado como os usuários o iniciam: sem as licenças do fabricante ele avisa e termina antes de
            // ler a conexão e abrir a janela.
            string pasta = Path.Combine(Path.GetTempPath(), "jetlojavenda-" + Guid.NewGuid().ToString("N"));
            // The program runs from bin, with Comum beside it holding the connection file.
            string bin = Path.Combine(pasta, "bin");
            Directory.CreateDirectory(bin);
            Directory.CreateDirectory(Path.Combine(pasta, "Comum"));
            try
            {
                // Every file in the test output folder is copied, so JetLojaVenda.exe and its
                // libraries must be built there.
                foreach (string arquivo in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                    File.Copy(arquivo, Path.Combine(bin, Path.GetFileName(arquivo)));
                // A connection file is present, so a missing licence is the only thing stopping
                // startup.
                File.WriteAllText(Path.Combine(pasta, "Comum", "Parconex.ini"), "[Retaguarda]\nServidor=127.0.0.1,1\nBaseDados=JetLoja\n");

                var inicio = new ProcessStartInfo("mono", "JetLojaVenda.exe")
                {
                    WorkingDirectory = bin,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                using (Process processo = Process.Start(inicio))
                {
                    // Standard error is read to the end before waiting, so a full pipe cannot
                    // stall the child while the test waits on it.
                    string erro = processo.StandardError.ReadToEnd();
                    // The test fails if the program runs for more than 60 seconds.
                    Assert.True(processo.WaitForExit(60000), "o programa não terminou");
                    Assert.Contains("Licença não encontrada para JetLoja Venda", erro);
                }
                // This reads the first file in the Log folder. GetFiles throws if the Log folder
                // is missing, and indexing throws if it is empty, either of which fails the test.
                string log = File.ReadAllText(Directory.GetFiles(Path.Combine(pasta, "Log"))[0]);
                Assert.Contains("Licença não encontrada", log);
                // The absence of "conexão" shows the program stopped before reaching the
                // connection step.
                Assert.DoesNotContain("conexão", log);
            }
            finally
            {
                // The recursive delete runs even when an assertion fails.
                Directory.Delete(pasta, true);
            }
        }
    }

    [Collection("BancoLoja")]
    public class JetLojaVendaBancoTests
    {
        /// <summary>
        /// The parameter is unused, but requesting it makes xUnit set up the shared database
        /// fixture first.
        /// </summary>
        public JetLojaVendaBancoTests(BancoDaLoja banco)
        {
        }

        static void CadastrarMercadorias()
        {
            Assert.True(daoMercadorias.CadastrarNovaMercadoria("7896000000017", "ARROZ TIPO 1 5KG", 21.90m, "0", "UN", 7m, "00", "10063021"));
            Assert.True(daoMercadorias.CadastrarNovaMercadoria("7896000000024", "FEIJAO CARIOCA 1KG", 8.45m, "0", "UN", 7m, "00", "07133399"));
        }

        [Fact]
        public void DescontoEAcrescimoDaVenda_PorcentagemERateioNosItens()
        {
            CadastrarMercadorias();
            var venda = new JetLojaVenda.Class.boVenda();
            Assert.True(venda.VenderItem(new JetLojaVenda.Class.boVenda.ItemVenda(venda, "7896000000017", 1m)));
            Assert.True(venda.VenderItem(new JetLojaVenda.Class.boVenda.ItemVenda(venda, "7896000000024", 2m)));
            // 21.90 + 2 × 8.45 = 38.80.
            Assert.Equal(38.80m, venda.Total);

            venda.Desconto = 3.88m;
            // 3.88 / 38.80 = 10%.
            Assert.Equal(10m, venda.DescontoPorcentagem);
            venda.AcrescimoPorcentagem = 5m;
            Assert.Equal(1.94m, venda.Acrescimo);
            // 38.80 − 3.88 + 1.94 = 36.86.
            Assert.Equal(36.86m, venda.Total);

            // O desconto da venda passa para os itens, proporcional a cada um; o total não muda
            venda.RatearDesconto(true);
            Assert.Equal(0m, venda.Desconto);
            // The item totals are 21.90 and 16.90. Ten percent of each gives 2.19 and 1.69, which
            // sum to 3.88.
            Assert.Equal(new[] { 2.19m, 1.69m }, new[] { venda.ListaItens[0].DescontoRateio, venda.ListaItens[1].DescontoRateio });
            // Only the sum of the surcharge shares is checked, not each share.
            Assert.Equal(1.94m, venda.ListaItens[0].AcrescimoRateio + venda.ListaItens[1].AcrescimoRateio);
            Assert.Equal(36.86m, venda.Total);
        }

        [Fact]
        public void EtiquetaDaBalanca_PesoVezesAQuantidadeDigitadaNoSubtotal()
        {
            Assert.True(daoMercadorias.CadastrarNovaMercadoria("77", "ALCATRA", 40m, "0", "KG", 7m, "00", "02013000"));
            var venda = new JetLojaVenda.Class.boVenda();
            // The layout is static, so the finally block resets it to keep it from leaking into
            // other tests.
            JetLojaVenda.Class.boVenda.LayOutCodigoBalanca = "2CCCCCPPPPPPD";
            try
            {
                // código 77, 1,250 kg, vezes 2
                Assert.True(venda.VenderItem(new JetLojaVenda.Class.boVenda.ItemVenda(venda, "2000770012500", 2m)));
            }
            finally
            {
                JetLojaVenda.Class.boVenda.LayOutCodigoBalanca = "";
            }
            // The label weight of 1.250 kg times 2 gives 2.5.
            Assert.Equal(2.5m, venda.ListaItens[0].Qtd);
            // 2.5 × 40.00 = 100.
            Assert.Equal(100m, venda.Total);
        }

        [Fact]
        public void MensagemDoCupom_SemAExpressaoVFP()
        {
            var venda = new JetLojaVenda.Class.boVenda();
            venda.mensagemPromocional.SetMensagemPromocional("VOLTE SEMPRE <<VFP=DATE()/VFP>>");
            // The expected text also drops the space that came before the marker.
            Assert.Equal("VOLTE SEMPRE", venda.mensagemPromocional.ToString(null));
        }
    }
}
