/*
 * Entity with sigla_unid, description, q_decimal, dtmodify and inativa, plus an initially empty
 * Mercadoria collection that references it. The @ prefix allows a property named operator.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class Unidade
    {
        public Unidade()
        {
            this.Mercadoria = new HashSet<Mercadoria>();
        }
    
        public string Desc_Unid { get; set; }
        public System.DateTime dtmodify { get; set; }
        public bool inativa { get; set; }
        public string @operator { get; set; }
        public int q_decimal { get; set; }
        public Nullable<long> seq_alteracao { get; set; }
        public string sigla_unid { get; set; }
    
        public virtual ICollection<Mercadoria> Mercadoria { get; set; }
    }
}
