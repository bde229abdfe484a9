using System.Drawing;

namespace JalbeRix.Properties
{
    /// <summary>
    /// Imagens dos formulários. A arte original (lupa dos botões de busca) não veio com o projeto: é desenhada aqui.
    /// </summary>
    internal static class Resources
    {
        static Bitmap _lupa;

        internal static Bitmap lupa
        {
            get
            {
                if (_lupa == null)
                {
                    _lupa = new Bitmap(16, 16);
                    using (Graphics g = Graphics.FromImage(_lupa))
                    using (Pen p = new Pen(Color.Black, 2))
                    {
                        g.DrawEllipse(p, 1, 1, 9, 9);
                        g.DrawLine(p, 9, 9, 14, 14);
                    }
                }
                return _lupa;
            }
        }
    }
}
