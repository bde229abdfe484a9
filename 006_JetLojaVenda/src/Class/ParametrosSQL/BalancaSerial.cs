/*
 * Describes the serial scale settings as static ParametroSQL objects keyed by BALANCACAIXA names,
 * built once when the type is first touched; the empty instance constructor adds nothing, so
 * callers reach the settings through the static fields.
 */
using JalbeRix.ParametrosSQL;

namespace JetLojaVenda.Class.ParametrosSQL
{
    public class BalancaSerial
    {
        public BalancaSerial()
        {
        }

        public static ParametroSQL_int Modelo = new ParametroSQL_int("BALANCACAIXA.MODELO", true, 1);
        /// <summary>
        /// Porta is the only setting here created without a numeric third argument.
        /// </summary>
        public static ParametroSQL_string Porta = new ParametroSQL_string("BALANCACAIXA.PORTA", true);
        public static ParametroSQL_int Velocidade = new ParametroSQL_int("BALANCACAIXA.VELOCIDADE", true, 9600);
        public static ParametroSQL_int Bits = new ParametroSQL_int("BALANCACAIXA.BITS", true, 8);
        public static ParametroSQL_int Paridade = new ParametroSQL_int("BALANCACAIXA.PARIDADE", true, 0);
        public static ParametroSQL_int StopBit = new ParametroSQL_int("BALANCACAIXA.STOPBIT", true, 1);
        public static ParametroSQL_int ControleFluxo = new ParametroSQL_int("BALANCACAIXA.CONTROLEFLUXO", true, 0);
    }
}
