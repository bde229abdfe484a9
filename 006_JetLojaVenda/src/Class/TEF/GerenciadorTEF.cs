/*
 * Coordinates the card (TEF) payments of a sale. The constructor finds which TEF handlers the
 * sale's active payment forms use and whether all of them allow several cards. VendaTEF starts one
 * handler transaction for each unsettled TEF payment and collects them in TransacoesTEF.
 * ImprimirComprovanteTef then confirms and prints their receipts on the non-fiscal printer and
 * stores the confirmed ones through RegistrarTefSQL. FabricaTef maps a numeric handler code to a
 * concrete baseTef subclass. The static listaGerenciadores is shared by every instance, so each
 * handler code is checked once and later instances reuse its cached multi-card flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JalbeRix;
using JalbeRix.DAL;
using NtClass;
using ntClass;
using ntClass.Forms;
using Message_Box = ntClass.Forms.Message_Box;

namespace JetLojaVenda.Class.TEF
{
    public class GerenciadorTEF
    {
        #region Propriedades
        /// <summary>
        /// Holds the transactions of the current sale or operation; Clear calls
        /// ConfirmarImpressao(false) on the unconfirmed ones before emptying it.
        /// </summary>
        public List<baseTef> TransacoesTEF { get; set; } = new List<baseTef>();
        private boVenda oVenda;
        /// <summary>
        /// Ends true only when a non-NFe document model is available, at least one active form uses
        /// TEF, and every handler involved allows multiple cards.
        /// </summary>
        public bool PermiteMultiCartoes { get; set; }
        #endregion
        #region Construtor / Clear

        public GerenciadorTEF(boVenda venda)
        {
            oVenda = venda;
            PermiteMultiCartoes = false;
            // When NFe is the only available model, or none is available, construction stops with
            // multi-card disabled and no handler is checked.
            if (boVenda.CFesDisponiveis().Where(cd => cd != CodigoModeloDocumento.NFe).ToList().Count == 0) return;
            // Distinct handler codes of the active forms that have a nonzero tef value.
            var formasTef = oVenda.FormasPagamento.Where(f => !f.Inativa && f.tef != 0).GroupBy(gerTefs => gerTefs.tef).Select(t => t.Key).ToList();
            if (formasTef.Count == 0) return;
            PermiteMultiCartoes = true;
            foreach (var idGerTef in formasTef)
            {
                // A cached handler is not checked again; only its stored flag affects the result.
                var gerExistente = listaGerenciadores.Find(g => g.id == idGerTef);
                if (gerExistente != null)
                {
                    if (!gerExistente.PermiteMultiCartoes) PermiteMultiCartoes = false;
                    continue;
                }
                // The entry is cached before the check runs, so a handler that fails
                // VerificarTefAtivo stays cached and later instances do not check it again.
                var novoGer = new Gerenciadores { id = idGerTef };
                listaGerenciadores.Add(novoGer);
                var oTef = FabricaTef(idGerTef);
                // A failed check only warns the operator; construction continues and the handler's
                // multi-card flag is still used.
                if (!oTef.VerificarTefAtivo(true))
                {
                    Message_Box.Aviso_Grande(oTef.MensagemErro, "Erro no Gerenciador TEF", 0);
                }

                if (oTef.MensagemOperador != "")
                {
                    Message_Box.Aviso_Grande(oTef.MensagemOperador, "Atenção Operador", 6000);
                }
                novoGer.PermiteMultiCartoes = oTef.PermiteMultiCartoes;
                if (!oTef.PermiteMultiCartoes) PermiteMultiCartoes = false;
            }
        }
        public void Clear()
        {
            // Loops over a copy of the list, so the callbacks are not running against the list
            // that Clear empties.
            foreach (var tef in TransacoesTEF.ToList())
            {
                if (!tef.TransacaoConfirmada) tef.ConfirmarImpressao(false);
            }
            TransacoesTEF.Clear();
        }
        #endregion
        #region Gerenciadores
        /// <summary>
        /// Static cache keyed by handler code, shared by all GerenciadorTEF instances.
        /// </summary>
        public static List<Gerenciadores> listaGerenciadores = new List<Gerenciadores>();

        public class Gerenciadores
        {
            public int id { get; set; }
            public bool PermiteMultiCartoes { get; set; }
            private string descricao;
            /// <summary>
            /// Codes 1 to 5 match those built by FabricaTef; any other id gives "Desconhecido". The
            /// value is recomputed on every read.
            /// </summary>
            public string Descricao
            {
                get
                {
                    switch (id)
                    {
                        case 1:
                            descricao = "TEF Disc";
                            break;
                        case 2:
                            descricao = "TEF Dial";
                            break;
                        case 3:
                            descricao = "Cliente Sitef";
                            break;
                        case 4:
                            descricao = "HiperCard";
                            break;
                        case 5:
                            descricao = "POS";
                            break;
                        default:
                            descricao = "Desconhecido";
                            break;
                    }
                    return descricao;
                }
            }
        }
        #endregion
        #region Estado TEF
        /// <summary>
        /// Replaces the stored sale, then makes two passes over its payments. The first pass counts
        /// TEF payments and rejects change or disallowed multiple cards. The second pass runs a
        /// transaction for each TEF payment. It returns false at the first failure, and
        /// transactions that already succeeded stay linked to their payments and in TransacoesTEF.
        /// </summary>
        public bool VendaTEF(boVenda venda)
        {
            oVenda = venda;
            var countTef = 0;
            var totalTef = 0.0M;
            // usaTef ends up reflecting only the last payment whose form was found: with payments
            // [card, cash], countTef is 1 but usaTef is false.
            bool usaTef = false;
            foreach (boVenda.ItemPagamento pgto in oVenda.ListaPagamentos)
            {
                var formaPgto = oVenda.FormasPagamento.Where(f => f.CodForma == pgto.CodigoMeioPagamento).FirstOrDefault();
                if (formaPgto == null) continue;
                if (formaPgto.tef == 0)
                {
                    usaTef = false;
                    continue;
                }
                countTef++;
                totalTef += pgto.ValorPago;
                usaTef = true;
            }

            // Change is ValorPago minus Total; for example, Total 100 and paid 120 with a TEF
            // payment gives 20 of change and the sale is refused.
            if ((countTef >= 1 && (oVenda.ValorPago - oVenda.Total) > 0) && usaTef == true)
            {
                MessageBox.Show("Não é permitido dar troco quando a venda utiliza Transação TEF", "TROCO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // More than one TEF payment needs the multi-card flag set in the constructor.
            if (countTef > 1)
                if (!PermiteMultiCartoes)
                {
                    MessageBox.Show("Não é permitido mais de uma transação TEF na mesma Venda", "TEF", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

            foreach (boVenda.ItemPagamento pgto in oVenda.ListaPagamentos)
            {
                // Payments that already have a transaction are skipped, so calling again after a
                // failure retries only the outstanding ones.
                if (pgto.transacaoTef != null) continue;
                var formaPgto = oVenda.FormasPagamento.Where(f => f.CodForma == pgto.CodigoMeioPagamento).FirstOrDefault();
                if (formaPgto == null) continue;
                if (formaPgto.tef == 0) continue;

                var transacao = FabricaTef(formaPgto.tef);
                transacao.Valor = pgto.ValorPago;
                transacao.TipoPagamento = pgto.TipoPagamento;
                if (!transacao.Venda())
                {
                    if (!string.IsNullOrEmpty(transacao.MensagemErro))
                    {
                        Message_Box.Aviso_Grande(transacao.MensagemErro, "TEF", 0);
                    }
                    return false;
                }
                if (transacao.MensagemOperador != "")
                {
                    // A wait window is used when nothing is left to pay (paid >= total), and a
                    // blocking message box otherwise.
                    if ((oVenda.ValorPago - oVenda.Total) >= 0) ntClass.Forms.WaitWindow.Aviso(transacao.MensagemOperador, "Atenção Operador", 6000);
                    else Message_Box.Aviso_Grande(transacao.MensagemOperador, "Atenção Operador", 6000);
                }
                // RegistrarTefSQL later finds the transaction through this link.
                pgto.transacaoTef = transacao;
                // When the handler reports a different payment type, for example cash from the
                // POS, the payment is moved to the first active form of that type, unless it was
                // Outros. A switch to Dinheiro also clears the TEF data. The transaction is still
                // added to the list.
                if (pgto.TipoPagamento != daoFormasPgto.TipoFormaPagamento.Outros)
                {
                    if (pgto.TipoPagamento != transacao.TipoPagamento)
                    {
                        var itemTef = oVenda.FormasPagamento.Where(bp => bp.TipoFormaPagamento == (int)transacao.TipoPagamento && bp.Inativa == false).FirstOrDefault();
                        if (itemTef != null)
                        {
                            pgto.CodigoMeioPagamento = itemTef.CodForma;
                            pgto.NomeMeioPagamento = itemTef.DescForma;
                        }
                        pgto.TipoPagamento = transacao.TipoPagamento;
                        if (transacao.TipoPagamento == daoFormasPgto.TipoFormaPagamento.Dinheiro)
                        {
                            pgto.Tef = false;
                            pgto.CodAdmCDC = 0;
                            pgto.BandeiraCartao = "";
                        }
                    }
                }
                TransacoesTEF.Add(transacao);
            }
            return true;
        }

        /// <summary>
        /// For each transaction with receipts, it calls ConfirmarVenda(true) and prints each
        /// receipt line by line, with a cut after each one, as one print job. On failure, Yes
        /// retries from the first transaction, Cancel creates the flag file and retries without
        /// buffer checks, and No stops. Every transaction then gets ConfirmarImpressao with the
        /// final flag, and the confirmed ones are stored.
        /// </summary>
        public void ImprimirComprovanteTef()
        {
            bool autoriza = true;
            // When this file exists, every wait-for-printer and readiness check is skipped.
            var verificarBufferErro = File.Exists(@"C:\NtDir\NaoVerificarBufferImpressao.txt");
            // If this check fails, nothing is confirmed, printed or stored.
            if (!oVenda.VerificarImpressoraNaoFiscal()) return;
            for (var i = 0; i < TransacoesTEF.Count; i++)
            {
                var transacao = TransacoesTEF[i];
                if (transacao.Comprovantes.Count == 0) continue;
                // A retry restarts at index 0, so ConfirmarVenda runs again for every transaction
                // already handled.
                transacao.ConfirmarVenda(true);
                if (verificarBufferErro == false)
                    if (oVenda.ImpressoraNaoFiscal.AguardarFinalImpressao(7)) { }
                // The flag is reset for each transaction, so after the loop it holds the result of
                // the last one processed; it stays true when no transaction has receipts.
                autoriza = false;
                try
                {
                    #region Impressão
                    if (verificarBufferErro == true || oVenda.ImpressoraNaoFiscal.ImpressoraEstaPronta())
                    {
                        foreach (var comprovante in transacao.Comprovantes)
                        {
                            string[] linhas = comprovante.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                            foreach (string linha in linhas)
                            {
                                oVenda.ImpressoraNaoFiscal.adicionarTextoLinha(linha);
                            }
                            oVenda.ImpressoraNaoFiscal.adicionarCortePapel();
                        }
                        oVenda.ImpressoraNaoFiscal.imprimir("Comprovante TEF");
                        // Success needs the print to finish and the printer to be ready again.
                        if (verificarBufferErro == true || oVenda.ImpressoraNaoFiscal.AguardarFinalImpressao(7))
                            if (verificarBufferErro == true || oVenda.ImpressoraNaoFiscal.ImpressoraEstaPronta())
                                autoriza = true;
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    Login.Log(ex + "\n\nPara desativar a verificação do Buffer de Impressão use:\nC:\\NtDir\\NaoVerificarBufferImpressao.txt",
                          "GerenciadorTEF.ImprimirComprovanteTef");
                    autoriza = false;
                }
                if (!autoriza)
                {
                    // The pending job is cleared before asking, so a retry starts from an empty
                    // buffer.
                    oVenda.ImpressoraNaoFiscal.LimparBufferImpressao("Comprovante TEF");
                    var ret = System.Windows.Forms.MessageBox.Show("Falha na Impressão. \nTentar imprimir novamente", "Falha na impressão do Comprovante", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (ret == DialogResult.Cancel)
                    {
                        File.WriteAllText(@"C:\NtDir\NaoVerificarBufferImpressao.txt", "");
                        verificarBufferErro = true;
                    }
                    if (ret == DialogResult.Yes || ret == DialogResult.Cancel)
                    {
                        // The loop's increment turns -1 into 0, so all receipts are printed again,
                        // including those that already printed.
                        i = -1;
                        continue;
                    }
                    // No leaves the loop with autoriza false.
                    break;
                }
            }
            // The same outcome is sent to every transaction, not one per transaction.
            foreach (var tef in TransacoesTEF.ToList())
            {
                tef.ConfirmarImpressao(autoriza);
            }
            // Only sale payments are stored, so standalone administrative or cancel transactions
            // are not registered.
            RegistrarTefSQL();
        }

        /// <summary>
        /// Unknown handler codes return false. The operator message is blocking when there is no
        /// receipt and a timed window when a receipt will print.
        /// </summary>
        public bool FuncaoAdministrativa(int idGerenciador)
        {
            baseTef oTEF = FabricaTef(idGerenciador);
            if (oTEF == null) return false;

            if (!oTEF.FuncaoAdministrativa())
            {
                if (!string.IsNullOrEmpty(oTEF.MensagemErro))
                {
                    Message_Box.Aviso_Grande(oTEF.MensagemErro, "TEF", 0);
                }
                return false;
            }
            if (oTEF.MensagemOperador != "")
            {
                if (oTEF.Comprovantes.Count == 0) Message_Box.Aviso_Grande(oTEF.MensagemOperador, "Atenção Operador", 6000);
                else ntClass.Forms.WaitWindow.Aviso(oTEF.MensagemOperador, "Atenção Operador", 6000);
            }

            if (oTEF.Comprovantes.Count != 0)
            {
                TransacoesTEF.Add(oTEF);
                ImprimirComprovanteTef();
            }
            // Clear runs even without receipts and also discards any other transactions still in
            // the list.
            Clear();
            return true;
        }

        /// <summary>
        /// Fills the original transaction's identifiers into a fresh handler, then follows the same
        /// message, print and clear flow as FuncaoAdministrativa.
        /// </summary>
        public bool CancelamentoTef(int idGerenciador, string NSU, string Rede, decimal Valor, string Autorizacao, DateTime DataHoraTrans)
        {
            baseTef oTEF = FabricaTef(idGerenciador);
            if (oTEF == null) return false;

            oTEF.NSU = NSU;
            oTEF.Rede = Rede;
            oTEF.Valor = Valor;
            oTEF.Autorizacao = Autorizacao;
            oTEF.DataTransacao = DataHoraTrans;

            if (!oTEF.Cancelamento())
            {
                if (!string.IsNullOrEmpty(oTEF.MensagemErro))
                {
                    Message_Box.Aviso_Grande(oTEF.MensagemErro, "TEF", 0);
                }
                return false;
            }
            if (oTEF.MensagemOperador != "")
            {
                if (oTEF.Comprovantes.Count == 0) Message_Box.Aviso_Grande(oTEF.MensagemOperador, "Atenção Operador", 6000);
                else ntClass.Forms.WaitWindow.Aviso(oTEF.MensagemOperador, "Atenção Operador", 6000);
            }

            if (oTEF.Comprovantes.Count != 0)
            {
                TransacoesTEF.Add(oTEF);
                ImprimirComprovanteTef();
            }

            Clear();
            return true;
        }
        #endregion
        #region DAO
        /// <summary>
        /// Inserts one TefVenda for each payment with a confirmed transaction. The sequence counts
        /// only those payments (1, 2, ...), and a non-numeric authorization code is stored as 0.
        /// </summary>
        private void RegistrarTefSQL()
        {
            var sequence = 0;
            foreach (boVenda.ItemPagamento pgto in oVenda.ListaPagamentos)
            {
                if (pgto.transacaoTef == null) continue;
                if (!pgto.transacaoTef.TransacaoConfirmada) continue;
                // For SAT, the second '_'-separated part of IdVenda becomes the emitter id.
                var arrVenda = oVenda.IdVenda.Split('_');
                var coo = oVenda.OCFe.NumeroNF();
                var cro = oVenda.OCFe.SerieNF();
                int autorizacao = 0;
                int.TryParse(pgto.transacaoTef.Autorizacao, out autorizacao);
                sequence++;
                var modeloDoc = "";
                var idEmissor = "";
                // Document models other than SAT, NFCe and NFe leave Origem and id_emissor empty.
                if (oVenda.OCFe.codigoModeloDocumento == CodigoModeloDocumento.SAT_CFE)
                {
                    modeloDoc = "SAT";
                    idEmissor = arrVenda[1];
                }
                else
                        if (oVenda.OCFe.codigoModeloDocumento == CodigoModeloDocumento.NFCe)
                {
                    modeloDoc = "NFCe";
                    idEmissor = "NFCe";
                }
                else
                        if (oVenda.OCFe.codigoModeloDocumento == CodigoModeloDocumento.NFe)
                {
                    modeloDoc = "NFe";
                    idEmissor = "NFe";
                }

                // TipoParcelamento keeps the characters from index 4 of a 5-wide left-padded
                // string: "12" becomes "   12", which gives "2", and "ABCDEF" gives "EF".
                var novaTransacao = new TefVenda
                {
                    Origem = modeloDoc,
                    id_emissor = idEmissor,
                    coo = coo,
                    coo_cupom_tef = sequence,
                    cro = cro,
                    valor = pgto.transacaoTef.Valor,
                    id_gerenciador = pgto.transacaoTef.Id_Gerenciador,
                    Administradora = pgto.transacaoTef.Administradora,
                    Autorizacao = autorizacao,
                    DtModify = DateTime.Now,
                    DTransacao = pgto.transacaoTef.DataTransacao,
                    inativa = false,
                    Lote = pgto.transacaoTef.Lote,
                    NSU = pgto.transacaoTef.NSU,
                    Operacao = ((int)pgto.TipoPagamento).ToString(),
                    rede = pgto.transacaoTef.Rede,
                    TipoParcelamento = pgto.transacaoTef.TipoParcelamento.Trim().PadLeft(5).Substring(4),
                    TipoTransacao = pgto.transacaoTef.TipoTransacao,
                    Operator = Login.Operador
                };
                // Installments and the post-dated date are set only when present; Ticks of 0 is
                // DateTime.MinValue.
                if (pgto.transacaoTef.QtdParcelas != 0) novaTransacao.QtdParcelas = pgto.transacaoTef.QtdParcelas;
                if (pgto.transacaoTef.DataPreDatado.Ticks != 0) novaTransacao.DPreDatado = pgto.transacaoTef.DataPreDatado;

                foreach (var parcela in pgto.transacaoTef.Parcelas)
                {
                    // Each installment copies the parent's key fields so it can be joined back to
                    // it.
                    var newParc = new TefParcel
                    {
                        seq_parcela = parcela.Seq_Parcela,
                        Dt_Parcela = parcela.Dt_Parcela,
                        NsuParcela = parcela.NsuParcela,
                        ValParcela = parcela.ValParcela,
                        id_emissor = novaTransacao.id_emissor,
                        cro = novaTransacao.cro,
                        coo = novaTransacao.coo,
                        coo_cupom_tef = novaTransacao.coo_cupom_tef,
                        inativa = false
                    };
                    novaTransacao.TefParcel.Add(newParc);

                }
                // One insert per transaction, with installments attached, wrapped by TrataErroSQL.
                daoUtil.TrataErroSQL(() => daoRetaguarda.TefVenda.Insert(novaTransacao));
            }
        }
        #endregion

        #region Fabrica de TEF
        /// <summary>
        /// Codes 1 to 5 build a handler and any other code returns null; only ClientSiTef receives
        /// this manager.
        /// </summary>
        private baseTef FabricaTef(int codigoTef)
        {
            if (codigoTef == 1)
                return new TefDisc();
            if (codigoTef == 2)
                return new TefDial();

            if (codigoTef == 3)
                return new ClientSiTef(this);

            if (codigoTef == 4)
                return new HiperCard();
            if (codigoTef == 5)
                return new PosControleTef();
            return null;
        }
        #endregion
    }
}
