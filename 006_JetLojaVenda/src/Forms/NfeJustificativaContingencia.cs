/*
 * Asks for the justification to enter offline NFC-e contingency and reports the choice through
 * DialogResult. The constructor presets Cancel, so closing the window any other way returns
 * Cancel. The retry button sets Retry and closes. The OK button checks the trimmed text, and only
 * a valid text fills Justificativa and returns OK.
 */
using NtClass.Controls;
using NtClass.Forms;
using System;
using System.Windows.Forms;

namespace JetLojaVenda.Forms
{
    /// <summary>
    /// Entrada em contingência off-line da NFC-e: a justificativa (15 a 256 caracteres) devolve OK,
    /// "Tentar novamente" devolve Retry e fechar devolve Cancel
    /// </summary>
    public class NfeJustificativaContingencia : ntFormBase
    {
        /// <summary>
        /// MaxLength stops typing at 256, so btnOK_Click only has to check the lower bound.
        /// </summary>
        private readonly ntText txtJustificativa = new ntText { Multiline = true, Dock = DockStyle.Fill, MaxLength = 256 };
        public ntButton btnTentarNovamente = new ntButton { Text = "Tentar novamente", AutoSize = true };
        private readonly ntButton btnOK = new ntButton { Text = "Entrar em contingência", AutoSize = true };

        /// <summary>
        /// Set only on a valid OK, so it stays null after Retry or Cancel.
        /// </summary>
        public string Justificativa { get; private set; }

        public NfeJustificativaContingencia()
        {
            Text = "NFC-e: serviço indisponível";
            Width = 480;
            Height = 240;
            StartPosition = FormStartPosition.CenterScreen;
            SempreEditando = true;
            // Default result for any close that does not go through a button handler.
            DialogResult = DialogResult.Cancel;

            FlowLayoutPanel botoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            botoes.Controls.Add(btnOK);
            botoes.Controls.Add(btnTentarNovamente);
            Controls.Add(txtJustificativa);
            Controls.Add(new ntLabel { Text = "Justificativa da entrada em contingência:", Dock = DockStyle.Top });
            Controls.Add(botoes);

            btnOK.Click += btnOK_Click;
            btnTentarNovamente.Click += (s, e) =>
            {
                DialogResult = DialogResult.Retry;
                Close();
            };
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string texto = txtJustificativa.Text.Trim();
            // Length is counted after Trim, so padding spaces do not count toward the 15. For
            // example, "  abc  " trims to 3 characters and is refused, and the dialog stays open
            // with focus back on the text.
            if (texto.Length < 15)
            {
                MessageBox.Show("A justificativa deve ter de 15 a 256 caracteres");
                txtJustificativa.Focus();
                return;
            }
            Justificativa = texto;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
