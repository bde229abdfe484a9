/*
 * Plain holder for a modelo value and next note and series numbers.
 */
namespace JalbeRix
{
    public class SequenciaNFe
    {
        public int modelo { get; set; }
        public int ProximoNumeroNota { get; set; }
        public int ProximoNumeroSerie { get; set; }
    }
}
