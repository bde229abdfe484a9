/*
 * Holds the production printer settings as static parameters keyed by PRODUCAO names. The class is
 * static, so it can't be instantiated and its fields are built once when first used. The settings
 * mix strings, bools and ints for the printer name, cutter, copy count, initialization string,
 * trailing lines and column count.
 */
using JalbeRix.ParametrosSQL;

namespace JetLojaVenda.Class.ParametrosSQL
{
    public static class Producao
    {
        public static ParametroSQL_string NomeImpressora = new ParametroSQL_string("PRODUCAO.PRINTERNAME", true, "");
        /// <summary>
        /// Field and key names differ here and in ControleAposProducao, so search by key text, not
        /// field name, when tracing stored values.
        /// </summary>
        public static ParametroSQL_string Fabricante = new ParametroSQL_string("PRODUCAO.MODELO_IMP", true, "");
        public static ParametroSQL_bool Guilhotina = new ParametroSQL_bool("PRODUCAO.GUILHOTINA", true, false);
        public static ParametroSQL_string FiltroGrupos = new ParametroSQL_string("PRODUCAO.FILTROGRUPOS", false, "");
        public static ParametroSQL_bool EditarTexto = new ParametroSQL_bool("PRODUCAO.EDITAR", false, false);
        public static ParametroSQL_int QtdVias = new ParametroSQL_int("PRODUCAO.QTDVIAS", false, 0);
        public static ParametroSQL_string StringInicializacao = new ParametroSQL_string("PRODUCAO.INICIALIZACAO", true, "");
        public static ParametroSQL_int LinhasFinalCupom = new ParametroSQL_int("PRODUCAO.FINALCUPOM", true, 0);
        public static ParametroSQL_int QtdColunas = new ParametroSQL_int("PRODUCAO.QTDCOLUNAS", true, 0);
        public static ParametroSQL_bool ControleAposProducao = new ParametroSQL_bool("PRODUCAO.ImpressaoApos", true, false);
    }
}
