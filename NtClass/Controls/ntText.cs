using System;
using System.Windows.Forms;
using ntClass.Controls;

namespace NtClass.Controls
{
    public class ntText : TextBox
    {
        public delegate void NtKeyDownHandler(object sender, ntKeyDownEvent e);

        /// <summary>Disparado a cada tecla, com os argumentos do KeyDown.</summary>
        public event NtKeyDownHandler NtKeyDown;

        /// <summary>Texto que o campo tinha ao receber o foco.</summary>
        public string TextAnterior { get; set; }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (NtKeyDown == null)
                return;
            ntKeyDownEvent args = new ntKeyDownEvent(e.KeyData);
            NtKeyDown(this, args);
            e.Handled |= args.Handled;
            e.SuppressKeyPress |= args.SuppressKeyPress;
        }
    }
}
