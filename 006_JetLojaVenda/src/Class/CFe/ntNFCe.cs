/*
 * Drives emission of NFC-e documents (model 65) through the ProxyNfe component. The constructor
 * reads the token settings, picks homologation or production from a marker file and resolves the
 * service state. CarregarVenda attaches a sale, and FinalizarVenda builds, signs, validates and
 * transmits the document, switching to offline contingency outside SP when the send fails. A
 * reservation text file keeps the series, number and security code between attempts, so a retried
 * emission reuses them until an authorisation, an offline emission or a duplicate rejection
 * releases them. SalvarSQL writes the sale, items and payments to the database and then Clear
 * resets the per-document fields. AtualizarStatusNFe later resolves pending rows by resending or
 * querying them, and CancelarVendaXML sends a cancellation event for a stored sale.
 */
using JalbeRix;
using JalbeRix.DAL;
using JetLojaVenda.Forms;
using Nfe;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CodigoModeloDocumento = JalbeRix.DAL.CodigoModeloDocumento;

namespace JetLojaVenda.Class.CFe
{
    /// <summary>
    /// Responsabel por comandar a comunicação do sistema e o componente de NFE do Nucleo
    /// </summary>
    internal class ntNFCe : iCFe
    {
        /// <summary>
        /// Responsabel por comandar a comunicação do sistema e o componente de NFE do Nucleo
        /// </summary>
        public ntNFCe()
        {

            // The token, CSC and certificate name are copied only when the token ID parameter is
            // filled; otherwise these properties stay null, and FinalizarVenda reports the blank
            // parameters as errors before any document is built.
            if (!string.IsNullOrWhiteSpace(ParametrosSQL.NFCe.IdToken.Valor))
            {
                NomeCertificado = ParametrosSQL.NFCe.NomeCertificado.Valor;
                IdToken = ParametrosSQL.NFCe.IdToken.Valor;
                Token = ParametrosSQL.NFCe.CscTOKEN.Valor;
            }

            // Prepares the backup folders for the current date at construction; FinalizarVenda,
            // CarregarVenda and CancelarVendaXML call CriarDiretorios again with their own date,
            // so the folder properties follow the date of the document being handled.
            CriarDiretorios(DateTime.Now);

            ModeloDocumento = CodigoModeloDocumento.NFCe;

            // Environment and service state are resolved once here and reused by the send, QR
            // code, status and inutilização calls. At this point oVenda is still null, so in
            // production getUfServico reads the state from the ESTABELECIMENTO.ESTADO parameter
            // and throws when it is not one of the listed codes.
            tipoAmbiente = getTipoAmbiente();
            ufServico = getUfServico();

        }

        /// <summary>
        /// Sale currently being emitted, printed or cancelled; set by either CarregarVenda overload
        /// and read by FinalizarVenda, SalvarSQL, Imprimir, CancelarVendaXML and InutilizarNFe for
        /// establishment, item and payment data.
        /// </summary>
        private boVenda oVenda;
        public string identificador { get; private set; }
        public string ChaveAcesso { get; private set; }
        public string nomeArquivoNfe { get; private set; }
        public int Id_VendaSQL { get; set; }

        /// <summary>
        /// Both paths are rebuilt by CriarDiretorios from a date: DiretorioRetornoSessao receives
        /// the signed XML, batch, receipt and event files, and DiretorioCopiaSeguranca receives the
        /// ProcNfe and ProcCanc files and the contingency batches.
        /// </summary>
        public string DiretorioCopiaSeguranca { get; private set; }
        public string DiretorioRetornoSessao { get; private set; }
        public string DiretorioNfeErro { get; set; }
        public string DiretorioConsultas { get; set; }
        public string DiretorioAutorizadaUso { get; set; }
        public string DiretorioDenegada { get; set; }
        public string DiretorioCanceladas { get; set; }
        public string IdToken { get; private set; }
        public string Token { get; private set; }
        public string NomeCertificado { get; private set; }
        public CodigoModeloDocumento ModeloDocumento { get; set; }
        /// <summary>
        /// Passed into the identification of every document together with
        /// JustificativaContingencia; EmissorAtivo clears both on a good status check and
        /// SetModoContingencia fills them from the operator's dialog.
        /// </summary>
        public DateTime DataHoraEntradaContingencia { get; private set; }
        public string JustificativaContingencia { get; set; }

        /// <summary>
        /// Component instance that holds the document under construction and its MensagensErro
        /// list; FinalizarVenda and CancelarVendaXML always replace it with a new instance, while
        /// CarregarVenda and EmissorAtivo create one only when none exists yet.
        /// </summary>
        private ProxyNfe nfce;
        private UfHomologada ufServico;
        private TipoAmbiente tipoAmbiente;

        public CodigoModeloDocumento codigoModeloDocumento { get; set; } = CodigoModeloDocumento.NFCe;
        public DadosEquipamento DadosEquipamento { get; set; } = new DadosEquipamento();
        /// <summary>
        /// Endereço e nome do arquivo de schema (XSD) para validaçao do xml de venda
        /// </summary>
        private string schemaVenda = @"Schemas\NFe\nfe_v3.10.xsd";

        /// <summary>
        /// Endereço e nome do arquivo de schema (XSD) para validaçao do xml de cancelamento
        /// </summary>
        private string schemaCancelamento = @"Schemas\NFe\nfe_v3.10.xsd";

        /// <summary>
        /// Series do nf
        /// </summary>
        private int serieDocumento = 0;
        /// <summary>
        /// Numero do CFe
        /// </summary>
        private int numeroDocumento = 0;
        /// <summary>
        /// Código de segurança
        /// </summary>
        private int codigoSegurancaChaveAcesso = 0;

        /// <summary>
        /// Chave de acesso da NFCe
        /// </summary>
        private string chaveAcesso = "";


        /// <summary>
        /// Returns SP whenever homologation is active, regardless of the establishment. In
        /// production the two-letter state comes from the loaded sale's establishment, or from the
        /// ESTABELECIMENTO.ESTADO parameter when no sale or establishment is loaded, and is matched
        /// against the supported codes.
        /// </summary>
        public UfHomologada getUfServico()
        {
            if (getTipoAmbiente() == TipoAmbiente.tahhHomologacao)
                return UfHomologada.SP;

            string UF = "";
            if (this.oVenda == null || this.oVenda.estabelecimento == null)
            {
                daoParamGeral dao = new daoParamGeral();
                UF = dao.LerParametro("ESTABELECIMENTO.ESTADO");               
            }
            else
            {
                UF = this.oVenda.estabelecimento.UF;
            }


            switch (UF)
            {
                case "AC": return UfHomologada.AC;
                case "AM": return UfHomologada.AM;
                case "BA": return UfHomologada.BA;
                case "CE": return UfHomologada.CE;
                case "DF": return UfHomologada.DF;
                case "GO": return UfHomologada.GO;
                case "MA": return UfHomologada.MA;
                case "MG": return UfHomologada.MG;
                case "MS": return UfHomologada.MS;
                case "MT": return UfHomologada.MT;
                case "PA": return UfHomologada.PA;
                case "PB": return UfHomologada.PB;
                case "PE": return UfHomologada.PE;
                case "PI": return UfHomologada.PI;
                case "PR": return UfHomologada.PR;
                case "RJ": return UfHomologada.RJ;
                case "RN": return UfHomologada.RN;
                case "RS": return UfHomologada.RS;
                case "RO": return UfHomologada.RO;
                case "RR": return UfHomologada.RR;
                case "SP": return UfHomologada.SP;
                case "SE": return UfHomologada.SE;
                // The switch compares exact strings, so an empty value, a lowercase "sp" or a code
                // with surrounding spaces ends here with an exception.
                default: throw new Exception("UF não identificada");
            }
        }

        /// <summary>
        /// The choice rests only on whether the marker file exists, and the file is checked on
        /// every call, so creating or deleting it changes later calls without a restart; the
        /// tipoAmbiente field keeps the value read in the constructor.
        /// </summary>
        public TipoAmbiente getTipoAmbiente()
        {
            if (File.Exists(@"C:\ntdir\NfceHomologação.dat"))
                return TipoAmbiente.tahhHomologacao;
            else return TipoAmbiente.tahhProducao;
        }


        /// <summary>
        /// Arquivo xml assinado de autorização de uso da Nfe
        /// </summary>
        private string xmlAssinatura = "";

        /// <summary>
        /// Digest gerado na assinatura, utilizado na consulta de situação
        /// </summary>
        private string digestValue = "";

        /// <summary>
        /// Certificado utilizado na assinatura, utilizado na consulta de situação
        /// </summary>
        private string x509Certificate = "";

        /// <summary>
        /// Assinatura gerada pelo processo de assinatura, utilizado na consulta de situação
        /// </summary>
        private string signatureValue = "";

        /// <summary>
        /// Xml de NFE assinado
        /// </summary>
        private string xmlNfeAssinado = "";

        /// <summary>
        /// Xml da última venda
        /// </summary>
        private string xmlUltimaVenda = "";

        /// <summary>
        /// Nome do arquivo compactado para ser enviado ao sefaz
        /// </summary>
        private string nomeArquivoLote = "";
        /// <summary>
        /// Status do processamento
        /// </summary>
        private int statusProcessamento = 0;

        /// <summary>
        /// Mensagem do código de status do processamento
        /// </summary>
        private string motivoProcessamento = "";

        /// <summary>
        /// Ambiente
        /// </summary>
        private int ambienteProcessamento = 0;

        /// <summary>
        /// Versão da aplicação de recebimento
        /// </summary>
        private string versaoAplicacaoProcessamento = "";

        /// <summary>
        /// Chave de um doc referente ao ambiente de homologação
        /// </summary>
        private string chaveProcessamento = "";

        /// <summary>
        /// Data da resposta do envio
        /// </summary>
        private DateTime dataProcessamento = DateTime.Today;

        /// <summary>
        /// Data de emissão da Nfe
        /// </summary>
        private DateTime dataEmissao = DateTime.Now;

        /// <summary>
        /// Numero do protocolo somente quando ouver sucesso
        /// </summary>
        private string numeroProtocoloProcessamento = "";

        /// <summary>
        /// Xml com o protocolo de autorização e a nota autorizada 
        /// </summary>
        private string xmlProtocoloAutorizacaoNfe = "";

        /// <summary>
        /// Xml de protocolo de autorização
        /// </summary>
        private string xmlProtocoloTransmissao = "";

