/*
 * Represents one PedVend record with its IteVend lines, its FrmVend entries and single Acertos and
 * CliVend references. subtotal, desconto, acrescimo and total_liquido are independent stored
 * decimals; nothing here derives one from another.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class PedVend
    {
        public PedVend()
        {
            // Both collections start empty so a new record can take lines and entries before
            // saving. When read through Entities they stay empty unless included, since lazy
            // loading is off there.
            this.FrmVend = new HashSet<FrmVend>();
            this.IteVend = new HashSet<IteVend>();
        }
    
        public decimal acrescimo { get; set; }
        /// <summary>
        /// cancela_acrescimo and cancelado are strings while inativa is a bool, so checks on the
        /// first two are text comparisons.
        /// </summary>
        public string cancela_acrescimo { get; set; }
        public string cancelado { get; set; }
        public int ccf { get; set; }
        public int coo { get; set; }
        public int cro { get; set; }
        public int crz { get; set; }
        public System.DateTime Data_Inicio { get; set; }
        public decimal desconto { get; set; }
        public System.DateTime dtmodify { get; set; }
        public Nullable<System.DateTime> DtRef { get; set; }
        public string id_emissor { get; set; }
        public Nullable<int> id_troca { get; set; }
        public int id_turno { get; set; }
        public string id_usuario { get; set; }
        public bool inativa { get; set; }
        public string mf_adicional { get; set; }
        public string MsgPromocional { get; set; }
        /// <summary>
        /// The @ prefix is needed because operator is a C# keyword; the property's name is
        /// operator.
        /// </summary>
        public string @operator { get; set; }
        public string Ordem_Desc_Acres { get; set; }
        /// <summary>
        /// Nullable here and in Param_Geral and ReducaoDetalhe, but not in ReducaoZ.
        /// </summary>
        public Nullable<long> seq_alteracao { get; set; }
        public decimal subtotal { get; set; }
        public string Tipo_Acrescimo { get; set; }
        public string Tipo_Desconto { get; set; }
        public decimal total_liquido { get; set; }
    
        public virtual Acertos Acertos { get; set; }
        public virtual CliVend CliVend { get; set; }
        public virtual ICollection<FrmVend> FrmVend { get; set; }
        public virtual ICollection<IteVend> IteVend { get; set; }
    }
}
