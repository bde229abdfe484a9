/*
 * Validates CPF and CNPJ numbers by their two mod-11 check digits. Non-digit characters are
 * ignored, so masked input works.
 */
using System.Linq;

namespace NtClass.Code
{
    public static class Validacao
    {
        public static bool IsCpf(string cpf)
        {
            string d = new string((cpf ?? "").Where(char.IsDigit).ToArray());
            // A number made of one repeated digit, such as 11111111111, is rejected even though
            // its check digits would match.
            if (d.Length != 11 || d.Distinct().Count() == 1)
                return false;
            return DigitoModulo11(d.Substring(0, 9), 10) == d[9] - '0'
                && DigitoModulo11(d.Substring(0, 10), 11) == d[10] - '0';
        }

        public static bool IsCnpj(string cnpj)
        {
            string d = new string((cnpj ?? "").Where(char.IsDigit).ToArray());
            if (d.Length != 14 || d.Distinct().Count() == 1)
                return false;
            return DigitoModulo11(d.Substring(0, 12), 0) == d[12] - '0'
                && DigitoModulo11(d.Substring(0, 13), 0) == d[13] - '0';
        }

        // pesoInicial > 0: pesos decrescentes a partir dele (CPF); 0: pesos 2..9 da direita para a esquerda (CNPJ)
        private static int DigitoModulo11(string numeros, int pesoInicial)
        {
            int soma = 0;
            for (int i = 0; i < numeros.Length; i++)
            {
                // CNPJ example: for 12 digits the weights run 5,4,3,2,9,8,7,6,5,4,3,2 from the
                // left, restarting at 2 after 9.
                int peso = pesoInicial > 0 ? pesoInicial - i : 2 + (numeros.Length - 1 - i) % 8;
                soma += (numeros[i] - '0') * peso;
            }
            int resto = soma % 11;
            // Remainders 0 and 1 give digit 0. For example, a sum of 100 leaves 1 and gives 0,
            // while a sum of 102 leaves 3 and gives 8.
            return resto < 2 ? 0 : 11 - resto;
        }
    }
}
