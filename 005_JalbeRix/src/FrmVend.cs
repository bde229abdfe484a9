/*
 * Carries one row as plain properties with no constructor or logic, and points to a single PedVend
 * through a reference rather than a collection.
 */
namespace JalbeRix
{
    using System;
    
    public partial class FrmVend
    {
        public bool CadastrarCheque { get; set; }
        public string cancelamento { get; set; }
        public string codforma { get; set; }
        public int ConsultarCheque { get; set; }
        public bool ContraVale { get; set; }
        public int coo { get; set; }
        public int cro { get; set; }
        public string descforma { get; set; }
        public bool Divida { get; set; }
        public string id_emissor { get; set; }
        public bool inativa { get; set; }
        public string obs { get; set; }
        /// <summary>
        /// Nullable, so a row can have no seq_alteracao at all, which is different from zero.
        /// </summary>
        public Nullable<long> seq_alteracao { get; set; }
        public int seq_item { get; set; }
        public int TEF { get; set; }
        public bool Troca { get; set; }
        public decimal valor { get; set; }
        public decimal valor_cancelado { get; set; }
    
        /// <summary>
        /// Stays null until assigned, since no constructor sets it.
        /// </summary>
        public virtual PedVend PedVend { get; set; }
    }
}
