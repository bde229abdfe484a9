/*
 * Stores a report definition made of a titulo, a tela, lista_campos text and a padrao flag.
 */
namespace JalbeRix
{
    public partial class RelatorioDinamico
    {
        public int id_relatorio { get; set; }
        public string lista_campos { get; set; }
        public bool padrao { get; set; }
        public string tela { get; set; }
        public string titulo { get; set; }
    }
}
