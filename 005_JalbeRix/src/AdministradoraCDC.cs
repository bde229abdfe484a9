/*
 * Plain record pairing a CNPJ and company name with a code.
 */
namespace JalbeRix
{
	public partial class AdministradoraCDC
	{
		public string Cnpj { get; set; }
		public int CodigoAdministradora { get; set; }
		public string Empresa { get; set; }
	}
}
