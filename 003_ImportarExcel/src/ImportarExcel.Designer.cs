namespace ImportarExcel
{
    partial class ImportarExcel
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
            this.ntLabel1 = new NtClass.Controls.ntLabel();
            this.txtFileName = new NtClass.Controls.ntText();
            this.cmdSelecionarArquivo = new NtClass.Controls.ntButton();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.ntLabel2 = new NtClass.Controls.ntLabel();
            this.cmbCodigo = new NtClass.Controls.ntComboBox();
            this.txtExemploCodigo = new NtClass.Controls.ntText();
            this.txtExemploDescricao = new NtClass.Controls.ntText();
            this.cmbDescricao = new NtClass.Controls.ntComboBox();
            this.ntLabel3 = new NtClass.Controls.ntLabel();
            this.txtExemploPrecoVenda = new NtClass.Controls.ntText();
            this.cmbPrecoVenda = new NtClass.Controls.ntComboBox();
            this.ntLabel4 = new NtClass.Controls.ntLabel();
            this.txtExemploPrecoCompra = new NtClass.Controls.ntText();
            this.cmbPrecoCompra = new NtClass.Controls.ntComboBox();
            this.ntLabel5 = new NtClass.Controls.ntLabel();
            this.cmdImportar = new NtClass.Controls.ntButton();
            this.lblProgresso = new NtClass.Controls.ntLabel();
            this.txtExemploSegundoCodigo = new NtClass.Controls.ntText();
            this.cmbSegundoCodigo = new NtClass.Controls.ntComboBox();
            this.ntLabel9 = new NtClass.Controls.ntLabel();
            this.txtExemploSiglaUnidade = new NtClass.Controls.ntText();
            this.cmbSiglaUnidade = new NtClass.Controls.ntComboBox();
            this.ntLabel10 = new NtClass.Controls.ntLabel();
            this.txtExemploPrecoAtacado = new NtClass.Controls.ntText();
            this.cmbPrecoAtacado = new NtClass.Controls.ntComboBox();
            this.ntLabel11 = new NtClass.Controls.ntLabel();
            this.txtExemploEstoque = new NtClass.Controls.ntText();
            this.cmbEstoque = new NtClass.Controls.ntComboBox();
            this.ntLabel6 = new NtClass.Controls.ntLabel();
            this.txtExemploEstoqueMinimo = new NtClass.Controls.ntText();
            this.cmbEstoqueMinimo = new NtClass.Controls.ntComboBox();
            this.ntLabel7 = new NtClass.Controls.ntLabel();
            this.txtRegistroInicial = new System.Windows.Forms.NumericUpDown();
            this.ntLabel8 = new NtClass.Controls.ntLabel();
            this.txtExemploNCM = new NtClass.Controls.ntText();
            this.cmbNCM = new NtClass.Controls.ntComboBox();
            this.ntLabel12 = new NtClass.Controls.ntLabel();
            this.txtExemploCEST = new NtClass.Controls.ntText();
            this.cmbCEST = new NtClass.Controls.ntComboBox();
            this.ntLabel13 = new NtClass.Controls.ntLabel();
            this.txtExemploNomeGrupo = new NtClass.Controls.ntText();
            this.cmbNomeGrupo = new NtClass.Controls.ntComboBox();
            this.ntLabel14 = new NtClass.Controls.ntLabel();
            this.ntLabel15 = new NtClass.Controls.ntLabel();
            this.txtExemploCstIcms = new NtClass.Controls.ntText();
            this.cmbCstIcms = new NtClass.Controls.ntComboBox();
            this.ntLabel16 = new NtClass.Controls.ntLabel();
            this.txtExemploAliquotaIcms = new NtClass.Controls.ntText();
            this.cmbAliquotaIcms = new NtClass.Controls.ntComboBox();
            this.ntLabel17 = new NtClass.Controls.ntLabel();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRegistroInicial)).BeginInit();
            this.SuspendLayout();
            // 
            // ntLabel1
            // 
            this.ntLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel1.AutoSize = true;
            this.ntLabel1.BackColor = System.Drawing.Color.PaleGoldenrod;
            this.ntLabel1.Location = new System.Drawing.Point(21, 240);
            this.ntLabel1.Name = "ntLabel1";
            this.ntLabel1.Size = new System.Drawing.Size(59, 14);
            this.ntLabel1.TabIndex = 1;
            this.ntLabel1.Text = "Arquivo:";
            // 
            // txtFileName
            // 
            this.txtFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFileName.Location = new System.Drawing.Point(86, 236);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.ReadOnly = true;
            this.txtFileName.Size = new System.Drawing.Size(462, 22);
            this.txtFileName.TabIndex = 2;
            this.txtFileName.TextAnterior = null;
            // 
            // cmdSelecionarArquivo
            // 
            this.cmdSelecionarArquivo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdSelecionarArquivo.Location = new System.Drawing.Point(554, 235);
            this.cmdSelecionarArquivo.Name = "cmdSelecionarArquivo";
            this.cmdSelecionarArquivo.Size = new System.Drawing.Size(28, 25);
            this.cmdSelecionarArquivo.TabIndex = 3;
            this.cmdSelecionarArquivo.Text = "...";
            this.cmdSelecionarArquivo.UseVisualStyleBackColor = false;
            this.cmdSelecionarArquivo.Click += new System.EventHandler(this.cmdSelecionarArquivo_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(12, 12);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.Size = new System.Drawing.Size(750, 215);
            this.dataGridView1.TabIndex = 50;
            // 
            // ntLabel2
            // 
            this.ntLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel2.AutoSize = true;
            this.ntLabel2.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel2.Location = new System.Drawing.Point(12, 267);
            this.ntLabel2.Name = "ntLabel2";
            this.ntLabel2.Size = new System.Drawing.Size(50, 14);
            this.ntLabel2.TabIndex = 6;
            this.ntLabel2.Text = "Código";
            // 
            // cmbCodigo
            // 
            this.cmbCodigo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbCodigo.FormattingEnabled = true;
            this.cmbCodigo.Location = new System.Drawing.Point(86, 264);
            this.cmbCodigo.Name = "cmbCodigo";
            this.cmbCodigo.Size = new System.Drawing.Size(121, 22);
            this.cmbCodigo.TabIndex = 7;
            this.cmbCodigo.SelectedIndexChanged += new System.EventHandler(this.cmb_SelectedIndexChanged);
            // 
            // txtExemploCodigo
            // 
            this.txtExemploCodigo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtExemploCodigo.Location = new System.Drawing.Point(213, 264);
            this.txtExemploCodigo.Name = "txtExemploCodigo";
            this.txtExemploCodigo.ReadOnly = true;
            this.txtExemploCodigo.Size = new System.Drawing.Size(243, 22);
            this.txtExemploCodigo.TabIndex = 8;
            this.txtExemploCodigo.TextAnterior = null;
            // 
            // txtExemploDescricao
            // 
            this.txtExemploDescricao.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtExemploDescricao.Location = new System.Drawing.Point(213, 320);
            this.txtExemploDescricao.Name = "txtExemploDescricao";
            this.txtExemploDescricao.ReadOnly = true;
            this.txtExemploDescricao.Size = new System.Drawing.Size(549, 22);
            this.txtExemploDescricao.TabIndex = 17;
            this.txtExemploDescricao.TextAnterior = null;
            // 
            // cmbDescricao
            // 
            this.cmbDescricao.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbDescricao.FormattingEnabled = true;
            this.cmbDescricao.Location = new System.Drawing.Point(86, 320);
            this.cmbDescricao.Name = "cmbDescricao";
            this.cmbDescricao.Size = new System.Drawing.Size(121, 22);
            this.cmbDescricao.TabIndex = 16;
            this.cmbDescricao.SelectedIndexChanged += new System.EventHandler(this.cmb_SelectedIndexChanged);
            // 
            // ntLabel3
            // 
            this.ntLabel3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel3.AutoSize = true;
            this.ntLabel3.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel3.Location = new System.Drawing.Point(12, 323);
            this.ntLabel3.Name = "ntLabel3";
            this.ntLabel3.Size = new System.Drawing.Size(64, 14);
            this.ntLabel3.TabIndex = 15;
            this.ntLabel3.Text = "Descrição";
            // 
            // txtExemploPrecoVenda
            // 
            this.txtExemploPrecoVenda.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtExemploPrecoVenda.Location = new System.Drawing.Point(235, 348);
            this.txtExemploPrecoVenda.Name = "txtExemploPrecoVenda";
            this.txtExemploPrecoVenda.ReadOnly = true;
            this.txtExemploPrecoVenda.Size = new System.Drawing.Size(148, 22);
            this.txtExemploPrecoVenda.TabIndex = 20;
            this.txtExemploPrecoVenda.TextAnterior = null;
            // 
            // cmbPrecoVenda
            // 
            this.cmbPrecoVenda.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbPrecoVenda.FormattingEnabled = true;
            this.cmbPrecoVenda.Location = new System.Drawing.Point(108, 348);
            this.cmbPrecoVenda.Name = "cmbPrecoVenda";
            this.cmbPrecoVenda.Size = new System.Drawing.Size(121, 22);
            this.cmbPrecoVenda.TabIndex = 19;
            this.cmbPrecoVenda.SelectedIndexChanged += new System.EventHandler(this.cmb_SelectedIndexChanged);
            // 
            // ntLabel4
            // 
            this.ntLabel4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel4.AutoSize = true;
            this.ntLabel4.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel4.Location = new System.Drawing.Point(12, 351);
            this.ntLabel4.Name = "ntLabel4";
            this.ntLabel4.Size = new System.Drawing.Size(83, 14);
            this.ntLabel4.TabIndex = 18;
            this.ntLabel4.Text = "Preço Venda";
            // 
            // txtExemploPrecoCompra
            // 
            this.txtExemploPrecoCompra.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtExemploPrecoCompra.Location = new System.Drawing.Point(235, 376);
            this.txtExemploPrecoCompra.Name = "txtExemploPrecoCompra";
            this.txtExemploPrecoCompra.ReadOnly = true;
            this.txtExemploPrecoCompra.Size = new System.Drawing.Size(148, 22);
            this.txtExemploPrecoCompra.TabIndex = 26;
            this.txtExemploPrecoCompra.TextAnterior = null;
            // 
            // cmbPrecoCompra
            // 
            this.cmbPrecoCompra.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbPrecoCompra.FormattingEnabled = true;
            this.cmbPrecoCompra.Location = new System.Drawing.Point(108, 376);
            this.cmbPrecoCompra.Name = "cmbPrecoCompra";
            this.cmbPrecoCompra.Size = new System.Drawing.Size(121, 22);
            this.cmbPrecoCompra.TabIndex = 25;
            this.cmbPrecoCompra.SelectedIndexChanged += new System.EventHandler(this.cmb_SelectedIndexChanged);
            // 
            // ntLabel5
            // 
            this.ntLabel5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel5.AutoSize = true;
            this.ntLabel5.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel5.Location = new System.Drawing.Point(12, 379);
            this.ntLabel5.Name = "ntLabel5";
            this.ntLabel5.Size = new System.Drawing.Size(92, 14);
            this.ntLabel5.TabIndex = 24;
            this.ntLabel5.Text = "Preço Compra";
            // 
            // cmdImportar
            // 
            this.cmdImportar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdImportar.Location = new System.Drawing.Point(589, 460);
            this.cmdImportar.Name = "cmdImportar";
            this.cmdImportar.Size = new System.Drawing.Size(173, 77);
            this.cmdImportar.TabIndex = 49;
            this.cmdImportar.Text = "Importar Cadastro de Mercadorias";
            this.cmdImportar.UseVisualStyleBackColor = true;
            this.cmdImportar.Click += new System.EventHandler(this.cmdImportar_Click);
            // 
            // lblProgresso
            // 
            this.lblProgresso.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblProgresso.BackColor = System.Drawing.Color.Transparent;
            this.lblProgresso.Location = new System.Drawing.Point(265, 514);
            this.lblProgresso.Name = "lblProgresso";
            this.lblProgresso.Size = new System.Drawing.Size(313, 23);
            this.lblProgresso.TabIndex = 48;
            this.lblProgresso.Text = "Progresso";
            this.lblProgresso.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtExemploSegundoCodigo
            // 
            this.txtExemploSegundoCodigo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtExemploSegundoCodigo.Location = new System.Drawing.Point(213, 292);
            this.txtExemploSegundoCodigo.Name = "txtExemploSegundoCodigo";
            this.txtExemploSegundoCodigo.ReadOnly = true;
            this.txtExemploSegundoCodigo.Size = new System.Drawing.Size(243, 22);
            this.txtExemploSegundoCodigo.TabIndex = 14;
            this.txtExemploSegundoCodigo.TextAnterior = null;
            // 
            // cmbSegundoCodigo
            // 
            this.cmbSegundoCodigo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbSegundoCodigo.FormattingEnabled = true;
            this.cmbSegundoCodigo.Location = new System.Drawing.Point(86, 292);
            this.cmbSegundoCodigo.Name = "cmbSegundoCodigo";
            this.cmbSegundoCodigo.Size = new System.Drawing.Size(121, 22);
            this.cmbSegundoCodigo.TabIndex = 13;
            this.cmbSegundoCodigo.SelectedIndexChanged += new System.EventHandler(this.cmb_SelectedIndexChanged);
            // 
            // ntLabel9
            // 
            this.ntLabel9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel9.AutoSize = true;
            this.ntLabel9.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel9.Location = new System.Drawing.Point(12, 295);
            this.ntLabel9.Name = "ntLabel9";
            this.ntLabel9.Size = new System.Drawing.Size(68, 14);
            this.ntLabel9.TabIndex = 12;
            this.ntLabel9.Text = "2º Código";
            // 
            // txtExemploSiglaUnidade
            // 
            this.txtExemploSiglaUnidade.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtExemploSiglaUnidade.Location = new System.Drawing.Point(691, 264);
            this.txtExemploSiglaUnidade.Name = "txtExemploSiglaUnidade";
            this.txtExemploSiglaUnidade.ReadOnly = true;
            this.txtExemploSiglaUnidade.Size = new System.Drawing.Size(71, 22);
            this.txtExemploSiglaUnidade.TabIndex = 11;
            this.txtExemploSiglaUnidade.TextAnterior = null;
            // 
            // cmbSiglaUnidade
            // 
            this.cmbSiglaUnidade.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbSiglaUnidade.FormattingEnabled = true;
            this.cmbSiglaUnidade.Location = new System.Drawing.Point(564, 264);
            this.cmbSiglaUnidade.Name = "cmbSiglaUnidade";
            this.cmbSiglaUnidade.Size = new System.Drawing.Size(121, 22);
            this.cmbSiglaUnidade.TabIndex = 10;
            this.cmbSiglaUnidade.SelectedIndexChanged += new System.EventHandler(this.cmb_SelectedIndexChanged);
            // 
            // ntLabel10
            // 
            this.ntLabel10.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel10.AutoSize = true;
            this.ntLabel10.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel10.Location = new System.Drawing.Point(472, 267);
            this.ntLabel10.Name = "ntLabel10";
            this.ntLabel10.Size = new System.Drawing.Size(86, 14);
            this.ntLabel10.TabIndex = 9;
            this.ntLabel10.Text = "Unid. Medida";
            // 
            // txtExemploPrecoAtacado
            // 
            this.txtExemploPrecoAtacado.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtExemploPrecoAtacado.Location = new System.Drawing.Point(614, 348);
            this.txtExemploPrecoAtacado.Name = "txtExemploPrecoAtacado";
            this.txtExemploPrecoAtacado.ReadOnly = true;
            this.txtExemploPrecoAtacado.Size = new System.Drawing.Size(148, 22);
            this.txtExemploPrecoAtacado.TabIndex = 23;
            this.txtExemploPrecoAtacado.TextAnterior = null;
            // 
            // cmbPrecoAtacado
            // 
            this.cmbPrecoAtacado.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbPrecoAtacado.FormattingEnabled = true;
            this.cmbPrecoAtacado.Location = new System.Drawing.Point(487, 348);
            this.cmbPrecoAtacado.Name = "cmbPrecoAtacado";
            this.cmbPrecoAtacado.Size = new System.Drawing.Size(121, 22);
            this.cmbPrecoAtacado.TabIndex = 22;
            this.cmbPrecoAtacado.SelectedIndexChanged += new System.EventHandler(this.cmb_SelectedIndexChanged);
            // 
            // ntLabel11
            // 
            this.ntLabel11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel11.AutoSize = true;
            this.ntLabel11.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel11.Location = new System.Drawing.Point(389, 351);
            this.ntLabel11.Name = "ntLabel11";
            this.ntLabel11.Size = new System.Drawing.Size(96, 14);
            this.ntLabel11.TabIndex = 21;
            this.ntLabel11.Text = "Preço Atacado";
            // 
            // txtExemploEstoque
            // 
            this.txtExemploEstoque.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtExemploEstoque.Location = new System.Drawing.Point(202, 404);
            this.txtExemploEstoque.Name = "txtExemploEstoque";
            this.txtExemploEstoque.ReadOnly = true;
            this.txtExemploEstoque.Size = new System.Drawing.Size(148, 22);
            this.txtExemploEstoque.TabIndex = 29;
            this.txtExemploEstoque.TextAnterior = null;
            // 
            // cmbEstoque
            // 
            this.cmbEstoque.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbEstoque.FormattingEnabled = true;
            this.cmbEstoque.Location = new System.Drawing.Point(75, 404);
            this.cmbEstoque.Name = "cmbEstoque";
            this.cmbEstoque.Size = new System.Drawing.Size(121, 22);
            this.cmbEstoque.TabIndex = 28;
            this.cmbEstoque.SelectedIndexChanged += new System.EventHandler(this.cmb_SelectedIndexChanged);
            // 
            // ntLabel6
            // 
            this.ntLabel6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel6.AutoSize = true;
            this.ntLabel6.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel6.Location = new System.Drawing.Point(12, 407);
            this.ntLabel6.Name = "ntLabel6";
            this.ntLabel6.Size = new System.Drawing.Size(57, 14);
            this.ntLabel6.TabIndex = 27;
            this.ntLabel6.Text = "Estoque";
            // 
            // txtExemploEstoqueMinimo
            // 
            this.txtExemploEstoqueMinimo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtExemploEstoqueMinimo.Location = new System.Drawing.Point(589, 404);
            this.txtExemploEstoqueMinimo.Name = "txtExemploEstoqueMinimo";
            this.txtExemploEstoqueMinimo.ReadOnly = true;
            this.txtExemploEstoqueMinimo.Size = new System.Drawing.Size(148, 22);
            this.txtExemploEstoqueMinimo.TabIndex = 32;
            this.txtExemploEstoqueMinimo.TextAnterior = null;
            // 
            // cmbEstoqueMinimo
            // 
            this.cmbEstoqueMinimo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbEstoqueMinimo.FormattingEnabled = true;
            this.cmbEstoqueMinimo.Location = new System.Drawing.Point(462, 404);
            this.cmbEstoqueMinimo.Name = "cmbEstoqueMinimo";
            this.cmbEstoqueMinimo.Size = new System.Drawing.Size(121, 22);
            this.cmbEstoqueMinimo.TabIndex = 31;
            this.cmbEstoqueMinimo.SelectedIndexChanged += new System.EventHandler(this.cmb_SelectedIndexChanged);
            // 
            // ntLabel7
            // 
            this.ntLabel7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel7.AutoSize = true;
            this.ntLabel7.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel7.Location = new System.Drawing.Point(378, 407);
            this.ntLabel7.Name = "ntLabel7";
            this.ntLabel7.Size = new System.Drawing.Size(78, 14);
            this.ntLabel7.TabIndex = 30;
            this.ntLabel7.Text = "Est. Mínimo";
            // 
            // txtRegistroInicial
            // 
            this.txtRegistroInicial.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRegistroInicial.Location = new System.Drawing.Point(690, 236);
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
            this.txtRegistroInicial.TabIndex = 5;
            this.txtRegistroInicial.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtRegistroInicial.ValueChanged += new System.EventHandler(this.cmb_SelectedIndexChanged);
            // 
            // ntLabel8
            // 
            this.ntLabel8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ntLabel8.AutoSize = true;
            this.ntLabel8.BackColor = System.Drawing.Color.PaleGoldenrod;
            this.ntLabel8.Location = new System.Drawing.Point(588, 240);
            this.ntLabel8.Name = "ntLabel8";
            this.ntLabel8.Size = new System.Drawing.Size(96, 14);
            this.ntLabel8.TabIndex = 4;
            this.ntLabel8.Text = "Iniciar na linha";
            // 
            // txtExemploNCM
            // 
            this.txtExemploNCM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtExemploNCM.Location = new System.Drawing.Point(202, 432);
            this.txtExemploNCM.Name = "txtExemploNCM";
            this.txtExemploNCM.ReadOnly = true;
            this.txtExemploNCM.Size = new System.Drawing.Size(148, 22);
            this.txtExemploNCM.TabIndex = 35;
            this.txtExemploNCM.TextAnterior = null;
            // 
            // cmbNCM
            // 
            this.cmbNCM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbNCM.FormattingEnabled = true;
            this.cmbNCM.Location = new System.Drawing.Point(75, 432);
            this.cmbNCM.Name = "cmbNCM";
            this.cmbNCM.Size = new System.Drawing.Size(121, 22);
            this.cmbNCM.TabIndex = 34;
            this.cmbNCM.SelectedIndexChanged += new System.EventHandler(this.cmb_SelectedIndexChanged);
            // 
            // ntLabel12
            // 
            this.ntLabel12.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel12.AutoSize = true;
            this.ntLabel12.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel12.Location = new System.Drawing.Point(12, 435);
            this.ntLabel12.Name = "ntLabel12";
            this.ntLabel12.Size = new System.Drawing.Size(34, 14);
            this.ntLabel12.TabIndex = 33;
            this.ntLabel12.Text = "NCM";
            // 
            // txtExemploCEST
            // 
            this.txtExemploCEST.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtExemploCEST.Location = new System.Drawing.Point(589, 432);
            this.txtExemploCEST.Name = "txtExemploCEST";
            this.txtExemploCEST.ReadOnly = true;
            this.txtExemploCEST.Size = new System.Drawing.Size(148, 22);
            this.txtExemploCEST.TabIndex = 38;
            this.txtExemploCEST.TextAnterior = null;
            // 
            // cmbCEST
            // 
            this.cmbCEST.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbCEST.FormattingEnabled = true;
            this.cmbCEST.Location = new System.Drawing.Point(462, 432);
            this.cmbCEST.Name = "cmbCEST";
            this.cmbCEST.Size = new System.Drawing.Size(121, 22);
            this.cmbCEST.TabIndex = 37;
            this.cmbCEST.SelectedIndexChanged += new System.EventHandler(this.cmb_SelectedIndexChanged);
            // 
            // ntLabel13
            // 
            this.ntLabel13.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel13.AutoSize = true;
            this.ntLabel13.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel13.Location = new System.Drawing.Point(419, 435);
            this.ntLabel13.Name = "ntLabel13";
            this.ntLabel13.Size = new System.Drawing.Size(37, 14);
            this.ntLabel13.TabIndex = 36;
            this.ntLabel13.Text = "CEST";
            // 
            // txtExemploNomeGrupo
            // 
            this.txtExemploNomeGrupo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtExemploNomeGrupo.Location = new System.Drawing.Point(227, 460);
            this.txtExemploNomeGrupo.Name = "txtExemploNomeGrupo";
            this.txtExemploNomeGrupo.ReadOnly = true;
            this.txtExemploNomeGrupo.Size = new System.Drawing.Size(356, 22);
            this.txtExemploNomeGrupo.TabIndex = 41;
            this.txtExemploNomeGrupo.TextAnterior = null;
            // 
            // cmbNomeGrupo
            // 
            this.cmbNomeGrupo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbNomeGrupo.FormattingEnabled = true;
            this.cmbNomeGrupo.Location = new System.Drawing.Point(100, 460);
            this.cmbNomeGrupo.Name = "cmbNomeGrupo";
            this.cmbNomeGrupo.Size = new System.Drawing.Size(121, 22);
            this.cmbNomeGrupo.TabIndex = 40;
            this.cmbNomeGrupo.SelectedIndexChanged += new System.EventHandler(this.cmb_SelectedIndexChanged);
            // 
            // ntLabel14
            // 
            this.ntLabel14.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel14.AutoSize = true;
            this.ntLabel14.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel14.Location = new System.Drawing.Point(12, 463);
            this.ntLabel14.Name = "ntLabel14";
            this.ntLabel14.Size = new System.Drawing.Size(82, 14);
            this.ntLabel14.TabIndex = 39;
            this.ntLabel14.Text = "Nome Grupo";
            // 
            // ntLabel15
            // 
            this.ntLabel15.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.ntLabel15.BackColor = System.Drawing.Color.PaleGoldenrod;
            this.ntLabel15.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ntLabel15.Location = new System.Drawing.Point(12, 232);
            this.ntLabel15.Name = "ntLabel15";
            this.ntLabel15.Size = new System.Drawing.Size(750, 29);
            this.ntLabel15.TabIndex = 0;
            // 
            // txtExemploCstIcms
            // 
            this.txtExemploCstIcms.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtExemploCstIcms.Location = new System.Drawing.Point(211, 488);
            this.txtExemploCstIcms.Name = "txtExemploCstIcms";
            this.txtExemploCstIcms.ReadOnly = true;
            this.txtExemploCstIcms.Size = new System.Drawing.Size(66, 22);
            this.txtExemploCstIcms.TabIndex = 44;
            this.txtExemploCstIcms.TextAnterior = null;
            // 
            // cmbCstIcms
            // 
            this.cmbCstIcms.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbCstIcms.FormattingEnabled = true;
            this.cmbCstIcms.Location = new System.Drawing.Point(84, 488);
            this.cmbCstIcms.Name = "cmbCstIcms";
            this.cmbCstIcms.Size = new System.Drawing.Size(121, 22);
            this.cmbCstIcms.TabIndex = 43;
            // 
            // ntLabel16
            // 
            this.ntLabel16.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel16.AutoSize = true;
            this.ntLabel16.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel16.Location = new System.Drawing.Point(12, 491);
            this.ntLabel16.Name = "ntLabel16";
            this.ntLabel16.Size = new System.Drawing.Size(66, 14);
            this.ntLabel16.TabIndex = 42;
            this.ntLabel16.Text = "CST ICMS";
            // 
            // txtExemploAliquotaIcms
            // 
            this.txtExemploAliquotaIcms.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtExemploAliquotaIcms.Location = new System.Drawing.Point(487, 488);
            this.txtExemploAliquotaIcms.Name = "txtExemploAliquotaIcms";
            this.txtExemploAliquotaIcms.ReadOnly = true;
            this.txtExemploAliquotaIcms.Size = new System.Drawing.Size(96, 22);
            this.txtExemploAliquotaIcms.TabIndex = 47;
            this.txtExemploAliquotaIcms.TextAnterior = null;
            // 
            // cmbAliquotaIcms
            // 
            this.cmbAliquotaIcms.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbAliquotaIcms.FormattingEnabled = true;
            this.cmbAliquotaIcms.Location = new System.Drawing.Point(360, 488);
            this.cmbAliquotaIcms.Name = "cmbAliquotaIcms";
            this.cmbAliquotaIcms.Size = new System.Drawing.Size(121, 22);
            this.cmbAliquotaIcms.TabIndex = 46;
            // 
            // ntLabel17
            // 
            this.ntLabel17.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel17.AutoSize = true;
            this.ntLabel17.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel17.Location = new System.Drawing.Point(297, 491);
            this.ntLabel17.Name = "ntLabel17";
            this.ntLabel17.Size = new System.Drawing.Size(57, 14);
            this.ntLabel17.TabIndex = 45;
            this.ntLabel17.Text = "% ICMS";
            // 
            // ImportarExcel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(769, 546);
            this.Controls.Add(this.txtExemploAliquotaIcms);
            this.Controls.Add(this.cmbAliquotaIcms);
            this.Controls.Add(this.ntLabel17);
            this.Controls.Add(this.txtExemploCstIcms);
            this.Controls.Add(this.cmbCstIcms);
            this.Controls.Add(this.ntLabel16);
            this.Controls.Add(this.txtExemploNomeGrupo);
            this.Controls.Add(this.cmbNomeGrupo);
            this.Controls.Add(this.ntLabel14);
            this.Controls.Add(this.txtExemploCEST);
            this.Controls.Add(this.cmbCEST);
            this.Controls.Add(this.ntLabel13);
            this.Controls.Add(this.txtExemploNCM);
            this.Controls.Add(this.cmbNCM);
            this.Controls.Add(this.ntLabel12);
            this.Controls.Add(this.ntLabel8);
            this.Controls.Add(this.txtRegistroInicial);
            this.Controls.Add(this.txtExemploEstoqueMinimo);
            this.Controls.Add(this.cmbEstoqueMinimo);
            this.Controls.Add(this.ntLabel7);
            this.Controls.Add(this.txtExemploEstoque);
            this.Controls.Add(this.cmbEstoque);
            this.Controls.Add(this.ntLabel6);
            this.Controls.Add(this.txtExemploPrecoAtacado);
            this.Controls.Add(this.cmbPrecoAtacado);
            this.Controls.Add(this.ntLabel11);
            this.Controls.Add(this.txtExemploSiglaUnidade);
            this.Controls.Add(this.cmbSiglaUnidade);
            this.Controls.Add(this.ntLabel10);
            this.Controls.Add(this.txtExemploSegundoCodigo);
            this.Controls.Add(this.cmbSegundoCodigo);
            this.Controls.Add(this.ntLabel9);
            this.Controls.Add(this.lblProgresso);
            this.Controls.Add(this.cmdImportar);
            this.Controls.Add(this.txtExemploPrecoCompra);
            this.Controls.Add(this.cmbPrecoCompra);
            this.Controls.Add(this.ntLabel5);
            this.Controls.Add(this.txtExemploPrecoVenda);
            this.Controls.Add(this.cmbPrecoVenda);
            this.Controls.Add(this.ntLabel4);
            this.Controls.Add(this.txtExemploDescricao);
            this.Controls.Add(this.cmbDescricao);
            this.Controls.Add(this.ntLabel3);
            this.Controls.Add(this.txtExemploCodigo);
            this.Controls.Add(this.cmbCodigo);
            this.Controls.Add(this.ntLabel2);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.cmdSelecionarArquivo);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.ntLabel1);
            this.Controls.Add(this.ntLabel15);
            this.Name = "ImportarExcel";
            this.SempreEditando = true;
            this.Text = "Importar Cadastro de Mercadorias do Excel";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ImportarExcel_FormClosing);
            this.Load += new System.EventHandler(this.ImportarExcel_Load);
            this.Shown += new System.EventHandler(this.ImportarExcel_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRegistroInicial)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private NtClass.Controls.ntLabel ntLabel1;
        private NtClass.Controls.ntText txtFileName;
        private NtClass.Controls.ntButton cmdSelecionarArquivo;
        private System.Windows.Forms.DataGridView dataGridView1;
        private NtClass.Controls.ntLabel ntLabel2;
        private NtClass.Controls.ntComboBox cmbCodigo;
        private NtClass.Controls.ntText txtExemploCodigo;
        private NtClass.Controls.ntText txtExemploDescricao;
        private NtClass.Controls.ntComboBox cmbDescricao;
        private NtClass.Controls.ntLabel ntLabel3;
        private NtClass.Controls.ntText txtExemploPrecoVenda;
        private NtClass.Controls.ntComboBox cmbPrecoVenda;
        private NtClass.Controls.ntLabel ntLabel4;
        private NtClass.Controls.ntText txtExemploPrecoCompra;
        private NtClass.Controls.ntComboBox cmbPrecoCompra;
        private NtClass.Controls.ntLabel ntLabel5;
        private NtClass.Controls.ntButton cmdImportar;
        private NtClass.Controls.ntLabel lblProgresso;
        private NtClass.Controls.ntText txtExemploSegundoCodigo;
        private NtClass.Controls.ntComboBox cmbSegundoCodigo;
        private NtClass.Controls.ntLabel ntLabel9;
        private NtClass.Controls.ntText txtExemploSiglaUnidade;
        private NtClass.Controls.ntComboBox cmbSiglaUnidade;
        private NtClass.Controls.ntLabel ntLabel10;
        private NtClass.Controls.ntText txtExemploPrecoAtacado;
        private NtClass.Controls.ntComboBox cmbPrecoAtacado;
        private NtClass.Controls.ntLabel ntLabel11;
        private NtClass.Controls.ntText txtExemploEstoque;
        private NtClass.Controls.ntComboBox cmbEstoque;
        private NtClass.Controls.ntLabel ntLabel6;
        private NtClass.Controls.ntText txtExemploEstoqueMinimo;
        private NtClass.Controls.ntComboBox cmbEstoqueMinimo;
        private NtClass.Controls.ntLabel ntLabel7;
        private System.Windows.Forms.NumericUpDown txtRegistroInicial;
        private NtClass.Controls.ntLabel ntLabel8;
        private NtClass.Controls.ntText txtExemploNCM;
        private NtClass.Controls.ntComboBox cmbNCM;
        private NtClass.Controls.ntLabel ntLabel12;
        private NtClass.Controls.ntText txtExemploCEST;
        private NtClass.Controls.ntComboBox cmbCEST;
        private NtClass.Controls.ntLabel ntLabel13;
        private NtClass.Controls.ntText txtExemploNomeGrupo;
        private NtClass.Controls.ntComboBox cmbNomeGrupo;
        private NtClass.Controls.ntLabel ntLabel14;
        private NtClass.Controls.ntLabel ntLabel15;
        private NtClass.Controls.ntText txtExemploCstIcms;
        private NtClass.Controls.ntComboBox cmbCstIcms;
        private NtClass.Controls.ntLabel ntLabel16;
        private NtClass.Controls.ntText txtExemploAliquotaIcms;
        private NtClass.Controls.ntComboBox cmbAliquotaIcms;
        private NtClass.Controls.ntLabel ntLabel17;
    }
}
