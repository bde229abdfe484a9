// Stand-in for Vinco's iContNFe portal, the service at NFCe.Vinco_URLBaseWebService to which the Vinco integrator
// (stubs/Vinco) sends the NFC-e: a POST of the XML to <base>/<service>?tpAmb=<n>, the reply read for cStat, xMotivo,
// nProt, dhRecbto. Not part of the program; the point of sale's pending NFC-e window (NFePendente) needs it.
//   dotnet IContNFe.dll [--port 0] [--data <folder>]
// NFeAutorizacao authorises an NFC-e whose access key is sound (44 digits, check digit, the number, series and CNPJ of
// the note): 100, or 236 (check digit), 502 (key and fields differ), 204 (already authorised), 206 (number voided);
// NFeConsultaProtocolo: 100, 101 once cancelled, 217 unknown; RecepcaoEvento (110111, cancellation): 135, or 217, 222
// (protocol differs), 573 (already cancelled); NFeInutilizacao: 102, or 241 (a number of the range authorised), 256
// (already voided). What it authorised and voided stays in <folder>/autorizadas.txt and inutilizadas.txt.
// --port 0 takes a free port; the line "Ouvindo em 127.0.0.1:<port>" tells which.
using System.Net;
using System.Text;
using System.Xml.Linq;

string pasta = "icontnfe";
int porta = 0;
for (int i = 0; i + 1 < args.Length; i += 2)
    switch (args[i])
    {
        case "--port": porta = int.Parse(args[i + 1]); break;
        case "--data": pasta = args[i + 1]; break;
    }
