using JalbeRix;
using JalbeRix.DAL;
using JetLojaVenda.Class;
using JetLojaVenda.Class.CFe;
using Microsoft.VisualBasic.FileIO;
using NtClass;
using ntClass.Criptografia;
using NtClass.Forms;
using ntClass.Forms;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ParametrosSQL = JalbeRix.ParametrosSQL;

namespace JetLojaVenda.Forms
{
    public partial class ParametrosSistema : ntFormBase
    {
        #region Eventos do SAT
        private void cmdTesteSat_Click(object sender, EventArgs e)
        {
            if (EditMode)
                btnSalvarCfgSat_Click(sender, e);
            string msg = string.Empty;
            iCFe SAT = boVenda.FabricaCFe(CodigoModeloDocumento.SAT, null);
            if (!SAT.EmissorAtivo())
                msg += "Falha ao comunicar com o Emissor SAT\n";
            else
            {
                msg += "Emissor Comunicando: OK\n";

                bool PulaTesteInatividade = false;

                if (!PulaTesteInatividade)
                { 
                msg += "Série: " + ((DadosEquipamento)SAT.DadosEquipamento).numeroSerieSat + "\n";
                msg += "\nStatus LAN: " + ((DadosEquipamento)SAT.DadosEquipamento).Status_Lan + "\n";
                msg += "Status IP: (" + ((DadosEquipamento)SAT.DadosEquipamento).Tipo_Lan + ")" + ((DadosEquipamento)SAT.DadosEquipamento).Lan_Ip + "\n";

                msg += "\nLayout: " + ((DadosEquipamento)SAT.DadosEquipamento).Ver_Layout + "\n";
                msg += "Versão SB: " + ((DadosEquipamento)SAT.DadosEquipamento).Ver_Sb + "\n";
                int estado;
                if (!int.TryParse(((DadosEquipamento)SAT.DadosEquipamento).Estado_Operacao, out estado))
                    estado = 0;
                string strstatus = "";
                switch (estado)
                {
                    case 0:
                        strstatus = "Desbloqueado";
                        break;
                    case 1:
                        strstatus = "Bloqueio SEFAZ";
                        break;
                    case 2:
                        strstatus = "Bloqueio contribuinte";
                        break;
                    case 3:
                        strstatus = "Bloqueio autônomo";
                        break;
                    case 4:
                        strstatus = "Bloqueio para desativação";
                        break;
                    default:
                        strstatus = ((DadosEquipamento)SAT.DadosEquipamento).Estado_Operacao;
                        break;
                }
                
                msg += "\nEstado Operação: " + strstatus + "\n";
                if (!string.IsNullOrWhiteSpace(((DadosEquipamento)SAT.DadosEquipamento).Lista_Inicial.Replace("0", "")))
                    msg += "\nExiste cupons pendentes em memória\n";
                else
                    msg += "\nNão há cupons pendentes em memória\n";
                
                var dt_ultima = ((DadosEquipamento)SAT.DadosEquipamento).Dh_Ultima;
                msg += "Última comunicação com a Sefaz: " + ((DadosEquipamento)SAT.DadosEquipamento).Dh_Ultima.ToString("dd/MM/yyyy") + "\n";
                var dtVencimento = ((DadosEquipamento)SAT.DadosEquipamento).Cert_Vencimento;
                if (((DadosEquipamento)SAT.DadosEquipamento).Cert_Vencimento <= DateTime.Now)
                    msg += "\nCERTIFICADO VENCIDO ( " + ((DadosEquipamento)SAT.DadosEquipamento).Cert_Vencimento.ToString("dd/MM/yyyy") + " ) \nReinicie o equipamento SAT. \nA internet precisa estar ativa para o SAT efetuar a renovação do certificado\n";
                }
            }
            Message_Box.Aviso(msg, "Teste SAT");
        }
        #endregion
        #region Eventos da NFC-e

