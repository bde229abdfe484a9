/*
 * Builds the list of configured Gorjeta codes from three shared parameters, each read through its
 * own cached database access.
 */
using System.Collections.Generic;

namespace JalbeRix.ParametrosSQL
{
    public class Gorjeta
    {

        /// <summary>
        /// Never returns null. For example, Taxa 10 with Codigo "G1" and a blank CodExced gives
        /// ["G1"], while Taxa left at -1 gives an empty list whatever the codes hold.
        /// </summary>
        public static List<string> CodigosGorjeta()
        {
            List<string> retorno = new List<string>();
            if (Taxa.Valor>=0)
            {
                if (string.IsNullOrWhiteSpace(Codigo.Valor)==false)
                    retorno.Add(Codigo.Valor);
                if (string.IsNullOrWhiteSpace(CodExced.Valor) == false)
                    retorno.Add(CodExced.Valor);
            }
            return retorno;
        }

        // Gorjeta

        public static ParametroSQL_int Taxa = new ParametroSQL_int("Gorjeta.Taxa", false, -1);
        public static ParametroSQL_string Codigo = new ParametroSQL_string("Gorjeta.Codigo", false, "");
        public static ParametroSQL_string CodExced = new ParametroSQL_string("Gorjeta.CodExced",false, "");



    }
}
