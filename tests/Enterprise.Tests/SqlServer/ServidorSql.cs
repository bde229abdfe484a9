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
            PastaDados = Path.Combine(Path.GetTempPath(), "sqlserver-" + Guid.NewGuid().ToString("N"));
            var inicio = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet",
                $"\"{Dll()}\" --port 0 --data \"{PastaDados}\" --schema \"{Path.GetFullPath(arquivoSchema)}\" --database {baseDados}")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            processo = Process.Start(inicio);
            processo.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            processo.BeginErrorReadLine();
            string linha;
            while ((linha = processo.StandardOutput.ReadLine()) != null)
            {
                var m = Regex.Match(linha, @"Ouvindo em 127\.0\.0\.1:(\d+)");
                if (m.Success) { Porta = int.Parse(m.Groups[1].Value); break; }
            }
            if (Porta == 0)
            {
                processo.WaitForExit(5000);
                throw new InvalidOperationException("O stand-in do SQL Server não iniciou: " + Log);
            }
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

        static string Dll()
        {
            var dll = new[] { "Debug", "Release" }
                .Select(c => new FileInfo(Path.Combine(RaizRepositorio(), "stubs", "SqlServer", "bin", c, "net10.0", "SqlServer.dll")))
                .Where(f => f.Exists).OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault();
            return dll?.FullName ?? throw new InvalidOperationException("stubs/SqlServer não compilado: dotnet build stubs/SqlServer/SqlServer.csproj");
        }

        public void Dispose()
        {
            SqlConnection.ClearAllPools();
            try { if (!processo.HasExited) processo.Kill(); processo.WaitForExit(5000); } catch (InvalidOperationException) { }
            try { Directory.Delete(PastaDados, true); } catch (IOException) { }
        }
    }
}
