/*
 * Appends NFC-e emission error messages to a per-note log file under year-month and day folders,
 * and also writes them to the general log. The two public overloads only differ in the file name
 * and date they pass to Gravar.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace JalbeRix.LOG
{
    /// <summary>
    /// Log das mensagens de erro da emissão de NFC-e, um arquivo por nota em CopiaSeguranca\Erros_NFe\yyyyMM\dd\
    /// </summary>
    public static class NFCe
    {
        public static void Salvar(DateTime dataEmissao, string serie, int numero, List<string> mensagens)
        {
            Gravar(dataEmissao, "NFCe_" + (serie ?? "").Trim() + "_" + numero, mensagens);
        }

        public static void Salvar(int idVenda, List<string> mensagens)
        {
            Gravar(DateTime.Now, "Venda_" + idVenda, mensagens);
        }

        private static void Gravar(DateTime data, string nome, List<string> mensagens)
        {
            // Any exception from creating the folder, writing the file or the general log is
            // swallowed, so logging cannot interrupt the caller.
            try
            {
                // The path is relative, so it resolves against the process's current directory.
                string pasta = Path.Combine(@"CopiaSeguranca\Erros_NFe", data.ToString("yyyyMM"), data.ToString("dd"));
                Directory.CreateDirectory(pasta);
                File.AppendAllLines(Path.Combine(pasta, nome + ".log"), mensagens);
                NtClass.Login.Log(nome + ": " + string.Join(" | ", mensagens), "LOG.NFCe");
            }
            catch (Exception)
            {
            }
        }
    }
}
