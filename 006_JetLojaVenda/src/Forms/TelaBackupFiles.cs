/*
 * Loads an ntBackupFiles configuration into the form, lets the user edit source folders,
 * destination, zip, subfolder, e-mail, date range, archive months and automatic mode, and then
 * either saves it or runs a backup. AtualizarTela copies the object and the
 * ParametrosSQL.PlataformaDoContador values into the controls. AtualizarCfg_ntBackup validates the
 * controls and copies them back, and it must succeed before a backup or save. The source grid is
 * bound directly to ntBackup.PastasOrigem, so adding and deleting rows edits that list. The second
 * tab runs a manual sync through PDC and shows its progress in a status box.
 */
using JetLojaVenda.Class;
using ntClass;
using ntClass.Forms;
using NtClass;
using NtClass.Forms;
using System;
using System.IO;
using System.Windows.Forms;
using JalbeRix;
using JalbeRix.PlataformaDoContador;
using ParametrosSQL = JalbeRix.ParametrosSQL;

namespace JetLojaVenda.Forms
{
    public partial class TelaBackupFiles : ntFormBase
    {
        /// <summary>
        /// The configuration object the form reads from and writes into for its whole lifetime;
        /// every handler works on this same instance.
        /// </summary>
        private ntBackupFiles ntBackup;
        /// <summary>
        /// Replaced on each manual sync so Pdc_PropertyChanged always reports the run currently in
        /// progress.
        /// </summary>
        PDC pdc;
        public TelaBackupFiles(ntBackupFiles ntBkp)
        {
            this.ntBackup = ntBkp;
            InitializeComponent();
        }

        private void TelaBackup_Load(object sender, EventArgs e)
        {
            // Runs before the combo handler is attached, so filling the combo here on first load
            // does not write a mode back into ntBackup.
            AtualizarTela();
            //Eventos
            cmbModoAutomatico.SelectedIndexChanged += new EventHandler(this.cmbModoAutomatico_SelectedIndexChanged);
            // The designer made the grid read-only; opening it here lets SubPasta Destino and Tipo
            // be edited while Pasta Origem stays locked per column.
            grdOrigem.EnableHeadersVisualStyles = false;
            grdOrigem.ReadOnly = false;
            grdOrigem.Columns.Add(new DataGridViewTextBoxColumn()
            {
                Name = "Pasta Origem",
                DataPropertyName = "PastaOrigem",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                ReadOnly = true,
            });
            grdOrigem.Columns.Add(new DataGridViewTextBoxColumn()
            {
                Name = "SubPasta Destino",
                DataPropertyName = "SubPastaDestino",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader,
                ReadOnly = false,
            });
            // The Tipo cell offers every tipoArquivo enum value and binds to the row's
            // TipoArquivo.
            grdOrigem.Columns.Add(new DataGridViewComboBoxColumn()
            {
                Name = "Tipo",
                DataPropertyName = "TipoArquivo",
                DataSource = Enum.GetValues(typeof(ntBackupFiles.tipoArquivo)),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader,
                ReadOnly = false,
            });
            // Turning auto-generation off before setting DataSource limits the grid to the three
            // columns above, matched to the properties by DataPropertyName.
            grdOrigem.AutoGenerateColumns = false;
            grdOrigem.DataSource = ntBackup.PastasOrigem;
            grdOrigem.SelectionMode = DataGridViewSelectionMode.CellSelect;

            // When CodigoSistema is 16, the Central do Contador tab is removed entirely.
            if (NtClass.ProtNt.dadosSistema.CodigoSistema == 16)
            {
                ntFrame1.TabPages.Remove(tabPage2);
            }
        }

