/*
 * Backs a tabbed settings dialog for database connection, SAT, printing, NFCe, quotes, turnstile,
 * payment keys, TEF, production printer and scale. ParametrosSistema_Load removes tabs that do not
 * apply to this installation or machine, fills each tab through its Load_* method, and clears
 * EditMode last. Field handlers such as SAT_TextChanged set EditMode to true when the user edits.
 * Each tab's Save button writes only that tab's values and clears EditMode, and each Cancel button
 * reloads them. cmdTestePortas_Click runs a separate network check and reports the results in one
 * message box.
 */
using JalbeRix;
using JetLojaVenda.Class;
using JetLojaVenda.Class.ParametrosSQL;
using ntClass.Forms;
using NtClass;
using NtClass.Controls;
using NtClass.Forms;
using SyroRo;
using SyroRo.Infra;
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

namespace JetLojaVenda.Forms
{
    public partial class ParametrosSistema : ntFormBase
    {
        private TabPage tabPage1;

        private TabPage tabPage2;

        private ntLabel ntLabel4;

        private ntText txtUserPwd;

        private ntLabel ntLabel3;

        private ntText txtUserName;

        private ntLabel ntLabel2;

        private ntText txtServerPortNumber;

        private ntLabel ntLabel1;

        private ntText txtServerName;

        /// <summary>
        /// Top-level tab control; Load removes some of its pages, so code must not assume every
        /// page is present.
        /// </summary>
        private ntFrame tbControlParametros;

        private ntButton btnFechar;

        private ntButton btnSalvarDadosConexao;

        private ntButton btnTestarConexao;

        private TabPage tabPage3;

        private ntLabel ntLabel7;

        private ntComboBox cmbFabricante;

        private ntLabel ntLabel8;

        private ntText txtCodigoAtivacaoSat;

        private ntLabel ntLabel9;

        private ntText txtAssinaturaAC;

        private ntLabel ntLabel10;

        private ntText txtNumCaixa;

        private ntLabel ntLabel11;

        private ntText txtCnpjSH;

        private ntButton btnSalvarCfgSat;

        private ntButton btnSalvarCfgImpressora;

        private ntButton btnCancelarCfgSat;

        private ntButton btnCancelarCfgImpressora;

        private ntLabel ntLabel12;

        private TabPage tabPage4;

        private TabPage tabPage5;

        private ntLabel ntLabel20;

        private ntText txtDirExport;

        private ntButton btnCancelarCfgOrcamento;

        private ntButton btnSalvarCfgOrcamento;

        private ntLabel ntLabel19;

        private ntText txtDirImport;

        private FolderBrowserDialog folderBrowserDialog1;

        private FolderBrowserDialog folderBrowserDialog2;

        /// <summary>
        /// Browses for the import folder; button1 browses for the export folder.
        /// </summary>
        private Button button2;

        private Button button1;

        private ntComboBox cmbLocalImpressora;

        private ntLabel lblLocalImpressora;

        private ntCheckBox chkExtratoResumido;

        private ntText txtDaysToDeadFile;

        private ntLabel ntLabel5;

        private ntCheckBox chkGaveta;

        private TabPage tabPage6;

        private ntLabel ntLabel18;

        private ntLabel ntLabel17;

        private ntLabel ntLabel16;

        private ntLabel ntLabel13;

        private ntText txtCodigoMeioPagamento1;

        private ntText txtNomeMeioPagamento1;

        private ntText txtNomeMeioPagamento4;

        private ntText txtCodigoMeioPagamento4;

        private ntText txtNomeMeioPagamento3;

        private ntText txtCodigoMeioPagamento3;

        private ntText txtNomeMeioPagamento2;

        private ntText txtCodigoMeioPagamento2;

        private ntShape ntShape1;

        private ntLabel ntLabel21;

        private ntButton btnCancelarTeclasProgramadas;

        private ntButton btnSalvarTeclasProgramadas;

        private TabPage tabPage7;

        private ntLabel ntLabel22;

        /// <summary>
        /// Its list is filled outside InitializeComponent, since the designer adds no items to it.
        /// </summary>
        private ntComboBox cmbImpressoraProdução;

        private ntButton cmdBuscaGrupos;

        private ntText txtGrupos;

        private ntLabel ntLabel23;