        /// <summary>
        /// Status do procesamento do envio da Nfe
        /// </summary>
        private int statusTransmissao = 0;

        /// <summary>
        /// Mensagem descritiva com o código de processamento
        /// </summary>
        private string motivoTransmissao = "";

        /// <summary>
        /// Numero do recibo para transmissao
        /// </summary>
        private string numeroReciboTransmissao = "";

        /// <summary>
        /// Xml da Nfe assinada e autorizada
        /// </summary>
        private string xmlNfeAssinada = "";

        public string _chaveAcessoNfce = "";

        public string versaoProcessoEmissao = "7.1.9050";
        public string codigoUfEmitente = "";
        public string codigoMunicipioFatoGerador = "";
        public string naturezaOperacao = "Venda de mercadorias adquirida de terceiros";
        /// <summary>
        /// Starts as normal emission; SetModoContingencia switches it to offline and a successful
        /// EmissorAtivo check switches it back. FinalizarVenda passes it into the identification
        /// and uses it to decide whether to transmit or only store the batch.
        /// </summary>
        private TipoEmissaoNfe tipoEmissaoNfe = TipoEmissaoNfe.tenNormal;
        private IndicadorFormaPagamentoNfe indicadorFormapagamento = IndicadorFormaPagamentoNfe.iPagamentoVista;

        /// <summary>
        /// Values stored in Vendas.cod_sit. The two negative values mark documents not yet
        /// authorised and are what AtualizarStatusNFe looks for; the positive ones are compared
        /// with or set from the SEFAZ statuses for authorisation, inutilização and cancellation.
        /// </summary>
        public enum COD_SIT : int
        {
            ErroAoEnviar = -101, //Segue normal, inutiliza a numeração e entra em contingencia imediatamente
            EmitidaEmContingenciOffLine = -100, //Após o Envio dessa NFe ela será autorizada
            AutorizadoUsodaNFe = 100, //Ok, Nota Autorizada
            NumeracaoInutilizada = 102,
            DocumentoCancelado = 135, //Cancelamento da nota fiscal
        }

        /// <summary>
        /// 
        /// Carrega os valores da venda do cliente
        /// 
        /// </summary>
        /// <param name="Venda">Composicao da venda</param>
        public bool CarregarVenda(boVenda oVenda)
        {
            // Only stores the sale and makes sure a component instance exists; no file or database
            // is touched, which is all FinalizarVenda needs since it builds everything from
            // oVenda.
            this.oVenda = oVenda;
            
            if (this.nfce == null)
                this.nfce = new ProxyNfe();

                return true;
            }


        /// <summary>
        /// Reloads the state of an already emitted sale so it can be printed again: the Vendas row
        /// gives the date, access key, protocol and receipt date, and the signed XML is read back
        /// from the Log_NFe folder of the note's date. Returns false only when Pedido is not a
        /// Vendas.
        /// </summary>
        public bool CarregarVenda(boVenda oVenda, object Pedido)
        {

            this.oVenda = oVenda;

            if (this.nfce == null)
                this.nfce = new ProxyNfe();

            if (!(Pedido is Vendas))
                return false;

            Vendas venda = (Vendas)Pedido;
            Id_VendaSQL = venda.id_Venda;

            // Points DiretorioRetornoSessao at the folder of the note's own date, the folder
            // FinalizarVenda used for the signed file when the note was emitted.
            CriarDiretorios(venda.dt_nota.Value);

            string nomeArquivo = DiretorioRetornoSessao + "NFe" + venda.CHV_NFE + "-nfe.xml";

            // ReadAllText throws when the file is not there, so this overload needs the session
            // folder of that date to still hold the note.
            string conteudo = File.ReadAllText(nomeArquivo);

            // A failed deserialisation is only logged; the method goes on and still returns true,
            // so the digest and protocol below are restored even when the component could not
            // parse the file.
            if (!nfce.DesserializarVenda(conteudo))
            {
                StringBuilder sb = new StringBuilder();
                foreach (string item in nfce.MensagensErro)
                {
                    sb.AppendLine(item);
                }
                NtClass.Login.Log(sb.ToString(), "NFCe.CarregarVenda");
            }

            // The digest is cut out by plain text search, not by XML parsing: the start is just
            // past the opening tag and the length is the closing tag index minus that start. For
            // "<DigestValue>abc=</DigestValue>" at position 0 the start is 13 and the length 4,
            // giving "abc="; only the first DigestValue in the file is taken.
            int intDigestValueIni = conteudo.IndexOf("<DigestValue>") + "<DigestValue>".Length;
            int intDigestValueFim = conteudo.IndexOf("</DigestValue>") - intDigestValueIni;
            digestValue = conteudo.Substring(intDigestValueIni, intDigestValueFim);
            // Protocol, receipt date and digest are the values Imprimir passes to
            // MontarEspelhoDanfeNfce, so after this call the DANFE of the stored note can be
            // rebuilt.
            numeroProtocoloProcessamento = venda.ProtocoloAutorizacao;
            dataProcessamento = venda.dt_recebimento;
            return true;
        }

        public bool CarregarDadosNfe(string modelo, int serie, int codigo)
        {
            return true;
        }



