/*
 * Holds nullable numNota and numSerie, so either can be null.
 */
namespace JalbeRix
{
    using System;
    
    public partial class sp_GerarNumeracaoNFe_Result
    {
        public Nullable<int> numNota { get; set; }
        public Nullable<int> numSerie { get; set; }
    }
}
