// Stand-in for the PosControle API (https://api.poscontrole.com.br), through which the point of sale charges a card on a POS
// terminal (smart TEF: JalbeRix.PosControle.PdvMobi; the setting PosControle.EndPoint points it here). Not part of the program.
//   dotnet PosControle.dll [--port 0] [--data <folder>] [--key <subscription key>] [--user <user>] [--password <password>]
// Every request carries the header Ocp-Apim-Subscription-Key = the key.
//   POST /v2/auth/token (form: username, password)            -> {"jwt": ...}; the others need "Authorization: Bearer <jwt>"
//   POST /v3/smart-tef/newItem {NumSerialPOS, IDPagamento (1 debit, 2 credit, empty: the customer chooses), QTParcelas, Amount}
//        -> the charge, status "1" (waiting at the terminal), kept as <folder>/cobrancas/<comandaHDID>.json
//   POST /v3/pedidos/lstitem {chaveTransacao: comandaHDID}      -> the charge, its status ("2": paid) and payments
// The terminal: POST /pos/<NumSerialPOS>/pagar[?tipo=credito|debito] pays the oldest charge waiting on that terminal.
// --port 0 takes a free port; the line "Ouvindo em 127.0.0.1:<port>" tells which.
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

// Each request's body is read in the loop and passed to Atender, which handles the terminal's
// pagar route before any key check, issues bearer tokens held only in the in-memory set tokens
// (never removed, and gone when the process restarts), and stores each charge as a file that Pagar
// later rewrites with status 2 and a payment.
string pasta = "data", chave = "", usuario = "", senha = "";
int porta = 0;
for (int i = 0; i + 1 < args.Length; i += 2)
    switch (args[i])
    {
        case "--port": porta = int.Parse(args[i + 1]); break;
        case "--data": pasta = args[i + 1]; break;
        case "--key": chave = args[i + 1]; break;
        case "--user": usuario = args[i + 1]; break;
        case "--password": senha = args[i + 1]; break;
    }
string cobrancas = Path.Combine(pasta, "cobrancas");
Directory.CreateDirectory(cobrancas);
var tokens = new HashSet<string>();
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
while (true)
{
    var ctx = ouvinte.GetContext();
    string texto = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
    var (status, resposta) = Atender(ctx.Request, texto);
    Console.WriteLine($"{ctx.Request.HttpMethod} {ctx.Request.Url.PathAndQuery} -> {status}");
    byte[] corpo = Encoding.UTF8.GetBytes(resposta.ToJsonString());
    ctx.Response.StatusCode = status;
    ctx.Response.ContentType = "application/json; charset=utf-8";
    ctx.Response.OutputStream.Write(corpo);
    ctx.Response.Close();
}

