/*
 * Links a GruposFiscais row to an OperacoesFiscais row through id_GrupoFiscal and
 * id_OperacaoFiscal, and stores a value for campoNfe in both a nullable numeric form and a text
 * form.
 */
namespace JalbeRix
{
    using System;
    
    public partial class OperacaoFiscalCfg
    {
        public string campoNfe { get; set; }
        public int id_GrupoFiscal { get; set; }
        public int id_OperacaoFiscal { get; set; }
        public Nullable<decimal> tipoNumerico { get; set; }
        public string tipoTexto { get; set; }
    
        public virtual GruposFiscais GruposFiscais { get; set; }
        public virtual OperacoesFiscais OperacoesFiscais { get; set; }
    }
}
