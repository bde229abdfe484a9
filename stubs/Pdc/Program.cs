// Stand-in for the accountant's platform (Plataforma do Contador), the HTTP endpoint that
// JalbeRix.PlataformaDoContador.PDC posts each fiscal XML to (setting PDC.EndPointUrl).
// Listens on 127.0.0.1; a POST needs basic authentication and a well-formed XML body: it is stored as N.xml in the
// folder and answered 200; otherwise 401 or 400 with the reason.
// Usage: dotnet Pdc.dll <port, 0 = any free one> <folder for the XML>; prints "porta=N" once listening.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

int porta = args.Length > 0 ? int.Parse(args[0]) : 8080;
string pasta = Path.GetFullPath(args.Length > 1 ? args[1] : "recebidos");
Directory.CreateDirectory(pasta);
if (porta == 0)
{
    TcpListener livre = new TcpListener(IPAddress.Loopback, 0);
    livre.Start();
    porta = ((IPEndPoint)livre.LocalEndpoint).Port;
    livre.Stop();
}
int contador = 0;

HttpListener servidor = new HttpListener();
servidor.Prefixes.Add("http://127.0.0.1:" + porta + "/");
servidor.Start();
Console.WriteLine("porta=" + porta);
Console.Out.Flush();

while (true)
{
    HttpListenerContext contexto = servidor.GetContext();
    HttpListenerRequest pedido = contexto.Request;
    int status = 200;
    string resposta = "OK";
    string corpo = new StreamReader(pedido.InputStream, Encoding.UTF8).ReadToEnd();
    string autorizacao = pedido.Headers["Authorization"] ?? "";
    if (pedido.HttpMethod != "POST")
    {
        status = 405;
        resposta = "POST only";
    }
    else if (!autorizacao.StartsWith("Basic ") || !Encoding.UTF8.GetString(Convert.FromBase64String(autorizacao.Substring(6))).Contains(':'))
    {
        status = 401;
        resposta = "basic authentication required";
    }
    else
    {
        try
        {
            new XmlDocument().LoadXml(corpo);
            string arquivo = Path.Combine(pasta, Interlocked.Increment(ref contador) + ".xml");
            File.WriteAllText(arquivo + ".tmp", corpo, Encoding.UTF8);
            File.Move(arquivo + ".tmp", arquivo);
            Console.WriteLine("recebido " + arquivo);
        }
        catch (XmlException ex)
        {
            status = 400;
            resposta = "invalid XML: " + ex.Message;
        }
    }
    byte[] bytes = Encoding.UTF8.GetBytes(resposta);
    contexto.Response.StatusCode = status;
    contexto.Response.ContentType = "text/plain; charset=utf-8";
    contexto.Response.OutputStream.Write(bytes, 0, bytes.Length);
    contexto.Response.Close();
}
