/*
 * Drives a parallel receipt printer by building plain text with ESC bold codes in base-class
 * buffers and sending it raw to the Windows spooler. adicionarTexto wraps text to
 * QuantidadeColunas in the line buffer. imprimir feeds lines, flushes, sends everything encoded as
 * code page 850 and then starts a new content buffer. QR codes, barcodes and the cash drawer throw
 * NotImplementedException, so callers must not request them for this printer; the paper cut does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Drawing.Printing;
using System.Runtime.InteropServices;

namespace ImpressaoNaoFiscal.Perto
{
    public class PertoParalela1aG : Infra.NaoFiscalBase
    {

        public override void adicionarQrCode(string texto, Infra.GrauCorrecaoQrCode grauQrCode)
        {
            throw new NotImplementedException("IMPRESSORA 'PertoParalela' NÃO SUPORTA QR-CODE");
        }
        public override void adicionarCodigoBarras(string texto, Infra.TipoCodigoBarras tipoCodigo)
        {
            throw new NotImplementedException("IMPRESSORA 'PertoParalela' NÃO SUPORTA CÓDIGO DE BARRAS");
        }
        public override void habilitarNegrito()
        {
            _BufferLinha.Append((char)27);
            _BufferLinha.Append('E');
        }
        public override void desabilitarNegrito()
        {
            _BufferLinha.Append((char)27);
            _BufferLinha.Append('F');
        }
        public override void adicionarCortePapel()
        {
        }
        public override void adicionarAberturaGaveta()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Fills the current line up to QuantidadeColunas and carries the rest over. For example,
        /// with 48 columns, 40 already buffered and a 20-character text, 8 characters are appended;
        /// the next pass finds 0 left and calls zerarBuffer, then the remaining 12 are appended.
        /// The loop stops once what remains is blank, so trailing spaces after a wrap and
        /// whitespace-only text are dropped. It relies on zerarBuffer emptying _BufferLinha to make
        /// progress.
        /// </summary>
        public override void adicionarTexto(String texto)
        {
            while (texto.Trim() != string.Empty)
            {
                if (_BufferLinha.Length + texto.Length > QuantidadeColunas)
                {
                    int restanteLinha = QuantidadeColunas - _BufferLinha.Length;
                    if (restanteLinha <= 0)
                        zerarBuffer();
                    else
                    {
                        _BufferLinha.Append(texto, 0, restanteLinha);
                        texto = texto.Remove(0, restanteLinha);
                    }
                }
                else
                {
                    _BufferLinha.Append(texto);
                    texto = string.Empty;
                }
            }
        }
        /// <summary>
        /// Removes only the two bold sequences added above.
        /// </summary>
        public override string retornarStringSemCaracteresControle(string texto)
        {
            string CodigoNEGRITO_INICIO = ((char)27).ToString() + "E";
            string CodigoNEGRITO_FIM = ((char)27).ToString() + "F";
            return texto.Replace(CodigoNEGRITO_INICIO, "").Replace(CodigoNEGRITO_FIM, "");
        }
        public override void imprimir()
        {
            pularLinha(8);
            zerarBuffer();
            SendStringToPrinter(NomeImpressoraWindows, _ConteudoCompleto.ToString());
            _ConteudoCompleto = new StringBuilder();
        }
        public override void imprimir(string nomeDocumento)
        {
            pularLinha(8);
            zerarBuffer();
            SendStringToPrinter(NomeImpressoraWindows, _ConteudoCompleto.ToString(), nomeDocumento);
            _ConteudoCompleto = new StringBuilder();
        }        










        #region Funções         
        // Converte o texto para bytes (ibm850) e envia para a fila de impressão.
        public bool SendStringToPrinter(string szPrinterName, string szString, string nomeDocumento = "")
        {
            // Code page 850 uses one byte per character, so the character count equals the number
            // of bytes copied.
            int count = szString.Length;
            Byte[] arrBytes = Encoding.GetEncoding("ibm850").GetBytes(szString);
            IntPtr ptrUnmanagedBytes = Marshal.AllocCoTaskMem(arrBytes.Length);
            Marshal.Copy(arrBytes, 0, ptrUnmanagedBytes, arrBytes.Length);
            // Send the unmanaged bytes to the printer.

            if (String.IsNullOrWhiteSpace(nomeDocumento))
                Infra.RawPrinterHelper.SendBytesToPrinter(szPrinterName, ptrUnmanagedBytes, count);
            else
                SendBytesToPrinter(
                                  ptrUnmanagedBytes,
                                  count,
                                  nomeDocumento);
            // Free the unmanaged memory that you allocated earlier.
            Marshal.FreeCoTaskMem(ptrUnmanagedBytes);
            // Returns true whatever the send reports.
            return true;
        }



        #endregion
    }
}
