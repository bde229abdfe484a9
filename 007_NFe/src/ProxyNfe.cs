/*
 * Wraps five inner objects behind one COM-visible class: sale building, signing, communication,
 * printing and validation. A COM client uses it to build an electronic invoice, then sign,
 * validate, batch, transmit, print and cancel it, through calls that return bool. Most public
 * methods forward their arguments unchanged to one inner object. When that call returns false, the
 * method copies the inner object's last error into the shared MensagensErro list and, if logging
 * is on, writes it to the log. The sale is built up inside bllNfe across many calls on the same
 * instance. The certificate chosen on bllAssinatura is passed into each communication call that
 * takes one.
 */
using Nfe.Assinatura;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

namespace Nfe
{
    /// <summary>
    /// ProgId gives the name COM clients use to create the class. AutoDual builds a dual class
    /// interface from the public members, so adding, removing or reordering public methods changes
    /// the interface that early-bound clients compiled against. ComVisible exposes the type, and
    /// the public parameterless constructor is what COM activation calls. Ref parameters reach COM
    /// callers as by-reference arguments. Parameters with defaults appear as optional ones.
    /// </summary>
    [ProgId("ProxyNfe")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class ProxyNfe
    {
        #region Atributos

        /// <summary>
        /// Holds the sale being built. Identification, items, taxes, parties, transport,
        /// serialization, lot creation and cancellation data all go through it. It is also passed
        /// whole to bllImpressao when a DANFE mirror or QR code URL is built, so those read the
        /// sale as it stands at that moment.
        /// </summary>
        private BllNfe bllNfe;
        /// <summary>
        /// Certificate source. The constructor loads it, and SelecionarCertificadoNome chooses from
        /// it. The five communication calls that take a certificate read it through
        /// CertificadoAtivo or ObterCertificadoAtivo at the moment they run.
        /// </summary>
        private BllAssinatura bllAssinatura;
        /// <summary>
        /// Receives batch, transmission, status query, event, disablement and proc-file calls. The
        /// calls that need a certificate get bllAssinatura's active one as an explicit argument.
        /// </summary>
        private BllComunicacao bllComunicacao;
        /// <summary>
        /// Receives printer setup, DANFE printing, DANFE mirror building and QR code URL building.
        /// </summary>
        private BllImpressao bllImpressao;        
        /// <summary>
        /// Used only by ValidarXml, which hands it an XML file name and a schema file name.
        /// </summary>
        private BllValidacao bllValidacao;

        /// <summary>
        /// Error messages collected from every failed inner call on this instance, in the order
        /// they happened. It stays null until the first non-blank message arrives. No method in
        /// this class clears it, so entries from earlier sales remain and the list grows for the
        /// life of the object.
        /// </summary>
        private List<string> mensagensErro;

        /// <summary>
        /// Set only when the public CarregarCertificados succeeds. The constructor calls
        /// bllAssinatura.CarregarCertificados directly and leaves this false. As a result, the
        /// first SelecionarCertificadoNome loads the certificates again before selecting.
        /// </summary>
        private bool certificadosCarregados = false;

        /// <summary>
        /// Controls every Funcoes.Logar call except the start line written by AtivarLog. It starts
        /// false and only AtivarLog sets it; nothing here sets it back. Errors go into
        /// MensagensErro whether or not it is set.
        /// </summary>
        private bool logAtivado = false;
        #endregion Atributos

        #region Propriedades
        /// <summary>
        /// Exposed with a public setter, so a COM client can replace the list or set it to null.
        /// AdicionarErro creates a new list when it finds null, and ObterErro and ObterUltimoErro
        /// treat null as zero errors.
        /// </summary>
        public List<string> MensagensErro
        {
            get { return mensagensErro; }
            set { mensagensErro = value; }
        }
        #endregion Propriedades

        #region Contrutor
        /// <summary>
        /// Creates all five inner objects at once, so the certificate store is loaded even if the
        /// client never signs. The result of the load is discarded. If the load fails, nothing goes
        /// into MensagensErro and certificadosCarregados stays false, leaving the next
        /// SelecionarCertificadoNome to try again through CarregarCertificados.
        /// </summary>
        public ProxyNfe()
        {
            bllNfe = new BllNfe();

            bllAssinatura = new BllAssinatura();
            bllAssinatura.CarregarCertificados();

            bllComunicacao = new BllComunicacao();
            bllImpressao = new BllImpressao();            
            bllValidacao = new BllValidacao();
        }
        #endregion Construtor

        #region Métodos

        #region Métodos Públicos
        /// <summary>
        /// Returns bllNfe's result directly, with no error capture or logging. A false here leaves
        /// MensagensErro unchanged, so ObterUltimoErro still returns whatever older message was
        /// last stored. DefinirIdentificacao also calls this on its failure path.
        /// </summary>
        public bool IniciarVenda()
        {
            return bllNfe.IniciarVenda();
        }

        /// <summary>
        /// Forwards all nineteen identification arguments to bllNfe in the same order. The three
        /// DateTime parameters are required even where a caller has no meaningful value for them.
        /// The enum parameters accept whatever the COM caller passes, with no range check in the
        /// proxy.
        /// </summary>
        public bool DefinirIdentificacao(string codigoUfEmitente, string codigoSegurancaChaveAcesso, string naturezaOperacao,
                                         IndicadorFormaPagamentoNfe indicadorFormaPagamento, TipoOperacao tipoOperacao, IndicadorLocalDestino identificadorLocalDestino,
                                         string codigoMunicipioFatoGerador, FormatoImpressaoDanfe formatoImpressaoDanfe, TipoEmissaoNfe tipoEmissaoNfe, TipoAmbiente tipoAmbiente,
                                         FinalidadeEmissaoNfe finalidadeEmissao, IndicadorOperacaoConsumidorFinal indicadorOperacaoConsumidorFinal, IndicadorPresencaComprador indicadorPresencaComprador,
                                         ProcessoEmissao processoEmissao, string versaoProcessoEmissao, DateTime dataEmissao, DateTime dataSaida,
                                         DateTime dataContingencia, string justificativaContingencia)
        {
            var retorno = bllNfe.DefinirIdentificacao(codigoUfEmitente, codigoSegurancaChaveAcesso, naturezaOperacao, indicadorFormaPagamento, tipoOperacao, identificadorLocalDestino,
                                                       codigoMunicipioFatoGerador, formatoImpressaoDanfe, tipoEmissaoNfe, tipoAmbiente, finalidadeEmissao, indicadorOperacaoConsumidorFinal,
                                                       indicadorPresencaComprador, processoEmissao, versaoProcessoEmissao, dataEmissao, dataSaida, dataContingencia, justificativaContingencia);
            
            // The failure path differs from every other wrapper. It records the error and then
            // calls bllNfe.IniciarVenda, ignoring that call's result, and it writes no failure
            // line to the log. Only the success branch logs.
            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);
                bllNfe.IniciarVenda();
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Identificação da Nfe: Ok");
                }

                return true;
            }            
        }
        
        /// <summary>
        /// Shows the pattern most wrappers below follow. First the inner call runs. On false the
        /// inner message is copied into MensagensErro, and when logging is on it is read back
        /// through ObterUltimoErro for the log line. Unlike DefinirIdentificacao, the proxy does
        /// not restart the sale here.
        /// </summary>
        public bool DefinirNumeracaoDocumento(CodigoModeloDocumento codigoModeloDocumento, int numeroDocumento, int serieDocumento)
        {
            var retorno = bllNfe.DefinirNumeracaoDocumento(codigoModeloDocumento, numeroDocumento, serieDocumento);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    // erro starts empty because ObterUltimoErro leaves its argument untouched when
                    // the list is empty. In that case the log line ends with nothing after the
                    // colon.
                    string erro = String.Empty;
                    // Reads the newest entry in MensagensErro rather than asking bllNfe again. If
                    // bllNfe's message was blank, AdicionarErro skipped it and this returns an
                    // older error. Example: an earlier failure stored "A", this call's inner
                    // message is "  ", so the log line ends in "A".
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do número do documento: " + erro);
                }
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do número do documento: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Forwards the request to drop the current sale to bllNfe. What gets discarded is decided
        /// there, not in the proxy.
        /// </summary>
        public bool AbandonarVenda()
        {
            var retorno = bllNfe.AbandonarVenda();

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    string erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro no abandono de venda: " + erro);
                }
                                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Abandono de venda: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// The amount reaches bllNfe unchanged. The proxy does no sign, zero or upper-bound check,
        /// so any limit on a discount larger than the sale comes only from bllNfe's own result.
        /// </summary>
        public bool AplicarDescontoSubtotal(double desconto)
        {
            var retorno = bllNfe.AplicarDescontoSubtotal(desconto);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na aplicação de desconto de subtotal: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Aplicação de desconto de subtotal: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Counterpart of AplicarDescontoSubtotal for a sale-level surcharge. The double is
        /// forwarded as given, and any validation result comes back only as bllNfe's bool.
        /// </summary>
        public bool AplicarAcrescimoSubtotal(double acrescimo)
        {
            var retorno = bllNfe.AplicarAcrescimoSubtotal(acrescimo);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na aplicação de acréscimo no subtotal: " + erro);
                }

                return false;
            }
            else
            {
                if (logAtivado)
                {
                    Funcoes.Logar("Aplicação de acréscimo de subtotal: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// valorVenda is by reference, so the COM caller reads back whatever bllNfe writes into it.
        /// The proxy neither resets nor checks the value, so after a false it holds whatever bllNfe
        /// left there, possibly the caller's original input.
        /// </summary>
        public bool ObterValorVenda(ref double valorVenda)
        {
            var retorno = bllNfe.ObterValorVenda(ref valorVenda);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na obtenção do valor da venda: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Obtenção do valor de venda: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Forwards twenty-two positional arguments to bllNfe.AdicionarItem. numeroItem is by
        /// reference, so the caller gets back the value bllNfe leaves in it. The item-level methods
        /// below (taxes, discounts, surcharges, extra information, cancellation) all identify an
        /// item by an int parameter with that name.
        /// </summary>
        public bool AdicionarItem(string codigo, string ean, string descricao, double precoUnitario, double quantidade, string unidade, double desconto, double valorOutrasDespesas,
                                  string ncm, string ncmEx, string cfop, ref int numeroItem, string codigoNVE, string codigoCest, string exTipi, double quantidadeTributavel, double valorBrutoItem, 
                                  double valorLiquidoItem, double valorUnitarioTributacao, double valorTotalFrete, double valorTotalSeguro, string indicadorValorItemValorNfe)
        {
            var retorno = bllNfe.AdicionarItem(codigo, ean, descricao, precoUnitario, quantidade, unidade, desconto, valorOutrasDespesas, ncm, ncmEx, cfop,
                                                ref numeroItem, codigoNVE, codigoCest, exTipi, quantidadeTributavel, valorBrutoItem, valorLiquidoItem, valorUnitarioTributacao, valorTotalFrete, valorTotalSeguro,
                                                indicadorValorItemValorNfe);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro ao adicionar item: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Adição de item: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// The three approximate tax amounts go to bllNfe unchanged. Any check that numeroItem
        /// refers to an existing item happens there, and a rejection comes back only through the
        /// bool and MensagensErro.
        /// </summary>
        public bool DefinirValorAproximadoImpostoItem(int numeroItem, double valorAproximadoImpostosFederais, double valorAproximadoImpostosEstauais, double valorAproximadoImpostosMunicipais)
        {
            var retorno = bllNfe.DefinirValorAproximadoImpostoItem(numeroItem, valorAproximadoImpostosFederais, valorAproximadoImpostosEstauais, valorAproximadoImpostosMunicipais);

            if(!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do valor aproximado dos impostos do item: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do valor aproximado dos impostos: Ok");
                }

                return true;
            }
        }
        
        /// <summary>
        /// Forwards free text for one item. The proxy neither trims it nor limits its length.
        /// </summary>
        public bool AdicionarInformacaoAdicionalItem(int numeroItem, string informacaoAdicional)
        {
            var retorno = bllNfe.AdicionarInformacaoAdicionalItem(numeroItem, informacaoAdicional);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição de informações adicionais do item: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição de informações adicionais: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Per-item discount, separate from AplicarDescontoSubtotal's sale-level one. Both are
        /// forwarded to bllNfe, and the proxy does not compare either amount with the item's value.
        /// </summary>
        public bool AplicarDescontoItem(int numeroItem, double desconto)
        {
            var retorno = bllNfe.AplicarDescontoItem(numeroItem, desconto);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na aplicação de desconto do item: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Aplicação de desconto do item: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Per-item surcharge. The amount is forwarded unchanged, and only bllNfe decides whether
        /// numeroItem and the value are acceptable.
        /// </summary>
        public bool AplicarAcrescimoItem(int numeroItem, double acrescimo)
        {
            var retorno = bllNfe.AplicarAcrescimoItem(numeroItem, acrescimo);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na aplicação de acréscimo no item: " + erro);
                }
                                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Aplicação de acréscimo no item: ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Returns retorno itself instead of a literal in each branch. The caller gets the same
        /// bool as with the other wrappers, and the error and logging steps match them too.
        /// </summary>
        public bool CancelarItem(int numeroItem)
        {
            var retorno = bllNfe.CancelarItem(numeroItem);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro no cancelamento do item: " + erro);
                }                
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Cancelamento do item: Ok");

                }
            }

            return retorno;
        }

        /// <summary>
        /// The four card-related parameters default to null, so a COM caller may pass only the
        /// payment code and value. The omitted fields then reach bllNfe as null. valor is not
        /// compared with the sale total in the proxy.
        /// </summary>
        public bool RegistrarPagamento(string codigoFormaPagamento, double valor, string tipoIntegracao = null, string cnpjAdministradoraCartao = null,
                                       string bandeiraCartao = null, string numeroAutorizacao = null)
        {
            var retorno = bllNfe.RegistrarPagamento(codigoFormaPagamento, valor, tipoIntegracao, cnpjAdministradoraCartao,
                                                    bandeiraCartao, numeroAutorizacao);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na adição de pagamento: " + erro);
                }
                                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Adição de pagamento: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// All three identity fields (CNPJ, CPF and the foreign identifier) are forwarded together
        /// with tipo. The proxy does not choose among them by tipo, so which one counts is up to
        /// bllNfe.
        /// </summary>
        public bool DefinirDestinatario(string tipo, string cnpj, string cpf, string identificacaoEstrageiro, string nome, string email, string indicadorInscricaoEstadual,
                                        string inscricaoEstadual, string inscricaoMunicipal, string inscricaoSuframa)
        {
            var retorno = bllNfe.DefinirDestinatario(tipo, cnpj, cpf, identificacaoEstrageiro, nome, email, indicadorInscricaoEstadual,
                                                     inscricaoEstadual, inscricaoMunicipal, inscricaoSuframa);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if(this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do destinatário: " + erro);
                }
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do destinatário: Ok");
                }

                return true;
            }
        }
        
        /// <summary>
        /// Every code (municipality, postal, country) is a string. Leading zeros therefore survive
        /// the COM boundary, which they would not if the codes were integers.
        /// </summary>
        public bool DefinirEnderecoDestinatario(string logradouro, string numero, string complemento, string bairro, string codigoMunicipio, string nomeMunicipio,
                                                string siglaUf, string cep, string codigoPais, string nomePais, string telefone)
        {
            var retorno = bllNfe.DefinirEnderecoDestinatario(logradouro, numero, complemento, bairro, codigoMunicipio, nomeMunicipio, siglaUf, cep,
                                                             codigoPais, nomePais, telefone);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do endereço do destinatário: " + erro);
                }
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do endereço do destnatario: Ok");
                }

                return true;
            }
        }
        
        /// <summary>
        /// A shorter delivery address than DefinirIdentificacaoLocalEntrega: no CNPJ, CPF,
        /// municipality code or postal code, only free-text municipality and UF. The two methods go
        /// to different bllNfe methods.
        /// </summary>
        public bool DefinirEnderecoEntrega(string logradouro, string numero, string complemento, string bairro, string municipio, string uf)
        {
            var retorno = bllNfe.DefinirEnderecoEntrega(logradouro, numero, complemento, bairro, municipio, uf);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do endereço de entrega: " + erro);
                }
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do endereço de entrega: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Both cnpj and cpf are accepted and forwarded. crt and cnae are passed as strings, so
        /// their formats are checked only by bllNfe.
        /// </summary>
        public bool DefinirEmitente(string cnpj, string cpf, string razaoSocial, string nomeFantasia, string inscricaoEstadual, string inscricaoEstadualSt,
                                    string inscricaoMunicipal, string cnae, string crt)
        {
            var retorno = bllNfe.DefinirEmitente(cnpj, cpf, razaoSocial, nomeFantasia, inscricaoEstadual, inscricaoEstadualSt, inscricaoMunicipal, cnae, crt);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do emitente: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do emitente: Ok");
                }

                return true;
            }
        }
        
        /// <summary>
        /// Same shape as DefinirEnderecoDestinatario, with the state parameter named uf instead of
        /// siglaUf. The eleven strings are forwarded in order.
        /// </summary>
        public bool DefinirEnderecoEmitente(string logradouro, string numero, string complemento, string bairro, string codigoMunicipio, string nomeMunicipio,
                                            string uf, string cep, string codigoPais, string nomePais, string telefone)
        {
            var retorno = bllNfe.DefinirEnderecoEmitente(logradouro, numero, complemento, bairro, codigoMunicipio, nomeMunicipio, uf, cep, codigoPais, nomePais, telefone);
            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do endereço do emitente: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do endereço do emitente: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// All seventeen ISSQN arguments are forwarded as given. valorIssqn is supplied by the
        /// caller rather than computed. Example: base 100, rate 5 and value 4 reach bllNfe
        /// unchanged, with no cross-check in the proxy.
        /// </summary>
        public bool DefinirIssqn(int numeroItem, double valorBaseCalculo, double aliquotaIssqn, double valorIssqn, string codigoMunicipioFatoGerador,
                                 string codigoItemListaServico, double valorDeducaoBaseCalculo, double valorOutrasRetencoes, double valorDescontoIncondicionado,
                                 double valorDescontoCondicionado, double valorRetencaoIss, string indicadorExigibilidadeIss, string codigoServicoMunicipio,
                                 string codigoMunicipioIncidenciaImposto, string codigoPais, string numeroProcesso, string indicadorIncentivoFiscal)
        {
            var retorno = bllNfe.DefinirIssqn(numeroItem, valorBaseCalculo, aliquotaIssqn, valorIssqn, codigoMunicipioFatoGerador, codigoItemListaServico,
                                              valorDeducaoBaseCalculo, valorOutrasRetencoes, valorDescontoIncondicionado, valorDescontoCondicionado,
                                              valorRetencaoIss, indicadorExigibilidadeIss, codigoServicoMunicipio, codigoMunicipioIncidenciaImposto,
                                              codigoPais, numeroProcesso, indicadorIncentivoFiscal);
            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do ISSQN: " + erro);
                }
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do ISSQN: Ok");
                }

                return true;
            }
        }
        
        /// <summary>
        /// ICMS group 00 for one item. Base, rate and value all come from the caller, and none is
        /// derived here. The parameter order is origem, then cst.
        /// </summary>
        public bool DefinirIcms00(int numeroItem, OrigemProduto origem, string cst, string modalidadeDeterminacaoBaseCalculo, double valorBaseCalculo, double aliquota, double valorIcms)
        {
            var retorno = bllNfe.DefinirIcms00(numeroItem, origem, cst, modalidadeDeterminacaoBaseCalculo, valorBaseCalculo, aliquota, valorIcms);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if(this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do ICMS 00: " + erro);
                }
                                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do Icms 00: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// The parameter order here is cst, then origem, the reverse of DefinirIcms00 and
        /// DefinirIcms20. Positional COM callers must follow this method's own order. Both the
        /// normal and the ST amounts are supplied by the caller rather than computed.
        /// </summary>
        public bool DefinirIcms10(int numeroItem, string cst, OrigemProduto origem, string modalidadeBaseCalculo, double valorBaseCalculoIcms, double aliquotaIcms, string modalidadeBaseCalculoSt,
                                  double valorBaseCalculoIcmsSt, double aliquotaIcmsSt, double percentualMargemValorAgregado, double percentualReducaoBaseCalculoIcmsSt, 
                                  double valorIcms, double valorIcmsSt)
        {
            var retorno = bllNfe.DefinirIcms10(numeroItem, cst, origem, modalidadeBaseCalculo, valorBaseCalculoIcms, aliquotaIcms, modalidadeBaseCalculoSt, valorBaseCalculoIcmsSt, aliquotaIcmsSt,
                                               percentualMargemValorAgregado, percentualReducaoBaseCalculoIcmsSt, valorIcms, valorIcmsSt);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do ICMS 10: " + erro);
                }
                                

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do ICMS 10: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// ICMS 20 with a base-reduction percentage. The reduced base and the ICMS value are passed
        /// in, not derived from the percentage, so the proxy does not check that they agree.
        /// </summary>
        public bool DefinirIcms20(int numeroItem, OrigemProduto origem, string cst, string modalidadeBaseCalculoIcms, double percentualReducaoBaseCalculoIcms,
                                  double valorBaseCalculoIcms, double aliquotaIcms, double valorIcms)
        {
            var retorno = bllNfe.DefinirIcms20(numeroItem, origem, cst, modalidadeBaseCalculoIcms, percentualReducaoBaseCalculoIcms,
                                               valorBaseCalculoIcms, aliquotaIcms, valorIcms);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do ICMS 20: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do ICMS 20: Ok");
                }

                return true;
            }
        }
        
        /// <summary>
        /// ICMS 30 carries only substitution values plus the exempted amount and its reason. Unlike
        /// DefinirIcms10, there is no normal ICMS base or rate here.
        /// </summary>
        public bool DefinirIcms30(int numeroItem, OrigemProduto origem, string cst, string modalidadeBaseCalculoIcmsSt, double percentualMargemValorAdicionado,
                                  double percentualReducaoBaseCalculoIcmsSt, double valorBaseCalculoIcmsSt, double aliquotaIcmsSt, double valorIcmsSt,
                                  double valorIcmsDesonerado, string motivoDesoneracaoIcms)
        {
            var retorno = bllNfe.DefinirIcms30(numeroItem, origem, cst, modalidadeBaseCalculoIcmsSt, percentualMargemValorAdicionado,
                                               percentualReducaoBaseCalculoIcmsSt, valorBaseCalculoIcmsSt, aliquotaIcmsSt, valorIcmsSt,
                                               valorIcmsDesonerado, motivoDesoneracaoIcms);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do ICMS 30: " + erro);
                }                
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Erro na definição do ICMS 30: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// ICMS 40 takes only origin, CST and the exempted amount with its reason, all forwarded
        /// unchanged.
        /// </summary>
        public bool DefinirIcms40(int numeroItem, OrigemProduto origem, string cst, double valorIcmsDesonerado, string motivoDesoneracaoIcms)
        {
            var retorno = bllNfe.DefinirIcms40(numeroItem, origem, cst, valorIcmsDesonerado, motivoDesoneracaoIcms);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do ICMS 40: " + erro);
                }
                                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do ICMS 40: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// ICMS 51 passes the operation amount, deferral percentage, deferred amount and final
        /// value separately. The proxy checks no relationship among them, so each reaches bllNfe
        /// exactly as the caller gave it.
        /// </summary>
        public bool DefinirIcms51(int numeroItem, OrigemProduto origem, string cst, string modalidadeBaseCalculoIcms, double percentualReducaoBaseCalculoIcms,
                                  double valorBaseCalculoIcms, double aliquotaIcms, double valorIcmsOperacao, double percentualDiferimento,
                                  double valorIcmsDiferido, double valorIcms)
        {
            var retorno = bllNfe.DefinirIcms51(numeroItem, origem, cst, modalidadeBaseCalculoIcms, percentualReducaoBaseCalculoIcms,
                                               valorBaseCalculoIcms, aliquotaIcms, valorIcmsOperacao, percentualDiferimento,
                                               valorIcmsDiferido, valorIcms);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do ICMS 51: " + erro);
                }
                                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do ICMS 51: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// ICMS 60 forwards only the retained base and retained value, in addition to item, origin
        /// and CST.
        /// </summary>
        public bool DefinirIcms60(int numeroItem, OrigemProduto origem, string cst, double valorBaseCalculoIcmsRetido, double valorIcmsRetido)
        {
            var retorno = bllNfe.DefinirIcms60(numeroItem, origem, cst, valorBaseCalculoIcmsRetido, valorIcmsRetido);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do ICMS 60: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do ICMS 60: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// In this method the reduction percentage comes before the base value. In DefinirIcms90
        /// the base comes first, so callers copying argument lists between the two must swap those
        /// positions.
        /// </summary>
        public bool DefinirIcms70(int numeroItem, OrigemProduto origem, string cst, string modalidadeBaseCalculoIcms, double percentualReducaoBaseCalculoIcms,
                                  double valorBaseCalculoIcms, double aliquotaIcms, double valorIcms, string modalidadeBaseCalculoIcmsSt,
                                  double percentualMargemValorAdicionado, double percentualReducaoBaseCalculoIcmsSt, double valorBaseCalculoIcmsSt,
                                  double aliquotaIcmsSt, double valorIcmsSt, double valorIcmsDesonerado, string motivoDesoneracaoIcms)
        {
            var retorno = bllNfe.DefinirIcms70(numeroItem, origem, cst, modalidadeBaseCalculoIcms, percentualReducaoBaseCalculoIcms,
                                               valorBaseCalculoIcms, aliquotaIcms, valorIcms, modalidadeBaseCalculoIcmsSt,
                                               percentualMargemValorAdicionado, percentualReducaoBaseCalculoIcmsSt, valorBaseCalculoIcmsSt,
                                               aliquotaIcmsSt, valorIcmsSt, valorIcmsDesonerado, motivoDesoneracaoIcms);
            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do ICMS 70: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do ICMS 70: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Base value comes before the reduction percentage here, the reverse of DefinirIcms70. The
        /// sixteen arguments are forwarded in this method's own order.
        /// </summary>
        public bool DefinirIcms90(int numeroItem, OrigemProduto origem, string cst, string modalidadeBaseCalculoIcms, double valorBaseCalculoIcms,
                                  double percentualReducaoBaseCalculoIcms, double aliquotaIcms, double valorIcms, string modalidadeBaseCalculoIcmsSt,
                                  double percentualMargemValorAdicionado, double percentualReducaoBaseCalculoIcmsSt, double valorBaseCalculoIcmsSt,
                                  double aliquotaIcmsSt, double valorIcmsSt, double valorIcmsDesonerado, string motivoDesoneracaoIcms)
        {
            var retorno = bllNfe.DefinirIcms90(numeroItem, origem, cst, modalidadeBaseCalculoIcms, valorBaseCalculoIcms, percentualReducaoBaseCalculoIcms,
                                               aliquotaIcms, valorIcms, modalidadeBaseCalculoIcmsSt, percentualMargemValorAdicionado,
                                               percentualReducaoBaseCalculoIcmsSt, valorBaseCalculoIcmsSt, aliquotaIcmsSt, valorIcmsSt,
                                               valorIcmsDesonerado, motivoDesoneracaoIcms);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do ICMS 90: " + erro);
                }
                                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do ICMS 90: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Simples Nacional 101 takes csosn before origem and forwards them in that order, with the
        /// credit percentage and value as given.
        /// </summary>
        public bool DefinirIcmsSn101(int numeroItem, string csosn, OrigemProduto origem, double percentualCreditoSn, double valorCreditoIcmsSn)
        {
            var retorno = bllNfe.DefinirIcmsSn101(numeroItem, csosn, origem, percentualCreditoSn, valorCreditoIcmsSn);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do ICMS SN101: " + erro);
                }
                                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do ICMS SN101: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// The smallest tax call: item, csosn and origem only. The failure log line names it "ICMS
        /// 102", while the success line says SN102.
        /// </summary>
        public bool DefinirIcmsSn102(int numeroItem, string csosn, OrigemProduto origem)
        {
            var retorno = bllNfe.DefinirIcmsSn102(numeroItem, csosn, origem);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do ICMS 102: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do ICMS SN102: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// In SN201 origem comes before csosn, the reverse of SN101, SN102 and SN500. Substitution
        /// and credit values are forwarded unchanged.
        /// </summary>
        public bool DefinirIcmsSn201(int numeroItem, OrigemProduto origem, string csosn, string modalidadeBaseCalculoIcmsSt, double percentualMargemValorAdicionado,
                                     double percentualReducaoBaseCalculoIcmsSt, double valorBaseCalculoIcmsSt, double aliquotaIcmsSt, double valorIcmsSt,
                                     double percentualCreditoSn, double valorCreditoIcmsSn)
        {
            var retorno = bllNfe.DefinirIcmsSn201(numeroItem, origem, csosn, modalidadeBaseCalculoIcmsSt, percentualMargemValorAdicionado,
                                                  percentualReducaoBaseCalculoIcmsSt, valorBaseCalculoIcmsSt, aliquotaIcmsSt, valorIcmsSt,
                                                  percentualCreditoSn, valorCreditoIcmsSn);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do ICMS SN201: " + erro);
                }                

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do ICMS SN201: OK");
                }

                return true;
            }
        }

        /// <summary>
        /// Same shape as DefinirIcmsSn201 without the two credit parameters.
        /// </summary>
        public bool DefinirIcmsSn202(int numeroItem, OrigemProduto origem, string csosn, string modalidadeBaseCalculoIcmsSt, double percentualMargemValorAdicionado,
                                     double percentualReducaoBaseCalculoIcmsSt, double valorBaseCalculoIcmsSt, double aliquotaIcmsSt, double valorIcmsSt)
        {
            var retorno = bllNfe.DefinirIcmsSn202(numeroItem, origem, csosn, modalidadeBaseCalculoIcmsSt, percentualMargemValorAdicionado,
                                                  percentualReducaoBaseCalculoIcmsSt, valorBaseCalculoIcmsSt, aliquotaIcmsSt, valorIcmsSt);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do ICMS SN202: " + erro);
                }
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do ICMSSN202: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// csosn comes before origem, as in SN101. The retained base and value are forwarded as
        /// given.
        /// </summary>
        public bool DefinirIcmsSn500(int numeroItem, string csosn, OrigemProduto origem, double valorBaseCalculoIcmsRetido, double valorIcmsRetido)
        {
            var retorno = bllNfe.DefinirIcmsSn500(numeroItem, csosn, origem, valorBaseCalculoIcmsRetido, valorIcmsRetido);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do ICMS SN500: " + erro);
                }
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do ICMS SN500: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// The public order is csosn, then origem, but the inner call receives origem, then csosn.
        /// COM callers therefore follow this method's order, not bllNfe's.
        /// </summary>
        public bool DefinirIcmsSn900(int numeroItem, string csosn, OrigemProduto origem, string modalidadeBaseCalculoIcms, double valorBaseCalculoIcms, double percentualReducaoBaseCalculoIcms,
                                     double aliquotaIcms, double valorIcms, string modalidadeBaseCalculoIcmsSt, double percentualMargemValorAdicionado, 
                                     double percentualReducaoBaseCalculoIcmsSt, double valorBaseCalculoIcmsSt, double aliquotaIcmsSt, double valorIcmsSt,
                                     double percentualCreditoSn, double valorCreditoIcmsSn)
        {
            // The swap happens in this call's argument list. The remaining fourteen values keep
            // their positions.
            var retorno = bllNfe.DefinirIcmsSn900(numeroItem, origem, csosn, modalidadeBaseCalculoIcms, valorBaseCalculoIcms, percentualReducaoBaseCalculoIcms,
                                                  aliquotaIcms, valorIcms, modalidadeBaseCalculoIcmsSt, percentualMargemValorAdicionado,
                                                  percentualReducaoBaseCalculoIcmsSt, valorBaseCalculoIcmsSt, aliquotaIcmsSt, valorIcmsSt,
                                                  percentualCreditoSn, valorCreditoIcmsSn);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do ICMS SN900: " + erro);
                }
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do ICMS SN900: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// PIS computed on a percentage. Base, rate and value are all supplied, and the value is
        /// not derived from the other two here.
        /// </summary>
        public bool DefinirPisAliq(int numeroItem, string cst, double valorBaseCalculo, double aliquotaPis, double valorPis)
        {
            var retorno = bllNfe.DefinirPisAliq(numeroItem, cst, valorBaseCalculo, aliquotaPis, valorPis);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do PIS Aliq: " + erro);
                }
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do PIS Aliq: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Quantity-based PIS: a sold quantity and a rate in reais replace the base and percentage
        /// of DefinirPisAliq. The value is still supplied rather than computed.
        /// </summary>
        public bool DefinirPisQtde(int numeroItem, string cst, double quantidadeVendida, double aliquotaReais, double valorPis)
        {
            var retorno = bllNfe.DefinirPisQtde(numeroItem, cst, quantidadeVendida, aliquotaReais, valorPis);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do PIS Qtde: " + erro);
                }
                                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do PIS Qtde: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Only item and CST are forwarded; there are no amounts.
        /// </summary>
        public bool DefinirPisNt(int numeroItem, string cst)
        {
            var retorno = bllNfe.DefinirPisNt(numeroItem, cst);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do PIS NT: " + erro);
                }
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do PIS NT: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Accepts both the percentage inputs (base, rate) and the quantity inputs (quantity, rate
        /// in reais) in one call. Which pair applies is left to bllNfe.
        /// </summary>
        public bool DefinirPisOutr(int numeroItem, string cst, double valorBaseCalculo, double aliquotaPis, double quantidadeVendida,
                                   double aliquotaReais, double valorPis)
        {
            var retorno = bllNfe.DefinirPisOutr(numeroItem, cst, valorBaseCalculo, aliquotaPis, quantidadeVendida, aliquotaReais, valorPis);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do PIS Outr: " + erro);
                }
                               
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do PIS Outr: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// The PIS substitution call has no cst parameter. It takes both the percentage and
        /// quantity inputs plus a value.
        /// </summary>
        public bool DefinirPisSt(int numeroItem, double valorBaseCalculo, double aliquotaPis, double quantidadeVendida, double aliquotaReais, double valor)
        {
            var retorno = bllNfe.DefinirPisSt(numeroItem, valorBaseCalculo, aliquotaPis, quantidadeVendida, aliquotaReais, valor);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do PIS ST: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Erro na definição do PIS ST: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// COFINS counterpart of DefinirPisAliq, with the same argument order.
        /// </summary>
        public bool DefinirCofinsAliq(int numeroItem, string cst, double valorBaseCalculo, double aliquotaCofins, double valorCofins)
        {
            var retorno = bllNfe.DefinirCofinsAliq(numeroItem, cst, valorBaseCalculo, aliquotaCofins, valorCofins);

            if(!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do COFINS Aliq: " + erro);
                }
                                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do COFINS Aliq: OK");
                }

                return true;
            }
        }
                
        /// <summary>
        /// COFINS counterpart of DefinirPisQtde. Quantity, rate in reais and value are forwarded
        /// unchanged.
        /// </summary>
        public bool DefinirCofinsQtde(int numeroItem, string cst, double quantidadeVendida, double aliquotaReais, double valorCofins)
        {
            var retorno = bllNfe.DefinirCofinsQtde(numeroItem, cst, quantidadeVendida, aliquotaReais, valorCofins);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do COFINS Qtde: " + erro);
                }
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Erro na definição do COFINS Qtde: Ok");
                }

                return true;
            }
        }
        
        /// <summary>
        /// Sale-level service date, not per item, despite sitting among the COFINS calls. The
        /// DateTime reaches bllNfe as given.
        /// </summary>
        public bool DefinirDataPrestacaoServico(DateTime dataPrestacao)
        {
            var retorno = bllNfe.DefinirDataPrestacaoServico(dataPrestacao);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = string.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição da data de prestação do serviço: " + erro);
                }

                return false;
            }
            else
            {
                if(this.logAtivado)
                {
                    Funcoes.Logar("Definição da data de prestação do serviço: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// COFINS counterpart of DefinirPisNt; only item and CST are forwarded.
        /// </summary>
        public bool DefinirCofinsNt(int numeroItem, string cst)
        {
            var retorno = bllNfe.DefinirCofinsNt(numeroItem, cst);

            if(!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do COFINS NT: " + erro);
                }
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do COFINS NT: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// COFINS counterpart of DefinirPisOutr, carrying both percentage and quantity inputs.
        /// </summary>
        public bool DefinirCofinsOutr(int numeroItem, string cst, double valorBaseCalculo, double aliquotaCofins, double quantidadeVendida, double aliquotaReais,
                                      double valorCofins)
        {
            var retorno = bllNfe.DefinirCofinsOutr(numeroItem, cst, valorBaseCalculo, aliquotaCofins, quantidadeVendida, aliquotaReais, valorCofins);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do COFINS Outr: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do COFINS outr: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// COFINS counterpart of DefinirPisSt, likewise without a cst parameter.
        /// </summary>
        public bool DefinirCofinsSt(int numeroItem, double valorBaseCalculo, double aliquotaCofins, double quantidadeVendida, double aliquotaReais, double valor)
        {
            var retorno = bllNfe.DefinirCofinsSt(numeroItem, valorBaseCalculo, aliquotaCofins, quantidadeVendida, aliquotaReais, valor);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do COFINS ST: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do COFINS ST: Ok");
                }

                return true;
            }
        }
        
        /// <summary>
        /// The net invoice value is passed in, not computed as original minus discount. Example:
        /// 100, 10 and 95 reach bllNfe exactly as given.
        /// </summary>
        public bool DefinirFatura(string numeroFatura, double valorOriginalFatura, double valorDesconto, double valorLiquidoFatura)
        {
            var retorno = bllNfe.DefinirFatura(numeroFatura, valorOriginalFatura, valorDesconto, valorLiquidoFatura);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição de fatura: " + erro);
                }
                                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição de fatura: Ok ");
                }

                return true;
            }
        }

        /// <summary>
        /// Forwards one installment's number, due date and value. Whether repeated calls add
        /// installments or replace one is decided by bllNfe.
        /// </summary>
        public bool DefinirDuplicata(string numeroDuplicata, DateTime dataVencimento, double valorDuplicata)
        {
            var retorno = bllNfe.DefinirDuplicata(numeroDuplicata, dataVencimento, valorDuplicata);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição de duplicata: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição de duplicata: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Both free-text blocks are forwarded together. Either may be empty or null as far as the
        /// proxy is concerned.
        /// </summary>
        public bool DefinirInformacoesAdicionais(string informacoesAdicionaisInteresseFisco, string informacoesComplementaresInteresseContribuinte)
        {
            var retorno = bllNfe.DefinirInformacoesAdicionais(informacoesAdicionaisInteresseFisco, informacoesComplementaresInteresseContribuinte);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição de informações adicionais: " + erro);
                }
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição de informações adicionais: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Forwards an identifier/content pair for the taxpayer's free-use field.
        /// </summary>
        public bool AdicionarCampoUsoLivreContribuinte(string identificacaoCampoContribuinte, string conteudoCampoContribuinte)
        {
            var retorno = bllNfe.AdicionarCampoUsoLivreContribuinte(identificacaoCampoContribuinte, conteudoCampoContribuinte);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na adição de campo de uso do contribuinte: " + erro);
                }
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Adição de campo de uso do contribuinte: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Fisco-side counterpart of AdicionarCampoUsoLivreContribuinte, with the same
        /// identifier/content shape.
        /// </summary>
        public bool AdicionarCampoUsoLivreFisco(string identificacaoCampoFisco, string conteudoCampoFisco)
        {
            var retorno = bllNfe.AdicionarCampoUsoLivreFisco(identificacaoCampoFisco, conteudoCampoFisco);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if(this.logAtivado)
                {
                    var erro = string.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na adição de campo de uso do fisco: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Adição de campo de uso do fisco: Ok");
                }

                return true;
            }
        }
        
        /// <summary>
        /// Forwards the process identifier and origin indicator as strings.
        /// </summary>
        public bool AdicionarProcessoReferenciado(string identificadorProcessoOuAtoConcessorio, string indicadorOrigemProcesso)
        {
            var retorno = bllNfe.AdicionarProcessoReferenciado(identificadorProcessoOuAtoConcessorio, indicadorOrigemProcesso);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na adição de processo referenciado: " + erro);
                }
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Adição de processo referenciado: Ok");
                }

                return true;
            }
        }
        
        /// <summary>
        /// The source indicator is a string, with no check in the proxy.
        /// </summary>
        public bool DefinirFonteCalculoImpostos(string fonteCalculoImpostos)
        {
            var retorno = bllNfe.DefinirFonteCalculoImpostos(fonteCalculoImpostos);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição da fonte de cálculo de impotos: " + erro);
                }
               
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição de fonte de cálculo de impostos: Ok");
                }

                return true;
            }
        }
        
        /// <summary>
        /// The three foreign-trade fields are forwarded unchanged.
        /// </summary>
        public bool DefinirInformacoesComercioExterior(string siglaUfEmbarqueOuTransposicaoFronteira, string descricaoLocalEmbarqueOuTransposicaoFronteira,
                                                        string descricaoLocalDespacho)
        {
            var retorno = bllNfe.DefinirInformacoesComercioExterior(siglaUfEmbarqueOuTransposicaoFronteira, descricaoLocalEmbarqueOuTransposicaoFronteira, descricaoLocalDespacho);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição de dados de comércio exterior: " + erro);
                }
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição de dados de comércio exterior: Ok");
                }

                return true;
            }
        }
        
        /// <summary>
        /// Only the freight mode is set here. Carrier, vehicle and volumes have their own calls
        /// below.
        /// </summary>
        public bool DefinirTransporte(string modalidadeFrete)
        {
            var retorno = bllNfe.DefinirTransporte(modalidadeFrete);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do transporte: " + erro);
                }


                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição de transportre : Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Carrier data is forwarded with cnpj and cpf both present, plus a single free-text full
        /// address rather than separate address fields.
        /// </summary>
        public bool DefinirTransportador(string cnpjTransportador, string cpfTransportador, string razaoSocialOuNome, string inscricaoEstadualTransportador, string enderecoCompleto,
                                        string nomeMunicipio, string siglaUf)
        {
            var retorno = bllNfe.DefinirTransportador(cnpjTransportador, cpfTransportador, razaoSocialOuNome, inscricaoEstadualTransportador, enderecoCompleto, nomeMunicipio,
                                                      siglaUf);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do transportador: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do transportador: Ok");
                }

                return true;
            }
        }
                        
        /// <summary>
        /// The retained-ICMS value is supplied alongside base and rate, not computed from them in
        /// the proxy.
        /// </summary>
        public bool DefinirIcmsRetidoTransporte(double valorServico, double baseCalculoRetencaoIcms, double aliquotaRetencao, double valorIcmsRetido,
                                        string cfop, string codigoMunicipioOcorrenciaFatoGeradorIcmsTransporte)
        {
            var retorno = bllNfe.DefinirIcmsRetidoTransporte(valorServico, baseCalculoRetencaoIcms, aliquotaRetencao, valorIcmsRetido, cfop, codigoMunicipioOcorrenciaFatoGeradorIcmsTransporte);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do ICMS retido no transporte: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do ICMS retido no transporte: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Forwards plate, UF and carrier registration for the transport vehicle.
        /// </summary>
        public bool DefinirVeiculoTransporte(string placaVeiculo, string siglaUf, string registoNacionalTransportadorCarga)
        {
            var retorno = bllNfe.DefinirVeiculoTransporte(placaVeiculo, siglaUf, registoNacionalTransportadorCarga);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do veículo do transporte: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do veículo do transporte: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// The volume count is a double, not an int. Weights and seal numbers are forwarded as
        /// given.
        /// </summary>
        public bool AdicionarVolumeTransporte(double quantidadeVolumesTransportados, string especieVolumesTransportados, string marcaVolumesTransportados,
                                      string numeracaoProdutosTransportados, double pesoLiquido, double pesoBruto, string numeroLacres)
        {
            var retorno = bllNfe.AdicionarVolumeTransporte(quantidadeVolumesTransportados, especieVolumesTransportados, marcaVolumesTransportados,
                                                           numeracaoProdutosTransportados, pesoLiquido, pesoBruto, numeroLacres);                                                           

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na adição do volume de transporte: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Adição de volume ao transporte: Ok");
                }

                return true;
            }
        }
                
        /// <summary>
        /// Full pickup location with CNPJ or CPF and a municipality code. Its shape matches
        /// DefinirIdentificacaoLocalEntrega.
        /// </summary>
        public bool DefinirIdentificacaoLocalRetirada(string cnpj, string cpf, string logradouro, string numero, string complemento, string bairro,
                                                      string codigoMunicipio, string nomeMunicipio, string siglaUf)
        {
            var retorno = bllNfe.DefinirIdentificacaoLocalRetirada(cnpj, cpf, logradouro, numero, complemento, bairro,
                                                                   codigoMunicipio, nomeMunicipio, siglaUf);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do local de retirada: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do local de retirada: Ok");
                }

                return true;
            }
        }
        
        /// <summary>
        /// Delivery location with identity and municipality code. It is the richer alternative to
        /// DefinirEnderecoEntrega.
        /// </summary>
        public bool DefinirIdentificacaoLocalEntrega(string cnpj, string cpf, string logradouro, string numero, string complemento, string bairro,
                                                             string codigoMunicipio, string nomeMunicipio, string siglaUf)
        {
            var retorno = bllNfe.DefinirIdentificacaoLocalEntrega(cnpj, cpf, logradouro, numero, complemento, bairro,
                                                                  codigoMunicipio, nomeMunicipio, siglaUf);
            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do local de entrega: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do local de entrega: Ok");
                }

                return true;
            }
        }
        
        /// <summary>
        /// Forwards one CNPJ or CPF allowed to obtain the XML. Whether repeated calls add entries
        /// is up to bllNfe.
        /// </summary>
        public bool DefinirAutorizacaoObterXml(string cnpj, string cpf)
        {
            var retorno = bllNfe.DefinirAutorizacaoObterXml(cnpj, cpf);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição da autorização de obtenção de XML: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição da autorização de obtenção do XML: OK");
                }

                return true;
            }
        }

        /// <summary>
        /// The three purchase references are forwarded as strings.
        /// </summary>
        public bool DefinirInformacoesCompras(string notaEmpenho, string pedido, string contrato)
        {
            var retorno = bllNfe.DefinirInformacoesCompras(notaEmpenho, pedido, contrato);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição de informações de compra: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição de informações de compra: Ok");
                }

                return true;
            }
        }
        
        /// <summary>
        /// The key comes back through the ref string, as bllNfe left it. ObterChaveAcesso is a
        /// separate bllNfe call with the same shape. The log lines call this step a "definição".
        /// </summary>
        public bool CalcularChaveAcesso(ref string chaveAcesso)
        {
            var retorno = bllNfe.CalcularChaveAcesso(ref chaveAcesso);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição da chave de acesso: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição da chave de acesso: Ok");
                }

                return true;
            }
        }
        
        /// <summary>
        /// nomeArquivo is forwarded as given. Path handling and overwriting are bllNfe's concern.
        /// </summary>
        public bool SerializarVendaParaArquivo(string nomeArquivo)
        {
            var retorno = bllNfe.SerializarVendaParaArquivo(nomeArquivo);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na serialização de venda para arquivo: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Serialização de venda para arquivo: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Writes the cancellation held in bllNfe to a file. It pairs with IniciarCancelamentoVenda
        /// and DefinirDadosCancelamento.
        /// </summary>
        public bool SerializarCancelamentoParaArquivo(string nomeArquivo)
        {
            var retorno = bllNfe.SerializarCancelamentoParaArquivo(nomeArquivo);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na serialização de cancelamento para arquivo: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Serialização de cancelamento para arquivo: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// The parsed sale goes into a fresh object instead of straight into bllNfe.Venda, so the
        /// proxy swaps it in only after a successful parse.
        /// </summary>
        public bool DesserializarVenda(string xmlParaDesserializar)
        {
            var venda = new VoVendaNfe();
            var retorno = bllNfe.DesserializarVenda(xmlParaDesserializar, ref venda);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na desserialização do xml de venda: " + erro);
                }

                return false;
            }
            else
            {
                // Replaces the sale bllNfe holds. Later building, serialization, mirror and QR
                // code calls then act on the deserialized sale.
                bllNfe.Venda = venda;

                if (this.logAtivado)
                {
                    Funcoes.Logar("Desserialização do xml da venda: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Public reload of the certificate store, also used lazily by SelecionarCertificadoNome. A
        /// failure records bllAssinatura's message and leaves the flag as it was.
        /// </summary>
        public bool CarregarCertificados()
        {
            var retorno = bllAssinatura.CarregarCertificados();

            if (!retorno)
            {
                TratarErroBllInterna(bllAssinatura);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro no carregamento do certificado: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Carregamento do certificado: Ok");
                }

                // Set only here. A failed load never clears it, so once it is true, later failed
                // loads do not cause SelecionarCertificadoNome to reload.
                this.certificadosCarregados = true;

                return true;
            }
        }

        /// <summary>
        /// Loads the certificates first if no public CarregarCertificados has succeeded yet. Then
        /// it selects by name, so the choice affects every later communication call that reads the
        /// active certificate.
        /// </summary>
        public bool SelecionarCertificadoNome(string nomeCertificado)
        {
            if (!certificadosCarregados)
            {
                // If the load fails, CarregarCertificados has already recorded and logged the
                // error. Returning false here adds no second message.
                if (!CarregarCertificados())
                {
                    return false;
                }
            }

            var retorno = bllAssinatura.SelecionarCertificadoNome(nomeCertificado);

            if (!retorno)
            {
                TratarErroBllInterna(bllAssinatura);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na seleção de certificado: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Seleção de certificado: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Signs with whatever certificate bllAssinatura has active; the proxy does not check that
        /// one was selected. arquivoDestino is optional and defaults to null. The five ref strings
        /// carry back the signature parts and the signed XML.
        /// </summary>
        public bool AssinarXml(string arquivoOrigem, string uri, ref string xmlAssinatura, ref string digestValue,
                ref string x509Certificate, ref string signatureValue, ref string xmlNfeAssinado, string arquivoDestino = null)
        {
            var retorno = bllAssinatura.AssinarXml(arquivoOrigem, uri, ref xmlAssinatura, ref digestValue, ref x509Certificate,
                                                   ref signatureValue, ref xmlNfeAssinado, arquivoDestino);
            if (!retorno)
            {
                TratarErroBllInterna(bllAssinatura);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na assinatura do XML: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Assinatura do XML: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Both arguments are file names passed to bllValidacao, and failures come back through
        /// MensagensErro.
        /// </summary>
        public bool ValidarXml(string arquivoXml, string arquivoSchema)
        {
            var retorno = bllValidacao.ValidarXml(arquivoXml, arquivoSchema);

            if(!retorno)
            {
                TratarErroBllInterna(bllValidacao);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na validação do XML: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Validação do XML: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Creates a lot from an NF-e file through bllNfe and returns the lot file name through
        /// arquivoLote.
        /// </summary>
        public bool CriarLoteNfe(string arquivoNfe, ref string arquivoLote)
        {
            var retorno = bllNfe.CriarLoteNfe(arquivoNfe, ref arquivoLote);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na criação do lote: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Criação do lote: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Takes an XmlDocument, so a COM client must pass a managed XmlDocument object. The call
        /// goes to bllComunicacao, whereas CriarLoteNfe goes to bllNfe.
        /// </summary>
        public bool AdicionarNfeLote(XmlDocument xmlNfe)
        {
            var retorno = bllComunicacao.AdicionarNfeLote(xmlNfe);

            if (!retorno)
            {
                TratarErroBllInterna(bllComunicacao);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na adição de NFe ao lote: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Adição de XML ao lote: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Makes the same bllNfe.CriarLoteNfe call as CriarLoteNfe with the same arguments. Only
        /// the log text differs.
        /// </summary>
        public bool SerializarLote(string arquivoNfe, ref string arquivoLote)
        {
            var retorno = bllNfe.CriarLoteNfe(arquivoNfe, ref arquivoLote);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na serialização do lote: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Serialização do lote: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Fourteen ref outputs come back in two groups: the transmission result (status, reason,
        /// receipt) and the processing result (status, reason, key, protocol, digest, date,
        /// version). The three XML strings are returned too. uf and tipoAmbiente are forwarded
        /// unchanged.
        /// </summary>
        public bool EnviarLoteNfeDoArquivo(string nomeArquivoLote, UfHomologada uf, TipoAmbiente tipoAmbiente, ref int statusTransmissao,
                                    ref string motivoTransmissao, ref string numeroReciboTransmissao, ref int statusProcessamento,
                                    ref string motivoProcessamento, ref int ambienteProcessamento, ref string chaveProcessamento, ref string protocoloProcessamento,
                                    ref string digestValue, ref DateTime dataProcessamnto, ref string versaoAplicacaoProcessamento, ref string xmlNfeAssinada,
                                    ref string xmlProtocoloTransmissao, ref string xmlProtocoloProcessamento)
        {
            // The certificate is read through ObterCertificadoAtivo at send time, unlike the
            // CertificadoAtivo property the other communication calls use. A selection made just
            // before this call is therefore used.
            var retorno = bllComunicacao.EnviarLoteNfeDoArquivo(nomeArquivoLote, bllAssinatura.ObterCertificadoAtivo(), uf, tipoAmbiente, ref statusTransmissao, ref motivoTransmissao,
                                                         ref numeroReciboTransmissao, ref statusProcessamento, ref motivoProcessamento, ref ambienteProcessamento,
                                                         ref chaveProcessamento, ref protocoloProcessamento, ref digestValue, ref dataProcessamnto,
                                                         ref versaoAplicacaoProcessamento, ref xmlNfeAssinada, ref xmlProtocoloTransmissao, ref xmlProtocoloProcessamento);
            if (!retorno)
            {
                TratarErroBllInterna(bllComunicacao);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro no envio de lote do arquivo: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Envio de lote do arquivo: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Forwards to bllNfe and returns the key through the ref string.
        /// </summary>
        public bool ObterChaveAcesso(ref string chaveAcesso)
        {
            var retorno = bllNfe.ObterChaveAcesso(ref chaveAcesso);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na obtenção da chave de acesso: " + erro);
                }


                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Obtenção da chave de acesso: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Returns the lot identifier that bllComunicacao holds, through the ref string.
        /// </summary>
        public bool ObterIdLote(ref string idLote)
        {
            var retorno = bllComunicacao.ObterIdLote(ref idLote);

            if (!retorno)
            {
                TratarErroBllInterna(bllComunicacao);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na obtenção do ID do lote: " + erro);
                }


                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Obtenção do ID do lote: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// TipoEndereco.Emitente reads the issuer's address. Every other value, including an
        /// undefined number from COM, reads the recipient's. numeroLinha defaults to 0 and is
        /// forwarded to both branches.
        /// </summary>
        public bool ObterEndereco(TipoEndereco tipoEndereco, ref string endereco, int numeroLinha = 0)
        {
            var retorno = false;

            if (tipoEndereco == TipoEndereco.Emitente)
            {
                retorno = bllNfe.ObterEnderecoEmitente(ref endereco, numeroLinha);
            }
            else
            {
                retorno = bllNfe.ObterEnderecoDestinatario(ref endereco, numeroLinha);
            }

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na obtenção do endereço: " + erro);
                }


                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Obtenção do endereço: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// The status comes from bllComunicacao. ConsultarStatusServico is the call that contacts
        /// the service.
        /// </summary>
        public bool ObterStatusServico(ref int status)
        {
            var retorno = bllComunicacao.ObterStatusServico(ref status);

            if (!retorno)
            {
                TratarErroBllInterna(bllComunicacao);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na obtenção do status do serviço: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Obtenção do status do serviço: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Returns the reason text that goes with ObterStatusServico's code.
        /// </summary>
        public bool ObterMotivoStatusServico(ref string motivo)
        {
            var retorno = bllComunicacao.ObterMotivoStatusServico(ref motivo);

            if (!retorno)
            {
                TratarErroBllInterna(bllComunicacao);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na obtenção do motivo do status do serviço: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Obtenção do motivo do status do serviço: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Returns the certificate list as one XML string through the ref parameter.
        /// </summary>
        public bool ObterListaCertificadosXml(ref string listaCertificados)
        {
            var retorno = bllAssinatura.ObterListaCertificadosXml(ref listaCertificados);

            if (!retorno)
            {
                TratarErroBllInterna(bllAssinatura);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na obtenção da lista de certificados: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Obtenção da lista de certificados: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Returns the certificate count. The proxy does not load the certificates first, unlike
        /// SelecionarCertificadoNome.
        /// </summary>
        public bool ObterNumeroCertificados(ref int numeroCertificados)
        {
            var retorno = bllAssinatura.ObterNumeroCertificados(ref numeroCertificados);

            if (!retorno)
            {
                TratarErroBllInterna(bllAssinatura);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na obtenção do número de certificados: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Obtenção do número de certificados: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Always returns true and records no error. Any uf and tipoAmbiente, including undefined
        /// values, get whatever UtilUrls.ObterUrlConsultaNfceChaveAcesso returns.
        /// </summary>
        public bool ObterUrlConsultaNfceChaveAcesso(UfHomologada uf, TipoAmbiente tipoAmbiente, ref string urlConsulta)
        {
            urlConsulta = UtilUrls.ObterUrlConsultaNfceChaveAcesso(uf, tipoAmbiente);

            return true;
        }

        /// <summary>
        /// porta defaults to an empty string rather than null. The printer class name, Windows
        /// printer name and column count reach bllImpressao unchanged.
        /// </summary>
        public bool DefinirImpressoraNaoFiscal(string nomeClasseImpressora, string nomeImpressoraWindows, int quantidadeColunas, string porta = "")
        {
            var retorno = bllImpressao.DefinirImpressoraNaoFiscal(nomeClasseImpressora, nomeImpressoraWindows, quantidadeColunas, porta);

            if(!retorno)
            {
                TratarErroBllInterna(bllImpressao);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição da impressora não fiscal: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição da impressora não fiscal: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// espelhoDanfe defaults to null. The choice between a prepared mirror and anything else is
        /// left to bllImpressao.
        /// </summary>
        public bool ImprimirDanfeNfce(string espelhoDanfe = null)
        {
            var retorno = bllImpressao.ImprimirDanfeNfce(espelhoDanfe);

            if(!retorno)
            {
                TratarErroBllInterna(bllImpressao);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na impressão do Danfe: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Impressão do DANFe: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Prints from a file name instead of from a mirror string.
        /// </summary>
        public bool ImprimirDanfeNfceDoArquivo(string nomeArquivo)
        {
            var retorno = bllImpressao.ImprimirDanfeNfceDoArquivo(nomeArquivo);

            if (!retorno)
            {
                TratarErroBllInterna(bllImpressao);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na impressão do Danfe do arquivo: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Impressão do Danfe do arquivo: Ok");
                }

                return true;
            }
        }
        /// <summary>
        /// Passes bllNfe itself, so the mirror reflects the sale as it stands now. The text comes
        /// back through espelhoDanfe, and danfeResumido defaults to false.
        /// </summary>
        public bool MontarEspelhoDanfeNfce(bool viaEstabelecimento, string iDToken, string token, UfHomologada uf, string numeroProtocolo, DateTime dataProtocolo,
                                           string digestValue, ref string espelhoDanfe, bool danfeResumido = false)
        {
            var retorno = bllImpressao.MontarEspelhoDanfe(bllNfe, viaEstabelecimento, iDToken, token, uf, numeroProtocolo, dataProtocolo, digestValue,
                                                          ref espelhoDanfe, danfeResumido);
            if (!retorno)
            {
                TratarErroBllInterna(bllImpressao);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na montagem do espelho do Danfe: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Montagem do espelho do Danfe: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Shared failure step. It copies one inner object's last message into this proxy's list,
        /// so all inner objects report through one place. Each inner object is passed as
        /// BllAbstrata.
        /// </summary>
        private void TratarErroBllInterna(BllAbstrata bllInterna)
        {
            var erro = string.Empty;
            // erro starts empty. If the inner object leaves it empty or blank, AdicionarErro
            // rejects it and this failure adds no entry.
            bllInterna.ObterUltimoErro(ref erro);
            // The bool from AdicionarErro is discarded, so a rejected blank message is not
            // noticed.
            this.AdicionarErro(erro);
        }

        /// <summary>
        /// Returns false and adds nothing for null, empty or whitespace-only text. Otherwise it
        /// creates the list if needed and appends the message at the end. No duplicate check, so
        /// repeated identical failures each add an entry.
        /// </summary>
        private bool AdicionarErro(string mensagemErrro)
        {
            bool retorno;

            // Examples: null, "" and "   " are all rejected, while " x " is stored as is, spaces
            // included.
            if (string.IsNullOrWhiteSpace(mensagemErrro))
            {
                retorno = false;
            }
            else
            {
                // Creates the list lazily on the first real message, or again after a client set
                // MensagensErro to null.
                if (this.MensagensErro == null)
                {
                    this.MensagensErro = new List<string>();
                }

                this.MensagensErro.Add(mensagemErrro);
                retorno = true;
            }

            return retorno;
        }

        /// <summary>
        /// numeroErro is a zero-based index into MensagensErro, oldest first. On false,
        /// mensagemErro keeps whatever the caller passed in.
        /// </summary>
        public bool ObterErro(ref string mensagemErro, int numeroErro)
        {
            bool retorno;
            var qtdeErros = MensagensErro == null ? 0 : MensagensErro.Count();

            if (qtdeErros == 0)
            {
                retorno = false;
            }
            else
            {
                // Valid range is 0 to count minus 1. Example: with 3 stored errors, 0, 1 and 2
                // succeed, while -1 and 3 return false.
                if (numeroErro < 0 || numeroErro > qtdeErros - 1)
                {
                    retorno = false;
                }
                else
                {
                    mensagemErro = this.MensagensErro[numeroErro];
                    retorno = true;
                }
            }

            return retorno;
        }

        /// <summary>
        /// Returns the newest entry without removing it, so repeated calls return the same message
        /// until another failure adds one. With no entries it returns false and leaves the argument
        /// unchanged.
        /// </summary>
        public bool ObterUltimoErro(ref string mensagemErro)
        {
            bool retorno;
            var qtdeErros = MensagensErro == null ? 0 : MensagensErro.Count();

            if (qtdeErros == 0)
            {
                retorno = false;
            }
            else
            {
                // Index count minus 1 is the newest entry. Example: with 4 entries, index 3.
                mensagemErro = this.MensagensErro[qtdeErros - 1];
                retorno = true;
            }

            return retorno;
        }

        /// <summary>
        /// Passes the active certificate plus tipoAmbiente and uf. Read the result afterwards
        /// through ObterStatusServico and ObterMotivoStatusServico.
        /// </summary>
        public bool ConsultarStatusServico(TipoAmbiente tipoAmbiente, UfHomologada uf)
        {
            var retorno = bllComunicacao.ConsultarStatusServico(bllAssinatura.CertificadoAtivo, tipoAmbiente, uf);

            if (!retorno)
            {
                TratarErroBllInterna(bllComunicacao);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na consulta do status do serviço: " + erro);
                }


                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Consulta do status do serviço: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Unlike the other communication calls, the environment and UF arrive as plain ints and
        /// are cast here. Twelve parameters carry the query result back by reference.
        /// </summary>
        public bool ConsultarStatusNfe(string nomeArquivoConsulta, int ambienteServidor, int ufServidor, string chaveNfe, ref int status,
                        ref string motivo, ref int ambiente, ref string versaoAplicacao, ref DateTime dataRecebimento,
                        ref string digestValue, ref string numeroProtocolo, ref string xmlProtocoloAutorizacaoNfe)
        {
            // Casting an int to an enum never fails in C#. A number with no matching member still
            // converts and is passed on unchecked.
            var tipoAmbiente = (TipoAmbiente)ambienteServidor;
            var uf = (UfHomologada)ufServidor;
            // retornoXml starts as an empty XmlDocument typed as XmlNode to satisfy the ref
            // parameter. Whatever the inner call assigns to it is not returned to the caller.
            var documento = new XmlDocument();
            var retornoXml = (XmlNode)documento;

            var retorno = bllComunicacao.ConsultarStatusNfe(nomeArquivoConsulta, bllAssinatura.CertificadoAtivo, tipoAmbiente, uf, chaveNfe, ref retornoXml,
                                                            ref status, ref motivo, ref ambiente, ref versaoAplicacao, ref dataRecebimento, ref digestValue,
                                                             ref numeroProtocolo, ref xmlProtocoloAutorizacaoNfe);
            if (!retorno)
            {
                TratarErroBllInterna(bllComunicacao);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na consulta do status da NFe: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Consulta do status da NFe: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// chaveNfe is by reference, so the caller's key can come back changed after the event is
        /// processed. Eleven other values also return through ref parameters, including the receipt
        /// XML.
        /// </summary>
        public bool EnviarLoteEventoDoArquivo(string nomeArquivoLote, UfHomologada uf, TipoAmbiente tipoAmbiente, ref string chaveNfe, ref int status,
                                    ref string motivo, ref string numeroProtocolo, ref int ambiente, ref string codigoEvento, ref DateTime dataRecebimento,
                                    ref string nomeEvento, ref int numeroSequencialEvento, ref string versaoAplicacaoServidor, ref string xmlRecibo)
        {
            var retorno = bllComunicacao.EnviarLoteEventoDoArquivo(nomeArquivoLote, bllAssinatura.CertificadoAtivo, uf, tipoAmbiente, ref chaveNfe, ref status,
                                                                   ref motivo, ref numeroProtocolo, ref ambiente, ref codigoEvento, ref dataRecebimento, ref nomeEvento, 
                                                                   ref numeroSequencialEvento, ref versaoAplicacaoServidor, ref xmlRecibo);
            if (!retorno)
            {
                TratarErroBllInterna(bllComunicacao);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na envio de lote de evento: " + erro);
                }
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Envio de lote do evento: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Returns the processing result in sixteen ref parameters, including the number range and
        /// year echoed back. The certificate is read from CertificadoAtivo at call time.
        /// </summary>
        public bool EnviarSolicitacaoInutilizacaoNumeroDoArquivo(string nomeArquivo, UfHomologada uf, TipoAmbiente tipoAmbiente, ref int ambienteProcessamento,
                                   ref string versaoAplicacaoProcessamento, ref int statusProcessamento, ref string motivoProcessamento, ref string cUfProcessamento,
                                   ref int anoProcessamento, ref string cnpjProcessamento, ref int modeloProcessamento, ref int numeroInicialProcessamento,
                                   ref int numeroFinalProcessamento, ref DateTime dataProcessamento, ref string numeroProtocoloProcessamento,
                                   ref string assinaturaProcessamento, ref string xmlReciboProcessamento)
        {
            var retorno = bllComunicacao.EnviarSolicitacaoInutilizacaoNumeroDoArquivo(nomeArquivo, bllAssinatura.CertificadoAtivo, uf, tipoAmbiente, ref ambienteProcessamento,
                                                                                       ref versaoAplicacaoProcessamento, ref statusProcessamento, ref motivoProcessamento,
                                                                                       ref cUfProcessamento, ref anoProcessamento, ref cnpjProcessamento,
                                                                                       ref modeloProcessamento, ref numeroInicialProcessamento, ref numeroFinalProcessamento,
                                                                                       ref dataProcessamento, ref numeroProtocoloProcessamento, ref assinaturaProcessamento,
                                                                                       ref xmlReciboProcessamento);
            if (!retorno)
            {
                TratarErroBllInterna(bllComunicacao);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro no envio de solicitação de inutilização do número: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Envio da solicitação de inutilização de número : Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Always returns true and records no error. The URL is built from the current sale in
        /// bllNfe plus the token, digest and UF.
        /// </summary>
        public bool ObterUrlQrCode(string idToken, string token, string digestValue, UfHomologada uf, ref string urlQrCode)
        {
            urlQrCode = bllImpressao.MontarUrlQrCode(bllNfe, idToken, token, digestValue, uf);

            return true;
        }

        /// <summary>
        /// Accepts an optional QR code. When it is null or empty, a placeholder is set instead, so
        /// the field exists before the real value is known.
        /// </summary>
        public bool DefinirInformacoesSuplementares(string qrCode = "")
        {
            if (String.IsNullOrEmpty(qrCode))
            {
                // The placeholder literal is 16 characters. PadRight(100, ' ') adds 84 spaces to
                // give exactly 100 characters.
                qrCode = "qrCodeTemporario".PadRight(100, ' ');
            }

            var retorno = bllNfe.DefinirQrCode(qrCode);
            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do QRCode: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do QRCode: Ok");
                }

                return true;
            }
        }
        
        /// <summary>
        /// Unlike DefinirInformacoesSuplementares, this applies no placeholder substitution. An
        /// empty or null qrCode reaches bllNfe as given.
        /// </summary>
        public bool DefinirQrCode(string qrCode)
        {
            var retorno = bllNfe.DefinirQrCode(qrCode);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição do QRCode: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição do QRCode: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Combines the two XML inputs and writes them to nomeArquivoDestino through
        /// bllComunicacao.
        /// </summary>
        public bool GravarArquivoProcNfe(string xmlNfe, string xmlProtocolo, string nomeArquivoDestino)
        {
            var retorno = bllComunicacao.GravarArquivoProcNfe(xmlNfe, xmlProtocolo, nomeArquivoDestino);

            if (!retorno)
            {
                TratarErroBllInterna(bllComunicacao);

                if (this.logAtivado)
                {
                    var erro = string.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na gravação do arquivo ProcNfe: " + erro);
                }
                
                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Gravação do arquivo ProcNfe: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Returns the combined cancellation XML through the ref string. The log text calls it
        /// ProcNfe.
        /// </summary>
        public bool GerarXmlProcCancelamento(string xmlNfe, string xmlReciboCancelamento, ref string xmlProcCancelamento)
        {
            var retorno = bllComunicacao.GerarXmlProcCancelamento(xmlNfe, xmlReciboCancelamento, ref xmlProcCancelamento);

            if (!retorno)
            {
                TratarErroBllInterna(bllComunicacao);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na geração do XML ProcNfe: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Geração de XML ProcNfe: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Starts the cancellation flow on bllNfe. DefinirDadosCancelamento,
        /// CalcularIdCancelamento, CriarXmlLoteCancelamento and SerializarCancelamentoParaArquivo
        /// also go to bllNfe.
        /// </summary>
        public bool IniciarCancelamentoVenda()
        {
            var retorno = bllNfe.IniciarCancelamentoVenda();

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro iniciando o cancelamento de venda: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Iniciando o cancelamento de venda: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Forwards key, CNPJ, UF, date, event sequence, environment, justification and protocol
        /// unchanged. The proxy checks none of them.
        /// </summary>
        public bool DefinirDadosCancelamento(string chaveNfe, string cnpj, UfHomologada uf, DateTime dataCancelamento,
                                             int numeroSequencialEvento, TipoAmbiente tipoAmbiente, string justificativa, string protocolo)
        {
            var retorno = bllNfe.DefinirDadosCancelamento(chaveNfe, cnpj, uf, dataCancelamento, numeroSequencialEvento, tipoAmbiente, justificativa, protocolo);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na definição de dados de cancelamento de venda: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Definição de dados de cancelamento de venda: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// The ID comes back through the ref string from bllNfe.
        /// </summary>
        public bool CalcularIdCancelamento(ref string idCancelamento)
        {
            var retorno = bllNfe.CalcularIdCancelamento(ref idCancelamento);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro no cálculo de ID do cancelamento: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Calculo do ID do cancelamento: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Takes the cancellation XML file and returns the lot identifier through idLote.
        /// </summary>
        public bool CriarXmlLoteCancelamento(string arquivoXmlCancelamento, ref string idLote)
        {
            var retorno = bllNfe.CriarXmlLoteCancelamento(arquivoXmlCancelamento, ref idLote);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na criação de lote do cancelamento: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Criação de lote do cancelamento: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Forwards all disablement fields and the destination file name to bllNfe. The number
        /// range is not checked in the proxy.
        /// </summary>
        public bool GravarXmlInutilizacao(TipoAmbiente ambiente, UfHomologada uf, int ano, string cnpj, int modelo, int serie,
                                int numeroInicial, int numeroFinal, string justificativa, string nomeArquivoDestino)
        {
            var retorno = bllNfe.GravarXmlInutilizacao(ambiente, uf, ano, cnpj, modelo, serie, numeroInicial, numeroFinal, justificativa, nomeArquivoDestino);

            if (!retorno)
            {
                TratarErroBllInterna(bllNfe);

                if (this.logAtivado)
                {
                    var erro = String.Empty;
                    ObterUltimoErro(ref erro);
                    Funcoes.Logar("Erro na geração de XMl de Inutilização: " + erro);
                }

                return false;
            }
            else
            {
                if (this.logAtivado)
                {
                    Funcoes.Logar("Geração de XML de Inutilização: Ok");
                }

                return true;
            }
        }

        /// <summary>
        /// Turns on logging for the rest of this object's life; there is no counterpart to turn it
        /// off. Calls made before this are never logged, though their errors are still in
        /// MensagensErro.
        /// </summary>
        public void AtivarLog()
        {
            this.logAtivado = true;
            // Written whether or not logging was already on, so calling AtivarLog twice writes
            // this line twice.
            Funcoes.Logar("------ Inicialização do componente ------ ");
        }
        #endregion Métodos Públicos

        #endregion Métodos
    }
}