        /// <summary>
        /// Builds and sends one NFC-e for oVenda in a fixed order: checks, number reservation,
        /// identification, emitter, recipient, items with taxes, access key, payments, transport,
        /// supplementary data, serialisation, signature, QR code, schema validation, batch and,
        /// unless offline, transmission. Failures return false through nfceError or its variants,
        /// which show and log the collected messages; a duplicate rejection, or a send failure
        /// outside SP, calls FinalizarVenda again.
        /// </summary>
        public bool FinalizarVenda()
        {
            ModeloDocumento = CodigoModeloDocumento.NFCe;

            // A fresh component per attempt with an emptied message list, so a recursive retry
            // carries no errors or partial document data from the previous try.
            nfce = new ProxyNfe();

            if (nfce.MensagensErro == null)
                nfce.MensagensErro = new List<string>();

            nfce.MensagensErro.Clear();
            bool ok;

            // Passed to DefinirIdentificacao as the minimum delivery date, fifty years before
            // today.
            DateTime DataMinima = DateTime.Today.AddYears(-50);
            dataEmissao = DateTime.Now;
            // The backup folders follow the emission moment; the signed XML, the ProcNfe file and
            // the moved batch files of this attempt all go into the folders prepared here.
            CriarDiretorios(dataEmissao);
            nfce.SelecionarCertificadoNome(NomeCertificado);


            // The four checks below only collect messages, so the operator sees every missing
            // prerequisite in one dialog before anything is built.
            if (!File.Exists(schemaVenda))
                nfce.MensagensErro.Add(string.Format("Não foi possivel encontrar o arquivo para validar o Xml da Nfe: {0}", schemaVenda));

            // The municipality code must be exactly seven characters after trimming, because its
            // first two characters are taken below as the state code.
            if (string.IsNullOrWhiteSpace(oVenda.estabelecimento.CodigoMunicipio) || oVenda.estabelecimento.CodigoMunicipio.Trim().Length != 7)
                nfce.MensagensErro.Add(string.Format("Código do município do estabelecimento em branco ou inválido (tamanho diferente de sete).  Verificar sistema de retaguarda", ""));

            if (string.IsNullOrWhiteSpace(ParametrosSQL.NFCe.IdToken.Valor))
                nfce.MensagensErro.Add(string.Format("O ID do código de segurança do cliente não foi preenchido. Verificar Parâmetros do Sistema > Configuração NFce", ""));

            if (string.IsNullOrWhiteSpace(ParametrosSQL.NFCe.CscTOKEN.Valor))
                nfce.MensagensErro.Add(string.Format("O código de segurança do cliente não foi preenchido. Verificar Parâmetros do Sistema > Configuração NFce", ""));

            if (nfce.MensagensErro.Count > 0)
                return nfceError();

            indicadorFormapagamento = IndicadorFormaPagamentoNfe.iPagamentoVista;

            codigoMunicipioFatoGerador = oVenda.estabelecimento.CodigoMunicipio; //Municipio de ocorrência do fato gerador
            // The state code is the first two characters of the trimmed municipality code, so a
            // code beginning with 35 gives "35"; in homologation the value is forced to "35" to
            // match the SP service that getUfServico returns there.
            codigoUfEmitente = oVenda.estabelecimento.CodigoMunicipio.Trim().Substring(0, 2);

            if (getTipoAmbiente() == TipoAmbiente.tahhHomologacao)
            {
                codigoUfEmitente = "35"; //Os três primeiros digitos do dígito verificador da nfce na API da SEFAZ de São Paulo é 351.
            }

            ok = nfce.IniciarVenda();

            if (!ok) return nfceError();


            // Takes the series, number and security code from the reservation file when one is
            // left over from an earlier attempt, otherwise draws new values from the database and
            // writes the file.
            if (!GerarNumeracaoNFce())
                return nfceError();





            ok = nfce.DefinirNumeracaoDocumento(Nfe.CodigoModeloDocumento.code65, numeroDocumento, serieDocumento);
            if (!ok) return nfceError();


            // Identification receives the state code, the security code that also goes into the
            // access key, the current emission type, and the contingency date and justification,
            // which outside contingency hold the values last set by EmissorAtivo.
            ok = nfce.DefinirIdentificacao(
                    codigoUfEmitente, //Codigo da UF em que ouve a emissão no padrão do IBGE
                    codigoSegurancaChaveAcesso.ToString(),
                    naturezaOperacao, //Natureza da operação
                    indicadorFormapagamento,
                    TipoOperacao.toSaida,
                    IndicadorLocalDestino.ldInterna,
                    codigoMunicipioFatoGerador, //Municipio de ocorrência do fato gerador
                    FormatoImpressaoDanfe.fidNFCe, //Tipo de impressão Danfe
                    this.tipoEmissaoNfe,
                    getTipoAmbiente(),
                    FinalidadeEmissaoNfe.feNormal,
                    IndicadorOperacaoConsumidorFinal.cofOperacaoConsumidorFinal,
                    IndicadorPresencaComprador.ipcOperacaoPresencial,
                    ProcessoEmissao.peAplicativoContribuinte,
                    versaoProcessoEmissao,
                    dataEmissao, //Hora da venda 
                    DataMinima, //Data mínima p entrega(blocoY)
                    DataHoraEntradaContingencia,
                    JustificativaContingencia);
            if (!ok) return nfceError();


            // CNPJ, IE, CEP and phone are sent as digits only: ChrTran removes the listed
            // punctuation characters, so a CNPJ written with dots, slash and dash reaches the
            // component as its bare digits.
            ok = nfce.DefinirEmitente(NtClass.Code.Util.ChrTran(oVenda.estabelecimento.CNPJ, ".,/-", ""),
                                        null,
                                        oVenda.estabelecimento.RazaoSocial,  //Razão social da empresa que está emitindo a nota
                                        oVenda.estabelecimento.NomeFantasia,  //Nome fantasia da empresa que está emitindo a nota
                                          NtClass.Code.Util.ChrTran(oVenda.estabelecimento.IE, ".", ""), //Numero do registro
                                        "",
                                        oVenda.estabelecimento.IM,  //IM
                                        oVenda.estabelecimento.CNAE,  //CNAE
                                        oVenda.estabelecimento.RegimeTributario  //Regime tributário
                                          );
            if (!ok) return nfceError();

            ok = nfce.DefinirEnderecoEmitente(
                        oVenda.estabelecimento.Endereco,
                        oVenda.estabelecimento.Numero,
                        oVenda.estabelecimento.Complemento,
                        oVenda.estabelecimento.Bairro,
                        oVenda.estabelecimento.CodigoMunicipio,
                        oVenda.estabelecimento.Municipio,
                        oVenda.estabelecimento.UF,
                        NtClass.Code.Util.ChrTran(oVenda.estabelecimento.CEP, "-", ""),
                        "1058",
                        "Brasil",
                        NtClass.Code.Util.ChrTran(oVenda.estabelecimento.Telefone, "()-", ""));
            if (!ok) return nfceError();

            // In homologation the customer name on oVenda itself is replaced, so the marker text
            // is also what SalvarSQL later stores as the customer name.
            if (tipoAmbiente == TipoAmbiente.tahhHomologacao)
                oVenda.oDadosCliente.Nome = "NF-E EMITIDA EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL";

            // A recipient is added only when the customer type is set. "pf" becomes "F" with the
            // digits in the CPF slot; any other type becomes "J", and the CNPJ slot is filled only
            // for "pj", so an unexpected type gives a legal entity with neither number.
            if (!string.IsNullOrEmpty(oVenda.oDadosCliente.Tipo))
            {
                ok = nfce.DefinirDestinatario(
                            /*Tipo de identificação do cliente: F - Pessoa Física J - Pessoa Jurídica */ oVenda.oDadosCliente.Tipo == "pf" ? "F" : "J",
                            //Cnpj da pessoa jurídica quando for preenchido, deixar vazio quando for pessoa física. Apenas numeros
                            oVenda.oDadosCliente.Tipo == "pj" ? NtClass.Code.Util.ChrTran(oVenda.oDadosCliente.CpfCnpj, ".,/-", "") : null,
                            //Cpf da pessoa física quando for preenchido, deixar vazio quando for pessoa jurídica. Apenas numeros
                            oVenda.oDadosCliente.Tipo == "pf" ? NtClass.Code.Util.ChrTran(oVenda.oDadosCliente.CpfCnpj, ".,/-", "") : null,
                            null, //Deixar vazio
                            oVenda.oDadosCliente.Nome, //Nome do cliente
                            oVenda.oDadosCliente.email,
                            "9",
                            null, //Pessoa secundaria
                            null, //Pessoa secundaria
                            null //Pessoa secundaria
                            );
                if (!ok) return nfceError();

                // The recipient address is sent only when a customer record exists and every
                // required field is non-blank; the complement may be empty. With any required
                // field missing the document goes out without a recipient address.
                if (oVenda.oDadosCliente.OCliente != null)
                {
                    bool EnderecoOk = true;
                    EnderecoOk = EnderecoOk && !string.IsNullOrWhiteSpace(oVenda.oDadosCliente.Endereco);
                    EnderecoOk = EnderecoOk && !string.IsNullOrWhiteSpace(oVenda.oDadosCliente.OCliente.Num_Endereco);
                    EnderecoOk = EnderecoOk && !string.IsNullOrWhiteSpace(oVenda.oDadosCliente.OCliente.Bairro);
                    EnderecoOk = EnderecoOk && !string.IsNullOrWhiteSpace(oVenda.oDadosCliente.OCliente.CodMunicIBGE);
                    EnderecoOk = EnderecoOk && !string.IsNullOrWhiteSpace(oVenda.oDadosCliente.OCliente.Cidade);
                    EnderecoOk = EnderecoOk && !string.IsNullOrWhiteSpace(oVenda.oDadosCliente.OCliente.Estado);
                    EnderecoOk = EnderecoOk && !string.IsNullOrWhiteSpace(oVenda.oDadosCliente.OCliente.Cep);
                    if (EnderecoOk)
                    {
                        ok = nfce.DefinirEnderecoDestinatario(
                                oVenda.oDadosCliente.Endereco,
                                oVenda.oDadosCliente.OCliente.Num_Endereco,
                                oVenda.oDadosCliente.OCliente.Comp_Endereco,
                                oVenda.oDadosCliente.OCliente.Bairro,
                                oVenda.oDadosCliente.OCliente.CodMunicIBGE,
                                oVenda.oDadosCliente.OCliente.Cidade,
                                oVenda.oDadosCliente.OCliente.Estado,
                                oVenda.oDadosCliente.OCliente.Cep,
                                "1058",
                                "Brasil",
                                "");
                    }
                }
            }

            // Also covers DefinirEnderecoDestinatario, whose result is stored in ok inside the
            // branch above.
            if (!ok) return nfceError();

            // Accumulates the approximate tax totals item by item; after each of its AdicionarItem
            // calls the values of the last item added are read back and sent for that item.
            DeOlhoNoImposto oDOI = new DeOlhoNoImposto();

            for (int iItem = 0; iItem < oVenda.ListaItens.Count; iItem++)
            {
                boVenda.ItemVenda Item = oVenda.ListaItens[iItem];
                // Items with Kit greater than zero are left out here, as in the first loop of
                // SalvarSQL, which appends them afterwards with their own sequence numbers.
                if (Item.Kit > 0) continue;

                // Overwrites the item description on the sale itself in homologation, so SalvarSQL
                // stores the marker text too.
                if (this.tipoAmbiente == TipoAmbiente.tahhHomologacao)
                    Item.Descricao = "NOTA FISCAL EMITIDA EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL";

                // numeroItemSat is filled by reference; it then addresses this item in the ICMS
                // and approximate-tax calls and becomes seq_item in SalvarSQL. The barcode goes as
                // GTIN only when valid, and an empty unit becomes "UN". For 2 units at 10.00 with
                // discount 1.00 and surcharge 0.50, the gross value is 20.00 and the
                // conditioned-discount argument 19.50; that argument leaves out DescontoRateio,
                // which only enters the discount field.
                ok = nfce.AdicionarItem(Item.Codbar,                                                                                 //CodBar
                                            NtClass.Code.EAN.IsValidGtin(Item.Codbar) ? Item.Codbar : "",                            //Codigo de barras
                                            tipoAmbiente == TipoAmbiente.tahhHomologacao ? "NOTA FISCAL EMITIDA EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL" : Item.Descricao,  //CodDesc
                                            (double)Item.ValorUnitario,                                                             //ValorUnitario
                                            (double)Item.Qtd,                                                                       //Quantidade
                                            string.IsNullOrWhiteSpace(Item.ItemCadastro.Mercadoria.Unidade.sigla_unid.Trim()) ? "UN" : Item.ItemCadastro.Mercadoria.Unidade.sigla_unid.Trim(),  //Unidade
                                            (double)(Item.Desconto + Item.DescontoRateio),                                                  //Valor do Desconto
                                            (double)(Item.Acrescimo),                                                               //Valor do Acrescimo
                                            Item.ItemCadastro.Mercadoria.clas_fisc,                                                 //NCM
                                            Item.ItemCadastro.Mercadoria.clas_fisc_ex,                                              //NCM Extensão
                                            Item.Cfop,                                                                              //CFOP
                                            ref Item.numeroItemSat, //numero item
                                            "",                                                                                     //Numero do pedido de compra
                                            NtClass.Code.Util.ChrTran(Item.Cest, "./*-+", ""),
                                            "", // grupo de rastro
                                            (double)Item.Qtd, // unidade de tributacao
                                            (double)(Item.ValorUnitario * Item.Qtd), // valor bruto do produto
                                            (double)((Item.ValorUnitario * Item.Qtd) - Item.Desconto + Item.Acrescimo), //valor de desconto condicionado
                                            (double)Item.ValorUnitario, //valor de unidade tributavel
                                            0, //valor nao incluso xped
                                            0, // ordem compoe total 
                                            "1"); // indicador de escala 
                if (!ok) return nfceError();

                // An item with an ISS entry stops the whole emission, after the item has already
                // been added to the component.
                if (Item.ISS != null)
                {
                    nfce.MensagensErro.Add("Venda de serviço não implementada para NFce");
                    return nfceError();
                }

                //Item.ICMS.Origem: 0-Nacional, exceto as indicadas nos códigos 3, 4, 5 e 8; 1-Estrangeira-Importação direta, exceto a indicada no código 6; 
                //2-Estrangeira-Adquirida no mercado interno, exceto a indicada no código 7; 3-Nacional, mercadoria ou bem com Conteúdo de Importação superior a 40%; 
                //4-Nacional, cuja produção tenha sido feita em conformidade com os processos produtivos básicos de que tratam as legislações citadas nos Ajustes; 
                //5-Nacional, mercadoria ou bem com Conteúdo de Importação inferior ou igual a 40%; 
                //6-Estrangeira-Importação direta, sem similar nacional, constante em lista da CAMEX e gás natural;  
                //7-Estrangeira-Adquirida no mercado interno, sem similar nacional, constante em lista da CAMEX e gás natural; 
                //8-Nacional, mercadoria ou bem com Conteúdo de Importação superior a 70%.                

                string ModalidadeDeterminacaoBC = "3";

                //CST tabela B ou Nota Técnica 2010/004
                switch (Item.ICMS.CST)
                {
                    // CST 00 is the only case with a taxed base: the base is gross minus item
                    // discount plus surcharge and the tax is rounded to two places, so a base of
                    // 19.50 at 18% gives 3.51. The other listed CSTs send zero values, and any CST
                    // not listed stops the emission with a message naming it.
                    case "00":
                        nfce.DefinirIcms00(Item.numeroItemSat,
                                                    (OrigemProduto)Item.ICMS.Origem,
                                                    Item.ICMS.CST,
                                                    ModalidadeDeterminacaoBC,
                                                    (double)((Item.ValorUnitario * Item.Qtd) - Item.Desconto + Item.Acrescimo),
                                                    (double)Item.ICMS.Aliquota,
                                                    (double)decimal.Round((((Item.ValorUnitario * Item.Qtd) - Item.Desconto + Item.Acrescimo) * (Item.ICMS.Aliquota / 100)), 2));
                        break;
                    // CSTs 40, 41 and 50 share one call, with the item's own CST passed through so
                    // the component receives the exact code.
                    case "40":
                    case "41":
                    case "50":
                        nfce.DefinirIcms40(Item.numeroItemSat, (OrigemProduto)Item.ICMS.Origem, Item.ICMS.CST, 0, "");
                        break;
                    case "60":
                        nfce.DefinirIcms60(Item.numeroItemSat, (OrigemProduto)Item.ICMS.Origem, Item.ICMS.CST, 0, 0);
                        break;
                    case "102": nfce.DefinirIcmsSn102(Item.numeroItemSat, Item.ICMS.CST, (OrigemProduto)Item.ICMS.Origem);
                        break;
                    case "500": nfce.DefinirIcmsSn500(Item.numeroItemSat, Item.ICMS.CST, (OrigemProduto)Item.ICMS.Origem, 0, 0);
                        break;
                    default:
                        nfce.MensagensErro.Add(string.Format("JetLoja não está adaptado para este CST ({0}) de ICMS", Item.ICMS.CST));
                        return nfceError();
                }
                if (!ok) return nfceError();

                // The approximate tax is computed on Item.subTotal, not on the base sent in the
                // ICMS call above.
                oDOI.AdicionarItem(Item.Dados_DeOlhoNoImposto, Item.subTotal, Item.ItemCadastro.Mercadoria.origem);

                nfce.DefinirValorAproximadoImpostoItem(Item.numeroItemSat,
                                                                (double)oDOI.ValorFederalUltimoItem,
                                                                (double)oDOI.ValorEstadualUltimoItem,
                                                                (double)oDOI.ValorMunicipalUltimoItem
                        );

            }
            // The access key is calculated once all items are in and before payments are
            // registered; it names the XML file below and is stored with the sale.
            chaveAcesso = "";
            if (!nfce.CalcularChaveAcesso(ref chaveAcesso)) return nfceError();

            foreach (boVenda.ItemPagamento itemVenda in oVenda.ListaPagamentos)
            {
                // Credit and debit card payments carry a brand code and the administrator's CNPJ;
                // brands other than the four matched names fall back to "99", and ToUpper makes
                // the match case-insensitive.
                if (itemVenda.TipoPagamento == daoFormasPgto.TipoFormaPagamento.CARTAO_CREDITO || itemVenda.TipoPagamento == daoFormasPgto.TipoFormaPagamento.CARTAO_DEBITO)
                {
                    string CodigoBandeira = "99";
                    switch (itemVenda.BandeiraCartao.ToUpper())
                    {
                        case "VISA": CodigoBandeira = "01"; break;
                        case "MASTERCARD": CodigoBandeira = "02"; break;
                        case "AMERICAN EXPRESS": CodigoBandeira = "03"; break;
                        case "SOROCRED": CodigoBandeira = "04"; break;
                    }

                    string CnpjAdministradora = "";
                    // When no administrator is found for CodAdmCDC the CNPJ stays empty and the
                    // payment is still registered.
                    AdministradoraCDC adm = daoFormasPgto.BuscarAdministradoraPorId(itemVenda.CodAdmCDC);
                    if (adm != null)
                    {
                        CnpjAdministradora = NtClass.Code.Util.ChrTran(adm.Cnpj, "/*-+., ", "");
                    }

                    // The payment type code is the enum's integer value left-padded to two digits,
                    // so a value of 3 is sent as "03" and 10 stays "10".
                    if (!nfce.RegistrarPagamento(
                            ((int)itemVenda.TipoPagamento).ToString().Trim().PadLeft(2, '0'),
                            (double)itemVenda.ValorPago,
                            "2",
                            CnpjAdministradora,
                            CodigoBandeira,
                            null))
                        return nfceError();


                    continue;
                }

                // Payments of any other type are registered with the same two-digit code and no
                // card data.
                if (!nfce.RegistrarPagamento(((int)itemVenda.TipoPagamento).ToString().Trim().PadLeft(2, '0'), (double)itemVenda.ValorPago, null, null, null, null))
                    return nfceError();
            }

            if (!nfce.DefinirTransporte("9"))
                return nfceError();

            // The QR code depends on the digest, which exists only after signing, so the
            // supplementary data is first defined with an empty code, the document is serialised
            // and signed, the QR URL is obtained from the digest, and the code is defined again.
            string qrCode = "";
            if (!nfce.DefinirInformacoesSuplementares(qrCode))
                return nfceError();

            nomeArquivoNfe = DiretorioRetornoSessao + chaveAcesso + "-nfe.xml";
            if (!nfce.SerializarVendaParaArquivo(nomeArquivoNfe)) return nfceError();
            if (!nfce.AssinarXml(nomeArquivoNfe, "infNFe", ref xmlAssinatura, ref digestValue, ref x509Certificate, ref signatureValue, ref xmlNfeAssinado, nomeArquivoNfe)) return nfceError();
            if (!nfce.ObterUrlQrCode(IdToken, Token, digestValue, this.ufServico, ref qrCode)) return nfceError();
            if (!nfce.DefinirInformacoesSuplementares(qrCode)) return nfceError();

            // The file on disk is edited directly: the placeholder tag is replaced by the real
            // code wrapped in CDATA. The placeholder text must match the written tag exactly,
            // spaces included, or Replace leaves the file unchanged; the signature made above
            // covers the infNFe element named in AssinarXml.
            string ConteudoNFCe = File.ReadAllText(nomeArquivoNfe);
            string tagVazia = "<qrCode>qrCodeTemporario                                                                                    </qrCode>";
            string tagSubstituta = string.Format(@"{0}{1}{2}", @"<qrCode><![CDATA[", qrCode, @"]]></qrCode>");
            string ConteudoAlterado = ConteudoNFCe.Replace(tagVazia, tagSubstituta);
            File.WriteAllText(nomeArquivoNfe, ConteudoAlterado);

            // Schema validation runs on the edited file, so the inserted QR code is part of what
            // is validated and batched.
            if (!nfce.ValidarXml(nomeArquivoNfe, schemaVenda)) return nfceError();
            if (!nfce.CriarLoteNfe(nomeArquivoNfe, ref nomeArquivoLote)) return nfceError();
            // The key is read back from the component after batching and overwrites the one
            // calculated earlier; the ProcNfe file name below uses this value.
            nfce.ObterChaveAcesso(ref chaveAcesso);
            // Captured before the batch is moved, so its Name still gives the original file name
            // for the destination paths below.
            FileInfo fileInfo = new FileInfo(nomeArquivoLote);

            // Kept so ChaveDeAcesso can recover the key by deserialising it after Clear has
            // emptied chaveAcesso.
            xmlUltimaVenda = xmlNfeAssinado;

            if (this.tipoEmissaoNfe != TipoEmissaoNfe.tenOffLine)
            {
                // Sends the batch and fills the status, protocol, digest and XML fields by
                // reference; a false return leads to the send-failure branch, while
                // statusProcessamento carries the authorisation result checked further down.
                ok = nfce.EnviarLoteNfeDoArquivo(nomeArquivoLote, ufServico, tipoAmbiente, ref statusTransmissao, ref motivoTransmissao, ref numeroReciboTransmissao, ref statusProcessamento, ref motivoProcessamento, ref ambienteProcessamento, ref chaveProcessamento, ref numeroProtocoloProcessamento, ref digestValue, ref dataProcessamento, ref versaoAplicacaoProcessamento, ref xmlNfeAssinada, ref xmlProtocoloTransmissao, ref xmlProtocoloAutorizacaoNfe);
                if (!ok)
                {
                    // On a failed exchange the locally signed XML is kept as the document XML, the
                    // authorisation XML is emptied and the status set to ErroAoEnviar, which is
                    // what SalvarSQL stores and what AtualizarStatusNFe later queries.
                    xmlNfeAssinada = xmlNfeAssinado;
                    xmlProtocoloAutorizacaoNfe = "";
                    statusProcessamento = (int)COD_SIT.ErroAoEnviar;
                    File.Move(nomeArquivoLote, DiretorioRetornoSessao + fileInfo.Name);
                    return nfceErrorEnvio();
                }


                // The processed file is built from the signed document and the authorisation XML
                // and written to the Xml_NFe folder of the emission date.
                string nomeArquivoProcNfe = DiretorioCopiaSeguranca + "ProcNfe" + chaveAcesso + ".xml";

                ok = nfce.GravarArquivoProcNfe(xmlNfeAssinada, xmlProtocoloAutorizacaoNfe, nomeArquivoProcNfe);

                if (!ok) return nfceError();

                // The batch and its receipt are moved to the session folder; the receipt name is
                // derived by replacing "-lote" with "-rec" in the batch name.
                File.Move(nomeArquivoLote, DiretorioRetornoSessao + fileInfo.Name);
                File.Move(nomeArquivoLote.Replace("-lote", "-rec"), DiretorioRetornoSessao + fileInfo.Name.Replace("-lote", "-rec"));

                // Status 100 is the only authorisation accepted; any other status ends in
                // nfceErrorStatus, except 539.
                if (statusProcessamento != 100)
                {
                    // For a duplicate, the files of this attempt are deleted, the row already
                    // stored for the same series, number and code receives the rejection and the
                    // reservation file is removed, so the recursive call draws a new number from
                    // the database.
                    if (statusProcessamento == 539) //Duplicidadex nota
                    {
                        File.Delete(nomeArquivoNfe);
                        File.Delete(nomeArquivoProcNfe);
                        File.Delete(DiretorioRetornoSessao + fileInfo.Name);
                        File.Delete(DiretorioRetornoSessao + fileInfo.Name.Replace("-lote", "-rec"));

                        AtualizarRejeicaoPorDuplicidade();
                        return FinalizarVenda();
                    }
                    else
                    {
                        return nfceErrorStatus();
                    }
                }

                // After authorisation the authorisation XML is replaced by the full ProcNfe file
                // text, which SalvarSQL stores as Xml_Autorizacao.
                xmlProtocoloAutorizacaoNfe = File.ReadAllText(nomeArquivoProcNfe);
            }
            else
            {
                // Offline contingency skips transmission: the document gets status
                // EmitidaEmContingenciOffLine and its batch goes to the backup folder, to be sent
                // later by AtualizarStatusNFe.
                xmlNfeAssinada = xmlNfeAssinado;
                statusProcessamento = (int)COD_SIT.EmitidaEmContingenciOffLine;
                File.Move(nomeArquivoLote, DiretorioCopiaSeguranca + fileInfo.Name);
            }


            // The reservation is released only once the number has been used, by an authorisation
            // or an offline emission; after nfceError or nfceErrorStatus it stays, so the next
            // attempt reuses the same number.
            ApagarReservaNumeracaoNFce();

            // Raises the pending flag after every authorised or offline emission that reaches this
            // point.
            ParametrosSQL.NFCe.ExistemPendencias = true;

            return true;
        }

