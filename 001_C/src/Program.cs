/*
 * Reads the command-line flags and window title, installs global error handlers, and sets the
 * shared ProtNt system data and folder paths. It then checks the license. In AUTO mode it may run
 * an unattended backup and email it, then exits without opening a window. Otherwise it runs
 * ProtNt.Inic, except under NOLOGIN, and opens the backup form with an ntBackupFiles instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using JetLojaVenda.Class;
using ntClass;
using NtClass;

namespace BackupContabil
{
    static class Program
    {
        /// <summary>
        /// Relative default. Main replaces it with an absolute path before anything reads it.
        /// </summary>
        public static string diretorioDats = @"..\Comum";

        /// <summary>
        /// Ponto de entrada principal para o aplicativo.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            bool auto = false, nologin = false, bloqueado = false;
            string tituloJanela = "";            

            // Each argument is trimmed and compared without regard to case. Arguments other than
            // AUTO and NOLOGIN are joined into the title, so "auto Loja 1" gives auto=true and the
            // title "Loja 1".
            foreach (string arg in args)
            {
                if (arg.Trim().ToUpper() == "AUTO") auto = true;
                else if (arg.Trim().ToUpper() == "NOLOGIN") nologin = true;
                else tituloJanela += arg + " ";
            }
            tituloJanela = tituloJanela.Trim();
            // Used when no title words were passed.
            if (string.IsNullOrWhiteSpace(tituloJanela)) tituloJanela = "ntBackupCfg"; //patch para deixar os exes sem a configuração "titulo"

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // These handlers are registered before any license or database work, so failures in
            // that work are logged.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Application.ThreadException += Application_ThreadException;

            ProtNt.DadosSistema dadosSistema = new ProtNt.DadosSistema();
            dadosSistema.CodigoSistema = 10;
            dadosSistema.SistemasValidos = new int[] { 2, 3, 4, 10, 11, 15, 16 };
            dadosSistema.NomeSistema = "TELREBEX Backup";
            dadosSistema.Versao = "1";
            dadosSistema.Release = "1";
            ProtNt.dadosSistema = dadosSistema;

            // This resolves to the parent of the executable's folder. For example, C:\App\bin\
            // gives C:\App\, so data lives in C:\App\Comum\ and logs in C:\App\Log\.
            string target = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\"));
            diretorioDats = Path.Combine(target, @"Comum\");
            ProtNt.DiretorioLogs = Path.Combine(target, @"Log\");
            ProtNt.diretorioDats = diretorioDats;
            // Loads connection settings from the data folder. The SQL parameter reads in AUTO mode
            // depend on it.
            JalbeRix.JetLojaSQL.LerParconex(diretorioDats);
            ntBackupFiles nt1 = null;
            
            if (auto || nologin)
            {

                // The checks below read ProtNt.dadosProtecao once this call has run.
                List<ProtNt.DadosProtecao> lst = ProtNt.CarregarNTX(diretorioDats);
                // bloqueado becomes true for three cases: a monthly license that is activated, has
                // executions left and has not passed its limit date; a monthly license at the
                // Plena stage; or a Plena license. Any other case exits silently.
                if (ProtNt.dadosProtecao.Tipo == ProtNt.TipoLicenca.AvalMensal)
                {
                    if (ProtNt.dadosProtecao.Estagio == ProtNt.EstadoLicenca.Ativada)
                    {
                        if (ProtNt.dadosProtecao.Execucoes > 0 && ProtNt.dadosProtecao.DtLimite >= DateTime.Today)
                            bloqueado = true;
                    }
                    else if (ProtNt.dadosProtecao.Estagio == ProtNt.EstadoLicenca.Plena)
                        bloqueado = true;
                }
                else if (ProtNt.dadosProtecao.Tipo == ProtNt.TipoLicenca.Plena)
                    bloqueado = true;


                // Under NOLOGIN alone, passing this check leads straight to the form without
                // calling ProtNt.Inic.
                if (!bloqueado) return;

                if (auto)
                {
                    //ver se não é cliente ntContador e faz backup.
                    try
                    {
                        // If these parameter reads throw, the exception is swallowed and the
                        // backup still runs.
                        DateTime lastRun = JalbeRix.ParametrosSQL.PlataformaDoContador.UltimaSinc.Valor;
                        string url = JalbeRix.ParametrosSQL.PlataformaDoContador.EndPointUrl.Valor;

                        // Skips the backup when the last sync is under 45 days old and the URL is
                        // not "Cliente Inativo". A sync 10 days ago with any other URL returns
                        // here.
                        if (lastRun > DateTime.Now.AddDays(-45) 
                            && url != "Cliente Inativo")
                        {
                            return;
                        }
                    }
                    catch (Exception){}

                    NtClass.Login.Log("Backup automático iniciado", "Backup Contabil");
                    nt1 = new ntBackupFiles(tituloJanela);

                    if (nt1.FazerBackupAutomatico())
                    {
                        NtClass.Login.Log("Backup automático realizado ", "Backup Contabil");

                        // Mail is sent only after a successful backup, and only if the address
                        // list is non-blank and contains '@'.
                        if (!string.IsNullOrWhiteSpace(nt1.emails) && nt1.emails.Contains("@"))
                        {
                            nt1.SendBackupToEmail();
                            ntClass.Forms.Message_Box.Aviso("Backup dos arquivos Fiscais enviados para o e-mail do contador", "Alerta");
                        }
                    }
                    else NtClass.Login.Log("Backup automático não necessário", "Backup Contabil");

                    // AUTO mode never reaches the form.
                    return;
                }
            }
            else
            {
                if (ProtNt.Inic(ProtNt.dadosSistema, diretorioDats))
                    bloqueado = true;
            }

            if (!bloqueado) return;

            nt1 = new ntBackupFiles(tituloJanela);
            // Blocks until the form closes.
            Application.Run(new JetLojaVenda.Forms.TelaBackupFiles(nt1));            
            
        }

        /// <summary>
        /// Errors on the UI thread are logged in full, and only the message text is shown to the
        /// user.
        /// </summary>
        static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            Login.Log(e.Exception.ToString(), "AppError");
            MessageBox.Show("Erro na aplicação: " + e.Exception.Message);
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            string erro = e.ExceptionObject.ToString();
            Login.Log(erro, "UnhandledException");
            MessageBox.Show("Erro na aplicação: " + ((Exception)e.ExceptionObject).Message);
        }
       
    }
}
