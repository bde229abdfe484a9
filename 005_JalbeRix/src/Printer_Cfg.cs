/*
 * Holds one Printer_Cfg row of int and string settings, with an ntnumerohd value and comport
 * stored as an int beside the porta text.
 */
namespace JalbeRix
{
    public partial class Printer_Cfg
    {
        public int calor_cabeca { get; set; }
        public int comport { get; set; }
        public string moeda { get; set; }
        public string nomeprint { get; set; }
        public string ntnumerohd { get; set; }
        public int pageactive { get; set; }
        public string porta { get; set; }
        public string tipo_etiqueta { get; set; }
        public int typeetique { get; set; }
    }
}
