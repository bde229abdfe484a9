/*
 * Drives the backup window as a user would and checks what each action leaves behind: zip files,
 * the saved configuration, sent mail and XML posted to the Pdc server. Each test gets its own
 * Programa and a temp tree whose NFCe folder holds two files dated last month and one dated today.
 * Every step runs inside Janelas.Responder, which answers the folder dialogs from btnAddFolder and
 * cmdPastaDestino with origem and then destino, in that order. It returns the text of any other
 * dialog, which the tests expect to be empty unless they want an error.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.Backup;
using Janelas = Enterprise.Tests.Backup.Janelas;
using JalbeRix.ParametrosSQL;
using JetLojaVenda.Forms;
using ntClass;
using NtClass;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>001's window TelaBackupFiles (006) over ntBackupFiles, as 001's Program opens it behind the licence.</summary>
    [Collection("Backup")]
    public class BackupTelaTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the Comum folder and its
        /// connection file already exist when the constructor reads Programa.Comum.
        /// </summary>
        private readonly Programa programa = new Programa("NOLOGIN");
        /// <summary>
        /// A GUID-named temp root keeps each test's folders apart; Dispose deletes it recursively.
        /// </summary>
        private readonly string raiz = Path.Combine(Path.GetTempPath(), "backuptela" + Guid.NewGuid().ToString("N"));
        private readonly string comum, origem, destino;
        /// <summary>
        /// First day of the month before today's; in January, AddMonths(-1) rolls back to December
        /// of the previous year.
        /// </summary>
        private static readonly DateTime mesAnterior = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);

        public BackupTelaTests()
        {
            comum = Programa.Comum;
            origem = Directory.CreateDirectory(Path.Combine(raiz, "NFCe")).FullName;
            destino = Directory.CreateDirectory(Path.Combine(raiz, "Contador")).FullName;
            // a.xml and b.xml land on days 4 and 21 of last month, inside the period the tests
            // back up, while hoje.xml carries today's date and must stay out.
            foreach (var arquivo in new[] { ("a.xml", mesAnterior.AddDays(3)), ("b.xml", mesAnterior.AddDays(20)), ("hoje.xml", DateTime.Today) })
            {
                File.WriteAllText(Path.Combine(origem, arquivo.Item1), "<CFe/>");
                // The time is set after writing because writing stamps the file with the current
                // time; only these times separate the files the zip assertions expect from
                // hoje.xml.
                File.SetLastWriteTime(Path.Combine(origem, arquivo.Item1), arquivo.Item2);
            }
        }

        public void Dispose()
        {
            // Disposes any window a test left open, including after a failed assertion, so none
            // carries over into the next test of the collection.
            foreach (Form janela in Application.OpenForms.Cast<Form>().ToList())
                janela.Dispose();
            programa.Dispose();
            Directory.Delete(raiz, true);
        }

        /// <summary>
        /// Find searches nested controls too; Single throws if the name is missing or repeated, and
        /// the cast throws if the control has another type.
        /// </summary>
        private static T Controle<T>(Form tela, string nome) where T : Control
        {
            return (T)tela.Controls.Find(nome, true).Single();
        }

        /// <summary>
        /// Each call builds a new window over a new ntBackupFiles, so reopening shows only what was
        /// saved.
        /// </summary>
        private TelaBackupFiles Abrir()
        {
            TelaBackupFiles tela = new TelaBackupFiles(new ntBackupFiles("ntBackupCfg"));
            tela.Show();
            // Processes the messages queued by Show before the tab is changed and controls are
            // used.
            Application.DoEvents();
            // the window opens on "Central do Contador" after a recent sync; the backup is on the first tab
            Controle<TabControl>(tela, "ntFrame1").SelectedIndex = 0;
            return tela;
        }

        [Fact]
        public void Tela_copia_as_pastas_escolhidas_para_o_zip_do_periodo_e_o_manda_por_email()
        {
            // The SMTP server stores each message it receives as a .eml file in caixa, which
            // EsperarEmail polls.
            string caixa = Path.Combine(raiz, "emails");
            using (StandIn smtp = new StandIn("Smtp", caixa))
            {
                // The cfg is written before the window opens so that its ntBackupFiles sees the
                // SMTP settings with the local server's port.
                File.WriteAllLines(Path.Combine(comum, "ntBackupCfg.cfg"), new[] { "SmtpServidor=127.0.0.1", "SmtpPorta=" + smtp.Porta, "SmtpSSL=N", "EmailRemetente=loja@loja.example", "ModoAutomatico=Semanal" });
                TelaBackupFiles tela = null;
                List<string> mensagens = Janelas.Responder(() =>
                {
                    tela = Abrir();
                    Controle<Button>(tela, "btnAddFolder").PerformClick();
                    Controle<Button>(tela, "cmdPastaDestino").PerformClick();
                    Controle<TextBox>(tela, "txtEmails").Text = "contador@escritorio.example";
                    // Start and end cover the whole previous month: day one through the day before
                    // the first of this month.
                    Controle<DateTimePicker>(tela, "txtDataInicio").Value = mesAnterior;
                    Controle<DateTimePicker>(tela, "txtDataFinal").Value = mesAnterior.AddMonths(1).AddDays(-1);
                    Controle<Button>(tela, "btnBackup").PerformClick();
                }, origem, destino);

                // No dialog appeared, and the successful backup closed the window on its own.
                Assert.Empty(mensagens);
                Assert.True(tela.IsDisposed);
                // Name pattern: start and end dates as yyyyMMdd; for a 30-day April of year Y it
                // is ArquivosFiscais_Y0401_Y0430.zip.
                string zip = Path.Combine(destino, "ArquivosFiscais_" + mesAnterior.ToString("yyyyMMdd") + "_" + mesAnterior.AddMonths(1).AddDays(-1).ToString("yyyyMMdd") + ".zip");
                using (ZipArchive arquivo = ZipFile.OpenRead(zip))
                    Assert.Equal(new[] { "NFCe/a.xml", "NFCe/b.xml" }, arquivo.Entries.Select(e => e.FullName).OrderBy(n => n));
                string eml = BackupTests.EsperarEmail(caixa);
                Assert.Contains("contador@escritorio.example", eml);
                // The attachment decoded from the mail is itself the zip, with the same two
                // entries.
                using (ZipArchive anexo = new ZipArchive(new MemoryStream(BackupTests.Anexo(eml))))
                    Assert.Equal(2, anexo.Entries.Count);
            }
        }

        [Fact]
        public void Configuracao_salva_na_tela_volta_ao_reabrir_e_ao_desfazer()
        {
            // Holds two window sessions in one Responder; the two folder answers are used up by
            // the first session's dialogs.
            List<string> mensagens = Janelas.Responder(() =>
            {
                TelaBackupFiles tela = Abrir();
                Controle<Button>(tela, "btnAddFolder").PerformClick();
                Controle<Button>(tela, "cmdPastaDestino").PerformClick();
                Controle<CheckBox>(tela, "chkZipado").Checked = false;
                Controle<TextBox>(tela, "txtEmails").Text = "contador@escritorio.example";
                Controle<NumericUpDown>(tela, "nudQtdMeses_ArquivoMorto").Value = 6;
                Controle<ComboBox>(tela, "cmbModoAutomatico").SelectedItem = ntBackupFiles.tipoAutomatico.Semanal;
                // Saves the settings; closing and reopening then shows whether they come back from
                // the saved file.
                Controle<Button>(tela, "cmdSaveConfiguracao").PerformClick();
                tela.Close();

                tela = Abrir();
                // Changes the destination without saving, so that the undo has a value to replace
                // with the saved one.
                Controle<TextBox>(tela, "txtDestino").Text = "/outra";
                Controle<Button>(tela, "cmdUndoConfiguracao").PerformClick();
                Assert.Equal(destino, Controle<TextBox>(tela, "txtDestino").Text);
                Assert.False(Controle<CheckBox>(tela, "chkZipado").Checked);
                Assert.True(Controle<CheckBox>(tela, "chkCriarSubPastas").Checked);
                Assert.Equal("contador@escritorio.example", Controle<TextBox>(tela, "txtEmails").Text);
                Assert.Equal(6, Controle<NumericUpDown>(tela, "nudQtdMeses_ArquivoMorto").Value);
                Assert.Equal("Semanal", Controle<ComboBox>(tela, "cmbModoAutomatico").Text);
                DataGridView grade = Controle<DataGridView>(tela, "grdOrigem");
                // Row cells hold the path, the folder's name and its file type; none of these were
                // typed in the test, so they show what the window stored for the folder from the
                // dialog.
                Assert.Equal(origem, grade.Rows[0].Cells[0].Value);
                Assert.Equal("NFCe", grade.Rows[0].Cells[1].Value);
                Assert.Equal(ntBackupFiles.tipoArquivo.XML, grade.Rows[0].Cells[2].Value);
            }, origem, destino);
            Assert.Empty(mensagens);
        }

        [Fact]
        public void Delete_na_grade_tira_a_pasta_da_configuracao_salva()
        {
            string cfg = Path.Combine(comum, "ntBackupCfg.cfg");
            // Two source folders in the cfg's form PastaOrigem=path|name|type: row 0 is origem,
            // row 1 is raiz.
            File.WriteAllLines(cfg, new[] { "PastaOrigem=" + origem + "|NFCe|XML", "PastaOrigem=" + raiz + "|Loja|Todos", "PastaDestino=" + destino });
            List<string> mensagens = Janelas.Responder(() =>
            {
                DataGridView grade = Controle<DataGridView>(Abrir(), "grdOrigem");
                // Making a cell of row 0 current makes that row the one the Delete key acts on.
                grade.CurrentCell = grade.Rows[0].Cells[1];
                JetLojaVendaTelas.Caixa.Tecla(grade, Keys.Delete);
                Controle<Button>(grade.FindForm(), "cmdSaveConfiguracao").PerformClick();
                // Only the raiz row is left in the grid.
                Assert.Equal(raiz, Assert.Single(grade.Rows.Cast<DataGridViewRow>()).Cells[0].Value);
            });
            Assert.Empty(mensagens);
            // After the save, the file keeps one PastaOrigem line, and origem's line is gone.
            Assert.Equal(new[] { "PastaOrigem=" + raiz + "|Loja|Todos" }, File.ReadAllLines(cfg).Where(l => l.StartsWith("PastaOrigem=")));
        }

        [Fact]
        public void Destino_sem_escrita_mostra_o_erro_e_a_tela_fica_aberta()
        {
            TelaBackupFiles tela = null;
            List<string> mensagens = Janelas.Responder(() =>
            {
                tela = Abrir();
                Controle<Button>(tela, "btnAddFolder").PerformClick();
                // The destination dialog is answered with /proc, a Linux system folder where
                // ordinary files cannot be created, so the backup's write fails.
                Controle<Button>(tela, "cmdPastaDestino").PerformClick();
                Controle<Button>(tela, "btnBackup").PerformClick();
            }, origem, "/proc");

            // The failure shows up as exactly one dialog whose title or labels carry the error
            // text; the window stays open with btnBackup enabled for another try.
            Assert.Contains("Erro no backup dos arquivos fiscais", Assert.Single(mensagens));
            Assert.False(tela.IsDisposed);
            Assert.True(Controle<Button>(tela, "btnBackup").Enabled);
            // The real destino was never chosen here, so it stays empty.
            Assert.Empty(Directory.GetFiles(destino));
        }

        [Fact]
        public void Sincronizacao_manual_manda_o_xml_do_periodo_a_plataforma_do_contador()
        {
            string pasta = Path.Combine(raiz, "plataforma");
            // The Pdc server saves each XML posted to it as a file in pasta.
            using (StandIn plataforma = new StandIn("Pdc", pasta))
            {
                using (SqlConnection c = new SqlConnection(programa.Servidor.StringConexao()))
                {
                    c.Open();
                    // One model-65 sale dated inside the May range that the window is given; its
                    // Xml_Autorizacao is what the platform must receive.
                    new SqlCommand("INSERT INTO Vendas (Modelo, Numero, dt_recebimento, Xml_Autorizacao) VALUES ('65', 11, '2018-05-10 10:00:00.000', '<nfeProc>nfce 11</nfeProc>')", c).ExecuteNonQuery();
                }
                TextBox status = null;
                List<string> mensagens = Janelas.Responder(() =>
                {
                    PlataformaDoContador.EndPointUrl.Valor = "http://127.0.0.1:" + plataforma.Porta + "/";
                    TelaBackupFiles tela = Abrir();
                    // Tab 1 holds cmdPlataformaDC; the assertions after Responder expect the click
                    // to have finished the sync by the time the step returns.
                    Controle<TabControl>(tela, "ntFrame1").SelectedIndex = 1;
                    Controle<DateTimePicker>(tela, "txtDataInicio").Value = new DateTime(2018, 5, 1);
                    Controle<DateTimePicker>(tela, "txtDataFinal").Value = new DateTime(2018, 5, 31);
                    Controle<Button>(tela, "cmdPlataformaDC").PerformClick();
                    status = Controle<TextBox>(tela, "txtPDC_Status");
                });

                Assert.Empty(mensagens);
                Assert.Equal(new[] { "<nfeProc>nfce 11</nfeProc>" }, Directory.GetFiles(pasta).Select(File.ReadAllText));
                // The status box reports one item processed, no errors, and the end of the run.
                Assert.Contains("Processados: 1", status.Text);
                Assert.Contains("Erros: 0", status.Text);
                Assert.Contains("Concluído", status.Text);
            }
        }
    }
}
