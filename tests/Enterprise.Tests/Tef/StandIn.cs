// Starts a net10.0 stand-in of stubs/ (built with the tests) that says on its first output line that it is ready (the
// TEF managers, the scale); its error output goes to log.
using System;
using System.Diagnostics;
using System.Text;
using Enterprise.Tests.SqlServer;

namespace Enterprise.Tests.Tef
{
    static class StandIn
    {
        public static Process Iniciar(string nome, string argumentos, string pronto, StringBuilder log, out string linha)
        {
            var processo = Process.Start(new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", $"\"{ServidorSql.Dll(nome)}\" {argumentos}")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // Error output is read asynchronously so a full pipe cannot block the child; the lock
            // guards log against this thread.
            processo.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            processo.BeginErrorReadLine();
            // A null line means the process ended without output; as "" it fails the check below
            // unless pronto is empty.
            linha = processo.StandardOutput.ReadLine() ?? "";
            if (!linha.StartsWith(pronto))
            {
                try { processo.Kill(); processo.WaitForExit(5000); } catch (InvalidOperationException) { }
                lock (log) throw new InvalidOperationException($"O stand-in {nome} não iniciou: {linha} {log}");
            }
            return processo;
        }
    }
}
