/*
 * Holds six text lines, a Titulo, an optional TipoEnvelope and an ntNumeroHd value, with no
 * navigation to other entities.
 */
namespace JalbeRix
{
    using System;
    
    public partial class Remetente
    {
        public string Linha1 { get; set; }
        public string Linha2 { get; set; }
        public string Linha3 { get; set; }
        public string Linha4 { get; set; }
        public string Linha5 { get; set; }
        public string Linha6 { get; set; }
        public string ntNumeroHd { get; set; }
        public Nullable<int> TipoEnvelope { get; set; }
        public string Titulo { get; set; }
    }
}
