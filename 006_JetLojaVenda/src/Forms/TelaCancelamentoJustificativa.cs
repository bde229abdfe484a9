/*
 * Modal dialog that collects the cancellation justification. OK stores the trimmed text in
 * Justificativa and closes, and FormClosing refuses to close while that text is blank; with the
 * control box hidden, the caller always gets back non-blank text.
 */
using NtClass.Controls;
using NtClass.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JetLojaVenda.Forms
{
    public class TelaCancelamentoJustificativa : ntFormBase
    {
        private ntText ntText1;
        private ntLabel ntLabel1;
        private ntButton btnOK;

        private IContainer components = null;

        /// <summary>
        /// Null until OK is first clicked; the caller reads it after ShowDialog returns.
        /// </summary>
        public string Justificativa { get; private set; }

        public TelaCancelamentoJustificativa()
        {
            InitializeComponent();

            this.SempreEditando = true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Trimming makes whitespace-only input blank, e.g. "   " becomes "", which FormClosing
            // then rejects.
            Justificativa = ntText1.Text.Trim();

            Close();
        }

        private void btnOK_Validating(object sender, CancelEventArgs e)
        {
        }

        private void TelaCancelamentoJustificativa_FormClosing(object sender, FormClosingEventArgs e)
        {
            // validar se foi passada uma justificativa
            if (string.IsNullOrWhiteSpace(Justificativa))
            {
                MessageBox.Show("Informe uma justificativa e depois clique no botão OK");
                // Cancelling the close keeps the dialog open and returns focus to the text for
                // editing.
                e.Cancel = true;

                ntText1.Focus();
                ntText1.SelectAll();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ntText1 = new ntText();
            this.ntLabel1 = new ntLabel();
            this.btnOK = new ntButton();
            this.SuspendLayout();
            // 
            // ntText1
            // 
            this.ntText1.Location = new Point(12, 38);
            this.ntText1.Multiline = true;
            this.ntText1.Name = "ntText1";
            this.ntText1.Size = new Size(507, 88);
            this.ntText1.TabIndex = 0;
            this.ntText1.Text = "O cliente desistiu da venda.";
            this.ntText1.TextAnterior = null;
            // 
            // ntLabel1
            // 
            this.ntLabel1.AutoSize = true;
            this.ntLabel1.BackColor = Color.Transparent;
            this.ntLabel1.Location = new Point(12, 21);
            this.ntLabel1.Name = "ntLabel1";
            this.ntLabel1.Size = new Size(285, 14);
            this.ntLabel1.TabIndex = 1;
            this.ntLabel1.Text = "Digite abaixo a justificativa do cancelamento:";
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(445, 144);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(74, 25);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnOK.Validating += new CancelEventHandler(this.btnOK_Validating);
            // 
            // TelaCancelamentoJustificativa
            // 
            this.AutoScaleDimensions = new SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(529, 188);
            this.ControlBox = false;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.ntLabel1);
            this.Controls.Add(this.ntText1);
            this.MaximizeBox = false;
            this.MaximumSize = new Size(545, 227);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(545, 227);
            this.Name = "TelaCancelamentoJustificativa";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Justificativa do cancelamento";
            this.FormClosing += new FormClosingEventHandler(this.TelaCancelamentoJustificativa_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
