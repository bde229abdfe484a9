// Stand-in for the TEF managers of the point of sale (006) on machines that have none (the suite's tests use it; it is
// not part of the program): the programs that exchange IntPos.001 files with it (SiTef client C:\CLIENT\, TEF Dial
// C:\TEF_DIAL\, TEF Disc C:\TEF_DISC\, HiperCard C:\HIPERTEF\), one for each --pasta, as the point of sale names the
// folder, in the working directory (GerenciadorArquivos.cs). Behind them, one card host (Autorizador.cs): purchases up
// to --limite are approved, above it declined; the customer's card is --cartao (credito/debito), a credit purchase is
// paid in --parcelas. It prints "Atendendo <folders>" once ready; what the host did goes to the error output.
//   dotnet Tef.dll --pasta <folder> [--pasta <folder>]... [--limite 1000.00] [--cartao credito|debito] [--parcelas 1]
using System.Globalization;
using TefStandIn;

int parcelas = 1;
decimal limite = 1000m;
bool credito = true;
var pastas = new List<string>();
for (int i = 0; i + 1 < args.Length; i += 2)
    switch (args[i])
    {
        case "--pasta": pastas.Add(args[i + 1]); break;
        case "--limite": limite = decimal.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
        case "--cartao": credito = args[i + 1] != "debito"; break;
        case "--parcelas": parcelas = int.Parse(args[i + 1]); break;
        default: Console.Error.WriteLine($"Opção desconhecida: {args[i]}"); return 2;
    }

var autorizador = new Autorizador((long)(limite * 100), credito, parcelas);
var gerenciadores = pastas.Select(p => new GerenciadorArquivos(p, autorizador)).ToList();
Console.WriteLine("Atendendo " + string.Join(" ", pastas));
while (true)
{
    foreach (var g in gerenciadores)
        try { g.Verificar(); }
        catch (IOException) { } // o caixa ainda está gravando: tenta na próxima volta
    Thread.Sleep(100);
}
