// Stand-in for anota.ai's partner API (https://api-parceiros.anota.ai/partnerauth), from which the point of sale takes
// delivery orders as quotes (JalbeRix.Orcamento.AnotaAi_API; the setting AnotaAI.UrlBase points it here). Not part of the program.
//   dotnet AnotaAi.dll [--port 0] [--data <folder>] [--token <token>]
// Its orders are the files <folder>/pedidos/<id>.json, each the "info" object that GET /ping/get/<id> answers ("id",
// "shortReference", "check": 0 in analysis, 1 in production, 2 ready, 3 finalized, ...). Every request must carry the header
// "Authorization: <token>". GET /ping/list[?inProduction=true][&inFinished=true] lists the orders in production and/or ready
// (both when neither is asked); POST /order/ready/<id> and /order/finalize/<id> store the new check in the order's file.
// --port 0 takes a free port; the line "Ouvindo em 127.0.0.1:<port>" tells which.
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

string pasta = "data", token = "";
int porta = 0;
for (int i = 0; i + 1 < args.Length; i += 2)
    switch (args[i])
    {
        case "--port": porta = int.Parse(args[i + 1]); break;
        case "--data": pasta = args[i + 1]; break;
        case "--token": token = args[i + 1]; break;
    }
string pedidos = Path.Combine(pasta, "pedidos");
Directory.CreateDirectory(pedidos);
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
    var (status, resposta) = Atender(ctx.Request);
    Console.WriteLine($"{ctx.Request.HttpMethod} {ctx.Request.Url.PathAndQuery} -> {status}");
    byte[] corpo = Encoding.UTF8.GetBytes(resposta.ToJsonString());
    ctx.Response.StatusCode = status;
    ctx.Response.ContentType = "application/json; charset=utf-8";
    ctx.Response.OutputStream.Write(corpo);
    ctx.Response.Close();
}

(int, JsonNode) Atender(HttpListenerRequest req)
{
    if (req.Headers["Authorization"] != token) return (401, Erro("Unauthorized"));
    string[] partes = req.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries).SkipWhile(p => p == "partnerauth").ToArray();
    string rota = string.Join("/", partes.Take(2)), id = partes.Length > 2 ? partes[2] : "";
    string arquivo = Path.Combine(pedidos, Path.GetFileName(id) + ".json");
    switch (req.HttpMethod + " " + rota)
    {
        case "GET ping/list":
            bool producao = req.QueryString["inProduction"] == "true", prontos = req.QueryString["inFinished"] == "true";
            var docs = new JsonArray();
            foreach (var f in Directory.GetFiles(pedidos, "*.json").Order())
            {
                var p = JsonNode.Parse(File.ReadAllText(f));
                int check = (int)p["check"];
                if ((check == 1 && (producao || !prontos)) || (check == 2 && (prontos || !producao)))
                    docs.Add(new JsonObject { ["_id"] = Path.GetFileNameWithoutExtension(f), ["check"] = check, ["salesChannel"] = p["salesChannel"]?.DeepClone() });
            }
            return (200, new JsonObject { ["success"] = true, ["info"] = new JsonObject { ["docs"] = docs, ["count"] = docs.Count, ["limit"] = 100, ["currentpage"] = 1 } });
        case "GET ping/get":
            if (!File.Exists(arquivo)) return (404, Erro("Pedido não encontrado"));
            return (200, new JsonObject { ["success"] = true, ["info"] = JsonNode.Parse(File.ReadAllText(arquivo)) });
        case "POST order/ready":
        case "POST order/finalize":
            if (!File.Exists(arquivo)) return (404, Erro("Pedido não encontrado"));
            var pedido = JsonNode.Parse(File.ReadAllText(arquivo));
            pedido["check"] = rota == "order/ready" ? 2 : 3;
            File.WriteAllText(arquivo, pedido.ToJsonString());
            return (200, new JsonObject { ["success"] = true });
        default:
            return (404, Erro("Rota não encontrada"));
    }
}

static JsonNode Erro(string mensagem) => new JsonObject { ["success"] = false, ["message"] = mensagem };