        private void Load_NFCe_cfg()
        {
            if (!string.IsNullOrWhiteSpace(JetLojaVenda.Class.ParametrosSQL.NFCe.IdToken.Valor))
            {
                ((TextBox)txtNomeCertificado).Text = JetLojaVenda.Class.ParametrosSQL.NFCe.NomeCertificado.Valor;
                ((TextBox)txtCscToken).Text = JetLojaVenda.Class.ParametrosSQL.NFCe.CscTOKEN.Valor;
                ((TextBox)txtIdToken).Text = JetLojaVenda.Class.ParametrosSQL.NFCe.IdToken.Valor;
            }

            ((CheckBox)chkVinco_Expect100Continue).Checked = JetLojaVenda.Class.ParametrosSQL.NFCe.Expect100Continue.Valor;

            ((TextBox)txtVinco_URLBaseWebService).Text = JetLojaVenda.Class.ParametrosSQL.NFCe.Vinco_URLBaseWebService.Valor;

            if (Login.Operador != "TELREBEX")
            {
                ((CheckBox)chkVinco_Expect100Continue).Enabled = false;
                ((TextBox)txtVinco_URLBaseWebService).Enabled = false;
            }

            if (boVenda.CFesDisponiveis().Contains(CodigoModeloDocumento.NFC_e))
            {
                if (JetLojaVenda.Class.ParametrosSQL.NFCe.PermitirContingencia.Valor)
                {
                    ((Label)lblContingenciaOffLine).Text = "Contingência off-line Autorizada";
                }
                else
                    ((Label)lblContingenciaOffLine).Text = "Contingência off-line Desabilitada";
            }
            else
                ((Label)lblContingenciaOffLine).Text = "NFC-e desabilitada";
        }

        void BuscarCertificados()
        {
            string strErro = null;
            if (CertificadoX509.SelecionarCertificadoWindows(ref strErro))
            {
                ((TextBox)txtNomeCertificado).Text = strErro;
            }
        }

        private void btnBuscaCertificado_Click(object sender, EventArgs e)
        {
            BuscarCertificados();
        }

        private void btnSalvarNFce_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(((TextBox)txtIdToken).Text.Trim()))
            {
                int tst;
                if (!int.TryParse(((TextBox)txtIdToken).Text.Trim(), out tst))
                {
                    MessageBox.Show("Numero ID CSC inválido");
                    ((TextBox)txtIdToken).Focus();
                    return;
                }
            }

