/*
 * Non-modal, topmost "please wait" windows that let the calling code keep running. Abrir creates
 * and shows each window and records it in the shared list. A window leaves the list when its own
 * timer fires, when WaitProcess finishes, or when ClearAll runs. WaitProcess either calls the
 * function directly or polls it on a background task while pumping messages. Because these are
 * WinForms forms, calls belong on the thread that runs the message loop.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ntClass.Forms
{
    /// <summary>Janelas de "aguarde" que não param o programa.</summary>
    public static class WaitWindow
    {
        /// <summary>
        /// Windows opened without a timer stay here, and on screen, until ClearAll closes them.
        /// </summary>
        private static readonly List<Form> janelas = new List<Form>();

        /// <summary>Mostra a mensagem sem parar o programa; com segundos > 0 ela some sozinha.</summary>
        public static void NoWait(string mensagem, int segundos = 0)
        {
            // Seconds become milliseconds, so 3 gives 3000. Zero leaves the window open until
            // ClearAll.
            Abrir(mensagem, "Aguarde", segundos * 1000);
        }

        public static void Aviso(string mensagem, string titulo, int tempoMs)
        {
            Abrir(mensagem, titulo, tempoMs);
        }

        public static void ClearAll()
        {
            foreach (Form janela in janelas.ToArray())
                janela.Close();
            janelas.Clear();
        }

        /// <summary>
        /// Executa o processo mostrando a mensagem. Com timeoutMs > 0 o processo roda em segundo plano e é repetido (a cada
        /// segundo) enquanto retornar default(T), ex. false; se passar do tempo (ou o operador cancelar, quando permitirCancelar),
        /// retorna default(T).
        /// </summary>
        public static T WaitProcess<T>(Func<T> processo, string mensagem, int timeoutMs = 0, bool permitirCancelar = false)
        {
            // Opened without a timer; the finally block below closes it.
            Form janela = Abrir(mensagem, "Aguarde", 0);
            bool cancelado = false;
            try
            {
                // Runs once on the calling thread. Only the Refresh in Abrir has painted the
                // window, and no messages are pumped during the call.
                if (timeoutMs <= 0)
                    return processo();

                if (permitirCancelar)
                {
                    Button cancelar = new Button { Text = "Cancelar", Dock = DockStyle.Bottom };
                    // The captured flag is read by both the background loop and the waiting loop
                    // below.
                    cancelar.Click += (s, e) => cancelado = true;
                    janela.Controls.Add(cancelar);
                }
                DateTime limite = DateTime.Now.AddMilliseconds(timeoutMs);
                Task<T> tarefa = Task.Run(() =>
                {
                    T resultado;
                    // Calls the function until it returns something other than default(T), the
                    // operator cancels, or less than a second remains. With 5000 ms it makes about
                    // five calls, at roughly 0 to 4 seconds. The function runs on a pool thread,
                    // so it must not touch controls.
                    while (EqualityComparer<T>.Default.Equals(resultado = processo(), default(T)) && !cancelado && DateTime.Now.AddSeconds(1) < limite)
                        Thread.Sleep(1000);
                    return resultado;
                });
                // DoEvents every 20 ms keeps the window painted and lets the Cancel click
                // register.
                while (!tarefa.IsCompleted && !cancelado && DateTime.Now < limite)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                // On timeout or cancel, default(T) is returned while the task winds down on its
                // own. An exception from the function is rethrown here unwrapped.
                return tarefa.IsCompleted ? tarefa.GetAwaiter().GetResult() : default(T);
            }
            finally
            {
                // Runs even when the function throws.
                janelas.Remove(janela);
                janela.Close();
            }
        }

        private static Form Abrir(string mensagem, string titulo, int tempoMs)
        {
            Form janela = new Form
            {
                Text = titulo,
                StartPosition = FormStartPosition.CenterScreen,
                FormBorderStyle = FormBorderStyle.FixedToolWindow,
                ShowInTaskbar = false,
                TopMost = true,
                Width = 420,
                Height = 140
            };
            janela.Controls.Add(new Label { Text = mensagem, Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter });
            if (tempoMs > 0)
            {
                // A Forms timer fires on the UI thread. It disposes itself, unlists the window and
                // closes it.
                System.Windows.Forms.Timer tempo = new System.Windows.Forms.Timer { Interval = tempoMs };
                tempo.Tick += (s, e) => { tempo.Dispose(); janelas.Remove(janela); janela.Close(); };
                tempo.Start();
            }
            janelas.Add(janela);
            janela.Show();
            // Paints immediately, since the caller may block the UI thread right afterwards.
            janela.Refresh();
            return janela;
        }
    }
}
