/*
 * Pairs an hd text value with a decimal modoimp.
 */
namespace JalbeRix
{
    public partial class Param_Imp
    {
        public string hd { get; set; }
        public decimal modoimp { get; set; }
    }
}
