/*
 * Message boxes built as plain forms, so text font, button captions and auto-close can be
 * controlled. Every public method goes through Mostrar, which lays out the label and buttons,
 * picks the default and cancel buttons, optionally starts a closing timer, and shows the form
 * modally.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ntClass.Forms
{
    /// <summary>Caixas de mensagem dos sistemas (avisos com tempo, erro, Sim/Não).</summary>
    public static class Message_Box
    {
        /// <summary>Aviso com botão OK; com tempoMs > 0 fecha sozinho depois desse tempo.</summary>
        public static void Aviso(string mensagem, string titulo, int tempoMs = 0)
        {
            Mostrar(mensagem, titulo, tempoMs, SystemFonts.MessageBoxFont, MessageBoxDefaultButton.Button1, "OK");
        }

        public static void Aviso_Grande(string mensagem, string titulo, int tempoMs)
        {
            // Same as Aviso, but with a 16-point bold font in the system message-box family.
            Mostrar(mensagem, titulo, tempoMs, new Font(SystemFonts.MessageBoxFont.FontFamily, 16, FontStyle.Bold), MessageBoxDefaultButton.Button1, "OK");
        }

        /// <summary>Mensagem de erro; com gravarLog também vai para o log.</summary>
        public static void Error(string mensagem, string titulo, bool gravarLog = false)
        {
            // The log line is written before the dialog appears, so it is recorded even if the
            // operator never closes it.
            if (gravarLog)
                NtClass.Login.Log(mensagem, titulo);
            Mostrar(mensagem, titulo, 0, SystemFonts.MessageBoxFont, MessageBoxDefaultButton.Button1, "OK");
        }

        /// <summary>Pergunta Sim/Não; true = Sim.</summary>
        public static bool SN(string mensagem, string titulo, MessageBoxDefaultButton botaoPadrao = MessageBoxDefaultButton.Button1)
        {
            // Esc and the No button both give No. Closing the window gives Cancel, so any answer
            // but Sim returns false.
            return Mostrar(mensagem, titulo, 0, SystemFonts.MessageBoxFont, botaoPadrao, "Sim", "Não") == DialogResult.Yes;
        }

        private static DialogResult Mostrar(string mensagem, string titulo, int tempoMs, Font fonte, MessageBoxDefaultButton botaoPadrao, params string[] botoes)
        {
            using (Form janela = new Form())
            {
                janela.Text = titulo;
                janela.StartPosition = FormStartPosition.CenterScreen;
                janela.FormBorderStyle = FormBorderStyle.FixedDialog;
                janela.MinimizeBox = janela.MaximizeBox = false;
                janela.ShowInTaskbar = false;
                janela.TopMost = true;
                // The window grows and shrinks to fit the label and buttons.
                janela.AutoSize = true;
                janela.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                janela.Padding = new Padding(12);

                FlowLayoutPanel painel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true };
                // Width is capped at 700 pixels so long text wraps. A height of 0 leaves the
                // height unlimited.
                painel.Controls.Add(new Label { Text = mensagem, Font = fonte, AutoSize = true, MaximumSize = new Size(700, 0) });
                FlowLayoutPanel painelBotoes = new FlowLayoutPanel { AutoSize = true };
                for (int i = 0; i < botoes.Length; i++)
                {
                    // A single button returns OK. With several buttons, the first returns Yes and
                    // every other one returns No.
                    Button botao = new Button { Text = botoes[i], DialogResult = botoes.Length == 1 ? DialogResult.OK : (i == 0 ? DialogResult.Yes : DialogResult.No) };
                    painelBotoes.Controls.Add(botao);
                    // MessageBoxDefaultButton values are multiples of 256, so the shift gives 0, 1
                    // or 2. For example, Button2 (256) >> 8 = 1, the second button. An index past
                    // the last button leaves no AcceptButton.
                    if (i == (int)botaoPadrao >> 8)
                        janela.AcceptButton = botao;
                }
                painel.Controls.Add(painelBotoes);
                janela.Controls.Add(painel);
                if (botoes.Length > 1)
                    janela.CancelButton = (Button)painelBotoes.Controls[1];

                if (tempoMs > 0)
                {
                    // The countdown starts on Shown, so it measures visible time. Closing by the
                    // timer makes ShowDialog return Cancel.
                    Timer tempo = new Timer { Interval = tempoMs };
                    tempo.Tick += (s, e) => { tempo.Stop(); janela.Close(); };
                    janela.Shown += (s, e) => tempo.Start();
                    janela.FormClosed += (s, e) => tempo.Dispose();
                }
                // Blocks until the window closes; the using block then disposes it.
                return janela.ShowDialog();
            }
        }
    }
}
