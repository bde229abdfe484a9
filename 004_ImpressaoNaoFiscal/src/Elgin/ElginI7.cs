using ImpressaoNaoFiscal.Infra;
using System;
using System.Text;

namespace ImpressaoNaoFiscal.Elgin
{
    public class ElginI7 : NaoFiscalBase
    {
        private readonly byte[] CFT_TABELA_CARACTER = new byte[] { 0x1B, 0x74, 0x27 };
        private readonly byte[] RESETA_IMPRESSORA = new byte[] { 0x1b, 0x40 };

        public ElginI7()
        {
            // 64 columns instead of the base 48.
            QuantidadeColunas = 64;
        }

        ///Impressao do QrCode para impressoras ELGIN I7 e i9
        public override void adicionarQrCode(string texto, GrauCorrecaoQrCode grauQrCode)
        {            
            int ph = 0;
            int pl = 0;

            // pL and pH count the data plus 3 bytes (cn, fn, m). For example, 100 characters give
            // pL 103 and pH 0.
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

            // The centering set here is not reset to left inside this method.
            _BufferLinha.Append(((char)27));
            _BufferLinha.Append("a");
            _BufferLinha.Append("\x01");

            //modelo do código de barras
            _BufferLinha.Append("\x1d" + "(" + "k"); 
            // The model function always carries 4 parameter bytes, so pL is fixed at 4.
            _BufferLinha.Append("\x04"); //pL
            _BufferLinha.Append("\x00"); //pH
            _BufferLinha.Append("1"); //cn 49
            _BufferLinha.Append("A"); //fn
            // 50 selects model 2.
            _BufferLinha.Append((char)50); //c
            _BufferLinha.Append("\x00");

            //tamanho módulo
            //n = 1..16
            /*
             * 1) Para BR tamanho deve ser de 3 a 5, sendo que o 5 é indicado
             * para melhorar leitura na comparação de dados de embalagens x nota
             * 2) Se texto tiver tamanho maior que 214 caracteres deve-se aumentar o pixel do qrcode
             * para diminuir o qrcode e melhorar a leitura.
             * n = 7 	tamanho = 182 caracteres no v40
             * n = 8 	tamanho = 204 caracteres no v40
             * n = 9 	tamanho = 208 caracteres no v40
             * n = 10	tamanho = 328 caracteres no v40 
             * n = 11	tamanho = 444 caracteres no v40     
             * n = 12	tamanho = 514 caracteres no v40      
             */

            _BufferLinha.Append("\x1d" + "(" + "k"); 
            _BufferLinha.Append("\x03"); //pL      
            _BufferLinha.Append("\x00"); //pH      
            _BufferLinha.Append("1"); //cn 49   
            _BufferLinha.Append("C"); //cn fn 67
            // Module size 4 falls within the 3 to 5 range noted above.
            _BufferLinha.Append("\x04"); //n n  

            //nível de correção de erro
            _BufferLinha.Append("\x1d" + "(" + "k"); 
            _BufferLinha.Append("\x03"); //pL      
            _BufferLinha.Append("\x00"); //pH      
            _BufferLinha.Append("1"); //cn 49    
            _BufferLinha.Append("E"); //fn
            // '0' is byte 48, the lowest error correction level.
            _BufferLinha.Append("0"); //n      
            //49 , 50                                  

            //dados do qrcode
            _BufferLinha.Append("\x1d" + "(" + "k");      
            // Only the store command carries the data length; the other functions use fixed sizes.
            _BufferLinha.Append((char)pl); //pL      
            _BufferLinha.Append((char)ph); //pH      
            _BufferLinha.Append("1"); //cn                   
            _BufferLinha.Append("P"); //fn                   
            _BufferLinha.Append("0"); //n
            _BufferLinha.Append(texto);

            //Envia impressão
            _BufferLinha.Append("\x1d" + "(" + "k");
            _BufferLinha.Append("\x03"); //PL      
            _BufferLinha.Append("\x00"); //PH      
            _BufferLinha.Append("1"); //cn 49     
            _BufferLinha.Append("Q"); //fn 81                 
            _BufferLinha.Append("0"); //n m

            // The line feed ends the QR block so the following text starts on a new line.
            _BufferLinha.Append("\n"); //Transmite os dados           
            
            byte[] qrcode = System.Text.Encoding.GetEncoding("Windows-1252").GetBytes(_BufferLinha.ToString());            

            var msg = new StringBuilder();
            var _Comando = new StringBuilder();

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

            foreach (var teste in qrcode)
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
                    // In Code128 (GS k 'I'), the length counts the 2-character set prefix {B plus
                    // the data. For example, 10 characters give 12.
                    _BufferLinha.Append("\x1b" + "a" + "\x01");
                    _BufferLinha.Append("\x1d" + "h" + "d");     //Altura do código de barras
                    _BufferLinha.Append("\x1d" + "w" + "\x01");  //Largura do código de barras
                    // 0 prints no readable digits under the bars.
                    _BufferLinha.Append("\x1d" + "H" + "\x00");  //HRI
                    _BufferLinha.Append("\x1d" + "k" + "I");
                    _BufferLinha.Append((char)(texto.Length + 2));
                    _BufferLinha.Append("{B");
                    _BufferLinha.Append(texto);
                    _BufferLinha.Append("\n");
                    _BufferLinha.Append("\x1b" + "a" + "\x00");
                    #endregion
                    break;
                // The EAN data is sent as given, with a one-char length and no trimming.
                case TipoCodigoBarras.EAN_13: _BufferLinha.Append("\x1d" + "k" + "\x43" + (char)texto.Length + texto); break;
                case TipoCodigoBarras.EAN_08: _BufferLinha.Append("\x1d" + "k" + "\x44" + (char)texto.Length + texto); break;
                default:
                    #region CODE_128_B
                    _BufferLinha.Append("\x1b" + "a" + (char)1);
                    _BufferLinha.Append("\x1b" + "J" + (char)35);//impressão avança 35 linhas
                    _BufferLinha.Append("\x1d" + "h" + (char)50);//altura do código
                    _BufferLinha.Append("\x1d" + "H" + (char)2);//largura HRI                
                    _BufferLinha.Append("\x1d" + "f" + (char)1);//HRI  1(00) exibe, 2(01) oculta 
                    // This form ends with a NUL, so the data itself must not contain one.
                    _BufferLinha.Append("\x1d" + "k" + (char)4);//Define tipo do código de barras
                    _BufferLinha.Append(texto);
                    _BufferLinha.Append("\x00");
                #endregion
                break;
            }
        }

