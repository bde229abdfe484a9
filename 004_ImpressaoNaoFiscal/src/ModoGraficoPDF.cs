/*
 * Delivers a finished PDF by saving a copy, opening it in the associated viewer or printing it
 * through one of four routes, and also renders barcodes as images. ImprimirPDF is the public entry
 * point. It reads the static Settings (SalvarComo, ModoImpressao) and the printer object's
 * NomeImpressoraWindows to pick the route. A private route may fall back to another route or run
 * on a worker thread. Settings is process-wide mutable state that DocumentoPDF also reads when it
 * sizes automatic pages.
 */
using System;
using System.Drawing.Printing;
using IO = System.IO;
namespace ImpressaoNaoFiscal
{
    public static class ModoGraficoPDF
    {
        /// <summary>
        /// Saving takes priority over printing: when SalvarComo is set, the PDF is only copied
        /// there, overwriting any existing file. With no printer name, the file opens in the
        /// associated viewer, which is started and not waited for. Otherwise ModoImpressao picks
        /// the print route.
        /// </summary>
        public static void ImprimirPDF(string pdfFile, Infra.IImpressoraNaoFiscal ImpressoraNaoFiscal)
        {
            if (!string.IsNullOrWhiteSpace(Settings.SalvarComo))
            {
                try
                {
                    System.IO.File.Copy(pdfFile, Settings.SalvarComo, true);
                }
                catch (Exception ex)
                {
                    // Copy errors are shown and logged rather than thrown, so the caller gets no
                    // exception.
                    ntClass.Forms.Message_Box.Error("Não foi possível salvar o arquivo PDF\n" + Settings.SalvarComo, "Falha ao salvar", false);
                    NtClass.Login.Log(ex.ToString(), "ImprimirPDF");
                }
                // SalvarComo is cleared after both success and failure, so a save path applies to
                // one call only.
                Settings.SalvarComo = "";
            }
            else if (string.IsNullOrWhiteSpace(ImpressoraNaoFiscal.NomeImpressoraWindows))
            {
                //Open PDF with the default program associated
                System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
                info.FileName = pdfFile;
                info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                System.Diagnostics.Process _process = new System.Diagnostics.Process();
                _process.StartInfo = info;
                _process.Start();
            }
            else
            {
                switch (Settings.ModoImpressao)
                {
                    case PrgImpressao.Spire:
                        ImprimirPDFviaSpire(pdfFile, ImpressoraNaoFiscal);
                        break;
                    case PrgImpressao.AdobeReader:
                        ImprimirPDFviaAdobeReader(pdfFile, ImpressoraNaoFiscal);
                        break;
                    case PrgImpressao.Prg_Padrão:
                        ImprimirPDFviaProgramaPadrao(pdfFile, ImpressoraNaoFiscal);
                        break;
                    case PrgImpressao.Chrome:
                        ImprimirPDFviaGoogleChrome(pdfFile, ImpressoraNaoFiscal);
                        break;
                }
            }

        }
        /// <summary>
        /// Opens the PDF in Chrome for the user to print; the configured printer name is not passed
        /// to it. If chrome.exe is in neither install folder, the default-program route is used
        /// instead.
        /// </summary>
        private static void ImprimirPDFviaGoogleChrome(string pdfFile, Infra.IImpressoraNaoFiscal ImpressoraNaoFiscal)
        {
            System.Diagnostics.Process _process = new System.Diagnostics.Process();
            string chromePath = IO.Path.Combine(Environment.GetEnvironmentVariable("ProgramFiles(x86)"), "Google\\Chrome\\Application\\chrome.exe");

            if (!IO.File.Exists(chromePath))
            {
                // For example, "C:\Program Files (x86)\Google\Chrome\Application\chrome.exe"
                // becomes "C:\Program Files\Google\Chrome\Application\chrome.exe".
                chromePath = chromePath.Replace(" (x86)", "");
                if (!IO.File.Exists(chromePath))
                {
                    ImprimirPDFviaProgramaPadrao(pdfFile, ImpressoraNaoFiscal);
                    return;
                }
            }

            _process.StartInfo.FileName = chromePath;
            _process.StartInfo.Arguments = "\"" + pdfFile + "\"";
            _process.Start();
        }
        /// <summary>
        /// Prints in grayscale with Spire.PDF to the configured printer. The paper is sized from
        /// the first page only, so every page is printed on that page's dimensions.
        /// </summary>
        private static void ImprimirPDFviaSpire(string pdfFile, Infra.IImpressoraNaoFiscal ImpressoraNaoFiscal)
        {
            Spire.Pdf.PdfDocument doc = new Spire.Pdf.PdfDocument(pdfFile);

            //Set PrintController to StandardPrintController
            doc.PrintSettings.PrinterName = ImpressoraNaoFiscal.NomeImpressoraWindows;
            doc.PrintSettings.Color = false;
            // StandardPrintController prints without showing a progress dialog.
            doc.PrintSettings.PrintController = new System.Drawing.Printing.StandardPrintController();

            //Adjust page size to paper size
            System.Drawing.SizeF pdfPageSize = doc.Pages[0].Size;
            // PaperSize takes hundredths of an inch. Each dimension is scaled by 1.4 and
            // truncated, so a page of 204 by 600 gives paper of 285 by 840.
            int width = (int)(pdfPageSize.Width * 1.4);
            int height = (int)(pdfPageSize.Height * 1.4);
            System.Drawing.Printing.PaperSize paperSize = new System.Drawing.Printing.PaperSize("Custom",
                                                                                                    width,
                                                                                                    height);
            paperSize.RawKind = (int)PaperKind.Custom;
            doc.PageSettings.Orientation = Spire.Pdf.PdfPageOrientation.Portrait;


            doc.PrintSettings.PaperSize = paperSize;


            // Each page goes on one sheet at a custom scale of 90 percent.
            doc.PrintSettings.SelectSinglePageLayout(Spire.Pdf.Print.PdfSinglePageScalingMode.CustomScale, false, 90f);
            doc.PrintSettings.Duplex = System.Drawing.Printing.Duplex.Default;
            doc.Print();
        }
        /// <summary>
        /// Opens the cash drawer first when Gaveta is set, then hands the PDF to Adobe on a
        /// separate thread so the lookup and launch do not block the caller. Nothing happens
        /// without a printer name, and an empty file path still opens the drawer.
        /// </summary>
        private static void ImprimirPDFviaAdobeReader(string pdfFile, Infra.IImpressoraNaoFiscal ImpressoraNaoFiscal)
        {
            if (!string.IsNullOrWhiteSpace(ImpressoraNaoFiscal.NomeImpressoraWindows))
            {
                if (ImpressoraNaoFiscal.Gaveta)
                {
                    ImpressoraNaoFiscal.adicionarAberturaGaveta();
                    // imprimir sends the drawer command right away, ahead of the PDF job.
                    ImpressoraNaoFiscal.imprimir();
                }

                if (!string.IsNullOrWhiteSpace(pdfFile))
                {
                    // The thread is not joined; its errors are shown and logged there and never
                    // reach the caller.
                    System.Threading.Thread imprimir = new System.Threading.Thread(() => imprimirPDFviaAdobe_thread(pdfFile, ImpressoraNaoFiscal));
                    imprimir.Start();
                }
            }
        }
        /// <summary>
        /// Looks for Adobe in this order: the App Paths registry entry for Acrobat.exe, then the
        /// one for AcroRd32.exe, then two fixed install paths. A missing key in a chain returns
        /// null and the next call throws; the empty catch leaves path empty. If nothing is found,
        /// Process.Start fails on the empty file name and the catch below reports it.
        /// </summary>
        private static void imprimirPDFviaAdobe_thread(string pdfFile, Infra.IImpressoraNaoFiscal ImpressoraNaoFiscal)
        {
            string path = string.Empty;
            try
            {
                path = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software").OpenSubKey("Microsoft").OpenSubKey("Windows").OpenSubKey("CurrentVersion").OpenSubKey("App Paths").OpenSubKey("Acrobat.exe").GetValue(string.Empty).ToString();
            }
            catch (Exception)
            {
            }

            if (string.IsNullOrWhiteSpace(path))
            {
                try
                {
                    path = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software").OpenSubKey("Microsoft").OpenSubKey("Windows").OpenSubKey("CurrentVersion").OpenSubKey("App Paths").OpenSubKey("AcroRd32.exe").GetValue(string.Empty).ToString();
                }
                catch (Exception)
                {
                }
            }

            if (string.IsNullOrWhiteSpace(path))
            {
                if (IO.File.Exists("C:\\Program Files\\Adobe\\Acrobat DC\\Acrobat\\Acrobat.exe"))
                    path = "C:\\Program Files\\Adobe\\Acrobat DC\\Acrobat\\Acrobat.exe";

                else if (IO.File.Exists("C:\\Program Files (x86)\\Adobe\\Acrobat Reader DC\\Reader\\AcroRd32.exe"))
                    path = "C:\\Program Files (x86)\\Adobe\\Acrobat Reader DC\\Reader\\AcroRd32.exe";
            }




            try
            {
                System.Diagnostics.ProcessStartInfo ProcessInfo = new System.Diagnostics.ProcessStartInfo();
                ProcessInfo.Verb = "print";
                ProcessInfo.FileName = path;
                // /t passes the file and the printer name, each quoted so that names with spaces
                // stay whole.
                ProcessInfo.Arguments = string.Format("/n /s /h /t \"{0}\" \"{1}\"", pdfFile, ImpressoraNaoFiscal.NomeImpressoraWindows);
                ProcessInfo.CreateNoWindow = true;
                ProcessInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                ProcessInfo.UseShellExecute = false;

                System.Diagnostics.Process localizeProcess = System.Diagnostics.Process.Start(ProcessInfo);
                localizeProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;

            }
            catch (Exception ex)
            {
                ntClass.Forms.Message_Box.Error("Verifique a instalação do Adobe Reader\n" + path, "Falha ao imprimir", false);
                NtClass.Login.Log(ex.ToString(), "ImprimirPDFviaAdobeReader");
            }
        }
        /// <summary>
        /// Uses the shell printto verb, which passes the printer name to whichever program is
        /// registered for PDF files. It opens the drawer first when Gaveta is set and does nothing
        /// without a printer name. It is also the fallback when Chrome is missing.
        /// </summary>
        private static void ImprimirPDFviaProgramaPadrao(string pdfFile, Infra.IImpressoraNaoFiscal ImpressoraNaoFiscal)
        {
            if (!string.IsNullOrWhiteSpace(ImpressoraNaoFiscal.NomeImpressoraWindows))
            {
                if (ImpressoraNaoFiscal.Gaveta)
                {
                    ImpressoraNaoFiscal.adicionarAberturaGaveta();
                    ImpressoraNaoFiscal.imprimir();
                }
                if (!string.IsNullOrWhiteSpace(pdfFile))
                {
                    System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
                    info.Verb = "printto";
                    info.FileName = pdfFile;
                    info.Arguments = ImpressoraNaoFiscal.NomeImpressoraWindows;

                    info.CreateNoWindow = true;
                    info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;

                    System.Diagnostics.Process _process = new System.Diagnostics.Process();
                    _process.StartInfo = info;
                    _process.Start();
                }
            }
        }
        /// <summary>
        /// Renders text as a barcode of the given pixel size with no margin; for CODE_128 the
        /// readable text under the bars is left out. Any failure, such as characters the format
        /// rejects, returns null, so callers must check the result.
        /// </summary>
        public static System.Drawing.Image CodBar_to_BMP(int width, int height, string text, ZXing.BarcodeFormat barcodeFormat)
        {
            try
            {
                //default settings
                ZXing.BarcodeWriter barcodeWriter = new ZXing.BarcodeWriter();
                barcodeWriter.Options = new ZXing.Common.EncodingOptions
                {
                    Width = width,
                    Height = height,
                    Margin = 0
                };

                //encode
                barcodeWriter.Format = barcodeFormat;
                if (barcodeFormat == ZXing.BarcodeFormat.CODE_128)
                {
                    barcodeWriter.Options.PureBarcode = true; //remove texto 
                }

                //return barcode image
                System.Drawing.Bitmap barcodeBitmap = new System.Drawing.Bitmap(barcodeWriter.Write(text));
                return barcodeBitmap;
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Process-wide settings held in static fields and shared by every caller. Defaults are
        /// graphic mode on, no logo, zero margins, Largura 80 and the Spire route. DocumentoPDF
        /// converts the two margins from millimetres to points for an automatic page whose own side
        /// margins are both zero.
        /// </summary>
        public static class Settings
        {
            public static bool Ativo
            {
                get { return MODO_GRAFICO_ATIVO; }
                set { MODO_GRAFICO_ATIVO = value; }
            }
            public static string Logotipo
            {
                get { return LOGOTIPO; }
                set { LOGOTIPO = value; }
            }
            public static decimal MargemDireita
            {
                get { return MARGEM_DIREITA; }
                set { MARGEM_DIREITA = value; }
            }
            public static decimal MargemEsquerda
            {
                get { return MARGEM_ESQUERDA; }
                set { MARGEM_ESQUERDA = value; }
            }
            public static int Largura
            {
                get { return LARGURA_CUPOM; }
                set { LARGURA_CUPOM = value; }
            }
            public static PrgImpressao ModoImpressao
            {
                get { return MODO_IMPRESSAO; }
                set { MODO_IMPRESSAO = value; }
            }
            /// <summary>
            /// Has no backing field, so it starts as null, which ImprimirPDF treats as empty.
            /// </summary>
            public static string SalvarComo { get; set; }


            static bool MODO_GRAFICO_ATIVO = true;
            static string LOGOTIPO = "";
            static decimal MARGEM_DIREITA = 0;
            static decimal MARGEM_ESQUERDA = 0;
            static int LARGURA_CUPOM = 80;
            static PrgImpressao MODO_IMPRESSAO = PrgImpressao.Spire;
        }
        /// <summary>
        /// Numbered from 1, so the default value 0 is not a member and the switch in ImprimirPDF
        /// selects no route for it.
        /// </summary>
        public enum PrgImpressao
        {
            Spire = 1,
            AdobeReader = 2,
            Prg_Padrão = 3,
            Chrome = 4
        }
    }
}
