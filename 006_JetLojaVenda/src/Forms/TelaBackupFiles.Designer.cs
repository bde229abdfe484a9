namespace JetLojaVenda.Forms
{
    partial class TelaBackupFiles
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmdPastaDestino = new NtClass.Controls.ntButton();
            this.chkCriarSubPastas = new NtClass.Controls.ntCheckBox();
            this.btnBackup = new NtClass.Controls.ntButton();
            this.btnAddFolder = new NtClass.Controls.ntButton();
            this.chkZipado = new NtClass.Controls.ntCheckBox();
            this.txtDestino = new NtClass.Controls.ntText();
            this.ntLabel2 = new NtClass.Controls.ntLabel();
            this.ntLabel1 = new NtClass.Controls.ntLabel();
            this.grdOrigem = new NtClass.Controls.ntGrid();
            this.ntLabel3 = new NtClass.Controls.ntLabel();
            this.txtEmails = new NtClass.Controls.ntText();
            this.ntLabel4 = new NtClass.Controls.ntLabel();
            this.cmbModoAutomatico = new System.Windows.Forms.ComboBox();
            this.ntLabel5 = new NtClass.Controls.ntLabel();
            this.txtDataInicio = new NtClass.Controls.ntTextDate();
            this.ntLabel6 = new NtClass.Controls.ntLabel();
            this.txtDataFinal = new NtClass.Controls.ntTextDate();
            this.ntFrame1 = new NtClass.Controls.ntFrame();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.nudQtdMeses_ArquivoMorto = new System.Windows.Forms.NumericUpDown();
            this.ntLabel12 = new NtClass.Controls.ntLabel();
            this.ntLabel11 = new NtClass.Controls.ntLabel();
            this.cmdUndoConfiguracao = new NtClass.Controls.ntButton();
            this.cmdSaveConfiguracao = new NtClass.Controls.ntButton();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.ntLabel10 = new NtClass.Controls.ntLabel();
            this.txtPdcUltimaSincronizacao = new NtClass.Controls.ntTextDateTime();
            this.chkReenviar = new NtClass.Controls.ntCheckBox();
            this.txtPDC_Status = new NtClass.Controls.ntText();
            this.ntLabel9 = new NtClass.Controls.ntLabel();
            this.txtPdcEndpointURL = new NtClass.Controls.ntText();
            this.ntLabel8 = new NtClass.Controls.ntLabel();
            this.txtPdcSenha = new NtClass.Controls.ntText();
            this.ntLabel7 = new NtClass.Controls.ntLabel();
            this.txtPdcUsuario = new NtClass.Controls.ntText();
            this.cmdPlataformaDC = new NtClass.Controls.ntButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmdCancelaPDC = new NtClass.Controls.ntButton();
            ((System.ComponentModel.ISupportInitialize)(this.grdOrigem)).BeginInit();
            this.ntFrame1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudQtdMeses_ArquivoMorto)).BeginInit();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdPastaDestino
            // 
            this.cmdPastaDestino.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdPastaDestino.Location = new System.Drawing.Point(6, 212);
            this.cmdPastaDestino.Name = "cmdPastaDestino";
            this.cmdPastaDestino.Size = new System.Drawing.Size(28, 25);
            this.cmdPastaDestino.TabIndex = 6;
            this.cmdPastaDestino.Text = "...";
            this.cmdPastaDestino.UseVisualStyleBackColor = true;
            this.cmdPastaDestino.Click += new System.EventHandler(this.cmdPastaDestino_Click);
            // 
            // chkCriarSubPastas
            // 
            this.chkCriarSubPastas.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkCriarSubPastas.AutoSize = true;
            this.chkCriarSubPastas.Location = new System.Drawing.Point(293, 193);
            this.chkCriarSubPastas.Name = "chkCriarSubPastas";
            this.chkCriarSubPastas.Size = new System.Drawing.Size(122, 18);
            this.chkCriarSubPastas.TabIndex = 9;
            this.chkCriarSubPastas.Text = "Criar SubPastas";
            this.chkCriarSubPastas.UseVisualStyleBackColor = true;
            // 
            // btnBackup
            // 
            this.btnBackup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBackup.Location = new System.Drawing.Point(459, 307);
            this.btnBackup.Name = "btnBackup";
            this.btnBackup.Size = new System.Drawing.Size(77, 25);
            this.btnBackup.TabIndex = 17;
            this.btnBackup.Text = "Backup";
            this.btnBackup.UseVisualStyleBackColor = true;
            this.btnBackup.Click += new System.EventHandler(this.btnBackup_Click);
            // 
            // btnAddFolder
            // 
            this.btnAddFolder.Location = new System.Drawing.Point(125, 8);
            this.btnAddFolder.Name = "btnAddFolder";
            this.btnAddFolder.Size = new System.Drawing.Size(25, 25);
            this.btnAddFolder.TabIndex = 1;
            this.btnAddFolder.Text = "+";
            this.btnAddFolder.UseVisualStyleBackColor = true;
            this.btnAddFolder.Click += new System.EventHandler(this.btnAddFolder_Click);
            // 
            // chkZipado
            // 
            this.chkZipado.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkZipado.AutoSize = true;
            this.chkZipado.Location = new System.Drawing.Point(195, 193);
            this.chkZipado.Name = "chkZipado";
            this.chkZipado.Size = new System.Drawing.Size(56, 18);
            this.chkZipado.TabIndex = 8;
            this.chkZipado.Text = "Zipar";
            this.chkZipado.UseVisualStyleBackColor = true;
            // 
            // txtDestino
            // 
            this.txtDestino.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDestino.Location = new System.Drawing.Point(40, 214);
            this.txtDestino.Name = "txtDestino";
            this.txtDestino.Size = new System.Drawing.Size(496, 22);
            this.txtDestino.TabIndex = 7;
            this.txtDestino.TextAnterior = null;
            // 
            // ntLabel2
            // 
            this.ntLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel2.AutoSize = true;
            this.ntLabel2.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel2.Location = new System.Drawing.Point(6, 197);
            this.ntLabel2.Name = "ntLabel2";
            this.ntLabel2.Size = new System.Drawing.Size(111, 14);
            this.ntLabel2.TabIndex = 5;
            this.ntLabel2.Text = "Pasta de Destino";
            // 
            // ntLabel1
            // 
            this.ntLabel1.AutoSize = true;
            this.ntLabel1.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel1.Location = new System.Drawing.Point(3, 13);
            this.ntLabel1.Name = "ntLabel1";
            this.ntLabel1.Size = new System.Drawing.Size(113, 14);
            this.ntLabel1.TabIndex = 0;
            this.ntLabel1.Text = "Pastas de Origem";
            // 
            // grdOrigem
            // 
            this.grdOrigem.AllowUserToAddRows = false;
            this.grdOrigem.AllowUserToDeleteRows = false;
            this.grdOrigem.AllowUserToOrderColumns = true;
            this.grdOrigem.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdOrigem.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.grdOrigem.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.grdOrigem.BackgroundColor = System.Drawing.Color.White;
            this.grdOrigem.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdOrigem.Location = new System.Drawing.Point(6, 36);
            this.grdOrigem.MultiSelect = false;
            this.grdOrigem.Name = "grdOrigem";
            this.grdOrigem.ReadOnly = true;
            this.grdOrigem.RowHeadersWidth = 25;
            this.grdOrigem.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdOrigem.Size = new System.Drawing.Size(530, 153);
            this.grdOrigem.TabIndex = 4;
            this.grdOrigem.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grdOrigem_KeyDown);
            // 
            // ntLabel3
            // 
            this.ntLabel3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel3.AutoSize = true;
            this.ntLabel3.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel3.Location = new System.Drawing.Point(3, 246);
            this.ntLabel3.Name = "ntLabel3";
            this.ntLabel3.Size = new System.Drawing.Size(47, 14);
            this.ntLabel3.TabIndex = 10;
            this.ntLabel3.Text = "e-mail:";
            // 
            // txtEmails
            // 
            this.txtEmails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEmails.Location = new System.Drawing.Point(56, 242);
            this.txtEmails.Name = "txtEmails";
            this.txtEmails.Size = new System.Drawing.Size(480, 22);
            this.txtEmails.TabIndex = 11;
            this.txtEmails.TextAnterior = null;
            // 
            // ntLabel4
            // 
            this.ntLabel4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ntLabel4.AutoSize = true;
            this.ntLabel4.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel4.Location = new System.Drawing.Point(369, 13);
            this.ntLabel4.Name = "ntLabel4";
            this.ntLabel4.Size = new System.Drawing.Size(75, 14);
            this.ntLabel4.TabIndex = 2;
            this.ntLabel4.Text = "Ocorrencia:";
            // 
            // cmbModoAutomatico
            // 
            this.cmbModoAutomatico.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbModoAutomatico.FormattingEnabled = true;
            this.cmbModoAutomatico.Location = new System.Drawing.Point(450, 10);
            this.cmbModoAutomatico.Name = "cmbModoAutomatico";
            this.cmbModoAutomatico.Size = new System.Drawing.Size(86, 22);
            this.cmbModoAutomatico.TabIndex = 3;
            // 
            // ntLabel5
            // 
            this.ntLabel5.AutoSize = true;
            this.ntLabel5.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel5.Location = new System.Drawing.Point(8, 14);
            this.ntLabel5.Name = "ntLabel5";
            this.ntLabel5.Size = new System.Drawing.Size(58, 14);
            this.ntLabel5.TabIndex = 13;
            this.ntLabel5.Text = "Período:";
            // 
            // txtDataInicio
            // 
            this.txtDataInicio.CustomFormat = "dd-MM-yyyy";
            this.txtDataInicio.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.txtDataInicio.Location = new System.Drawing.Point(72, 8);
            this.txtDataInicio.Name = "txtDataInicio";
            this.txtDataInicio.Size = new System.Drawing.Size(116, 22);
            this.txtDataInicio.TabIndex = 14;
            this.txtDataInicio.TextAnterior = null;
            this.txtDataInicio.ValueChanged += new System.EventHandler(this.txtDataInicio_ValueChanged);
            // 
            // ntLabel6
            // 
            this.ntLabel6.AutoSize = true;
            this.ntLabel6.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel6.Location = new System.Drawing.Point(194, 14);
            this.ntLabel6.Name = "ntLabel6";
            this.ntLabel6.Size = new System.Drawing.Size(27, 14);
            this.ntLabel6.TabIndex = 15;
            this.ntLabel6.Text = "até";
            // 
            // txtDataFinal
            // 
            this.txtDataFinal.CustomFormat = "dd-MM-yyyy";
            this.txtDataFinal.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.txtDataFinal.Location = new System.Drawing.Point(227, 8);
            this.txtDataFinal.Name = "txtDataFinal";
            this.txtDataFinal.Size = new System.Drawing.Size(116, 22);
            this.txtDataFinal.TabIndex = 16;
            this.txtDataFinal.TextAnterior = null;
            this.txtDataFinal.ValueChanged += new System.EventHandler(this.txtDataFinal_ValueChanged);
            // 
            // ntFrame1
            // 
            this.ntFrame1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ntFrame1.Controls.Add(this.tabPage1);
            this.ntFrame1.Controls.Add(this.tabPage2);
            this.ntFrame1.Location = new System.Drawing.Point(11, 41);
            this.ntFrame1.Name = "ntFrame1";
            this.ntFrame1.SelectedIndex = 0;
            this.ntFrame1.Size = new System.Drawing.Size(556, 365);
            this.ntFrame1.TabIndex = 17;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.nudQtdMeses_ArquivoMorto);
            this.tabPage1.Controls.Add(this.ntLabel12);
            this.tabPage1.Controls.Add(this.ntLabel11);
            this.tabPage1.Controls.Add(this.cmdUndoConfiguracao);
            this.tabPage1.Controls.Add(this.cmdSaveConfiguracao);
            this.tabPage1.Controls.Add(this.grdOrigem);
            this.tabPage1.Controls.Add(this.ntLabel1);
            this.tabPage1.Controls.Add(this.btnAddFolder);
            this.tabPage1.Controls.Add(this.ntLabel4);
            this.tabPage1.Controls.Add(this.cmbModoAutomatico);
            this.tabPage1.Controls.Add(this.btnBackup);
            this.tabPage1.Controls.Add(this.txtEmails);
            this.tabPage1.Controls.Add(this.ntLabel3);
            this.tabPage1.Controls.Add(this.ntLabel2);
            this.tabPage1.Controls.Add(this.txtDestino);
            this.tabPage1.Controls.Add(this.cmdPastaDestino);
            this.tabPage1.Controls.Add(this.chkZipado);
            this.tabPage1.Controls.Add(this.chkCriarSubPastas);
            this.tabPage1.Location = new System.Drawing.Point(4, 23);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(548, 338);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Arquivo e e-mail";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // nudQtdMeses_ArquivoMorto
            // 
            this.nudQtdMeses_ArquivoMorto.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.nudQtdMeses_ArquivoMorto.Location = new System.Drawing.Point(212, 270);
            this.nudQtdMeses_ArquivoMorto.Name = "nudQtdMeses_ArquivoMorto";
            this.nudQtdMeses_ArquivoMorto.Size = new System.Drawing.Size(50, 22);
            this.nudQtdMeses_ArquivoMorto.TabIndex = 13;
            this.nudQtdMeses_ArquivoMorto.TabStop = false;
            this.toolTip1.SetToolTip(this.nudQtdMeses_ArquivoMorto, "Manter muitos arquivos na pasta, deixa o processo de seleção muito lento. \r\nOs arquivos NÃO serão apagados, apenas movidos para a pasta ArquivoMorto");
            // 
            // ntLabel12
            // 
            this.ntLabel12.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel12.AutoSize = true;
            this.ntLabel12.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel12.Location = new System.Drawing.Point(268, 274);
            this.ntLabel12.Name = "ntLabel12";
            this.ntLabel12.Size = new System.Drawing.Size(44, 14);
            this.ntLabel12.TabIndex = 14;
            this.ntLabel12.Text = "meses";
            // 
            // ntLabel11
            // 
            this.ntLabel11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel11.AutoSize = true;
            this.ntLabel11.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel11.Location = new System.Drawing.Point(3, 274);
            this.ntLabel11.Name = "ntLabel11";
            this.ntLabel11.Size = new System.Drawing.Size(203, 14);
            this.ntLabel11.TabIndex = 12;
            this.ntLabel11.Text = "Mover para Arquivo Morto após";
            // 
            // cmdUndoConfiguracao
            // 
            this.cmdUndoConfiguracao.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdUndoConfiguracao.Image = global::JetLojaVenda.Properties.Resources.UNDO;
            this.cmdUndoConfiguracao.Location = new System.Drawing.Point(37, 307);
            this.cmdUndoConfiguracao.Name = "cmdUndoConfiguracao";
            this.cmdUndoConfiguracao.Size = new System.Drawing.Size(25, 25);
            this.cmdUndoConfiguracao.TabIndex = 16;
            this.cmdUndoConfiguracao.TabStop = false;
            this.toolTip1.SetToolTip(this.cmdUndoConfiguracao, "Cancelar alterações na configuração");
            this.cmdUndoConfiguracao.UseVisualStyleBackColor = true;
            this.cmdUndoConfiguracao.Click += new System.EventHandler(this.cmdUndoConfiguracao_Click);
            // 
            // cmdSaveConfiguracao
            // 
            this.cmdSaveConfiguracao.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdSaveConfiguracao.Image = global::JetLojaVenda.Properties.Resources.SAVE;
            this.cmdSaveConfiguracao.Location = new System.Drawing.Point(6, 307);
            this.cmdSaveConfiguracao.Name = "cmdSaveConfiguracao";
            this.cmdSaveConfiguracao.Size = new System.Drawing.Size(25, 25);
            this.cmdSaveConfiguracao.TabIndex = 15;
            this.cmdSaveConfiguracao.TabStop = false;
            this.toolTip1.SetToolTip(this.cmdSaveConfiguracao, "Salvar configurações");
            this.cmdSaveConfiguracao.UseVisualStyleBackColor = true;
            this.cmdSaveConfiguracao.Click += new System.EventHandler(this.cmdSaveConfiguracao_Click);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.cmdCancelaPDC);
            this.tabPage2.Controls.Add(this.ntLabel10);
            this.tabPage2.Controls.Add(this.txtPdcUltimaSincronizacao);
            this.tabPage2.Controls.Add(this.chkReenviar);
            this.tabPage2.Controls.Add(this.txtPDC_Status);
            this.tabPage2.Controls.Add(this.ntLabel9);
            this.tabPage2.Controls.Add(this.txtPdcEndpointURL);
            this.tabPage2.Controls.Add(this.ntLabel8);
            this.tabPage2.Controls.Add(this.txtPdcSenha);
            this.tabPage2.Controls.Add(this.ntLabel7);
            this.tabPage2.Controls.Add(this.txtPdcUsuario);
            this.tabPage2.Controls.Add(this.cmdPlataformaDC);
            this.tabPage2.Location = new System.Drawing.Point(4, 23);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(548, 338);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Central do Contador";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // ntLabel10
            // 
            this.ntLabel10.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ntLabel10.AutoSize = true;
            this.ntLabel10.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel10.Location = new System.Drawing.Point(7, 270);
            this.ntLabel10.Name = "ntLabel10";
            this.ntLabel10.Size = new System.Drawing.Size(134, 14);
            this.ntLabel10.TabIndex = 10;
            this.ntLabel10.Text = "Última sincronização:";
            // 
            // txtPdcUltimaSincronizacao
            // 
            this.txtPdcUltimaSincronizacao.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtPdcUltimaSincronizacao.CustomFormat = "dd-MM-yyyy HH:mm:ss";
            this.txtPdcUltimaSincronizacao.Enabled = false;
            this.txtPdcUltimaSincronizacao.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.txtPdcUltimaSincronizacao.Location = new System.Drawing.Point(147, 266);
            this.txtPdcUltimaSincronizacao.Name = "txtPdcUltimaSincronizacao";
            this.txtPdcUltimaSincronizacao.Size = new System.Drawing.Size(200, 22);
            this.txtPdcUltimaSincronizacao.TabIndex = 9;
            this.txtPdcUltimaSincronizacao.TextAnterior = null;
            // 
            // chkReenviar
            // 
            this.chkReenviar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.chkReenviar.AutoSize = true;
            this.chkReenviar.Location = new System.Drawing.Point(411, 199);
            this.chkReenviar.Name = "chkReenviar";
            this.chkReenviar.Size = new System.Drawing.Size(75, 18);
            this.chkReenviar.TabIndex = 8;
            this.chkReenviar.TabStop = false;
            this.chkReenviar.Text = "reenviar";
            this.chkReenviar.UseVisualStyleBackColor = true;
            // 
            // txtPDC_Status
            // 
            this.txtPDC_Status.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPDC_Status.Location = new System.Drawing.Point(9, 90);
            this.txtPDC_Status.Multiline = true;
            this.txtPDC_Status.Name = "txtPDC_Status";
            this.txtPDC_Status.ReadOnly = true;
            this.txtPDC_Status.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtPDC_Status.Size = new System.Drawing.Size(374, 170);
            this.txtPDC_Status.TabIndex = 7;
            this.txtPDC_Status.TextAnterior = null;
            // 
            // ntLabel9
            // 
            this.ntLabel9.AutoSize = true;
            this.ntLabel9.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel9.Location = new System.Drawing.Point(6, 65);
            this.ntLabel9.Name = "ntLabel9";
            this.ntLabel9.Size = new System.Drawing.Size(59, 14);
            this.ntLabel9.TabIndex = 6;
            this.ntLabel9.Text = "URL......:";
            // 
            // txtPdcEndpointURL
            // 
            this.txtPdcEndpointURL.Location = new System.Drawing.Point(68, 62);
            this.txtPdcEndpointURL.Name = "txtPdcEndpointURL";
            this.txtPdcEndpointURL.Size = new System.Drawing.Size(284, 22);
            this.txtPdcEndpointURL.TabIndex = 5;
            this.txtPdcEndpointURL.TabStop = false;
            this.txtPdcEndpointURL.TextAnterior = null;
            // 
            // ntLabel8
            // 
            this.ntLabel8.AutoSize = true;
            this.ntLabel8.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel8.Location = new System.Drawing.Point(6, 37);
            this.ntLabel8.Name = "ntLabel8";
            this.ntLabel8.Size = new System.Drawing.Size(57, 14);
            this.ntLabel8.TabIndex = 4;
            this.ntLabel8.Text = "Senha..:";
            // 
            // txtPdcSenha
            // 
            this.txtPdcSenha.Location = new System.Drawing.Point(68, 34);
            this.txtPdcSenha.Name = "txtPdcSenha";
            this.txtPdcSenha.PasswordChar = '*';
            this.txtPdcSenha.Size = new System.Drawing.Size(138, 22);
            this.txtPdcSenha.TabIndex = 3;
            this.txtPdcSenha.TabStop = false;
            this.txtPdcSenha.TextAnterior = null;
            // 
            // ntLabel7
            // 
            this.ntLabel7.AutoSize = true;
            this.ntLabel7.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel7.Location = new System.Drawing.Point(6, 9);
            this.ntLabel7.Name = "ntLabel7";
            this.ntLabel7.Size = new System.Drawing.Size(56, 14);
            this.ntLabel7.TabIndex = 2;
            this.ntLabel7.Text = "Usuário:";
            // 
            // txtPdcUsuario
            // 
            this.txtPdcUsuario.Location = new System.Drawing.Point(68, 6);
            this.txtPdcUsuario.Name = "txtPdcUsuario";
            this.txtPdcUsuario.Size = new System.Drawing.Size(315, 22);
            this.txtPdcUsuario.TabIndex = 1;
            this.txtPdcUsuario.TabStop = false;
            this.txtPdcUsuario.TextAnterior = null;
            // 
            // cmdPlataformaDC
            // 
            this.cmdPlataformaDC.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdPlataformaDC.Location = new System.Drawing.Point(411, 251);
            this.cmdPlataformaDC.Name = "cmdPlataformaDC";
            this.cmdPlataformaDC.Size = new System.Drawing.Size(115, 37);
            this.cmdPlataformaDC.TabIndex = 0;
            this.cmdPlataformaDC.Text = "Sincronização Manual";
            this.cmdPlataformaDC.UseVisualStyleBackColor = true;
            this.cmdPlataformaDC.Click += new System.EventHandler(this.cmdPlataformaDC_Click);
            // 
            // cmdCancelaPDC
            // 
            this.cmdCancelaPDC.Location = new System.Drawing.Point(358, 60);
            this.cmdCancelaPDC.Name = "cmdCancelaPDC";
            this.cmdCancelaPDC.Size = new System.Drawing.Size(25, 25);
            this.cmdCancelaPDC.TabIndex = 11;
            this.cmdCancelaPDC.Text = "X";
            this.cmdCancelaPDC.UseVisualStyleBackColor = true;
            this.cmdCancelaPDC.Click += new System.EventHandler(this.cmdCancelaPDC_Click);
            // 
            // TelaBackupFiles
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(576, 418);
            this.Controls.Add(this.ntFrame1);
            this.Controls.Add(this.txtDataFinal);
            this.Controls.Add(this.ntLabel6);
            this.Controls.Add(this.txtDataInicio);
            this.Controls.Add(this.ntLabel5);
            this.MinimumSize = new System.Drawing.Size(592, 426);
            this.Name = "TelaBackupFiles";
            this.SempreEditando = true;
            this.Text = "Coletor de Arquivos Fiscais";
            this.Load += new System.EventHandler(this.TelaBackup_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdOrigem)).EndInit();
            this.ntFrame1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudQtdMeses_ArquivoMorto)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private NtClass.Controls.ntButton cmdPastaDestino;
        private NtClass.Controls.ntCheckBox chkCriarSubPastas;
        private NtClass.Controls.ntButton btnBackup;
        private NtClass.Controls.ntButton btnAddFolder;
        private NtClass.Controls.ntCheckBox chkZipado;
        private NtClass.Controls.ntText txtDestino;
        private NtClass.Controls.ntLabel ntLabel2;
        private NtClass.Controls.ntLabel ntLabel1;
        private NtClass.Controls.ntGrid grdOrigem;
        private NtClass.Controls.ntLabel ntLabel3;
        private NtClass.Controls.ntText txtEmails;
        private NtClass.Controls.ntLabel ntLabel4;
        private System.Windows.Forms.ComboBox cmbModoAutomatico;
        private NtClass.Controls.ntLabel ntLabel5;
        private NtClass.Controls.ntTextDate txtDataInicio;
        private NtClass.Controls.ntLabel ntLabel6;
        private NtClass.Controls.ntTextDate txtDataFinal;
        private NtClass.Controls.ntFrame ntFrame1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private NtClass.Controls.ntButton cmdPlataformaDC;
        private NtClass.Controls.ntLabel ntLabel9;
        private NtClass.Controls.ntText txtPdcEndpointURL;
        private NtClass.Controls.ntLabel ntLabel8;
        private NtClass.Controls.ntText txtPdcSenha;
        private NtClass.Controls.ntLabel ntLabel7;
        private NtClass.Controls.ntText txtPdcUsuario;
        private NtClass.Controls.ntText txtPDC_Status;
        private NtClass.Controls.ntCheckBox chkReenviar;
        private NtClass.Controls.ntLabel ntLabel10;
        private NtClass.Controls.ntTextDateTime txtPdcUltimaSincronizacao;
        private NtClass.Controls.ntButton cmdSaveConfiguracao;
        private NtClass.Controls.ntButton cmdUndoConfiguracao;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.NumericUpDown nudQtdMeses_ArquivoMorto;
        private NtClass.Controls.ntLabel ntLabel12;
        private NtClass.Controls.ntLabel ntLabel11;
        private NtClass.Controls.ntButton cmdCancelaPDC;
    }
}
