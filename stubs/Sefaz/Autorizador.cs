// Part of the SEFAZ stand-in (see Program.cs): what the NF-e services do with each message they receive, by its root
// element (consStatServ, enviNFe, consSitNFe, envEvento, inutNFe), and the folder that keeps what was authorised:
//   <chave>-procNFe.xml                           authorised NF-e with its protNFe
//   <chave>-<tpEvento>-<nSeqEvento>-procEventoNFe.xml   registered event with its retEvento
//   <CNPJ>-<mod>-<serie>-<nNFIni>-<nNFFin>-procInutNFe.xml   voided numbers with the retInutNFe
//   protocolo.txt                                 last protocol sequence
// Signatures are checked with the certificate the document carries (XML-DSig, reference to the Id of the signed part);
// access keys by their mod-11 check digit and against the fields they are made of. Status codes and texts are those of
// the NF-e integration manual.
using System.Globalization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace SefazStandIn;

sealed class Autorizador
{
    static readonly XNamespace N = "http://www.portalfiscal.inf.br/nfe";
    const string VersaoAplicacao = "SEFAZ-STANDIN_3.10";
    readonly string pasta;
    readonly object trava = new();

    public Autorizador(string pasta)
    {
        this.pasta = Path.GetFullPath(pasta);
        Directory.CreateDirectory(this.pasta);
    }

    public XElement Processar(XmlElement mensagem, string cUF)
    {
        lock (trava)
            switch (mensagem.LocalName)
            {
                case "consStatServ": return StatusServico(mensagem);
                case "enviNFe": return AutorizarLote(mensagem, cUF);
                case "consSitNFe": return ConsultarSituacao(mensagem, cUF);
                case "envEvento": return RegistrarEventos(mensagem);
                case "inutNFe": return Inutilizar(mensagem);
                default: throw new ArgumentException("Mensagem não atendida: " + mensagem.LocalName);
            }
    }

    /// <summary>
    /// The answer here is fixed: cStat is always 107 and tMed is always 1. The real service can
    /// also report itself down or unstable, with cStat 108 or 109.
    /// </summary>
    XElement StatusServico(XmlElement consulta) =>
        new XElement(N + "retConsStatServ", new XAttribute("versao", "3.10"),
            E("tpAmb", Texto(consulta, "tpAmb")), E("verAplic", VersaoAplicacao), E("cStat", 107), E("xMotivo", "Serviço em Operação"),
            E("cUF", Texto(consulta, "cUF")), E("dhRecbto", Agora()), E("tMed", 1));

