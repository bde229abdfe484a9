/*
 * Maintains Intermediador rows: lists all of them, creates or updates one by code, and deletes one
 * by code. Each call uses its own context. Salvar stamps the logged-in operator and the current
 * time on every save.
 */
using NtClass;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalbeRix.DAL
{
    public class daoIntermediador
    {
        public static List<Intermediador> Listar()
        {
            using (Entities bd = new Entities(WelroRelSQL.StringConnection()))
            {
                var lista = bd.Intermediador.ToList();
                return lista;
            }
        }

        public static Intermediador Salvar(int? codigo, string nome, string cnpj, string identificador)
        {
            try
            {
                using (Entities bd = new Entities(WelroRelSQL.StringConnection()))
                {
                    Intermediador intermed = null;
                    // A code means update. An unknown code returns null without saving anything. A
                    // null code adds a new row, which receives its values below.
                    if (codigo != null)
                    {
                        intermed = bd.Intermediador.Where(i => i.Id_Intermed == codigo).FirstOrDefault();
                        if (intermed == null)
                            return null;
                    }
                    else
                    {
                        intermed = new Intermediador();
                        bd.Intermediador.Add(intermed);
                    }
                    intermed.Nome = nome;
                    // Separator characters are passed to ChrTran with an empty replacement before
                    // the CNPJ is stored.
                    intermed.CNPJ_Intermed = NtClass.Code.Util.ChrTran(cnpj, " .,-/\\", "");
                    intermed.Id_CadIntTran = identificador;
                    intermed.Operator = Login.Operador;
                    intermed.dtModify = DateTime.Now;
                    bd.SaveChanges();
                    return intermed;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and reported as null, so callers cannot tell an error from
                // an unknown code.
                Login.Log(ex.ToString(), "daoIntermediador.Salvar");
                return null;
            }
        }

        public static bool Excluir(int codigo)
        {
            using (Entities bd = new Entities(WelroRelSQL.StringConnection()))
            {
                var intermed = bd.Intermediador.Where(i => i.Id_Intermed == codigo).FirstOrDefault();
                // Returns false when there is nothing to delete; otherwise removes the row and
                // saves at once.
                if (intermed == null)
                    return false;

                bd.Intermediador.Remove(intermed);
                bd.SaveChanges();
                return true;
            }
        }
    }
}
