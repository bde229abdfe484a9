/*
 * Lists NFC-e sales that are still pending and tries to settle them. The static ShowAsDialog
 * checks the NFC-e configuration and the contingency state, then opens one shared instance of the
 * form. On load, AtualizarLista fills a BindingList bound to the grid from the pending-notes
 * query, hiding very recent notes, and clears the contingency parameters when none remain.
 * Atualizar_ntNFCe_Vinco walks that list and, by status code, re-sends, inutilizes or authorizes
 * each note; a five-minute timer repeats the pass. Shared parameters record which machine is
 * responsible for the off-line environment and when it last tried, so stations take turns.
 */
using JetLojaVenda.Class.CFe;
using NtClass;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.Entity.Core.Objects;
using System.Data.Entity;
using ntClass.Forms;
using JetLojaVenda.Class;
using SyroRo;
using ParametrosSQL = JetLojaVenda.Class.ParametrosSQL;

namespace JetLojaVenda.Forms
{
    public partial class NFePendente : NtClass.Forms.ntFormBase
    {
        /// <summary>
        /// Single live instance reused by ShowAsDialog; FormClosing resets it to null, so the next
        /// call builds a fresh form.
        /// </summary>
        private static NFePendente instNFePendente = null;
        private NFePendente()
        {
            InitializeComponent();
            this.SempreEditando = true;
            // The columns are declared in the designer with DataPropertyName, so auto-generation
            // is off to avoid extra columns for every Vendas property.
            this.ntGrid1.AutoGenerateColumns = false;

            // Swapping the cell templates makes the model and status columns show text labels
            // through the GetFormattedValue overrides below instead of raw codes.
            this.ntGrid1.Columns["nfModelo"].CellTemplate = new TipoNotaCell();
            this.ntGrid1.Columns["nfSituacao"].CellTemplate = new Cod_SitCell();

            // The manual inutilization field and button stay visible only for one specific
            // operator login; everyone else sees just the list and the refresh button.
            if (Login.Operador != "N&T")
            {
                this.txtInutilizar.Visible = false;
                this.cmdInutilizar.Visible = false;
            }
        }

        /// <summary>
        /// Rows shown in the grid. AtualizarLista clears and refills it, and the loop in
        /// Atualizar_ntNFCe_Vinco changes cod_sit on these same objects before refreshing the grid.
        /// </summary>
        private System.ComponentModel.BindingList<JalbeRix.Vendas> listaNotas = new System.ComponentModel.BindingList<JalbeRix.Vendas>();

        /// <summary>
        /// Chooses behaviour on load and show. Forçado keeps the form open even when the list is
        /// empty and passes the contingency exit. ResolverPendencias runs one refresh pass
        /// automatically once shown and then closes. Verificação only lists the notes.
        /// </summary>
        public enum modoVerificacao
        {
            Verificação,
            Forçado,
            ResolverPendencias,
        }

        private modoVerificacao Modo;

        /// <summary>
        /// Caso o modo seja Forçado, então sempre vai iniciar a verificação
        /// </summary>
        /// <param name="modo"></param>
        public static void ShowAsDialog(modoVerificacao modo = modoVerificacao.ResolverPendencias)
        {
            if (string.IsNullOrWhiteSpace(ParametrosSQL.NFCe.CscTOKEN.Valor)) return; // Se não tem configurações de NFC-e não executa essa rotina

            bool contingencia = false;
            // When the integrator exists its Contingencia flag is read; with no integrator,
            // contingency counts as false.
            if (VincoNFCe.integrator != null)
                contingencia = VincoNFCe.integrator.Contingencia;
            // With pending notes during contingency, only Forçado mode goes on; every other mode
            // returns without showing the form.
            if (ParametrosSQL.NFCe.ExistemPendencias & contingencia)
                if (modo != modoVerificacao.Forçado)
                    return;

            if (instNFePendente == null)
            {
                instNFePendente = new NFePendente();
            }
            // The mode is set on every call because the instance may be reused, and both Load and
            // Shown read it.
            instNFePendente.Modo = modo;
            instNFePendente.WindowState = System.Windows.Forms.FormWindowState.Normal;
            instNFePendente.BringToFront();
            NFePendente form = instNFePendente;
            // Blocks until the form closes; by then FormClosing has cleared the static reference,
            // and the form is disposed here.
            form.ShowDialog();
            form.Dispose();
        }

