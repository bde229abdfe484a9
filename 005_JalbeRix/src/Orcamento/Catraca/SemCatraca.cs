using System.Collections.Generic;

namespace JalbeRix.Orcamento.Catraca
{
    /// <summary>
    /// Usada quando não há catraca configurada: não faz nada
    /// </summary>
    public class SemCatraca : iCatraca
    {
        /// <summary>
        /// Both methods are empty, so any list is accepted, even null.
        /// </summary>
        public void Liberar(List<string> comandas)
        {
        }

        public void Bloquear(List<string> comandas)
        {
        }
    }
}
