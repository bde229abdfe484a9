/*
 * Plain data record for one printing configuration: an id, ntnumerohd, colour and price flags, and
 * a label type.
 */
using ntClass;

namespace JalbeRix
{
    public class Deskjet_Cfg
    {
        public int id_deskjet_cfg { get; set; }
        public string ntnumerohd { get; set; }

        public bool sem_cor { get; set; }
        public bool sem_preco { get; set; }
        public string tipo_etiqueta { get; set; }

    }
}
