// Starts the SQL Server stand-in (stubs/SqlServer, built with the solution) for a test: a free port, a fresh data
// folder, the given T-SQL schema script. Dispose stops it and removes the folder.
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Enterprise.Tests.SqlServer
{
    public sealed class ServidorSql : IDisposable
    {
        readonly Process processo;
        readonly StringBuilder log = new StringBuilder();

        public int Porta { get; }
        public string PastaDados { get; }
        public string BaseDados { get; }

        /// <summary>Starts the stand-in; the database baseDados is created from arquivoSchema before it answers.</summary>
        public static ServidorSql Iniciar(string arquivoSchema, string baseDados = "JetLoja") => new ServidorSql(arquivoSchema, baseDados);

        ServidorSql(string arquivoSchema, string baseDados)
        {
            BaseDados = baseDados;
            // A fresh folder for each server keeps parallel tests from sharing data files, and
            // Dispose deletes it.
            PastaDados = Path.Combine(Path.GetTempPath(), "sqlserver-" + Guid.NewGuid().ToString("N"));
            processo = IniciarProcesso("SqlServer", $"--port 0 --data \"{PastaDados}\" --schema \"{Path.GetFullPath(arquivoSchema)}\" --database {baseDados}", log, out int porta);
            Porta = porta;
        }

        /// <summary>Starts the net10.0 stand-in stubs/nome (built with the solution) with --port 0 among its arguments and
        /// returns once it tells the port it listens on; its error output goes to log. Also used by the SEFAZ stand-in's fixture.</summary>
        internal static Process IniciarProcesso(string nome, string argumentos, StringBuilder log, out int porta)
        {
            // DOTNET_HOST_PATH, when set, names the dotnet host running the tests; otherwise
            // "dotnet" is looked up on PATH.
            var inicio = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", $"\"{Dll(nome)}\" {argumentos}")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            var processo = Process.Start(inicio);
            // Error output is read asynchronously so a full error pipe cannot block the child
            // while standard output is read here; the lock guards log against this handler's
            // thread.
            processo.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            processo.BeginErrorReadLine();
            porta = 0;
            string linha;
            // A null line means the process closed its output without the ready line, so porta
            // stays 0.
            while ((linha = processo.StandardOutput.ReadLine()) != null)
            {
                var m = Regex.Match(linha, @"Ouvindo em 127\.0\.0\.1:(\d+)");
                if (m.Success) { porta = int.Parse(m.Groups[1].Value); break; }
            }
            if (porta == 0)
            {
                // Waiting lets the last error lines reach log before it goes into the exception
                // message.
                processo.WaitForExit(5000);
                lock (log) throw new InvalidOperationException($"O stand-in {nome} não iniciou: " + log);
            }
            return processo;
        }

        /// <summary>The plain SqlClient connection string (what Parconex.AdoStringConnection() gives the programs).</summary>
        public string StringConexao(string baseDados = null) =>
            $"Data Source=127.0.0.1,{Porta};Initial Catalog={baseDados ?? BaseDados};User ID=sa;Password=standin;Encrypt=false;Persist Security Info=True";

        /// <summary>What the stand-in wrote on its error output (each error it answered with, ignored DDL).</summary>
        public string Log { get { lock (log) return log.ToString(); } }

        public static string RaizRepositorio()
        {
            var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (d != null && !File.Exists(Path.Combine(d.FullName, "Enterprise.sln"))) d = d.Parent;
            return d?.FullName ?? throw new InvalidOperationException("Enterprise.sln não encontrado acima de " + AppDomain.CurrentDomain.BaseDirectory);
        }

        internal static string Dll(string nome)
        {
            // Whichever of the Debug and Release builds was written last is used.
            var dll = new[] { "Debug", "Release" }
                .Select(c => new FileInfo(Path.Combine(RaizRepositorio(), "stubs", nome, "bin", c, "net10.0", nome + ".dll")))
                .Where(f => f.Exists).OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault();
            return dll?.FullName ?? throw new InvalidOperationException($"stubs/{nome} não compilado: dotnet build stubs/{nome}/{nome}.csproj");
        }

        public void Dispose()
        {
            // Pooled connections to this port are dropped so none outlive the server.
            SqlConnection.ClearAllPools();
            // HasExited, Kill and WaitForExit throw InvalidOperationException when the process is
            // already gone; that is ignored.
            try { if (!processo.HasExited) processo.Kill(); processo.WaitForExit(5000); } catch (InvalidOperationException) { }
            // A folder that cannot be deleted yet is left in the temp directory rather than
            // failing the test.
            try { Directory.Delete(PastaDados, true); } catch (IOException) { }
        }
    }
}