(int, JsonNode) Atender(HttpListenerRequest req, string texto)
{
    string caminho = req.Url.AbsolutePath.TrimEnd('/');
    if (req.HttpMethod == "POST" && caminho.StartsWith("/pos/") && caminho.EndsWith("/pagar"))
        return Pagar(caminho.Split('/')[2], req.QueryString["tipo"]);
    if (req.Headers["Ocp-Apim-Subscription-Key"] != chave) return (401, new JsonObject { ["message"] = "Access denied due to invalid subscription key." });
    if (caminho == "/v2/auth/token")
    {
        var form = System.Web.HttpUtility.ParseQueryString(texto);
        if (form["username"] != usuario || form["password"] != senha) return (401, new JsonObject { ["message"] = "Usuário ou senha inválidos" });
        string jwt = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
        tokens.Add(jwt);
        return (200, new JsonObject { ["jwt"] = jwt });
    }
    string auth = req.Headers["Authorization"] ?? "";
    if (!auth.StartsWith("Bearer ") || !tokens.Contains(auth[7..])) return (401, new JsonObject { ["message"] = "Token inválido" });
    var pedido = JsonNode.Parse(texto == "" ? "{}" : texto);
    switch (caminho)
    {
        case "/v3/smart-tef/newItem":
            string serial = (string)pedido["NumSerialPOS"] ?? "";
            if (serial == "" || !decimal.TryParse((string)pedido["Amount"], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal valor) || valor <= 0)
                return (200, new JsonObject { ["responseCode"] = "400", ["msg"] = "NumSerialPOS e Amount são obrigatórios" });
            string id = DateTime.Now.ToString("yyyyMMddHHmmssfff") + Directory.GetFiles(cobrancas).Length.ToString("D4");
            var cobranca = new JsonObject
            {
                ["comandaHDID"] = id, ["comandaStatus"] = "1", ["NumSerialPOS"] = serial, ["IDPagamento"] = (string)pedido["IDPagamento"] ?? "",
                ["QTParcelas"] = (string)pedido["QTParcelas"] ?? "", ["Amount"] = valor, ["Pagamentos"] = new JsonArray(),
            };
            File.WriteAllText(Path.Combine(cobrancas, id + ".json"), cobranca.ToJsonString());
            var item = new JsonObject { ["comandaHDID"] = id, ["comandaStatus"] = "1", ["comandaNumber"] = id, ["ProductName"] = "SMART TEF", ["Quantity"] = "1", ["PriceAmount"] = valor.ToString(CultureInfo.InvariantCulture) };
            return (200, new JsonObject { ["responseCode"] = "200", ["msg"] = "OK", ["data"] = new JsonObject { ["Pedidos"] = new JsonArray(new JsonObject { ["Itens"] = new JsonArray(item) }) } });
        case "/v3/pedidos/lstitem":
            string arquivo = Path.Combine(cobrancas, Path.GetFileName((string)pedido["chaveTransacao"] ?? "") + ".json");
            if (!File.Exists(arquivo)) return (200, new JsonObject { ["responseCode"] = "404", ["msg"] = "Transação não encontrada" });
            var c = JsonNode.Parse(File.ReadAllText(arquivo));
            var itens = new JsonArray(new JsonObject { ["ProductName"] = "SMART TEF", ["Quantity"] = 1, ["Discount"] = 0, ["PriceAmount"] = c["Amount"].DeepClone() });
            var registro = new JsonObject { ["comandaHDID"] = c["comandaHDID"].DeepClone(), ["comandaStatus"] = c["comandaStatus"].DeepClone(), ["Itens"] = itens, ["Pagamentos"] = c["Pagamentos"].DeepClone() };
            return (200, new JsonObject { ["responseCode"] = "200", ["msg"] = "OK", ["data"] = new JsonObject { ["Pedido"] = new JsonArray(registro) } });
        default:
            return (404, new JsonObject { ["message"] = "Resource not found" });
    }
}

(int, JsonNode) Pagar(string serial, string tipo)
{
    foreach (var arquivo in Directory.GetFiles(cobrancas, "*.json").Order())
    {
        var c = JsonNode.Parse(File.ReadAllText(arquivo));
        if ((string)c["NumSerialPOS"] != serial || (string)c["comandaStatus"] != "1") continue;
        bool credito = (string)c["IDPagamento"] == "2" || ((string)c["IDPagamento"] == "" && tipo == "credito");
        string parcelas = (string)c["QTParcelas"];
        c["comandaStatus"] = "2";
        c["Pagamentos"] = new JsonArray(new JsonObject
        {
            ["NameBase"] = "CARTAO", ["Name"] = credito ? "Cartão de Crédito" : "Cartão de Débito", ["PaidAmount"] = c["Amount"].DeepClone(),
            ["TEFType"] = credito ? "02" : "01", ["TEFParcelas"] = parcelas == "" ? "1" : parcelas, ["TEFDataHora"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
            ["TEFAutorizacao"] = Path.GetFileNameWithoutExtension(arquivo)[^6..], ["TEFNSUHost"] = Path.GetFileNameWithoutExtension(arquivo)[^9..],
        });
        File.WriteAllText(arquivo, c.ToJsonString());
        return (200, new JsonObject { ["comandaHDID"] = c["comandaHDID"].DeepClone() });
    }
    return (404, new JsonObject { ["message"] = "Nenhuma cobrança aguardando no POS " + serial });
}
