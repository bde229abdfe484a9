namespace JalbeRix.Forms
{
    partial class BuscaMunicipioIBGE
    {
        /// <summary>
        /// Variável de designer necessária.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpar os recursos que estão sendo usados.
        /// </summary>
        /// <param name="disposing">true se for necessário descartar os recursos gerenciados; caso contrário, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código gerado pelo Windows Form Designer

        /// <summary>
        /// Método necessário para suporte ao Designer - não modifique 
        /// o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.ntGrid1 = new NtClass.Controls.ntGrid();
            this.txtDigitacao = new NtClass.Controls.ntText();
            this.CmdBusca = new NtClass.Controls.ntButton();
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // ntGrid1
            // 
            this.ntGrid1.AllowUserToAddRows = false;
            this.ntGrid1.AllowUserToDeleteRows = false;
            this.ntGrid1.AllowUserToOrderColumns = true;
            this.ntGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ntGrid1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.ntGrid1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.ntGrid1.BackgroundColor = System.Drawing.Color.White;
            this.ntGrid1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ntGrid1.Location = new System.Drawing.Point(12, 12);
            this.ntGrid1.MultiSelect = false;
            this.ntGrid1.Name = "ntGrid1";
            this.ntGrid1.ReadOnly = true;
            this.ntGrid1.RowHeadersWidth = 25;
            this.ntGrid1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ntGrid1.Size = new System.Drawing.Size(641, 323);
            this.ntGrid1.TabIndex = 0;
            this.ntGrid1.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.ntGrid1_ColumnHeaderMouseClick);
            this.ntGrid1.Enter += new System.EventHandler(this.ntGrid1_Enter);
            this.ntGrid1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ntGrid1_KeyDown);
            // 
            // txtDigitacao
            // 
            this.txtDigitacao.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDigitacao.Location = new System.Drawing.Point(12, 345);
            this.txtDigitacao.Name = "txtDigitacao";
            this.txtDigitacao.Size = new System.Drawing.Size(597, 22);
            this.txtDigitacao.TabIndex = 1;
            this.txtDigitacao.TextAnterior = null;
            this.txtDigitacao.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtDigitacao_KeyDown);
            // 
            // CmdBusca
            // 
            this.CmdBusca.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CmdBusca.Image = global::JalbeRix.Properties.Resources.lupa;
            this.CmdBusca.Location = new System.Drawing.Point(615, 336);
            this.CmdBusca.Name = "CmdBusca";
            this.CmdBusca.Size = new System.Drawing.Size(38, 38);
            this.CmdBusca.TabIndex = 2;
            this.CmdBusca.UseVisualStyleBackColor = true;
            this.CmdBusca.Click += new System.EventHandler(this.CmdBusca_Click);
            // 
            // BuscaMunicipioIBGE
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(665, 378);
            this.ControlBox = false;
            this.Controls.Add(this.CmdBusca);
            this.Controls.Add(this.txtDigitacao);
            this.Controls.Add(this.ntGrid1);
            this.MinimizeBox = false;
            this.Name = "BuscaMunicipioIBGE";
            this.SempreEditando = true;
            this.ShowInTaskbar = false;
            this.Text = "Busca de Municípios IBGE";
            this.Load += new System.EventHandler(this.BuscaMunicipioIBGE_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BuscaMunicipioIBGE_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private NtClass.Controls.ntGrid ntGrid1;
        private NtClass.Controls.ntText txtDigitacao;
        private NtClass.Controls.ntButton CmdBusca;
    }
}
