using System;
using System.Diagnostics;
using System.IO;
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
            string bin = Path.Combine(pasta, "bin");
            Directory.CreateDirectory(bin);
            Directory.CreateDirectory(Path.Combine(pasta, "Comum"));
            try
            {
                foreach (string arquivo in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                    File.Copy(arquivo, Path.Combine(bin, Path.GetFileName(arquivo)));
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
                    string erro = processo.StandardError.ReadToEnd();
                    Assert.True(processo.WaitForExit(60000), "o programa não terminou");
                    Assert.Contains("Licença não encontrada para JetLoja Venda", erro);
                }
                string log = File.ReadAllText(Directory.GetFiles(Path.Combine(pasta, "Log"))[0]);
                Assert.Contains("Licença não encontrada", log);
                Assert.DoesNotContain("conexão", log);
            }
            finally
            {
                Directory.Delete(pasta, true);
            }
        }
    }
}
