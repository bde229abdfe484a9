/*
 * Reads and updates settlement (Acertos) records. Each method opens its own Entities context on
 * JetLojaSQL.StringConnection() and disposes it before returning.
 */
using NtClass.Code;
using NtClass.Forms;
using System;
using System.Linq;
using System.Windows.Forms;

namespace JalbeRix.DAL
{
    public class daoAcertos
    {

        public static bool CancelarTroca(int idAcerto)
        {
            using (var ctxdb = new Entities(JetLojaSQL.StringConnection()))
            {
                Acertos acc = ctxdb.Acertos.Where(ac => ac.id_Acertos == idAcerto).FirstOrDefault();

                if (acc == null)
                    return false;

                // The cancellation note is appended to the existing Obs text with a timestamp. The
                // record stays in the table and is flagged through Cancelado.
                acc.Obs += "\nTroca cancelada em " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                acc.Cancelado = true;

                ctxdb.SaveChanges();

                return true;

            }
        }

        public static Acertos BuscarAcerto(int idAcerto)
        {
            using (var ctxdb = new Entities(JetLojaSQL.StringConnection()))
            {
                Acertos retorno = ctxdb.Acertos.Where(ac => ac.id_Acertos == idAcerto).FirstOrDefault();

                if (retorno != null)
                    retorno.AcertoItem = ctxdb.AcertoItem.Where(ai => ai.id_Acertos == retorno.id_Acertos).ToList();

                return retorno;
            }
        }
    }
}