        private void AtualizarTela()
        {
            chkZipado.Checked = ntBackup.Zipar;
            txtDestino.Text = ntBackup.PastaDestino;
            chkCriarSubPastas.Checked = ntBackup.CriarSubPasta;
            txtEmails.Text = ntBackup.emails;
            // The date pickers raise ValueChanged here, so these assignments also pass back
            // through the handlers into ntBackup.
            txtDataInicio.Value = ntBackup.DtBackupInicio;
            txtDataFinal.Value = ntBackup.DtBackupFim;
            nudQtdMeses_ArquivoMorto.Value = ntBackup.QtdMeses_ArquivoMorto;
            //Parametros SQL
            txtPdcUsuario.Text = ParametrosSQL.PlataformaDoContador.Usuario;
            txtPdcSenha.Text = ParametrosSQL.PlataformaDoContador.Senha;
            txtPdcEndpointURL.Text = ParametrosSQL.PlataformaDoContador.EndPointUrl.Valor;
            txtPdcUltimaSincronizacao.Value = ParametrosSQL.PlataformaDoContador.UltimaSinc.Valor;
            // Only the operator "SUPORTE" can edit the endpoint URL; the user and password boxes
            // are always display-only.
            txtPdcEndpointURL.Enabled = Login.Operador == "SUPORTE";
            txtPdcUsuario.Enabled = false;
            txtPdcSenha.Enabled = false;
            // Modo Automátco
            string modoAutomatico = ntBackup.ModoAutomatico.ToString(); // a nova DataSource volta o combo (e, ao desfazer, o modo) ao primeiro
            cmbModoAutomatico.DataSource = Enum.GetValues(typeof(ntBackupFiles.tipoAutomatico));
            try
            {
                cmbModoAutomatico.SelectedIndex = cmbModoAutomatico.FindStringExact(modoAutomatico);
            }
            catch (Exception)
            {
                cmbModoAutomatico.SelectedIndex = 0;
            }

            // Switches to the sync tab only when the client is not marked inactive and the last
            // sync is under 45 days old.
            if (txtPdcEndpointURL.Text != "Cliente Inativo")
                if(ParametrosSQL.PlataformaDoContador.UltimaSinc.Valor > DateTime.Now.AddDays(-45))
                {
                    ntFrame1.SelectTab(tabPage2);
                    // For any day of month M, dtAtu is day 1 of M. The range becomes day 1 of M−1
                    // through day 1 of M minus one day, the last day of M−1. Through the
                    // ValueChanged handlers, this range also lands in ntBackup.
                    DateTime dtAtu = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                    txtDataInicio.Value = dtAtu.AddMonths(-1);
                    txtDataFinal.Value = dtAtu.AddDays(-1);
                }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure with a message, so nothing in ntBackup
        /// changes unless every check passes.
        /// </summary>
        private bool AtualizarCfg_ntBackup()
        {
            if (ntBackup.PastasOrigem.Count == 0)
            {
                MessageBox.Show("Preencher diretórios onde estão os arquivos fiscais originais");
                cmdPastaDestino.Select();
                cmdPastaDestino.Focus();
                return false;
            }
            if (String.IsNullOrWhiteSpace(txtDestino.Text))
            {
                MessageBox.Show("Preencher diretório destino dos arquivos");
                txtDestino.Select();
                txtDestino.Focus();
                return false;
            }
            foreach (var item in ntBackup.PastasOrigem)
            {
                // Entries stored with a leading ".." by btnAddFolder_Click are relative paths, so
                // Directory.Exists resolves them against the process's current directory.
                if (!Directory.Exists(item.PastaOrigem))
                {
                    Message_Box.Error("Pasta não encontrada:\n" + item.PastaOrigem, "Erro", false);
                    return false;
                }
            }
            if (!Directory.Exists(txtDestino.Text))
            {
                MessageBox.Show("Pasta de Destino não encontrada:\n" + txtDestino.Text);
                txtDestino.Select();
                txtDestino.Focus();
                return false;
            }
            ntBackup.Zipar = chkZipado.Checked;
            ntBackup.PastaDestino = txtDestino.Text;
            ntBackup.CriarSubPasta = chkCriarSubPastas.Checked;
            ntBackup.emails = txtEmails.Text;
            ntBackup.DtBackupInicio = txtDataInicio.Value;
            ntBackup.DtBackupFim = txtDataFinal.Value;
            ntBackup.QtdMeses_ArquivoMorto = (int)nudQtdMeses_ArquivoMorto.Value;
            ntBackupFiles.tipoAutomatico tpAuto;
            // The combo holds enum values, so parsing their text recovers the tipoAutomatico. If
            // parsing fails, the previous mode is kept.
            if (Enum.TryParse(cmbModoAutomatico.SelectedValue.ToString(), out tpAuto))
                ntBackup.ModoAutomatico = tpAuto;
            return true;
        }
        #region Eventos
        private void btnAddFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
            folderBrowser.SelectedPath = Application.StartupPath;
            if (folderBrowser.ShowDialog() == DialogResult.OK)
                if (!String.IsNullOrWhiteSpace(folderBrowser.SelectedPath)) {
                    // This is the parent of the application's base folder. With base C:\App\bin\,
                    // the parent is C:\App, and a chosen C:\App\xml is stored as ..\xml.
                    string PathJetLoja = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
                    var SubPastaOrigem = folderBrowser.SelectedPath.Replace(PathJetLoja, "..");
                    // New entries take the chosen folder's last name as the destination subfolder,
                    // for example "xml", and default to type XML.
                    ntBackup.PastasOrigem.Add(
                        new ntBackupFiles.PastaBackupCfg()
                        {
                            PastaOrigem = SubPastaOrigem,
                            SubPastaDestino = new DirectoryInfo(folderBrowser.SelectedPath).Name,
                            TipoArquivo = ntBackupFiles.tipoArquivo.XML,
                        });
                }
        }

