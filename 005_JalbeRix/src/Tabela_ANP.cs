/*
 * Loads a semicolon-separated code and description file into a dictionary and answers description
 * lookups by code. BuscaDescricaoANP builds one shared instance on its first call, from a path
 * relative to the working directory, and reuses it afterwards. A lookup never throws; it returns
 * an empty string on any failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace JalbeRix
{
    public class Tabela_ANP
    {
        private Dictionary<string, Item_ANP> ListaItemANP = new Dictionary<string, Item_ANP>();
        private static Tabela_ANP tabelaANP;

        /// <summary>
        /// A missing file leaves the table empty. A line without a semicolon, or one repeating an
        /// earlier code, throws and is skipped, so the first occurrence of a code wins.
        /// </summary>
        public Tabela_ANP(string arquivoTabelaANPcsv)
        {
            if (File.Exists(arquivoTabelaANPcsv))
            {
                string[] linhas = File.ReadAllLines(arquivoTabelaANPcsv, Encoding.Default);
                foreach (var linha in linhas)
                {
                    try
                    {
                        var ItemANP = new Item_ANP(linha);
                        ListaItemANP.Add(ItemANP.CodANP, ItemANP);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
            }
        }

        public static string BuscaDescricaoANP(string CodANP)
        {
            // The instance is cached even when it is empty, so a missing file is not retried.
            if (tabelaANP == null)
                tabelaANP = new Tabela_ANP("..\\Comum\\TabelaANP.csv");

            try
            {
                return tabelaANP.ListaItemANP[CodANP].DescricaoANP;
            }
            catch (Exception)
            {
                return "";
            }
        }

        public class Item_ANP
        {

            public string CodANP;
            public string DescricaoANP;

            /// <summary>
            /// Only the first two fields are used: A;B;C gives code A and description B.
            /// </summary>
            public Item_ANP(string linhaTabelaANP)
            {

                var linha = linhaTabelaANP.Split(';');
                CodANP = linha[0];
                DescricaoANP = linha[1];
            }
        }
    }
}