        private ntButton btnCancelarProducao;

        private ntButton btnSalvarImpProducao;

        private ntLabel ntLabel24;

        private ntComboBox cmbModeloProducao;

        private ntCheckBox chkEditar;

        private ntCheckBox chkGuilhotinaProducao;

        private ntLabel ntLabel25;

        private NumericUpDown spnQtdVias;

        private ntCheckBox chkLimparBuffer;

        private ntLabel lblCfe;

        /// <summary>
        /// Filled at runtime; the designer gives it no items.
        /// </summary>
        private ntComboBox cmbCFe;

        private ntLabel ntLabel6;

        private ntText txtIdToken;

        private ntButton btnBuscaCertificado;

        private ntButton ntButton4;

        private ntButton btnSalvarNFce;

        private ntLabel ntLabel14;

        private ntText txtCscToken;

        private ntLabel ntLabel15;

        private ntText txtNomeCertificado;

        private ntText txtInicializacao;

        private ntText txtColunas;

        private ntLabel lblInicializacao;

        private ntLabel lblColunas;

        private ntLabel ntLabel26;

        /// <summary>
        /// Filled in Load_ConfiguracaoSAT from the SatFabricante enum values, so its items are enum
        /// members and not strings.
        /// </summary>
        private ntComboBox cmbFabricanteSat;

        private TabPage tabPage8;

        private ntButton btnCancelarBalanca;

        private ntButton btnSalvarBalanca;

        /// <summary>
        /// This and the other cbBalanca* lists are filled in ParametrosSistema_Load from serial
        /// port enums, fixed numeric lists and the ports found on the machine.
        /// </summary>
        private ntComboBox cbBalancaControleFluxo;

        private ntLabel lblBalancaControleFluxo;

        private ntComboBox cbBalancaBits;

        private ntLabel lblBalancaBits;

        private ntComboBox cbBalancaStopBit;

        private ntLabel lblBalancaStopBit;

        private ntComboBox cbBalancaParidade;

        private ntLabel lblBalancaParidade;

        private ntComboBox cbBalancaVelocidade;

        private ntLabel lblBalancaVelocidade;

        private ntComboBox cbBalancaPorta;

        private ntLabel lblBalancaPorta;

        private ntLabel ntLabel27;

        private ntComboBox cbBalancaModelo;

        private ntCheckBox chkOrcPrimeiro;

        private ntFrame frmTipoOrcamento;

        private TabPage tabArquivoORC;

        /// <summary>
        /// Removed from frmTipoOrcamento at load unless the machine name matches a single exact
        /// value.
        /// </summary>
        private TabPage tabKhan;

        private ntLabel ntLabel31;

        private ntText txtKhanToken;

        private ntLabel ntLabel30;

        private ntText txtKhanCodEmpresa;

        private ntButton cmdPortal;

        private ntTextNumber txtSatMargemDireita;

        private ntLabel ntLabel34;

        private ntTextNumber txtSatMargemEsquerda;

        private ntLabel ntLabel33;

        private ntCheckBox chkSatModoGrafico;

        private ntTextNumber txtLinhasFinalCupom;

        private ntLabel ntLabel28;

        private ntLabel ntLabel29;

        private ntComboBox cmbPrgImprimirPDF;

        private ntLabel ntLabel32;

        private ntText txtKhanSqlServer;

        private ntLabel ntLabel37;

        private ntText txtKhanSqlPass;

        private ntLabel ntLabel36;

        private ntText txtKhanSqlUser;

        private ntLabel ntLabel35;

        private ntText txtKhanSqlPorta;

        private GroupBox groupBox2;

        private GroupBox groupBox1;

        private ntLabel ntLabel38;

        private ntText txtKhanSqlDataBase;

        private ntLabel ntLabel39;

        private ntComboBox cmdKhanModo;

        private ntLabel ntLabel40;

        private ntTextNumber txtImpressoraProducaoLinhasFinalCupom;

        private ntText txtImpressoraProducaoStringInicializacao;

        private ntTextNumber txtImpressoraProducaoQtdColunas;

        private ntLabel lblImpressoraProducaoStringInicializacao;

        private ntLabel lblImpressoraProducaoQtdColunas;

        private ntLabel ntLabel41;

