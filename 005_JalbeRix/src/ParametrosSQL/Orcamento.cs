/*
 * Groups the Orcamento database settings with the factory that supplies the processing object. The
 * import and export directories are stored per machine; the other settings are shared rows.
 */
using JalbeRix.DAL;
using NtClass;

namespace JalbeRix.ParametrosSQL
{
public class Orcamento
{
	public enum TipoOrcamento
	{
		ArquivoORC = 1,
		Khan=2,
		KhanSQL=3,
		NossaLojaSQL=4,
		AnotaAI = 5

	}

	#region Parametro SQL

	/// <summary>
	/// Stored as a plain int; its default 1 equals the value of TipoOrcamento.ArquivoORC.
	/// </summary>
	public static ParametroSQL_int Tipo = new ParametroSQL_int("Orcamento.Tipo", false,1);
	public static ParametroSQL_bool DescontoPorcento = new ParametroSQL_bool("Orcamento.DescontoPorcento", false, false);
	public static ParametroSQL_bool OrcamentoPrimeiro = new ParametroSQL_bool("Orcamento.OrcPrimeiro", false, false);
	
	public static ParametroSQL_string DiretorioImportacao = new ParametroSQL_string("ARQ_ORC.DIR_IMPORT", true, "");
	public static ParametroSQL_string DiretorioExportacao = new ParametroSQL_string("ARQ_ORC.DIR_EXPORT", true, "");
	public static ParametroSQL_int DaysToDead = new ParametroSQL_int("ARQ_ORC.DaysDeadFile", false, 31);

	public static ParametroSQL_string NcmPadrao = new ParametroSQL_string("Orcamento.NcmPadrao", false, "");

	public static ParametroSQL_string CodTaxaEntrega = new ParametroSQL_string("Orcamento.CodTaxaEntrega", false, "");



	#endregion


	#region Config


	/// <summary>
	/// Each call returns a new MultiORC typed as BaseOrcamento, without reading Tipo, so callers
	/// never share an instance.
	/// </summary>
	public static JalbeRix.Orcamento.BaseOrcamento FabricaOrcamento()
	{
		JalbeRix.Orcamento.BaseOrcamento Orcamento = new JalbeRix.Orcamento.MultiORC();
	
		return Orcamento;
	}
	#endregion


}
}
