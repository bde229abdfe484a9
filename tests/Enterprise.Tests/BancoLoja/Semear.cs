// Linhas semeadas no banco da loja para os testes de 005: gravadas pelo modelo Entities ou por SQL direto.
using System;
using System.Data.SqlClient;
using JalbeRix;

namespace Enterprise.Tests.BancoLoja
{
    static class Semear
    {
        /// <summary>Grava as entidades (com as coleções que levam) numa só vez; devolve a primeira, já com a chave.</summary>
        public static T Gravar<T>(T entidade, params object[] outras) where T : class
        {
            // All entities go through one context and one SaveChanges. The first entity's
            // generated key is filled in by that save, which is why it is returned.
            using (var db = new Entities(WelroRelSQL.StringConnection()))
            {
                db.Set<T>().Add(entidade);
                foreach (object o in outras)
                    db.Set(o.GetType()).Add(o);
                db.SaveChanges();
            }
            return entidade;
        }

        public static object Sql(string sql, params object[] valores)
        {
            using (var c = new SqlConnection(WelroRelSQL.AdoStringConnection()))
            {
                c.Open();
                var cmd = new SqlCommand(sql, c);
                for (int i = 0; i < valores.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, valores[i] ?? DBNull.Value);
                // Only the first column of the first row comes back, or null when there are no
                // rows. An INSERT needs a trailing SELECT to return a value.
                return cmd.ExecuteScalar();
            }
        }
    }
}

namespace Enterprise.Tests.BancoLoja
{
    static class Janelas
    {
        /// <summary>Enquanto não descartado, faz a ação em cada janela aberta que o alvo reconhece (as modais também).</summary>
        public static IDisposable AoAbrir(Func<System.Windows.Forms.Form, bool> alvo, Action<System.Windows.Forms.Form> acao)
        {
            // The timer sees a form again every 50 ms while it stays open; this set limits the
            // action to once per form.
            var vistas = new System.Collections.Generic.HashSet<System.Windows.Forms.Form>();
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // The forms are copied to a list first, because the action may open or close forms
                // while the loop runs.
                foreach (var f in System.Linq.Enumerable.ToList(System.Linq.Enumerable.OfType<System.Windows.Forms.Form>(System.Windows.Forms.Application.OpenForms)))
                    if (f.Visible && alvo(f) && vistas.Add(f))
                        acao(f);
            };
            timer.Start();
            return timer;
        }
    }
}
