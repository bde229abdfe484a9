/*
 * Records one payment made by a Cliente. It links the payment form through CodForma and FormasPgto
 * and stores ValorPago with its DataPgto.
 */
namespace JalbeRix
{
    using System;
    
    public partial class PagDivida
    {
        public int CodForma { get; set; }
        public System.DateTime DataPgto { get; set; }
        public System.DateTime dtModify { get; set; }
        public int id_Cliente { get; set; }
        /// <summary>
        /// Nullable, as is id_turno, so a payment can be saved with no Funcionario; the Funcionario
        /// reference is then null.
        /// </summary>
        public Nullable<int> id_Funcionario { get; set; }
        public int id_PagDivida { get; set; }
        public string Operator { get; set; }
        public decimal ValorPago { get; set; }
        public Nullable<int> id_turno { get; set; }
    
        public virtual Cliente Cliente { get; set; }
        public virtual FormasPgto FormasPgto { get; set; }
        public virtual Funcionario Funcionario { get; set; }
    }
}
