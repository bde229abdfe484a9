/*
 * Carries NFe XML documents between the application and the state tax web services: it queries
 * service status and NFe situation, sends NFe lots, event lots and number-disabling requests, and
 * assembles procNfe and cancellation-proc XML. Each flow builds or loads an XML document, often
 * through a file on disk. It then picks a web service proxy by UF, with separate proxies for AM
 * and PR in some flows, and attaches the client certificate and a header holding the UF code and
 * data version. After sending, it reads the reply's tags through FuncoesXml into ref parameters or
 * into the last-result properties. Caught exceptions and missing tags are reported through
 * AdicionarErro with a false return. The instance keeps state between calls: LoteNfe collects
 * documents, and StatusServico and ReciboProcessamentoEvento hold the last parsed results, so the
 * Obter getters work only after the matching query or send has succeeded.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using Funcoes = Nfe.Funcoes;

namespace Nfe
{
    /// <summary>
    /// Summary description for BllComunicacao.
    /// </summary>
    public class BllComunicacao : BllAbstrata
    {
        #region Variáveis de Classe

        /// <summary>
        /// Lot under assembly: AdicionarNfeLote appends to its ListaNFes and ObterIdLote reads its
        /// IdLote. The constructor creates it, but the public setter also accepts null, which both
        /// of those methods allow for.
        /// </summary>
        private VoLoteTransmissao _loteNfe;
        private VoReciboTransmissaoNfe _reciboTransmissaoNfe;
        /// <summary>
        /// Last successfully parsed service-status reply. It is replaced only when
        /// ProcessarRetornoConsultaStatusServico finds every tag it reads, and it is read by
        /// ObterStatusServico and ObterMotivoStatusServico.
        /// </summary>
        private VoRetornoConsultaStatusServico _statusServico;
        /// <summary>
        /// Last successfully parsed event receipt. It is replaced only when
        /// ProcessarRetornoTransmissaoEvento finds all of its tags, so a failed event send leaves
        /// the previous receipt in place for ObterStatusProcessamentoEvento.
        /// </summary>
        private VoReciboProcessamentoEvento _reciboProcessamentoEvento;
        #endregion

        /// <summary>
        /// Inicializa a classe Controlador de Envio de documentos
        /// </summary>
        public BllComunicacao()
        {
            // Creates the lot object up front so AdicionarNfeLote can append documents right after
            // construction without a null lot.
            LoteNfe = new VoLoteTransmissao();

            // ServicePointManager.SecurityProtocol is static, so this enables TLS 1.0, 1.1 and 1.2
            // for every outgoing connection in the application domain, not only for this
            // instance's web service calls.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls |
                                                              System.Net.SecurityProtocolType.Tls11 |
                                                              System.Net.SecurityProtocolType.Tls12;
        }

        #region Propriedades

        /// <summary>
        /// Contém o último LoteNfe 
        /// </summary>
        public VoLoteTransmissao LoteNfe
        {
            get { return _loteNfe; }
            set { _loteNfe = value; }
        }

        /// <summary>
        /// Contém o último reciboentrega carregado 
        /// </summary>
        public VoReciboTransmissaoNfe ReciboTransmissaoNfe
        {
            get { return _reciboTransmissaoNfe; }
            set { _reciboTransmissaoNfe = value; }
        }

        /// <summary>
        /// Contém o último status do serviço obtido
        /// </summary>
        public VoRetornoConsultaStatusServico StatusServico
        {
            get { return _statusServico; }
            set { _statusServico = value; }
        }

        /// <summary>
        /// Contém o último recibo de processamento de evento carregado 
        /// </summary>
        public VoReciboProcessamentoEvento ReciboProcessamentoEvento
        {
            get { return _reciboProcessamentoEvento; }
            set { _reciboProcessamentoEvento = value; }
        }

        #endregion

        #region Métodos Públicos

        /// <summary>
        /// Runs a complete service-status query. It writes the request XML to a file, loads it
        /// back, sends it with the certificate to the status service chosen by UF and environment,
        /// and stores the parsed reply in StatusServico. It returns false at the first failing
        /// step. Callers then read the result through ObterStatusServico and
        /// ObterMotivoStatusServico.
        /// </summary>
        internal bool ConsultarStatusServico(X509Certificate2 certificado, TipoAmbiente tipoAmbiente, UfHomologada uf)
        {
            // The name joins year, month, day, hour and minute with no zero padding. For example,
            // month 3, day 5, hour 9 and minute 7 add "3597" after the year. The name is relative,
            // so it resolves against the process's current directory both when written and when
            // loaded.
            string nomeAquivoConsulta = "ConsultaStatuServico" + DateTime.Today.Year + DateTime.Today.Month +
                                        DateTime.Today.Day + DateTime.Now.Hour + DateTime.Now.Minute + ".xml";
            // CriarXmlConsultaStatusServico calls ObterCodigoUf outside its try block, so a UF
            // with no code throws out of this method instead of returning false.
            if (!CriarXmlConsultaStatusServico(tipoAmbiente, uf, nomeAquivoConsulta))
                return false;
            var xmlDocumentoConsulta = new XmlDocument();
            // The request sent is the document reloaded from disk, so what goes out is exactly
            // what CriarXmlConsultaStatusServico wrote.
            xmlDocumentoConsulta.Load(nomeAquivoConsulta);
            var retorno = new XmlDocument();
            // The empty document only gives the ref argument a definite value. On success the
            // transmit method replaces it with the service's reply node.
            XmlNode retornoTransmissao = retorno;
            var ok = TransmitirConsultaStatusServico(xmlDocumentoConsulta, certificado, uf, tipoAmbiente,
                                                          ref retornoTransmissao);
            if (!ok) return false;
            // Any missing reply tag is reported inside the processing method. In that case
            // StatusServico keeps whatever an earlier successful query stored.
            if (!ProcessarRetornoConsultaStatusServico(retornoTransmissao)) return false;
            return true;
        }

        /// <summary>
        /// Consulta a situação da Nfe através do xml
        /// </summary>
        /// <param name="nomeArquivoConsulta">Caminho e nome do XML a ser consultado (enviado)</param>
        /// <param name="certificado"></param>
        /// <param name="tipoAmbiente"></param>
        /// <param name="uf"></param>
        /// <param name="chaveNfe"></param>
        /// <param name="xmlProtocolo">Retorna o XML de Protocolo. Passar o parametro como Xml
        /// para criar um no XML e o conteúdo do mesmo será retornado como string do XML.</param>
        /// <param name="status">Retorna o Status da NF consultada (Autorizada ou Cancelada)</param>
        /// <param name="motivo"></param>
        /// <param name="ambiente"></param>
        /// <param name="versaoAplicacao"></param>
        /// <param name="dataRecebimento"></param>
        /// <param name="digestValue"></param>
        /// <param name="numeroProtocolo"></param>
        /// <param name="xmlProtocoloAutorizacaoNfe"></param>
        /// <returns></returns>
        internal bool ConsultarStatusNfe(string nomeArquivoConsulta, X509Certificate2 certificado, TipoAmbiente tipoAmbiente, UfHomologada uf, string chaveNfe, ref XmlNode xmlProtocolo, ref int status, ref string motivo, ref int ambiente, ref string versaoAplicacao, ref DateTime dataRecebimento, ref string digestValue, ref string numeroProtocolo, ref string xmlProtocoloAutorizacaoNfe)
        {
            // The caller chooses the request path. CriarXmlConsultaNFe overwrites that file, and
            // it is then loaded back as the document to send.
            if (!CriarXmlConsultaNFe(tipoAmbiente, chaveNfe, nomeArquivoConsulta))
                return false;
            var xmlDocumentoConsulta = new XmlDocument();
            xmlDocumentoConsulta.Load(nomeArquivoConsulta);
            var retorno = new XmlDocument();
            XmlNode retornoTransmissao = retorno;
            bool ok;
            // PR has its own proxy (NfeConsulta3 calling nfeConsultaNF), while every other UF uses
            // NfeConsulta2 calling nfeConsultaNF2. Both take their URL from
            // ObterUrlConsultaStatusNfe, and either one reports its own failure through
            // AdicionarErro.
            switch (uf)
            {
                case UfHomologada.PR:
                    ok = TransmitirConsultaStatusNfePR(xmlDocumentoConsulta, certificado, uf,
                                                                           tipoAmbiente, ref retornoTransmissao);
                    if (!ok) return false;
                    break;
                default:
                    ok = TransmitirConsultaStatusNfe(xmlDocumentoConsulta, certificado, uf,
                                                                           tipoAmbiente, ref retornoTransmissao);
                    if (!ok) return false;
                    break;
            }
            // This overload also returns the protNFe node through xmlProtocolo.
            // xmlProtocoloAutorizacaoNfe receives that node's inner XML, the form
            // GravarArquivoProcNfe expects for its protocol argument. chaveNfe is a value
            // parameter here, so the key read from the reply reaches only this method's local
            // copy.
            if (!ProcessarRetornoAutorizacaoNfe(retornoTransmissao, ref xmlProtocolo,
                                                                   ref status, ref motivo, ref ambiente,
                                                                   ref versaoAplicacao, ref chaveNfe,
                                                                   ref dataRecebimento, ref digestValue,
                                                                   ref numeroProtocolo, ref xmlProtocoloAutorizacaoNfe))
                return false;
            return true;
        }

        /// <summary>
        /// Obtém o Id do Lote da Nfe
        /// </summary>
        /// <param name="idLote"></param>
        /// <returns></returns>
        internal bool ObterIdLote(ref string idLote)
        {
            // Reports an error instead of throwing when the lot was set to null through the
            // LoteNfe property.
            if (LoteNfe == null)
            {
                AdicionarErro("Impossível obter o Id do lote da Nfe (lote inexistente)", null);
                return false;
            }
            // IdLote is copied as is; nothing here checks that it has been filled in.
            idLote = LoteNfe.IdLote;
            return true;
        }

        /// <summary>
        /// Adiciona nota fiscal eletrônica ao lote de envio
        /// </summary>
        /// <param name="xmlNfe"></param>
        /// <returns></returns>
        internal bool AdicionarNfeLote(XmlDocument xmlNfe)
        {
            // The try turns a null LoteNfe, or a null list inside it, into an error message
            // carrying the exception text and a false return.
            try
            {
                LoteNfe.ListaNFes.Add(xmlNfe);
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível adicionar a Nfe ao lote: " + ex.Message, null);
                return false;
            }
            return true;
        }



        /// <summary>
        /// Sends a lot that was saved to disk. It loads the lot and picks the sender by UF, then
        /// saves the raw reply as a -rec.xml file beside the lot. It then parses that reply twice:
        /// once as the transmission receipt (status, motive, receipt number) and once as the
        /// authorization protocol. All results return through the ref parameters, and the method
        /// returns false when either parse finds a problem.
        /// </summary>
        internal bool EnviarLoteNfeDoArquivo(string nomeArquivoLote, X509Certificate2 certificado, UfHomologada uf, TipoAmbiente tipoAmbiente, 
            ref int statusTransmissao, ref string motivoTransmissao, ref string numeroReciboTransmissao,
                                                          ref int statusProcessamento,
                                                          ref string motivoProcessamentoAutorizacao,
                                                          ref int ambienteProcessamentoAutorizacao,
                                                          ref string chaveProcessamento,
                                                          ref string numeroProtocoloProcessamento,
                                                          ref string digestValue,
                                                          ref DateTime dataProcessamento,
                                                          ref string versaoAplicacaoProcessamento,
                                                          ref string xmlNfeAssinada, ref string xmlReciboTransmissao, ref string xmlProtocoloProcessamento)
        {
            XmlNode xmlLote;
            try
            {
                // The whole lot document is sent as is; nothing here rebuilds or re-signs it.
                var lote = new XmlDocument();
                using (var arquivo = File.OpenRead(nomeArquivoLote)) // pela mesma API (File) com que CriarLoteNfe o gravou
                    lote.Load(arquivo);
                xmlLote = lote;

                // Only the first NFe element is used. Its InnerXml holds the element's children
                // without the NFe tag itself, which matches GravarArquivoProcNfe because that
                // method wraps the text in a new NFe element. A lot with no NFe element makes the
                // index access throw, which the catch turns into a false return.
                var nfe = lote.GetElementsByTagName("NFe");
                xmlNfeAssinada = nfe[0].InnerXml;
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível carregar o lote para envio (" + nomeArquivoLote + "):" + ex.Message, null);
                return false;
            }
            XmlNode retornoTransmissao = new XmlDocument();
            // AM and PR use their own proxies and every other UF uses the generic one. When a
            // sender returns false it has already added its error.
            switch (uf)
            {
                case UfHomologada.AM:
                    if (!EnviarLoteNfeAM(xmlLote, certificado, uf, tipoAmbiente, ref retornoTransmissao))
                        return false;
                    break;
                case UfHomologada.PR:
                    if (!EnviarLoteNfePR(xmlLote, certificado, uf, tipoAmbiente, ref retornoTransmissao))
                        return false;
                    break;

                default:
                    if (!EnviarLoteNfe(xmlLote, certificado, uf, tipoAmbiente, ref retornoTransmissao))
                        return false;
                    break;
            }

            // The receipt text is set here and again inside ProcessarReciboTransmissao, both times
            // from the same reply.
            xmlReciboTransmissao = retornoTransmissao.InnerXml;
            var fiLote = new FileInfo(nomeArquivoLote);
            // For example, notas/123-LOTE.xml becomes notas/123-rec.xml, because the pattern is
            // anchored to the end and ignores case.
            string caminhoReciboTransmissao = System.Text.RegularExpressions.Regex.Replace(nomeArquivoLote, "-lote\\.xml$", "-rec.xml", System.Text.RegularExpressions.RegexOptions.IgnoreCase); // só o sufixo: a pasta mantém as maiúsculas
            // Lot names must end in -lote.xml in any letter case; otherwise the pattern does not
            // match and the receipt path equals the lot path. The reply is saved before any
            // parsing, so it stays on disk even when ProcessarReciboTransmissao fails. Write
            // errors are not caught here and propagate to the caller.
            File.WriteAllText(caminhoReciboTransmissao, retornoTransmissao.InnerXml, Encoding.UTF8);

            // The receipt's date, environment and application version are read into these locals
            // and are not passed back to the caller.
            DateTime dataTransmissao = new DateTime();
            int ambienteTransmissao = 0;
            string versaoAplicacaoTransmissao = "";
            if (!ProcessarReciboTransmissao(retornoTransmissao, ref statusTransmissao, ref motivoTransmissao,
                                                               ref dataTransmissao, ref numeroReciboTransmissao,
                                                               ref ambienteTransmissao, ref versaoAplicacaoTransmissao,
                                                               ref xmlReciboTransmissao))
                return false;
            // The same reply is parsed again for the authorization protocol. This overload returns
            // the protocol's fields and its inner XML, but not the protNFe node itself.
            if (!ProcessarRetornoAutorizacaoNfe(retornoTransmissao, ref statusProcessamento,
                                                                   ref motivoProcessamentoAutorizacao,
                                                                   ref ambienteProcessamentoAutorizacao,
                                                                   ref versaoAplicacaoProcessamento,
                                                                   ref chaveProcessamento,
                                                                   ref dataProcessamento,
                                                                   ref digestValue,
                                                                   ref numeroProtocoloProcessamento, ref xmlProtocoloProcessamento))
                return false;
            return true;
        }

        /// <summary>
        /// Grava o arquivo procNfe (que junta o Xml da nfe com o protocolo) em um determinado local
        /// </summary>
        /// <param name="xmlNfe"></param>
        /// <param name="xmlProtocolo"></param>
        /// <param name="nomeArquivoDestino"></param>
        /// <returns></returns>
        internal bool GravarArquivoProcNfe(string xmlNfe, string xmlProtocolo, string nomeArquivoDestino)
        {
            // The protocol is checked before the NFe text, so when both are empty only the
            // protocol error is reported.
            if (string.IsNullOrEmpty(xmlProtocolo))
            {
                AdicionarErro("Não foi possivel gravar o arquivo procNfe: Protocolo de autorização inexistente.", null);
                return false;
            }
            if (string.IsNullOrEmpty(xmlNfe))
            {
                AdicionarErro("Não foi possivel gravar o arquivo procNfe: Xml da NFe vazio.", null);
                return false;
            }
            XmlDocument doc = new XmlDocument();
            // Builds nfeProc with versao 3.10 containing an NFe element and a protNFe element with
            // versao 3.10. Each of the three elements carries the NFe namespace as an explicit
            // xmlns attribute.
            XmlNode docNode = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            doc.AppendChild(docNode);
            XmlNode principal = doc.CreateElement("nfeProc");
            Funcoes.AdicionarAtributo(principal, "xmlns", "http://www.portalfiscal.inf.br/nfe");
            Funcoes.AdicionarAtributo(principal, "versao", "3.10");
            doc.AppendChild(principal);
            XmlNode no = doc.CreateElement("NFe");
            Funcoes.AdicionarAtributo(no, "xmlns", "http://www.portalfiscal.inf.br/nfe");
            // xmlNfe must be the NFe element's inner content, not the whole element; otherwise the
            // output nests NFe inside NFe. EnviarLoteNfeDoArquivo produces it in this form.
            // Malformed text makes InnerXml throw, and that exception is not caught here.
            no.InnerXml = xmlNfe;
            // ImportNode with deep set to true copies the node and its subtree into the same
            // document, and that copy is what gets appended under nfeProc.
            principal.AppendChild(principal.OwnerDocument.ImportNode(no, true));
            XmlNode protocolo = doc.CreateElement("protNFe");
            Funcoes.AdicionarAtributo(protocolo, "xmlns", "http://www.portalfiscal.inf.br/nfe");
            Funcoes.AdicionarAtributo(protocolo, "versao", "3.10");
            // Likewise xmlProtocolo must be protNFe's inner content, as LerRetornoAutorizacaoNfe
            // returns it through its xmlProtocoloAutorizacao parameter.
            protocolo.InnerXml = xmlProtocolo;
            principal.AppendChild(principal.OwnerDocument.ImportNode(protocolo, true));
            // Encoding.UTF8 writes a byte order mark before the text, and an existing file at the
            // destination is replaced. I/O errors propagate to the caller.
            File.WriteAllText(nomeArquivoDestino, doc.InnerXml, Encoding.UTF8);
            return true;
        }

        /// <summary>
        /// Appends an event's infEvento to an existing nfeProc document and returns the combined
        /// XML as a string; nothing is written to disk. Any failure, including input without the
        /// expected elements, ends in the catch with a false return, and xmlProcCancelamento is
        /// left untouched.
        /// </summary>
        internal bool GerarXmlProcCancelamento(string xmlNfe, string xmlReciboCancelamento, ref string xmlProcCancelamento)
        {
            try
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlNfe);
                // Only the first nfeProc element is used. Input without one leaves nfe null, so
                // the AppendChild below throws into the catch.
                XmlNode nfe = xmlDoc.GetElementsByTagName("nfeProc")[0];

                var rec = new XmlDocument();
                rec.LoadXml(xmlReciboCancelamento);
                // Only the first infEvento of the receipt is used. A receipt without one leaves
                // evento null and fails at the InnerXml read.
                XmlNode evento = rec.GetElementsByTagName("infEvento")[0];

                // A new infEvento in the NFe namespace receives only the receipt element's inner
                // XML, so attributes on the receipt's own infEvento tag are not carried over.
                XmlNode no = xmlDoc.CreateElement("infEvento");
                Funcoes.AdicionarAtributo(no, "xmlns", "http://www.portalfiscal.inf.br/nfe");
                no.InnerXml = evento.InnerXml;
                nfe.AppendChild(nfe.OwnerDocument.ImportNode(no, true));
                xmlProcCancelamento = xmlDoc.InnerXml;
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possivel gerar o arquivo Proc de cancelamento. " + ex.Message, null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Obtém o Status do Processamento de Evento da Nfe
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        internal bool ObterStatusProcessamentoEvento(ref int status)
        {
            // ReciboProcessamentoEvento is null until an event send has been fully parsed by
            // ProcessarRetornoTransmissaoEvento.
            if (ReciboProcessamentoEvento == null)
            {
                AdicionarErro("Impossível obter o status de processamento de evento. recibo de processamento não carregado.", null);
                return false;
            }
            status = ReciboProcessamentoEvento.Status;
            return true;
        }

        /// <summary>
        /// Obtém o Status do Serviço da última consulta
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        internal bool ObterStatusServico(ref int status)
        {
            // StatusServico stays null until ConsultarStatusServico completes with every reply tag
            // found.
            if (StatusServico == null)
            {
                AdicionarErro("Impossível obter o status do serviço. Verifique se o método de consulta de status foi chamado antes de executar este método.", null);
                return false;
            }
            status = StatusServico.Status;
            return true;
        }

        /// <summary>
        /// Obtém a mensagem do Status do Serviço da última consulta
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        internal bool ObterMotivoStatusServico(ref string status)
        {
            if (StatusServico == null)
            {
                AdicionarErro("Impossível obter a mensagem de detalhe do status do serviço. Verifique se o método de consulta de status foi chamado antes de executar este método.", null);
                return false;
            }
            // The ref parameter named status receives the motive text, not the numeric status.
            status = StatusServico.Motivo;
            return true;
        }

        #endregion

        #region Envio de Lote de Nfe

        /// <summary>
        /// Generic lot sender for every UF without its own proxy. The first try covers setup,
        /// including a throw from ObterCodigoUf for an unmapped UF and any failure of the URL
        /// lookup. The second try covers the call itself. Each has its own error message, so the
        /// caller can tell configuration failures from transport failures.
        /// </summary>
        private bool EnviarLoteNfe(XmlNode xmlLote, X509Certificate2 certificado, UfHomologada uf, TipoAmbiente tipoAmbiente, ref XmlNode retornoTransmissao)
        {
            // This reapplies the process-wide protocol setting right before the call, so a change
            // made elsewhere after construction does not apply to this submission.
            ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls |
                                                   System.Net.SecurityProtocolType.Tls11 |
                                                   System.Net.SecurityProtocolType.Tls12;

            SefazAutorizacaoLote.nfeCabecMsg cabec;
            SefazAutorizacaoLote.NfeAutorizacao servico;
            try
            {
                cabec = new SefazAutorizacaoLote.nfeCabecMsg();
                servico = new SefazAutorizacaoLote.NfeAutorizacao();
                // cUF and versaoDados go into the header object attached to the proxy. The version
                // 3.10 matches the versao attribute on the XML this class builds.
                cabec.cUF = ObterCodigoUf(uf);
                cabec.versaoDados = "3.10";
                servico.ClientCertificates.Add(certificado);
                // The service URL depends on both environment and UF, so a wrong TipoAmbiente
                // sends the lot to the other environment's endpoint.
                servico.Url = UtilUrls.ApontarServidorSefaz(UtilUrls.ObterUrlRecepcaoLote(tipoAmbiente, uf));
                servico.nfeCabecMsgValue = cabec;
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível inicializar o serviço de transmissão: " + ex.Message, null);
                return false;
            }

            try
            {
                // On success retornoTransmissao becomes the reply node. On exception it keeps the
                // placeholder the caller passed in, and the method returns false.
                retornoTransmissao = servico.nfeAutorizacaoLote(xmlLote);
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível transmitir o arquivo de lote: " + ex.Message, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// AM sender. Unlike EnviarLoteNfe it does not reapply SecurityProtocol, so it relies on
        /// the setting made in the constructor. Only in production does it take the URL from
        /// ObterUrlRecepcaoLote; every other environment goes to a fixed AM endpoint written
        /// directly in the Url assignment.
        /// </summary>
        private bool EnviarLoteNfeAM(XmlNode xmlLote, X509Certificate2 certificado, UfHomologada uf, TipoAmbiente tipoAmbiente, ref XmlNode retornoTransmissao)
        {
            SefazAutorizacaoLoteAM.nfeCabecMsg cabec;
            SefazAutorizacaoLoteAM.NfeAutorizacao servico;
            try
            {
                cabec = new SefazAutorizacaoLoteAM.nfeCabecMsg();
                servico = new SefazAutorizacaoLoteAM.NfeAutorizacao();
                cabec.cUF = ObterCodigoUf(uf);
                cabec.versaoDados = "3.10";
                servico.ClientCertificates.Add(certificado);
                //HOMOLOGAÇÂO
                servico.Url = UtilUrls.ApontarServidorSefaz(tipoAmbiente == TipoAmbiente.Producao ? UtilUrls.ObterUrlRecepcaoLote(tipoAmbiente, uf) : "https://homnfce.sefaz.am.gov.br/nfce-services-nac/services/NfeAutorizacao");
                servico.nfeCabecMsgValue = cabec;
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível inicializar o serviço de transmissão: " + ex.Message, null);
                return false;
            }

            try
            {
                retornoTransmissao = servico.nfeAutorizacaoLote(xmlLote);
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível transmitir o arquivo de lote: " + ex.Message, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// PR sender, which uses the NfeAutorizacao3 proxy. Like the AM sender it does not reapply
        /// SecurityProtocol. Setup and transport failures are still reported separately.
        /// </summary>
        private bool EnviarLoteNfePR(XmlNode xmlLote, X509Certificate2 certificado, UfHomologada uf, TipoAmbiente tipoAmbiente, ref XmlNode retornoTransmissao)
        {
            SefazAutorizacaoLotePR.nfeCabecMsg cabec;
            SefazAutorizacaoLotePR.NfeAutorizacao3 servico;
            try
            {
                cabec = new SefazAutorizacaoLotePR.nfeCabecMsg();
                servico = new SefazAutorizacaoLotePR.NfeAutorizacao3();
                cabec.cUF = ObterCodigoUf(uf);
                cabec.versaoDados = "3.10";
                servico.ClientCertificates.Add(certificado);
                servico.Url = UtilUrls.ApontarServidorSefaz(UtilUrls.ObterUrlRecepcaoLote(tipoAmbiente, uf));
                servico.nfeCabecMsgValue = cabec;
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível inicializar o serviço de transmissão: " + ex.Message, null);
                return false;
            }

            try
            {
                retornoTransmissao = servico.nfeAutorizacaoLote(xmlLote);
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível transmitir o arquivo de lote: " + ex.Message, null);
                return false;
            }

            return true;
        }

        #endregion

        #region Envio de Lote de Eventos

        /// <summary>
        /// Sends an event lot saved on disk, for example the cancellation lot named in the existing
        /// comment below. It parses the retEvento reply into ReciboProcessamentoEvento and copies
        /// each field out through the ref parameters. It returns false if loading, sending or
        /// parsing fails.
        /// </summary>
        internal bool EnviarLoteEventoDoArquivo(string nomeArquivoLote, X509Certificate2 certificado, UfHomologada uf, TipoAmbiente tipoAmbiente, 
            ref string chaveNfe, ref int status, ref string motivo, ref string numeroProtocolo,
                                                             ref int ambiente, ref string codigoEvento,
                                                             ref DateTime dataRecebimento, ref string nomeEvento,
                                                             ref int numeroSequencialEvento,
                                                             ref string versaoAplicacaoServidor,
                                                             ref string xmlRecibo)
        {
            XmlNode xmlLote;
            try
            {
                var lote = new XmlDocument();
                using (var arquivo = File.OpenRead(nomeArquivoLote)) // pela mesma API (File) com que CriarXmlLoteCancelamento o gravou
                    lote.Load(arquivo);
                xmlLote = lote;
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível carregar o lote para envio (" + nomeArquivoLote + "):" + ex.Message, null);
                return false;
            }
            XmlNode retornoTransmissao = new XmlDocument();
            // TrasmitirLoteEvento sends with header version 1.00, unlike the 3.10 used for lots,
            // queries and number disabling.
            if (!TrasmitirLoteEvento(xmlLote, certificado, uf, tipoAmbiente, ref retornoTransmissao)) return false;

            // On success every output comes from the receipt just stored in
            // ReciboProcessamentoEvento. On failure the ref parameters keep their incoming values.
            if (ProcessarRetornoTransmissaoEvento(retornoTransmissao))
            {
                chaveNfe = ReciboProcessamentoEvento.ChaveNfe;
                status = ReciboProcessamentoEvento.Status;
                motivo = ReciboProcessamentoEvento.Motivo;
                numeroProtocolo = ReciboProcessamentoEvento.NumeroProtocolo;
                // The TipoAmbiente value is cast back to int; ProcessarRetornoTransmissaoEvento
                // built it by casting the integer tpAmb read from the reply.
                ambiente = (int) ReciboProcessamentoEvento.Ambiente;
                codigoEvento = ReciboProcessamentoEvento.CodigoEvento;
                nomeEvento = ReciboProcessamentoEvento.NomeEvento;
                numeroSequencialEvento = ReciboProcessamentoEvento.NumeroSequencial;
                versaoAplicacaoServidor = ReciboProcessamentoEvento.VersaoAplicacaoServidor;
                // xmlRecibo gets the retEvento node's inner XML, without the retEvento tag itself.
                xmlRecibo = ReciboProcessamentoEvento.XmlReciboProcessamento.InnerXml;
                dataRecebimento = ReciboProcessamentoEvento.DataRecebimento;
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Sends a number-disabling request saved on disk and returns the parsed infInut fields
        /// through the ref parameters. Unlike the two lot readers, it loads the file with
        /// XmlDocument.Load by path instead of through File.OpenRead.
        /// </summary>
        internal bool EnviarSolicitacaoInutilizacaoNumeroDoArquivo(string nomeArquivo, X509Certificate2 certificado, UfHomologada uf, TipoAmbiente tipoAmbiente, 
            ref int ambienteProcessamento, ref string versaoAplicacaoProcessamento,
                                                   ref int statusProcessamento, ref string motivoProcessamento,
                                                   ref string cUfProcessamento, ref int anoProcessamento,
                                                   ref string cnpjProcessamento, ref int modeloProcessamento,
                                                   ref int numeroInicialProcessamento, ref int numeroFinalProcessamento,
                                                   ref DateTime dataProcessamento,
                                                   ref string numeroProtocoloProcessamento,
                                                   ref string assinaturaProcessamento, ref string xmlReciboProcessamento)
        {
            XmlNode xmlSolicitacao;
            try
            {
                var solicitacao = new XmlDocument();
                solicitacao.Load(nomeArquivo);
                xmlSolicitacao = solicitacao;
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível carregar a solicitação de inutilização (" + nomeArquivo + "):" + ex.Message, null);
                return false;
            }
            XmlNode retornoTransmissao = new XmlDocument();
            if (!TrasmitirSolicitacaoInutilizacaoNumero(xmlSolicitacao, certificado, uf,
                                                                           tipoAmbiente, ref retornoTransmissao))
                return false;
            // The processing result is returned as is. xmlReciboProcessamento is filled in even
            // when that result is false.
            bool ok = ProcessarRetornoSolicitacaoInutilizacaoNumero(retornoTransmissao,
                                                                                           ref ambienteProcessamento,
                                                                                           ref versaoAplicacaoProcessamento, ref statusProcessamento, ref motivoProcessamento, ref cUfProcessamento, ref anoProcessamento, ref cnpjProcessamento, ref modeloProcessamento,
                                                                                           ref numeroInicialProcessamento, ref numeroFinalProcessamento, ref dataProcessamento,
                                                                                           ref numeroProtocoloProcessamento, ref assinaturaProcessamento, ref xmlReciboProcessamento);

            return ok;
        }

        /// <summary>
        /// Event-lot sender shared by all UFs, with no per-state proxy. The header data version is
        /// 1.00, and the URL comes from ObterUrlRecepcaoEvento.
        /// </summary>
        private bool TrasmitirLoteEvento(XmlNode xmlLote, X509Certificate2 certificado, UfHomologada uf, TipoAmbiente tipoAmbiente, ref XmlNode retornoTransmissao)
        {
            SefazRecepcaoEvento.nfeCabecMsg cabec;
            SefazRecepcaoEvento.RecepcaoEvento servico;
            try
            {
                cabec = new SefazRecepcaoEvento.nfeCabecMsg();
                servico = new SefazRecepcaoEvento.RecepcaoEvento();
                cabec.cUF = ObterCodigoUf(uf);
                cabec.versaoDados = "1.00";
                servico.ClientCertificates.Add(certificado);
                servico.Url = UtilUrls.ApontarServidorSefaz(UtilUrls.ObterUrlRecepcaoEvento(tipoAmbiente, uf));
                servico.nfeCabecMsgValue = cabec;
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível inicializar o serviço de transmissão: " + ex.Message, null);
                return false;
            }

            try
            {
                retornoTransmissao = servico.nfeRecepcaoEvento(xmlLote);
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível transmitir o arquivo de evento: " + ex.Message, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Number-disabling sender shared by all UFs, using the NfeInutilizacao2 proxy with header
        /// version 3.10. The parameter named xmlLote carries the disabling request, not a lot.
        /// </summary>
        private bool TrasmitirSolicitacaoInutilizacaoNumero(XmlNode xmlLote, X509Certificate2 certificado, UfHomologada uf, TipoAmbiente tipoAmbiente, ref XmlNode retornoTransmissao)
        {
            SefazInutilizacao.nfeCabecMsg cabec;
            SefazInutilizacao.NfeInutilizacao2 servico;
            try
            {
                cabec = new SefazInutilizacao.nfeCabecMsg();
                servico = new SefazInutilizacao.NfeInutilizacao2();
                cabec.cUF = ObterCodigoUf(uf);
                cabec.versaoDados = "3.10";
                servico.ClientCertificates.Add(certificado);
                servico.Url = UtilUrls.ApontarServidorSefaz(UtilUrls.ObterUrlInutilizacao(tipoAmbiente, uf));
                servico.nfeCabecMsgValue = cabec;
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível inicializar o serviço de transmissão: " + ex.Message, null);
                return false;
            }

            try
            {
                retornoTransmissao = servico.nfeInutilizacaoNF2(xmlLote);
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível transmitir o arquivo de solicitação de inutilização de número: " + ex.Message, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Status-service sender shared by all UFs. The proxy is created before the header here,
        /// and the call uses the same header fields as the other senders.
        /// </summary>
        private bool TransmitirConsultaStatusServico(XmlNode xmlLote, X509Certificate2 certificado, UfHomologada uf, TipoAmbiente tipoAmbiente, ref XmlNode retornoTransmissao)
        {
            SefazStatusServico.nfeCabecMsg cabec;
            SefazStatusServico.NfeStatusServico2 servico;
            try
            {
                servico = new SefazStatusServico.NfeStatusServico2();
                cabec = new SefazStatusServico.nfeCabecMsg();
                cabec.cUF = ObterCodigoUf(uf);
                cabec.versaoDados = "3.10";
                servico.ClientCertificates.Add(certificado);
                servico.Url = UtilUrls.ApontarServidorSefaz(UtilUrls.ObterUrlConsultaStatusServico(tipoAmbiente, uf));
                servico.nfeCabecMsgValue = cabec;
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível inicializar o serviço de consulta de status: " + ex.Message, null);
                return false;
            }

            try
            {
                retornoTransmissao = servico.nfeStatusServicoNF2(xmlLote);
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível transmitir o arquivo de consulta de status de serviço: " + ex.Message, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// NFe situation sender for every UF except PR. Its error messages use the same
        /// status-of-service wording as TransmitirConsultaStatusServico.
        /// </summary>
        private bool TransmitirConsultaStatusNfe(XmlNode xmlLote, X509Certificate2 certificado, UfHomologada uf, TipoAmbiente tipoAmbiente, ref XmlNode retornoTransmissao)
        {
            SefazConsultaStatusNfe.nfeCabecMsg cabec;
            SefazConsultaStatusNfe.NfeConsulta2 servico;
            try
            {
                servico = new SefazConsultaStatusNfe.NfeConsulta2();
                cabec = new SefazConsultaStatusNfe.nfeCabecMsg();
                cabec.cUF = ObterCodigoUf(uf);
                cabec.versaoDados = "3.10";
                servico.ClientCertificates.Add(certificado);
                servico.Url = UtilUrls.ApontarServidorSefaz(UtilUrls.ObterUrlConsultaStatusNfe(tipoAmbiente, uf));
                servico.nfeCabecMsgValue = cabec;
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível inicializar o serviço de consulta de status: " + ex.Message, null);
                return false;
            }

            try
            {
                retornoTransmissao = servico.nfeConsultaNF2(xmlLote);
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível transmitir o arquivo de consulta de status de serviço: " + ex.Message, null);
                return false;
            }

            return true;
        }
        /// <summary>
        /// PR-only NFe situation sender. It uses NfeConsulta3 and calls nfeConsultaNF instead of
        /// nfeConsultaNF2, with the same URL lookup and header as TransmitirConsultaStatusNfe.
        /// </summary>
        private bool TransmitirConsultaStatusNfePR(XmlNode xmlLote, X509Certificate2 certificado, UfHomologada uf, TipoAmbiente tipoAmbiente, ref XmlNode retornoTransmissao)
        {
            SefazConsultaStatusNfePR.nfeCabecMsg cabec;
            SefazConsultaStatusNfePR.NfeConsulta3 servico;
            try
            {
                servico = new SefazConsultaStatusNfePR.NfeConsulta3();
                cabec = new SefazConsultaStatusNfePR.nfeCabecMsg();
                cabec.cUF = ObterCodigoUf(uf);
                cabec.versaoDados = "3.10";
                servico.ClientCertificates.Add(certificado);
                servico.Url = UtilUrls.ApontarServidorSefaz(UtilUrls.ObterUrlConsultaStatusNfe(tipoAmbiente, uf));
                servico.nfeCabecMsgValue = cabec;
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível inicializar o serviço de consulta de status: " + ex.Message, null);
                return false;
            }

            try
            {
                retornoTransmissao = servico.nfeConsultaNF(xmlLote);
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível transmitir o arquivo de consulta de status de serviço: " + ex.Message, null);
                return false;
            }

            return true;
        }

        #region Criação de Xml para Envio

        /// <summary>
        /// Builds the consStatServ request with tpAmb, cUF and xServ STATUS, and writes it to the
        /// given path. Only the file write is inside the try, so an unmapped UF throws out of
        /// ObterCodigoUf instead of returning false.
        /// </summary>
        private bool CriarXmlConsultaStatusServico(TipoAmbiente tipoAmbiente, UfHomologada servidorSefaz, string nomeArquivoDestino)
        {
            var doc = new XmlDocument();
            XmlNode docNode = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            doc.AppendChild(docNode);
            XmlNode no = doc.CreateElement("consStatServ");
            Funcoes.AdicionarAtributo(no, "xmlns", "http://www.portalfiscal.inf.br/nfe");
            Funcoes.AdicionarAtributo(no, "versao", "3.10");
            // tpAmb is the TipoAmbiente enum's underlying integer written as text, so the enum
            // values must match the codes the service expects.
            Funcoes.AdicionarTag(no, "tpAmb", ((int) tipoAmbiente).ToString());
            Funcoes.AdicionarTag(no, "cUF", ObterCodigoUf(servidorSefaz));
            Funcoes.AdicionarTag(no, "xServ", "STATUS");
            doc.AppendChild(no);
            try
            {
                File.WriteAllText(nomeArquivoDestino, doc.InnerXml, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível gravar o arquivo de consulta de status: " + ex.Message, null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the consSitNFe request with tpAmb, xServ CONSULTAR and chNFe, and writes it to
        /// the given path. There is no cUF in the body; the UF travels only in the header set by
        /// the sender.
        /// </summary>
        private bool CriarXmlConsultaNFe(TipoAmbiente tipoAmbiente, string chaveNfe, string nomeArquivoDestino)
        {
            var doc = new XmlDocument();
            XmlNode docNode = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            doc.AppendChild(docNode);
            XmlNode no = doc.CreateElement("consSitNFe");
            Funcoes.AdicionarAtributo(no, "xmlns", "http://www.portalfiscal.inf.br/nfe");
            Funcoes.AdicionarAtributo(no, "versao", "3.10");
            Funcoes.AdicionarTag(no, "tpAmb", ((int) tipoAmbiente).ToString());
            Funcoes.AdicionarTag(no, "xServ", "CONSULTAR");
            // The key is inserted as given; no length or format check happens before it is sent.
            Funcoes.AdicionarTag(no, "chNFe", chaveNfe);

            doc.AppendChild(no);
            try
            {
                File.WriteAllText(nomeArquivoDestino, doc.InnerXml, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                AdicionarErro("Não foi possível gravar o arquivo de consulta de NFe: " + ex.Message, null);
                return false;
            }
            return true;
        }

        #endregion

        #region Funções para obtenção de URL ou Código de Serviço

        /// <summary>
        /// Maps each of the twenty listed UFs to the two-digit code string used for cUF in headers
        /// and in the status request. For example, UfHomologada.PR returns "41", which the PR
        /// senders place in cabec.cUF. Any other enum value throws.
        /// </summary>
        internal static string ObterCodigoUf(UfHomologada servidor)
        {
            switch (servidor)
            {
                case UfHomologada.AM:
                    return "13";
                case UfHomologada.AC:
                    return "12";
                case UfHomologada.BA:
                    return "29";
                case UfHomologada.CE:
                    return "23";
                case UfHomologada.GO:
                    return "52";
                case UfHomologada.MG:
                    return "31";
                case UfHomologada.MA:
                    return "21";
                case UfHomologada.MS:
                    return "50";
                case UfHomologada.MT:
                    return "51";
                case UfHomologada.PE:
                    return "26";
                case UfHomologada.RJ:
                    return "33";
                case UfHomologada.PR:
                    return "41";
                case UfHomologada.RO:
                    return "11";
                case UfHomologada.RR:
                    return "14";
                case UfHomologada.RS:
                    return "43";
                case UfHomologada.SP:
                    return "35";
                case UfHomologada.PA:
                    return "15";
                case UfHomologada.DF:
                    return "53";
                case UfHomologada.PI:
                    return "22";
                case UfHomologada.PB:
                    return "25";
                default:
                    // The senders call this inside their setup try, so there the throw becomes an
                    // initialization error with a false return.
                    throw new Exception("Código da UF não definida (Método ObterCodigoUf): " + servidor);
            }
        }

        #endregion

        #region Métodos para processamento do retorno

        /// <summary>
        /// Reads six receipt tags from the lot reply: dhRecbto, cStat, xMotivo, nRec, tpAmb and
        /// verAplic. It keeps going after a missing tag so each miss adds its own error, and
        /// returns false if any tag is missing. erro and solucaoSugerida are reused across calls
        /// and hold the text from the latest failed read when it is reported.
        /// </summary>
        private bool ProcessarReciboTransmissao(XmlNode retornoTransmissao, ref int statusTransmissao, ref string motivoTransmissao,
                                                    ref DateTime dataTransmissao, ref string numeroReciboTransmissao,
                                                    ref int ambienteTransmissao, ref string versaoAplicacaoServidorTransmissao,
                                                    ref string xmlReciboTransmissao)
        {
            String erro = "";
            String solucaoSugerida = "";
            bool ok = true;
            // The receipt text is assigned before any check, so the caller gets it even when tags
            // are missing.
            xmlReciboTransmissao = retornoTransmissao.InnerXml;

            bool existe = FuncoesXml.ObterValorTag(retornoTransmissao, "dhRecbto", ref dataTransmissao, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            existe = FuncoesXml.ObterValorTag(retornoTransmissao, "cStat", ref statusTransmissao, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            existe = FuncoesXml.ObterValorTag(retornoTransmissao, "xMotivo", ref motivoTransmissao, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            existe = FuncoesXml.ObterValorTag(retornoTransmissao, "nRec", ref numeroReciboTransmissao, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            existe = FuncoesXml.ObterValorTag(retornoTransmissao, "tpAmb", ref ambienteTransmissao, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            existe = FuncoesXml.ObterValorTag(retornoTransmissao, "verAplic", ref versaoAplicacaoServidorTransmissao, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            if (!ok)
                return false;
            return true;
        }

        /// <summary>
        /// Parses an event reply. It first locates the retEvento node, then reads eleven tags from
        /// it into locals. Only if all eleven are found does it build a VoReciboProcessamentoEvento
        /// and store it in ReciboProcessamentoEvento.
        /// </summary>
        private bool ProcessarRetornoTransmissaoEvento(XmlNode retornoTrasmissao)
        {
            var xml = new XmlDocument();
            XmlNode node = xml.CreateXmlDeclaration("1.0", "UTF-8", null);
            xml.AppendChild(node);
            String erro = "";
            String solucaoSugerida = "";
            // nosPai starts as a new document only to give ObterNo a non-null ref argument.
            // ObterNo replaces it with the retEvento node, and every later read is made against
            // that node.
            XmlNode nosPai = xml;
            bool existe = FuncoesXml.ObterNo(retornoTrasmissao, "retEvento", ref nosPai, ref erro, ref solucaoSugerida);
            // Without a retEvento node the method stops at once, so no per-tag errors are added.
            if (!existe)
            {
                AdicionarErro(erro, solucaoSugerida);
                return false;
            }
            bool ok = true;
            DateTime dataRegistroEvento = new DateTime();
            existe = FuncoesXml.ObterValorTag(nosPai, "dhRegEvento", ref dataRegistroEvento, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            int status = 0;
            existe = FuncoesXml.ObterValorTag(nosPai, "cStat", ref status, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            string motivo = "";
            existe = FuncoesXml.ObterValorTag(nosPai, "xMotivo", ref motivo, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            string tipoEvento = "";
            existe = FuncoesXml.ObterValorTag(nosPai, "tpEvento", ref tipoEvento, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            string nomeEvento = "";
            existe = FuncoesXml.ObterValorTag(nosPai, "xEvento", ref nomeEvento, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            string chaveNfe = "";
            existe = FuncoesXml.ObterValorTag(nosPai, "chNFe", ref chaveNfe, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            string numeroProtocolo = "";
            existe = FuncoesXml.ObterValorTag(nosPai, "nProt", ref numeroProtocolo, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            int tpAmb = 0;
            existe = FuncoesXml.ObterValorTag(nosPai, "tpAmb", ref tpAmb, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            string versaoAplicacao = "";
            existe = FuncoesXml.ObterValorTag(nosPai, "verAplic", ref versaoAplicacao, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            int seqEvento = 0;
            existe = FuncoesXml.ObterValorTag(nosPai, "nSeqEvento", ref seqEvento, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            string cOrgao = "";
            existe = FuncoesXml.ObterValorTag(nosPai, "cOrgao", ref cOrgao, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            // Every tag is required. For example, a reply missing only nProt adds one error and
            // returns false, and ReciboProcessamentoEvento keeps its earlier value.
            if (!ok) return false;
            var reciboEvento = new VoReciboProcessamentoEvento();
            // tpAmb is cast straight to TipoAmbiente with no range check;
            // EnviarLoteEventoDoArquivo casts it back to int.
            reciboEvento.Ambiente = (TipoAmbiente) tpAmb;
            reciboEvento.ChaveNfe = chaveNfe;
            reciboEvento.CodigoEvento = tipoEvento;
            reciboEvento.DataRecebimento = dataRegistroEvento;
            reciboEvento.Motivo = motivo;
            reciboEvento.NomeEvento = nomeEvento;
            reciboEvento.NumeroProtocolo = numeroProtocolo;
            reciboEvento.NumeroSequencial = seqEvento;
            reciboEvento.Status = status;
            reciboEvento.VersaoAplicacaoServidor = versaoAplicacao;
            reciboEvento.OrgaoAutorizador = cOrgao;
            // Stores the retEvento node itself; its InnerXml is what EnviarLoteEventoDoArquivo
            // returns as xmlRecibo.
            reciboEvento.XmlReciboProcessamento = nosPai;

            ReciboProcessamentoEvento = reciboEvento;
            return true;
        }

        /// <summary>
        /// Parses a number-disabling reply. After locating infInut it reads thirteen tags, from
        /// tpAmb to Signature, straight into the caller's ref parameters. Found values are written
        /// even when a later tag is missing. Each missing tag adds its own error, and the result is
        /// false if any is missing.
        /// </summary>
        private bool ProcessarRetornoSolicitacaoInutilizacaoNumero(XmlNode retornoTrasmissao, ref int ambiente, ref string versaoAplicacao, ref int status, ref string motivo, ref string cUf, ref int ano, ref string cnpj, ref int modelo, ref int numeroInicial, ref int numeroFinal, ref DateTime dataProcessamento, ref string numeroProtocolo, ref string assinatura, ref string xmlRecibo)
        {
            var xml = new XmlDocument();
            XmlNode node = xml.CreateXmlDeclaration("1.0", "UTF-8", null);
            xml.AppendChild(node);
            String erro = "";
            String solucaoSugerida = "";
            XmlNode nosPai = xml;
            // As in the event parser, ObterNo swaps the placeholder document for the infInut node;
            // a missing node stops processing with a single error.
            bool existe = FuncoesXml.ObterNo(retornoTrasmissao, "infInut", ref nosPai, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                AdicionarErro(erro, solucaoSugerida);
                return false;
            }
            bool ok = true;
            existe = FuncoesXml.ObterValorTag(nosPai, "tpAmb", ref ambiente, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            existe = FuncoesXml.ObterValorTag(nosPai, "verAplic", ref versaoAplicacao, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            existe = FuncoesXml.ObterValorTag(nosPai, "cStat", ref status, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }

            existe = FuncoesXml.ObterValorTag(nosPai, "xMotivo", ref motivo, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            existe = FuncoesXml.ObterValorTag(nosPai, "cUF", ref cUf, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            existe = FuncoesXml.ObterValorTag(nosPai, "ano", ref ano, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            existe = FuncoesXml.ObterValorTag(nosPai, "CNPJ", ref cnpj, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            existe = FuncoesXml.ObterValorTag(nosPai, "mod", ref modelo, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            existe = FuncoesXml.ObterValorTag(nosPai, "nNFIni", ref numeroInicial, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            existe = FuncoesXml.ObterValorTag(nosPai, "nNFFin", ref numeroFinal, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            existe = FuncoesXml.ObterValorTag(nosPai, "dhRecbto", ref dataProcessamento, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            existe = FuncoesXml.ObterValorTag(nosPai, "nProt", ref numeroProtocolo, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            // Signature is read through the same string tag reader as the other fields, into the
            // assinatura parameter.
            existe = FuncoesXml.ObterValorTag(nosPai, "Signature", ref assinatura, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            // The infInut inner XML is assigned before the ok check, so the caller receives it
            // even when tags are missing.
            xmlRecibo = nosPai.InnerXml;
            if (!ok) return false;
            return true;
        }

        /// <summary>
        /// Authorization parser used by EnviarLoteNfeDoArquivo. It looks for protNFe in the reply
        /// and reads the protocol fields from that node's inner XML. If ObterNo succeeds but leaves
        /// the node null, it reads them from the whole reply instead. It does not return the
        /// protNFe node to the caller.
        /// </summary>
        private bool ProcessarRetornoAutorizacaoNfe(XmlNode retornoTrasmissao, ref int statusProcessamento, ref string motivoProcessamento, ref int ambienteProcessamento,
                                                    ref string versaoAplicacaoProcessamento, ref string chaveNfe, ref DateTime dataProcessamento,
                                                    ref string digestValue, ref string numeroProtocoloAutorizacao, ref string xmlProtocoloAutorizacao)
        {
            var erro = "";
            var solucaoSugerida = "";
            var xml = new XmlDocument();
            // The infProt element is only a non-null starting value for the ref argument. ObterNo
            // replaces it with the protNFe node or with null.
            XmlNode xmlNode = xml.CreateNode("element", "infProt", "");
            if (!FuncoesXml.ObterNo(retornoTrasmissao, "protNFe", ref xmlNode, ref erro, ref solucaoSugerida))
            {
                AdicionarErro(erro, solucaoSugerida);
                return false;
            }
            bool ok;
            // A null node after a successful search means the fields are taken from the whole
            // reply's inner XML; LerRetornoAutorizacaoNfe parses the same tags either way.
            if (xmlNode == null)
            {
                ok = LerRetornoAutorizacaoNfe(retornoTrasmissao.InnerXml, ref statusProcessamento,
                                                                      ref motivoProcessamento,
                                                                      ref ambienteProcessamento,
                                                                      ref versaoAplicacaoProcessamento,
                                                                      ref chaveNfe, ref dataProcessamento,
                                                                      ref digestValue,
                                                                      ref numeroProtocoloAutorizacao,
                                                                      ref xmlProtocoloAutorizacao);
            }
            else
            {
                ok = LerRetornoAutorizacaoNfe(xmlNode.InnerXml, ref statusProcessamento,
                                                                      ref motivoProcessamento,
                                                                      ref ambienteProcessamento,
                                                                      ref versaoAplicacaoProcessamento,
                                                                      ref chaveNfe, ref dataProcessamento,
                                                                      ref digestValue,
                                                                      ref numeroProtocoloAutorizacao,
                                                                      ref xmlProtocoloAutorizacao);
            }
            if (!ok)
                return false;
            return true;
        }

        /// <summary>
        /// Authorization parser used by ConsultarStatusNfe. It rejects a null reply and prefixes
        /// its error messages with the authorization context. It hands the protNFe node back
        /// through xmlProtocolo and falls back to the whole reply when that node is null.
        /// </summary>
        private bool ProcessarRetornoAutorizacaoNfe(XmlNode retornoTrasmissao, ref XmlNode xmlProtocolo,
                                                    ref int status, ref string motivo, ref int ambiente, ref string versaoAplicacao,
                                                    ref string chaveNfe, ref DateTime dataRecebimento, ref string digestValue,
                                                    ref string numeroProtocolo, ref string xmlProtocoloAutorizacao)
        {
            var erro = "";
            var solucaoSugerida = "";
            if (retornoTrasmissao == null)
            {
                AdicionarErro("Erro no processamento do retorno do Xml de Autorização: Retorno nulo", null);
                return false;
            }
            if (!FuncoesXml.ObterNo(retornoTrasmissao, "protNFe", ref xmlProtocolo, ref erro, ref solucaoSugerida))
            {
                AdicionarErro("Erro no processamento do retorno do Xml de Autorização: " + erro, solucaoSugerida);
                return false;
            }
            if (xmlProtocolo == null)
            {
                return LerRetornoAutorizacaoNfe(retornoTrasmissao.InnerXml, ref status, ref motivo, ref ambiente, ref versaoAplicacao,
                                                    ref chaveNfe, ref dataRecebimento, ref digestValue,
                                                    ref numeroProtocolo, ref xmlProtocoloAutorizacao);
            }
            return LerRetornoAutorizacaoNfe(xmlProtocolo.InnerXml, ref status, ref motivo, ref ambiente, ref versaoAplicacao,
                                                ref chaveNfe, ref dataRecebimento, ref digestValue,
                                                    ref numeroProtocolo, ref xmlProtocoloAutorizacao);
        }

        /// <summary>
        /// Reads the protocol fields out of an XML fragment. The reads run in a fixed order and
        /// their results are not checked, so any tag missing from the fragment leaves that ref
        /// argument at the value the caller passed in. The method returns false only when the
        /// fragment cannot be parsed.
        /// </summary>
        private bool LerRetornoAutorizacaoNfe(string conteudoXml, ref int status, ref string motivo, ref int ambiente, ref string versaoAplicacao,
                                                ref string chaveNfe, ref DateTime dataRecebimento, ref string digestValue,
                                                ref string numeroProtocolo, ref string xmlProtocoloAutorizacao)
        {
            String erro = "";
            String solucaoSugerida = "";
            try
            {
                var retornoProtocolo = new XmlDocument();
                // The wrapper lets a fragment with several top-level elements load as one
                // document. For example, "<cStat>1</cStat><xMotivo>x</xMotivo>" would fail alone
                // but loads once wrapped in a retorno root.
                retornoProtocolo.LoadXml("<retorno>" + conteudoXml + "</retorno>");
                XmlNode no = retornoProtocolo.GetElementsByTagName("retorno")[0];
                FuncoesXml.ObterValorTag(no, "cStat", ref status, 0, ref erro, ref solucaoSugerida);
                FuncoesXml.ObterValorTag(no, "xMotivo", ref motivo, 0, ref erro, ref solucaoSugerida);
                FuncoesXml.ObterValorTag(no, "tpAmb", ref ambiente, 0, ref erro, ref solucaoSugerida);
                FuncoesXml.ObterValorTag(no, "verAplic", ref versaoAplicacao, 0, ref erro, ref solucaoSugerida);
                FuncoesXml.ObterValorTag(no, "chNFe", ref chaveNfe, 0, ref erro, ref solucaoSugerida);
                FuncoesXml.ObterValorTag(no, "dhRecbto", ref dataRecebimento, 0, ref erro, ref solucaoSugerida);
                FuncoesXml.ObterValorTag(no, "digVal", ref digestValue, 0, ref erro, ref solucaoSugerida);
                FuncoesXml.ObterValorTag(no, "nProt", ref numeroProtocolo, 0, ref erro, ref solucaoSugerida);
                // The nProt value read just above is overwritten with the text found between the
                // literal nProt tags in the raw fragment.
                numeroProtocolo = Funcoes.StrExtract(conteudoXml, "<nProt>", "</nProt>", false);
                // The raw fragment goes back unchanged. It is the protocol text that
                // GravarArquivoProcNfe wraps in a new protNFe element.
                xmlProtocoloAutorizacao = conteudoXml;
            }
            catch (Exception ex)
            {
                erro = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses a status-service reply by reading tpAmb, verAplic, xMotivo, cStat and cUF. Each
        /// missing tag adds its own error, and StatusServico is replaced only if all five were
        /// found. tpAmb is kept as text, and verAplic is stored as VersaoLayout.
        /// </summary>
        private bool ProcessarRetornoConsultaStatusServico(XmlNode retornoConsulta)
        {
            bool existe;
            bool ok = true;
            String erro = "";
            String solucaoSugerida = "";
            string tipoAmbiente = "";
            existe = FuncoesXml.ObterValorTag(retornoConsulta, "tpAmb", ref tipoAmbiente, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            string versaoAplicacao = "";
            existe = FuncoesXml.ObterValorTag(retornoConsulta, "verAplic", ref versaoAplicacao, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            string motivo = "";
            existe = FuncoesXml.ObterValorTag(retornoConsulta, "xMotivo", ref motivo, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            int status = 0;
            existe = FuncoesXml.ObterValorTag(retornoConsulta, "cStat", ref status, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            String cUf = "";
            existe = FuncoesXml.ObterValorTag(retornoConsulta, "cUF", ref cUf, 0, ref erro, ref solucaoSugerida);
            if (!existe)
            {
                ok = false;
                AdicionarErro(erro, solucaoSugerida);
            }
            if (!ok) return false;
            VoRetornoConsultaStatusServico statusServico = new VoRetornoConsultaStatusServico();
            statusServico.CodigoUfEmitente = cUf;
            statusServico.Motivo = motivo;
            statusServico.Status = status;
            statusServico.TipoAmbiente = tipoAmbiente;
            statusServico.VersaoLayout = versaoAplicacao;
            // Replacing the property only at this point means a partial reply never overwrites the
            // last good status.
            StatusServico = statusServico;
            return true;
        }
        #endregion

    }
}
