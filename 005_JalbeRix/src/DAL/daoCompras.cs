/*
 * Loads purchase invoices whose dt_nota falls in a whole-day range, whose Modelo is "55" and whose
 * cod_sit is not 2, 3, 4 or 5. It wraps each one that has stored XML in a daoVendas.XmlNFe marked
 * Recebido. PDC_Pendente is the negation of PDC_Sync, and the optional flag drops rows already
 * synced.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace JalbeRix.DAL
{
    public static class daoCompras
    {


        public static List<daoVendas.XmlNFe> Busca_XML(DateTime Inicio, DateTime Fim, bool apenasPDC_Pendente = false)
        {
            List<daoVendas.XmlNFe> l = new List<daoVendas.XmlNFe>();
            Inicio = Inicio.Date;
            // With the strict "< Fim" test, moving Fim to the next midnight makes the last day
            // inclusive. For example, Fim at day D 15:00 becomes D+1 00:00, so every note dated on
            // D is kept.
            Fim = Fim.Date.AddDays(1);

            using (var bd = new Entities(WelroRelSQL.StringConnection()))
            {
                var busca = bd.Compras.Where(v => v.dt_nota >= Inicio && v.dt_nota < Fim && v.Modelo == "55" && v.cod_sit != 2 && v.cod_sit != 3 && v.cod_sit != 4 && v.cod_sit != 5).ToList();

                foreach (var c in busca)
                {
                    if (apenasPDC_Pendente && c.PDC_Sync)
                        continue;
                    daoVendas.XmlNFe xmlAux = new daoVendas.XmlNFe() { id = c.id_compra, modelo = c.Modelo, xml = c.NFe_XML, Situacao = daoVendas.XmlNFe.situacao.Recebido, PDC_Pendente = c.PDC_Sync ? false : true };
                    // Rows without XML are filtered here, after the query, so they are still
                    // loaded but never returned.
                    if (String.IsNullOrWhiteSpace(xmlAux.xml))
                        continue;
                    l.Add(xmlAux);
                }
            }

            return l;
        }
    }
}
