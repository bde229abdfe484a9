using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Enterprise.Tests.Backup
{
    /// <summary>Runs a step of a window and answers (closes) each dialog it opens, keeping the dialog's texts.</summary>
    public static class Janelas
    {
        public static List<string> Responder(Action passo, params Form[] abertas)
        {
            List<string> textos = new List<string>();
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form janela in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !abertas.Contains(f)).ToList())
                {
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
