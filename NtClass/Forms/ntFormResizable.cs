/*
 * Base form that differs from ntFormBase only in letting the user resize the window.
 */
using System.Windows.Forms;

namespace NtClass.Forms
{
    /// <summary>Form base redimensionável.</summary>
    public class ntFormResizable : ntFormBase
    {
        public ntFormResizable()
        {
            FormBorderStyle = FormBorderStyle.Sizable;
        }
    }
}
