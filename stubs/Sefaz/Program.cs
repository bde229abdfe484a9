// Stand-in for the SEFAZ NF-e/NFC-e web services on machines that can't reach them (the suite's tests use it; it is not
// part of the program). It answers the calls of 007's SOAP clients (leiaute 3.10: NfeAutorizacao, NfeStatusServico2,
// NfeConsulta2/3, RecepcaoEvento, NfeInutilizacao2) over plain HTTP on a loopback port, whatever the path: SOAP 1.2 (or
// 1.1) envelope, header nfeCabecMsg, the message in nfeDadosMsg, the reply in <method>Result, in the namespace of the
// service. What it does with each message is in Autorizador.cs; what it authorised is kept in the data folder.
//   dotnet Sefaz.dll [--port 0] [--data <folder>]
// --port 0 takes a free port; the line "Ouvindo em 127.0.0.1:<port>" tells which.
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using SefazStandIn;

int porta = 0;
string pasta = "sefaz";
for (int i = 0; i + 1 < args.Length; i += 2)
    switch (args[i])
    {
        case "--port": porta = int.Parse(args[i + 1]); break;
        case "--data": pasta = args[i + 1]; break;
        default: Console.Error.WriteLine($"Opção desconhecida: {args[i]}"); return 2;
    }

var autorizador = new Autorizador(pasta);
var construtor = WebApplication.CreateSlimBuilder();
construtor.Logging.ClearProviders();
construtor.WebHost.UseUrls($"http://127.0.0.1:{porta}");
var app = construtor.Build();

app.MapPost("/{**caminho}", async (HttpContext contexto) =>
{
    string nsSoap = "http://www.w3.org/2003/05/soap-envelope";
    try
    {
        var envelope = new XmlDocument { PreserveWhitespace = true };
        envelope.LoadXml(await new StreamReader(contexto.Request.Body, Encoding.UTF8).ReadToEndAsync());
        if (envelope.DocumentElement.LocalName == "Envelope") nsSoap = envelope.DocumentElement.NamespaceURI;
        XmlElement corpo = envelope.DocumentElement["Body", nsSoap];
        XmlElement dados = corpo?.ChildNodes.OfType<XmlElement>().FirstOrDefault();
        XmlElement mensagem = dados?.ChildNodes.OfType<XmlElement>().FirstOrDefault();
        if (mensagem == null || dados.LocalName != "nfeDadosMsg")
            throw new ArgumentException("nfeDadosMsg não encontrado no corpo da mensagem SOAP");
        string nsServico = dados.NamespaceURI;

        // SOAP 1.2 traz a ação no Content-Type, SOAP 1.1 no cabeçalho SOAPAction: o método dá o nome do resultado
        string acao = Regex.Match(contexto.Request.ContentType ?? "", "action=\"?([^\";]+)").Groups[1].Value;
        if (acao == "") acao = contexto.Request.Headers["SOAPAction"].ToString().Trim('"');
        string metodo = acao.Substring(acao.LastIndexOf('/') + 1);
        if (metodo == "") throw new ArgumentException("Ação SOAP não informada");

        XmlElement cabecalho = envelope.DocumentElement["Header", nsSoap]?["nfeCabecMsg", nsServico];
        string cUF = cabecalho?["cUF", nsServico]?.InnerText ?? "";
        XElement retorno = autorizador.Processar(mensagem, cUF);

        XNamespace ns = nsServico;
        var resposta = new XElement(ns + "nfeCabecMsg", new XElement(ns + "cUF", cUF),
            new XElement(ns + "versaoDados", cabecalho?["versaoDados", nsServico]?.InnerText ?? ""));
        await Responder(contexto, nsSoap, 200, resposta, new XElement(ns + metodo + "Result", retorno));
    }
    catch (Exception ex)
    {
        XNamespace s = nsSoap;
        bool soap12 = nsSoap != "http://schemas.xmlsoap.org/soap/envelope/";
        var falha = soap12
            ? new XElement(s + "Fault", new XElement(s + "Code", new XElement(s + "Value", "soap:Sender")),
                new XElement(s + "Reason", new XElement(s + "Text", new XAttribute(XNamespace.Xml + "lang", "pt-BR"), ex.Message)))
            : new XElement(s + "Fault", new XElement("faultcode", "soap:Client"), new XElement("faultstring", ex.Message));
        Console.Error.WriteLine(ex.Message);
        await Responder(contexto, nsSoap, 500, null, falha);
    }
});

app.Start();
Console.WriteLine("Ouvindo em " + new Uri(app.Urls.First()).Authority);
app.WaitForShutdown();
return 0;

static async Task Responder(HttpContext contexto, string nsSoap, int status, XElement cabecalho, XElement conteudo)
{
    XNamespace s = nsSoap;
    var envelope = new XElement(s + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", nsSoap),
        cabecalho == null ? null : new XElement(s + "Header", cabecalho), new XElement(s + "Body", conteudo));
    contexto.Response.StatusCode = status;
    contexto.Response.ContentType = (nsSoap == "http://schemas.xmlsoap.org/soap/envelope/" ? "text/xml" : "application/soap+xml") + "; charset=utf-8";
    await contexto.Response.WriteAsync("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + envelope.ToString(SaveOptions.DisableFormatting));
}
