/*
 * Writes this printer family's escape sequences into the inherited _BufferLinha, overriding
 * NaoFiscalBase's QR code, barcode, bold, paper-cut and drawer commands and setting a 64-column
 * width. retornarStringSemCaracteresControle undoes part of that output so the text can be read
 * without the bold and cut sequences.
 */
using ImpressaoNaoFiscal.Infra;
using System;
using System.Text;

namespace ImpressaoNaoFiscal.Diebold
{
    public class DieboldBase : NaoFiscalBase
    {      
        public DieboldBase()
        {
            QuantidadeColunas = 64;
        }

        public override void adicionarQrCode(string texto, GrauCorrecaoQrCode grauQrCode)
        {
            // pl and ph are the low and high bytes of texto.Length + 3, sent in that order; on
            // little-endian hosts bytes 0 and 1 of the int hold them. Example: 300 characters give
            // 303 = 0x012F, so pl = 0x2F and ph = 0x01. The same pair heads each of the four
            // command blocks.
            int pl = 0;
            int ph = 0;
            if (BitConverter.IsLittleEndian)
            {
                pl = BitConverter.GetBytes(texto.Length + 3)[0];
                ph = BitConverter.GetBytes(texto.Length + 3)[1];
            }
            else
            {
                pl = BitConverter.GetBytes(texto.Length)[4] + 3;
                ph = BitConverter.GetBytes(texto.Length)[3];
            }

            //modelo do código de barras
            _BufferLinha.Append("\x1b" + "(" + "k" +
                                (char)pl + //pL 
                                (char)ph + //pH 
                                "1" + //cn
                                "C" + //fn
                                "\x04");  //n m (4)

            //nível de correção de erro
            _BufferLinha.Append("\x1b" + "(" + "k" + 
                                (char)pl + //p6 
                                (char)ph + //p7 
                                "1" + //cn
                                "E");//fn 
            // Low, Medium and Quartil append "0", "1" and "2"; any other value appends "3".
            if (grauQrCode == GrauCorrecaoQrCode.Low) _BufferLinha.Append("0"); 
            else if (grauQrCode == GrauCorrecaoQrCode.Medium) _BufferLinha.Append("1");
            else if (grauQrCode == GrauCorrecaoQrCode.Quartil) _BufferLinha.Append("2");
            else _BufferLinha.Append("3");

            _BufferLinha.Append("\x1b" + "(" + "k" + 
                                (char)pl + //p6 
                                (char)ph + //p7 
                                "1" + //cn
                                "P" + //fn
                                "0"); //dp

            // The data follows the "P" block header directly, and the "Q" block is appended last.
            _BufferLinha.Append (texto); //vetor com os dados             
            _BufferLinha.Append("\x1b" + "(" + "k" + 
                                (char)pl + //p6 
                                (char)ph + //p7 
                                "1" + //cn
                                "Q" + //fn
                                "0");//m 
        }

        public override void adicionarCodigoBarras(string texto, TipoCodigoBarras tipoCodigo)
        {
            _BufferLinha.Append("\x1b" + "|");
            // A type outside these three cases appends no type digit, but the rest of the sequence
            // is still written.
            switch (tipoCodigo)
            {
                case TipoCodigoBarras.CODE_128_C: _BufferLinha.Append("3"); break;
                case TipoCodigoBarras.EAN_13: _BufferLinha.Append("0"); break;
                case TipoCodigoBarras.EAN_08: _BufferLinha.Append("4"); break;
            }
            _BufferLinha.Append("d" + "" + "\x11"); //Altura do código de barras
            _BufferLinha.Append("\x04");  //Largura do código de barras            
            // The length goes out as a single character holding texto.Length, e.g. 13 for a
            // 13-digit EAN-13 string.
            _BufferLinha.Append((char)texto.Length);
            _BufferLinha.Append(texto);            
        }

        public override void habilitarNegrito()
        {
            _BufferLinha.Append("\x1b" + "E");
        }

        public override void desabilitarNegrito()
        {
            _BufferLinha.Append("\x1b" + "F");
        }

        public override void adicionarCortePapel()
        {
            _BufferLinha.Append("\x1b" + "w");
        }

        /// <summary>
        /// Removes exactly the sequences written by habilitarNegrito, desabilitarNegrito and
        /// adicionarCortePapel; the drawer sequence from adicionarAberturaGaveta stays in the text.
        /// </summary>
        public override string retornarStringSemCaracteresControle(string texto)
        {
            string HABILITA_NEGRITO = Char.ConvertFromUtf32(27) + "E";
            string DESABILITA_NEGRITO = Char.ConvertFromUtf32(27) + "F";
            string CORTE_PAPEL = Char.ConvertFromUtf32(27) + "w";

            return texto.Replace(HABILITA_NEGRITO, "")
                        .Replace(DESABILITA_NEGRITO, "")
                        .Replace(CORTE_PAPEL, "");
        }

        public override void adicionarAberturaGaveta()
        {
            _BufferLinha.Append("\x1b" + "&" + "0" + "!" + "z");
        }

    }
}
