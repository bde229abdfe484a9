/*
 * Holds one payment row per form of payment, with its value, flags and identifiers; it has no
 * navigation properties or logic and only carries data read elsewhere.
 */
namespace JalbeRix
{
    using System;
    
    public partial class vw_PagamentosPorMovimento
    {
        /// <summary>
        /// Unlike the same field in vw_PagamentosPorReducao, DataRef here is nullable, so rows
        /// without a date keep null.
        /// </summary>
        public Nullable<System.DateTime> DataRef { get; set; }
        public string id_emissor { get; set; }
        public string COO { get; set; }
        public string CRO { get; set; }
        public string Hora { get; set; }
        public int id_turno { get; set; }
        public string codforma { get; set; }
        public string descforma { get; set; }
        public decimal valor { get; set; }
        public bool Divida { get; set; }
        public bool Troca { get; set; }
        /// <summary>
        /// TEF is an int, not a bool like Divida and Troca.
        /// </summary>
        public int TEF { get; set; }
        public string cpf_cnpj { get; set; }
    }
}
