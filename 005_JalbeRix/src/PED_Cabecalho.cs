/*
 * Holds a PED_Cabecalho header. Its PED_Item lines repeat its Modelo, Serie, SubSerie and Numero
 * fields, and the class has no single numeric id.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class PED_Cabecalho
    {
        public PED_Cabecalho()
        {
            // Empty at construction so lines can be added before saving; the lines of an existing
            // header load only when requested.
            this.PED_Item = new HashSet<PED_Item>();
        }
    
        public bool Cancelado { get; set; }
        public System.DateTime DataEmissao { get; set; }
        public System.DateTime dtmodify { get; set; }
        public System.DateTime DtRef { get; set; }
        public int id_turno { get; set; }
        public string Modelo { get; set; }
        public int Numero { get; set; }
        public string Operator { get; set; }
        public string Serie { get; set; }
        public string SubSerie { get; set; }
    
        public virtual ICollection<PED_Item> PED_Item { get; set; }
    }
}
