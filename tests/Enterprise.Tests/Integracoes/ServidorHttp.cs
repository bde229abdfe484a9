// Inicia um dos stand-ins HTTP de stubs/ (AnotaAi, PosControle, ServidorNT; compilados com a solução) para um teste:
// porta livre, pasta de dados nova. Dispose o encerra e apaga a pasta.
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Enterprise.Tests.SqlServer;

namespace Enterprise.Tests.Integracoes
{
    sealed class ServidorHttp : IDisposable
    {
        readonly Process processo;

        /// <summary>http://127.0.0.1:porta (sem a barra final)</summary>
        public string Url { get; }
        public string PastaDados { get; } = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));

        public ServidorHttp(string nome, string argumentos = "")
        {
            string dll = Path.Combine(ServidorSql.RaizRepositorio(), "stubs", nome, "bin", "Debug", "net10.0", nome + ".dll");
            if (!File.Exists(dll)) throw new InvalidOperationException("stubs/" + nome + " não compilado: dotnet build stubs/" + nome);
            processo = Process.Start(new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet",
                $"\"{dll}\" --port 0 --data \"{PastaDados}\" {argumentos}") { UseShellExecute = false, RedirectStandardOutput = true });
            string linha;
            while ((linha = processo.StandardOutput.ReadLine()) != null)
            {
                var m = Regex.Match(linha, @"Ouvindo em (http://127\.0\.0\.1:\d+)/");
                if (m.Success) { Url = m.Groups[1].Value; break; }
            }
            if (Url == null) throw new InvalidOperationException("O stand-in " + nome + " não iniciou");
            System.Threading.Tasks.Task.Run(() => processo.StandardOutput.ReadToEnd());
        }

        public void Dispose()
        {
            try { if (!processo.HasExited) processo.Kill(); processo.WaitForExit(5000); } catch (InvalidOperationException) { }
            try { Directory.Delete(PastaDados, true); } catch (IOException) { }
        }
    }
}
