/*
 * Manages several tabs of the ParametrosSistema settings form: payment-method shortcut keys (F7 to
 * F10 plus a default), POS-controle TEF credentials, the production printer and the serial scale.
 * Each tab follows one cycle. A Load_ method or the cancel button copies values from ParametrosSQL
 * properties into the controls, change handlers set EditMode to true, and the save button writes
 * the controls back into those properties and clears EditMode. While EditMode is true, FormClosing
 * and the tab control's Selecting event are cancelled, so the user must save or cancel first.
 * Payment codes are resolved to names through daoFormasPgto, and codes that resolve to no name are
 * blanked.
 */
using System;
using JalbeRix.Forms;
using NtClass.Forms;
using ntClass.Forms;
using System.ComponentModel;
using System.Drawing.Printing;
using System.IO.Ports;
using System.Windows.Forms;
using static JetLojaVenda.Forms.Balanca;
using JalbeRix.DAL;
using JetLojaVenda.Class;
using JalbeRix.PosControle;
using ParametrosSQL = JetLojaVenda.Class.ParametrosSQL;

namespace JetLojaVenda.Forms
{
    public partial class ParametrosSistema : ntFormBase
    {
        /// <summary>
        /// Only F11 yields a code here; for any other key, or if the picker dialog is not
        /// confirmed, the helper returns "" and the box keeps its text.
        /// </summary>
        private void txtCodigoMeioPagamento3_KeyDown(object sender, KeyEventArgs e)
        {
            var pagamento = buscaNomeMeioPagamento(e);
            if (!String.IsNullOrWhiteSpace(pagamento))
            {
                txtCodigoMeioPagamento3.Text = pagamento;
                // Refreshes every payment row, not only this one, so the new code's name appears
                // and an unknown code is cleared.
                atualizarTabTeclasProgramadas();
            }
        }
        private void txtCodigoMeioPagamento4_Validating(object sender, CancelEventArgs e)
        {
            // The text is read before the refresh because atualizarTabTeclasProgramadas blanks
            // codes it cannot resolve. Comparing before and after shows whether this code was
            // rejected, e.g. "abc" or an id with no record becomes "".
            string value = txtCodigoMeioPagamento4.Text;
            atualizarTabTeclasProgramadas();
            // A box that was already empty gives no warning; only a non-empty code that the
            // refresh cleared does.
            if (!String.IsNullOrWhiteSpace(value) && String.IsNullOrWhiteSpace(txtCodigoMeioPagamento4.Text))
            {
                MessageBox.Show("Forma de Pagamento não cadastrada", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Puts focus back on the box. The Validating event itself is not cancelled, so
                // focus can still move on.
                txtCodigoMeioPagamento4.Select();
            }
        }
        private void txtCodigoMeioPagamento4_KeyDown(object sender, KeyEventArgs e)
        {
            var pagamento = buscaNomeMeioPagamento(e);
            if (!String.IsNullOrWhiteSpace(pagamento))
            {
                txtCodigoMeioPagamento4.Text = pagamento;
                atualizarTabTeclasProgramadas();
            }
        }
        private void txtCodigoMeioPagamentoPadrao_Validating(object sender, CancelEventArgs e)
        {
            string value = txtCodigoMeioPagamentoPadrao.Text;
            atualizarTabTeclasProgramadas();
            if (!String.IsNullOrWhiteSpace(value) && String.IsNullOrWhiteSpace(txtCodigoMeioPagamentoPadrao.Text))
            {
                MessageBox.Show("Forma de Pagamento não cadastrada", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtCodigoMeioPagamentoPadrao.Select();
            }
        }
        private void txtCodigoMeioPagamentoPadrao_KeyDown(object sender, KeyEventArgs e)
        {
            var pagamento = buscaNomeMeioPagamento(e);
            if (!String.IsNullOrWhiteSpace(pagamento))
            {
                txtCodigoMeioPagamentoPadrao.Text = pagamento;
                atualizarTabTeclasProgramadas();
            }
        }
        /// <summary>
        /// Stores the trimmed codes, not the displayed names. Boxes 1 to 4 map to keys F7 to F10 in
        /// that order.
        /// </summary>
        private void btnSalvarTeclasProgramadas_Click(object sender, EventArgs e)
        {
            ParametrosSQL.Pagamentos.Tecla_F7.Valor = txtCodigoMeioPagamento1.Text.Trim();
            ParametrosSQL.Pagamentos.Tecla_F8.Valor = txtCodigoMeioPagamento2.Text.Trim();
            ParametrosSQL.Pagamentos.Tecla_F9.Valor = txtCodigoMeioPagamento3.Text.Trim();
            ParametrosSQL.Pagamentos.Tecla_F10.Valor = txtCodigoMeioPagamento4.Text.Trim();
            ParametrosSQL.Pagamentos.PgtoPadrao.Valor = txtCodigoMeioPagamentoPadrao.Text.Trim();
            // Clearing EditMode releases the close and tab-switch guards.
            EditMode = false;
        }
        private void btnCancelarTeclasProgramadas_Click(object sender, EventArgs e)
        {
            // If the TextChanged handlers are attached to these boxes, these assignments set
            // EditMode back to true, so EditMode = false has to stay last.
            txtCodigoMeioPagamento1.Text = ParametrosSQL.Pagamentos.Tecla_F7.Valor;
            txtCodigoMeioPagamento2.Text = ParametrosSQL.Pagamentos.Tecla_F8.Valor;
            txtCodigoMeioPagamento3.Text = ParametrosSQL.Pagamentos.Tecla_F9.Valor;
            txtCodigoMeioPagamento4.Text = ParametrosSQL.Pagamentos.Tecla_F10.Valor;
            txtCodigoMeioPagamentoPadrao.Text = ParametrosSQL.Pagamentos.PgtoPadrao.Valor;
            atualizarTabTeclasProgramadas();
            EditMode = false;
        }
        /// <summary>
        /// For each of the five rows, looks up the name for the typed code and shows it. If the
        /// name comes back empty, the code box is cleared too, so a row shows either a valid code
        /// with its name or nothing.
        /// </summary>
        private void atualizarTabTeclasProgramadas()
        {
            txtNomeMeioPagamento1.Text = buscaNomeMeioPagamento(txtCodigoMeioPagamento1.Text);
            if (String.IsNullOrWhiteSpace(txtNomeMeioPagamento1.Text))
            {
                txtCodigoMeioPagamento1.Text = "";
            }
            txtNomeMeioPagamento2.Text = buscaNomeMeioPagamento(txtCodigoMeioPagamento2.Text);
            if (String.IsNullOrWhiteSpace(txtNomeMeioPagamento2.Text))
            {
                txtCodigoMeioPagamento2.Text = "";
            }
            txtNomeMeioPagamento3.Text = buscaNomeMeioPagamento(txtCodigoMeioPagamento3.Text);
            if (String.IsNullOrWhiteSpace(txtNomeMeioPagamento3.Text))
            {
                txtCodigoMeioPagamento3.Text = "";
            }
            txtNomeMeioPagamento4.Text = buscaNomeMeioPagamento(txtCodigoMeioPagamento4.Text);
            if (String.IsNullOrWhiteSpace(txtNomeMeioPagamento4.Text))
            {
                txtCodigoMeioPagamento4.Text = "";
            }
            txtNomeMeioPagamentoPadrao.Text = buscaNomeMeioPagamento(txtCodigoMeioPagamentoPadrao.Text);
            if (String.IsNullOrWhiteSpace(txtNomeMeioPagamentoPadrao.Text))
            {
                txtCodigoMeioPagamentoPadrao.Text = "";
            }
        }
        /// <summary>
        /// Returns "" for a blank id, for text that is not an int (e.g. "12a") and for an id with
        /// no record. Otherwise it returns the record's trimmed DescForma, e.g. "12" leads to
        /// BuscaFormaPagamento(12).
        /// </summary>
        private string buscaNomeMeioPagamento(string id)
        {
            if (String.IsNullOrWhiteSpace(id))
                return "";
            int idFormaPagamento;
            if (!int.TryParse(id, out idFormaPagamento))
                return "";
            var fp = daoFormasPgto.BuscaFormaPagamento(idFormaPagamento);
            return (fp == null) ? "" : fp.DescForma.Trim();
        }
        /// <summary>
        /// Opens the BuscaFormaPagamento picker, centred on and owned by this form, only on F11. It
        /// returns the chosen code, or "" when the key is different or the dialog result is not OK.
        /// </summary>
        private string buscaNomeMeioPagamento(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F11)
            {
                BuscaFormaPagamento formaPagamento = new BuscaFormaPagamento();
                formaPagamento.Owner = this;
                formaPagamento.StartPosition = FormStartPosition.CenterParent;
                if (formaPagamento.ShowDialog() == DialogResult.OK)
                {
                    return formaPagamento.CodigoSelecionado;
                }
            }

            return "";
        }
        private void txtCodigoMeioPagamento_TextChanged(object sender, EventArgs e)
        {
            EditMode = true;
        }
        /// <summary>
        /// Reads from JalbeRix.ParametrosSQL, a different class from the ParametrosSQL alias used
        /// elsewhere in this file, which points to JetLojaVenda.Class.ParametrosSQL.
        /// </summary>
        private void Load_TEF()
        {
            txtTefPosControleUsuario.Text = JalbeRix.ParametrosSQL.PosControle.UserName.Valor;
            txtTefPosControleSenha.Text = JalbeRix.ParametrosSQL.PosControle.Password.Valor;
            txtTefPosControleNumSerialPos.Text = JalbeRix.ParametrosSQL.PosControle.NumSerialPOS.Valor;
        }
        /// <summary>
        /// Tests the user name and password currently typed in the boxes, not the saved ones, so
        /// credentials can be tried before saving.
        /// </summary>
        private void cmdPosControleTest_Click(object sender, EventArgs e)
        {
            // The serial-number box takes no part in this test.
            if (PdvMobi.Authentication(txtTefPosControleUsuario.Text, txtTefPosControleSenha.Text))
                Message_Box.Aviso("Conexão efetuada com sucesso", "Alerta");
            else
                Message_Box.Error("Não foi possível conectar", "Erro", false);
        }
        /// <summary>
        /// Writes all three boxes back as typed, without trimming, unlike the payment codes.
        /// </summary>
        private void btnSalvarTef_Click(object sender, EventArgs e)
        {
            JalbeRix.ParametrosSQL.PosControle.UserName.Valor = txtTefPosControleUsuario.Text;
            JalbeRix.ParametrosSQL.PosControle.Password.Valor = txtTefPosControleSenha.Text;
            JalbeRix.ParametrosSQL.PosControle.NumSerialPOS.Valor = txtTefPosControleNumSerialPos.Text;

            EditMode = false;
        }
        private void btnCancelarTef_Click(object sender, EventArgs e)
        {
            // Reloads the saved values over any edits, and only then clears EditMode.
            Load_TEF();
            EditMode = false;
        }
        private void Load_ImpressoraProducao()
        {
            // Clearing first keeps a reload from cancel from adding every printer a second time.
            cmbImpressoraProdução.Items.Clear();

            // The installed-printer list comes from the Windows print spooler. If reading it
            // fails, the error is shown and logged, and the rest of the tab still loads with an
            // empty printer list.
            try //Busca Impressoras do windows
            {
                foreach (String printer in PrinterSettings.InstalledPrinters)
                {
                    cmbImpressoraProdução.Items.Add(printer);
                }
            }
            catch (Exception ex)
            {
                Message_Box.Error("Não foi possível verificar as impressoaras instaladas. Verifique o serviço de Spooler de Impressão do Windows", "Erro", false);
                NtClass.Login.Log("Falha ao verificar as impressoras instaladas\n" + ex.ToString(), "ParamentrosSistema.Load_ImpressoraProducao");
            }

            // The saved printer name and manufacturer are read now but applied only after the
            // other controls are filled.
            var impressora = ParametrosSQL.Producao.NomeImpressora.Valor;
            var fabricante = ParametrosSQL.Producao.Fabricante.Valor;

            chkGuilhotinaProducao.Checked = ParametrosSQL.Producao.Guilhotina.Valor;
            txtGrupos.Text = ParametrosSQL.Producao.FiltroGrupos.Valor;
            chkEditar.Checked = ParametrosSQL.Producao.EditarTexto.Valor;
            spnQtdVias.Value = ParametrosSQL.Producao.QtdVias.Valor;
            chkControleAposProducao.Checked = ParametrosSQL.Producao.ControleAposProducao.Valor;
            txtImpressoraProducaoLinhasFinalCupom.Text = ParametrosSQL.Producao.LinhasFinalCupom.Valor.ToString();
            txtImpressoraProducaoQtdColunas.Text = ParametrosSQL.Producao.QtdColunas.Valor.ToString();
            txtImpressoraProducaoStringInicializacao.Text = ParametrosSQL.Producao.StringInicializacao.Valor;
            try
            {
                // FindStringExact returns -1 when the saved name is not in the list, such as a
                // removed printer, which leaves nothing selected. Only an exception from the
                // assignment falls back to index 1.
                cmbImpressoraProdução.SelectedIndex = cmbImpressoraProdução.FindStringExact(impressora);
            }
            catch (Exception)
            {
                cmbImpressoraProdução.SelectedIndex = 1;
            }
            try
            {
                // The saved manufacturer is matched by exact text, with the same -1 and index-1
                // rules as the printer.
                cmbModeloProducao.SelectedIndex = cmbModeloProducao.FindStringExact(fabricante);
            }
            catch (Exception)
            {
                cmbModeloProducao.SelectedIndex = 1;
            }

        }
        private void btnSalvarImpProducao_Click(object sender, EventArgs e)
        {
            // Saves the combo text instead of the selected item, so whatever text the combo shows
            // is stored, trimmed.
            ParametrosSQL.Producao.NomeImpressora.Valor = cmbImpressoraProdução.Text.Trim();
            ParametrosSQL.Producao.Fabricante.Valor = cmbModeloProducao.Text.Trim();
            ParametrosSQL.Producao.Guilhotina.Valor = chkGuilhotinaProducao.Checked;
            ParametrosSQL.Producao.FiltroGrupos.Valor = txtGrupos.Text;
            ParametrosSQL.Producao.EditarTexto.Valor = chkEditar.Checked;
            ParametrosSQL.Producao.QtdVias.Valor = (int)spnQtdVias.Value;
            ParametrosSQL.Producao.ControleAposProducao.Valor = chkControleAposProducao.Checked;

            // The numeric boxes are read through getValor and cast to int before storing.
            ParametrosSQL.Producao.LinhasFinalCupom.Valor = (int)txtImpressoraProducaoLinhasFinalCupom.getValor();
            ParametrosSQL.Producao.QtdColunas.Valor = (int)txtImpressoraProducaoQtdColunas.getValor();
            ParametrosSQL.Producao.StringInicializacao.Valor = txtImpressoraProducaoStringInicializacao.Text;

            EditMode = false;
        }
        private void cmdBuscaGrupos_Click(object sender, EventArgs e)
        {
            // Passes the current group list in and reads it back after the dialog closes, whatever
            // the dialog result is.
            BuscaGrupos buscaGrupos = new BuscaGrupos();
            buscaGrupos.ListaGrupo = txtGrupos.Text;
            buscaGrupos.ShowDialog();
            txtGrupos.Text = buscaGrupos.ListaGrupo;
        }
        private void btnCancelarProducao_Click(object sender, EventArgs e)
        {
            // Reloading rebuilds the printer list and every field from the saved parameters,
            // discarding unsaved edits.
            Load_ImpressoraProducao();
            EditMode = false;
        }
        private void cmbModeloProducao_SelectedIndexChanged(object sender, EventArgs e)
        {
            EditMode = true;
        }
        private void cmbImpressoraProdução_SelectedIndexChanged(object sender, EventArgs e)
        {
            EditMode = true;
        }
        private void spnQtdVias_ValueChanged(object sender, EventArgs e)
        {
            EditMode = true;
        }
        private void chkGuilhotinaProducao_CheckedChanged(object sender, EventArgs e)
        {
            EditMode = true;
        }
        private void chkEditar_CheckedChanged(object sender, EventArgs e)
        {
            EditMode = true;
        }
        private void txtGrupos_TextChanged(object sender, EventArgs e)
        {
            EditMode = true;
        }
        /// <summary>
        /// Restores each serial setting with its own try/catch, so one bad stored value only resets
        /// that combo to its default: model index 0, port index 1, 9600 baud, 8 bits, no parity,
        /// one stop bit and no handshake.
        /// </summary>
        private void Load_Balanca()
        {
            try
            {
                // The stored int is cast back to ModeloBalanca and matched by its enum name. The
                // save handler unboxes SelectedItem as ModeloBalanca, so the items must be the
                // enum values themselves.
                cbBalancaModelo.SelectedIndex = cbBalancaModelo.FindStringExact(((ModeloBalanca)ParametrosSQL.BalancaSerial.Modelo.Valor).ToString());
            }
            catch (Exception)
            {
                cbBalancaModelo.SelectedIndex = 0;
            }
            try
            {
                // A stored port that is not in the list gives -1, so no port is selected.
                cbBalancaPorta.SelectedIndex = cbBalancaPorta.FindStringExact(ParametrosSQL.BalancaSerial.Porta.Valor);
            }
            catch (Exception)
            {
                cbBalancaPorta.SelectedIndex = 1;
            }
            try
            {
                string velocidade = ParametrosSQL.BalancaSerial.Velocidade.Valor.ToString();
                // A stored 0 counts as "not set" and maps to 9600. Any other value, e.g. 19200, is
                // matched as text.
                if (ParametrosSQL.BalancaSerial.Velocidade.Valor == 0) velocidade = "9600";
                cbBalancaVelocidade.SelectedIndex = cbBalancaVelocidade.FindStringExact(velocidade);
            }
            catch (Exception)
            {
                cbBalancaVelocidade.SelectedIndex = cbBalancaVelocidade.FindStringExact("9600");
            }
            try
            {
                string bits = ParametrosSQL.BalancaSerial.Bits.Valor.ToString();
                // A stored 0 bits also counts as unset and maps to "8".
                if (ParametrosSQL.BalancaSerial.Bits.Valor == 0) bits = "8";
                cbBalancaBits.SelectedIndex = cbBalancaBits.FindStringExact(bits);
            }
            catch (Exception)
            {
                cbBalancaBits.SelectedIndex = cbBalancaBits.FindStringExact("8");
            }
            try
            {
                // Parity, stop bits and handshake are stored as the int values of the
                // System.IO.Ports enums and matched through their enum names, e.g. 0 becomes
                // Parity.None and "None".
                cbBalancaParidade.SelectedIndex = cbBalancaParidade.FindStringExact(((Parity)ParametrosSQL.BalancaSerial.Paridade.Valor).ToString());
            }
            catch (Exception)
            {
                cbBalancaParidade.SelectedIndex = cbBalancaParidade.FindStringExact(Parity.None.ToString());
            }
            try
            {
                // Stop bits are loaded after the model. If the model's SelectedIndexChanged
                // handler is attached, it overrides the stop bits, and this later assignment puts
                // the stored value back.
                cbBalancaStopBit.SelectedIndex = cbBalancaStopBit.FindStringExact(((StopBits)ParametrosSQL.BalancaSerial.StopBit.Valor).ToString());
            }
            catch (Exception)
            {
                cbBalancaStopBit.SelectedIndex = cbBalancaStopBit.FindStringExact(StopBits.One.ToString());
            }
            try
            {
                cbBalancaControleFluxo.SelectedIndex = cbBalancaControleFluxo.FindStringExact(((Handshake)ParametrosSQL.BalancaSerial.ControleFluxo.Valor).ToString());
            }
            catch (Exception)
            {
                cbBalancaControleFluxo.SelectedIndex = cbBalancaControleFluxo.FindStringExact(Handshake.None.ToString());
            }
        }
        private void btnSalvarBalanca_Click(object sender, EventArgs e)
        {
            // Each combo's SelectedItem is unboxed to its enum type and stored as int. Speed and
            // bits are parsed from the item's text, e.g. "9600" gives 9600.
            ParametrosSQL.BalancaSerial.Modelo.Valor = (int)(ModeloBalanca)cbBalancaModelo.SelectedItem;
            // Port is the only field that turns a missing selection into an empty string.
            ParametrosSQL.BalancaSerial.Porta.Valor = (cbBalancaPorta.SelectedItem ?? "").ToString();
            ParametrosSQL.BalancaSerial.Velocidade.Valor = int.Parse(cbBalancaVelocidade.SelectedItem.ToString());
            ParametrosSQL.BalancaSerial.Paridade.Valor = (int)(Parity)cbBalancaParidade.SelectedItem;
            ParametrosSQL.BalancaSerial.Bits.Valor = int.Parse(cbBalancaBits.SelectedItem.ToString());
            ParametrosSQL.BalancaSerial.StopBit.Valor = (int)(StopBits)cbBalancaStopBit.SelectedItem;
            ParametrosSQL.BalancaSerial.ControleFluxo.Valor = (int)(Handshake)cbBalancaControleFluxo.SelectedItem;

            EditMode = false;
        }
        private void btnCancelarBalanca_Click(object sender, EventArgs e)
        {
            // Calling Load_Balanca fires the combo change handlers and sets EditMode, so it is
            // cleared afterwards.
            Load_Balanca();
            EditMode = false;
        }
        private void cbBalancaModelo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A model whose name is "NENHUMA", in any letter case, disables every serial setting.
            // Any other model enables them all again.
            if (cbBalancaModelo.SelectedItem.ToString().ToUpper() == "NENHUMA")
            {
                cbBalancaPorta.Enabled = false;
                cbBalancaVelocidade.Enabled = false;
                cbBalancaParidade.Enabled = false;
                cbBalancaBits.Enabled = false;
                cbBalancaStopBit.Enabled = false;
                cbBalancaControleFluxo.Enabled = false;
            }
            else
            {
                cbBalancaPorta.Enabled = true;
                cbBalancaVelocidade.Enabled = true;
                cbBalancaParidade.Enabled = true;
                cbBalancaBits.Enabled = true;
                cbBalancaStopBit.Enabled = true;
                cbBalancaControleFluxo.Enabled = true;
            }
            
            // Any model whose name contains "URANO", in any letter case, switches to two stop
            // bits; all others switch to one. This replaces whatever stop-bit value the user had
            // chosen.
            if (cbBalancaModelo.SelectedItem.ToString().ToUpper().Contains("URANO")) cbBalancaStopBit.SelectedIndex = cbBalancaStopBit.FindStringExact(StopBits.Two.ToString());
            else cbBalancaStopBit.SelectedIndex = cbBalancaStopBit.FindStringExact(StopBits.One.ToString());
            EditMode = true;
        }
        private void cbBalancaPorta_SelectedIndexChanged(object sender, EventArgs e)
        {
            EditMode = true;
        }
        private void cbBalancaVelocidade_SelectedIndexChanged(object sender, EventArgs e)
        {
            EditMode = true;
        }
        private void cbBalancaBits_SelectedIndexChanged(object sender, EventArgs e)
        {
            EditMode = true;
        }
        private void cbBalancaParidade_SelectedIndexChanged(object sender, EventArgs e)
        {
            EditMode = true;
        }
        private void cbBalancaStopBit_SelectedIndexChanged(object sender, EventArgs e)
        {
            EditMode = true;
        }
        private void cbBalancaControleFluxo_SelectedIndexChanged(object sender, EventArgs e)
        {
            EditMode = true;
        }
        /// <summary>
        /// Blocks closing while there are unsaved edits and shows a save-or-cancel message instead.
        /// </summary>
        private void ParametrosSistema_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (EditMode)
            {
                e.Cancel = true;
                WaitWindow.NoWait("Gravar ou Cancelar as alterações", 3);
            }
        }
        /// <summary>
        /// Cancelling Selecting keeps the current tab, so edits cannot be left half-saved when
        /// moving to another tab.
        /// </summary>
        private void tbControlParametros_Selecting(object sender, TabControlCancelEventArgs e)
        {
            if (EditMode)
            {
                e.Cancel = true;
                WaitWindow.NoWait("Gravar ou Cancelar as alterações", 3);
            }
        }
        /// <summary>
        /// A shared handler that any checkbox can use to mark the form as edited.
        /// </summary>
        private void chk_CheckedChanged(object sender, EventArgs e)
        {
            EditMode = true;
        }
        /// <summary>
        /// A shared handler that any text box can use to mark the form as edited.
        /// </summary>
        private void txt_TextChanged(object sender, EventArgs e)
        {
            EditMode = true;
        }
        /// <summary>
        /// Disposes the designer's components container, when there is one, before the base form
        /// cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