        private ntLabel ntLabel42;

        private ntText txtNomeMeioPagamentoPadrao;

        private ntText txtCodigoMeioPagamentoPadrao;

        private ntCheckBox chkGerarDadosEntrega;

        private ntCheckBox chkVinco_Expect100Continue;

        private ntLabel ntLabel43;

        private ntText txtDatabase;

        private ntCheckBox chkControleAposProducao;

        private TabPage tabPage9;

        private ntFrame ntFrame1;

        private TabPage tabPage10;

        private ntButton btnCancelarCatraca;

        private ntButton btnSalvarCatraca;

        private ntLabel ntLabel44;

        private ntText txtCatracaAS_Diretorio;

        private Button cmdCatracaAS_Diretorio;

        private ntText txtCatracaAS_Tamanho;

        private ntLabel ntLabel45;

        private ntComboBox cmbVersaoDadosAC;

        private ntLabel ntLabel46;

        private ntText txtVinco_URLBaseWebService;

        private ntButton cmdTestePortas;

        private ToolTip toolTip1;

        private ntButton cmdAtualizarCertificados;

        private TabPage tabAnotaAI;

        private ntLabel ntLabel47;

        private ntLabel lblAnotaAiToken;

        private ntText txtAnotaAiToken;

        private ntImage imgAnotaAI;

        private ntLabel ntLabel48;

        private ntLabel ntLabel49;

        private ntCheckBox chkAnotaAI_emProducao;

        private ntCheckBox chkAnotaAI_ProntoEntrega;

        private ntComboBox cmbAnotaAI_MudarStatus;

        private ntLabel ntLabel50;

        private ntLabel lblTaxaEntrega;

        private ntText txtOrcCodTaxaEntrega;

        private ntText txtOrcNcmPadrao;

        private ntButton cmdBuscaLogo;

        private PictureBox imgCabecalhoCupom;

        private TabPage tabPage11;

        private ntFrame ntFrame2;

        private TabPage tabPage12;

        private ntButton btnCancelarTef;

        private ntButton btnSalvarTef;

        private ntLabel ntLabel51;

        private ntText txtTefPosControleUsuario;

        private ntLabel ntLabel53;

        private ntLabel ntLabel52;

        private ntText txtTefPosControleSenha;

        private ntButton cmdPosControleTest;

        private ntLabel ntLabel54;

        private ntText txtTefPosControleNumSerialPos;

        private ntButton cmdTesteSat;

        private ntLabel lblContingenciaOffLine;

        /// <summary>
        /// Assigned a new Container in InitializeComponent; toolTip1 is created against it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ParametrosSistema()
        {
            // SempreEditando is set after the controls exist, because InitializeComponent builds
            // every control it acts on.
            this.InitializeComponent();
            base.SempreEditando = true;
        }

