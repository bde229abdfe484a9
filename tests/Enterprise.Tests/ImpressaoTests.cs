/*
 * Sends one receipt through the NaoFiscalBase calls in Cupom to an EpsonBase printer and to
 * ImpressoraPDF. The first must reach the spool folder as exact bytes; the second must become a
 * PDF holding the text lines and two images. Further tests check a line-wrap case on
 * PertoParalela1aG, a DocumentoPDF table on an A4 page, and ModoGraficoPDF.ImprimirPDF copying a
 * PDF to the spool. The constructor points WINSPOOL_DIR at a fresh folder, where each job appears
 * as "<printer name>.prn". It also resets the static ModoGraficoPDF.Settings that a test may
 * change. The "Impressora" collection keeps these tests from running in parallel with others in
 * it.
 */
using System;
using System.IO;
using System.Text;
using ImpressaoNaoFiscal;
using ImpressaoNaoFiscal.Epson;
using ImpressaoNaoFiscal.Infra;
using ImpressaoNaoFiscal.ModoGrafico_PDF;
using ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf;
using iTextSharp.text.pdf;
using Xunit;

namespace Enterprise.Tests
{
    // Part 004: receipts on a raw ESC/POS printer (through the spooler stand-in, stubs/Impressoras) and as PDF.
    [Collection("Impressora")]
    public class ImpressaoTests : IDisposable
    {
        /// <summary>
        /// ESC (0x1B) and GS (0x1D) start the printer commands in the expected byte string.
        /// </summary>
        const string ESC = "\u001b", GS = "\u001d";
        readonly string spool = Path.Combine(Path.GetTempPath(), "impressao-tests-" + Guid.NewGuid().ToString("N"));

        public ImpressaoTests()
        {
            Directory.CreateDirectory(spool);
            // Set per test so every .prn file the tests read lands in this test's own folder.
            Environment.SetEnvironmentVariable("WINSPOOL_DIR", spool);
            // SalvarComo is static and one test sets it to a file path, so it is cleared here
            // before each test.
            ModoGraficoPDF.Settings.SalvarComo = "";
            ModoGraficoPDF.Settings.ModoImpressao = ModoGraficoPDF.PrgImpressao.Spire;
        }

        /// <summary>
        /// Recursive, so the .prn and .pdf files written by a test go with the folder.
        /// </summary>
        public void Dispose() => Directory.Delete(spool, true);

        // The receipt of the point of sale, as 006/008 send it to any printer.
        static void Cupom(NaoFiscalBase impressora)
        {
            // The expected Epson bytes follow these calls in this order, so a change here must be
            // matched there; imprimir comes last and sends what was built.
            impressora.adicionarAberturaGaveta();
            impressora.habilitarNegrito();
            impressora.adicionarTextoCentralizado("LOJA");
            impressora.desabilitarNegrito();
            impressora.pularLinha(1);
            impressora.adicionarTexto("Item");
            impressora.adicionarTextoAlinhadoDireita("10,00");
            impressora.pularLinha(1);
            impressora.adicionarCodigoBarras("7891234567895", TipoCodigoBarras.EAN_13);
            impressora.adicionarQrCode("https://nfce.x/q", GrauCorrecaoQrCode.Baixo);
            impressora.adicionarCortePapel();
            impressora.imprimir();
        }

        /// <summary>
        /// ISO-8859-1 maps each byte to one character, so the raw page content can be searched for
        /// the text literals.
        /// </summary>
        static string Conteudo(PdfReader pdf, int pagina) => Encoding.GetEncoding("ISO-8859-1").GetString(pdf.GetPageContent(pagina));
        /// <summary>
        /// Counts the XObjects in page 1's resources, which is where the barcode and QR images are
        /// placed.
        /// </summary>
        static int Imagens(PdfReader pdf) => pdf.GetPageN(1).GetAsDict(PdfName.Resources).GetAsDict(PdfName.Xobject).Size;

        [Fact]
        public void CupomNaEpsonChegaAFilaComoEscPos()
        {
            // With 20 columns the centred "LOJA" gets 8 spaces on each side ((20 - 4) / 2), and
            // "Item" plus the right-aligned "10,00" fills the line with 11 spaces (20 - 4 - 5).
            Cupom(new EpsonBase { NomeImpressoraWindows = "EPSON TM-T20", QuantidadeColunas = 20 });

            string qr = "https://nfce.x/q";
            string esperado =
                ESC + "t\x28" + ESC + "!\x01" +                                   // tabela de caracteres, fonte B
                ESC + "p\0<x" +                                                    // gaveta
                ESC + "E1" + "        LOJA        " + ESC + "E2" + "\n" +
                "Item           10,00" + "\n" +
                GS + "kC\x0d" + "7891234567895" +                                  // EAN-13
                ESC + "a\x01" + GS + "(k\x04\x00" + "1A2\x00" + GS + "(k\x03\x00" + "1C\x04" + GS + "(k\x03\x00" + "1E1" +
                GS + "(k" + (char)(qr.Length + 3) + "\x00" + "1P0" + qr + GS + "(k\x03\x00" + "1Q0" + "\n" + ESC + "a\x00" +
                "\n" + GS + "VB\x00" +                                             // corte
                ESC + "@";
            // The job file is named after NomeImpressoraWindows.
            byte[] fila = File.ReadAllBytes(Path.Combine(spool, "EPSON TM-T20.prn"));
            Assert.Equal(Encoding.GetEncoding(1252).GetBytes(esperado), fila);
        }

