// Stand-in for the maker's download server (NTWeb.getUrlServidorNT(), the appSetting "ServidorNT"), from which the programs
// download the tax tables of DeOlhoNoImposto (http://<ServidorNT>/ibpt/NCM_Completo.CSV, /ibpt/TabelaIBPTax<UF>.csv). Not part of the program.
//   dotnet ServidorNT.dll [--port 0] [--data <folder>]
// GET /<path> answers the file <folder>/<path> (the query string, e.g. ?cache=..., is ignored), 404 when there is none;
// each request is appended to <folder>/acessos.log. --port 0 takes a free port; the line "Ouvindo em 127.0.0.1:<port>" tells which.
using System.Net;

string pasta = "data";
int porta = 0;
for (int i = 0; i + 1 < args.Length; i += 2)
    switch (args[i])
    {
        case "--port": porta = int.Parse(args[i + 1]); break;
        case "--data": pasta = args[i + 1]; break;
    }
pasta = Path.GetFullPath(pasta);
Directory.CreateDirectory(pasta);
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
    string arquivo = Path.GetFullPath(Path.Combine(pasta, Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/')));
    bool existe = ctx.Request.HttpMethod == "GET" && arquivo.StartsWith(pasta + Path.DirectorySeparatorChar) && File.Exists(arquivo);
    File.AppendAllText(Path.Combine(pasta, "acessos.log"), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {ctx.Request.HttpMethod} {ctx.Request.Url.PathAndQuery} {(existe ? 200 : 404)}\n");
    ctx.Response.StatusCode = existe ? 200 : 404;
    if (existe)
    {
        ctx.Response.ContentType = "text/csv";
        using var f = File.OpenRead(arquivo);
        f.CopyTo(ctx.Response.OutputStream);
    }
    ctx.Response.Close();
}
