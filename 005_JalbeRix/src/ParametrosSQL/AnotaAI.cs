/*
 * Declares the database-backed settings for the AnotaAI integration as static parameter objects.
 * UrlBase is one shared row with a built-in default; Token, MudarStatusPara and the two listing
 * flags are stored separately for each machine.
 */
using JalbeRix.DAL;

namespace JalbeRix.ParametrosSQL
{
public class AnotaAI
{
	public static ParametroSQL_string Token = new ParametroSQL_string("AnotaAI.Token", true, "");
	public static ParametroSQL_string UrlBase = new ParametroSQL_string("AnotaAI.UrlBase", false, "https://api-parceiros.anota.ai/partnerauth");
	public static ParametroSQL_int MudarStatusPara = new ParametroSQL_int("AnotaAI.MudarStatusPara",true,1);

	public static ParametroSQL_bool ListarProducao = new ParametroSQL_bool("AnotaAI.ListarProducao",true,true);
	public static ParametroSQL_bool ListarProntos = new ParametroSQL_bool("AnotaAI.ListarProntos",true,false);
	
}
}
