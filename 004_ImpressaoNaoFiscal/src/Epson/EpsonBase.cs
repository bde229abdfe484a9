/*
 * Writes printer escape sequences for this family into the inherited _BufferLinha and, when
 * printing, frames the accumulated _ConteudoCompleto with a fixed prefix and suffix. imprimir()
 * sends the framed string raw to the Windows printer named by NomeImpressoraWindows and then
 * starts a new empty builder, while imprimir(nomeDocumento) frames it the same way and hands it to
 * the base overload. Commands such as the cut, drawer pulse and raw command lists are bracketed by
 * zerarBuffer calls.
 */
using ImpressaoNaoFiscal.Infra;
using System;
using System.Text;

namespace ImpressaoNaoFiscal.Epson
{
    public class EpsonBase : NaoFiscalBase
    {
        /// <summary>
        /// Prefix inserted at the very start of the whole document on each print, converted to a
        /// string through ASCII.
        /// </summary>
        private readonly byte[] CFT_TABELA_CARACTER = new byte[] { 0x1B, 0x74, 0x28, 0x1B, 0x21, 0x01 };
        /// <summary>
        /// Appended after all content on each print, not before it.
        /// </summary>
        private readonly byte[] RESETA_IMPRESSORA = new byte[] { 0x1b, 0x40 };
        
        public EpsonBase()
        {
            QuantidadeColunas = 64;            
        }

        ///Impressao do QrCode para versão EPSON TM-T20
        ///Para da TM-T20II utilizar outro parametro no terceiro comando.  
        ///Nota tecnica https://cert.sefaz.mt.gov.br/nfce/consultanfce veja referencias
        public override void adicionarQrCode(string texto, GrauCorrecaoQrCode grauQrCode)
        {
            int pl = 0;
            int ph = 0;
            // pl and ph are the low and high bytes of texto.Length + 3, where 3 counts the "1",
            // "P" and "0" header bytes of the data block; 100 characters give pl = 103, ph = 0,
            // and 300 give pl = 0x2F, ph = 0x01. The other blocks use fixed lengths (4 or 3)
            // because their payloads never change size.
            var bytes = BitConverter.GetBytes(texto.Length + 3);
            if (BitConverter.IsLittleEndian)
            {
                pl = bytes[0];
                ph = bytes[1];
            }
            else
            {
                pl = bytes[4];
                ph = bytes[3];
            }
            // Justification is set to 1 before the code and back to 0 after it, so following lines
            // print left-aligned again.
            _BufferLinha.Append("\x1b" + "a" + "\x01");

            _BufferLinha.Append("\x1d" + "(" + "k");
            _BufferLinha.Append("\x04");//pL
            _BufferLinha.Append("\x00");//pH
            _BufferLinha.Append("1"); //cn 49
            _BufferLinha.Append("A"); //fn
            _BufferLinha.Append((char)50); //n        //Model 2
            _BufferLinha.Append("\x00");

            _BufferLinha.Append("\x1d" + "(" + "k"); 
            _BufferLinha.Append("\x03"); //pL      
            _BufferLinha.Append("\x00"); //pH      
            _BufferLinha.Append("1"); //cn 49   
            _BufferLinha.Append("C"); //cn fn 67
            _BufferLinha.Append("\x04"); //n n  //Nota Técnica 2023.001 item 8.3.7.1.1.1

            _BufferLinha.Append("\x1d" + "(" + "k"); 
            _BufferLinha.Append("\x03"); //pL      
            _BufferLinha.Append("\x00"); //pH      
            _BufferLinha.Append("1"); //cn 49    
            _BufferLinha.Append("E"); //fn
            _BufferLinha.Append("1"); //n          //49 , 50                                  

            _BufferLinha.Append("\x1d" + "("+ "k");
            _BufferLinha.Append((char)pl);    //pL Nota Técnica 2023.001 item 8.3.7.1.1.1
            _BufferLinha.Append((char)ph);    //pH
            _BufferLinha.Append("1");                 //cn
            _BufferLinha.Append("P");                 //fn
            _BufferLinha.Append("0");                 //m
            // texto must stay the same string measured above, or the pL/pH count no longer matches
            // the bytes that follow.
            _BufferLinha.Append(texto);
            
            _BufferLinha.Append("\x1d" + "(" + "k");
            _BufferLinha.Append("\x03");    //PL      
            _BufferLinha.Append("\x00");    //PH      
            _BufferLinha.Append("1");       //cn 49     
            _BufferLinha.Append("Q");       //fn 81                 
            _BufferLinha.Append("0");       //n m

            _BufferLinha.Append("\n"); //Transmite os dados           
            
            _BufferLinha.Append("\x1b" + "a" + "\x00");

            var msg = new StringBuilder();
            var _Comando = new StringBuilder();
            var buffer = System.Text.Encoding.GetEncoding("Windows-1252").GetBytes(_BufferLinha.ToString());
                        
            byte[] array = new byte[_BufferLinha.Length];
            for (int i = 0; i < _BufferLinha.Length; i++)
            {
                array[i] = Convert.ToByte(_BufferLinha[i]);
            }

            string valores = _BufferLinha.ToString();

            for (int i = 0; i < valores.Length; i++)
            {
                char c = valores[i];
                byte counter = Convert.ToByte(c);

                if (counter == 27) msg.AppendLine();
                if (counter == 29) msg.AppendLine();

                msg.AppendFormat("{0} ", counter.ToString("X2"));
            }

            foreach (var teste in buffer)
            {
                if (teste == 27) _Comando.AppendLine();
                if (teste == 29) _Comando.AppendLine();

                _Comando.AppendFormat("{0} ", teste.ToString("X2"));
            }
        }

