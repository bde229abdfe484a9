/*
 * Loads every Nta11 row not flagged inactive and passes its C, D, N and P values to
 * Login.DefinirNivelAcesso, one call per row, in the order the database returns them.
 */
using System.Collections.Generic;
using System.Linq;
using NtClass;
using System.Data.SqlClient;
using System.Data;

namespace JalbeRix.DAL
{
    public class daoNta
    {
        public static void DefinirNta11()
        {
            using (Entities db = new Entities(JetLojaSQL.StringConnection()))
            {
                List<Nta11> lista = db.Nta11.Where(n => n.inativa == false).ToList();
                foreach (Nta11 item in lista)
                {
                    Login.DefinirNivelAcesso(item.C, item.D, item.N, item.P);
                }
            }
        }
    }
}
