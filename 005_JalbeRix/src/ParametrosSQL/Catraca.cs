/*
 * Declares two shared settings under the CATRACA_AS keys for the nested AcessoSolucoes class, with
 * defaults that apply until rows exist.
 */
namespace JalbeRix.ParametrosSQL
{
    public class Catraca
    {
        public class AcessoSolucoes
        {
            public static ParametroSQL_int Tamanho = new ParametroSQL_int("CATRACA_AS.Tamanho", false,3);
            public static ParametroSQL_string Diretorio = new ParametroSQL_string("CATRACA_AS.DIRETORIO", false, "");            
        }
    }
}
