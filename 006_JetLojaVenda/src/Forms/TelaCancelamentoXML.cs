/*
 * Cancels a sale from pasted XML. The button checks the same-day cancel permission, then passes
 * the trimmed text box contents to CancelarVendaXML on a new boVenda.
 */
using JetLojaVenda.Class;
using NtClass;
using NtClass.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JetLojaVenda.Forms
{
    public class TelaCancelamentoXML : ntFormBase
    {
        private Button button1;
        private TextBox textBox1;

        private IContainer components = null;

        public TelaCancelamentoXML()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            boVenda oVenda = new boVenda();

            if (!Login.Permitir("MOVIMENT-VENDA-CANCELAR_CUPOM")) return;

            // Only success shows a message; on failure this form shows nothing itself.
            if (oVenda.CancelarVendaXML(this.textBox1.Text.Trim()))
                MessageBox.Show("Venda cancelada com sucesso");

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
            this.button1 = new Button();
            this.textBox1 = new TextBox();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new Point(605, 294);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Cancelar";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new Point(12, 12);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(668, 276);
            this.textBox1.TabIndex = 1;
            // 
            // TelaCancelamentoXML
            // 
            this.AutoScaleDimensions = new SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(691, 321);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button1);
            this.Name = "TelaCancelamentoXML";
            this.ShowInTaskbar = false;
            this.Text = "TelaCancelamentoXML";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
