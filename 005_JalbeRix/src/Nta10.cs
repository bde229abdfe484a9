/*
 * Holds one Nta10 row of plain properties, with an inativa flag and a nullable seq_alteracao; it
 * has no behaviour.
 */
namespace JalbeRix
{
    using System;
    
    public partial class Nta10
    {
        public string C { get; set; }
        public string D { get; set; }
        public bool inativa { get; set; }
        public string N { get; set; }
        public string P { get; set; }
        public int S { get; set; }
        public Nullable<long> seq_alteracao { get; set; }
    }
}
