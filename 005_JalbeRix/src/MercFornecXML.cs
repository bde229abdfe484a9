/*
 * Maps cProd_Fornec and cEAN_Fornec to a codbar for one Cod_Fornecedor, with a Qtd and no object
 * references.
 */
namespace JalbeRix
{
    public partial class MercFornecXML
    {
        public string cEAN_Fornec { get; set; }
        public int Cod_Fornecedor { get; set; }
        public string codbar { get; set; }
        public string cProd_Fornec { get; set; }
        public int id_MFX { get; set; }
        public decimal Qtd { get; set; }
    }
}
