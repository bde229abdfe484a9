/*
 * Holds one NCM_NBS row: text identifiers, a Descricao, the decimals Estadual, Municipal,
 * NacionalFederal and ImportadosFederal, and three optional dates.
 */
namespace JalbeRix
{
    using System;
    
    public partial class NCM_NBS
    {
        public string Chave { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// DtFim, DtInicio and ValidadeIBPT are nullable, so a row may leave any of them unset,
        /// while the four decimals default to 0.
        /// </summary>
        public Nullable<System.DateTime> DtFim { get; set; }
        public Nullable<System.DateTime> DtInicio { get; set; }
        public decimal Estadual { get; set; }
        public string Fonte { get; set; }
        public string id_ncm_nbs { get; set; }
        public string id_ncmex { get; set; }
        public int id_tabela { get; set; }
        public decimal ImportadosFederal { get; set; }
        public decimal Municipal { get; set; }
        public decimal NacionalFederal { get; set; }
        public Nullable<System.DateTime> ValidadeIBPT { get; set; }
        public string Versao { get; set; }
    }
}
