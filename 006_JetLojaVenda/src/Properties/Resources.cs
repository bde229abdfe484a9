using System.Drawing;

namespace JetLojaVenda.Properties
{
    /// <summary>
    /// Imagens dos botões. A arte original não veio com o projeto: cada uma é um quadro em branco do tamanho do botão.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap lupa => Imagem(16);
        internal static Bitmap DELETE => Imagem(24);
        internal static Bitmap UNDO => Imagem(24);
        internal static Bitmap SAVE => Imagem(24);
        internal static Bitmap Baixa => Imagem(24);
        internal static Bitmap calcula => Imagem(16);

        /// <summary>
        /// Each property read builds a new square bitmap (side 16 or 24). Nothing is cached, so
        /// every access allocates another image.
        /// </summary>
        private static Bitmap Imagem(int tamanho)
        {
            return new Bitmap(tamanho, tamanho);
        }
    }
}