        private void ParametrosSistema_Load(object sender, EventArgs e)
        {
            // When the system code is 16, the production, turnstile and TEF tabs are dropped
            // before any data is loaded into them.
            if (ProtNt.dadosSistema.CodigoSistema == 16)
            {
                this.tbControlParametros.TabPages.Remove(this.tabPage7);
                this.tbControlParametros.TabPages.Remove(this.tabPage9);
                this.tbControlParametros.TabPages.Remove(this.tabPage11);
            }
            try
            {
                this.txtServerName.Text = JetLojaSQL.Servidor;
                this.txtDatabase.Text = JetLojaSQL.Parconex.BaseDados;
                this.txtUserName.Text = JetLojaSQL.Usuario;
                // The real password is never loaded; the field only shows a fixed mask of six
                // asterisks.
                this.txtUserPwd.Text = "******";
            }
            catch (Exception ex)
            {
                // A read failure is shown and logged but does not stop the other tabs from
                // loading.
                Message_Box.Error("Erro ao ler a configurações do Parametro de Conexão", "Erro", false);
                Login.Log(ex.ToString(), "ParametrosSistema_Load");
            }
            // Column count and init string fields are shown only to one named operator.
            if (Login.Operador != "N&T")
            {
                this.lblColunas.Visible = false;
                this.txtColunas.Visible = false;
                this.lblInicializacao.Visible = false;
                this.txtInicializacao.Visible = false;
            }
            this.Load_CfgImpressora();
            this.Load_ConfiguracaoSAT();
            this.Load_NFCe_cfg();
            this.Load_Orcamento_cfg();
            // This check compares the machine name as it is, so case matters. The TEF check below
            // upper-cases it first.
            if (Environment.MachineName != "DEV1")
            {
                this.frmTipoOrcamento.TabPages.Remove(this.tabKhan);
            }
            this.Load_Catraca_cfg();
            // Calls the payment tab's cancel handler directly, with a new object and EventArgs as
            // arguments, to fill that tab's fields at load.
            this.btnCancelarTeclasProgramadas_Click(new object(), new EventArgs());
            this.Load_TEF();
            if (Environment.MachineName.ToUpper() != "DEV1")
            {
                // The TEF tab can also be removed by the system-code check above. Either condition
                // hides it.
                this.tbControlParametros.TabPages.Remove(this.tabPage11);
            }
            if (Login.Operador != "N&T")
            {
                this.lblImpressoraProducaoQtdColunas.Visible = false;
                this.txtImpressoraProducaoQtdColunas.Visible = false;
                this.lblImpressoraProducaoStringInicializacao.Visible = false;
                this.txtImpressoraProducaoStringInicializacao.Visible = false;
            }
            this.Load_ImpressoraProducao();
            this.cbBalancaModelo.DataSource = Enum.GetValues(typeof(Balanca.ModeloBalanca));
            // Lists only the ports present right now; with no serial ports the list is empty.
            this.cbBalancaPorta.DataSource = SerialPort.GetPortNames();
            this.cbBalancaVelocidade.Items.Add(2400);
            this.cbBalancaVelocidade.Items.Add(4800);
            this.cbBalancaVelocidade.Items.Add(9600);
            this.cbBalancaVelocidade.Items.Add(19200);
            this.cbBalancaVelocidade.Items.Add(38400);
            this.cbBalancaVelocidade.Items.Add(57600);
            this.cbBalancaVelocidade.Items.Add(115200);
            this.cbBalancaVelocidade.Items.Add(230400);
            this.cbBalancaBits.Items.Add(5);
            this.cbBalancaBits.Items.Add(6);
            this.cbBalancaBits.Items.Add(7);
            this.cbBalancaBits.Items.Add(8);
            this.cbBalancaParidade.DataSource = Enum.GetValues(typeof(Parity));
            this.cbBalancaStopBit.DataSource = Enum.GetValues(typeof(StopBits));
            this.cbBalancaControleFluxo.DataSource = Enum.GetValues(typeof(Handshake));
            // Runs after every balance list has items, so any selection Load_Balanca makes has
            // values to pick from.
            this.Load_Balanca();
            if (!string.IsNullOrWhiteSpace(Login.Operador) && Login.Operador.Equals("N&T"))
            {
                // Both properties are cleared because UseSystemPasswordChar takes precedence over
                // PasswordChar. Clearing only one would keep the text masked.
                this.txtAssinaturaAC.PasswordChar = '\0';
                this.txtAssinaturaAC.UseSystemPasswordChar = false;
                this.txtCscToken.PasswordChar = '\0';
                this.txtCscToken.UseSystemPasswordChar = false;
                this.txtKhanSqlPass.PasswordChar = '\0';
                this.txtKhanSqlPass.UseSystemPasswordChar = false;
            }
            // Filling the fields above fires TextChanged and CheckedChanged handlers that set
            // EditMode to true, so it is reset last.
            base.EditMode = false;
        }

        private void btnTestarConexao_Click(object sender, EventArgs e)
        {
            // On failure the reason is read from TestarConexão_MensagemErro after the call
            // returns.
            if (JetLojaSQL.TestarConexão())
            {
                MessageBox.Show("Conexão efetuada com sucesso");
                return;
            }
            MessageBox.Show("Não foi possível conectar com o servidor: " + JetLojaSQL.TestarConexão_MensagemErro);
        }

        private void btnSalvarDadosConexao_Click(object sender, EventArgs e)
        {
            // Only clears EditMode. Every connection field on this tab is read-only.
            base.EditMode = false;
        }

