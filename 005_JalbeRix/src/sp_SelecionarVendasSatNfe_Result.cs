/*
 * Row shape filled by sp_SelecionarVendasSatNfe. ID and CodigoCupom are non-nullable, so a NULL in
 * either column fails materialization.
 */
namespace JalbeRix
{
    using System;
    
    public class sp_SelecionarVendasSatNfe_Result
    {
        public string Tipo { get; set; }
        public int ID { get; set; }
        public int CodigoCupom { get; set; }
        public Nullable<System.DateTime> Data { get; set; }
        public Nullable<decimal> Total { get; set; }
    }
}
