namespace ImportarExcel {
    partial class ImportarExcel2 {
        /// <summary>
        /// Variável de designer necessária.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpar os recursos que estão sendo usados.
        /// </summary>
        /// <param name="disposing">true se for necessário descartar os recursos gerenciados; caso contrário, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código gerado pelo Windows Form Designer

        /// <summary>
        /// Método necessário para suporte do Designer - não modifique 
        /// o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent() {
            this.ntGridAmostras = new NtClass.Controls.ntGrid();
            this.lblProgresso = new NtClass.Controls.ntLabel();
            this.ntLabel8 = new NtClass.Controls.ntLabel();
            this.cmdImportar = new NtClass.Controls.ntButton();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.txtRegistroInicial = new System.Windows.Forms.NumericUpDown();
            this.ntLabel1 = new NtClass.Controls.ntLabel();
            this.cmdSelecionarArquivoMercadoria = new NtClass.Controls.ntButton();
            this.txtFileName = new NtClass.Controls.ntText();
            this.ntLabel15 = new NtClass.Controls.ntLabel();
            this.cmbCadastro = new NtClass.Controls.ntComboBox();
            this.ntLabel2 = new NtClass.Controls.ntLabel();
            this.ntLabel3 = new NtClass.Controls.ntLabel();
            this.cmbCampo = new NtClass.Controls.ntComboBox();
            this.ntLabel4 = new NtClass.Controls.ntLabel();
            this.cmbColuna = new NtClass.Controls.ntComboBox();
            this.ntLabel5 = new NtClass.Controls.ntLabel();
            this.txtAmostra = new NtClass.Controls.ntText();
            this.cmbAdicionarCampo = new NtClass.Controls.ntButton();
            this.Campo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Coluna = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Amostra = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.ntGridAmostras)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRegistroInicial)).BeginInit();
            this.SuspendLayout();
            // 
            // ntGridAmostras
            // 
            this.ntGridAmostras.AllowUserToAddRows = false;
            this.ntGridAmostras.AllowUserToDeleteRows = false;
            this.ntGridAmostras.AllowUserToOrderColumns = true;
            this.ntGridAmostras.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ntGridAmostras.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.ntGridAmostras.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.ntGridAmostras.BackgroundColor = System.Drawing.Color.White;
            this.ntGridAmostras.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ntGridAmostras.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Campo,
            this.Coluna,
            this.Amostra});
            this.ntGridAmostras.Location = new System.Drawing.Point(328, 225);
            this.ntGridAmostras.MultiSelect = false;
            this.ntGridAmostras.Name = "ntGridAmostras";
            this.ntGridAmostras.ReadOnly = true;
            this.ntGridAmostras.RowHeadersWidth = 25;
            this.ntGridAmostras.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ntGridAmostras.Size = new System.Drawing.Size(429, 260);
            this.ntGridAmostras.TabIndex = 68;
            this.ntGridAmostras.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ntGridAmostras_CellDoubleClick);
            this.ntGridAmostras.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ntGridAmostras_KeyDown);
            // 
            // lblProgresso
            // 
            this.lblProgresso.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblProgresso.BackColor = System.Drawing.Color.Transparent;
            this.lblProgresso.Location = new System.Drawing.Point(260, 511);
            this.lblProgresso.Name = "lblProgresso";
            this.lblProgresso.Size = new System.Drawing.Size(313, 23);
            this.lblProgresso.TabIndex = 59;
            this.lblProgresso.Text = "Progresso";
            this.lblProgresso.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ntLabel8
            // 
            this.ntLabel8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ntLabel8.AutoSize = true;
            this.ntLabel8.BackColor = System.Drawing.Color.PaleGoldenrod;
            this.ntLabel8.Location = new System.Drawing.Point(583, 199);
            this.ntLabel8.Name = "ntLabel8";
            this.ntLabel8.Size = new System.Drawing.Size(96, 14);
            this.ntLabel8.TabIndex = 65;
            this.ntLabel8.Text = "Iniciar na linha";
            // 
            // cmdImportar
            // 
            this.cmdImportar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdImportar.Location = new System.Drawing.Point(584, 491);
            this.cmdImportar.Name = "cmdImportar";
            this.cmdImportar.Size = new System.Drawing.Size(173, 43);
            this.cmdImportar.TabIndex = 60;
            this.cmdImportar.Text = "Importar Cadastro de Mercadorias";
            this.cmdImportar.UseVisualStyleBackColor = true;
            this.cmdImportar.Click += new System.EventHandler(this.cmdImportar_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(7, 12);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.Size = new System.Drawing.Size(750, 144);
            this.dataGridView1.TabIndex = 67;
            this.dataGridView1.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellClick);
            this.dataGridView1.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_ColumnHeaderMouseClick);
            // 
            // txtRegistroInicial
            // 
            this.txtRegistroInicial.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRegistroInicial.Location = new System.Drawing.Point(685, 195);
            this.txtRegistroInicial.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.txtRegistroInicial.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtRegistroInicial.Name = "txtRegistroInicial";
            this.txtRegistroInicial.Size = new System.Drawing.Size(67, 22);
            this.txtRegistroInicial.TabIndex = 66;
            this.txtRegistroInicial.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtRegistroInicial.ValueChanged += new System.EventHandler(this.txtRegistroInicial_ValueChanged);
            this.txtRegistroInicial.Validated += new System.EventHandler(this.txtRegistroInicial_Validated);
            // 
            // ntLabel1
            // 
            this.ntLabel1.AutoSize = true;
            this.ntLabel1.BackColor = System.Drawing.Color.PaleGoldenrod;
            this.ntLabel1.Location = new System.Drawing.Point(262, 170);
            this.ntLabel1.Name = "ntLabel1";
            this.ntLabel1.Size = new System.Drawing.Size(59, 14);
            this.ntLabel1.TabIndex = 62;
            this.ntLabel1.Text = "Arquivo:";
            // 
            // cmdSelecionarArquivoMercadoria
            // 
            this.cmdSelecionarArquivoMercadoria.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdSelecionarArquivoMercadoria.Location = new System.Drawing.Point(724, 164);
            this.cmdSelecionarArquivoMercadoria.Name = "cmdSelecionarArquivoMercadoria";
            this.cmdSelecionarArquivoMercadoria.Size = new System.Drawing.Size(28, 25);
            this.cmdSelecionarArquivoMercadoria.TabIndex = 64;
            this.cmdSelecionarArquivoMercadoria.Text = "...";
            this.cmdSelecionarArquivoMercadoria.UseVisualStyleBackColor = false;
            this.cmdSelecionarArquivoMercadoria.Click += new System.EventHandler(this.cmdSelecionarArquivoMercadoria_Click);
            // 
            // txtFileName
            // 
            this.txtFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFileName.Location = new System.Drawing.Point(327, 166);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.ReadOnly = true;
            this.txtFileName.Size = new System.Drawing.Size(391, 22);
            this.txtFileName.TabIndex = 63;
            this.txtFileName.TextAnterior = null;
            // 
            // ntLabel15
            // 
            this.ntLabel15.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ntLabel15.BackColor = System.Drawing.Color.PaleGoldenrod;
            this.ntLabel15.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ntLabel15.Location = new System.Drawing.Point(7, 159);
            this.ntLabel15.Name = "ntLabel15";
            this.ntLabel15.Size = new System.Drawing.Size(750, 61);
            this.ntLabel15.TabIndex = 61;
            // 
            // cmbCadastro
            // 
            this.cmbCadastro.FormattingEnabled = true;
            this.cmbCadastro.Items.AddRange(new object[] {
            "Mercadoria",
            "Clientes"});
            this.cmbCadastro.Location = new System.Drawing.Point(86, 167);
            this.cmbCadastro.Name = "cmbCadastro";
            this.cmbCadastro.Size = new System.Drawing.Size(170, 22);
            this.cmbCadastro.TabIndex = 69;
            this.cmbCadastro.SelectedIndexChanged += new System.EventHandler(this.cmbCadastro_SelectedIndexChanged);
            // 
            // ntLabel2
            // 
            this.ntLabel2.AutoSize = true;
            this.ntLabel2.BackColor = System.Drawing.Color.PaleGoldenrod;
            this.ntLabel2.Location = new System.Drawing.Point(16, 170);
            this.ntLabel2.Name = "ntLabel2";
            this.ntLabel2.Size = new System.Drawing.Size(66, 14);
            this.ntLabel2.TabIndex = 70;
            this.ntLabel2.Text = "Cadastro:";
            // 
            // ntLabel3
            // 
            this.ntLabel3.AutoSize = true;
            this.ntLabel3.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel3.Location = new System.Drawing.Point(16, 302);
            this.ntLabel3.Name = "ntLabel3";
            this.ntLabel3.Size = new System.Drawing.Size(53, 14);
            this.ntLabel3.TabIndex = 72;
            this.ntLabel3.Text = "Campo:";
            // 
            // cmbCampo
            // 
            this.cmbCampo.FormattingEnabled = true;
            this.cmbCampo.Location = new System.Drawing.Point(86, 299);
            this.cmbCampo.Name = "cmbCampo";
            this.cmbCampo.Size = new System.Drawing.Size(170, 22);
            this.cmbCampo.TabIndex = 71;
            // 
            // ntLabel4
            // 
            this.ntLabel4.AutoSize = true;
            this.ntLabel4.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel4.Location = new System.Drawing.Point(16, 330);
            this.ntLabel4.Name = "ntLabel4";
            this.ntLabel4.Size = new System.Drawing.Size(53, 14);
            this.ntLabel4.TabIndex = 74;
            this.ntLabel4.Text = "Coluna:";
            // 
            // cmbColuna
            // 
            this.cmbColuna.FormattingEnabled = true;
            this.cmbColuna.Location = new System.Drawing.Point(86, 327);
            this.cmbColuna.Name = "cmbColuna";
            this.cmbColuna.Size = new System.Drawing.Size(170, 22);
            this.cmbColuna.TabIndex = 73;
            this.cmbColuna.SelectedIndexChanged += new System.EventHandler(this.cmbColuna_SelectedIndexChanged);
            // 
            // ntLabel5
            // 
            this.ntLabel5.AutoSize = true;
            this.ntLabel5.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel5.Location = new System.Drawing.Point(16, 359);
            this.ntLabel5.Name = "ntLabel5";
            this.ntLabel5.Size = new System.Drawing.Size(59, 14);
            this.ntLabel5.TabIndex = 75;
            this.ntLabel5.Text = "Amostra";
            // 
            // txtAmostra
            // 
            this.txtAmostra.Location = new System.Drawing.Point(19, 376);
            this.txtAmostra.Name = "txtAmostra";
            this.txtAmostra.ReadOnly = true;
            this.txtAmostra.Size = new System.Drawing.Size(303, 22);
            this.txtAmostra.TabIndex = 76;
            this.txtAmostra.TextAnterior = null;
            // 
            // cmbAdicionarCampo
            // 
            this.cmbAdicionarCampo.Location = new System.Drawing.Point(215, 404);
            this.cmbAdicionarCampo.Name = "cmbAdicionarCampo";
            this.cmbAdicionarCampo.Size = new System.Drawing.Size(107, 25);
            this.cmbAdicionarCampo.TabIndex = 77;
            this.cmbAdicionarCampo.Text = "Adicionar";
            this.cmbAdicionarCampo.UseVisualStyleBackColor = true;
            this.cmbAdicionarCampo.Click += new System.EventHandler(this.cmbAdicionarCampo_Click);
            // 
            // Campo
            // 
            this.Campo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Campo.DataPropertyName = "NomeCampo";
            this.Campo.HeaderText = "Campo";
            this.Campo.Name = "Campo";
            this.Campo.ReadOnly = true;
            // 
            // Coluna
            // 
            this.Coluna.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Coluna.DataPropertyName = "Coluna";
            this.Coluna.HeaderText = "Coluna";
            this.Coluna.Name = "Coluna";
            this.Coluna.ReadOnly = true;
            this.Coluna.Width = 65;
            // 
            // Amostra
            // 
            this.Amostra.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Amostra.DataPropertyName = "Amostra";
            this.Amostra.HeaderText = "Amostra";
            this.Amostra.Name = "Amostra";
            this.Amostra.ReadOnly = true;
            // 
            // ImportarExcel2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(769, 546);
            this.Controls.Add(this.cmbAdicionarCampo);
            this.Controls.Add(this.txtAmostra);
            this.Controls.Add(this.ntLabel5);
            this.Controls.Add(this.ntLabel4);
            this.Controls.Add(this.cmbColuna);
            this.Controls.Add(this.ntLabel3);
            this.Controls.Add(this.cmbCampo);
            this.Controls.Add(this.ntLabel2);
            this.Controls.Add(this.cmbCadastro);
            this.Controls.Add(this.ntGridAmostras);
            this.Controls.Add(this.lblProgresso);
            this.Controls.Add(this.ntLabel8);
            this.Controls.Add(this.cmdImportar);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.txtRegistroInicial);
            this.Controls.Add(this.ntLabel1);
            this.Controls.Add(this.cmdSelecionarArquivoMercadoria);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.ntLabel15);
            this.EnterProximoCampo = true;
            this.MinimumSize = new System.Drawing.Size(678, 474);
            this.Name = "ImportarExcel2";
            this.SempreEditando = true;
            this.Text = "Importar Cadastros";
            this.Load += new System.EventHandler(this.ImportarExcel2_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ntGridAmostras)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRegistroInicial)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private NtClass.Controls.ntGrid ntGridAmostras;
        private NtClass.Controls.ntLabel lblProgresso;
        private NtClass.Controls.ntLabel ntLabel8;
        private NtClass.Controls.ntButton cmdImportar;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.NumericUpDown txtRegistroInicial;
        private NtClass.Controls.ntLabel ntLabel1;
        private NtClass.Controls.ntButton cmdSelecionarArquivoMercadoria;
        private NtClass.Controls.ntText txtFileName;
        private NtClass.Controls.ntLabel ntLabel15;
        private NtClass.Controls.ntComboBox cmbCadastro;
        private NtClass.Controls.ntLabel ntLabel2;
        private NtClass.Controls.ntLabel ntLabel3;
        private NtClass.Controls.ntComboBox cmbCampo;
        private NtClass.Controls.ntLabel ntLabel4;
        private NtClass.Controls.ntComboBox cmbColuna;
        private NtClass.Controls.ntLabel ntLabel5;
        private NtClass.Controls.ntText txtAmostra;
        private NtClass.Controls.ntButton cmbAdicionarCampo;
        private System.Windows.Forms.DataGridViewTextBoxColumn Campo;
        private System.Windows.Forms.DataGridViewTextBoxColumn Coluna;
        private System.Windows.Forms.DataGridViewTextBoxColumn Amostra;
    }
}
