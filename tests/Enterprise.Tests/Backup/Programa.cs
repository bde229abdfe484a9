using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Enterprise.Tests.SqlServer;

namespace Enterprise.Tests.Backup
{
    /// <summary>
    /// 001's own start (TELREBEXBackup's Main) in this process, on a SQL Server stand-in of its own. The start takes its
    /// Comum folder beside the assemblies' folder, ..\Comum\ (under Mono a folder "Comum\" in a folder "..\"), where the
    /// connection (Parconex.ini) is written first. Without the maker's licence the start ends at the check, silently with
    /// AUTO or NOLOGIN, and the test goes on behind it. Dispose takes off the error handlers the start added, stops the
    /// stand-in and removes the Comum folder.
    /// </summary>
    public sealed class Programa : IDisposable
    {
        public static readonly string Comum = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\", @"Comum\");
        private static readonly Type programa = Assembly.Load("TELREBEXBackup").EntryPoint.DeclaringType;
        /// <summary>
        /// This is a field initializer, so the server is up and Servidor.Porta is known before the
        /// constructor writes the ini.
        /// </summary>
        public readonly ServidorSql Servidor = ServidorSql.Iniciar(Path.Combine(ServidorSql.RaizRepositorio(), "005_JalbeRix", "Database", "JalbeRix.sql"));

        public Programa(params string[] args)
        {
            Directory.CreateDirectory(Comum);
            // Written before Main, because the start reads the connection from it.
            File.WriteAllText(Path.Combine(Comum, "Parconex.ini"), "[Retaguarda]\nServidor=127.0.0.1," + Servidor.Porta + "\nBaseDados=JetLoja\nUsuario=sa\nSenha=standin\n");
            // args goes in an object[] of its own. Passed bare, a string[] would be taken as the
            // whole argument list.
            programa.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args });
        }

        public void Dispose()
        {
            // Delegates to the same static method compare equal, so a fresh one removes what Main
            // added. If Main added none, nothing changes.
            Application.ThreadException -= (ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(ThreadExceptionEventHandler), programa, "Application_ThreadException");
            AppDomain.CurrentDomain.UnhandledException -= (UnhandledExceptionEventHandler)Delegate.CreateDelegate(typeof(UnhandledExceptionEventHandler), programa, "CurrentDomain_UnhandledException");
            Servidor.Dispose();
            Directory.Delete(Comum, true);
        }
    }
}
