/*
 * Returns a color's description for an exact code match, or an empty string rather than null when
 * no Cor row exists.
 */
using System.Linq;

namespace JalbeRix.DAL
{
    public static class daoCor
    {

        /// <summary>
        /// Trás a Descrição da Cor pelo código informado.
        /// </summary>        
        public static string DescricaoCor(string codigoCor)
        {
            using (var bd = new Entities(WelroRelSQL.StringConnection()))
            {
                var dado = bd.Cor.Where(c => c.cod_cor == codigoCor).FirstOrDefault();
                if (dado == null)
                    return "";
                return dado.desc_cor;
            }
        }
    }
}