        /// <summary>
        /// Returns false only when the database cannot provide a number. The file holds the three
        /// values as "series|number|code", for example "1|250|12345678", and they are read back by
        /// position.
        /// </summary>
        private bool GerarNumeracaoNFce()
        {
            if (!File.Exists(NumNfcefileName))
            {
                if (!daoNFe.GerarNumeracaoNFce(ref serieDocumento, ref numeroDocumento, ref codigoSegurancaChaveAcesso))
                {
                    nfce.MensagensErro.Add("Erro ao gerar numeração da NFCe");
                    return false;
                }

                string concatena = string.Format("{0}|{1}|{2}", serieDocumento, numeroDocumento, codigoSegurancaChaveAcesso);

                File.WriteAllText(NumNfcefileName, concatena);
                return true;
            }

            string content = File.ReadAllText(NumNfcefileName);
            string[] numeracao = content.Split('|');

            serieDocumento = Convert.ToInt32(numeracao[0]);
            numeroDocumento = Convert.ToInt32(numeracao[1]);
            codigoSegurancaChaveAcesso = Convert.ToInt32(numeracao[2]);

            return true;
        }

        /// <summary>
        /// Called after an authorised or offline emission, after a send failure in SP and after a
        /// duplicate rejection; File.Delete does not throw when the file is already gone.
        /// </summary>
        private void ApagarReservaNumeracaoNFce()
        {
            File.Delete(NumNfcefileName);
        }


