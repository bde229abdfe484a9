/*
 * Builds PDF tables for iTextSharp from cells configured with chained setters, where each setter
 * returns the same object. TabelaPDF gives each new CelulaPDF its current border and alignment,
 * and for text cells its font. It keeps the cells in insertion order. When the table's
 * IDocumentoPdf.GetObject is called, it creates a PdfPTable with the chosen column count. It then
 * asks each cell for its PdfPCell, which holds text, a barcode, a QR code or an image file,
 * depending on the cell's EnumTipoDado. FontePDF describes a font by name, size and style and
 * offers ready-made presets.
 */
using System;
using System.Collections.Generic;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf {
    public class CelulaPDF {
        /// <summary>
        /// Colspan and rowspan start at 1, so the cell fills one grid slot; any value set later is
        /// copied to the PdfPCell unchanged.
        /// </summary>
        int colspan = 1;
        int rowspan = 1;
        EnumBorda border = EnumBorda.Todas;
        AlinhamentoHorizontal AlinhamentoHorizontal = AlinhamentoHorizontal.Esquerda;
        AlinhamentoVertical AlinhamentoVertical = AlinhamentoVertical.Superior;
        string dado = string.Empty;
        EnumTipoDado tipoDado = EnumTipoDado.Texto;
        /// <summary>
        /// A null font means CellPhrase builds the Phrase without a font, so iTextSharp's default
        /// font is used.
        /// </summary>
        FontePDF fonte = null;

        public CelulaPDF(string dado, EnumTipoDado tipoDado = EnumTipoDado.Texto) {
            this.dado = dado;
            this.tipoDado = tipoDado;
        }

        public CelulaPDF SetColspan(int colspan) {
            this.colspan = colspan;
            return this;
        }
        public CelulaPDF SetRowspan(int rowspan) {
            this.rowspan = rowspan;
            return this;
        }
        public CelulaPDF SetBorder(EnumBorda border) {
            this.border = border;
            return this;
        }
        public CelulaPDF SetAlinhamentoHorizontal(AlinhamentoHorizontal horizontal) {
            this.AlinhamentoHorizontal = horizontal;
            return this;
        }
        public CelulaPDF SetAlinhamentoVertical(AlinhamentoVertical vertical) {
            this.AlinhamentoVertical = vertical;
            return this;
        }
        /// <summary>
        /// Define a fonte que será utilizada para essa celula (Caso não defina, será utilizada a fonte padrão).
        /// </summary>
        public CelulaPDF SetFonte(FontePDF fontePdf = null) {
            fonte = fontePdf;
            return this;
        }

        internal iTextSharp.text.pdf.PdfPCell GetPdfPCell() {
            iTextSharp.text.pdf.PdfPCell cell = null;

            // Texto and any type not listed become text. The four barcode types share CellCodbar,
            // which switches on tipoDado again, and Imagem treats dado as an image source.
            if (tipoDado == EnumTipoDado.Texto) cell = CellPhrase();
            else if (tipoDado == EnumTipoDado.EAN13) cell = CellCodbar();
            else if (tipoDado == EnumTipoDado.EAN8) cell = CellCodbar();
            else if (tipoDado == EnumTipoDado.Code128) cell = CellCodbar();
            else if (tipoDado == EnumTipoDado.QrCode) cell = CellCodbar();
            else if (tipoDado == EnumTipoDado.Imagem) cell = CellImage();
            else cell = CellPhrase();

            // Layout is applied after the content is built, so every content type gets the same
            // span, border and alignment. The enum values are cast straight to int, so they must
            // equal iTextSharp's border and alignment codes.
            cell.Colspan = colspan;
            cell.Rowspan = rowspan;
            cell.Border = (int)border;
            cell.HorizontalAlignment = (int)this.AlinhamentoHorizontal;
            cell.VerticalAlignment = (int)this.AlinhamentoVertical;
            return cell;
        }

        private PdfPCell CellPhrase() {
            // The font is looked up in FontFactory by its lowercased name, the same way
            // ImpressoraPDF gets Consolas. A font that is not registered there yields
            // FontFactory's fallback instead of the named face.
            Phrase phrase = fonte == null? new Phrase(dado) : new Phrase(dado, FontFactory.GetFont(fonte.Nome.ToLower(), fonte.Tamanho, (int)fonte.Estilo));
            return new PdfPCell(phrase);
        }
        private PdfPCell CellCodbar() {
            Image imgBarCode = null;
            // Only EAN13, EAN8, Code128 and QrCode are routed here, so the default branch draws
            // Code128 at 150x30. EAN13 uses 100x60 and EAN8 uses 80x60.
            switch (tipoDado) {
                case EnumTipoDado.EAN13:
                    imgBarCode = Image.GetInstance(ModoGraficoPDF.CodBar_to_BMP(100, 60, dado, ZXing.BarcodeFormat.EAN_13), BaseColor.WHITE);
                    break;
                case EnumTipoDado.EAN8:
                    imgBarCode = Image.GetInstance(ModoGraficoPDF.CodBar_to_BMP(80, 60, dado, ZXing.BarcodeFormat.EAN_8), BaseColor.WHITE);
                    break;
                case EnumTipoDado.QrCode:
                    // The QR code is drawn directly with ZXing at 300x300 with zero margin instead
                    // of through CodBar_to_BMP, and the result is wrapped in a Bitmap for
                    // iTextSharp.
                    ZXing.BarcodeWriter wr = new ZXing.BarcodeWriter();
                    ZXing.Common.EncodingOptions EO = new ZXing.Common.EncodingOptions() { Width = 300, Height = 300, Margin = 0 };
                    wr.Options = EO;
                    wr.Format = ZXing.BarcodeFormat.QR_CODE;
                    var imgBarCodeSystemDrawing = new System.Drawing.Bitmap(wr.Write(dado));
                    imgBarCode = Image.GetInstance(imgBarCodeSystemDrawing, BaseColor.WHITE);
                    break;
                default:
                    imgBarCode = Image.GetInstance(ModoGraficoPDF.CodBar_to_BMP(150, 30, dado, ZXing.BarcodeFormat.CODE_128), BaseColor.WHITE);
                    break;
            }

            // Passing true scales the image to fit the cell, so the pixel sizes above set the
            // proportions, not the printed size.
            return new PdfPCell(imgBarCode, true);
        }
        private PdfPCell CellImage() {
            // Here dado is passed to Image.GetInstance as the image's file name or path, not as
            // text.
            Image iTextImage = Image.GetInstance(dado);
            return new PdfPCell(iTextImage, true);
        }
    }
    /// <summary>
    /// The property defaults (Consolas, 6.7, Normal) match the MuitoPequenaNormal preset and the
    /// fonts ImpressoraPDF builds.
    /// </summary>
    public class FontePDF {
        public string Nome { get; set; } = "Consolas";
        public float Tamanho { get; set; } = 6.7f;
        public EnumEstiloFonte Estilo { get; set; } = EnumEstiloFonte.Normal;

        /// <summary>
        /// Each preset is an expression-bodied property, so every read returns a new FontePDF, and
        /// changing one does not affect later reads.
        /// </summary>
        public class Modelos {
            public static FontePDF Titulo => new FontePDF() {
                Nome = "Courier New",
                Tamanho = 15,
                Estilo = EnumEstiloFonte.Negrito,
            };
            public static FontePDF SubTitulo => new FontePDF() {
                Nome = "Times New Roman",
                Tamanho = 12,
                Estilo = EnumEstiloFonte.Negrito,
            };
            public static FontePDF SubTituloItalico => new FontePDF() {
                Nome = "Times New Roman",
                Tamanho = 12,
                Estilo = EnumEstiloFonte.Italico,
            };
            public static FontePDF MediaNormal => new FontePDF() {
                Nome = "Courier New",
                Tamanho = 11,
                Estilo = EnumEstiloFonte.Normal,
            };
            public static FontePDF MediaNegrito => new FontePDF() {
                Nome = "Courier New",
                Tamanho = 11,
                Estilo = EnumEstiloFonte.Negrito,
            };
            public static FontePDF PequenaNormal => new FontePDF() {
                Nome = "Courier New",
                Tamanho = 8,
                Estilo = EnumEstiloFonte.Normal,
            };
            public static FontePDF PequenaNegrito => new FontePDF() {
                Nome = "Courier New",
                Tamanho = 8,
                Estilo = EnumEstiloFonte.Negrito,
            };
            public static FontePDF PequenaNegritoItalico => new FontePDF() {
                Nome = "Courier New",
                Tamanho = 8,
                Estilo = EnumEstiloFonte.NegritoItalico,
            };
            public static FontePDF MuitoPequenaNormal => new FontePDF() {
                Nome = "Consolas",
                Tamanho = 6.7f,
                Estilo = EnumEstiloFonte.Normal,
            };
            public static FontePDF MuitoPequenaNegrito => new FontePDF() {
                Nome = "Consolas",
                Tamanho = 6.7f,
                Estilo = EnumEstiloFonte.Negrito,
            };

        }
    }
    public class TabelaPDF : IDocumentoPdf {
        int colunas = 1;
        float largura = 0;
        EnumBorda border = EnumBorda.Todas;
        AlinhamentoHorizontal AlinhamentoHorizontal = AlinhamentoHorizontal.Esquerda;
        AlinhamentoVertical AlinhamentoVertical = AlinhamentoVertical.Superior;
        FontePDF FontePadrao = null;
        DocumentoPDF.DimensaoDocumentoPDF DimensaoDocumento = null;

        readonly List<CelulaPDF> celulas = new List<CelulaPDF>();
        /// <summary>
        /// The document dimensions are optional. When they are given with a nonzero Largura, they
        /// override SetLargura in GetObject.
        /// </summary>
        public TabelaPDF(int colunas,DocumentoPDF.DimensaoDocumentoPDF dimensaoDocumento = null) {
            this.colunas = colunas;
            this.DimensaoDocumento = dimensaoDocumento;
        }

        public TabelaPDF SetLargura(float largura) {
            this.largura = largura;
            return this;
        }
        public TabelaPDF SetBorder(EnumBorda border) {
            this.border = border;
            return this;
        }
        public TabelaPDF SetAlinhamentoHorizontal(AlinhamentoHorizontal horizontal) {
            this.AlinhamentoHorizontal = horizontal;
            return this;
        }
        public TabelaPDF SetAlinhamentoVertical(AlinhamentoVertical vertical) {
            this.AlinhamentoVertical = vertical;
            return this;
        }
        /// <summary>
        /// Define a fonte padrão que será utilizada caso nenhuma seja definida na hora de criar a célula.
        /// </summary>
        public TabelaPDF SetFonte(FontePDF fonte = null) {
            this.FontePadrao = fonte;
            return this;
        }

        /// <summary>
        /// A font passed here wins; otherwise the table's FontePadrao is used. If both are null,
        /// the text gets iTextSharp's default font.
        /// </summary>
        public CelulaPDF AdicionarCelulaTexto(string texto = null, FontePDF fonte = null) {
            if (fonte == null) fonte = FontePadrao;
            // The table's border and alignment are copied at the moment the cell is added. Calling
            // SetBorder or alignment setters on the table afterwards does not change cells already
            // added.
            CelulaPDF celula = new CelulaPDF(texto, EnumTipoDado.Texto)
                .SetBorder(border)
                .SetAlinhamentoHorizontal(this.AlinhamentoHorizontal)
                .SetAlinhamentoVertical(this.AlinhamentoVertical)
                .SetFonte(fonte);

            celulas.Add(celula);
            // The list holds the same reference that is returned, so SetColspan or SetFonte called
            // by the caller afterwards still appear when GetObject runs.
            return celula;
        }
        /// <summary>
        /// Image and barcode cells get no font, since only CellPhrase uses one.
        /// </summary>
        public CelulaPDF AdicionarCelulaImagem(string nomeArquivo) {
            CelulaPDF celula = new CelulaPDF(nomeArquivo, EnumTipoDado.Imagem)
                .SetBorder(border)
                .SetAlinhamentoHorizontal(this.AlinhamentoHorizontal)
                .SetAlinhamentoVertical(this.AlinhamentoVertical);

            celulas.Add(celula);
            return celula;
        }
        public CelulaPDF AdicionarCelulaCodigoBarras(string dado, EnumTipoDado tipoCodigoBarras) {
            CelulaPDF celula = new CelulaPDF(dado, tipoCodigoBarras)
                .SetBorder(border)
                .SetAlinhamentoHorizontal(this.AlinhamentoHorizontal)
                .SetAlinhamentoVertical(this.AlinhamentoVertical);

            celulas.Add(celula);
            return celula;
        }

        /// <summary>
        /// This is an explicit interface implementation, so it can only be reached through an
        /// IDocumentoPdf reference. Each call builds a new PdfPTable from the current cell list.
        /// </summary>
        iTextSharp.text.IElement IDocumentoPdf.GetObject() {
            PdfPTable tabela = new PdfPTable(colunas);
            // A positive largura fixes the table width in points. LockedWidth makes iTextSharp use
            // TotalWidth instead of a percentage of the page.
            if (largura > 0) {
                tabela.TotalWidth = largura;
                tabela.LockedWidth = true;
            }
            // The document width wins over SetLargura because it is assigned second. For example,
            // Largura 226 with margins of 5 each gives 226-5-5-10 = 206.
            if (DimensaoDocumento != null && DimensaoDocumento.Largura != 0) {
                tabela.TotalWidth = DimensaoDocumento.Largura - DimensaoDocumento.MargemDireita - DimensaoDocumento.MargemEsquerda - 10;
                tabela.LockedWidth = true;
            }

            // The cells fill the rows left to right in the order they were added, using the column
            // count from the constructor. Each colspan takes up that many columns.
            foreach (CelulaPDF celula in celulas) {
                tabela.AddCell(celula.GetPdfPCell());
            }

            return tabela;
        }
    }
}
