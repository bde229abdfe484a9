/*
 * Records a sale as an internal-control record of the NFe model in the SQL database and prints a
 * matching non-fiscal receipt. CarregarVenda stores the boVenda and derives identificador and
 * Id_VendaSQL. FinalizarVenda validates the sale and runs Salvar_SQL through daoUtil.TrataErroSQL.
 * Salvar_SQL writes the sale, its items, payments, client, cancellation and optional exchange
 * adjustment in one Entities context, then rebuilds identificador from the new database id.
 * Imprimir reads that identificador, so CarregarVenda and FinalizarVenda must run before it.
 * ChaveDeAcesso, SerieNF, Protocolo and SalvarXMLSQL return fixed values.
 */
using ImpressaoNaoFiscal.Infra;
using JalbeRix;
using JalbeRix.DAL;
using JetLojaVenda.Class;
using QuanoNex;
using DAL = JalbeRix.DAL;
using System;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace JetLojaVenda.Class.CFe
{
    public class ntNFe : iCFe
    {
        /// <summary>
        /// Starts empty. CarregarVenda sets it from oVenda.IdVenda, and Salvar_SQL replaces it with
        /// "NFe_" plus the zero-padded database id. Imprimir and CarregarVenda read the number
        /// after the first four characters, and SalvarSQL reports success only when this is
        /// non-blank.
        /// </summary>
        string identificador = "";

        /// <summary>
        /// Numeric sale id, either parsed from identificador or assigned after the insert. NumeroNF
        /// returns its negation.
        /// </summary>
        public int Id_VendaSQL { get; set; }

        public DAL.CodigoModeloDocumento codigoModeloDocumento { get; set; } = DAL.CodigoModeloDocumento.NFe;

        public DadosEquipamento DadosEquipamento { get; set; } = new DadosEquipamento();

        /// <summary>
        /// Null until CarregarVenda runs. FinalizarVenda returns false and Imprimir returns without
        /// printing while it is null.
        /// </summary>
        private boVenda oVenda = null;

        public ntNFe()
        {

        }

        public bool EmissorAtivo()
        {
            return true;
        }

        /// <summary>
        /// Keeps the sale and parses everything after the first four characters of IdVenda as the
        /// id. For example, "NFe_000000123" gives Substring(4) = "000000123", so the id is 123. A
        /// null IdVenda becomes "", and a value of four characters or fewer, or a non-numeric
        /// value, leaves Id_VendaSQL at 0. Returns true in every case.
        /// </summary>
        public bool CarregarVenda(boVenda oVenda)
        {
            this.oVenda = oVenda;
            identificador = oVenda.IdVenda ?? "";
            var id = 0;
            if (identificador.Length > 4)
                int.TryParse(identificador.Substring(4), out id);
            Id_VendaSQL = id;
            return true;
        }

        /// <summary>
        /// The pedido argument is ignored; the call only delegates to the single-argument overload.
        /// </summary>
        public bool CarregarVenda(boVenda oVenda, object pedido = null)
        {
            return CarregarVenda(oVenda);
        }

        /// <summary>
        /// The xml argument is read as an integer sale id. Non-numeric text returns false without
        /// touching the database, and the cancellation is stored with an empty justification.
        /// </summary>
        public bool CancelarVendaXML(string xml)
        {
            if (int.TryParse(xml, out var idVenda))
                return CancelarVendaXML(idVenda, "");
            return false;
        }

        /// <summary>
        /// Inserts a cancellation row for an existing sale id and fills the remaining fields with
        /// placeholders. The result is whatever TrataErroSQL returns for the InserirCancelamento
        /// call.
        /// </summary>
        public bool CancelarVendaXML(int idVenda, string justificativa)
        {
            var o = new VendasCancelamento();
            o.IdNotaCancelada = idVenda;
            o.IdCancelamento = "x";
            o.Justificativa = justificativa;
            o.Modelo = ((int)DAL.CodigoModeloDocumento.NFe).ToString();
            // An empty StringBuilder with capacity 15 has no content, so Protocolo is stored as an
            // empty string.
            o.Protocolo = new StringBuilder(15).ToString();
            o.XmlCancelamento = "";
            o.XmlProtocolo = "";
            o.DataHora = DateTime.Now;

            return DAL.daoUtil.TrataErroSQL(() => DAL.daoVendas.InserirCancelamento(o, true));
        }

        public bool FinalizarVenda()
        {
            if (oVenda == null)
                return false;

            // Validation runs only for sales that are not cancelled. A cancelled sale only needs
            // at least one item, sold or cancelled.
            if (!oVenda.Cancelado)
            {
                // A total of zero or less is accepted only for a pure exchange: there are exchange
                // entries, no sold items, and at least one payment flagged ContraVale.
                if (oVenda.Total <= 0)
                    if (!(oVenda.ListaTrocas.Count > 0 && oVenda.ListaItens.Count == 0 && oVenda.ListaPagamentos.Where(vale => vale.ContraVale).FirstOrDefault() != null))
                    {
                        System.Windows.Forms.MessageBox.Show("Valor Total não pode ser menor ou igual a ZERO", "Erro ao finalizar", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }

                // The amount paid must cover the total. Any excess is saved as a negative change
                // row in Salvar_SQL and printed as "Troco" by Imprimir.
                if (oVenda.Total > oVenda.ValorPago)
                {
                    System.Windows.Forms.MessageBox.Show("Valor pago insuficiente", "Erro ao finalizar", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                if (oVenda.oDadosCliente == null)
                {
                    System.Windows.Forms.MessageBox.Show("Obrigatório informar o Cliente", "Erro ao finalizar", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // A client object alone is not enough; it must carry a CPF/CNPJ or a name.
                if (string.IsNullOrWhiteSpace(oVenda.oDadosCliente.CpfCnpj) &&
                    string.IsNullOrWhiteSpace(oVenda.oDadosCliente.Nome))
                {
                    System.Windows.Forms.MessageBox.Show("Obrigatório informar o Cliente", "Erro ao finalizar", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            else
            {
                // Returns false when there is nothing to record.
                if (oVenda.ListaItens.Count == 0 && oVenda.ListaItensCancelados.Count == 0) return false;
            }

            // Set before saving because Salvar_SQL copies it into dt_nota and Imprimir prints it.
            oVenda.DataHoraEmissao = DateTime.Now;

            return DAL.daoUtil.TrataErroSQL(() => Salvar_SQL());
        }

        private bool Salvar_SQL()
        {
            try
            {
                // Everything attached to pedVend is written by the single SaveChanges below, so
                // the sale header, items, payments, client and cancellation are inserted together.
                using (var context = new Entities(JetLojaSQL.StringConnection()))
                {
                    // cod_sit is 101 for a cancelled sale and -1 otherwise. Numero stays -1 unless
                    // the whole IdVenda string is numeric; a prefixed value such as
                    // "NFe_000000123" does not parse.
                    var pedVend = new Vendas()
                    {
                        cod_sit = oVenda.Cancelado ? 101 : -1,
                        Serie = "",
                        Numero = -1,
                        Despesas = 0,
                        dt_nota = oVenda.DataHoraEmissao,
                        dt_recebimento = boVenda.Login.DtRef_Movimento(),
                        dtModify = DateTime.Now,
                        Emitente = 1,
                        Frete = 0,
                        ind_frt = 0,
                        ind_pgto = 0,
                        Modelo = ((int)DAL.CodigoModeloDocumento.NFe).ToString(),
                        Operator = boVenda.Login.Operador,
                        id_turno = boVenda.Login.Turno,
                        DtRef = boVenda.Login.DtRef_Movimento(),
                        Acrescimo = oVenda.Acrescimo,
                        Desconto = oVenda.Desconto,
                        TotalLiquido = oVenda.Total
                    };

                    var numero = 0;
                    if (int.TryParse(oVenda.IdVenda, out numero))
                    {
                        pedVend.Numero = numero;
                    }

                    // SimplesNacional is forced to false before ToString(null) builds infCpl and
                    // is left false afterwards. CampoOBS is saved and restored around the call so
                    // the message object keeps the same observation text.
                    oVenda.mensagemPromocional.SimplesNacional = false;
                    // não tenta ver regra de promocao de dados do PDV. 
                    string campoOBS;
                    campoOBS = oVenda.mensagemPromocional.CampoOBS;
                    pedVend.infCpl = oVenda.mensagemPromocional.ToString(null);
                    oVenda.mensagemPromocional.CampoOBS = campoOBS;

                    context.Vendas.Add(pedVend);

                    // The counter is shared by both loops, so cancelled items continue the
                    // numbering. For example, 3 sold and 2 cancelled items get seq_item 1 to 5.
                    var seq = 0;

                    var ListaItens = oVenda.ListaItens;

                    foreach (boVenda.ItemVenda item in ListaItens)
                    {
                        seq = Salvar_Sql_InsertItem(context, pedVend, seq, item, false);
                    }
                    foreach (boVenda.ItemVenda item in oVenda.ListaItensCancelados)
                        seq = Salvar_Sql_InsertItem(context, pedVend, seq, item, true);

                    var temTroca = false;
                    foreach (boVenda.ItemPagamento fp in oVenda.ListaPagamentos)
                    {
                        var fppip = new VendaPag();
                        pedVend.VendaPag.Add(fppip);
                        // The payment code is padded to two digits, so 3 becomes "03". TEF stores
                        // the transaction's Id_Gerenciador, or 0 when there is no TEF transaction.
                        fppip.CodForma = fp.CodigoMeioPagamento.ToString().PadLeft(2, '0');
                        fppip.Valor = fp.ValorPago;
                        fppip.CadastrarCheque = fp.CadastrarCheque;
                        fppip.ConsultarCheque = fp.ConsultarCheque;
                        fppip.ContraVale = fp.ContraVale;
                        fppip.Divida = fp.Divida;
                        if (fp.transacaoTef != null)
                        {
                            fppip.TEF = fp.transacaoTef.Id_Gerenciador;
                        }
                        else
                            fppip.TEF = 0;
                        fppip.BandeiraCartao = fp.BandeiraCartao;
                        fppip.CodAdmCDC = fp.CodAdmCDC;
                        fppip.TipoFormaPagamento = (int)fp.TipoPagamento;
                        fppip.Troca = fp.Troca;
                        // Records whether any payment is an exchange; the adjustment block after
                        // the save depends on this.
                        if (fp.Troca)
                            temTroca = true;

                        if (fp.PagamentoOrc != null)
                            if (!string.IsNullOrEmpty(fp.PagamentoOrc.Obs))
                            {
                                fppip.obs = fp.PagamentoOrc.Obs;
                                // Payment observations are cut to at most 50 characters.
                                if (fppip.obs.Length > 50) fppip.obs = fppip.obs.Substring(0, 50);
                            }
                    }

                    // Change is stored as a negative payment. For example, Total 90 and ValorPago
                    // 100 give Valor -10. The code defaults to "01" and is replaced by the first
                    // payment form whose upper-cased description starts with "DINH", formatted as
                    // two digits.
                    if (oVenda.ValorPago > oVenda.Total)
                    {
                        var fp = new VendaPag();
                        pedVend.VendaPag.Add(fp);
                        fp.CodForma = "01";
                        fp.Valor = oVenda.Total - oVenda.ValorPago;
                        var formasPgto = context.FormasPgto.Where(f => f.DescForma.ToUpper().StartsWith("DINH")).FirstOrDefault();
                        if (formasPgto != null)
                            fp.CodForma = formasPgto.CodForma.ToString("00");
                    }

                    // A client row is attached only when the CPF/CNPJ, code or name has text.
                    // id_cliente is filled only when Codigo is numeric.
                    if (oVenda.oDadosCliente != null)
                        if (!string.IsNullOrWhiteSpace(oVenda.oDadosCliente.CpfCnpj)
                                      || !string.IsNullOrWhiteSpace(oVenda.oDadosCliente.Codigo)
                                      || !string.IsNullOrWhiteSpace(oVenda.oDadosCliente.Nome))
                    {
                        var cli = new VendaCliente();
                        pedVend.VendaCliente = cli;
                        if (int.TryParse(oVenda.oDadosCliente.Codigo, out var idCli))
                            cli.id_cliente = idCli;
                        // Removes the characters in "/\.,- ". For example, "12.345.678/0001-90"
                        // becomes "12345678000190".
                        cli.cpf_cnpj = NtClass.Code.Util.ChrTran(oVenda.oDadosCliente.CpfCnpj, "/\\.,- ", "");
                        // A blank name is stored as null. Name, address and e-mail are padded and
                        // then cut to 60 characters before trimming, so each stored value is at
                        // most 60 characters.
                        if (string.IsNullOrWhiteSpace(oVenda.oDadosCliente.Nome))
                            cli.nome_razao = null;
                        else
                            cli.nome_razao = oVenda.oDadosCliente.Nome.PadRight(60).Substring(0, 60).Trim();
                        cli.Endereco = oVenda.oDadosCliente.Endereco.PadRight(60).Substring(0, 60).Trim();
                        cli.email = oVenda.oDadosCliente.email.PadRight(60).Substring(0, 60).Trim();
                    }

                    // The cancellation row is written only when a justification was entered, with
                    // the model literal "55" and empty protocol and XML fields.
                    if (oVenda.Cancelado)
                        if (!string.IsNullOrWhiteSpace(oVenda.JustificativaCancelamento))
                        {
                            var vc = new JalbeRix.VendasCancelamento();
                            pedVend.VendasCancelamento.Add(vc);
                            vc.Justificativa = oVenda.JustificativaCancelamento;
                            vc.Modelo = "55";
                            vc.IdCancelamento = "x";
                            vc.DataHora = DateTime.Now;
                            vc.Protocolo = "";
                            vc.XmlProtocolo = "";
                            vc.XmlCancelamento = "";
                        }

                    // The first save assigns pedVend.id_Venda. The identifier built from it, for
                    // example id 123 becoming "NFe_000000123", keeps the four-character prefix
                    // that CarregarVenda and Imprimir strip.
                    context.SaveChanges();

                    identificador = "NFe_" + pedVend.id_Venda.ToString().PadLeft(9, '0');
                    Id_VendaSQL = pedVend.id_Venda;

                    // An adjustment record is created only when the sale has exchange entries and
                    // at least one payment marked Troca. It links to the already saved sale, keeps
                    // identificador in Obs and copies each exchanged item, then needs its own
                    // second SaveChanges.
                    if (oVenda.ListaTrocas.Count > 0 & temTroca)
                    {
                        var acerto = new Acertos();
                        context.Acertos.Add(acerto);
                        acerto.Vendas.Add(pedVend);
                        acerto.Data = DateTime.Now;
                        acerto.dtModify = DateTime.Now;
                        if (oVenda.oDadosCliente != null && !string.IsNullOrWhiteSpace(oVenda.oDadosCliente.CpfCnpj))
                            acerto.Cpf_Cnpj = NtClass.Code.Util.ChrTran(oVenda.oDadosCliente.CpfCnpj, "/\\.,- ", "");
                        acerto.Operator = boVenda.Login.Operador;
                        acerto.Tipo = "Troca NFe";
                        acerto.Obs = identificador;
                        foreach (boVenda.ItemTroca troca in oVenda.ListaTrocas)
                        {
                            var item = new AcertoItem();
                            acerto.AcertoItem.Add(item);
                            item.codbar = troca.Codbar;
                            item.qtd = troca.Qtd;
                            item.ValorUnitario = troca.ValorUnitario;
                            item.Cod_Vendedor = troca.Cod_Vendedor;
                        }

                        context.SaveChanges();
                    }
                }
                return true;
            }
            catch (Exception error)
            {
                // Logs the sale identifier with the full exception text and rethrows, so
                // FinalizarVenda's TrataErroSQL wrapper receives the failure.
                var log = string.Format("SQL ERROR. Venda '{0}'. Erro '{1}'", IdentificadorVenda(), error.ToString());
                NtClass.Login.Log(log, "ntNFe.SalvarSQL");
                throw error;
            }
        }

        /// <summary>
        /// Adds one item row to pedVend and returns the incremented sequence number. It links the
        /// row to the registered product and may create or update that product. Product edits made
        /// on tracked entities are written by the caller's SaveChanges.
        /// </summary>
        private int Salvar_Sql_InsertItem(Entities context, Vendas pedVend, int seq, boVenda.ItemVenda item, bool Cancelado)
        {
            seq += 1;

            var pfit = new VendaItens
            {
                codbar = item.Codbar,
                Acrescimo = item.Acrescimo,
                AcrescimoRateio = item.AcrescimoRateio,
                Desconto = item.Desconto,
                DescontoRateio = item.DescontoRateio,
                Descricao = item.Descricao,
                CFOP = "    ",
                quantidade = item.Qtd,
                decimal_qtd = item.Qtd_CasasDecimais,
                ValorUnitario = item.ValorUnitario,
                decimal_unit = item.ValorUnitario_CasasDecimais,
                seq_item = seq,
                sigla_unid = item.SiglaUnidadeMedida,
                cod_aliq = "",
                SubTotal = item.subTotal,
                Obs = item.Obs,
                Kit = item.Kit,
                ind_mov = true,
                CanceladoItem = Cancelado
            };
            pedVend.VendaItens.Add(pfit);
            if (item.Vendedor != null) pfit.cod_vendedor = item.Vendedor.Id_Funcionario;

            // The stored barcode is trimmed before comparison but item.Codbar is not, so a scanned
            // code with surrounding spaces does not match.
            var m_Item = context.M_Item.Include("Mercadoria")
              .Where(i => i.codbar.Trim() == item.Codbar).FirstOrDefault();

            if (m_Item == null)
            {
                // An unknown cancelled item keeps its row with the scanned barcode and an empty
                // cod_aliq, and no product is created.
                if (Cancelado)
                    return seq;

                // The product type comes from the tax data. ICMS gives "M" with NCM plus the NCM
                // exception, ISS gives "S" with the service code, and an item with neither stays
                // "M" with no rate or fiscal code.
                var tipoItem = "M";
                decimal? percentual = null;
                var cfop = "";
                var codFiscal = "";
                if (item.ICMS != null)
                {
                    tipoItem = "M";
                    percentual = item.ICMS.Aliquota;
                    codFiscal = item.Ncm + item.Ncm_Ex;
                }
                else if (item.ISS != null)
                {
                    tipoItem = "S";
                    percentual = item.ISS.Aliquota;
                    codFiscal = item.CodServico;
                }

                DAL.daoMercadorias.CadastrarNovaMercadoria(item.Codbar, item.Descricao, item.ValorUnitario, tipoItem, pfit.sigla_unid, percentual, cfop, codFiscal);
                // The product is queried again after it is registered so the item takes the stored
                // barcode and the Mercadoria used for the rate lookup below.
                m_Item = context.M_Item.Include("Mercadoria")
                  .Where(i => i.codbar.Trim() == item.Codbar).FirstOrDefault();

                pfit.codbar = m_Item.codbar;
            }
            else
            {
                pfit.codbar = m_Item.codbar;

                if (m_Item.Mercadoria != null)
                {
                    // The stored NCM is overwritten only when the item carries one, it differs,
                    // and the De Olho No Imposto data says the NCM is valid. The NCM exception is
                    // updated together with it.
                    if (!string.IsNullOrEmpty(item.Ncm))
                    {
                        if (m_Item.Mercadoria.clas_fisc != item.Ncm)
                        {
                            if (item.Dados_DeOlhoNoImposto != null && item.Dados_DeOlhoNoImposto.Ncm_IsValid())
                            {
                                m_Item.Mercadoria.clas_fisc = item.Ncm;
                                if (m_Item.Mercadoria.clas_fisc_ex != item.Ncm_Ex)
                                {
                                    m_Item.Mercadoria.clas_fisc_ex = item.Ncm_Ex;
                                }
                            }
                        }
                    }

                    // CEST is compared and stored without dots. For example, "28.038.00" is stored
                    // as "2803800".
                    if (!string.IsNullOrEmpty(item.Cest.Replace(".", "")))
                    {
                        if (m_Item.Mercadoria.cest != item.Cest.Replace(".", ""))
                        {
                            m_Item.Mercadoria.cest = item.Cest.Replace(".", "");
                        }
                    }
                }
            }
            // cod_aliq gets the Sigla of the product's rate when id_aliq is set and non-zero;
            // otherwise it stays "".
            if (m_Item != null && m_Item.Mercadoria != null && (m_Item.Mercadoria.id_aliq ?? 0) != 0)
            {
                var aliq = context.Aliquota.Where(a => a.id_aliq == m_Item.Mercadoria.id_aliq).FirstOrDefault();
                if (aliq != null)
                    pfit.cod_aliq = aliq.Sigla;
            }

            return seq;
        }

        /// <summary>
        /// Writes nothing to the database. It clears the sale XML and reports whether a previous
        /// save produced an identifier.
        /// </summary>
        public bool SalvarSQL()
        {
            oVenda.Xml = "";
            return !string.IsNullOrWhiteSpace(identificador);
        }

        public bool SalvarXMLSQL(string xml)
        {
            return false;
        }

        public void CopiarVendaErroSQL()
        {
        }
        public void Imprimir(NaoFiscalBase impressora = null)
        {
            if (oVenda == null)
                return;

            boVenda venda;

            // A sale with a zero total is reloaded from the database by the number after the
            // "NFe_" prefix. int.Parse throws if identificador does not have that form.
            if (oVenda.Total == 0)
            {
                var pedido = DAL.daoVendas.SelecionarNfe((int)DAL.CodigoModeloDocumento.NFe, int.Parse(identificador.Substring(4)));
                venda = new boVenda(pedido);
            }
            else venda = oVenda;

            // The printer is reset and then taken only from the argument. With no argument it is
            // still null when VerificarImpressoraNaoFiscal runs. A PDF printer skips that check.
            venda.ImpressoraNaoFiscal = null;

            if (impressora != null)
                venda.ImpressoraNaoFiscal = impressora;

            if (!(venda.ImpressoraNaoFiscal is ImpressaoNaoFiscal.ModoGrafico_PDF.ImpressoraPDF))
                if (!venda.VerificarImpressoraNaoFiscal())
                    return;

            // ExtratoResumido is read from the loaded sale, not from the possibly reloaded copy,
            // and ends printing after the printer check.
            if (oVenda.ExtratoResumido)
                return;

            var pt_BR = System.Globalization.CultureInfo.GetCultureInfo("Pt-BR");

            // The cash drawer command is printed on its own before the receipt body is built.
            if (venda.ImpressoraNaoFiscal.Gaveta)
            {
                venda.ImpressoraNaoFiscal.adicionarAberturaGaveta();
                venda.ImpressoraNaoFiscal.imprimir();
            }

            venda.ImpressoraNaoFiscal.adicionarTextoCentralizado(venda.estabelecimento.NomeFantasia ?? "");
            venda.ImpressoraNaoFiscal.pularLinha(1);
            venda.ImpressoraNaoFiscal.adicionarTextoCentralizado(string.Format("{0}, {1}", venda.estabelecimento.Endereco, venda.estabelecimento.Numero));
            venda.ImpressoraNaoFiscal.pularLinha(1);
            venda.ImpressoraNaoFiscal.adicionarTextoCentralizado(string.Format("Fone: {0}", venda.estabelecimento.Telefone));
            venda.ImpressoraNaoFiscal.pularLinha(1);
            venda.ImpressoraNaoFiscal.completarLinhaComCaracter('-');
            venda.ImpressoraNaoFiscal.pularLinha(1);

            venda.ImpressoraNaoFiscal.habilitarNegrito();
            venda.ImpressoraNaoFiscal.adicionarTextoCentralizado("CONTROLE INTERNO");
            venda.ImpressoraNaoFiscal.pularLinha(1);
            // Prints the zero-padded number without the "NFe_" prefix, followed by the emission
            // date and time.
            venda.ImpressoraNaoFiscal.adicionarTextoCentralizado(identificador.Substring(4) + " - " + venda.DataHoraEmissao.ToString("dd/MM/yyyy HH:mm:ss"));
            venda.ImpressoraNaoFiscal.pularLinha(1);

            venda.ImpressoraNaoFiscal.adicionarTexto("#|COD|DESC");
            venda.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita("|QTD|UN|VL UN R$|VL ITEM R$");
            venda.ImpressoraNaoFiscal.pularLinha(1);
            venda.ImpressoraNaoFiscal.completarLinhaComCaracter('-');
            venda.ImpressoraNaoFiscal.desabilitarNegrito();
            venda.ImpressoraNaoFiscal.pularLinha(1);

            decimal ValorDesconto = 0, ValorAcrescimo = 0;
            int seq = 0;

            foreach (var item in venda.ListaItens)
            {
                // Kit components (Kit > 0) are neither printed nor numbered, and their rateio
                // discount is not summed.
                if (item.Kit > 0)
                    continue;

                seq++;
                venda.ImpressoraNaoFiscal.adicionarTexto(string.Format(pt_BR, "{0:000} {1} {2}", seq, item.Codbar, NtClass.Code.Util.TiraAcentos(item.Descricao.Trim())));
                // The item value column shows the amount before adjustments: subTotal - Acrescimo
                // + Desconto + DescontoRateio. For example, subTotal 95 with Desconto 5 prints
                // 100, then "-5,00" and a net value of 95,00.
                venda.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(pt_BR, "{0,6} {1,3} X{2,6:###,###,##0.00}{3,7:###,###,##0.00}", item.Qtd.ToString("N" + item.Qtd_CasasDecimais.ToString(), pt_BR), item.SiglaUnidadeMedida, item.ValorUnitario, item.subTotal - item.Acrescimo + item.Desconto + item.DescontoRateio));
                venda.ImpressoraNaoFiscal.pularLinha(1);

                // Only rateio discounts are summed for the "Descontos" line; per-item discounts
                // appear only under their own item.
                ValorDesconto += item.DescontoRateio;

                if (item.Desconto != 0)
                {
                    venda.ImpressoraNaoFiscal.adicionarTexto("desconto");
                    venda.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(pt_BR, "-{0:###,###,##0.00}", item.Desconto));
                    venda.ImpressoraNaoFiscal.pularLinha(1);
                    venda.ImpressoraNaoFiscal.adicionarTexto("valor líquido");
                    venda.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(pt_BR, "{0:###,###,##0.00}", item.subTotal - item.Acrescimo));
                    venda.ImpressoraNaoFiscal.pularLinha(1);
                }

                if (item.Acrescimo != 0)
                {
                    ValorAcrescimo += item.Acrescimo;

                    venda.ImpressoraNaoFiscal.adicionarTexto("acrescimo");
                    venda.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(pt_BR, "+{0:###,###,##0.00}", item.Acrescimo));
                    venda.ImpressoraNaoFiscal.pularLinha(1);
                    venda.ImpressoraNaoFiscal.adicionarTexto("valor líquido");
                    venda.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(pt_BR, "{0:###,###,##0.00}", item.subTotal));
                    venda.ImpressoraNaoFiscal.pularLinha(1);
                }
            }

            venda.ImpressoraNaoFiscal.pularLinha(1);
            venda.ImpressoraNaoFiscal.adicionarTexto("Subtotal");
            // Subtotal is rebuilt from the sale total. For example, Total 100, Acrescimo 0,
            // Desconto 10 and ValorDesconto 0 print 110,00.
            venda.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(pt_BR, "{0:###,###,##0.00}", venda.Total - venda.Acrescimo + venda.Desconto + ValorDesconto));
            venda.ImpressoraNaoFiscal.pularLinha(1);

            if (ValorDesconto != 0)
            {
                venda.ImpressoraNaoFiscal.adicionarTexto("Descontos");
                venda.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(pt_BR, "-{0:###,###,##0.00}", ValorDesconto));
                venda.ImpressoraNaoFiscal.pularLinha(1);
            }

            if (venda.Acrescimo != 0)
            {
                venda.ImpressoraNaoFiscal.adicionarTexto("Acrescimos");
                venda.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(pt_BR, "{0:###,###,##0.00}", venda.Acrescimo));
                venda.ImpressoraNaoFiscal.pularLinha(1);
            }

            venda.ImpressoraNaoFiscal.habilitarNegrito();
            venda.ImpressoraNaoFiscal.adicionarTexto("TOTAL R$");
            venda.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(pt_BR, "{0:###,###,##0.00}", venda.Total));
            venda.ImpressoraNaoFiscal.desabilitarNegrito();
            venda.ImpressoraNaoFiscal.pularLinha(1);

            foreach (var pag in venda.ListaPagamentos)
            {
                venda.ImpressoraNaoFiscal.adicionarTexto(pag.NomeMeioPagamento);
                venda.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(pt_BR, "{0:###,###,##0.00}", pag.ValorPago));
                venda.ImpressoraNaoFiscal.pularLinha(1);
            }

            if (venda.ValorPago > venda.Total)
            {
                venda.ImpressoraNaoFiscal.adicionarTexto("Troco R$");
                venda.ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(pt_BR, "{0:###,###,##0.00}", venda.ValorPago - venda.Total));
                venda.ImpressoraNaoFiscal.pularLinha(1);
            }

            venda.ImpressoraNaoFiscal.completarLinhaComCaracter('-');

            // SimplesNacional is turned off only while the message is built and is restored
            // afterwards, unlike in Salvar_SQL.
            var tmp = venda.mensagemPromocional.SimplesNacional;
            venda.mensagemPromocional.SimplesNacional = false; // não tenta ver regra de promocao de dados do PDV. 
            var MensagemPromocional = venda.mensagemPromocional.ToString(null);
            if (!string.IsNullOrWhiteSpace(MensagemPromocional))
            {
                // Trailing spaces and line breaks are trimmed, "; " becomes a line break, and the
                // text is split on CR and LF with empty pieces dropped, so each message line
                // prints on its own line.
                var txtLst = MensagemPromocional.TrimEnd('\n', ' ', '\r').Replace("; ", Environment.NewLine).Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                foreach (var msg1 in txtLst)
                {
                    venda.ImpressoraNaoFiscal.adicionarTexto(msg1);
                    venda.ImpressoraNaoFiscal.pularLinha(1);
                }
                venda.ImpressoraNaoFiscal.completarLinhaComCaracter('-');
            }
            venda.mensagemPromocional.SimplesNacional = tmp;

            // Extra blank lines configured on the printer are fed before the paper cut.
            if (venda.ImpressoraNaoFiscal.LinhasFinalCupom > 0)
                venda.ImpressoraNaoFiscal.pularLinha(venda.ImpressoraNaoFiscal.LinhasFinalCupom);
            venda.ImpressoraNaoFiscal.adicionarCortePapel();
            venda.ImpressoraNaoFiscal.imprimir();
        }

        public string IdentificadorVenda()
        {
            return this.identificador;
        }

        public string ChaveDeAcesso()
        {
            return "";
        }

        /// <summary>
        /// Returns the negated database id, so 123 gives -123.
        /// </summary>
        public int NumeroNF()
        {
            return Id_VendaSQL * -1;
        }

        public int SerieNF()
        {
            return 0;
        }

        public string Protocolo()
        {
            return "";
        }
    }
}
