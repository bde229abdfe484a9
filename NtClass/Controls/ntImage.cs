using System.Drawing;
using System.Windows.Forms;

namespace NtClass.Controls
{
    public class ntImage : PictureBox
    {
        private Color transparencia = Color.Empty;

        /// <summary>Cor da imagem que fica transparente.</summary>
        public Color Transparencia
        {
            get { return transparencia; }
            set
            {
                transparencia = value;
                if (!value.IsEmpty && Image is Bitmap)
                    ((Bitmap)Image).MakeTransparent(value);
            }
        }
    }
}