    XElement AutorizarLote(XmlElement lote, string cUF)
    {
        // Messages are not validated against the NF-e XSD schemas, unlike the real service, which
        // rejects schema failures. A missing field is read here as empty text, and a missing
        // number is read as 0.
        var nfes = lote.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "NFe").ToList();
        // The real service also accepts asynchronous batches (indSinc=0): it answers them with a
        // receipt (cStat 103) and gives the result through a later query. This stub throws for
        // such batches instead.
        if (Texto(lote, "indSinc") != "1")
            throw new ArgumentException("O stand-in atende só lotes síncronos (indSinc=1), os que BllNfe.CriarLoteNfe grava");
        string tpAmb = nfes.Count > 0 ? Texto(nfes[0], "tpAmb") : "";
        var retorno = new XElement(N + "retEnviNFe", new XAttribute("versao", "3.10"), E("tpAmb", tpAmb), E("verAplic", VersaoAplicacao));
        if (nfes.Count != 1)
            retorno.Add(nfes.Count == 0 ? Situacao(225, "Rejeição: Falha no Schema XML do lote de NFe")
                : Situacao(452, "Rejeição: Solicitada resposta síncrona para Lote com mais de uma NF-e (indSinc=1)"), E("cUF", cUF), E("dhRecbto", Agora()));
        else
            retorno.Add(Situacao(104, "Lote processado"), E("cUF", cUF), E("dhRecbto", Agora()), AutorizarNfe(nfes[0], cUF));
        return retorno;
    }

    XElement AutorizarNfe(XmlElement nfe, string cUF)
    {
        var infNFe = Filho(nfe, "infNFe");
        string id = infNFe?.GetAttribute("Id") ?? "", chave = id.StartsWith("NFe") ? id.Substring(3) : id;
        string arquivo = Arquivo(chave + "-procNFe.xml"), protocolo = null;
        (int, string) situacao;
        if (!AssinaturaValida(nfe, id))
            situacao = (297, "Rejeição: Assinatura difere do calculado");
        else if (!ChaveValida(chave))
            situacao = (236, "Rejeição: Chave de Acesso com dígito verificador inválido");
        else if (chave != ChaveDosCampos(infNFe))
            situacao = (502, "Rejeição: Erro na Chave de Acesso - Campo Id não corresponde à concatenação dos campos correspondentes");
        else if (File.Exists(arquivo))
            situacao = (204, $"Rejeição: Duplicidade de NF-e [nProt:{Texto(Carregar(arquivo), "nProt")}]");
        else if (Autorizadas().FirstOrDefault(c => c.Substring(6, 28) == chave.Substring(6, 28)) is string outra)
            situacao = (539, $"Rejeição: Duplicidade de NF-e, com diferença na Chave de Acesso [chNFe:{outra}]");
        else if (Inutilizada(chave.Substring(6, 14), chave.Substring(20, 2), int.Parse(chave.Substring(22, 3)), int.Parse(chave.Substring(25, 9)), int.Parse(chave.Substring(25, 9))))
            situacao = (206, "Rejeição: NF-e já está inutilizada na Base de dados da SEFAZ");
        else
        {
            protocolo = NovoProtocolo(cUF);
            situacao = (100, "Autorizado o uso da NF-e");
        }

        var infProt = new XElement(N + "infProt", protocolo == null ? null : new XAttribute("Id", "ID" + protocolo),
            E("tpAmb", Texto(infNFe, "tpAmb")), E("verAplic", VersaoAplicacao), E("chNFe", chave), E("dhRecbto", Agora()));
        if (protocolo != null)
            infProt.Add(E("nProt", protocolo), E("digVal", Texto(nfe, "DigestValue")));
        infProt.Add(Situacao(situacao.Item1, situacao.Item2));
        var protNFe = new XElement(N + "protNFe", new XAttribute("versao", "3.10"), infProt);
        if (protocolo != null)
            Gravar(arquivo, "nfeProc", "3.10", nfe.OuterXml, protNFe);
        return protNFe;
    }

    XElement ConsultarSituacao(XmlElement consulta, string cUF)
    {
        string chave = Texto(consulta, "chNFe"), arquivo = Arquivo(chave + "-procNFe.xml");
        var retorno = new XElement(N + "retConsSitNFe", new XAttribute("versao", "3.10"), E("tpAmb", Texto(consulta, "tpAmb")), E("verAplic", VersaoAplicacao));
        var eventos = new List<XElement>();
        if (!ChaveValida(chave))
            retorno.Add(Situacao(236, "Rejeição: Chave de Acesso com dígito verificador inválido"));
        else if (!File.Exists(arquivo))
            retorno.Add(Situacao(217, "Rejeição: NF-e não consta na base de dados da SEFAZ"));
        else
        {
            eventos = Directory.GetFiles(pasta, chave + "-*-procEventoNFe.xml").OrderBy(a => a).Select(a => XElement.Load(a)).ToList();
            bool cancelada = eventos.Any(e => (string)e.Descendants(N + "tpEvento").First() == "110111");
            retorno.Add(cancelada ? Situacao(101, "Cancelamento de NF-e homologado") : Situacao(100, "Autorizado o uso da NF-e"));
        }
        retorno.Add(E("cUF", cUF), E("dhRecbto", Agora()), E("chNFe", chave));
        if (File.Exists(arquivo))
            retorno.Add(XElement.Load(arquivo).Element(N + "protNFe"), eventos);
        return retorno;
    }

    XElement RegistrarEventos(XmlElement lote)
    {
        var eventos = lote.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "evento").ToList();
        string tpAmb = eventos.Count > 0 ? Texto(eventos[0], "tpAmb") : "", cOrgao = eventos.Count > 0 ? Texto(eventos[0], "cOrgao") : "";
        return new XElement(N + "retEnvEvento", new XAttribute("versao", "1.00"), E("idLote", Texto(lote, "idLote")), E("tpAmb", tpAmb),
            E("verAplic", VersaoAplicacao), E("cOrgao", cOrgao),
            eventos.Count == 0 ? Situacao(215, "Rejeição: Falha no schema XML") : Situacao(128, "Lote de Evento Processado"),
            eventos.Select(RegistrarEvento));
    }

    XElement RegistrarEvento(XmlElement evento)
    {
        var infEvento = Filho(evento, "infEvento");
        string chave = Texto(infEvento, "chNFe"), tpEvento = Texto(infEvento, "tpEvento"), cOrgao = Texto(infEvento, "cOrgao");
        // The real service registers other event types too, such as the correction letter
        // (110110). This stub throws for any event other than cancellation.
        if (tpEvento != "110111")
            throw new ArgumentException("O stand-in registra só o evento de cancelamento (110111), o único que 007 envia: " + tpEvento);
        int sequencia = Numero(infEvento, "nSeqEvento");
        string arquivoNfe = Arquivo(chave + "-procNFe.xml"), protocolo = null;
        (int, string) situacao;
        if (!AssinaturaValida(evento, infEvento?.GetAttribute("Id")))
            situacao = (297, "Rejeição: Assinatura difere do calculado");
        else if (!ChaveValida(chave))
            situacao = (236, "Rejeição: Chave de Acesso com dígito verificador inválido");
        else if (!File.Exists(arquivoNfe))
            situacao = (217, "Rejeição: NF-e não consta na base de dados da SEFAZ");
        else if (Texto(infEvento, "nProt") != Texto(Carregar(arquivoNfe), "nProt"))
            situacao = (222, "Rejeição: Protocolo de Autorização de Uso difere do cadastrado");
        else if (Directory.GetFiles(pasta, $"{chave}-{tpEvento}-*-procEventoNFe.xml").Length > 0)
            situacao = (573, "Rejeição: Duplicidade de Evento");
        else
        {
            protocolo = NovoProtocolo(cOrgao);
            situacao = (135, "Evento registrado e vinculado a NF-e");
        }

        var infRetorno = new XElement(N + "infEvento", protocolo == null ? null : new XAttribute("Id", "ID" + protocolo),
            E("tpAmb", Texto(infEvento, "tpAmb")), E("verAplic", VersaoAplicacao), E("cOrgao", cOrgao), Situacao(situacao.Item1, situacao.Item2),
            E("chNFe", chave), E("tpEvento", tpEvento), E("xEvento", "Cancelamento registrado"), E("nSeqEvento", sequencia),
            E("dhRegEvento", Agora()), protocolo == null ? null : E("nProt", protocolo));
        var retEvento = new XElement(N + "retEvento", new XAttribute("versao", "1.00"), infRetorno);
        if (protocolo != null)
            Gravar(Arquivo($"{chave}-{tpEvento}-{sequencia:00}-procEventoNFe.xml"), "procEventoNFe", "1.00", evento.OuterXml, retEvento);
        return retEvento;
    }

    XElement Inutilizar(XmlElement pedido)
    {
        var infInut = Filho(pedido, "infInut");
        string cnpj = Texto(infInut, "CNPJ"), modelo = Texto(infInut, "mod"), protocolo = null;
        int serie = Numero(infInut, "serie"), inicial = Numero(infInut, "nNFIni"), final = Numero(infInut, "nNFFin");
        (int, string) situacao;
        if (!AssinaturaValida(pedido, infInut?.GetAttribute("Id")))
            situacao = (297, "Rejeição: Assinatura difere do calculado");
        else if (Inutilizada(cnpj, modelo, serie, inicial, final))
            situacao = (256, "Rejeição: Uma NF-e da faixa já está inutilizada na Base de dados da SEFAZ");
        else if (Autorizadas().Any(c => c.Substring(6, 16) == cnpj + modelo && int.Parse(c.Substring(22, 3)) == serie &&
                                        int.Parse(c.Substring(25, 9)) >= inicial && int.Parse(c.Substring(25, 9)) <= final))
            situacao = (241, "Rejeição: Um número da faixa já foi utilizado");
        else
        {
            protocolo = NovoProtocolo(Texto(infInut, "cUF"));
            situacao = (102, "Inutilização de número homologado");
        }

        var retInutNFe = new XElement(N + "retInutNFe", new XAttribute("versao", "3.10"),
            new XElement(N + "infInut", protocolo == null ? null : new XAttribute("Id", "ID" + protocolo),
                E("tpAmb", Texto(infInut, "tpAmb")), E("verAplic", VersaoAplicacao), Situacao(situacao.Item1, situacao.Item2),
                E("cUF", Texto(infInut, "cUF")), E("ano", Texto(infInut, "ano")), E("CNPJ", cnpj), E("mod", modelo), E("serie", serie),
                E("nNFIni", inicial), E("nNFFin", final), E("dhRecbto", Agora()), protocolo == null ? null : E("nProt", protocolo)));
        if (protocolo != null)
            Gravar(Arquivo($"{cnpj}-{modelo}-{serie}-{inicial}-{final}-procInutNFe.xml"), "ProcInutNFe", "3.10", pedido.OuterXml, retInutNFe);
        return retInutNFe;
    }

    /// <summary>XML-DSig of the document, by the certificate in its KeyInfo, with its one reference to "#" + id.</summary>
    static bool AssinaturaValida(XmlElement documento, string id)
    {
        // checked in a document of its own, as sent: namespaces of the SOAP envelope must not enter the canonical form
        var xml = new XmlDocument { PreserveWhitespace = true };
        xml.LoadXml(documento.OuterXml);
        var assinatura = xml.DocumentElement.ChildNodes.OfType<XmlElement>()
            .FirstOrDefault(e => e.LocalName == "Signature" && e.NamespaceURI == SignedXml.XmlDsigNamespaceUrl);
        if (assinatura == null || string.IsNullOrEmpty(id)) return false;
        try
        {
            var verificador = new SignedXml(xml);
            verificador.LoadXml(assinatura);
            var certificado = verificador.KeyInfo.OfType<KeyInfoX509Data>().SelectMany(d => d.Certificates.Cast<X509Certificate2>()).FirstOrDefault();
            // With verifySignatureOnly true, CheckSignature checks only the signature. The real
            // service also checks the certificate's validity, its chain and its revocation, and
            // rejects failures with their own status codes.
            return certificado != null && verificador.SignedInfo.References.Count == 1 &&
                   ((Reference)verificador.SignedInfo.References[0]).Uri == "#" + id && verificador.CheckSignature(certificado, true);
        }
        catch (CryptographicException)
        {
            return false;
        }
    }

    /// <summary>44 digits, the last the mod-11 check digit of the other 43 (weights 2..9 from the right).</summary>
    static bool ChaveValida(string chave)
    {
        if (!Regex.IsMatch(chave ?? "", "^[0-9]{44}$")) return false;
        int soma = 0, peso = 2;
        for (int i = 42; i >= 0; i--, peso = peso == 9 ? 2 : peso + 1)
            soma += (chave[i] - '0') * peso;
        int resto = soma % 11;
        return chave[43] - '0' == (resto < 2 ? 0 : 11 - resto);
    }

    /// <summary>cUF, AAMM of dhEmi, CNPJ of the emitter, mod, serie, nNF, tpEmis, cNF, cDV: the key the document's fields make.</summary>
    static string ChaveDosCampos(XmlElement infNFe)
    {
        var ide = Filho(infNFe, "ide");
        string dhEmi = Texto(ide, "dhEmi");
        return Texto(ide, "cUF").PadLeft(2, '0') + (dhEmi.Length >= 7 ? dhEmi.Substring(2, 2) + dhEmi.Substring(5, 2) : "") +
               Texto(Filho(infNFe, "emit"), "CNPJ").PadLeft(14, '0') + Texto(ide, "mod").PadLeft(2, '0') + Texto(ide, "serie").PadLeft(3, '0') +
               Texto(ide, "nNF").PadLeft(9, '0') + Texto(ide, "tpEmis") + Texto(ide, "cNF").PadLeft(8, '0') + Texto(ide, "cDV");
    }

    IEnumerable<string> Autorizadas() =>
        Directory.GetFiles(pasta, "*-procNFe.xml").Select(a => Path.GetFileName(a).Substring(0, 44));

    bool Inutilizada(string cnpj, string modelo, int serie, int inicial, int final) =>
        Directory.GetFiles(pasta, $"{cnpj}-{modelo}-{serie}-*-procInutNFe.xml")
            .Select(a => Path.GetFileName(a).Split('-'))
            .Any(p => int.Parse(p[3]) <= final && int.Parse(p[4]) >= inicial);

    /// <summary>15 digits: 1, cUF, year, sequence of this stand-in.</summary>
    string NovoProtocolo(string cUF)
    {
        string arquivo = Arquivo("protocolo.txt");
        long sequencia = (File.Exists(arquivo) ? long.Parse(File.ReadAllText(arquivo)) : 0) + 1;
        File.WriteAllText(arquivo, sequencia.ToString(CultureInfo.InvariantCulture));
        return "1" + cUF.PadLeft(2, '0') + DateTime.Now.ToString("yy") + sequencia.ToString("0000000000");
    }

    void Gravar(string arquivo, string raiz, string versao, string documento, XElement retorno) =>
        File.WriteAllText(arquivo, $"<{raiz} xmlns=\"{N.NamespaceName}\" versao=\"{versao}\">{documento}{retorno.ToString(SaveOptions.DisableFormatting)}</{raiz}>");

    string Arquivo(string nome) => Path.Combine(pasta, nome);

    static XmlElement Carregar(string arquivo)
    {
        var xml = new XmlDocument { PreserveWhitespace = true };
        xml.Load(arquivo);
        return xml.DocumentElement;
    }

    static XmlElement Filho(XmlElement pai, string nome) => pai?.GetElementsByTagName(nome).OfType<XmlElement>().FirstOrDefault();

    static string Texto(XmlElement pai, string nome) => Filho(pai, nome)?.InnerText ?? "";

    static int Numero(XmlElement pai, string nome) => int.TryParse(Texto(pai, nome), out int n) ? n : 0;

    static XElement E(string nome, object valor) => new XElement(N + nome, valor);

    static object[] Situacao(int cStat, string xMotivo) => new object[] { E("cStat", cStat), E("xMotivo", xMotivo) };

    static string Agora() => DateTimeOffset.Now.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture);
}
