/*
 * Exposes the programmed-key settings for F7 to F10 and the default payment as static string
 * parameters, all built with false as their second argument and no third value.
 */
using JalbeRix.ParametrosSQL;

namespace JetLojaVenda.Class.ParametrosSQL
{
    public class Pagamentos
    {
        public Pagamentos() { }

        public static ParametroSQL_string Tecla_F7 = new ParametroSQL_string("TeclaProgramada.F7", false);
        public static ParametroSQL_string Tecla_F8 = new ParametroSQL_string("TeclaProgramada.F8", false);
        public static ParametroSQL_string Tecla_F9 = new ParametroSQL_string("TeclaProgramada.F9", false);
        public static ParametroSQL_string Tecla_F10 = new ParametroSQL_string("TeclaProgramada.F10", false);
        public static ParametroSQL_string PgtoPadrao = new ParametroSQL_string("Pagamentos.Padrao", false);
    }
}
