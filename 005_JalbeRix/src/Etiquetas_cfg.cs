/*
 * Plain data record of label layout settings: spacing, left margin, label count, size and type,
 * stored per ntnumerohd.
 */
using ntClass;

namespace JalbeRix
{
    public class Etiquetas_Cfg
    {
        public int espacamento { get; set; }
        public int id_etiquetas_cfg { get; set; }
        public int margem_esquerda { get; set; }
        public string ntnumerohd { get; set; }
        public int qtd_etiquetas { get; set; }
        public int tam_etiqueta { get; set; }
        public string tipo_etiqueta { get; set; }
    }
}