        /// <summary>
        /// Reservation file shared by GerarNumeracaoNFce and ApagarReservaNumeracaoNFce; it lives
        /// on disk, so a number reserved before the program stopped is picked up by the next
        /// emission.
        /// </summary>
        private string NumNfcefileName = @"c:\ntdir\numeracaoNfce.txt";

        /// <summary>
        /// 
        /// Cria os diretorios de cópia de segurança.
        /// 
        /// </summary>
        private void CriarDiretorios(DateTime dataEmissao)
        {
            // The four paths are relative to the working directory and follow the pattern
            // CopiaSeguranca\<kind>\<year><month>\<day>\, the same pattern CriarStringDiretorio
            // builds, so later lookups by date find the files written for that date.
            try
            {
                this.DiretorioRetornoSessao = string.Format(@"CopiaSeguranca\Log_NFe\{0:yyyy}{0:MM}\{0:dd}\", dataEmissao);
                this.DiretorioCopiaSeguranca = string.Format(@"CopiaSeguranca\Xml_NFe\{0:yyyy}{0:MM}\{0:dd}\", dataEmissao);
                this.DiretorioConsultas = string.Format(@"CopiaSeguranca\Consultas_NFe\{0:yyyy}{0:MM}\{0:dd}\", dataEmissao);
                this.DiretorioNfeErro = string.Format(@"CopiaSeguranca\Erros_NFe\{0:yyyy}{0:MM}\{0:dd}\", dataEmissao);


                if (!Directory.Exists(DiretorioRetornoSessao))
                    Directory.CreateDirectory(DiretorioRetornoSessao);

                if (!Directory.Exists(DiretorioCopiaSeguranca))
                    Directory.CreateDirectory(DiretorioCopiaSeguranca);

                if (!Directory.Exists(DiretorioConsultas))
                    Directory.CreateDirectory(DiretorioConsultas);

                if (!Directory.Exists(DiretorioNfeErro))
                    Directory.CreateDirectory(DiretorioNfeErro);


            }
            catch (Exception E)
            {
                nfce.MensagensErro.Add("Erro ao criar diretórios de copia de segurança: " + E.Message);
            }
        }

        private string CriarStringDiretorio(DateTime data, string tipoDiretorio)
        {
            // Rebuilds a backup folder path for any date without creating the folder;
            // AtualizarStatusNFe and InutilizarNFe use it with the stored note date.
            return string.Format(@"CopiaSeguranca\{0}\{1:yyyy}{1:MM}\{1:dd}\", tipoDiretorio, data);
        }

        /// <summary>
        /// Joins every collected message with a newline, shows them in one error dialog and logs
        /// them; it always returns false, so callers return its result directly.
        /// </summary>
        bool nfceError()
        {
            string txt = "";
            foreach (var item in nfce.MensagensErro)
            {
                txt += item + "\n";
            }

            MessageBox.Show(txt, "Erros na NFCe", MessageBoxButtons.OK, MessageBoxIcon.Error);
            NtClass.Login.Log(txt, "Erros na NFCe");
            return false;
        }

        /// <summary>
        /// Send failures are handled by state. In SP the sale is saved with status ErroAoEnviar,
        /// the fields cleared, the number released and the operator pointed to the pending-notes
        /// screen. Elsewhere the failed attempt is saved, contingency is entered and FinalizarVenda
        /// runs again; Clear zeroes the number fields but the reservation file stays, so the retry
        /// reads the same series, number and code back from it.
        /// </summary>
        private bool nfceErrorEnvio()
        {
            if (getUfServico() == UfHomologada.SP)
            {
                SalvarSQL();
                Clear();
                ApagarReservaNumeracaoNFce();

                string msg = "Ocorreu um erro durante a venda e não foi possivel validar o retorno do servidor da SEFAZ.\r\nVerificar status dessa nota na tela de Notas Pendentes.";
                MessageBox.Show(msg);

                NtClass.Login.Log(msg, "Erro no envio");

                return false;
            }
            else
            {
                SalvarSQL();
                Clear();
                SetModoContingencia();
                return FinalizarVenda();
            }
        }


        /// <summary>
        /// Adds the SEFAZ reason, or a fixed text when none came back, deletes the signed XML of
        /// this attempt and shows all messages; the number reservation is kept for the next
        /// attempt.
        /// </summary>
        private bool nfceErrorStatus()
        {
            if (string.IsNullOrWhiteSpace(motivoProcessamento))
                nfce.MensagensErro.Add("Status do processamento desconhecido");
            else
                nfce.MensagensErro.Add(motivoProcessamento);

            NtClass.Login.Log(motivoProcessamento, "Status NFCe diferente de 100");

            string txt = "";
            foreach (var item in nfce.MensagensErro)
            {
                txt += item + "\n";
            }

            File.Delete(nomeArquivoNfe);
            MessageBox.Show(txt, "Erros na NFCe", MessageBoxButtons.OK, MessageBoxIcon.Error);
            NtClass.Login.Log(txt, "Erros na NFCe");
            return false;
        }

        /// <summary>
        /// 
        /// Salva a venda no SQL.
        /// 
        /// </summary>
        public bool SalvarSQL()
        {
            // Writes the current document and its sale in one SaveChanges. For NFC-e the model 65
            // row with the same series and number is loaded with its items, payments and customer,
            // and its items and payments are removed before being rebuilt below; for other models
            // a new row is added.
            using (Entities ctx = new Entities(JetLojaSQL.StringConnection()))
            {
                Vendas pedido = null;
                if (ModeloDocumento == CodigoModeloDocumento.NFCe)
                {
                    string NFserie = serieDocumento.ToString();
                    pedido = ctx.Vendas.Include("VendaItens").Include("VendaPag").Include("VendaCliente").Where(nf => nf.Modelo == "65" && nf.Serie == NFserie && nf.Numero == numeroDocumento).FirstOrDefault();
                    // o número já gravado por um envio que falhou (nfceErrorEnvio, antes da contingência) é regravado inteiro
                    ctx.VendaItens.RemoveRange(pedido.VendaItens);
                    ctx.VendaPag.RemoveRange(pedido.VendaPag);
                }
                else
                {
                    pedido = new Vendas();
                    ctx.Vendas.Add(pedido);
                }

                // Header fields come from the emission state; statusProcessamento becomes cod_sit,
                // so a saved row holds, for example, 100 when authorised, -100 in offline
                // contingency or -101 after a failed send.
                pedido.Modelo = "65";
                pedido.Serie = serieDocumento.ToString();
                pedido.Numero = numeroDocumento;
                pedido.cNF = codigoSegurancaChaveAcesso;
                pedido.TotalLiquido = oVenda.Total;
                pedido.ProtocoloAutorizacao = numeroProtocoloProcessamento;
                pedido.CHV_NFE = chaveAcesso;
                pedido.cod_sit = statusProcessamento;
                pedido.Despesas = oVenda.Acrescimo;
                pedido.dt_nota = dataEmissao;
                pedido.dt_recebimento = dataProcessamento;
                pedido.dtModify = DateTime.Now;
                pedido.Emitente = 1;
                pedido.Frete = 0;
                pedido.id_troca = null;
                pedido.ind_frt = 0;
                pedido.ind_pgto = 0;
                pedido.NFe_XML = xmlNfeAssinada;
                pedido.Xml_Autorizacao = xmlProtocoloAutorizacaoNfe;
                // Operator, shift and reference date come from the static login state of boVenda.
                pedido.Operator = boVenda.Login.Operador;
                pedido.id_turno = boVenda.Login.Turno;
                pedido.DtRef = boVenda.Login.DtRef_Movimento();

                //------- INSERT ITEMS --------------------------  

                for (int iItem = 0; iItem < oVenda.ListaItens.Count; iItem++)
                {
                    // First pass writes the non-kit items with the seq_item the component assigned
                    // in FinalizarVenda; each looks up its M_Item by barcode, and First throws
                    // when no match exists.
                    boVenda.ItemVenda itemVenda = oVenda.ListaItens[iItem];
                    if (itemVenda.Kit > 0) continue;

                    VendaItens item = new VendaItens();
                    pedido.VendaItens.Add(item);

                    var miVenda = ctx.M_Item.Include("Mercadoria.Aliquota").First(mI => mI.codbar == itemVenda.Codbar);
                    item.codbar = miVenda.codbar;
                    item.seq_item = itemVenda.numeroItemSat;
                    // PadRight before Substring keeps short descriptions from throwing, and Trim
                    // removes the padding again: "CAFE" is padded to 40, cut to 40 and ends as
                    // "CAFE", while a longer description keeps only its first 40 characters.
                    item.Descricao = itemVenda.Descricao.PadRight(40, ' ').Substring(0, 40).Trim();
                    item.quantidade = itemVenda.Qtd;
                    item.decimal_qtd = itemVenda.Qtd_CasasDecimais;
                    item.ValorUnitario = itemVenda.ValorUnitario;
                    item.decimal_unit = itemVenda.ValorUnitario_CasasDecimais;
                    item.Acrescimo = itemVenda.Acrescimo;
                    item.Desconto = itemVenda.Desconto;
                    item.AcrescimoRateio = 0;
                    item.DescontoRateio = itemVenda.DescontoRateio;
                    item.SubTotal = itemVenda.subTotal;
                    item.sigla_unid = itemVenda.ItemCadastro.Mercadoria.Unidade.sigla_unid.Trim();
                    item.CFOP = itemVenda.Cfop;
                    if (itemVenda.Vendedor != null)
                        item.cod_vendedor = itemVenda.Vendedor.Id_Funcionario;
                    item.Obs = itemVenda.Obs;
                    item.Kit = itemVenda.Kit;


                    if (itemVenda.ICMS != null)
                    {
                        item.ICMS_ALIQ = itemVenda.ICMS.Aliquota;
                        // The stored CST is origin followed by CST, so origin 0 with CST "00"
                        // gives "000". The ICMS value is subTotal times the rate, 50.00 at 18%
                        // giving 9.00, without the rounding used in FinalizarVenda.
                        item.ICMS_CST = itemVenda.ICMS.Origem.ToString() + itemVenda.ICMS.CST;
                        item.ICMS_VL_BC = itemVenda.subTotal;
                        item.ICMS_VL = itemVenda.subTotal * (itemVenda.ICMS.Aliquota / 100);
                        item.cod_aliq = miVenda.Mercadoria.Aliquota != null ? miVenda.Mercadoria.Aliquota.Sigla : "";
                    }
                }

                // Kits and cancelled items get sequence numbers after the highest numeroItemSat in
                // the list: with items numbered 1 to 3, two kit items become 4 and 5 and a
                // cancelled item 6.
                int lastSeq = oVenda.ListaItens.OrderBy(i => i.numeroItemSat).LastOrDefault().numeroItemSat;

                var kits = oVenda.ListaItens.Where(i => i.Kit > 0).ToList();

                foreach (var item in kits)
                {
                    lastSeq = SalvarSQL_InsertItem(ctx, pedido, lastSeq, item, false);
                }

                foreach (boVenda.ItemVenda item in oVenda.ListaItensCancelados)
                {
                    lastSeq = SalvarSQL_InsertItem(ctx, pedido, lastSeq, item, true);

                }

                // The customer block runs only when a CPF/CNPJ was given. The existing
                // VendaCliente is reused or a new one created; the number is stored as digits
                // only, and the name is trimmed and then padded and cut to exactly 40 characters,
                // trailing spaces included.
                if (!string.IsNullOrWhiteSpace(oVenda.oDadosCliente.CpfCnpj))
                {
                    Cliente _cliente = ctx.Cliente.Where(c => c.Cpf_Cnpj == oVenda.oDadosCliente.CpfCnpj).FirstOrDefault();
                    if (_cliente == null)
                        _cliente = new Cliente { Cpf_Cnpj = NtClass.Code.Util.ChrTran(oVenda.oDadosCliente.CpfCnpj, "/*-.,", ""), Nome_Razao = oVenda.oDadosCliente.Nome, DtModify = DateTime.Now, Operator = boVenda.Login.Operador };

                    VendaCliente _vendaCliente = pedido.VendaCliente ?? new VendaCliente();
                    _vendaCliente.cpf_cnpj = NtClass.Code.Util.ChrTran(oVenda.oDadosCliente.CpfCnpj, "/*-.,", "");
                    _vendaCliente.nome_razao = oVenda.oDadosCliente.Nome.Trim().PadRight(40, ' ').Substring(0, 40);
                    pedido.VendaCliente = _vendaCliente;
                }

                //------- INSERT FORMA PAGAMENTO -------------------------
                foreach (boVenda.ItemPagamento formaPagamento in oVenda.ListaPagamentos)
                {
                    // Each payment becomes one VendaPag, with its payment code left-padded to two
                    // digits.
                    VendaPag Pag = new VendaPag();
                    pedido.VendaPag.Add(Pag);

                    Pag.CodForma = formaPagamento.CodigoMeioPagamento.ToString().PadLeft(2, '0');
                    Pag.Valor = formaPagamento.ValorPago;
                    Pag.ContraVale = formaPagamento.ContraVale;
                    Pag.Divida = formaPagamento.Divida;
                    Pag.TipoFormaPagamento = (int)formaPagamento.TipoPagamento;
                    Pag.CodAdmCDC = formaPagamento.CodAdmCDC;
                    Pag.BandeiraCartao = formaPagamento.BandeiraCartao;
                    Pag.Troca = formaPagamento.Troca;
                }

                // Change is recorded as a negative payment: 100.00 paid on a total of 85.00 adds a
                // row of -15.00. Its code is "01" unless a payment form whose description starts
                // with "DINH" exists, in which case that form's code is used, formatted to two
                // digits.
                if (oVenda.ValorPago > oVenda.Total)
                {
                    VendaPag Pag = new VendaPag();
                    pedido.VendaPag.Add(Pag);
                    Pag.CodForma = "01";
                    Pag.Valor = (oVenda.ValorPago - oVenda.Total) * -1;
                    var formaPgto = ctx.FormasPgto.Where(f => f.DescForma.ToUpper().StartsWith("DINH")).FirstOrDefault();
                    if (formaPgto != null)
                        Pag.CodForma = formaPgto.CodForma.ToString("00");
                }


                ctx.SaveChanges();

                // The generated id is kept for the caller; Clear then resets the per-document
                // fields, so NumeroNF and SerieNF return 0 afterwards.
                Id_VendaSQL = pedido.id_Venda;

            }

            Clear();
            return true;
        }

        /// <summary>
        /// Appends one kit or cancelled item with the next sequence number and returns that number
        /// for the following call; unlike the first loop it sets ind_mov, writes no ICMS data and
        /// leaves cod_aliq empty.
        /// </summary>
        private int SalvarSQL_InsertItem(Entities context, Vendas pedido, int lastSeq_Item, boVenda.ItemVenda itemVenda, bool Cancelado)
        {
            lastSeq_Item++;
            VendaItens item = new VendaItens();
            pedido.VendaItens.Add(item);
            item.CanceladoItem = Cancelado;

            var miVenda = context.M_Item.First(mI => mI.codbar == itemVenda.Codbar);
            item.codbar = miVenda.codbar;
            item.seq_item = lastSeq_Item;
            item.Descricao = itemVenda.Descricao.PadRight(40, ' ').Substring(0, 40).Trim();
            item.quantidade = itemVenda.Qtd;
            item.decimal_qtd = itemVenda.Qtd_CasasDecimais;
            item.ValorUnitario = itemVenda.ValorUnitario;
            item.decimal_unit = itemVenda.ValorUnitario_CasasDecimais;
            item.Acrescimo = itemVenda.Acrescimo;
            item.Desconto = itemVenda.Desconto;
            item.SubTotal = itemVenda.subTotal;
            item.ind_mov = true;
            item.sigla_unid = itemVenda.ItemCadastro.Mercadoria.Unidade.sigla_unid.Trim();
            item.CFOP = itemVenda.Cfop;
            if (itemVenda.Vendedor != null)
                item.cod_vendedor = itemVenda.Vendedor.Id_Funcionario;
            item.Obs = itemVenda.Obs;
            item.Kit = itemVenda.Kit;

            item.cod_aliq = "";
            return lastSeq_Item;
        }
        /// <summary>
        /// 
        /// Limpa os campos da classe
        /// 
        /// </summary>
        private void Clear()
        {
            // Resets the per-document state but leaves the protocol number, processing date,
            // digest, security code, emission date, identificador and xmlUltimaVenda untouched, so
            // Protocolo, Imprimir and ChaveDeAcesso can still use them after SalvarSQL.
            numeroDocumento = 0;
            serieDocumento = 0;
            statusProcessamento = 0;
            chaveAcesso = "";
            xmlAssinatura = "";
            x509Certificate = "";
            signatureValue = "";
            xmlNfeAssinado = "";
            nomeArquivoLote = "";
            statusProcessamento = 0;
            motivoProcessamento = "";
            ambienteProcessamento = 0;
            versaoAplicacaoProcessamento = "";
            chaveProcessamento = "";
            xmlProtocoloAutorizacaoNfe = "";
            xmlProtocoloTransmissao = "";
            statusTransmissao = 0;
            motivoTransmissao = "";
            numeroReciboTransmissao = "";
            xmlNfeAssinada = "";

        }

        public bool CancelarVendaXML(string xml)
        {
            return false;
        }

        /// <summary>
        /// Cancels a stored NFC-e by sending a cancellation event with sequence 1 and the given
        /// justification. The key and authorisation protocol come from the Vendas row, but the CNPJ
        /// comes from the loaded oVenda, so a sale must have been loaded first.
        /// </summary>
        public bool CancelarVendaXML(int idVenda, string justifi)
        {
            DateTime now = DateTime.Now;
            CriarDiretorios(now);
            string chave;
            string CNPJ;
            string justificativa;
            string protocoloProcessamento;
            int sequenciaEvento;
            UfHomologada uf;
            TipoAmbiente ambiente;
            string nomeArquivoEvento;

            using (Entities ctx = new Entities(JetLojaSQL.StringConnection()))
            {
                var venda = ctx.Vendas.Where(x => x.id_Venda == idVenda).FirstOrDefault();
                chave = venda.CHV_NFE;
                CNPJ = oVenda.estabelecimento.CNPJ;
                justificativa = justifi;
                protocoloProcessamento = venda.ProtocoloAutorizacao;
                sequenciaEvento = 1;
                uf = getUfServico();
                ambiente = getTipoAmbiente();

                NomeCertificado = ParametrosSQL.NFCe.NomeCertificado.Valor;
                // A fresh component is used for the event, replacing any document held by the
                // previous instance.
                nfce = new ProxyNfe();

                if (nfce.MensagensErro == null) nfce.MensagensErro = new List<string>();

                if (!nfce.IniciarCancelamentoVenda())
                    return nfceError();


                nfce.SelecionarCertificadoNome(NomeCertificado);

                if (!nfce.DefinirDadosCancelamento(chave, CNPJ, uf, now, sequenciaEvento, ambiente, justificativa, protocoloProcessamento))
                    return nfceError();


                string IdCancelamento = "";
                if (!nfce.CalcularIdCancelamento(ref IdCancelamento))
                    return nfceError();

                // The event file goes into the Log_NFe folder of the current date, not of the
                // note's date.
                nomeArquivoEvento = DiretorioRetornoSessao + "NFe" + chave + "-canc.xml";

                string xmlAssinatura = "";
                string digestValue = "";
                string x509Certificate = "";
                string signatureValue = "";

                if (!nfce.SerializarCancelamentoParaArquivo(nomeArquivoEvento))
                    return nfceError();

                string xmlAssinado = "";
                // Signs the infEvento element; the signed text returned in xmlAssinado is what
                // SalvarCancelamento stores.
                if (!nfce.AssinarXml(nomeArquivoEvento, "infEvento", ref xmlAssinatura, ref digestValue, ref x509Certificate, ref signatureValue, ref xmlAssinado, nomeArquivoEvento))
                    return nfceError();

                string nomeLoteEvento = "";
                if (!nfce.CriarXmlLoteCancelamento(nomeArquivoEvento, ref nomeLoteEvento)) return nfceError();

                string retorno = "";
                int eventoStatus = 0;
                string eventoMotivo = "";
                string eventoNumeroProtocolo = "";
                int eventoCreateTPEventoXML = 0;
                string eventoProtocolo = "";
                DateTime eventoDataProcessamento = new DateTime();
                string eventoVersaoAplicacao = "";
                int eventoType = 0;
                string eventoTypeDescription = "";
                string eventoXmlRecibo = "";

                if (!nfce.EnviarLoteEventoDoArquivo(nomeArquivoEvento, uf, ambiente, ref retorno, ref eventoStatus, ref eventoMotivo,
                    ref eventoNumeroProtocolo, ref eventoCreateTPEventoXML, ref eventoProtocolo, ref eventoDataProcessamento, ref eventoVersaoAplicacao, ref eventoType, ref eventoTypeDescription, ref eventoXmlRecibo))
                    return nfceError();


                // Only status 135 counts as cancelled; on any other result the event file is
                // deleted and the SEFAZ reason is shown, and the database is left as it was.
                if (eventoStatus != 135)
                {
                    File.Delete(nomeArquivoEvento);
                    nfce.MensagensErro.Add("Erro ao cancelar a nota." + eventoMotivo);
                    return nfceError();
                }

                oVenda.JustificativaCancelamento = justificativa;

                // The cancellation record and the new cod_sit are saved through TrataErroSQL, and
                // the returned receipt is written as ProcCanc<key>.xml to the backup folder of the
                // current date.
                var _ret = daoUtil.TrataErroSQL<bool>(() => SalvarCancelamento(ctx, venda, justificativa, IdCancelamento, xmlAssinado, eventoStatus, eventoNumeroProtocolo, eventoXmlRecibo));

                File.WriteAllText(DiretorioCopiaSeguranca + "ProcCanc" + chave + ".xml", eventoXmlRecibo);

            }

            return true;

        }

        /// <summary>
        /// Adds a model 65 cancellation record to the sale, stores the event status as cod_sit and
        /// saves. When the sale is linked to an exchange, every item of that exchange is set to
        /// quantity zero and a note with the cancellation time is appended to its Obs before a
        /// second save.
        /// </summary>
        private bool SalvarCancelamento(Entities ctx, Vendas venda, string justificativa, string IdCancelamento, string xmlAssinado, int eventoStatus, string eventoNumeroProtocolo, string eventoXmlRecibo)
        {
            VendasCancelamento cancelamento = new VendasCancelamento();
            venda.VendasCancelamento.Add(cancelamento);
            cancelamento.Protocolo = eventoNumeroProtocolo;
            cancelamento.Justificativa = justificativa;
            cancelamento.IdCancelamento = IdCancelamento;
            cancelamento.Modelo = "65";
            cancelamento.XmlCancelamento = xmlAssinado;
            cancelamento.XmlProtocolo = eventoXmlRecibo;
            venda.cod_sit = eventoStatus;
            ctx.SaveChanges();

            if (venda.id_troca != null && venda.id_troca != 0)
            {
                var troca = ctx.Acertos.Where(t => t.id_Acertos == venda.id_troca).FirstOrDefault();
                if (troca != null)
                {
                    troca.AcertoItem = ctx.AcertoItem.Where(i => i.id_Acertos == troca.id_Acertos).ToList();

                    foreach (var item in troca.AcertoItem)
                    {
                        item.qtd = 0;
                    }
                    troca.Obs += "\nCupom Cancelado em " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                    ctx.SaveChanges();
                }
            }

            return true;
        }

        /// <summary>
        /// Prints the DANFE from the protocol, processing date and digest held in the fields,
        /// filled by FinalizarVenda or by the second CarregarVenda overload. A printer passed in
        /// replaces the sale's printer; when VerificarImpressoraNaoFiscal fails nothing is printed,
        /// and component errors are shown through nfceError without being returned.
        /// </summary>
        public void Imprimir(ImpressaoNaoFiscal.Infra.NaoFiscalBase impressora = null)
        {
            if (impressora != null)
                oVenda.ImpressoraNaoFiscal = impressora;


            // The thread culture is switched to the invariant culture while the DANFE is
            // assembled, so numbers formatted during it use a dot as decimal separator.
            System.Globalization.CultureInfo cultura = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            try
            {
                if (!oVenda.VerificarImpressoraNaoFiscal())
                    return;

                // The printer class is mapped to the component's printer label; both cases pass
                // the same Windows printer name and width and differ only in that label.
                if (oVenda.ImpressoraNaoFiscal is ImpressaoNaoFiscal.Daruma.DR_700)
                    nfce.DefinirImpressoraNaoFiscal("DARUMA", oVenda.ImpressoraNaoFiscal.NomeImpressoraWindows, 57, "");

                if (oVenda.ImpressoraNaoFiscal is ImpressaoNaoFiscal.Epson.EpsonBase)
                    nfce.DefinirImpressoraNaoFiscal("EPSON TM-20", oVenda.ImpressoraNaoFiscal.NomeImpressoraWindows, 57, "");


                string nomeArquivoImpressao = "";


                if (!nfce.MontarEspelhoDanfeNfce(false, IdToken, Token, ufServico, numeroProtocoloProcessamento, dataProcessamento, digestValue, ref nomeArquivoImpressao, false))
                    nfceError();
                else
                {
                    if (!nfce.ImprimirDanfeNfce(nomeArquivoImpressao))
                        nfceError();
                }
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = cultura; // a cultura do caixa (pt-BR) volta depois do DANFE
            }
        }

        /// <summary>
        /// 
        /// Retorna o identificador da venda no formato NFce_serie_numero
        /// 
        /// </summary>
        public string IdentificadorVenda()
        {
            // The identifier is computed once and cached, and only while statusProcessamento is
            // 100; series 1 and number 250 give "NFce_1_250". Called after Clear, it stays null
            // unless it was cached before.
            if (string.IsNullOrEmpty(identificador))
            {
                if (statusProcessamento == 100)
                {
                    identificador = "NFce_" + string.Format("{0}_{1}", serieDocumento, numeroDocumento);
                }
            }
            return identificador;
        }

        #region Métodos de comunicação e tratamento de erro

        /// <summary>
        /// Checks the SEFAZ status service and sets the emission mode from the answer, after
        /// deleting old ConsultaStatuServico*.xml files from the working directory. On success
        /// contingency is cleared and emission returns to normal; on failure SP stops with a
        /// message and other states enter offline contingency.
        /// </summary>
        public bool EmissorAtivo()
        {
            DirectoryInfo diretorio = new DirectoryInfo(".\\");
            foreach (System.IO.FileInfo arquivo in diretorio.EnumerateFiles("ConsultaStatuServico*.xml"))
            {
                arquivo.Delete();
            }

            // The component is created lazily here with logging on and the certificate selected;
            // this is one of the paths that make nfce exist before AtualizarStatusNFe uses it.
            if (this.nfce == null)
            {
                this.nfce = new ProxyNfe();
                this.nfce.AtivarLog();
                if (!this.nfce.SelecionarCertificadoNome(NomeCertificado))
                {
                    nfceError();
                }
            }

            bool retorno = this.nfce.ConsultarStatusServico(tipoAmbiente, this.ufServico);
            if (retorno)
            {
                // A fixed early date and a null justification mean no contingency; the null
                // justification also makes the next SetModoContingencia ask the operator again.
                this.DataHoraEntradaContingencia = new DateTime(1980, 1, 1);
                this.JustificativaContingencia = null;
                this.tipoEmissaoNfe = TipoEmissaoNfe.tenNormal;
            }
            else
            {
                if (getUfServico() == UfHomologada.SP)
                {
                    MessageBox.Show("Não foi possivel estabelecer comunicação com o servidor da SEFAZ.");
                    nfceError();
                    return false;
                }

                return SetModoContingencia();

            }
            return true;
        }

        /// <summary>
        /// SP gets no offline contingency here and only reports the failure. Elsewhere emission
        /// switches to offline with status EmitidaEmContingenciOffLine. The justification is asked
        /// only while none is stored: OK stores it with the entry time, Retry checks the service
        /// again through EmissorAtivo, Cancel returns false, and any other result keeps offline
        /// mode and returns true.
        /// </summary>
        private bool SetModoContingencia()
        {
            if (getUfServico() == UfHomologada.SP)
            {
                MessageBox.Show("Não foi possivel estabelecer comunicação com o servidor.");
                return false;
            }

            tipoEmissaoNfe = TipoEmissaoNfe.tenOffLine;
            statusProcessamento = -100;

            if (this.JustificativaContingencia == null)
            {
                NfeJustificativaContingencia xForm = new NfeJustificativaContingencia();
                DialogResult result = xForm.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    this.JustificativaContingencia = xForm.Justificativa;
                    this.DataHoraEntradaContingencia = DateTime.Now;
                }
                else if (result == System.Windows.Forms.DialogResult.Retry)
                {
                    return this.EmissorAtivo();
                }
                else if (result == System.Windows.Forms.DialogResult.Cancel)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Resolves one pending row. A row in offline contingency is sent again from its saved XML
        /// and, on status 100, marked authorised with its protocol. A row whose send failed is
        /// queried at SEFAZ from its stored XML: status 217 voids the number, and status 100
        /// cancels the note because another one was issued in contingency. The component must
        /// already exist.
        /// </summary>
        internal void AtualizarStatusNFe(Vendas item)
        {
            nfce.SelecionarCertificadoNome(NomeCertificado);
            if (item.cod_sit == (int)COD_SIT.EmitidaEmContingenciOffLine)
            {
                string diretorioNfe = CriarStringDiretorio(item.dt_nota.Value, "Log_NFe"); // onde FinalizarVenda grava o -nfe.xml (DiretorioRetornoSessao)

                string arquivoNfe = diretorioNfe + "NFe" + item.CHV_NFE + "-nfe.xml";
                string lote = "";

                string numeroProtocoloProcessamento = "", retorno = "";

                nfce.ValidarXml(arquivoNfe, schemaVenda);
                nfce.CriarLoteNfe(arquivoNfe, ref lote);
                // The send fills the class fields for status, digest and XML, so afterwards they
                // describe this resent note; SalvarSqlStatusNFe then reads statusProcessamento and
                // xmlProtocoloTransmissao from them.
                nfce.EnviarLoteNfeDoArquivo(lote, this.ufServico, this.tipoAmbiente,
                    ref statusTransmissao, ref motivoTransmissao, ref numeroReciboTransmissao,
                    ref statusProcessamento, ref motivoProcessamento, ref ambienteProcessamento, ref chaveProcessamento, ref numeroProtocoloProcessamento, ref digestValue, ref dataProcessamento, ref versaoAplicacaoProcessamento, ref xmlNfeAssinada, ref xmlProtocoloTransmissao, ref retorno);

                if (statusProcessamento == 100)
                {
                    item.cod_sit = (int)COD_SIT.AutorizadoUsodaNFe;
                    daoUtil.TrataErroSQL<bool>(() => SalvarSqlStatusNFe(item, numeroProtocoloProcessamento));
                }
            }


            if (item.cod_sit == (int)COD_SIT.ErroAoEnviar)
            {
                // The stored NFe_XML is written to the Consultas folder as <key>-con.xml, and that
                // file is what ConsultarStatusNfe receives.
                string texto = item.NFe_XML.Trim();
                string chave = item.CHV_NFE;
                string fileName = this.DiretorioConsultas + "\\" + chave + "-con.xml";
                File.WriteAllText(fileName, texto);

                int StatusDaNotaRetornoDeConsulta = 0;
                string motivoProcessamento = "";
                int cUf = 0;
                string chvNfe = "";
                DateTime dataProcessamento = new DateTime();
                string protocoloAutorizacao = "";
                string digestValue = "";
                string versaoAplicacao = "";

                //Traz o CodSit Caso exista o arquivo de destino com -ret.xml, caso contrario se o arquivo não existe significa que não chegou ao SEFAZ
                nfce.ConsultarStatusNfe(fileName, (int)this.tipoAmbiente, (int)this.ufServico, chave, ref StatusDaNotaRetornoDeConsulta, ref motivoProcessamento, ref cUf, ref chvNfe, ref dataProcessamento, ref protocoloAutorizacao, ref digestValue, ref versaoAplicacao);
                if (StatusDaNotaRetornoDeConsulta == 217) //Rejeição: Nota não consta na base de dados da SEFAZ
                {
                    InutilizarNFe(item);
                }

                if (StatusDaNotaRetornoDeConsulta == 100) // Autorizado o uso da NFe
                {
                    if (CancelarVendaXML(item.id_Venda, "Houve uma falha no envio da nota e uma outra nota já foi emitida em modo de contingencia."))
                    {
                        item.cod_sit = (int)COD_SIT.DocumentoCancelado;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the duplicate rejection (its status and processing date, an empty protocol and
        /// the authorisation XML) onto the row already stored for the same model, series, number
        /// and security code, then releases the reservation.
        /// </summary>
        private void AtualizarRejeicaoPorDuplicidade()
        {
            var old = daoNFe.SelecionarNfe(65, serieDocumento, numeroDocumento, codigoSegurancaChaveAcesso);

            SalvarSqlStatusNFe(old, statusProcessamento, dataProcessamento, "", xmlProtocoloAutorizacaoNfe);
            ApagarReservaNumeracaoNFce();
        }

        /// <summary>
        /// Updates cod_sit, protocol and authorisation XML of a row; only the protocol is passed
        /// in, the status and XML come from the fields filled by the last send.
        /// </summary>
        private bool SalvarSqlStatusNFe(Vendas item, string protocoloProcessamento)
        {
            Vendas venda;
            using (Entities ctx = new Entities(JetLojaSQL.StringConnection()))
            {
                venda = ctx.Vendas.Where(nt => nt.id_Venda == item.id_Venda).FirstOrDefault();
                venda.cod_sit = statusProcessamento;
                venda.ProtocoloAutorizacao = protocoloProcessamento;
                venda.Xml_Autorizacao = xmlProtocoloTransmissao;
                ctx.SaveChanges();
            }

            return true;
        }

        /// <summary>
        /// Same update with every value passed in; used for duplicate rejections and for
        /// inutilização results.
        /// </summary>
        private bool SalvarSqlStatusNFe(Vendas item, int statusProcessamento, DateTime dataProcessamento, string numeroProtocoloProcessamento, string xmlReciboProcessamento)
        {
            Vendas venda;
            using (Entities ctx = new Entities(JetLojaSQL.StringConnection()))
            {
                venda = ctx.Vendas.Where(nt => nt.id_Venda == item.id_Venda).FirstOrDefault();
                venda.cod_sit = statusProcessamento;
                venda.ProtocoloAutorizacao = numeroProtocoloProcessamento;
                item.dtModify = dataProcessamento;
                venda.Xml_Autorizacao = xmlReciboProcessamento;
                ctx.SaveChanges();
            }
            return true;
        }

        /// <summary>
        /// Requests inutilização of a single number, with start and end both item.Numero, for the
        /// note's two-digit year, series and model. The request XML is written to the Xml_Nfe
        /// folder of the note date, signed on its infInut element and sent; only status 102 updates
        /// the database and item.cod_sit.
        /// </summary>
        internal void InutilizarNFe(Vendas item)
        {
            string diretorioNfe = CriarStringDiretorio(item.dt_nota.Value, "Xml_Nfe");
            string arquivoInutilizacao;

            arquivoInutilizacao = string.Format("{0}{1}", diretorioNfe, "NFe" + item.CHV_NFE + "-ped-inu.xml");
            nfce.GravarXmlInutilizacao(this.tipoAmbiente,
                                        this.ufServico,
                                        Convert.ToInt32(item.dt_nota.Value.ToString("yy")),
                                        oVenda.estabelecimento.CNPJ,
                                        Convert.ToInt32(item.Modelo),
                                        Convert.ToInt32(item.Serie),
                                        item.Numero,
                                        item.Numero,
                                        "Erro na emissão da NFe",
                                        arquivoInutilizacao);

            nfce.SelecionarCertificadoNome(NomeCertificado);

            string xmlAssinatura = "", digestValue = "", x509Certificate = "", signatureValue = "", xmlAssinado = "";
            //Cria o XMl de assinatura
            nfce.AssinarXml(arquivoInutilizacao, "infInut", ref xmlAssinatura, ref digestValue, ref x509Certificate, ref signatureValue, ref xmlAssinado, arquivoInutilizacao);

            int statusRetornoInutilizacao = 0;
            string motivoRetornoInutilizacao = "";
            int statusProcessamento = 0;
            string motivoProcessamento = "";
            string erroOrigem = "";
            int ambienteProcessamento = 0;
            string chaveProcessamento = "";
            int cUF = 0, ano = 0, modelo = 0;
            DateTime dataProcessamento = new DateTime();
            string numeroProtocoloProcessamento = "", xmlReciboProcessamento = "", versao = "";

            if (!nfce.EnviarSolicitacaoInutilizacaoNumeroDoArquivo(
                arquivoInutilizacao, this.ufServico,
                this.tipoAmbiente, ref statusRetornoInutilizacao, ref motivoRetornoInutilizacao,
                ref statusProcessamento, ref motivoProcessamento, ref erroOrigem,
                ref ambienteProcessamento, ref chaveProcessamento, ref cUF, ref ano, ref modelo, ref dataProcessamento,
                ref numeroProtocoloProcessamento, ref versao, ref xmlReciboProcessamento))
            { }

            if (statusProcessamento == 102) //Numeração Inutilizada
            {
                daoUtil.TrataErroSQL<bool>(() => SalvarSqlStatusNFe(item, statusProcessamento, dataProcessamento, numeroProtocoloProcessamento, xmlReciboProcessamento));
                item.cod_sit = statusProcessamento;
            }
        }


        #endregion


        public void CopiarVendaErroSQL()
        {
        }

        public bool SalvarXMLSQL(string xml)
        {
            return false;
        }

        /// <summary>
        /// Returns the key from the last emission; when Clear has emptied it, LoadIdentity recovers
        /// it from xmlUltimaVenda.
        /// </summary>
        public string ChaveDeAcesso()
        {
            if (string.IsNullOrWhiteSpace(chaveAcesso))
            {
                LoadIdentity();
            }
            return chaveAcesso;
        }

        /// <summary>
        /// Deserialises the last signed XML into the component and reads the key from it; when
        /// parsing fails chaveAcesso stays empty.
        /// </summary>
        private void LoadIdentity()
        {
            if (nfce.DesserializarVenda(xmlUltimaVenda))
                nfce.ObterChaveAcesso(ref chaveAcesso);
        }

        public int NumeroNF()
        {
            return numeroDocumento;
        }

        public int SerieNF()
        {
            return serieDocumento;
        }

        public string Protocolo()
        {
            return numeroProtocoloProcessamento;
        }
    }
}
