// Starts the iContNFe portal stand-in (stubs/IContNFe, built with the solution) on a free port with a fresh data folder,
// the service the Vinco integrator sends the NFC-e to. Dispose stops it and removes the folder.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Enterprise.Tests.SqlServer;

namespace Enterprise.Tests.JetLojaVendaTelas
{
    public sealed class ServidorIContNFe : IDisposable
    {
        readonly Process processo;
        readonly StringBuilder log = new StringBuilder();

        public string PastaDados { get; } = Path.Combine(Path.GetTempPath(), "icontnfe-" + Guid.NewGuid().ToString("N"));

        /// <summary>O endereço base do serviço (NFCe.Vinco_URLBaseWebService)</summary>
        public string Url { get; }

        public ServidorIContNFe()
        {
            processo = ServidorSql.IniciarProcesso("IContNFe", $"--port 0 --data \"{PastaDados}\"", log, out int porta);
            Url = "http://127.0.0.1:" + porta + "/iContNFe";
        }

        /// <summary>Cada pedido que o serviço respondeu: caminho, cStat e motivo</summary>
        public string Log { get { lock (log) return log.ToString(); } }

        public void Dispose()
        {
            try { if (!processo.HasExited) processo.Kill(); processo.WaitForExit(5000); } catch (InvalidOperationException) { }
            try { Directory.Delete(PastaDados, true); } catch (IOException) { }
        }
    }
}
