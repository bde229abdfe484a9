using System.Collections.Generic;
using System.IO;

namespace JalbeRix.Orcamento.Catraca
{
    /// <summary>
    /// Catraca da Acesso Soluções: cada comanda bloqueada é um arquivo no diretório configurado (CATRACA_AS.DIRETORIO),
    /// com o número da comanda completado com zeros à esquerda até o tamanho configurado (CATRACA_AS.Tamanho).
    /// Liberar apaga o arquivo, e a comanda passa na catraca.
    /// </summary>
    public class AcessoSolucoes : iCatraca
    {
        /// <summary>
        /// Path of a comanda file: the number is trimmed, then left-padded with '0' to the
        /// configured size. For example, "42" with size 6 gives "000042". Longer numbers are kept
        /// whole.
        /// </summary>
        string ArquivoComanda(string comanda)
        {
            return Path.Combine(ParametrosSQL.Catraca.AcessoSolucoes.Diretorio.Valor.Trim(), comanda.Trim().PadLeft(ParametrosSQL.Catraca.AcessoSolucoes.Tamanho.Valor, '0'));
        }

        public void Liberar(List<string> comandas)
        {
            foreach (var comanda in comandas)
            {
                // Blank entries are skipped, and the Exists check means a comanda with no file is
                // passed over without error.
                if (string.IsNullOrWhiteSpace(comanda)) continue;
                if (File.Exists(ArquivoComanda(comanda)))
                    File.Delete(ArquivoComanda(comanda));
            }
        }

        public void Bloquear(List<string> comandas)
        {
            foreach (var comanda in comandas)
            {
                if (string.IsNullOrWhiteSpace(comanda)) continue;
                File.WriteAllText(ArquivoComanda(comanda), comanda.Trim());
            }
        }
    }
}
