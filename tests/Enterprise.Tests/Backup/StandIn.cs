using System;
using System.Diagnostics;
using System.IO;

namespace Enterprise.Tests.Backup
{
    /// <summary>Starts a net10.0 stand-in of stubs/ (built on first use) on a free loopback port; Dispose ends it.</summary>
    public sealed class StandIn : IDisposable
    {
        private readonly Process processo;
        public int Porta { get; }

        public StandIn(string nome, string pasta)
        {
            string raiz = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "Enterprise.sln")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd('/'));
            string projeto = Path.Combine(raiz, "stubs", nome, nome + ".csproj");
            string dll = Path.Combine(raiz, "stubs", nome, "bin", "Debug", "net10.0", nome + ".dll");
            if (!File.Exists(dll))
            {
                Process build = Executar("build \"" + projeto + "\"");
                build.StandardOutput.ReadToEnd();
                build.WaitForExit();
            }
            processo = Executar("\"" + dll + "\" 0 \"" + pasta + "\"");
            string linha = processo.StandardOutput.ReadLine();
            if (linha == null || !linha.StartsWith("porta="))
                throw new InvalidOperationException(nome + " stand-in did not start: " + linha + processo.StandardError.ReadToEnd());
            Porta = int.Parse(linha.Substring(6));
        }

        private static Process Executar(string argumentos)
        {
            return Process.Start(new ProcessStartInfo("dotnet", argumentos)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
        }

        public void Dispose()
        {
            if (!processo.HasExited)
                processo.Kill();
            processo.Dispose();
        }
    }
}
