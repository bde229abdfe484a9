/*
 * Holds one sale record with its totals, dates, document numbers and XML text, and links it to its
 * child records through collection and single-reference properties. The constructor fills every
 * collection with an empty HashSet, so callers can add children right away without a null check.
 * Single references such as VendaTransp, VendaCliente, Acertos and Intermediador start as null
 * until they are assigned. No method computes or checks any value, so totals such as TotalLiquido
 * are stored as given and are not derived from the items.
 */
namespace JalbeRix
{
    using System;
    using System.Collections.Generic;
    
    public partial class Vendas
    {
        public Vendas()
        {
            // A HashSet keeps each child once, so adding the same instance twice leaves the count
            // unchanged; equality is by reference unless the child type overrides Equals.
            this.VendaCartaCorrecao = new HashSet<VendaCartaCorrecao>();
            this.VendaItens = new HashSet<VendaItens>();
            this.VendaPag = new HashSet<VendaPag>();
            this.VendaRef = new HashSet<VendaRef>();
            this.VendasCancelamento = new HashSet<VendasCancelamento>();
        }
    
        /// <summary>
        /// Acrescimo and Desconto are nullable, while Despesas, Frete and Seguro are plain decimals
        /// that default to 0. Any sum that includes a null operand yields null.
        /// </summary>
        public Nullable<decimal> Acrescimo { get; set; }
        public string CHV_NFE { get; set; }
        public Nullable<int> cNF { get; set; }
        public Nullable<int> cod_sit { get; set; }
        public Nullable<decimal> Desconto { get; set; }
        public decimal Despesas { get; set; }
        /// <summary>
        /// dt_nota may be null, but dt_recebimento and dtModify are non-nullable and read as
        /// DateTime.MinValue if they are never set.
        /// </summary>
        public Nullable<System.DateTime> dt_nota { get; set; }
        public System.DateTime dt_recebimento { get; set; }
        public System.DateTime dtModify { get; set; }
        public int Emitente { get; set; }
        public Nullable<decimal> Fatura_Desconto { get; set; }
        public string Fatura_Numero { get; set; }
        public Nullable<decimal> Fatura_ValorOrig { get; set; }
        public int finNFe_B25 { get; set; }
        public decimal Frete { get; set; }
        public Nullable<int> id_troca { get; set; }
        public Nullable<int> id_turno { get; set; }
        /// <summary>
        /// id_Venda also appears on VendaTransp and VendasSub; this class never copies it into
        /// child objects.
        /// </summary>
        public int id_Venda { get; set; }
        public int idDest_B11a { get; set; }
        public Nullable<int> ind_frt { get; set; }
        public Nullable<int> ind_pgto { get; set; }
        public bool indFinal_B25a { get; set; }
        public int indPres_B25b { get; set; }
        public string infAdFisco { get; set; }
        public string infCpl { get; set; }
        public string Modelo { get; set; }
        public string NaturezaOp_B04 { get; set; }
        /// <summary>
        /// NFe_XML and Xml_Autorizacao keep XML as plain strings; nothing here parses or validates
        /// them.
        /// </summary>
        public string NFe_XML { get; set; }
        public int Numero { get; set; }
        public string Obs { get; set; }
        public string Operator { get; set; }
        public string ProtocoloAutorizacao { get; set; }
        public decimal Seguro { get; set; }
        public string Serie { get; set; }
        public string SubSerie { get; set; }
        public Nullable<decimal> TotalLiquido { get; set; }
        public string Xml_Autorizacao { get; set; }
        /// <summary>
        /// PDC_Sync is a plain flag with no logic attached here and is false on a new instance.
        /// </summary>
        public bool PDC_Sync { get; set; }
        /// <summary>
        /// Id_Intermed and the Intermediador reference are separate properties; nothing here keeps
        /// them in step.
        /// </summary>
        public Nullable<int> Id_Intermed { get; set; }
        public Nullable<System.DateTime> DtRef { get; set; }
    
        public virtual Acertos Acertos { get; set; }
        public virtual ICollection<VendaCartaCorrecao> VendaCartaCorrecao { get; set; }
        public virtual VendaCliente VendaCliente { get; set; }
        public virtual ICollection<VendaItens> VendaItens { get; set; }
        public virtual ICollection<VendaPag> VendaPag { get; set; }
        public virtual ICollection<VendaRef> VendaRef { get; set; }
        public virtual VendaTransp VendaTransp { get; set; }
        public virtual ICollection<VendasCancelamento> VendasCancelamento { get; set; }
        public virtual Intermediador Intermediador { get; set; }
    }
}
