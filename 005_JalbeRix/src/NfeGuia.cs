/*
 * Holds one NfeGuia row of integers plus a Fonte string, with no constructor, collections or
 * references.
 */
namespace JalbeRix
{
    public partial class NfeGuia
    {
        public int COD_SIT { get; set; }
        public string Fonte { get; set; }
        public int id_NfeGuia { get; set; }
        public int IdOperacao { get; set; }
        public int Num_NFe { get; set; }
        public int Serie_NFe { get; set; }
    }
}
