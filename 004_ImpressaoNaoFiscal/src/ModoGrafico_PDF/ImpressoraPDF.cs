using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using ImpressaoNaoFiscal.Infra;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace ImpressaoNaoFiscal.ModoGrafico_PDF {
    /// <summary>
    /// Impressora que imprime em PDF
    /// </summary>
    public class ImpressoraPDF : NaoFiscalBase {

        #region Atributos
        /// <summary>
        /// Single-column table that holds the current receipt until imprimir. StartPDF replaces it.
        /// </summary>
        PdfPTable tabelaPDF;
        Font font_Atual;
        /// <summary>
        /// Esse modelo de impressora não possuí gaveta, então este comando é sempre FALSE
        /// </summary>
        public override bool Gaveta { get => false; set { } }
        public Font font_Normal = null;
        public Font font_Bold = null;
        #endregion
        /// <summary>
        /// Construtor da impressora PDF
        /// </summary>
        public ImpressoraPDF() {
            QuantidadeColunas = 54;
            // FontFactory registration is static, so the Windows fonts also become available to
            // FontePDF lookups in CelulaPDF.
            FontFactory.RegisterDirectory(@"C:\Windows\Fonts");
            font_Normal = FontFactory.GetFont("Consolas".ToLower(), 6.7f, Font.NORMAL);
            font_Bold = FontFactory.GetFont("Consolas".ToLower(), 6.7f, Font.BOLD);
            StartPDF();
        }
        /// <summary>
        /// Inicia a criação de um novo PDF a partir da configuração de impressão.
        /// </summary>
        private void StartPDF() {
            font_Atual = font_Normal;
            // Width in mm is 78 minus both margins. For example, margins of 2 and 2 give 74 mm,
            // about 209.8 pt, inside the 80 mm page.
            float largura = (float)(new decimal(78) - ModoGraficoPDF.Settings.MargemEsquerda - ModoGraficoPDF.Settings.MargemDireita);
            tabelaPDF = new PdfPTable(1);
            tabelaPDF.TotalWidth = Utilities.MillimetersToPoints(largura);
            // A locked width lets iText compute TotalHeight before the table is added to a
            // document. SalvarPDF needs that to size the page.
            tabelaPDF.LockedWidth = true;
        }

        /// <summary>
        /// Impressora PDF ignora esse comando
        /// </summary>
        public override void adicionarAberturaGaveta() {
            //Intencionalmente em branco
        }
        /// <summary>
        /// Realiza a impressão do código de barras.
        /// 
        /// Suporte para os padrões CODE_128, EAN_13 e EAN_08
        /// </summary>
        /// <param name="texto">Valor do código de barras a ser impresso</param>
        /// <param name="tipoCodigo">Tipo do código de barra a ser impresso</param>
        public override void adicionarCodigoBarras(string texto, TipoCodigoBarras tipoCodigo) {
            // Buffered text is flushed first so it keeps its place before the barcode. For
            // unsupported types the flush still happens but no image is added.
            sendBufferToPDF();
            Image imgBarCode;
            switch (tipoCodigo) {
                case TipoCodigoBarras.CODE_128_C:
                    imgBarCode = Image.GetInstance(ModoGraficoPDF.CodBar_to_BMP(150, 30, texto, ZXing.BarcodeFormat.CODE_128), BaseColor.WHITE);
                    break;
                case TipoCodigoBarras.EAN_13:
                    imgBarCode = Image.GetInstance(ModoGraficoPDF.CodBar_to_BMP(100, 60, texto, ZXing.BarcodeFormat.EAN_13), BaseColor.WHITE);
                    break;
                case TipoCodigoBarras.EAN_08:
                    imgBarCode = Image.GetInstance(ModoGraficoPDF.CodBar_to_BMP(80, 60, texto, ZXing.BarcodeFormat.EAN_8), BaseColor.WHITE);
                    break;
                default:
                    return;
            }

            // fit = true scales the barcode to the column width. The QR code below uses false and
            // keeps its native 150 px size.
            PdfPCell cell = new PdfPCell(imgBarCode, true);
            cell.Border = 0;
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            tabelaPDF.AddCell(cell);
        }

        /// <summary>
        /// Impressora PDF não corta o papel, apenas adiciona 3 linhas em branco
        /// </summary>
        public override void adicionarCortePapel() {
            pularLinha(3);
        }

        /// <summary>
        /// Realiza a impressão do QrCode.
        /// </summary>
        /// <param name="texto">Valor do código de barras a ser impresso</param>
        /// <param name="grauQrCode">Grau de correção do QrCode</param>
        public override void adicionarQrCode(string texto, GrauCorrecaoQrCode grauQrCode) {
            sendBufferToPDF();
            Image imgBarCode = Image.GetInstance(ModoGraficoPDF.CodBar_to_BMP(150, 150, texto, ZXing.BarcodeFormat.QR_CODE), BaseColor.WHITE);
            PdfPCell cell = new PdfPCell(imgBarCode, false);
            cell.Border = 0;
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            tabelaPDF.AddCell(cell);
        }

        /// <summary>
        /// Desabilita a impressão em negrito da PDF
        /// </summary>
        public override void desabilitarNegrito() {
            // Flush before switching font so text already buffered keeps the font it was written
            // in.
            sendBufferToPDF();
            font_Atual = font_Normal;
        }
        /// <summary>
        /// Habilita a impressão em negrito da PDF
        /// </summary>
        public override void habilitarNegrito() {
            // Flush before switching font so text already buffered keeps the font it was written
            // in.
            sendBufferToPDF();
            font_Atual = font_Bold;
        }
        /// <summary>
        /// Finaliza o processo de impressão da PDF de acordo com as configurações de impressão da PDF.
        /// Os casos possíveis são 1 (Manter o arquivo PDF salvo), 2 (Abrir o arquivo PDF) e 3 (Imprimir o arquivo PDF por uma impressora windows)
        /// </summary>
        public override void imprimir() {
            Gaveta = false;

            //Gerando o arquivo PDF primeiro, após gerar o documento realiza uma das 3 ações a seguir.
            string fileNamePDF = ModoGraficoPDF.Settings.SalvarComo;

            //Caso não tenha nome de arquivo definido, solicitar 2a via e salva o arquivo com o numero de 2a via.
            if (string.IsNullOrWhiteSpace(fileNamePDF)) fileNamePDF = SegundaViaFileName();

            // The file is always written first. The branches below only decide what happens with
            // it afterwards.
            SalvarPDF(fileNamePDF);

            //Após ter salvado o PDF, aqui temos 3 casos:
            //
            //1: foi definido um nome de arquivo, é para manter o arquivo PDF salvo.
            //Nenhuma ação necessária.
            if (!string.IsNullOrWhiteSpace(ModoGraficoPDF.Settings.SalvarComo)) { }
            //2: não há impressora windows atribuída, abre o PDF na tela
            else if (string.IsNullOrWhiteSpace(NomeImpressoraWindows)) {
                //Abrir o arquivo PDF através do Windows
                ProcessStartInfo info = new ProcessStartInfo();
                // Starting a .pdf path only works with shell execute, which is the .NET Framework
                // default. The file then opens in the associated viewer.
                info.FileName = fileNamePDF;
                info.WindowStyle = ProcessWindowStyle.Normal;
                Process process = new Process();
                process.StartInfo = info;
                process.Start();
            }
            //3: enviar o PDF para o modo grafico nesse modelo será enviado para a impressora atribuida.
            else ModoGraficoPDF.ImprimirPDF(fileNamePDF, this);

            //Após executar a impressão, limpar a variavel para evitar que uma impressão perdida seja salva no lugar errado. Inicar novamente as configurações das pdfs
            ModoGraficoPDF.Settings.SalvarComo = "";
            //Começa a criar um novo PDF ao final da impressão.
            StartPDF();
        }
        /// <summary>
        /// Finaliza o processo de impressão da PDF de acordo com as configurações de impressão da PDF, para esse modelo o parametro "nomeDocumento" não é utilizado.
        /// Os casos possíveis são 1 (Manter o arquivo PDF salvo), 2 (Abrir o arquivo PDF) e 3 (Imprimir o arquivo PDF por uma impressora windows)
        /// </summary>
        public override void imprimir(string nomeDocumento) => imprimir();

        /// <summary>
        /// Aguardar final do pedido de impressão, para o modelo de impressora PDF, assume-se que o tempo de impressão se completa no momento da chamada da função.
        /// </summary>
        /// <param name="tempoEmSegundos">Tempo em Segundos que deseja aguardar pelo termino de impressão</param>
        public override bool AguardarFinalImpressao(int tempoEmSegundos) => true;

        /// <summary>
        /// Para o modelo de impressora PDF, a impressora está sempre pronta.
        /// </summary>
        public override bool ImpressoraEstaPronta() => true;
        /// <summary>
        /// Limpa o buffer de informações para imprimir no formato desejado, para o caso de PDF, esse comando não é utilizado.
        /// </summary>
        /// <param name="nomeDocumento">Nome que deseja utilizar para o arquivo PDF</param>
        public override void LimparBufferImpressao(string nomeDocumento = "") { }

        #region "Metodos Internos e privados do Gerador de PDFs"
        private void sendBufferToPDF() {
            // Saved content and the current line are joined, and each line becomes one borderless
            // cell.
            string texto = (this._ConteudoCompleto.ToString() + this._BufferLinha.ToString()).Replace("\n", ('\n').ToString());
            string[] linhas = texto.Split('\n');

            // Both buffers are cleared before the cells are added, so the same text is never sent
            // twice.
            this._BufferLinha = new StringBuilder();
            this._ConteudoCompleto = new StringBuilder();

            for (int i = 0; i < linhas.Length; i++) {
                // An empty line becomes two spaces so its cell keeps a line's height. The empty
                // piece after a final newline is dropped, so "A\n\nB\n" gives "A", "  ", "B".
                if (linhas[i].Length == 0) {
                    if (i + 1 == linhas.Length)
                        continue;
                    else
                        linhas[i] = "  ";
                }

                // A lone carriage return in the first line produces no cell.
                if (linhas[i] == "\r" && i == 0)
                    continue;


                Phrase phrase = new Phrase(linhas[i], font_Atual);
                PdfPCell cell = new PdfPCell(phrase);
                cell.Border = PdfPCell.NO_BORDER;
                cell.HorizontalAlignment = Element.ALIGN_LEFT;
                tabelaPDF.AddCell(cell);
            }
        }
        private void SalvarPDF(string fileNamePDF) {
            sendBufferToPDF();
            float Sup, Inf;
            Sup = Utilities.MillimetersToPoints((float)ModoGraficoPDF.Settings.MargemEsquerda);
            Inf = Utilities.MillimetersToPoints((float)ModoGraficoPDF.Settings.MargemDireita);

            // Adds LinhasFinalCupom right-aligned rows. Only the last one holds a dot, so the
            // final row has visible content.
            if (LinhasFinalCupom > 0) {
                for (int i = 0; i < LinhasFinalCupom; i++) {
                    Phrase phrase;
                    if (i == LinhasFinalCupom - 1)
                        phrase = new Phrase(".  ", font_Normal);
                    else
                        phrase = new Phrase("  ", font_Normal);
                    PdfPCell cell1 = new PdfPCell(phrase);
                    cell1.Colspan = 4;
                    cell1.Border = PdfPCell.NO_BORDER;
                    cell1.HorizontalAlignment = Element.ALIGN_RIGHT;
                    tabelaPDF.AddCell(cell1);
                }
            }
            // The page is 80 mm wide and the table height plus 10 pt tall. It must be created
            // after all rows are added, because later rows would not fit.
            Document Documento = new Document(new Rectangle(Utilities.MillimetersToPoints(80), tabelaPDF.TotalHeight + 10), Sup, Inf, 00, 00);
            // FileMode.Create overwrites any existing file with that name.
            PdfWriter writer = PdfWriter.GetInstance(Documento, new FileStream(fileNamePDF, FileMode.Create));

            Documento.Open();

            Documento.Add(tabelaPDF);

            Documento.Close();
        }
        /// <summary>
        /// Função para capturar a proxima disponibilidade de nome de PDFs para usar como 2a via.
        /// 
        /// Exemplo: C:\NtDir\SegundaViaPDF\AnoMês\Dia\Doc_000001.pdf
        /// </summary>
        /// <returns>Retorna o caminho da pasta e o nome do próximo documento a ser salvo como 2a via</returns>
        public static string SegundaViaFileName() {
            // The folder is C:\NtDir\SegundaViaPDF\yyyyMM\dd\, a new one each day.
            string pathSegundaVia = @"C:\NtDir\SegundaViaPDF\" + DateTime.Now.ToString("yyyyMM") + @"\" + DateTime.Now.Day.ToString("00") + @"\";

            //Reseta a contagem de 2a vias
            if (!Directory.Exists(pathSegundaVia)) {
                Directory.CreateDirectory(pathSegundaVia);
                SequenciaSegundaVia = 0;
            }

            string fileNameSegundaVia = "";
            // The counter increases until the name is free. Files already in the folder are
            // skipped, never overwritten.
            do {
                SequenciaSegundaVia++;
                fileNameSegundaVia = pathSegundaVia + "Doc_" + SequenciaSegundaVia.ToString("000000") + ".pdf";
            } while (File.Exists(fileNameSegundaVia));

            return fileNameSegundaVia;
        }
        /// <summary>
        /// Contador da sequência de segundas vias
        /// </summary>
        private static int SequenciaSegundaVia = 1;
        #endregion
    }
}
