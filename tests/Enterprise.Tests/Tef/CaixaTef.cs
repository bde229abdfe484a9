// The point of sale with card payments for the TEF tests: its own shop database (stand-in SQL Server), the card stand-in
// (stubs/Tef) running in the working directory with the four file gateways' folders and the PosControle API, the
// payment methods of each gateway, the receipt printer (spooler stand-in, WINSPOOL_DIR) and the PosControle settings
// pointing at the stand-in. Dispose stops the stand-in and removes the files that the gateways' Windows paths left in
// the working directory.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Enterprise.Tests.BancoLoja;
using Enterprise.Tests.SqlServer;
using JalbeRix;
using JalbeRix.DAL;
using Impressora = JetLojaVenda.Class.ParametrosSQL.Impressora;

namespace Enterprise.Tests.Tef
{
    public sealed class CaixaTef : IDisposable
    {
        /// <summary>As pastas dos gerenciadores por arquivos, na ordem dos ids 1 a 4 (TefDisc, TefDial, ClientSiTef, HiperCard).</summary>
        static readonly string[] Pastas = { @"C:\TEF_DISC\", @"C:\TEF_DIAL\", @"C:\CLIENT\", @"C:\HIPERTEF\" };
        public const decimal Limite = 500m;

        readonly BancoDaLoja banco;
        readonly Process processo;
        readonly StringBuilder log = new StringBuilder();
        readonly string filaAnterior = Environment.GetEnvironmentVariable("WINSPOOL_DIR");

        public string Fila { get; } = Path.Combine(Path.GetTempPath(), "tef-" + Guid.NewGuid().ToString("N"));
        public const string NomeImpressora = "CAIXA TEF";

        public CaixaTef()
        {
            Limpar();
            banco = new BancoDaLoja();
            try
            {
                Semear.Gravar(new FormasPgto { CodForma = 11, DescForma = "CREDITO TEF DISC", TipoFormaPagamento = 3, tef = 1, dtmodify = DateTime.Now },
                    new FormasPgto { CodForma = 12, DescForma = "CREDITO TEF DIAL", TipoFormaPagamento = 3, tef = 2, dtmodify = DateTime.Now },
                    new FormasPgto { CodForma = 13, DescForma = "CREDITO SITEF", TipoFormaPagamento = 3, tef = 3, dtmodify = DateTime.Now },
                    new FormasPgto { CodForma = 14, DescForma = "CREDITO HIPERCARD", TipoFormaPagamento = 3, tef = 4, dtmodify = DateTime.Now },
                    new FormasPgto { CodForma = 15, DescForma = "DEBITO POS", TipoFormaPagamento = 4, tef = 5, dtmodify = DateTime.Now });
                Xunit.Assert.True(daoMercadorias.CadastrarNovaMercadoria("7896000000017", "ARROZ TIPO 1 5KG", 21.90m, "0", "UN", 7m, "00", "10063021"));
                Impressora.Fabricante.Valor = "EPSON";
                Impressora.NomeImpressora.Valor = NomeImpressora;
                Impressora.SelectedCFe.Valor = (int)CodigoModeloDocumento.NFe;
                JalbeRix.ParametrosSQL.PosControle.UserName.Valor = "loja";
                JalbeRix.ParametrosSQL.PosControle.Password.Valor = "senha";
                JalbeRix.ParametrosSQL.PosControle.NumSerialPOS.Valor = "POS-0001";
                // o stand-in por último: uma preparação que falha não deixa processo para trás
                string pastas = string.Concat(Pastas.Select(p => $" --pasta '{p}'"));
                processo = ServidorSql.IniciarProcesso("Tef", $"--port 0 --limite {Limite} --parcelas 2" + pastas, log, out int porta);
                JalbeRix.ParametrosSQL.PosControle.EndPointUrl.Valor = "http://127.0.0.1:" + porta;
            }
            catch
            {
                Dispose();
                throw;
            }
            Directory.CreateDirectory(Fila);
            Environment.SetEnvironmentVariable("WINSPOOL_DIR", Fila);
        }

        /// <summary>O diário do stand-in (o que o autorizador e os gerenciadores fizeram).</summary>
        public string Log { get { lock (log) return log.ToString(); } }

        /// <summary>O que foi impresso no caixa até agora.</summary>
        public string Impresso()
        {
            string arquivo = Path.Combine(Fila, NomeImpressora + ".prn");
            return File.Exists(arquivo) ? Encoding.GetEncoding(1252).GetString(File.ReadAllBytes(arquivo)) : "";
        }

        /// <summary>Sob o Mono os caminhos Windows dos gerenciadores são nomes de arquivos na pasta atual.</summary>
        static void Limpar()
        {
            foreach (string item in Directory.GetFileSystemEntries(Directory.GetCurrentDirectory())
                         .Where(i => Pastas.Concat(new[] { @"C:\NtDir\TEF\" }).Any(p => Path.GetFileName(i).StartsWith(p))))
                if (Directory.Exists(item)) Directory.Delete(item, true); else File.Delete(item);
        }

        public void Dispose()
        {
            try { if (processo != null && !processo.HasExited) processo.Kill(); processo?.WaitForExit(5000); } catch (InvalidOperationException) { }
            Environment.SetEnvironmentVariable("WINSPOOL_DIR", filaAnterior);
            if (Directory.Exists(Fila)) Directory.Delete(Fila, true);
            Limpar();
            banco.Dispose();
        }
    }
}
