// Starts the scale stand-in (stubs/Balanca) speaking one protocol with a weight on its plate; Porta is the serial port (a
// pseudo-terminal) that the point of sale opens. Mono 6.8's SerialPort sets DTR when it opens a port, and a
// pseudo-terminal has no modem lines (ENOTTY; later Mono versions let that pass): in the test process MonoPosixHelper's
// set_signal is mapped to isatty (1 on a terminal); the rest of MonoPosixHelper stays as it is.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace Enterprise.Tests.Tef
{
    public sealed class BalancaSerial : IDisposable
    {
        [DllImport("__Internal")]
        static extern void mono_dllmap_insert(IntPtr imagem, string dll, string funcao, string dllDestino, string funcaoDestino);

        static BalancaSerial()
        {
            // The static constructor runs before the first instance, so the mapping is in place
            // before the point of sale opens the port.
            mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", "set_signal", "libMonoPosixHelper.so", "isatty");
            // A null function maps every other MonoPosixHelper entry to the same library under its
            // own name.
            mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", null, "libMonoPosixHelper.so", null);
        }

        readonly Process processo;

        public string Porta { get; }

        public BalancaSerial(string modelo, decimal peso)
        {
            // The invariant culture keeps the weight's decimal separator a point whatever the test
            // culture.
            processo = StandIn.Iniciar("Balanca", $"--modelo {modelo} --peso {peso.ToString(CultureInfo.InvariantCulture)}", "Porta ", new StringBuilder(), out string linha);
            // Drops the six characters of "Porta " and keeps the pseudo-terminal path.
            Porta = linha.Substring(6);
        }

        public void Dispose()
        {
            try { if (!processo.HasExited) processo.Kill(); processo.WaitForExit(5000); } catch (InvalidOperationException) { }
        }
    }
}
