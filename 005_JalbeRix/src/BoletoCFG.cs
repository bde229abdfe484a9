/*
 * Stored settings for one boleto configuration: bank, agencia and conta with check digits,
 * carteira and its type, CNAB type, remessa and retorno folders, and a running NossoNumeroSeq.
 */
namespace JalbeRix
{
	public partial class BoletoCFG
	{
		public int id_BoletoCFG { get; set; }
		public string DescricaoCFG { get; set; }
		public string pastaArqRemessa { get; set; }
		public string pastaArqRetorno { get; set; }
		public int banco { get; set; }
		public string agencia { get; set; }
		public string agenciaDV { get; set; }
		public string conta { get; set; }
		public string contaDV { get; set; }
		public string carteira { get; set; }
		public int carteiraTipo { get; set; }
		public int CnabTipo { get; set; }
		public string CfgDetalhada { get; set; }
		public int NossoNumeroSeq { get; set; }
	}
}
