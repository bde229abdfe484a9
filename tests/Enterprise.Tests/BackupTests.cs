using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Enterprise.Tests.Backup;
using ntClass;
using NtClass;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>These tests set ProtNt's folders (static): they run apart from the other collections.</summary>
    [CollectionDefinition("Backup", DisableParallelization = true)]
    public class BackupCollection { }

    /// <summary>001 TELREBEX Backup: ntBackupFiles as 001's Program (AUTO) and 006's TelaBackupFiles use it.</summary>
    [Collection("Backup")]
    public class BackupTests : IDisposable
    {
        private readonly string raiz = Path.Combine(Path.GetTempPath(), "backup" + Guid.NewGuid().ToString("N"));
        private readonly string comum, origem, destino;
        private static readonly DateTime mesAnterior = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);

        public BackupTests()
        {
            comum = Directory.CreateDirectory(Path.Combine(raiz, "Comum")).FullName;
            origem = Directory.CreateDirectory(Path.Combine(raiz, "NFCe")).FullName;
            destino = Directory.CreateDirectory(Path.Combine(raiz, "Contador")).FullName;
            ProtNt.diretorioDats = comum;
            ProtNt.DiretorioLogs = Path.Combine(raiz, "Log");
        }

        public void Dispose()
        {
            Directory.Delete(raiz, true);
        }

        private string Arquivo(string nome, DateTime data)
        {
            string arquivo = Path.Combine(origem, nome);
            File.WriteAllText(arquivo, "<CFe>" + nome + "</CFe>");
            File.SetLastWriteTime(arquivo, data);
            return arquivo;
        }

        private void Cfg(params string[] linhas)
        {
            File.WriteAllLines(Path.Combine(comum, "ntBackupCfg.cfg"), linhas);
        }

        [Fact]
        public void Backup_automatico_zipa_o_mes_anterior_uma_vez_e_manda_o_zip_por_email()
        {
            string caixa = Path.Combine(raiz, "emails");
            using (StandIn smtp = new StandIn("Smtp", caixa))
            {
                Arquivo("a.xml", mesAnterior.AddDays(3));
                Arquivo("b.XML", mesAnterior.AddMonths(1).AddDays(-1));
                Arquivo("danfe.pdf", mesAnterior.AddDays(3));
                Arquivo("hoje.xml", DateTime.Today);
                Cfg("PastaOrigem=" + origem + "|NFCe|XML", "PastaDestino=" + destino, "Zipar=S", "CriarSubPasta=S",
                    "Emails=contador@escritorio.example; fiscal@escritorio.example", "ModoAutomatico=Mensal",
                    "SmtpServidor=127.0.0.1", "SmtpPorta=" + smtp.Porta, "SmtpSSL=N", "EmailRemetente=loja@loja.example");

                // as 001's Program does with AUTO
                ntBackupFiles nt1 = new ntBackupFiles("ntBackupCfg");
                Assert.True(nt1.FazerBackupAutomatico());
                if (!string.IsNullOrWhiteSpace(nt1.emails) && nt1.emails.Contains("@"))
                    nt1.SendBackupToEmail();

                string nomeZip = "ArquivosFiscais_" + mesAnterior.ToString("yyyyMMdd") + "_" + mesAnterior.AddMonths(1).AddDays(-1).ToString("yyyyMMdd") + ".zip";
                using (ZipArchive zip = ZipFile.OpenRead(Path.Combine(destino, nomeZip)))
                    Assert.Equal(new[] { "NFCe/a.xml", "NFCe/b.XML" }, zip.Entries.Select(e => e.FullName).OrderBy(n => n));
                Assert.False(new ntBackupFiles("ntBackupCfg").FazerBackupAutomatico());

                string eml = EsperarEmail(caixa);
                Assert.Contains("contador@escritorio.example", eml);
                Assert.Contains("fiscal@escritorio.example", eml);
                Assert.Contains(nomeZip, eml);
                using (ZipArchive anexo = new ZipArchive(new MemoryStream(Anexo(eml))))
                    Assert.Equal(2, anexo.Entries.Count);
            }
        }

        [Fact]
        public void Modo_automatico_define_o_ultimo_periodo_completo_e_as_datas_nao_se_cruzam()
        {
            ntBackupFiles nt = new ntBackupFiles("ntBackupCfg");
            nt.ModoAutomatico = ntBackupFiles.tipoAutomatico.Diario;
            Assert.Equal(DateTime.Today.AddDays(-1), nt.DtBackupInicio);
            Assert.Equal(DateTime.Today.AddDays(-1), nt.DtBackupFim);
            nt.ModoAutomatico = ntBackupFiles.tipoAutomatico.Semanal;
            Assert.Equal(DayOfWeek.Sunday, nt.DtBackupInicio.DayOfWeek);
            Assert.Equal(nt.DtBackupInicio.AddDays(6), nt.DtBackupFim);
            Assert.True(nt.DtBackupFim < DateTime.Today && nt.DtBackupFim >= DateTime.Today.AddDays(-7));
            nt.ModoAutomatico = ntBackupFiles.tipoAutomatico.Mensal;
            Assert.Equal(mesAnterior, nt.DtBackupInicio);
            Assert.Equal(mesAnterior.AddMonths(1).AddDays(-1), nt.DtBackupFim);

            nt.DtBackupInicio = nt.DtBackupFim.AddDays(10);
            Assert.Equal(nt.DtBackupInicio, nt.DtBackupFim);
            nt.DtBackupFim = nt.DtBackupInicio.AddDays(-20);
            Assert.Equal(nt.DtBackupFim, nt.DtBackupInicio);

            nt.ModoAutomatico = ntBackupFiles.tipoAutomatico.Nenhum;
            Assert.False(nt.FazerBackupAutomatico());
        }

        [Fact]
        public void Sem_zip_copia_para_a_pasta_datada_e_move_os_antigos_para_o_arquivo_morto()
        {
            Arquivo("a.xml", mesAnterior.AddDays(1));
            string antigo = Arquivo("antigo.xml", DateTime.Today.AddMonths(-4));
            Arquivo("notas.txt", mesAnterior.AddDays(1));
            Cfg("PastaOrigem=" + origem + "|NFCe|Todos", "PastaDestino=" + destino, "Zipar=N", "CriarSubPasta=N", "QtdMeses_ArquivoMorto=3");

            ntBackupFiles nt = new ntBackupFiles("ntBackupCfg");
            nt.DtBackupInicio = mesAnterior;
            nt.DtBackupFim = mesAnterior.AddMonths(1).AddDays(-1);
            bool ok = false;
            List<string> mensagens = Janelas.Responder(() => ok = nt.FazerBackup());
            Assert.True(ok, string.Join("\n", mensagens));

            string pasta = Path.Combine(destino, "ArquivosFiscais_" + nt.DtBackupInicio.ToString("yyyyMMdd") + "_" + nt.DtBackupFim.ToString("yyyyMMdd"));
            Assert.Equal(new[] { "a.xml", "notas.txt" }, Directory.GetFiles(pasta).Select(Path.GetFileName).OrderBy(n => n));
            Assert.False(File.Exists(antigo));
            Assert.True(File.Exists(Path.Combine(origem, ntBackupFiles.PastaArquivoMorto, "antigo.xml")));
            Assert.True(File.Exists(Path.Combine(origem, "a.xml")));
        }

        internal static string EsperarEmail(string caixa)
        {
            for (int i = 0; i < 100; i++)
            {
                string eml = Directory.Exists(caixa) ? Directory.GetFiles(caixa, "*.eml").FirstOrDefault() : null;
                if (eml != null)
                    return File.ReadAllText(eml);
                Thread.Sleep(100);
            }
            throw new TimeoutException("no message reached the SMTP stand-in");
        }

        /// <summary>The base64 body of the message's attachment (the part with a file name).</summary>
        internal static byte[] Anexo(string eml)
        {
            Match parte = Regex.Match(eml, "filename=[^\\r\\n]*\\r\\n(?:[^\\r\\n]+\\r\\n)*\\r\\n([A-Za-z0-9+/=\\r\\n]+)");
            return Convert.FromBase64String(parte.Groups[1].Value.Replace("\r\n", ""));
        }
    }
}
