namespace JetLojaVenda.Forms
{
    partial class TelaOBS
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
            this.TxtOBS = new NtClass.Controls.ntText();
            this.cmdFecharTela = new NtClass.Controls.ntButton();
            this.SuspendLayout();
            // 
            // TxtOBS
            // 
            this.TxtOBS.AcceptsReturn = true;
            this.TxtOBS.Font = new System.Drawing.Font("Calibri", 15F, System.Drawing.FontStyle.Bold);
            this.TxtOBS.Location = new System.Drawing.Point(12, 12);
            this.TxtOBS.Multiline = true;
            this.TxtOBS.Name = "TxtOBS";
            this.TxtOBS.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TxtOBS.Size = new System.Drawing.Size(451, 236);
            this.TxtOBS.TabIndex = 1;
            this.TxtOBS.TextAnterior = null;
            // 
            // cmdFecharTela
            // 
            this.cmdFecharTela.Font = new System.Drawing.Font("Cambria", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdFecharTela.Image = global::JetLojaVenda.Properties.Resources.Baixa;
            this.cmdFecharTela.Location = new System.Drawing.Point(159, 263);
            this.cmdFecharTela.Name = "cmdFecharTela";
            this.cmdFecharTela.Size = new System.Drawing.Size(167, 58);
            this.cmdFecharTela.TabIndex = 2;
            this.cmdFecharTela.Text = "Sair (esc)";
            this.cmdFecharTela.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.cmdFecharTela.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.cmdFecharTela.Click += new System.EventHandler(this.cmdFecharTela_Click);
            // 
            // TelaOBS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(475, 333);
            this.Controls.Add(this.cmdFecharTela);
            this.Controls.Add(this.TxtOBS);
            this.Name = "TelaOBS";
            this.SempreEditando = true;
            this.ShowInTaskbar = false;
            this.Text = "Mensagem - OBS";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TelaOBS_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private NtClass.Controls.ntText TxtOBS;
        private NtClass.Controls.ntButton cmdFecharTela;
    }
}
