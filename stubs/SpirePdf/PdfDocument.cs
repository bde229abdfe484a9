// Stand-in for Spire.PDF's PdfDocument (see Spire.Pdf.csproj): opens a PDF file, tells the size of its
// first page from its /MediaBox and prints it by handing the file to the Windows spooler as a raw job.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Spire.Pdf.Print;

namespace Spire.Pdf
{
    public enum PdfPageOrientation
    {
        Portrait = 0,
        Landscape = 1
    }

    public class PdfPageBase
    {
        public SizeF Size { get; internal set; }
    }

    public class PdfPageSettings
    {
        public PdfPageOrientation Orientation { get; set; }
    }

    public class PdfDocument
    {
        private readonly byte[] conteudo;
        private readonly string arquivo;

        public List<PdfPageBase> Pages { get; } = new List<PdfPageBase>();
        public PdfPrintSettings PrintSettings { get; } = new PdfPrintSettings();
        public PdfPageSettings PageSettings { get; } = new PdfPageSettings();

        public PdfDocument(string filename)
        {
            arquivo = filename;
            conteudo = File.ReadAllBytes(filename);
            string texto = Encoding.GetEncoding("ISO-8859-1").GetString(conteudo);
            string numero = @"(-?[0-9.]+)";
            // Pages gets one entry for each /MediaBox array found anywhere in the raw bytes, sized
            // as upper x minus lower x by upper y minus lower y; Spire.PDF takes its pages from
            // the parsed document instead.
            foreach (Match m in Regex.Matches(texto, @"/MediaBox\s*\[\s*" + numero + @"\s+" + numero + @"\s+" + numero + @"\s+" + numero + @"\s*\]"))
            {
                float[] v = new float[4];
                for (int i = 0; i < 4; i++) v[i] = float.Parse(m.Groups[i + 1].Value, CultureInfo.InvariantCulture);
                Pages.Add(new PdfPageBase { Size = new SizeF(v[2] - v[0], v[3] - v[1]) });
            }
            if (Pages.Count == 0) throw new InvalidDataException("Not a PDF document: " + filename);
        }

        /// <summary>Sends the document to the printer named in PrintSettings.</summary>
        public void Print()
        {
            IntPtr hPrinter;
            if (!OpenPrinter(PrintSettings.PrinterName, out hPrinter, IntPtr.Zero))
                throw new InvalidOperationException("Printer not found: " + PrintSettings.PrinterName);
            try
            {
                // The file goes to the spooler as a RAW job, byte for byte, so the printer
                // receives the PDF itself; Spire.PDF instead renders the pages and applies
                // PrintSettings.
                DOCINFOA di = new DOCINFOA { pDocName = Path.GetFileName(arquivo), pDataType = "RAW" };
                if (StartDocPrinter(hPrinter, 1, di) <= 0) throw new InvalidOperationException("Print job refused");
                IntPtr p = Marshal.AllocHGlobal(conteudo.Length);
                Marshal.Copy(conteudo, 0, p, conteudo.Length);
                int escritos;
                StartPagePrinter(hPrinter);
                bool ok = WritePrinter(hPrinter, p, conteudo.Length, out escritos);
                EndPagePrinter(hPrinter);
                EndDocPrinter(hPrinter);
                Marshal.FreeHGlobal(p);
                if (!ok || escritos != conteudo.Length) throw new IOException("Print job failed");
            }
            finally
            {
                ClosePrinter(hPrinter);
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class DOCINFOA
        {
            [MarshalAs(UnmanagedType.LPStr)] public string pDocName;
            [MarshalAs(UnmanagedType.LPStr)] public string pOutputFile;
            [MarshalAs(UnmanagedType.LPStr)] public string pDataType;
        }

        [DllImport("winspool.drv", EntryPoint = "OpenPrinterA", CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern bool OpenPrinter(string szPrinter, out IntPtr hPrinter, IntPtr pd);
        [DllImport("winspool.drv", ExactSpelling = true)]
        private static extern bool ClosePrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", EntryPoint = "StartDocPrinterA", CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int StartDocPrinter(IntPtr hPrinter, int level, [In, MarshalAs(UnmanagedType.LPStruct)] DOCINFOA di);
        [DllImport("winspool.drv", ExactSpelling = true)]
        private static extern bool EndDocPrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", ExactSpelling = true)]
        private static extern bool StartPagePrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", ExactSpelling = true)]
        private static extern bool EndPagePrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", ExactSpelling = true)]
        private static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, int dwCount, out int dwWritten);
    }
}

namespace Spire.Pdf.Print
{
    public enum PdfSinglePageScalingMode
    {
        FitSize = 0,
        ActualSize = 1,
        CustomScale = 2
    }

    /// <summary>Print options; the raw job carries the PDF as it is, so they are kept only.</summary>
    public class PdfPrintSettings
    {
        public string PrinterName { get; set; }
        public bool Color { get; set; } = true;
        public System.Drawing.Printing.PrintController PrintController { get; set; }
        public System.Drawing.Printing.PaperSize PaperSize { get; set; }
        public System.Drawing.Printing.Duplex Duplex { get; set; }

        /// <summary>
        /// The body is empty here, while in Spire.PDF this call sets how each page is scaled to the
        /// paper.
        /// </summary>
        public void SelectSinglePageLayout(PdfSinglePageScalingMode mode, bool autoPortraitOrLandscape, float customScaling)
        {
        }
    }
}
