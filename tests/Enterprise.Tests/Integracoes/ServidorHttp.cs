// Inicia um dos stand-ins HTTP de stubs/ (AnotaAi, PosControle, ServidorNT; compilados com a solução) para um teste:
// porta livre, pasta de dados nova. Dispose o encerra e apaga a pasta.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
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
            // Port 0 lets the server pick a free port, which comes back through the out parameter.
            // The data folder is quoted so paths with spaces survive.
            processo = ServidorSql.IniciarProcesso(nome, $"--port 0 --data \"{PastaDados}\" {argumentos}", new StringBuilder(), out int porta);
            // Drains the process's output so a full pipe can never block it.
            Task.Run(() => processo.StandardOutput.ReadToEnd());   // os pedidos que ele anota
            Url = "http://127.0.0.1:" + porta;
        }

        public void Dispose()
        {
            // The process can exit between the check and Kill, which then throws
            // InvalidOperationException. The wait is capped at 5 s.
            try { if (!processo.HasExited) processo.Kill(); processo.WaitForExit(5000); } catch (InvalidOperationException) { }
            // Files still held open can make the delete fail; that is ignored.
            try { Directory.Delete(PastaDados, true); } catch (IOException) { }
        }
    }
}
