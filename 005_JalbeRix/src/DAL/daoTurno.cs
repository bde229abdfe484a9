using System.Linq;

namespace JalbeRix.DAL
{
    public class daoTurno
    {
        /// <summary>
        /// Busca um turno por codigo
        /// </summary>
        /// <param name="id_Turno"></param>
        /// <returns>NULO caso não encontre</returns>
        public Turno BuscaPorCodigo(int id_Turno)
        {
			using (Entities context = new Entities(WelroRelSQL.StringConnection()))
			{
				// Inactive shifts are treated as not found, so null is returned both for a missing
				// id and for an inactive one.
				var retorno = context.Turno.Where(i => i.id_turno == id_Turno && i.inativa==false).Select(i => i).FirstOrDefault();
				if (retorno == null) {
                    return null;
                }
                return retorno;
            }
        }
    }
}
