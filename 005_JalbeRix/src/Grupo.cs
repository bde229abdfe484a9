/*
 * Holds one Grupo record and the set of Mercadoria objects linked to it. The constructor only
 * creates that set, empty.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class Grupo
    {
        public Grupo()
        {
            this.Mercadoria = new HashSet<Mercadoria>();
        }
    
        public string desc_grupo { get; set; }
        public System.DateTime dtmodify { get; set; }
        public int id_grupo { get; set; }
        public bool inativa { get; set; }
        public string obs { get; set; }
        /// <summary>
        /// Escaped with @ because operator is a C# keyword.
        /// </summary>
        public string @operator { get; set; }
        public Nullable<long> seq_alteracao { get; set; }
    
        public virtual ICollection<Mercadoria> Mercadoria { get; set; }
    }
}
