/*
 * Entity for one payment line of a Vendas row, with Valor, CodForma, TipoFormaPagamento, TEF
 * fields, card brand and authorization, Vencimento, and paying-institution UF and CNPJ.
 */
namespace JalbeRix
{
    using System;
    
    public partial class VendaPag
    {
        public string AutorizacaoNSU { get; set; }
        public string BandeiraCartao { get; set; }
        /// <summary>
        /// CadastrarCheque, ConsultarCheque, ContraVale and Divida are plain bools that default to
        /// false, whereas SAT_Pag declares them nullable.
        /// </summary>
        public bool CadastrarCheque { get; set; }
        public Nullable<int> CodAdmCDC { get; set; }
        public string CodForma { get; set; }
        public bool ConsultarCheque { get; set; }
        public bool ContraVale { get; set; }
        public bool Divida { get; set; }
        public int id_Venda { get; set; }
        public int id_VendaPag { get; set; }
        public string obs { get; set; }
        public int TEF { get; set; }
        public int TipoFormaPagamento { get; set; }
        public bool Troca { get; set; }
        public decimal Valor { get; set; }
        public Nullable<System.DateTime> Vencimento { get; set; }
        public Nullable<System.DateTime> AutorizacaoDH { get; set; }
        public string idTermPag { get; set; }
        public string InstituicaoPgUf { get; set; }
        public string InstituicaoPgCnpj { get; set; }
    
        public virtual Vendas Vendas { get; set; }
    }
}
