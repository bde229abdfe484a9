using System.Linq;

namespace XmlSerializer.Atributos
{
    public static class StringFormatacaoExtensions
    {
        /// <summary>
        /// Retira a máscara (pontos, traços, barras, espaços...) de CNPJ, CPF, IE: ficam só letras e dígitos. Null fica vazio
        /// (ntSat.SalvarSQL lê o CPF/CNPJ do consumidor ausente com Trim()).
        /// </summary>
        public static string RemoverCaracteresFormatacao(this string texto)
        {
            if (texto == null)
                return "";

            return new string(texto.Where(char.IsLetterOrDigit).ToArray());
        }
    }
}
