using System;
using System.IO;
using System.Text;
using ntClass.Forms;

namespace JalbeRix
{
    /// <summary>
    /// Lê a tabela de aliquotas interestaduais e internas. 
    /// O arquivo AliquotaInterestatual.csv deve ser a aliquotas do estado origem para o estado destino
    /// </summary>
    public class Tabela_AliquotaIterestadual
    {
        /// <summary>
        /// Square table loaded once and kept for the process. Row 0 holds the destination UFs and
        /// column 0 the origin UFs.
        /// </summary>
        static String[,] Tabela;

        /// <summary>
        /// Busca a aliquota interestadual do estado de origem para o destino.
        /// Internamente a tabela é indexada: Origem - Destino
        /// </summary>
        /// <param name="uf_Origem">UF do Estado de Origem</param>
        /// <param name="uf_Destino">UF do Estado de Destino</param>
        public static Decimal BuscaAliquotaInterestadual(string uf_Origem, string uf_Destino)
        {
            if (string.IsNullOrWhiteSpace(uf_Origem) || String.IsNullOrWhiteSpace(uf_Destino))
                return Decimal.Zero;
            
            // Nothing is cached while the file is missing, so each call checks again and shows the
            // message again.
            if (Tabela == null)
            {
                const string arquivoAliquota = "..\\Comum\\AliquotaInterestatual.csv";

                if (!File.Exists(arquivoAliquota))
                {
                    WaitWindow.NoWait("Tabela AliquotaInterestatual.csv não encontrada", 5);
                    return Decimal.Zero;
                }

                String[] linhas = File.ReadAllLines(arquivoAliquota, Encoding.Default);

                int tamanho = linhas.Length;
                // Both sizes use the line count, so columns beyond the number of lines are
                // dropped.
                Tabela = new String[tamanho, tamanho];
                for (int linha = 0; linha < linhas.Length; linha++)
                {
                    String[] colunas = linhas[linha].Split(';');
                    for (int coluna = 0; coluna < colunas.Length && coluna < tamanho; coluna++)
                    {
                        Tabela[linha, coluna] = colunas[coluna];
                    }
                }
            }

            int indiceLinhaOrigem = 0;
            for (int linhas = 0; linhas < Tabela.GetLength(0); linhas++)
            {
                // Case- and space-insensitive, and the first match wins.
                if (uf_Origem.Trim().ToUpper() == Tabela[linhas, 0].Trim().ToUpper())
                {
                    indiceLinhaOrigem = linhas;
                    break;
                }
            }

            int indiceColunaDestino = 0;
            for (int colunas = 0; colunas < Tabela.GetLength(0); colunas++)
            {
                if (uf_Destino.Trim().ToUpper() == Tabela[0, colunas].Trim().ToUpper())
                {
                    indiceColunaDestino = colunas;
                    break;
                }
            }

            // Index 0 is the header, so 0 means the UF was not found, and zero is returned.
            if (indiceLinhaOrigem == 0 || indiceColunaDestino == 0)
                return Decimal.Zero;

            Decimal valor;
            // "12,5" becomes "12.5" and parses as 12.5. A failed parse leaves zero.
            Decimal.TryParse(Tabela[indiceLinhaOrigem, indiceColunaDestino].Replace(",", "."), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out valor);
            return valor;
        }

        /// <summary>
        /// Busca a aliquota interna do estado de origem.
        /// Internamente a tabela é indexada: Origem - Origem
        /// </summary>
        /// <param name="uf_Origem">UF do Estado de Origem</param>
        public static Decimal BuscaAliquotaInterna(string uf_Origem)
        {
            // The internal rate is the diagonal cell, origin equal to destination.
            return BuscaAliquotaInterestadual(uf_Origem, uf_Origem);
        }

    }

}
