namespace JetLojaVenda.Forms {
    partial class FundoDeCaixa {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.ntFrame1 = new NtClass.Controls.ntFrame();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.cmdExit = new NtClass.Controls.ntButton();
            this.cmdOK = new NtClass.Controls.ntButton();
            this.ntLabel4 = new NtClass.Controls.ntLabel();
            this.txtOBS = new NtClass.Controls.ntText();
            this.lblFormaDePgto = new NtClass.Controls.ntLabel();
            this.txtValorPago = new NtClass.Controls.ntTextNumber();
            this.txtNomeMeioPagamento = new NtClass.Controls.ntText();
            this.txtCodigoMeioPagamento = new NtClass.Controls.ntText();
            this.txtTurno = new NtClass.Controls.ntText();
            this.ntLabel3 = new NtClass.Controls.ntLabel();
            this.txtOperador = new NtClass.Controls.ntText();
            this.ntLabel2 = new NtClass.Controls.ntLabel();
            this.txtData = new NtClass.Controls.ntTextDate();
            this.ntLabel1 = new NtClass.Controls.ntLabel();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.ntGrid1 = new NtClass.Controls.ntGrid();
            this.ntFrame1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // ntFrame1
            // 
            this.ntFrame1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ntFrame1.Controls.Add(this.tabPage1);
            this.ntFrame1.Controls.Add(this.tabPage2);
            this.ntFrame1.Location = new System.Drawing.Point(12, 12);
            this.ntFrame1.Name = "ntFrame1";
            this.ntFrame1.SelectedIndex = 0;
            this.ntFrame1.Size = new System.Drawing.Size(452, 300);
            this.ntFrame1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.cmdExit);
            this.tabPage1.Controls.Add(this.cmdOK);
            this.tabPage1.Controls.Add(this.ntLabel4);
            this.tabPage1.Controls.Add(this.txtOBS);
            this.tabPage1.Controls.Add(this.lblFormaDePgto);
            this.tabPage1.Controls.Add(this.txtValorPago);
            this.tabPage1.Controls.Add(this.txtNomeMeioPagamento);
            this.tabPage1.Controls.Add(this.txtCodigoMeioPagamento);
            this.tabPage1.Controls.Add(this.txtTurno);
            this.tabPage1.Controls.Add(this.ntLabel3);
            this.tabPage1.Controls.Add(this.txtOperador);
            this.tabPage1.Controls.Add(this.ntLabel2);
            this.tabPage1.Controls.Add(this.txtData);
            this.tabPage1.Controls.Add(this.ntLabel1);
            this.tabPage1.Location = new System.Drawing.Point(4, 23);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(444, 273);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Novo";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // cmdExit
            // 
            this.cmdExit.Location = new System.Drawing.Point(304, 213);
            this.cmdExit.Name = "cmdExit";
            this.cmdExit.Size = new System.Drawing.Size(126, 51);
            this.cmdExit.TabIndex = 13;
            this.cmdExit.Text = "Saída";
            this.cmdExit.UseVisualStyleBackColor = true;
            this.cmdExit.Click += new System.EventHandler(this.cmdExit_Click);
            // 
            // cmdOK
            // 
            this.cmdOK.Location = new System.Drawing.Point(10, 213);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(126, 51);
            this.cmdOK.TabIndex = 12;
            this.cmdOK.Text = "Confirmar";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // ntLabel4
            // 
            this.ntLabel4.AutoSize = true;
            this.ntLabel4.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel4.Location = new System.Drawing.Point(7, 150);
            this.ntLabel4.Name = "ntLabel4";
            this.ntLabel4.Size = new System.Drawing.Size(32, 14);
            this.ntLabel4.TabIndex = 11;
            this.ntLabel4.Text = "OBS";
            // 
            // txtOBS
            // 
            this.txtOBS.Location = new System.Drawing.Point(10, 167);
            this.txtOBS.Name = "txtOBS";
            this.txtOBS.ReadOnly = true;
            this.txtOBS.Size = new System.Drawing.Size(420, 22);
            this.txtOBS.TabIndex = 10;
            this.txtOBS.TextAnterior = null;
            // 
            // lblFormaDePgto
            // 
            this.lblFormaDePgto.AutoSize = true;
            this.lblFormaDePgto.BackColor = System.Drawing.Color.Transparent;
            this.lblFormaDePgto.Location = new System.Drawing.Point(7, 84);
            this.lblFormaDePgto.Name = "lblFormaDePgto";
            this.lblFormaDePgto.Size = new System.Drawing.Size(154, 14);
            this.lblFormaDePgto.TabIndex = 9;
            this.lblFormaDePgto.Text = "Movimento do Caixa em";
            // 
            // txtValorPago
            // 
            this.txtValorPago.ColorOnFocus = System.Drawing.Color.Empty;
            this.txtValorPago.CorFonteNegativo = System.Drawing.Color.Empty;
            this.txtValorPago.CorFontePositivo = System.Drawing.Color.Empty;
            this.txtValorPago.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.txtValorPago.HabilitarValorNegativo = false;
            this.txtValorPago.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.txtValorPago.Location = new System.Drawing.Point(330, 101);
            this.txtValorPago.Mask = "999999999.99";
            this.txtValorPago.Name = "txtValorPago";
            this.txtValorPago.PromptChar = ' ';
            this.txtValorPago.QuantidadeCasasDecimais = 2;
            this.txtValorPago.ReadOnly = true;
            this.txtValorPago.Size = new System.Drawing.Size(100, 22);
            this.txtValorPago.TabIndex = 8;
            this.txtValorPago.Text = "        000";
            this.txtValorPago.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtValorPago.TextAnterior = null;
            // 
            // txtNomeMeioPagamento
            // 
            this.txtNomeMeioPagamento.BackColor = System.Drawing.SystemColors.Window;
            this.txtNomeMeioPagamento.Enabled = false;
            this.txtNomeMeioPagamento.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.txtNomeMeioPagamento.Location = new System.Drawing.Point(45, 101);
            this.txtNomeMeioPagamento.Name = "txtNomeMeioPagamento";
            this.txtNomeMeioPagamento.ReadOnly = true;
            this.txtNomeMeioPagamento.Size = new System.Drawing.Size(275, 22);
            this.txtNomeMeioPagamento.TabIndex = 7;
            this.txtNomeMeioPagamento.TabStop = false;
            this.txtNomeMeioPagamento.TextAnterior = null;
            // 
            // txtCodigoMeioPagamento
            // 
            this.txtCodigoMeioPagamento.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.txtCodigoMeioPagamento.Location = new System.Drawing.Point(10, 101);
            this.txtCodigoMeioPagamento.MaxLength = 2;
            this.txtCodigoMeioPagamento.Name = "txtCodigoMeioPagamento";
            this.txtCodigoMeioPagamento.Size = new System.Drawing.Size(29, 22);
            this.txtCodigoMeioPagamento.TabIndex = 6;
            this.txtCodigoMeioPagamento.TextAnterior = null;
            this.txtCodigoMeioPagamento.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCodigoMeioPagamento_KeyDown);
            this.txtCodigoMeioPagamento.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtCodigoMeioPagamento_MouseDown);
            this.txtCodigoMeioPagamento.Validating += new System.ComponentModel.CancelEventHandler(this.txtCodigoMeioPagamento_Validating);
            // 
            // txtTurno
            // 
            this.txtTurno.Enabled = false;
            this.txtTurno.Location = new System.Drawing.Point(330, 38);
            this.txtTurno.Name = "txtTurno";
            this.txtTurno.Size = new System.Drawing.Size(100, 22);
            this.txtTurno.TabIndex = 5;
            this.txtTurno.TabStop = false;
            this.txtTurno.TextAnterior = null;
            // 
            // ntLabel3
            // 
            this.ntLabel3.AutoSize = true;
            this.ntLabel3.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel3.Location = new System.Drawing.Point(327, 20);
            this.ntLabel3.Name = "ntLabel3";
            this.ntLabel3.Size = new System.Drawing.Size(43, 14);
            this.ntLabel3.TabIndex = 4;
            this.ntLabel3.Text = "Turno";
            // 
            // txtOperador
            // 
            this.txtOperador.Enabled = false;
            this.txtOperador.Location = new System.Drawing.Point(174, 38);
            this.txtOperador.Name = "txtOperador";
            this.txtOperador.Size = new System.Drawing.Size(100, 22);
            this.txtOperador.TabIndex = 3;
            this.txtOperador.TabStop = false;
            this.txtOperador.TextAnterior = null;
            // 
            // ntLabel2
            // 
            this.ntLabel2.AutoSize = true;
            this.ntLabel2.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel2.Location = new System.Drawing.Point(171, 20);
            this.ntLabel2.Name = "ntLabel2";
            this.ntLabel2.Size = new System.Drawing.Size(64, 14);
            this.ntLabel2.TabIndex = 2;
            this.ntLabel2.Text = "Operador";
            // 
            // txtData
            // 
            this.txtData.CustomFormat = "dd-MM-yyyy";
            this.txtData.Enabled = false;
            this.txtData.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.txtData.Location = new System.Drawing.Point(10, 38);
            this.txtData.Name = "txtData";
            this.txtData.Size = new System.Drawing.Size(126, 22);
            this.txtData.TabIndex = 1;
            this.txtData.TabStop = false;
            this.txtData.TextAnterior = null;
            // 
            // ntLabel1
            // 
            this.ntLabel1.AutoSize = true;
            this.ntLabel1.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel1.Location = new System.Drawing.Point(7, 20);
            this.ntLabel1.Name = "ntLabel1";
            this.ntLabel1.Size = new System.Drawing.Size(36, 14);
            this.ntLabel1.TabIndex = 0;
            this.ntLabel1.Text = "Data";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.ntGrid1);
            this.tabPage2.Location = new System.Drawing.Point(4, 23);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(444, 273);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Movimento";
            this.tabPage2.UseVisualStyleBackColor = true;
            this.tabPage2.Enter += new System.EventHandler(this.tabPage2_Enter);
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
            this.ntGrid1.Location = new System.Drawing.Point(6, 6);
            this.ntGrid1.MultiSelect = false;
            this.ntGrid1.Name = "ntGrid1";
            this.ntGrid1.ReadOnly = true;
            this.ntGrid1.RowHeadersWidth = 25;
            this.ntGrid1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ntGrid1.Size = new System.Drawing.Size(432, 261);
            this.ntGrid1.TabIndex = 0;
            // 
            // FundoDeCaixa
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(472, 318);
            this.Controls.Add(this.ntFrame1);
            this.EnterProximoCampo = true;
            this.Name = "FundoDeCaixa";
            this.SempreEditando = true;
            this.ShowInTaskbar = false;
            this.Text = "Fundo de Caixa";
            this.Load += new System.EventHandler(this.FundoDeCaixa_Load);
            this.Shown += new System.EventHandler(this.FundoDeCaixa_Shown);
            this.ntFrame1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private NtClass.Controls.ntFrame ntFrame1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private NtClass.Controls.ntText txtTurno;
        private NtClass.Controls.ntLabel ntLabel3;
        private NtClass.Controls.ntText txtOperador;
        private NtClass.Controls.ntLabel ntLabel2;
        private NtClass.Controls.ntTextDate txtData;
        private NtClass.Controls.ntLabel ntLabel1;
        private NtClass.Controls.ntTextNumber txtValorPago;
        private NtClass.Controls.ntText txtNomeMeioPagamento;
        private NtClass.Controls.ntText txtCodigoMeioPagamento;
        private NtClass.Controls.ntLabel lblFormaDePgto;
        private NtClass.Controls.ntButton cmdExit;
        private NtClass.Controls.ntButton cmdOK;
        private NtClass.Controls.ntLabel ntLabel4;
        private NtClass.Controls.ntText txtOBS;
        private NtClass.Controls.ntGrid ntGrid1;
    }
}
