/*
 * Entity with description, HoraInicio and HoraFim stored as strings, id_turno and inativa. The @
 * prefix lets the keyword operator serve as a property name.
 */
namespace JalbeRix
{
    using System;
    
    public partial class Turno
    {
        public string DescTurno { get; set; }
        public Nullable<System.DateTime> dtmodify { get; set; }
        public string HoraFim { get; set; }
        public string HoraInicio { get; set; }
        public int id_turno { get; set; }
        public bool inativa { get; set; }
        public string @operator { get; set; }
        public Nullable<long> seq_alteracao { get; set; }
    }
}