        private void btnFechar_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void btnSalvarCfgSat_Click(object sender, EventArgs e)
        {
            int valor;
            // Trimmed text must parse as an int, so "" or "12a" is rejected, focus returns to the
            // field, and nothing is saved.
            if (!int.TryParse(this.txtNumCaixa.Text.Trim(), out valor))
            {
                MessageBox.Show("Número do caixa inválido");
                this.txtNumCaixa.Focus();
                return;
            }
            SAT.CNPJ_SofwareHouse.Valor = this.txtCnpjSH.Text.Trim();
            SAT.NumeroCaixa.Valor = valor;
            SAT.AssinaturaAC.Valor = this.txtAssinaturaAC.Text.Trim();
            SAT.CodigoAtivacao.Valor = this.txtCodigoAtivacaoSat.Text.Trim();
            SAT.VersaoDadosAC.Valor = this.cmbVersaoDadosAC.SelectedItem.ToString();
            SAT.ExtratoResumido.Valor = this.chkExtratoResumido.Checked;
            SAT.GerarDadosEntrega.Valor = this.chkGerarDadosEntrega.Checked;
            try
            {
                // If nothing is selected, or the item is not a SatFabricante, the cast throws and
                // the manufacturer is stored as 0.
                SAT.Fabricante.Valor = (int)((SyroRo.Infra.SatFabricante)this.cmbFabricanteSat.SelectedItem);
            }
            catch (Exception)
            {
                SAT.Fabricante.Valor = 0;
            }
            SAT.ModoGrafico.Valor = this.chkSatModoGrafico.Checked;
            SAT.MargemEsquerda.Valor = this.txtSatMargemEsquerda.getValor();
            SAT.MargemDireita.Valor = this.txtSatMargemDireita.getValor();
            // Called only after every SAT value above has been assigned.
            SAT.AtualizarConfiguracoes();
            base.EditMode = false;
            // After saving, the printing tab is also reloaded.
            this.Load_CfgImpressora();
        }

        private void atualiza_imgCabecalhoCupom()
        {
            // Without graphic mode there is no logo, so the search button is disabled and the
            // preview is cleared.
            if (!this.chkSatModoGrafico.Checked)
            {
                this.cmdBuscaLogo.Enabled = false;
                this.imgCabecalhoCupom.ImageLocation = "";
                return;
            }
            this.cmdBuscaLogo.Enabled = true;
            // The logo sits in a Comum folder next to the executable's folder. For an executable
            // in X:\App\Bin the path is X:\App\Bin\..\Comum\LogoCabecalho.bmp.
            string text = Path.Combine(new string[]
            {
                     Path.GetDirectoryName(Application.ExecutablePath), 
                     "..\\Comum", 
                     "LogoCabecalho.bmp"
            });
            if (File.Exists(text))
            {
                this.imgCabecalhoCupom.ImageLocation = text;
                this.toolTip1.SetToolTip(this.imgCabecalhoCupom, text);
                return;
            }
            // A missing file clears the preview but leaves any earlier tooltip in place.
            this.imgCabecalhoCupom.ImageLocation = "";
        }

