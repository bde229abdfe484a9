/*
 * Entity with a string Id_TipoCliente, description, DtModify, Operator, Seq_Alteracao and Inativa,
 * plus the Cliente rows that reference it. The constructor starts that collection empty.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class Tipo_Cliente
    {
        public Tipo_Cliente()
        {
            this.Cliente = new HashSet<Cliente>();
        }
    
        public string Desc_TipoCliente { get; set; }
        public System.DateTime DtModify { get; set; }
        public string Id_TipoCliente { get; set; }
        public bool Inativa { get; set; }
        public string Operator { get; set; }
        public Nullable<long> Seq_Alteracao { get; set; }
    
        public virtual ICollection<Cliente> Cliente { get; set; }
    }
}