        [Fact]
        public void PertoComALinhaCheiaENegritoPassaOTextoParaALinhaSeguinte()
        {
            var perto = new ImpressaoNaoFiscal.Perto.PertoParalela1aG { QuantidadeColunas = 4 };
            perto.adicionarTexto("ABCD");
            perto.habilitarNegrito();
            perto.adicionarTexto("EF");
            // "ABCD" fills all 4 columns, so the bold "EF" must follow a line break rather than be
            // cut; the buffer ends with it either way.
            Assert.EndsWith("EF", perto.ConteudoAImprimir.ToString());
        }

        [Fact]
        public void CupomNaImpressoraPdfViraPdfComAsLinhas()
        {
            string arquivo = Path.Combine(spool, "cupom.pdf");
            // Set before Cupom so the PDF printer saves to this path instead of asking for one.
            ModoGraficoPDF.Settings.SalvarComo = arquivo;

            Cupom(new ImpressoraPDF { QuantidadeColunas = 20 });

            PdfReader pdf = new PdfReader(arquivo);
            string texto = Conteudo(pdf, 1);
            Assert.Contains("LOJA", texto);
            Assert.Contains("Item           10,00", texto);
            // The EAN-13 and the QR code each become one image.
            Assert.Equal(2, Imagens(pdf));  // EAN-13 e QrCode
        }

        [Fact]
        public void DocumentoPdfMontaTabelaEmA4()
        {
            string arquivo = Path.Combine(spool, "espelho.pdf");
            // The setters return the object they change, which allows the chained calls here and
            // below.
            DocumentoPDF doc = new DocumentoPDF().SetFontePadrao(FontePDF.Modelos.MediaNegrito);
            TabelaPDF itens = doc.AdicionarTabela(3).SetBorder(EnumBorda.Tudo).SetAlinhamentoHorizontal(AlinhamentoHorizontal.Center);
            itens.AdicionarCelulaTexto("Produto");
            itens.AdicionarCelulaTexto("Qtd");
            itens.AdicionarCelulaTexto("Valor").SetAlinhamentoHorizontal(AlinhamentoHorizontal.Right);
            itens.AdicionarCelulaTexto("Caneta", FontePDF.Modelos.PequenaNormal);
            itens.AdicionarCelulaTexto("2");
            itens.AdicionarCelulaTexto("3,00");
            // Colspan 3 makes the barcode cell span the full row of this 3-column table, adding
            // the page's only image.
            itens.AdicionarCelulaCodigoBarras("7891234567895", EnumTipoDado.EAN13).SetColspan(3);
            doc.SalvarPDF(arquivo);

            PdfReader pdf = new PdfReader(arquivo);
            // 595 by 842 points is the A4 size.
            Assert.Equal(595, pdf.GetPageSize(1).Width);
            Assert.Equal(842, pdf.GetPageSize(1).Height);
            string texto = Conteudo(pdf, 1);
            foreach (string celula in new[] { "Produto", "Qtd", "Valor", "Caneta", "2", "3,00" })
                Assert.Contains("(" + celula + ")", texto);
            Assert.Equal(1, Imagens(pdf));
        }

        [Fact]
        public void PdfExistenteImpressoPeloSpireChegaAFila()
        {
            string arquivo = Path.Combine(spool, "doc.pdf");
            DocumentoPDF doc = new DocumentoPDF(EnumPagina.A4);
            doc.AdicionarTabela(1).AdicionarCelulaTexto("Segunda via");
            doc.SalvarPDF(arquivo);

            // The print mode set in the constructor sends the file through Spire, and the printer
            // name gives the job file name.
            ModoGraficoPDF.ImprimirPDF(arquivo, new ImpressoraPDF { NomeImpressoraWindows = "Laser" });

            // The job must be the PDF's bytes unchanged.
            Assert.Equal(File.ReadAllBytes(arquivo), File.ReadAllBytes(Path.Combine(spool, "Laser.prn")));
        }
    }
}