        public override void adicionarCodigoBarras(string texto, TipoCodigoBarras tipoCodigo)
        {            
            switch (tipoCodigo)
            {
                case TipoCodigoBarras.CODE_128_C:
                    #region CODE_128_C
                    _BufferLinha.Append("\x1b" + "a" + "\x01");
                    _BufferLinha.Append("\x1d" + "h" + "d");     //Altura do código de barras
                    _BufferLinha.Append("\x1d" + "w" + "\x01");  //Largura do código de barras
                    _BufferLinha.Append("\x1d" + "H" + "\x00");  //HRI
                    _BufferLinha.Append("\x1d" + "k" + "I");
                    // The length byte counts texto plus the two characters of "{B" that precede
                    // it: "12345" gives 7.
                    _BufferLinha.Append((char)(texto.Length + 2));
                    _BufferLinha.Append("{B");
                    _BufferLinha.Append(texto);
                    _BufferLinha.Append("\n");
                    _BufferLinha.Append("\x1b" + "a" + "\x00");                    
                    #endregion
                    break;
                // EAN forms send a length byte before the digits, while the default form below
                // ends its data with a NUL byte instead.
                case TipoCodigoBarras.EAN_13: _BufferLinha.Append("\x1d" + "k" + "\x43" + (char)texto.Length + texto); break;
                case TipoCodigoBarras.EAN_08: _BufferLinha.Append("\x1d" + "k" + "\x44" + (char)texto.Length + texto); break;
                // Any type not matched above uses this NUL-terminated form, with feed, height, HRI
                // and type settings sent first.
                default:
                #region CODE_128_B
                    _BufferLinha.Append("\x1b" + "a" + (char)1);
                    _BufferLinha.Append("\x1b" + "J" + (char)35);//impressão avança 35 linhas
                    _BufferLinha.Append("\x1d" + "h" + (char)50);//altura do código
                    _BufferLinha.Append("\x1d" + "H" + (char)2);//largura HRI                
                    _BufferLinha.Append("\x1d" + "f" + (char)1);//HRI  1(00) exibe, 2(01) oculta 
                    _BufferLinha.Append("\x1d" + "k" + (char)4);//Define tipo do código de barras
                    _BufferLinha.Append(texto);
                    _BufferLinha.Append("\x00");
                #endregion
                break;
            }
        }

        public override void habilitarNegrito()
        {
            // Bold on and off send '1' and '2' as the ESC E argument, the exact pairs
            // retornarStringSemCaracteresControle removes.
            _BufferLinha.Append("\x1b" + "E" + "\x31"); 
        }

        public override void desabilitarNegrito()
        {
            _BufferLinha.Append("\x1b" + "E" + "\x32"); 
        }

        public override void adicionarCortePapel()
        {            
            // A one-line feed comes first, and the cut command is placed between two zerarBuffer
            // calls, the same bracketing used by adicionarAberturaGaveta and adicionarComandos.
            pularLinha(1);
            zerarBuffer();
            _BufferLinha.Append("\x1d" + "V" + "B" + "\x00");            
            zerarBuffer();
        }

        /// <summary>
        /// Only the two bold sequences are removed; cut and drawer sequences remain in the text.
        /// </summary>
        public override string retornarStringSemCaracteresControle(string texto)
        {
            string HABILITA_NEGRITO = Char.ConvertFromUtf32(27) + "E" + "1";
            string DESABILITA_NEGRITO = Char.ConvertFromUtf32(27) + "E" + "2";

            return texto.Replace(HABILITA_NEGRITO, "")
                        .Replace(DESABILITA_NEGRITO, "");
        }

        public override void imprimir()
        {            
            // zerarBuffer runs before the prefix and suffix are added; after sending,
            // _ConteudoCompleto is replaced so the next document starts empty.
            zerarBuffer();
            _ConteudoCompleto.Insert(0, Encoding.ASCII.GetString(CFT_TABELA_CARACTER));
            _ConteudoCompleto.Append(Encoding.ASCII.GetString(RESETA_IMPRESSORA));
            RawPrinterHelper.SendStringToPrinter(NomeImpressoraWindows, _ConteudoCompleto.ToString());
            _ConteudoCompleto = new StringBuilder();
        }

        public override void imprimir(string nomeDocumento)
        {            
            // Same framing as imprimir(), leaving the send to the base overload that takes the
            // document name.
            zerarBuffer();
            _ConteudoCompleto.Insert(0, Encoding.ASCII.GetString(CFT_TABELA_CARACTER));
            _ConteudoCompleto.Append(Encoding.ASCII.GetString(RESETA_IMPRESSORA));
            base.imprimir(nomeDocumento);            
        }

        public override void adicionarAberturaGaveta()
        {
            zerarBuffer();
            _BufferLinha.Append(((char)27));
            _BufferLinha.Append("p");
            _BufferLinha.Append(((char)0));
            _BufferLinha.Append("<");
            _BufferLinha.Append("x");
            zerarBuffer();
        }

        /// <summary>
        /// Aceita parâmetros decimais para chamar comandos da EPSON.
        /// </summary>
        /// <param name="sequenciaComandos"></param>
        public void adicionarComandos(char[] sequenciaComandos)
        {
            // Each char is appended unchanged, so callers pass character codes such as (char)27;
            // an empty array appends nothing between the two zerarBuffer calls.
            zerarBuffer();
            foreach (var comando in sequenciaComandos)
            {
                _BufferLinha.Append(comando);
            }
            zerarBuffer();
        }
    }
}
