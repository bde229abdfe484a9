using System;
using System.Collections.Generic;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.IO;

using ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf;

namespace ImpressaoNaoFiscal.ModoGrafico_PDF
{
    public class DocumentoPDF
    {
        private List<IDocumentoPdf> elementos = new List<IDocumentoPdf>();
        private DocumentoPdf.EnumPagina TamanhoPagina = DocumentoPdf.EnumPagina.A4;
        private FontePDF FontePadrao = null;

        #region Propriedades
        public DimensaoDocumentoPDF DimensaoDocumento { get; } = new DimensaoDocumentoPDF();
        #endregion

        #region Construtores
        /// <summary>
        /// Cria um documento PDF de acordo com o tipo de papel definido.
        /// </summary>
        /// <param name="pagina">Tipo da página que será o documento.</param>
        public DocumentoPDF(DocumentoPdf.EnumPagina pagina = DocumentoPdf.EnumPagina.A4)
        {
            TamanhoPagina = pagina;
            // Registered on every instance so fonts in the Windows folder can be found by name.
            FontFactory.RegisterDirectory(@"C:\Windows\Fonts");
        }


        #endregion

        #region Funções Publicas
        public DocumentoPDF SetFontePadrao(FontePDF fonte = null)
        {
            FontePadrao = fonte;
            return this;
        }
        /// <summary>
        /// Cria uma tabela.
        /// </summary>
        /// <param name="colunas">n° de colunas da tabela</param>
        /// <param name="fontePDF">fonte padrão a ser usada no conteúdo da tabela</param>
        public TabelaPDF AdicionarTabela(int colunas, FontePDF fontePDF = null)
        {
            // A null font falls back to the document default, which may itself be null.
            if (fontePDF == null) fontePDF = FontePadrao;
            // Fixed width of 580 points; in Automatico mode this becomes the page width.
            TabelaPDF tabela = new TabelaPDF(colunas, DimensaoDocumento)
                .SetFonte(fontePDF)
                .SetLargura(580f);
            elementos.Add(tabela);
            return tabela;
        }
        public void SalvarPDF(String nomeArquivo)
        {
            // Must run before the Document is built, because it fills in the page size and margins
            // that the constructor reads.
            iTextSharp.text.Rectangle tamanhoPagina = CalcularTamanhoPagina();
            Document doc = new Document(tamanhoPagina, DimensaoDocumento.MargemEsquerda, DimensaoDocumento.MargemDireita, DimensaoDocumento.MargemSuperior, DimensaoDocumento.MargemInferior);
            PdfWriter writer = PdfWriter.GetInstance(doc, new FileStream(nomeArquivo, FileMode.Create));
            doc.Open();

            //Grava todos os elementos na página
            foreach (var item in elementos)
                doc.Add(item.GetObject());

            doc.Close();
        }
        #endregion

        #region Classes Privadas
        /// <summary>
        /// Calcula o tamanho da página.        
        /// </summary>
        /// <returns>Tamanho da página</returns>
        private iTextSharp.text.Rectangle CalcularTamanhoPagina()
        {
            // Customizado uses whatever Largura and Altura the caller set on DimensaoDocumento;
            // unset values stay 0.
            if (TamanhoPagina == DocumentoPdf.EnumPagina.Customizado)
            {
                //Você gerencia a criação do tamanho da página.
            }
            else if (TamanhoPagina == DocumentoPdf.EnumPagina.Automatico)
            {
                //Cacula o tamanho do documento de acordo com o conteúdo que ele terá.


                if (DimensaoDocumento.MargemEsquerda == 0 && DimensaoDocumento.MargemDireita == 0)
                {
                    // Settings margins apply only when both side margins are still 0; top and
                    // bottom are not defaulted in this mode.
                    DimensaoDocumento.MargemEsquerda = iTextSharp.text.Utilities.MillimetersToPoints((float)ModoGraficoPDF.Settings.MargemEsquerda);
                    DimensaoDocumento.MargemDireita = iTextSharp.text.Utilities.MillimetersToPoints((float)ModoGraficoPDF.Settings.MargemDireita);
                }

                foreach (var item in elementos)
                {
                    if (item is TabelaPDF)
                    {
                        //O tamanho será baseado na primeira tabela encontrada...
                        PdfPTable tabela = (PdfPTable)item.GetObject();                        
                        // The page takes the first table's size, plus 10 points of height; with no
                        // table, the current size (0 by default) is kept.
                        DimensaoDocumento.Largura = tabela.TotalWidth;
                        DimensaoDocumento.Altura = tabela.TotalHeight + 10;
                        break;
                    }
                }

            }
            else
            {
                //Força tamanho da página A4
                DimensaoDocumento.Largura = 595;
                // 595 by 842 points is A4; any size set earlier is overwritten.
                DimensaoDocumento.Altura = 842;

                if (DimensaoDocumento.MargemEsquerda == 0 && DimensaoDocumento.MargemDireita == 0)
                {
                    // 5 mm is about 14.17 points. The default applies only when both margins of
                    // the pair are 0, so setting just one side leaves the other at 0.
                    DimensaoDocumento.MargemEsquerda = iTextSharp.text.Utilities.MillimetersToPoints(5);
                    DimensaoDocumento.MargemDireita = iTextSharp.text.Utilities.MillimetersToPoints(5);
                }

                if (DimensaoDocumento.MargemSuperior == 0 && DimensaoDocumento.MargemInferior == 0)
                {
                    DimensaoDocumento.MargemSuperior = iTextSharp.text.Utilities.MillimetersToPoints(5);
                    DimensaoDocumento.MargemInferior = iTextSharp.text.Utilities.MillimetersToPoints(5);
                }

            }


            return new iTextSharp.text.Rectangle(DimensaoDocumento.Largura, DimensaoDocumento.Altura);
        }

        public class DimensaoDocumentoPDF
        {
            public float Largura { get; set; } = 0;
            public float Altura { get; set; } = 0;
            public float MargemEsquerda { get; set; } = 0;
            public float MargemDireita { get; set; } = 0;
            public float MargemSuperior { get; set; } = 0;
            public float MargemInferior { get; set; } = 0;

            /// <summary>
            /// Define a largura da página em milimetros.
            /// </summary>
            public void SetLarguraPaginaMilimetro(int largura)
            {
                // Whole millimetres are converted to points: 80 mm gives about 226.8.
                Largura = iTextSharp.text.Utilities.MillimetersToPoints(largura);
            }
            /// <summary>
            /// Define a altura da página em milimetros.
            /// </summary>
            public void SetAlturaPaginaMilimetro(int altura)
            {
                Altura = iTextSharp.text.Utilities.MillimetersToPoints(altura);
            }
        }
        #endregion
    }


}