        private void NFePendente_Load(object sender, EventArgs e)
        {
            // The list is filled before binding, so the grid receives it populated. With nothing
            // pending, the form closes itself unless the mode is Forçado.
            AtualizarLista();
            this.ntGrid1.DataSource = listaNotas;

            if (listaNotas.Count == 0)
                if (Modo != modoVerificacao.Forçado)
                {
                    this.Close();
                }
        }

        private void NFePendente_Shown(object sender, EventArgs e)
        {
            // One refresh pass runs as soon as the window is visible. DoEvents lets it paint
            // before the blocking work, and the form then closes after the pause.
            if (Modo == modoVerificacao.ResolverPendencias)
            {
                instNFePendente.WindowState = System.Windows.Forms.FormWindowState.Normal;
                instNFePendente.BringToFront();
                Application.DoEvents();

                instNFePendente.btnAtualizar_Click(sender, e);
                Application.DoEvents();

                System.Threading.Thread.Sleep(2000); // Esse sleep evita que, caso já não tenham notas pendentes, ele ficar muito rápido na tela sumindo, da uma impressão que tá travado
                this.Close();
            }
        }

        private void AtualizarLista()
        {
            // The wait panel is shown while the query runs. DoEvents before and after lets it
            // appear and disappear, since everything runs on the UI thread.
            this.pnlAguarde.Visible = true;
            Application.DoEvents();

            listaNotas.Clear();

            // Cutoff for recent notes: status -101 or 0 dated within the last ten minutes is
            // hidden. For example, at 14:30 a note from 14:25 is skipped, but one from 14:15 is
            // listed.
            DateTime ultimasHoras = DateTime.Now.AddMinutes(-10);

            var listaNFe = JalbeRix.DAL.daoNFe.SelecionarNFesPendentes();

            // Se não tem notas pendentes importante setar como false isso
            // pois nas rotinas de contingência vai gerar essa flag como true
            ParametrosSQL.NFCe.ExistemPendencias = (listaNFe.Count > 0);
            // No pending notes means contingency can end: off-line mode is turned off and the
            // stored justification, date and time are blanked.
            if (listaNFe.Count == 0)
            {
                ntNFCe_Vinco.Desativar_ModoContingenciaOffLine();
                ParametrosSQL.NFCe.ContingenciaJustificativa.Valor = "";
                ParametrosSQL.NFCe.ContingenciaData.Valor = "";
                ParametrosSQL.NFCe.ContingenciaHora.Valor = "";
            }

            foreach (var venda in listaNFe)
            {
                bool ignorar = false;

                if (venda.cod_sit == -101 & venda.dt_nota > ultimasHoras) ignorar = true;
                if (venda.cod_sit == 0 & venda.dt_nota > ultimasHoras) ignorar = true;

                if (!ignorar)
                    listaNotas.Add(venda);
            }

            this.ntGrid1.Refresh();

            pnlAguarde.Visible = false;
            Application.DoEvents();
        }


        private void btnAtualizar_Click(object sender, EventArgs e)
        {
            // Before refreshing, this station takes over when another machine holds responsibility
            // and that machine's last try, stored as yyyyMMddHHmmss, is over 60 seconds old. An
            // unparseable stamp leaves responsibility unchanged.
            if (ParametrosSQL.NFCe.ContingenciaPcResp.Valor != Environment.MachineName)
            {
                System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.InvariantCulture;
                DateTime ultima;
                if (DateTime.TryParseExact(ParametrosSQL.NFCe.ContingenciaLastTry.Valor, "yyyyMMddHHmmss", provider, System.Globalization.DateTimeStyles.None, out ultima))
                {
                    int segundos = (int)(DateTime.Now - ultima).TotalSeconds;
                    if (segundos > 60) // Se pergunta mesmo que a estação ainda não esteja com contingência derrubada e a estação de contigência está com mais de 60scd
                        ParametrosSQL.NFCe.ContingenciaPcResp.Valor = Environment.MachineName;
                }
            }

            Atualizar_ntNFCe_Vinco();
        }

