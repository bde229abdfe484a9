using System;
using System.Collections.Generic;
using System.IO;

namespace NtClass
{
    /// <summary>Operador conectado, seus níveis de acesso e o log dos sistemas.</summary>
    public static class Login
    {
        private static readonly Dictionary<string, int> niveisAcesso = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private static readonly object travaLog = new object();

        public static string Operador { get; set; } = "";

        /// <summary>Nível de acesso do operador.</summary>
        public static int Poder { get; set; }

        /// <summary>Grava uma linha no log do dia, na pasta ProtNt.DiretorioLogs.</summary>
        public static void Log(string mensagem, string origem = "")
        {
            try
            {
                lock (travaLog)
                {
                    Directory.CreateDirectory(ProtNt.DiretorioLogs);
                    string arquivo = Path.Combine(ProtNt.DiretorioLogs, "ntLog" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
                    File.AppendAllText(arquivo, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " [" + origem + "] " + Operador + ": " + mensagem + Environment.NewLine);
                }
            }
            catch (Exception) { }
        }

        /// <summary>Define o nível mínimo (N) da permissão de código C (descrição D, padrão P).</summary>
        public static void DefinirNivelAcesso(string c, string d, string n, string p)
        {
            int nivel;
            int.TryParse((n ?? "").Trim(), out nivel);
            niveisAcesso[(c ?? "").Trim()] = nivel;
        }

        /// <summary>O operador pode usar a permissão quando ela não tem nível definido ou o seu poder alcança o nível.</summary>
        public static bool Permitir(string chavePermissao)
        {
            int nivel;
            return !niveisAcesso.TryGetValue(chavePermissao, out nivel) || Poder >= nivel;
        }

        public static bool Permite(string chavePermissao)
        {
            return Permitir(chavePermissao);
        }
    }
}
