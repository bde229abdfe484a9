using System.Drawing;
using System.Windows.Forms;

namespace NtClass.Controls
{
    public class ntImage : PictureBox
    {
        /// <summary>Cor da imagem que fica transparente.</summary>
        public Color Transparencia { get; set; } = Color.Empty;
    }
}