            JetLojaVenda.Class.ParametrosSQL.NFCe.NomeCertificado.Valor = ((TextBox)txtNomeCertificado).Text.Trim();
            JetLojaVenda.Class.ParametrosSQL.NFCe.CscTOKEN.Valor = ((TextBox)txtCscToken).Text.Trim();
            JetLojaVenda.Class.ParametrosSQL.NFCe.IdToken.Valor = ((TextBox)txtIdToken).Text.Trim();
            JetLojaVenda.Class.ParametrosSQL.NFCe.Expect100Continue.Valor = ((CheckBox)chkVinco_Expect100Continue).Checked;
            JetLojaVenda.Class.ParametrosSQL.NFCe.Vinco_URLBaseWebService.Valor = ((TextBox)txtVinco_URLBaseWebService).Text.Trim();
            EditMode = false;
            Load_CfgImpressora();
        }

        private void ntButton4_Click(object sender, EventArgs e)
        {
            Load_NFCe_cfg();
            EditMode = false;
        }

        private void txtIdToken_TextChanged(object sender, EventArgs e)
        {

            EditMode = true;
        }

        private void txtCscToken_TextChanged(object sender, EventArgs e)
        {

            EditMode = true;
        }

        private void txtNomeCertificado_TextChanged(object sender, EventArgs e)
        {

            EditMode = true;
        }

        private void cmdPortal_Click(object sender, EventArgs e)
        {
            if (((String)ParametrosSQL.Emitente.UF.Valor.ToUpper().Trim()) == "SP")
                System.Diagnostics.Process.Start("http://www.nfce.fazenda.sp.gov.br/NFCePortal/");
            else if (((String)ParametrosSQL.Emitente.UF.Valor.ToUpper().Trim()) == "RJ")
                System.Diagnostics.Process.Start("http://www4.fazenda.rj.gov.br/sefaz-dfe-crednfce/paginas/identificacao.jsf");
        }

        #endregion

        private void cmdAtualizarCertificados_Click(object sender, EventArgs e)
        {
            if (VincoNFCe.AtualizarCadeiaCertificados())
                Message_Box.Aviso("Cadeia de Certificados atualizada corretamente", "Alerta");
            else
               Message_Box.Error("Falha ao atualizar Cadeia de Certificados", "Erro");
        }

        #region Eventos da Impressora
        private void Load_CfgImpressora()
        {
            // verifica qual é a instuição de impressora que esta no parametro antes de colocar no combo
            try
            {
                ((ComboBox)cmbFabricante).SelectedIndex = ((ComboBox)cmbFabricante).FindStringExact(JetLojaVenda.Class.ParametrosSQL.Impressora.Fabricante.Valor.Trim());
            }
            catch
            {
                ((ComboBox)cmbFabricante).SelectedIndex = 1;
            }
            try
            {
                ((CheckBox)chkGaveta).Checked = JetLojaVenda.Class.ParametrosSQL.Impressora.Gaveta.Valor;
                ((CheckBox)chkLimparBuffer).Checked = JetLojaVenda.Class.ParametrosSQL.Impressora.LimparBuffer.Valor;
                ((TextBox)txtColunas).Text = JetLojaVenda.Class.ParametrosSQL.Impressora.QuantidadeColunas.Valor.ToString();
                ((TextBox)txtInicializacao).Text = JetLojaVenda.Class.ParametrosSQL.Impressora.StringInicializacao.Valor;

                (((ComboBox)cmbCFe)).Items.Clear();
                foreach (CodigoModeloDocumento cfe in boVenda.CFesDisponiveis())
                {
                    ((ComboBox)cmbCFe).Items.Add(cfe);
                }
                if (((ComboBox)cmbCFe).Items.Count == 1)
                {
                    ((Label)lblCfe).Visible = false;
                    ((ComboBox)cmbCFe).Visible = false;
                }
                try
                {
                    ((ComboBox)cmbCFe).SelectedIndex = ((ComboBox)cmbCFe).FindStringExact(((CodigoModeloDocumento)JetLojaVenda.Class.ParametrosSQL.Impressora.SelectedCFe.Valor).ToString());
                }
                catch
                {
                    ((ComboBox)cmbCFe).SelectedIndex = 0;
                }
                
                ((ComboBox)cmbPrgImprimirPDF).DataSource = Enum.GetValues(typeof(ImpressaoNaoFiscal.ModoGraficoPDF.PrgImpressao));
                try
                {
                    string teste = ((ImpressaoNaoFiscal.ModoGraficoPDF.PrgImpressao)JetLojaVenda.Class.ParametrosSQL.Impressora.PrgImpressao.Valor).ToString();
                    ((ComboBox)cmbPrgImprimirPDF).SelectedIndex = ((ComboBox)cmbPrgImprimirPDF).FindStringExact(teste.ToString());
                }
                catch
                {
                    ((ComboBox)cmbPrgImprimirPDF).SelectedIndex = 1;
                }
                ((TextBox)txtLinhasFinalCupom).Text = JetLojaVenda.Class.ParametrosSQL.Impressora.LinhasFinalCupom.Valor.ToString("000");
            }
            catch (Exception ex)
            {
                Message_Box.Error("Erro ao ler as Configurações de Impressão", "Erro");
                Login.Log(ex.ToString(), "Load_CfgImpressora");
            }
            EditMode = false;
        }
        private void btnSalvarCfgImpressora_Click(object sender, EventArgs e)
        {
            JetLojaVenda.Class.ParametrosSQL.Impressora.NomeImpressora.Valor = ((ComboBox)cmbLocalImpressora).Text.Trim();
            if (((ComboBox)cmbFabricante).SelectedItem != null)
                JetLojaVenda.Class.ParametrosSQL.Impressora.Fabricante.Valor = ((ComboBox)cmbFabricante).SelectedItem.ToString();
            JetLojaVenda.Class.ParametrosSQL.Impressora.Gaveta.Valor = ((CheckBox)chkGaveta).Checked;
            JetLojaVenda.Class.ParametrosSQL.Impressora.LimparBuffer.Valor = ((CheckBox)chkLimparBuffer).Checked;
            if (Login.Operador == "TELREBEX")
            {
                JetLojaVenda.Class.ParametrosSQL.Impressora.StringInicializacao.Valor = ((TextBox)txtInicializacao).Text.Trim();
                int colunas = 0;
                if (int.TryParse(((TextBox)txtColunas).Text.Trim(), out colunas))
                    JetLojaVenda.Class.ParametrosSQL.Impressora.QuantidadeColunas.Valor = colunas;
            }

            try
            {
                JetLojaVenda.Class.ParametrosSQL.Impressora.SelectedCFe.Valor = (int)(CodigoModeloDocumento)((ComboBox)cmbCFe).SelectedItem;
            }
            catch
            {
                JetLojaVenda.Class.ParametrosSQL.Impressora.SelectedCFe.Valor = 59;
            }
            try
            {
                JetLojaVenda.Class.ParametrosSQL.Impressora.PrgImpressao.Valor = (int)(ImpressaoNaoFiscal.ModoGraficoPDF.PrgImpressao)((ComboBox)cmbPrgImprimirPDF).SelectedItem;
            }
            catch
            {
                JetLojaVenda.Class.ParametrosSQL.Impressora.PrgImpressao.Valor = 1;
            }
            JetLojaVenda.Class.ParametrosSQL.Impressora.LinhasFinalCupom.Valor = (int)txtLinhasFinalCupom.getValor();
            EditMode = false;
        }

        private void btnCancelarCfgImpressora_Click(object sender, EventArgs e)
        {
            Load_CfgImpressora();
            EditMode = false;
        }

        private void cmbFabricante_SelectedIndexChanged(object sender, EventArgs e)
        {
            ((ComboBox)cmbLocalImpressora).Items.Clear();
            ((ComboBox)cmbLocalImpressora).Items.Add("");
            if (((ComboBox)cmbFabricante).SelectedItem.ToString() == "SEM IMPRESSORA")
            {
                // Definir campo do Local da Impressora como NULO
                ((ComboBox)cmbLocalImpressora).SelectedIndex = -1;
                ((ComboBox)cmbLocalImpressora).Visible = false;
                ((Label)lblLocalImpressora).Visible = false;
            }
            else
            {
                ((ComboBox)cmbLocalImpressora).Visible = true;
                ((Label)lblLocalImpressora).Visible = true;
                try
                {
                    foreach (string printer in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                        (((ComboBox)cmbLocalImpressora)).Items.Add(printer);
                }
                catch (Exception ex)
                {
                    Message_Box.Error("Não foi possível verificar as impressoaras instaladas. Verifique o serviço de Spooler de Impressão do Windows", "Erro");
                    Login.Log("Falha ao verificar as impressoras instaladas\n" + ex.ToString(), "ParamentrosSistema.cmbFabricante_SelectedIndexChanged");
                }
                try
                {
                    ((ComboBox)cmbLocalImpressora).SelectedIndex = ((ComboBox)cmbLocalImpressora).FindStringExact(JetLojaVenda.Class.ParametrosSQL.Impressora.NomeImpressora.Valor.Trim());
                }
                catch { ((ComboBox)cmbLocalImpressora).SelectedIndex = -1; }
            }
            
            EditMode = true;
        }

        private void Impressora_Changed(object sender, EventArgs e)
        {
            EditMode = true;
        }
        #endregion

        private void Load_Orcamento_cfg()
        {
            if (ParametrosSQL.Orcamento.Tipo.Valor == 1)
                ((TabControl)frmTipoOrcamento).SelectedTab = tabArquivoORC;
            else if (ParametrosSQL.Orcamento.Tipo.Valor == 5 && !String.IsNullOrWhiteSpace(ParametrosSQL.AnotaAI.Token.Valor))
            {
                ((TabControl)frmTipoOrcamento).SelectedTab = tabAnotaAI;
            }else if (ParametrosSQL.Orcamento.Tipo.Valor == 2 && !String.IsNullOrWhiteSpace(ParametrosSQL.Khan.Khan_CodEmpresa.Valor))
            {
                ((TabControl)frmTipoOrcamento).SelectedTab = tabKhan;
            }

            ((TextBox)txtOrcNcmPadrao).Text = ParametrosSQL.Orcamento.NcmPadrao.Valor;
            ((TextBox)txtOrcCodTaxaEntrega).Text = ParametrosSQL.Orcamento.CodTaxaEntrega.Valor;
            txtOrcCodTaxaEntrega_Validated(new Object(), new EventArgs());
            ((CheckBox)chkOrcPrimeiro).Checked = ParametrosSQL.Orcamento.OrcamentoPrimeiro.Valor;
            ((TextBox)txtDirImport).Text = ParametrosSQL.Orcamento.DiretorioImportacao.Valor;
            ((TextBox)txtDirExport).Text = ParametrosSQL.Orcamento.DiretorioExportacao.Valor;
            ((TextBox)txtDaysToDeadFile).Text = ParametrosSQL.Orcamento.DaysToDead.Valor.ToString();

            ((TextBox)txtAnotaAiToken).Text = ParametrosSQL.AnotaAI.Token.Valor;
            ((ComboBox)cmbAnotaAI_MudarStatus).SelectedIndex = ParametrosSQL.AnotaAI.MudarStatusPara.Valor;
            ((CheckBox)chkAnotaAI_emProducao).Checked = ParametrosSQL.AnotaAI.ListarProducao.Valor;
            ((CheckBox)chkAnotaAI_ProntoEntrega).Checked = ParametrosSQL.AnotaAI.ListarProntos.Valor;

            ((TextBox)txtKhanCodEmpresa).Text = ParametrosSQL.Khan.Khan_CodEmpresa.Valor;
            ((ComboBox)cmdKhanModo).SelectedIndex = ((ComboBox)cmdKhanModo).FindStringExact(ParametrosSQL.Khan.Khan_Modo.Valor);
            ((TextBox)txtKhanSqlServer).Text = ParametrosSQL.Khan.Khan_SQL_Server.Valor;
            ((TextBox)txtKhanSqlPorta).Text = ParametrosSQL.Khan.Khan_SQL_Porta.Valor;
            ((TextBox)txtKhanSqlDataBase).Text = ParametrosSQL.Khan.Khan_SQL_DataBase.Valor;
            ((TextBox)txtKhanSqlUser).Text = ParametrosSQL.Khan.Khan_SQL_User.Valor;
            ((TextBox)txtKhanSqlPass).Text = ParametrosSQL.Khan.Khan_SQL_Pass.Valor;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.ShowNewFolderButton = false;
            folderBrowserDialog1.RootFolder = Environment.SpecialFolder.MyComputer;
            folderBrowserDialog1.Description = "Selecione o diretório de importação";

            DialogResult _result = folderBrowserDialog1.ShowDialog(this);
            if (_result == DialogResult.OK)
            {
                ((TextBox)txtDirImport).Text = folderBrowserDialog1.SelectedPath;
            }  
        }

        private void button1_Click(object sender, EventArgs e)
        {
            folderBrowserDialog2.ShowNewFolderButton = false;
            folderBrowserDialog2.RootFolder = Environment.SpecialFolder.MyComputer;
            folderBrowserDialog2.Description = "Selecione o diretório de exportação";

            DialogResult _result = folderBrowserDialog2.ShowDialog(this);
            if (_result == DialogResult.OK)
            {
                ((TextBox)txtDirExport).Text = folderBrowserDialog2.SelectedPath;
            }
        }

        private void btnSalvarCfgOrcamento_Click(object sender, EventArgs e)
        {
            ParametrosSQL.Orcamento.NcmPadrao.Valor = ((TextBox)txtOrcNcmPadrao).Text;
            ParametrosSQL.Orcamento.CodTaxaEntrega.Valor = ((TextBox)txtOrcCodTaxaEntrega).Text;
            ParametrosSQL.Orcamento.OrcamentoPrimeiro.Valor = ((CheckBox)chkOrcPrimeiro).Checked;
            if (((TabControl)frmTipoOrcamento).SelectedTab == tabArquivoORC)
                ParametrosSQL.Orcamento.Tipo.Valor = 1;
            else if (((TabControl)frmTipoOrcamento).SelectedTab == tabAnotaAI)
                ParametrosSQL.Orcamento.Tipo.Valor = 5;
            else if (((TabControl)frmTipoOrcamento).SelectedTab == tabKhan)
                ParametrosSQL.Orcamento.Tipo.Valor = 2;
            ParametrosSQL.Orcamento.DiretorioImportacao.Valor = ((TextBox)txtDirImport).Text.Trim();
            ParametrosSQL.Orcamento.DiretorioExportacao.Valor = ((TextBox)txtDirExport).Text.Trim();
            int in_days;
            if (int.TryParse(((TextBox)txtDaysToDeadFile).Text, out in_days))
                ParametrosSQL.Orcamento.DaysToDead.Valor = in_days;
            ParametrosSQL.AnotaAI.Token.Valor = ((TextBox)txtAnotaAiToken).Text.Trim();
            ParametrosSQL.AnotaAI.MudarStatusPara.Valor = ((ComboBox)cmbAnotaAI_MudarStatus).SelectedIndex;
            ParametrosSQL.AnotaAI.ListarProducao.Valor = ((CheckBox)chkAnotaAI_emProducao).Checked;
            ParametrosSQL.AnotaAI.ListarProntos.Valor = ((CheckBox)chkAnotaAI_ProntoEntrega).Checked;

            ParametrosSQL.Khan.Khan_CodEmpresa.Valor = ((TextBox)txtKhanCodEmpresa).Text;
            if (((ComboBox)cmdKhanModo).SelectedItem != null)
                ParametrosSQL.Khan.Khan_Modo.Valor = ((ComboBox)cmdKhanModo).SelectedItem.ToString();
            ParametrosSQL.Khan.Khan_SQL_Server.Valor = ((TextBox)txtKhanSqlServer).Text.Trim();
            ParametrosSQL.Khan.Khan_SQL_Porta.Valor = ((TextBox)txtKhanSqlPorta).Text.Trim();
            ParametrosSQL.Khan.Khan_SQL_DataBase.Valor = ((TextBox)txtKhanSqlDataBase).Text.Trim();
            ParametrosSQL.Khan.Khan_SQL_User.Valor = ((TextBox)txtKhanSqlUser).Text.Trim();
            ParametrosSQL.Khan.Khan_SQL_Pass.Valor = ((TextBox)txtKhanSqlPass).Text.Trim();

            EditMode = false;
        }

        private void btnCancelarCfgOrcamento_Click(object sender, EventArgs e)
        {
            Load_Orcamento_cfg();
            EditMode = false;
        }


        private void txtDaysToDeadFile_Validating(object sender, CancelEventArgs e)
        {
            int in_days;
            if (!int.TryParse(((TextBox)txtDaysToDeadFile).Text, out in_days))
            {
                MessageBox.Show("Valor Inválido");
                ((TextBox)txtDaysToDeadFile).Text = "31";
            }
            else if (in_days < 1)
            {
                MessageBox.Show("Valor Inválido");
                ((TextBox)txtDaysToDeadFile).Text = "1";
            }
            else if (in_days > 9999)
            {
                ((TextBox)txtDaysToDeadFile).Text = "9999";
            }
        }

        private void chkOrcPrimeiro_CheckedChanged(object sender, EventArgs e)
        {
            EditMode = true;
        }

        private void CmdKhanModo_SelectedIndexChanged(object sender, EventArgs e)
        {
            EditMode = true;
        }

        private void imgAnotaAI_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.anota.ai");
        }

        private void txtOrcCodTaxaEntrega_Validated(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(((TextBox)txtOrcCodTaxaEntrega).Text))
            {
                ((Label)lblTaxaEntrega).Text = "Taxa de Entrega";
                return;
            }

            M_Item mItem = daoMercadorias.BuscaCodigoSQL(((TextBox)txtOrcCodTaxaEntrega).Text, false);
            if (mItem == null)
            {
                ((Label)lblTaxaEntrega).Text = "Código não cadastrado";
                ((TextBox)txtOrcCodTaxaEntrega).Text = "";
                ((TextBox)txtOrcCodTaxaEntrega).Focus();
                return;
            }
            ((Label)lblTaxaEntrega).Text = mItem.Mercadoria.descricao;
        }

        private void Load_Catraca_cfg()
        {
            ((TextBox)txtCatracaAS_Diretorio).Text = ParametrosSQL.Catraca.AcessoSolucoes.Diretorio.Valor;
            ((TextBox)txtCatracaAS_Tamanho).Text = ParametrosSQL.Catraca.AcessoSolucoes.Tamanho.Valor.ToString();

        }

        private void cmdCatracaAS_Diretorio_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.ShowNewFolderButton = false;
            if (string.IsNullOrWhiteSpace(((TextBox)txtCatracaAS_Diretorio).Text))
                folderBrowserDialog1.SelectedPath = Application.StartupPath;
            else
                folderBrowserDialog1.SelectedPath = ((TextBox)txtCatracaAS_Diretorio).Text;
            folderBrowserDialog1.Description = "Pasta dos XMLs";

            DialogResult _result = folderBrowserDialog1.ShowDialog(this);
            if (_result == DialogResult.OK)
            {
                ((TextBox)txtCatracaAS_Diretorio).Text = folderBrowserDialog1.SelectedPath;
            }
        }

        private void btnSalvarCatraca_Click(object sender, EventArgs e)
        {
            ParametrosSQL.Catraca.AcessoSolucoes.Diretorio.Valor = ((TextBox)txtCatracaAS_Diretorio).Text;
            int intTamanho = 0;
            int.TryParse(((TextBox)txtCatracaAS_Tamanho).Text, out intTamanho);
            ParametrosSQL.Catraca.AcessoSolucoes.Tamanho.Valor = intTamanho;

            EditMode = false;
        }

        private void btnCancelarCatraca_Click(object sender, EventArgs e)
        {
            Load_Catraca_cfg();
            EditMode = false;

        }
        #region Validacao dos meios de pagamento
        private void txtCodigoMeioPagamento1_Validating(object sender, CancelEventArgs e)
        {
            string valorAntes = ((TextBox)txtCodigoMeioPagamento1).Text;
            atualizarTabTeclasProgramadas();
            if(!String.IsNullOrWhiteSpace(valorAntes) && String.IsNullOrWhiteSpace(((TextBox)txtCodigoMeioPagamento1).Text))
            {
                MessageBox.Show("Forma de Pagamento não cadastrada", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ((TextBox)txtCodigoMeioPagamento1).Select();
            }
        }

        private void txtCodigoMeioPagamento1_KeyDown(object sender, KeyEventArgs e)
        {
            var nome = buscaNomeMeioPagamento(e);
            if(!String.IsNullOrWhiteSpace(nome))
            {
                ((TextBox)txtCodigoMeioPagamento1).Text = nome;
                atualizarTabTeclasProgramadas();
            }
        }

        private void txtCodigoMeioPagamento2_Validating(object sender, CancelEventArgs e)
        {
            string valorAntes = ((TextBox)txtCodigoMeioPagamento2).Text;
            atualizarTabTeclasProgramadas();
            if (!String.IsNullOrWhiteSpace(valorAntes) && String.IsNullOrWhiteSpace(((TextBox)txtCodigoMeioPagamento2).Text))
            {
                MessageBox.Show("Forma de Pagamento não cadastrada", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ((TextBox)txtCodigoMeioPagamento2).Select();
            }
        }

        private void txtCodigoMeioPagamento2_KeyDown(object sender, KeyEventArgs e)
        {
            var nome = buscaNomeMeioPagamento(e);
            if (!String.IsNullOrWhiteSpace(nome))
            {
                ((TextBox)txtCodigoMeioPagamento2).Text = nome;
                atualizarTabTeclasProgramadas();
            }
        }

        private void txtCodigoMeioPagamento3_Validating(object sender, CancelEventArgs e)
        {
            string valorAntes = ((TextBox)txtCodigoMeioPagamento3).Text;
            atualizarTabTeclasProgramadas();
            if (!String.IsNullOrWhiteSpace(valorAntes) && String.IsNullOrWhiteSpace(((TextBox)txtCodigoMeioPagamento3).Text))
            {
                MessageBox.Show("Forma de Pagamento não cadastrada", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ((TextBox)txtCodigoMeioPagamento3).Select();
            }
        }
        #endregion

    }
}
