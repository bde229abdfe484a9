/*
 * Pairs a barcode with qtd_etiquetas under its own id_buffer_barras key.
 */
namespace JalbeRix
{
	public partial class Buffer_Barras
	{
		public string codbar { get; set; }
		public int id_buffer_barras { get; set; }
		public int qtd_etiquetas { get; set; }
	}
}
