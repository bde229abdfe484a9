using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Enterprise.Tests.Backup
{
    /// <summary>
    /// Runs a step of a window and answers each dialog it opens: a folder dialog chooses the next of pastas, any other
    /// (Message_Box, MessageBox) is closed and its title and labels returned.
    /// </summary>
    public static class Janelas
    {
        /// <summary>
        /// Blocks until passo returns. The timer is a Windows Forms timer, so it ticks only while
        /// passo pumps messages, as a modal dialog's loop does. The closed dialogs' texts come back
        /// in the order they were met.
        /// </summary>
        public static List<string> Responder(Action passo, params string[] pastas)
        {
            Queue<string> escolhas = new Queue<string>(pastas);
            List<string> textos = new List<string>();
            HashSet<Form> respondidas = new HashSet<Form>();
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // ToList takes a copy because Close changes OpenForms. respondidas.Add is false
                // for a form already seen, so each window is answered once even if it stays open
                // for another tick.
                foreach (Form janela in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && respondidas.Add(f)).ToList())
                {
                    // Mono's common dialogs are a form whose field "owner" is the dialog
                    FolderBrowserDialog dialogo = janela.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(janela) as FolderBrowserDialog;
                    // A folder dialog met after pastas has run out is closed like any message, and
                    // its text is recorded.
                    if (dialogo != null && escolhas.Count > 0)
                    {
                        dialogo.SelectedPath = escolhas.Dequeue();
                        janela.DialogResult = DialogResult.OK;
                        continue;
                    }
                    textos.Add(janela.Text + ": " + string.Join(" ", Textos(janela)));
                    janela.Close();
                }
            };
            timer.Start();
            try
            {
                passo();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return textos;
        }

        private static IEnumerable<string> Textos(Control controle)
        {
            foreach (Control filho in controle.Controls)
            {
                if (filho is Label)
                    yield return filho.Text;
                foreach (string texto in Textos(filho))
                    yield return texto;
            }
        }
    }
}
