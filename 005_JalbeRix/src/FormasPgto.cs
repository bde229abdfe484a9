/*
 * Describes one payment method record: code and description, flags for credit terms, debt, troca,
 * ContraVale and cheque handling, card brand, TEF setting, and payment institution data. It also
 * carries a collection of PagDivida entries.
 */
using System;
using System.Collections.Generic;
using ntClass;

namespace JalbeRix
{
    public class FormasPgto
    {
        /// <summary>
        /// Starts PagDivida as an empty HashSet, so entries can be added without a null check; the
        /// setter can still replace it.
        /// </summary>
        public FormasPgto()
        {
            this.PagDivida = new HashSet<PagDivida>();
        }

        public bool APrazo { get; set; }
        public string BandeiraCartao { get; set; }
        public bool CadastrarCheque { get; set; }
        public Nullable<int> CodAdmCDC { get; set; }
        public int CodForma { get; set; }
        public int ConsultarCheque { get; set; }
        public bool ContraVale { get; set; }
        public string DescForma { get; set; }
        public bool divida { get; set; }
        public System.DateTime dtmodify { get; set; }
        public bool Inativa { get; set; }
        /// <summary>
        /// The @ prefix lets the C# keyword operator serve as the property name.
        /// </summary>
        public string @operator { get; set; }
        public Nullable<long> seq_alteracao { get; set; }
        public int tef { get; set; }
        public int TipoFormaPagamento { get; set; }
        public bool troca { get; set; }
        public string CnpjReceb { get; set; }
        public string InstituicaoPgUf { get; set; }
        public string InstituicaoPgCnpj { get; set; }

        public virtual ICollection<PagDivida> PagDivida { get; set; }
    }
}
