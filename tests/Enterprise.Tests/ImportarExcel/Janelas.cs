/*
 * Drives WinForms windows in tests on a dedicated STA thread. Executar runs the caller's steps
 * there with a 100 ms timer that calls Responder, which fills the first file dialog with Arquivo
 * and closes every other visible modal window, keeping its title and label texts. The timer only
 * ticks while that thread pumps messages, that is, while a modal window is shown or Esperar calls
 * DoEvents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace Enterprise.Tests.ImportarExcel
{
    /// <summary>
    /// Runs a window's job on a UI thread of its own and answers each modal window it opens: the file dialog gets
    /// Arquivo, any other (Message_Box, MessageBox) is closed and its title and labels kept in Mensagens.
    /// </summary>
    public sealed class Janelas
    {
        /// <summary>
        /// The first file dialog uses this value and sets it back to null, so a later file dialog
        /// is closed and recorded like a message.
        /// </summary>
        public string Arquivo;
        public readonly List<string> Mensagens = new List<string>();

        public static void Executar(Action<Janelas> passos)
        {
            Exception erro = null;
            Thread thread = new Thread(() =>
            {
                Janelas janelas = new Janelas();
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) => janelas.Responder();
                timer.Start();
                try { passos(janelas); }
                catch (Exception ex) { erro = ex; }
                finally { timer.Dispose(); }
                // Forms the steps left open are disposed on the thread that created them, before
                // that thread ends.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    f.Dispose();
            });
            // WinForms dialogs such as the file dialog need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            // An exception from the steps is rethrown on the calling thread after Join, and
            // ExceptionDispatchInfo keeps its original stack trace.
            if (erro != null)
                ExceptionDispatchInfo.Capture(erro).Throw();
        }

        void Responder()
        {
            foreach (Form janela in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
            {
                // The file dialog is recognised by a ComboBox of exactly that type with TabIndex
                // 1. Windows without one go to the else branch.
                ComboBox nomeArquivo = janela.Controls.OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.TabIndex == 1);
                if (nomeArquivo != null && Arquivo != null)
                {
                    nomeArquivo.Text = Arquivo;
                    Arquivo = null;
                    janela.AcceptButton.PerformClick();
                }
                else
                {
                    // Each entry is the title, a colon, then the label texts found depth first,
                    // joined by spaces.
                    Mensagens.Add(janela.Text + ": " + string.Join(" ", Textos(janela)));
                    janela.Close();
                }
            }
        }

        static IEnumerable<string> Textos(Control controle)
        {
            foreach (Control filho in controle.Controls)
            {
                if (filho is Label)
                    yield return filho.Text;
                foreach (string texto in Textos(filho))
                    yield return texto;
            }
        }

        /// <summary>Lets the window work (timers, Shown, dialogs) until the condition holds.</summary>
        public static void Esperar(Func<bool> condicao, int segundos = 20)
        {
            DateTime limite = DateTime.Now.AddSeconds(segundos);
            while (!condicao())
            {
                if (DateTime.Now > limite)
                    throw new TimeoutException("A janela não chegou ao estado esperado");
                // DoEvents lets the UI timer and window events run between checks of the
                // condition.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static T Controle<T>(Form janela, string nome) where T : Control
        {
            // Find searches nested controls too, and Single throws unless exactly one control has
            // that name.
            return (T)janela.Controls.Find(nome, true).Single();
        }
    }
}
