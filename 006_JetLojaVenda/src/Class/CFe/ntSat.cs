/*
 * Drives a SAT fiscal device through the BllVendaSat wrapper to issue, cancel, print and store
 * CF-e sales for a boVenda. CarregarVenda binds a sale and pulls any stored CFe and CFeCanc XML
 * into fields. FinalizarVenda sends emitter, consumer, items, taxes and payments to the device and
 * receives the signed XML into xmlCfe, which SalvarSQL, Imprimir, LoadIdentity and
 * CopiarVendaErroSQL then read. Device operations first call DefinirDadosCFG and report failures
 * through SatError, which shows and clears the wrapper's queued messages and returns false. Status
 * checks raise dialogs that close only on OK, and SalvarSQL writes the pedido with its items,
 * customer, payments and exchange record in a single SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ImpressaoNaoFiscal.Infra;
using JalbeRix;
using NtClass;
using NtClass.Code;
using SyroRo.ComunicacaoDll;
using SyroRo.Infra;
using System.Globalization;
using System.Threading;
using JalbeRix.DAL;
using Encoding = System.Text.Encoding;
using ntClass.Forms;
using System.IO;

namespace JetLojaVenda.Class.CFe
{
    /// <summary>
    /// Each instance owns one BllVendaSat (oSat) for its whole life, and the fields below are
    /// shared state between calls. CarregarVenda must run before FinalizarVenda, SalvarSQL,
    /// Imprimir or CancelarVendaXML, because all of them read the bound oVenda. DefinirDadosCFG
    /// also reads it once the wrapper holds a sale.
    /// </summary>
    class ntSat : iCFe
    {

        /// <summary>
        /// Situation codes stored as int in SAT_Pedido.COD_SIT. In this class, SalvarSQL writes 0
        /// (DocumentoRegular) for a new sale. SalvarSqlCancelamentoSat writes DocumentoCancelado,
        /// and it checks that same value so that a cancellation already recorded is not applied
        /// twice.
        /// </summary>
        public enum COD_SIT : int
        {
            DocumentoRegular = 0,
            EscrituracaoExtemporaneaDocRegular = 1,
            DocumentoCancelado = 2,
            EscrituracaoExtemporaneaDocCancelado = 3,
            Denegado = 4,
            NumeracaoInutilizada = 5,
            DocumentoFiscalComplementar = 6,
            EscrituracaoExtemporaneaDocComplementar = 7,
            RegimeEspecial = 8
        }

        /// <summary>
        /// Device wrapper. Besides returning booleans, it exposes state that this class reads after
        /// calls: MensagensErro, MensagemAlertaSEFAZ, Venda, RetornoInvalido, ErroTimout and
        /// ImpressoraNaoFiscal.
        /// </summary>
        private SyroRo.Infra.BllVendaSat oSat = new SyroRo.Infra.BllVendaSat();
        /// <summary>
        /// Sale bound by CarregarVenda. It is the source for consumer, items, payments and
        /// exchanges, and it receives the returned Xml and cancellation data.
        /// </summary>
        private boVenda oVenda;
        /// <summary>
        /// CFe portion of the sale XML, taken from oVenda.Xml by CarregarVenda. FinalizarVenda
        /// clears it and then fills it with the XML returned by the device. SalvarSQL,
        /// LoadIdentity, Imprimir and CopiarVendaErroSQL all read it.
        /// </summary>
        private string xmlCfe;
        /// <summary>
        /// CFeCanc portion of the bound sale's XML. It is read only by Imprimir, when the sale is
        /// marked cancelled.
        /// </summary>
        private string xmlCfeCancelado;
        /// <summary>
        /// Database id (id_SAT) of the pedido inserted by SalvarSQL. It is assigned after
        /// SaveChanges, once the generated key is available.
        /// </summary>
        public int Id_VendaSQL { get; set; }

        public JalbeRix.DAL.CodigoModeloDocumento codigoModeloDocumento { get; set; } = CodigoModeloDocumento.CF_e_SAT;

        /// <summary>
        /// Device clock from the last ConsultarStatus. MinValue means status was never read.
        /// EmissorAtivo uses that to trigger a full status query, and AlertaSatDataDiferentePC uses
        /// it to skip the date dialog.
        /// </summary>
        private DateTime dataSat = DateTime.MinValue;
        /// <summary>
        /// Filled field by field through the out arguments of ConsultarStatusOperacional. Out
        /// arguments need variables or fields, so these members must be fields, not properties.
        /// </summary>
        public DadosEquipamento DadosEquipamento { get; set; } = new DadosEquipamento();

        /// <summary>
        /// Cached identity of the current CF-e, filled lazily by LoadIdentity from xmlCfe. An empty
        /// string or a zero number triggers a reload. CarregarVenda resets identificador and
        /// chaveDeAcesso.
        /// </summary>
        private string identificador = "";
        private string chaveDeAcesso = "";
        private int numeroDocumento = 0;
        /// <summary>
        /// Relative path, resolved against the process working directory. CopiarVendaErroSQL writes
        /// the sale XML here when it could not be stored in the database.
        /// </summary>
        private string diretorioErroSQL = "CopiaSeguranca\\Xml_NaoSalvoBD\\";

        /// <summary>
        /// Picks the receipt printer from parameters. A printer is defined when a printer name is
        /// set, or when the manufacturer equals "SALVAR PDF" in any letter case. Even then, a
        /// manufacturer of exactly "SEM IMPRESSORA" leaves ImpressoraNaoFiscal null. Example: name
        /// blank and manufacturer "salvar pdf" defines a printer with a blank name. A null printer
        /// makes Imprimir and CancelarVendaXML skip printing.
        /// </summary>
        public ntSat()
        {
            oSat.ImpressoraNaoFiscal = null;
            if (!ParametrosSQL.Impressora.NomeImpressora.Valor.IsNullOrWhiteSpace() || ParametrosSQL.Impressora.Fabricante.Valor.ToUpper() == "SALVAR PDF")
            {
                if (ParametrosSQL.Impressora.Fabricante.Valor != "SEM IMPRESSORA")
                {
                    oSat.DefinirImpressoraNaoFiscal(ParametrosSQL.Impressora.Fabricante.Valor, ParametrosSQL.Impressora.NomeImpressora.Valor, ParametrosSQL.Impressora.Gaveta.Valor);
                }
            }
            // Gives the local communication layer the same log directory as the rest of the
            // program.
            ComunicacaoSatLocal.DiretorioLogs = NtClass.ProtNt.DiretorioLogs;
        }


        /// <summary>
        /// Reads the device's operational status into DadosEquipamento and dataSat, then raises the
        /// SEFAZ, blocked-state, days-without-communication and clock-difference alerts. The days
        /// check runs only when the caller passes true, as EmissorAtivo does on its first check.
        /// </summary>
        public void ConsultarStatus(bool verificarDiasSemComunicacao = false)
        {
            // DefinirDadosCFG has already reported its own error through SatError, so this path
            // only logs and stops.
            if (!DefinirDadosCFG())
            {
                Login.Log("Não foi possível verificar o Status do SAT", "ntSat.ConsultarStatus()");
                return;
            }
            WaitWindow.NoWait("Verificando estado operacional do SAT...", 2);
            int numeroSessao = 0;
            // A failure here is shown to the user, but execution continues to the status query
            // with whatever session number is held.
            if (!oSat.GerarNumeroSessao(ref numeroSessao))
                SatError("GerarNumeroSessao");
            // The PC time is taken just before the query, so the later clock comparison uses the
            // moment of the request.
            DateTime dtPc = DateTime.Now;
            if (!oSat.ConsultarStatusOperacional(numeroSessao, out DadosEquipamento.numeroSerieSat, out DadosEquipamento.Tipo_Lan, out DadosEquipamento.Lan_Ip, out DadosEquipamento.Lan_Mac, out DadosEquipamento.Lan_Mask, out DadosEquipamento.Lan_Gw, out DadosEquipamento.Lan_Dns1, out DadosEquipamento.Lan_Dns2, out DadosEquipamento.Status_Lan, out DadosEquipamento.Nivel_Bateria, out DadosEquipamento.Mt_Total, out DadosEquipamento.Mt_Usada, out DadosEquipamento.Dh_Atual, out DadosEquipamento.Ver_Sb, out DadosEquipamento.Ver_Layout, out DadosEquipamento.Ultimo_CFe_Sat, out DadosEquipamento.Lista_Inicial, out DadosEquipamento.Lista_Final, out DadosEquipamento.Dh_CFe, out DadosEquipamento.Dh_Ultima, out DadosEquipamento.Cert_Emissao, out DadosEquipamento.Cert_Vencimento, out DadosEquipamento.Estado_Operacao))
            {
                SatError("ConsultarStatusOperacional");
                return;
            }
            // Shows any SEFAZ message that the status query left in the wrapper.
            AlertaSat();
            dataSat = DadosEquipamento.Dh_Atual;
            // A non-numeric operation state becomes 0 before it is checked against the blocked
            // states.
            if (!int.TryParse(DadosEquipamento.Estado_Operacao, out int estadoOperacao)) estadoOperacao = 0;
            AlertaSatBloqueado(estadoOperacao);
            if (verificarDiasSemComunicacao)
            {
                AlertaSatSemComunicacao(DadosEquipamento.Dh_Ultima);
            }
            // Absolute gap in whole minutes, truncated by the int cast. Example: PC at 10:00:00
            // and SAT at 08:59:30 give 60.5 minutes, which becomes 60 and raises the alert. A gap
            // of 59.9 minutes becomes 59 and does not.
            int totalMinutos = (int)Math.Abs((dtPc - DadosEquipamento.Dh_Atual).TotalMinutes);
            if (totalMinutos >= 60)
            {
                AlertarSatHorarioDiferente(dtPc, dataSat);
            }

        }

        /// <summary>
        /// Logs the two clocks and keeps showing the warning until the user picks OK.
        /// </summary>
        private void AlertarSatHorarioDiferente(DateTime dhPc, DateTime dataSat)
        {
            string titulo = "ATENÇÃO";
            string msg = ("ALERTA: Horário do aparelho SAT difere do PC.\r\nHorário SAT: '{0}'.\r\nHorário PC : '{1}'.\r\n\r\nClique em 'OK' para continuar").format(dataSat, dhPc);
            Login.Log("'{0}'".format(msg), "ntSat.AlertarSatHorarioDiferente");
            DialogResult alerta = DialogResult.Cancel;

            while (alerta != DialogResult.OK)
            {
                // Cancel only re-opens the dialog, and Button2 (Cancel) is the default, so
                // pressing Enter does not dismiss it. DefaultDesktopOnly shows the box on the
                // active desktop.
                alerta = MessageBox.Show(msg, titulo, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Binds a sale and splits its stored XML into the sale and cancellation parts. A null Xml
        /// is treated as empty. The identity caches are reset so that later calls read the new XML.
        /// Always returns true.
        /// </summary>
        public bool CarregarVenda(boVenda oVenda)
        {
            this.oVenda = oVenda;
            xmlCfe = (oVenda.Xml ?? "").StrExtract("<CFe>", "</CFe>", 1);
            xmlCfeCancelado = (oVenda.Xml ?? "").StrExtract("<CFeCanc>", "</CFeCanc>", 1);
            identificador = "";
            chaveDeAcesso = "";
            return true;
        }

        /// <summary>
        /// Overload that ignores pedido and delegates to the single-argument version.
        /// </summary>
        public bool CarregarVenda(boVenda oVenda, object pedido = null)
        {
            return CarregarVenda(oVenda);
        }

        /// <summary>
        /// Builds and issues one CF-e on the device from the bound sale. The order matters.
        /// IniciarVenda comes first, because DefinirDadosCFG sets emitter, version and
        /// identification only once the wrapper holds a started sale. Then come consumer, delivery
        /// address, items with their taxes, subtotal adjustments, payments, tax totals, message,
        /// and finally the send. Any wrapper failure returns false through SatError.
        /// </summary>
        public bool FinalizarVenda()
        {
            // Cleared first, so that a failure below cannot leave the previous sale's XML for
            // SalvarSQL or Imprimir.
            xmlCfe = "";
            if (!oSat.IniciarVenda()) return SatError("oSat.IniciarVenda");
            if (!DefinirDadosCFG()) return false;
            // A consumer is sent only when Tipo is set and CpfCnpj is not blank. The document goes
            // to the CPF argument when Tipo is "pf" and to the CNPJ argument when it is "pj". Any
            // other Tipo sends both as empty.
            if (!oVenda.oDadosCliente.Tipo.IsNullOrEmpty())
            {
                if (!oVenda.oDadosCliente.CpfCnpj.IsNullOrWhiteSpace())
                    if (!oSat.DefinirConsumidor(oVenda.oDadosCliente.Tipo, oVenda.oDadosCliente.Tipo == "pf" ? oVenda.oDadosCliente.CpfCnpj : "", oVenda.oDadosCliente.Nome, oVenda.oDadosCliente.Tipo == "pj" ? oVenda.oDadosCliente.CpfCnpj : "", oVenda.oDadosCliente.email)) return SatError("oSat.DefinirConsumidor");
            }

            // When the parameter is on, the delivery address is taken from the registered customer
            // record (oDadosCliente.OCliente), not from the sale.
            if (ParametrosSQL.SAT.GerarDadosEntrega.Valor)
            {
                string endereco = oVenda.oDadosCliente.OCliente.Endereco;
                string numero = oVenda.oDadosCliente.OCliente.Num_Endereco;
                string complemento = oVenda.oDadosCliente.OCliente.Comp_Endereco;
                string bairro = oVenda.oDadosCliente.OCliente.Bairro;
                string cidade = oVenda.oDadosCliente.OCliente.Cidade;
                string uf = oVenda.oDadosCliente.OCliente.Estado;
                if (!oSat.DefinirEnderecoConsumidor(endereco, numero, complemento, bairro, cidade, uf))
                    return SatError("oSat.DefinirEnderecoConsumidor");
            }


            // Accumulates approximate tax per item. ValorGeralUltimoItem holds the value of the
            // item just added, and ValorGeral holds the running total for the whole sale.
            DeOlhoNoImposto DeOlhoNoImposto = new DeOlhoNoImposto();
            for (int i = 0; i < oVenda.ListaItens.Count; i++)
            {
                //Kit deve ser ocultado
                if (oVenda.ListaItens[i].Kit > 0) continue;


                // numeroItemSat is filled by AdicionarItem through ref. It is the key for every
                // later per-item call (CEST, ICMS, ISSQN, tax value, PIS, COFINS), and SalvarSQL
                // uses it to match saved items back to this list.
                boVenda.ItemVenda item = oVenda.ListaItens[i];
                // The code is always sent. It also goes as GTIN only when IsValidGtin accepts it;
                // otherwise the GTIN is empty. The discount sent is the item discount plus its
                // share of the prorated discount. The last argument is "T" for the PisCofins
                // calculation type and "A" otherwise. Decimal values are converted to double for
                // the wrapper.
                if (!oSat.AdicionarItem(item.Codbar, item.Codbar.IsValidGtin(false) ? item.Codbar : "", item.Descricao, (double)item.ValorUnitario, (double)item.Qtd, 0, item.SiglaUnidadeMedida, (double)(item.Desconto + item.DescontoRateio), (double)item.Acrescimo, item.Ncm, item.Ncm_Ex, item.Cfop, ref item.numeroItemSat, item.TipoDoCalculo == Util.TipoCalculo.PisCofins ? "T" : "A"))
                    return SatError("oSat.AdicionarItem");
                //C19 - CEST INICIO

                if(!item.Cest.IsNullOrEmpty() && !item.Cest.Replace(".", "").IsNullOrWhiteSpace())
                {
                    // Runs only when the CEST still has content after its dots are removed.
                    // Example: "28.038.00" is sent as is, while "..." is skipped.
                    if (!oSat.AdicionarCestItem(item.numeroItemSat, item.Cest))
                    {
                        return SatError("oSat.AdicionarCestItem");
                    }
                }


                //C19 - CEST FIM
                if (item.ICMS != null)
                {
                    //No extrato SAT o cupom recebe o icms 101 quando esta no ICMs 101, não esta(va) de acordo com a legislação
                    if (item.ICMS.CST == "101") item.ICMS.CST = "102";
                    // ICMS is sent with origin, CST (after the remap above), rate and a zero final
                    // argument.
                    if (!oSat.DefinirIcms(item.numeroItemSat, item.ICMS.Origem, item.ICMS.CST, (double)item.ICMS.Aliquota, 0))
                        return SatError("oSat.DefinirIcms");
                }
                if (item.ISS != null)
                {
                    // ISSQN takes the municipality from the establishment and the service codes
                    // and nature from the item's registry entry. The incentive flag is sent as 1
                    // when true and 2 when false.
                    if (!oSat.DefinirIssQn(item.numeroItemSat, 0, 0, (double)(item.ISS.Aliquota), 0, oVenda.estabelecimento.CodigoMunicipio, item.ItemCadastro.Mercadoria.Cod_Servico, item.ItemCadastro.Mercadoria.Cod_Servico_Municipio, item.ItemCadastro.Mercadoria.NatOp_ISSQN, item.ItemCadastro.Mercadoria.IncentivoFiscal_ISSQN ? 1 : 2))
                        return SatError("oSat.DefinirIssQn");
                }
                // The item is added to the accumulator before ValorGeralUltimoItem is read, so the
                // value sent belongs to this item.
                DeOlhoNoImposto.AdicionarItem(item.Dados_DeOlhoNoImposto, item.subTotal, item.ItemCadastro.Mercadoria.origem);
                if (!oSat.DefinirValorMedioImpostos(item.numeroItemSat, (double)DeOlhoNoImposto.ValorGeralUltimoItem))
                    return SatError("oSat.DefinirValorMedioImpostos");
                // The PIS rate is divided by 100 before sending. Example: 1.65 is sent as 0.0165.
                // COFINS below is handled the same way.
                if (!oSat.DefinirPis(item.numeroItemSat, item.PIS.CST, (double)item.PIS.BaseCalculo, (double)item.PIS.Aliquota / 100, null, null, 0))
                    return SatError("oSat.DefinirPis");
                if (!oSat.DefinirCofins(item.numeroItemSat, item.COFINS.CST, (double)item.COFINS.BaseCalculo, (double)item.COFINS.Aliquota / 100, null, null, 0))
                    return SatError("oSat.DefinirCofins");
            }
            // Sale-level discount and surcharge are applied only after all items are registered,
            // and only when they are non-zero.
            if (oVenda.Desconto != 0)
                if (!oSat.AplicarDescontoSubtotal((double)oVenda.Desconto))
                    return SatError("oSat.AplicarDescontoSubtotal");
            if (oVenda.Acrescimo != 0)
                if (!oSat.AplicarAcrescimoSubtotal((double)oVenda.Acrescimo))
                    return SatError("oSat.AplicarAcrescimoSubtotal");

            // Negative contra-vale entries are not sent to the device. Each payment type is sent
            // as a two-digit code: type 3 becomes "03".
            foreach (boVenda.ItemPagamento pg in oVenda.ListaPagamentos)
            {
                if (pg.ContraVale && pg.ValorPago < 0) continue;
                // Formats the card administrator code with three digits. Example: 7 becomes "007".
                string codAdmCDC = pg.CodAdmCDC.ToString("000") ?? "";
                if (!oSat.RegistrarPagamento(((int)pg.TipoPagamento).ToString().PadLeft(2, '0'), (double)pg.ValorPago, codAdmCDC))
                    return SatError("oSat.RegistrarPagamento");
            }
            // The total approximate tax is sent once, after the item loop has accumulated it.
            if (!oSat.SetValorMedioTributos((double)DeOlhoNoImposto.ValorGeral))
                return SatError("oSat.SetValorMedioTributos");
            // The promotional message is built from the tax accumulator, so it reflects the totals
            // gathered above.
            if (!oSat.SetMensagemPromocional(oVenda.mensagemPromocional.ToString(DeOlhoNoImposto)))
                return SatError("oSat.SetMensagemPromocional");
            // A fresh session number is generated for the final send.
            int numeroSessao = 0;
            if (!oSat.GerarNumeroSessao(ref numeroSessao)) return SatError("oSat.GerarNumeroSessao");
            if (Program.LogAtivado) Login.Log("Enviando venda ao sat numero de sessao: " + numeroSessao.ToString("000000"), "ntSat.FinalizarVenda");
            // When the send fails because of an unreadable reply or a timeout, the device may
            // still have issued the sale. In that case the original session is queried to recover
            // its XML instead of reporting a failure. Other failures go straight to SatError.
            if (!oSat.FinalizarVenda(numeroSessao, ref xmlCfe))
            {
                if (Program.LogAtivado) Login.Log("Retorno venda do sat numero de sessao: " + numeroSessao.ToString("000000"), "ntSat.FinalizarVenda");
                if (oSat.RetornoInvalido || oSat.ErroTimout)
                {
                    Login.Log($"O aparelho SAT retornou uma mensagem inválida para o numero de sessão: '{numeroSessao:000000}'", "ntSat.FinalizarVenda");
                    // When the query succeeds with a SatRetornoVendaCancelamento, its XmlCfe
                    // becomes the sale XML. Any other result type leaves xmlCfe as it is and still
                    // reaches the success path. A failed or cancelled query returns false.
                    if (SatErroLeituraRetorno(numeroSessao, oSat.ErroTimout, out SatRetornoBase retornoConsultaSessao))
                    {
                        if (retornoConsultaSessao is SatRetornoVendaCancelamento)
                        {
                            xmlCfe = (retornoConsultaSessao as SatRetornoVendaCancelamento).XmlCfe;
                        }
                    }
                    else { return false; }
                }
                else return SatError("oSat.FinalizarVenda");
            }
            // Shows any SEFAZ alert that the device attached to the reply.
            AlertaSat();
            return true;
        }

        /// <summary>
        /// Cancels the CF-e given as XML on the device. It parses both the original and the
        /// returned cancellation XML, marks the bound sale as cancelled with the cancellation XML
        /// and its emission date, stores the change in the database, and prints the cancellation
        /// receipt when a printer is configured.
        /// </summary>
        public bool CancelarVendaXML(string xmlCancelado)
        {
            if (!oSat.IniciarVenda()) return SatError("oSat.IniciarVenda");
            if (!DefinirDadosCFG()) return false;
            int numeroSessao = 0;
            string xmlCancelamento;
            if (!oSat.GerarNumeroSessao(ref numeroSessao)) return SatError("oSat.GerarNumeroSessao");
            xmlCancelamento = " ";
            if (!oSat.CancelarVenda(numeroSessao, xmlCancelado, ref xmlCancelamento)) return SatError("oSat.CancelarVenda");
            VoCFe CancelarSAT = new VoCFe();
            // The original sale is parsed to get its signed key, serial and number, which
            // SalvarSqlCancelamentoSat uses to find the pedido.
            oSat.CarregarVendaDoXml(xmlCancelado, out CancelarSAT);

            VoCFeCancelamento cancelar = new VoCFeCancelamento();
            // The cancellation is parsed for its emission date, which is copied to the sale.
            oSat.CarregarCancelamentoDoXml(xmlCancelamento, out cancelar);

            oVenda.Cancelado = true;
            oVenda.XmlCancelamento = xmlCancelamento;
            oVenda.DataHoraEmissaoCancelamento = cancelar.DadosVendaCancelamento.IdentificacaoCancelamento.DataEmissao;

            DateTime codigoCF_dataEmissao = cancelar.DadosVendaCancelamento.IdentificacaoCancelamento.DataEmissao;
            string codigoCF_horaEmissao = cancelar.DadosVendaCancelamento.IdentificacaoCancelamento.HoraEmissao;

            // Persistence runs through daoUtil.TrataErroSQL with a lambda, so database errors are
            // handled by that helper rather than here.
            daoUtil.TrataErroSQL(() => SalvarSqlCancelamentoSat(xmlCancelamento, CancelarSAT));

            if (oSat.ImpressoraNaoFiscal != null)
                if (!oSat.ImprimirExtratoCancelamento(xmlCancelado, xmlCancelamento))
                {
                }
            AlertaSat();
            return true;
        }

        /// <summary>
        /// Always throws. Callers must use the overload that takes the sale XML.
        /// </summary>
        public bool CancelarVendaXML(int idVenda, string justificativa)
        {
            throw new NotImplementedException("Utilizar método CancelarVendaXML com parametro string");
        }

        /// <summary>
        /// Marks the stored pedido as cancelled. It looks the pedido up by signed key first, then
        /// by device serial plus CF-e number. If none is found, nothing is written and the method
        /// still returns true. A pedido already cancelled is left untouched, so a repeated
        /// cancellation changes nothing.
        /// </summary>
        private bool SalvarSqlCancelamentoSat(string xmlCancelamento, VoCFe CancelarSAT)
        {
            using (Entities context = new Entities(JetLojaSQL.StringConnection()))
            {
                string chv_CupomSat = CancelarSAT.DadosVenda.IdentificadorTagAssinada;
                string lNUM_CFE = CancelarSAT.DadosVenda.IdentificacaoDocumento.NumeroDocumento.ToString();
                string lNR_SAT = CancelarSAT.DadosVenda.IdentificacaoDocumento.NumeroSerieEquipamento.ToString();
                // Log identity in the form "SAT_<serial>_<number>". Example: serial "123" and
                // number 45 give "SAT_123_45".
                identificador = "SAT_" + lNR_SAT + "_" + lNUM_CFE;
                SAT_Pedido pedido = context.SAT_Pedido.Where(c => c.CHV_SAT == chv_CupomSat).FirstOrDefault();
                if (pedido == null)
                {
                    pedido = context.SAT_Pedido.Where(c => c.NR_SAT == lNR_SAT && c.NUM_CFE == lNUM_CFE).FirstOrDefault();
                }
                if (pedido != null)
                {
                    if (pedido.COD_SIT == (int)COD_SIT.DocumentoCancelado)
                        return true;
                    // The cancellation XML is put in front of the stored sale XML, so the record
                    // keeps both. SalvarXMLSQL later extracts the CFe part from this combined
                    // text.
                    pedido.SAT_XML = xmlCancelamento + pedido.SAT_XML;
                    pedido.COD_SIT = (int)COD_SIT.DocumentoCancelado;
                    // The justification is copied only when a sale is bound and has a non-blank
                    // justification.
                    if (oVenda != null && !string.IsNullOrWhiteSpace(oVenda.JustificativaCancelamento))
                        pedido.Justificativa = oVenda.JustificativaCancelamento;
                    context.SaveChanges();
                    int idVenda = pedido.id_SAT;
                    // When the pedido came from an exchange, the exchange items are loaded
                    // explicitly and their quantities are set to zero. A timestamped note is
                    // appended to Obs, and the changes are saved a second time.
                    if (pedido.id_troca != null && pedido.id_troca != 0)
                    {
                        Acertos troca = context.Acertos.Where(t => t.id_Acertos == pedido.id_troca).FirstOrDefault();
                        if (troca != null)
                        {
                            troca.AcertoItem = context.AcertoItem.Where(i => i.id_Acertos == troca.id_Acertos).ToList();
                            foreach (var item in troca.AcertoItem)
                            {
                                item.qtd = 0;
                            }
                            troca.Obs += "\nCupom Cancelado em " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                            context.SaveChanges();
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Inserts the issued CF-e into the database from xmlCfe, enriched with live sale data:
        /// seller, decimals, kits, cancelled items, customer, payments and exchange. A pedido with
        /// the same serial, number and emission date counts as already stored, and the method
        /// returns true without changes. Errors are logged, queued for SatError and rethrown.
        /// Thread culture is restored in all cases.
        /// </summary>
        public bool SalvarSQL()
        {
            try
            {
                using (Entities context = new Entities(JetLojaSQL.StringConnection()))
                {
                    // Switches the thread to the invariant culture for the duration of the method.
                    // The finally block sets Program.CultureInfoPtBr back, even when an exception
                    // occurs.
                    Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    VoCFe xml;
                    SAT_Pedido pedVend;
                    oSat.CarregarVendaDoXml(xmlCfe, out xml);
                    string serieSat = xml.DadosVenda.IdentificacaoDocumento.NumeroSerieEquipamento;
                    string codigoCF = xml.DadosVenda.IdentificacaoDocumento.NumeroDocumento.ToString();
                    DateTime dataEmissao = xml.DadosVenda.IdentificacaoDocumento.DataEmissao;
                    // Duplicate check on device serial, CF-e number and emission date. On a match,
                    // the method returns before oVenda.Xml and Id_VendaSQL are set.
                    pedVend = context.SAT_Pedido.Where(p => p.NR_SAT == serieSat && p.NUM_CFE == codigoCF && p.DT_DOC == dataEmissao).FirstOrDefault();
                    if (pedVend != null)
                        return true;
                    pedVend = new SAT_Pedido();
                    // The new pedido is added to the context up front. It and all of its child
                    // rows are then written by the single SaveChanges at the end.
                    context.SAT_Pedido.Add(pedVend);
                    pedVend.SAT_XML = xmlCfe;
                    oVenda.Xml = xmlCfe;
                    pedVend.CHV_SAT = xml.DadosVenda.IdentificadorTagAssinada;
                    pedVend.COD_SIT = 0;
                    pedVend.NUM_CFE = xml.DadosVenda.IdentificacaoDocumento.NumeroDocumento.ToString();
                    pedVend.DT_DOC = xml.DadosVenda.IdentificacaoDocumento.DataEmissao;
                    pedVend.NR_SAT = xml.DadosVenda.IdentificacaoDocumento.NumeroSerieEquipamento;
                    pedVend.Total_Liquido = (decimal)xml.DadosVenda.Totais.ValorTotal;
                    pedVend.Operator = boVenda.Login.Operador;
                    pedVend.id_turno = boVenda.Login.Turno;
                    pedVend.DtRef = boVenda.Login.DtRef_Movimento();




                    // Same "SAT_<serial>_<number>" identity used in logs, error file names and the
                    // exchange note.
                    identificador = "SAT_" + pedVend.NR_SAT + "_" + pedVend.NUM_CFE;

                    // When the subtotal discount or surcharge group, or its value, is missing, the
                    // exception path stores 0.
                    try { pedVend.VL_ACRES = (decimal)xml.DadosVenda.Totais.ValorDescontoAcrescimoSubtotal.ValorAcrescimo.Value; } catch { pedVend.VL_ACRES = 0; }
                    try { pedVend.VL_DESC = (decimal)xml.DadosVenda.Totais.ValorDescontoAcrescimoSubtotal.ValorDesconto.Value; } catch { pedVend.VL_DESC = 0; }
                    //Insert itens
                    foreach (VoItemSat item in xml.DadosVenda.Itens)
                    {

                        // The item is keyed by EAN when the XML has one, otherwise by the product
                        // code, trimmed in both cases.
                        string codigo;
                        SAT_Item itemSQL = new SAT_Item();
                        if (!item.Produto.Ean.IsNullOrWhiteSpace())
                            codigo = item.Produto.Ean.Trim();
                        else
                            codigo = item.Produto.Codigo.Trim();
                        itemSQL.M_Item = context.M_Item
                        .Include(nameof(M_Item.Mercadoria))
                        .Where(i => i.codbar.Trim() == codigo).FirstOrDefault();
                        // A product unknown to the registry is created and then queried again.
                        // With no ICMS group it is created as a service ("S"), using the ISSQN
                        // rate and the municipal service code in the NCM slot. Otherwise it is a
                        // merchandise ("M"), with the rate taken only from an ICMS00 group and the
                        // NCM from the product. CEST is always empty at creation.
                        if (itemSQL.M_Item == null)
                        {
                            string TipoMerc;
                            decimal? aliq = null;
                            string CEST = "";
                            string ncm = "";
                            if (item.Imposto.ImpostoIcms == null)
                            {
                                TipoMerc = "S";
                                aliq = (decimal)item.Imposto.Issqn.AliquotaPercentual;
                                ncm = item.Imposto.Issqn.CodigoServicoMunicipio;
                            }
                            else
                            {
                                TipoMerc = "M";
                                if (item.Imposto.ImpostoIcms.Icms00 != null)
                                    aliq = (decimal)item.Imposto.ImpostoIcms.Icms00.Aliquota;
                                ncm = item.Produto.Ncm;
                            }
                            daoMercadorias.CadastrarNovaMercadoria(codigo, item.Produto.Descricao, (decimal)item.Produto.PrecoUnitario, TipoMerc, item.Produto.UnidadeComercial, aliq, CEST, ncm);
                            itemSQL.M_Item = context.M_Item
                            .Include(nameof(M_Item.Mercadoria))
                            .Where(i => i.codbar.Trim() == codigo).FirstOrDefault();
                        }
                        itemSQL.codbar = itemSQL.M_Item.codbar;
                        itemSQL.Descricao = item.Produto.Descricao;
                        itemSQL.seq_item = item.NumeroItem;
                        itemSQL.quantidade = (decimal)item.Produto.Quantidade;
                        itemSQL.sigla_unid = item.Produto.UnidadeComercial;
                        itemSQL.Cancelado = item.Cancelado;
                        itemSQL.CFOP = item.Produto.Cfop;
                        // Optional surcharge and discount default to 0 when absent from the XML.
                        itemSQL.Acrescimo = (item.Produto.Acrescimo.HasValue ? (decimal)item.Produto.Acrescimo.Value : 0);
                        itemSQL.Desconto = (item.Produto.Desconto.HasValue ? (decimal)item.Produto.Desconto.Value : 0);
                        itemSQL.AcrescimoRateio = (decimal)item.Produto.RateioAcrescimo;
                        itemSQL.DescontoRateio = (decimal)item.Produto.RateioDesconto;
                        itemSQL.SubTotal = (decimal)item.Produto.ValorLiquidoItem;
                        itemSQL.ValorUnitario = (decimal)item.Produto.PrecoUnitario;
                        // The first ICMS group present is used, checked in the order 00, 40,
                        // SN102, SN900. The stored CST joins origin and code; for example origin
                        // "0" with CST "00" gives "000". Groups 40 and SN102 store a rate of 0.
                        if (item.Imposto.ImpostoIcms != null)
                        {
                            if (item.Imposto.ImpostoIcms.Icms00 != null)
                            {
                                itemSQL.ICMS_Aliq = (decimal)item.Imposto.ImpostoIcms.Icms00.Aliquota;
                                itemSQL.ICMS_CST = item.Imposto.ImpostoIcms.Icms00.Origem + item.Imposto.ImpostoIcms.Icms00.Cst;
                            }
                            else if (item.Imposto.ImpostoIcms.Icms40 != null)
                            {
                                itemSQL.ICMS_Aliq = 0;
                                itemSQL.ICMS_CST = item.Imposto.ImpostoIcms.Icms40.Origem + item.Imposto.ImpostoIcms.Icms40.Cst;
                            }
                            else if (item.Imposto.ImpostoIcms.IcmsSn102 != null)
                            {
                                itemSQL.ICMS_Aliq = 0;
                                itemSQL.ICMS_CST = item.Imposto.ImpostoIcms.IcmsSn102.Origem + item.Imposto.ImpostoIcms.IcmsSn102.CodigoSituacaoOperacaoSn;
                            }
                            else if (item.Imposto.ImpostoIcms.IcmsSn900 != null)
                            {
                                itemSQL.ICMS_Aliq = (decimal)item.Imposto.ImpostoIcms.IcmsSn900.Aliquota;
                                itemSQL.ICMS_CST = item.Imposto.ImpostoIcms.IcmsSn900.Origem + item.Imposto.ImpostoIcms.IcmsSn900.CodigoSituacaoOperacaoSn;
                            }
                        }
                        if (item.Imposto.Issqn != null)
                        {
                            itemSQL.ISS_Aliq = (decimal)item.Imposto.Issqn.AliquotaPercentual;
                            itemSQL.ISS_BaseCalculo = (decimal)item.Imposto.Issqn.ValorBaseCalculo;
                            itemSQL.ISS_CodigoListaServico = item.Imposto.Issqn.CodigoListaServico;
                            itemSQL.ISS_CodigoServicoMun = item.Imposto.Issqn.CodigoServicoMunicipio;
                            itemSQL.ISS_Deducao = (decimal)item.Imposto.Issqn.ValorDeducoesIssqn;
                            // An incentive value of 2 maps to false, and any other value maps to
                            // true.
                            itemSQL.ISS_IncentivoFiscal = item.Imposto.Issqn.IncentivoFiscal == 2 ? false : true;
                            itemSQL.ISS_NaturezaOperacao = item.Imposto.Issqn.NaturezaOperacao;
                            itemSQL.ISS_Valor = (decimal)item.Imposto.Issqn.ValorIssQn;
                        }
                        // The first PIS group present is used. PisNt and PisSn set no calculation
                        // base. PisQtde stores its per-unit value in PIS_Aliq. The COFINS block
                        // below follows the same pattern.
                        if (item.Imposto.ImpostoPis.PisAqliq != null)
                        {
                            itemSQL.PIS_Aliq = (decimal)item.Imposto.ImpostoPis.PisAqliq.AliquotaPercentual;
                            itemSQL.PIS_CST = item.Imposto.ImpostoPis.PisAqliq.Cst;
                            itemSQL.PIS_Vl_BC = (decimal)item.Imposto.ImpostoPis.PisAqliq.ValorBaseCalculo;
                        }
                        else if (item.Imposto.ImpostoPis.PisNt != null)
                        {
                            itemSQL.PIS_Aliq = 0;
                            itemSQL.PIS_CST = item.Imposto.ImpostoPis.PisNt.Cst;
                        }
                        else if (item.Imposto.ImpostoPis.PisOutr != null)
                        {
                            itemSQL.PIS_Aliq = (decimal)item.Imposto.ImpostoPis.PisOutr.AliquotaPercentual.Value;
                            itemSQL.PIS_CST = item.Imposto.ImpostoPis.PisOutr.Cst;
                            itemSQL.PIS_Vl_BC = (decimal)item.Imposto.ImpostoPis.PisOutr.ValorBaseCalculo.Value;
                        }
                        else if (item.Imposto.ImpostoPis.PisQtde != null)
                        {
                            itemSQL.PIS_Aliq = (decimal)item.Imposto.ImpostoPis.PisQtde.AliquotaReais;
                            itemSQL.PIS_CST = item.Imposto.ImpostoPis.PisQtde.Cst;
                        }
                        else if (item.Imposto.ImpostoPis.PisSn != null)
                        {
                            itemSQL.PIS_Aliq = 0;
                            itemSQL.PIS_CST = item.Imposto.ImpostoPis.PisSn.Cst;
                        }
                        if (item.Imposto.ImpostoCofins.CofinsAqliq != null)
                        {
                            itemSQL.COFINS_Aliq = (decimal)item.Imposto.ImpostoCofins.CofinsAqliq.AliquotaPercentual;
                            itemSQL.COFINS_CST = item.Imposto.ImpostoCofins.CofinsAqliq.Cst;
                            itemSQL.COFINS_Vl_BC = (decimal)item.Imposto.ImpostoCofins.CofinsAqliq.ValorBaseCalculo;
                        }
                        else if (item.Imposto.ImpostoCofins.CofinsNt != null)
                        {
                            itemSQL.COFINS_Aliq = 0;
                            itemSQL.COFINS_CST = item.Imposto.ImpostoCofins.CofinsNt.Cst;
                        }
                        else if (item.Imposto.ImpostoCofins.CofinsOutr != null)
                        {
                            itemSQL.COFINS_Aliq = (decimal)item.Imposto.ImpostoCofins.CofinsOutr.AliquotaPercentual.Value;
                            itemSQL.COFINS_CST = item.Imposto.ImpostoCofins.CofinsOutr.Cst;
                            itemSQL.COFINS_Vl_BC = (decimal)item.Imposto.ImpostoCofins.CofinsOutr.ValorBaseCalculo.Value;
                        }
                        else if (item.Imposto.ImpostoCofins.CofinsQtde != null)
                        {
                            itemSQL.COFINS_Aliq = (decimal)item.Imposto.ImpostoCofins.CofinsQtde.AliquotaReais;
                            itemSQL.COFINS_CST = item.Imposto.ImpostoCofins.CofinsQtde.Cst;
                        }
                        else if (item.Imposto.ImpostoCofins.CofinsSn != null)
                        {
                            itemSQL.COFINS_Aliq = 0;
                            itemSQL.COFINS_CST = item.Imposto.ImpostoCofins.CofinsSn.Cst;
                        }
                        pedVend.SAT_Item.Add(itemSQL);
                        // Live item data is matched through numeroItemSat, the value the device
                        // assigned in FinalizarVenda. A match adds seller, decimal places, obs and
                        // kit, and copies the sale's NCM and CEST into the merchandise record.
                        boVenda.ItemVenda itemP = oVenda.ListaItens.Where(i => i.numeroItemSat == itemSQL.seq_item).FirstOrDefault();
                        if (itemP != null)
                        {

                            if (itemP.Vendedor != null)
                                itemSQL.cod_vendedor = itemP.Vendedor.Id_Funcionario;
                            itemSQL.decimal_qtd = itemP.ItemCadastro.Mercadoria.Unidade.q_decimal;
                            itemSQL.decimal_unit = itemP.ItemCadastro.Mercadoria.p_decimal;
                            itemSQL.Obs = itemP.Obs;
                            itemSQL.Kit = itemP.Kit;
                            if (!itemP.Ncm.IsNullOrEmpty())
                            {
                                // The NCM extension is compared and updated only when the NCM
                                // itself changed.
                                if (itemSQL.M_Item.Mercadoria.clas_fisc != itemP.Ncm)
                                {
                                    itemSQL.M_Item.Mercadoria.clas_fisc = itemP.Ncm;
                                    if (itemSQL.M_Item.Mercadoria.clas_fisc_ex != itemP.Ncm_Ex)
                                    {
                                        itemSQL.M_Item.Mercadoria.clas_fisc_ex = itemP.Ncm_Ex;
                                    }
                                }
                            }

                            // CEST is stored without dots. Example: "28.038.00" becomes "2803800".
                            if (!itemP.Cest.IsNullOrEmpty() && !itemP.Cest.Replace(".", "").IsNullOrEmpty())
                            {
                                if (itemSQL.M_Item.Mercadoria.cest != itemP.Cest.Replace(".", ""))
                                {
                                    itemSQL.M_Item.Mercadoria.cest = itemP.Cest.Replace(".", "");
                                }
                            }
                        }
                        else
                        {
                            // Without a matching live item, unit decimals come from the registry
                            // and quantity decimals are fixed at 3.
                            itemSQL.decimal_unit = itemSQL.M_Item.Mercadoria.p_decimal;
                            itemSQL.decimal_qtd = 3;
                        }
                    }

                    // Rows that were never sent to the device are numbered after the highest
                    // numeroItemSat in ListaItens. Example: items numbered 1 to 4 with two kits
                    // and one cancelled item give kits 5 and 6 and the cancelled item 7. With an
                    // empty list, numbering starts from 1, so the first appended row gets 2.
                    int seq = 1;
                    if (oVenda.ListaItens.Count > 0)
                        seq = oVenda.ListaItens.OrderBy(i => i.numeroItemSat).LastOrDefault().numeroItemSat;

                    // Kit rows were skipped on the device, so they are stored here from live data
                    // and flagged as not cancelled.
                    List<boVenda.ItemVenda> Kits = oVenda.ListaItens.Where(i => i.Kit > 0).ToList();
                    foreach (var Item in Kits)
                    {
                        seq = Salvar_Sql_InsertItem(context, pedVend, seq, Item, false);
                    }

                    // Items removed during the sale are stored with Cancelado set, continuing the
                    // same numbering.
                    foreach (var Item in oVenda.ListaItensCancelados)
                    {
                        seq = Salvar_Sql_InsertItem(context, pedVend, seq, Item, true);
                    }



                    // Sale customer data takes precedence when a CPF/CNPJ or a customer code
                    // exists. Separators are stripped from the document, so "123.456.789-01"
                    // becomes "12345678901". Name and address are padded or cut to 40 characters
                    // and then trimmed, and e-mail is cut to 50. The code is stored only when it
                    // parses as an int.
                    if (oVenda != null && oVenda.oDadosCliente != null && (!oVenda.oDadosCliente.CpfCnpj.IsNullOrWhiteSpace() || !oVenda.oDadosCliente.Codigo.IsNullOrWhiteSpace()))
                    {
                        SAT_Cliente cliente = new SAT_Cliente();
                        pedVend.SAT_Cliente = cliente;
                        if (int.TryParse(oVenda.oDadosCliente.Codigo, out int id_cli))
                            cliente.id_cliente = id_cli;
                        cliente.cpf_cnpj = oVenda.oDadosCliente.CpfCnpj.ChrTran(@"/\.,- ", "");
                        cliente.nome_razao = (oVenda.oDadosCliente.Nome ?? "").PadRight(40, ' ').Substring(0, 40).Trim();
                        cliente.Endereco = (oVenda.oDadosCliente.Endereco ?? "").PadRight(40, ' ').Substring(0, 40).Trim();
                        if (oVenda.oDadosCliente.email != null)
                            cliente.email = oVenda.oDadosCliente.email.Length > 50 ? oVenda.oDadosCliente.email.Substring(0, 50) : oVenda.oDadosCliente.email;
                    }
                    else if (xml.DadosVenda.Consumidor != null)
                    {
                        //Insert dados cliente
                        if (xml.DadosVenda.Consumidor.Cpf.Trim() + xml.DadosVenda.Consumidor.Cnpj.Trim() != "" || (xml.DadosVenda.Consumidor.Nome != null && xml.DadosVenda.Consumidor.Nome != ""))
                        {
                            SAT_Cliente cliente = new SAT_Cliente();
                            pedVend.SAT_Cliente = cliente;
                            cliente.cpf_cnpj = string.IsNullOrWhiteSpace(xml.DadosVenda.Consumidor.Cpf) ? xml.DadosVenda.Consumidor.Cnpj : xml.DadosVenda.Consumidor.Cpf;
                            cliente.nome_razao = !xml.DadosVenda.Consumidor.Nome.IsNullOrWhiteSpace() ? xml.DadosVenda.Consumidor.Nome.Length > 40 ? xml.DadosVenda.Consumidor.Nome.Substring(0, 40) : xml.DadosVenda.Consumidor.Nome.Trim() : null;
                        }
                    }
                    // Set when any stored payment is flagged Troca. It is one of the two
                    // conditions for creating the exchange record.
                    bool HaTroca = false;
                    List<boVenda.ItemPagamento> ListaPagamentos = null;
                    // When the sale has no live payments, they are rebuilt from the XML. Each form
                    // of payment is looked up by type, and also by card administrator when that
                    // code is non-zero. When no form matches, form 1 is used.
                    if (oVenda.ListaPagamentos.Count == 0)
                    {

                        ListaPagamentos = new List<boVenda.ItemPagamento>();
                        foreach (VoMeioPagamentoSat pgtoXML in xml.DadosVenda.Pagamentos.MeiosPagamento)
                        {
                            boVenda.ItemPagamento pgto = null;
                            FormasPgto forma = null;
                            if (pgtoXML.CodigoCredenciadoraCartaoCreditoDebito == 0)
                                forma = context.FormasPgto.Where(f => f.TipoFormaPagamento == pgtoXML.CodigoMeioPagamento).FirstOrDefault();
                            else
                                forma = context.FormasPgto.Where(f => f.TipoFormaPagamento == pgtoXML.CodigoMeioPagamento && f.CodAdmCDC == pgtoXML.CodigoCredenciadoraCartaoCreditoDebito).FirstOrDefault();
                            if (forma == null)
                                pgto = new boVenda.ItemPagamento(1);
                            else
                                pgto = new boVenda.ItemPagamento(forma.CodForma);
                            pgto.ValorPago = (decimal)pgtoXML.Valor;
                            ListaPagamentos.Add(pgto);
                        }
                    }
                    else
                    {
                        ListaPagamentos = oVenda.ListaPagamentos.ToList();
                    }
                    // Copies each payment to SAT_Pag. The form code is padded to two digits, the
                    // administrator code to three, TEF becomes 0 without a transaction, and obs is
                    // cut to 50 characters.
                    foreach (var pgtoXML in ListaPagamentos)
                    {
                        SAT_Pag pag = new SAT_Pag();
                        pedVend.SAT_Pag.Add(pag);
                        pag.CodForma = pgtoXML.CodigoMeioPagamento.ToString().PadLeft(2, '0');
                        pag.Valor = pgtoXML.ValorPago;
                        pag.CadastrarCheque = pgtoXML.CadastrarCheque;
                        pag.ConsultarCheque = pgtoXML.ConsultarCheque;
                        pag.ContraVale = pgtoXML.ContraVale;
                        pag.Divida = pgtoXML.Divida;
                        pag.ID_Administradora = pgtoXML.CodAdmCDC.ToString("000");
                        if (pgtoXML.transacaoTef != null)
                            pag.TEF = pgtoXML.transacaoTef.Id_Gerenciador;
                        else pag.TEF = 0;
                        pag.BandeiraCartao = pgtoXML.BandeiraCartao;
                        pag.CodAdmCDC = pgtoXML.CodAdmCDC;
                        pag.TipoFormaPagamento = (int)pgtoXML.TipoPagamento;
                        pag.Troca = pgtoXML.Troca;
                        if (pgtoXML.Troca) HaTroca = true;
                        if (pgtoXML.PagamentoOrc != null)
                            if (!pgtoXML.PagamentoOrc.Obs.IsNullOrEmpty())
                            {
                                pag.obs = pgtoXML.PagamentoOrc.Obs;
                                if (pag.obs.Length > 50)
                                    pag.obs = pag.obs.Substring(0, 50);
                            }

                    }

                    // Change given is stored as a negative payment row. It uses the first form
                    // whose description starts with "DINH" when one exists, and "01" otherwise.
                    // Example: a change of 5.50 is stored as -5.50.
                    if (xml.DadosVenda.Pagamentos.Troco != 0)
                    {
                        SAT_Pag paX = new SAT_Pag();
                        pedVend.SAT_Pag.Add(paX);
                        paX.CodForma = "01";
                        paX.Valor = (decimal)xml.DadosVenda.Pagamentos.Troco * -1;
                        var pgtFX = context.FormasPgto.Where(f => f.DescForma.ToUpper().StartsWith("DINH")).FirstOrDefault();
                        if (pgtFX != null)
                            paX.CodForma = pgtFX.CodForma.ToString("00");

                    }

                    // An exchange record is created only when the sale has exchange items and a
                    // Troca payment. It is linked to this pedido, its Obs holds the sale identity,
                    // and each exchanged item becomes an AcertoItem.
                    if (oVenda.ListaTrocas.Count > 0 & HaTroca)
                    {
                        //Cadastrar Troca


                        Acertos troc = new Acertos();
                        context.Acertos.Add(troc);
                        troc.SAT_Pedido.Add(pedVend);

                        troc.Data = DateTime.Now;
                        troc.dtModify = DateTime.Now;
                        if (oVenda.oDadosCliente != null && !oVenda.oDadosCliente.CpfCnpj.IsNullOrWhiteSpace())
                            troc.Cpf_Cnpj = oVenda.oDadosCliente.CpfCnpj.ChrTran(@"/\.,- ", "");
                        troc.Operator = boVenda.Login.Operador;
                        troc.Tipo = "Troca SAT";
                        troc.Obs = identificador;

                        foreach (boVenda.ItemTroca item in oVenda.ListaTrocas)
                        {
                            AcertoItem acertoItem = new AcertoItem();
                            troc.AcertoItem.Add(acertoItem);
                            acertoItem.codbar = item.Codbar;
                            acertoItem.qtd = item.Qtd;
                            acertoItem.ValorUnitario = item.ValorUnitario;
                            acertoItem.Cod_Vendedor = item.Cod_Vendedor;
                        }

                    }
                    // One SaveChanges writes the pedido and all of its child rows. The generated
                    // id is then exposed through Id_VendaSQL.
                    context.SaveChanges();
                    Id_VendaSQL = pedVend.id_SAT;

                }
                return true;
            }
            catch (Exception err)
            {
                // The full exception is logged. A user-facing message is queued on the wrapper
                // (creating the list if needed), so that a later SatError can show it. The
                // exception is then rethrown to the caller.
                string msg = $"SQL ERROR. Venda '{IdentificadorVenda()}'. Erro '{err.ToString()}'";
                Login.Log(msg, "ntSat.SalvarSQL");
                string msgErro = $"Erro ao salvar os dados da venda: {IdentificadorVenda()}. Entre em contato com o suporte";
                if (oSat.MensagensErro == null)
                    oSat.MensagensErro = new List<string>();
                oSat.MensagensErro.Add(msgErro);
                throw err;
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = Program.CultureInfoPtBr;
            }
        }

        /// <summary>
        /// Adds one SAT_Item built from a live item that was not sent to the device. It increments
        /// seq first and returns the new value, so callers chain the numbering. CFOP is stored as
        /// four spaces. ICMS fields stay null when the item has no ICMS.
        /// </summary>
        private int Salvar_Sql_InsertItem(Entities context, SAT_Pedido pedVend, int seq, boVenda.ItemVenda item, bool itemCancelado)
        {
            seq++;
            SAT_Item itemSQL = new SAT_Item()
            {
                codbar = item.Codbar,
                Acrescimo = item.Acrescimo,
                Desconto = item.Desconto,
                Descricao = item.Descricao,
                CFOP = "    ",
                quantidade = item.Qtd,
                decimal_qtd = item.Qtd_CasasDecimais,
                ValorUnitario = item.ValorUnitario,
                decimal_unit = item.ValorUnitario_CasasDecimais,
                seq_item = seq,
                sigla_unid = item.SiglaUnidadeMedida,
                ICMS_Aliq = item.ICMS?.Aliquota,
                ICMS_CST = item.ICMS?.CST,
                SubTotal = item.subTotal,
                Obs = item.Obs,
                Kit = item.Kit,
                Cancelado = itemCancelado
            };

            pedVend.SAT_Item.Add(itemSQL);
            if (item.Vendedor != null)
                itemSQL.cod_vendedor = item.Vendedor.Id_Funcionario;
            itemSQL.M_Item = context.M_Item
                    .Include(nameof(M_Item.Mercadoria))
                    .Where(i => i.codbar.Trim() == item.Codbar).FirstOrDefault();
            // A product unknown to the registry is created as "M" with NCM plus its extension when
            // the item has ICMS, as "S" with its service code when it has ISS, and as "M" with no
            // rate when it has neither. It is then queried again.
            if (itemSQL.M_Item == null)
            {
                string TipoMerc = "M";
                decimal? aliq = null;
                string CEST = "";
                string ncm = "";
                if (item.ICMS != null)
                {
                    TipoMerc = "M";
                    aliq = item.ICMS.Aliquota;
                    ncm = item.Ncm + item.Ncm_Ex;
                }
                else if (item.ISS != null)
                {
                    TipoMerc = "S";
                    aliq = item.ISS.Aliquota;
                    ncm = item.CodServico;
                }
                daoMercadorias.CadastrarNovaMercadoria(item.Codbar, item.Descricao, item.ValorUnitario, TipoMerc, itemSQL.sigla_unid, aliq, CEST, ncm);
                itemSQL.M_Item = context.M_Item
                        .Include(nameof(M_Item.Mercadoria))
                        .Where(i => i.codbar.Trim() == item.Codbar).FirstOrDefault();
            }
            else
            {
                //Atualiza NCM e CEST no cadastro
                if (itemSQL.M_Item.Mercadoria != null)
                {
                    if (!item.Ncm.IsNullOrEmpty())
                    {
                        if (itemSQL.M_Item.Mercadoria.clas_fisc != item.Ncm)
                        {
                            itemSQL.M_Item.Mercadoria.clas_fisc = item.Ncm;
                            if (itemSQL.M_Item.Mercadoria.clas_fisc_ex != item.Ncm_Ex)
                            {
                                itemSQL.M_Item.Mercadoria.clas_fisc_ex = item.Ncm_Ex;
                            }
                        }
                    }
                    if (!item.Cest.IsNullOrEmpty() && !item.Cest.Replace(".", "").IsNullOrEmpty())
                    {
                        if (itemSQL.M_Item.Mercadoria.cest != item.Cest.Replace(".", ""))
                        {
                            itemSQL.M_Item.Mercadoria.cest = item.Cest.Replace(".", "");
                        }
                    }

                }
            }
            // When the merchandise's rate id is null or 0, the Aliquota row whose id equals that
            // value is looked up. If it exists, its rate and CST replace the item's ICMS fields.
            if (itemSQL.M_Item != null && itemSQL.M_Item.Mercadoria != null && (itemSQL.M_Item.Mercadoria.id_aliq ?? 0) == 0)
            {
                var mercAliq = context.Aliquota.Where(a => a.id_aliq == itemSQL.M_Item.Mercadoria.id_aliq).FirstOrDefault();
                if (mercAliq != null)
                {
                    itemSQL.ICMS_Aliq = mercAliq.Valor;
                    itemSQL.ICMS_CST = mercAliq.cst;
                }
            }
            return seq;
        }

        /// <summary>
        /// Stores an externally supplied XML. A sale (with "&lt;CFe&gt;") goes through SalvarSQL,
        /// which reads the bound oVenda, so CarregarVenda must come first. A cancellation (with
        /// "&lt;CFeCanc&gt;") goes through SalvarSqlCancelamentoSat. Any other text returns false.
        /// </summary>
        public bool SalvarXMLSQL(string xml)
        {
            if (!oSat.IniciarVenda()) return SatError("oSat.IniciarVenda");
            if (!DefinirDadosCFG()) return false;
            if (xml.Contains("<CFe>"))
            {
                xmlCfe = xml;
                return daoUtil.TrataErroSQL(() => SalvarSQL());
            }
            if (xml.Contains("<CFeCanc>"))
            {
                string xmlCfe = "";
                // Takes the opening infCFe tag and, with spaces removed, reads its chCanc
                // attribute: the key of the sale being cancelled. A missing key returns false.
                string xmlInfCFe = xml.StrExtract("<infCFe", ">", 1, true);
                string chaveCupomVenda = xmlInfCFe.Replace(" ", "").StrExtract("chCanc=\"", "\"", 1, false, false);
                if (string.IsNullOrWhiteSpace(chaveCupomVenda))
                    return false;
                using (Entities en = new Entities(JetLojaSQL.StringConnection()))
                {
                    // The original sale must already be stored under that key, and its stored XML
                    // must yield a CFe part. Otherwise the method returns false.
                    SAT_Pedido ped = en.SAT_Pedido.Where(s => s.CHV_SAT == chaveCupomVenda).FirstOrDefault();
                    if (ped == null)
                        return false;
                    xmlCfe = ped.SAT_XML.StrExtract("<CFe>", "</CFe>", 1, true);
                    if (string.IsNullOrWhiteSpace(xmlCfe))
                        return false;
                }
                VoCFe CancelarSAT = new VoCFe();
                // The local xmlCfe declared above shadows the field, so parsing the stored sale
                // here leaves the instance's xmlCfe unchanged.
                oSat.CarregarVendaDoXml(xmlCfe, out CancelarSAT);
                VoCFeCancelamento cancelar = new VoCFeCancelamento();
                oSat.CarregarCancelamentoDoXml(xml, out cancelar);
                return daoUtil.TrataErroSQL(() => SalvarSqlCancelamentoSat(xml, CancelarSAT));
            }
            return false;
        }

        /// <summary>
        /// Writes xmlCfe to the backup folder as "&lt;identity&gt;.xml" in UTF-8, creating the
        /// folder when needed. IdentificadorVenda may parse xmlCfe to build the name.
        /// </summary>
        public void CopiarVendaErroSQL()
        {
            if (!System.IO.Directory.Exists(diretorioErroSQL))
                System.IO.Directory.CreateDirectory(diretorioErroSQL);
            System.IO.File.WriteAllText(diretorioErroSQL + IdentificadorVenda() + ".xml", xmlCfe, Encoding.UTF8);
        }

        /// <summary>
        /// Configures the wrapper. Activation code and manufacturer DLL are set on every call.
        /// Emitter data is set only when the wrapper holds a sale. Data version and CF-e
        /// identification are also set only once that sale is started. Every failure returns false
        /// through SatError.
        /// </summary>
        private bool DefinirDadosCFG()
        {
            if (!oSat.InformarCodigoAtivacaoSat(ParametrosSQL.SAT.CodigoAtivacao.Valor))
                return SatError("oSat.InformarCodigoAtivacaoSat");
            if (!oSat.DefinirDllFabricante(ParametrosSQL.SAT.FabricanteEnum().ToString()))
                return SatError("oSat.DefinirDllFabricante");
            if (oSat.Venda != null)
            {
                if (!oSat.DefinirEmitente(oVenda.estabelecimento.CNPJ, oVenda.estabelecimento.IE, oVenda.estabelecimento.IM, oVenda.estabelecimento.RegimeEspecialISSQN, oVenda.estabelecimento.RatioDescontoIISSQN))
                    return SatError("oSat.DefinirEmitente");
                // The version is parsed as pt-BR after dots become commas. Example: "0.07" becomes
                // "0,07" and parses as 0.07. A value that does not parse adds an error and fails.
                if (!double.TryParse(ParametrosSQL.SAT.VersaoDadosAC.Valor.Replace('.', ','), NumberStyles.Float, CultureInfo.GetCultureInfo("pt-BR"), out double versaoDadosAC))
                {
                    oSat.AdicionarErro("Erro ao definir a versão dos dados do AC: " + ParametrosSQL.SAT.VersaoDadosAC.Valor);
                    return SatError("DefinirDadosCFG");
                }
                if (oSat.Venda.VendaIniciada)
                    if (!oSat.DefinirVersaoDadosAC(versaoDadosAC))
                    {
                        oSat.AdicionarErro("Erro ao definir a versão dos dados do AC: " + ParametrosSQL.SAT.VersaoDadosAC.Valor);
                        return SatError("oSat.DefinirVersaoDadosAC");
                    }
                if (oSat.Venda.VendaIniciada)
                    if (!oSat.DefinirIdentificacaoCfe(ParametrosSQL.SAT.CNPJ_SofwareHouse.Valor, ParametrosSQL.SAT.AssinaturaAC.Valor, ParametrosSQL.SAT.NumeroCaixa.Valor))
                        return SatError("oSat.DefinirIdentificacaoCfe");
            }
            return true;
        }

        /// <summary>
        /// Recovers the outcome of a session whose reply was unreadable. Each pass generates a
        /// control session and asks the device about the target session. Success returns true with
        /// the result in retornoConsultaSessao. On failure the user chooses Retry, which loops, or
        /// Cancel, which logs and returns false.
        /// </summary>
        private bool SatErroLeituraRetorno(int numeroSessaoRetornoInvalido, bool erroTimeout, out SatRetornoBase retornoConsultaSessao)
        {
            retornoConsultaSessao = null;
            int numeroSessao = 0;
            DialogResult rtConsulta = DialogResult.Retry;
            while (rtConsulta == DialogResult.Retry)
            {
                oSat.GerarNumeroSessao(ref numeroSessao);
                if (oSat.ConsultarNumeroSessao(numeroSessao, numeroSessaoRetornoInvalido, out retornoConsultaSessao))
                {
                    Login.Log($"Consulta do numero de sessão:'{numeroSessaoRetornoInvalido:000000}' realizada com sucesso", "ntSat.SatErroLeituraRetorno");

                    return true;
                }
                Login.Log($"Consulta do numero de sessão:'{numeroSessaoRetornoInvalido:000000}'. Numero de sessao de controle: '{numeroSessao:000000}' retornou uma mensagem inválida", "ntSat.SatErroLeituraRetorno");
                // When the failure was not a timeout, the control session number becomes the
                // target session for the next pass.
                if (!oSat.ErroTimout)
                    numeroSessaoRetornoInvalido = numeroSessao;
                rtConsulta = MessageBox.Show("ATENÇÃO, o aparelho SAT retornou uma mensagem inválida. Deseja tentar novamente?", "Erro no retorno do aparelho SAT", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button3);
                if (rtConsulta == DialogResult.Cancel)
                    Login.Log($"Consulta do numero de sessão:'{numeroSessaoRetornoInvalido:000000}'. Numero de sessao de controle: '{numeroSessao:000000}' Usuario cancelou operação.", "ntSat.SatErroLeituraRetorno");
            }
            return false;
        }

        /// <summary>
        /// Shows and clears the wrapper's queued errors, joined with line breaks. It logs and shows
        /// them only when there is text, and it always returns false so callers can write "return
        /// SatError(...)". It also switches the thread culture to pt-BR and leaves it set.
        /// </summary>
        private bool SatError(string metodo)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            string erros = "";
            foreach (var item in oSat.MensagensErro)
            {
                erros += item + "\n";
            }
            oSat.MensagensErro.Clear();
            if (!erros.IsNullOrWhiteSpace())
            {
                // The log source combines a fixed "ntSat.AlertaSat" label with the name of the
                // failing step.
                Login.Log(": '{0}'".format(erros), "ntSat.AlertaSat " + metodo);
                MessageBox.Show(erros, "Erros no SAT", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return false;
        }

        /// <summary>
        /// When the wrapper holds a SEFAZ message, logs it and shows it until the user picks OK.
        /// Cancel, the default button, only re-opens the dialog.
        /// </summary>
        private void AlertaSat()
        {
            if (!oSat.MensagemAlertaSEFAZ.IsNullOrWhiteSpace())
            {
                string titulo = "ALERTA SEFAZ";
                string msg = ("ALERTA SEFAZ: " + oSat.MensagemAlertaSEFAZ.Trim() + "\r\n\r\nClique em 'OK' para continuar");
                Login.Log("ALERTA SEFAZ: " + $"'{oSat.MensagemAlertaSEFAZ.Trim()}'", "ntSat.AlertaSat");
                DialogResult alerta = DialogResult.Cancel;

                while (alerta != DialogResult.OK)
                {
                    alerta = MessageBox.Show(msg, titulo, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                }
            }
        }


        /// <summary>
        /// Counts whole days between the last communication and the device clock (dataSat), not the
        /// PC clock. The alert starts above 3 days. Example: 3 days 23 hours counts as 3 and shows
        /// nothing, while 4 days shows the dialog until OK.
        /// </summary>
        private void AlertaSatSemComunicacao(DateTime dtUltimaComunicacao)
        {
            int totalDias = (dataSat - dtUltimaComunicacao).Days;
            if (totalDias > 3)
            {
                string msg = ($"ALERTA: O aparelho SAT está a {totalDias} dias sem se comunicar com o servidor da SEFAZ.\r\nConecte o aparelho SAT a internet para que o aparelho não seja bloqueado.\r\n\r\nClique em 'OK' para continuar");
                Login.Log("'{0}'".format(msg), "ntSat.AlertaSatSemComunicacao");
                DialogResult alerta = DialogResult.Cancel;
                while (alerta != DialogResult.OK)
                {
                    alerta = MessageBox.Show(msg, "ATENÇÃO", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly);
                }
            }
        }

        /// <summary>
        /// Any state other than unblocked is mapped to a readable label. An unknown value is shown
        /// with its number. The dialog repeats until the user picks OK.
        /// </summary>
        private void AlertaSatBloqueado(int status)
        {
            if (status != (int)eEstadoOperacao.desbloqueado)
            {
                string estado = "";
                switch ((eEstadoOperacao)status)
                {
                    case eEstadoOperacao.bloqueio_sefaz:
                        estado = "Bloqueio SEFAZ";
                        break;
                    case eEstadoOperacao.bloqueio_contribuinte:
                        estado = "Bloqueio contribuinte";
                        break;
                    case eEstadoOperacao.bloqueio_autonomo:
                        estado = "Bloqueio autônomo";
                        break;
                    case eEstadoOperacao.para_desativacao:
                        estado = "Bloqueio para desativação";
                        break;
                    default:
                        estado = $"Estado não definido: '{status}'. Consultar no manual";
                        break;
                }
                string msg = ($"ALERTA: O aparelho SAT está definido como: '{estado}'. Entre em contato com o suporte.\r\n\r\nClique em 'OK' para continuar");
                Login.Log("'{0}'".format(msg), "ntSat.AlertaSatBloqueado");
                DialogResult alerta = DialogResult.Cancel;
                while (alerta != DialogResult.OK)
                {
                    alerta = MessageBox.Show(msg, "ATENÇÃO", MessageBoxButtons.OKCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2);
                }
            }
        }

        /// <summary>
        /// Compares only the day of the year of the device and PC dates, so 10 January of two
        /// different years counts as the same date. When the device date was never read (MinValue),
        /// it returns false without a dialog. A real mismatch shows the error until OK and then
        /// returns false, which EmissorAtivo passes on to its caller.
        /// </summary>
        private bool AlertaSatDataDiferentePC()
        {
            if (dataSat.DayOfYear != DateTime.Now.DayOfYear)
            {
                if (dataSat.ToString("dd/MM/yyyy") == "01/01/0001")
                    return false;
                string msg = ($"ERRO: Data do aparelho SAT difere do PC.\r\nData SAT: '{dataSat.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}'.\r\nData PC : '{DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}'.");
                Login.Log("'{0}'".format(msg), "ntSat.AlertaSatDataDiferentePC");
                DialogResult alerta = DialogResult.Cancel;
                while (alerta != DialogResult.OK)
                {
                    alerta = MessageBox.Show(msg, "ATENÇÃO", MessageBoxButtons.OKCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly);
                }
                return false;
            }
            return true;

        }

        /// <summary>
        /// Prints the receipt for the bound sale. An optional printer replaces the configured one.
        /// Nothing is printed without a printer or without xmlCfe. The column count is overridden
        /// only when the parameter is non-zero, and the printer init string is added first. A
        /// cancelled sale prints the cancellation receipt from both XML parts; otherwise
        /// ExtratoResumido chooses the simplified or the complete receipt.
        /// </summary>
        public void Imprimir(ImpressaoNaoFiscal.Infra.NaoFiscalBase impressora = null)
        {
            if (impressora != null)
                oSat.ImpressoraNaoFiscal = impressora;
            if (oSat.ImpressoraNaoFiscal != null)
            {
                if (string.IsNullOrWhiteSpace(xmlCfe))
                    return;

                if (ParametrosSQL.Impressora.QuantidadeColunas.Valor != 0)
                    oSat.ImpressoraNaoFiscal.QuantidadeColunas = ParametrosSQL.Impressora.QuantidadeColunas.Valor;
                if (!string.IsNullOrWhiteSpace(ParametrosSQL.Impressora.StringInicializacao.Valor))
                    oSat.ImpressoraNaoFiscal.adicionarTexto(ParametrosSQL.Impressora.GetString(ParametrosSQL.Impressora.StringInicializacao.Valor));

                oVenda.VerificarImpressoraNaoFiscal();
                if (!oVenda.Cancelado)
                {
                    if (oVenda.ExtratoResumido)
                        oSat.ImprimirExtratoSimplificado(xmlCfe);
                    else
                        oSat.ImprimirExtratoCompleto(xmlCfe);
                }
                else
                {
                    oSat.ImprimirExtratoCancelamento(xmlCfe, xmlCfeCancelado);
                }
            }
        }

        /// <summary>
        /// Returns the "SAT_&lt;serial&gt;_&lt;number&gt;" identity, parsing xmlCfe on first use.
        /// </summary>
        public string IdentificadorVenda()
        {
            if (string.IsNullOrWhiteSpace(identificador))
            {
                LoadIdentity();
            }
            return identificador;
        }

        /// <summary>
        /// Checks that the device answers. It configures the wrapper, consults the device under a
        /// wait window (closed on both outcomes) and shows any SEFAZ alert. On the first check,
        /// while dataSat is still MinValue, it runs a full status query including the
        /// days-without-communication alert. The result is whether device and PC dates agree.
        /// </summary>
        public bool EmissorAtivo()
        {
            if (oSat != null)
            {
                if (!DefinirDadosCFG()) return false;
                int numeroSessao = 0;
                if (!oSat.GerarNumeroSessao(ref numeroSessao)) return SatError("oSat.GerarNumeroSessao");
                WaitWindow.NoWait("Verificando comunicação com o SAT...", 10);
                if (!oSat.ConsultarSat(numeroSessao))
                {
                    WaitWindow.ClearAll();
                    return SatError("oSat.ConsultarSat");
                }
                else
                {
                    WaitWindow.ClearAll();
                    AlertaSat();
                    if (dataSat == DateTime.MinValue)
                    {
                        ConsultarStatus(true);
                    }
                    return AlertaSatDataDiferentePC();
                }


            }
            return false;
        }

        /// <summary>
        /// Returns the signed key of the CF-e, parsing xmlCfe on first use.
        /// </summary>
        public string ChaveDeAcesso()
        {
            if (string.IsNullOrWhiteSpace(chaveDeAcesso))
            {
                LoadIdentity();
            }
            return chaveDeAcesso;
        }

        /// <summary>
        /// Returns the CF-e number, parsing xmlCfe while it is still 0 or less.
        /// </summary>
        public int NumeroNF()
        {
            if (numeroDocumento <= 0)
                LoadIdentity();
            return numeroDocumento;
        }
        /// <summary>
        /// The series is always 1, and Protocolo below always returns an empty string.
        /// </summary>
        public int SerieNF()
        {
            return 1;
        }
        public string Protocolo()
        {
            return "";
        }

        /// <summary>
        /// Fills all three identity caches in one parse of xmlCfe: identity as
        /// "SAT_&lt;serial&gt;_&lt;number&gt;", document number and signed key. A parse failure is
        /// reported through SatError before the fields are read.
        /// </summary>
        private void LoadIdentity()
        {
            VoCFe xml;
            if (!oSat.CarregarVendaDoXml(xmlCfe, out xml)) SatError("LoadIdentity: Erro na leitura do XML");
            string codigoCF = xml.DadosVenda.IdentificacaoDocumento.NumeroDocumento.ToString();
            string nrSat = xml.DadosVenda.IdentificacaoDocumento.NumeroSerieEquipamento;
            identificador = "SAT_" + nrSat + "_" + codigoCF;
            numeroDocumento = xml.DadosVenda.IdentificacaoDocumento.NumeroDocumento;
            chaveDeAcesso = xml.DadosVenda.IdentificadorTagAssinada;
        }

    }
}
