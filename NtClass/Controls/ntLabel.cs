/*
 * Label subclass that adds no members or behaviour of its own.
 */
using System.Windows.Forms;

namespace NtClass.Controls
{
    public class ntLabel : Label
    {
    }
}
