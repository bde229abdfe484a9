namespace JalbeRix.Forms
{
    partial class BuscaOperacoesFiscais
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
            this.grdOperacoes = new NtClass.Controls.ntGrid();
            this.OperacaoFiscal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.chkTipo = new NtClass.Controls.ntCheckBox();
            this.chkDestino = new NtClass.Controls.ntCheckBox();
            this.chkFinalidade = new NtClass.Controls.ntCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.grdOperacoes)).BeginInit();
            this.SuspendLayout();
            // 
            // grdOperacoes
            // 
            this.grdOperacoes.AllowUserToAddRows = false;
            this.grdOperacoes.AllowUserToDeleteRows = false;
            this.grdOperacoes.AllowUserToOrderColumns = true;
            this.grdOperacoes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdOperacoes.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.grdOperacoes.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.grdOperacoes.BackgroundColor = System.Drawing.Color.White;
            this.grdOperacoes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdOperacoes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.OperacaoFiscal});
            this.grdOperacoes.Location = new System.Drawing.Point(12, 49);
            this.grdOperacoes.MultiSelect = false;
            this.grdOperacoes.Name = "grdOperacoes";
            this.grdOperacoes.ReadOnly = true;
            this.grdOperacoes.RowHeadersWidth = 25;
            this.grdOperacoes.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdOperacoes.Size = new System.Drawing.Size(595, 247);
            this.grdOperacoes.TabIndex = 0;
            this.grdOperacoes.DoubleClick += new System.EventHandler(this.grdOperacoes_DoubleClick);
            this.grdOperacoes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grdOperacoes_KeyDown);
            // 
            // OperacaoFiscal
            // 
            this.OperacaoFiscal.HeaderText = "Operação Fiscal";
            this.OperacaoFiscal.Name = "OperacaoFiscal";
            this.OperacaoFiscal.ReadOnly = true;
            this.OperacaoFiscal.Width = 114;
            // 
            // chkTipo
            // 
            this.chkTipo.AutoSize = true;
            this.chkTipo.Location = new System.Drawing.Point(12, 12);
            this.chkTipo.Name = "chkTipo";
            this.chkTipo.Size = new System.Drawing.Size(56, 18);
            this.chkTipo.TabIndex = 1;
            this.chkTipo.Text = "Tipo:";
            this.chkTipo.UseVisualStyleBackColor = true;
            this.chkTipo.CheckedChanged += new System.EventHandler(this.chkTipo_CheckedChanged);
            // 
            // chkDestino
            // 
            this.chkDestino.AutoSize = true;
            this.chkDestino.Location = new System.Drawing.Point(189, 12);
            this.chkDestino.Name = "chkDestino";
            this.chkDestino.Size = new System.Drawing.Size(77, 18);
            this.chkDestino.TabIndex = 2;
            this.chkDestino.Text = "Destino:";
            this.chkDestino.UseVisualStyleBackColor = true;
            this.chkDestino.CheckedChanged += new System.EventHandler(this.chkDestino_CheckedChanged);
            // 
            // chkFinalidade
            // 
            this.chkFinalidade.AutoSize = true;
            this.chkFinalidade.Location = new System.Drawing.Point(393, 12);
            this.chkFinalidade.Name = "chkFinalidade";
            this.chkFinalidade.Size = new System.Drawing.Size(90, 18);
            this.chkFinalidade.TabIndex = 3;
            this.chkFinalidade.Text = "Finalidade:";
            this.chkFinalidade.UseVisualStyleBackColor = true;
            this.chkFinalidade.CheckedChanged += new System.EventHandler(this.chkFinalidade_CheckedChanged);
            // 
            // BuscaOperacoesFiscais
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(619, 308);
            this.Controls.Add(this.chkFinalidade);
            this.Controls.Add(this.chkDestino);
            this.Controls.Add(this.chkTipo);
            this.Controls.Add(this.grdOperacoes);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(635, 280);
            this.Name = "BuscaOperacoesFiscais";
            this.SempreEditando = true;
            this.Text = "Busca Operações Fiscais";
            this.Load += new System.EventHandler(this.BuscaOperacoesFiscais_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdOperacoes)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private NtClass.Controls.ntGrid grdOperacoes;
        private System.Windows.Forms.DataGridViewTextBoxColumn OperacaoFiscal;
        private NtClass.Controls.ntCheckBox chkTipo;
        private NtClass.Controls.ntCheckBox chkDestino;
        private NtClass.Controls.ntCheckBox chkFinalidade;
    }
}
