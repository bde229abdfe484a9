/*
 * Entity for a payment row tied to a SAT_Pedido through id_SAT, with amount, form codes, TEF
 * fields and card or check details.
 */
namespace JalbeRix
{
    using System;
    
    public partial class SAT_Pag
    {
        public string CodForma { get; set; }
        /// <summary>
        /// ContraVale, Divida, CadastrarCheque and ConsultarCheque are nullable here but plain bool
        /// on VendaPag, so copying them across needs a default for null.
        /// </summary>
        public Nullable<bool> ContraVale { get; set; }
        public Nullable<bool> Divida { get; set; }
        public string ID_Administradora { get; set; }
        public int id_SAT { get; set; }
        public int id_SAT_Pag { get; set; }
        public string obs { get; set; }
        public int TEF { get; set; }
        public int TipoFormaPagamento { get; set; }
        public bool Troca { get; set; }
        public decimal Valor { get; set; }
        public string AutorizacaoNSU { get; set; }
        public Nullable<int> CodAdmCDC { get; set; }
        public Nullable<bool> CadastrarCheque { get; set; }
        public Nullable<bool> ConsultarCheque { get; set; }
        public string BandeiraCartao { get; set; }
    
        public virtual SAT_Pedido SAT_Pedido { get; set; }
    }
}
