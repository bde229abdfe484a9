using System.Linq;
namespace JalbeRix.DAL {
    public class daoUnidade {
        /// <summary>
        /// Busca unidade pela sigla
        /// </summary>
        /// <param name="siglaUnidade">PÇ, KG, ETC</param>
        /// <returns>Unidade</returns>
        public static Unidade BuscaUnidade(string siglaUnidade) {
            using (Entities db = new Entities(WelroRelSQL.StringConnection())) {
                // Both sides are upper-cased, so "kg" finds "KG"; null when no unit matches.
                return db.Unidade.Where(u => u.sigla_unid.ToUpper() == siglaUnidade.ToUpper()).FirstOrDefault();
            }
        }
    }
}
