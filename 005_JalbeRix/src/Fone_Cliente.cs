/*
 * One client phone entry that ties a number and a phone type to Id_Cliente, with an inactive flag,
 * an optional change sequence and a virtual Cliente reference.
 */
using ntClass;

namespace JalbeRix
{
    public class Fone_Cliente
    {
        public string Fone_Cliente1 { get; set; }
        public int Id_Cliente { get; set; }
        public int Id_Fone_Cliente { get; set; }
        public bool inativa { get; set; }
        public long? seq_alteracao { get; set; }
        public int Tipo_Telefone { get; set; }

        public virtual Cliente Cliente { get; set; }
    }
}
