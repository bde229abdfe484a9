/*
 * Declares Liberar and Bloquear, each applied to a list of comanda strings.
 */
using System.Collections.Generic;

namespace JalbeRix.Orcamento.Catraca
{
    public interface iCatraca
    {
        void Liberar(List<string> comandas);
        void Bloquear(List<string> comandas);
    }
}
