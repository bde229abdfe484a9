// The point of sale with card payments for the TEF tests: its own shop database (stand-in SQL Server), the TEF managers'
// stand-in (stubs/Tef) running in the working directory with the four file gateways' folders, the PosControle API
// stand-in (stubs/PosControle) with the settings pointing at it, the payment methods of each gateway and the receipt
// printer (spooler stand-in, WINSPOOL_DIR). Dispose stops the stand-ins and removes the files that the gateways'
// Windows paths left in the working directory.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Enterprise.Tests.BancoLoja;
using Enterprise.Tests.Integracoes;
using JalbeRix;
using JalbeRix.DAL;
using JalbeRix.PosControle;
using Impressora = JetLojaVenda.Class.ParametrosSQL.Impressora;
using PosControle = JalbeRix.ParametrosSQL.PosControle;

namespace Enterprise.Tests.Tef
{
    public sealed class CaixaTef : IDisposable
    {
        /// <summary>As pastas dos gerenciadores por arquivos, na ordem dos ids 1 a 4 (TefDisc, TefDial, ClientSiTef, HiperCard).</summary>
        static readonly string[] Pastas = { @"C:\TEF_DISC\", @"C:\TEF_DIAL\", @"C:\CLIENT\", @"C:\HIPERTEF\" };
        public const decimal Limite = 500m;
        public const string NomeImpressora = "CAIXA TEF";
        const string SerialPos = "POS-0001";

        readonly BancoDaLoja banco;
        readonly Process processo;
        readonly ServidorHttp pos;
        readonly StringBuilder log = new StringBuilder();
        /// <summary>
        /// Read once here so Dispose can put back the value the process had before.
        /// </summary>
        readonly string filaAnterior = Environment.GetEnvironmentVariable("WINSPOOL_DIR");

        public string Fila { get; } = Path.Combine(Path.GetTempPath(), "tef-" + Guid.NewGuid().ToString("N"));

        public CaixaTef()
        {
            Limpar();
            banco = new BancoDaLoja();
            try
            {
                // tef 1 to 4 match the ids of Pastas in order; tef 5 is the POS device.
                Semear.Gravar(new FormasPgto { CodForma = 11, DescForma = "CREDITO TEF DISC", TipoFormaPagamento = 3, tef = 1, dtmodify = DateTime.Now },
                    new FormasPgto { CodForma = 12, DescForma = "CREDITO TEF DIAL", TipoFormaPagamento = 3, tef = 2, dtmodify = DateTime.Now },
                    new FormasPgto { CodForma = 13, DescForma = "CREDITO SITEF", TipoFormaPagamento = 3, tef = 3, dtmodify = DateTime.Now },
                    new FormasPgto { CodForma = 14, DescForma = "CREDITO HIPERCARD", TipoFormaPagamento = 3, tef = 4, dtmodify = DateTime.Now },
                    new FormasPgto { CodForma = 15, DescForma = "DEBITO POS", TipoFormaPagamento = 4, tef = 5, dtmodify = DateTime.Now });
                Xunit.Assert.True(daoMercadorias.CadastrarNovaMercadoria("7896000000017", "ARROZ TIPO 1 5KG", 21.90m, "0", "UN", 7m, "00", "10063021"));
                Impressora.Fabricante.Valor = "EPSON";
                Impressora.NomeImpressora.Valor = NomeImpressora;
                Impressora.SelectedCFe.Valor = (int)CodigoModeloDocumento.NFe;
                // os stand-ins por último: uma preparação que falha não deixa processo para trás
                processo = StandIn.Iniciar("Tef", $"--limite {Limite} --parcelas 2" + string.Concat(Pastas.Select(p => $" --pasta '{p}'")), "Atendendo", log, out _);
                pos = new ServidorHttp("PosControle", "--key chave-loja --user loja --password senha");
                PosControle.EndPoint.Valor = pos.Url;
                PosControle.SubscriptionKey.Valor = "chave-loja";
                PosControle.UserName.Valor = "loja";
                PosControle.Password.Valor = "senha";
                PosControle.NumSerialPOS.Valor = SerialPos;
                // PdvMobi guarda o endereço e o token da API (um processo, uma API): o login os toma deste stand-in
                Xunit.Assert.True(PdvMobi.Authentication("loja", "senha"));
            }
            catch
            {
                Dispose();
                throw;
            }
            // The spool folder is set only once setup succeeded; Dispose restores the earlier
            // value.
            Directory.CreateDirectory(Fila);
            Environment.SetEnvironmentVariable("WINSPOOL_DIR", Fila);
        }

        /// <summary>O diário do stand-in dos gerenciadores (o que o autorizador e cada gerenciador fizeram).</summary>
        public string Log { get { lock (log) return log.ToString(); } }

        /// <summary>O que foi impresso no caixa até agora.</summary>
        public string Impresso()
        {
            string arquivo = Path.Combine(Fila, NomeImpressora + ".prn");
            // The receipt bytes are read as Windows-1252; nothing printed yet gives an empty
            // string.
            return File.Exists(arquivo) ? Encoding.GetEncoding(1252).GetString(File.ReadAllBytes(arquivo)) : "";
        }

        /// <summary>O cliente passa o cartão de débito no POS assim que a cobrança chega lá.</summary>
        public Task PagarNoPos() => Task.Run(() =>
        {
            // Up to 300 tries 100 ms apart, about 30 seconds; after that the task ends without
            // paying.
            for (int i = 0; i < 300; i++, Thread.Sleep(100))
                try
                {
                    using (var web = new WebClient()) web.UploadString(pos.Url + "/pos/" + SerialPos + "/pagar?tipo=debito", "");
                    return;
                }
                catch (WebException) { } // nenhuma cobrança aguardando ainda
        });

        /// <summary>Sob o Mono os caminhos Windows dos gerenciadores são nomes de arquivos na pasta atual.</summary>
        static void Limpar()
        {
            // A Windows path such as C:\TEF_DISC\file becomes a single name in the current
            // directory starting with that prefix.
            foreach (string item in Directory.GetFileSystemEntries(Directory.GetCurrentDirectory())
                         .Where(i => Pastas.Concat(new[] { @"C:\NtDir\TEF\" }).Any(p => Path.GetFileName(i).StartsWith(p))))
                if (Directory.Exists(item)) Directory.Delete(item, true); else File.Delete(item);
        }

        public void Dispose()
        {
            try { if (processo != null && !processo.HasExited) processo.Kill(); processo?.WaitForExit(5000); } catch (InvalidOperationException) { }
            pos?.Dispose();
            Environment.SetEnvironmentVariable("WINSPOOL_DIR", filaAnterior);
            // The folder does not exist when the constructor failed before creating it.
            if (Directory.Exists(Fila)) Directory.Delete(Fila, true);
            Limpar();
            banco.Dispose();
        }
    }
}
