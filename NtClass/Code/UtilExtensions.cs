namespace NtClass.Code
{
    /// <summary>As mesmas funções de Util na forma de extensão de string.</summary>
    public static class UtilExtensions
    {
        public static string StrExtract(this string texto, string inicio, string fim, int ocorrencia = 1, bool ignorarCaixa = false, bool incluirDelimitadores = false)
        {
            return Util.StrExtract(texto, inicio, fim, ocorrencia, ignorarCaixa, incluirDelimitadores);
        }

        public static string ChrTran(this string texto, string de, string para = "")
        {
            return Util.ChrTran(texto, de, para);
        }

        public static string format(this string formato, params object[] args)
        {
            return string.Format(formato, args);
        }

        public static bool IsNullOrEmpty(this string texto)
        {
            return string.IsNullOrEmpty(texto);
        }

        public static bool IsNullOrWhiteSpace(this string texto)
        {
            return string.IsNullOrWhiteSpace(texto);
        }
    }
}
