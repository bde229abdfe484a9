/*
 * Gathers text helpers (extraction between delimiters, character translation, accent removal), a
 * rounding or truncation helper driven by TipoCalculo, and a dBase III reader. The reader loads
 * the file into a DataTable of strings, filters the rows and projects the requested columns. The
 * methods share no state, and the text helpers return "" for null or empty text instead of
 * throwing.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace NtClass.Code
{
    public static class Util
    {
        /// <summary>Arredondamento (A) ou truncamento (T) de valores.</summary>
        public enum TipoCalculo { Normal, Financeiro, Multiplicar, Arredondar, Peso_kg, PisCofins }

        /// <summary>
        /// Extrai o texto entre os delimitadores, na ocorrência pedida do delimitador inicial.
        /// Delimitador vazio = início/fim do texto. Não encontrado retorna "".
        /// </summary>
        public static string StrExtract(string texto, string inicio, string fim, int ocorrencia = 1, bool ignorarCaixa = false, bool incluirDelimitadores = false)
        {
            if (string.IsNullOrEmpty(texto) || ocorrencia < 1)
                return "";
            inicio = inicio ?? "";
            fim = fim ?? "";
            StringComparison comparacao = ignorarCaixa ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

            int posInicio = 0;
            if (inicio.Length > 0)
            {
                // Starting at -inicio.Length makes the first search begin at index 0, and each
                // later search starts just past the previous match. Example: in "a[1]b[2]" with
                // "[" and "]" and ocorrencia 2, the second "[" is found at index 5 and the result
                // is "2".
                posInicio = -inicio.Length;
                for (int i = 0; i < ocorrencia; i++)
                {
                    posInicio = texto.IndexOf(inicio, posInicio + inicio.Length, comparacao);
                    if (posInicio < 0)
                        return "";
                }
            }
            int posConteudo = posInicio + inicio.Length;
            // The end delimiter is searched only from the content start on. An empty fim takes the
            // rest of the text, and a missing fim returns "" rather than a partial result.
            int posFim = fim.Length > 0 ? texto.IndexOf(fim, posConteudo, comparacao) : texto.Length;
            if (posFim < 0)
                return "";

            // With delimiters included, the example above gives "[2]": the span runs from the
            // start delimiter through the end delimiter.
            return incluirDelimitadores
                ? texto.Substring(posInicio, posFim + fim.Length - posInicio)
                : texto.Substring(posConteudo, posFim - posConteudo);
        }

        /// <summary>Troca cada caractere de "de" pelo de mesma posição em "para"; sem correspondente, o caractere sai.</summary>
        public static string ChrTran(string texto, string de, string para = "")
        {
            if (string.IsNullOrEmpty(texto))
                return "";
            de = de ?? "";
            para = para ?? "";
            StringBuilder sb = new StringBuilder(texto.Length);
            foreach (char c in texto)
            {
                // Example: ChrTran("a-b.c", "-.", "_") gives "a_bc", because '-' maps to '_' and
                // '.' has no counterpart, so it is dropped. A character repeated in de uses its
                // first position.
                int i = de.IndexOf(c);
                if (i < 0)
                    sb.Append(c);
                else if (i < para.Length)
                    sb.Append(para[i]);
            }
            return sb.ToString();
        }

        public static string TiraAcentos(string texto)
        {
            if (string.IsNullOrEmpty(texto))
                return texto ?? "";
            StringBuilder sb = new StringBuilder(texto.Length);
            // FormD splits an accented letter into its base letter plus combining marks, which are
            // dropped, and FormC recombines the rest. For example, "ação" becomes "acao".
            foreach (char c in texto.Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    sb.Append(c);
            }
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>Arredonda (Normal, Arredondar, Multiplicar) ou trunca (Financeiro, Peso_kg, PisCofins) nas casas pedidas.</summary>
        public static decimal calcularAT(TipoCalculo tipo, decimal valor, int casas = 2)
        {
            switch (tipo)
            {
                case TipoCalculo.Financeiro:
                case TipoCalculo.Peso_kg:
                case TipoCalculo.PisCofins:
                    // Example with 2 places: 1.239 truncates to 1.23 for these three kinds and
                    // rounds to 1.24 for the others. Rounding takes the midpoint away from zero,
                    // so 2.345 becomes 2.35, and truncation cuts toward zero.
                    decimal fator = (decimal)Math.Pow(10, casas);
                    return Math.Truncate(valor * fator) / fator;
                default:
                    return Math.Round(valor, casas, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// Lê um arquivo dBase III (arquivo + ".dbf") numa DataTable, com os campos pedidos ("*" = todos)
        /// e o critério "WHERE ..." na sintaxe de filtro da DataTable.
        /// </summary>
        public static DataTable LerDBF(string arquivo, string campos, string criterio)
        {
            if (!File.Exists(arquivo) && File.Exists(arquivo + ".dbf"))
                arquivo += ".dbf";
            byte[] dados = File.ReadAllBytes(arquivo);
            Encoding codificacao = Encoding.GetEncoding(1252);

            // Header fields in the fixed dBase layout: record count at byte 4, header length at
            // byte 8 and record length at byte 10. BitConverter uses the machine byte order, which
            // matches the little-endian file on little-endian machines.
            int qtdRegistros = BitConverter.ToInt32(dados, 4);
            int tamCabecalho = BitConverter.ToInt16(dados, 8);
            int tamRegistro = BitConverter.ToInt16(dados, 10);

            DataTable tabela = new DataTable(Path.GetFileNameWithoutExtension(arquivo));
            var tamanhos = new System.Collections.Generic.List<int>();
            // Field descriptors take 32 bytes each, starting at offset 32 and running until the
            // 0x0D terminator or the end of the header. Each gives an 11-byte name and its length
            // at byte 16, and every column is typed as string.
            for (int pos = 32; pos + 32 <= tamCabecalho && dados[pos] != 0x0D; pos += 32)
            {
                string nome = codificacao.GetString(dados, pos, 11).TrimEnd('\0', ' ');
                tabela.Columns.Add(nome, typeof(string));
                tamanhos.Add(dados[pos + 16]);
            }

            for (int r = 0; r < qtdRegistros; r++)
            {
                // Records start right after the header. A file cut short stops the reading, and a
                // record flagged '*' is skipped.
                int pos = tamCabecalho + r * tamRegistro;
                if (pos + tamRegistro > dados.Length)
                    break;
                if (dados[pos] == (byte)'*')
                    continue;
                // Skips the one-byte flag before the field data.
                pos++;
                DataRow linha = tabela.NewRow();
                for (int c = 0; c < tamanhos.Count; c++)
                {
                    // Values are decoded with code page 1252 and trimmed, so numbers and dates
                    // come back as text.
                    linha[c] = codificacao.GetString(dados, pos, tamanhos[c]).Trim();
                    pos += tamanhos[c];
                }
                tabela.Rows.Add(linha);
            }

            string filtro = (criterio ?? "").Trim();
            // A leading "WHERE" is stripped, so "WHERE UF = 'SP'" becomes the filter "UF = 'SP'".
            // An empty criterion keeps all rows.
            if (filtro.StartsWith("WHERE", StringComparison.OrdinalIgnoreCase))
                filtro = filtro.Substring(5).Trim();
            DataView visao = new DataView(tabela) { RowFilter = filtro };

            // A blank or "*" campos keeps every column. Otherwise the names are used in the given
            // order, and ToTable with false keeps duplicate rows.
            string[] colunas = string.IsNullOrWhiteSpace(campos) || campos.Trim() == "*"
                ? tabela.Columns.Cast<DataColumn>().Select(dc => dc.ColumnName).ToArray()
                : campos.Split(',').Select(s => s.Trim()).ToArray();
            return visao.ToTable(tabela.TableName, false, colunas);
        }
    }
}
