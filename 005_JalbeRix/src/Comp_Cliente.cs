/*
 * One extra Complemento text belonging to a Cliente through Id_Cliente.
 */
namespace JalbeRix
{
	public partial class Comp_Cliente
	{
		public string Complemento { get; set; }
		public int Id_Cliente { get; set; }
		public int Id_Comp_Cliente { get; set; }
	
		public virtual Cliente Cliente { get; set; }
	}
}
