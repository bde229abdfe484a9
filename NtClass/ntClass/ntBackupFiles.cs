/*
 * Backup of fiscal files from configured source folders into a destination folder, as one zip or
 * as plain copies. The settings live in a key=value file that LerCfg reads at construction and
 * SalvarCfg rewrites. FazerBackup uses the configured period. FazerBackupAutomatico derives the
 * last complete period, skips it if already done, and saves the configuration after success. Both
 * call Backup, which collects files by last-write date, writes the backup, fills arquivosBackup
 * (later attached by SendBackupToEmail) and then moves old files into the archive subfolder. The
 * automatico flag, set by the calling method, decides whether Erro reports to the log only or also
 * on screen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using NtClass;
using ntClass.Forms;

namespace ntClass
{
    /// <summary>
    /// Backup dos arquivos fiscais para a contabilidade: pastas de origem (com o tipo de arquivo), pasta de destino,
    /// zipado ou não, período, modo automático, arquivo morto e envio por e-mail.
    /// A configuração fica no arquivo "titulo.cfg" da pasta Comum (ProtNt.diretorioDats), uma linha Nome=Valor
    /// por item (PastaOrigem=pasta|subpasta destino|tipo, uma linha por pasta), com o servidor de e-mail em
    /// SmtpServidor, SmtpPorta, SmtpUsuario, SmtpSenha, SmtpSSL (S/N) e EmailRemetente.
    /// </summary>
    public class ntBackupFiles
    {
        public enum tipoArquivo { XML, Todos }
        public enum tipoAutomatico { Nenhum, Diario, Semanal, Mensal }

        /// <summary>
        /// SubPastaDestino is the folder inside the zip or copy, used only when CriarSubPasta is
        /// true.
        /// </summary>
        public class PastaBackupCfg
        {
            public string PastaOrigem { get; set; }
            public string SubPastaDestino { get; set; }
            public tipoArquivo TipoArquivo { get; set; }
        }

        /// <summary>
        /// Created inside each source folder. Because files are listed only from the top level,
        /// archived files are not picked up again.
        /// </summary>
        public const string PastaArquivoMorto = "ArquivoMorto";
        /// <summary>
        /// Used with the invariant culture, so the file format does not depend on the machine's
        /// regional settings.
        /// </summary>
        private const string formatoData = "dd/MM/yyyy";

        /// <summary>
        /// Serves as the config file name, the log origin and the error dialog title.
        /// </summary>
        private readonly string titulo;
        /// <summary>
        /// Fixed at construction from ProtNt.diretorioDats; later changes to that folder do not
        /// move it.
        /// </summary>
        private readonly string arquivoCfg;
        /// <summary>
        /// ultimoBackupAutomatico holds the end of the last automatic period backed up. MinValue
        /// means none yet.
        /// </summary>
        private DateTime dtBackupInicio, dtBackupFim, ultimoBackupAutomatico;
        private tipoAutomatico modoAutomatico;
        private string smtpServidor, smtpUsuario, smtpSenha, emailRemetente;
        private int smtpPorta;
        /// <summary>
        /// automatico is set by FazerBackup and FazerBackupAutomatico and read by Erro, including
        /// errors raised later by SendBackupToEmail.
        /// </summary>
        private bool smtpSSL, automatico;
        /// <summary>
        /// Filled by the latest Backup and cleared when the next one starts. A failure partway
        /// through leaves the paths already copied.
        /// </summary>
        private readonly List<string> arquivosBackup = new List<string>();

        /// <summary>
        /// A BindingList, so a grid bound to it sees additions and removals.
        /// </summary>
        public BindingList<PastaBackupCfg> PastasOrigem { get; } = new BindingList<PastaBackupCfg>();
        public string PastaDestino { get; set; }
        public bool Zipar { get; set; }
        public bool CriarSubPasta { get; set; }
        public string emails { get; set; }
        /// <summary>
        /// Zero or less turns the archive step off.
        /// </summary>
        public int QtdMeses_ArquivoMorto { get; set; }

        public ntBackupFiles(string tituloJanela)
        {
            titulo = tituloJanela;
            arquivoCfg = Path.Combine(ProtNt.diretorioDats, tituloJanela + ".cfg");
            LerCfg();
        }

        /// <summary>Início do período; a data final nunca fica antes dele.</summary>
        public DateTime DtBackupInicio
        {
            get { return dtBackupInicio; }
            set
            {
                // Time is dropped. If the new start passes the end, the end is pulled forward to
                // it: start day 10 with end day 5 makes the end day 10.
                dtBackupInicio = value.Date;
                if (dtBackupFim < dtBackupInicio)
                    dtBackupFim = dtBackupInicio;
            }
        }

        /// <summary>Fim do período; a data inicial nunca fica depois dele.</summary>
        public DateTime DtBackupFim
        {
            get { return dtBackupFim; }
            set
            {
                // Mirror of the start setter: end day 5 with start day 10 makes the start day 5.
                dtBackupFim = value.Date;
                if (dtBackupInicio > dtBackupFim)
                    dtBackupInicio = dtBackupFim;
            }
        }

        /// <summary>Ocorrência do backup automático; ao escolher uma, o período passa a ser o último completo dela.</summary>
        public tipoAutomatico ModoAutomatico
        {
            get { return modoAutomatico; }
            set
            {
                // Only switching to a different active mode resets the period. Choosing Nenhum
                // keeps the current one. The fields are written directly, bypassing the property
                // setters.
                if (value != modoAutomatico && value != tipoAutomatico.Nenhum)
                    PeriodoAnterior(value, DateTime.Today, out dtBackupInicio, out dtBackupFim);
                modoAutomatico = value;
            }
        }

        /// <summary>
        /// Daily gives yesterday. Weekly ends on the Saturday before the current Sunday-based week.
        /// On a Wednesday (DayOfWeek 3), 4 days back gives the previous Saturday, and the start is
        /// the Sunday 6 days before it; on a Sunday, the end is yesterday. Every other mode, Nenhum
        /// included, gives the whole previous month, crossing into the prior year in January.
        /// </summary>
        private static void PeriodoAnterior(tipoAutomatico modo, DateTime hoje, out DateTime inicio, out DateTime fim)
        {
            switch (modo)
            {
                case tipoAutomatico.Diario:
                    fim = hoje.AddDays(-1);
                    inicio = fim;
                    break;
                case tipoAutomatico.Semanal:
                    fim = hoje.AddDays(-(int)hoje.DayOfWeek - 1);
                    inicio = fim.AddDays(-6);
                    break;
                default:
                    inicio = new DateTime(hoje.Year, hoje.Month, 1).AddMonths(-1);
                    fim = inicio.AddMonths(1).AddDays(-1);
                    break;
            }
        }

        #region Configuração
        /// <summary>
        /// Every setting is reset first, so missing keys get defaults and unsaved changes are
        /// discarded. Unknown keys are ignored. Repeated PastaOrigem lines add folders; other
        /// repeated keys keep the last value. A malformed number or date throws out of this method
        /// and the constructor.
        /// </summary>
        public void LerCfg()
        {
            PastasOrigem.Clear();
            PastaDestino = "";
            Zipar = true;
            CriarSubPasta = true;
            emails = "";
            QtdMeses_ArquivoMorto = 0;
            modoAutomatico = tipoAutomatico.Nenhum;
            PeriodoAnterior(tipoAutomatico.Mensal, DateTime.Today, out dtBackupInicio, out dtBackupFim);
            ultimoBackupAutomatico = DateTime.MinValue;
            smtpServidor = smtpUsuario = smtpSenha = emailRemetente = "";
            smtpPorta = 587;
            smtpSSL = true;
            if (!File.Exists(arquivoCfg))
                return;

            foreach (string linha in File.ReadAllLines(arquivoCfg, Encoding.UTF8))
            {
                int igual = linha.IndexOf('=');
                if (igual < 0)
                    continue;
                string valor = linha.Substring(igual + 1).Trim();
                switch (linha.Substring(0, igual).Trim())
                {
                    case "PastaOrigem":
                        // Format "folder|subfolder|type". A missing subfolder becomes "". A
                        // missing or unparseable type stays XML, because TryParse yields the
                        // enum's zero value on failure.
                        string[] campos = valor.Split('|');
                        tipoArquivo tipo = tipoArquivo.XML;
                        if (campos.Length > 2)
                            Enum.TryParse(campos[2], out tipo);
                        PastasOrigem.Add(new PastaBackupCfg() { PastaOrigem = campos[0], SubPastaDestino = campos.Length > 1 ? campos[1] : "", TipoArquivo = tipo });
                        break;
                    case "PastaDestino": PastaDestino = valor; break;
                    case "Zipar": Zipar = valor == "S"; break;
                    case "CriarSubPasta": CriarSubPasta = valor == "S"; break;
                    case "Emails": emails = valor; break;
                    case "QtdMeses_ArquivoMorto": QtdMeses_ArquivoMorto = int.Parse(valor); break;
                    // An unknown name leaves Nenhum, the enum's zero value.
                    case "ModoAutomatico": Enum.TryParse(valor, out modoAutomatico); break;
                    // Read straight into the fields, so a start later than the end in the file is
                    // kept as is.
                    case "DtBackupInicio": dtBackupInicio = LerData(valor); break;
                    case "DtBackupFim": dtBackupFim = LerData(valor); break;
                    case "UltimoBackupAutomatico": ultimoBackupAutomatico = LerData(valor); break;
                    case "SmtpServidor": smtpServidor = valor; break;
                    case "SmtpPorta": smtpPorta = int.Parse(valor); break;
                    case "SmtpUsuario": smtpUsuario = valor; break;
                    case "SmtpSenha": smtpSenha = valor; break;
                    case "SmtpSSL": smtpSSL = valor == "S"; break;
                    case "EmailRemetente": emailRemetente = valor; break;
                }
            }
        }

        /// <summary>
        /// Writes every setting in the format LerCfg reads, with the PastaOrigem lines first.
        /// </summary>
        public void SalvarCfg()
        {
            List<string> linhas = new List<string>();
            foreach (PastaBackupCfg pasta in PastasOrigem)
                linhas.Add("PastaOrigem=" + pasta.PastaOrigem + "|" + pasta.SubPastaDestino + "|" + pasta.TipoArquivo);
            linhas.Add("PastaDestino=" + PastaDestino);
            linhas.Add("Zipar=" + (Zipar ? "S" : "N"));
            linhas.Add("CriarSubPasta=" + (CriarSubPasta ? "S" : "N"));
            linhas.Add("Emails=" + emails);
            linhas.Add("QtdMeses_ArquivoMorto=" + QtdMeses_ArquivoMorto);
            linhas.Add("ModoAutomatico=" + modoAutomatico);
            linhas.Add("DtBackupInicio=" + dtBackupInicio.ToString(formatoData, CultureInfo.InvariantCulture));
            linhas.Add("DtBackupFim=" + dtBackupFim.ToString(formatoData, CultureInfo.InvariantCulture));
            linhas.Add("UltimoBackupAutomatico=" + ultimoBackupAutomatico.ToString(formatoData, CultureInfo.InvariantCulture));
            linhas.Add("SmtpServidor=" + smtpServidor);
            linhas.Add("SmtpPorta=" + smtpPorta);
            linhas.Add("SmtpUsuario=" + smtpUsuario);
            linhas.Add("SmtpSenha=" + smtpSenha);
            linhas.Add("SmtpSSL=" + (smtpSSL ? "S" : "N"));
            linhas.Add("EmailRemetente=" + emailRemetente);
            // Resolved against the current directory, since diretorioDats defaults to a relative
            // path.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(arquivoCfg)));
            File.WriteAllLines(arquivoCfg, linhas, Encoding.UTF8);
        }

        private static DateTime LerData(string valor)
        {
            // Only the exact day/month/year form with slashes is accepted; anything else throws.
            return DateTime.ParseExact(valor, formatoData, CultureInfo.InvariantCulture);
        }
        #endregion

        #region Backup
        /// <summary>Backup do período configurado, pedido pelo operador.</summary>
        public bool FazerBackup()
        {
            // Manual run, so errors are also shown to the operator.
            automatico = false;
            return Backup();
        }

        /// <summary>
        /// Backup do último período completo do modo automático, se ainda não foi feito.
        /// false quando não há modo automático, o período já foi copiado ou o backup falhou (erro no log).
        /// </summary>
        public bool FazerBackupAutomatico()
        {
            // Set before the early returns so any later error goes only to the log.
            automatico = true;
            if (modoAutomatico == tipoAutomatico.Nenhum)
                return false;
            DateTime inicio, fim;
            PeriodoAnterior(modoAutomatico, DateTime.Today, out inicio, out fim);
            // If the last recorded end reaches this period's end, the period is done. For monthly
            // mode this returns false until the next month starts.
            if (ultimoBackupAutomatico >= fim)
                return false;
            dtBackupInicio = inicio;
            dtBackupFim = fim;
            if (!Backup())
                return false;
            // Recorded and saved only on success, so a failed period is tried again on the next
            // call. SalvarCfg also persists the period and every other setting in memory.
            ultimoBackupAutomatico = fim;
            SalvarCfg();
            return true;
        }

        private bool Backup()
        {
            arquivosBackup.Clear();
            try
            {
                // The destination is not created here; it must already exist.
                if (!Directory.Exists(PastaDestino))
                    throw new DirectoryNotFoundException("Pasta de destino não encontrada: " + PastaDestino);

                // arquivo de origem -> caminho relativo no destino
                List<KeyValuePair<string, string>> copiar = new List<KeyValuePair<string, string>>();
                foreach (PastaBackupCfg pasta in PastasOrigem)
                {
                    // A single missing source folder aborts the whole backup before anything is
                    // written.
                    if (!Directory.Exists(pasta.PastaOrigem))
                        throw new DirectoryNotFoundException("Pasta não encontrada: " + pasta.PastaOrigem);
                    // The "/" is the zip entry separator; Path.Combine also accepts it for the
                    // plain-copy branch.
                    string subPasta = CriarSubPasta && !string.IsNullOrWhiteSpace(pasta.SubPastaDestino) ? pasta.SubPastaDestino + "/" : "";
                    foreach (string arquivo in ArquivosDoTipo(pasta))
                    {
                        // Compares only the date part, inclusive at both ends.
                        DateTime data = File.GetLastWriteTime(arquivo).Date;
                        if (data >= dtBackupInicio && data <= dtBackupFim)
                            copiar.Add(new KeyValuePair<string, string>(arquivo, subPasta + Path.GetFileName(arquivo)));
                    }
                }
                // With nothing in the period, no zip or folder is created.
                if (copiar.Count == 0)
                {
                    Erro("Nenhum arquivo fiscal encontrado de " + Periodo());
                    return false;
                }

                // The name carries both period ends as yyyyMMdd, so the same period always maps to
                // the same zip or folder.
                string nome = "ArquivosFiscais_" + dtBackupInicio.ToString("yyyyMMdd") + "_" + dtBackupFim.ToString("yyyyMMdd");
                if (Zipar)
                {
                    string arquivoZip = Path.Combine(PastaDestino, nome + ".zip");
                    // A backup of the same period replaces the earlier zip.
                    if (File.Exists(arquivoZip))
                        File.Delete(arquivoZip);
                    using (ZipArchive zip = ZipFile.Open(arquivoZip, ZipArchiveMode.Create))
                    {
                        foreach (var item in copiar)
                            zip.CreateEntryFromFile(item.Key, item.Value);
                    }
                    arquivosBackup.Add(arquivoZip);
                }
                else
                {
                    foreach (var item in copiar)
                    {
                        // Goes to PastaDestino\name\[subfolder/]file. Two sources with the same
                        // file name and no subfolder overwrite each other here.
                        string destino = Path.Combine(PastaDestino, nome, item.Value);
                        Directory.CreateDirectory(Path.GetDirectoryName(destino));
                        File.Copy(item.Key, destino, true);
                        arquivosBackup.Add(destino);
                    }
                }
                Login.Log("Backup de " + copiar.Count + " arquivos (" + Periodo() + ") em " + PastaDestino, titulo);

                // Runs only after the backup is written. An exception here is caught below and
                // makes Backup return false even though the backup exists.
                MoverParaArquivoMorto();
                return true;
            }
            catch (Exception ex)
            {
                Erro("Erro no backup dos arquivos fiscais:\n" + ex.Message);
                return false;
            }
        }

        private static IEnumerable<string> ArquivosDoTipo(PastaBackupCfg pasta)
        {
            // Top level only. The extension test is case-insensitive through ToUpper.
            return Directory.GetFiles(pasta.PastaOrigem)
                .Where(a => pasta.TipoArquivo == tipoArquivo.Todos || Path.GetExtension(a).ToUpper() == "." + pasta.TipoArquivo);
        }

        /// <summary>Move os arquivos das pastas de origem mais antigos que QtdMeses_ArquivoMorto para a subpasta ArquivoMorto.</summary>
        private void MoverParaArquivoMorto()
        {
            if (QtdMeses_ArquivoMorto <= 0)
                return;
            // With 3, a file last written before midnight three months ago today is moved. Every
            // old file of the type moves, not only those in the backup period.
            DateTime limite = DateTime.Today.AddMonths(-QtdMeses_ArquivoMorto);
            foreach (PastaBackupCfg pasta in PastasOrigem)
            {
                string morto = Path.Combine(pasta.PastaOrigem, PastaArquivoMorto);
                // Compares the full timestamp, not just the date.
                foreach (string arquivo in ArquivosDoTipo(pasta).Where(a => File.GetLastWriteTime(a) < limite).ToList())
                {
                    // The archive folder is created only when there is something to move.
                    Directory.CreateDirectory(morto);
                    string destino = Path.Combine(morto, Path.GetFileName(arquivo));
                    // A file of the same name already archived is replaced.
                    if (File.Exists(destino))
                        File.Delete(destino);
                    File.Move(arquivo, destino);
                }
            }
        }

        private string Periodo()
        {
            return dtBackupInicio.ToString("dd/MM/yyyy") + " a " + dtBackupFim.ToString("dd/MM/yyyy");
        }
        #endregion

        /// <summary>Envia o último backup (zip ou arquivos copiados) para os e-mails configurados (separados por ; ou ,).</summary>
        public void SendBackupToEmail()
        {
            try
            {
                // Fails into Erro when no server is configured.
                if (string.IsNullOrWhiteSpace(smtpServidor))
                    throw new InvalidOperationException("Servidor de e-mail (SmtpServidor) não configurado em " + arquivoCfg);
                using (MailMessage mensagem = new MailMessage())
                {
                    // Falls back to the SMTP user as sender. If both are empty, MailAddress throws
                    // and the error goes to Erro.
                    mensagem.From = new MailAddress(string.IsNullOrWhiteSpace(emailRemetente) ? smtpUsuario : emailRemetente);
                    // Entries without '@' are skipped; the rest are trimmed.
                    foreach (string email in emails.Split(';', ','))
                        if (email.Contains("@"))
                            mensagem.To.Add(email.Trim());
                    mensagem.Subject = "Arquivos fiscais de " + Periodo();
                    mensagem.Body = "Backup dos arquivos fiscais de " + Periodo() + " (" + ProtNt.dadosSistema?.NomeSistema + ")."
                        + Environment.NewLine + string.Join(Environment.NewLine, arquivosBackup.Select(Path.GetFileName));
                    // Attaches what the latest Backup on this instance produced. With no prior
                    // backup, nothing is attached.
                    foreach (string arquivo in arquivosBackup)
                        mensagem.Attachments.Add(new Attachment(arquivo));

                    using (SmtpClient smtp = new SmtpClient(smtpServidor, smtpPorta))
                    {
                        smtp.EnableSsl = smtpSSL;
                        // Credentials are sent only when a user is configured.
                        if (!string.IsNullOrWhiteSpace(smtpUsuario))
                            smtp.Credentials = new NetworkCredential(smtpUsuario, smtpSenha);
                        smtp.Send(mensagem);
                    }
                }
                Login.Log("Backup enviado para " + emails, titulo);
            }
            catch (Exception ex)
            {
                Erro("Erro ao enviar o backup por e-mail:\n" + ex.Message);
            }
        }

        /// <summary>No backup automático o erro só vai para o log; com o operador, também para a tela.</summary>
        private void Erro(string mensagem)
        {
            // Manual runs log and show the error through Message_Box.Error. Automatic runs only
            // log it.
            if (automatico)
                Login.Log(mensagem, titulo);
            else
                Message_Box.Error(mensagem, titulo, true);
        }
    }
}