        private void cmdPastaDestino_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
            if (folderBrowser.ShowDialog() == DialogResult.OK)
                if (!String.IsNullOrWhiteSpace(folderBrowser.SelectedPath))
                {
                    txtDestino.Text = folderBrowser.SelectedPath;
                }
        }

        private void btnBackup_Click(object sender, EventArgs e)
        {
            // The backup uses the on-screen values only after they pass validation and are copied
            // into ntBackup.
            if (!AtualizarCfg_ntBackup())
                return;
            btnBackup.Enabled = false;
            // Lets the disabled button repaint before the backup call runs on the UI thread.
            Application.DoEvents();
            bool backupOk = ntBackup.FazerBackup();
            btnBackup.Enabled = true;
            if (!backupOk)
                return;

            // E-mail is sent only after a successful backup and only if the address text contains
            // "@". The form closes only on success.
            if (!String.IsNullOrWhiteSpace(ntBackup.emails) && ntBackup.emails.Contains("@")) {
                ntBackup.SendBackupToEmail();
            }
            Close();
        }

        private void grdOrigem_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // The grid is in CellSelect mode after Load, so normally the single-cell branch
                // applies. With several cells selected, nothing is removed.
                if (grdOrigem.SelectedRows.Count >= 1)
                    ntBackup.PastasOrigem.RemoveAt(grdOrigem.SelectedRows[0].Index);
                else
                    if (grdOrigem.SelectedCells.Count == 1)
                        ntBackup.PastasOrigem.RemoveAt(grdOrigem.SelectedCells[0].RowIndex);
            }
        }

        private void cmbModoAutomatico_SelectedIndexChanged(object sender, EventArgs e)
        {
            ntBackupFiles.tipoAutomatico tpAuto;
            if (Enum.TryParse(cmbModoAutomatico.SelectedValue.ToString(), out tpAuto))
                ntBackup.ModoAutomatico = tpAuto;
            // Dates are reloaded from ntBackup so the pickers show whatever range it holds after
            // the mode assignment.
            txtDataInicio.Value = ntBackup.DtBackupInicio;
            txtDataFinal.Value = ntBackup.DtBackupFim;
        }

        private void txtDataInicio_ValueChanged(object sender, EventArgs e)
        {
            // Each date handler writes one value and then reloads both from ntBackup. Reassigning
            // a picker can raise ValueChanged again until its value matches what ntBackup returns.
            ntBackup.DtBackupInicio = txtDataInicio.Value;
            txtDataInicio.Value = ntBackup.DtBackupInicio;
            txtDataFinal.Value = ntBackup.DtBackupFim;
        }

        private void txtDataFinal_ValueChanged(object sender, EventArgs e)
        {
            ntBackup.DtBackupFim = txtDataFinal.Value;
            txtDataInicio.Value = ntBackup.DtBackupInicio;
            txtDataFinal.Value = ntBackup.DtBackupFim;
        }
        #endregion

        private void cmdPlataformaDC_Click(object sender, EventArgs e)
        {
            cmdPlataformaDC.Enabled = false;
            txtPDC_Status.Text = "";
            // A URL typed by SUPORTE is saved to the SQL parameter before syncing.
            if (Login.Operador == "SUPORTE") {
                ParametrosSQL.PlataformaDoContador.EndPointUrl.Valor = txtPdcEndpointURL.Text;
            }
            // A client marked inactive is reactivated by restoring the default endpoint, both in
            // the parameter and on screen.
            if (txtPdcEndpointURL.Text == "Cliente Inativo") {
                ParametrosSQL.PlataformaDoContador.EndPointUrl.Valor = "http://central.example";
                txtPdcEndpointURL.Text = ParametrosSQL.PlataformaDoContador.EndPointUrl.Valor;
            }

            pdc = new PDC();
            pdc.PropertyChanged += Pdc_PropertyChanged;
            // The SQL sync runs first over the chosen range with the reenviar flag. The last-sync
            // time shown next is re-read after it.
            pdc.Sincronizar_SQL(txtDataInicio.Value, txtDataFinal.Value, chkReenviar.Checked, true);
            txtPdcUltimaSincronizacao.Value = ParametrosSQL.PlataformaDoContador.UltimaSinc.Valor;
            bool SomenteMesAtual = false;
            // SomenteMesAtual is true only when the end date falls in the current month of the
            // current year.
            if (txtDataFinal.Value.Month == DateTime.Now.Month)
                if (txtDataFinal.Value.Year == DateTime.Now.Year)
                    SomenteMesAtual = true;
            pdc.Sincronizar_Arquivos(false, SomenteMesAtual);
            cmdPlataformaDC.Enabled = true;
        }

        private void Pdc_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The text is rebuilt on every property change from pdc.estatistica, so it always
            // shows the latest counters.
            txtPDC_Status.Text = String.Format("Total Arquivo: {0}\r\nProcessados: {1}\r\nErros: {2}",
                pdc.estatistica.TotalArquivos, pdc.estatistica.TotalProcessados, pdc.estatistica.TotalErros);
            // When syncing stops, the error list is appended with \n converted to \r\n, because a
            // multiline TextBox breaks lines only on CRLF.
            if (!pdc.estatistica.Sincronizando)
                txtPDC_Status.Text += $"\r\nConcluído\r\n{pdc.estatistica.Erros.Replace("\n", "\r\n")}";
        }

        private void cmdSaveConfiguracao_Click(object sender, EventArgs e)
        {
            // Saving goes through the same validation as the backup, so an invalid configuration
            // is never written.
            if (AtualizarCfg_ntBackup())
                ntBackup.SalvarCfg();

        }

        private void cmdUndoConfiguracao_Click(object sender, EventArgs e)
        {
            // Rereads the stored configuration and repaints. The combo handler is attached by now,
            // so refilling the combo also writes a mode back into ntBackup.
            ntBackup.LerCfg();
            AtualizarTela();
        }

        private void cmdCancelaPDC_Click(object sender, EventArgs e)
        {
            // Marks the client inactive. AtualizarTela will then stop selecting the sync tab, and
            // the next manual sync restores the default endpoint.
            txtPdcEndpointURL.Text = "Cliente Inativo";
            ParametrosSQL.PlataformaDoContador.EndPointUrl.Valor = "Cliente Inativo";
        }
    }
}
