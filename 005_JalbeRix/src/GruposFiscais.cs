/*
 * Holds one fiscal group: a GrupoFiscal label and an integer id, then two parallel families of
 * nullable decimals, AliqInterna_XX and FCP_XX. Each family has one property for each of the same
 * 27 two-letter suffixes. There is no lookup method, so code that needs a value for a given suffix
 * must map that suffix to the matching property itself. The group also links to the Mercadoria and
 * OperacaoFiscalCfg objects that reference it.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class GruposFiscais
    {
        /// <summary>
        /// Both collections start as empty sets, so a new group can take Mercadoria and
        /// OperacaoFiscalCfg objects without a null check.
        /// </summary>
        public GruposFiscais()
        {
            this.Mercadoria = new HashSet<Mercadoria>();
            this.OperacaoFiscalCfg = new HashSet<OperacaoFiscalCfg>();
        }
    
        /// <summary>
        /// Twenty-seven AliqInterna properties follow in alphabetical order of suffix, from AC to
        /// TO. Each is nullable, so a suffix with no value reads as null, which callers must tell
        /// apart from an explicit 0.
        /// </summary>
        public Nullable<decimal> AliqInterna_AC { get; set; }
        public Nullable<decimal> AliqInterna_AL { get; set; }
        public Nullable<decimal> AliqInterna_AM { get; set; }
        public Nullable<decimal> AliqInterna_AP { get; set; }
        public Nullable<decimal> AliqInterna_BA { get; set; }
        public Nullable<decimal> AliqInterna_CE { get; set; }
        public Nullable<decimal> AliqInterna_DF { get; set; }
        public Nullable<decimal> AliqInterna_ES { get; set; }
        public Nullable<decimal> AliqInterna_GO { get; set; }
        public Nullable<decimal> AliqInterna_MA { get; set; }
        public Nullable<decimal> AliqInterna_MG { get; set; }
        public Nullable<decimal> AliqInterna_MS { get; set; }
        public Nullable<decimal> AliqInterna_MT { get; set; }
        public Nullable<decimal> AliqInterna_PA { get; set; }
        public Nullable<decimal> AliqInterna_PB { get; set; }
        public Nullable<decimal> AliqInterna_PE { get; set; }
        public Nullable<decimal> AliqInterna_PI { get; set; }
        public Nullable<decimal> AliqInterna_PR { get; set; }
        public Nullable<decimal> AliqInterna_RJ { get; set; }
        public Nullable<decimal> AliqInterna_RN { get; set; }
        public Nullable<decimal> AliqInterna_RO { get; set; }
        public Nullable<decimal> AliqInterna_RR { get; set; }
        public Nullable<decimal> AliqInterna_RS { get; set; }
        public Nullable<decimal> AliqInterna_SC { get; set; }
        public Nullable<decimal> AliqInterna_SE { get; set; }
        public Nullable<decimal> AliqInterna_SP { get; set; }
        public Nullable<decimal> AliqInterna_TO { get; set; }
        /// <summary>
        /// The FCP properties use the same 27 suffixes in the same order as the AliqInterna ones,
        /// so AliqInterna_SP and FCP_SP, for example, share a suffix. Adding a suffix means adding
        /// a property to both families.
        /// </summary>
        public Nullable<decimal> FCP_AC { get; set; }
        public Nullable<decimal> FCP_AL { get; set; }
        public Nullable<decimal> FCP_AM { get; set; }
        public Nullable<decimal> FCP_AP { get; set; }
        public Nullable<decimal> FCP_BA { get; set; }
        public Nullable<decimal> FCP_CE { get; set; }
        public Nullable<decimal> FCP_DF { get; set; }
        public Nullable<decimal> FCP_ES { get; set; }
        public Nullable<decimal> FCP_GO { get; set; }
        public Nullable<decimal> FCP_MA { get; set; }
        public Nullable<decimal> FCP_MG { get; set; }
        public Nullable<decimal> FCP_MS { get; set; }
        public Nullable<decimal> FCP_MT { get; set; }
        public Nullable<decimal> FCP_PA { get; set; }
        public Nullable<decimal> FCP_PB { get; set; }
        public Nullable<decimal> FCP_PE { get; set; }
        public Nullable<decimal> FCP_PI { get; set; }
        public Nullable<decimal> FCP_PR { get; set; }
        public Nullable<decimal> FCP_RJ { get; set; }
        public Nullable<decimal> FCP_RN { get; set; }
        public Nullable<decimal> FCP_RO { get; set; }
        public Nullable<decimal> FCP_RR { get; set; }
        public Nullable<decimal> FCP_RS { get; set; }
        public Nullable<decimal> FCP_SC { get; set; }
        public Nullable<decimal> FCP_SE { get; set; }
        public Nullable<decimal> FCP_SP { get; set; }
        public Nullable<decimal> FCP_TO { get; set; }
        public string GrupoFiscal { get; set; }
        public int id_GrupoFiscal { get; set; }
    
        public virtual ICollection<Mercadoria> Mercadoria { get; set; }
        public virtual ICollection<OperacaoFiscalCfg> OperacaoFiscalCfg { get; set; }
    }
}
