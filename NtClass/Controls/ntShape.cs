using System.Windows.Forms;

namespace NtClass.Controls
{
    /// <summary>Forma (retângulo preenchido com a cor de fundo) usada como moldura nas telas.</summary>
    public class ntShape : UserControl
    {
    }
}
