using System;
using System.Windows.Forms;
using NtClass.Forms;

namespace JetLojaVenda.Forms
{
    public partial class ParametrosSistema : ntFormBase
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParametrosSistema));
            this.tbControlParametros = new NtClass.Controls.ntFrame();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.ntLabel43 = new NtClass.Controls.ntLabel();
            this.txtDatabase = new NtClass.Controls.ntText();
            this.btnFechar = new NtClass.Controls.ntButton();
            this.btnSalvarDadosConexao = new NtClass.Controls.ntButton();
            this.btnTestarConexao = new NtClass.Controls.ntButton();
            this.ntLabel4 = new NtClass.Controls.ntLabel();
            this.txtUserPwd = new NtClass.Controls.ntText();
            this.ntLabel3 = new NtClass.Controls.ntLabel();
            this.txtUserName = new NtClass.Controls.ntText();
            this.ntLabel2 = new NtClass.Controls.ntLabel();
            this.txtServerPortNumber = new NtClass.Controls.ntText();
            this.ntLabel1 = new NtClass.Controls.ntLabel();
            this.txtServerName = new NtClass.Controls.ntText();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.cmdTesteSat = new NtClass.Controls.ntButton();
            this.imgCabecalhoCupom = new System.Windows.Forms.PictureBox();
            this.cmdBuscaLogo = new NtClass.Controls.ntButton();
            this.cmdTestePortas = new NtClass.Controls.ntButton();
            this.cmbVersaoDadosAC = new NtClass.Controls.ntComboBox();
            this.chkGerarDadosEntrega = new NtClass.Controls.ntCheckBox();
            this.txtSatMargemDireita = new NtClass.Controls.ntTextNumber();
            this.ntLabel34 = new NtClass.Controls.ntLabel();
            this.txtSatMargemEsquerda = new NtClass.Controls.ntTextNumber();
            this.ntLabel33 = new NtClass.Controls.ntLabel();
            this.chkSatModoGrafico = new NtClass.Controls.ntCheckBox();
            this.ntLabel26 = new NtClass.Controls.ntLabel();
            this.cmbFabricanteSat = new NtClass.Controls.ntComboBox();
            this.chkExtratoResumido = new NtClass.Controls.ntCheckBox();
            this.ntLabel12 = new NtClass.Controls.ntLabel();
            this.btnCancelarCfgSat = new NtClass.Controls.ntButton();
            this.btnSalvarCfgSat = new NtClass.Controls.ntButton();
            this.ntLabel8 = new NtClass.Controls.ntLabel();
            this.txtCodigoAtivacaoSat = new NtClass.Controls.ntText();
            this.ntLabel9 = new NtClass.Controls.ntLabel();
            this.txtAssinaturaAC = new NtClass.Controls.ntText();
            this.ntLabel10 = new NtClass.Controls.ntLabel();
            this.txtNumCaixa = new NtClass.Controls.ntText();
            this.ntLabel11 = new NtClass.Controls.ntLabel();
            this.txtCnpjSH = new NtClass.Controls.ntText();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.lblContingenciaOffLine = new NtClass.Controls.ntLabel();
            this.cmdAtualizarCertificados = new NtClass.Controls.ntButton();
            this.ntLabel46 = new NtClass.Controls.ntLabel();
            this.txtVinco_URLBaseWebService = new NtClass.Controls.ntText();
            this.chkVinco_Expect100Continue = new NtClass.Controls.ntCheckBox();
            this.cmdPortal = new NtClass.Controls.ntButton();
            this.ntLabel6 = new NtClass.Controls.ntLabel();
            this.txtIdToken = new NtClass.Controls.ntText();
            this.btnBuscaCertificado = new NtClass.Controls.ntButton();
            this.ntButton4 = new NtClass.Controls.ntButton();
            this.btnSalvarNFce = new NtClass.Controls.ntButton();
            this.ntLabel14 = new NtClass.Controls.ntLabel();
            this.txtCscToken = new NtClass.Controls.ntText();
            this.ntLabel15 = new NtClass.Controls.ntLabel();
            this.txtNomeCertificado = new NtClass.Controls.ntText();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.ntLabel29 = new NtClass.Controls.ntLabel();
            this.cmbPrgImprimirPDF = new NtClass.Controls.ntComboBox();
            this.ntLabel28 = new NtClass.Controls.ntLabel();
            this.txtLinhasFinalCupom = new NtClass.Controls.ntTextNumber();
            this.txtInicializacao = new NtClass.Controls.ntText();
            this.txtColunas = new NtClass.Controls.ntText();
            this.lblInicializacao = new NtClass.Controls.ntLabel();
            this.lblColunas = new NtClass.Controls.ntLabel();
            this.lblCfe = new NtClass.Controls.ntLabel();
            this.cmbCFe = new NtClass.Controls.ntComboBox();
            this.chkLimparBuffer = new NtClass.Controls.ntCheckBox();
            this.chkGaveta = new NtClass.Controls.ntCheckBox();
            this.lblLocalImpressora = new NtClass.Controls.ntLabel();
            this.cmbLocalImpressora = new NtClass.Controls.ntComboBox();
            this.btnCancelarCfgImpressora = new NtClass.Controls.ntButton();
            this.btnSalvarCfgImpressora = new NtClass.Controls.ntButton();
            this.ntLabel7 = new NtClass.Controls.ntLabel();
            this.cmbFabricante = new NtClass.Controls.ntComboBox();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.lblTaxaEntrega = new NtClass.Controls.ntLabel();
            this.txtOrcCodTaxaEntrega = new NtClass.Controls.ntText();
            this.txtOrcNcmPadrao = new NtClass.Controls.ntText();
            this.frmTipoOrcamento = new NtClass.Controls.ntFrame();
            this.tabArquivoORC = new System.Windows.Forms.TabPage();
            this.ntLabel19 = new NtClass.Controls.ntLabel();
            this.txtDirImport = new NtClass.Controls.ntText();
            this.txtDaysToDeadFile = new NtClass.Controls.ntText();
            this.txtDirExport = new NtClass.Controls.ntText();
            this.ntLabel5 = new NtClass.Controls.ntLabel();
            this.ntLabel20 = new NtClass.Controls.ntLabel();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.tabAnotaAI = new System.Windows.Forms.TabPage();
            this.ntLabel50 = new NtClass.Controls.ntLabel();
            this.cmbAnotaAI_MudarStatus = new NtClass.Controls.ntComboBox();
            this.chkAnotaAI_ProntoEntrega = new NtClass.Controls.ntCheckBox();
            this.chkAnotaAI_emProducao = new NtClass.Controls.ntCheckBox();
            this.ntLabel49 = new NtClass.Controls.ntLabel();
            this.imgAnotaAI = new NtClass.Controls.ntImage();
            this.lblAnotaAiToken = new NtClass.Controls.ntLabel();
            this.txtAnotaAiToken = new NtClass.Controls.ntText();
            this.tabKhan = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ntLabel39 = new NtClass.Controls.ntLabel();
            this.cmdKhanModo = new NtClass.Controls.ntComboBox();
            this.ntLabel31 = new NtClass.Controls.ntLabel();
            this.txtKhanToken = new NtClass.Controls.ntText();
            this.ntLabel30 = new NtClass.Controls.ntLabel();
            this.txtKhanCodEmpresa = new NtClass.Controls.ntText();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ntLabel38 = new NtClass.Controls.ntLabel();
            this.txtKhanSqlDataBase = new NtClass.Controls.ntText();
            this.ntLabel37 = new NtClass.Controls.ntLabel();
            this.txtKhanSqlPass = new NtClass.Controls.ntText();
            this.ntLabel36 = new NtClass.Controls.ntLabel();
            this.txtKhanSqlUser = new NtClass.Controls.ntText();
            this.ntLabel35 = new NtClass.Controls.ntLabel();
            this.txtKhanSqlPorta = new NtClass.Controls.ntText();
            this.ntLabel32 = new NtClass.Controls.ntLabel();
            this.txtKhanSqlServer = new NtClass.Controls.ntText();
            this.chkOrcPrimeiro = new NtClass.Controls.ntCheckBox();
            this.btnCancelarCfgOrcamento = new NtClass.Controls.ntButton();
            this.btnSalvarCfgOrcamento = new NtClass.Controls.ntButton();
            this.ntLabel47 = new NtClass.Controls.ntLabel();
            this.ntLabel48 = new NtClass.Controls.ntLabel();
            this.tabPage9 = new System.Windows.Forms.TabPage();
            this.btnCancelarCatraca = new NtClass.Controls.ntButton();
            this.btnSalvarCatraca = new NtClass.Controls.ntButton();
            this.ntFrame1 = new NtClass.Controls.ntFrame();
            this.tabPage10 = new System.Windows.Forms.TabPage();
            this.txtCatracaAS_Tamanho = new NtClass.Controls.ntText();
            this.ntLabel45 = new NtClass.Controls.ntLabel();
            this.ntLabel44 = new NtClass.Controls.ntLabel();
            this.txtCatracaAS_Diretorio = new NtClass.Controls.ntText();
            this.cmdCatracaAS_Diretorio = new System.Windows.Forms.Button();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.ntLabel42 = new NtClass.Controls.ntLabel();
            this.txtNomeMeioPagamentoPadrao = new NtClass.Controls.ntText();
            this.txtCodigoMeioPagamentoPadrao = new NtClass.Controls.ntText();
            this.ntLabel41 = new NtClass.Controls.ntLabel();
            this.btnCancelarTeclasProgramadas = new NtClass.Controls.ntButton();
            this.btnSalvarTeclasProgramadas = new NtClass.Controls.ntButton();
            this.txtNomeMeioPagamento4 = new NtClass.Controls.ntText();
            this.txtCodigoMeioPagamento4 = new NtClass.Controls.ntText();
            this.txtNomeMeioPagamento3 = new NtClass.Controls.ntText();
            this.txtCodigoMeioPagamento3 = new NtClass.Controls.ntText();
            this.txtNomeMeioPagamento2 = new NtClass.Controls.ntText();
            this.txtCodigoMeioPagamento2 = new NtClass.Controls.ntText();
            this.ntShape1 = new NtClass.Controls.ntShape();
            this.ntLabel21 = new NtClass.Controls.ntLabel();
            this.txtNomeMeioPagamento1 = new NtClass.Controls.ntText();
            this.txtCodigoMeioPagamento1 = new NtClass.Controls.ntText();
            this.ntLabel18 = new NtClass.Controls.ntLabel();
            this.ntLabel17 = new NtClass.Controls.ntLabel();
            this.ntLabel16 = new NtClass.Controls.ntLabel();
            this.ntLabel13 = new NtClass.Controls.ntLabel();
            this.tabPage11 = new System.Windows.Forms.TabPage();
            this.btnCancelarTef = new NtClass.Controls.ntButton();
            this.btnSalvarTef = new NtClass.Controls.ntButton();
            this.ntFrame2 = new NtClass.Controls.ntFrame();
            this.tabPage12 = new System.Windows.Forms.TabPage();
            this.ntLabel54 = new NtClass.Controls.ntLabel();
            this.txtTefPosControleNumSerialPos = new NtClass.Controls.ntText();
            this.cmdPosControleTest = new NtClass.Controls.ntButton();
            this.ntLabel53 = new NtClass.Controls.ntLabel();
            this.ntLabel52 = new NtClass.Controls.ntLabel();
            this.txtTefPosControleSenha = new NtClass.Controls.ntText();
            this.ntLabel51 = new NtClass.Controls.ntLabel();
            this.txtTefPosControleUsuario = new NtClass.Controls.ntText();
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.chkControleAposProducao = new NtClass.Controls.ntCheckBox();
            this.ntLabel40 = new NtClass.Controls.ntLabel();
            this.txtImpressoraProducaoLinhasFinalCupom = new NtClass.Controls.ntTextNumber();
            this.txtImpressoraProducaoStringInicializacao = new NtClass.Controls.ntText();
            this.txtImpressoraProducaoQtdColunas = new NtClass.Controls.ntTextNumber();
            this.lblImpressoraProducaoStringInicializacao = new NtClass.Controls.ntLabel();
            this.lblImpressoraProducaoQtdColunas = new NtClass.Controls.ntLabel();
            this.chkEditar = new NtClass.Controls.ntCheckBox();
            this.chkGuilhotinaProducao = new NtClass.Controls.ntCheckBox();
            this.ntLabel25 = new NtClass.Controls.ntLabel();
            this.spnQtdVias = new System.Windows.Forms.NumericUpDown();
            this.ntLabel24 = new NtClass.Controls.ntLabel();
            this.cmbModeloProducao = new NtClass.Controls.ntComboBox();
            this.btnCancelarProducao = new NtClass.Controls.ntButton();
            this.btnSalvarImpProducao = new NtClass.Controls.ntButton();
            this.txtGrupos = new NtClass.Controls.ntText();
            this.ntLabel23 = new NtClass.Controls.ntLabel();
            this.ntLabel22 = new NtClass.Controls.ntLabel();
            this.cmbImpressoraProdução = new NtClass.Controls.ntComboBox();
            this.cmdBuscaGrupos = new NtClass.Controls.ntButton();
            this.tabPage8 = new System.Windows.Forms.TabPage();
            this.btnCancelarBalanca = new NtClass.Controls.ntButton();
            this.btnSalvarBalanca = new NtClass.Controls.ntButton();
            this.cbBalancaControleFluxo = new NtClass.Controls.ntComboBox();
            this.lblBalancaControleFluxo = new NtClass.Controls.ntLabel();
            this.cbBalancaBits = new NtClass.Controls.ntComboBox();
            this.lblBalancaBits = new NtClass.Controls.ntLabel();
            this.cbBalancaStopBit = new NtClass.Controls.ntComboBox();
            this.lblBalancaStopBit = new NtClass.Controls.ntLabel();
            this.cbBalancaParidade = new NtClass.Controls.ntComboBox();
            this.lblBalancaParidade = new NtClass.Controls.ntLabel();
            this.cbBalancaVelocidade = new NtClass.Controls.ntComboBox();
            this.lblBalancaVelocidade = new NtClass.Controls.ntLabel();
            this.cbBalancaPorta = new NtClass.Controls.ntComboBox();
            this.lblBalancaPorta = new NtClass.Controls.ntLabel();
            this.ntLabel27 = new NtClass.Controls.ntLabel();
            this.cbBalancaModelo = new NtClass.Controls.ntComboBox();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.folderBrowserDialog2 = new System.Windows.Forms.FolderBrowserDialog();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tbControlParametros.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgCabecalhoCupom)).BeginInit();
            this.tabPage4.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.frmTipoOrcamento.SuspendLayout();
            this.tabArquivoORC.SuspendLayout();
            this.tabAnotaAI.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgAnotaAI)).BeginInit();
            this.tabKhan.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPage9.SuspendLayout();
            this.ntFrame1.SuspendLayout();
            this.tabPage10.SuspendLayout();
            this.tabPage6.SuspendLayout();
            this.tabPage11.SuspendLayout();
            this.ntFrame2.SuspendLayout();
            this.tabPage12.SuspendLayout();
            this.tabPage7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spnQtdVias)).BeginInit();
            this.tabPage8.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbControlParametros
            // 
            this.tbControlParametros.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbControlParametros.Controls.Add(this.tabPage1);
            this.tbControlParametros.Controls.Add(this.tabPage2);
            this.tbControlParametros.Controls.Add(this.tabPage4);
            this.tbControlParametros.Controls.Add(this.tabPage3);
            this.tbControlParametros.Controls.Add(this.tabPage5);
            this.tbControlParametros.Controls.Add(this.tabPage9);
            this.tbControlParametros.Controls.Add(this.tabPage6);
            this.tbControlParametros.Controls.Add(this.tabPage11);
            this.tbControlParametros.Controls.Add(this.tabPage7);
            this.tbControlParametros.Controls.Add(this.tabPage8);
            this.tbControlParametros.Location = new System.Drawing.Point(0, 0);
            this.tbControlParametros.Name = "tbControlParametros";
            this.tbControlParametros.SelectedIndex = 0;
            this.tbControlParametros.Size = new System.Drawing.Size(664, 361);
            this.tbControlParametros.TabIndex = 0;
            this.tbControlParametros.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tbControlParametros_Selecting);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.ntLabel43);
            this.tabPage1.Controls.Add(this.txtDatabase);
            this.tabPage1.Controls.Add(this.btnFechar);
            this.tabPage1.Controls.Add(this.btnSalvarDadosConexao);
            this.tabPage1.Controls.Add(this.btnTestarConexao);
            this.tabPage1.Controls.Add(this.ntLabel4);
            this.tabPage1.Controls.Add(this.txtUserPwd);
            this.tabPage1.Controls.Add(this.ntLabel3);
            this.tabPage1.Controls.Add(this.txtUserName);
            this.tabPage1.Controls.Add(this.ntLabel2);
            this.tabPage1.Controls.Add(this.txtServerPortNumber);
            this.tabPage1.Controls.Add(this.ntLabel1);
            this.tabPage1.Controls.Add(this.txtServerName);
            this.tabPage1.Location = new System.Drawing.Point(4, 23);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(656, 334);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Parâmetros de Conexão";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // ntLabel43
            // 
            this.ntLabel43.AutoSize = true;
            this.ntLabel43.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel43.Location = new System.Drawing.Point(109, 120);
            this.ntLabel43.Name = "ntLabel43";
            this.ntLabel43.Size = new System.Drawing.Size(64, 14);
            this.ntLabel43.TabIndex = 9;
            this.ntLabel43.Text = "Database";
            // 
            // txtDatabase
            // 
            this.txtDatabase.Location = new System.Drawing.Point(109, 137);
            this.txtDatabase.Name = "txtDatabase";
            this.txtDatabase.ReadOnly = true;
            this.txtDatabase.Size = new System.Drawing.Size(443, 22);
            this.txtDatabase.TabIndex = 8;
            this.txtDatabase.TextAnterior = null;
            // 
            // btnFechar
            // 
            this.btnFechar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFechar.Location = new System.Drawing.Point(529, 300);
            this.btnFechar.Name = "btnFechar";
            this.btnFechar.Size = new System.Drawing.Size(119, 25);
            this.btnFechar.TabIndex = 6;
            this.btnFechar.Text = "Cancelar";
            this.btnFechar.UseVisualStyleBackColor = true;
            this.btnFechar.Click += new System.EventHandler(this.btnFechar_Click);
            // 
            // btnSalvarDadosConexao
            // 
            this.btnSalvarDadosConexao.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSalvarDadosConexao.Location = new System.Drawing.Point(404, 300);
            this.btnSalvarDadosConexao.Name = "btnSalvarDadosConexao";
            this.btnSalvarDadosConexao.Size = new System.Drawing.Size(119, 25);
            this.btnSalvarDadosConexao.TabIndex = 5;
            this.btnSalvarDadosConexao.Text = "Salvar";
            this.btnSalvarDadosConexao.UseVisualStyleBackColor = true;
            this.btnSalvarDadosConexao.Click += new System.EventHandler(this.btnSalvarDadosConexao_Click);
            // 
            // btnTestarConexao
            // 
            this.btnTestarConexao.Location = new System.Drawing.Point(109, 232);
            this.btnTestarConexao.Name = "btnTestarConexao";
            this.btnTestarConexao.Size = new System.Drawing.Size(119, 25);
            this.btnTestarConexao.TabIndex = 4;
            this.btnTestarConexao.Text = "Testar Conexão";
            this.btnTestarConexao.UseVisualStyleBackColor = true;
            this.btnTestarConexao.Click += new System.EventHandler(this.btnTestarConexao_Click);
            // 
            // ntLabel4
            // 
            this.ntLabel4.AutoSize = true;
            this.ntLabel4.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel4.Location = new System.Drawing.Point(383, 173);
            this.ntLabel4.Name = "ntLabel4";
            this.ntLabel4.Size = new System.Drawing.Size(45, 14);
            this.ntLabel4.TabIndex = 7;
            this.ntLabel4.Text = "Senha";
            // 
            // txtUserPwd
            // 
            this.txtUserPwd.Location = new System.Drawing.Point(383, 190);
            this.txtUserPwd.Name = "txtUserPwd";
            this.txtUserPwd.ReadOnly = true;
            this.txtUserPwd.Size = new System.Drawing.Size(169, 22);
            this.txtUserPwd.TabIndex = 3;
            this.txtUserPwd.TextAnterior = null;
            this.txtUserPwd.UseSystemPasswordChar = true;
            // 
            // ntLabel3
            // 
            this.ntLabel3.AutoSize = true;
            this.ntLabel3.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel3.Location = new System.Drawing.Point(109, 173);
            this.ntLabel3.Name = "ntLabel3";
            this.ntLabel3.Size = new System.Drawing.Size(52, 14);
            this.ntLabel3.TabIndex = 5;
            this.ntLabel3.Text = "Usuário";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(109, 190);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.ReadOnly = true;
            this.txtUserName.Size = new System.Drawing.Size(258, 22);
            this.txtUserName.TabIndex = 2;
            this.txtUserName.TextAnterior = null;
            // 
            // ntLabel2
            // 
            this.ntLabel2.AutoSize = true;
            this.ntLabel2.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel2.Location = new System.Drawing.Point(433, 70);
            this.ntLabel2.Name = "ntLabel2";
            this.ntLabel2.Size = new System.Drawing.Size(41, 14);
            this.ntLabel2.TabIndex = 3;
            this.ntLabel2.Text = "Porta";
            // 
            // txtServerPortNumber
            // 
            this.txtServerPortNumber.Location = new System.Drawing.Point(433, 87);
            this.txtServerPortNumber.Name = "txtServerPortNumber";
            this.txtServerPortNumber.ReadOnly = true;
            this.txtServerPortNumber.Size = new System.Drawing.Size(119, 22);
            this.txtServerPortNumber.TabIndex = 1;
            this.txtServerPortNumber.TextAnterior = null;
            // 
            // ntLabel1
            // 
            this.ntLabel1.AutoSize = true;
            this.ntLabel1.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel1.Location = new System.Drawing.Point(109, 70);
            this.ntLabel1.Name = "ntLabel1";
            this.ntLabel1.Size = new System.Drawing.Size(58, 14);
            this.ntLabel1.TabIndex = 1;
            this.ntLabel1.Text = "Servidor";
            // 
            // txtServerName
            // 
            this.txtServerName.Location = new System.Drawing.Point(109, 87);
            this.txtServerName.Name = "txtServerName";
            this.txtServerName.ReadOnly = true;
            this.txtServerName.Size = new System.Drawing.Size(318, 22);
            this.txtServerName.TabIndex = 0;
            this.txtServerName.TextAnterior = null;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.cmdTesteSat);
            this.tabPage2.Controls.Add(this.imgCabecalhoCupom);
            this.tabPage2.Controls.Add(this.cmdBuscaLogo);
            this.tabPage2.Controls.Add(this.cmdTestePortas);
            this.tabPage2.Controls.Add(this.cmbVersaoDadosAC);
            this.tabPage2.Controls.Add(this.chkGerarDadosEntrega);
            this.tabPage2.Controls.Add(this.txtSatMargemDireita);
            this.tabPage2.Controls.Add(this.ntLabel34);
            this.tabPage2.Controls.Add(this.txtSatMargemEsquerda);
            this.tabPage2.Controls.Add(this.ntLabel33);
            this.tabPage2.Controls.Add(this.chkSatModoGrafico);
            this.tabPage2.Controls.Add(this.ntLabel26);
            this.tabPage2.Controls.Add(this.cmbFabricanteSat);
            this.tabPage2.Controls.Add(this.chkExtratoResumido);
            this.tabPage2.Controls.Add(this.ntLabel12);
            this.tabPage2.Controls.Add(this.btnCancelarCfgSat);
            this.tabPage2.Controls.Add(this.btnSalvarCfgSat);
            this.tabPage2.Controls.Add(this.ntLabel8);
            this.tabPage2.Controls.Add(this.txtCodigoAtivacaoSat);
            this.tabPage2.Controls.Add(this.ntLabel9);
            this.tabPage2.Controls.Add(this.txtAssinaturaAC);
            this.tabPage2.Controls.Add(this.ntLabel10);
            this.tabPage2.Controls.Add(this.txtNumCaixa);
            this.tabPage2.Controls.Add(this.ntLabel11);
            this.tabPage2.Controls.Add(this.txtCnpjSH);
            this.tabPage2.Location = new System.Drawing.Point(4, 23);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(656, 334);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Configuração SAT";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // cmdTesteSat
            // 
            this.cmdTesteSat.Location = new System.Drawing.Point(146, 271);
            this.cmdTesteSat.Name = "cmdTesteSat";
            this.cmdTesteSat.Size = new System.Drawing.Size(97, 55);
            this.cmdTesteSat.TabIndex = 27;
            this.cmdTesteSat.TabStop = false;
            this.cmdTesteSat.Text = "Teste SAT";
            this.cmdTesteSat.UseVisualStyleBackColor = true;
            this.cmdTesteSat.Click += new System.EventHandler(this.cmdTesteSat_Click);
            // 
            // imgCabecalhoCupom
            // 
            this.imgCabecalhoCupom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.imgCabecalhoCupom.Location = new System.Drawing.Point(522, 130);
            this.imgCabecalhoCupom.Name = "imgCabecalhoCupom";
            this.imgCabecalhoCupom.Size = new System.Drawing.Size(107, 89);
            this.imgCabecalhoCupom.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.imgCabecalhoCupom.TabIndex = 26;
            this.imgCabecalhoCupom.TabStop = false;
            this.imgCabecalhoCupom.DoubleClick += new System.EventHandler(this.imgCabecalhoCupom_DoubleClick);
            // 
            // cmdBuscaLogo
            // 
            this.cmdBuscaLogo.Image = global::JetLojaVenda.Properties.Resources.lupa;
            this.cmdBuscaLogo.Location = new System.Drawing.Point(589, 225);
            this.cmdBuscaLogo.Name = "cmdBuscaLogo";
            this.cmdBuscaLogo.Size = new System.Drawing.Size(40, 38);
            this.cmdBuscaLogo.TabIndex = 25;
            this.cmdBuscaLogo.TabStop = false;
            this.toolTip1.SetToolTip(this.cmdBuscaLogo, "Selecione a Logo para o cabeçalho do cupom");
            this.cmdBuscaLogo.UseVisualStyleBackColor = true;
            this.cmdBuscaLogo.Click += new System.EventHandler(this.cmdBuscaLogo_Click);
            // 
            // cmdTestePortas
            // 
            this.cmdTestePortas.Location = new System.Drawing.Point(32, 271);
            this.cmdTestePortas.Name = "cmdTestePortas";
            this.cmdTestePortas.Size = new System.Drawing.Size(97, 55);
            this.cmdTestePortas.TabIndex = 23;
            this.cmdTestePortas.TabStop = false;
            this.cmdTestePortas.Text = "Teste de Portas do Roteador";
            this.cmdTestePortas.UseVisualStyleBackColor = true;
            this.cmdTestePortas.Click += new System.EventHandler(this.cmdTestePortas_Click);
            // 
            // cmbVersaoDadosAC
            // 
            this.cmbVersaoDadosAC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVersaoDadosAC.FormattingEnabled = true;
            this.cmbVersaoDadosAC.Items.AddRange(new object[] {
            "0.07",
            "0.08"});
            this.cmbVersaoDadosAC.Location = new System.Drawing.Point(32, 89);
            this.cmbVersaoDadosAC.Name = "cmbVersaoDadosAC";
            this.cmbVersaoDadosAC.Size = new System.Drawing.Size(121, 22);
            this.cmbVersaoDadosAC.TabIndex = 7;
            // 
            // chkGerarDadosEntrega
            // 
            this.chkGerarDadosEntrega.AutoSize = true;
            this.chkGerarDadosEntrega.Location = new System.Drawing.Point(32, 178);
            this.chkGerarDadosEntrega.Name = "chkGerarDadosEntrega";
            this.chkGerarDadosEntrega.Size = new System.Drawing.Size(253, 18);
            this.chkGerarDadosEntrega.TabIndex = 22;
            this.chkGerarDadosEntrega.Text = "Informar dados de entrega (delivery)";
            this.toolTip1.SetToolTip(this.chkGerarDadosEntrega, "Os dados de endereço do cliente será informado no XML do cupom fiscal");
            this.chkGerarDadosEntrega.UseVisualStyleBackColor = true;
            // 
            // txtSatMargemDireita
            // 
            this.txtSatMargemDireita.ColorOnFocus = System.Drawing.Color.Empty;
            this.txtSatMargemDireita.CorFonteNegativo = System.Drawing.Color.Empty;
            this.txtSatMargemDireita.CorFontePositivo = System.Drawing.Color.Empty;
            this.txtSatMargemDireita.HabilitarValorNegativo = false;
            this.txtSatMargemDireita.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.txtSatMargemDireita.Location = new System.Drawing.Point(366, 147);
            this.txtSatMargemDireita.Mask = "999999999.99999";
            this.txtSatMargemDireita.Name = "txtSatMargemDireita";
            this.txtSatMargemDireita.PromptChar = ' ';
            this.txtSatMargemDireita.QuantidadeCasasDecimais = 5;
            this.txtSatMargemDireita.Size = new System.Drawing.Size(97, 22);
            this.txtSatMargemDireita.TabIndex = 16;
            this.txtSatMargemDireita.Text = "        000000";
            this.txtSatMargemDireita.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtSatMargemDireita.TextAnterior = null;
            this.txtSatMargemDireita.TextChanged += new System.EventHandler(this.SAT_TextChanged);
            // 
            // ntLabel34
            // 
            this.ntLabel34.AutoSize = true;
            this.ntLabel34.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel34.Location = new System.Drawing.Point(363, 130);
            this.ntLabel34.Name = "ntLabel34";
            this.ntLabel34.Size = new System.Drawing.Size(100, 14);
            this.ntLabel34.TabIndex = 15;
            this.ntLabel34.Text = "Margem Direita";
            // 
            // txtSatMargemEsquerda
            // 
            this.txtSatMargemEsquerda.ColorOnFocus = System.Drawing.Color.Empty;
            this.txtSatMargemEsquerda.CorFonteNegativo = System.Drawing.Color.Empty;
            this.txtSatMargemEsquerda.CorFontePositivo = System.Drawing.Color.Empty;
            this.txtSatMargemEsquerda.HabilitarValorNegativo = false;
            this.txtSatMargemEsquerda.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.txtSatMargemEsquerda.Location = new System.Drawing.Point(233, 147);
            this.txtSatMargemEsquerda.Mask = "999999999.99999";
            this.txtSatMargemEsquerda.Name = "txtSatMargemEsquerda";
            this.txtSatMargemEsquerda.PromptChar = ' ';
            this.txtSatMargemEsquerda.QuantidadeCasasDecimais = 5;
            this.txtSatMargemEsquerda.Size = new System.Drawing.Size(113, 22);
            this.txtSatMargemEsquerda.TabIndex = 12;
            this.txtSatMargemEsquerda.Text = "        000000";
            this.txtSatMargemEsquerda.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtSatMargemEsquerda.TextAnterior = null;
            this.txtSatMargemEsquerda.TextChanged += new System.EventHandler(this.SAT_TextChanged);
            // 
            // ntLabel33
            // 
            this.ntLabel33.AutoSize = true;
            this.ntLabel33.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel33.Location = new System.Drawing.Point(230, 130);
            this.ntLabel33.Name = "ntLabel33";
            this.ntLabel33.Size = new System.Drawing.Size(116, 14);
            this.ntLabel33.TabIndex = 11;
            this.ntLabel33.Text = "Margem Esquerda";
            // 
            // chkSatModoGrafico
            // 
            this.chkSatModoGrafico.AutoSize = true;
            this.chkSatModoGrafico.Location = new System.Drawing.Point(32, 130);
            this.chkSatModoGrafico.Name = "chkSatModoGrafico";
            this.chkSatModoGrafico.Size = new System.Drawing.Size(134, 18);
            this.chkSatModoGrafico.TabIndex = 10;
            this.chkSatModoGrafico.Text = "Impressão Gráfica";
            this.chkSatModoGrafico.UseVisualStyleBackColor = true;
            this.chkSatModoGrafico.CheckedChanged += new System.EventHandler(this.chkSatModoGrafico_CheckedChanged);
            // 
            // ntLabel26
            // 
            this.ntLabel26.AutoSize = true;
            this.ntLabel26.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel26.Location = new System.Drawing.Point(29, 219);
            this.ntLabel26.Name = "ntLabel26";
            this.ntLabel26.Size = new System.Drawing.Size(70, 14);
            this.ntLabel26.TabIndex = 18;
            this.ntLabel26.Text = "Fabricante";
            // 
            // cmbFabricanteSat
            // 
            this.cmbFabricanteSat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFabricanteSat.FormattingEnabled = true;
            this.cmbFabricanteSat.Location = new System.Drawing.Point(32, 236);
            this.cmbFabricanteSat.Name = "cmbFabricanteSat";
            this.cmbFabricanteSat.Size = new System.Drawing.Size(201, 22);
            this.cmbFabricanteSat.TabIndex = 19;
            this.cmbFabricanteSat.SelectedIndexChanged += new System.EventHandler(this.SAT_TextChanged);
            // 
            // chkExtratoResumido
            // 
            this.chkExtratoResumido.AutoSize = true;
            this.chkExtratoResumido.Location = new System.Drawing.Point(32, 154);
            this.chkExtratoResumido.Name = "chkExtratoResumido";
            this.chkExtratoResumido.Size = new System.Drawing.Size(136, 18);
            this.chkExtratoResumido.TabIndex = 17;
            this.chkExtratoResumido.Text = "Extrato Resumido";
            this.chkExtratoResumido.UseVisualStyleBackColor = true;
            this.chkExtratoResumido.CheckedChanged += new System.EventHandler(this.SAT_TextChanged);
            // 
            // ntLabel12
            // 
            this.ntLabel12.AutoSize = true;
            this.ntLabel12.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel12.Location = new System.Drawing.Point(29, 72);
            this.ntLabel12.Name = "ntLabel12";
            this.ntLabel12.Size = new System.Drawing.Size(111, 14);
            this.ntLabel12.TabIndex = 6;
            this.ntLabel12.Text = "Versão Dados AC";
            // 
            // btnCancelarCfgSat
            // 
            this.btnCancelarCfgSat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancelarCfgSat.Location = new System.Drawing.Point(529, 301);
            this.btnCancelarCfgSat.Name = "btnCancelarCfgSat";
            this.btnCancelarCfgSat.Size = new System.Drawing.Size(119, 25);
            this.btnCancelarCfgSat.TabIndex = 21;
            this.btnCancelarCfgSat.Text = "Cancelar";
            this.btnCancelarCfgSat.UseVisualStyleBackColor = true;
            this.btnCancelarCfgSat.Click += new System.EventHandler(this.btnCancelarCfgSat_Click);
            // 
            // btnSalvarCfgSat
            // 
            this.btnSalvarCfgSat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSalvarCfgSat.Location = new System.Drawing.Point(404, 301);
            this.btnSalvarCfgSat.Name = "btnSalvarCfgSat";
            this.btnSalvarCfgSat.Size = new System.Drawing.Size(119, 25);
            this.btnSalvarCfgSat.TabIndex = 20;
            this.btnSalvarCfgSat.Text = "Salvar";
            this.btnSalvarCfgSat.UseVisualStyleBackColor = true;
            this.btnSalvarCfgSat.Click += new System.EventHandler(this.btnSalvarCfgSat_Click);
            // 
            // ntLabel8
            // 
            this.ntLabel8.AutoSize = true;
            this.ntLabel8.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel8.Location = new System.Drawing.Point(184, 21);
            this.ntLabel8.Name = "ntLabel8";
            this.ntLabel8.Size = new System.Drawing.Size(133, 14);
            this.ntLabel8.TabIndex = 2;
            this.ntLabel8.Text = "Código ativação SAT";
            // 
            // txtCodigoAtivacaoSat
            // 
            this.txtCodigoAtivacaoSat.Location = new System.Drawing.Point(187, 38);
            this.txtCodigoAtivacaoSat.Name = "txtCodigoAtivacaoSat";
            this.txtCodigoAtivacaoSat.Size = new System.Drawing.Size(318, 22);
            this.txtCodigoAtivacaoSat.TabIndex = 3;
            this.txtCodigoAtivacaoSat.TextAnterior = null;
            this.txtCodigoAtivacaoSat.TextChanged += new System.EventHandler(this.SAT_TextChanged);
            // 
            // ntLabel9
            // 
            this.ntLabel9.AutoSize = true;
            this.ntLabel9.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel9.Location = new System.Drawing.Point(154, 72);
            this.ntLabel9.Name = "ntLabel9";
            this.ntLabel9.Size = new System.Drawing.Size(89, 14);
            this.ntLabel9.TabIndex = 8;
            this.ntLabel9.Text = "AssinaturaAC";
            // 
            // txtAssinaturaAC
            // 
            this.txtAssinaturaAC.Location = new System.Drawing.Point(157, 89);
            this.txtAssinaturaAC.Name = "txtAssinaturaAC";
            this.txtAssinaturaAC.Size = new System.Drawing.Size(473, 22);
            this.txtAssinaturaAC.TabIndex = 9;
            this.txtAssinaturaAC.TextAnterior = null;
            this.txtAssinaturaAC.UseSystemPasswordChar = true;
            this.txtAssinaturaAC.TextChanged += new System.EventHandler(this.SAT_TextChanged);
            // 
            // ntLabel10
            // 
            this.ntLabel10.AutoSize = true;
            this.ntLabel10.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel10.Location = new System.Drawing.Point(508, 21);
            this.ntLabel10.Name = "ntLabel10";
            this.ntLabel10.Size = new System.Drawing.Size(74, 14);
            this.ntLabel10.TabIndex = 4;
            this.ntLabel10.Text = "Num. Caixa";
            // 
            // txtNumCaixa
            // 
            this.txtNumCaixa.Location = new System.Drawing.Point(511, 38);
            this.txtNumCaixa.Name = "txtNumCaixa";
            this.txtNumCaixa.Size = new System.Drawing.Size(119, 22);
            this.txtNumCaixa.TabIndex = 5;
            this.txtNumCaixa.TextAnterior = null;
            this.txtNumCaixa.TextChanged += new System.EventHandler(this.SAT_TextChanged);
            // 
            // ntLabel11
            // 
            this.ntLabel11.AutoSize = true;
            this.ntLabel11.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel11.Location = new System.Drawing.Point(29, 21);
            this.ntLabel11.Name = "ntLabel11";
            this.ntLabel11.Size = new System.Drawing.Size(140, 14);
            this.ntLabel11.TabIndex = 0;
            this.ntLabel11.Text = "CNPJ Software House";
            // 
            // txtCnpjSH
            // 
            this.txtCnpjSH.Location = new System.Drawing.Point(32, 38);
            this.txtCnpjSH.Name = "txtCnpjSH";
            this.txtCnpjSH.Size = new System.Drawing.Size(149, 22);
            this.txtCnpjSH.TabIndex = 1;
            this.txtCnpjSH.Text = "11.111.111/0001-11";
            this.txtCnpjSH.TextAnterior = null;
            this.txtCnpjSH.TextChanged += new System.EventHandler(this.SAT_TextChanged);
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.lblContingenciaOffLine);
            this.tabPage4.Controls.Add(this.cmdAtualizarCertificados);
            this.tabPage4.Controls.Add(this.ntLabel46);
            this.tabPage4.Controls.Add(this.txtVinco_URLBaseWebService);
            this.tabPage4.Controls.Add(this.chkVinco_Expect100Continue);
            this.tabPage4.Controls.Add(this.cmdPortal);
            this.tabPage4.Controls.Add(this.ntLabel6);
            this.tabPage4.Controls.Add(this.txtIdToken);
            this.tabPage4.Controls.Add(this.btnBuscaCertificado);
            this.tabPage4.Controls.Add(this.ntButton4);
            this.tabPage4.Controls.Add(this.btnSalvarNFce);
            this.tabPage4.Controls.Add(this.ntLabel14);
            this.tabPage4.Controls.Add(this.txtCscToken);
            this.tabPage4.Controls.Add(this.ntLabel15);
            this.tabPage4.Controls.Add(this.txtNomeCertificado);
            this.tabPage4.Location = new System.Drawing.Point(4, 23);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(656, 334);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "Configuração NFCe";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // lblContingenciaOffLine
            // 
            this.lblContingenciaOffLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblContingenciaOffLine.BackColor = System.Drawing.Color.Transparent;
            this.lblContingenciaOffLine.Location = new System.Drawing.Point(102, 301);
            this.lblContingenciaOffLine.Name = "lblContingenciaOffLine";
            this.lblContingenciaOffLine.Size = new System.Drawing.Size(296, 18);
            this.lblContingenciaOffLine.TabIndex = 14;
            this.lblContingenciaOffLine.Text = "Contingência off-line";
            // 
            // cmdAtualizarCertificados
            // 
            this.cmdAtualizarCertificados.Location = new System.Drawing.Point(404, 219);
            this.cmdAtualizarCertificados.Name = "cmdAtualizarCertificados";
            this.cmdAtualizarCertificados.Size = new System.Drawing.Size(244, 25);
            this.cmdAtualizarCertificados.TabIndex = 13;
            this.cmdAtualizarCertificados.TabStop = false;
            this.cmdAtualizarCertificados.Text = "Atualizar Cadeia de Certificados";
            this.cmdAtualizarCertificados.UseVisualStyleBackColor = true;
            this.cmdAtualizarCertificados.Click += new System.EventHandler(this.cmdAtualizarCertificados_Click);
            // 
            // ntLabel46
            // 
            this.ntLabel46.AutoSize = true;
            this.ntLabel46.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel46.Location = new System.Drawing.Point(102, 247);
            this.ntLabel46.Name = "ntLabel46";
            this.ntLabel46.Size = new System.Drawing.Size(170, 14);
            this.ntLabel46.TabIndex = 11;
            this.ntLabel46.Text = "Vinco: URLBaseWebService";
            // 
            // txtVinco_URLBaseWebService
            // 
            this.txtVinco_URLBaseWebService.Location = new System.Drawing.Point(102, 264);
            this.txtVinco_URLBaseWebService.Name = "txtVinco_URLBaseWebService";
            this.txtVinco_URLBaseWebService.Size = new System.Drawing.Size(423, 22);
            this.txtVinco_URLBaseWebService.TabIndex = 12;
            this.txtVinco_URLBaseWebService.TextAnterior = null;
            // 
            // chkVinco_Expect100Continue
            // 
            this.chkVinco_Expect100Continue.AutoSize = true;
            this.chkVinco_Expect100Continue.Location = new System.Drawing.Point(102, 217);
            this.chkVinco_Expect100Continue.Name = "chkVinco_Expect100Continue";
            this.chkVinco_Expect100Continue.Size = new System.Drawing.Size(237, 18);
            this.chkVinco_Expect100Continue.TabIndex = 8;
            this.chkVinco_Expect100Continue.Text = "Vinco: Expect100Continue (Proxy)";
            this.chkVinco_Expect100Continue.UseVisualStyleBackColor = true;
            this.chkVinco_Expect100Continue.CheckedChanged += new System.EventHandler(this.chk_CheckedChanged);
            // 
            // cmdPortal
            // 
            this.cmdPortal.Location = new System.Drawing.Point(531, 79);
            this.cmdPortal.Name = "cmdPortal";
            this.cmdPortal.Size = new System.Drawing.Size(25, 25);
            this.cmdPortal.TabIndex = 4;
            this.cmdPortal.TabStop = false;
            this.cmdPortal.Text = "?";
            this.cmdPortal.UseVisualStyleBackColor = true;
            this.cmdPortal.Click += new System.EventHandler(this.cmdPortal_Click);
            // 
            // ntLabel6
            // 
            this.ntLabel6.AutoSize = true;
            this.ntLabel6.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel6.Location = new System.Drawing.Point(100, 64);
            this.ntLabel6.Name = "ntLabel6";
            this.ntLabel6.Size = new System.Drawing.Size(139, 14);
            this.ntLabel6.TabIndex = 0;
            this.ntLabel6.Text = "ID CSC (Ex: \'000001\')";
            // 
            // txtIdToken
            // 
            this.txtIdToken.Location = new System.Drawing.Point(103, 81);
            this.txtIdToken.Name = "txtIdToken";
            this.txtIdToken.Size = new System.Drawing.Size(135, 22);
            this.txtIdToken.TabIndex = 1;
            this.txtIdToken.TextAnterior = null;
            this.txtIdToken.TextChanged += new System.EventHandler(this.txtIdToken_TextChanged);
            // 
            // btnBuscaCertificado
            // 
            this.btnBuscaCertificado.Location = new System.Drawing.Point(531, 171);
            this.btnBuscaCertificado.Name = "btnBuscaCertificado";
            this.btnBuscaCertificado.Size = new System.Drawing.Size(25, 25);
            this.btnBuscaCertificado.TabIndex = 7;
            this.btnBuscaCertificado.Text = "...";
            this.btnBuscaCertificado.UseVisualStyleBackColor = true;
            this.btnBuscaCertificado.Click += new System.EventHandler(this.btnBuscaCertificado_Click);
            // 
            // ntButton4
            // 
            this.ntButton4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ntButton4.Location = new System.Drawing.Point(529, 301);
            this.ntButton4.Name = "ntButton4";
            this.ntButton4.Size = new System.Drawing.Size(119, 25);
            this.ntButton4.TabIndex = 10;
            this.ntButton4.Text = "Cancelar";
            this.ntButton4.UseVisualStyleBackColor = true;
            this.ntButton4.Click += new System.EventHandler(this.ntButton4_Click);
            // 
            // btnSalvarNFce
            // 
            this.btnSalvarNFce.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSalvarNFce.Location = new System.Drawing.Point(404, 301);
            this.btnSalvarNFce.Name = "btnSalvarNFce";
            this.btnSalvarNFce.Size = new System.Drawing.Size(119, 25);
            this.btnSalvarNFce.TabIndex = 9;
            this.btnSalvarNFce.Text = "Salvar";
            this.btnSalvarNFce.UseVisualStyleBackColor = true;
            this.btnSalvarNFce.Click += new System.EventHandler(this.btnSalvarNFce_Click);
            // 
            // ntLabel14
            // 
            this.ntLabel14.AutoSize = true;
            this.ntLabel14.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel14.Location = new System.Drawing.Point(244, 64);
            this.ntLabel14.Name = "ntLabel14";
            this.ntLabel14.Size = new System.Drawing.Size(239, 14);
            this.ntLabel14.TabIndex = 2;
            this.ntLabel14.Text = "Código de Segurança do Contribuinte";
            // 
            // txtCscToken
            // 
            this.txtCscToken.Location = new System.Drawing.Point(244, 81);
            this.txtCscToken.Name = "txtCscToken";
            this.txtCscToken.Size = new System.Drawing.Size(281, 22);
            this.txtCscToken.TabIndex = 3;
            this.txtCscToken.TextAnterior = null;
            this.txtCscToken.UseSystemPasswordChar = true;
            this.txtCscToken.TextChanged += new System.EventHandler(this.txtCscToken_TextChanged);
            // 
            // ntLabel15
            // 
            this.ntLabel15.AutoSize = true;
            this.ntLabel15.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel15.Location = new System.Drawing.Point(102, 112);
            this.ntLabel15.Name = "ntLabel15";
            this.ntLabel15.Size = new System.Drawing.Size(111, 14);
            this.ntLabel15.TabIndex = 5;
            this.ntLabel15.Text = "Nome Certificado";
            // 
            // txtNomeCertificado
            // 
            this.txtNomeCertificado.Enabled = false;
            this.txtNomeCertificado.Location = new System.Drawing.Point(105, 129);
            this.txtNomeCertificado.Multiline = true;
            this.txtNomeCertificado.Name = "txtNomeCertificado";
            this.txtNomeCertificado.Size = new System.Drawing.Size(420, 67);
            this.txtNomeCertificado.TabIndex = 6;
            this.txtNomeCertificado.TextAnterior = null;
            this.txtNomeCertificado.TextChanged += new System.EventHandler(this.txtNomeCertificado_TextChanged);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.ntLabel29);
            this.tabPage3.Controls.Add(this.cmbPrgImprimirPDF);
            this.tabPage3.Controls.Add(this.ntLabel28);
            this.tabPage3.Controls.Add(this.txtLinhasFinalCupom);
            this.tabPage3.Controls.Add(this.txtInicializacao);
            this.tabPage3.Controls.Add(this.txtColunas);
            this.tabPage3.Controls.Add(this.lblInicializacao);
            this.tabPage3.Controls.Add(this.lblColunas);
            this.tabPage3.Controls.Add(this.lblCfe);
            this.tabPage3.Controls.Add(this.cmbCFe);
            this.tabPage3.Controls.Add(this.chkLimparBuffer);
            this.tabPage3.Controls.Add(this.chkGaveta);
            this.tabPage3.Controls.Add(this.lblLocalImpressora);
            this.tabPage3.Controls.Add(this.cmbLocalImpressora);
            this.tabPage3.Controls.Add(this.btnCancelarCfgImpressora);
            this.tabPage3.Controls.Add(this.btnSalvarCfgImpressora);
            this.tabPage3.Controls.Add(this.ntLabel7);
            this.tabPage3.Controls.Add(this.cmbFabricante);
            this.tabPage3.Location = new System.Drawing.Point(4, 23);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(656, 334);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Configuração de Impressão";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // ntLabel29
            // 
            this.ntLabel29.AutoSize = true;
            this.ntLabel29.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel29.Location = new System.Drawing.Point(21, 215);
            this.ntLabel29.Name = "ntLabel29";
            this.ntLabel29.Size = new System.Drawing.Size(138, 14);
            this.ntLabel29.TabIndex = 10;
            this.ntLabel29.Text = "Imprimir PDF usando:";
            // 
            // cmbPrgImprimirPDF
            // 
            this.cmbPrgImprimirPDF.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPrgImprimirPDF.FormattingEnabled = true;
            this.cmbPrgImprimirPDF.Location = new System.Drawing.Point(165, 212);
            this.cmbPrgImprimirPDF.Name = "cmbPrgImprimirPDF";
            this.cmbPrgImprimirPDF.Size = new System.Drawing.Size(131, 22);
            this.cmbPrgImprimirPDF.TabIndex = 11;
            this.cmbPrgImprimirPDF.TabStop = false;
            this.cmbPrgImprimirPDF.SelectedIndexChanged += new System.EventHandler(this.Impressora_Changed);
            // 
            // ntLabel28
            // 
            this.ntLabel28.AutoSize = true;
            this.ntLabel28.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel28.Location = new System.Drawing.Point(62, 243);
            this.ntLabel28.Name = "ntLabel28";
            this.ntLabel28.Size = new System.Drawing.Size(161, 14);
            this.ntLabel28.TabIndex = 15;
            this.ntLabel28.Text = "Linhas no final do cupom";
            // 
            // txtLinhasFinalCupom
            // 
            this.txtLinhasFinalCupom.ColorOnFocus = System.Drawing.Color.Empty;
            this.txtLinhasFinalCupom.CorFonteNegativo = System.Drawing.Color.Empty;
            this.txtLinhasFinalCupom.CorFontePositivo = System.Drawing.Color.Empty;
            this.txtLinhasFinalCupom.HabilitarValorNegativo = false;
            this.txtLinhasFinalCupom.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.txtLinhasFinalCupom.Location = new System.Drawing.Point(24, 240);
            this.txtLinhasFinalCupom.Mask = "999999999";
            this.txtLinhasFinalCupom.Name = "txtLinhasFinalCupom";
            this.txtLinhasFinalCupom.PromptChar = ' ';
            this.txtLinhasFinalCupom.QuantidadeCasasDecimais = 0;
            this.txtLinhasFinalCupom.Size = new System.Drawing.Size(32, 22);
            this.txtLinhasFinalCupom.TabIndex = 14;
            this.txtLinhasFinalCupom.Text = "        0";
            this.txtLinhasFinalCupom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtLinhasFinalCupom.TextAnterior = null;
            this.txtLinhasFinalCupom.TextChanged += new System.EventHandler(this.Impressora_Changed);
            // 
            // txtInicializacao
            // 
            this.txtInicializacao.Location = new System.Drawing.Point(370, 240);
            this.txtInicializacao.Name = "txtInicializacao";
            this.txtInicializacao.Size = new System.Drawing.Size(272, 22);
            this.txtInicializacao.TabIndex = 17;
            this.txtInicializacao.TextAnterior = null;
            this.txtInicializacao.TextChanged += new System.EventHandler(this.Impressora_Changed);
            // 
            // txtColunas
            // 
            this.txtColunas.Location = new System.Drawing.Point(609, 212);
            this.txtColunas.Name = "txtColunas";
            this.txtColunas.Size = new System.Drawing.Size(33, 22);
            this.txtColunas.TabIndex = 13;
            this.txtColunas.TextAnterior = null;
            this.txtColunas.TextChanged += new System.EventHandler(this.Impressora_Changed);
            // 
            // lblInicializacao
            // 
            this.lblInicializacao.AutoSize = true;
            this.lblInicializacao.BackColor = System.Drawing.Color.Transparent;
            this.lblInicializacao.Location = new System.Drawing.Point(238, 243);
            this.lblInicializacao.Name = "lblInicializacao";
            this.lblInicializacao.Size = new System.Drawing.Size(125, 14);
            this.lblInicializacao.TabIndex = 16;
            this.lblInicializacao.Text = "String Inicialização:";
            // 
            // lblColunas
            // 
            this.lblColunas.AutoSize = true;
            this.lblColunas.BackColor = System.Drawing.Color.Transparent;
            this.lblColunas.Location = new System.Drawing.Point(517, 215);
            this.lblColunas.Name = "lblColunas";
            this.lblColunas.Size = new System.Drawing.Size(86, 14);
            this.lblColunas.TabIndex = 12;
            this.lblColunas.Text = "Qtd.Colunas:";
            // 
            // lblCfe
            // 
            this.lblCfe.AutoSize = true;
            this.lblCfe.BackColor = System.Drawing.Color.Transparent;
            this.lblCfe.Location = new System.Drawing.Point(362, 150);
            this.lblCfe.Name = "lblCfe";
            this.lblCfe.Size = new System.Drawing.Size(112, 14);
            this.lblCfe.TabIndex = 5;
            this.lblCfe.Text = "CF-e preferencial:";
            // 
            // cmbCFe
            // 
            this.cmbCFe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCFe.FormattingEnabled = true;
            this.cmbCFe.Location = new System.Drawing.Point(480, 147);
            this.cmbCFe.Name = "cmbCFe";
            this.cmbCFe.Size = new System.Drawing.Size(81, 22);
            this.cmbCFe.TabIndex = 6;
            this.cmbCFe.TabStop = false;
            this.cmbCFe.SelectedIndexChanged += new System.EventHandler(this.Impressora_Changed);
            // 
            // chkLimparBuffer
            // 
            this.chkLimparBuffer.AutoSize = true;
            this.chkLimparBuffer.Location = new System.Drawing.Point(101, 188);
            this.chkLimparBuffer.Name = "chkLimparBuffer";
            this.chkLimparBuffer.Size = new System.Drawing.Size(195, 18);
            this.chkLimparBuffer.TabIndex = 7;
            this.chkLimparBuffer.Text = "Limpar Buffer de Impressão";
            this.chkLimparBuffer.UseVisualStyleBackColor = true;
            this.chkLimparBuffer.CheckedChanged += new System.EventHandler(this.Impressora_Changed);
            // 
            // chkGaveta
            // 
            this.chkGaveta.AutoSize = true;
            this.chkGaveta.Location = new System.Drawing.Point(101, 151);
            this.chkGaveta.Name = "chkGaveta";
            this.chkGaveta.Size = new System.Drawing.Size(68, 18);
            this.chkGaveta.TabIndex = 4;
            this.chkGaveta.Text = "Gaveta";
            this.chkGaveta.UseVisualStyleBackColor = true;
            this.chkGaveta.CheckedChanged += new System.EventHandler(this.Impressora_Changed);
            // 
            // lblLocalImpressora
            // 
            this.lblLocalImpressora.AutoSize = true;
            this.lblLocalImpressora.BackColor = System.Drawing.Color.Transparent;
            this.lblLocalImpressora.Location = new System.Drawing.Point(98, 88);
            this.lblLocalImpressora.Name = "lblLocalImpressora";
            this.lblLocalImpressora.Size = new System.Drawing.Size(129, 14);
            this.lblLocalImpressora.TabIndex = 2;
            this.lblLocalImpressora.Text = "Local da Impressora";
            // 
            // cmbLocalImpressora
            // 
            this.cmbLocalImpressora.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLocalImpressora.FormattingEnabled = true;
            this.cmbLocalImpressora.Items.AddRange(new object[] {
            "DARUMA",
            "DIEBOLD",
            "EPSON",
            "ELGIN",
            "BEMATECH",
            "SWEDA"});
            this.cmbLocalImpressora.Location = new System.Drawing.Point(101, 105);
            this.cmbLocalImpressora.Name = "cmbLocalImpressora";
            this.cmbLocalImpressora.Size = new System.Drawing.Size(460, 22);
            this.cmbLocalImpressora.TabIndex = 3;
            this.cmbLocalImpressora.SelectedIndexChanged += new System.EventHandler(this.Impressora_Changed);
            // 
            // btnCancelarCfgImpressora
            // 
            this.btnCancelarCfgImpressora.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancelarCfgImpressora.Location = new System.Drawing.Point(529, 301);
            this.btnCancelarCfgImpressora.Name = "btnCancelarCfgImpressora";
            this.btnCancelarCfgImpressora.Size = new System.Drawing.Size(119, 25);
            this.btnCancelarCfgImpressora.TabIndex = 9;
            this.btnCancelarCfgImpressora.Text = "Cancelar";
            this.btnCancelarCfgImpressora.UseVisualStyleBackColor = true;
            this.btnCancelarCfgImpressora.Click += new System.EventHandler(this.btnCancelarCfgImpressora_Click);
            // 
            // btnSalvarCfgImpressora
            // 
            this.btnSalvarCfgImpressora.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSalvarCfgImpressora.Location = new System.Drawing.Point(404, 301);
            this.btnSalvarCfgImpressora.Name = "btnSalvarCfgImpressora";
            this.btnSalvarCfgImpressora.Size = new System.Drawing.Size(119, 25);
            this.btnSalvarCfgImpressora.TabIndex = 8;
            this.btnSalvarCfgImpressora.Text = "Salvar";
            this.btnSalvarCfgImpressora.UseVisualStyleBackColor = true;
            this.btnSalvarCfgImpressora.Click += new System.EventHandler(this.btnSalvarCfgImpressora_Click);
            // 
            // ntLabel7
            // 
            this.ntLabel7.AutoSize = true;
            this.ntLabel7.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel7.Location = new System.Drawing.Point(98, 31);
            this.ntLabel7.Name = "ntLabel7";
            this.ntLabel7.Size = new System.Drawing.Size(70, 14);
            this.ntLabel7.TabIndex = 0;
            this.ntLabel7.Text = "Fabricante";
            // 
            // cmbFabricante
            // 
            this.cmbFabricante.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFabricante.FormattingEnabled = true;
            this.cmbFabricante.Items.AddRange(new object[] {
            "SEM IMPRESSORA",
            "DARUMA",
            "DIEBOLD",
            "EPSON",
            "ELGIN",
            "ELGIN i7",
            "BEMATECH",
            "PERTO PRINTER 1AG",
            "SWEDA SI 150",
            "SWEDA SI 250",
            "Salvar PDF"});
            this.cmbFabricante.Location = new System.Drawing.Point(101, 48);
            this.cmbFabricante.Name = "cmbFabricante";
            this.cmbFabricante.Size = new System.Drawing.Size(460, 22);
            this.cmbFabricante.TabIndex = 1;
            this.cmbFabricante.SelectedIndexChanged += new System.EventHandler(this.cmbFabricante_SelectedIndexChanged);
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.lblTaxaEntrega);
            this.tabPage5.Controls.Add(this.txtOrcCodTaxaEntrega);
            this.tabPage5.Controls.Add(this.txtOrcNcmPadrao);
            this.tabPage5.Controls.Add(this.frmTipoOrcamento);
            this.tabPage5.Controls.Add(this.chkOrcPrimeiro);
            this.tabPage5.Controls.Add(this.btnCancelarCfgOrcamento);
            this.tabPage5.Controls.Add(this.btnSalvarCfgOrcamento);
            this.tabPage5.Controls.Add(this.ntLabel47);
            this.tabPage5.Controls.Add(this.ntLabel48);
            this.tabPage5.Location = new System.Drawing.Point(4, 23);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage5.Size = new System.Drawing.Size(656, 334);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "Orçamento";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // lblTaxaEntrega
            // 
            this.lblTaxaEntrega.BackColor = System.Drawing.Color.Transparent;
            this.lblTaxaEntrega.Font = new System.Drawing.Font("Tahoma", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTaxaEntrega.Location = new System.Drawing.Point(295, 258);
            this.lblTaxaEntrega.Name = "lblTaxaEntrega";
            this.lblTaxaEntrega.Size = new System.Drawing.Size(353, 19);
            this.lblTaxaEntrega.TabIndex = 2;
            this.lblTaxaEntrega.Text = "Taxa de Entrega";
            // 
            // txtOrcCodTaxaEntrega
            // 
            this.txtOrcCodTaxaEntrega.Location = new System.Drawing.Point(189, 255);
            this.txtOrcCodTaxaEntrega.Name = "txtOrcCodTaxaEntrega";
            this.txtOrcCodTaxaEntrega.Size = new System.Drawing.Size(100, 22);
            this.txtOrcCodTaxaEntrega.TabIndex = 1;
            this.txtOrcCodTaxaEntrega.TextAnterior = null;
            this.txtOrcCodTaxaEntrega.TextChanged += new System.EventHandler(this.txt_TextChanged);
            this.txtOrcCodTaxaEntrega.Validated += new System.EventHandler(this.txtOrcCodTaxaEntrega_Validated);
            // 
            // txtOrcNcmPadrao
            // 
            this.txtOrcNcmPadrao.Location = new System.Drawing.Point(132, 280);
            this.txtOrcNcmPadrao.Name = "txtOrcNcmPadrao";
            this.txtOrcNcmPadrao.Size = new System.Drawing.Size(100, 22);
            this.txtOrcNcmPadrao.TabIndex = 4;
            this.txtOrcNcmPadrao.TextAnterior = null;
            this.txtOrcNcmPadrao.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // frmTipoOrcamento
            // 
            this.frmTipoOrcamento.Alignment = System.Windows.Forms.TabAlignment.Left;
            this.frmTipoOrcamento.Controls.Add(this.tabArquivoORC);
            this.frmTipoOrcamento.Controls.Add(this.tabAnotaAI);
            this.frmTipoOrcamento.Controls.Add(this.tabKhan);
            this.frmTipoOrcamento.Location = new System.Drawing.Point(8, 23);
            this.frmTipoOrcamento.Multiline = true;
            this.frmTipoOrcamento.Name = "frmTipoOrcamento";
            this.frmTipoOrcamento.SelectedIndex = 0;
            this.frmTipoOrcamento.Size = new System.Drawing.Size(640, 222);
            this.frmTipoOrcamento.TabIndex = 11;
            // 
            // tabArquivoORC
            // 
            this.tabArquivoORC.Controls.Add(this.ntLabel19);
            this.tabArquivoORC.Controls.Add(this.txtDirImport);
            this.tabArquivoORC.Controls.Add(this.txtDaysToDeadFile);
            this.tabArquivoORC.Controls.Add(this.txtDirExport);
            this.tabArquivoORC.Controls.Add(this.ntLabel5);
            this.tabArquivoORC.Controls.Add(this.ntLabel20);
            this.tabArquivoORC.Controls.Add(this.button2);
            this.tabArquivoORC.Controls.Add(this.button1);
            this.tabArquivoORC.Location = new System.Drawing.Point(25, 4);
            this.tabArquivoORC.Name = "tabArquivoORC";
            this.tabArquivoORC.Padding = new System.Windows.Forms.Padding(3);
            this.tabArquivoORC.Size = new System.Drawing.Size(611, 214);
            this.tabArquivoORC.TabIndex = 0;
            this.tabArquivoORC.Text = "Arquivo ORC";
            this.tabArquivoORC.UseVisualStyleBackColor = true;
            // 
            // ntLabel19
            // 
            this.ntLabel19.AutoSize = true;
            this.ntLabel19.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel19.Location = new System.Drawing.Point(51, 31);
            this.ntLabel19.Name = "ntLabel19";
            this.ntLabel19.Size = new System.Drawing.Size(155, 14);
            this.ntLabel19.TabIndex = 0;
            this.ntLabel19.Text = "Diretório de Importação";
            // 
            // txtDirImport
            // 
            this.txtDirImport.Location = new System.Drawing.Point(51, 48);
            this.txtDirImport.Name = "txtDirImport";
            this.txtDirImport.Size = new System.Drawing.Size(429, 22);
            this.txtDirImport.TabIndex = 1;
            this.txtDirImport.TextAnterior = null;
            this.txtDirImport.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // txtDaysToDeadFile
            // 
            this.txtDaysToDeadFile.Location = new System.Drawing.Point(242, 150);
            this.txtDaysToDeadFile.MaxLength = 4;
            this.txtDaysToDeadFile.Name = "txtDaysToDeadFile";
            this.txtDaysToDeadFile.Size = new System.Drawing.Size(44, 22);
            this.txtDaysToDeadFile.TabIndex = 7;
            this.txtDaysToDeadFile.TextAnterior = null;
            this.txtDaysToDeadFile.TextChanged += new System.EventHandler(this.txt_TextChanged);
            this.txtDaysToDeadFile.Validating += new System.ComponentModel.CancelEventHandler(this.txtDaysToDeadFile_Validating);
            // 
            // txtDirExport
            // 
            this.txtDirExport.Location = new System.Drawing.Point(51, 106);
            this.txtDirExport.Name = "txtDirExport";
            this.txtDirExport.Size = new System.Drawing.Size(429, 22);
            this.txtDirExport.TabIndex = 4;
            this.txtDirExport.TextAnterior = null;
            this.txtDirExport.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // ntLabel5
            // 
            this.ntLabel5.AutoSize = true;
            this.ntLabel5.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel5.Location = new System.Drawing.Point(51, 153);
            this.ntLabel5.Name = "ntLabel5";
            this.ntLabel5.Size = new System.Drawing.Size(269, 14);
            this.ntLabel5.TabIndex = 6;
            this.ntLabel5.Text = "Enviar para arquivo morto em              dias";
            // 
            // ntLabel20
            // 
            this.ntLabel20.AutoSize = true;
            this.ntLabel20.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel20.Location = new System.Drawing.Point(51, 89);
            this.ntLabel20.Name = "ntLabel20";
            this.ntLabel20.Size = new System.Drawing.Size(153, 14);
            this.ntLabel20.TabIndex = 3;
            this.ntLabel20.Text = "Diretório de Exportação";
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(484, 47);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(34, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = "...";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(484, 105);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(34, 23);
            this.button1.TabIndex = 5;
            this.button1.Text = "...";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // tabAnotaAI
            // 
            this.tabAnotaAI.Controls.Add(this.ntLabel50);
            this.tabAnotaAI.Controls.Add(this.cmbAnotaAI_MudarStatus);
            this.tabAnotaAI.Controls.Add(this.chkAnotaAI_ProntoEntrega);
            this.tabAnotaAI.Controls.Add(this.chkAnotaAI_emProducao);
            this.tabAnotaAI.Controls.Add(this.ntLabel49);
            this.tabAnotaAI.Controls.Add(this.imgAnotaAI);
            this.tabAnotaAI.Controls.Add(this.lblAnotaAiToken);
            this.tabAnotaAI.Controls.Add(this.txtAnotaAiToken);
            this.tabAnotaAI.Location = new System.Drawing.Point(25, 4);
            this.tabAnotaAI.Name = "tabAnotaAI";
            this.tabAnotaAI.Padding = new System.Windows.Forms.Padding(3);
            this.tabAnotaAI.Size = new System.Drawing.Size(611, 214);
            this.tabAnotaAI.TabIndex = 2;
            this.tabAnotaAI.Text = "AnotaAI";
            this.tabAnotaAI.UseVisualStyleBackColor = true;
            // 
            // ntLabel50
            // 
            this.ntLabel50.AutoSize = true;
            this.ntLabel50.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel50.Location = new System.Drawing.Point(370, 110);
            this.ntLabel50.Name = "ntLabel50";
            this.ntLabel50.Size = new System.Drawing.Size(235, 14);
            this.ntLabel50.TabIndex = 5;
            this.ntLabel50.Text = "Ao emitir cupom, mudar Status para:";
            // 
            // cmbAnotaAI_MudarStatus
            // 
            this.cmbAnotaAI_MudarStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAnotaAI_MudarStatus.FormattingEnabled = true;
            this.cmbAnotaAI_MudarStatus.Items.AddRange(new object[] {
            "Não mudar",
            "Pronto p/ Entrega",
            "Finalizado"});
            this.cmbAnotaAI_MudarStatus.Location = new System.Drawing.Point(373, 130);
            this.cmbAnotaAI_MudarStatus.Name = "cmbAnotaAI_MudarStatus";
            this.cmbAnotaAI_MudarStatus.Size = new System.Drawing.Size(232, 22);
            this.cmbAnotaAI_MudarStatus.TabIndex = 6;
            this.cmbAnotaAI_MudarStatus.SelectedIndexChanged += new System.EventHandler(this.chk_CheckedChanged);
            // 
            // chkAnotaAI_ProntoEntrega
            // 
            this.chkAnotaAI_ProntoEntrega.AutoSize = true;
            this.chkAnotaAI_ProntoEntrega.Location = new System.Drawing.Point(15, 154);
            this.chkAnotaAI_ProntoEntrega.Name = "chkAnotaAI_ProntoEntrega";
            this.chkAnotaAI_ProntoEntrega.Size = new System.Drawing.Size(136, 18);
            this.chkAnotaAI_ProntoEntrega.TabIndex = 4;
            this.chkAnotaAI_ProntoEntrega.Text = "Pronto p/Entrega";
            this.chkAnotaAI_ProntoEntrega.UseVisualStyleBackColor = true;
            this.chkAnotaAI_ProntoEntrega.CheckedChanged += new System.EventHandler(this.chk_CheckedChanged);
            // 
            // chkAnotaAI_emProducao
            // 
            this.chkAnotaAI_emProducao.AutoSize = true;
            this.chkAnotaAI_emProducao.Location = new System.Drawing.Point(15, 130);
            this.chkAnotaAI_emProducao.Name = "chkAnotaAI_emProducao";
            this.chkAnotaAI_emProducao.Size = new System.Drawing.Size(106, 18);
            this.chkAnotaAI_emProducao.TabIndex = 3;
            this.chkAnotaAI_emProducao.Text = "Em produção";
            this.chkAnotaAI_emProducao.UseVisualStyleBackColor = true;
            this.chkAnotaAI_emProducao.CheckedChanged += new System.EventHandler(this.chk_CheckedChanged);
            // 
            // ntLabel49
            // 
            this.ntLabel49.AutoSize = true;
            this.ntLabel49.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel49.Location = new System.Drawing.Point(12, 110);
            this.ntLabel49.Name = "ntLabel49";
            this.ntLabel49.Size = new System.Drawing.Size(103, 14);
            this.ntLabel49.TabIndex = 2;
            this.ntLabel49.Text = "Buscar Pedidos:";
            // 
            // imgAnotaAI
            // 
            this.imgAnotaAI.BackColor = System.Drawing.Color.Transparent;
            this.imgAnotaAI.Cursor = System.Windows.Forms.Cursors.Hand;
            this.imgAnotaAI.Image = ((System.Drawing.Image)(resources.GetObject("imgAnotaAI.Image")));
            this.imgAnotaAI.Location = new System.Drawing.Point(15, 6);
            this.imgAnotaAI.Name = "imgAnotaAI";
            this.imgAnotaAI.Size = new System.Drawing.Size(111, 39);
            this.imgAnotaAI.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.imgAnotaAI.TabIndex = 4;
            this.imgAnotaAI.TabStop = false;
            this.imgAnotaAI.Transparencia = System.Drawing.Color.Empty;
            this.imgAnotaAI.Click += new System.EventHandler(this.imgAnotaAI_Click);
            // 
            // lblAnotaAiToken
            // 
            this.lblAnotaAiToken.AutoSize = true;
            this.lblAnotaAiToken.BackColor = System.Drawing.Color.Transparent;
            this.lblAnotaAiToken.Location = new System.Drawing.Point(12, 69);
            this.lblAnotaAiToken.Name = "lblAnotaAiToken";
            this.lblAnotaAiToken.Size = new System.Drawing.Size(44, 14);
            this.lblAnotaAiToken.TabIndex = 0;
            this.lblAnotaAiToken.Text = "Token";
            // 
            // txtAnotaAiToken
            // 
            this.txtAnotaAiToken.Location = new System.Drawing.Point(62, 65);
            this.txtAnotaAiToken.Name = "txtAnotaAiToken";
            this.txtAnotaAiToken.Size = new System.Drawing.Size(543, 22);
            this.txtAnotaAiToken.TabIndex = 1;
            this.txtAnotaAiToken.TextAnterior = null;
            this.txtAnotaAiToken.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // tabKhan
            // 
            this.tabKhan.Controls.Add(this.groupBox2);
            this.tabKhan.Controls.Add(this.groupBox1);
            this.tabKhan.Location = new System.Drawing.Point(25, 4);
            this.tabKhan.Name = "tabKhan";
            this.tabKhan.Padding = new System.Windows.Forms.Padding(3);
            this.tabKhan.Size = new System.Drawing.Size(611, 214);
            this.tabKhan.TabIndex = 1;
            this.tabKhan.Text = "Khan";
            this.tabKhan.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.ntLabel39);
            this.groupBox2.Controls.Add(this.cmdKhanModo);
            this.groupBox2.Controls.Add(this.ntLabel31);
            this.groupBox2.Controls.Add(this.txtKhanToken);
            this.groupBox2.Controls.Add(this.ntLabel30);
            this.groupBox2.Controls.Add(this.txtKhanCodEmpresa);
            this.groupBox2.Location = new System.Drawing.Point(10, 6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(597, 68);
            this.groupBox2.TabIndex = 27;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "API";
            // 
            // ntLabel39
            // 
            this.ntLabel39.AutoSize = true;
            this.ntLabel39.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel39.Location = new System.Drawing.Point(334, 21);
            this.ntLabel39.Name = "ntLabel39";
            this.ntLabel39.Size = new System.Drawing.Size(42, 14);
            this.ntLabel39.TabIndex = 17;
            this.ntLabel39.Text = "Modo";
            // 
            // cmdKhanModo
            // 
            this.cmdKhanModo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmdKhanModo.FormattingEnabled = true;
            this.cmdKhanModo.Items.AddRange(new object[] {
            "Importa Orçamento",
            "Exporta Venda"});
            this.cmdKhanModo.Location = new System.Drawing.Point(337, 38);
            this.cmdKhanModo.Name = "cmdKhanModo";
            this.cmdKhanModo.Size = new System.Drawing.Size(254, 22);
            this.cmdKhanModo.TabIndex = 10;
            this.cmdKhanModo.SelectedIndexChanged += new System.EventHandler(this.CmdKhanModo_SelectedIndexChanged);
            // 
            // ntLabel31
            // 
            this.ntLabel31.AutoSize = true;
            this.ntLabel31.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel31.Location = new System.Drawing.Point(130, 21);
            this.ntLabel31.Name = "ntLabel31";
            this.ntLabel31.Size = new System.Drawing.Size(44, 14);
            this.ntLabel31.TabIndex = 15;
            this.ntLabel31.Text = "Token";
            this.ntLabel31.Visible = false;
            // 
            // txtKhanToken
            // 
            this.txtKhanToken.Location = new System.Drawing.Point(133, 38);
            this.txtKhanToken.Name = "txtKhanToken";
            this.txtKhanToken.Size = new System.Drawing.Size(198, 22);
            this.txtKhanToken.TabIndex = 9;
            this.txtKhanToken.TextAnterior = null;
            this.txtKhanToken.Visible = false;
            this.txtKhanToken.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // ntLabel30
            // 
            this.ntLabel30.AutoSize = true;
            this.ntLabel30.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel30.Location = new System.Drawing.Point(3, 21);
            this.ntLabel30.Name = "ntLabel30";
            this.ntLabel30.Size = new System.Drawing.Size(124, 14);
            this.ntLabel30.TabIndex = 9;
            this.ntLabel30.Text = "Código da Empresa";
            // 
            // txtKhanCodEmpresa
            // 
            this.txtKhanCodEmpresa.Location = new System.Drawing.Point(6, 38);
            this.txtKhanCodEmpresa.Name = "txtKhanCodEmpresa";
            this.txtKhanCodEmpresa.Size = new System.Drawing.Size(121, 22);
            this.txtKhanCodEmpresa.TabIndex = 8;
            this.txtKhanCodEmpresa.TextAnterior = null;
            this.txtKhanCodEmpresa.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ntLabel38);
            this.groupBox1.Controls.Add(this.txtKhanSqlDataBase);
            this.groupBox1.Controls.Add(this.ntLabel37);
            this.groupBox1.Controls.Add(this.txtKhanSqlPass);
            this.groupBox1.Controls.Add(this.ntLabel36);
            this.groupBox1.Controls.Add(this.txtKhanSqlUser);
            this.groupBox1.Controls.Add(this.ntLabel35);
            this.groupBox1.Controls.Add(this.txtKhanSqlPorta);
            this.groupBox1.Controls.Add(this.ntLabel32);
            this.groupBox1.Controls.Add(this.txtKhanSqlServer);
            this.groupBox1.Location = new System.Drawing.Point(9, 85);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(599, 113);
            this.groupBox1.TabIndex = 26;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "SQL";
            // 
            // ntLabel38
            // 
            this.ntLabel38.AutoSize = true;
            this.ntLabel38.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel38.Location = new System.Drawing.Point(2, 64);
            this.ntLabel38.Name = "ntLabel38";
            this.ntLabel38.Size = new System.Drawing.Size(95, 14);
            this.ntLabel38.TabIndex = 25;
            this.ntLabel38.Text = "Base de dados";
            // 
            // txtKhanSqlDataBase
            // 
            this.txtKhanSqlDataBase.Location = new System.Drawing.Point(5, 81);
            this.txtKhanSqlDataBase.Name = "txtKhanSqlDataBase";
            this.txtKhanSqlDataBase.Size = new System.Drawing.Size(238, 22);
            this.txtKhanSqlDataBase.TabIndex = 13;
            this.txtKhanSqlDataBase.TextAnterior = null;
            // 
            // ntLabel37
            // 
            this.ntLabel37.AutoSize = true;
            this.ntLabel37.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel37.Location = new System.Drawing.Point(423, 64);
            this.ntLabel37.Name = "ntLabel37";
            this.ntLabel37.Size = new System.Drawing.Size(45, 14);
            this.ntLabel37.TabIndex = 23;
            this.ntLabel37.Text = "Senha";
            // 
            // txtKhanSqlPass
            // 
            this.txtKhanSqlPass.Location = new System.Drawing.Point(426, 81);
            this.txtKhanSqlPass.Name = "txtKhanSqlPass";
            this.txtKhanSqlPass.Size = new System.Drawing.Size(168, 22);
            this.txtKhanSqlPass.TabIndex = 15;
            this.txtKhanSqlPass.TextAnterior = null;
            this.txtKhanSqlPass.UseSystemPasswordChar = true;
            // 
            // ntLabel36
            // 
            this.ntLabel36.AutoSize = true;
            this.ntLabel36.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel36.Location = new System.Drawing.Point(249, 64);
            this.ntLabel36.Name = "ntLabel36";
            this.ntLabel36.Size = new System.Drawing.Size(52, 14);
            this.ntLabel36.TabIndex = 21;
            this.ntLabel36.Text = "Usuário";
            // 
            // txtKhanSqlUser
            // 
            this.txtKhanSqlUser.Location = new System.Drawing.Point(252, 81);
            this.txtKhanSqlUser.Name = "txtKhanSqlUser";
            this.txtKhanSqlUser.Size = new System.Drawing.Size(168, 22);
            this.txtKhanSqlUser.TabIndex = 14;
            this.txtKhanSqlUser.TextAnterior = null;
            // 
            // ntLabel35
            // 
            this.ntLabel35.AutoSize = true;
            this.ntLabel35.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel35.Location = new System.Drawing.Point(520, 17);
            this.ntLabel35.Name = "ntLabel35";
            this.ntLabel35.Size = new System.Drawing.Size(41, 14);
            this.ntLabel35.TabIndex = 19;
            this.ntLabel35.Text = "Porta";
            // 
            // txtKhanSqlPorta
            // 
            this.txtKhanSqlPorta.Location = new System.Drawing.Point(523, 34);
            this.txtKhanSqlPorta.Name = "txtKhanSqlPorta";
            this.txtKhanSqlPorta.Size = new System.Drawing.Size(71, 22);
            this.txtKhanSqlPorta.TabIndex = 12;
            this.txtKhanSqlPorta.TextAnterior = null;
            // 
            // ntLabel32
            // 
            this.ntLabel32.AutoSize = true;
            this.ntLabel32.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel32.Location = new System.Drawing.Point(2, 17);
            this.ntLabel32.Name = "ntLabel32";
            this.ntLabel32.Size = new System.Drawing.Size(58, 14);
            this.ntLabel32.TabIndex = 17;
            this.ntLabel32.Text = "Servidor";
            // 
            // txtKhanSqlServer
            // 
            this.txtKhanSqlServer.Location = new System.Drawing.Point(5, 34);
            this.txtKhanSqlServer.Name = "txtKhanSqlServer";
            this.txtKhanSqlServer.Size = new System.Drawing.Size(512, 22);
            this.txtKhanSqlServer.TabIndex = 11;
            this.txtKhanSqlServer.TextAnterior = null;
            // 
            // chkOrcPrimeiro
            // 
            this.chkOrcPrimeiro.AutoSize = true;
            this.chkOrcPrimeiro.Location = new System.Drawing.Point(19, 308);
            this.chkOrcPrimeiro.Name = "chkOrcPrimeiro";
            this.chkOrcPrimeiro.Size = new System.Drawing.Size(268, 18);
            this.chkOrcPrimeiro.TabIndex = 5;
            this.chkOrcPrimeiro.Text = "Iniciar a venda solicitando o Orçamento";
            this.chkOrcPrimeiro.UseVisualStyleBackColor = true;
            this.chkOrcPrimeiro.CheckedChanged += new System.EventHandler(this.chkOrcPrimeiro_CheckedChanged);
            // 
            // btnCancelarCfgOrcamento
            // 
            this.btnCancelarCfgOrcamento.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancelarCfgOrcamento.Location = new System.Drawing.Point(529, 301);
            this.btnCancelarCfgOrcamento.Name = "btnCancelarCfgOrcamento";
            this.btnCancelarCfgOrcamento.Size = new System.Drawing.Size(119, 25);
            this.btnCancelarCfgOrcamento.TabIndex = 7;
            this.btnCancelarCfgOrcamento.Text = "Cancelar";
            this.btnCancelarCfgOrcamento.UseVisualStyleBackColor = true;
            this.btnCancelarCfgOrcamento.Click += new System.EventHandler(this.btnCancelarCfgOrcamento_Click);
            // 
            // btnSalvarCfgOrcamento
            // 
            this.btnSalvarCfgOrcamento.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSalvarCfgOrcamento.Location = new System.Drawing.Point(404, 301);
            this.btnSalvarCfgOrcamento.Name = "btnSalvarCfgOrcamento";
            this.btnSalvarCfgOrcamento.Size = new System.Drawing.Size(119, 25);
            this.btnSalvarCfgOrcamento.TabIndex = 6;
            this.btnSalvarCfgOrcamento.Text = "Salvar";
            this.btnSalvarCfgOrcamento.UseVisualStyleBackColor = true;
            this.btnSalvarCfgOrcamento.Click += new System.EventHandler(this.btnSalvarCfgOrcamento_Click);
            // 
            // ntLabel47
            // 
            this.ntLabel47.AutoSize = true;
            this.ntLabel47.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel47.Location = new System.Drawing.Point(45, 282);
            this.ntLabel47.Name = "ntLabel47";
            this.ntLabel47.Size = new System.Drawing.Size(81, 14);
            this.ntLabel47.TabIndex = 3;
            this.ntLabel47.Text = "NCM padrão";
            // 
            // ntLabel48
            // 
            this.ntLabel48.AutoSize = true;
            this.ntLabel48.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel48.Location = new System.Drawing.Point(45, 258);
            this.ntLabel48.Name = "ntLabel48";
            this.ntLabel48.Size = new System.Drawing.Size(138, 14);
            this.ntLabel48.TabIndex = 0;
            this.ntLabel48.Text = "Cód. Taxa de Entrega";
            // 
            // tabPage9
            // 
            this.tabPage9.Controls.Add(this.btnCancelarCatraca);
            this.tabPage9.Controls.Add(this.btnSalvarCatraca);
            this.tabPage9.Controls.Add(this.ntFrame1);
            this.tabPage9.Location = new System.Drawing.Point(4, 23);
            this.tabPage9.Name = "tabPage9";
            this.tabPage9.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage9.Size = new System.Drawing.Size(656, 334);
            this.tabPage9.TabIndex = 8;
            this.tabPage9.Text = "Catraca";
            this.tabPage9.UseVisualStyleBackColor = true;
            // 
            // btnCancelarCatraca
            // 
            this.btnCancelarCatraca.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancelarCatraca.Location = new System.Drawing.Point(529, 301);
            this.btnCancelarCatraca.Name = "btnCancelarCatraca";
            this.btnCancelarCatraca.Size = new System.Drawing.Size(119, 25);
            this.btnCancelarCatraca.TabIndex = 20;
            this.btnCancelarCatraca.Text = "Cancelar";
            this.btnCancelarCatraca.UseVisualStyleBackColor = true;
            this.btnCancelarCatraca.Click += new System.EventHandler(this.btnCancelarCatraca_Click);
            // 
            // btnSalvarCatraca
            // 
            this.btnSalvarCatraca.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSalvarCatraca.Location = new System.Drawing.Point(404, 301);
            this.btnSalvarCatraca.Name = "btnSalvarCatraca";
            this.btnSalvarCatraca.Size = new System.Drawing.Size(119, 25);
            this.btnSalvarCatraca.TabIndex = 19;
            this.btnSalvarCatraca.Text = "Salvar";
            this.btnSalvarCatraca.UseVisualStyleBackColor = true;
            this.btnSalvarCatraca.Click += new System.EventHandler(this.btnSalvarCatraca_Click);
            // 
            // ntFrame1
            // 
            this.ntFrame1.Alignment = System.Windows.Forms.TabAlignment.Left;
            this.ntFrame1.Controls.Add(this.tabPage10);
            this.ntFrame1.Location = new System.Drawing.Point(8, 23);
            this.ntFrame1.Multiline = true;
            this.ntFrame1.Name = "ntFrame1";
            this.ntFrame1.SelectedIndex = 0;
            this.ntFrame1.Size = new System.Drawing.Size(640, 222);
            this.ntFrame1.TabIndex = 0;
            // 
            // tabPage10
            // 
            this.tabPage10.Controls.Add(this.txtCatracaAS_Tamanho);
            this.tabPage10.Controls.Add(this.ntLabel45);
            this.tabPage10.Controls.Add(this.ntLabel44);
            this.tabPage10.Controls.Add(this.txtCatracaAS_Diretorio);
            this.tabPage10.Controls.Add(this.cmdCatracaAS_Diretorio);
            this.tabPage10.Location = new System.Drawing.Point(25, 4);
            this.tabPage10.Name = "tabPage10";
            this.tabPage10.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage10.Size = new System.Drawing.Size(611, 214);
            this.tabPage10.TabIndex = 0;
            this.tabPage10.Text = "Acesso e Soluções";
            this.tabPage10.UseVisualStyleBackColor = true;
            // 
            // txtCatracaAS_Tamanho
            // 
            this.txtCatracaAS_Tamanho.Location = new System.Drawing.Point(214, 79);
            this.txtCatracaAS_Tamanho.Name = "txtCatracaAS_Tamanho";
            this.txtCatracaAS_Tamanho.Size = new System.Drawing.Size(28, 22);
            this.txtCatracaAS_Tamanho.TabIndex = 9;
            this.txtCatracaAS_Tamanho.TextAnterior = null;
            this.txtCatracaAS_Tamanho.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // ntLabel45
            // 
            this.ntLabel45.AutoSize = true;
            this.ntLabel45.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel45.Location = new System.Drawing.Point(19, 82);
            this.ntLabel45.Name = "ntLabel45";
            this.ntLabel45.Size = new System.Drawing.Size(189, 14);
            this.ntLabel45.TabIndex = 8;
            this.ntLabel45.Text = "Tamanho do código de barras";
            // 
            // ntLabel44
            // 
            this.ntLabel44.AutoSize = true;
            this.ntLabel44.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel44.Location = new System.Drawing.Point(19, 16);
            this.ntLabel44.Name = "ntLabel44";
            this.ntLabel44.Size = new System.Drawing.Size(123, 14);
            this.ntLabel44.TabIndex = 3;
            this.ntLabel44.Text = "Diretório dos XMLs";
            // 
            // txtCatracaAS_Diretorio
            // 
            this.txtCatracaAS_Diretorio.Location = new System.Drawing.Point(19, 33);
            this.txtCatracaAS_Diretorio.Name = "txtCatracaAS_Diretorio";
            this.txtCatracaAS_Diretorio.Size = new System.Drawing.Size(429, 22);
            this.txtCatracaAS_Diretorio.TabIndex = 4;
            this.txtCatracaAS_Diretorio.TextAnterior = null;
            this.txtCatracaAS_Diretorio.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // cmdCatracaAS_Diretorio
            // 
            this.cmdCatracaAS_Diretorio.Location = new System.Drawing.Point(452, 32);
            this.cmdCatracaAS_Diretorio.Name = "cmdCatracaAS_Diretorio";
            this.cmdCatracaAS_Diretorio.Size = new System.Drawing.Size(34, 23);
            this.cmdCatracaAS_Diretorio.TabIndex = 5;
            this.cmdCatracaAS_Diretorio.Text = "...";
            this.cmdCatracaAS_Diretorio.UseVisualStyleBackColor = true;
            this.cmdCatracaAS_Diretorio.Click += new System.EventHandler(this.cmdCatracaAS_Diretorio_Click);
            // 
            // tabPage6
            // 
            this.tabPage6.Controls.Add(this.ntLabel42);
            this.tabPage6.Controls.Add(this.txtNomeMeioPagamentoPadrao);
            this.tabPage6.Controls.Add(this.txtCodigoMeioPagamentoPadrao);
            this.tabPage6.Controls.Add(this.ntLabel41);
            this.tabPage6.Controls.Add(this.btnCancelarTeclasProgramadas);
            this.tabPage6.Controls.Add(this.btnSalvarTeclasProgramadas);
            this.tabPage6.Controls.Add(this.txtNomeMeioPagamento4);
            this.tabPage6.Controls.Add(this.txtCodigoMeioPagamento4);
            this.tabPage6.Controls.Add(this.txtNomeMeioPagamento3);
            this.tabPage6.Controls.Add(this.txtCodigoMeioPagamento3);
            this.tabPage6.Controls.Add(this.txtNomeMeioPagamento2);
            this.tabPage6.Controls.Add(this.txtCodigoMeioPagamento2);
            this.tabPage6.Controls.Add(this.ntShape1);
            this.tabPage6.Controls.Add(this.ntLabel21);
            this.tabPage6.Controls.Add(this.txtNomeMeioPagamento1);
            this.tabPage6.Controls.Add(this.txtCodigoMeioPagamento1);
            this.tabPage6.Controls.Add(this.ntLabel18);
            this.tabPage6.Controls.Add(this.ntLabel17);
            this.tabPage6.Controls.Add(this.ntLabel16);
            this.tabPage6.Controls.Add(this.ntLabel13);
            this.tabPage6.Location = new System.Drawing.Point(4, 23);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage6.Size = new System.Drawing.Size(656, 334);
            this.tabPage6.TabIndex = 5;
            this.tabPage6.Text = "Pagamentos";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // ntLabel42
            // 
            this.ntLabel42.AutoSize = true;
            this.ntLabel42.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel42.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold);
            this.ntLabel42.Location = new System.Drawing.Point(17, 242);
            this.ntLabel42.Name = "ntLabel42";
            this.ntLabel42.Size = new System.Drawing.Size(135, 25);
            this.ntLabel42.TabIndex = 14;
            this.ntLabel42.Text = "Pgto. Padrão";
            // 
            // txtNomeMeioPagamentoPadrao
            // 
            this.txtNomeMeioPagamentoPadrao.BackColor = System.Drawing.SystemColors.Window;
            this.txtNomeMeioPagamentoPadrao.Enabled = false;
            this.txtNomeMeioPagamentoPadrao.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtNomeMeioPagamentoPadrao.Location = new System.Drawing.Point(200, 239);
            this.txtNomeMeioPagamentoPadrao.Name = "txtNomeMeioPagamentoPadrao";
            this.txtNomeMeioPagamentoPadrao.ReadOnly = true;
            this.txtNomeMeioPagamentoPadrao.Size = new System.Drawing.Size(352, 32);
            this.txtNomeMeioPagamentoPadrao.TabIndex = 16;
            this.txtNomeMeioPagamentoPadrao.TabStop = false;
            this.txtNomeMeioPagamentoPadrao.TextAnterior = null;
            // 
            // txtCodigoMeioPagamentoPadrao
            // 
            this.txtCodigoMeioPagamentoPadrao.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCodigoMeioPagamentoPadrao.Location = new System.Drawing.Point(153, 239);
            this.txtCodigoMeioPagamentoPadrao.MaxLength = 2;
            this.txtCodigoMeioPagamentoPadrao.Name = "txtCodigoMeioPagamentoPadrao";
            this.txtCodigoMeioPagamentoPadrao.Size = new System.Drawing.Size(41, 32);
            this.txtCodigoMeioPagamentoPadrao.TabIndex = 15;
            this.txtCodigoMeioPagamentoPadrao.TextAnterior = null;
            this.txtCodigoMeioPagamentoPadrao.TextChanged += new System.EventHandler(this.txtCodigoMeioPagamento_TextChanged);
            this.txtCodigoMeioPagamentoPadrao.Validating += new System.ComponentModel.CancelEventHandler(this.txtCodigoMeioPagamentoPadrao_Validating);
            this.txtCodigoMeioPagamentoPadrao.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCodigoMeioPagamentoPadrao_KeyDown);
            // 
            // ntLabel41
            // 
            this.ntLabel41.AutoSize = true;
            this.ntLabel41.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel41.Location = new System.Drawing.Point(60, 24);
            this.ntLabel41.Name = "ntLabel41";
            this.ntLabel41.Size = new System.Drawing.Size(81, 28);
            this.ntLabel41.TabIndex = 0;
            this.ntLabel41.Text = "Tecla\r\nProgramada";
            this.ntLabel41.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnCancelarTeclasProgramadas
            // 
            this.btnCancelarTeclasProgramadas.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancelarTeclasProgramadas.Location = new System.Drawing.Point(529, 301);
            this.btnCancelarTeclasProgramadas.Name = "btnCancelarTeclasProgramadas";
            this.btnCancelarTeclasProgramadas.Size = new System.Drawing.Size(119, 25);
            this.btnCancelarTeclasProgramadas.TabIndex = 18;
            this.btnCancelarTeclasProgramadas.Text = "Cancelar";
            this.btnCancelarTeclasProgramadas.UseVisualStyleBackColor = true;
            this.btnCancelarTeclasProgramadas.Click += new System.EventHandler(this.btnCancelarTeclasProgramadas_Click);
            // 
            // btnSalvarTeclasProgramadas
            // 
            this.btnSalvarTeclasProgramadas.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSalvarTeclasProgramadas.Location = new System.Drawing.Point(404, 301);
            this.btnSalvarTeclasProgramadas.Name = "btnSalvarTeclasProgramadas";
            this.btnSalvarTeclasProgramadas.Size = new System.Drawing.Size(119, 25);
            this.btnSalvarTeclasProgramadas.TabIndex = 17;
            this.btnSalvarTeclasProgramadas.Text = "Salvar";
            this.btnSalvarTeclasProgramadas.UseVisualStyleBackColor = true;
            this.btnSalvarTeclasProgramadas.Click += new System.EventHandler(this.btnSalvarTeclasProgramadas_Click);
            // 
            // txtNomeMeioPagamento4
            // 
            this.txtNomeMeioPagamento4.BackColor = System.Drawing.SystemColors.Window;
            this.txtNomeMeioPagamento4.Enabled = false;
            this.txtNomeMeioPagamento4.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtNomeMeioPagamento4.Location = new System.Drawing.Point(200, 172);
            this.txtNomeMeioPagamento4.Name = "txtNomeMeioPagamento4";
            this.txtNomeMeioPagamento4.ReadOnly = true;
            this.txtNomeMeioPagamento4.Size = new System.Drawing.Size(352, 32);
            this.txtNomeMeioPagamento4.TabIndex = 13;
            this.txtNomeMeioPagamento4.TabStop = false;
            this.txtNomeMeioPagamento4.TextAnterior = null;
            // 
            // txtCodigoMeioPagamento4
            // 
            this.txtCodigoMeioPagamento4.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCodigoMeioPagamento4.Location = new System.Drawing.Point(153, 172);
            this.txtCodigoMeioPagamento4.MaxLength = 2;
            this.txtCodigoMeioPagamento4.Name = "txtCodigoMeioPagamento4";
            this.txtCodigoMeioPagamento4.Size = new System.Drawing.Size(41, 32);
            this.txtCodigoMeioPagamento4.TabIndex = 12;
            this.txtCodigoMeioPagamento4.TextAnterior = null;
            this.txtCodigoMeioPagamento4.TextChanged += new System.EventHandler(this.txtCodigoMeioPagamento_TextChanged);
            this.txtCodigoMeioPagamento4.Validating += new System.ComponentModel.CancelEventHandler(this.txtCodigoMeioPagamento4_Validating);
            this.txtCodigoMeioPagamento4.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCodigoMeioPagamento4_KeyDown);
            // 
            // txtNomeMeioPagamento3
            // 
            this.txtNomeMeioPagamento3.BackColor = System.Drawing.SystemColors.Window;
            this.txtNomeMeioPagamento3.Enabled = false;
            this.txtNomeMeioPagamento3.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtNomeMeioPagamento3.Location = new System.Drawing.Point(200, 134);
            this.txtNomeMeioPagamento3.Name = "txtNomeMeioPagamento3";
            this.txtNomeMeioPagamento3.ReadOnly = true;
            this.txtNomeMeioPagamento3.Size = new System.Drawing.Size(352, 32);
            this.txtNomeMeioPagamento3.TabIndex = 10;
            this.txtNomeMeioPagamento3.TabStop = false;
            this.txtNomeMeioPagamento3.TextAnterior = null;
            // 
            // txtCodigoMeioPagamento3
            // 
            this.txtCodigoMeioPagamento3.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCodigoMeioPagamento3.Location = new System.Drawing.Point(153, 134);
            this.txtCodigoMeioPagamento3.MaxLength = 2;
            this.txtCodigoMeioPagamento3.Name = "txtCodigoMeioPagamento3";
            this.txtCodigoMeioPagamento3.Size = new System.Drawing.Size(41, 32);
            this.txtCodigoMeioPagamento3.TabIndex = 9;
            this.txtCodigoMeioPagamento3.TextAnterior = null;
            this.txtCodigoMeioPagamento3.TextChanged += new System.EventHandler(this.txtCodigoMeioPagamento_TextChanged);
            this.txtCodigoMeioPagamento3.Validating += new System.ComponentModel.CancelEventHandler(this.txtCodigoMeioPagamento3_Validating);
            this.txtCodigoMeioPagamento3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCodigoMeioPagamento3_KeyDown);
            // 
            // txtNomeMeioPagamento2
            // 
            this.txtNomeMeioPagamento2.BackColor = System.Drawing.SystemColors.Window;
            this.txtNomeMeioPagamento2.Enabled = false;
            this.txtNomeMeioPagamento2.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtNomeMeioPagamento2.Location = new System.Drawing.Point(200, 96);
            this.txtNomeMeioPagamento2.Name = "txtNomeMeioPagamento2";
            this.txtNomeMeioPagamento2.ReadOnly = true;
            this.txtNomeMeioPagamento2.Size = new System.Drawing.Size(352, 32);
            this.txtNomeMeioPagamento2.TabIndex = 7;
            this.txtNomeMeioPagamento2.TabStop = false;
            this.txtNomeMeioPagamento2.TextAnterior = null;
            // 
            // txtCodigoMeioPagamento2
            // 
            this.txtCodigoMeioPagamento2.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCodigoMeioPagamento2.Location = new System.Drawing.Point(153, 96);
            this.txtCodigoMeioPagamento2.MaxLength = 2;
            this.txtCodigoMeioPagamento2.Name = "txtCodigoMeioPagamento2";
            this.txtCodigoMeioPagamento2.Size = new System.Drawing.Size(41, 32);
            this.txtCodigoMeioPagamento2.TabIndex = 6;
            this.txtCodigoMeioPagamento2.TextAnterior = null;
            this.txtCodigoMeioPagamento2.TextChanged += new System.EventHandler(this.txtCodigoMeioPagamento_TextChanged);
            this.txtCodigoMeioPagamento2.Validating += new System.ComponentModel.CancelEventHandler(this.txtCodigoMeioPagamento2_Validating);
            this.txtCodigoMeioPagamento2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCodigoMeioPagamento2_KeyDown);
            // 
            // ntShape1
            // 
            this.ntShape1.BackColor = System.Drawing.Color.Transparent;
            this.ntShape1.CausesValidation = false;
            this.ntShape1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntShape1.Location = new System.Drawing.Point(142, 17);
            this.ntShape1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ntShape1.Name = "ntShape1";
            this.ntShape1.Size = new System.Drawing.Size(4, 195);
            this.ntShape1.TabIndex = 46;
            this.ntShape1.TabStop = false;
            // 
            // ntLabel21
            // 
            this.ntLabel21.AutoSize = true;
            this.ntLabel21.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel21.Location = new System.Drawing.Point(150, 31);
            this.ntLabel21.Name = "ntLabel21";
            this.ntLabel21.Size = new System.Drawing.Size(265, 14);
            this.ntLabel21.TabIndex = 1;
            this.ntLabel21.Text = "Fechar venda com a Forma de Pagamento:";
            // 
            // txtNomeMeioPagamento1
            // 
            this.txtNomeMeioPagamento1.BackColor = System.Drawing.SystemColors.Window;
            this.txtNomeMeioPagamento1.Enabled = false;
            this.txtNomeMeioPagamento1.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtNomeMeioPagamento1.Location = new System.Drawing.Point(200, 58);
            this.txtNomeMeioPagamento1.Name = "txtNomeMeioPagamento1";
            this.txtNomeMeioPagamento1.ReadOnly = true;
            this.txtNomeMeioPagamento1.Size = new System.Drawing.Size(352, 32);
            this.txtNomeMeioPagamento1.TabIndex = 4;
            this.txtNomeMeioPagamento1.TabStop = false;
            this.txtNomeMeioPagamento1.TextAnterior = null;
            // 
            // txtCodigoMeioPagamento1
            // 
            this.txtCodigoMeioPagamento1.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCodigoMeioPagamento1.Location = new System.Drawing.Point(153, 58);
            this.txtCodigoMeioPagamento1.MaxLength = 2;
            this.txtCodigoMeioPagamento1.Name = "txtCodigoMeioPagamento1";
            this.txtCodigoMeioPagamento1.Size = new System.Drawing.Size(41, 32);
            this.txtCodigoMeioPagamento1.TabIndex = 3;
            this.txtCodigoMeioPagamento1.TextAnterior = null;
            this.txtCodigoMeioPagamento1.TextChanged += new System.EventHandler(this.txtCodigoMeioPagamento_TextChanged);
            this.txtCodigoMeioPagamento1.Validating += new System.ComponentModel.CancelEventHandler(this.txtCodigoMeioPagamento1_Validating);
            this.txtCodigoMeioPagamento1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCodigoMeioPagamento1_KeyDown);
            // 
            // ntLabel18
            // 
            this.ntLabel18.AutoSize = true;
            this.ntLabel18.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel18.Location = new System.Drawing.Point(112, 183);
            this.ntLabel18.Name = "ntLabel18";
            this.ntLabel18.Size = new System.Drawing.Size(29, 14);
            this.ntLabel18.TabIndex = 11;
            this.ntLabel18.Text = "F10";
            // 
            // ntLabel17
            // 
            this.ntLabel17.AutoSize = true;
            this.ntLabel17.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel17.Location = new System.Drawing.Point(112, 145);
            this.ntLabel17.Name = "ntLabel17";
            this.ntLabel17.Size = new System.Drawing.Size(21, 14);
            this.ntLabel17.TabIndex = 8;
            this.ntLabel17.Text = "F9";
            // 
            // ntLabel16
            // 
            this.ntLabel16.AutoSize = true;
            this.ntLabel16.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel16.Location = new System.Drawing.Point(112, 107);
            this.ntLabel16.Name = "ntLabel16";
            this.ntLabel16.Size = new System.Drawing.Size(21, 14);
            this.ntLabel16.TabIndex = 5;
            this.ntLabel16.Text = "F8";
            // 
            // ntLabel13
            // 
            this.ntLabel13.AutoSize = true;
            this.ntLabel13.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel13.Location = new System.Drawing.Point(112, 69);
            this.ntLabel13.Name = "ntLabel13";
            this.ntLabel13.Size = new System.Drawing.Size(21, 14);
            this.ntLabel13.TabIndex = 2;
            this.ntLabel13.Text = "F7";
            // 
            // tabPage11
            // 
            this.tabPage11.Controls.Add(this.btnCancelarTef);
            this.tabPage11.Controls.Add(this.btnSalvarTef);
            this.tabPage11.Controls.Add(this.ntFrame2);
            this.tabPage11.Location = new System.Drawing.Point(4, 23);
            this.tabPage11.Name = "tabPage11";
            this.tabPage11.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage11.Size = new System.Drawing.Size(656, 334);
            this.tabPage11.TabIndex = 9;
            this.tabPage11.Text = "TEF";
            this.tabPage11.UseVisualStyleBackColor = true;
            // 
            // btnCancelarTef
            // 
            this.btnCancelarTef.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancelarTef.Location = new System.Drawing.Point(529, 301);
            this.btnCancelarTef.Name = "btnCancelarTef";
            this.btnCancelarTef.Size = new System.Drawing.Size(119, 25);
            this.btnCancelarTef.TabIndex = 1;
            this.btnCancelarTef.Text = "Cancelar";
            this.btnCancelarTef.UseVisualStyleBackColor = true;
            this.btnCancelarTef.Click += new System.EventHandler(this.btnCancelarTef_Click);
            // 
            // btnSalvarTef
            // 
            this.btnSalvarTef.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSalvarTef.Location = new System.Drawing.Point(404, 301);
            this.btnSalvarTef.Name = "btnSalvarTef";
            this.btnSalvarTef.Size = new System.Drawing.Size(119, 25);
            this.btnSalvarTef.TabIndex = 0;
            this.btnSalvarTef.Text = "Salvar";
            this.btnSalvarTef.UseVisualStyleBackColor = true;
            this.btnSalvarTef.Click += new System.EventHandler(this.btnSalvarTef_Click);
            // 
            // ntFrame2
            // 
            this.ntFrame2.Alignment = System.Windows.Forms.TabAlignment.Left;
            this.ntFrame2.Controls.Add(this.tabPage12);
            this.ntFrame2.Location = new System.Drawing.Point(8, 6);
            this.ntFrame2.Multiline = true;
            this.ntFrame2.Name = "ntFrame2";
            this.ntFrame2.SelectedIndex = 0;
            this.ntFrame2.Size = new System.Drawing.Size(640, 242);
            this.ntFrame2.TabIndex = 0;
            // 
            // tabPage12
            // 
            this.tabPage12.Controls.Add(this.ntLabel54);
            this.tabPage12.Controls.Add(this.txtTefPosControleNumSerialPos);
            this.tabPage12.Controls.Add(this.cmdPosControleTest);
            this.tabPage12.Controls.Add(this.ntLabel53);
            this.tabPage12.Controls.Add(this.ntLabel52);
            this.tabPage12.Controls.Add(this.txtTefPosControleSenha);
            this.tabPage12.Controls.Add(this.ntLabel51);
            this.tabPage12.Controls.Add(this.txtTefPosControleUsuario);
            this.tabPage12.Location = new System.Drawing.Point(25, 4);
            this.tabPage12.Name = "tabPage12";
            this.tabPage12.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage12.Size = new System.Drawing.Size(611, 234);
            this.tabPage12.TabIndex = 0;
            this.tabPage12.Text = "POS";
            this.tabPage12.UseVisualStyleBackColor = true;
            // 
            // ntLabel54
            // 
            this.ntLabel54.AutoSize = true;
            this.ntLabel54.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel54.Location = new System.Drawing.Point(9, 188);
            this.ntLabel54.Name = "ntLabel54";
            this.ntLabel54.Size = new System.Drawing.Size(120, 14);
            this.ntLabel54.TabIndex = 6;
            this.ntLabel54.Text = "Número Serial POS";
            // 
            // txtTefPosControleNumSerialPos
            // 
            this.txtTefPosControleNumSerialPos.Location = new System.Drawing.Point(135, 184);
            this.txtTefPosControleNumSerialPos.Name = "txtTefPosControleNumSerialPos";
            this.txtTefPosControleNumSerialPos.PasswordChar = '*';
            this.txtTefPosControleNumSerialPos.Size = new System.Drawing.Size(405, 22);
            this.txtTefPosControleNumSerialPos.TabIndex = 7;
            this.txtTefPosControleNumSerialPos.TextAnterior = null;
            this.toolTip1.SetToolTip(this.txtTefPosControleNumSerialPos, "Usado para direcionar a chamada para um POS específico. Usado quando a loja tem mais de um POS");
            this.txtTefPosControleNumSerialPos.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // cmdPosControleTest
            // 
            this.cmdPosControleTest.Location = new System.Drawing.Point(546, 133);
            this.cmdPosControleTest.Name = "cmdPosControleTest";
            this.cmdPosControleTest.Size = new System.Drawing.Size(56, 25);
            this.cmdPosControleTest.TabIndex = 5;
            this.cmdPosControleTest.Text = "Teste";
            this.cmdPosControleTest.UseVisualStyleBackColor = true;
            this.cmdPosControleTest.Click += new System.EventHandler(this.cmdPosControleTest_Click);
            // 
            // ntLabel53
            // 
            this.ntLabel53.AutoSize = true;
            this.ntLabel53.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel53.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold);
            this.ntLabel53.Location = new System.Drawing.Point(7, 60);
            this.ntLabel53.Name = "ntLabel53";
            this.ntLabel53.Size = new System.Drawing.Size(166, 25);
            this.ntLabel53.TabIndex = 0;
            this.ntLabel53.Text = "Credenciais API";
            // 
            // ntLabel52
            // 
            this.ntLabel52.AutoSize = true;
            this.ntLabel52.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel52.Location = new System.Drawing.Point(9, 138);
            this.ntLabel52.Name = "ntLabel52";
            this.ntLabel52.Size = new System.Drawing.Size(45, 14);
            this.ntLabel52.TabIndex = 3;
            this.ntLabel52.Text = "Senha";
            // 
            // txtTefPosControleSenha
            // 
            this.txtTefPosControleSenha.Location = new System.Drawing.Point(67, 134);
            this.txtTefPosControleSenha.Name = "txtTefPosControleSenha";
            this.txtTefPosControleSenha.PasswordChar = '*';
            this.txtTefPosControleSenha.Size = new System.Drawing.Size(473, 22);
            this.txtTefPosControleSenha.TabIndex = 4;
            this.txtTefPosControleSenha.TextAnterior = null;
            this.txtTefPosControleSenha.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // ntLabel51
            // 
            this.ntLabel51.AutoSize = true;
            this.ntLabel51.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel51.Location = new System.Drawing.Point(9, 110);
            this.ntLabel51.Name = "ntLabel51";
            this.ntLabel51.Size = new System.Drawing.Size(52, 14);
            this.ntLabel51.TabIndex = 1;
            this.ntLabel51.Text = "Usuário";
            // 
            // txtTefPosControleUsuario
            // 
            this.txtTefPosControleUsuario.Location = new System.Drawing.Point(67, 106);
            this.txtTefPosControleUsuario.Name = "txtTefPosControleUsuario";
            this.txtTefPosControleUsuario.Size = new System.Drawing.Size(535, 22);
            this.txtTefPosControleUsuario.TabIndex = 2;
            this.txtTefPosControleUsuario.TextAnterior = null;
            this.txtTefPosControleUsuario.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // tabPage7
            // 
            this.tabPage7.Controls.Add(this.chkControleAposProducao);
            this.tabPage7.Controls.Add(this.ntLabel40);
            this.tabPage7.Controls.Add(this.txtImpressoraProducaoLinhasFinalCupom);
            this.tabPage7.Controls.Add(this.txtImpressoraProducaoStringInicializacao);
            this.tabPage7.Controls.Add(this.txtImpressoraProducaoQtdColunas);
            this.tabPage7.Controls.Add(this.lblImpressoraProducaoStringInicializacao);
            this.tabPage7.Controls.Add(this.lblImpressoraProducaoQtdColunas);
            this.tabPage7.Controls.Add(this.chkEditar);
            this.tabPage7.Controls.Add(this.chkGuilhotinaProducao);
            this.tabPage7.Controls.Add(this.ntLabel25);
            this.tabPage7.Controls.Add(this.spnQtdVias);
            this.tabPage7.Controls.Add(this.ntLabel24);
            this.tabPage7.Controls.Add(this.cmbModeloProducao);
            this.tabPage7.Controls.Add(this.btnCancelarProducao);
            this.tabPage7.Controls.Add(this.btnSalvarImpProducao);
            this.tabPage7.Controls.Add(this.txtGrupos);
            this.tabPage7.Controls.Add(this.ntLabel23);
            this.tabPage7.Controls.Add(this.ntLabel22);
            this.tabPage7.Controls.Add(this.cmbImpressoraProdução);
            this.tabPage7.Controls.Add(this.cmdBuscaGrupos);
            this.tabPage7.Location = new System.Drawing.Point(4, 23);
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.Size = new System.Drawing.Size(656, 334);
            this.tabPage7.TabIndex = 6;
            this.tabPage7.Text = "Produção";
            this.tabPage7.UseVisualStyleBackColor = true;
            // 
            // chkControleAposProducao
            // 
            this.chkControleAposProducao.AutoSize = true;
            this.chkControleAposProducao.Location = new System.Drawing.Point(74, 227);
            this.chkControleAposProducao.Name = "chkControleAposProducao";
            this.chkControleAposProducao.Size = new System.Drawing.Size(363, 18);
            this.chkControleAposProducao.TabIndex = 11;
            this.chkControleAposProducao.Text = "Imprimir Controle Interno após o término da produção";
            this.chkControleAposProducao.UseVisualStyleBackColor = true;
            // 
            // ntLabel40
            // 
            this.ntLabel40.AutoSize = true;
            this.ntLabel40.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel40.Location = new System.Drawing.Point(68, 256);
            this.ntLabel40.Name = "ntLabel40";
            this.ntLabel40.Size = new System.Drawing.Size(161, 14);
            this.ntLabel40.TabIndex = 15;
            this.ntLabel40.Text = "Linhas no final do cupom";
            // 
            // txtImpressoraProducaoLinhasFinalCupom
            // 
            this.txtImpressoraProducaoLinhasFinalCupom.ColorOnFocus = System.Drawing.Color.Empty;
            this.txtImpressoraProducaoLinhasFinalCupom.CorFonteNegativo = System.Drawing.Color.Empty;
            this.txtImpressoraProducaoLinhasFinalCupom.CorFontePositivo = System.Drawing.Color.Empty;
            this.txtImpressoraProducaoLinhasFinalCupom.HabilitarValorNegativo = false;
            this.txtImpressoraProducaoLinhasFinalCupom.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.txtImpressoraProducaoLinhasFinalCupom.Location = new System.Drawing.Point(30, 253);
            this.txtImpressoraProducaoLinhasFinalCupom.Mask = "999999999";
            this.txtImpressoraProducaoLinhasFinalCupom.Name = "txtImpressoraProducaoLinhasFinalCupom";
            this.txtImpressoraProducaoLinhasFinalCupom.PromptChar = ' ';
            this.txtImpressoraProducaoLinhasFinalCupom.QuantidadeCasasDecimais = 0;
            this.txtImpressoraProducaoLinhasFinalCupom.Size = new System.Drawing.Size(32, 22);
            this.txtImpressoraProducaoLinhasFinalCupom.TabIndex = 14;
            this.txtImpressoraProducaoLinhasFinalCupom.Text = "        0";
            this.txtImpressoraProducaoLinhasFinalCupom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtImpressoraProducaoLinhasFinalCupom.TextAnterior = null;
            this.txtImpressoraProducaoLinhasFinalCupom.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // txtImpressoraProducaoStringInicializacao
            // 
            this.txtImpressoraProducaoStringInicializacao.Location = new System.Drawing.Point(376, 253);
            this.txtImpressoraProducaoStringInicializacao.Name = "txtImpressoraProducaoStringInicializacao";
            this.txtImpressoraProducaoStringInicializacao.Size = new System.Drawing.Size(272, 22);
            this.txtImpressoraProducaoStringInicializacao.TabIndex = 17;
            this.txtImpressoraProducaoStringInicializacao.TextAnterior = null;
            this.txtImpressoraProducaoStringInicializacao.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // txtImpressoraProducaoQtdColunas
            // 
            this.txtImpressoraProducaoQtdColunas.ColorOnFocus = System.Drawing.Color.Empty;
            this.txtImpressoraProducaoQtdColunas.CorFonteNegativo = System.Drawing.Color.Empty;
            this.txtImpressoraProducaoQtdColunas.CorFontePositivo = System.Drawing.Color.Empty;
            this.txtImpressoraProducaoQtdColunas.HabilitarValorNegativo = false;
            this.txtImpressoraProducaoQtdColunas.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.txtImpressoraProducaoQtdColunas.Location = new System.Drawing.Point(615, 225);
            this.txtImpressoraProducaoQtdColunas.Mask = "999999999";
            this.txtImpressoraProducaoQtdColunas.Name = "txtImpressoraProducaoQtdColunas";
            this.txtImpressoraProducaoQtdColunas.PromptChar = ' ';
            this.txtImpressoraProducaoQtdColunas.QuantidadeCasasDecimais = 0;
            this.txtImpressoraProducaoQtdColunas.Size = new System.Drawing.Size(33, 22);
            this.txtImpressoraProducaoQtdColunas.TabIndex = 13;
            this.txtImpressoraProducaoQtdColunas.Text = "        0";
            this.txtImpressoraProducaoQtdColunas.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtImpressoraProducaoQtdColunas.TextAnterior = null;
            this.txtImpressoraProducaoQtdColunas.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // lblImpressoraProducaoStringInicializacao
            // 
            this.lblImpressoraProducaoStringInicializacao.AutoSize = true;
            this.lblImpressoraProducaoStringInicializacao.BackColor = System.Drawing.Color.Transparent;
            this.lblImpressoraProducaoStringInicializacao.Location = new System.Drawing.Point(244, 256);
            this.lblImpressoraProducaoStringInicializacao.Name = "lblImpressoraProducaoStringInicializacao";
            this.lblImpressoraProducaoStringInicializacao.Size = new System.Drawing.Size(125, 14);
            this.lblImpressoraProducaoStringInicializacao.TabIndex = 16;
            this.lblImpressoraProducaoStringInicializacao.Text = "String Inicialização:";
            // 
            // lblImpressoraProducaoQtdColunas
            // 
            this.lblImpressoraProducaoQtdColunas.AutoSize = true;
            this.lblImpressoraProducaoQtdColunas.BackColor = System.Drawing.Color.Transparent;
            this.lblImpressoraProducaoQtdColunas.Location = new System.Drawing.Point(523, 228);
            this.lblImpressoraProducaoQtdColunas.Name = "lblImpressoraProducaoQtdColunas";
            this.lblImpressoraProducaoQtdColunas.Size = new System.Drawing.Size(86, 14);
            this.lblImpressoraProducaoQtdColunas.TabIndex = 12;
            this.lblImpressoraProducaoQtdColunas.Text = "Qtd.Colunas:";
            // 
            // chkEditar
            // 
            this.chkEditar.AutoSize = true;
            this.chkEditar.Location = new System.Drawing.Point(343, 112);
            this.chkEditar.Name = "chkEditar";
            this.chkEditar.Size = new System.Drawing.Size(100, 18);
            this.chkEditar.TabIndex = 7;
            this.chkEditar.Text = "Editar texto";
            this.chkEditar.UseVisualStyleBackColor = true;
            this.chkEditar.CheckedChanged += new System.EventHandler(this.chkEditar_CheckedChanged);
            // 
            // chkGuilhotinaProducao
            // 
            this.chkGuilhotinaProducao.AutoSize = true;
            this.chkGuilhotinaProducao.Location = new System.Drawing.Point(227, 111);
            this.chkGuilhotinaProducao.Name = "chkGuilhotinaProducao";
            this.chkGuilhotinaProducao.Size = new System.Drawing.Size(88, 18);
            this.chkGuilhotinaProducao.TabIndex = 6;
            this.chkGuilhotinaProducao.Text = "Guilhotina";
            this.chkGuilhotinaProducao.UseVisualStyleBackColor = true;
            this.chkGuilhotinaProducao.CheckedChanged += new System.EventHandler(this.chkGuilhotinaProducao_CheckedChanged);
            // 
            // ntLabel25
            // 
            this.ntLabel25.AutoSize = true;
            this.ntLabel25.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel25.Location = new System.Drawing.Point(72, 112);
            this.ntLabel25.Name = "ntLabel25";
            this.ntLabel25.Size = new System.Drawing.Size(62, 14);
            this.ntLabel25.TabIndex = 4;
            this.ntLabel25.Text = "Qtd. Vias";
            // 
            // spnQtdVias
            // 
            this.spnQtdVias.Location = new System.Drawing.Point(140, 110);
            this.spnQtdVias.Name = "spnQtdVias";
            this.spnQtdVias.Size = new System.Drawing.Size(64, 22);
            this.spnQtdVias.TabIndex = 5;
            this.spnQtdVias.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spnQtdVias.ValueChanged += new System.EventHandler(this.spnQtdVias_ValueChanged);
            // 
            // ntLabel24
            // 
            this.ntLabel24.AutoSize = true;
            this.ntLabel24.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel24.Location = new System.Drawing.Point(71, 11);
            this.ntLabel24.Name = "ntLabel24";
            this.ntLabel24.Size = new System.Drawing.Size(70, 14);
            this.ntLabel24.TabIndex = 0;
            this.ntLabel24.Text = "Fabricante";
            // 
            // cmbModeloProducao
            // 
            this.cmbModeloProducao.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbModeloProducao.FormattingEnabled = true;
            this.cmbModeloProducao.Items.AddRange(new object[] {
            "SEM IMPRESSORA",
            "DARUMA",
            "DIEBOLD",
            "EPSON",
            "ELGIN",
            "BEMATECH",
            "SWEDA"});
            this.cmbModeloProducao.Location = new System.Drawing.Point(74, 28);
            this.cmbModeloProducao.Name = "cmbModeloProducao";
            this.cmbModeloProducao.Size = new System.Drawing.Size(460, 22);
            this.cmbModeloProducao.TabIndex = 1;
            this.cmbModeloProducao.SelectedIndexChanged += new System.EventHandler(this.cmbModeloProducao_SelectedIndexChanged);
            // 
            // btnCancelarProducao
            // 
            this.btnCancelarProducao.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancelarProducao.Location = new System.Drawing.Point(529, 301);
            this.btnCancelarProducao.Name = "btnCancelarProducao";
            this.btnCancelarProducao.Size = new System.Drawing.Size(119, 25);
            this.btnCancelarProducao.TabIndex = 19;
            this.btnCancelarProducao.Text = "Cancelar";
            this.btnCancelarProducao.UseVisualStyleBackColor = true;
            this.btnCancelarProducao.Click += new System.EventHandler(this.btnCancelarProducao_Click);
            // 
            // btnSalvarImpProducao
            // 
            this.btnSalvarImpProducao.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSalvarImpProducao.Location = new System.Drawing.Point(404, 301);
            this.btnSalvarImpProducao.Name = "btnSalvarImpProducao";
            this.btnSalvarImpProducao.Size = new System.Drawing.Size(119, 25);
            this.btnSalvarImpProducao.TabIndex = 18;
            this.btnSalvarImpProducao.Text = "Salvar";
            this.btnSalvarImpProducao.UseVisualStyleBackColor = true;
            this.btnSalvarImpProducao.Click += new System.EventHandler(this.btnSalvarImpProducao_Click);
            // 
            // txtGrupos
            // 
            this.txtGrupos.Location = new System.Drawing.Point(121, 179);
            this.txtGrupos.Name = "txtGrupos";
            this.txtGrupos.Size = new System.Drawing.Size(413, 22);
            this.txtGrupos.TabIndex = 10;
            this.txtGrupos.TextAnterior = null;
            this.txtGrupos.TextChanged += new System.EventHandler(this.txtGrupos_TextChanged);
            // 
            // ntLabel23
            // 
            this.ntLabel23.AutoSize = true;
            this.ntLabel23.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel23.Location = new System.Drawing.Point(72, 150);
            this.ntLabel23.Name = "ntLabel23";
            this.ntLabel23.Size = new System.Drawing.Size(322, 14);
            this.ntLabel23.TabIndex = 8;
            this.ntLabel23.Text = "Imprimir somente mercadorias do seguintes Grupos";
            // 
            // ntLabel22
            // 
            this.ntLabel22.AutoSize = true;
            this.ntLabel22.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel22.Location = new System.Drawing.Point(71, 59);
            this.ntLabel22.Name = "ntLabel22";
            this.ntLabel22.Size = new System.Drawing.Size(210, 14);
            this.ntLabel22.TabIndex = 2;
            this.ntLabel22.Text = "Local da Impressora da Produção";
            // 
            // cmbImpressoraProdução
            // 
            this.cmbImpressoraProdução.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbImpressoraProdução.FormattingEnabled = true;
            this.cmbImpressoraProdução.Location = new System.Drawing.Point(74, 76);
            this.cmbImpressoraProdução.Name = "cmbImpressoraProdução";
            this.cmbImpressoraProdução.Size = new System.Drawing.Size(460, 22);
            this.cmbImpressoraProdução.TabIndex = 3;
            this.cmbImpressoraProdução.SelectedIndexChanged += new System.EventHandler(this.cmbImpressoraProdução_SelectedIndexChanged);
            // 
            // cmdBuscaGrupos
            // 
            this.cmdBuscaGrupos.Image = global::JetLojaVenda.Properties.Resources.lupa;
            this.cmdBuscaGrupos.Location = new System.Drawing.Point(74, 167);
            this.cmdBuscaGrupos.Name = "cmdBuscaGrupos";
            this.cmdBuscaGrupos.Size = new System.Drawing.Size(41, 43);
            this.cmdBuscaGrupos.TabIndex = 9;
            this.cmdBuscaGrupos.UseVisualStyleBackColor = true;
            this.cmdBuscaGrupos.Click += new System.EventHandler(this.cmdBuscaGrupos_Click);
            // 
            // tabPage8
            // 
            this.tabPage8.Controls.Add(this.btnCancelarBalanca);
            this.tabPage8.Controls.Add(this.btnSalvarBalanca);
            this.tabPage8.Controls.Add(this.cbBalancaControleFluxo);
            this.tabPage8.Controls.Add(this.lblBalancaControleFluxo);
            this.tabPage8.Controls.Add(this.cbBalancaBits);
            this.tabPage8.Controls.Add(this.lblBalancaBits);
            this.tabPage8.Controls.Add(this.cbBalancaStopBit);
            this.tabPage8.Controls.Add(this.lblBalancaStopBit);
            this.tabPage8.Controls.Add(this.cbBalancaParidade);
            this.tabPage8.Controls.Add(this.lblBalancaParidade);
            this.tabPage8.Controls.Add(this.cbBalancaVelocidade);
            this.tabPage8.Controls.Add(this.lblBalancaVelocidade);
            this.tabPage8.Controls.Add(this.cbBalancaPorta);
            this.tabPage8.Controls.Add(this.lblBalancaPorta);
            this.tabPage8.Controls.Add(this.ntLabel27);
            this.tabPage8.Controls.Add(this.cbBalancaModelo);
            this.tabPage8.Location = new System.Drawing.Point(4, 23);
            this.tabPage8.Name = "tabPage8";
            this.tabPage8.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage8.Size = new System.Drawing.Size(656, 334);
            this.tabPage8.TabIndex = 7;
            this.tabPage8.Text = "Balança";
            this.tabPage8.UseVisualStyleBackColor = true;
            // 
            // btnCancelarBalanca
            // 
            this.btnCancelarBalanca.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancelarBalanca.Location = new System.Drawing.Point(529, 301);
            this.btnCancelarBalanca.Name = "btnCancelarBalanca";
            this.btnCancelarBalanca.Size = new System.Drawing.Size(119, 25);
            this.btnCancelarBalanca.TabIndex = 15;
            this.btnCancelarBalanca.Text = "Cancelar";
            this.btnCancelarBalanca.UseVisualStyleBackColor = true;
            this.btnCancelarBalanca.Click += new System.EventHandler(this.btnCancelarBalanca_Click);
            // 
            // btnSalvarBalanca
            // 
            this.btnSalvarBalanca.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSalvarBalanca.Location = new System.Drawing.Point(404, 301);
            this.btnSalvarBalanca.Name = "btnSalvarBalanca";
            this.btnSalvarBalanca.Size = new System.Drawing.Size(119, 25);
            this.btnSalvarBalanca.TabIndex = 14;
            this.btnSalvarBalanca.Text = "Salvar";
            this.btnSalvarBalanca.UseVisualStyleBackColor = true;
            this.btnSalvarBalanca.Click += new System.EventHandler(this.btnSalvarBalanca_Click);
            // 
            // cbBalancaControleFluxo
            // 
            this.cbBalancaControleFluxo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBalancaControleFluxo.FormattingEnabled = true;
            this.cbBalancaControleFluxo.Location = new System.Drawing.Point(410, 185);
            this.cbBalancaControleFluxo.Name = "cbBalancaControleFluxo";
            this.cbBalancaControleFluxo.Size = new System.Drawing.Size(145, 22);
            this.cbBalancaControleFluxo.TabIndex = 13;
            this.cbBalancaControleFluxo.SelectedIndexChanged += new System.EventHandler(this.cbBalancaControleFluxo_SelectedIndexChanged);
            // 
            // lblBalancaControleFluxo
            // 
            this.lblBalancaControleFluxo.AutoSize = true;
            this.lblBalancaControleFluxo.BackColor = System.Drawing.Color.Transparent;
            this.lblBalancaControleFluxo.Location = new System.Drawing.Point(289, 188);
            this.lblBalancaControleFluxo.Name = "lblBalancaControleFluxo";
            this.lblBalancaControleFluxo.Size = new System.Drawing.Size(115, 14);
            this.lblBalancaControleFluxo.TabIndex = 12;
            this.lblBalancaControleFluxo.Text = "Controle de Fluxo";
            // 
            // cbBalancaBits
            // 
            this.cbBalancaBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBalancaBits.FormattingEnabled = true;
            this.cbBalancaBits.Location = new System.Drawing.Point(410, 101);
            this.cbBalancaBits.Name = "cbBalancaBits";
            this.cbBalancaBits.Size = new System.Drawing.Size(145, 22);
            this.cbBalancaBits.TabIndex = 11;
            this.cbBalancaBits.SelectedIndexChanged += new System.EventHandler(this.cbBalancaBits_SelectedIndexChanged);
            // 
            // lblBalancaBits
            // 
            this.lblBalancaBits.AutoSize = true;
            this.lblBalancaBits.BackColor = System.Drawing.Color.Transparent;
            this.lblBalancaBits.Location = new System.Drawing.Point(314, 104);
            this.lblBalancaBits.Name = "lblBalancaBits";
            this.lblBalancaBits.Size = new System.Drawing.Size(90, 14);
            this.lblBalancaBits.TabIndex = 10;
            this.lblBalancaBits.Text = "Bits de dados";
            // 
            // cbBalancaStopBit
            // 
            this.cbBalancaStopBit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBalancaStopBit.FormattingEnabled = true;
            this.cbBalancaStopBit.Location = new System.Drawing.Point(410, 157);
            this.cbBalancaStopBit.Name = "cbBalancaStopBit";
            this.cbBalancaStopBit.Size = new System.Drawing.Size(145, 22);
            this.cbBalancaStopBit.TabIndex = 9;
            this.cbBalancaStopBit.SelectedIndexChanged += new System.EventHandler(this.cbBalancaStopBit_SelectedIndexChanged);
            // 
            // lblBalancaStopBit
            // 
            this.lblBalancaStopBit.AutoSize = true;
            this.lblBalancaStopBit.BackColor = System.Drawing.Color.Transparent;
            this.lblBalancaStopBit.Location = new System.Drawing.Point(309, 160);
            this.lblBalancaStopBit.Name = "lblBalancaStopBit";
            this.lblBalancaStopBit.Size = new System.Drawing.Size(95, 14);
            this.lblBalancaStopBit.TabIndex = 8;
            this.lblBalancaStopBit.Text = "Bits de parada";
            // 
            // cbBalancaParidade
            // 
            this.cbBalancaParidade.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBalancaParidade.FormattingEnabled = true;
            this.cbBalancaParidade.Location = new System.Drawing.Point(410, 129);
            this.cbBalancaParidade.Name = "cbBalancaParidade";
            this.cbBalancaParidade.Size = new System.Drawing.Size(145, 22);
            this.cbBalancaParidade.TabIndex = 7;
            this.cbBalancaParidade.SelectedIndexChanged += new System.EventHandler(this.cbBalancaParidade_SelectedIndexChanged);
            // 
            // lblBalancaParidade
            // 
            this.lblBalancaParidade.AutoSize = true;
            this.lblBalancaParidade.BackColor = System.Drawing.Color.Transparent;
            this.lblBalancaParidade.Location = new System.Drawing.Point(344, 132);
            this.lblBalancaParidade.Name = "lblBalancaParidade";
            this.lblBalancaParidade.Size = new System.Drawing.Size(60, 14);
            this.lblBalancaParidade.TabIndex = 6;
            this.lblBalancaParidade.Text = "Paridade";
            // 
            // cbBalancaVelocidade
            // 
            this.cbBalancaVelocidade.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBalancaVelocidade.FormattingEnabled = true;
            this.cbBalancaVelocidade.Location = new System.Drawing.Point(410, 73);
            this.cbBalancaVelocidade.Name = "cbBalancaVelocidade";
            this.cbBalancaVelocidade.Size = new System.Drawing.Size(145, 22);
            this.cbBalancaVelocidade.TabIndex = 5;
            this.cbBalancaVelocidade.SelectedIndexChanged += new System.EventHandler(this.cbBalancaVelocidade_SelectedIndexChanged);
            // 
            // lblBalancaVelocidade
            // 
            this.lblBalancaVelocidade.AutoSize = true;
            this.lblBalancaVelocidade.BackColor = System.Drawing.Color.Transparent;
            this.lblBalancaVelocidade.Location = new System.Drawing.Point(292, 76);
            this.lblBalancaVelocidade.Name = "lblBalancaVelocidade";
            this.lblBalancaVelocidade.Size = new System.Drawing.Size(112, 14);
            this.lblBalancaVelocidade.TabIndex = 4;
            this.lblBalancaVelocidade.Text = "Bits por segundo";
            // 
            // cbBalancaPorta
            // 
            this.cbBalancaPorta.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBalancaPorta.FormattingEnabled = true;
            this.cbBalancaPorta.Location = new System.Drawing.Point(410, 45);
            this.cbBalancaPorta.Name = "cbBalancaPorta";
            this.cbBalancaPorta.Size = new System.Drawing.Size(145, 22);
            this.cbBalancaPorta.TabIndex = 3;
            this.cbBalancaPorta.SelectedIndexChanged += new System.EventHandler(this.cbBalancaPorta_SelectedIndexChanged);
            // 
            // lblBalancaPorta
            // 
            this.lblBalancaPorta.AutoSize = true;
            this.lblBalancaPorta.BackColor = System.Drawing.Color.Transparent;
            this.lblBalancaPorta.Location = new System.Drawing.Point(363, 48);
            this.lblBalancaPorta.Name = "lblBalancaPorta";
            this.lblBalancaPorta.Size = new System.Drawing.Size(41, 14);
            this.lblBalancaPorta.TabIndex = 2;
            this.lblBalancaPorta.Text = "Porta";
            // 
            // ntLabel27
            // 
            this.ntLabel27.AutoSize = true;
            this.ntLabel27.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel27.Location = new System.Drawing.Point(39, 48);
            this.ntLabel27.Name = "ntLabel27";
            this.ntLabel27.Size = new System.Drawing.Size(52, 14);
            this.ntLabel27.TabIndex = 1;
            this.ntLabel27.Text = "Modelo";
            // 
            // cbBalancaModelo
            // 
            this.cbBalancaModelo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBalancaModelo.FormattingEnabled = true;
            this.cbBalancaModelo.Location = new System.Drawing.Point(94, 45);
            this.cbBalancaModelo.Name = "cbBalancaModelo";
            this.cbBalancaModelo.Size = new System.Drawing.Size(145, 22);
            this.cbBalancaModelo.TabIndex = 0;
            this.cbBalancaModelo.SelectedIndexChanged += new System.EventHandler(this.cbBalancaModelo_SelectedIndexChanged);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 10000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // ParametrosSistema
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(664, 361);
            this.Controls.Add(this.tbControlParametros);
            this.EnterProximoCampo = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(680, 400);
            this.Name = "ParametrosSistema";
            this.ShowInTaskbar = false;
            this.Text = "Parametros do Sistema";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ParametrosSistema_FormClosing);
            this.Load += new System.EventHandler(this.ParametrosSistema_Load);
            this.tbControlParametros.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgCabecalhoCupom)).EndInit();
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            this.frmTipoOrcamento.ResumeLayout(false);
            this.tabArquivoORC.ResumeLayout(false);
            this.tabArquivoORC.PerformLayout();
            this.tabAnotaAI.ResumeLayout(false);
            this.tabAnotaAI.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgAnotaAI)).EndInit();
            this.tabKhan.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPage9.ResumeLayout(false);
            this.ntFrame1.ResumeLayout(false);
            this.tabPage10.ResumeLayout(false);
            this.tabPage10.PerformLayout();
            this.tabPage6.ResumeLayout(false);
            this.tabPage6.PerformLayout();
            this.tabPage11.ResumeLayout(false);
            this.ntFrame2.ResumeLayout(false);
            this.tabPage12.ResumeLayout(false);
            this.tabPage12.PerformLayout();
            this.tabPage7.ResumeLayout(false);
            this.tabPage7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spnQtdVias)).EndInit();
            this.tabPage8.ResumeLayout(false);
            this.tabPage8.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