Directory.CreateDirectory(pasta);
string autorizadas = Path.Combine(pasta, "autorizadas.txt"), inutilizadas = Path.Combine(pasta, "inutilizadas.txt");
if (porta == 0)
{
    var livre = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
    livre.Start();
    porta = ((IPEndPoint)livre.LocalEndpoint).Port;
    livre.Stop();
}
var ouvinte = new HttpListener();
ouvinte.Prefixes.Add($"http://127.0.0.1:{porta}/");
ouvinte.Start();
Console.WriteLine($"Ouvindo em 127.0.0.1:{porta}");
long protocolo = 143000000000000;
while (true)
{
    var ctx = ouvinte.GetContext();
    (int cStat, string motivo, string nProt) r;
    try
    {
        string servico = ctx.Request.Url.AbsolutePath.TrimEnd('/').Split('/').Last();
        XElement xml = XElement.Parse(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
        r = servico switch
        {
            "NFeAutorizacao" => Autorizar(xml),
            "NFeConsultaProtocolo" => Consultar(Texto(xml, "chNFe")),
            "RecepcaoEvento" => Cancelar(xml),
            "NFeInutilizacao" => Inutilizar(xml),
            _ => (404, "Serviço desconhecido: " + servico, "")
        };
    }
    catch (Exception ex)
    {
        r = (215, "Rejeição: Falha no schema XML: " + ex.Message, "");
    }
    Console.Error.WriteLine($"{ctx.Request.Url.PathAndQuery} {r.cStat} {r.motivo}");
    byte[] resposta = Encoding.UTF8.GetBytes(new XElement("retorno", new XElement("cStat", r.cStat), new XElement("xMotivo", r.motivo),
        new XElement("nProt", r.nProt), new XElement("dhRecbto", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"))).ToString(SaveOptions.DisableFormatting));
    ctx.Response.ContentType = "application/xml; charset=utf-8";
    ctx.Response.OutputStream.Write(resposta);
    ctx.Response.Close();
}

(int, string, string) Autorizar(XElement nfe)
{
    string chave = Texto(nfe, "chNFe");
    if (chave.Length != 44 || !chave.All(char.IsDigit) || chave[43] - '0' != Dv(chave.Substring(0, 43)))
        return (236, "Rejeição: Chave de Acesso com dígito verificador inválido", "");
    string serie = int.Parse("0" + Texto(nfe, "serie")).ToString("000"), numero = int.Parse("0" + Texto(nfe, "nNF")).ToString("000000000");
    if (chave.Substring(6, 14) != Texto(nfe, "CNPJ").PadLeft(14, '0') || chave.Substring(22, 3) != serie || chave.Substring(25, 9) != numero)
        return (502, "Rejeição: Erro na Chave de Acesso - Campo Id não corresponde à concatenação dos campos correspondentes", "");
    if (Registro(autorizadas, chave) != null)
        return (204, "Rejeição: Duplicidade de NF-e", "");
    if (Linhas(inutilizadas).Contains(chave.Substring(6, 14) + "|" + serie + "|" + numero))
        return (206, "Rejeição: NF-e já está inutilizada na Base de dados da SEFAZ", "");
    string prot = (++protocolo).ToString();
    File.AppendAllText(autorizadas, chave + "|" + prot + "|100\n");
    return (100, "Autorizado o uso da NF-e", prot);
}

(int, string, string) Consultar(string chave)
{
    string[] reg = Registro(autorizadas, chave);
    if (reg == null) return (217, "Rejeição: NF-e não consta na base de dados da SEFAZ", "");
    return reg[2] == "135" ? (101, "Cancelamento de NF-e homologado", reg[1]) : (100, "Autorizado o uso da NF-e", reg[1]);
}

(int, string, string) Cancelar(XElement evento)
{
    string chave = Texto(evento, "chNFe");
    string[] reg = Registro(autorizadas, chave);
    if (Texto(evento, "tpEvento") != "110111" || reg == null) return (217, "Rejeição: NF-e não consta na base de dados da SEFAZ", "");
    if (reg[2] == "135") return (573, "Rejeição: Duplicidade de evento", "");
    if (reg[1] != Texto(evento, "nProt")) return (222, "Rejeição: Protocolo de Autorização de Uso difere do cadastrado", "");
    File.AppendAllText(autorizadas, chave + "|" + reg[1] + "|135\n");
    return (135, "Evento registrado e vinculado a NF-e", (++protocolo).ToString());
}

(int, string, string) Inutilizar(XElement inut)
{
    string cnpj = Texto(inut, "CNPJ").PadLeft(14, '0'), serie = int.Parse("0" + Texto(inut, "serie")).ToString("000");
    int inicio = int.Parse(Texto(inut, "nNFIni")), fim = int.Parse(Texto(inut, "nNFFin"));
    var numeros = Enumerable.Range(inicio, fim - inicio + 1).Select(n => cnpj + "|" + serie + "|" + n.ToString("000000000")).ToList();
    if (Linhas(autorizadas).Select(l => l.Split('|')[0]).Any(c => numeros.Contains(c.Substring(6, 14) + "|" + c.Substring(22, 3) + "|" + c.Substring(25, 9))))
        return (241, "Rejeição: Um número da faixa já foi utilizado", "");
    if (numeros.Any(Linhas(inutilizadas).Contains))
        return (256, "Rejeição: Uma NF-e da faixa já está inutilizada na Base de dados da SEFAZ", "");
    File.AppendAllLines(inutilizadas, numeros);
    return (102, "Inutilização de número homologado", (++protocolo).ToString());
}

static string Texto(XElement xml, string nome) => xml.DescendantsAndSelf(nome).FirstOrDefault()?.Value ?? "";

static List<string> Linhas(string arquivo) => File.Exists(arquivo) ? File.ReadAllLines(arquivo).ToList() : new List<string>();

// the last record of the key: key|protocol|status (100 authorised, 135 cancelled)
static string[] Registro(string arquivo, string chave) => Linhas(arquivo).Select(l => l.Split('|')).LastOrDefault(c => c[0] == chave);

static int Dv(string semDv)
{
    int soma = 0, peso = 2;
    for (int i = semDv.Length - 1; i >= 0; i--)
    {
        soma += (semDv[i] - '0') * peso;
        peso = peso == 9 ? 2 : peso + 1;
    }
    int dv = 11 - soma % 11;
    return dv >= 10 ? 0 : dv;
}
