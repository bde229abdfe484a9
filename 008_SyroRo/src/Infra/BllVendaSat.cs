/*
 * Builds a SAT fiscal sale (CF-e) in memory, sends it to the SAT device through a
 * ComunicacaoSatLocal wrapper, cancels issued sales, runs device administration calls and prints
 * extracts either as text commands for a non-fiscal printer or as a PDF. A caller opens a sale
 * with IniciarVenda and fills emitter, identification, items, taxes, consumer and payments through
 * the Definir, Adicionar and Registrar methods. FinalizarVenda then serialises Venda to XML and
 * hands back the signed CF-e XML, which the print methods and CancelarVenda read again. Shared
 * state lives in Venda, codigoAtivacao, the lazily created dll wrapper, the chosen
 * ImpressoraNaoFiscal and, while a PDF is being built, tabelaPDF. Nearly all public methods catch
 * their own exceptions, append a message to MensagensErro and return false, so a COM client reads
 * failures through ObterUltimoErro.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.IO.Ports;
using System.Globalization;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using SyroRo.ComunicacaoDll;
using ImpressaoNaoFiscal;
using ImpressaoNaoFiscal.ModoGrafico_PDF;
using ImpressaoNaoFiscal.Infra;
using Font = iTextSharp.text.Font;
using Image = iTextSharp.text.Image;
using Rectangle = iTextSharp.text.Rectangle;

namespace SyroRo.Infra
{
    /// <summary>
    /// Exposes the class to COM clients under the ProgId given here, with an automatically
    /// generated dual interface, so scripts and other languages can create it and call its members
    /// late-bound. Results therefore come back as Boolean flags with ref and out parameters and a
    /// readable error list, which a COM client can consume without handling .NET exceptions.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("SyroRo.BllVendaSat")]
    [ComVisible(true)]
    public class BllVendaSat
    {
        #region Atributos e Propriedades privados
        /// <summary>
        /// Activation code supplied through InformarCodigoAtivacaoSat. It is captured by each
        /// ComunicacaoSatLocal when that wrapper is constructed, and is also passed explicitly on
        /// each administration call. Set it before DefinirDllFabricante and before the first device
        /// call, since a wrapper built earlier keeps the value it was given. It stays null until
        /// set.
        /// </summary>
        private string codigoAtivacao = null;
        /// <summary>
        /// Changed only by DefinirDllFabricante, where a single vendor branch turns it on and every
        /// other branch turns it off. When true, CarregarVendaDoXml registers the "sat" namespace
        /// prefix on the deserialiser before reading a sale XML.
        /// </summary>
        private bool utilizarNameSpaces = false;

        /// <summary>
        /// Created afresh by FinishPDF for each PDF extract; it is opened, filled with tabelaPDF
        /// and closed within that one call, so no document stays open between prints.
        /// </summary>
        private Document impressaoPDF = null;
        /// <summary>
        /// Four-column table that StartPDF creates and every _ModoGraficoPDF section helper appends
        /// cells to. The helpers depend on StartPDF having run first, and FinishPDF sizes the page
        /// from this table's TotalHeight once all rows exist.
        /// </summary>
        private PdfPTable tabelaPDF = null;

        /// <summary>
        /// Wrapper around the SAT library. DefinirDllFabricante builds it with a vendor object;
        /// otherwise the first device method that finds it null builds it with a null vendor
        /// object. Once created it is reused by all later device calls until DefinirDllFabricante
        /// replaces it.
        /// </summary>
        private ComunicacaoSatLocal dll = null;

        /// <summary>
        /// Both PDF fonts are 7-point Helvetica with Cp1252 encoding and not embedded (the false
        /// argument); Cp1252 covers the accented Portuguese letters in the extract texts, and
        /// font_Bold is used for headings, titles and totals.
        /// </summary>
        private Font font_Normal = new Font(BaseFont.CreateFont("Helvetica", "Cp1252", false), 7, Font.NORMAL);
        private Font font_Bold = new Font(BaseFont.CreateFont("Helvetica", "Cp1252", false), 7, Font.BOLD);

        #region Propriedades públicas

        /// <summary>
        /// Venda ao qual as operações serao feitas
        /// </summary>
        public VoCFe Venda { get; set; }

        /// <summary>
        /// Mensagem de Alerta do webservice da Fazenda
        /// </summary>
        public String MensagemAlertaSEFAZ { get; set; }

        /// <summary>
        /// Indica se o retorno da máquina foi inválido
        /// </summary>
        public Boolean RetornoInvalido { get; private set; }

        /// <summary>
        /// Indica se a comunicacao com a máquina deu timeout
        /// </summary>
        public Boolean ErroTimout { get; private set; }

        /// <summary>
        /// Coleção de mensagens de erro da ultima operação
        /// </summary>
        public List<string> MensagensErro { get; set; }

        /// <summary>
        /// Encoding de impressão do cupom
        /// </summary>
        public Encoding EncodingType { get; set; }

        /// <summary>
        /// Cultura de impressão do cupom
        /// </summary>
        public CultureInfo CltrInf { get; set; }

        /// <summary>
        /// Impressora não fiscal
        /// </summary>
        public IImpressoraNaoFiscal ImpressoraNaoFiscal { get; set; }

        #endregion
        #endregion

        /// <summary>
        /// The public parameterless constructor is what COM uses to create the object. It starts
        /// with an empty error list, the system default encoding and pt-BR culture; CltrInf is
        /// passed to the money formats in the printing code, so 1234.5 formatted with
        /// "###,###,##0.00" prints as 1.234,50.
        /// </summary>
        public BllVendaSat()
        {
            MensagensErro = new List<string>();
            EncodingType = Encoding.Default;
            CltrInf = CultureInfo.GetCultureInfo("Pt-BR");
        }

        #region Metodos Acessorios

        /// <summary>
        /// Método para adicionar erro a lista de erros de execução
        /// </summary>
        /// <param name="mensagemErrro"></param>
        /// <returns></returns>
        public Boolean AdicionarErro(string mensagemErrro)
        {
            // Whitespace-only text is refused and returns false, but the message stored on success
            // is the untrimmed original, so "  erro " is kept with its surrounding spaces.
            if (String.IsNullOrEmpty(mensagemErrro.Trim()))
            {
                return false;
            }
            else
            {
                // The list is rebuilt if a COM client set MensagensErro to null through its public
                // setter. No method in the class clears the list, so messages from successive
                // operations accumulate until the caller replaces or empties the property itself.
                if (this.MensagensErro == null)
                    this.MensagensErro = new List<string>();

                this.MensagensErro.Add(mensagemErrro);

                return true;
            }
        }

        /// <summary>
        /// Método para obter erro de execução com base em seu indice
        /// </summary>
        /// <param name="mensagemErro"></param>
        /// <param name="numeroErro"></param>
        /// <returns></returns>
        public Boolean ObterErro(ref string mensagemErro, int numeroErro)
        {
            // numeroErro is a zero-based index into MensagensErro, 0 being the oldest message. The
            // guard only checks that the list is non-empty, so the caller has to keep the index
            // below the number of messages recorded.
            if (this.MensagensErro == null || this.MensagensErro.Count < 1)
                return false;

            mensagemErro = this.MensagensErro[numeroErro];

            return true;
        }

        /// <summary>
        /// Método para obter o último erro de execução
        /// </summary>
        /// <param name="mensagemErro"></param>
        /// <returns></returns>
        public Boolean ObterUltimoErro(ref string mensagemErro)
        {
            // Returns false and leaves mensagemErro untouched when nothing was recorded; otherwise
            // Last() yields the message appended most recently, which is the usual way for a COM
            // client to read why the previous call returned false.
            if (this.MensagensErro == null || this.MensagensErro.Count < 1)
                return false;

            mensagemErro = this.MensagensErro.Last();
            return true;
        }

        #endregion

        #region Métodos da Venda CFe

        /// <summary>
        /// Método para abandonar/cancelar a criação de uma venda
        /// </summary>
        /// <returns></returns>
        public Boolean AbandonarVenda()
        {
            // Dropping the reference discards everything built so far. Afterwards ObterStatus
            // reports no open sale, ObterValorVenda returns false, and the per-item methods fail
            // in ValidarItem with "Venda não iniciada".
            this.Venda = null;

            return true;
        }

        /// <summary>
        /// Método para iniciar uma venda
        /// </summary>
        /// <returns></returns>
        public Boolean IniciarVenda()
        {
            try
            {
                // Replaces any previous Venda, so calling it again discards an unfinished sale
                // without any warning; DataInicio records the local time the sale was opened and
                // VendaIniciada is what ObterStatus reports.
                this.Venda = new VoCFe();
                this.Venda.VendaIniciada = true;
                this.Venda.DataInicio = DateTime.Now;

                return true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Método para finalizar uma venda
        /// </summary>
        /// <returns></returns>
        public Boolean FinalizarVenda(int numeroSessao, ref string CFe)
        {
            try
            {
                // Serialises the whole Venda object graph with "CFe" as root element. The
                // serialiser reports problems through DeuErro and Erros instead of throwing, so
                // its messages are joined one per line into a single entry of MensagensErro and
                // nothing is sent to the device.
                var serializador = new XmlSerializer.SerializarDocumentoFiscal<VoCFe>();
                string xmlVendaEmString = serializador.Serializar(Venda, "CFe", false).InnerXml;

                if (serializador.DeuErro)
                {
                    StringBuilder erros = new StringBuilder();
                    foreach (string erro in serializador.Erros)
                        erros.AppendLine(erro);

                    this.AdicionarErro(String.Format("Erro ao serializar o xml de venda: {0}", erros.ToString()));
                    return false;
                }

                // An empty string means the serialiser produced no content even though it raised
                // no error; the sale is not sent in that case and the caller gets false with an
                // explanatory message.
                if (String.IsNullOrEmpty(xmlVendaEmString))
                {
                    this.AdicionarErro("Erro na emissão da venda: Parâmetro 'xmlVenda' inválido (sem informação ou nulo)");
                    return false;
                }

                // When DefinirDllFabricante was never called, the wrapper is built here with a
                // null vendor object and kept for every later call. codigoAtivacao is read at this
                // moment, so InformarCodigoAtivacaoSat has to be called before this point for the
                // wrapper to receive it.
                if (dll == null) dll = new ComunicacaoSatLocal(this.codigoAtivacao, null);
                SatRetornoBase retorno = dll.EnviarDadosVenda(numeroSessao, xmlVendaEmString);

                // Both flags are cleared before the reply is inspected so that values from an
                // earlier sale do not linger; if the reply turns out to be null they stay false.
                ErroTimout = false;
                RetornoInvalido = false;

                // When the device rejects the session number, numeroSessao + 100 is stored through
                // gravarUltimoCodigo, a fresh number is generated and the same XML is sent once
                // more; e.g. a rejected 4711 stores 4811 before the new number is requested. There
                // is a single retry, and only the local copy of numeroSessao changes, so the
                // caller's variable still holds the rejected number.
                if (retorno != null && retorno.NumeroSessaoInvalido)
                {
                    ComunicacaoSatLocal.gravarUltimoCodigo(numeroSessao + 100);
                    GerarNumeroSessao(ref numeroSessao);

                    retorno = dll.EnviarDadosVenda(numeroSessao, xmlVendaEmString);
                }

                // A null reply returns false without adding a message, so ObterUltimoErro may
                // still show an older error from a previous operation.
                if (retorno == null)
                    return false;

                // The timeout and invalid-reply flags are taken from the final reply's type, which
                // lets a caller tell a device that did not answer apart from one that answered
                // with an error.
                ErroTimout = retorno.TipoRetorno == SatRetornoEnum.Timeout;
                RetornoInvalido = retorno.TipoRetorno == SatRetornoEnum.RetornoInvalido;

                // A device-reported error is recorded with the SAT's own message text; by this
                // point ErroTimout and RetornoInvalido already describe the reply.
                if (retorno.DeuErroSat)
                {
                    this.AdicionarErro(String.Format("Erro na emissão da venda: {0}", retorno.MensagemRetorno));
                    return false;
                }

                // A successful sale reply is expected to be the SatRetornoVendaCancelamento
                // subtype, which carries the signed CF-e XML and the SEFAZ message; any other
                // subtype is treated as failure without a message.
                SatRetornoVendaCancelamento retornoVenda = retorno as SatRetornoVendaCancelamento;

                if (retornoVenda == null)
                    return false;

                MensagemAlertaSEFAZ = retornoVenda.MensagemSEFAZ;
                // The signed CF-e produced by the device goes back through the ref parameter; this
                // is the XML that the print methods and CancelarVenda take as input later.
                CFe = retornoVenda.XmlCfe;

                // Marks the sale closed while keeping Venda in memory, so ObterStatus now reports
                // false but ObterValorVenda still computes from the same data.
                Venda.VendaIniciada = false;

                return true;
            }
            catch (SatException satEx)
            {
                this.AdicionarErro(String.Format("Erro de comunicação com a dll do Sat: Numero de Sessão:'{0}'. {2}Mensagem: {1}", satEx.NumeroSessao, satEx.Message, Environment.NewLine));
                CFe = null;
                return false;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro ao finalizar a venda: {0}", ex.Message));
                CFe = null;
                return false;
            }
        }

        /// <summary>
        /// Método para adicionar uma mensagem promocional no extrato e rodapé da venda
        /// </summary>
        /// <param name="mensagem"></param>
        /// <returns></returns>
        public Boolean SetMensagemPromocional(string mensagem)
        {
            try
            {
                // Creates InformacaoAdicional only when missing, so other data already on it, such
                // as fiscal observations, is kept and only the contributor text is overwritten.
                // With no open sale the dereference throws and the catch records it.
                if (Venda.DadosVenda.InformacaoAdicional == null)
                    Venda.DadosVenda.InformacaoAdicional = new VoInformacoesAdicionaisSat();

                Venda
                    .DadosVenda
                    .InformacaoAdicional
                    .InformacoesComplementaresContribuinte = mensagem;

                return true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro ao adicionar a mensagem promocional: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para aplicar um desconto no subtotal da venda
        /// </summary>
        /// <param name="desconto"></param>
        /// <returns></returns>
        public Boolean AplicarDescontoSubtotal(double desconto)
        {
            try
            {

                // Zero is accepted and stored as an explicit 0 discount; only negative values are
                // refused.
                if (desconto < 0)
                {
                    this.AdicionarErro(String.Format("Erro ao aplicar desconto no subtotal: o valor do desconto não pode ser menor que zero."));
                    return false;
                }

                // Assigns a new object holding only the discount, which replaces any subtotal
                // surcharge set earlier by AplicarAcrescimoSubtotal. Discount and surcharge on the
                // subtotal therefore exclude each other, and the last call wins.
                Venda
                    .DadosVenda
                    .Totais
                    .ValorDescontoAcrescimoSubtotal = new VoAcrescimoDescontoSubtotal
                    {
                        ValorDesconto = desconto
                    };

                return true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro ao aplicar desconto no subtotal: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para aplicar um acréscimo ao subtotal da venda
        /// </summary>
        /// <param name="acrescimo"></param>
        /// <returns></returns>
        public Boolean AplicarAcrescimoSubtotal(double acrescimo)
        {
            try
            {

                // Zero is accepted and stored as an explicit 0 surcharge; only negative values are
                // refused.
                if (acrescimo < 0)
                {
                    this.AdicionarErro(String.Format("Erro ao aplicar acréscimo no subtotal: o valor do acréscimo não pode ser menor que zero."));
                    return false;
                }

                // Likewise replaces the whole subtotal object, so a subtotal discount applied
                // earlier is discarded when a surcharge is set.
                Venda
                    .DadosVenda
                    .Totais
                    .ValorDescontoAcrescimoSubtotal = new VoAcrescimoDescontoSubtotal
                    {
                        ValorAcrescimo = acrescimo
                    };

                return true;
            }
            catch (Exception ex)
            {

                this.AdicionarErro(String.Format("Erro ao aplicar acréscimo no subtotal: {0}", ex.Message));

                return false;
            }
        }

        /// <summary>
        /// Método para carregar uma venda a partir de um xml
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="vendaDeserializada"></param>
        /// <returns></returns>
        public Boolean CarregarVendaDoXml(string xml, out VoCFe vendaDeserializada)
        {
            try
            {
                // The out parameter is assigned first so that every exit, including the
                // empty-input one, hands back null when no sale could be read.
                vendaDeserializada = null;

                if (String.IsNullOrEmpty(xml))
                {
                    this.AdicionarErro(String.Format("Erro ao carregar o xml de venda: parâmetro 'xml' inválido (está em branco ou é nulo)"));
                    return false;
                }

                var serializador = new XmlSerializer.SerializarDocumentoFiscal<VoCFe>();
                // Only when the vendor chosen in DefinirDllFabricante set utilizarNameSpaces is
                // the "sat" prefix registered on the deserialiser; XML for other vendors is read
                // without it.
                if (utilizarNameSpaces) serializador.SetNameSpace("sat", "http://www.fazenda.sp.gov.br/sat");

                // The root element "CFe" matches the name FinalizarVenda serialises with. The
                // parsed sale is returned but not stored in Venda; the print methods assign it
                // themselves.
                vendaDeserializada = serializador.Deserializar(xml, "CFe");

                return true;
            }
            catch (Exception ex)
            {
                vendaDeserializada = null;

                this.AdicionarErro(String.Format("Erro ao carregar o xml de venda: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para obter o status da venda
        /// </summary>
        /// <param name="vendaIniciada"></param>
        /// <returns></returns>
        public Boolean ObterStatus(ref Boolean vendaIniciada)
        {
            // Always succeeds: with no sale object vendaIniciada is false, otherwise it mirrors
            // VendaIniciada, which IniciarVenda sets and FinalizarVenda or TestFimAFim clear.
            if (this.Venda == null)
            {
                vendaIniciada = false;
                return true;
            }
            vendaIniciada = this.Venda.VendaIniciada;

            return true;
        }

        /// <summary>
        /// Método para obter o valor da venda
        /// </summary>
        /// <param name="valorVenda"></param>
        /// <returns></returns>
        public Boolean ObterValorVenda(ref double valorVenda)
        {
            // With no sale the method returns false and leaves valorVenda as the caller passed it.
            if (this.Venda == null) return false;

            // valorDesconto ends up as the net subtotal adjustment, surcharge minus discount, so a
            // positive value raises the total and a negative one lowers it.
            double valorDesconto = 0.0D;

            if (this.Venda.DadosVenda.Totais.ValorDescontoAcrescimoSubtotal != null)
            {
                var acrescimo = 0.0D;
                var desconto = 0.0D;

                if (this
                    .Venda
                    .DadosVenda
                    .Totais
                    .ValorDescontoAcrescimoSubtotal
                    .ValorAcrescimo
                    .HasValue)
                {
                    acrescimo = this
                    .Venda
                    .DadosVenda
                    .Totais
                    .ValorDescontoAcrescimoSubtotal
                    .ValorAcrescimo
                    .Value;
                }

                if (this
                    .Venda
                    .DadosVenda
                    .Totais
                    .ValorDescontoAcrescimoSubtotal
                    .ValorDesconto
                    .HasValue)
                {
                    desconto = this
                    .Venda
                    .DadosVenda
                    .Totais
                    .ValorDescontoAcrescimoSubtotal
                    .ValorDesconto
                    .Value;
                }



                // e.g. a subtotal discount of 2.00 with no surcharge gives 0 - 2.00 = -2.00. When
                // the subtotal values come from AplicarDescontoSubtotal or
                // AplicarAcrescimoSubtotal only one of the two is present.
                valorDesconto = acrescimo - desconto;
            }


            // Sums, over the non-cancelled items, price × quantity minus the item discount plus
            // the item surcharge, then adds the subtotal adjustment. e.g. 2 × 10.00 with 1.00 off
            // and 1 × 5.00 give 19.00 + 5.00 = 24.00, and a 2.00 subtotal discount makes 22.00.
            // The value is computed locally from Venda, not taken from a device reply.
            valorVenda = this
                .Venda
                .DadosVenda
                .Itens
                .Where(it => !it.Cancelado)
                .Sum(it => (it.Produto.PrecoUnitario
                            * it.Produto.Quantidade)
                           - (it.Produto.Desconto.HasValue ? it.Produto.Desconto.Value : 0.0D)
                           + (it.Produto.Acrescimo.HasValue ? it.Produto.Acrescimo.Value : 0.0D)) + valorDesconto;

            return true;
        }

        /// <summary>
        /// Método para adicionar um item a venda
        /// </summary>
        /// <param name="codigo"></param>
        /// <param name="ean"></param>
        /// <param name="descricao"></param>
        /// <param name="precoUnitario"></param>
        /// <param name="quantidade"></param>
        /// <param name="valorOutrasDespesas"></param>
        /// <param name="unidadeMedida"></param>
        /// <param name="desconto"></param>
        /// <param name="acrescimo"></param>
        /// <param name="ncm"></param>
        /// <param name="ncmEx"></param>
        /// <param name="cfop"></param>
        /// <param name="numeroItem"></param>
        /// <returns></returns>
        public Boolean AdicionarItem(string codigo, string ean, string descricao, double precoUnitario, double quantidade, double valorOutrasDespesas,
                                     string unidadeMedida, double desconto, double acrescimo, string ncm, string ncmEx, string cfop, ref int numeroItem,
                                     string arredondaTrunca = "A")
        {
            try
            {
                // Refuses a negative discount, or one that would bring price × quantity +
                // surcharge to zero or below, before anything is added, so a refused item does not
                // take up an item number.
                if (!this.ValidarValorDesconto(precoUnitario, quantidade, desconto, acrescimo))
                {
                    return false;
                }

                double? dblDesconto = null, dblAcrescimo = null;

                // A zero discount or surcharge is stored as null instead of 0, so the item carries
                // no such value and both ObterValorVenda and the printers treat it as absent.
                if (desconto != 0.0D) dblDesconto = desconto;
                if (acrescimo != 0.0D) dblAcrescimo = acrescimo;

                // arredondaTrunca goes straight into RegraCalculo; its default "A" applies when a
                // COM caller omits the argument.
                VoProdutoSat produto = new VoProdutoSat
                {
                    Acrescimo = dblAcrescimo,
                    Cfop = cfop,
                    Codigo = codigo,
                    Desconto = dblDesconto,
                    Descricao = descricao,
                    Ean = ean,
                    Ncm = ncm,
                    NcmEx = ncmEx,
                    PrecoUnitario = precoUnitario,
                    Quantidade = quantidade,
                    UnidadeComercial = unidadeMedida,
                    RegraCalculo = arredondaTrunca
                };

                // The item list is created on the first item of a sale; later items are appended
                // to it.
                if (this.Venda.DadosVenda.Itens == null)
                    this.Venda.DadosVenda.Itens = new List<VoItemSat>();

                // The item number is the list size plus one and is never reused, because
                // CancelarItem only flags an item and nothing removes one; e.g. with three items,
                // one cancelled, the next still gets 4. Every per-item method turns this number
                // back into a list index by subtracting one.
                numeroItem = this.Venda.DadosVenda.Itens.Count + 1;

                this.Venda.DadosVenda.Itens.Add(new VoItemSat
                {
                    Produto = produto,
                    NumeroItem = numeroItem
                });

                return true;
            }
            catch (Exception ex)
            {
                // numeroItem is reset to 0 on failure, a number ValidarItem rejects because it
                // maps to index -1.
                numeroItem = 0;

                this.AdicionarErro(String.Format("Erro ao adicionar o item: {0}", ex.Message));

                return false;
            }
        }

        /// <summary>
        /// Método para adicionar o Código Especificador da Substituição Tributária (CEST) de um item
        /// *Obrigatorio para contribuintes que atuam em operações com mercadorias e produtos sujeitos ao regime de substituição tributária
        /// </summary>
        /// <param name="numeroItem"></param>
        /// <param name="cest"></param>
        /// <returns></returns>
        public bool AdicionarCestItem(int numeroItem, string cest)
        {
            // The item must exist and not be cancelled. The CEST is not kept in a field of its own
            // but stored as a fiscal observation on the item under the field name "Cod. CEST".
            if (!ValidarItem(numeroItem)) return false;

            int indice = numeroItem - 1;

            try
            {
                if (DateTime.Now.Year >= 2016)
                    if (!this.AdicionarObservacaoFiscoItem(numeroItem, "Cod. CEST", cest))
                    {
                        // AdicionarObservacaoFiscoItem returns false without a message when cest
                        // is null or empty, since the field name is filled here; this line
                        // supplies the error text for that case.
                        this.AdicionarErro(String.Format("Erro ao adicionar CEST no item '{0:000}', AdicionarObservacaoFiscoItem", numeroItem));
                        return false;
                    }
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro ao adicionar CEST no item '{0:000}': {1}", numeroItem, ex.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Método para aplicar um desconto no item que foi adicionado a venda
        /// </summary>
        /// <param name="numeroItem"></param>
        /// <param name="desconto"></param>
        /// <returns></returns>
        public Boolean AplicarDescontoItem(int numeroItem, double desconto)
        {
            #region Validação

            // The same 1-based item rules apply as in every other per-item method: missing,
            // out-of-range and cancelled items are refused with a message from ValidarItem.
            if (!this.ValidarItem(numeroItem)) return false;

            #endregion

            int indice = numeroItem - 1;

            try
            {
                if (this.Venda.DadosVenda.Itens.ElementAtOrDefault(indice) != null)
                {
                    // The item's current surcharge is included in the check, so a discount may
                    // also consume the surcharge; e.g. 1 × 10.00 with a 2.00 surcharge accepts any
                    // discount below 12.00 and refuses 12.00 or more.
                    double? acres = this.Venda.DadosVenda.Itens[indice].Produto.Acrescimo.HasValue
                                       ? this.Venda.DadosVenda.Itens[indice].Produto.Acrescimo
                                       : 0.0D;

                    if (!this.ValidarValorDesconto(this.Venda.DadosVenda.Itens[indice].Produto.PrecoUnitario,
                                                   this.Venda.DadosVenda.Itens[indice].Produto.Quantidade, desconto, acres.Value))
                    {
                        return false;
                    }

                    // The new value replaces, rather than adds to, any earlier item discount;
                    // unlike AdicionarItem, a zero here is stored as 0 and not as null.
                    this.Venda.DadosVenda.Itens[indice].Produto.Desconto = desconto;

                    this.RatearDescontoSubtotal();
                }
            }
            catch (Exception ex)
            {

                this.AdicionarErro(String.Format("Erro ao aplicar o desconto no item '{0:000}': {1}", numeroItem, ex.Message));

                return false;
            }

            return true;
        }

        /// <summary>
        /// Método para aplicar um acréscimo no item que foi adicionado a venda
        /// </summary>
        /// <param name="numeroItem"></param>
        /// <param name="acrescimo"></param>
        /// <returns></returns>
        public Boolean AplicarAcrescimoItem(int numeroItem, double acrescimo)
        {
            #region Validação

            if (this.ValidarItem(numeroItem) == false)
            {
                return false;
            }

            #endregion

            int indice = numeroItem - 1;

            try
            {
                if (this.Venda.DadosVenda.Itens.ElementAtOrDefault(indice) != null)
                {

                    // Overwrites the item surcharge with no range check, unlike the discount path;
                    // a later AplicarDescontoItem is validated against this new surcharge.
                    this.Venda.DadosVenda.Itens[indice].Produto.Acrescimo = acrescimo;

                    this.RatearAcrescimoSubtotal();
                }
            }
            catch (Exception ex)
            {

                this.AdicionarErro(ex.Message);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Método para cancelar um item que foi adicionado a venda
        /// </summary>
        /// <param name="numeroItem"></param>
        /// <returns></returns>
        public Boolean CancelarItem(int numeroItem)
        {
            #region Validação

            if (this.ValidarItem(numeroItem) == false)
            {
                return false;
            }

            #endregion

            int indice = numeroItem - 1;

            try
            {
                // Cancelling only sets the flag: the item keeps its place and number, is skipped
                // by ObterValorVenda and the subtotal sums, and is refused by ValidarItem
                // afterwards, so a second cancel of the same item returns false with "Item
                // cancelado".
                this.Venda.DadosVenda.Itens[indice].Cancelado = true;

                return true;
            }
            catch (Exception ex)
            {

                this.AdicionarErro(ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Método para adicionar a tag observações do fisco a um item
        /// </summary>
        /// <param name="identificacaoCampo"></param>
        /// <param name="conteudoCampo"></param>
        /// <returns></returns>
        public Boolean AdicionarObservacaoFiscoItem(int numeroItem, string identificacaoCampo, string conteudoCampo)
        {
            #region Validação

            if (this.ValidarItem(numeroItem) == false)
            {
                return false;
            }

            // Both fields empty counts as nothing to add and reports success; exactly one empty is
            // refused without an error message, so the caller gets false with no new entry in
            // MensagensErro.
            if ((String.IsNullOrEmpty(identificacaoCampo) && String.IsNullOrEmpty(conteudoCampo)))
            {
                return true;
            }

            if ((String.IsNullOrEmpty(identificacaoCampo) || String.IsNullOrEmpty(conteudoCampo)))
            {
                return false;
            }

            #endregion

            int indice = numeroItem - 1;

            try
            {
                VoObservacaoFiscoSat obs = new VoObservacaoFiscoSat
                {
                    IdentificacaoCampo = identificacaoCampo,
                    ConteudoCampo = conteudoCampo
                };

                // Observations accumulate on the item: repeated calls, repeated CEST calls
                // included, append further entries instead of replacing an existing one.
                if (this.Venda.DadosVenda.Itens[indice].Produto.ObservacaoFisco == null)
                    this.Venda.DadosVenda.Itens[indice].Produto.ObservacaoFisco = new List<VoObservacaoFiscoSat>();

                this.Venda.DadosVenda.Itens[indice].Produto.ObservacaoFisco.Add(obs);

            }
            catch (Exception ex)
            {

                this.AdicionarErro(ex.Message);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Método para registrar um pagamento ao final da venda
        /// </summary>
        /// <param name="codigoFormaPagamento"></param>
        /// <param name="valor"></param>
        /// <returns></returns>
        public Boolean RegistrarPagamento(string codigoFormaPagamento, double valor, string codigoAdministradora = "")
        {
            #region Validação

            // Zero and negative amounts are refused. There is no check here that the registered
            // payments add up to the sale total.
            if (valor <= 0.0)
            {
                this.AdicionarErro("O valor do pagamento deve ser positivo.");
                return false;
            }

            #endregion
            try
            {
                // The payments block is created by the first payment. RegistrarTroco writes into
                // this block without creating it, so change has to be registered after at least
                // one payment.
                if (Venda.DadosVenda.Pagamentos == null)
                    Venda.DadosVenda.Pagamentos = new VoPagamentosSat();

                // codigoFormaPagamento must be numeric text, e.g. "01" becomes 1; non-numeric text
                // throws a FormatException that the catch records. An empty or null
                // codigoAdministradora becomes 0, otherwise it is trimmed and converted the same
                // way. The printers name codes 1 to 5 and 10 to 13 and print any other code as
                // "Outros".
                VoMeioPagamentoSat meioPagamento = new VoMeioPagamentoSat
                {
                    CodigoMeioPagamento = Convert.ToInt32(codigoFormaPagamento),
                    Valor = valor,
                    CodigoCredenciadoraCartaoCreditoDebito = String.IsNullOrEmpty(codigoAdministradora) ? 0 : Convert.ToInt32(codigoAdministradora.Trim())
                };
                // Each call appends a further payment, so a sale paid in several ways is
                // registered with several calls.
                Venda.DadosVenda.Pagamentos.MeiosPagamento.Add(meioPagamento);

                return true;
            }
            catch (Exception ex)
            {
                AdicionarErro("Registro de pagamento: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Método para adicionar o troco da venda
        /// </summary>
        /// <param name="valorTroco"></param>
        /// <returns></returns>
        public Boolean RegistrarTroco(double valorTroco)
        {
            #region Validação

            // Zero change is allowed, and a new value overwrites any earlier one rather than
            // adding to it.
            if (valorTroco < 0.0)
            {
                this.AdicionarErro("O troco não pode ser negativo.");
                return false;
            }

            #endregion

            Venda.DadosVenda.Pagamentos.Troco = valorTroco;

            return true;
        }

        /// <summary>
        /// Método para definir o Icms de um determinado item adicionado a venda
        /// </summary>
        /// <param name="numeroItem"></param>
        /// <param name="origem"></param>
        /// <param name="cst_csosn"></param>
        /// <param name="aliquota"></param>
        /// <param name="valor"></param>
        /// <returns></returns>
        public Boolean DefinirIcms(int numeroItem, int origem, string cst_csosn, double aliquota = 0.0, double valor = 0.0)
        {
            #region Validação

            if (!this.ValidarItem(numeroItem))
            {
                return false;
            }
            #endregion

            int indice = numeroItem - 1;

            try
            {
                // A fresh ICMS container replaces any earlier definition for the item, so calling
                // again with a different code does not leave the previous group behind.
                Venda.DadosVenda.Itens[indice].Imposto.ImpostoIcms = new VoImpostoIcmsSat();

                // The code is trimmed, left-padded to two characters and read as an integer to
                // pick the group; e.g. "0" becomes "00" and 0, " 60" becomes 60, and "102" stays
                // "102". Int32.Parse throws on non-numeric text, which the catch records.
                cst_csosn = cst_csosn.Trim().PadLeft(2, '0');
                int cstInt = Int32.Parse(cst_csosn);
                switch (cstInt)
                {
                    // CST 00, 20 and 90 use the group with rate and value; the CST is written back
                    // as two digits, so "0" is stored as "00".
                    case 0:
                    case 20:
                    case 90:
                        Venda.DadosVenda.Itens[indice].Imposto.ImpostoIcms.Icms00 = new VoImpostoIcms00Sat
                        {
                            Cst = cstInt.ToString("00"),
                            Origem = origem,
                            Aliquota = aliquota,
                            Valor = valor
                        };
                        break;
                    // CST 40, 41 and 60 carry only origin and code; any aliquota or valor passed
                    // in is not stored.
                    case 40:
                    case 41:
                    case 60:
                        Venda.DadosVenda.Itens[indice].Imposto.ImpostoIcms.Icms40 = new VoImpostoIcms40Sat
                        {
                            Cst = cstInt.ToString("00"),
                            Origem = origem
                        };
                        break;
                    // The CSOSN codes 102, 300, 400 and 500 share the group without amounts;
                    // unlike the CST cases, the trimmed text is stored instead of the reformatted
                    // number.
                    case 102:
                    case 300:
                    case 400:
                    case 500:
                        Venda.DadosVenda.Itens[indice].Imposto.ImpostoIcms.IcmsSn102 = new VoImpostoIcmsSn102Sat
                        {
                            CodigoSituacaoOperacaoSn = cst_csosn,
                            Origem = origem
                        };
                        break;
                    // CSOSN 900 is the only CSOSN case that also stores rate and value.
                    case 900:
                        Venda.DadosVenda.Itens[indice].Imposto.ImpostoIcms.IcmsSn900 = new VoImpostoIcmsSn900Sat
                        {
                            CodigoSituacaoOperacaoSn = cst_csosn,
                            Origem = origem,
                            Aliquota = aliquota,
                            Valor = valor
                        };
                        break;

                    // Any other number, e.g. "5" read as 5, is refused, and the item keeps the
                    // empty ICMS container created above.
                    default:
                        this.AdicionarErro(String.Format("Erro na definição do ICMS: CST/CSOSN '{0}' inválido", cst_csosn));
                        return false;

                }

                return true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro na definição do Icms do Item '{0:000}': {1}", numeroItem, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para definir o Pis de um determinado Item adicionado a venda
        /// </summary>
        /// <param name="numeroItem"></param>
        /// <param name="cst"></param>
        /// <param name="valorBaseCalculo"></param>
        /// <param name="valorPercentual"></param>
        /// <param name="quantidade"></param>
        /// <param name="valorReais"></param>
        /// <param name="valorPis"></param>
        /// <returns></returns>
        public Boolean DefinirPis(int numeroItem, string cst, double? valorBaseCalculo = null,
                                               double? valorPercentual = null, double? quantidade = null,
                                               double? valorReais = null, double valorPis = 0.0D)
        {
            #region Validação

            if (!this.ValidarItem(numeroItem)) return false;

            #endregion

            int indice = numeroItem - 1;

            try
            {
                // As for ICMS, the PIS container is replaced before the CST is checked, so an
                // unknown CST leaves the item with an empty PIS container.
                Venda.DadosVenda.Itens[indice].Imposto.ImpostoPis = new VoImpostoPisSat();

                // The CST is compared as two-character text after trimming and padding; "1"
                // matches "01", but "001" stays three characters and falls to the default branch.
                cst = cst.Trim().PadLeft(2, '0');
                switch (cst)
                {
                    // CST 01 and 02 use the percentage group; a missing base or rate becomes 0,
                    // while valorPis is stored as given.
                    case "01":
                    case "02":
                        Venda.DadosVenda.Itens[indice].Imposto.ImpostoPis.PisAqliq = new VoImpostoPisAliqSat
                        {
                            Cst = cst,
                            AliquotaPercentual = valorPercentual.HasValue ? valorPercentual.Value : 0.0D,
                            Valor = valorPis,
                            ValorBaseCalculo = valorBaseCalculo.HasValue ? valorBaseCalculo.Value : 0.0D
                        };
                        break;
                    // CST 03 uses the quantity group, a rate in reais per unit sold; a missing
                    // quantity or rate becomes 0.
                    case "03":
                        Venda.DadosVenda.Itens[indice].Imposto.ImpostoPis.PisQtde = new VoImpostoPisQtdeSat
                        {
                            Cst = cst,
                            AliquotaReais = valorReais.HasValue ? valorReais.Value : 0.0D,
                            Valor = valorPis,
                            QuantidadeVendida = quantidade.HasValue ? quantidade.Value : 0.0D
                        };
                        break;
                    // CST 04, 06, 07, 08 and 09 keep only the code; a CST not listed in any case,
                    // such as 05, reaches the default branch.
                    case "04":
                    case "06":
                    case "07":
                    case "08":
                    case "09":
                        Venda.DadosVenda.Itens[indice].Imposto.ImpostoPis.PisNt = new VoImpostoPisNtSat
                        {
                            Cst = cst
                        };
                        break;
                    // CST 49 also keeps only the code, in a group of its own.
                    case "49":
                        Venda.DadosVenda.Itens[indice].Imposto.ImpostoPis.PisSn = new VoImpostoPisSnSat
                        {
                            Cst = cst
                        };
                        break;
                    // CST 99 keeps the nullable inputs exactly as given, so values not supplied
                    // stay null here instead of becoming 0 as in the 01/02 and 03 groups.
                    case "99":
                        Venda.DadosVenda.Itens[indice].Imposto.ImpostoPis.PisOutr =
                            new VoImpostoPisOutrSat
                            {
                                Cst = cst,
                                ValorBaseCalculo = valorBaseCalculo,
                                AliquotaPercentual = valorPercentual,
                                QuantidadeVendida = quantidade,
                                AliquotaReais = valorReais,
                                Valor = valorPis
                            };
                        break;

                    default:
                        this.AdicionarErro(String.Format("Erro na definição do PIS: CST '{0}' inválido", cst));
                        return false;

                }

                return true;

            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro na definição do PIS do Item '{0:000}': {1}", numeroItem, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para definir o PIS ST de um determinado item
        /// </summary>
        /// <param name="numeroItem"></param>
        /// <param name="valorBaseCalculo"></param>
        /// <param name="aliquotaPercentual"></param>
        /// <param name="quantidadeVendida"></param>
        /// <param name="aliquotaReais"></param>
        /// <param name="valorPis"></param>
        /// <returns></returns>
        public Boolean DefinirPisSt(int numeroItem, double? valorBaseCalculo = null, double? aliquotaPercentual = null,
                                                     double? quantidadeVendida = null, double? aliquotaReais = null, double valorPis = 0.0D)
        {
            #region Validação

            if (!this.ValidarItem(numeroItem)) return false;

            #endregion

            int indice = numeroItem - 1;

            try
            {
                // Base/percentage and quantity/reais exclude each other, and null and 0 both count
                // as not informed. e.g. base 100 with quantity 2 is refused, base 100 with
                // percentage 1.65 is accepted, and all four absent is accepted as well.
                if ((valorBaseCalculo.GetValueOrDefault() != 0.0D || aliquotaPercentual.GetValueOrDefault() != 0.0D) && (quantidadeVendida.GetValueOrDefault() != 0.0D || aliquotaReais.GetValueOrDefault() != 0.0D))
                {
                    this.AdicionarErro("O valor da base de cálculo e alíaquota em percentual não podem ser informados juntos a quantidade vendida e alíquota em reais.");
                    return false;
                }

                // There is no CST for PIS ST; the nullable inputs are stored as given and replace
                // any earlier PIS ST of the item.
                VoImpostoPisStSat pisST = new VoImpostoPisStSat
                {
                    ValorBaseCalculo = valorBaseCalculo,
                    AliquotaPercentual = aliquotaPercentual,
                    QuantidadeVendida = quantidadeVendida,
                    AliquotaReais = aliquotaReais,
                    Valor = valorPis
                };

                Venda.DadosVenda.Itens[indice].Imposto.PisSt = pisST;

                return true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro na definição do PIS ST do Item '{0:000}': {1}", numeroItem, ex.Message));
                return false;
            }
        }

        /// <summary>
        ///  Método para definir o Cofins de um determinado item
        /// </summary>
        /// <param name="numeroItem"></param>
        /// <param name="cst"></param>
        /// <param name="valorBaseCalculo"></param>
        /// <param name="valorPercentual"></param>
        /// <param name="quantidade"></param>
        /// <param name="valorReais"></param>
        /// <param name="valorCofins"></param>
        /// <returns></returns>
        public Boolean DefinirCofins(int numeroItem, string cst, double? valorBaseCalculo = null, double? valorPercentual = null,
                                                  double? quantidade = null, double? valorReais = null, double valorCofins = 0.0D)
        {
            #region Validação

            if (!this.ValidarItem(numeroItem))
            {
                return false;
            }
            #endregion

            int indice = numeroItem - 1;

            try
            {
                // The COFINS container is replaced before the CST is checked, as for PIS, so an
                // unknown CST leaves it empty.
                Venda.DadosVenda.Itens[indice].Imposto.ImpostoCofins = new VoImpostoCofins();

                cst = cst.Trim().PadLeft(2, '0');
                switch (cst)
                {
                    // CST 01, 02 and 05 use the percentage group; a missing base or rate becomes
                    // 0.
                    case "01":
                    case "02":
                    case "05":
                        Venda.DadosVenda.Itens[indice].Imposto.ImpostoCofins.CofinsAqliq = new VoImpostoCofinsAliqSat
                        {
                            Cst = cst,
                            ValorBaseCalculo = valorBaseCalculo.HasValue ? valorBaseCalculo.Value : 0.0D,
                            AliquotaPercentual = valorPercentual.HasValue ? valorPercentual.Value : 0.0D,
                            ValorCofins = valorCofins
                        };
                        break;
                    // CST 03 uses the quantity group; a missing quantity or rate in reais becomes
                    // 0.
                    case "03":
                        Venda.DadosVenda.Itens[indice].Imposto.ImpostoCofins.CofinsQtde = new VoImpostoCofinsQtdeSat
                        {
                            Cst = cst,
                            QuantidadeVendida = quantidade.HasValue ? quantidade.Value : 0.0D,
                            AliquotaReais = valorReais.HasValue ? valorReais.Value : 0.0D,
                            Valor = valorCofins
                        };
                        break;
                    // CST 04, 06, 07, 08 and 09 keep only the code.
                    case "04":
                    case "06":
                    case "07":
                    case "08":
                    case "09":
                        Venda.DadosVenda.Itens[indice].Imposto.ImpostoCofins.CofinsNt = new VoImpostoCofinsNtSat
                        {
                            Cst = cst
                        };
                        break;
                    case "49":
                        Venda.DadosVenda.Itens[indice].Imposto.ImpostoCofins.CofinsSn =
                            new VoImpostoCofinsSnSat
                            {
                                Cst = cst
                            };
                        break;
                    // CST 99 keeps the nullable inputs as given, so values not supplied stay null.
                    case "99":
                        Venda.DadosVenda.Itens[indice].Imposto.ImpostoCofins.CofinsOutr =
                            new VoCofinsOutrSat
                            {
                                Cst = cst,
                                ValorBaseCalculo = valorBaseCalculo,
                                AliquotaPercentual = valorPercentual,
                                QuantidadeVendida = quantidade,
                                AliquotaReais = valorReais,
                                Valor = valorCofins
                            };
                        break;

                    default:
                        this.AdicionarErro(String.Format("Erro na definição do Cofins: CST '{0}' inválido", cst));
                        return false;

                }

                return true;

            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro na definição da Cofins do Item '{0:000}': {1}", numeroItem, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para definir o Cofins ST de um determinado item
        /// </summary>
        /// <param name="numeroItem"></param>
        /// <param name="valorBaseCalculo"></param>
        /// <param name="aliquotaPercentual"></param>
        /// <param name="quantidadeVendida"></param>
        /// <param name="aliquotaReais"></param>
        /// <param name="valorCofins"></param>
        /// <returns></returns>
        public Boolean DefinirCofinsSt(int numeroItem, double valorBaseCalculo, double aliquotaPercentual,
                                                        double quantidadeVendida, double aliquotaReais, double valorCofins)
        {
            #region Validação

            if (!this.ValidarItem(numeroItem)) return false;

            #endregion

            int indice = numeroItem - 1;

            try
            {
                // Same exclusivity rule as DefinirPisSt, but the parameters are plain doubles, so
                // a COM caller passes 0 for the pair it does not use; e.g. base 0, rate 0,
                // quantity 3 and 0.50 in reais is accepted.
                if ((valorBaseCalculo != 0.0D || aliquotaPercentual != 0.0D) && (quantidadeVendida != 0.0D || aliquotaReais != 0.0D))
                {
                    this.AdicionarErro("O valor da base de cálculo e alíaquota em percentual não podem ser informados juntos a quantidade vendida e alíquota em reais.");
                    return false;
                }

                // All four values are stored even when 0, and the rate in reais goes into
                // AliquotaValor.
                VoImpostoCofinsSt cofinsSt = new VoImpostoCofinsSt()
                {
                    ValorBaseCalculo = valorBaseCalculo,
                    AliquotaPercentual = aliquotaPercentual,
                    QuantidadeVendida = quantidadeVendida,
                    AliquotaValor = aliquotaReais,
                    Valor = valorCofins
                };

                Venda.DadosVenda.Itens[indice].Imposto.CofinsSt = cofinsSt;

                return true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Definição do COFINS ST do Item: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para definir o ISSQN de um determinado item
        /// </summary>
        /// <param name="numeroItem"></param>
        /// <param name="valorDeducao"></param>
        /// <param name="valorBaseCalculo"></param>
        /// <param name="aliquota"></param>
        /// <param name="valorIssQn"></param>
        /// <param name="codigoMunicipio"></param>
        /// <param name="itemListaServico"></param>
        /// <param name="CodigoTributacaoISSQN"></param>
        /// <param name="naturazaOperacao"></param>
        /// <param name="IndicadorIncentivoFiscal"></param>
        /// <returns></returns>
        public Boolean DefinirIssQn(int numeroItem, double valorDeducao, double valorBaseCalculo, double aliquota, double valorIssQn,
                                     string codigoMunicipio, string itemListaServico, string CodigoTributacaoISSQN, int naturazaOperacao, int IndicadorIncentivoFiscal)
        {
            #region Validação

            if (!this.ValidarItem(numeroItem))
            {
                return false;
            }
            #endregion

            int indice = numeroItem - 1;

            try
            {
                // Replaces any earlier ISSQN block of the item. An item that has an ISSQN block
                // gets a deduction line and a calculation-base line in both the text and the PDF
                // extract.
                Venda.DadosVenda.Itens[indice].Imposto.Issqn = new VoImpostoIssqnSat
                {
                    ValorDeducoesIssqn = valorDeducao,
                    AliquotaPercentual = aliquota,
                    CodigoMunicipio = codigoMunicipio,
                    CodigoListaServico = itemListaServico,
                    CodigoServicoMunicipio = CodigoTributacaoISSQN,
                    NaturezaOperacao = naturazaOperacao,
                    IncentivoFiscal = IndicadorIncentivoFiscal
                };

                return true;

            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Definição do IssQn do item: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para definir o valor médio tributos no CFe
        /// </summary>
        /// <param name="valorMedioTributos"></param>
        /// <returns></returns>
        public Boolean SetValorMedioTributos(double valorMedioTributos)
        {
            try
            {
                // Totais is created when absent, so this may be the first call that touches the
                // totals block of a sale.
                if (this.Venda.DadosVenda.Totais == null)
                    this.Venda.DadosVenda.Totais = new VoTotaisSat();

                // Zero is stored as null, leaving the approximate-taxes total unset instead of
                // recording 0.00; any other value is kept as given.
                this.Venda
                    .DadosVenda
                    .Totais
                    .ValorAproximadoTributos = valorMedioTributos == 0.0D ? null : valorMedioTributos;

                return true;
            }
            catch (Exception ex)
            {

                this.AdicionarErro(String.Format("Erro ao adicionar a mensagem promocional: {0}", ex.Message));

                return false;
            }
        }

        /// <summary>
        /// Método para definir o valor medio dos impostos sobre um determinado item
        /// </summary>
        /// <param name="numeroItem"></param>
        /// <param name="valorMedio"></param>
        /// <returns></returns>
        public Boolean DefinirValorMedioImpostos(int numeroItem, double valorMedio)
        {
            try
            {
                #region Validação

                if (!this.ValidarItem(numeroItem)) return false;

                int indice = numeroItem - 1;

                #endregion

                if (Venda.DadosVenda == null)
                {
                    AdicionarErro("Erro na definição do valro médio dos tributos: a venda não está aberta");
                    return false;
                }

                // This per-item value is what the text and PDF item lines print in brackets beside
                // the unit price, e.g. "( 1,25)" under pt-BR.
                Venda.DadosVenda.Itens[indice].Imposto.ValorAproximadoTributos = valorMedio;

                return true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro na definição do valor médio dos tributos: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para definir o consumidor do cupom
        /// </summary>
        /// <param name="tipo"></param>
        /// <param name="cpf"></param>
        /// <param name="nome"></param>
        /// <param name="cnpj"></param>
        /// <param name="email"></param>
        /// <returns></returns>
        public Boolean DefinirConsumidor(string tipo, string cpf, string nome, string cnpj, string email)
        {
            try
            {

                if (Venda.DadosVenda == null)
                {
                    this.AdicionarErro(String.Format("Erro na definição do consumidor: a venda não está aberta"));
                    return false;
                }

                // A new consumer object replaces any earlier one, so this method never leaves both
                // a CPF and a CNPJ on the sale.
                Venda.DadosVenda.Consumidor = new VoDestinatarioSat();

                Venda.DadosVenda.Consumidor.Nome = nome;

                // Only a case-insensitive "pf" selects the CPF branch; any other tipo, null
                // included, stores the CNPJ. Numbers are left-padded with zeros, e.g. cpf "123"
                // becomes "00000000123" and a 13-digit CNPJ gains one leading zero. A null number
                // in the chosen branch throws and the catch records it.
                if (String.Compare(tipo, "pf", true) == 0)
                {
                    Venda.DadosVenda.Consumidor.Cpf = cpf.PadLeft(11, '0');
                }
                else
                {
                    Venda.DadosVenda.Consumidor.Cnpj = cnpj.PadLeft(14, '0');
                }

                return true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro na definição do consumidor: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        ///  Método para definir o endereço de entrega ou do local do consumidor
        /// </summary>
        /// <param name="logradouro"></param>
        /// <param name="numero"></param>
        /// <param name="complemento"></param>
        /// <param name="bairro"></param>
        /// <param name="municipio"></param>
        /// <param name="uf"></param>
        /// <returns></returns>
        public Boolean DefinirEnderecoConsumidor(string logradouro, string numero, string complemento, string bairro, string municipio, string uf)
        {
            try
            {
                if (Venda.DadosVenda == null)
                {
                    this.AdicionarErro(String.Format("Erro na definição do endereço do consumidor: a venda não está aberta."));
                    return false;
                }

                // The delivery block replaces any earlier one; the complete extract prints it
                // under "DADOS PARA ENTREGA" when present.
                Venda.DadosVenda.DadosEntrega = new VoDadosEntregaSat
                {
                    Logradouro = logradouro,
                    Numero = numero,
                    Complemento = complemento,
                    Bairro = bairro,
                    Municipio = municipio,
                    Uf = uf
                };

                return true;

            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro na definição do endereço do consumidor: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para definir a mensagem promocional
        /// </summary>
        /// <param name="mensagem"></param>
        /// <returns></returns>
        public Boolean DefinirMensagemPromocionalConsumidor(string mensagem)
        {
            try
            {
                if (Venda.DadosVenda == null)
                {
                    this.AdicionarErro(String.Format("Erro na definição da mensagem promocional: a venda não está aberta"));
                    return false;
                }

                // Unlike SetMensagemPromocional this builds a new InformacaoAdicional, so any
                // other data already on that object is discarded along with the old text.
                Venda.DadosVenda.InformacaoAdicional =
                    new VoInformacoesAdicionaisSat
                    {
                        InformacoesComplementaresContribuinte = mensagem
                    };
                return true;

            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro na definição da mensagem promocional: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para definir o emitente da venda
        /// </summary>
        /// <param name="cnpj"></param>
        /// <param name="inscricaoEstadual"></param>
        /// <param name="inscricaoMunicipal"></param>
        /// <param name="regimeEspecialTributacaoISSQN"></param>
        /// <param name="indicadorRateioDescontoISSQN"></param>
        /// <returns></returns>
        public Boolean DefinirEmitente(string cnpj, string inscricaoEstadual, string inscricaoMunicipal,
                                        string regimeEspecialTributacaoISSQN, string indicadorRateioDescontoISSQN)
        {
            try
            {

                if (Venda.DadosVenda == null)
                {
                    this.AdicionarErro(String.Format("Erro na definição do emitente: a venda não está aberta."));
                    return false;
                }

                // Replaces the emitter block with the five identifiers given. The extract printers
                // read the emitter from the CF-e XML they receive, not from this in-memory object.
                Venda.DadosVenda.Emitente = new VoEmitenteSat
                {
                    Cnpj = cnpj,
                    InscricaoEstadual = inscricaoEstadual,
                    InscricaoMunicipal = inscricaoMunicipal,
                    RegimeTributacaoEspecialIssqn = regimeEspecialTributacaoISSQN,
                    RateioDescontoSubtotalIssqn = indicadorRateioDescontoISSQN
                };

                return true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro na definição do emitente: {0}.", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para informar o código de ativação do SAT
        /// </summary>
        /// <param name="codigoAtivacaoSat"></param>
        /// <returns></returns>
        public Boolean InformarCodigoAtivacaoSat(string codigoAtivacaoSat)
        {
            try
            {
                // Only the field changes; a dll wrapper built earlier keeps the code it was built
                // with, so call this before DefinirDllFabricante and before any device call.
                codigoAtivacao = codigoAtivacaoSat;

                return true;
            }
            catch (Exception ex)
            {

                this.AdicionarErro("Inormar código de ativação SAT: " + ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Método para definir a versão de dados do AC (ArquivoContribuinte)
        /// </summary>
        /// <param name="versao"></param>
        /// <returns></returns>
        public Boolean DefinirVersaoDadosAC(double versao)
        {
            try
            {
                #region Validação

                // Requires a started sale; with Venda null the dereference throws and the catch
                // records it. CancelarVenda later compares this version with 0.06 to choose the
                // recipient layout of a cancellation.
                if (!Venda.VendaIniciada)
                {
                    this.AdicionarErro("Não foi possivel definir a versão de dados do AC: A venda não iniciada");
                    return false;
                }
                #endregion

                Venda.DadosVenda.VersaoDadosAC = versao;

                return true;
            }
            catch (Exception ex)
            {

                this.AdicionarErro("Definição de versão de dados do AC: " + ex.Message);

                return false;
            }
        }

        /// <summary>
        ///  Método para definir a identificação do emitente do CFe 
        /// </summary>
        /// <param name="cnpj"></param>
        /// <param name="assinaturaAC"></param>
        /// <param name="numeroCaixa"></param>
        /// <returns></returns>
        public Boolean DefinirIdentificacaoCfe(string cnpj, string assinaturaAC, int numeroCaixa)
        {
            try
            {
                #region Validação

                // Requires a started sale. The three values set here are read back out of the
                // issued XML by CancelarVenda and repeated in the cancellation request.
                if (!this.Venda.VendaIniciada)
                {
                    this.AdicionarErro("Não foi possivel definir a identificação do Emitente: A venda não está iniciada");
                    return false;
                }

                #endregion

                Venda.DadosVenda.IdentificacaoDocumento = new VoIdentificacaoDocumentoSat
                {
                    CnpjSoftwareHouse = cnpj,
                    AssinaturaAplicativoComercial = assinaturaAC,
                    NumeroCaixa = numeroCaixa
                };

                return true;
            }
            catch (Exception ex)
            {

                this.AdicionarErro("Definição da identificação do Emitente: " + ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Método para definir a impressora não fiscal que será usada para impressão do extrato
        /// </summary>
        /// <param name="NomeClasseImpressora"></param>
        /// <param name="NomeImpressoraWindows"></param>
        /// <param name="gaveta"></param>
        /// <returns></returns>
        public Boolean DefinirImpressoraNaoFiscal(String NomeClasseImpressora, String NomeImpressoraWindows, bool gaveta)
        {
            try
            {
                #region Validação

                // A class name is always required; a Windows printer name is required too, except
                // for the PDF class matched as "SALVAR PDF".
                if (String.IsNullOrEmpty(NomeClasseImpressora))
                {
                    this.AdicionarErro("Erro ao definir a impressora não fiscal: Parâmetro 'NomeClasseImpressora' inválido");
                    return false;
                }

                if (String.IsNullOrEmpty(NomeImpressoraWindows) && NomeClasseImpressora.ToUpper() != "SALVAR PDF")
                {
                    this.AdicionarErro("Erro ao definir a impressora não fiscal: Parâmetro 'NomeImpressoraWindows' inválido");
                    return false;
                }

                #endregion

                // Names are compared upper-cased, so any letter case of a listed name matches. Two
                // listed names map to the same implementation class, and an unknown name is
                // refused with an error, leaving any printer chosen earlier in place.
                switch (NomeClasseImpressora.ToUpper())
                {
                    case "DARUMA":
                        this.ImpressoraNaoFiscal = new ImpressaoNaoFiscal.Daruma.DR_700
                        {
                            NomeImpressoraWindows = NomeImpressoraWindows
                        };
                        break;
                    case "DIEBOLD":
                        this.ImpressoraNaoFiscal = new ImpressaoNaoFiscal.Diebold.DieboldBase
                        {
                            NomeImpressoraWindows = NomeImpressoraWindows
                        };
                        break;
                    case "EPSON":
                        ImpressoraNaoFiscal = new ImpressaoNaoFiscal.Epson.EpsonBase
                        {
                            NomeImpressoraWindows = NomeImpressoraWindows
                        };
                        break;
                    case "ELGIN":
                        ImpressoraNaoFiscal = new ImpressaoNaoFiscal.Epson.EpsonBase
                        {
                            NomeImpressoraWindows = NomeImpressoraWindows
                        };
                        break;
                    case "ELGIN I7":
                        ImpressoraNaoFiscal = new ImpressaoNaoFiscal.Elgin.ElginI7
                        {
                            NomeImpressoraWindows = NomeImpressoraWindows
                        };
                        break;
                    case "BEMATECH":
                        ImpressoraNaoFiscal = new ImpressaoNaoFiscal.Bematech.BematechEscPosBase
                        {
                            NomeImpressoraWindows = NomeImpressoraWindows
                        };
                        break;
                    case "PERTO PRINTER 1AG":
                        ImpressoraNaoFiscal = new ImpressaoNaoFiscal.Perto.PertoParalela1aG
                        {
                            NomeImpressoraWindows = NomeImpressoraWindows
                        };
                        break;
                    case "SWEDA SI 150":
                        ImpressoraNaoFiscal = new ImpressaoNaoFiscal.Sweda.Si150
                        {
                            NomeImpressoraWindows = NomeImpressoraWindows
                        };
                        break;
                    case "SWEDA SI 250":
                        ImpressoraNaoFiscal = new ImpressaoNaoFiscal.Sweda.Si250
                        {
                            NomeImpressoraWindows = NomeImpressoraWindows
                        };
                        break;
                    case "SALVAR PDF":
                        ImpressoraNaoFiscal = new ImpressaoNaoFiscal.ModoGrafico_PDF.ImpressoraPDF
                        {
                            NomeImpressoraWindows = NomeImpressoraWindows
                        };
                        break;
                    default:
                        this.AdicionarErro(String.Format("Erro ao definir a impressora não fiscal: Impressora desconhecida: '{0}'", NomeClasseImpressora));
                        return false;
                }

                // In text mode Gaveta makes the header step add the cash-drawer opening command at
                // the start of each extract.
                this.ImpressoraNaoFiscal.Gaveta = gaveta;

                return true;

            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro ao definir a impressora não fiscal: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para definir a dll do fabricante a ser utilizada nas operações de venda, cancelamento, etc...
        /// </summary>
        /// <returns></returns>
        public Boolean DefinirDllFabricante(string nomeFabricante)
        {
            // Unlisted names, the empty string included, fall through to the default library, so
            // the method returns true for any non-null name; a null name throws in ToUpper and is
            // reported as an error.
            Boolean retorno = false;
            try
            {
                switch (nomeFabricante.ToUpper())
                {
                    case "BEMATECH":
                        // Each branch builds a new wrapper with the activation code as it stands
                        // now, discarding any previous wrapper; two listed names share one vendor
                        // class.
                        this.dll = new ComunicacaoSatLocal(this.codigoAtivacao, new DllBematech());
                        utilizarNameSpaces = false;
                        retorno = true;
                        break;
                    case "DIMEP":
                    case "ELGIN":
                        this.dll = new ComunicacaoSatLocal(this.codigoAtivacao, new DllDimep());
                        utilizarNameSpaces = false;
                        retorno = true;
                        break;
                    case "GERTEC":
                        this.dll = new ComunicacaoSatLocal(this.codigoAtivacao, new DllGertec());
                        utilizarNameSpaces = false;
                        retorno = true;
                        break;
                    case "SWEDA":
                        this.dll = new ComunicacaoSatLocal(this.codigoAtivacao, new DllSweda());
                        utilizarNameSpaces = false;
                        retorno = true;
                        break;
                    case "KRYPTUS":
                        // The only branch that turns utilizarNameSpaces on; every other branch
                        // turns it off, so switching vendor also resets how sale XML is
                        // deserialised.
                        this.dll = new ComunicacaoSatLocal(this.codigoAtivacao, new DLLKryptus());
                        utilizarNameSpaces = true;
                        retorno = true;
                        break;
                    case "TANCA":
                        this.dll = new ComunicacaoSatLocal(this.codigoAtivacao, new DllTanca());
                        utilizarNameSpaces = false;
                        retorno = true;
                        break;
                    case "DARUMA":
                        this.dll = new ComunicacaoSatLocal(this.codigoAtivacao, new DllDaruma());
                        utilizarNameSpaces = false;
                        retorno = true;
                        break;
                    case "CSCARE":
                        this.dll = new ComunicacaoSatLocal(this.codigoAtivacao, new DllCsCare());
                        utilizarNameSpaces = false;
                        retorno = true;
                        break;
                    case "CONTROLID":
                        this.dll = new ComunicacaoSatLocal(this.codigoAtivacao, new DllControlId());
                        utilizarNameSpaces = false;
                        retorno = true;
                        break;
                    default:
                        this.dll = new ComunicacaoSatLocal(this.codigoAtivacao, new DllPadrao());
                        utilizarNameSpaces = false;
                        retorno = true;
                        break;
                }

                return retorno;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro ao Definir a dll do fabricante: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para cancelar um cupom
        /// </summary>
        /// <param name="numeroSessao"></param>
        /// <param name="xmlCFeVenda"></param>
        /// <param name="xmlCFecCancelado"></param>
        /// <returns></returns>
        public Boolean CancelarVenda(int numeroSessao, string xmlCFeVenda, ref string xmlCFecCancelado)
        {
            try
            {
                // Works from the XML of the issued sale rather than the in-memory Venda, so a sale
                // can be cancelled in a later run as long as its signed XML was kept.
                if (string.IsNullOrEmpty(xmlCFeVenda))
                {
                    this.AdicionarErro("Erro ao cancelar a venda: Parâmetro 'xmlCFeParaCancelar' inválido (sem informação ou nulo)");
                    return false;
                }

                VoCFe venda;
                // The Boolean result is not checked: a failed load leaves venda null, the next
                // line throws, and the catch below records the error.
                this.CarregarVendaDoXml(xmlCFeVenda, out venda);

                // The signed identifier of the issued CF-e becomes the access key of the
                // cancellation and is also passed separately to the device call below.
                if (string.IsNullOrEmpty(venda.DadosVenda.IdentificadorTagAssinada))
                {
                    this.AdicionarErro("Erro ao cancelar a venda: Parâmetro 'chaveAcesso' inválido (sem informação ou nulo)");
                    return false;
                }

                VoCFeCancelamento cancelamento = new VoCFeCancelamento();

                cancelamento.DadosVendaCancelamento = new VoDadosVendaCacelamentoSat
                {
                    ChaveAcesso = venda.DadosVenda.IdentificadorTagAssinada
                };

                // The software-house CNPJ, the AC signature and the till number are copied from
                // the original sale's XML so the cancellation repeats them.
                cancelamento.DadosVendaCancelamento.IdentificacaoCancelamento = new VoIdentificacaoDocumentoCanceladoSat
                {
                    CnpjSoftwareHouse = venda.DadosVenda.IdentificacaoDocumento.CnpjSoftwareHouse,
                    AssinaturaAplicativoComercial = venda.DadosVenda.IdentificacaoDocumento.AssinaturaAplicativoComercial,
                    NumeroCaixa = venda.DadosVenda.IdentificacaoDocumento.NumeroCaixa
                };

                // The recipient layout depends on the data version stored on the current Venda by
                // DefinirVersaoDadosAC: for 0.06 the original consumer's CPF and CNPJ are copied,
                // otherwise an empty recipient of the other class is used. Venda therefore has to
                // be set when cancelling.
                if (Venda.DadosVenda.VersaoDadosAC == 0.06)
                    cancelamento.DadosVendaCancelamento.Destinatario = new VoDestinatarioCancelmanetoSat { Cpf = venda.DadosVenda.Consumidor.Cpf, Cnpj = venda.DadosVenda.Consumidor.Cnpj };
                else
                    cancelamento.DadosVendaCancelamento.Destinatario = new VoDestinatarioCancelmanetoSat007();

                // Totals and emitter are sent as empty objects; only the key, the identification
                // and the recipient carry data in the request.
                cancelamento.DadosVendaCancelamento.Totais = new VoTotaisCancelamentoSat();

                cancelamento.DadosVendaCancelamento.Emitente = new VoEmitenteCancelamentoSat();

                var serializador = new XmlSerializer.SerializarDocumentoFiscal<VoCFeCancelamento>();
                // The root element name comes from the cancellation class's _NOMETAGRAIZ member
                // instead of a literal.
                string xmlCancelamentoEmString = serializador.Serializar(cancelamento, cancelamento._NOMETAGRAIZ, false).InnerXml;

                if (serializador.DeuErro)
                {
                    StringBuilder erros = new StringBuilder();
                    foreach (string erro in serializador.Erros)
                        erros.AppendLine(erro);

                    this.AdicionarErro(String.Format("Erro ao serializar o xml de cancelamento: {0}", erros.ToString()));
                    return false;
                }

                // The ref result is cleared only at this point, so the early returns above leave
                // whatever value the caller passed in.
                xmlCFecCancelado = null;

                if (dll == null) dll = new ComunicacaoSatLocal(this.codigoAtivacao, null);
                SatRetornoVendaCancelamento retorno = dll.CancelarUltimaVenda(numeroSessao, venda.DadosVenda.IdentificadorTagAssinada,
                                                                              xmlCancelamentoEmString);

                // Same single retry as FinalizarVenda when the session number is rejected:
                // numeroSessao + 100 is stored, a new number generated and the cancellation sent
                // again.
                if (retorno.NumeroSessaoInvalido)
                {
                    ComunicacaoSatLocal.gravarUltimoCodigo(numeroSessao + 100);
                    GerarNumeroSessao(ref numeroSessao);

                    retorno = dll.CancelarUltimaVenda(numeroSessao, venda.DadosVenda.IdentificadorTagAssinada, xmlCancelamentoEmString);

                }

                if (retorno.DeuErroSat)
                {
                    this.AdicionarErro(String.Format("Erro no cancelamento da venda: {0}", retorno.MensagemRetorno));
                    return false;
                }

                // The cancellation's signed XML is returned for printing;
                // ImprimirExtratoCancelamento takes it together with the original sale's XML.
                MensagemAlertaSEFAZ = retorno.MensagemSEFAZ;
                xmlCFecCancelado = retorno.XmlCfe;

                return true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro ao cancelar a venda: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para carregar um cupom de cancelamento de um xml
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="vendaDeserializada"></param>
        /// <returns></returns>
        public Boolean CarregarCancelamentoDoXml(string xml, out VoCFeCancelamento vendaDeserializada)
        {
            try
            {
                // Reads root element "CFeCanc"; unlike CarregarVendaDoXml it does not register the
                // namespace, whichever vendor is selected.
                vendaDeserializada = null;

                if (String.IsNullOrEmpty(xml))
                {
                    this.AdicionarErro("O parametro 'xml' é inválido (está em branco ou é nulo).");
                    return false;
                }

                var serializador = new XmlSerializer.SerializarDocumentoFiscal<VoCFeCancelamento>();
                vendaDeserializada = serializador.Deserializar(xml, "CFeCanc");

                return true;
            }
            catch (Exception ex)
            {
                vendaDeserializada = null;
                this.AdicionarErro(String.Format("Erro ao carregar o xml de cancelamento: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para imprimir o extrato simplificado da venda
        /// </summary>
        /// <param name="xmlExtrato"></param>
        /// <returns></returns>
        public Boolean ImprimirExtratoSimplificado(string xmlExtrato)
        {
            Boolean retorno = false;
            try
            {
                // Unlike the complete and cancellation extracts, a missing printer here is
                // reported as an error rather than as silent success.
                if (this.ImpressoraNaoFiscal == null)
                {
                    this.AdicionarErro("Erro ao imprimir o extrato simplificado: Nenumha impressora foi definida.");
                    return false;
                }

                VoCFe venda;
                // The load result is ignored; an unreadable XML leaves venda null, the printing
                // step then throws, and the catch records it.
                this.CarregarVendaDoXml(xmlExtrato, out venda);

                // The loaded CF-e replaces Venda, so printing discards any sale being built in
                // memory.
                Venda = venda;

                // ModoGraficoPDF.Settings.Ativo chooses between building a PDF and sending text
                // commands to ImpressoraNaoFiscal.
                if (ImpressaoNaoFiscal.ModoGraficoPDF.Settings.Ativo)
                    ImprimirExtratoSimplificado_ModoGraficoPDF(venda);
                else
                    ImprimirExtratoSimplificado_SetComandos(venda);

                retorno = true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro ao imprimir extrato simplificado: {0}", ex.Message));
                retorno = false;
            }

            return retorno;
        }

        /// <summary>
        /// Método para imprimir o extrato completo da venda
        /// </summary>
        /// <param name="xmlExtrato"></param>
        /// <returns></returns>
        public Boolean ImprimirExtratoCompleto(string xmlExtrato)
        {
            Boolean retorno = false;
            // With no printer configured the method reports success without printing, so callers
            // that never chose a printer can call it unconditionally.
            if (ImpressoraNaoFiscal == null)
            {
                return true;
            }

            try
            {
                if (ImpressoraNaoFiscal == null)
                {
                    this.AdicionarErro("Erro ao imprimir extrato completo: Nenhuma impressora foi definida.");
                    return false;
                }

                VoCFe venda;

                // Here the load result is checked; on failure CarregarVendaDoXml has already
                // recorded the reason.
                if (this.CarregarVendaDoXml(xmlExtrato, out venda))
                {
                    Venda = venda;

                    if (ImpressaoNaoFiscal.ModoGraficoPDF.Settings.Ativo)
                        ImprimirExtratoCompleto_ModoGraficoPDF(venda);
                    else
                        ImprimirExtratoCompleto_SetComandos(venda);
                }
                else
                    return false;

                retorno = true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro ao imprimir extrato completo: {0}", ex.Message));
                retorno = false;
            }

            return retorno;
        }

        /// <summary>
        /// Método para imprimir um cupom de cancelamento
        /// </summary>
        /// <param name="xmlCfeCancelado"></param>
        /// <param name="xmlCfeCancelamento"></param>
        /// <returns></returns>
        public Boolean ImprimirExtratoCancelamento(string xmlCfeCancelado, string xmlCfeCancelamento)
        {
            // As for the complete extract, no printer means success with nothing printed.
            if (ImpressoraNaoFiscal == null)
            {
                return true;
            }

            try
            {
                VoCFe venda;
                // Neither load result is checked; a null document makes the chosen printing path
                // throw, and the catch records it.
                this.CarregarVendaDoXml(xmlCfeCancelado, out venda);

                VoCFeCancelamento dadosCancelamento;
                this.CarregarCancelamentoDoXml(xmlCfeCancelamento, out dadosCancelamento);

                if (ImpressaoNaoFiscal.ModoGraficoPDF.Settings.Ativo)
                    ImprimirExtratoCancelamento_ModoGraficoPDF(venda, dadosCancelamento);
                else
                    ImprimirExtratoCancelamento_SetComandos(venda, dadosCancelamento);

                return true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro ao Imprimir o Extrato de cancelamento: {0}", ex.Message));
                return false;
            }
        }

        #endregion

        #region Validações

        /// <summary>
        /// Método para validar se determinado item é válido
        /// </summary>
        /// <param name="numeroItem"></param>
        /// <returns></returns>
        private Boolean ValidarItem(int numeroItem)
        {
            // numeroItem is 1-based; e.g. 0 gives index -1, for which ElementAtOrDefault returns
            // null, so the item is reported as missing, as is any number above the item count.
            var indice = numeroItem - 1;

            if (this.Venda == null)
            {
                this.AdicionarErro("Venda não iniciada");
                return false;
            }
            if (this.Venda.DadosVenda.Itens == null)
            {
                this.AdicionarErro("Lista de itens não inicializada");
                return false;
            }
            if (this.Venda.DadosVenda.Itens.ElementAtOrDefault(indice) == null)
            {
                this.AdicionarErro(String.Format("Item: {0} não existe", numeroItem));
                return false;
            }
            // Cancelled items fail validation, so no tax, discount, surcharge or observation can
            // be attached to them afterwards.
            if (this.Venda.DadosVenda.Itens[indice].Cancelado)
            {
                this.AdicionarErro("Item cancelado");
                return false;
            }

            return true;
        }
        #endregion

        #region Métodos de Auxilio

        /// <summary>
        /// Método que rateia a acréscimo em cima do subtotal pelos itens do CFe
        /// </summary>
        public void RatearAcrescimoSubtotal()
        {
            var totalBruto = Venda.DadosVenda.Itens
                                  .Where(it => !it.Cancelado)
                                  .Select(it => it.Produto.PrecoUnitario * it.Produto.Quantidade)
                                  .Sum();
        }

        /// <summary>
        /// Método que rateia a desconto em cima do subtotal pelos itens do CFe
        /// </summary>
        public void RatearDescontoSubtotal()
        {

        }

        /// <summary>
        /// Método para validar o valor do desconto
        /// </summary>
        /// <param name="precoUnitario"></param>
        /// <param name="quantidade"></param>
        /// <param name="desconto"></param>
        /// <param name="acrescimo"></param>
        /// <returns></returns>
        private Boolean ValidarValorDesconto(double precoUnitario, double quantidade, double desconto, double acrescimo)
        {
            // Checks only the discount: the surcharge is added to the gross value first, and the
            // result after discount must stay strictly positive. e.g. 5.00 × 2 + 1.00 surcharge =
            // 11.00; a discount of 10.99 passes, while 11.00 leaves 0 and is refused with 11.00
            // shown in the message.
            if (desconto < 0.0D)
            {
                this.AdicionarErro("O valor do desconto não pode ser menor que zero");
                return false;
            }

            double totalAcresIniItem = (precoUnitario * quantidade) + acrescimo;

            double trasalAcreDescItem = totalAcresIniItem - desconto;

            if (trasalAcreDescItem <= 0.0D)
            {
                this.AdicionarErro(String.Format("O valor do desconto informado (R${0:0.00}) supera o valor total do item: {1:0.00}", desconto, totalAcresIniItem));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Método para gerar o número da sessão do NTSat
        /// </summary>
        /// <param name="numeroSessao"></param>
        /// <returns></returns>
        public Boolean GerarNumeroSessao(ref int numeroSessao)
        {
            // -1 is set before the call so that a failure leaves a recognisably invalid number in
            // the caller's variable. The number comes from the static
            // ComunicacaoSatLocal.GerarNumeroSessao, independent of the dll wrapper, so it can be
            // called before any vendor is chosen.
            numeroSessao = -1;

            try
            {
                numeroSessao = ComunicacaoSatLocal.GerarNumeroSessao();

                return true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Método para consultar o SAT p ver se está tudo ok
        /// </summary>
        /// <param name="numeroSessao"></param>
        /// <returns></returns>
        public Boolean ConsultarSat(int numeroSessao)
        {
            try
            {
                // Creates the wrapper lazily like the other device calls, then applies the same
                // single retry with a fresh session number when the first one is rejected.
                if (dll == null) dll = new ComunicacaoSatLocal(this.codigoAtivacao, null);
                SatRetornoBase retornoConsultaSat = dll.ConsultarSat(numeroSessao);

                if (retornoConsultaSat.NumeroSessaoInvalido)
                {
                    ComunicacaoSatLocal.gravarUltimoCodigo(numeroSessao + 100);
                    GerarNumeroSessao(ref numeroSessao);

                    retornoConsultaSat = dll.ConsultarSat(numeroSessao);

                }

                if (retornoConsultaSat.DeuErroSat)
                {
                    AdicionarErro(String.Format("Erro na consulta ao SAT: {0}", retornoConsultaSat.MensagemRetorno));
                    return false;
                }

                // The SEFAZ message is stored only when the reply flags an alert, so an older
                // message survives a consultation without one; most other device calls copy
                // MensagemSEFAZ unconditionally.
                if (retornoConsultaSat.AltertaSEFAZ)
                    this.MensagemAlertaSEFAZ = retornoConsultaSat.MensagemSEFAZ;

                return true;
            }
            catch (SatException satEx)
            {
                AdicionarErro(String.Format("Erro de comunicação com a dll do Sat: Numero de Sessão:'{0}'. {2}Mensagem: {1}", satEx.NumeroSessao, satEx.Message, Environment.NewLine));
                return false;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro na consulta do Sat: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Asks the device about an earlier session, numeroSessaoParaConsulta, using
        /// numeroSessaoDeControle for this call itself. The raw reply is handed back even when it
        /// reports an error, and unlike ConsultarSat there is no retry when the control number is
        /// rejected.
        /// </summary>
        public Boolean ConsultarNumeroSessao(int numeroSessaoDeControle, int numeroSessaoParaConsulta, out SatRetornoBase retornoConsulta)
        {
            retornoConsulta = null;

            try
            {
                if (dll == null) dll = new ComunicacaoSatLocal(this.codigoAtivacao, null);
                retornoConsulta = dll.ConsultarNumeroSessaoSat(numeroSessaoDeControle, numeroSessaoParaConsulta);

                if (retornoConsulta.DeuErroSat)
                {
                    AdicionarErro(String.Format("Erro na consulta ao SAT: {0}", retornoConsulta.MensagemRetorno));
                    return false;
                }

                if (retornoConsulta.AltertaSEFAZ)
                    this.MensagemAlertaSEFAZ = retornoConsulta.MensagemSEFAZ;


                return true;
            }
            catch (SatException satEx)
            {
                AdicionarErro(String.Format("Erro de comunicação com a dll do Sat: Numero de Sessão:'{0}'. {2}Mensagem: {1}", satEx.NumeroSessao, satEx.Message, Environment.NewLine));
                return false;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro na consulta do Sat: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para realizar o teste de comunicação fim a fim
        /// </summary>
        /// <param name="numeroSessao"></param>
        /// <returns></returns>
        public bool TestFimAFim(int numeroSessao)
        {
            try
            {
                // Sends the current Venda to the device's end-to-end test with the activation code
                // passed explicitly; the serialisation and empty-result checks mirror
                // FinalizarVenda.
                var serializador = new XmlSerializer.SerializarDocumentoFiscal<VoCFe>();
                string xmlVendaEmString = serializador.Serializar(Venda, "CFe", false).InnerXml;

                if (serializador.DeuErro)
                {
                    StringBuilder erros = new StringBuilder();
                    foreach (string erro in serializador.Erros)
                        erros.AppendLine(erro);

                    this.AdicionarErro(String.Format("Erro ao serializar o xml de venda: {0}", erros.ToString()));
                    return false;
                }

                if (String.IsNullOrEmpty(xmlVendaEmString))
                {
                    this.AdicionarErro("Erro na emissão da venda: Parâmetro 'xmlVenda' inválido (sem informação ou nulo)");
                    return false;
                }

                if (dll == null) dll = new ComunicacaoSatLocal(this.codigoAtivacao, null);
                SatRetornoBase retorno = dll.TesteFimAFim(numeroSessao, codigoAtivacao, xmlVendaEmString);

                // There is no retry on a rejected session number here and the timeout and
                // invalid-reply flags are not updated, unlike FinalizarVenda.
                if (retorno.DeuErroSat)
                {
                    this.AdicionarErro(String.Format("Erro na emissão da venda: {0}", retorno.MensagemRetorno));
                    return false;
                }

                this.MensagemAlertaSEFAZ = retorno.MensagemSEFAZ;

                // A successful test also closes the sale, so ObterStatus reports it as not started
                // afterwards.
                Venda.VendaIniciada = false;

                return true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro ao Atualizar Software do SAT: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para Consultar o Status Operacional do Sat
        /// </summary>
        /// <param name="numeroSessao"></param>
        /// <param name="numeroSerieSat"></param>
        /// <param name="Tipo_Lan"></param>
        /// <param name="Lan_Ip"></param>
        /// <param name="Lan_Mac"></param>
        /// <param name="Lan_Mask"></param>
        /// <param name="Lan_Gw"></param>
        /// <param name="Lan_Dns1"></param>
        /// <param name="Lan_Dns2"></param>
        /// <param name="Status_Lan"></param>
        /// <param name="Nivel_Bateria"></param>
        /// <param name="Mt_Total"></param>
        /// <param name="Mt_Usada"></param>
        /// <param name="Dh_Atual"></param>
        /// <param name="Ver_Sb"></param>
        /// <param name="Ver_Layout"></param>
        /// <param name="Ultimo_CFe_Sat"></param>
        /// <param name="Lista_Inicial"></param>
        /// <param name="Lista_Final"></param>
        /// <param name="Dh_CFe"></param>
        /// <param name="Dh_Ultima"></param>
        /// <param name="Cert_Emissao"></param>
        /// <param name="Cert_Vencimento"></param>
        /// <param name="Estado_Operacao"></param>
        /// <returns></returns>
        public bool ConsultarStatusOperacional(int numeroSessao, out string numeroSerieSat, out string Tipo_Lan,
                                                                 out string Lan_Ip, out string Lan_Mac,
                                                                 out string Lan_Mask, out string Lan_Gw, out string Lan_Dns1,
                                                                 out string Lan_Dns2, out string Status_Lan,
                                                                 out string Nivel_Bateria, out string Mt_Total, out string Mt_Usada,
                                                                 out DateTime Dh_Atual, out string Ver_Sb, out string Ver_Layout,
                                                                 out string Ultimo_CFe_Sat, out string Lista_Inicial,
                                                                 out string Lista_Final, out DateTime Dh_CFe, out DateTime Dh_Ultima,
                                                                 out DateTime Cert_Emissao, out DateTime Cert_Vencimento,
                                                                 out string Estado_Operacao)
        {
            // Every out parameter gets a default first because C# requires each to be assigned on
            // every exit, the catch included; dates default to DateTime.MinValue and strings to
            // null.
            numeroSerieSat = null;
            Tipo_Lan = null;
            Lan_Ip = null;
            Lan_Mac = null;
            Lan_Mask = null;
            Lan_Gw = null;
            Lan_Dns1 = null;
            Lan_Dns2 = null;
            Status_Lan = null;
            Nivel_Bateria = null;
            Mt_Total = null;
            Mt_Usada = null;
            Dh_Atual = default(DateTime);
            Ver_Sb = null;
            Ver_Layout = null;
            Ultimo_CFe_Sat = null;
            Lista_Inicial = null;
            Lista_Final = null;
            Dh_CFe = default(DateTime);
            Dh_Ultima = default(DateTime);
            Cert_Emissao = default(DateTime);
            Cert_Vencimento = default(DateTime);
            Estado_Operacao = null;

            try
            {
                if (dll == null) dll = new ComunicacaoSatLocal(this.codigoAtivacao, null);
                SatRetornoConsultarStatusOperacional retorno = dll.ConsultarStatusOperacional(numeroSessao);

                // Single retry with a fresh session number when the first is rejected, as in
                // FinalizarVenda.
                if (retorno.NumeroSessaoInvalido)
                {
                    ComunicacaoSatLocal.gravarUltimoCodigo(numeroSessao + 100);
                    GerarNumeroSessao(ref numeroSessao);

                    retorno = dll.ConsultarStatusOperacional(numeroSessao);
                }

                if (retorno.DeuErroSat)
                {
                    this.AdicionarErro(String.Format("Erro ao Consultar Status Operacional do SAT: {0}", retorno.MensagemRetorno));
                    return false;
                }

                // The fields are copied one to one from the typed reply and returned as the reply
                // types them, strings for network and memory data and DateTime for the timestamps.
                this.MensagemAlertaSEFAZ = retorno.MensagemSEFAZ;

                numeroSerieSat = retorno.NumeroSerie;
                Tipo_Lan = retorno.TipoLan;
                Lan_Ip = retorno.Lan_IP;
                Lan_Mac = retorno.Lan_Mac;
                Lan_Mask = retorno.Lan_Mask;
                Lan_Gw = retorno.Lan_Gw;
                Lan_Dns1 = retorno.Lan_Dns_1;
                Lan_Dns2 = retorno.Lan_Dns_2;
                Status_Lan = retorno.Status_Lan;
                Nivel_Bateria = retorno.NivelBateria;
                Mt_Total = retorno.Mt_Total;
                Mt_Usada = retorno.Mt_Usada;
                Dh_Atual = retorno.Dh_Atual;
                Ver_Sb = retorno.Ver_Sb;
                Ver_Layout = retorno.Ver_Layout;
                Ultimo_CFe_Sat = retorno.Ultimo_Cfe_Sat;
                Lista_Inicial = retorno.Lista_Inicial;
                Lista_Final = retorno.Lista_Final;
                Dh_CFe = retorno.Dh_Cfe;
                Dh_Ultima = retorno.Dh_Ultima;
                Cert_Emissao = retorno.Cert_Emissao;
                Cert_Vencimento = retorno.Cert_Vencimento;
                Estado_Operacao = retorno.Estado_Operacao;

                return true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro ao Consultar Status Operacional do SAT: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para associar a assinatura do CNPJ da autorizadora do contribuinte no SAT
        /// </summary>
        /// <param name="numeroSessao"></param>
        /// <param name="CNPJvalue"></param>
        /// <param name="assinaturaCNPJs"></param>
        /// <returns></returns>
        public Boolean AssociarAssinatura(int numeroSessao, String CNPJvalue, String assinaturaCNPJs)
        {
            try
            {
                if (dll == null) dll = new ComunicacaoSatLocal(this.codigoAtivacao, null);
                // The CNPJ value and its signature go to the device together with the activation
                // code currently stored; there is no retry on a rejected session number.
                SatRetornoBase retorno = dll.AssociarAssinatura(numeroSessao, codigoAtivacao, CNPJvalue, assinaturaCNPJs);

                if (retorno.DeuErroSat)
                {
                    this.AdicionarErro(String.Format("Erro ao associar assinatura do SAT: {0}", retorno.MensagemRetorno));
                    return false;
                }

                this.MensagemAlertaSEFAZ = retorno.MensagemSEFAZ;

                return true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro ao associar assinatura do SAT: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para Atualizar o Software do SAT com as ultimas alterações
        /// </summary>
        /// <param name="numeroSessao"></param>
        /// <returns></returns>
        public Boolean AtualizarSoftwareSat(int numeroSessao)
        {
            try
            {
                if (dll == null) dll = new ComunicacaoSatLocal(this.codigoAtivacao, null);
                // The stored activation code is passed explicitly; any SEFAZ message in the reply
                // is kept for the caller.
                SatRetornoBase retorno = dll.AtualizarSoftwareSat(numeroSessao, codigoAtivacao);

                if (retorno.DeuErroSat)
                {
                    this.AdicionarErro(String.Format("Erro ao Atualizar Software do SAT: {0}", retorno.MensagemRetorno));
                    return false;
                }

                this.MensagemAlertaSEFAZ = retorno.MensagemSEFAZ;

                return true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro ao Atualizar Software do SAT: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para extrair os logs da memória do SAT
        /// </summary>
        /// <param name="numeroSessao"></param>
        /// <param name="logs"></param>
        /// <returns></returns>
        public Boolean ExtrairLogs(int numeroSessao, out string logs)
        {
            try
            {
                // logs is cleared both here and in the catch so every exit assigns the out
                // parameter; on success it holds the decoded log text from the reply.
                logs = null;

                if (dll == null) dll = new ComunicacaoSatLocal(this.codigoAtivacao, null);
                SatRetornoExtrairLogs retorno = dll.ExtrairLogs(numeroSessao, codigoAtivacao);

                if (retorno.DeuErroSat)
                {
                    this.AdicionarErro(String.Format("Erro ao extrair o log do SAT: {0}", retorno.MensagemRetorno));
                    return false;
                }

                logs = retorno.ArquivoLogDecodificado;

                this.MensagemAlertaSEFAZ = retorno.MensagemSEFAZ;

                return true;
            }
            catch (Exception ex)
            {
                logs = null;
                this.AdicionarErro(String.Format("Erro ao extrair o log do SAT: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para bloquear o Sat no caso da Sefaz cetificar um erro no traficado do contribuinte
        /// </summary>
        /// <param name="numeroSessao"></param>
        /// <returns></returns>
        public Boolean BloquearSat(int numeroSessao)
        {
            try
            {
                if (dll == null) dll = new ComunicacaoSatLocal(this.codigoAtivacao, null);
                // The stored activation code authenticates the blocking request; the SEFAZ message
                // of the reply is kept.
                SatRetornoBase retorno = dll.BloquearSat(numeroSessao, codigoAtivacao);

                if (retorno.DeuErroSat)
                {
                    this.AdicionarErro(String.Format("Erro no bloqueio do SAT: {0}", retorno.MensagemRetorno));
                    return false;
                }

                this.MensagemAlertaSEFAZ = retorno.MensagemSEFAZ;

                return true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro ao bloquear o SAT: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Método para desbloquear o Sat
        /// </summary>
        /// <param name="numeroSessao"></param>
        /// <returns></returns>
        public Boolean DesbloquearSat(int numeroSessao)
        {
            try
            {
                if (dll == null) dll = new ComunicacaoSatLocal(this.codigoAtivacao, null);
                // The stored activation code authenticates the unblocking request; the SEFAZ
                // message of the reply is kept.
                SatRetornoBase retorno = dll.DesbloquearSat(numeroSessao, codigoAtivacao);

                if (retorno.DeuErroSat)
                {
                    this.AdicionarErro(String.Format("Erro no desbloqueio do SAT: {0}", retorno.MensagemRetorno));
                    return false;
                }

                this.MensagemAlertaSEFAZ = retorno.MensagemSEFAZ;

                return true;
            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro ao desbloqueio o SAT: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        ///  Método para trocar o código de ativação do SAT
        /// </summary>
        /// <param name="numeroSessao"></param>
        /// <param name="novoCodigoAtivacao"></param>
        /// <param name="codigoAtivacaoEmergencia"></param>
        /// <returns></returns>
        public Boolean TrocarCodigoDeAtivacao(int numeroSessao, string novoCodigoAtivacao, string codigoAtivacaoEmergencia = null)
        {
            try
            {
                if (dll == null) dll = new ComunicacaoSatLocal(this.codigoAtivacao, null);
                SatRetornoBase retorno = null;

                // Without an emergency code the stored activation code authenticates the change
                // with option 1; with one, the emergency code is used with option 2. The new code
                // is passed for both of the last two arguments.
                if (String.IsNullOrEmpty(codigoAtivacaoEmergencia))
                    retorno = dll.TrocarCodigoDeAtivacao(numeroSessao, codigoAtivacao, 1, novoCodigoAtivacao,
                                                               novoCodigoAtivacao);
                else
                    retorno = dll.TrocarCodigoDeAtivacao(numeroSessao, codigoAtivacaoEmergencia, 2, novoCodigoAtivacao,
                                                               novoCodigoAtivacao);

                if (retorno.DeuErroSat)
                {
                    this.AdicionarErro(String.Format("Erro ao trocar o código de ativação do SAT: {0}", retorno.MensagemRetorno));
                    return false;
                }

                // codigoAtivacao is not updated after a successful change, so
                // InformarCodigoAtivacaoSat has to be called with the new code before further
                // device calls.
                this.MensagemAlertaSEFAZ = retorno.MensagemSEFAZ;

                return true;

            }
            catch (Exception ex)
            {
                this.AdicionarErro(String.Format("Erro ao trocar o código de ativação do SAT: {0}", ex.Message));
                return false;
            }
        }

        #endregion

        #region Métodos de Impressão

        #region Modo Texto
        /// <summary>
        /// Queues the short extract on ImpressoraNaoFiscal: header, consumer with the sale total,
        /// contributor notes and the footer with key, barcode and QR code, then the trailing feed,
        /// the paper cut and finally imprimir.
        /// </summary>
        private void ImprimirExtratoSimplificado_SetComandos(VoCFe venda)
        {
            this.GerarStringImpressaoCabecalho(venda.DadosVenda);

            ImpressoraNaoFiscal.completarLinhaComCaracter('-');

            this.GerarStringImpressaoConsumidor(venda.DadosVenda, false);

            this.GerarStringImpressaoObservacaoContribuinte(venda.DadosVenda, false);

            ImpressoraNaoFiscal.completarLinhaComCaracter('-');

            this.GerarStringImpressaoRodape(venda.DadosVenda);

            // LinhasFinalCupom blank lines are fed before the cut; a value of zero or less skips
            // the feed.
            if (ImpressoraNaoFiscal.LinhasFinalCupom > 0)
                ImpressoraNaoFiscal.pularLinha(ImpressoraNaoFiscal.LinhasFinalCupom);

            ImpressoraNaoFiscal.adicionarCortePapel();

            ImpressoraNaoFiscal.imprimir();
        }

        /// <summary>
        /// Queues the full extract in this order: header, consumer, item table with totals,
        /// payments and change, fiscal observations, delivery data, contributor notes and footer,
        /// with dashed lines between the sections.
        /// </summary>
        private void ImprimirExtratoCompleto_SetComandos(VoCFe venda)
        {
            this.GerarStringImpressaoCabecalho(venda.DadosVenda);

            ImpressoraNaoFiscal.completarLinhaComCaracter('-');

            this.GerarStringImpressaoConsumidor(venda.DadosVenda, true);

            this.GerarStringImpressaoItens(venda.DadosVenda);

            this.GerarStringMeioPagamento(venda.DadosVenda);

            GerarStringObservacaoFisco(venda.DadosVenda);

            ImpressoraNaoFiscal.completarLinhaComCaracter('-');

            this.GerarStringImpressaoDadosEntrega(venda.DadosVenda);

            ImpressoraNaoFiscal.completarLinhaComCaracter('-');

            this.GerarStringImpressaoObservacaoContribuinte(venda.DadosVenda, true);

            ImpressoraNaoFiscal.completarLinhaComCaracter('-');

            this.GerarStringImpressaoRodape(venda.DadosVenda);

            if (ImpressoraNaoFiscal.LinhasFinalCupom > 0)
                ImpressoraNaoFiscal.pularLinha(ImpressoraNaoFiscal.LinhasFinalCupom);

            ImpressoraNaoFiscal.adicionarCortePapel();

            ImpressoraNaoFiscal.imprimir();
        }

        /// <summary>
        /// Builds the cancellation extract in one method: the emitter header from the cancelled
        /// sale, a block with the cancelled sale's consumer, total and footer, then a block with
        /// the cancellation's own serial, date, key, barcode and QR code.
        /// </summary>
        private void ImprimirExtratoCancelamento_SetComandos(VoCFe dadosCfeCancelado, VoCFeCancelamento dadosCfeCancelamento)
        {
            ImpressoraNaoFiscal.adicionarTextoCentralizado(dadosCfeCancelado.DadosVenda.Emitente.NomeFantasia ?? "");
            ImpressoraNaoFiscal.pularLinha(1);

            ImpressoraNaoFiscal.adicionarTextoCentralizado(dadosCfeCancelado.DadosVenda.Emitente.RazaoSocial);
            ImpressoraNaoFiscal.pularLinha(1);

            ImpressoraNaoFiscal.adicionarTextoCentralizado(string.Format("{0}, {1}", dadosCfeCancelado.DadosVenda.Emitente.EnderecoEmitente.Logradouro,
                                                                         dadosCfeCancelado.DadosVenda.Emitente.EnderecoEmitente.Numero));
            ImpressoraNaoFiscal.pularLinha(1);

            ImpressoraNaoFiscal.adicionarTextoCentralizado(string.Format
                                                           ("{0} - {1} - {2}", dadosCfeCancelado.DadosVenda.Emitente.EnderecoEmitente.Bairro,
                                                            dadosCfeCancelado.DadosVenda.Emitente.EnderecoEmitente.NomeMunicipio,
                                                            dadosCfeCancelado.DadosVenda.Emitente.EnderecoEmitente.Cep));
            ImpressoraNaoFiscal.pularLinha(1);

            StringBuilder strlCnpjIe = new StringBuilder();

            // Splits the 14-character CNPJ at positions 2, 5, 8 and 12, e.g. "AABBBCCCDDDDEE"
            // prints as "AA.BBB.CCC/DDDD-EE"; a shorter value makes Substring throw.
            strlCnpjIe.AppendFormat("CNPJ {0}.{1}.{2}/{3}-{4}",
                            dadosCfeCancelado.DadosVenda.Emitente.Cnpj.Substring(0, 2),
                            dadosCfeCancelado.DadosVenda.Emitente.Cnpj.Substring(2, 3),
                            dadosCfeCancelado.DadosVenda.Emitente.Cnpj.Substring(5, 3),
                            dadosCfeCancelado.DadosVenda.Emitente.Cnpj.Substring(8, 4),
                            dadosCfeCancelado.DadosVenda.Emitente.Cnpj.Substring(12, 2));

            // The IE is grouped in four blocks of three, e.g. "AAABBBCCCDDD" becomes
            // "AAA.BBB.CCC.DDD", so at least 12 characters are needed and any beyond the twelfth
            // are not printed.
            strlCnpjIe.AppendFormat(" IE {0}.{1}.{2}.{3}",
                                    dadosCfeCancelado.DadosVenda.Emitente.InscricaoEstadual.Substring(0, 3),
                                    dadosCfeCancelado.DadosVenda.Emitente.InscricaoEstadual.Substring(3, 3),
                                    dadosCfeCancelado.DadosVenda.Emitente.InscricaoEstadual.Substring(6, 3),
                                    dadosCfeCancelado.DadosVenda.Emitente.InscricaoEstadual.Substring(9, 3));

            // The municipal registration is appended unformatted and only when present.
            if (!String.IsNullOrEmpty(dadosCfeCancelado.DadosVenda.Emitente.InscricaoMunicipal))
            {
                strlCnpjIe.Append(" IM ");
                strlCnpjIe.Append(dadosCfeCancelado.DadosVenda.Emitente.InscricaoMunicipal);
            }

            ImpressoraNaoFiscal.adicionarTexto(strlCnpjIe.ToString());
            ImpressoraNaoFiscal.pularLinha(1);

            ImpressoraNaoFiscal.completarLinhaComCaracter('-');

            ImpressoraNaoFiscal.habilitarNegrito();
            ImpressoraNaoFiscal.pularLinha(1);
            ImpressoraNaoFiscal.adicionarTextoCentralizado(
                string.Format("Extrato No.{0:000000}",
                              dadosCfeCancelamento.DadosVendaCancelamento.IdentificacaoCancelamento.NumeroDocumento));

            ImpressoraNaoFiscal.adicionarTextoCentralizado(
                string.Format("CUPOM FISCAL ELETRÔNICO - SAT"));

            ImpressoraNaoFiscal.adicionarTextoCentralizado(
                string.Format("CANCELAMENTO"));

            ImpressoraNaoFiscal.desabilitarNegrito();
            ImpressoraNaoFiscal.pularLinha(1);

            ImpressoraNaoFiscal.habilitarNegrito();
            ImpressoraNaoFiscal.adicionarTexto(
                "DADOS DO CUPOM FISCAL ELETRÔNICO CANCELADO");

            ImpressoraNaoFiscal.desabilitarNegrito();
            ImpressoraNaoFiscal.pularLinha(2);

            // Prints the CNPJ when present, otherwise the CPF, both unformatted; an empty consumer
            // leaves the label with nothing after it.
            ImpressoraNaoFiscal.adicionarTexto(
                string.Format("CPF/CNPJ do Consumidor: {0}", !string.IsNullOrEmpty(
                    dadosCfeCancelado.DadosVenda.Consumidor.Cnpj)
                                     ? dadosCfeCancelado.DadosVenda.Consumidor.
                                           Cnpj
                                     : dadosCfeCancelado.DadosVenda.Consumidor.
                                           Cpf, dadosCfeCancelado.DadosVenda.Emitente.EnderecoEmitente.Numero));

            ImpressoraNaoFiscal.pularLinha(1);

            ImpressoraNaoFiscal.habilitarNegrito();
            // Total of the cancelled sale in pt-BR format, e.g. 1234.5 prints as "TOTAL R$
            // 1.234,50".
            ImpressoraNaoFiscal.adicionarTexto(
                string.Format(CltrInf, "TOTAL R$ {0:###,###,##0.00}",
                              dadosCfeCancelado.DadosVenda.Totais.ValorTotal));
            ImpressoraNaoFiscal.desabilitarNegrito();
            ImpressoraNaoFiscal.pularLinha(1);

            // The cancelled sale's own footer (serial, date, key, barcode, QR code) is printed
            // before the cancellation block.
            this.GerarStringImpressaoRodape(dadosCfeCancelado.DadosVenda);

            ImpressoraNaoFiscal.pularLinha(1);
            ImpressoraNaoFiscal.completarLinhaComCaracter('-');

            ImpressoraNaoFiscal.pularLinha(1);
            ImpressoraNaoFiscal.habilitarNegrito();
            ImpressoraNaoFiscal.adicionarTexto(
                "DADOS DO CUPOM FISCAL ELETRÔNICO DE CANCELAMENTO");

            ImpressoraNaoFiscal.desabilitarNegrito();
            ImpressoraNaoFiscal.pularLinha(2);

            ImpressoraNaoFiscal.habilitarNegrito();
            // The serial is printed as nine digits grouped in threes with the current culture's
            // group separator, e.g. 1234 becomes 000,001,234 where the separator is a comma;
            // Convert.ToInt32 throws on a non-numeric serial.
            ImpressoraNaoFiscal.adicionarTextoCentralizado(string.Format(
                "SAT No. {0:000,000,000}",
                Convert.ToInt32(
                    dadosCfeCancelamento
                        .DadosVendaCancelamento
                        .IdentificacaoCancelamento.NumeroSerieEquipamento)));

            ImpressoraNaoFiscal.desabilitarNegrito();
            ImpressoraNaoFiscal.pularLinha(1);
            ImpressoraNaoFiscal.adicionarTextoCentralizado(string.Format(
                "{0:dd/MM/yyyy - HH:mm:ss}",
                dadosCfeCancelamento.DadosVendaCancelamento.IdentificacaoCancelamento.DataEmissao));

            ImpressoraNaoFiscal.pularLinha(2);
            ImpressoraNaoFiscal.habilitarNegrito();
            StringBuilder strSessaoSat = new StringBuilder();

            // The 44 characters after the three-character prefix of the signed identifier are
            // printed as eleven groups of four, covering positions 3 to 46, so the identifier must
            // be at least 47 characters long.
            strSessaoSat.AppendFormat("{0} ", dadosCfeCancelamento.DadosVendaCancelamento.IdentificadorTagAssinada.Substring
                                                  (3, 4));
            strSessaoSat.AppendFormat("{0} ", dadosCfeCancelamento.DadosVendaCancelamento.IdentificadorTagAssinada.Substring
                                                  (7, 4));
            strSessaoSat.AppendFormat("{0} ", dadosCfeCancelamento.DadosVendaCancelamento.IdentificadorTagAssinada.Substring
                                                  (11, 4));
            strSessaoSat.AppendFormat("{0} ", dadosCfeCancelamento.DadosVendaCancelamento.IdentificadorTagAssinada.Substring
                                                  (15, 4));
            strSessaoSat.AppendFormat("{0} ", dadosCfeCancelamento.DadosVendaCancelamento.IdentificadorTagAssinada.Substring
                                                  (19, 4));
            strSessaoSat.AppendFormat("{0} ", dadosCfeCancelamento.DadosVendaCancelamento.IdentificadorTagAssinada.Substring
                                                  (23, 4));
            strSessaoSat.AppendFormat("{0} ", dadosCfeCancelamento.DadosVendaCancelamento.IdentificadorTagAssinada.Substring
                                                  (27, 4));
            strSessaoSat.AppendFormat("{0} ", dadosCfeCancelamento.DadosVendaCancelamento.IdentificadorTagAssinada.Substring
                                                  (31, 4));
            strSessaoSat.AppendFormat("{0} ", dadosCfeCancelamento.DadosVendaCancelamento.IdentificadorTagAssinada.Substring
                                                  (35, 4));
            strSessaoSat.AppendFormat("{0} ", dadosCfeCancelamento.DadosVendaCancelamento.IdentificadorTagAssinada.Substring
                                                  (39, 4));
            strSessaoSat.AppendFormat("{0} ", dadosCfeCancelamento.DadosVendaCancelamento.IdentificadorTagAssinada.Substring
                                                  (43, 4));

            ImpressoraNaoFiscal.adicionarTextoCentralizado(strSessaoSat.ToString());
            ImpressoraNaoFiscal.desabilitarNegrito();
            ImpressoraNaoFiscal.pularLinha(1);

            // For this printer class the 44 characters are split into two CODE128 barcodes of 22
            // each; any other class prints a single barcode of all 44.
            if (ImpressoraNaoFiscal is ImpressaoNaoFiscal.Daruma.DR_700)
            {
                ImpressoraNaoFiscal.adicionarCodigoBarras(dadosCfeCancelamento.DadosVendaCancelamento.IdentificadorTagAssinada.Substring(3, 22), TipoCodigoBarras.CODE128);
                ImpressoraNaoFiscal.pularLinha(1);
                ImpressoraNaoFiscal.adicionarCodigoBarras(dadosCfeCancelamento.DadosVendaCancelamento.IdentificadorTagAssinada.Substring(25, 22), TipoCodigoBarras.CODE128);
            }
            else
            {
                ImpressoraNaoFiscal.adicionarCodigoBarras(dadosCfeCancelamento.DadosVendaCancelamento.IdentificadorTagAssinada.Substring(3, 44), TipoCodigoBarras.CODE128);
            }

            // The consumer id for the QR code comes from the cancellation's recipient block: the
            // CNPJ when present, else the CPF, and an empty string when there is no recipient.
            string codigoConsumidor = "";
            if (dadosCfeCancelamento.DadosVendaCancelamento.Destinatario != null)
            {
                if (!string.IsNullOrEmpty(dadosCfeCancelamento.DadosVendaCancelamento.Destinatario.Cnpj))
                    codigoConsumidor = dadosCfeCancelamento.DadosVendaCancelamento.Destinatario.Cnpj;
                else
                    codigoConsumidor = dadosCfeCancelamento.DadosVendaCancelamento.Destinatario.Cpf;
            }

            StringBuilder strlConct = new StringBuilder();

            // The QR payload is five fields joined by "|": the key, the emission time as
            // yyyyMMddHHmmss, the total with invariant culture and two decimals (1234.5 becomes
            // 1234.50, no grouping), the consumer id, and the first 344 characters of the QR
            // signature, which must be at least that long.
            strlConct.Append(dadosCfeCancelamento.DadosVendaCancelamento.IdentificadorTagAssinada.Substring(3, 44));
            strlConct.Append("|");
            strlConct.AppendFormat("{0:yyyyMMddHHmmss}", dadosCfeCancelamento.DadosVendaCancelamento.IdentificacaoCancelamento.DataEmissao);
            strlConct.Append("|");
            strlConct.Append(string.Format(CultureInfo.InvariantCulture, "{0:########0.00}",
                                           dadosCfeCancelamento
                                               .DadosVendaCancelamento
                                               .Totais.ValorTotalCFe));
            strlConct.Append("|");
            strlConct.Append(codigoConsumidor);
            strlConct.Append("|");
            strlConct.Append(dadosCfeCancelamento.DadosVendaCancelamento.IdentificacaoCancelamento.AssinaturaDigitalQrcode.Substring(0, 344));

            ImpressoraNaoFiscal.pularLinha(1);

            // Low error correction is requested, which needs the fewest modules for this long
            // payload.
            ImpressoraNaoFiscal.adicionarQrCode(strlConct.ToString(), GrauCorrecaoQrCode.Baixo);

            ImpressoraNaoFiscal.adicionarTextoCentralizado("Consulte o QR Code pelo aplicativo \"De olho na nota\",");
            ImpressoraNaoFiscal.adicionarTextoCentralizado("disponível na AppStore (Apple) e PlayStore (Android)");

            if (ImpressoraNaoFiscal.LinhasFinalCupom > 0)
                ImpressoraNaoFiscal.pularLinha(ImpressoraNaoFiscal.LinhasFinalCupom);

            ImpressoraNaoFiscal.adicionarCortePapel();

            ImpressoraNaoFiscal.imprimir();
        }

        /// <summary>
        /// Emits the cash-drawer command first when Gaveta is set, then the emitter identification,
        /// a dashed line and the extract number. Like the other section builders it rethrows any
        /// exception wrapped with a section-specific message, which the public print method
        /// records.
        /// </summary>
        private bool GerarStringImpressaoCabecalho(VoDadosVendaSat venda)
        {
            try
            {
                if (ImpressoraNaoFiscal.Gaveta) ImpressoraNaoFiscal.adicionarAberturaGaveta();

                ImpressoraNaoFiscal.adicionarTextoCentralizado(venda.Emitente.NomeFantasia ?? "");
                ImpressoraNaoFiscal.pularLinha(1);

                ImpressoraNaoFiscal.adicionarTextoCentralizado(venda.Emitente.RazaoSocial);
                ImpressoraNaoFiscal.pularLinha(1);

                ImpressoraNaoFiscal.adicionarTextoCentralizado(string.Format("{0}, {1}", venda.Emitente.EnderecoEmitente.Logradouro, venda.Emitente.EnderecoEmitente.Numero));
                ImpressoraNaoFiscal.pularLinha(1);

                ImpressoraNaoFiscal.adicionarTextoCentralizado(string.Format
                                                               ("{0} - {1} - {2}", venda.Emitente.EnderecoEmitente.Bairro,
                                                                venda.Emitente.EnderecoEmitente.NomeMunicipio,
                                                                venda.Emitente.EnderecoEmitente.Cep));
                ImpressoraNaoFiscal.pularLinha(1);

                var strlCnpjIe = new StringBuilder();

                strlCnpjIe.AppendFormat("CNPJ {0}.{1}.{2}/{3}-{4}",
                                venda.Emitente.Cnpj.Substring(0, 2),
                                venda.Emitente.Cnpj.Substring(2, 3),
                                venda.Emitente.Cnpj.Substring(5, 3),
                                venda.Emitente.Cnpj.Substring(8, 4),
                                venda.Emitente.Cnpj.Substring(12, 2));

                strlCnpjIe.AppendFormat(" IE {0}.{1}.{2}.{3}",
                                        venda.Emitente.InscricaoEstadual.Substring(0, 3),
                                        venda.Emitente.InscricaoEstadual.Substring(3, 3),
                                        venda.Emitente.InscricaoEstadual.Substring(6, 3),
                                        venda.Emitente.InscricaoEstadual.Substring(9, 3));

                if (!String.IsNullOrEmpty(venda.Emitente.InscricaoMunicipal))
                {
                    strlCnpjIe.Append(" IM ");
                    strlCnpjIe.Append(venda.Emitente.InscricaoMunicipal);
                }

                // Here the CNPJ/IE line is centred, whereas the cancellation extract left-aligns
                // it.
                ImpressoraNaoFiscal.adicionarTextoCentralizado(strlCnpjIe.ToString());
                ImpressoraNaoFiscal.pularLinha(1);

                ImpressoraNaoFiscal.completarLinhaComCaracter('-');

                ImpressoraNaoFiscal.habilitarNegrito();
                ImpressoraNaoFiscal.pularLinha(1);
                // The document number is padded to six digits, e.g. 42 prints as "Extrato
                // No.000042".
                ImpressoraNaoFiscal.adicionarTextoCentralizado(
                    string.Format("Extrato No.{0:000000}",
                                  venda.IdentificacaoDocumento.NumeroDocumento));
                ImpressoraNaoFiscal.pularLinha(1);

                ImpressoraNaoFiscal.adicionarTextoCentralizado(
                    string.Format("CUPOM FISCAL ELETRÔNICO - SAT"));
                ImpressoraNaoFiscal.desabilitarNegrito();
                ImpressoraNaoFiscal.pularLinha(1);

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Erro ao imprimir o cabeçalho: {0}", ex.Message), ex);
            }


        }

        private bool GerarStringImpressaoConsumidor(VoDadosVendaSat venda, bool extratoCompleto)
        {
            try
            {
                // preenchido is true when either document is present; only then is a consumer line
                // printed.
                bool preenchido = !string.IsNullOrEmpty(venda.Consumidor.Cnpj) || !string.IsNullOrEmpty(venda.Consumidor.Cpf);

                #region CPF/CNPJ do consumidor e nome do destinatário

                if (preenchido)
                {
                    // CNPJ takes priority over CPF. An 11-character value is formatted as CPF and
                    // anything else as CNPJ; insertions run right to left so earlier positions
                    // stay valid, e.g. "ABCDEFGHIJK" becomes "ABC.DEF.GHI-JK" and "ABCDEFGHIJKLMN"
                    // becomes "AB.CDE.FGH/IJKL-MN".
                    string consumidor = !string.IsNullOrEmpty(venda.Consumidor.Cnpj) ? venda.Consumidor.Cnpj : venda.Consumidor.Cpf;

                    if (consumidor.Length == 11)
                        consumidor = consumidor.Insert(9, "-").Insert(6, ".").Insert(3, ".");
                    else
                        consumidor = consumidor.Insert(12, "-").Insert(8, "/").Insert(5, ".").Insert(2, ".");


                    ImpressoraNaoFiscal.adicionarTexto(string.Format("CPF/CNPJ do Consumidor: {0}", consumidor));

                    if (!string.IsNullOrWhiteSpace(venda.Consumidor.Nome))
                    {
                        ImpressoraNaoFiscal.pularLinha(1);
                        ImpressoraNaoFiscal.adicionarTexto(string.Format("Razão Social/Nome: {0}", venda.Consumidor.Nome.Trim()));
                    }
                }
                #endregion

                // The complete extract prints its total later with the items, so here it only
                // closes the consumer block; the simplified extract has no item table and prints
                // the bold total in this section instead.
                if (extratoCompleto)
                {
                    ImpressoraNaoFiscal.pularLinha(1);
                    if (preenchido) ImpressoraNaoFiscal.completarLinhaComCaracter('-');
                }
                else
                {
                    ImpressoraNaoFiscal.pularLinha(1);
                    ImpressoraNaoFiscal.habilitarNegrito();
                    ImpressoraNaoFiscal.adicionarTexto(
                        string.Format(CltrInf, "TOTAL R$ {0:###,###,##0.00}",
                                      venda.Totais.ValorTotal));
                    ImpressoraNaoFiscal.desabilitarNegrito();
                    ImpressoraNaoFiscal.pularLinha(1);
                    ImpressoraNaoFiscal.completarLinhaComCaracter('-');
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Erro ao imprimir o consumidor: {0}", ex.Message), ex);
            }


        }

        /// <summary>
        /// Prints a header row and, for each item, a description line and a right-aligned amounts
        /// line followed by optional discount, surcharge and ISSQN lines, then the totals block.
        /// </summary>
        private bool GerarStringImpressaoItens(VoDadosVendaSat venda)
        {
            try
            {
                ImpressoraNaoFiscal.adicionarTexto("#|COD|DESC|QTD|UN|VL UN R$|(VL TR R$)*|VL ITEM R$");
                ImpressoraNaoFiscal.pularLinha(1);
                ImpressoraNaoFiscal.completarLinhaComCaracter('-');
                ImpressoraNaoFiscal.pularLinha(1);

                // These collect item discounts and surcharges, and later the subtotal adjustment,
                // so that one combined Descontos line and one Acrescimos line can be printed.
                double descontoAcre = 0.0;
                double acresAcre = 0.0;

                for (int i = 1; i <= venda.Itens.Count; i++)
                {
                    // The item number is the 1-based list position in three digits, e.g. 7 prints
                    // as "007", followed by code and trimmed description.
                    ImpressoraNaoFiscal.adicionarTexto(string.Format(
                        CltrInf, "{0:000} {1} {2}", i,
                        venda.Itens[i - 1].Produto.Codigo, venda.Itens[i - 1].
                                                              Produto.Descricao.
                                                              Trim()));

                    var formato = "{0,6:##0.#00}";

                    // Decimal.Round on the converted value tests for a whole quantity; whole
                    // quantities print without decimals in a three-character field, fractional
                    // ones with the six-character decimal format.
                    decimal qtdTeste = Convert.ToDecimal(venda.Itens[i - 1].Produto.Quantidade);
                    if (Decimal.Round(qtdTeste, 0) == qtdTeste)
                        formato = "{0,3:###0}";

                    // One right-aligned line with quantity, unit, "X", unit price, approximate tax
                    // in brackets and item gross value under pt-BR; e.g. quantity 2, "UN", price
                    // 10, tax 1.25 and gross 20 print as "  2 UN X 10,00( 1,25)  20,00".
                    ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(
                        CltrInf,
                        formato + "{1,3} X{2,6:###,###,##0.00}({3,5:###,###,##0.00}){4,7:###,###,##0.00}",
                        venda.Itens[i - 1].Produto.Quantidade,
                        venda.Itens[i - 1].Produto.UnidadeComercial,
                        venda.Itens[i - 1].Produto.PrecoUnitario,
                        venda.Itens[i - 1].Imposto.ValorAproximadoTributos,
                        venda.Itens[i - 1].Produto.ValorBrutoProduto));

                    ImpressoraNaoFiscal.pularLinha(1);

                    // A missing or zero discount prints nothing; otherwise the discount and the
                    // item's net value follow on their own lines.
                    if (venda.Itens[i - 1].Produto.Desconto != null && venda.Itens[i - 1].Produto.Desconto != 0.0)
                    {
                        descontoAcre += venda.Itens[i - 1].Produto.Desconto.Value;

                        ImpressoraNaoFiscal.adicionarTexto("desconto");
                        ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CltrInf, "-{0:###,###,##0.00}", venda.Itens[i - 1].Produto.Desconto));
                        ImpressoraNaoFiscal.pularLinha(1);

                        ImpressoraNaoFiscal.adicionarTexto("valor líquido");
                        ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CltrInf, "{0:###,###,##0.00}", venda.Itens[i - 1].Produto.ValorLiquidoItem));
                        ImpressoraNaoFiscal.pularLinha(1);

                    }

                    // A missing or zero surcharge prints nothing; otherwise the surcharge and the
                    // item's net value follow.
                    if (venda.Itens[i - 1].Produto.Acrescimo != null && venda.Itens[i - 1].Produto.Acrescimo != 0.0)
                    {
                        acresAcre += venda.Itens[i - 1].Produto.Acrescimo.Value;

                        ImpressoraNaoFiscal.adicionarTexto("acrescimo");
                        ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CltrInf, "+{0:###,###,##0.00}", venda.Itens[i - 1].Produto.Acrescimo));
                        ImpressoraNaoFiscal.pularLinha(1);

                        ImpressoraNaoFiscal.adicionarTexto("valor líquido");
                        ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CltrInf, "{0:###,###,##0.00}", venda.Itens[i - 1].Produto.ValorLiquidoItem));
                        ImpressoraNaoFiscal.pularLinha(1);
                    }

                    // Items with an ISSQN block get a deduction line and a calculation-base line.
                    if (venda.Itens[i - 1].Imposto.Issqn != null)
                    {
                        ImpressoraNaoFiscal.adicionarTexto("dedução para ISSQN");
                        ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(
                                      CltrInf, "{0:###,###,##0.00}", venda.Itens[i - 1].Imposto.Issqn.ValorDeducoesIssqn));
                        ImpressoraNaoFiscal.pularLinha(1);

                        ImpressoraNaoFiscal.adicionarTexto("base de cálculo ISSQN");
                        ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(
                                   CltrInf, "{0:###,###,##0.00}", venda.Itens[i - 1].Imposto.Issqn.ValorBaseCalculo));
                        ImpressoraNaoFiscal.pularLinha(1);
                    }
                }

                ImpressoraNaoFiscal.pularLinha(1);
                #region Totais

                // The Subtotal sums ValorBrutoProduto over non-cancelled items only.
                ImpressoraNaoFiscal.adicionarTexto("Subtotal");
                ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(
                               CltrInf, "{0:###,###,##0.00}",
                               venda.Itens.Where(it => !it.Cancelado)
                                    .Sum(it => it.Produto.ValorBrutoProduto)));
                ImpressoraNaoFiscal.pularLinha(1);

                // The subtotal discount or surcharge is folded into the same running sums, so
                // Descontos shows item and subtotal discounts together; e.g. item discounts of
                // 1.00 and 0.50 plus a 2.00 subtotal discount print as -3,50.
                if (venda.Totais.ValorDescontoAcrescimoSubtotal != null)
                {
                    if (venda.Totais.ValorDescontoAcrescimoSubtotal.ValorDesconto.HasValue)
                        descontoAcre += venda.Totais.ValorDescontoAcrescimoSubtotal.ValorDesconto.Value;
                }

                if (venda.Totais.ValorDescontoAcrescimoSubtotal != null)
                {
                    if (venda.Totais.ValorDescontoAcrescimoSubtotal.ValorAcrescimo.HasValue)
                        acresAcre += venda.Totais.ValorDescontoAcrescimoSubtotal.ValorAcrescimo.Value;
                }

                if (descontoAcre != 0)
                {
                    ImpressoraNaoFiscal.adicionarTexto("Descontos");
                    ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CltrInf, "-{0:###,###,##0.00}", descontoAcre));
                    ImpressoraNaoFiscal.pularLinha(1);
                }


                if (acresAcre != 0)
                {
                    ImpressoraNaoFiscal.adicionarTexto("Acrescimos");
                    ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CltrInf, "{0:###,###,##0.00}", acresAcre));
                    ImpressoraNaoFiscal.pularLinha(1);
                }

                ImpressoraNaoFiscal.habilitarNegrito();
                ImpressoraNaoFiscal.adicionarTexto("TOTAL R$");
                // The printed TOTAL is the value stored in the CF-e XML, not a sum of the lines
                // above.
                ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CltrInf, "{0:###,###,##0.00}", venda.Totais.ValorTotal));
                ImpressoraNaoFiscal.desabilitarNegrito();
                ImpressoraNaoFiscal.pularLinha(1);


                #endregion

            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Erro ao imprimir os itens: {0}", ex.Message), ex);
            }

            return true;

        }

        private bool GerarStringMeioPagamento(VoDadosVendaSat venda)
        {
            try
            {
                #region Meio de pagamento

                // Each payment prints a name chosen by its numeric code and its value
                // right-aligned; a code without a case prints as "Outros".
                foreach (VoMeioPagamentoSat meio in venda.Pagamentos.MeiosPagamento)
                {
                    switch (meio.CodigoMeioPagamento)
                    {
                        case 1:
                            ImpressoraNaoFiscal.adicionarTexto("Dinheiro");
                            break;
                        case 2:
                            ImpressoraNaoFiscal.adicionarTexto("Cheque");
                            break;
                        case 3:
                            ImpressoraNaoFiscal.adicionarTexto("Cartão de Crédito");
                            break;
                        case 4:
                            ImpressoraNaoFiscal.adicionarTexto("Cartão de Débito");
                            break;
                        case 5:
                            ImpressoraNaoFiscal.adicionarTexto("Crédito Loja");
                            break;
                        case 10:
                            ImpressoraNaoFiscal.adicionarTexto("Vale Alimentação");
                            break;
                        case 11:
                            ImpressoraNaoFiscal.adicionarTexto("Vale Refeição");
                            break;
                        case 12:
                            ImpressoraNaoFiscal.adicionarTexto("Vale Presente");
                            break;
                        case 13:
                            ImpressoraNaoFiscal.adicionarTexto("Vale Combustível");
                            break;
                        default:
                            ImpressoraNaoFiscal.adicionarTexto("Outros");
                            break;
                    }
                    ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CltrInf, "{0:###,###,##0.00}",
                                  meio.Valor));
                    ImpressoraNaoFiscal.pularLinha(1);
                }

                // The change line is printed even when the change is zero.
                ImpressoraNaoFiscal.adicionarTexto("Troco R$");
                ImpressoraNaoFiscal.adicionarTextoAlinhadoDireita(string.Format(CltrInf, "{0:###,###,##0.00}",
                                  venda.Pagamentos.Troco));
                ImpressoraNaoFiscal.pularLinha(1);
                #endregion

            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Erro ao imprimir as formas de pagamento: {0}", ex.Message), ex);
            }

            return true;
        }

        private bool GerarStringObservacaoFisco(VoDadosVendaSat venda)
        {
            try
            {
                // Each fiscal observation prints as "identifier: content" on its own line; with no
                // InformacaoAdicional or no list nothing is printed.
                if (venda.InformacaoAdicional != null)
                {
                    if (venda.InformacaoAdicional.ObsFisco != null)
                    {
                        foreach (VoObsFiscoCancelamentoSat obsFisco in venda.InformacaoAdicional.ObsFisco)
                        {
                            ImpressoraNaoFiscal.adicionarTexto(string.Format("{0}: {1}", obsFisco.IdentificacaoCampo, obsFisco.ConteudoCampo));
                            ImpressoraNaoFiscal.pularLinha(1);
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Erro ao imprimir as observações do FISCO: {0}", ex.Message), ex);
            }
        }

        private bool GerarStringImpressaoDadosEntrega(VoDadosVendaSat venda)
        {
            try
            {
                // Builds one address line from several adicionarTexto calls; the complement and
                // its separator are added only when it has non-blank text, e.g. "Endereço: Rua A,
                // 10 - Centro - Cidade/UF".
                if (venda.DadosEntrega != null)
                {
                    ImpressoraNaoFiscal.adicionarTexto("DADOS PARA ENTREGA");
                    ImpressoraNaoFiscal.pularLinha(1);

                    ImpressoraNaoFiscal.adicionarTexto("Endereço: ");
                    ImpressoraNaoFiscal.adicionarTexto(string.Format("{0}, {1} - ", venda.DadosEntrega.Logradouro, venda.DadosEntrega.Numero));

                    if (!string.IsNullOrWhiteSpace(venda.DadosEntrega.Complemento))
                    {
                        ImpressoraNaoFiscal.adicionarTexto(string.Format("{0} - ", venda.DadosEntrega.Complemento));
                    }

                    ImpressoraNaoFiscal.adicionarTexto(string.Format("{0} - {1}/{2}", venda.DadosEntrega.Bairro, venda.DadosEntrega.Municipio,
                                   venda.DadosEntrega.Uf));

                    ImpressoraNaoFiscal.pularLinha(1);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Erro ao imprimir os dados de entrega: {0}", ex.Message), ex);
            }
        }

        private bool GerarStringImpressaoObservacaoContribuinte(VoDadosVendaSat venda, bool extratoCompleto)
        {
            try
            {
                if (venda.InformacaoAdicional != null)
                    if (!string.IsNullOrEmpty(venda.InformacaoAdicional.InformacoesComplementaresContribuinte))
                    {
                        #region Observações do contribuinte

                        ImpressoraNaoFiscal.habilitarNegrito();
                        ImpressoraNaoFiscal.adicionarTextoCentralizado("OBSERVAÇÕES DO CONTRIBUINTE");
                        ImpressoraNaoFiscal.desabilitarNegrito();
                        ImpressoraNaoFiscal.pularLinha(1);

                        // Trailing newlines and spaces are trimmed, every "; " becomes a line
                        // break, and the result is split on CR and LF with empty pieces dropped;
                        // each piece is printed with "; " appended. e.g. "A; B\r\nC\r\n" prints
                        // "A; ", "B; " and "C; " on three lines.
                        string[] informacoes = venda.InformacaoAdicional.InformacoesComplementaresContribuinte.TrimEnd('\n', ' ', '\r').Replace("; ", Environment.NewLine).Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                        foreach (string linha in informacoes)
                        {
                            ImpressoraNaoFiscal.adicionarTexto(linha + "; ");
                            ImpressoraNaoFiscal.pularLinha(1);
                        }


                        #endregion
                    }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Erro ao imprimir as observações do contribuinte: {0}", ex.Message), ex);
            }


        }

        /// <summary>
        /// Prints serial, emission time, the grouped key, the barcode or barcodes and the QR code
        /// of a sale; the cancellation extract also uses it for the cancelled sale.
        /// </summary>
        private bool GerarStringImpressaoRodape(VoDadosVendaSat venda)
        {
            try
            {
                ImpressoraNaoFiscal.habilitarNegrito();
                ImpressoraNaoFiscal.adicionarTextoCentralizado(
                    string.Format("SAT No. {0:000,000,000}",
                                  Convert.ToInt32(venda.IdentificacaoDocumento.NumeroSerieEquipamento)));
                ImpressoraNaoFiscal.desabilitarNegrito();
                ImpressoraNaoFiscal.pularLinha(1);

                ImpressoraNaoFiscal.adicionarTextoCentralizado(
                    string.Format("{0:dd/MM/yyyy - HH:mm:ss}",
                                  venda.IdentificacaoDocumento.DataEmissao));
                ImpressoraNaoFiscal.pularLinha(2);

                ImpressoraNaoFiscal.habilitarNegrito();

                StringBuilder strSessaoSat = new StringBuilder();

                strSessaoSat.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(3, 4));
                strSessaoSat.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(7, 4));
                strSessaoSat.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(11, 4));
                strSessaoSat.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(15, 4));
                strSessaoSat.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(19, 4));
                strSessaoSat.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(23, 4));
                strSessaoSat.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(27, 4));
                strSessaoSat.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(31, 4));
                strSessaoSat.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(35, 4));
                strSessaoSat.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(39, 4));
                strSessaoSat.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(43, 4));

                ImpressoraNaoFiscal.adicionarTextoCentralizado(strSessaoSat.ToString());
                ImpressoraNaoFiscal.desabilitarNegrito();
                ImpressoraNaoFiscal.pularLinha(1);

                if (ImpressoraNaoFiscal is ImpressaoNaoFiscal.Daruma.DR_700)
                {
                    ImpressoraNaoFiscal.adicionarCodigoBarras(venda.IdentificadorTagAssinada.Substring(3, 22), TipoCodigoBarras.CODE128);
                    ImpressoraNaoFiscal.pularLinha(1);
                    ImpressoraNaoFiscal.adicionarCodigoBarras(venda.IdentificadorTagAssinada.Substring(25, 22), TipoCodigoBarras.CODE128);
                }
                else
                {
                    ImpressoraNaoFiscal.adicionarCodigoBarras(venda.IdentificadorTagAssinada.Substring(3, 44), TipoCodigoBarras.CODE128);
                }

                // For a sale the consumer id comes from Consumidor, CNPJ first; with no consumer
                // the field between the pipes is empty.
                string codigoConsumidor = "";
                if (venda.Consumidor != null)
                {
                    if (!string.IsNullOrEmpty(venda.Consumidor.Cnpj))
                        codigoConsumidor = venda.Consumidor.Cnpj;
                    else
                        codigoConsumidor = venda.Consumidor.Cpf;
                }

                StringBuilder strlConct = new StringBuilder();

                strlConct.Append(venda.IdentificadorTagAssinada.Substring(3, 44));
                strlConct.Append("|");
                strlConct.AppendFormat("{0:yyyyMMddHHmmss}", venda.IdentificacaoDocumento.DataEmissao);
                strlConct.Append("|");
                // The sale's Totais.ValorTotal goes into the QR payload, whereas the
                // cancellation's QR uses the cancellation's own ValorTotalCFe.
                strlConct.Append(string.Format(CultureInfo.InvariantCulture, "{0:########0.00}",
                               venda.Totais.ValorTotal));
                strlConct.Append("|");
                strlConct.Append(codigoConsumidor);
                strlConct.Append("|");
                strlConct.Append(venda.IdentificacaoDocumento.AssinaturaDigitalQrcode.Substring(0, 344));

                ImpressoraNaoFiscal.pularLinha(1);

                ImpressoraNaoFiscal.adicionarQrCode(strlConct.ToString(), GrauCorrecaoQrCode.Baixo);

                ImpressoraNaoFiscal.adicionarTextoCentralizado("Consulte o QR Code pelo aplicativo \"De olho na nota\",");
                ImpressoraNaoFiscal.adicionarTextoCentralizado("disponível na AppStore (Apple) e PlayStore (Android)");

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Erro ao imprimir o rodape: {0}", ex.Message), ex);
            }


        }

        private void GerarStringTotalCupom(VoDadosVendaSat venda)
        {
        }
        #endregion

        #region Modo PDF
        /// <summary>
        /// StartPDF has to run before the section helpers, which append to tabelaPDF. The finished
        /// table is written to the file named by ImpressoraPDF.SegundaViaFileName and that file is
        /// handed to ModoGraficoPDF.ImprimirPDF with the configured printer.
        /// </summary>
        private void ImprimirExtratoSimplificado_ModoGraficoPDF(VoCFe venda)
        {
            StartPDF();

            try
            {
                GerarStringImpressaoCabecalho_ModoGraficoPDF(venda.DadosVenda);

                // The extract number and title share one bold, centred row spanning all four
                // columns.
                Phrase p = new Phrase(string.Format("Extrato No.{0:000000} do CUPOM FISCAL ELETRÔNICO - SAT",
                              venda.DadosVenda.IdentificacaoDocumento.NumeroDocumento), font_Bold);
                PdfPCell pdfcell = new PdfPCell(p);
                pdfcell.Colspan = 4;
                pdfcell.Border = PdfPCell.NO_BORDER;
                pdfcell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                tabelaPDF.AddCell(pdfcell);

                GerarStringImpressaoObservacaoContribuinte_ModoGraficoPDF(venda.DadosVenda, false);
                GerarStringImpressaoRodape_ModoGraficoPDF(venda.DadosVenda);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {

            }

            string caminho = ImpressoraPDF.SegundaViaFileName();

            FinishPDF(caminho);

            ModoGraficoPDF.ImprimirPDF(caminho, ImpressoraNaoFiscal);
        }

        /// <summary>
        /// Same flow as the simplified PDF, adding items with totals, payments, fiscal observations
        /// and delivery data between the title and the contributor notes.
        /// </summary>
        private void ImprimirExtratoCompleto_ModoGraficoPDF(VoCFe venda)
        {
            StartPDF();

            try
            {
                GerarStringImpressaoCabecalho_ModoGraficoPDF(venda.DadosVenda);

                Phrase p = new Phrase(string.Format("Extrato No.{0:000000} do CUPOM FISCAL ELETRÔNICO - SAT",
                              venda.DadosVenda.IdentificacaoDocumento.NumeroDocumento), font_Bold);
                PdfPCell pdfcell = new PdfPCell(p);
                pdfcell.Colspan = 4;
                pdfcell.Border = PdfPCell.NO_BORDER;
                pdfcell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                tabelaPDF.AddCell(pdfcell);

                GerarStringImpressaoItens_ModoGraficoPDF(venda.DadosVenda);
                GerarStringMeioPagamento_ModoGraficoPDF(venda.DadosVenda);
                GerarStringObservacaoFisco_ModoGraficoPDF(venda.DadosVenda);
                GerarStringImpressaoDadosEntrega_ModoGraficoPDF(venda.DadosVenda);
                GerarStringImpressaoObservacaoContribuinte_ModoGraficoPDF(venda.DadosVenda, true);
                GerarStringImpressaoRodape_ModoGraficoPDF(venda.DadosVenda);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {

            }

            string caminho = ImpressoraPDF.SegundaViaFileName();

            FinishPDF(caminho);

            ModoGraficoPDF.ImprimirPDF(caminho, ImpressoraNaoFiscal);
        }

        /// <summary>
        /// The cancelled sale's footer is drawn with cancelado set, which omits the footnote about
        /// approximate taxes; the cancellation's own footer uses the overload that reads the
        /// cancellation data.
        /// </summary>
        private void ImprimirExtratoCancelamento_ModoGraficoPDF(VoCFe dadosCfeCancelado, VoCFeCancelamento dadosCfeCancelamento)
        {
            StartPDF();

            try
            {
                GerarStringImpressaoCabecalho_ModoGraficoPDF(dadosCfeCancelado.DadosVenda);

                Phrase p = new Phrase(string.Format("Extrato No.{0:000000} do CUPOM FISCAL ELETRÔNICO - SAT CANCELAMENTO",
                              dadosCfeCancelamento.DadosVendaCancelamento.IdentificacaoCancelamento.NumeroDocumento), font_Bold);
                PdfPCell pdfcell = new PdfPCell(p);
                pdfcell.Colspan = 4;
                pdfcell.Border = PdfPCell.NO_BORDER;
                pdfcell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                tabelaPDF.AddCell(pdfcell);

                p = new Phrase("DADOS DO CUPOM FISCAL ELETRÔNICO CANCELADO", font_Bold);
                pdfcell = new PdfPCell(p);
                pdfcell.Colspan = 4;
                pdfcell.Border = PdfPCell.NO_BORDER;
                pdfcell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                tabelaPDF.AddCell(pdfcell);

                p = new Phrase(string.Format(CltrInf, "TOTAL R$ {0:###,###,##0.00}",
                              dadosCfeCancelado.DadosVenda.Totais.ValorTotal), font_Normal);
                pdfcell = new PdfPCell(p);
                pdfcell.Colspan = 4;
                pdfcell.Border = PdfPCell.NO_BORDER;
                pdfcell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                tabelaPDF.AddCell(pdfcell);

                GerarStringImpressaoRodape_ModoGraficoPDF(dadosCfeCancelado.DadosVenda, true);

                p = new Phrase("DADOS DO CUPOM FISCAL ELETRÔNICO DE CANCELAMENTO", font_Bold);
                pdfcell = new PdfPCell(p);
                pdfcell.Colspan = 4;
                // The heading of the cancellation block keeps only its top border, drawing a rule
                // between the two blocks.
                pdfcell.BorderWidthBottom = 0.0f;
                pdfcell.BorderWidthLeft = 0.0f;
                pdfcell.BorderWidthRight = 0.0f;
                pdfcell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                tabelaPDF.AddCell(pdfcell);

                GerarStringImpressaoRodape_ModoGraficoPDF(dadosCfeCancelamento.DadosVendaCancelamento);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {

            }

            string caminho = ImpressoraPDF.SegundaViaFileName();

            FinishPDF(caminho);

            ModoGraficoPDF.ImprimirPDF(caminho, ImpressoraNaoFiscal);
        }

        private void StartPDF()
        {
            // The table width is 78 mm minus both configured margins, e.g. margins of 3 mm each
            // give 72 mm.
            float pageWidthMM = (float)(78 - ModoGraficoPDF.Settings.MargemEsquerda - ModoGraficoPDF.Settings.MargemDireita);

            // Four equal columns; sections use spans of 4, 3 + 1 or 2 + 2 to lay out full-width
            // text, label-and-value pairs and the QR code beside its caption.
            tabelaPDF = new PdfPTable(4);

            tabelaPDF.TotalWidth = Utilities.MillimetersToPoints(pageWidthMM);

            // LockedWidth makes iTextSharp use the absolute TotalWidth, which lets FinishPDF read
            // TotalHeight before any page exists.
            tabelaPDF.LockedWidth = true;
        }

        private void FinishPDF(string caminho)
        {
            float paddingLeft = Utilities.MillimetersToPoints((float)ModoGraficoPDF.Settings.MargemEsquerda);
            float paddingRight = Utilities.MillimetersToPoints((float)ModoGraficoPDF.Settings.MargemDireita);

            PdfWriter writer;

            // Adds LinhasFinalCupom padding rows; the last holds a dot and the others only spaces,
            // giving the extract its configured blank space at the end.
            if (ImpressoraNaoFiscal.LinhasFinalCupom > 0)
            {
                Phrase p;
                PdfPCell pdfcell;
                for (int i = 0; i < ImpressoraNaoFiscal.LinhasFinalCupom; i++)
                {
                    if (i == ImpressoraNaoFiscal.LinhasFinalCupom - 1)
                        p = new Phrase(".  ", font_Normal);
                    else
                        p = new Phrase("  ", font_Normal);
                    pdfcell = new PdfPCell(p);

                    pdfcell.Colspan = 4;
                    pdfcell.Border = PdfPCell.NO_BORDER;
                    pdfcell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    tabelaPDF.AddCell(pdfcell);
                }
            }

            // The page is created only after all rows exist: 80 mm wide and as tall as the table
            // plus 10 points, with left and right margins from the settings and none at top or
            // bottom, so the PDF is one continuous page shaped like a receipt.
            impressaoPDF = new Document(
                new Rectangle(Utilities.MillimetersToPoints(80f), tabelaPDF.TotalHeight + 10f),
                paddingLeft, paddingRight, 0f, 0f);

            // The PDF is written to caminho, replacing any existing file (FileMode.Create);
            // closing the document completes the file.
            writer = PdfWriter.GetInstance(impressaoPDF, new FileStream(caminho, FileMode.Create));

            impressaoPDF.Open();

            impressaoPDF.Add(tabelaPDF);

            impressaoPDF.Close();
        }

        /// <summary>
        /// Método para gerar string de impressão do cabeçalho no modo gráfico
        /// </summary>
        /// <param name="venda"></param>
        /// <returns></returns>
        private void GerarStringImpressaoCabecalho_ModoGraficoPDF(VoDadosVendaSat venda)
        {
            // With a logo, the image cell spans four rows in one column and the four text rows
            // that follow span the other three columns beside it; without a logo they span all
            // four. The CNPJ/IE row after them always spans four.
            int colspan = 4;

            if (!string.IsNullOrWhiteSpace(ModoGraficoPDF.Settings.Logotipo)) colspan = 3;

            if (!string.IsNullOrWhiteSpace(ModoGraficoPDF.Settings.Logotipo))
            {

                // Image.GetInstance loads the logo from the configured location; a failure here
                // propagates out of the public print method, which records it.
                Image img = Image.GetInstance(ModoGraficoPDF.Settings.Logotipo);
                PdfPCell cell = new PdfPCell(img, true);
                cell.Rowspan = 4;
                cell.Border = Rectangle.NO_BORDER;
                cell.HorizontalAlignment = Rectangle.ALIGN_RIGHT;
                tabelaPDF.AddCell(cell);
            }


            Phrase p = new Phrase(venda.Emitente.NomeFantasia ?? "", font_Bold);
            PdfPCell pdfcell = new PdfPCell(p);
            pdfcell.Colspan = colspan;
            pdfcell.Border = PdfPCell.NO_BORDER;
            pdfcell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            tabelaPDF.AddCell(pdfcell);

            p = new Phrase(venda.Emitente.RazaoSocial, font_Normal);
            pdfcell = new PdfPCell(p);
            pdfcell.Colspan = colspan;
            pdfcell.Border = PdfPCell.NO_BORDER;
            pdfcell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            tabelaPDF.AddCell(pdfcell);

            p = new Phrase(string.Format("{0}, {1}", venda.Emitente.EnderecoEmitente.Logradouro,
                                         venda.Emitente.EnderecoEmitente.Numero), font_Normal);
            pdfcell = new PdfPCell(p);
            pdfcell.Colspan = colspan;
            pdfcell.Border = PdfPCell.NO_BORDER;
            pdfcell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            tabelaPDF.AddCell(pdfcell);

            p = new Phrase(string.Format("{0} - {1} - {2}", venda.Emitente.EnderecoEmitente.Bairro, venda.Emitente.EnderecoEmitente.NomeMunicipio,
                                         venda.Emitente.EnderecoEmitente.Cep), font_Normal);
            pdfcell = new PdfPCell(p);
            pdfcell.Colspan = colspan;
            pdfcell.Border = PdfPCell.NO_BORDER;
            pdfcell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            tabelaPDF.AddCell(pdfcell);

            StringBuilder strlCnpjIe = new StringBuilder();

            strlCnpjIe.AppendFormat("CNPJ {0}.{1}.{2}/{3}-{4}",
                            venda.Emitente.Cnpj.Substring(0, 2),
                            venda.Emitente.Cnpj.Substring(2, 3),
                            venda.Emitente.Cnpj.Substring(5, 3),
                            venda.Emitente.Cnpj.Substring(8, 4),
                            venda.Emitente.Cnpj.Substring(12, 2));

            strlCnpjIe.AppendFormat(" IE {0}.{1}.{2}.{3}",
                                    venda.Emitente.InscricaoEstadual.Substring(0, 3),
                                    venda.Emitente.InscricaoEstadual.Substring(3, 3),
                                    venda.Emitente.InscricaoEstadual.Substring(6, 3),
                                    venda.Emitente.InscricaoEstadual.Substring(9, 3));

            if (!String.IsNullOrEmpty(venda.Emitente.InscricaoMunicipal))
            {
                strlCnpjIe.Append(" IM ");
                strlCnpjIe.Append(venda.Emitente.InscricaoMunicipal);
            }

            p = new Phrase(strlCnpjIe.ToString(), font_Normal);
            pdfcell = new PdfPCell(p);
            pdfcell.Colspan = 4;
            pdfcell.Border = PdfPCell.NO_BORDER;
            pdfcell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            tabelaPDF.AddCell(pdfcell);
        }

        /// <summary>
        /// Método para gerar string de impressão dos itens no modo gráfico
        /// </summary>
        /// <param name="venda"></param>
        /// <returns></returns>
        private bool GerarStringImpressaoItens_ModoGraficoPDF(VoDadosVendaSat venda)
        {
            try
            {
                // The column header keeps only its bottom border, drawing a rule under it.
                Phrase p = new Phrase("#|COD|DESC|QTD|UN|VL UN R$|(VL TR R$)*|VL ITEM R$", font_Normal);
                PdfPCell pdfCell = new PdfPCell(p);
                pdfCell.Colspan = 4;
                pdfCell.BorderWidthLeft = 0.0f;
                pdfCell.BorderWidthRight = 0.0f;
                pdfCell.BorderWidthTop = 0.0f;
                pdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                tabelaPDF.AddCell(pdfCell);

                double descontoAcre = 0.0;
                double acresAcre = 0.0;

                for (int i = 1; i <= venda.Itens.Count; i++)
                {
                    p = new Phrase(string.Format(CltrInf,
                                                 "{0:000} {1} {2}", i,
                                                 venda.Itens[i - 1].Produto.Codigo, venda.Itens[i - 1].Produto.Descricao.Trim()),
                                                 font_Normal);
                    pdfCell = new PdfPCell(p);
                    pdfCell.Colspan = 4;
                    pdfCell.Border = PdfPCell.NO_BORDER;
                    pdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    tabelaPDF.AddCell(pdfCell);

                    // The amounts line spans three columns and always uses the decimal quantity
                    // format, unlike the text version, which drops decimals for whole quantities;
                    // the item value sits alone in the fourth column, right-aligned.
                    p = new Phrase(string.Format(CltrInf, "{0,6:##0.#00} {1,3} X{2,6:###,###,##0.00}({3,5:###,###,##0.00})",
                                                 venda.Itens[i - 1].Produto.Quantidade,
                                                 venda.Itens[i - 1].Produto.UnidadeComercial,
                                                 venda.Itens[i - 1].Produto.PrecoUnitario,
                                                 venda.Itens[i - 1].Imposto.ValorAproximadoTributos),
                                                 font_Normal);
                    pdfCell = new PdfPCell(p);
                    pdfCell.Colspan = 3;
                    pdfCell.Border = PdfPCell.NO_BORDER;
                    pdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    tabelaPDF.AddCell(pdfCell);

                    p = new Phrase(string.Format(CltrInf, "{0,7:###,###,##0.00}",
                                                 venda.Itens[i - 1].Produto.ValorBrutoProduto), font_Normal);
                    pdfCell = new PdfPCell(p);
                    pdfCell.Colspan = 1;
                    pdfCell.Border = PdfPCell.NO_BORDER;
                    pdfCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    tabelaPDF.AddCell(pdfCell);

                    // Discount and surcharge rows appear only for non-zero values and feed the
                    // running sums shown in the totals.
                    if (venda.Itens[i - 1].Produto.Desconto != null && venda.Itens[i - 1].Produto.Desconto != 0.0)
                    {
                        descontoAcre += venda.Itens[i - 1].Produto.Desconto.Value;
                        p = new Phrase("desconto sobre o item", font_Normal);
                        pdfCell = new PdfPCell(p);
                        pdfCell.Colspan = 3;
                        pdfCell.Border = PdfPCell.NO_BORDER;
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                        tabelaPDF.AddCell(pdfCell);

                        p = new Phrase(string.Format(CltrInf, "-{0:###,###,##0.00}",
                                                     venda.Itens[i - 1].Produto.Desconto), font_Normal);
                        pdfCell = new PdfPCell(p);
                        pdfCell.Colspan = 1;
                        pdfCell.Border = PdfPCell.NO_BORDER;
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                        tabelaPDF.AddCell(pdfCell);

                    }

                    if (venda.Itens[i - 1].Produto.Acrescimo != null && venda.Itens[i - 1].Produto.Acrescimo != 0.0)
                    {
                        acresAcre += venda.Itens[i - 1].Produto.Acrescimo.Value;
                        p = new Phrase("acréscimo sobre o item", font_Normal);
                        pdfCell = new PdfPCell(p);
                        pdfCell.Colspan = 3;
                        pdfCell.Border = PdfPCell.NO_BORDER;
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                        tabelaPDF.AddCell(pdfCell);

                        p = new Phrase(string.Format(CltrInf, "+{0:###,###,##0.00}",
                                                     venda.Itens[i - 1].Produto.Acrescimo), font_Normal);
                        pdfCell = new PdfPCell(p);
                        pdfCell.Colspan = 1;
                        pdfCell.Border = PdfPCell.NO_BORDER;
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                        tabelaPDF.AddCell(pdfCell);
                    }

                    if (venda.Itens[i - 1].Imposto.Issqn != null)
                    {
                        p = new Phrase("dedução para ISSQN", font_Normal);
                        pdfCell = new PdfPCell(p);
                        pdfCell.Colspan = 3;
                        pdfCell.Border = PdfPCell.NO_BORDER;
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                        tabelaPDF.AddCell(pdfCell);

                        p = new Phrase(string.Format(
                                      CltrInf, "{0:###,###,##0.00}", venda.Itens[i - 1].Imposto.Issqn.ValorDeducoesIssqn),
                                      font_Normal);
                        pdfCell = new PdfPCell(p);
                        pdfCell.Colspan = 1;
                        pdfCell.Border = PdfPCell.NO_BORDER;
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                        tabelaPDF.AddCell(pdfCell);

                        p = new Phrase("base de cálculo ISSQN", font_Normal);
                        pdfCell = new PdfPCell(p);
                        pdfCell.Colspan = 3;
                        pdfCell.Border = PdfPCell.NO_BORDER;
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                        tabelaPDF.AddCell(pdfCell);

                        p = new Phrase(string.Format(
                                       CltrInf, "{0:###,###,##0.00}", venda.Itens[i - 1].Imposto.Issqn.ValorBaseCalculo),
                                       font_Normal);
                        pdfCell = new PdfPCell(p);
                        pdfCell.Colspan = 1;
                        pdfCell.Border = PdfPCell.NO_BORDER;
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                        tabelaPDF.AddCell(pdfCell);
                    }
                }

                p = new Phrase("  ", font_Normal);
                pdfCell = new PdfPCell(p);
                pdfCell.Colspan = 4;
                pdfCell.Border = PdfPCell.NO_BORDER;
                pdfCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                tabelaPDF.AddCell(pdfCell);

                #region Totais

                p = new Phrase("Total bruto de itens", font_Normal);
                pdfCell = new PdfPCell(p);
                pdfCell.Colspan = 3;
                pdfCell.Border = PdfPCell.NO_BORDER;
                pdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                tabelaPDF.AddCell(pdfCell);

                // Gross total of the non-cancelled items.
                p = new Phrase(string.Format(
                               CltrInf, "{0:###,###,##0.00}",
                               venda.Itens.Where(it => !it.Cancelado).Sum(it => (it.Produto.ValorBrutoProduto))), font_Normal);
                pdfCell = new PdfPCell(p);
                pdfCell.Colspan = 1;
                pdfCell.Border = PdfPCell.NO_BORDER;
                pdfCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                tabelaPDF.AddCell(pdfCell);

                // Item discounts and surcharges are shown as one net figure, surcharge minus
                // discount, e.g. a 1.00 surcharge and a 3.00 discount print as -2,00; the row is
                // left out when both sums are zero.
                if (acresAcre != 0.0 || descontoAcre != 0.0)
                {
                    p = new Phrase("Total de descontos/acréscimos sobre item", font_Normal);
                    pdfCell = new PdfPCell(p);
                    pdfCell.Colspan = 3;
                    pdfCell.Border = PdfPCell.NO_BORDER;
                    pdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    tabelaPDF.AddCell(pdfCell);

                    p = new Phrase(string.Format(CltrInf, "{0:###,###,##0.00}", acresAcre - descontoAcre), font_Normal);
                    pdfCell = new PdfPCell(p);
                    pdfCell.Colspan = 1;
                    pdfCell.Border = PdfPCell.NO_BORDER;
                    pdfCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    tabelaPDF.AddCell(pdfCell);
                }

                // The subtotal discount and surcharge get rows of their own here, unlike the text
                // version, which merges them into the item sums.
                if (venda.Totais.ValorDescontoAcrescimoSubtotal != null)
                {
                    if (venda.Totais.ValorDescontoAcrescimoSubtotal.ValorDesconto.HasValue)
                    {
                        p = new Phrase("Desconto sobre subtotal", font_Normal);
                        pdfCell = new PdfPCell(p);
                        pdfCell.Colspan = 3;
                        pdfCell.Border = PdfPCell.NO_BORDER;
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                        tabelaPDF.AddCell(pdfCell);

                        p = new Phrase(string.Format(CltrInf, "-{0:###,###,##0.00}",
                                                     venda.Totais.ValorDescontoAcrescimoSubtotal.ValorDesconto.Value),
                                       font_Normal);
                        pdfCell = new PdfPCell(p);
                        pdfCell.Colspan = 1;
                        pdfCell.Border = PdfPCell.NO_BORDER;
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                        tabelaPDF.AddCell(pdfCell);
                    }
                }

                if (venda.Totais.ValorDescontoAcrescimoSubtotal != null)
                {
                    if (venda.Totais.ValorDescontoAcrescimoSubtotal.ValorAcrescimo.HasValue)
                    {
                        p = new Phrase("Acréscimo sobre subtotal", font_Normal);
                        pdfCell = new PdfPCell(p);
                        pdfCell.Colspan = 3;
                        pdfCell.Border = PdfPCell.NO_BORDER;
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                        tabelaPDF.AddCell(pdfCell);

                        p = new Phrase(string.Format(CltrInf, "{0:###,###,##0.00}",
                                                     venda.Totais.ValorDescontoAcrescimoSubtotal.ValorAcrescimo.Value),
                                       font_Normal);
                        pdfCell = new PdfPCell(p);
                        pdfCell.Colspan = 1;
                        pdfCell.Border = PdfPCell.NO_BORDER;
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                        tabelaPDF.AddCell(pdfCell);
                    }
                }

                p = new Phrase("Total R$", font_Bold);
                pdfCell = new PdfPCell(p);
                pdfCell.Colspan = 3;
                pdfCell.Border = PdfPCell.NO_BORDER;
                pdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                tabelaPDF.AddCell(pdfCell);

                // As in the text version, the total shown is the value from the CF-e XML.
                p = new Phrase(string.Format(CltrInf, "{0:###,###,##0.00}", venda.Totais.ValorTotal), font_Bold);
                pdfCell = new PdfPCell(p);
                pdfCell.Colspan = 1;
                pdfCell.Border = PdfPCell.NO_BORDER;
                pdfCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                tabelaPDF.AddCell(pdfCell);

                p = new Phrase("  ", font_Normal);
                pdfCell = new PdfPCell(p);
                pdfCell.Colspan = 4;
                pdfCell.Border = PdfPCell.NO_BORDER;
                pdfCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                tabelaPDF.AddCell(pdfCell);

                #endregion

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Erro ao imprimir os itens: {0}", ex.Message), ex);
            }


        }

        private bool GerarStringMeioPagamento_ModoGraficoPDF(VoDadosVendaSat venda)
        {
            try
            {

                Phrase p;
                PdfPCell pdfCell;

                // Each payment becomes a label cell over three columns and a right-aligned value
                // cell; a code without a case is labelled "Outros".
                foreach (VoMeioPagamentoSat meio in venda.Pagamentos.MeiosPagamento)
                {
                    switch (meio.CodigoMeioPagamento)
                    {
                        case 1:
                            p = new Phrase("Dinheiro", font_Normal);
                            break;
                        case 2:
                            p = new Phrase("Cheque", font_Normal);
                            break;
                        case 3:
                            p = new Phrase("Cartão de Crédito", font_Normal);
                            break;
                        case 4:
                            p = new Phrase("Cartão de Débito", font_Normal);
                            break;
                        case 5:
                            p = new Phrase("Crédito Loja", font_Normal);
                            break;
                        case 10:
                            p = new Phrase("Vale Alimentação", font_Normal);
                            break;
                        case 11:
                            p = new Phrase("Vale Refeição", font_Normal);
                            break;
                        case 12:
                            p = new Phrase("Vale Presente", font_Normal);
                            break;
                        case 13:
                            p = new Phrase("Vale Combustível", font_Normal);
                            break;
                        default:
                            p = new Phrase("Outros", font_Normal);
                            break;
                    }

                    pdfCell = new PdfPCell(p);

                    pdfCell.Colspan = 3;
                    pdfCell.Border = PdfPCell.NO_BORDER;
                    pdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    tabelaPDF.AddCell(pdfCell);

                    p = new Phrase(string.Format(CltrInf, "{0:###,###,##0.00}", meio.Valor), font_Normal);
                    pdfCell = new PdfPCell(p);

                    pdfCell.Colspan = 1;
                    pdfCell.Border = PdfPCell.NO_BORDER;
                    pdfCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                    tabelaPDF.AddCell(pdfCell);
                }

                // The change row is added even when the change is zero, followed by a blank spacer
                // row.
                p = new Phrase("Troco R$", font_Normal);
                pdfCell = new PdfPCell(p);

                pdfCell.Colspan = 3;
                pdfCell.Border = PdfPCell.NO_BORDER;
                pdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                tabelaPDF.AddCell(pdfCell);

                p = new Phrase(string.Format(CltrInf, "{0:###,###,##0.00}", venda.Pagamentos.Troco), font_Normal);
                pdfCell = new PdfPCell(p);

                pdfCell.Colspan = 1;
                pdfCell.Border = PdfPCell.NO_BORDER;
                pdfCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                tabelaPDF.AddCell(pdfCell);

                p = new Phrase("  ", font_Normal);
                pdfCell = new PdfPCell(p);
                pdfCell.Colspan = 4;
                pdfCell.Border = PdfPCell.NO_BORDER;
                pdfCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                tabelaPDF.AddCell(pdfCell);
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Erro ao imprimir as formas de pagamento: {0}", ex.Message), ex);
            }

            return true;
        }

        private bool GerarStringObservacaoFisco_ModoGraficoPDF(VoDadosVendaSat venda)
        {
            try
            {
                if (venda.InformacaoAdicional != null)
                {
                    if (venda.InformacaoAdicional.ObsFisco != null)
                    {
                        // One full-width row per fiscal observation, formatted "identifier:
                        // content".
                        foreach (VoObsFiscoCancelamentoSat obsFisco in venda.InformacaoAdicional.ObsFisco)
                        {
                            Phrase p = new Phrase(string.Format("{0}: {1}", obsFisco.IdentificacaoCampo, obsFisco.ConteudoCampo), font_Normal);
                            PdfPCell pdfCell = new PdfPCell(p);
                            pdfCell.Colspan = 4;
                            pdfCell.Border = PdfPCell.NO_BORDER;
                            pdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                            tabelaPDF.AddCell(pdfCell);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Erro ao imprimir as observações do FISCO: {0}", ex.Message), ex);
            }
        }

        private bool GerarStringImpressaoDadosEntrega_ModoGraficoPDF(VoDadosVendaSat venda)
        {
            try
            {
                // The whole delivery address goes into one full-width row; the complement is
                // included even when empty, leaving its separator in place.
                if (venda.DadosEntrega != null)
                {
                    Phrase p = new Phrase(string.Format("ENDEREÇO DE ENTREGA:{0}, {1} - {2} - {3}/{4} - {5}",
                                                        venda.DadosEntrega.Logradouro, venda.DadosEntrega.Complemento,
                                                        venda.DadosEntrega.Numero, venda.DadosEntrega.Bairro,
                                                        venda.DadosEntrega.Municipio, venda.DadosEntrega.Uf), font_Normal);
                    PdfPCell pdfCell = new PdfPCell(p);
                    pdfCell.Colspan = 4;
                    pdfCell.Border = PdfPCell.NO_BORDER;
                    pdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                    tabelaPDF.AddCell(pdfCell);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Erro ao imprimir os dados de entrega: {0}", ex.Message), ex);
            }


        }

        private bool GerarStringImpressaoObservacaoContribuinte_ModoGraficoPDF(VoDadosVendaSat venda, bool extratoCompleto)
        {
            try
            {
                if (venda.InformacaoAdicional != null)
                    if (!string.IsNullOrEmpty(venda.InformacaoAdicional.InformacoesComplementaresContribuinte))
                    {
                        #region Observações do contribuinte

                        Phrase p = new Phrase("OBSERVAÇÕES DO CONTRIBUINTE", font_Bold);
                        PdfPCell pdfCell = new PdfPCell(p);
                        pdfCell.Colspan = 4;
                        pdfCell.Border = PdfPCell.NO_BORDER;
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                        tabelaPDF.AddCell(pdfCell);

                        // Split only on LF and printed line by line as given, without the "; "
                        // handling of the text version; a CR before an LF stays at the end of its
                        // line and blank lines inside the text are kept.
                        string[] lines = venda.InformacaoAdicional.InformacoesComplementaresContribuinte.TrimEnd('\n', ' ', '\r').Split('\n');

                        foreach (string s in lines)
                        {
                            p = new Phrase(s, font_Normal);
                            pdfCell = new PdfPCell(p);
                            pdfCell.Colspan = 4;
                            pdfCell.Border = PdfPCell.NO_BORDER;
                            pdfCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                            tabelaPDF.AddCell(pdfCell);
                        }


                        #endregion
                    }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Erro ao imprimir as observações do contribuinte: {0}", ex.Message), ex);
            }


        }

        /// <summary>
        /// Draws the grouped key without wrapping, the barcode image, a spacer, then a 2 + 2 row
        /// with the QR code on the left half and consumer, serial, date and notes on the right
        /// half.
        /// </summary>
        private bool GerarStringImpressaoRodape_ModoGraficoPDF(VoDadosVendaSat venda, bool cancelado = false)
        {
            try
            {
                StringBuilder strBuilder = new StringBuilder();

                strBuilder.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(3, 4));
                strBuilder.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(7, 4));
                strBuilder.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(11, 4));
                strBuilder.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(15, 4));
                strBuilder.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(19, 4));
                strBuilder.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(23, 4));
                strBuilder.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(27, 4));
                strBuilder.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(31, 4));
                strBuilder.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(35, 4));
                strBuilder.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(39, 4));
                strBuilder.AppendFormat("{0} ", venda.IdentificadorTagAssinada.Substring(43, 4));

                Phrase p = new Phrase(strBuilder.ToString(), font_Normal);
                PdfPCell pdfcell = new PdfPCell(p);
                pdfcell.Colspan = 4;
                pdfcell.Border = PdfPCell.NO_BORDER;
                pdfcell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                pdfcell.NoWrap = true;
                tabelaPDF.AddCell(pdfcell);

                // The barcode is rendered to a BMP at a fixed path and read straight back into the
                // table, so that directory must exist and be writable for the image to be
                // produced.
                Code128_to_BMP(600, 60, venda.IdentificadorTagAssinada.Substring(3, 44), @"C:\Ntdir\code128.bmp");

                Image img = Image.GetInstance(@"C:\Ntdir\code128.bmp");

                PdfPCell cell = new PdfPCell(img, true);
                cell.Colspan = 4;
                cell.Border = Rectangle.NO_BORDER;
                cell.HorizontalAlignment = Rectangle.ALIGN_CENTER;
                tabelaPDF.AddCell(cell);

                p = new Phrase("  ", font_Normal);
                pdfcell = new PdfPCell(p);
                pdfcell.Colspan = 4;
                pdfcell.Border = PdfPCell.NO_BORDER;
                pdfcell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                tabelaPDF.AddCell(pdfcell);

                string codigoConsumidor = "";
                if (venda.Consumidor != null)
                {
                    if (!string.IsNullOrEmpty(venda.Consumidor.Cnpj))
                        codigoConsumidor = venda.Consumidor.Cnpj;
                    else
                        codigoConsumidor = venda.Consumidor.Cpf;
                }

                StringBuilder strlConct = new StringBuilder();

                strlConct.Append(venda.IdentificadorTagAssinada.Substring(3, 44));
                strlConct.Append("|");
                strlConct.AppendFormat("{0:yyyyMMddHHmmss}", venda.IdentificacaoDocumento.DataEmissao);
                strlConct.Append("|");
                strlConct.Append(string.Format(CultureInfo.InvariantCulture, "{0:########0.00}",
                               venda.Totais.ValorTotal));
                strlConct.Append("|");
                strlConct.Append(codigoConsumidor);
                strlConct.Append("|");
                strlConct.Append(venda.IdentificacaoDocumento.AssinaturaDigitalQrcode.Substring(0, 344));

                // The QR code is rendered at 300 × 300 pixels to its own fixed file and loaded
                // back; the cell then scales it to fit the two-column width.
                QRCode_to_BMP(300, 300, strlConct.ToString(), @"C:\Ntdir\qrcode.bmp");


                img = iTextSharp.text.Image.GetInstance(@"C:\Ntdir\qrcode.bmp");

                cell = new PdfPCell(img, true);
                cell.Colspan = 2;
                cell.Border = Rectangle.NO_BORDER;
                cell.HorizontalAlignment = Rectangle.ALIGN_RIGHT;
                tabelaPDF.AddCell(cell);

                p = new Phrase();
                // Consumer lines appear only when a CPF or CNPJ was found, and the name only when
                // it is also non-blank.
                if (!string.IsNullOrWhiteSpace(codigoConsumidor))
                {
                    p.Add(new Chunk("Consumidor:", font_Bold));
                    p.Add(new Chunk(codigoConsumidor + "\n", font_Normal));
                    if (!string.IsNullOrWhiteSpace(venda.Consumidor.Nome)) p.Add(new Chunk(venda.Consumidor.Nome + "\n", font_Normal));
                }

                p.Add(new Chunk("No. Série do SAT:", font_Bold));
                p.Add(new Chunk(string.Format("{0:000,000,000}",
                                Convert.ToInt32(venda.IdentificacaoDocumento.NumeroSerieEquipamento)) + "\n",
                                font_Normal));

                p.Add(new Chunk(string.Format("{0:dd/MM/yyyy - HH:mm:ss}",
                              venda.IdentificacaoDocumento.DataEmissao) + "\n\n",
                              font_Normal));

                p.Add(new Chunk("Consulte o QR Code pelo Aplicativo \"De olho na nota\", disponível na AppStore(Apple) e Play Store (Android)\n\n", font_Normal));

                // cancelado only suppresses this footnote, which refers to the bracketed tax
                // values on the item lines.
                if (!cancelado) p.Add(new Chunk("*valor aproximado dos tributos do item", font_Normal));

                pdfcell = new PdfPCell(p);
                pdfcell.Colspan = 2;
                pdfcell.Border = PdfPCell.NO_BORDER;
                pdfcell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                tabelaPDF.AddCell(pdfcell);

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Erro ao imprimir o rodape: {0}", ex.Message), ex);
            }


        }

        /// <summary>
        /// Same layout as the sale footer but reads key, date, total, serial and signature from the
        /// cancellation data, writes its images to separate files and has no consumer text or
        /// footnote beside the QR code.
        /// </summary>
        private bool GerarStringImpressaoRodape_ModoGraficoPDF(VoDadosVendaCacelamentoSat cancelamento)
        {
            try
            {
                StringBuilder strBuilder = new StringBuilder();

                strBuilder.AppendFormat("{0} ", cancelamento.IdentificadorTagAssinada.Substring(3, 4));
                strBuilder.AppendFormat("{0} ", cancelamento.IdentificadorTagAssinada.Substring(7, 4));
                strBuilder.AppendFormat("{0} ", cancelamento.IdentificadorTagAssinada.Substring(11, 4));
                strBuilder.AppendFormat("{0} ", cancelamento.IdentificadorTagAssinada.Substring(15, 4));
                strBuilder.AppendFormat("{0} ", cancelamento.IdentificadorTagAssinada.Substring(19, 4));
                strBuilder.AppendFormat("{0} ", cancelamento.IdentificadorTagAssinada.Substring(23, 4));
                strBuilder.AppendFormat("{0} ", cancelamento.IdentificadorTagAssinada.Substring(27, 4));
                strBuilder.AppendFormat("{0} ", cancelamento.IdentificadorTagAssinada.Substring(31, 4));
                strBuilder.AppendFormat("{0} ", cancelamento.IdentificadorTagAssinada.Substring(35, 4));
                strBuilder.AppendFormat("{0} ", cancelamento.IdentificadorTagAssinada.Substring(39, 4));
                strBuilder.AppendFormat("{0} ", cancelamento.IdentificadorTagAssinada.Substring(43, 4));

                Phrase p = new Phrase(strBuilder.ToString(), font_Normal);
                PdfPCell pdfcell = new PdfPCell(p);
                pdfcell.Colspan = 4;
                pdfcell.Border = PdfPCell.NO_BORDER;
                pdfcell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                pdfcell.NoWrap = true;
                tabelaPDF.AddCell(pdfcell);

                Code128_to_BMP(600, 60, cancelamento.IdentificadorTagAssinada.Substring(3, 44), @"C:\Ntdir\code128canc.bmp");

                Image img = Image.GetInstance(@"C:\Ntdir\code128canc.bmp");

                PdfPCell cell = new PdfPCell(img, true);
                cell.Colspan = 4;
                cell.Border = Rectangle.NO_BORDER;
                cell.HorizontalAlignment = Rectangle.ALIGN_CENTER;
                tabelaPDF.AddCell(cell);

                p = new Phrase("  ", font_Normal);
                pdfcell = new PdfPCell(p);
                pdfcell.Colspan = 4;
                pdfcell.Border = PdfPCell.NO_BORDER;
                pdfcell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                tabelaPDF.AddCell(pdfcell);

                string codigoConsumidor = "";
                // The consumer id comes from the cancellation's recipient block, CNPJ first, and
                // stays empty when there is no recipient.
                if (cancelamento.Destinatario != null)
                {
                    if (!string.IsNullOrEmpty(cancelamento.Destinatario.Cnpj))
                        codigoConsumidor = cancelamento.Destinatario.Cnpj;
                    else
                        codigoConsumidor = cancelamento.Destinatario.Cpf;
                }

                StringBuilder strlConct = new StringBuilder();

                strlConct.Append(cancelamento.IdentificadorTagAssinada.Substring(3, 44));
                strlConct.Append("|");
                strlConct.AppendFormat("{0:yyyyMMddHHmmss}", cancelamento.IdentificacaoCancelamento.DataEmissao);
                strlConct.Append("|");
                strlConct.Append(string.Format(CultureInfo.InvariantCulture, "{0:########0.00}",
                               cancelamento
                                   .Totais.ValorTotalCFe));
                strlConct.Append("|");
                strlConct.Append(codigoConsumidor);
                strlConct.Append("|");
                strlConct.Append(cancelamento.IdentificacaoCancelamento.AssinaturaDigitalQrcode.Substring(0, 344));

                QRCode_to_BMP(300, 300, strlConct.ToString(), @"C:\Ntdir\qrcodecanc.bmp");

                img = Image.GetInstance(@"C:\Ntdir\qrcodecanc.bmp");

                cell = new PdfPCell(img, true);
                cell.Colspan = 2;
                cell.Border = Rectangle.NO_BORDER;
                cell.HorizontalAlignment = Rectangle.ALIGN_RIGHT;
                tabelaPDF.AddCell(cell);

                p = new Phrase();

                p.Add(new Chunk("No. Série do SAT:", font_Bold));
                p.Add(new Chunk(string.Format("{0:000,000,000}",
                                Convert.ToInt32(cancelamento.IdentificacaoCancelamento.NumeroSerieEquipamento)) + "\n",
                                font_Normal));

                p.Add(new Chunk(string.Format("{0:dd/MM/yyyy - HH:mm:ss}",
                              cancelamento.IdentificacaoCancelamento.DataEmissao) + "\n\n",
                              font_Normal));

                pdfcell = new PdfPCell(p);
                pdfcell.Colspan = 2;
                pdfcell.Border = PdfPCell.NO_BORDER;
                pdfcell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                tabelaPDF.AddCell(pdfcell);

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Erro ao imprimir o rodape: {0}", ex.Message), ex);
            }


        }

        /// <summary>
        /// Renders text as a QR code with ZXing at the given size and no margin and saves it as a
        /// BMP; any failure is swallowed and reported only through the false return value.
        /// </summary>
        private bool QRCode_to_BMP(int width, int height, string text, string path)
        {
            try
            {
                var writer = new ZXing.BarcodeWriter
                {
                    Options = new ZXing.Common.EncodingOptions
                    {
                        Width = width,
                        Height = height,
                        Margin = 0
                    },
                    Format = ZXing.BarcodeFormat.QR_CODE
                };

                var bmp = new Bitmap(writer.Write(text));
                bmp.Save(path, ImageFormat.Bmp);


                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// PureBarcode renders the bars only, without ZXing's human-readable line, since the key is
        /// already printed as text in the row above; 600 × 60 pixels with no margin. Failures are
        /// swallowed and reported through the return value.
        /// </summary>
        private bool Code128_to_BMP(int width, int height, string text, string path)
        {
            try
            {
                var writer = new ZXing.BarcodeWriter
                {
                    Options = new ZXing.Common.EncodingOptions
                    {
                        PureBarcode = true,
                        Width = width,
                        Height = height,
                        Margin = 0
                    },
                    Format = ZXing.BarcodeFormat.CODE_128
                };

                Bitmap teste = writer.Write("ñ" + text);

                // Only this rendering, of the plain key passed in, is saved to path.
                var bmp = new Bitmap(writer.Write(text));
                bmp.Save(path, ImageFormat.Bmp);


                return true;
            }
            catch { return false; }
        }
        #endregion

        #endregion
    }
}
