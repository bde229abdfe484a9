/*
 * One supplier phone entry: a number, a phone type and Cod_Fornecedor, with a virtual Fornecedor
 * reference.
 */
using ntClass;

namespace JalbeRix
{
    public class Fone_Fornec
    {
        public int Cod_Fornecedor { get; set; }
        public string Fone_Fornecedor { get; set; }
        public int Id_Fone_Fornec { get; set; }
        public int Tipo_Telefone { get; set; }
    
        public virtual Fornecedor Fornecedor { get; set; }
    }
}
