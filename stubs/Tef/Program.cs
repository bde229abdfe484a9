// Stand-in for the card payment hosts of the point of sale (006) on machines that have none (the suite's tests use it;
// it is not part of the program):
// - TEF managers that exchange IntPos.001 files: one for each --pasta, as the point of sale names the manager's folder
//   (C:\CLIENT\ SiTef client, C:\TEF_DIAL\, C:\TEF_DISC\, C:\HIPERTEF\), in the working directory (GerenciadorArquivos.cs);
// - the PosControle API (PdvMobi, 005): /v2/auth/token, /v3/smart-tef/newItem, /v3/pedidos/lstitem, over plain HTTP on a
//   loopback port; the setting PosControle.EndPointUrl points the point of sale at it.
// Behind both, one card host (Autorizador.cs): purchases up to --limite are approved, above it declined. The card the
// customer presents is --cartao (credito/debito) paid in --parcelas (credit); the POS API's request may name the kind.
//   dotnet Tef.dll [--port 0] [--pasta <folder>]... [--limite 1000.00] [--cartao credito|debito] [--parcelas 1]
// --port 0 takes a free port; the line "Ouvindo em 127.0.0.1:<port>" tells which. What the host did goes to the error output.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using TefStandIn;

int porta = 0, parcelas = 1;
decimal limite = 1000m;
bool credito = true;
var pastas = new List<string>();
for (int i = 0; i + 1 < args.Length; i += 2)
    switch (args[i])
    {
        case "--port": porta = int.Parse(args[i + 1]); break;
        case "--pasta": pastas.Add(args[i + 1]); break;
        case "--limite": limite = decimal.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
        case "--cartao": credito = args[i + 1] != "debito"; break;
        case "--parcelas": parcelas = int.Parse(args[i + 1]); break;
        default: Console.Error.WriteLine($"Opção desconhecida: {args[i]}"); return 2;
    }

var autorizador = new Autorizador((long)(limite * 100), credito, parcelas);
var gerenciadores = pastas.Select(p => new GerenciadorArquivos(p, autorizador)).ToList();
_ = Task.Run(async () =>
{
    while (true)
    {
        foreach (var g in gerenciadores)
            try { g.Verificar(); }
            catch (IOException) { } // o caixa ainda está gravando: tenta na próxima volta
        await Task.Delay(100);
    }
});

// PosControle: o token, e os pedidos de pagamento que a maquininha (POS) cobra assim que os recebe
var json = new JsonSerializerOptions(); // os nomes como a API os escreve
var tokens = new ConcurrentDictionary<string, bool>();
var pedidos = new ConcurrentDictionary<string, (string Status, Autorizador.Transacao Transacao)>();
var construtor = WebApplication.CreateSlimBuilder();
construtor.Logging.ClearProviders();
construtor.WebHost.UseUrls($"http://127.0.0.1:{porta}");
var app = construtor.Build();

bool Autorizado(HttpContext c) =>
    !string.IsNullOrEmpty(c.Request.Headers["Ocp-Apim-Subscription-Key"]) &&
    tokens.ContainsKey(c.Request.Headers.Authorization.ToString().Replace("Bearer ", ""));

app.MapPost("/v2/auth/token", async (HttpContext c) =>
{
    var form = await c.Request.ReadFormAsync();
    if (string.IsNullOrEmpty(c.Request.Headers["Ocp-Apim-Subscription-Key"]) || string.IsNullOrEmpty(form["username"]) || string.IsNullOrEmpty(form["password"]))
        return Results.Unauthorized();
    string jwt = Guid.NewGuid().ToString("N");
    tokens[jwt] = true;
    return Results.Json(new { jwt }, json);
});

app.MapPost("/v3/smart-tef/newItem", async (HttpContext c) =>
{
    if (!Autorizado(c)) return Results.Unauthorized();
    var envio = await JsonNode.ParseAsync(c.Request.Body);
    string serial = (string)envio?["NumSerialPOS"] ?? "";
    if (serial == "" || !decimal.TryParse((string)envio["Amount"], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal valor))
        return Results.Json(new { responseCode = "400", msg = "NumSerialPOS e Amount são obrigatórios", data = new { } }, json);
    string tipo = (string)envio["IDPagamento"] ?? "";
    bool noCredito = tipo == "" ? credito : tipo == "2";
    int.TryParse((string)envio["QTParcelas"], out int qt);
    string hdid = Guid.NewGuid().ToString("N").Substring(0, 12);
    // a maquininha cobra o pedido: aprovado (2) ou recusado (3)
    var t = autorizador.Comprar((long)(valor * 100), noCredito, tipo == "" ? parcelas : qt, out _);
    if (t != null) autorizador.Confirmar(t.NsuTexto, true);
    pedidos[hdid] = (t == null ? "3" : "2", t);
    Autorizador.Log($"POS {serial} pedido {hdid} {(t == null ? "recusado" : "pago")}");
    return Results.Json(new { responseCode = "200", msg = "OK", data = new { Pedidos = new[] { new { Itens = new[] { new { comandaHDID = hdid, comandaStatus = "1", PriceAmount = valor.ToString("0.00", CultureInfo.InvariantCulture) } } } } } }, json);
});

app.MapPost("/v3/pedidos/lstitem", async (HttpContext c) =>
{
    if (!Autorizado(c)) return Results.Unauthorized();
    var pergunta = await JsonNode.ParseAsync(c.Request.Body);
    string hdid = (string)pergunta?["chaveTransacao"] ?? "";
    if (!pedidos.TryGetValue(hdid, out var pedido))
        return Results.Json(new { responseCode = "404", msg = "Pedido não encontrado", data = new { } }, json);
    var t = pedido.Transacao;
    var pagamentos = t == null ? new object[0] : new object[]
    {
        new
        {
            NameBase = "CARTAO", Name = t.Produto, PaidAmount = t.Centavos / 100m, TEFType = t.Credito ? "02" : "01",
            TEFRede = Autorizador.Transacao.Rede, TEFCartao = "VISA", TEFRedeStr = Autorizador.Transacao.Rede, TEFCartaoStr = t.Produto,
            TEFParcelas = t.Parcelas.ToString(), TEFDataHora = t.Data.ToString("yyyy-MM-dd HH:mm:ss"),
            TEFAutorizacao = t.Autorizacao, TEFNSUSitef = t.NsuTexto, TEFNSUHost = ""
        }
    };
    return Results.Json(new { responseCode = "200", msg = "OK", data = new { Pedido = new[] { new { comandaHDID = hdid, comandaStatus = pedido.Status, Pagamentos = pagamentos } } } }, json);
});

app.Start();
Console.WriteLine("Ouvindo em " + new Uri(app.Urls.First()).Authority);
app.WaitForShutdown();
return 0;
