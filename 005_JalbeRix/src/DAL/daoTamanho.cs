/*
 * Looks up a size's description by exact code, returning an empty string when no row matches or
 * the description is null.
 */
using System.Linq;

namespace JalbeRix.DAL
{
    public static class daoTamanho
    {
        public static string DescricaoTamanho(string codigoTamanho)
        {
            using (Entities context = new Entities(WelroRelSQL.StringConnection()))
            {
                var tamanho = context.Tamanho.Where(t => t.cod_tamanho == codigoTamanho).FirstOrDefault();
                if (tamanho == null) return "";

                return tamanho.descricao ?? "";

            }
        }
    }
}
