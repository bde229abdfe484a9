/*
 * Drives a SAT fiscal device through the oSat object to issue, cancel, print and store CF-e
 * coupons for a boVenda sale, and shows blocking operator alerts about the device's state. A sale
 * is loaded with CarregarVenda, then FinalizarVenda builds the coupon item by item on oSat and
 * receives the device XML into xmlCfe. SalvarSQL parses that XML and writes a SAT_Pedido with its
 * items, customer, payments and exchange record in one Entity Framework save, and Imprimir prints
 * from the same xmlCfe. Cancellations arrive through CancelarVendaXML or SalvarXMLSQL, and both
 * end in SalvarSqlCancelamentoSat, which marks the stored order as cancelled. Status checks, sale
 * finalization and cancellation first call DefinirDadosCFG, and device failures are reported
 * through SatError. The identification fields identificador, chaveDeAcesso and numeroDocumento are
 * cached and filled lazily from xmlCfe by LoadIdentity.
 */
using ImpressaoNaoFiscal.Infra;
using Newtonsoft.Json.Linq;
using JalbeRix;
using JalbeRix.DAL;
using DrabeLia.ComunicacaoDll;
using DrabeLia.Infra;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using static NtClass.Code.Util;

namespace JetLojaVenda.Class.CFe
{
    /// <summary>
    /// Implements iCFe for the SAT model. An instance holds per-sale state, so CarregarVenda must
    /// run before FinalizarVenda, SalvarSQL, Imprimir or CancelarVendaXML, because all of them
    /// dereference oVenda.
    /// </summary>
    class ntSat_008 : iCFe
    {
        #region Variaveis e Propriedades
        /// <summary>
        /// Situation codes stored as a byte in SAT_Pedido.COD_SIT. This class writes only two of
        /// them: DocumentoRegular when SalvarSQL inserts a new order, and DocumentoCancelado when
        /// SalvarSqlCancelamentoSat marks it cancelled.
        /// </summary>
        public enum COD_SIT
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
        /// The sale currently loaded. It stays null until CarregarVenda runs. DefinirDadosCFG reads
        /// its estabelecimento once a device sale exists, and SalvarSQL both reads its lists and
        /// writes back its Xml.
        /// </summary>
        private boVenda oVenda;
        /// <summary>
        /// Set to the generated id_SAT only after a successful SaveChanges in SalvarSQL. When
        /// SalvarSQL finds an existing order for the same coupon and returns early, this keeps its
        /// previous value.
        /// </summary>
        public int Id_VendaSQL { get; set; }

        /// <summary>
        /// A single device object is shared by every operation of this instance. Errors pile up in
        /// its MensagensErro list until SatError or Imprimir reads and clears them.
        /// </summary>
        private BllVendaSat oSat = new BllVendaSat();
        public CodigoModeloDocumento codigoModeloDocumento { get; set; } = CodigoModeloDocumento.Cfe_59;

        /// <summary>
        /// Filled field by field through the out parameters of ConsultarStatusOperacional in
        /// ConsultarStatus.
        /// </summary>
        public DadosEquipamento DadosEquipamento { get; set; } = new DadosEquipamento();
        /// <summary>
        /// DateTime.MinValue means the device clock has not been read yet. EmissorAtivo uses that
        /// value to decide whether to run ConsultarStatus, and AlertaSatDataDiferentePC treats it
        /// as an unknown date.
        /// </summary>
        private DateTime dataSat = DateTime.MinValue;
        /// <summary>
        /// The sale CF-e XML. CarregarVenda extracts it from oVenda.Xml, FinalizarVenda clears it
        /// and then receives it by ref from the device, and SalvarXMLSQL assigns it directly.
        /// SalvarSQL, Imprimir and LoadIdentity all read it.
        /// </summary>
        private string xmlCfe;
        /// <summary>
        /// Read only by Imprimir, which passes it with xmlCfe when printing the extract of a
        /// cancelled sale.
        /// </summary>
        private string xmlCfeCancelado;

        /// <summary>
        /// An empty string means not loaded yet. IdentificadorVenda calls LoadIdentity in that
        /// case. SalvarSQL and SalvarSqlCancelamentoSat also overwrite it as a side effect.
        /// </summary>
        private string identificador = "";
        private string chaveDeAcesso = "";
        /// <summary>
        /// Zero or less means not loaded. NumeroNF reloads it from xmlCfe in that case.
        /// </summary>
        private int numeroDocumento = 0;

        /// <summary>
        /// A relative path, so it resolves against the process's current directory.
        /// CopiarVendaErroSQL creates it on demand.
        /// </summary>
        private string diretorioErroSQL = "CopiaSeguranca\\Xml_NaoSalvoBD\\";
        #endregion
        #region Inicialização  e configuração

        /// <summary>
        /// Clears any printer first, so printing stays disabled unless one is selected here or
        /// passed to Imprimir.
        /// </summary>
        public ntSat_008()
        {
            oSat.ImpressoraNaoFiscal = null;
            // A printer is requested when a printer name is configured, or when the manufacturer
            // is "Salvar PDF" in any letter case, which needs no name. In either case the
            // manufacturer must not be exactly "SEM IMPRESSORA". For example, an empty name with
            // manufacturer "salvar pdf" still qualifies, because ToUpper turns it into "SALVAR
            // PDF".
            if ((!string.IsNullOrWhiteSpace(ParametrosSQL.Impressora.NomeImpressora.Valor)
                  || ParametrosSQL.Impressora.Fabricante.Valor.ToUpper() == "SALVAR PDF")
                  && ParametrosSQL.Impressora.Fabricante.Valor != "SEM IMPRESSORA")
            {
                if (oSat.DefinirImpressoraNaoFiscal(ParametrosSQL.Impressora.Fabricante.Valor, ParametrosSQL.Impressora.NomeImpressora.Valor, ParametrosSQL.Impressora.Gaveta.Valor))
                {
                }
            }

            // Assigned on ComunicacaoSatLocal itself rather than on oSat, taking the log directory
            // from NtClass.ProtNt.
            ComunicacaoSatLocal.DiretorioLogs = NtClass.ProtNt.DiretorioLogs;
        }


        #endregion


        /// <summary>
        /// Reads the device's operational status into DadosEquipamento and raises alerts for SEFAZ
        /// messages, blocked states and clock drift. Only EmissorAtivo passes true, which also adds
        /// the days-without-communication check.
        /// </summary>
        public void ConsultarStatus(bool verificarDiasSemComunicacao = false)
        {
            // Configuration must be sent before any query. On failure only a log line is written
            // and no alert is shown.
            if (!DefinirDadosCFG())
            {
                NtClass.Login.Log("Não foi possível verificar o Status do SAT", "ntSat.ConsultarStatus()");
                return;
            }
            
            ntClass.Forms.WaitWindow.NoWait("Verificando estado operacional do SAT...", 2);

            var numeroSessao = 0;
            if (!oSat.GerarNumeroSessao(ref numeroSessao)) SatError("GerarNumeroSessao");
            // The PC time is captured just before the device is queried, so the drift comparison
            // measures the two clocks at about the same moment.
            var dtPc = DateTime.Now;

            if (!oSat.ConsultarStatusOperacional(numeroSessao,
                out DadosEquipamento.numeroSerieSat,
                out DadosEquipamento.Tipo_Lan, out DadosEquipamento.Lan_Ip, out DadosEquipamento.Lan_Mac, out DadosEquipamento.Lan_Mask, out DadosEquipamento.Lan_Gw, out DadosEquipamento.Lan_Dns1, out DadosEquipamento.Lan_Dns2, out DadosEquipamento.Status_Lan, out DadosEquipamento.Nivel_Bateria, out DadosEquipamento.Mt_Total, out DadosEquipamento.Mt_Usada, out DadosEquipamento.Dh_Atual,
                out DadosEquipamento.Ver_Sb, out DadosEquipamento.Ver_Layout, out DadosEquipamento.Ultimo_CFe_Sat, out DadosEquipamento.Lista_Inicial, out DadosEquipamento.Lista_Final, out DadosEquipamento.Dh_CFe, out DadosEquipamento.Dh_Ultima, out DadosEquipamento.Cert_Emissao, out DadosEquipamento.Cert_Vencimento, out DadosEquipamento.Estado_Operacao))
            {
                SatError("ConsultarStatusOperacional");
                return;
            }

            AlertaSat();
            // dataSat keeps the device clock for AlertaSatSemComunicacao and
            // AlertaSatDataDiferentePC, so it is stored before either of them runs.
            dataSat = DadosEquipamento.Dh_Atual;

            int estadoOPInt;
            // Estado_Operacao arrives as text. Anything that does not parse becomes 0, which
            // AlertaSatBloqueado treats as the normal state and shows no alert. For example, "2"
            // becomes 2, which is reported as "Bloqueio contribuinte".
            if (!int.TryParse(DadosEquipamento.Estado_Operacao, out estadoOPInt)) estadoOPInt = 0;
            AlertaSatBloqueado(estadoOPInt);

            if (verificarDiasSemComunicacao)
            {
                AlertaSatSemComunicacao(DadosEquipamento.Dh_Ultima);
            }

            // Alertar quando a diferença entre o horário do SAT e do PC for de uma hora ou mais
            var horarioSatPadronizado = (int)Math.Abs((dtPc - DadosEquipamento.Dh_Atual).TotalMinutes);
            // Abs makes the direction of the drift irrelevant, and the int cast drops the
            // fraction. For example, PC 10:30:00 against SAT 09:29:30 gives 60.5 minutes, which
            // becomes 60 and raises the alert; 59 minutes 50 seconds becomes 59 and does not.
            if (horarioSatPadronizado >= 60)
            {
                AlertarSatHorarioDiferente(dtPc, dataSat);
            }
        }

