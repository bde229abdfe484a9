namespace JetLojaVenda.Forms
{
    partial class NFePendente
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ntGrid1 = new NtClass.Controls.ntGrid();
            this.nfModelo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nfSerie = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nfNumero = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Data = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nfSituacao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlAguarde = new System.Windows.Forms.Panel();
            this.ntLabel3 = new NtClass.Controls.ntLabel();
            this.btnAtualizar = new NtClass.Controls.ntButton();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.txtInutilizar = new NtClass.Controls.ntTextNumber();
            this.cmdInutilizar = new NtClass.Controls.ntButton();
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).BeginInit();
            this.pnlAguarde.SuspendLayout();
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
            this.ntGrid1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nfModelo,
            this.nfSerie,
            this.nfNumero,
            this.Data,
            this.nfSituacao});
            this.ntGrid1.Location = new System.Drawing.Point(12, 12);
            this.ntGrid1.MultiSelect = false;
            this.ntGrid1.Name = "ntGrid1";
            this.ntGrid1.ReadOnly = true;
            this.ntGrid1.RowHeadersWidth = 25;
            this.ntGrid1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ntGrid1.Size = new System.Drawing.Size(609, 220);
            this.ntGrid1.TabIndex = 0;
            this.ntGrid1.DoubleClick += new System.EventHandler(this.ntGrid1_DoubleClick);
            // 
            // nfModelo
            // 
            this.nfModelo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.nfModelo.DataPropertyName = "Modelo";
            this.nfModelo.HeaderText = "Modelo";
            this.nfModelo.Name = "nfModelo";
            this.nfModelo.ReadOnly = true;
            this.nfModelo.Width = 60;
            // 
            // nfSerie
            // 
            this.nfSerie.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.nfSerie.DataPropertyName = "Serie";
            this.nfSerie.HeaderText = "Serie";
            this.nfSerie.Name = "nfSerie";
            this.nfSerie.ReadOnly = true;
            this.nfSerie.Width = 50;
            // 
            // nfNumero
            // 
            this.nfNumero.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.nfNumero.DataPropertyName = "Numero";
            this.nfNumero.HeaderText = "Numero";
            this.nfNumero.Name = "nfNumero";
            this.nfNumero.ReadOnly = true;
            this.nfNumero.Width = 80;
            // 
            // Data
            // 
            this.Data.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Data.DataPropertyName = "dt_nota";
            this.Data.HeaderText = "Data";
            this.Data.Name = "Data";
            this.Data.ReadOnly = true;
            this.Data.Width = 150;
            // 
            // nfSituacao
            // 
            this.nfSituacao.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.nfSituacao.DataPropertyName = "cod_sit";
            this.nfSituacao.HeaderText = "Status da nota";
            this.nfSituacao.Name = "nfSituacao";
            this.nfSituacao.ReadOnly = true;
            // 
            // pnlAguarde
            // 
            this.pnlAguarde.Controls.Add(this.ntLabel3);
            this.pnlAguarde.Location = new System.Drawing.Point(138, 110);
            this.pnlAguarde.Name = "pnlAguarde";
            this.pnlAguarde.Size = new System.Drawing.Size(357, 55);
            this.pnlAguarde.TabIndex = 10;
            this.pnlAguarde.Visible = false;
            // 
            // ntLabel3
            // 
            this.ntLabel3.AutoSize = true;
            this.ntLabel3.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel3.Location = new System.Drawing.Point(53, 20);
            this.ntLabel3.Name = "ntLabel3";
            this.ntLabel3.Size = new System.Drawing.Size(263, 14);
            this.ntLabel3.TabIndex = 0;
            this.ntLabel3.Text = "Consultando notas pendentes, aguarde...";
            // 
            // btnAtualizar
            // 
            this.btnAtualizar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAtualizar.Location = new System.Drawing.Point(408, 238);
            this.btnAtualizar.Name = "btnAtualizar";
            this.btnAtualizar.Size = new System.Drawing.Size(213, 25);
            this.btnAtualizar.TabIndex = 11;
            this.btnAtualizar.Text = "Atualizar status das notas";
            this.btnAtualizar.UseVisualStyleBackColor = true;
            this.btnAtualizar.Click += new System.EventHandler(this.btnAtualizar_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 300000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // txtInutilizar
            // 
            this.txtInutilizar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtInutilizar.ColorOnFocus = System.Drawing.Color.Empty;
            this.txtInutilizar.CorFonteNegativo = System.Drawing.Color.Empty;
            this.txtInutilizar.CorFontePositivo = System.Drawing.Color.Empty;
            this.txtInutilizar.HabilitarValorNegativo = false;
            this.txtInutilizar.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.txtInutilizar.Location = new System.Drawing.Point(12, 239);
            this.txtInutilizar.Mask = "999999999";
            this.txtInutilizar.Name = "txtInutilizar";
            this.txtInutilizar.PromptChar = ' ';
            this.txtInutilizar.QuantidadeCasasDecimais = 0;
            this.txtInutilizar.Size = new System.Drawing.Size(56, 22);
            this.txtInutilizar.TabIndex = 12;
            this.txtInutilizar.TabStop = false;
            this.txtInutilizar.Text = "        0";
            this.txtInutilizar.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtInutilizar.TextAnterior = null;
            // 
            // cmdInutilizar
            // 
            this.cmdInutilizar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdInutilizar.Location = new System.Drawing.Point(74, 238);
            this.cmdInutilizar.Name = "cmdInutilizar";
            this.cmdInutilizar.Size = new System.Drawing.Size(77, 25);
            this.cmdInutilizar.TabIndex = 13;
            this.cmdInutilizar.TabStop = false;
            this.cmdInutilizar.Text = "Inutilizar";
            this.cmdInutilizar.UseVisualStyleBackColor = true;
            this.cmdInutilizar.Click += new System.EventHandler(this.cmdInutilizar_Click);
            // 
            // NFePendente
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(633, 275);
            this.Controls.Add(this.cmdInutilizar);
            this.Controls.Add(this.txtInutilizar);
            this.Controls.Add(this.btnAtualizar);
            this.Controls.Add(this.pnlAguarde);
            this.Controls.Add(this.ntGrid1);
            this.Name = "NFePendente";
            this.ShowInTaskbar = false;
            this.Text = "Notas Pendentes";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NFePendente_FormClosing);
            this.Load += new System.EventHandler(this.NFePendente_Load);
            this.Shown += new System.EventHandler(this.NFePendente_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).EndInit();
            this.pnlAguarde.ResumeLayout(false);
            this.pnlAguarde.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private NtClass.Controls.ntGrid ntGrid1;
        private System.Windows.Forms.Panel pnlAguarde;
        private NtClass.Controls.ntLabel ntLabel3;
        private NtClass.Controls.ntButton btnAtualizar;
        private System.Windows.Forms.Timer timer1;
        private NtClass.Controls.ntTextNumber txtInutilizar;
        private NtClass.Controls.ntButton cmdInutilizar;
        private System.Windows.Forms.DataGridViewTextBoxColumn nfModelo;
        private System.Windows.Forms.DataGridViewTextBoxColumn nfSerie;
        private System.Windows.Forms.DataGridViewTextBoxColumn nfNumero;
        private System.Windows.Forms.DataGridViewTextBoxColumn Data;
        private System.Windows.Forms.DataGridViewTextBoxColumn nfSituacao;
    }
}
