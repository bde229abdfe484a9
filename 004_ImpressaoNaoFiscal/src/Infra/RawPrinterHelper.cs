/*
 * Wraps the Windows spooler API to push raw bytes to a named printer and to inspect or purge its
 * queue. Each public method opens its own printer handle and closes it before returning, so calls
 * share no state. NaoFiscalBase uses SendStringToPrinter to print, TrabalhosNaFila to wait for the
 * queue to empty, StatusImpressora to test readiness and LimparFila to discard pending jobs.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ImpressaoNaoFiscal.Infra
{
    /// <summary>
    /// Envia bytes sem formatação (RAW) para uma impressora do Windows pelo spooler (winspool.drv).
    /// </summary>
    public static class RawPrinterHelper
    {
        #region Spooler do Windows
        /// <summary>
        /// The field order and ANSI strings must match the Win32 DOC_INFO_1 structure; pOutputFile
        /// left null sends the job to the printer rather than to a file.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class DOCINFOA
        {
            [MarshalAs(UnmanagedType.LPStr)] public string pDocName;
            [MarshalAs(UnmanagedType.LPStr)] public string pOutputFile;
            [MarshalAs(UnmanagedType.LPStr)] public string pDataType;
        }

        /// <summary>
        /// The A entry points take ANSI strings, matching the LPStr marshaling of the printer name.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "OpenPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPStr)] string szPrinter, out IntPtr hPrinter, IntPtr pd);

        [DllImport("winspool.drv", EntryPoint = "ClosePrinter", SetLastError = true, ExactSpelling = true)]
        private static extern bool ClosePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", EntryPoint = "StartDocPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int StartDocPrinter(IntPtr hPrinter, int level, [In, MarshalAs(UnmanagedType.LPStruct)] DOCINFOA di);

        [DllImport("winspool.drv", EntryPoint = "EndDocPrinter", SetLastError = true, ExactSpelling = true)]
        private static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", EntryPoint = "StartPagePrinter", SetLastError = true, ExactSpelling = true)]
        private static extern bool StartPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", EntryPoint = "EndPagePrinter", SetLastError = true, ExactSpelling = true)]
        private static extern bool EndPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", EntryPoint = "WritePrinter", SetLastError = true, ExactSpelling = true)]
        private static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, int dwCount, out int dwWritten);

        [DllImport("winspool.drv", EntryPoint = "EnumJobsA", SetLastError = true, ExactSpelling = true)]
        private static extern bool EnumJobs(IntPtr hPrinter, int firstJob, int noJobs, int level, IntPtr pJob, int cbBuf, out int pcbNeeded, out int pcReturned);

        [DllImport("winspool.drv", EntryPoint = "GetPrinterA", SetLastError = true, ExactSpelling = true)]
        private static extern bool GetPrinter(IntPtr hPrinter, int level, IntPtr pPrinter, int cbBuf, out int pcbNeeded);

        [DllImport("winspool.drv", EntryPoint = "SetPrinterA", SetLastError = true, ExactSpelling = true)]
        private static extern bool SetPrinter(IntPtr hPrinter, int level, IntPtr pPrinter, int command);

        /// <summary>
        /// Win32 command value that tells SetPrinter to delete every job in the queue.
        /// </summary>
        private const int PRINTER_CONTROL_PURGE = 3;
        #endregion

        /// <summary>
        /// Envia os bytes para a impressora como um documento RAW.
        /// </summary>
        public static bool SendBytesToPrinter(string szPrinterName, IntPtr pBytes, int dwCount, string nomeDocumento = "ImpressaoNaoFiscal")
        {
            bool sucesso = false;
            IntPtr hPrinter;
            DOCINFOA di = new DOCINFOA
            {
                pDocName = string.IsNullOrWhiteSpace(nomeDocumento) ? "ImpressaoNaoFiscal" : nomeDocumento,
                pDataType = "RAW"
            };

            if (OpenPrinter(szPrinterName, out hPrinter, IntPtr.Zero))
            {
                // StartDocPrinter returns the job id, or zero on failure; the RAW data type makes
                // the spooler pass the bytes to the printer untouched.
                if (StartDocPrinter(hPrinter, 1, di) > 0)
                {
                    if (StartPagePrinter(hPrinter))
                    {
                        int dwWritten;
                        // Success needs both a true return and every byte written; a partial write
                        // reports false, even though the job is still ended and the handle closed.
                        sucesso = WritePrinter(hPrinter, pBytes, dwCount, out dwWritten) && dwWritten == dwCount;
                        EndPagePrinter(hPrinter);
                    }
                    EndDocPrinter(hPrinter);
                }
                // Each opened handle is closed on every path through the nested checks, so a
                // failed document or page does not leak it.
                ClosePrinter(hPrinter);
            }
            return sucesso;
        }

        /// <summary>
        /// Envia o texto para a impressora, convertido na página de código ANSI do Windows (1252).
        /// </summary>
        public static bool SendStringToPrinter(string szPrinterName, string szString, string nomeDocumento = "ImpressaoNaoFiscal")
        {
            // Characters with no code in page 1252 are replaced by the encoder's fallback,
            // normally '?', before reaching the printer.
            byte[] bytes = Encoding.GetEncoding(1252).GetBytes(szString);
            IntPtr pBytes = Marshal.AllocCoTaskMem(bytes.Length);
            try
            {
                Marshal.Copy(bytes, 0, pBytes, bytes.Length);
                return SendBytesToPrinter(szPrinterName, pBytes, bytes.Length, nomeDocumento);
            }
            finally
            {
                // The unmanaged copy is freed in finally, including when SendBytesToPrinter
                // throws.
                Marshal.FreeCoTaskMem(pBytes);
            }
        }

        /// <summary>
        /// Quantidade de trabalhos na fila da impressora (-1 se a impressora não abre).
        /// </summary>
        public static int TrabalhosNaFila(string szPrinterName)
        {
            IntPtr hPrinter;
            if (!OpenPrinter(szPrinterName, out hPrinter, IntPtr.Zero)) return -1;
            int necessario, quantidade;
            // The first call passes no buffer, only to learn the byte size the job list needs; an
            // empty queue leaves that size 0, and the count this call reports is returned.
            EnumJobs(hPrinter, 0, 255, 1, IntPtr.Zero, 0, out necessario, out quantidade);
            if (necessario > 0)
            {
                IntPtr buffer = Marshal.AllocHGlobal(necessario);
                // A failed second call yields -1, which makes AguardarFinalImpressao stop waiting
                // and return false.
                if (!EnumJobs(hPrinter, 0, 255, 1, buffer, necessario, out necessario, out quantidade)) quantidade = -1;
                Marshal.FreeHGlobal(buffer);
            }
            ClosePrinter(hPrinter);
            return quantidade;
        }

        /// <summary>
        /// Status da impressora no spooler (PRINTER_INFO_6.dwStatus): 0 = pronta; -1 se a impressora não responde.
        /// </summary>
        public static int StatusImpressora(string szPrinterName)
        {
            IntPtr hPrinter;
            if (!OpenPrinter(szPrinterName, out hPrinter, IntPtr.Zero)) return -1;
            int status = -1, necessario;
            // PRINTER_INFO_6 holds only the 32-bit dwStatus, so a 4-byte buffer is enough; 0 means
            // no status flag is set, which ImpressoraEstaPronta treats as ready.
            IntPtr buffer = Marshal.AllocHGlobal(4);
            if (GetPrinter(hPrinter, 6, buffer, 4, out necessario)) status = Marshal.ReadInt32(buffer);
            Marshal.FreeHGlobal(buffer);
            ClosePrinter(hPrinter);
            return status;
        }

        /// <summary>
        /// Cancela todos os trabalhos pendentes na fila da impressora.
        /// </summary>
        public static bool LimparFila(string szPrinterName)
        {
            IntPtr hPrinter;
            if (!OpenPrinter(szPrinterName, out hPrinter, IntPtr.Zero)) return false;
            // Level 0 with no data makes SetPrinter run only the command, here purging the queue;
            // the result is whether the spooler accepted it.
            bool sucesso = SetPrinter(hPrinter, 0, IntPtr.Zero, PRINTER_CONTROL_PURGE);
            ClosePrinter(hPrinter);
            return sucesso;
        }
    }
}
