// Starts the SEFAZ stand-in (stubs/Sefaz, built with the solution) for a test on a free port with a fresh data folder,
// and points 007's web-service URLs at it with SEFAZ_SERVIDOR. Dispose stops it and removes the folder and the setting.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Enterprise.Tests.SqlServer;

namespace Enterprise.Tests.Sefaz
{
    public sealed class ServidorSefaz : IDisposable
    {
        readonly Process processo;
        readonly StringBuilder log = new StringBuilder();

        public string PastaDados { get; }

        public ServidorSefaz()
        {
            PastaDados = Path.Combine(Path.GetTempPath(), "sefaz-" + Guid.NewGuid().ToString("N"));
            processo = ServidorSql.IniciarProcesso("Sefaz", $"--port 0 --data \"{PastaDados}\"", log, out int porta);
            // This setting is process-wide, so any test running while it is set reaches this
            // instance.
            Environment.SetEnvironmentVariable("SEFAZ_SERVIDOR", "http://127.0.0.1:" + porta);
        }

        /// <summary>What the stand-in wrote on its error output (the messages it answered with a SOAP fault).</summary>
        public string Log { get { lock (log) return log.ToString(); } }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SEFAZ_SERVIDOR", null);
            // The process can exit between HasExited and Kill. WaitForExit gives it at most 5
            // seconds.
            try { if (!processo.HasExited) processo.Kill(); processo.WaitForExit(5000); } catch (InvalidOperationException) { }
            try { Directory.Delete(PastaDados, true); } catch (IOException) { }
        }
    }
}
