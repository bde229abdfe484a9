using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Certificado A1 de teste (teste-nfce.pfx, autoassinado, "CN=EMPRESA TESTE NFCE:11222333000181", senha 1234),
    /// posto onde BllAssinatura procura: o repositório CurrentUser\My. No Mono o repositório é a pasta
    /// ~/.config/.mono/certs/My e a chave privada vai para ~/.config/.mono/keypairs, o que o certmgr do Mono faz.
    /// </summary>
    public sealed class CertificadoTeste : IDisposable
    {
        public const string Nome = "EMPRESA TESTE NFCE";

        private const string Senha = "1234";

        // test classes run in parallel, each with its fixture: the certificate leaves the store when the last one ends
        private static readonly object Trava = new object();

        /// <summary>
        /// Counts every fixture instance across test classes. It is read and changed only under
        /// Trava, so the store entry outlives every class still signing with it.
        /// </summary>
        private static int usos;

        public CertificadoTeste()
        {
            lock (Trava)
                usos++;
            string arquivo = ArquivoPfx();
            // PersistKeySet keeps the private key after this object is gone, so the store entry
            // can still sign. UserKeySet puts the key under the current user, matching
            // CurrentUser\My.
            this.Certificado = new X509Certificate2(arquivo, Senha, X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.UserKeySet | X509KeyStorageFlags.Exportable);

            if (Type.GetType("Mono.Runtime") != null)
            {
                // Mono's certmgr imports the pfx with its key. Dispose still removes the entry
                // through X509Store.
                var processo = Process.Start(new ProcessStartInfo("certmgr", "-add -c -p " + Senha + " My \"" + arquivo + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                });
                // Both outputs are gathered so a failing exit code shows certmgr's own message in
                // the assertion.
                string resultado = processo.StandardOutput.ReadToEnd() + processo.StandardError.ReadToEnd();
                processo.WaitForExit();
                Assert.True(processo.ExitCode == 0, resultado);
            }
            else
            {
                AbrirRepositorio(r => r.Add(this.Certificado));
            }
        }

        public X509Certificate2 Certificado { get; private set; }

        public void Dispose()
        {
            lock (Trava)
                if (--usos == 0)
                    AbrirRepositorio(r => r.Remove(this.Certificado));
        }

        private static void AbrirRepositorio(Action<X509Store> acao)
        {
            var repositorio = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            repositorio.Open(OpenFlags.ReadWrite);
            try
            {
                acao(repositorio);
            }
            finally
            {
                repositorio.Close();
            }
        }

        /// <summary>
        /// CallerFilePath is fixed when this file compiles, so the pfx is looked up beside the
        /// source file, not in the build output.
        /// </summary>
        private static string ArquivoPfx([CallerFilePath] string fonte = "")
        {
            return Path.Combine(Path.GetDirectoryName(fonte), "teste-nfce.pfx");
        }
    }
}
