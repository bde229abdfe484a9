/*
 * Builds Daruma command sequences on top of the two buffers of NaoFiscalBase. Text and bold codes
 * go into the current line buffer. QR codes, barcodes, paper cut and drawer opening first flush
 * that line, so their commands land in the full content in order.
 */
using ImpressaoNaoFiscal.Infra;
using System;

namespace ImpressaoNaoFiscal.Daruma
{
    /// <summary>
    /// Daruma DR700 pela fila do Windows, com os comandos do modo Daruma da impressora.
    /// </summary>
    public class DR_700 : NaoFiscalBase
    {
        private const string HABILITA_NEGRITO = "\x11";   //DC1
        private const string DESABILITA_NEGRITO = "\x13"; //DC3

        public override void adicionarQrCode(string texto, GrauCorrecaoQrCode grauQrCode)
        {
            zerarBuffer();
            _BufferLinha.Append("\x1b" + "j" + "\x01"); //centraliza
            _BufferLinha.Append("\x1b" + (char)0x81);
            // The length field counts the text plus 2 and is split into low and high bytes, so 300
            // characters give 302, sent as 46 then 1.
            _BufferLinha.Append((char)((texto.Length + 2) & 0xFF)); //tamanho + 2: byte baixo
            _BufferLinha.Append((char)((texto.Length + 2) >> 8));   //tamanho + 2: byte alto
            _BufferLinha.Append((char)4);                            //largura do módulo
            _BufferLinha.Append(grauQrCode == GrauCorrecaoQrCode.Quartil ? 'Q' : 'M');
            _BufferLinha.Append(texto);
            _BufferLinha.Append("\n");
            _BufferLinha.Append("\x1b" + "j" + "\x00");
            zerarBuffer();
        }

        /// <summary>
        /// Código de barras: ESC b tipo largura altura legenda dados NUL (Code128 aceita até 22 caracteres).
        /// </summary>
        public override void adicionarCodigoBarras(string texto, TipoCodigoBarras tipoCodigo)
        {
            char tipo;
            switch (tipoCodigo)
            {
                // EAN codes are cut to 12 or 7 characters (for example, 13 digits become the first
                // 12); shorter text passes unchanged, and any other type keeps the full text.
                case TipoCodigoBarras.EAN_13: tipo = (char)1; texto = texto.Substring(0, Math.Min(12, texto.Length)); break;
                case TipoCodigoBarras.EAN_08: tipo = (char)2; texto = texto.Substring(0, Math.Min(7, texto.Length)); break;
                default: tipo = (char)5; break;
            }
            zerarBuffer();
            _BufferLinha.Append("\x1b" + "j" + "\x01");
            _BufferLinha.Append("\x1b" + "b" + tipo + (char)2 + (char)50 + (char)0 + texto + "\x00");
            _BufferLinha.Append("\n");
            _BufferLinha.Append("\x1b" + "j" + "\x00");
            zerarBuffer();
        }

        public override void habilitarNegrito()
        {
            // The bold byte stays in the line buffer; retornarStringSemCaracteresControle strips
            // it so TamanhoLinha does not count it as a column.
            _BufferLinha.Append(HABILITA_NEGRITO);
        }

        public override void desabilitarNegrito()
        {
            _BufferLinha.Append(DESABILITA_NEGRITO);
        }

        public override void adicionarCortePapel()
        {
            pularLinha(1);
            // The cut command goes straight into the full content after a line break, so it never
            // counts toward the width of a line.
            _ConteudoCompleto.Append("\x1b" + "m");
        }

        public override void adicionarAberturaGaveta()
        {
            zerarBuffer();
            _ConteudoCompleto.Append("\x1b" + "p");
        }

        public override string retornarStringSemCaracteresControle(string texto)
        {
            return texto.Replace(HABILITA_NEGRITO, "").Replace(DESABILITA_NEGRITO, "");
        }
    }
}
