/*
 * Checks GTIN codes by length and check digit.
 */
using System.Linq;

namespace NtClass.Code
{
    public static class EAN
    {
        /// <summary>Código GTIN (8, 12, 13 ou 14 dígitos) com dígito verificador correto; vazio só vale com permitirVazio.</summary>
        public static bool IsValidGtin(this string codigo, bool permitirVazio = false)
        {
            codigo = (codigo ?? "").Trim();
            if (codigo.Length == 0)
                return permitirVazio;
            if (!codigo.All(char.IsDigit) || !new[] { 8, 12, 13, 14 }.Contains(codigo.Length))
                return false;

            int soma = 0;
            // Weights alternate 3, 1, 3… starting at the digit left of the check digit. For
            // 4006381333931 the sum is 89, which gives (10 - 9) % 10 = 1, matching the last digit.
            for (int i = codigo.Length - 2, peso = 3; i >= 0; i--, peso = 4 - peso)
                soma += (codigo[i] - '0') * peso;
            return (10 - soma % 10) % 10 == codigo[codigo.Length - 1] - '0';
        }
    }
}
