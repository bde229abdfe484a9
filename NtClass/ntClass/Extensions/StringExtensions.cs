using System.Linq;
using System.Text;

namespace ntClass.Extensions
{
    public static class StringExtensions
    {
        public static bool InList(this string valor, params string[] lista)
        {
            return lista.Contains(valor);
        }

        public static bool IsInteger(this string valor)
        {
            return !string.IsNullOrEmpty(valor) && valor.All(char.IsDigit);
        }

        /// <summary>
        /// Aplica a máscara: '0' e '9' recebem dígitos, 'A' letras ou dígitos, outros caracteres são literais;
        /// '&gt;' no início passa o texto a maiúsculas. Caracteres de formatação do valor são ignorados.
        /// </summary>
        public static string ToMasked(this string valor, string mascara)
        {
            if (string.IsNullOrEmpty(valor))
                return valor ?? "";
            if (mascara.StartsWith(">"))
            {
                mascara = mascara.Substring(1);
                valor = valor.ToUpper();
            }
            string limpo = new string(valor.Where(char.IsLetterOrDigit).ToArray());
            StringBuilder sb = new StringBuilder();
            int i = 0;
            foreach (char m in mascara)
            {
                if (i >= limpo.Length)
                    break;
                if (m == '0' || m == '9' || m == 'A')
                    sb.Append(limpo[i++]);
                else
                    sb.Append(m);
            }
            return sb.Append(limpo.Substring(i)).ToString();
        }
    }
}
