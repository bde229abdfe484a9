/*
 * DateTimePicker that tracks whether its calendar drop-down is open, through a public flag set on
 * DropDown and cleared on CloseUp. It also keeps a TextAnterior string.
 */
using System;
using System.Windows.Forms;

namespace NtClass.Controls
{
    public class ntTextDate : DateTimePicker
    {
        /// <summary>true enquanto o calendário está aberto.</summary>
        public bool _calendarioAberto;

        public string TextAnterior { get; set; }

        protected override void OnDropDown(EventArgs eventargs)
        {
            // The flag is set before the base call, so DropDown handlers already see true.
            _calendarioAberto = true;
            base.OnDropDown(eventargs);
        }

        protected override void OnCloseUp(EventArgs eventargs)
        {
            _calendarioAberto = false;
            base.OnCloseUp(eventargs);
        }
    }
}