        private void Atualizar_ntNFCe_Vinco()
        {
            // The timer is stopped during a pass so ticks cannot overlap it. The finally block
            // restarts it whether the loop completes, returns or throws; with an empty list it
            // stays stopped.
            timer1.Stop();
            this.AtualizarLista();

            if (listaNotas.Count == 0)
            {
                // An empty list closes the form except for the specific operator login, who keeps
                // it open for manual inutilization.
                if (Login.Operador != "N&T") this.Close();
            }
            else
            {
                string stNfe = "";
                try
                {

                    // Same takeover check as the button, but in whole minutes. If the last try was
                    // at 10:00 and it is now 10:12, 12 > 11 and this machine takes over. At
                    // 10:11:30 the value is 11, so it defers and waits for the next tick.
                    if (ParametrosSQL.NFCe.ContingenciaPcResp.Valor != Environment.MachineName)
                    {
                        System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.InvariantCulture;
                        DateTime ultima;
                        if (DateTime.TryParseExact(ParametrosSQL.NFCe.ContingenciaLastTry.Valor, "yyyyMMddHHmmss", provider, System.Globalization.DateTimeStyles.None, out ultima))
                        {
                            int segundos = (int)(DateTime.Now - ultima).TotalMinutes;
                            if (segundos > 11) //Se pergunta mesmo que a estação ainda não esteja respondendo (OffLine)
                                ParametrosSQL.NFCe.ContingenciaPcResp.Valor = Environment.MachineName;
                            else
                            {
                                // Se a outra estação tentou há pouco tempo então ela continua como responsável
                                timer1.Start();
                                WaitWindow.NoWait("O computador " + ParametrosSQL.NFCe.ContingenciaPcResp.Valor + " está responsável pelo ambiente off-line", 5);
                                return;
                            }
                        }
                    }

                    var nfce = new ntNFCe_Vinco();
                    // When the factory result casts to ntNFCe, that emitter handles every eligible
                    // note. Otherwise the integrator object nfce is used, chosen by status code.
                    var nfceProprio = boVenda.FabricaCFe(JalbeRix.DAL.CodigoModeloDocumento.NFCe, new boVenda()) as ntNFCe; // sem o integrador Vinco, o emissor da venda

                    foreach (JalbeRix.Vendas vendaContingencia in listaNotas)
                    {
                        stNfe = "Série:" + vendaContingencia.Serie + " Número:" + vendaContingencia.cNF;
                        // The last-try stamp is rewritten before each note so other stations see
                        // this one as active throughout the pass.
                        ParametrosSQL.NFCe.ContingenciaLastTry.Valor = DateTime.Now.ToString("yyyyMMddHHmmss");
                        DateTime ontem = DateTime.Now.Date.AddDays(-1);
                        DateTime ultimasHoras = DateTime.Now.AddMinutes(-10);

                        // Only eligible notes go on: -101 or 0 older than ten minutes, codes above
                        // 200 dated before midnight starting yesterday, and every -100. Everything
                        // else is skipped.
                        if ((vendaContingencia.cod_sit == -101 & vendaContingencia.dt_nota < ultimasHoras) //Deixa passar as com -101 se já tiverem passado os últimos 10 minutos
                            | (vendaContingencia.cod_sit == 0 & vendaContingencia.dt_nota < ultimasHoras) //Deixa passar as com 0 se já tiverem passado os últimos 10 minutos
                            | (vendaContingencia.cod_sit > 200 & vendaContingencia.dt_nota < ontem) //Deixa passar as com erro se já tiver passado o prazo do cancelamento
                            | vendaContingencia.cod_sit == -100 //Deixa passar as emitidas em contingência off-line
                            ) { }
                        else
                        { continue; }

                        if (nfceProprio != null)
                            nfceProprio.AtualizarStatusNFe(vendaContingencia); // reenvia a de contingência, consulta a que não chegou
                        else if (vendaContingencia.cod_sit == -101 | vendaContingencia.cod_sit == 0 | vendaContingencia.cod_sit > 200)
                        {
                            // A failed inutilization moves on to the next note. Success sets
                            // cod_sit to 102, so the grid shows the number as inutilized.
                            bool foiInutilizada = false;
                            ntClass.Forms.WaitWindow.WaitProcess(() => foiInutilizada = nfce.InutilizarNFCe(vendaContingencia), "Inutilizando NFC-e " + vendaContingencia.Numero + "...aguarde");
                            if (!foiInutilizada)
                            {
                                continue;
                            }
                            else // Se foi inutilizada com sucesso marca como tal
                                vendaContingencia.cod_sit = 102;
                        }
                        else if (vendaContingencia.cod_sit == -100) //Autorização de emergência
                        {
                            // A failed off-line authorization ends the whole pass, unlike a failed
                            // inutilization; the finally block still restarts the timer. Success
                            // sets cod_sit to 100.
                            bool foiAutorizada = false;
                            ntClass.Forms.WaitWindow.WaitProcess(() => foiAutorizada = nfce.AutorizarNFCeOffLine(vendaContingencia), "Autorizando NFC-e Contingência " + vendaContingencia.Numero + "...aguarde");
                            if (!foiAutorizada) return;
                            else // Se foi autorizada com sucesso marca como tal
                                vendaContingencia.cod_sit = 100;
                        }
                        ntGrid1.Refresh();
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged with the current note's series and number, then
                    // rethrown to the caller.
                    NtClass.Login.Log(ex.ToString(), "Atualizar_ntNFCe_Vinco() " + stNfe);
                    throw;
                }
                finally
                {
                    timer1.Start();
                }
            }
        }

        /// <summary>
        /// Fires every five minutes while running to retry the pending notes.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            WaitWindow.NoWait("Tentando reconectar à Sefaz", 3);
            Atualizar_ntNFCe_Vinco();
        }

