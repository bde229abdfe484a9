/*
 * Stores one named setting as NomeParametro and ValorParam text, so callers must convert
 * ValorParam themselves.
 */
namespace JalbeRix
{
    using System;
    
    public partial class Param_Geral
    {
        public bool inativa { get; set; }
        public string NomeParametro { get; set; }
        public string ntNumeroHD { get; set; }
        public Nullable<long> seq_alteracao { get; set; }
        public string ValorParam { get; set; }
    }
}
