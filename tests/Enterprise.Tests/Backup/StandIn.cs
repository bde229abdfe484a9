/*
 * Launches a compiled stub server under dotnet with port 0 and a folder as arguments, reads the
 * port it reports on its first output line, and kills the process on Dispose if it is still
 * running.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Enterprise.Tests.Backup
{
    /// <summary>Starts a net10.0 stand-in of stubs/ (built with the tests) on a free loopback port; Dispose ends it.</summary>
    public sealed class StandIn : IDisposable
    {
        private readonly Process processo;
        public int Porta { get; }

        public StandIn(string nome, string pasta)
        {
            string dll = Path.Combine(SqlServer.ServidorSql.RaizRepositorio(), "stubs", nome, "bin", "Debug", "net10.0", nome + ".dll");
            processo = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" 0 \"" + pasta + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            // A null line means the process closed its output without reporting a port; its stderr
            // is read into the exception to show why.
            string linha = processo.StandardOutput.ReadLine();
            if (linha == null || !linha.StartsWith("porta="))
                throw new InvalidOperationException(nome + " stand-in did not start: " + linha + processo.StandardError.ReadToEnd());
            // Drops the six characters of "porta=", so a first line "porta=5123" gives 5123.
            Porta = int.Parse(linha.Substring(6));
        }


        public void Dispose()
        {
            if (!processo.HasExited)
                processo.Kill();
            processo.Dispose();
        }
    }
}