        private void NFePendente_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stopping the timer keeps a closed form from reprocessing. Clearing the static
            // reference lets ShowAsDialog create a new instance next time.
            timer1.Stop();
            instNFePendente = null;
        }

        private void cmdInutilizar_Click(object sender, EventArgs e)
        {
            // Requests inutilization of the number typed by the operator; zero does nothing. On
            // success the field is cleared and refocused for the next entry. In either case the
            // list is reloaded.
            if (txtInutilizar.getValor() > 0)
            {
                var nfce = new ntNFCe_Vinco();
                if (!nfce.InutilizarNFCe(Decimal.ToInt32(txtInutilizar.getValor())))
                {
                    ntClass.Forms.Message_Box.Error("Não foi possível incluir esse número na lista para Inutilização", "Erro", false);
                }
                else
                {
                    txtInutilizar.Text = "";
                    txtInutilizar.Focus();
                    txtInutilizar.SelectAll();
                }
                AtualizarLista();
            }
        }

        private void ntGrid1_DoubleClick(object sender, EventArgs e)
        {
            // The selected row's editor opens only on a machine with one particular name; the
            // bound item is passed straight to NFCe_Editor.
            if (Environment.MachineName.ToUpper() == "DEV1")
                if (ntGrid1.SelectedRows.Count > 0)
                {
                    var venda = (JalbeRix.Vendas)ntGrid1.SelectedRows[0].DataBoundItem;
                    var editor = new NFCe_Editor(venda);
                    editor.ShowDialog();
                }
        }
    }

    class Cod_SitCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Maps cod_sit to a status label; the value is cast to int. Codes without a label show as
        /// unknown with the number, so 204 gives "Status desconhecido (204)".
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            int codigo_status = (int)value;
            switch (codigo_status)
            {
                case -101:
                    return "Erro durante emissão";
                case -100:
                    return "Emitido em contingência Off-line";
                case 100:
                    return "Autorizado o uso da NF-e";
                case 102:
                    return "Numeração Inutilizada";
                default:
                    return "Status desconhecido (" + codigo_status + ")";
            }
        }
    }
    class TipoNotaCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Model code 55 shows as NF-e and 65 as NFC-e; any other string is shown unchanged.
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            string codigo_status = (string)value;
            switch (codigo_status)
            {
                case ("55"):
                    return "NF-e";
                case ("65"):
                    return "NFC-e";
                default:
                    return codigo_status;
            }
        }
    }
}
