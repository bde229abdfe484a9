// Stand-in for an SMTP server (the mail server that ntBackupFiles.SendBackupToEmail sends the backup through).
// Listens on 127.0.0.1, speaks the plain SMTP that System.Net.Mail.SmtpClient sends without TLS and without login
// (EHLO/HELO, MAIL FROM, RCPT TO, DATA, RSET, NOOP, QUIT) and stores each message it receives as a .eml file.
// Usage: dotnet Smtp.dll <port, 0 = any free one> <folder for the .eml files>; prints "porta=N" once listening.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

int porta = args.Length > 0 ? int.Parse(args[0]) : 2525;
string pasta = Path.GetFullPath(args.Length > 1 ? args[1] : "emails");
Directory.CreateDirectory(pasta);
int contador = 0;

TcpListener servidor = new TcpListener(IPAddress.Loopback, porta);
servidor.Start();
Console.WriteLine("porta=" + ((IPEndPoint)servidor.LocalEndpoint).Port);
Console.Out.Flush();

while (true)
{
    TcpClient cliente = await servidor.AcceptTcpClientAsync();
    _ = Task.Run(() => Atender(cliente));
}

void Atender(TcpClient cliente)
{
    using (cliente)
    using (NetworkStream rede = cliente.GetStream())
    using (StreamReader leitor = new StreamReader(rede, Encoding.ASCII))
    using (StreamWriter escritor = new StreamWriter(rede, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
    {
        string remetente = null;
        int destinatarios = 0;
        escritor.WriteLine("220 localhost SMTP stand-in");
        string linha;
        while ((linha = leitor.ReadLine()) != null)
        {
            string comando = linha.Length >= 4 ? linha.Substring(0, 4).ToUpperInvariant() : linha.ToUpperInvariant();
            switch (comando)
            {
                case "EHLO":
                case "HELO":
                    // The EHLO answer lists no extensions, unlike a usual SMTP server. STARTTLS
                    // and AUTH fall to the 502 default, so a client set to use SSL or credentials
                    // cannot complete a session here.
                    escritor.WriteLine("250 localhost");
                    break;
                case "MAIL":
                    remetente = linha.Substring(linha.IndexOf(':') + 1).Trim();
                    destinatarios = 0;
                    escritor.WriteLine("250 OK");
                    break;
                case "RCPT":
                    if (remetente == null) { escritor.WriteLine("503 MAIL first"); break; }
                    destinatarios++;
                    escritor.WriteLine("250 OK");
                    break;
                case "DATA":
                    if (destinatarios == 0) { escritor.WriteLine("503 RCPT first"); break; }
                    escritor.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                    StringBuilder mensagem = new StringBuilder();
                    while ((linha = leitor.ReadLine()) != null && linha != ".")
                        mensagem.Append(linha.StartsWith("..") ? linha.Substring(1) : linha).Append("\r\n");
                    int n = Interlocked.Increment(ref contador);
                    string arquivo = Path.Combine(pasta, DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + n + ".eml");
                    // The stream is read and the file written as ASCII, so any byte above 127 in
                    // the message is stored as '?', where a real server keeps the bytes it
                    // receives.
                    File.WriteAllText(arquivo + ".tmp", mensagem.ToString(), Encoding.ASCII);
                    File.Move(arquivo + ".tmp", arquivo);
                    Console.WriteLine("recebido " + arquivo);
                    remetente = null;
                    escritor.WriteLine("250 OK queued as " + n);
                    break;
                case "RSET":
                    remetente = null;
                    destinatarios = 0;
                    escritor.WriteLine("250 OK");
                    break;
                case "NOOP":
                    escritor.WriteLine("250 OK");
                    break;
                case "QUIT":
                    escritor.WriteLine("221 Bye");
                    return;
                default:
                    escritor.WriteLine("502 Command not implemented");
                    break;
            }
        }
    }
}