        public override void habilitarNegrito()
        {
            _BufferLinha.Append("\x1b" + "E" + "\x31");
        }

        public override void desabilitarNegrito()
        {
            _BufferLinha.Append("\x1b" + "E" + "\x32");
        }

        /// <summary>
        /// Corta o papel de forma lenta. A função "Leitura para Pagamento" só funciona caso esse comando seja enviado.
        /// </summary>
        public override void adicionarCortePapel()
        {
            pularLinha(1);
            // pularLinha already flushed; the flushes around the cut keep it apart from any
            // measured line.
            zerarBuffer();
            _BufferLinha.Append("\x1d" + "V" + "B" + "\x00");
            zerarBuffer();
        }

        public override string retornarStringSemCaracteresControle(string texto)
        {
            // These match habilitarNegrito and desabilitarNegrito exactly ("\x31" is '1', "\x32"
            // is '2').
            string HABILITA_NEGRITO = Char.ConvertFromUtf32(27) + "E" + "1";
            string DESABILITA_NEGRITO = Char.ConvertFromUtf32(27) + "E" + "2";

            return texto.Replace(HABILITA_NEGRITO, "")
                        .Replace(DESABILITA_NEGRITO, "");
        }

        public override void imprimir()
        {
            pularLinha(2);
            zerarBuffer();

            // Prefix order: the reset first, then ESC ! with 1, then the character table.
            var SINALIZA_TABELA_CARACTER = new StringBuilder();
            SINALIZA_TABELA_CARACTER.Append(Encoding.ASCII.GetString(RESETA_IMPRESSORA));
            SINALIZA_TABELA_CARACTER.Append((char)27);
            SINALIZA_TABELA_CARACTER.Append((char)33);
            SINALIZA_TABELA_CARACTER.Append((char)1);
            SINALIZA_TABELA_CARACTER.Append(Encoding.ASCII.GetString(CFT_TABELA_CARACTER));

            // Inserted at position 0 so the prefix comes before everything built so far.
            _ConteudoCompleto.Insert(0, SINALIZA_TABELA_CARACTER.ToString());
            RawPrinterHelper.SendStringToPrinter(NomeImpressoraWindows, _ConteudoCompleto.ToString());
            // Cleared after sending, so each call prints only what was built since the previous
            // one.
            _ConteudoCompleto = new StringBuilder();
        }

        public override void imprimir(string nomeDocumento)
        {
            pularLinha(2);
            zerarBuffer();

            var SINALIZA_TABELA_CARACTER = new StringBuilder();
            SINALIZA_TABELA_CARACTER.Append(Encoding.ASCII.GetString(RESETA_IMPRESSORA));
            SINALIZA_TABELA_CARACTER.Append((char)27);
            SINALIZA_TABELA_CARACTER.Append((char)33);
            SINALIZA_TABELA_CARACTER.Append((char)1);
            SINALIZA_TABELA_CARACTER.Append(Encoding.ASCII.GetString(CFT_TABELA_CARACTER));

            _ConteudoCompleto.Insert(0, SINALIZA_TABELA_CARACTER.ToString());
            // The base flushes, sends under the document name and clears the content.
            base.imprimir(nomeDocumento);
        }

        public override void adicionarAberturaGaveta()
        {            
            // The flushes before and after keep the drawer command out of any line being measured.
            zerarBuffer();
            _BufferLinha.Append(((char)27));
            _BufferLinha.Append("p");
            _BufferLinha.Append(((char)0));
            _BufferLinha.Append("<");
            _BufferLinha.Append("x");
            zerarBuffer();
        }

        public override void adicionarTexto(string texto)
        {
            // Accents are removed before layout, so the width is measured on the text that is
            // actually sent.
            base.adicionarTexto(retiraAcentos(texto));
        }

        public override void adicionarTextoAlinhadoDireita(string texto)
        {
            base.adicionarTextoAlinhadoDireita(retiraAcentos(texto));
        }

        public override void adicionarTextoCentralizado(string texto)
        {
            base.adicionarTextoCentralizado(retiraAcentos(texto));
        }

    }
}
