/*
 * Holds one FundoDeCaixa row as plain properties, with no constructor, collections or navigation
 * references, so every value comes only from whoever fills it.
 */
namespace JalbeRix
{
    using System;
    
    public partial class FundoDeCaixa
    {
        public string CodForma { get; set; }
        public int coo { get; set; }
        public int cro { get; set; }
        public int CRZ { get; set; }
        public System.DateTime DataEmissao { get; set; }
        public string DescForma { get; set; }
        public System.DateTime DtRef { get; set; }
        public Nullable<int> GNF { get; set; }
        public string id_emissor { get; set; }
        public int id_turno { get; set; }
        public bool inativa { get; set; }
        public string obs { get; set; }
        /// <summary>
        /// The @ prefix lets the C# keyword operator be used as the property name.
        /// </summary>
        public string @operator { get; set; }
        public Nullable<long> seq_alteracao { get; set; }
        public decimal Valor { get; set; }
    }
}
