// Stand-in for a checkout scale on a serial port (Filizola, Urano, Toledo), for machines without one (the suite's tests
// use it; it is not part of the program). It opens a pseudo-terminal pair, prints the name of the port the point of sale
// opens ("Porta /dev/pts/N") and talks on it as the scale of --modelo does, with --peso kg on its plate: each ENQ (05h)
// gets one reading, except the Toledo Prt2, which sends its readings continuously.
//   dotnet Balanca.dll --modelo filizola-pluris|filizola-star|urano-p2|urano-cb2|toledo-prt2|toledo-prt3 --peso 1.250
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

string modelo = "";
decimal peso = 0;
for (int i = 0; i + 1 < args.Length; i += 2)
    switch (args[i])
    {
        case "--modelo": modelo = args[i + 1]; break;
        case "--peso": peso = decimal.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
        default: Console.Error.WriteLine($"Opção desconhecida: {args[i]}"); return 2;
    }

const char STX = '\x02', ETX = '\x03', ENQ = '\x05';
var ptBR = CultureInfo.GetCultureInfo("pt-BR");
int gramas = (int)Math.Round(peso * 1000);
string leitura = modelo switch
{
    "filizola-pluris" => $"{STX}{gramas:000000}{ETX}",                            // gramas, 6 dígitos
    "filizola-star" => $"{STX}{peso.ToString("0.000", ptBR),8}{ETX}",             // kg com vírgula, 8 posições
    "urano-p2" or "urano-cb2" => $"PESO L: {peso.ToString("0.000", ptBR),8} kg\r\n", // linha impressa da Urano
    "toledo-prt2" or "toledo-prt3" => $"{STX}{gramas:00000}{ETX}",                // gramas, 5 dígitos
    _ => null
};
if (leitura == null)
{
    Console.Error.WriteLine($"Modelo desconhecido: {modelo}");
    return 2;
}
byte[] quadro = Encoding.ASCII.GetBytes(leitura);

const int O_RDWR = 2, O_NOCTTY = 0x100, O_NONBLOCK = 0x800;
int mestre = Libc.posix_openpt(O_RDWR | O_NOCTTY);
if (mestre < 0 || Libc.grantpt(mestre) != 0 || Libc.unlockpt(mestre) != 0)
{
    Console.Error.WriteLine("Não foi possível abrir o pseudo-terminal: " + Marshal.GetLastPInvokeError());
    return 1;
}
string porta = Marshal.PtrToStringAnsi(Libc.ptsname(mestre));
// o lado da porta fica aberto aqui também, em modo cru: o caixa abre e fecha a porta sem derrubar o terminal
int escravo = Libc.open(porta, O_RDWR | O_NOCTTY | O_NONBLOCK);
var termios = new byte[256];
Libc.tcgetattr(escravo, termios);
Libc.cfmakeraw(termios);
Libc.tcsetattr(escravo, 0, termios);
Console.WriteLine("Porta " + porta);

if (modelo == "toledo-prt2")
    while (true)
    {
        Libc.write(mestre, quadro, quadro.Length);
        Thread.Sleep(300);
    }

var lido = new byte[64];
while (true)
{
    int n = Libc.read(mestre, lido, lido.Length);
    if (n <= 0) { Thread.Sleep(50); continue; }
    if (Array.IndexOf(lido, (byte)ENQ, 0, n) >= 0)
        Libc.write(mestre, quadro, quadro.Length);
}

static class Libc
{
    [DllImport("libc", SetLastError = true)] public static extern int posix_openpt(int flags);
    [DllImport("libc", SetLastError = true)] public static extern int grantpt(int fd);
    [DllImport("libc", SetLastError = true)] public static extern int unlockpt(int fd);
    [DllImport("libc")] public static extern IntPtr ptsname(int fd);
    [DllImport("libc", SetLastError = true)] public static extern int open(string caminho, int flags);
    [DllImport("libc")] public static extern int tcgetattr(int fd, byte[] termios);
    [DllImport("libc")] public static extern void cfmakeraw(byte[] termios);
    [DllImport("libc")] public static extern int tcsetattr(int fd, int quando, byte[] termios);
    [DllImport("libc", SetLastError = true)] public static extern int read(int fd, byte[] buffer, int tamanho);
    [DllImport("libc", SetLastError = true)] public static extern int write(int fd, byte[] buffer, int tamanho);
}