        private void cmdBuscaLogo_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Title = "Logo do cabeçalho";
                openFileDialog.Filter = "bmp files (*.bmp)|*.bmp";
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The filter does not stop the user from typing another file name, so the
                    // extension is checked again without regard to case.
                    if (Path.GetExtension(openFileDialog.FileName).ToLower() != ".bmp")
                    {
                        Message_Box.Error("Só é permitido arquivos Bitmap", "Erro", false);
                        // This return leaves the using block early, so the preview refresh below
                        // is skipped.
                        return;
                    }
                    string destFileName = Path.Combine(new string[]
                    {
                        Path.GetDirectoryName(Application.ExecutablePath), 
                        "..\\Comum", 
                        "LogoCabecalho.bmp"
                    });
                    // Overwrites any earlier logo in the fixed path that
                    // atualiza_imgCabecalhoCupom reads.
                    File.Copy(openFileDialog.FileName, destFileName, true);
                }
            }
            // Runs whether the dialog was confirmed or cancelled, so the preview always matches
            // the file on disk.
            this.atualiza_imgCabecalhoCupom();
            this.chkSatModoGrafico.Focus();
        }

        private void imgCabecalhoCupom_DoubleClick(object sender, EventArgs e)
        {
            string fileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "..\\Comum");
            // Passing a folder path to Process.Start makes the shell open it, showing where the
            // logo file lives.
            Process.Start(fileName);
        }

        private void Load_ConfiguracaoSAT()
        {
            try
            {
                this.txtCnpjSH.Text = SAT.CNPJ_SofwareHouse.Valor;
                this.txtNumCaixa.Text = SAT.NumeroCaixa.Valor.ToString();
                this.txtAssinaturaAC.Text = SAT.AssinaturaAC.Valor;
                this.txtCodigoAtivacaoSat.Text = SAT.CodigoAtivacao.Valor;
                try
                {
                    // A null stored version falls back to "0.08". An unknown value makes
                    // FindStringExact return -1, which leaves nothing selected instead of
                    // throwing.
                    this.cmbVersaoDadosAC.SelectedIndex = this.cmbVersaoDadosAC.FindStringExact((SAT.VersaoDadosAC.Valor == null) ? "0.08" : SAT.VersaoDadosAC.Valor);
                }
                catch (Exception)
                {
                    this.cmbVersaoDadosAC.SelectedIndex = 0;
                }
                this.chkExtratoResumido.Checked = SAT.ExtratoResumido.Valor;
                this.chkSatModoGrafico.Checked = SAT.ModoGrafico.Valor;
                this.txtSatMargemEsquerda.Text = SAT.MargemEsquerda.Valor.ToString();
                this.txtSatMargemDireita.Text = SAT.MargemDireita.Valor.ToString();
                // Setting Checked to its current value raises no CheckedChanged, so the handler is
                // called directly to sync the margin fields and the logo preview.
                this.chkSatModoGrafico_CheckedChanged(new object(), new EventArgs());
                this.atualiza_imgCabecalhoCupom();
                // The enum values become the list before the stored manufacturer is searched by
                // its enum name.
                this.cmbFabricanteSat.DataSource = Enum.GetValues(typeof(SyroRo.Infra.SatFabricante));
                try
                {
                    this.cmbFabricanteSat.SelectedIndex = this.cmbFabricanteSat.FindStringExact(SAT.FabricanteEnum().ToString());
                }
                catch (Exception)
                {
                    this.cmbFabricanteSat.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Message_Box.Error("Erro ao ler as configurações do SAT", "Erro", false);
                Login.Log(ex.ToString(), "Load_ConfiguracaoSAT");
            }
        }

        private void btnCancelarCfgSat_Click(object sender, EventArgs e)
        {
            // Reloading fires change handlers that set EditMode, so it is cleared only after the
            // reload.
            this.Load_ConfiguracaoSAT();
            base.EditMode = false;
        }

        /// <summary>
        /// Shared by several SAT fields, the printing fields and the manufacturer list; any change
        /// marks the form as edited.
        /// </summary>
        private void SAT_TextChanged(object sender, EventArgs e)
        {
            base.EditMode = true;
        }

        private void chkSatModoGrafico_CheckedChanged(object sender, EventArgs e)
        {
            base.EditMode = true;
            // Margins are used only in graphic mode, so they are enabled only while it is checked.
            this.txtSatMargemEsquerda.Enabled = this.chkSatModoGrafico.Checked;
            this.txtSatMargemDireita.Enabled = this.chkSatModoGrafico.Checked;
            this.atualiza_imgCabecalhoCupom();
        }

        private void cmdTestePortas_Click(object sender, EventArgs e)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Set by any failed DNS or port check except the last port check, and it chooses
            // between a warning and an error box.
            bool flag = false;
            stringBuilder.AppendLine("ntp.cais.rnp.br (UDP-123)");
            try
            {
                // Only the first resolved address is shown; an empty result throws IndexOutOfRange
                // and is reported as FALHOU.
                string value = Dns.GetHostAddresses("ntp.cais.rnp.br")[0].ToString();
                stringBuilder.AppendLine("DNS: " + value);
            }
            catch (Exception)
            {
                stringBuilder.AppendLine("DNS: FALHOU");
                flag = true;
            }
            try
            {
                // For UDP this constructor only resolves the host and sets a default remote
                // endpoint. No packet is sent, so OK means resolution and socket creation worked.
                UdpClient udpClient = new UdpClient("ntp.cais.rnp.br", 123);
                udpClient.Close();
                stringBuilder.AppendLine("Porta (UDP-123): OK");
            }
            catch (Exception)
            {
                stringBuilder.AppendLine("Porta (UDP-123): FALHOU");
                flag = true;
            }
            stringBuilder.AppendLine();
			stringBuilder.AppendLine("wssatsp.fazenda.sp.gov.br (TCP-443)");
            try
            {
				string value = Dns.GetHostAddresses("wssatsp.fazenda.sp.gov.br")[0].ToString();
                stringBuilder.AppendLine("DNS: " + value);
            }
            catch (Exception)
            {
                stringBuilder.AppendLine("DNS: FALHOU");
                flag = true;
            }
            try
            {
				// TcpClient with a host and port makes a real connection, so OK here means TCP 443
				// was reachable.
				TcpClient tcpClient = new TcpClient("wssatsp.fazenda.sp.gov.br", 443);
                tcpClient.Close();
                stringBuilder.AppendLine("Porta (TCP-443): OK");
            }
            catch (Exception)
            {
                stringBuilder.AppendLine("Porta (TCP-443): FALHOU");
                flag = true;
            }
			stringBuilder.AppendLine();
				stringBuilder.AppendLine("wssatnacional.fazenda.sp.gov.br (TCP-443)");
			try
			{
				string value = Dns.GetHostAddresses("wssatnacional.fazenda.sp.gov.br")[0].ToString();
				stringBuilder.AppendLine("DNS: " + value);
			}
			catch (Exception)
			{
				stringBuilder.AppendLine("DNS: FALHOU");
				flag = true;
			}
			try
			{
				TcpClient tcpClient = new TcpClient("wssatnacional.fazenda.sp.gov.br", 443);
				tcpClient.Close();
				stringBuilder.AppendLine("Porta (TCP-443): OK");
			}
			catch (Exception)
			{
				stringBuilder.AppendLine("Porta (TCP-443): FALHOU");
				flag = true;
			}

			stringBuilder.AppendLine();
            // The last host is only checked by DNS. Its port test uses an IP read from a
            // downloaded text file.
            stringBuilder.AppendLine("www.pdv-servidor.example (TCP-40033)");
            try
            {
                string value = Dns.GetHostAddresses("www.pdv-servidor.example")[0].ToString();
                stringBuilder.AppendLine("DNS: " + value);
            }
            catch (Exception)
            {
                stringBuilder.AppendLine("DNS: FALHOU");
                flag = true;
            }
            string text = "";
            try
            {
                WebClient webClient = new WebClient();
                string content = webClient.DownloadString("http://fabricante.example/ok.txt");
                if (!string.IsNullOrEmpty(content))
                {
                    // The downloaded text is passed through ProtNt.CodeDecript, and the part
                    // before the first comma is taken as the IP.
                    text = ProtNt.CodeDecript(Encoding.Default.GetBytes(content)).Split(new char[]
                    {
						','
                    })[0];
                }
                stringBuilder.AppendLine("IP: " + text);
            }
            catch (Exception)
            {
                stringBuilder.AppendLine("IP: FALHOU");
                flag = true;
            }
            try
            {
                // With no IP, the port test and its report line are skipped entirely.
                if (!string.IsNullOrWhiteSpace(text))
                {
                    TcpClient tcpClient = new TcpClient(text, 40033);
                    tcpClient.Close();
                    stringBuilder.AppendLine("Porta (TCP-40033): OK");
                }
            }
            catch (Exception)
            {
                // Unlike every other failure, this one does not set flag, so on its own it still
                // gives the warning box.
                stringBuilder.AppendLine("Porta (TCP-40033): FALHOU");
            }
            stringBuilder.AppendLine();
            if (!flag)
            {
                Message_Box.Aviso(stringBuilder.ToString(), "Teste de Portas do Roteador", 0);
                return;
            }
            // Only on failure does the report get the explanation of likely causes, and it is
            // shown as an error.
            stringBuilder.AppendLine();
            stringBuilder.AppendLine("Este teste pode indicar um bloqueio de porta no roteador, falha no servidor da Sefaz ou um bloqueio de firewall deste computador (esse último não costuma afetar o equipamento SAT)");
            Message_Box.Error(stringBuilder.ToString(), "Teste de Portas do Roteador", false);
        }
    }
}
