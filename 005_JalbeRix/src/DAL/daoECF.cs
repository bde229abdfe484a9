/*
 * Reads fiscal-emitter sales by the id_emissor, COO and CRO keys, and reads the current emitter
 * record. Buscar loads the matching PedVend rows, then fills each one's items, customer and
 * payments with separate queries on the same three keys. All of this runs inside one context, so
 * the returned objects already hold their child data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using NtClass;
using System.Data.SqlClient;
using System.Data.OleDb;
using ntClass.Extensions;
using System.Collections.Concurrent;

namespace JalbeRix.DAL
{
    public class daoECF
    {

        public static List<PedVend> Buscar(string idEmissor, int COO, int CRO)
        {
            using (var bd = new Entities(WelroRelSQL.StringConnection()))
            {
                List<PedVend> l = bd.PedVend.Where(e => e.coo == COO && e.id_emissor == idEmissor && e.cro == CRO).ToList();


                foreach (PedVend vendaECF in l)
                {
                    // Runs three extra queries per sale. CliVend takes only the first match and
                    // may be null.
                    vendaECF.IteVend = bd.IteVend.Where(iv => iv.coo == vendaECF.coo && iv.id_emissor == vendaECF.id_emissor && iv.cro == vendaECF.cro).ToList();
                    vendaECF.CliVend = bd.CliVend.Where(cv => cv.coo == vendaECF.coo && cv.id_emissor == vendaECF.id_emissor && cv.cro == vendaECF.cro).FirstOrDefault();
                    vendaECF.FrmVend = bd.FrmVend.Where(fv => fv.coo == vendaECF.coo && fv.id_emissor == vendaECF.id_emissor && fv.cro == vendaECF.cro).ToList();

                }

                return l;
            }
        }

        public static EmissorFiscal BuscarEmissor(string idEmissor)
        {
            using (var bd = new Entities(WelroRelSQL.StringConnection()))
            {
                // When several rows share the id, the one with the latest DataMudanca wins. The
                // result is null if none exist.
                return bd.EmissorFiscal.Where(e => e.id_emissor == idEmissor).OrderByDescending(d => d.DataMudanca).FirstOrDefault();
            }
        }
    }
}
