/*
 * DateTimePicker that only adds a TextAnterior string property.
 */
using System.Windows.Forms;

namespace NtClass.Controls
{
    public class ntTextDateTime : DateTimePicker
    {
        public string TextAnterior { get; set; }
    }
}
