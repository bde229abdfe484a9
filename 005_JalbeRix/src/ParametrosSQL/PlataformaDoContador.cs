/*
 * Supplies the PlataformaDoContador settings. Usuario and Senha are literals held in the class,
 * not database rows, while EndPointUrl and UltimaSinc are shared database parameters built on
 * first access.
 */
using JalbeRix.DAL;
using System;

namespace JalbeRix.ParametrosSQL
{
    public class PlataformaDoContador
    {
        public static string Usuario { get { return "app@plataforma.example"; } }
        public static string Senha { get { return "PLATAFORMA_SENHA_PLACEHOLDER"; } }
        
        private static ParametroSQL_string endPointUrl;
        public static ParametroSQL_string EndPointUrl
        {
            get
            {
                // Built lazily. The setter can replace the object, and assigning null makes the
                // next get rebuild it with the built-in default.
                if (endPointUrl == null)
                    endPointUrl = new ParametroSQL_string("PDC.EndPointUrl", false, "http://fiscal.plataforma.example");
                return endPointUrl;
            }
            set { endPointUrl = value; }
        }

         
        private static ParametroSQL_datetime ultimaSinc;
        public static ParametroSQL_datetime UltimaSinc
        {
            get
            {
                if (ultimaSinc == null)
                    ultimaSinc = new ParametroSQL_datetime("PDC.UltimaSinc", false, new DateTime(1900,1,1)) { cache=false };
                return ultimaSinc;
            }
            set { ultimaSinc = value; }
        }


    }
}
