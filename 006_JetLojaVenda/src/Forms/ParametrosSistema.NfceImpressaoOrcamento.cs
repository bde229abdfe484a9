/*
 * Loads, edits and saves the parts of the system parameters form that cover the SAT and NFC-e
 * emitters, the receipt printer, order import, the turnstile folder and the payment method code
 * boxes. Each group follows the same cycle: a Load_ method copies the stored ParametrosSQL values
 * into the controls, change handlers set EditMode to true, a save handler writes the controls back
 * through each parameter's Valor and sets EditMode to false, and the matching cancel handler
 * reloads. Combo boxes are matched by display text with FindStringExact, so a stored value that is
 * not in the list leaves the combo with no selection (-1) rather than throwing.
 */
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
        /// <summary>
        /// Runs a live test of the SAT emitter and gathers every result into a single message box,
        /// so one click reports communication, network, versions, lock state, pending coupons and
        /// certificate expiry.
        /// </summary>
        private void cmdTesteSat_Click(object sender, EventArgs e)
        {
            // Saves pending SAT edits first, so the test runs against the values on screen and not
            // the stored ones.
            if (EditMode)
                btnSalvarCfgSat_Click(sender, e);
            string msg = string.Empty;
            iCFe SAT = boVenda.FabricaCFe(CodigoModeloDocumento.SAT, null);
            // When the emitter does not answer, the message holds only the failure line and none
            // of the device data is read.
            if (!SAT.EmissorAtivo())
                msg += "Falha ao comunicar com o Emissor SAT\n";
            else
            {
                msg += "Emissor Comunicando: OK\n";

                bool PulaTesteInatividade = false;

                if (!PulaTesteInatividade)
                { 
                msg += "Série: " + SAT.DadosEquipamento.numeroSerieSat + "\n";
                msg += "\nStatus LAN: " + SAT.DadosEquipamento.Status_Lan + "\n";
                msg += "Status IP: (" + SAT.DadosEquipamento.Tipo_Lan + ")" + SAT.DadosEquipamento.Lan_Ip + "\n";

                msg += "\nLayout: " + SAT.DadosEquipamento.Ver_Layout + "\n";
                msg += "Versão SB: " + SAT.DadosEquipamento.Ver_Sb + "\n";
                int estado;
                // A non-numeric Estado_Operacao is treated as 0 and shown as "Desbloqueado". For
                // example "3" gives "Bloqueio autônomo", "7" is shown as the raw text "7", and
                // "abc" shows "Desbloqueado".
                if (!int.TryParse(SAT.DadosEquipamento.Estado_Operacao, out estado))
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
                        strstatus = SAT.DadosEquipamento.Estado_Operacao;
                        break;
                }
                
                msg += "\nEstado Operação: " + strstatus + "\n";
                // The zeros are stripped before the blank check, so any digit other than zero
                // counts as pending. For example "0000" becomes empty and means none pending,
                // while "0010" leaves "1" and means pending.
                if (!string.IsNullOrWhiteSpace(SAT.DadosEquipamento.Lista_Inicial.Replace("0", "")))
                    msg += "\nExiste cupons pendentes em memória\n";
                else
                    msg += "\nNão há cupons pendentes em memória\n";
                
                var dt_ultima = SAT.DadosEquipamento.Dh_Ultima;
                msg += "Última comunicação com a Sefaz: " + SAT.DadosEquipamento.Dh_Ultima.ToString("dd/MM/yyyy") + "\n";
                var dtVencimento = SAT.DadosEquipamento.Cert_Vencimento;
                // The certificate counts as expired when its due date is at or before the current
                // moment, and the message then asks for a device restart with internet access.
                if (SAT.DadosEquipamento.Cert_Vencimento <= DateTime.Now)
                    msg += "\nCERTIFICADO VENCIDO ( " + SAT.DadosEquipamento.Cert_Vencimento.ToString("dd/MM/yyyy") + " ) \nReinicie o equipamento SAT. \nA internet precisa estar ativa para o SAT efetuar a renovação do certificado\n";
                }
            }
            // The message is shown in both the failure and the success cases.
            Message_Box.Aviso(msg, "Teste SAT");
        }
        #endregion
        #region Eventos da NFC-e

        /// <summary>
        /// Fills the NFC-e tab from the stored parameters and sets the contingency label from the
        /// available document models.
        /// </summary>
        private void Load_NFCe_cfg()
        {
            // The certificate and the two token boxes are filled only when a token ID is stored.
            // Otherwise they keep whatever text they already held.
            if (!string.IsNullOrWhiteSpace(JetLojaVenda.Class.ParametrosSQL.NFCe.IdToken.Valor))
            {
                txtNomeCertificado.Text = JetLojaVenda.Class.ParametrosSQL.NFCe.NomeCertificado.Valor;
                txtCscToken.Text = JetLojaVenda.Class.ParametrosSQL.NFCe.CscTOKEN.Valor;
                txtIdToken.Text = JetLojaVenda.Class.ParametrosSQL.NFCe.IdToken.Valor;
            }

            chkVinco_Expect100Continue.Checked = JetLojaVenda.Class.ParametrosSQL.NFCe.Expect100Continue.Valor;

            txtVinco_URLBaseWebService.Text = JetLojaVenda.Class.ParametrosSQL.NFCe.Vinco_URLBaseWebService.Valor;

            // Only the operator "TELREBEX" can edit the web service URL and the Expect100Continue
            // box. For anyone else both controls are shown but disabled.
            if (Login.Operador != "TELREBEX")
            {
                chkVinco_Expect100Continue.Enabled = false;
                txtVinco_URLBaseWebService.Enabled = false;
            }

            // The label reports "NFC-e desabilitada" when NFC-e is not among the available models.
            // Otherwise it reports whether off-line contingency is permitted.
            if (boVenda.CFesDisponiveis().Contains(CodigoModeloDocumento.NFC_e))
            {
                if (JetLojaVenda.Class.ParametrosSQL.NFCe.PermitirContingencia.Valor)
                {
                    lblContingenciaOffLine.Text = "Contingência off-line Autorizada";
                }
                else
                    lblContingenciaOffLine.Text = "Contingência off-line Desabilitada";
            }
            else
                lblContingenciaOffLine.Text = "NFC-e desabilitada";
        }

        /// <summary>
        /// Opens the Windows certificate picker. Only when the picker reports success is the text
        /// returned through the ref argument placed in the certificate name box.
        /// </summary>
        void BuscarCertificados()
        {
            string strErro = null;
            if (CertificadoX509.SelecionarCertificadoWindows(ref strErro))
            {
                txtNomeCertificado.Text = strErro;
            }
        }

        private void btnBuscaCertificado_Click(object sender, EventArgs e)
        {
            BuscarCertificados();
        }

        private void btnSalvarNFce_Click(object sender, EventArgs e)
        {
            // An empty token ID is allowed, but a non-empty one must parse as an int. For example
            // "0012" passes, while "12a" shows a warning, moves focus to the box and returns
            // before anything is stored.
            if (!string.IsNullOrWhiteSpace(txtIdToken.Text.Trim()))
            {
                int tst;
                if (!int.TryParse(txtIdToken.Text.Trim(), out tst))
                {
                    MessageBox.Show("Numero ID CSC inválido");
                    txtIdToken.Focus();
                    return;
                }
            }

            // Every text value is trimmed before it is stored.
            JetLojaVenda.Class.ParametrosSQL.NFCe.NomeCertificado.Valor = txtNomeCertificado.Text.Trim();
            JetLojaVenda.Class.ParametrosSQL.NFCe.CscTOKEN.Valor = txtCscToken.Text.Trim();
            JetLojaVenda.Class.ParametrosSQL.NFCe.IdToken.Valor = txtIdToken.Text.Trim();
            JetLojaVenda.Class.ParametrosSQL.NFCe.Expect100Continue.Valor = chkVinco_Expect100Continue.Checked;
            JetLojaVenda.Class.ParametrosSQL.NFCe.Vinco_URLBaseWebService.Valor = txtVinco_URLBaseWebService.Text.Trim();
            EditMode = false;
            // Reloads the printer settings. That reload also ends with EditMode set to false.
            Load_CfgImpressora();
        }

        /// <summary>
        /// Discards the NFC-e edits by reloading the stored values, then clears the edit flag.
        /// </summary>
        private void ntButton4_Click(object sender, EventArgs e)
        {
            Load_NFCe_cfg();
            EditMode = false;
        }

        /// <summary>
        /// Typing in any of the NFC-e text boxes marks the form as having unsaved edits.
        /// </summary>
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
            // Opens the state's NFC-e portal only when the issuer's UF, trimmed and uppercased, is
            // "SP" or "RJ". Any other state does nothing.
            if (ParametrosSQL.Emitente.UF.Valor.ToUpper().Trim() == "SP")
                System.Diagnostics.Process.Start("http://www.nfce.fazenda.sp.gov.br/NFCePortal/");
            else if (ParametrosSQL.Emitente.UF.Valor.ToUpper().Trim() == "RJ")
                System.Diagnostics.Process.Start("http://www4.fazenda.rj.gov.br/sefaz-dfe-crednfce/paginas/identificacao.jsf");
        }

        #endregion

        private void cmdAtualizarCertificados_Click(object sender, EventArgs e)
        {
            // Shows a notice or an error depending only on the boolean returned by the chain
            // update.
            if (VincoNFCe.AtualizarCadeiaCertificados())
                Message_Box.Aviso("Cadeia de Certificados atualizada corretamente", "Alerta");
            else
               Message_Box.Error("Falha ao atualizar Cadeia de Certificados", "Erro");
        }

        #region Eventos da Impressora
        /// <summary>
        /// Copies the stored printer parameters into the printer tab. Any exception apart from the
        /// two combo lookups is logged, and the tab stays partly filled.
        /// </summary>
        private void Load_CfgImpressora()
        {
            // verifica qual é a instuição de impressora que esta no parametro antes de colocar no combo
            try
            {
                // FindStringExact gives -1 for an unknown manufacturer, which leaves the combo
                // with no selection. The catch, which picks index 1, runs only when reading the
                // value throws. A change of index here raises cmbFabricante_SelectedIndexChanged,
                // which refills the printer list and sets EditMode to true.
                cmbFabricante.SelectedIndex = cmbFabricante.FindStringExact(JetLojaVenda.Class.ParametrosSQL.Impressora.Fabricante.Valor.Trim());
            }
            catch
            {
                cmbFabricante.SelectedIndex = 1;
            }
            try
            {
                chkGaveta.Checked = JetLojaVenda.Class.ParametrosSQL.Impressora.Gaveta.Valor;
                chkLimparBuffer.Checked = JetLojaVenda.Class.ParametrosSQL.Impressora.LimparBuffer.Valor;
                txtColunas.Text = JetLojaVenda.Class.ParametrosSQL.Impressora.QuantidadeColunas.Valor.ToString();
                txtInicializacao.Text = JetLojaVenda.Class.ParametrosSQL.Impressora.StringInicializacao.Valor;

                // The list is cleared before it is refilled, so repeated loads do not duplicate
                // the models.
                cmbCFe.Items.Clear();
                foreach (CodigoModeloDocumento cfe in boVenda.CFesDisponiveis())
                {
                    cmbCFe.Items.Add(cfe);
                }
                // With a single available model there is nothing to choose, so the label and the
                // combo are hidden.
                if (cmbCFe.Items.Count == 1)
                {
                    lblCfe.Visible = false;
                    cmbCFe.Visible = false;
                }
                try
                {
                    // The stored int is cast to the document model enum, and its name is matched
                    // against the combo items. If that lookup throws, the first model is selected.
                    cmbCFe.SelectedIndex = cmbCFe.FindStringExact(((CodigoModeloDocumento)JetLojaVenda.Class.ParametrosSQL.Impressora.SelectedCFe.Valor).ToString());
                }
                catch
                {
                    cmbCFe.SelectedIndex = 0;
                }
                
                // The combo lists every value of the PDF program enum. The stored int is converted
                // to its name in the same way as the document model.
                cmbPrgImprimirPDF.DataSource = Enum.GetValues(typeof(ImpressaoNaoFiscal.ModoGraficoPDF.PrgImpressao));
                try
                {
                    string teste = ((ImpressaoNaoFiscal.ModoGraficoPDF.PrgImpressao)JetLojaVenda.Class.ParametrosSQL.Impressora.PrgImpressao.Valor).ToString();
                    cmbPrgImprimirPDF.SelectedIndex = cmbPrgImprimirPDF.FindStringExact(teste.ToString());
                }
                catch
                {
                    cmbPrgImprimirPDF.SelectedIndex = 1;
                }
                // Formats the line count as three digits. For example 5 is shown as "005".
                txtLinhasFinalCupom.Text = JetLojaVenda.Class.ParametrosSQL.Impressora.LinhasFinalCupom.Valor.ToString("000");
            }
            catch (Exception ex)
            {
                Message_Box.Error("Erro ao ler as Configurações de Impressão", "Erro");
                Login.Log(ex.ToString(), "Load_CfgImpressora");
            }
            // Resets the flag after the loads, because the selection handlers above may have set
            // EditMode back to true.
            EditMode = false;
        }
        /// <summary>
        /// Writes the printer tab back to the stored parameters. The manufacturer is skipped when
        /// nothing is selected.
        /// </summary>
        private void btnSalvarCfgImpressora_Click(object sender, EventArgs e)
        {
            JetLojaVenda.Class.ParametrosSQL.Impressora.NomeImpressora.Valor = cmbLocalImpressora.Text.Trim();
            if (cmbFabricante.SelectedItem != null)
                JetLojaVenda.Class.ParametrosSQL.Impressora.Fabricante.Valor = cmbFabricante.SelectedItem.ToString();
            JetLojaVenda.Class.ParametrosSQL.Impressora.Gaveta.Valor = chkGaveta.Checked;
            JetLojaVenda.Class.ParametrosSQL.Impressora.LimparBuffer.Valor = chkLimparBuffer.Checked;
            // The initialization string and the column count are saved only for the operator
            // "TELREBEX". A column value that is not an integer leaves the stored count unchanged.
            if (Login.Operador == "TELREBEX")
            {
                JetLojaVenda.Class.ParametrosSQL.Impressora.StringInicializacao.Valor = txtInicializacao.Text.Trim();
                int colunas = 0;
                if (int.TryParse(txtColunas.Text.Trim(), out colunas))
                    JetLojaVenda.Class.ParametrosSQL.Impressora.QuantidadeColunas.Valor = colunas;
            }

            try
            {
                // With no selection, unboxing the null item throws, and the catch stores 59
                // instead.
                JetLojaVenda.Class.ParametrosSQL.Impressora.SelectedCFe.Valor = (int)(CodigoModeloDocumento)cmbCFe.SelectedItem;
            }
            catch
            {
                JetLojaVenda.Class.ParametrosSQL.Impressora.SelectedCFe.Valor = 59;
            }
            try
            {
                // Same pattern for the PDF program: a missing selection makes the cast throw, and
                // 1 is stored instead.
                JetLojaVenda.Class.ParametrosSQL.Impressora.PrgImpressao.Valor = (int)(ImpressaoNaoFiscal.ModoGraficoPDF.PrgImpressao)cmbPrgImprimirPDF.SelectedItem;
            }
            catch
            {
                JetLojaVenda.Class.ParametrosSQL.Impressora.PrgImpressao.Valor = 1;
            }
            // getValor's result is cast to int, so any fractional part is dropped.
            JetLojaVenda.Class.ParametrosSQL.Impressora.LinhasFinalCupom.Valor = (int)txtLinhasFinalCupom.getValor();
            EditMode = false;
        }

        private void btnCancelarCfgImpressora_Click(object sender, EventArgs e)
        {
            Load_CfgImpressora();
            EditMode = false;
        }

        /// <summary>
        /// Rebuilds the printer location list every time the manufacturer changes. The list always
        /// starts with a blank entry at index 0.
        /// </summary>
        private void cmbFabricante_SelectedIndexChanged(object sender, EventArgs e)
        {
            cmbLocalImpressora.Items.Clear();
            cmbLocalImpressora.Items.Add("");
            // Choosing "SEM IMPRESSORA" clears the location selection and hides the location label
            // and combo.
            if (cmbFabricante.SelectedItem.ToString() == "SEM IMPRESSORA")
            {
                // Definir campo do Local da Impressora como NULO
                cmbLocalImpressora.SelectedIndex = -1;
                cmbLocalImpressora.Visible = false;
                lblLocalImpressora.Visible = false;
            }
            else
            {
                cmbLocalImpressora.Visible = true;
                lblLocalImpressora.Visible = true;
                try
                {
                    // Adds each printer installed in Windows. If the spooler query fails, the
                    // error is shown and logged, and the list keeps only the blank entry.
                    foreach (string printer in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                        cmbLocalImpressora.Items.Add(printer);
                }
                catch (Exception ex)
                {
                    Message_Box.Error("Não foi possível verificar as impressoaras instaladas. Verifique o serviço de Spooler de Impressão do Windows", "Erro");
                    Login.Log("Falha ao verificar as impressoras instaladas\n" + ex.ToString(), "ParamentrosSistema.cmbFabricante_SelectedIndexChanged");
                }
                try
                {
                    // Reselects the stored printer by exact name. A printer that is no longer
                    // installed gives -1, which means no selection.
                    cmbLocalImpressora.SelectedIndex = cmbLocalImpressora.FindStringExact(JetLojaVenda.Class.ParametrosSQL.Impressora.NomeImpressora.Valor.Trim());
                }
                catch { cmbLocalImpressora.SelectedIndex = -1; }
            }
            
            // Any manufacturer change, including one made by Load_CfgImpressora, marks the form as
            // edited.
            EditMode = true;
        }

        private void Impressora_Changed(object sender, EventArgs e)
        {
            EditMode = true;
        }
        #endregion

        /// <summary>
        /// Selects the order-source tab from the stored Tipo: 1 selects the file tab, 5 selects its
        /// tab only when a token is stored, and 2 selects its tab only when a company code is
        /// stored. Any other value, or a missing token or code, leaves the current tab in place.
        /// </summary>
        private void Load_Orcamento_cfg()
        {
            if (ParametrosSQL.Orcamento.Tipo.Valor == 1)
                frmTipoOrcamento.SelectedTab = tabArquivoORC;
            else if (ParametrosSQL.Orcamento.Tipo.Valor == 5 && !String.IsNullOrWhiteSpace(ParametrosSQL.AnotaAI.Token.Valor))
            {
                frmTipoOrcamento.SelectedTab = tabAnotaAI;
            }else if (ParametrosSQL.Orcamento.Tipo.Valor == 2 && !String.IsNullOrWhiteSpace(ParametrosSQL.Khan.Khan_CodEmpresa.Valor))
            {
                frmTipoOrcamento.SelectedTab = tabKhan;
            }

            txtOrcNcmPadrao.Text = ParametrosSQL.Orcamento.NcmPadrao.Valor;
            txtOrcCodTaxaEntrega.Text = ParametrosSQL.Orcamento.CodTaxaEntrega.Valor;
            // Runs the validation handler directly, so the label shows the stored delivery fee
            // item's description. An unregistered code is cleared from the box.
            txtOrcCodTaxaEntrega_Validated(new Object(), new EventArgs());
            chkOrcPrimeiro.Checked = ParametrosSQL.Orcamento.OrcamentoPrimeiro.Valor;
            txtDirImport.Text = ParametrosSQL.Orcamento.DiretorioImportacao.Valor;
            txtDirExport.Text = ParametrosSQL.Orcamento.DiretorioExportacao.Valor;
            txtDaysToDeadFile.Text = ParametrosSQL.Orcamento.DaysToDead.Valor.ToString();

            txtAnotaAiToken.Text = ParametrosSQL.AnotaAI.Token.Valor;
            // The stored value is used as a combo index, so it must lie between -1 and the last
            // item's index.
            cmbAnotaAI_MudarStatus.SelectedIndex = ParametrosSQL.AnotaAI.MudarStatusPara.Valor;
            chkAnotaAI_emProducao.Checked = ParametrosSQL.AnotaAI.ListarProducao.Valor;
            chkAnotaAI_ProntoEntrega.Checked = ParametrosSQL.AnotaAI.ListarProntos.Valor;

            txtKhanCodEmpresa.Text = ParametrosSQL.Khan.Khan_CodEmpresa.Valor;
            cmdKhanModo.SelectedIndex = cmdKhanModo.FindStringExact(ParametrosSQL.Khan.Khan_Modo.Valor);
            txtKhanSqlServer.Text = ParametrosSQL.Khan.Khan_SQL_Server.Valor;
            txtKhanSqlPorta.Text = ParametrosSQL.Khan.Khan_SQL_Porta.Valor;
            txtKhanSqlDataBase.Text = ParametrosSQL.Khan.Khan_SQL_DataBase.Valor;
            txtKhanSqlUser.Text = ParametrosSQL.Khan.Khan_SQL_User.Valor;
            txtKhanSqlPass.Text = ParametrosSQL.Khan.Khan_SQL_Pass.Valor;
        }

        /// <summary>
        /// Lets the user pick the import folder. The box changes only when the dialog returns OK.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.ShowNewFolderButton = false;
            folderBrowserDialog1.RootFolder = Environment.SpecialFolder.MyComputer;
            folderBrowserDialog1.Description = "Selecione o diretório de importação";

            DialogResult _result = folderBrowserDialog1.ShowDialog(this);
            if (_result == DialogResult.OK)
            {
                txtDirImport.Text = folderBrowserDialog1.SelectedPath;
            }  
        }

        /// <summary>
        /// Same folder picker as the import one, using the second dialog, and it fills the export
        /// folder box.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            folderBrowserDialog2.ShowNewFolderButton = false;
            folderBrowserDialog2.RootFolder = Environment.SpecialFolder.MyComputer;
            folderBrowserDialog2.Description = "Selecione o diretório de exportação";

            DialogResult _result = folderBrowserDialog2.ShowDialog(this);
            if (_result == DialogResult.OK)
            {
                txtDirExport.Text = folderBrowserDialog2.SelectedPath;
            }
        }

        /// <summary>
        /// Writes every order-import setting back to storage, whichever tab is showing.
        /// </summary>
        private void btnSalvarCfgOrcamento_Click(object sender, EventArgs e)
        {
            ParametrosSQL.Orcamento.NcmPadrao.Valor = txtOrcNcmPadrao.Text;
            ParametrosSQL.Orcamento.CodTaxaEntrega.Valor = txtOrcCodTaxaEntrega.Text;
            ParametrosSQL.Orcamento.OrcamentoPrimeiro.Valor = chkOrcPrimeiro.Checked;
            // Tipo follows the visible tab (1, 5 or 2). If some other tab is selected, the stored
            // Tipo is left unchanged.
            if (frmTipoOrcamento.SelectedTab == tabArquivoORC)
                ParametrosSQL.Orcamento.Tipo.Valor = 1;
            else if (frmTipoOrcamento.SelectedTab == tabAnotaAI)
                ParametrosSQL.Orcamento.Tipo.Valor = 5;
            else if (frmTipoOrcamento.SelectedTab == tabKhan)
                ParametrosSQL.Orcamento.Tipo.Valor = 2;
            ParametrosSQL.Orcamento.DiretorioImportacao.Valor = txtDirImport.Text.Trim();
            ParametrosSQL.Orcamento.DiretorioExportacao.Valor = txtDirExport.Text.Trim();
            int in_days;
            // A value that is not an integer leaves DaysToDead unchanged. Range checking is done
            // by the Validating handler below.
            if (int.TryParse(txtDaysToDeadFile.Text, out in_days))
                ParametrosSQL.Orcamento.DaysToDead.Valor = in_days;
            ParametrosSQL.AnotaAI.Token.Valor = txtAnotaAiToken.Text.Trim();
            // Stores the combo index itself, which is -1 when nothing is selected.
            ParametrosSQL.AnotaAI.MudarStatusPara.Valor = cmbAnotaAI_MudarStatus.SelectedIndex;
            ParametrosSQL.AnotaAI.ListarProducao.Valor = chkAnotaAI_emProducao.Checked;
            ParametrosSQL.AnotaAI.ListarProntos.Valor = chkAnotaAI_ProntoEntrega.Checked;

            ParametrosSQL.Khan.Khan_CodEmpresa.Valor = txtKhanCodEmpresa.Text;
            // The mode is saved only when one is selected, so a cleared combo keeps the previous
            // stored mode.
            if (cmdKhanModo.SelectedItem != null)
                ParametrosSQL.Khan.Khan_Modo.Valor = cmdKhanModo.SelectedItem.ToString();
            ParametrosSQL.Khan.Khan_SQL_Server.Valor = txtKhanSqlServer.Text.Trim();
            ParametrosSQL.Khan.Khan_SQL_Porta.Valor = txtKhanSqlPorta.Text.Trim();
            ParametrosSQL.Khan.Khan_SQL_DataBase.Valor = txtKhanSqlDataBase.Text.Trim();
            ParametrosSQL.Khan.Khan_SQL_User.Valor = txtKhanSqlUser.Text.Trim();
            ParametrosSQL.Khan.Khan_SQL_Pass.Valor = txtKhanSqlPass.Text.Trim();

            EditMode = false;
        }

        private void btnCancelarCfgOrcamento_Click(object sender, EventArgs e)
        {
            Load_Orcamento_cfg();
            EditMode = false;
        }


        /// <summary>
        /// Clamps the days value when the box loses focus, without cancelling the focus change.
        /// Text that is not an integer becomes "31" with a warning, "0" or a negative becomes "1"
        /// with a warning, and "12000" silently becomes "9999".
        /// </summary>
        private void txtDaysToDeadFile_Validating(object sender, CancelEventArgs e)
        {
            int in_days;
            if (!int.TryParse(txtDaysToDeadFile.Text, out in_days))
            {
                MessageBox.Show("Valor Inválido");
                txtDaysToDeadFile.Text = "31";
            }
            else if (in_days < 1)
            {
                MessageBox.Show("Valor Inválido");
                txtDaysToDeadFile.Text = "1";
            }
            else if (in_days > 9999)
            {
                txtDaysToDeadFile.Text = "9999";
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

        /// <summary>
        /// Checks the delivery fee item code against the product lookup. An empty code restores the
        /// default label text.
        /// </summary>
        private void txtOrcCodTaxaEntrega_Validated(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtOrcCodTaxaEntrega.Text))
            {
                lblTaxaEntrega.Text = "Taxa de Entrega";
                return;
            }

            M_Item mItem = daoMercadorias.BuscaCodigoSQL(txtOrcCodTaxaEntrega.Text, false);
            // An unknown code sets the label to "Código não cadastrado", clears the box and
            // returns focus to it, so a later save stores an empty code.
            if (mItem == null)
            {
                lblTaxaEntrega.Text = "Código não cadastrado";
                txtOrcCodTaxaEntrega.Text = "";
                txtOrcCodTaxaEntrega.Focus();
                return;
            }
            lblTaxaEntrega.Text = mItem.Mercadoria.descricao;
        }

        /// <summary>
        /// Only the folder and the size are loaded, and there is no tab change or edit-flag reset
        /// here.
        /// </summary>
        private void Load_Catraca_cfg()
        {
            txtCatracaAS_Diretorio.Text = ParametrosSQL.Catraca.AcessoSolucoes.Diretorio.Valor;
            txtCatracaAS_Tamanho.Text = ParametrosSQL.Catraca.AcessoSolucoes.Tamanho.Valor.ToString();

        }

        /// <summary>
        /// Starts the picker at the folder already typed, or at the application's startup folder
        /// when the box is blank.
        /// </summary>
        private void cmdCatracaAS_Diretorio_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.ShowNewFolderButton = false;
            if (string.IsNullOrWhiteSpace(txtCatracaAS_Diretorio.Text))
                folderBrowserDialog1.SelectedPath = Application.StartupPath;
            else
                folderBrowserDialog1.SelectedPath = txtCatracaAS_Diretorio.Text;
            folderBrowserDialog1.Description = "Pasta dos XMLs";

            DialogResult _result = folderBrowserDialog1.ShowDialog(this);
            if (_result == DialogResult.OK)
            {
                txtCatracaAS_Diretorio.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        private void btnSalvarCatraca_Click(object sender, EventArgs e)
        {
            ParametrosSQL.Catraca.AcessoSolucoes.Diretorio.Valor = txtCatracaAS_Diretorio.Text;
            int intTamanho = 0;
            // TryParse sets the out value to 0 when parsing fails, so text that is not a number is
            // stored as size 0.
            int.TryParse(txtCatracaAS_Tamanho.Text, out intTamanho);
            ParametrosSQL.Catraca.AcessoSolucoes.Tamanho.Valor = intTamanho;

            EditMode = false;
        }

        private void btnCancelarCatraca_Click(object sender, EventArgs e)
        {
            Load_Catraca_cfg();
            EditMode = false;

        }
        #region Validacao dos meios de pagamento
        /// <summary>
        /// A box that held text before atualizarTabTeclasProgramadas ran and is blank afterwards is
        /// treated as an unregistered payment method. The user is warned and the box is selected
        /// again, but focus is not held because the event is not cancelled.
        /// </summary>
        private void txtCodigoMeioPagamento1_Validating(object sender, CancelEventArgs e)
        {
            string valorAntes = txtCodigoMeioPagamento1.Text;
            atualizarTabTeclasProgramadas();
            if(!String.IsNullOrWhiteSpace(valorAntes) && String.IsNullOrWhiteSpace(txtCodigoMeioPagamento1.Text))
            {
                MessageBox.Show("Forma de Pagamento não cadastrada", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtCodigoMeioPagamento1.Select();
            }
        }

        /// <summary>
        /// When buscaNomeMeioPagamento returns a non-blank name for the pressed key, it replaces
        /// the box text and the shortcut tab is refreshed. A blank result leaves the text
        /// unchanged.
        /// </summary>
        private void txtCodigoMeioPagamento1_KeyDown(object sender, KeyEventArgs e)
        {
            var nome = buscaNomeMeioPagamento(e);
            if(!String.IsNullOrWhiteSpace(nome))
            {
                txtCodigoMeioPagamento1.Text = nome;
                atualizarTabTeclasProgramadas();
            }
        }

        /// <summary>
        /// Same not-registered check as the first box, applied to the second payment method box.
        /// </summary>
        private void txtCodigoMeioPagamento2_Validating(object sender, CancelEventArgs e)
        {
            string valorAntes = txtCodigoMeioPagamento2.Text;
            atualizarTabTeclasProgramadas();
            if (!String.IsNullOrWhiteSpace(valorAntes) && String.IsNullOrWhiteSpace(txtCodigoMeioPagamento2.Text))
            {
                MessageBox.Show("Forma de Pagamento não cadastrada", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtCodigoMeioPagamento2.Select();
            }
        }

        /// <summary>
        /// Same key lookup as the first box, filling the second payment method box.
        /// </summary>
        private void txtCodigoMeioPagamento2_KeyDown(object sender, KeyEventArgs e)
        {
            var nome = buscaNomeMeioPagamento(e);
            if (!String.IsNullOrWhiteSpace(nome))
            {
                txtCodigoMeioPagamento2.Text = nome;
                atualizarTabTeclasProgramadas();
            }
        }

        /// <summary>
        /// Same not-registered check, applied to the third payment method box.
        /// </summary>
        private void txtCodigoMeioPagamento3_Validating(object sender, CancelEventArgs e)
        {
            string valorAntes = txtCodigoMeioPagamento3.Text;
            atualizarTabTeclasProgramadas();
            if (!String.IsNullOrWhiteSpace(valorAntes) && String.IsNullOrWhiteSpace(txtCodigoMeioPagamento3.Text))
            {
                MessageBox.Show("Forma de Pagamento não cadastrada", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtCodigoMeioPagamento3.Select();
            }
        }
        #endregion

    }
}
