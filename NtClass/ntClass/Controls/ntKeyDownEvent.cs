using System.Windows.Forms;

namespace ntClass.Controls
{
    /// <summary>Argumentos do evento NtKeyDown dos campos nt*.</summary>
    public class ntKeyDownEvent : KeyEventArgs
    {
        public ntKeyDownEvent(Keys keyData) : base(keyData)
        {
        }
    }
}
