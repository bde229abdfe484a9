namespace JetLojaVenda.Forms
{
    partial class ReimpressaoCupom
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.ntGrid1 = new NtClass.Controls.ntGrid();
            this.clData = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clNumSerieSat = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Cliente = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clValorTotal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnCancelar = new NtClass.Controls.ntButton();
            this.dataPicker = new NtClass.Controls.ntTextDate();
            this.lblData = new NtClass.Controls.ntLabel();
            this.cmdOrcamento = new NtClass.Controls.ntButton();
            this.ntLabel2 = new NtClass.Controls.ntLabel();
            this.richText_CupomPreview = new System.Windows.Forms.RichTextBox();
            this.cmdVisualizar = new NtClass.Controls.ntButton();
            this.cmdArquivos = new NtClass.Controls.ntButton();
            this.cmdEnviar = new NtClass.Controls.ntButton();
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // ntGrid1
            // 
            this.ntGrid1.AllowUserToAddRows = false;
            this.ntGrid1.AllowUserToDeleteRows = false;
            this.ntGrid1.AllowUserToOrderColumns = true;
            this.ntGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.ntGrid1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.ntGrid1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.ntGrid1.BackgroundColor = System.Drawing.Color.White;
            this.ntGrid1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ntGrid1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clData,
            this.clNumSerieSat,
            this.Cliente,
            this.clValorTotal});
            this.ntGrid1.Location = new System.Drawing.Point(12, 42);
            this.ntGrid1.MultiSelect = false;
            this.ntGrid1.Name = "ntGrid1";
            this.ntGrid1.ReadOnly = true;
            this.ntGrid1.RowHeadersWidth = 25;
            this.ntGrid1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ntGrid1.Size = new System.Drawing.Size(572, 323);
            this.ntGrid1.TabIndex = 3;
            this.ntGrid1.SelectionChanged += new System.EventHandler(this.ntGrid1_SelectionChanged);
            // 
            // clData
            // 
            this.clData.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.clData.DataPropertyName = "DataHoraEmissao";
            this.clData.HeaderText = "Data e Hora";
            this.clData.Name = "clData";
            this.clData.ReadOnly = true;
            this.clData.Width = 130;
            // 
            // clNumSerieSat
            // 
            this.clNumSerieSat.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.clNumSerieSat.DataPropertyName = "IdVenda";
            this.clNumSerieSat.HeaderText = "Cupom";
            this.clNumSerieSat.Name = "clNumSerieSat";
            this.clNumSerieSat.ReadOnly = true;
            // 
            // Cliente
            // 
            this.Cliente.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Cliente.DataPropertyName = "Cliente";
            this.Cliente.HeaderText = "Cliente";
            this.Cliente.Name = "Cliente";
            this.Cliente.ReadOnly = true;
            this.Cliente.Width = 135;
            // 
            // clValorTotal
            // 
            this.clValorTotal.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.clValorTotal.DataPropertyName = "TOTAL";
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.clValorTotal.DefaultCellStyle = dataGridViewCellStyle1;
            this.clValorTotal.HeaderText = "Valor";
            this.clValorTotal.Name = "clValorTotal";
            this.clValorTotal.ReadOnly = true;
            this.clValorTotal.Width = 90;
            // 
            // btnCancelar
            // 
            this.btnCancelar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancelar.Location = new System.Drawing.Point(456, 371);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(129, 25);
            this.btnCancelar.TabIndex = 0;
            this.btnCancelar.Text = "Imprimir Nota";
            this.btnCancelar.UseVisualStyleBackColor = true;
            this.btnCancelar.Click += new System.EventHandler(this.btnCancelar_Click);
            // 
            // dataPicker
            // 
            this.dataPicker.CustomFormat = "dd-MM-yyyy";
            this.dataPicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dataPicker.Location = new System.Drawing.Point(54, 14);
            this.dataPicker.Name = "dataPicker";
            this.dataPicker.Size = new System.Drawing.Size(123, 22);
            this.dataPicker.TabIndex = 2;
            this.dataPicker.TextAnterior = null;
            this.dataPicker.ValueChanged += new System.EventHandler(this.dataPicker_ValueChanged);
            this.dataPicker.Validated += new System.EventHandler(this.dataPicker_Validated);
            // 
            // lblData
            // 
            this.lblData.AutoSize = true;
            this.lblData.BackColor = System.Drawing.Color.Transparent;
            this.lblData.Location = new System.Drawing.Point(12, 18);
            this.lblData.Name = "lblData";
            this.lblData.Size = new System.Drawing.Size(36, 14);
            this.lblData.TabIndex = 1;
            this.lblData.Text = "Data";
            // 
            // cmdOrcamento
            // 
            this.cmdOrcamento.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdOrcamento.Location = new System.Drawing.Point(321, 371);
            this.cmdOrcamento.Name = "cmdOrcamento";
            this.cmdOrcamento.Size = new System.Drawing.Size(129, 25);
            this.cmdOrcamento.TabIndex = 5;
            this.cmdOrcamento.TabStop = false;
            this.cmdOrcamento.Text = "Gerar Orçamento";
            this.cmdOrcamento.UseVisualStyleBackColor = true;
            this.cmdOrcamento.Click += new System.EventHandler(this.cmdOrcamento_Click);
            // 
            // ntLabel2
            // 
            this.ntLabel2.AutoSize = true;
            this.ntLabel2.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel2.Location = new System.Drawing.Point(591, 25);
            this.ntLabel2.Name = "ntLabel2";
            this.ntLabel2.Size = new System.Drawing.Size(56, 14);
            this.ntLabel2.TabIndex = 6;
            this.ntLabel2.Text = "Resumo";
            // 
            // richText_CupomPreview
            // 
            this.richText_CupomPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richText_CupomPreview.Location = new System.Drawing.Point(591, 42);
            this.richText_CupomPreview.Name = "richText_CupomPreview";
            this.richText_CupomPreview.ReadOnly = true;
            this.richText_CupomPreview.Size = new System.Drawing.Size(243, 323);
            this.richText_CupomPreview.TabIndex = 7;
            this.richText_CupomPreview.TabStop = false;
            this.richText_CupomPreview.Text = "";
            this.richText_CupomPreview.WordWrap = false;
            // 
            // cmdVisualizar
            // 
            this.cmdVisualizar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdVisualizar.Location = new System.Drawing.Point(12, 371);
            this.cmdVisualizar.Name = "cmdVisualizar";
            this.cmdVisualizar.Size = new System.Drawing.Size(78, 25);
            this.cmdVisualizar.TabIndex = 4;
            this.cmdVisualizar.Text = "Visualizar";
            this.cmdVisualizar.UseVisualStyleBackColor = true;
            this.cmdVisualizar.Click += new System.EventHandler(this.cmdVisualizar_Click);
            // 
            // cmdArquivos
            // 
            this.cmdArquivos.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdArquivos.Location = new System.Drawing.Point(99, 371);
            this.cmdArquivos.Name = "cmdArquivos";
            this.cmdArquivos.Size = new System.Drawing.Size(78, 25);
            this.cmdArquivos.TabIndex = 5;
            this.cmdArquivos.Text = "Arquivos";
            this.cmdArquivos.UseVisualStyleBackColor = true;
            this.cmdArquivos.Click += new System.EventHandler(this.cmdArquivos_Click);
            // 
            // cmdEnviar
            // 
            this.cmdEnviar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdEnviar.Location = new System.Drawing.Point(183, 371);
            this.cmdEnviar.Name = "cmdEnviar";
            this.cmdEnviar.Size = new System.Drawing.Size(78, 25);
            this.cmdEnviar.TabIndex = 8;
            this.cmdEnviar.Text = "Enviar";
            this.cmdEnviar.UseVisualStyleBackColor = true;
            this.cmdEnviar.Click += new System.EventHandler(this.cmdEnviar_Click);
            // 
            // ReimpressaoCupom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(846, 401);
            this.Controls.Add(this.cmdEnviar);
            this.Controls.Add(this.cmdArquivos);
            this.Controls.Add(this.cmdVisualizar);
            this.Controls.Add(this.ntLabel2);
            this.Controls.Add(this.richText_CupomPreview);
            this.Controls.Add(this.cmdOrcamento);
            this.Controls.Add(this.lblData);
            this.Controls.Add(this.dataPicker);
            this.Controls.Add(this.btnCancelar);
            this.Controls.Add(this.ntGrid1);
            this.Name = "ReimpressaoCupom";
            this.ShowInTaskbar = false;
            this.Text = "2ª via do cupom";
            this.Load += new System.EventHandler(this.ReimpressaoCupom_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private NtClass.Controls.ntGrid ntGrid1;
        private NtClass.Controls.ntButton btnCancelar;
        private NtClass.Controls.ntTextDate dataPicker;
        private NtClass.Controls.ntLabel lblData;
        private NtClass.Controls.ntButton cmdOrcamento;
        private System.Windows.Forms.DataGridViewTextBoxColumn clData;
        private System.Windows.Forms.DataGridViewTextBoxColumn clNumSerieSat;
        private System.Windows.Forms.DataGridViewTextBoxColumn Cliente;
        private System.Windows.Forms.DataGridViewTextBoxColumn clValorTotal;
        private NtClass.Controls.ntLabel ntLabel2;
        private System.Windows.Forms.RichTextBox richText_CupomPreview;
        private NtClass.Controls.ntButton cmdVisualizar;
        private NtClass.Controls.ntButton cmdArquivos;
        private NtClass.Controls.ntButton cmdEnviar;
    }
}
