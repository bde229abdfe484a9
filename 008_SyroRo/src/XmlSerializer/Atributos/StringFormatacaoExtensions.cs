using System.Linq;

namespace XmlSerializer.Atributos
{
    public static class StringFormatacaoExtensions
    {
        /// <summary>
        /// Retira a máscara (pontos, traços, barras, espaços...) de CNPJ, CPF, IE: ficam só letras e dígitos. Null continua null.
        /// </summary>
        public static string RemoverCaracteresFormatacao(this string texto)
        {
            if (texto == null)
                return null;

            return new string(texto.Where(char.IsLetterOrDigit).ToArray());
        }
    }
}
