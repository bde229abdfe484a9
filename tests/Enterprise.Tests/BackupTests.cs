/*
 * Exercises ntBackupFiles and PDC directly, without the window. Each BackupTests instance points
 * ProtNt's static data and log folders at a fresh temp tree with Comum, NFCe and Contador folders,
 * writes the ntBackupCfg.cfg lines a test needs, then checks the files copied, zipped, archived or
 * mailed. The Backup collection, which the window tests share, runs without parallelism. PdcTests
 * runs in the BancoLoja collection on a shared shop database, posts XML to the Pdc server, and
 * checks which rows get PDC_Sync set and how UltimaSinc moves. EsperarEmail and Anexo are shared
 * with the window tests to read mail stored by the SMTP server.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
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
        /// <summary>
        /// A GUID-named temp root per test; Dispose deletes the whole tree, logs and stored mail
        /// included.
        /// </summary>
        private readonly string raiz = Path.Combine(Path.GetTempPath(), "backup" + Guid.NewGuid().ToString("N"));
        private readonly string comum, origem, destino;
        private static readonly DateTime mesAnterior = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);

        public BackupTests()
        {
            comum = Directory.CreateDirectory(Path.Combine(raiz, "Comum")).FullName;
            origem = Directory.CreateDirectory(Path.Combine(raiz, "NFCe")).FullName;
            destino = Directory.CreateDirectory(Path.Combine(raiz, "Contador")).FullName;
            // These folders are static, so each test resets them to its own tree; the cfg the Cfg
            // helper writes into comum is the one ntBackupFiles("ntBackupCfg") reads here.
            ProtNt.diretorioDats = comum;
            ProtNt.DiretorioLogs = Path.Combine(raiz, "Log");
        }

        public void Dispose()
        {
            Directory.Delete(raiz, true);
        }

        /// <summary>
        /// The content names the file so that copies can be told apart, and the last write time
        /// decides whether the file falls inside a backup period.
        /// </summary>
        private string Arquivo(string nome, DateTime data)
        {
            string arquivo = Path.Combine(origem, nome);
            File.WriteAllText(arquivo, "<CFe>" + nome + "</CFe>");
            File.SetLastWriteTime(arquivo, data);
            return arquivo;
        }

        private void Cfg(params string[] linhas)
        {
            // Each call replaces the whole cfg, with one key=value line per setting.
            File.WriteAllLines(Path.Combine(comum, "ntBackupCfg.cfg"), linhas);
        }

        [Fact]
        public void Backup_automatico_zipa_o_mes_anterior_uma_vez_e_manda_o_zip_por_email()
        {
            string caixa = Path.Combine(raiz, "emails");
            using (StandIn smtp = new StandIn("Smtp", caixa))
            {
                // a.xml falls on day 4 and b.XML on the last day of last month, which tests that
                // the end day is included and that the extension match ignores case; danfe.pdf is
                // in range but not XML, and hoje.xml is out of range.
                Arquivo("a.xml", mesAnterior.AddDays(3));
                Arquivo("b.XML", mesAnterior.AddMonths(1).AddDays(-1));
                Arquivo("danfe.pdf", mesAnterior.AddDays(3));
                Arquivo("hoje.xml", DateTime.Today);
                // Emails holds two addresses separated by "; ", and both must appear in the sent
                // message.
                Cfg("PastaOrigem=" + origem + "|NFCe|XML", "PastaDestino=" + destino, "Zipar=S", "CriarSubPasta=S",
                    "Emails=contador@escritorio.example; fiscal@escritorio.example", "ModoAutomatico=Mensal",
                    "SmtpServidor=127.0.0.1", "SmtpPorta=" + smtp.Porta, "SmtpSSL=N", "EmailRemetente=loja@loja.example");

                // as 001's Program does with AUTO
                ntBackupFiles nt1 = new ntBackupFiles("ntBackupCfg");
                // The first automatic run backs up the previous month and returns true.
                Assert.True(nt1.FazerBackupAutomatico());
                // Mail is sent only when the address list is non-blank and has an @.
                if (!string.IsNullOrWhiteSpace(nt1.emails) && nt1.emails.Contains("@"))
                    nt1.SendBackupToEmail();

                // For a 31-day March of year Y this gives ArquivosFiscais_Y0301_Y0331.zip.
                string nomeZip = "ArquivosFiscais_" + mesAnterior.ToString("yyyyMMdd") + "_" + mesAnterior.AddMonths(1).AddDays(-1).ToString("yyyyMMdd") + ".zip";
                using (ZipArchive zip = ZipFile.OpenRead(Path.Combine(destino, nomeZip)))
                    Assert.Equal(new[] { "NFCe/a.xml", "NFCe/b.XML" }, zip.Entries.Select(e => e.FullName).OrderBy(n => n));
                // A new instance over the same cfg returns false, so the finished period is not
                // backed up again.
                Assert.False(new ntBackupFiles("ntBackupCfg").FazerBackupAutomatico());

                string eml = EsperarEmail(caixa);
                Assert.Contains("contador@escritorio.example", eml);
                Assert.Contains("fiscal@escritorio.example", eml);
                Assert.Contains(nomeZip, eml);
                // Anexo pulls the attachment's bytes from the .eml; they must open as the same
                // two-entry zip.
                using (ZipArchive anexo = new ZipArchive(new MemoryStream(Anexo(eml))))
                    Assert.Equal(2, anexo.Entries.Count);
            }
        }

        [Fact]
        public void Programa_iniciado_como_o_usuario_o_inicia_para_na_licenca()
        {
            // The built net48 executable under the repository root, run with mono from its own
            // folder.
            string exe = Path.Combine(SqlServer.ServidorSql.RaizRepositorio(), "001_C", "bin", "Debug", "net48", "TELREBEXBackup.exe");
            using (Process programa = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardError = true, WorkingDirectory = Path.GetDirectoryName(exe) }))
            {
                // Stderr is read to the end before waiting, so a full pipe cannot stall the child;
                // the 60-second wait only guards that it exits.
                string erro = programa.StandardError.ReadToEnd();
                Assert.True(programa.WaitForExit(60000));
                // Started plainly without the maker's licence, the program stops at the check and
                // writes this message to stderr.
                Assert.Contains("Licença não encontrada para TELREBEX Backup", erro);
            }
        }

        [Fact]
        public void Modo_automatico_define_o_ultimo_periodo_completo_e_as_datas_nao_se_cruzam()
        {
            ntBackupFiles nt = new ntBackupFiles("ntBackupCfg");
            nt.ModoAutomatico = ntBackupFiles.tipoAutomatico.Diario;
            // Diario covers yesterday alone.
            Assert.Equal(DateTime.Today.AddDays(-1), nt.DtBackupInicio);
            Assert.Equal(DateTime.Today.AddDays(-1), nt.DtBackupFim);
            nt.ModoAutomatico = ntBackupFiles.tipoAutomatico.Semanal;
            // Semanal covers Sunday to Saturday of the last full week: if today is Wednesday it
            // ends on the Saturday three days back, and if today is Saturday it ends seven days
            // back, which is the lower bound checked here.
            Assert.Equal(DayOfWeek.Sunday, nt.DtBackupInicio.DayOfWeek);
            Assert.Equal(nt.DtBackupInicio.AddDays(6), nt.DtBackupFim);
            Assert.True(nt.DtBackupFim < DateTime.Today && nt.DtBackupFim >= DateTime.Today.AddDays(-7));
            nt.ModoAutomatico = ntBackupFiles.tipoAutomatico.Mensal;
            // Mensal covers the whole previous month.
            Assert.Equal(mesAnterior, nt.DtBackupInicio);
            Assert.Equal(mesAnterior.AddMonths(1).AddDays(-1), nt.DtBackupFim);

            // A start put 10 days after the end pulls the end up to it, and an end put 20 days
            // before the start pulls the start down, so the range never inverts and the value set
            // last wins.
            nt.DtBackupInicio = nt.DtBackupFim.AddDays(10);
            Assert.Equal(nt.DtBackupInicio, nt.DtBackupFim);
            nt.DtBackupFim = nt.DtBackupInicio.AddDays(-20);
            Assert.Equal(nt.DtBackupFim, nt.DtBackupInicio);

            nt.ModoAutomatico = ntBackupFiles.tipoAutomatico.Nenhum;
            // With Nenhum there is no automatic period, so the run does nothing and returns false.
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
            // FazerBackup may open dialogs; Responder closes them, and their text becomes the
            // failure message if ok is false.
            List<string> mensagens = Janelas.Responder(() => ok = nt.FazerBackup());
            Assert.True(ok, string.Join("\n", mensagens));

            // The same name as the zip but without the extension, since Zipar=N writes a folder.
            string pasta = Path.Combine(destino, "ArquivosFiscais_" + nt.DtBackupInicio.ToString("yyyyMMdd") + "_" + nt.DtBackupFim.ToString("yyyyMMdd"));
            // antigo.xml is four months old, outside last month, so it is not copied.
            Assert.Equal(new[] { "a.xml", "notas.txt" }, Directory.GetFiles(pasta).Select(Path.GetFileName).OrderBy(n => n));
            // antigo.xml, older than the three months set, is moved from origem into its
            // PastaArquivoMorto subfolder, while a.xml stays because backing up only copies it.
            Assert.False(File.Exists(antigo));
            Assert.True(File.Exists(Path.Combine(origem, ntBackupFiles.PastaArquivoMorto, "antigo.xml")));
            Assert.True(File.Exists(Path.Combine(origem, "a.xml")));
        }

        internal static string EsperarEmail(string caixa)
        {
            // Polls 100 times with 100 ms sleeps, about ten seconds, and returns the first .eml
            // found; the folder may not exist until the first message arrives.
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
            // Finds the first filename= header, skips the part's remaining header lines up to the
            // blank line, and captures the following base64 lines; the capture ends at the first
            // character outside base64 and CR/LF, such as the dash of the next boundary.
            Match parte = Regex.Match(eml, "filename=[^\\r\\n]*\\r\\n(?:[^\\r\\n]+\\r\\n)*\\r\\n([A-Za-z0-9+/=\\r\\n]+)");
            // Joins the captured lines and decodes them into the attachment's bytes.
            return Convert.FromBase64String(parte.Groups[1].Value.Replace("\r\n", ""));
        }
    }
}

namespace Enterprise.Tests
{
    using System.ComponentModel;
    using System.Data.SqlClient;
    using Enterprise.Tests.BancoLoja;
    using JalbeRix.PlataformaDoContador;
    using JalbeRix.ParametrosSQL;

    /// <summary>The accountant-platform sync (PDC) as TelaBackupFiles calls it, on the shop's database.</summary>
    [Collection("BancoLoja")]
    public class PdcTests
    {
        private readonly BancoDaLoja banco;

        public PdcTests(BancoDaLoja banco)
        {
            this.banco = banco;
        }

        /// <summary>
        /// Runs one statement and returns its first scalar as an int: inserts end with SELECT
        /// SCOPE_IDENTITY() to get the new id, or SELECT 0 when no id is needed.
        /// </summary>
        private int Sql(string sql)
        {
            using (SqlConnection c = new SqlConnection(banco.Servidor.StringConexao()))
            {
                c.Open();
                return Convert.ToInt32(new SqlCommand(sql, c).ExecuteScalar());
            }
        }

        /// <summary>
        /// Sorted contents of every received .xml, or empty when the folder was never created
        /// because nothing arrived.
        /// </summary>
        private static string[] Recebidos(string pasta)
        {
            return Directory.Exists(pasta) ? Directory.GetFiles(pasta, "*.xml").Select(File.ReadAllText).OrderBy(x => x).ToArray() : new string[0];
        }

        [Fact]
        public void Sincronizacao_manda_os_xml_pendentes_do_periodo_e_os_marca_enviados()
        {
            string pasta = Path.Combine(Path.GetTempPath(), "pdc" + Guid.NewGuid().ToString("N"));
            using (StandIn plataforma = new StandIn("Pdc", pasta))
            {
                PlataformaDoContador.EndPointUrl.Valor = "http://127.0.0.1:" + plataforma.Porta + "/";
                // Every row here is dated in March 2019, except the April 1 midnight sale, which
                // lies just past the range end.
                int nfce = Sql("INSERT INTO Vendas (Modelo, Numero, dt_recebimento, Xml_Autorizacao) VALUES ('65', 7, '2019-03-10 09:00:00.000', '<nfeProc>nfce 7</nfeProc>'); SELECT SCOPE_IDENTITY()");
                Sql("INSERT INTO VendasCancelamento (IdNotaCancelada, Modelo, XmlCancelamento) VALUES (" + nfce + ", '65', '<procEventoNFe>canc 7</procEventoNFe>'); SELECT 0");
                Sql("INSERT INTO Vendas (Modelo, Numero, dt_recebimento, Xml_Autorizacao) VALUES ('65', 8, '2019-04-01 00:00:00.000', '<nfeProc>fora do periodo</nfeProc>'); SELECT 0");
                // The SAT row at 20:00 on March 31 is sent, so the March 31 end date covers that
                // whole day.
                int sat = Sql("INSERT INTO SAT_Pedido (COD_SIT, DT_DOC, Total_Liquido, SAT_XML) VALUES (0, '2019-03-31 20:00:00.000', 10, '<x><CFe>cfe 1</CFe></x>'); SELECT SCOPE_IDENTITY()");
                int compra = Sql("INSERT INTO Compras (cod_sit, Modelo, dt_nota, NFe_XML) VALUES (0, '55', '2019-03-02 08:00:00.000', '<nfeProc>compra</nfeProc>'); SELECT SCOPE_IDENTITY()");

                PDC pdc = new PDC();
                List<bool> sincronizando = new List<bool>();
                pdc.PropertyChanged += (s, e) => sincronizando.Add(pdc.estatistica.Sincronizando);
                // The third argument is false here and true in the second resend call below, which
                // sends already-synced rows again.
                pdc.Sincronizar_SQL(new DateTime(2019, 3, 1), new DateTime(2019, 3, 31), false, true);

                // From the SAT row only the inner CFe element is sent, and the April sale is
                // missing.
                Assert.Equal(new[] { "<CFe>cfe 1</CFe>", "<nfeProc>compra</nfeProc>", "<nfeProc>nfce 7</nfeProc>", "<procEventoNFe>canc 7</procEventoNFe>" }, Recebidos(pasta));
                Assert.Equal(4, pdc.estatistica.TotalProcessados);
                Assert.Equal(0, pdc.estatistica.TotalErros);
                // The last PropertyChanged saw Sincronizando back at false.
                Assert.False(sincronizando.Last());
                // Each of the four sent rows has PDC_Sync equal to 1, so the four values add up to
                // 4.
                Assert.Equal(4, Sql("SELECT (SELECT PDC_Sync FROM Vendas WHERE id_Venda = " + nfce + ") + (SELECT PDC_Sync FROM VendasCancelamento WHERE IdNotaCancelada = " + nfce + ")"
                    + " + (SELECT PDC_Sync FROM SAT_Pedido WHERE id_SAT = " + sat + ") + (SELECT PDC_Sync FROM Compras WHERE id_compra = " + compra + ")"));
                Assert.Equal(0, Sql("SELECT PDC_SyncCanc FROM SAT_Pedido WHERE id_SAT = " + sat));
                // A successful run moves UltimaSinc to the current time.
                Assert.True(PlataformaDoContador.UltimaSinc.Valor > DateTime.Now.AddMinutes(-1));

                PDC outra = new PDC();
                outra.Sincronizar_SQL(new DateTime(2019, 3, 1), new DateTime(2019, 3, 31), false, true);
                // A new PDC finds nothing pending, since every row was marked as sent.
                Assert.Equal(0, outra.estatistica.TotalArquivos);
                outra.Sincronizar_SQL(new DateTime(2019, 3, 1), new DateTime(2019, 3, 31), true, true);
                Assert.Equal(4, outra.estatistica.TotalProcessados);
                // Resending adds the same four files to the four already received, giving 8.
                Assert.Equal(8, Recebidos(pasta).Length);
            }
            Directory.Delete(pasta, true);
        }

        [Fact]
        public void Copias_de_seguranca_vao_as_novas_desde_a_ultima_sincronizacao_ou_todas_ao_reenviar()
        {
            string pasta = Path.Combine(Path.GetTempPath(), "pdc" + Guid.NewGuid().ToString("N"));
            // The folder is deleted in finally, so it goes even if an assertion fails.
            Directory.CreateDirectory(PDC.DiretorioArquivos);
            try
            {
                using (StandIn plataforma = new StandIn("Pdc", pasta))
                {
                    PlataformaDoContador.EndPointUrl.Valor = "http://127.0.0.1:" + plataforma.Porta + "/";
                    // novo.xml keeps its current write time, after UltimaSinc; velho.xml is dated
                    // before it, and mes_passado.xml falls on the last day of the previous month.
                    PlataformaDoContador.UltimaSinc.Valor = new DateTime(2020, 1, 1);
                    File.WriteAllText(Path.Combine(PDC.DiretorioArquivos, "novo.xml"), "<CFe>novo</CFe>");
                    File.WriteAllText(Path.Combine(PDC.DiretorioArquivos, "velho.xml"), "<CFe>velho</CFe>");
                    File.SetLastWriteTime(Path.Combine(PDC.DiretorioArquivos, "velho.xml"), new DateTime(2019, 12, 1));
                    File.WriteAllText(Path.Combine(PDC.DiretorioArquivos, "mes_passado.xml"), "<CFe>mes passado</CFe>");
                    File.SetLastWriteTime(Path.Combine(PDC.DiretorioArquivos, "mes_passado.xml"), new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddDays(-1));

                    new PDC().Sincronizar_Arquivos(false, true);
                    // With (false, true) only novo.xml is sent; mes_passado.xml, though newer than
                    // UltimaSinc, is left out.
                    Assert.Equal(new[] { "<CFe>novo</CFe>" }, Recebidos(pasta));
                    new PDC().Sincronizar_Arquivos(true, false);
                    // With (true, false) all three files are sent, giving 1 + 3 = 4 received.
                    Assert.Equal(4, Recebidos(pasta).Length);
                }
            }
            finally
            {
                Directory.Delete(PDC.DiretorioArquivos, true);
                if (Directory.Exists(pasta))
                    Directory.Delete(pasta, true);
            }
        }

        [Fact]
        public void Xml_recusado_pela_plataforma_fica_pendente_sem_mudar_a_ultima_sincronizacao()
        {
            string pasta = Path.Combine(Path.GetTempPath(), "pdc" + Guid.NewGuid().ToString("N"));
            using (StandIn plataforma = new StandIn("Pdc", pasta))
            {
                PlataformaDoContador.EndPointUrl.Valor = "http://127.0.0.1:" + plataforma.Porta + "/";
                PlataformaDoContador.UltimaSinc.Valor = new DateTime(2020, 1, 1);
                // The XML opens nfeProc without closing it, and the platform rejects it.
                int nfce = Sql("INSERT INTO Vendas (Modelo, Numero, dt_recebimento, Xml_Autorizacao) VALUES ('65', 9, '2019-06-10 09:00:00.000', '<nfeProc>sem fim'); SELECT SCOPE_IDENTITY()");

                PDC pdc = new PDC();
                pdc.Sincronizar_SQL(new DateTime(2019, 6, 1), new DateTime(2019, 6, 30), false, true);

                Assert.Equal(1, pdc.estatistica.TotalErros);
                // The error counts once, and its text includes the HTTP status 400.
                Assert.Contains("400", pdc.estatistica.Erros);
                Assert.Empty(Recebidos(pasta));
                // The rejected row keeps PDC_Sync at 0, so it stays pending for a later run.
                Assert.Equal(0, Sql("SELECT PDC_Sync FROM Vendas WHERE id_Venda = " + nfce));
                // A run with an error leaves UltimaSinc at the value set before it.
                Assert.Equal(new DateTime(2020, 1, 1), PlataformaDoContador.UltimaSinc.Valor);
            }
            Directory.Delete(pasta, true);
        }
    }
}
