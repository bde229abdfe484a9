/*
 * Holds one OperacoesFiscais row; its OperacaoFiscalCfg collection holds the configuration rows
 * related to it in the model.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class OperacoesFiscais
    {
        public OperacoesFiscais()
        {
            // Starts empty so a new operation can take settings through Add before it is saved.
            // When read through Entities it stays empty unless the query includes it, because lazy
            // loading is off there.
            this.OperacaoFiscalCfg = new HashSet<OperacaoFiscalCfg>();
        }
    
        public int Destino { get; set; }
        public Nullable<System.DateTime> dtModify { get; set; }
        public int Finalidade { get; set; }
        public int id_OperacaoFiscal { get; set; }
        public string OperacaoFiscal { get; set; }
        public string Operator { get; set; }
        public int TipoOperacao { get; set; }
    
        public virtual ICollection<OperacaoFiscalCfg> OperacaoFiscalCfg { get; set; }
    }
}
