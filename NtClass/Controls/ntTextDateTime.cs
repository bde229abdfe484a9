using System;
using System.Windows.Forms;

namespace NtClass.Controls
{
    public class ntTextDateTime : DateTimePicker
    {
        public string TextAnterior { get; set; }

        protected override void OnEnter(EventArgs e)
        {
            TextAnterior = Text;
            base.OnEnter(e);
        }
    }
}
