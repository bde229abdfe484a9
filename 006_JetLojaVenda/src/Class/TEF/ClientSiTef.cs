/*
 * Runs card payments through a file exchange with a TEF manager. Each request is written as
 * "NNN-NNN = value" lines ending in "999-999 = 0" into REQ\IntPos.001. The manager acknowledges by
 * creating RESP\IntPos.Sts and later answers in RESP\IntPos.001. Venda, Cancelamento and
 * FuncaoAdministrativa first call VerificarTefAtivo, then write their request with GravarArquivo,
 * and ProcessarArquivoRetorno waits for, checks and parses the answer. An answer with a receipt is
 * parked as AguardandoFinalizacaoNNN.tmp with a backup copy, and is later renamed and turned into
 * a CNF or NCN request by the confirmation methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using JalbeRix;
using static JalbeRix.DAL.daoFormasPgto;
using System.Windows.Forms;
using System.Globalization;
using NtClass.Code;
using static JalbeRix.DAL.daoRetaguarda;

namespace JetLojaVenda.Class.TEF {
    public class ClientSiTef : baseTef {
        /// <summary>
        /// Root folder of the manager exchange; requests go under REQ and answers are read from
        /// RESP below it.
        /// </summary>
        protected string DiretorioGerenciador;

        private GerenciadorTEF Gerenciador;

        /// <summary>
        /// Lines of the last file read; both ProcessarArquivoRetorno and GerarArquivoConfirmacao
        /// overwrite it, so a confirmation run replaces whatever response was being parsed.
        /// </summary>
        protected List<string> arquivoRetorno = new List<string>();

        /// <summary>
        /// How many times the full set of receipt lines is split into Comprovantes; with 2, every
        /// receipt block is produced twice.
        /// </summary>
        protected int QtdViasComprovante = 1;

        /// <summary>
        /// Raw 025-000 value kept from the last response, used only by FuncaoAdministrativa.
        /// </summary>
        private string campo025_000 = "";
        /// <summary>
        /// Time from 026-000 of the last response; reset to null before each parse so an older
        /// value is never reused.
        /// </summary>
        private DateTime? campo026_000 = null;
        /// <summary>
        /// Value of field 565-008, built in the constructor and sent only with ADM and CRT
        /// requests; left empty when no CNPJ is available.
        /// </summary>
        private string campo565_008 = "";

        /// <summary>
        /// Holds copies of parked response files so they are still there if the RESP copy is
        /// renamed or removed; every rename and delete of a parked file repeats the action here.
        /// </summary>
        private string DiretorioBackup = @"C:\NtDir\TEF\Client\";

        /// <summary>
        /// Last identifier sent in 001-000, compared against the 001-000 of each answer.
        /// </summary>
        protected string identificacaoSolicitacao = "";

        /// <summary>
        /// Three-digit suffix NNN of this transaction's parked file; 0 means no file was parked,
        /// and ConfirmarVenda and CancelarTransacao skip it.
        /// </summary>
        public int SequencialTransacao = 0;

        /// <summary>
        /// Sets fixed paths and the manager id, builds the 565-008 value and makes sure the backup
        /// folder exists before any response is parked there.
        /// </summary>
        public ClientSiTef(GerenciadorTEF gerenciador) {
            this.DiretorioGerenciador = @"C:\CLIENT\";
            this.Id_Gerenciador = 3;
            this.PermiteMultiCartoes = true;

            this.Gerenciador = gerenciador;

            string cnpj = JalbeRix.ParametrosSQL.Emitente.Cnpj.Valor.ChrTran(" /\\-.,", "");

            // This exact CNPJ value is swapped for another fixed one before it is sent.
            if (cnpj == "11111111111111") {
                cnpj = "12345678000100";
            }

            if (!string.IsNullOrWhiteSpace(cnpj)) {
                this.campo565_008 = "1=" + cnpj + ";2=98765432000100";

            }

            if (!Directory.Exists(DiretorioBackup)) {
                Directory.CreateDirectory(DiretorioBackup);
            }
        }

        /// <summary>
        /// Returns true only when REQ and RESP exist, no request is left in REQ, and the manager
        /// answers an ATV request within the wait of AguardarRespostaVivo; otherwise MensagemErro
        /// holds the reason.
        /// </summary>
        public override bool VerificarTefAtivo(bool VerificarOperacaoPendente) {

            if (!VerificarDiretorio()) {
                return false;
            }

            #region Verificando operacao pendente

            // Before a new operation, leftovers from an earlier sale are closed with a negative
            // print confirmation, unless other transactions of this manager are already held for a
            // multi-card sale.
            if (VerificarOperacaoPendente) {
                if (!PermiteMultiCartoes || Gerenciador.TransacoesTEF.Where(tf => tf.Id_Gerenciador == Id_Gerenciador).Count() == 0) {
                    ConfirmarImpressao(false);
                }
            }

            // An old status file is removed so the wait below only reacts to the acknowledgement
            // of this ATV request.
            if (File.Exists(DiretorioGerenciador + @"RESP\IntPos.Sts")) {
                File.Delete(DiretorioGerenciador + @"RESP\IntPos.Sts");
            }

            // GravarArquivo renames into this name, and File.Move fails when the target exists, so
            // a request still waiting here blocks a new one.
            if (File.Exists(DiretorioGerenciador + @"REQ\IntPos.001")) {
                MensagemErro = "Operação TEF pendente";
                return false;
            }

            #endregion

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("000-000 = ATV");
            sb.AppendLine("001-000 = " + GerarIdentificacaoSolicitacao());
            sb.AppendLine("999-999 = 0");
            GravarArquivo(sb, "IntPos.001");

            // Without an acknowledgement the ATV request is removed so the next attempt can write
            // a new one.
            if (!AguardarRespostaVivo()) {
                TryDeleteFile(DiretorioGerenciador + @"REQ\IntPos.001");
                return false;
            }
            TryDeleteFile(DiretorioGerenciador + @"RESP\Ativo.001");

            return true;
        }

        /// <summary>
        /// Sends an ADM request and parses the answer; for transaction types 35, 54 and 55 with
        /// both 025-000 and 026-000 present, it reports the cancellation to CancelamentoFuncaoADM
        /// using those two values.
        /// </summary>
        public override bool FuncaoAdministrativa() {

            if (!VerificarTefAtivo(true)) {
                return false;
            }

            Operacao = "ADM";

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("000-000 = ADM");
            sb.AppendLine("001-000 = " + GerarIdentificacaoSolicitacao());

            if (!string.IsNullOrWhiteSpace(campo565_008)) {
                sb.AppendLine("565-008 = " + campo565_008);
            }

            sb.AppendLine("999-999 = 0");

            GravarArquivo(sb, "IntPos.001");

            if (!ProcessarArquivoRetorno()) {
                return false;
            }

            if (new int[] { 35, 54, 55 }.Contains(this.TipoTransacao)) {
                if (!string.IsNullOrWhiteSpace(campo025_000) && campo026_000 != null) {
                    JalbeRix.DAL.daoRetaguarda.TefVenda.CancelamentoFuncaoADM(campo025_000, campo026_000.Value);
                }
            }
            return true;
        }

        /// <summary>
        /// Sends a CRT request for Valor, optionally restricted to Rede, and returns the result of
        /// ProcessarArquivoRetorno.
        /// </summary>
        public override bool Venda() {

            if (!VerificarTefAtivo(true)) {
                return false;
            }

            Operacao = "CRT";

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("000-000 = CRT");
            sb.AppendLine("001-000 = " + GerarIdentificacaoSolicitacao());
            // Value is sent in cents without a separator: 12.5 formats as "12.50" or "12,50"
            // depending on culture, and removing both separators gives "1250".
            sb.AppendLine("003-000 = " + Valor.ToString("0.00").Replace(".", "").Replace(",", ""));

            if (!string.IsNullOrEmpty(Rede))
                sb.AppendLine("010-000 = " + Rede);

            if (!string.IsNullOrWhiteSpace(campo565_008)) {
                sb.AppendLine("565-008 = " + campo565_008);
            }
            sb.AppendLine("999-999 = 0");

            GravarArquivo(sb, "IntPos.001");

            return ProcessarArquivoRetorno();
        }

        /// <summary>
        /// Always fails with MensagemErro set, without talking to the manager.
        /// </summary>
        public override bool PreAutorizacao() {
            MensagemErro = "Pré-autorização não faz parte da troca de arquivos do gerenciador";
            return false;
        }

        /// <summary>
        /// Sends a CNC request built from the stored data of the transaction being cancelled:
        /// value, network, NSU, authorization and the date and time in DataTransacao.
        /// </summary>
        public override bool Cancelamento() {

            if (!VerificarTefAtivo(true)) {
                return false;
            }

            Operacao = "CNC";

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("000-000 = CNC");
            sb.AppendLine("001-000 = " + GerarIdentificacaoSolicitacao());
            sb.AppendLine("003-000 = " + Valor.ToString("0.00").Replace(".", "").Replace(",", ""));
            sb.AppendLine("004-000 = 0");

            if (!string.IsNullOrEmpty(Rede))
                sb.AppendLine("010-000 = " + Rede);

            sb.AppendLine("012-000 = " + NSU.Trim());

            if (!string.IsNullOrEmpty(Autorizacao))
                sb.AppendLine("013-000 = " + Autorizacao.Trim());

            // Date and time of the original transaction, as ddMMyyyy and HHmmss.
            sb.AppendLine("022-000 = " + DataTransacao.ToString("ddMMyyyy"));
            sb.AppendLine("023-000 = " + DataTransacao.ToString("HHmmss"));
            sb.AppendLine("999-999 = 0");

            GravarArquivo(sb, "IntPos.001");

            return ProcessarArquivoRetorno();
        }

        /// <summary>
        /// Renames the parked file of every ClientSiTef in the manager's list to GerarConfirmacao
        /// when the receipt printed, or GerarNaoConfirmacao otherwise; the actual CNF or NCN is
        /// sent later by ConfirmarImpressao.
        /// </summary>
        public override void ConfirmarVenda(bool CupomOK) {
            // In single-card mode a good receipt needs no rename here; ConfirmarImpressao renames
            // this transaction's file itself.
            if (!PermiteMultiCartoes && CupomOK) {
                return;
            }

            foreach (baseTef tef in Gerenciador.TransacoesTEF) {
                if (!(tef is ClientSiTef)) {
                    continue;
                }

                ClientSiTef cst = (ClientSiTef)tef;
                if (cst.SequencialTransacao == 0) {
                    continue;
                }

                renomearArq_AguardandoFinalizacao(cst.SequencialTransacao, CupomOK);
            }
        }

        /// <summary>
        /// Moves AguardandoFinalizacaoNNN.tmp to the GerarConfirmacao or GerarNaoConfirmacao name
        /// with the same NNN, in RESP and in the backup folder; does nothing if the RESP file is
        /// missing.
        /// </summary>
        private void renomearArq_AguardandoFinalizacao(int sequenciaTransacao, bool CupomOK) {
            string fileName = DiretorioGerenciador + "\\RESP\\AguardandoFinalizacao" + sequenciaTransacao.ToString("000") + ".tmp";
            if (!File.Exists(fileName)) {
                return;
            }

            string newfileName;
            if (CupomOK) {
                newfileName = fileName.Replace("AguardandoFinalizacao", "GerarConfirmacao");
            } else {
                newfileName = fileName.Replace("AguardandoFinalizacao", "GerarNaoConfirmacao");
            }

            File.Move(fileName, newfileName);

            string backupFileName = DiretorioBackup + Path.GetFileName(fileName);
            string backupNewfileName = DiretorioBackup + Path.GetFileName(newfileName);
            if (File.Exists(backupFileName)) {
                File.Move(backupFileName, backupNewfileName);
            }
        }

        /// <summary>
        /// Sends the pending confirmations in a fixed order: this transaction's GerarConfirmacao
        /// file, then every GerarNaoConfirmacao file, then, on failure, every remaining parked
        /// file, and last any unparked response, before clearing a leftover request.
        /// </summary>
        public override void ConfirmarImpressao(bool ImpressaoOK) {
            if (!PermiteMultiCartoes) {
                renomearArq_AguardandoFinalizacao(SequencialTransacao, ImpressaoOK);
            }

            // A file named GerarConfirmacao always gets CNF in GerarArquivoConfirmacao, even when
            // ImpressaoOK is false; in that case the operator is asked to reprint.
            string resp_tmp = DiretorioGerenciador + "\\RESP\\GerarConfirmacao" + SequencialTransacao.ToString("000") + ".tmp";
            if (File.Exists(resp_tmp)) {
                GerarArquivoConfirmacao(ImpressaoOK, resp_tmp);
            }

            string[] files = Directory.GetFiles(DiretorioGerenciador + "\\RESP\\", "GerarNaoConfirmacao*.tmp");
            foreach (string fileName in files) {
                GerarArquivoConfirmacao(false, fileName);
            }

            // A failed print drops this transaction from the manager's list and answers all parked
            // files, including the backup copies, so nothing stays open.
            if (!ImpressaoOK) {
                Gerenciador?.TransacoesTEF.Remove(this); // TefDial e os seus não têm gerenciador (uma transação por venda)
                files = Directory.GetFiles(DiretorioGerenciador + "\\RESP\\", "AguardandoFinalizacao*.tmp");
                foreach (string fileName in files) {
                    GerarArquivoConfirmacao(false, fileName);
                }

                files = Directory.GetFiles(DiretorioGerenciador + "\\RESP\\", "GerarConfirmacao*.tmp");
                foreach (string fileName in files) {
                    GerarArquivoConfirmacao(false, fileName);
                }

                files = Directory.GetFiles(DiretorioBackup, "*.tmp");
                foreach (string fileName in files) {
                    GerarArquivoConfirmacao(false, fileName);
                }
            }

            // A response never parked, for example one without receipt lines, is confirmed here
            // with the print result.
            string fileNameResp = DiretorioGerenciador + "\\RESP\\IntPos.001";
            if (File.Exists(fileNameResp)) {
                GerarArquivoConfirmacao(ImpressaoOK, fileNameResp);
            }


            if (File.Exists(DiretorioGerenciador + @"REQ\IntPos.001")) {
                File.Delete(DiretorioGerenciador + @"REQ\IntPos.001");
            }
        }

        /// <summary>
        /// Sends an immediate NCN for this transaction's parked file, first renaming it in RESP and
        /// backup so the name carries the negative state.
        /// </summary>
        public override void CancelarTransacao() {
            if (SequencialTransacao == 0) {
                return;
            }

            string fileName = DiretorioGerenciador + "\\RESP\\AguardandoFinalizacao" + SequencialTransacao.ToString("000") + ".tmp";
            if (!File.Exists(fileName)) {
                
                return;
            }

            string newfileName = fileName.Replace("AguardandoFinalizacao", "GerarNaoConfirmacao");

            File.Move(fileName, newfileName);

            string backupFileName = DiretorioBackup + Path.GetFileName(fileName);
            string backupNewfileName = DiretorioBackup + Path.GetFileName(newfileName);
            if (File.Exists(backupFileName)) {
                File.Move(backupFileName, backupNewfileName);
            }
            


            GerarArquivoConfirmacao(false, newfileName);
        }

        /// <summary>
        /// Waits for the manager's answer to the request just written, checks it belongs to that
        /// request, and copies its fields into the transaction. On any check failure it sets
        /// MensagemErro, sends a negative confirmation or deletes the answer, and returns false.
        /// </summary>
        public bool ProcessarArquivoRetorno() {
            string aux;
            // The main form is minimized so the manager's own window can take the screen, and
            // restored once an answer exists.
            FormWindowState aux_state = Application.OpenForms[0].WindowState;
            Application.OpenForms[0].WindowState = FormWindowState.Minimized;

            
            if (!AguardarRespostaVivo()) {
                return false;
            }
            // carregar o arquivo de resposta 
            while (true) {
                // verifica se o arquivo de saida existe					
                while (!File.Exists(DiretorioGerenciador + @"\RESP\IntPos.001")) {
                    // Keeps the UI responsive while polling every 500 ms; there is no time limit
                    // on this wait.
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(500);
                }

                // Restores the earlier state, but a form that was already minimized comes back as
                // Normal so the operator sees it.
                if (aux_state != FormWindowState.Minimized) {
                    Application.OpenForms[0].WindowState = aux_state;
                } else {
                    Application.OpenForms[0].WindowState = FormWindowState.Normal;
                }


                Application.OpenForms[0].Show();
                Application.OpenForms[0].BringToFront();
                Application.DoEvents();
                Application.OpenForms[0].Activate();
                Application.OpenForms[0].Focus();

                int tentativasLeitura = 0;

                // The file may still be locked by the manager; up to six reads are tried 500 ms
                // apart, after which the counter is 6 and the check below fails.
                while (tentativasLeitura <= 5) {
                    try {
                        arquivoRetorno = File.ReadAllLines(DiretorioGerenciador + @"\RESP\IntPos.001").ToList();
                        break;
                    } catch (Exception) {
                        tentativasLeitura++;
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(500);
                    }
                }

                if (tentativasLeitura > 5) {
                    MensagemErro = "Falha na leitura do arquivo de retorno";
                    GerarArquivoConfirmacao(false);
                    return false;
                }

                #region Verifica campo 000-000

                aux = arquivoRetorno.Where(l => l.StartsWith("000-000")).FirstOrDefault();

                if (string.IsNullOrEmpty(aux)) {
                    MensagemErro = "Inconsistência no campo <000-000> do arquivo <" + DiretorioGerenciador + @"\RESP\IntPos.001> gerado pelo TEF";
                    GerarArquivoConfirmacao(false);
                    return false;
                }

                // Values start after "NNN-NNN =", so Substring(9) keeps the space before the value
                // and Trim removes it; the answer must be for the same operation that was sent.
                if (aux.Substring(9).Trim() != Operacao) {
                    MensagemErro = "Inconsistência no campo <000-000> do arquivo <" + DiretorioGerenciador + @"\RESP\IntPos.001> gerado pelo TEF";
                    GerarArquivoConfirmacao(false);
                    return false;
                }

                #endregion

                aux = arquivoRetorno.Where(l => l.StartsWith("001-000")).FirstOrDefault();
                if (string.IsNullOrEmpty(aux)) {                        // Nenhuma informação de identificação foi recebida, simplesmente fazemos a leitura
                    break;
                }
                else if (!aux.Substring(9).Contains(this.identificacaoSolicitacao)) {
                    Application.OpenForms[0].WindowState = FormWindowState.Minimized;
                    ApagarArquivoRespostaTEF();
                } else {
                    break;
                }
            }

            aux = arquivoRetorno.Where(l => l.StartsWith("030-000")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux)) {
                MensagemOperador = aux.Substring(9).Trim();
            }

            #region Verificando resposta
            aux = arquivoRetorno.Where(l => l.StartsWith("009-000")).FirstOrDefault();
            if (string.IsNullOrEmpty(aux)) {
                MensagemErro = "Inconsistência no campo <009-000> do arquivo <" + DiretorioGerenciador + @"\RESP\IntPos.001> gerado pelo TEF";
                GerarArquivoConfirmacao(false);
                return false;
            }

            // Stripping zeros tells success from error: "0" or "00" pass, while "05" fails; for
            // CHQ only the code "P1" is also accepted.
            if (!string.IsNullOrEmpty(aux.Substring(9).Trim().Replace("0", "")) ) {
                if (Operacao == "CHQ") {
                    if (aux.Substring(9).Trim().ToUpper() != "P1") {
                        MensagemErro = MensagemOperador;
                        MensagemOperador = "";
                        ApagarArquivoRespostaTEF();
                        return false;
                    }
                } else {
                    GerarArquivoConfirmacao(false);

                    MensagemErro = MensagemOperador;
                    MensagemOperador = "";
                    return false;
                }
            }
            #endregion

            aux = arquivoRetorno.Where(l => l.StartsWith("010-000")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux)) {
                this.Rede = aux.Substring(9).Trim();
            }

            aux = arquivoRetorno.Where(l => l.StartsWith("010-001")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux)) {
                this.Administradora = aux.Substring(9).Trim();
            }

            aux = arquivoRetorno.Where(l => l.StartsWith("010-003")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux)) {
                this.Administradora += "-" + aux.Substring(9).Trim();
            }

            aux = arquivoRetorno.Where(l => l.StartsWith("011-000")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux)) {
                // Only some types set the payment kind: 32, 33, 34, 36, 38 and 42 give debit, 56
                // gives credit, any other keeps the current TipoPagamento.
                int.TryParse(aux.Substring(9).Trim(), out this.TipoTransacao);
                if (new int[] { 32, 33, 34, 36, 38, 42 }.Contains(this.TipoTransacao)) {
                    this.TipoPagamento = TipoFormaPagamento.CARTAO_DEBITO;
                } else if (this.TipoTransacao == 56) {
                    this.TipoPagamento = TipoFormaPagamento.CARTAO_CREDITO;
                }
            }

            aux = arquivoRetorno.Where(l => l.StartsWith("012-000")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux)) {
                this.NSU = aux.Substring(9).Trim();
            }

            aux = arquivoRetorno.Where(l => l.StartsWith("013-000")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux)) {
                this.Autorizacao = aux.Substring(9).Trim();
            }

            aux = arquivoRetorno.Where(l => l.StartsWith("014-000")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux)) {
                this.Lote = aux.Substring(9).Trim();
            }

            aux = arquivoRetorno.Where(l => l.StartsWith("017-000")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux)) {
                this.TipoParcelamento = aux.Substring(9).Trim();
            }

            aux = arquivoRetorno.Where(l => l.StartsWith("018-000")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux)) {
                int.TryParse(aux.Substring(9).Trim(), out this.QtdParcelas);
            }

            // Installment lines are paired by their three-digit suffix: "019-002" (date, ddMMyyyy)
            // goes with "020-002" (value) and becomes Seq_Parcela 2; a pair with a missing or
            // unparsable part is skipped.
            List<string> parcelasData = arquivoRetorno.Where(l => l.StartsWith("019-")).OrderBy(l => l).ToList();
            if (parcelasData.Count > 0) {
                List<string> parcelasValor = arquivoRetorno.Where(l => l.StartsWith("020-")).OrderBy(l => l).ToList();
                foreach (string parcelaData in parcelasData) {
                    string vParcela = parcelasValor.Where(v => v.Substring(4, 3) == parcelaData.Substring(4, 3)).FirstOrDefault();
                    if (string.IsNullOrWhiteSpace(vParcela)) {
                        continue;
                    }
                    int seqParcela = 0;
                    if (!int.TryParse(parcelaData.Substring(4, 3), out seqParcela)) {
                        continue;
                    }

                    DateTime dtParcela;
                    if (parcelaData.Length < 9 || !DateTime.TryParseExact(parcelaData.Substring(9).Trim(), "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtParcela)) {
                        continue;
                    }

                    decimal valParcela = 0;
                    if (vParcela.Length < 9 || !decimal.TryParse(vParcela.Substring(9).Trim(), out valParcela)) {
                        continue;
                    }

                    baseTefParcela btp = new baseTefParcela() {
                        Seq_Parcela = seqParcela,
                        Dt_Parcela = dtParcela,
                        ValParcela = valParcela,
                        NsuParcela = ""
                    };

                    this.Parcelas.Add(btp);
                }
            }

            // Falls back to the current time; 023-000 is read after 022-000 because the time is
            // joined to the date already in DataTransacao, e.g. date yyyyMMdd plus "143005" gives
            // 14:30:05 on that day.
            this.DataTransacao = DateTime.Now;
            aux = arquivoRetorno.Where(l => l.StartsWith("022-000")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux)) {
                DateTime dtAux;
                if (DateTime.TryParseExact(aux.Substring(9).Trim(), "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtAux))
                    this.DataTransacao = dtAux;
            }

            aux = arquivoRetorno.Where(l => l.StartsWith("023-000")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux)) {
                string dt = DataTransacao.ToString("yyyyMMdd");
                DateTime dtAux;
                if (DateTime.TryParseExact(dt + aux.Substring(9).Trim(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtAux))
                    this.DataTransacao = dtAux;
            }

            aux = arquivoRetorno.Where(l => l.StartsWith("024-000")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux)) {
                DateTime dtAux;
                if (DateTime.TryParseExact(aux.Substring(9).Trim(), "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtAux))
                    this.DataPreDatado = dtAux;
            }

            aux = arquivoRetorno.Where(l => l.StartsWith("025-000")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux)) {
                campo025_000 = aux.Substring(9).Trim();
            }
            this.campo026_000 = null;
            aux = arquivoRetorno.Where(l => l.StartsWith("026-000")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux)) {
                DateTime dtAux;
                // 026-000 carries no year, so the current year is prefixed and the rest is read as
                // ddMMHHmmss.
                if (DateTime.TryParseExact(DateTime.Now.Year.ToString() + aux.Substring(9).Trim(),
                    "yyyyddMMHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtAux))
                {
                    this.campo026_000 = dtAux;
                }
            }

            List<string> ContadorComprovantes = new List<string>();
            aux = arquivoRetorno.Where(l => l.StartsWith("028-001")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux))
                ContadorComprovantes = aux.Substring(9).Trim().Split(':').Select(s => s.Trim().PadLeft(3, '0')).ToList();

            // Receipt lines are sorted by their index; Substring(10) drops "029-NNN = " and the
            // surrounding quotes are trimmed.
            List<string> Comprovante = arquivoRetorno.Where(l => l.StartsWith("029-")).OrderBy(l => l).ToList();
            if (Comprovante.Count != 0) {
                for (int i = 0; i < this.QtdViasComprovante; i++) {
                    StringBuilder sb = new StringBuilder();
                    foreach (string cmp in Comprovante) {
                        sb.AppendLine(cmp.Substring(10).TrimEnd().Trim('"'));
                        // Without 028-001, only copies after the first are split, at each line
                        // containing "(SITEF)"; the first copy stays one block.
                        if (ContadorComprovantes.Count == 0) {
                            if (i > 0 && cmp.Substring(10).ToUpper().Contains("(SITEF)")) {
                                this.Comprovantes.Add(sb);
                                sb = new StringBuilder();
                            }
                        } else {
                            if (ContadorComprovantes.Contains(cmp.Substring(4, 3))) {
                                this.Comprovantes.Add(sb);
                                sb = new StringBuilder();
                            }
                        }
                    }
                    // Whatever follows the last split point, or the whole text when nothing split
                    // it, becomes the last receipt of this copy.
                    this.Comprovantes.Add(sb);
                }
            }

            // A response with receipt lines is parked under the lowest free number: with 001 and
            // 002 present it becomes AguardandoFinalizacao003.tmp, and SequencialTransacao records
            // 3.
            if (Comprovante.Count != 0) {
                string fileName = DiretorioGerenciador + "\\RESP\\AguardandoFinalizacao";
                this.SequencialTransacao = 1;
                while (true) {
                    if (!File.Exists(fileName + this.SequencialTransacao.ToString("000") + ".tmp")) {
                        fileName = fileName + this.SequencialTransacao.ToString("000") + ".tmp";
                        break;
                    }
                    this.SequencialTransacao++;
                }
                File.Move(DiretorioGerenciador + "\\RESP\\IntPos.001", fileName);

                string fileNameBackup = DiretorioBackup + Path.GetFileName(fileName);
                File.Copy(fileName, fileNameBackup);
            }
            return true;
        }

        /// <summary>
        /// Confirms the unparked RESP\IntPos.001 if it exists; the two-argument overload throws
        /// only when the file cannot be read after six tries.
        /// </summary>
        protected void GerarArquivoConfirmacao(bool arquivoOK) {
            string resp = DiretorioGerenciador + "\\RESP\\IntPos.001";
            if (File.Exists(resp)) {
                GerarArquivoConfirmacao(arquivoOK, resp);
            }
        }

        /// <summary>
        /// Sends CNF or NCN for the response in fileName and then deletes that file and its backup
        /// copy. When there is nothing to confirm, it deletes RESP\IntPos.001 and its backup
        /// instead of fileName and returns: no 000-000, a CHQ answer, or 028-000 missing or all
        /// zeros.
        /// </summary>
        protected void GerarArquivoConfirmacao(bool OK, string fileName) {
            string mensagemUsuario = "";

            int tentativasLeitura = 0;
            while (tentativasLeitura <= 5) {
                try {
                    arquivoRetorno = File.ReadAllLines(fileName).ToList();
                    break;
                } catch (Exception) {
                    tentativasLeitura++;
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(500);
                }
            }

            if (tentativasLeitura > 5) {
                throw new Exception("Falha na leitura do arquivo " + fileName);
            }

            string aux = arquivoRetorno.Where(l => l.StartsWith("000-000")).FirstOrDefault();
            if (string.IsNullOrEmpty(aux)) {
                ApagarArquivoRespostaTEF();
                return;
            }

            if (aux.Substring(9).Trim() == "CHQ") {
                ApagarArquivoRespostaTEF();
                return;
            }

            aux = arquivoRetorno.Where(l => l.StartsWith("028-000")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux)) {
                if (string.IsNullOrEmpty(aux.Substring(9).Replace("0", "").Trim())) {
                    ApagarArquivoRespostaTEF();
                    return;
                }
            } else {
                ApagarArquivoRespostaTEF();
                return;
            }

            StringBuilder sb = new StringBuilder();

            // A file renamed to GerarConfirmacao is always confirmed positively, whatever OK says.
            if (OK || fileName.ToUpper().Contains("GerarConfirmacao".ToUpper())) {
                sb.AppendLine("000-000 = CNF");
            } else {
                sb.AppendLine("000-000 = NCN");
            }

            aux = arquivoRetorno.Where(l => l.StartsWith("001-000")).FirstOrDefault();
            if (string.IsNullOrEmpty(aux)) {
                ApagarArquivoRespostaTEF();
                return;
            }

            // The original 001-000 line is copied unchanged, so the confirmation refers to the
            // same request as the response.
            sb.AppendLine(aux);

            aux = arquivoRetorno.Where(l => l.StartsWith("002-000")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux)) {
                sb.AppendLine(aux);
            }

            aux = arquivoRetorno.Where(l => l.StartsWith("010-000")).FirstOrDefault();
            if (string.IsNullOrEmpty(aux)) {
                ApagarArquivoRespostaTEF();
                return;
            }
            sb.AppendLine(aux);
            mensagemUsuario += "Rede: " + aux.Substring(9).Trim() + "\n";

            aux = arquivoRetorno.Where(l => l.StartsWith("012-000")).FirstOrDefault();
            if (string.IsNullOrEmpty(aux)) {
                sb.AppendLine("012-000 = ");
            } else {
                sb.AppendLine(aux);
                mensagemUsuario += "Documento: " + aux.Substring(9).Trim() + "\n";
            }

            // The value is read only for the operator message and is not sent back.
            aux = arquivoRetorno.Where(l => l.StartsWith("003-000")).FirstOrDefault();
            if (!string.IsNullOrEmpty(aux)) {
                decimal valorTEF = 0;
                decimal.TryParse(aux.Substring(9).Trim(), out valorTEF);
                mensagemUsuario += "Valor: " + valorTEF.ToString("0.00") + "\n";
            }

            aux = arquivoRetorno.Where(l => l.StartsWith("027-000")).FirstOrDefault();
            if (string.IsNullOrEmpty(aux)) {
                sb.AppendLine("027-000 = ");
            } else {
                sb.AppendLine(aux);
            }

            sb.AppendLine("999-999 = 0");
            GravarArquivo(sb, "IntPos.001");

            // Retries until the manager acknowledges: the unanswered request is removed,
            // VerificarTefAtivo is retried with an error box after each failure, and the
            // confirmation is written again.
            while (!AguardarRespostaVivo()) {
                if (File.Exists(DiretorioGerenciador + @"REQ\IntPos.001"))
                    File.Delete(DiretorioGerenciador + @"REQ\IntPos.001");

                while (!VerificarTefAtivo(false)) {
                    MessageBox.Show(MensagemErro, "Falha no Gerenciador TEF", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                GravarArquivo(sb, "IntPos.001");
            }

            ApagarArquivoRespostaTEF(fileName);

            // A positive confirmation after a failed print still counts as confirmed but is
            // flagged as FalhaImpressao, and the operator is told to reprint.
            if (!OK && fileName.ToUpper().Contains("GerarConfirmacao".ToUpper())) {
                MessageBox.Show("Última transação TEF foi efetuada. \nFavor reimprimir o Cupom. \n\n" + mensagemUsuario, "Falha no Gerenciador TEF", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.TransacaoConfirmada = true;
                this.FalhaImpressao = true;
            } else if (!OK) {
                MessageBox.Show("Transação TEF cancelada: \n\n" + mensagemUsuario, "Falha no Gerenciador TEF", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.TransacaoConfirmada = false;
            } else
                this.TransacaoConfirmada = true;
        }

        /// <summary>
        /// Deletes a response file and the same-named copy in the backup folder, ignoring errors.
        /// </summary>
        private void ApagarArquivoRespostaTEF(string fileName) {
            TryDeleteFile(fileName);

            string fileNameBackup = DiretorioBackup + Path.GetFileName(fileName);
            TryDeleteFile(fileNameBackup);
        }

        /// <summary>
        /// Deletes the unparked RESP\IntPos.001 and its backup copy.
        /// </summary>
        protected void ApagarArquivoRespostaTEF() {
            ApagarArquivoRespostaTEF(DiretorioGerenciador + @"\RESP\IntPos.001");
        }

        private bool VerificarDiretorio() {
            if (!Directory.Exists(DiretorioGerenciador + @"REQ\") || !Directory.Exists(DiretorioGerenciador + @"RESP\")) {
                MensagemErro = "Falta o diretório do Gerenciador TEF";
                return false;
            }
            return true;
        }

        /// <summary>
        /// The identifier is the current time as HHmmss, so a request sent at 14:03:07 gets
        /// "140307".
        /// </summary>
        public string GerarIdentificacaoSolicitacao() {
            identificacaoSolicitacao = DateTime.Now.ToString("HHmmss");
            return this.identificacaoSolicitacao;
        }



        /// <summary>
        /// The request is written as a .tmp file first and then renamed, so the final name appears
        /// only with the whole content in place; the rename fails if the target already exists.
        /// </summary>
        protected void GravarArquivo(StringBuilder conteudo, string nomeArquivo) {
            string nomeArquivoSemExtensao = Path.GetFileNameWithoutExtension(nomeArquivo);
            string nomeArquivo_tmp = nomeArquivoSemExtensao + ".tmp";

            nomeArquivo = DiretorioGerenciador + @"REQ\" + nomeArquivo;
            nomeArquivo_tmp = DiretorioGerenciador + @"REQ\" + nomeArquivo_tmp;
            File.WriteAllText(nomeArquivo_tmp, conteudo.ToString());
            File.Move(nomeArquivo_tmp, nomeArquivo);
        }

        /// <summary>
        /// Polls for RESP\IntPos.Sts every 500 ms; 100,000,000 ticks of 100 ns each give a limit of
        /// ten seconds, about twenty polls.
        /// </summary>
        protected bool AguardarRespostaVivo() {
            const long CemHrsSitef = 100000000;

            long tk = DateTime.Now.Ticks;
            bool temRetorno = false;

            while ((DateTime.Now.Ticks - tk) < (CemHrsSitef)) {
                Application.DoEvents();
                System.Threading.Thread.Sleep(500);

                if (File.Exists(DiretorioGerenciador + @"\RESP\IntPos.Sts")) {
                    temRetorno = true;
                    break;
                }
            }

            // On timeout MensagemErro is set and false is returned, so callers can drop their
            // request.
            if (!temRetorno) {
                if (File.Exists(DiretorioGerenciador + @"\RESP\IntPos.Sts"))
                    File.Delete(DiretorioGerenciador + @"\RESP\IntPos.Sts");

                this.MensagemErro = "Sem conexão SiTef";
                return false;
            }

            // Removing the status file after a hit lets the next wait react only to a new
            // acknowledgement.
            File.Delete(DiretorioGerenciador + @"\RESP\IntPos.Sts");            // Apaga o arquivo IntPos.Sts que é criado no retorno do arquivo Vivo.001

            return true;
        }

        /// <summary>
        /// Errors on delete are swallowed, so a locked file stays and the caller carries on.
        /// </summary>
        protected void TryDeleteFile(string fileName) {
            try {
                if (File.Exists(fileName))
                    File.Delete(fileName);
            } catch (Exception) {

            }
        }
    }
}
