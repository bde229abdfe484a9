/*
 * Records one change to an item's codbar and descricao, keeping the old and new values side by
 * side with the date, the operator and id_alteracao.
 */
namespace JalbeRix
{
    using System;
    
    public partial class zAlt_Mercadoria
    {
        public string codbar_new { get; set; }
        public string codbar_old { get; set; }
        /// <summary>
        /// Data_Alteracao is non-nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public System.DateTime Data_Alteracao { get; set; }
        public string descricao_new { get; set; }
        public string descricao_old { get; set; }
        public int id_alteracao { get; set; }
        public string @operator { get; set; }
    }
}
