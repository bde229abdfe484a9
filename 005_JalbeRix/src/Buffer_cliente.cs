/*
 * Record that carries nothing but a client id.
 */
namespace JalbeRix
{
	public partial class Buffer_cliente
	{
		public int id_cliente { get; set; }
	}
}