        /// <summary>
        /// Logs the message, then shows it until the user presses OK. Cancel only reopens the
        /// dialog, and Button2 makes Cancel the default, so pressing Enter cannot dismiss it.
        /// DefaultDesktopOnly shows the box on the active desktop.
        /// </summary>
        private void AlertarSatHorarioDiferente(DateTime dhPc, DateTime dataSat)
        {
            var msg = $"ALERTA: Horário do aparelho SAT difere do PC.\r\nHorário SAT: '{dataSat}'.\r\nHorário PC : '{dhPc}'.\r\n\r\nClique em 'OK' para continuar";

            NtClass.Login.Log($"'{msg}'", "ntSat.AlertarSatHorarioDiferente");

            var resposta = DialogResult.Cancel;
            while (resposta != DialogResult.OK)
            {
                resposta = MessageBox.Show(msg, "ATENÇÃO", MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Loads a sale and extracts its CFe and CFeCanc sections from the stored XML. A null Xml
        /// is treated as empty. The identifier and access key caches are reset so they are rebuilt
        /// from the new XML, and the method always returns true.
        /// </summary>
        public bool CarregarVenda(boVenda oVenda)
        {
            this.oVenda = oVenda;
            this.xmlCfe = StrExtract(oVenda.Xml ?? "", "<CFe>", "</CFe>", 1, false, true);
            this.xmlCfeCancelado = StrExtract(oVenda.Xml ?? "", "<CFeCanc>", "</CFeCanc>", 1, false, true);
            identificador = "";
            chaveDeAcesso = "";
            return true;
        }
        /// <summary>
        /// Overload required by iCFe. It ignores pedido and delegates.
        /// </summary>
        public bool CarregarVenda(boVenda oVenda, object pedido = null)
        {
            return CarregarVenda(oVenda);
        }

        /// <summary>
        /// Builds and sends a coupon to the device in a fixed order: start, configuration,
        /// consumer, delivery address, items with their taxes, subtotal adjustments, payments, tax
        /// totals and promotional message, then the submission. Every failed step returns through
        /// SatError, which yields false. On success xmlCfe holds the device XML that SalvarSQL and
        /// Imprimir need.
        /// </summary>
        public bool FinalizarVenda()
        {
            xmlCfe = "";
            // IniciarVenda has to come before DefinirDadosCFG, because that method sends emitter,
            // version and identification data only when oSat.Venda exists and the sale is started.
            if (!oSat.IniciarVenda()) return SatError("oSat.IniciarVenda"); ;


            if (!DefinirDadosCFG()) return false;

            // A consumer is sent only when a type is set and the CPF/CNPJ is not blank. The
            // document goes in the CPF slot for "pf" and in the CNPJ slot for "pj"; any other type
            // sends both slots empty.
            if (!string.IsNullOrEmpty(oVenda.oDadosCliente.Tipo))
            {
                if (!string.IsNullOrWhiteSpace(oVenda.oDadosCliente.CpfCnpj))
                {
                    if (!oSat.DefinirConsumidor(oVenda.oDadosCliente.Tipo, oVenda.oDadosCliente.Tipo == "pf" ? oVenda.oDadosCliente.CpfCnpj : "",
                                                          oVenda.oDadosCliente.Nome,
                                                          oVenda.oDadosCliente.Tipo == "pj" ? oVenda.oDadosCliente.CpfCnpj : "",
                                                          oVenda.oDadosCliente.email))
                        return SatError("oSat.DefinirConsumidor");
                }
            }

            // When the configuration asks for delivery data, the address comes from the registered
            // customer OCliente and not from oDadosCliente's own fields.
            if (ParametrosSQL.SAT.GerarDadosEntrega.Valor)
            {
                var rua = oVenda.oDadosCliente.OCliente.Endereco;
                var numero = oVenda.oDadosCliente.OCliente.Num_Endereco;
                var complemento = oVenda.oDadosCliente.OCliente.Comp_Endereco;
                var bairro = oVenda.oDadosCliente.OCliente.Bairro;
                var cidade = oVenda.oDadosCliente.OCliente.Cidade;
                var uf = oVenda.oDadosCliente.OCliente.Estado;

                if (!oSat.DefinirEnderecoConsumidor(rua, numero, complemento, bairro, cidade, uf))
                    return SatError("oSat.DefinirEnderecoConsumidor");
            }

            // Accumulates the estimated tax per item. ValorGeralUltimoItem gives the value for the
            // item just added, and ValorGeral gives the running total used after the loop.
            var deOlhoNoImposto = new JalbeRix.DeOlhoNoImposto();
            // Cupom de venda
            for (int i = 0; i < oVenda.ListaItens.Count; i++)
            {
                // Kit lines are not sent to the device. SalvarSQL stores them later through
                // Salvar_Sql_InsertItem, numbered after the device items.
                if (oVenda.ListaItens[i].Kit > 0) continue;

                var item = oVenda.ListaItens[i];
                // Only a code that passes the GTIN check is sent as the second argument, and an
                // invalid one becomes "". The item and rateio discounts are sent as one value.
                // numeroItemSat comes back by ref and identifies the item in all the tax calls
                // below and in SalvarSQL's matching. The last argument is "T" for items sold by
                // weight in kg and "A" otherwise.
                if (!oSat.AdicionarItem(item.Codbar,
                    NtClass.Code.EAN.IsValidGtin(item.Codbar, false) ? item.Codbar : "",
                    item.Descricao,
                    (double)item.ValorUnitario,
                    (double)item.Qtd,
                    0,
                    item.SiglaUnidadeMedida,
                    (double)(item.Desconto + item.DescontoRateio),
                    (double)item.Acrescimo,
                    item.Ncm,
                    item.Ncm_Ex,
                    item.Cfop,
                    ref item.numeroItemSat,
                    (item.TipoDoCalculo == NtClass.Code.Util.TipoCalculo.Peso_kg) ?
                        "T" : "A"))
                    return SatError("oSat.AdicionarItem");

                // A CEST is sent only if something remains after removing the dots. For example,
                // "28.038.00" qualifies and is sent as typed, while "." alone is skipped.
                if (item.Cest != null && !string.IsNullOrWhiteSpace(item.Cest.Replace(".", "")))
                {
                    if (!oSat.AdicionarCestItem(item.numeroItemSat, item.Cest))
                    {
                        return SatError("oSat.AdicionarCestItem");
                    }
                }

                if (item.ItemCadastro != null && !string.IsNullOrWhiteSpace(item.ItemCadastro.Mercadoria.Cod_ANP_SIMP))
                {
                    if (!oSat.AdicionarCodigoAnpItem(item.numeroItemSat, item.ItemCadastro.Mercadoria.Cod_ANP_SIMP))
                    {
                        return SatError("oSat.AdicionarCodigoAnpItem");
                    }
                }

                if (item.ICMS != null)
                {
                    // CST 101 is rewritten to 102 on the sale item itself, so the change persists
                    // in oVenda after this call.
                    if (item.ICMS.CST == "101") item.ICMS.CST = "102";
                    if (!oSat.DefinirIcms(item.numeroItemSat, item.ICMS.Origem, item.ICMS.CST, (double)item.ICMS.Aliquota, 0))
                        return SatError("oSat.DefinirIcms");
                }

                if (item.ISS != null)
                {
                    // The incentive flag is sent as 1 for true and 2 for false. SalvarSQL reverses
                    // this by treating 2 as false and any other value as true.
                    if (!oSat.DefinirIssQn(item.numeroItemSat,
                                             0,
                                             0,
                                             (double)item.ISS.Aliquota,
                                             0,
                                             oVenda.estabelecimento.CodigoMunicipio,
                                             item.ItemCadastro.Mercadoria.Cod_Servico,
                                             item.ItemCadastro.Mercadoria.Cod_Servico_Municipio,
                                             item.ItemCadastro.Mercadoria.NatOp_ISSQN,
                                             item.ItemCadastro.Mercadoria.IncentivoFiscal_ISSQN ? 1 : 2))
                        return SatError("oSat.DefinirIssQn");
                }

                // The estimate for this item must be added before DefinirValorMedioImpostos reads
                // ValorGeralUltimoItem.
                deOlhoNoImposto.AdicionarItem(item.Dados_DeOlhoNoImposto, item.subTotal, item.ItemCadastro.Mercadoria.origem);
                if (!oSat.DefinirValorMedioImpostos(item.numeroItemSat, (double)deOlhoNoImposto.ValorGeralUltimoItem))
                    return SatError("oSat.DefinirValorMedioImpostos");

                // PIS and COFINS rates are held as percentages and sent as fractions, so 1.65
                // becomes 0.0165 and 7.6 becomes 0.076.
                if (!oSat.DefinirPis(item.numeroItemSat, item.PIS.CST, (double)(decimal?)item.PIS.BaseCalculo, (double)(decimal?)item.PIS.Aliquota / 100, null, null, 0))
                    return SatError("oSat.DefinirPis");

                if (!oSat.DefinirCofins(item.numeroItemSat, item.COFINS.CST, (double)(decimal?)item.COFINS.BaseCalculo, (double)(decimal?)item.COFINS.Aliquota / 100, null, null, 0))
                    return SatError("oSat.DefinirCofins");
            }


            // Subtotal discount and surcharge are sent only when they are non-zero.
            if (oVenda.Desconto != 0 && !oSat.AplicarDescontoSubtotal((double)oVenda.Desconto))
                return SatError("oSat.AplicarDescontoSubtotal");
            if (oVenda.Acrescimo != 0 && !oSat.AplicarAcrescimoSubtotal((double)oVenda.Acrescimo))
                return SatError("oSat.AplicarAcrescimoSubtotal");


            //Busca os dados do pagamento
            foreach (var ipgto in oVenda.ListaPagamentos)
            {
                // Negative contra-vale entries are not sent as device payments.
                if (ipgto.ContraVale && ipgto.ValorPago < 0) continue;

                // The administrator code is padded to three digits and the payment type to two.
                // For example, CodAdmCDC 5 becomes "005" and payment type 3 becomes "03".
                string codAdmGT = ipgto.CodAdmCDC.ToString("000") ?? "";
                if (!oSat.RegistrarPagamento(((int)ipgto.TipoPagamento).ToString().PadLeft(2, '0'), (double)ipgto.ValorPago, codAdmGT))
                    return SatError("oSat.RegistrarPagamento");
            }

            if (!oSat.SetValorMedioTributos((double)deOlhoNoImposto.ValorGeral))
                return SatError("oSat.SetValorMedioTributos");


            // The promotional text is built from the sale's message together with the accumulated
            // tax estimate.
            if (!oSat.SetMensagemPromocional(this.oVenda.mensagemPromocional.ToString(deOlhoNoImposto)))
                return SatError("oSat.SetMensagemPromocional");


            var numeroSessao = 0;

            // A new session number is taken for the submission itself. It is the number a later
            // recovery query must refer to.
            if (!oSat.GerarNumeroSessao(ref numeroSessao)) return SatError("oSat.GerarNumeroSessao");

            if (Program.LogAtivado) NtClass.Login.Log("Enviando venda ao sat numero de sessao: " + numeroSessao.ToString("000000"), "ntSat.FinalizarVenda");
            // The device XML is returned by ref into xmlCfe, which was cleared at the start of
            // this method.
            if (!oSat.FinalizarVenda(numeroSessao, ref xmlCfe))
            {
                if (Program.LogAtivado) NtClass.Login.Log("Retorno venda do sat numero de sessao: " + numeroSessao.ToString("000000"), "ntSat.FinalizarVenda");

                // An invalid reply or a timeout does not show whether the device registered the
                // coupon. SatErroLeituraRetorno queries the original session to recover the
                // result. A recovered SatRetornoVendaCancelamento supplies xmlCfe; any other
                // recovered result leaves xmlCfe as FinalizarVenda left it, and the method still
                // reaches the success path. If the user gives up on retrying, the method returns
                // false.
                if (oSat.RetornoInvalido || oSat.ErroTimout)
                {
                    NtClass.Login.Log($"O aparelho SAT retornou uma mensagem inválida para o numero de sessão: '{numeroSessao:000000}'", "ntSat.FinalizarVenda");
                    SatRetornoBase retornoConsultaSessao;
                    if (SatErroLeituraRetorno(numeroSessao, oSat.ErroTimout, out retornoConsultaSessao))
                    {
                        if (retornoConsultaSessao is SatRetornoVendaCancelamento)
                        {
                            this.xmlCfe = ((SatRetornoVendaCancelamento)retornoConsultaSessao).XmlCfe;
                        }
                    }
                    else
                        return false;
                }
                else
                    return SatError("oSat.FinalizarVenda");
            }

            AlertaSat();
            return true;
        }


        /// <summary>
        /// Cancels a sale on the device from its original XML, marks oVenda as cancelled, records
        /// the cancellation in the database and prints the cancellation extract when a printer is
        /// set. A loaded oVenda is required.
        /// </summary>
        public bool CancelarVendaXML(string xmlCancelado)
        {
            if (!oSat.IniciarVenda()) return SatError("oSat.IniciarVenda"); ;
            if (!DefinirDadosCFG()) return false;
            int numeroSessao = 0;
            if (!oSat.GerarNumeroSessao(ref numeroSessao)) return SatError("oSat.GerarNumeroSessao");

            var xmlCancelamento = " ";
            // The device returns the cancellation XML by ref into xmlCancelamento.
            if (!oSat.CancelarVenda(numeroSessao, xmlCancelado, ref xmlCancelamento)) return SatError("oSat.CancelarVenda");

            var CancelarSAT = new VoCFe();
            // The original sale is parsed so its serial number, document number and signed key can
            // locate the stored order.
            oSat.CarregarVendaDoXml(xmlCancelado, out CancelarSAT);

            var canc = new VoCFeCancelamento();
            // The cancellation XML is parsed so its issue date can be copied to oVenda.
            oSat.CarregarCancelamentoDoXml(xmlCancelamento, out canc);

            oVenda.Cancelado = true;
            oVenda.XmlCancelamento = xmlCancelamento;
            oVenda.DataHoraEmissaoCancelamento = canc.DadosVendaCancelamento.IdentificacaoCancelamento.DataEmissao;
            DateTime dtsat = canc.DadosVendaCancelamento.IdentificacaoCancelamento.DataEmissao;
            string hSat = canc.DadosVendaCancelamento.IdentificacaoCancelamento.HoraEmissao;

            // The database update runs through daoUtil.TrataErroSQL.
            daoUtil.TrataErroSQL<bool>(() => SalvarSqlCancelamentoSat(xmlCancelamento, CancelarSAT));

            if (oSat.ImpressoraNaoFiscal != null)
                if (!oSat.ImprimirExtratoCancelamento(xmlCancelado, xmlCancelamento))
                { }

            AlertaSat();
            return true;
        }

        /// <summary>
        /// This overload always throws. Callers must use the overload that takes the XML string.
        /// </summary>
        public bool CancelarVendaXML(int idVenda, string justificativa)
        {
            throw new Exception("Utilizar método CancelarVendaXML com parametro string");
        }


        /// <summary>
        /// Marks the stored order matching the sale as cancelled. The order is looked up by signed
        /// key first, then by device serial plus coupon number. If no order is found, or it is
        /// already cancelled, nothing is written and the method still returns true, so repeated
        /// calls are harmless.
        /// </summary>
        private bool SalvarSqlCancelamentoSat(string xmlCancelamento, VoCFe CancelarSAT)
        {
            using (var context = new Entities(JetLojaSQL.StringConnection()))
            {
                string lNUM_CFE = CancelarSAT.DadosVenda.IdentificacaoDocumento.NumeroDocumento.ToString();
                string lNR_SAT = CancelarSAT.DadosVenda.IdentificacaoDocumento.NumeroSerieEquipamento.ToString();
                // Also sets the instance identifier. For example, serial 900001 with coupon 123
                // gives "SAT_900001_123".
                identificador = "SAT_" + lNR_SAT + "_" + lNUM_CFE;

                var lChaveSat = CancelarSAT.DadosVenda.IdentificadorTagAssinada.Trim();

                SAT_Pedido pedido = null;
                //Procurar o Pedido pela chave SAT
                pedido = context.SAT_Pedido.Where(c => c.CHV_SAT == lChaveSat).FirstOrDefault();
                if (pedido == null)
                    pedido = context.SAT_Pedido.Where(c => c.NR_SAT == lNR_SAT && c.NUM_CFE == lNUM_CFE).FirstOrDefault();
                if (pedido != null)
                {
                    if (pedido.COD_SIT == (byte)COD_SIT.DocumentoCancelado) return true;
                    // The cancellation XML is prepended, so SAT_XML then holds the CFeCanc section
                    // before the original CFe. SalvarXMLSQL later extracts "<CFe>" from this same
                    // field.
                    pedido.SAT_XML = xmlCancelamento + pedido.SAT_XML;
                    pedido.COD_SIT = (byte)COD_SIT.DocumentoCancelado;

                    // A justification is copied only when a sale is loaded and it is not blank.
                    if (oVenda != null && !string.IsNullOrWhiteSpace(oVenda.JustificativaCancelamento))
                        pedido.Justificativa = oVenda.JustificativaCancelamento;
                    // The cancellation is saved before the linked exchange is adjusted, so it
                    // stays committed even if the exchange step fails.
                    context.SaveChanges();
                    // A null or zero id_troca means no exchange is linked to this order.
                    if ((pedido.id_troca ?? 0) != 0)
                    {
                        var troca = context.Acertos.Where(t => t.id_Acertos == pedido.id_troca).FirstOrDefault();
                        if (troca != null)
                        {
                            // The exchange items are loaded explicitly so each quantity can be set
                            // to zero, which voids the exchange without deleting its rows.
                            troca.AcertoItem = context.AcertoItem.Where(i => i.id_Acertos == troca.id_Acertos).ToList();
                            foreach (var item in troca.AcertoItem)
                            {
                                item.qtd = 0;
                            }
                            // A note with the PC date and time in dd/MM/yyyy HH:mm:ss format is
                            // appended to the exchange's observations.
                            troca.Obs += "\nCupom Cancelado em " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                            context.SaveChanges();
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Parses xmlCfe and writes the sale as a SAT_Pedido with items, customer, payments and,
        /// where it applies, an exchange record. Everything is committed in a single SaveChanges.
        /// It needs a loaded oVenda and a non-empty xmlCfe. On any exception it logs, adds a
        /// message to oSat.MensagensErro and rethrows.
        /// </summary>
        public bool SalvarSQL()
        {
            try
            {
                using (var context = new Entities(JetLojaSQL.StringConnection()))
                {
                    // Invariant culture stays in effect for the whole save. The finally block
                    // restores pt-BR even on an early return or an exception.
                    Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

                    VoCFe xmlSat;

                    //Daqui para frente é transferir o xml para o sql.
                    oSat.CarregarVendaDoXml(xmlCfe, out xmlSat);

                    //Selecionar os dados brutos da do xml
                    var serieSat = xmlSat.DadosVenda.IdentificacaoDocumento.NumeroSerieEquipamento;
                    var codigoCF = xmlSat.DadosVenda.IdentificacaoDocumento.NumeroDocumento.ToString();
                    var dataEmissao = xmlSat.DadosVenda.IdentificacaoDocumento.DataEmissao;

                    // Identificar se o pedido ou a saida já foram salvas no banco para evitar duplicidade!
                    var pedidoSql = context.SAT_Pedido
                        .Where(p => p.NR_SAT == serieSat && p.NUM_CFE == codigoCF && p.DT_DOC == dataEmissao)
                        .FirstOrDefault();
                    // An order with the same device serial, coupon number and issue date is
                    // treated as already saved. The method returns true without writing anything
                    // and without updating Id_VendaSQL.
                    if (pedidoSql != null) return true;

                    //Adicionar dados do cabecalho
                    pedidoSql = new SAT_Pedido();
                    context.SAT_Pedido.Add(pedidoSql);

                    //Preencher dados brutos do pedido
                    pedidoSql.SAT_XML = xmlCfe;
                    // The sale receives the XML that was actually stored.
                    oVenda.Xml = xmlCfe;
                    pedidoSql.CHV_SAT = xmlSat.DadosVenda.IdentificadorTagAssinada;
                    pedidoSql.COD_SIT = (byte)COD_SIT.DocumentoRegular;
                    pedidoSql.NUM_CFE = xmlSat.DadosVenda.IdentificacaoDocumento.NumeroDocumento.ToString();
                    pedidoSql.DT_DOC = xmlSat.DadosVenda.IdentificacaoDocumento.DataEmissao;
                    pedidoSql.NR_SAT = xmlSat.DadosVenda.IdentificacaoDocumento.NumeroSerieEquipamento;
                    pedidoSql.Total_Liquido = (decimal)xmlSat.DadosVenda.Totais.ValorTotal;
                    pedidoSql.Operator = boVenda.Login.Operador;
                    pedidoSql.id_turno = boVenda.Login.Turno;
                    pedidoSql.DtRef = boVenda.Login.DtRef_Movimento();
                    // Built before the exchange record below, which copies it into Obs.
                    identificador = "SAT_" + pedidoSql.NR_SAT + "_" + pedidoSql.NUM_CFE;
                    try
                    {
                        // Any failure while reading the optional surcharge through the nested
                        // accesses, including an absent value, is stored as 0. The discount below
                        // works the same way.
                        pedidoSql.VL_ACRES = (decimal)xmlSat.DadosVenda.Totais.ValorDescontoAcrescimoSubtotal.ValorAcrescimo.Value;
                    }
                    catch
                    {
                        pedidoSql.VL_ACRES = 0;
                    }
                    try
                    {
                        pedidoSql.VL_DESC = (decimal)xmlSat.DadosVenda.Totais.ValorDescontoAcrescimoSubtotal.ValorDesconto.Value;
                    }
                    catch
                    {
                        pedidoSql.VL_DESC = 0;
                    }

                    // Preencher Itens brutos do pedido

                    foreach (var item in xmlSat.DadosVenda.Itens)
                    {
                        string codigo;
                        // The EAN is preferred as the lookup code, with the product code as
                        // fallback. Both are trimmed and compared with the trimmed codbar in
                        // M_Item.
                        if (!string.IsNullOrWhiteSpace(item.Produto.Ean))
                            codigo = item.Produto.Ean.Trim();
                        else
                            codigo = item.Produto.Codigo.Trim();
                        SAT_Item itemSQL = new SAT_Item();
                        itemSQL.M_Item = context.M_Item.Include("Mercadoria").Where(i => i.codbar.Trim() == codigo).FirstOrDefault();
                        // An unknown code is registered before use. An item without an ICMS group
                        // is treated as a service ("S") with the ISS rate and the municipal
                        // service code in the NCM slot. Otherwise it is merchandise ("M") with its
                        // NCM, and it gets a rate only when the ICMS00 group is present. The new
                        // row is then read back.
                        if (itemSQL.M_Item == null)
                        {
                            string fiscal;
                            decimal? aliquota = null;
                            string aliqCst = "";
                            string ncm = "";
                            if (item.Imposto.ImpostoIcms == null)
                            {
                                fiscal = "S";
                                aliquota = (decimal)item.Imposto.Issqn.AliquotaPercentual;
                                ncm = item.Imposto.Issqn.CodigoServicoMunicipio;
                            }
                            else
                            {
                                fiscal = "M";
                                if (item.Imposto.ImpostoIcms.Icms00 != null)
                                    aliquota = (decimal)item.Imposto.ImpostoIcms.Icms00.Aliquota;
                                ncm = item.Produto.Ncm;
                            }

                            daoMercadorias.CadastrarNovaMercadoria(codigo, item.Produto.Descricao, (decimal)item.Produto.PrecoUnitario, fiscal, item.Produto.UnidadeComercial, aliquota, aliqCst, ncm);
                            itemSQL.M_Item = context.M_Item.Include("Mercadoria").Where(i => i.codbar.Trim() == codigo).FirstOrDefault();
                        }

                        itemSQL.codbar = itemSQL.M_Item.codbar;
                        itemSQL.Descricao = item.Produto.Descricao;
                        itemSQL.seq_item = item.NumeroItem;
                        itemSQL.quantidade = (decimal)item.Produto.Quantidade;
                        itemSQL.sigla_unid = item.Produto.UnidadeComercial;
                        itemSQL.Cancelado = item.Cancelado;
                        itemSQL.CFOP = item.Produto.Cfop;
                        itemSQL.Acrescimo = item.Produto.Acrescimo.HasValue ? (decimal)item.Produto.Acrescimo.Value : 0;
                        itemSQL.Desconto = item.Produto.Desconto.HasValue ? (decimal)item.Produto.Desconto.Value : 0;
                        itemSQL.AcrescimoRateio = (decimal)item.Produto.RateioAcrescimo;
                        itemSQL.DescontoRateio = (decimal)item.Produto.RateioDesconto;

                        itemSQL.SubTotal = (decimal)item.Produto.ValorLiquidoItem;
                        itemSQL.ValorUnitario = (decimal)item.Produto.PrecoUnitario;

                        // The CST is stored as the origin followed by the CST text. For example,
                        // origin 0 with ICMS00 CST "00" is stored as "000". Only the four groups
                        // tested here are recognised; any other group leaves the ICMS fields
                        // unset.
                        if (item.Imposto.ImpostoIcms != null)
                        {
                            if (item.Imposto.ImpostoIcms.Icms00 != null)
                            {
                                itemSQL.ICMS_Aliq = (decimal)item.Imposto.ImpostoIcms.Icms00.Aliquota;
                                itemSQL.ICMS_CST = item.Imposto.ImpostoIcms.Icms00.Origem.ToString() + item.Imposto.ImpostoIcms.Icms00.Cst;
                            }
                            else if (item.Imposto.ImpostoIcms.Icms40 != null)
                            {
                                itemSQL.ICMS_Aliq = 0;
                                itemSQL.ICMS_CST = item.Imposto.ImpostoIcms.Icms40.Origem.ToString() + item.Imposto.ImpostoIcms.Icms40.Cst;
                            }
                            else if (item.Imposto.ImpostoIcms.IcmsSn102 != null)
                            {
                                itemSQL.ICMS_Aliq = 0;
                                itemSQL.ICMS_CST = item.Imposto.ImpostoIcms.IcmsSn102.Origem.ToString() + item.Imposto.ImpostoIcms.IcmsSn102.CodigoSituacaoOperacaoSn;
                            }
                            else if (item.Imposto.ImpostoIcms.IcmsSn900 != null)
                            {
                                itemSQL.ICMS_Aliq = (decimal)item.Imposto.ImpostoIcms.IcmsSn900.Aliquota;
                                itemSQL.ICMS_CST = item.Imposto.ImpostoIcms.IcmsSn900.Origem.ToString() + item.Imposto.ImpostoIcms.IcmsSn900.CodigoSituacaoOperacaoSn;
                            }
                        }

                        if (item.Imposto.Issqn != null)
                        {
                            itemSQL.ISS_Aliq = (decimal)item.Imposto.Issqn.AliquotaPercentual;
                            itemSQL.ISS_BaseCalculo = (decimal)item.Imposto.Issqn.ValorBaseCalculo;
                            itemSQL.ISS_CodigoListaServico = item.Imposto.Issqn.CodigoListaServico;
                            itemSQL.ISS_CodigoServicoMun = item.Imposto.Issqn.CodigoServicoMunicipio;
                            itemSQL.ISS_Deducao = (decimal)item.Imposto.Issqn.ValorDeducoesIssqn;
                            // Reverses the mapping used in FinalizarVenda: the value 2 means no
                            // incentive, and any other value counts as incentive.
                            itemSQL.ISS_IncentivoFiscal = (int)item.Imposto.Issqn.IncentivoFiscal == 2 ? false : true;
                            itemSQL.ISS_NaturezaOperacao = (int)item.Imposto.Issqn.NaturezaOperacao;
                            itemSQL.ISS_Valor = (decimal)item.Imposto.Issqn.ValorIssQn;
                        }


                        // Exactly one PIS group is expected, and they are tested in this order.
                        // For the quantity-based group, the amount in reais goes into PIS_Aliq.
                        // The COFINS block below follows the same pattern.
                        if (item.Imposto.ImpostoPis.PisAqliq != null)
                        {
                            itemSQL.PIS_Aliq = (decimal)item.Imposto.ImpostoPis.PisAqliq.AliquotaPercentual;
                            itemSQL.PIS_CST = item.Imposto.ImpostoPis.PisAqliq.Cst; ;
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


                        pedidoSql.SAT_Item.Add(itemSQL);

                        // Device item numbers are matched with the numeroItemSat values that
                        // FinalizarVenda received. When there is no match, for example XML
                        // imported with an unrelated oVenda, the price decimals come from the
                        // merchandise and the quantity decimals default to 3.
                        var itemVenda = oVenda.ListaItens.Where(i => i.numeroItemSat == itemSQL.seq_item).FirstOrDefault();
                        if (itemVenda != null)
                        {
                            if (itemVenda.Vendedor != null) itemSQL.cod_vendedor = itemVenda.Vendedor.Id_Funcionario;
                            itemSQL.decimal_qtd = itemVenda.ItemCadastro.Mercadoria.Unidade.q_decimal;
                            itemSQL.decimal_unit = itemVenda.ItemCadastro.Mercadoria.p_decimal;
                            itemSQL.Obs = itemVenda.Obs;
                            itemSQL.Kit = itemVenda.Kit;


                            // The registered merchandise takes the sale's NCM when it differs.
                            // NCM_EX is updated only together with a changed NCM. These edits are
                            // tracked and saved with the order.
                            if (!string.IsNullOrEmpty(itemVenda.Ncm))
                                if (itemSQL.M_Item.Mercadoria.clas_fisc != itemVenda.Ncm)
                                {
                                    itemSQL.M_Item.Mercadoria.clas_fisc = itemVenda.Ncm;
                                    if (itemSQL.M_Item.Mercadoria.clas_fisc_ex != itemVenda.Ncm_Ex)
                                    {
                                        itemSQL.M_Item.Mercadoria.clas_fisc_ex = itemVenda.Ncm_Ex;
                                    }
                                }

                            // The CEST is compared and stored without dots, so "28.038.00" is
                            // saved as "2803800".
                            if (!string.IsNullOrEmpty(itemVenda.Cest?.Replace(".", "")))
                                if (itemSQL.M_Item.Mercadoria.cest != itemVenda.Cest.Replace(".", ""))
                                {
                                    itemSQL.M_Item.Mercadoria.cest = itemVenda.Cest.Replace(".", "");
                                }
                        }
                        else
                        {
                            itemSQL.decimal_unit = itemSQL.M_Item.Mercadoria.p_decimal;
                            itemSQL.decimal_qtd = 3;
                        }
                    }
                    // Kit and cancelled lines continue the numbering after the highest device item
                    // number. For example, device items 1 to 3, two kit lines and one cancelled
                    // line give 4, 5 and 6. With an empty item list the count starts from 1, so
                    // the first extra line gets 2.
                    var seq = 0 + 1;
                    if (oVenda.ListaItens.Count > 0)
                        seq = oVenda.ListaItens.OrderBy(i => i.numeroItemSat).Last().numeroItemSat;
                    var listaKit = oVenda.ListaItens.Where(i => i.Kit > 0).ToList();
                    foreach (var item in listaKit)
                    {
                        seq = Salvar_Sql_InsertItem(context, pedidoSql, seq, item);
                    }

                    // LOOP para pegar os itens cancelados da venda, para gerar histórico
                    foreach (var item in this.oVenda.ListaItensCancelados)
                    {
                        seq = Salvar_Sql_InsertItem(context, pedidoSql, seq, item, itemCancelado: true);
                    }


                    // Conferir informações do cliente e gravar as informações no SQL Server
                    if (oVenda != null && oVenda.oDadosCliente != null &&
                       (!string.IsNullOrWhiteSpace(oVenda.oDadosCliente.CpfCnpj) || !string.IsNullOrWhiteSpace(oVenda.oDadosCliente.Codigo)))
                    {
                        var cliente = new SAT_Cliente();
                        pedidoSql.SAT_Cliente = cliente;

                        int idCliente;
                        if (int.TryParse(oVenda.oDadosCliente.Codigo, out idCliente))
                            cliente.id_cliente = idCliente;
                        cliente.cpf_cnpj = ChrTran(oVenda.oDadosCliente.CpfCnpj, "/\\.,- ");
                        cliente.nome_razao = (oVenda.oDadosCliente.Nome ?? "").PadRight(40, ' ').Substring(0, 40).Trim();
                        cliente.Endereco = (oVenda.oDadosCliente.Endereco ?? "").PadRight(40, ' ').Substring(0, 40).Trim();
                        if (oVenda.oDadosCliente.email != null)
                            cliente.email = oVenda.oDadosCliente.email.Length > 50 ? oVenda.oDadosCliente.email.Substring(0, 50) : oVenda.oDadosCliente.email;
                    }
                    else if (xmlSat.DadosVenda.Consumidor != null)
                    {
                        // A consumer from the XML is stored only when it has a CPF, a CNPJ or a
                        // name. The CPF is preferred over the CNPJ, and a name longer than 40
                        // characters is cut.
                        if ((xmlSat.DadosVenda.Consumidor.Cpf.Trim() + xmlSat.DadosVenda.Consumidor.Cnpj.Trim() != "") || ((xmlSat.DadosVenda.Consumidor.Nome != null) && (xmlSat.DadosVenda.Consumidor.Nome != "")))
                        {
                            var cliente = new SAT_Cliente();
                            pedidoSql.SAT_Cliente = cliente;
                            cliente.cpf_cnpj = (string.IsNullOrWhiteSpace(xmlSat.DadosVenda.Consumidor.Cpf)) ? xmlSat.DadosVenda.Consumidor.Cnpj : xmlSat.DadosVenda.Consumidor.Cpf;
                            cliente.nome_razao = !string.IsNullOrWhiteSpace(xmlSat.DadosVenda.Consumidor.Nome) ?
                                                    (xmlSat.DadosVenda.Consumidor.Nome.Length > 40 ? xmlSat.DadosVenda.Consumidor.Nome.Substring(0, 40) : xmlSat.DadosVenda.Consumidor.Nome.Trim()) : null;
                        }
                    }


                    //Salvar Pagamentos
                    List<boVenda.ItemPagamento> listaNotasPgto = null;
                    // When the sale has no payments, as with imported XML, they are rebuilt from
                    // the XML. The FormasPgto lookup matches the payment type, plus the card
                    // administrator when that code is non-zero. A payment with no match is built
                    // as ItemPagamento(1).
                    if (oVenda.ListaPagamentos.Count == 0)
                    {
                        listaNotasPgto = new List<boVenda.ItemPagamento>();
                        foreach (var pgtoXML in xmlSat.DadosVenda.Pagamentos.MeiosPagamento)
                        {
                            boVenda.ItemPagamento itemPgtoXML = null;
                            FormasPgto forma = null;
                            if (pgtoXML.CodigoCredenciadoraCartaoCreditoDebito == 0)
                                forma = context.FormasPgto.Where(f => f.TipoFormaPagamento == pgtoXML.CodigoMeioPagamento).FirstOrDefault();
                            else
                                forma = context.FormasPgto.Where(f => f.TipoFormaPagamento == pgtoXML.CodigoMeioPagamento
                                    && f.CodAdmCDC == pgtoXML.CodigoCredenciadoraCartaoCreditoDebito).FirstOrDefault();
                            if (forma == null)
                                itemPgtoXML = new boVenda.ItemPagamento(1);
                            else
                                itemPgtoXML = new boVenda.ItemPagamento(forma.CodForma);
                            itemPgtoXML.ValorPago = (decimal)pgtoXML.Valor;
                            listaNotasPgto.Add(itemPgtoXML);
                        }
                    }
                    else
                    {
                        listaNotasPgto = this.oVenda.ListaPagamentos.ToList();
                    }


                    // Becomes true when any payment is flagged as an exchange. It is required,
                    // together with exchange items, to create the Acertos record.
                    bool troca = false;
                    foreach (var item in listaNotasPgto)
                    {
                        SAT_Pag pagtoSql = new SAT_Pag();
                        pedidoSql.SAT_Pag.Add(pagtoSql);
                        // Payment codes are padded to two digits and administrator codes to three,
                        // for example 3 becomes "03" and 7 becomes "007".
                        pagtoSql.CodForma = item.CodigoMeioPagamento.ToString().PadLeft(2, '0');
                        pagtoSql.Valor = item.ValorPago;
                        pagtoSql.CadastrarCheque = (item.CadastrarCheque);
                        pagtoSql.ConsultarCheque = (item.ConsultarCheque);
                        pagtoSql.ContraVale = (item.ContraVale);
                        pagtoSql.Divida = (item.Divida);
                        pagtoSql.ID_Administradora = item.CodAdmCDC.ToString("000");
                        if (item.transacaoTef != null)
                            pagtoSql.TEF = item.transacaoTef.Id_Gerenciador;
                        else
                            pagtoSql.TEF = 0;

                        pagtoSql.BandeiraCartao = item.BandeiraCartao;
                        pagtoSql.CodAdmCDC = (item.CodAdmCDC);
                        pagtoSql.TipoFormaPagamento = (int)item.TipoPagamento;
                        pagtoSql.Troca = item.Troca;
                        if (item.Troca) troca = true;
                        // An observation from the order payment is kept only when it is not empty,
                        // and is cut to 50 characters.
                        if (item.PagamentoOrc != null)
                            if (!string.IsNullOrEmpty(item.PagamentoOrc.Obs))
                            {
                                pagtoSql.obs = item.PagamentoOrc.Obs;
                                if (pagtoSql.obs.Length > 50)
                                    pagtoSql.obs = pagtoSql.obs.Substring(0, 50);
                            }
                    }
                    // Change is stored as an extra negative payment. For example, change of 5.50
                    // becomes -5.50. Its code is "01" unless a FormasPgto whose description starts
                    // with "DINH", in any letter case, exists; then that form's code is used with
                    // two digits.
                    if (!(xmlSat.DadosVenda.Pagamentos.Troco == 0))
                    {
                        SAT_Pag pagtoSql = new SAT_Pag();
                        pedidoSql.SAT_Pag.Add(pagtoSql);
                        pagtoSql.CodForma = "01";
                        pagtoSql.Valor = -(decimal)xmlSat.DadosVenda.Pagamentos.Troco;
                        var forma = context.FormasPgto.Where(f => f.DescForma.ToUpper().StartsWith("DINH")).FirstOrDefault();
                        if (forma != null)
                            pagtoSql.CodForma = forma.CodForma.ToString("00");
                    }

                    // An exchange record is created only when the sale has exchange items and at
                    // least one payment is flagged as an exchange. It is linked to this order and
                    // noted with the identifier built above.
                    if (oVenda.ListaTrocas.Count > 0 && troca)
                    {
                        Acertos acerto = new Acertos();
                        context.Acertos.Add(acerto);
                        acerto.SAT_Pedido.Add(pedidoSql);
                        acerto.Data = DateTime.Now;
                        acerto.dtModify = DateTime.Now;
                        if (oVenda.oDadosCliente != null && !string.IsNullOrWhiteSpace(oVenda.oDadosCliente.CpfCnpj))
                            acerto.Cpf_Cnpj = ChrTran(oVenda.oDadosCliente.CpfCnpj, "/\\.,- ");
                        acerto.Operator = boVenda.Login.Operador;
                        acerto.Tipo = "Troca SAT";
                        acerto.Obs = this.identificador;
                        foreach (var item in oVenda.ListaTrocas)
                        {
                            AcertoItem items = new AcertoItem();
                            acerto.AcertoItem.Add(items);
                            items.codbar = item.Codbar;
                            items.qtd = item.Qtd;
                            items.ValorUnitario = item.ValorUnitario;
                            items.Cod_Vendedor = item.Cod_Vendedor;
                        }
                    }

                    // A single SaveChanges inserts the order, items, customer, payments and
                    // exchange, and stores the merchandise edits, so none of it is committed
                    // unless all of it is.
                    context.SaveChanges();
                    Id_VendaSQL = pedidoSql.id_SAT;
                }
                Thread.CurrentThread.CurrentCulture = Program.CultureInfoPtBr;

                return true;
            }
            catch (Exception ex)
            {
                var erroMsg = $"SQL ERROR. Venda '{IdentificadorVenda()}'. Erro '{ex.ToString()}'";
                NtClass.Login.Log(erroMsg, "ntSat.SalvarSQL");

                var erro = $"Erro ao salvar os dados da venda: {IdentificadorVenda()}. Entre em contato com o suporte";
                // The message is queued for the next SatError or Imprimir to show or log. The list
                // is created first if it is null.
                if (oSat.MensagensErro == null) oSat.MensagensErro = new List<string>();
                oSat.MensagensErro.Add(erro);
                throw ex;
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = Program.CultureInfoPtBr;
            }
        }
        /// <summary>
        /// Adds a kit or cancelled sale line to the order, built from the sale item rather than
        /// from the device XML. It increments seq before use and returns the number it assigned, so
        /// consecutive calls number 4, 5, 6 and so on. CFOP is stored as four spaces.
        /// </summary>
        private int Salvar_Sql_InsertItem(Entities context, SAT_Pedido pedVend, int seq, boVenda.ItemVenda item, bool itemCancelado = false)
        {
            seq++;
            SAT_Item itemSQL = new SAT_Item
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
            if (item.Vendedor != null) itemSQL.cod_vendedor = item.Vendedor.Id_Funcionario;
            // The database code is trimmed, but the sale code is compared as is.
            itemSQL.M_Item = context.M_Item.Include("Mercadoria").Where(i => i.codbar.Trim() == item.Codbar).FirstOrDefault();
            // Unknown codes are registered first. Lines with ICMS become merchandise with NCM and
            // NCM_EX joined; lines with ISS become a service with their service code; lines with
            // neither default to merchandise with no rate.
            if (itemSQL.M_Item == null)
            {
                string fiscal = "M";
                decimal? aliquota = null;
                string aliqcst = "";
                string ncm = "";

                if (item.ICMS != null)
                {
                    fiscal = "M";
                    aliquota = item.ICMS.Aliquota;
                    ncm = item.Ncm + item.Ncm_Ex;
                }
                else if (item.ISS != null)
                {
                    fiscal = "S";
                    aliquota = item.ISS.Aliquota;
                    ncm = item.CodServico;
                }

                daoMercadorias.CadastrarNovaMercadoria(item.Codbar, item.Descricao, item.ValorUnitario, fiscal, itemSQL.sigla_unid, aliquota, aliqcst, ncm);
                itemSQL.M_Item = context.M_Item.Include("Mercadoria").Where(i => i.codbar.Trim() == item.Codbar).FirstOrDefault();
            }
            else
            {
                // For merchandise that is already registered, NCM and CEST are synced from the
                // sale line the same way SalvarSQL syncs device items.
                if (itemSQL.M_Item.Mercadoria != null)
                {
                    if (!string.IsNullOrEmpty(item.Ncm))
                        if (itemSQL.M_Item.Mercadoria.clas_fisc != item.Ncm)
                        {
                            itemSQL.M_Item.Mercadoria.clas_fisc = item.Ncm;
                            if (itemSQL.M_Item.Mercadoria.clas_fisc_ex != item.Ncm_Ex)
                            {
                                itemSQL.M_Item.Mercadoria.clas_fisc_ex = item.Ncm_Ex;
                            }
                        }
                    if (!string.IsNullOrEmpty(item.Cest?.Replace(".", "")))
                        if (itemSQL.M_Item.Mercadoria.cest != item.Cest.Replace(".", ""))
                        {
                            itemSQL.M_Item.Mercadoria.cest = item.Cest.Replace(".", "");
                        }
                }
            }
            if (itemSQL.M_Item != null && itemSQL.M_Item.Mercadoria != null && (itemSQL.M_Item.Mercadoria.id_aliq ?? 0) == 0)
            {
                var aliq = context.Aliquota.Where(a => a.id_aliq == itemSQL.M_Item.Mercadoria.id_aliq).FirstOrDefault();
                if (aliq != null)
                {
                    itemSQL.ICMS_Aliq = aliq.Valor;
                    itemSQL.ICMS_CST = aliq.cst;
                }
            }
            return seq;
        }
        /// <summary>
        /// Imports a stored XML: a sale XML is saved through SalvarSQL, and a cancellation XML is
        /// applied to its stored order. It returns false when the XML is neither kind, has no
        /// chCanc key, matches no order, or the order holds no CFe section. A loaded oVenda is
        /// still required for the sale path.
        /// </summary>
        public bool SalvarXMLSQL(string xml)
        {
            if (!oSat.IniciarVenda()) return SatError("oSat.IniciarVenda"); ;
            if (!DefinirDadosCFG()) return false;


            if (xml.Contains("<CFe>"))
            {
                xmlCfe = xml;
                // xmlCfe is replaced first because SalvarSQL reads only that field.
                return daoUtil.TrataErroSQL<bool>(() => SalvarSQL());
            }

            if (xml.Contains("<CFeCanc>"))
            {
                string xmlRetSat = "";
                // The chCanc attribute of infCFe holds the signed key of the cancelled sale.
                // Spaces are removed first so a value written as chCanc = "..." is still found.
                string strCFe = StrExtract(xml, "<infCFe", ">", 1, true, true);
                string chaveCupomVenda = StrExtract(strCFe.Replace(" ", ""), "chCanc=\"", "\"", 1, false, false);
                if (string.IsNullOrWhiteSpace(chaveCupomVenda)) return false;
                using (Entities context = new Entities(JetLojaSQL.StringConnection()))
                {
                    SAT_Pedido bVenda = context.SAT_Pedido.Where(s => s.CHV_SAT == chaveCupomVenda).FirstOrDefault();
                    if (bVenda == null) return false;
                    // The original sale is taken from the stored order, because a cancellation XML
                    // alone does not give SalvarSqlCancelamentoSat the serial and number it needs.
                    xmlRetSat = StrExtract(bVenda.SAT_XML, "<CFe>", "</CFe>", 1, true, true);
                    if (string.IsNullOrWhiteSpace(xmlRetSat)) return false;
                }
                var CancelarSAT = new VoCFe();
                oSat.CarregarVendaDoXml(xmlRetSat, out CancelarSAT);

                var canc = new VoCFeCancelamento();
                oSat.CarregarCancelamentoDoXml(xml, out canc);

                return daoUtil.TrataErroSQL<bool>(() => SalvarSqlCancelamentoSat(xml, CancelarSAT));
            }

            return false;
        }
        /// <summary>
        /// Writes xmlCfe to a file named after the sale identifier, such as "SAT_900001_123.xml",
        /// replacing any earlier copy with the same name.
        /// </summary>
        public void CopiarVendaErroSQL()
        {
            if (!Directory.Exists(diretorioErroSQL)) Directory.CreateDirectory(diretorioErroSQL);
            File.WriteAllText(diretorioErroSQL + IdentificadorVenda() + ".xml", xmlCfe, Encoding.UTF8);
        }

        /// <summary>
        /// Sends configuration to the device. The activation code and manufacturer library are
        /// always sent. Emitter data is sent only once a device sale exists. The data version and
        /// software identification are sent only once that sale has been started, which is why
        /// FinalizarVenda calls IniciarVenda first.
        /// </summary>
        bool DefinirDadosCFG()
        {
            // Código de ativação do SAT.
            if (!oSat.InformarCodigoAtivacaoSat(ParametrosSQL.SAT.CodigoAtivacao.Valor)) return SatError("oSat.InformarCodigoAtivacaoSat");

            if (!oSat.DefinirDllFabricante(ParametrosSQL.SAT.FabricanteEnum().ToString())) return SatError("oSat.DefinirDllFabricante");

            if (oSat.Venda != null)
            {
                // Emitente da venda.
                if (!oSat.DefinirEmitente(oVenda.estabelecimento.CNPJ, oVenda.estabelecimento.IE,
                                          oVenda.estabelecimento.IM, oVenda.estabelecimento.RegimeEspecialISSQN,
                                          oVenda.estabelecimento.RatioDescontoIISSQN))
                    return SatError("oSat.DefinirEmitente");

                // Versão da venda.
                double versao;
                // The configured version is parsed in pt-BR after turning '.' into ','. For
                // example, "0.07" becomes "0,07", which parses as 0.07, and "0,07" parses the same
                // way. An unparsable value fails even when no sale has been started.
                if (!double.TryParse(ParametrosSQL.SAT.VersaoDadosAC.Valor.Replace('.', ','), NumberStyles.Float,
                     CultureInfo.GetCultureInfo("pt-BR"), out versao))
                {
                    oSat.AdicionarErro("Erro ao definir a versão dos dados do AC: " + ParametrosSQL.SAT.VersaoDadosAC.Valor);
                    return SatError("DefinirDadosCFG");
                }

                if (oSat.Venda.VendaIniciada && !oSat.DefinirVersaoDadosAC(versao))
                {
                    oSat.AdicionarErro("Erro ao definir a versão dos dados do AC: " + ParametrosSQL.SAT.VersaoDadosAC.Valor);
                    return SatError("oSat.DefinirVersaoDadosAC");
                }

                //Informações do PS Fiscal
                if (oSat.Venda.VendaIniciada &&
                    !oSat.DefinirIdentificacaoCfe(ParametrosSQL.SAT.CNPJ_SofwareHouse.Valor, ParametrosSQL.SAT.AssinaturaAC.Valor , ParametrosSQL.SAT.NumeroCaixa.Valor))
                    return SatError("oSat.DefinirIdentificacaoCfe");
            }

            return true;
        }

        /// <summary>
        /// Recovers the result of a session whose reply was lost. Each attempt takes a new control
        /// session and asks the device about the failed one. It returns true with the recovered
        /// result as soon as a query succeeds, and false when the user chooses Cancel.
        /// </summary>
        bool SatErroLeituraRetorno(int numeroSessaoRetornoInvalido, bool erroTimeout, out SatRetornoBase retornoConsultaSessao)
        {
            retornoConsultaSessao = null;
            var numSessao = 0;
            var botao = DialogResult.Retry;
            while (botao == DialogResult.Retry)
            {
                oSat.GerarNumeroSessao(ref numSessao);
                if (oSat.ConsultarNumeroSessao(numSessao, numeroSessaoRetornoInvalido, out retornoConsultaSessao))
                {
                    NtClass.Login.Log($"Consulta do numero de sessão:'{numeroSessaoRetornoInvalido:000000}' realizada com sucesso", "ntSat.SatErroLeituraRetorno");
                    return true;
                }
                NtClass.Login.Log($"Consulta do numero de sessão:'{numeroSessaoRetornoInvalido:000000}'. Numero de sessao de controle: '{numSessao:000000}' retornou uma mensagem inválida", "ntSat.SatErroLeituraRetorno");

                //Se for o erro de sessao diferente so do aparelho então usar o número de sessao de controle
                if (!oSat.ErroTimout) numeroSessaoRetornoInvalido = numSessao;

                botao = MessageBox.Show("ATENÇÃO, o aparelho SAT retornou uma mensagem inválida. Deseja tentar novamente?", "Erro no retorno do aparelho SAT",
                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button3);

                if (botao == DialogResult.Cancel) NtClass.Login.Log($"Consulta do numero de sessão:'{numeroSessaoRetornoInvalido:000000}'. Numero de sessao de controle: '{numSessao:000000}' Usuario cancelou operação.", "ntSat.SatErroLeituraRetorno");
            }
            return false;
        }

        /// <summary>
        /// Joins every pending device message, one per line, and clears the list so the next report
        /// does not repeat them. It logs and shows the messages only when there are any. It always
        /// returns false, so callers can write return SatError(...).
        /// </summary>
        bool SatError(string metodo)
        {
            // The pt-BR culture stays on the thread after this call.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");

            string erros = "";
            foreach (var msg in oSat.MensagensErro)
            {
                erros += msg + "\n";
            }
            oSat.MensagensErro.Clear();

            if (!string.IsNullOrWhiteSpace(erros))
            {
                NtClass.Login.Log($": '{erros}'", "ntSat.AlertaSat " + metodo);
                MessageBox.Show(erros, "Erros no SAT", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return false;
        }
        /// <summary>
        /// Shows any SEFAZ message from the device until the user presses OK. Cancel only reopens
        /// the dialog, and Enter selects Cancel.
        /// </summary>
        void AlertaSat()
        {
            if (!string.IsNullOrWhiteSpace(oSat.MensagemAlertaSEFAZ))
            {
                NtClass.Login.Log($"ALERTA SEFAZ: '{oSat.MensagemAlertaSEFAZ.Trim()}'", "ntSat.AlertaSat");
                var resposta = DialogResult.Cancel;
                while (resposta != DialogResult.OK)
                {
                    resposta = MessageBox.Show("ALERTA SEFAZ: " + oSat.MensagemAlertaSEFAZ.Trim() + "\r\n\r\nClique em 'OK' para continuar", "ALERTA SEFAZ",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                }
            }
        }
        /// <summary>
        /// Counts only whole days from the last communication to the device clock, so 3 days and 23
        /// hours gives 3 and no alert, while 4 days raises it. dataSat must already hold the device
        /// time, as ConsultarStatus ensures.
        /// </summary>
        void AlertaSatSemComunicacao(DateTime dtUltimaComunicacao)
        {
            var satDiasSemComm = (dataSat - dtUltimaComunicacao).Days;
            if (satDiasSemComm > 3)
            {

                var msg = $"ALERTA: O aparelho SAT está a {satDiasSemComm} dias sem se comunicar com o servidor da SEFAZ.\r\nConecte o aparelho SAT a internet para que o aparelho não seja bloqueado.\r\n\r\nClique em 'OK' para continuar";

                NtClass.Login.Log($"'{msg}'", "ntSat.AlertaSatSemComunicacao");

                var resposta = DialogResult.Cancel;
                while (resposta != DialogResult.OK)
                {
                    resposta = MessageBox.Show(msg, "ATENÇÃO", MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2 , MessageBoxOptions.DefaultDesktopOnly);
                }
            }
        }

        /// <summary>
        /// Status 0 is normal and shows nothing. Codes 1 to 4 have named states, and any other
        /// non-zero code is reported with its number.
        /// </summary>
        void AlertaSatBloqueado(int status)
        {
            if (status != 0)
            {
                var satEstadoOperacao = "";

                switch (status)
                {
                    case 1:
                        satEstadoOperacao = "Bloqueio SEFAZ";
                        break;
                    case 2:
                        satEstadoOperacao = "Bloqueio contribuinte";
                        break;
                    case 3:
                        satEstadoOperacao = "Bloqueio autônomo";
                        break;
                    case 4:
                        satEstadoOperacao = "Bloqueio para desativação";
                        break;
                    default:
                        satEstadoOperacao = $"Estado não definido: '{status}'. Consultar no manual";
                        break;
                }

                var msg = $"ALERTA: O aparelho SAT está definido como: '{satEstadoOperacao}'. Entre em contato com o suporte.\r\n\r\nClique em 'OK' para continuar";

                NtClass.Login.Log($"'{msg}'", "ntSat.AlertaSatBloqueado");

                var resposta = DialogResult.Cancel;
                while (resposta != DialogResult.OK)
                {
                    resposta = MessageBox.Show(msg, "ATENÇÃO", MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Error, MessageBoxDefaultButton.Button2);
                }
            }
        }

        /// <summary>
        /// Returns true only when the device date falls on the same day of the year as the PC date.
        /// After the operator confirms the error it returns false. An unread device date returns
        /// false without a dialog. EmissorAtivo returns this result directly.
        /// </summary>
        bool AlertaSatDataDiferentePC()
        {
            if (dataSat.DayOfYear != DateTime.Now.DayOfYear)
            {
                if (dataSat.ToString("dd/MM/yyyy") == "01/01/0001") return false; // "01/01/0001" é uma data padrão quando não é possivel consultar a data do SAT

                var pcData = DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                var satData = dataSat.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                var msg = $"ERRO: Data do aparelho SAT difere do PC.\r\nData SAT: '{satData}'.\r\nData PC : '{pcData}'.";

                NtClass.Login.Log($"'{msg}'", "ntSat.AlertaSatDataDiferentePC");

                var resposta = DialogResult.Cancel;
                while (resposta != DialogResult.OK)
                {
                    resposta = MessageBox.Show(msg, "ATENÇÃO", MessageBoxButtons.OKCancel, 
                        MessageBoxIcon.Error, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly);
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Prints the extract for xmlCfe on the device printer. A printer passed in replaces the
        /// configured one. Nothing happens without a printer or XML. A cancelled sale prints the
        /// cancellation extract from both XMLs, otherwise the simplified or complete extract is
        /// chosen by the sale. Errors are only logged here, not shown.
        /// </summary>
        public void Imprimir(ImpressaoNaoFiscal.Infra.NaoFiscalBase impressora = null)
        {
            if (impressora != null) oSat.ImpressoraNaoFiscal = impressora;
            if (oSat.ImpressoraNaoFiscal != null)
            {
                if (string.IsNullOrWhiteSpace(xmlCfe)) return;

                // A column count of 0 means the printer keeps its own setting.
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

                string erros = "";
                foreach (var msg in oSat.MensagensErro)
                {
                    erros += msg + "\n";
                }
                oSat.MensagensErro.Clear();

                if (!string.IsNullOrWhiteSpace(erros))
                {
                    NtClass.Login.Log($": '{erros}'", "ntSat_008.Imprimir");
                }
            }
        }

        /// <summary>
        /// Returns the "SAT_" + serial + "_" + number identifier, parsing xmlCfe the first time it
        /// is needed.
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
        /// Checks that the device answers. It sends the configuration, queries the device under a
        /// new session, shows any SEFAZ alert, reads the full status once per instance while
        /// dataSat is unset, and finally returns whether the device and PC dates agree.
        /// </summary>
        public bool EmissorAtivo()
        {
            if (oSat != null)
            {
                if (!DefinirDadosCFG()) return false;

                var numeroSessao = 0;
                if (!oSat.GerarNumeroSessao(ref numeroSessao)) return SatError("oSat.GerarNumeroSessao");

                ntClass.Forms.WaitWindow.NoWait("Verificando comunicação com o SAT...", 10);

                if (!oSat.ConsultarSat(numeroSessao))
                {
                    // The wait window is cleared on both the failure and success paths before any
                    // dialog appears.
                    ntClass.Forms.WaitWindow.ClearAll();
                    return SatError("oSat.ConsultarSat");
                }

                ntClass.Forms.WaitWindow.ClearAll();

                AlertaSat();
                if (dataSat == DateTime.MinValue)
                {
                    // Passing true also enables the check for days without SEFAZ communication.
                    ConsultarStatus(true);
                }

                return AlertaSatDataDiferentePC();
            }
            return false;
        }
        /// <summary>
        /// Returns the signed key from xmlCfe, loading it the first time it is needed.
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
        /// Returns the coupon number from xmlCfe, reloading it while the cached value is 0 or less.
        /// </summary>
        public int NumeroNF()
        {
            if (numeroDocumento <= 0) LoadIdentity();
            return numeroDocumento;
        }
        /// <summary>
        /// The series is fixed at 1 for this model, and the protocol below is always empty.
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
        /// Parses xmlCfe once and fills all three cached values together: the identifier, the
        /// coupon number and the signed key.
        /// </summary>
        void LoadIdentity()
        {
            VoCFe xVenda;

            if (!oSat.CarregarVendaDoXml(xmlCfe, out xVenda)) SatError("LoadIdentity: Erro na leitura do XML");

            var codigoCF = xVenda.DadosVenda.IdentificacaoDocumento.NumeroDocumento.ToString();
            var serieSat = xVenda.DadosVenda.IdentificacaoDocumento.NumeroSerieEquipamento;

            identificador = "SAT_" + serieSat + "_" + codigoCF;
            numeroDocumento = xVenda.DadosVenda.IdentificacaoDocumento.NumeroDocumento;
            chaveDeAcesso = xVenda.DadosVenda.IdentificadorTagAssinada;
        }
    }
}
