using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using JalbeRix;
using NtClass;
using ntClass.Forms;

namespace JetLojaVenda
{
    public static class Program
    {
        public static string diretorioDats = @"..\Comum\";

        /// <summary>
        /// Log detalhado da comunicação com o SAT (argumento LOG na linha de comando)
        /// </summary>
        public static bool LogAtivado = false;

        public static CultureInfo CultureInfoPtBr = CultureInfo.GetCultureInfo("pt-BR");

        /// <summary>
        /// Janela principal, com a tela de venda
        /// </summary>
        public static Forms.TelaPrincipal frm;

        /// <summary>
        /// Ponto de entrada principal para o aplicativo.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Matches "LOG" in any position, ignoring case and surrounding spaces, so " log " also
            // turns detailed logging on.
            LogAtivado = args.Any(a => a.Trim().ToUpper() == "LOG");

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Handlers are attached before any other startup step so failures in the steps below
            // are logged too. ThreadException covers the UI thread; UnhandledException only logs
            // and shows a message, because the process still terminates after it.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Application.ThreadException += Application_ThreadException;
            Thread.CurrentThread.CurrentCulture = CultureInfoPtBr;
            Thread.CurrentThread.CurrentUICulture = CultureInfoPtBr;

            ProtNt.DadosSistema dadosSistema = new ProtNt.DadosSistema();
            dadosSistema.CodigoSistema = 2;
            dadosSistema.SistemasValidos = new int[] { 2, 16 };
            dadosSistema.NomeSistema = "JetLoja Venda";
            dadosSistema.Versao = "1";
            dadosSistema.Release = "1";
            ProtNt.dadosSistema = dadosSistema;

            // Comum and Log sit beside the program folder, not inside it. For example, a
            // BaseDirectory of C:\App\Venda\ gives target C:\App.
            string target = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
            // Keeps the trailing separator, the same shape as the initial value of diretorioDats.
            diretorioDats = Path.Combine(target, "Comum") + Path.DirectorySeparatorChar;
            ProtNt.DiretorioLogs = Path.Combine(target, "Log") + Path.DirectorySeparatorChar;
            ProtNt.diretorioDats = diretorioDats;

            // Nothing below runs, and no window opens, when ProtNt initialization fails.
            if (!ProtNt.Inic(ProtNt.dadosSistema, diretorioDats))
                return;

            Login.Operador = Environment.UserName;
            JetLojaSQL.LerParconex(diretorioDats);
            // The SQL connection is tested before any window exists. On failure the error is shown
            // and the program ends.
            if (!JetLojaSQL.TestarConexão())
            {
                Message_Box.Error("Falha de conexão com o servidor SQL Server\n" + JetLojaSQL.TestarConexão_MensagemErro, "JetLoja Venda", true);
                return;
            }
            // Níveis de acesso das permissões (Nta11); os cupons SAT que o banco não gravou (ntSat.CopiarVendaErroSQL)
            // entram no turno 0; depois o turno do caixa: o primeiro turno da loja, sem tela de login
            JalbeRix.DAL.daoNta.DefinirNta11();
            new Forms.SalvarXmlVenda().SalvarXmlNaoSalvo(@"CopiaSeguranca\Xml_NaoSalvoBD\", new Class.boVenda());
            Class.boVenda.Login.Turno = 1;

            frm = new Forms.TelaPrincipal();
            Application.Run(frm);
        }

        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Login.Log(e.Exception.ToString(), "AppError");
            MessageBox.Show("Erro na aplicação: " + e.Exception.Message);
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Login.Log(e.ExceptionObject.ToString(), "UnhandledException");
            MessageBox.Show("Erro na aplicação: " + ((Exception)e.ExceptionObject).Message);
        }
    }
}
