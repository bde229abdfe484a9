namespace JetLojaVenda.Forms
{
    partial class SalvarXmlVenda
    {
        private System.ComponentModel.IContainer components = null;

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
            this.SuspendLayout();
            // 
            // SalvarXmlVenda
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(686, 321);
            this.MinimizeBox = false;
            this.Name = "SalvarXmlVenda";
            this.Load += new System.EventHandler(this.SalvarXmlVenda_Load);
            this.ResumeLayout(false);
        }
    }
}
