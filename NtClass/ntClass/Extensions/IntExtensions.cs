/*
 * True when the value equals any argument. An empty argument list gives false.
 */
using System.Linq;

namespace ntClass.Extensions
{
    public static class IntExtensions
    {
        public static bool InList(this int valor, params int[] lista)
        {
            return lista.Contains(valor);
        }
    }
}
