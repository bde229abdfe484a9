using System;
using System.Globalization;
using System.Text;
using System.Threading;

namespace ImpressaoNaoFiscal.Infra
{
    /// <summary>
    /// Base das impressoras não fiscais que recebem os comandos da própria impressora por uma fila do Windows.
    /// O texto é montado linha a linha em _BufferLinha e juntado em _ConteudoCompleto, que imprimir() envia.
    /// </summary>
    public abstract class NaoFiscalBase : IImpressoraNaoFiscal
    {
        /// <summary>
        /// Holds only the line being built, and only this is measured by TamanhoLinha; finished
        /// lines live in _ConteudoCompleto.
        /// </summary>
        protected StringBuilder _BufferLinha = new StringBuilder();
        protected StringBuilder _ConteudoCompleto = new StringBuilder();

        #region Propriedades
        public string NomeImpressoraWindows { get; set; }
        /// <summary>
        /// The default is 48 columns; Diebold, Elgin and Epson set 64.
        /// </summary>
        public int QuantidadeColunas { get; set; } = 48;
        public virtual bool Gaveta { get; set; }
        public int LinhasFinalCupom { get; set; }

        /// <summary>
        /// Todo o conteúdo montado até agora, com os comandos da impressora.
        /// </summary>
        public StringBuilder ConteudoAImprimir
        {
            get
            {
                // The getter flushes the pending line, so reading it changes the buffers.
                zerarBuffer();
                return _ConteudoCompleto;
            }
        }
        #endregion

        #region Comandos de cada impressora
        public abstract void adicionarQrCode(string texto, GrauCorrecaoQrCode grauQrCode);
        public abstract void adicionarCodigoBarras(string texto, TipoCodigoBarras tipoCodigo);
        public abstract void habilitarNegrito();
        public abstract void desabilitarNegrito();
        public abstract void adicionarCortePapel();
        public abstract void adicionarAberturaGaveta();

        /// <summary>
        /// Retira do texto os comandos da impressora, para medir o que ocupa na linha.
        /// </summary>
        public virtual string retornarStringSemCaracteresControle(string texto)
        {
            // The default strips nothing. A subclass that writes commands into _BufferLinha must
            // remove them here, or lines wrap early.
            return texto;
        }
        #endregion

        #region Texto
        /// <summary>
        /// Acrescenta o texto à linha atual; o que não cabe segue na linha seguinte.
        /// </summary>
        public virtual void adicionarTexto(string texto)
        {
            texto = texto ?? "";
            while (texto.Length > 0)
            {
                // For example, with 48 columns and 40 used, 8 characters are appended and the rest
                // loops onto the next line.
                int restante = QuantidadeColunas - TamanhoLinha();
                // A line can already be over the width, for example after right-aligned padding;
                // it is closed before any more is added.
                if (restante <= 0)
                {
                    pularLinha(1);
                    continue;
                }
                int parte = Math.Min(restante, texto.Length);
                _BufferLinha.Append(texto, 0, parte);
                texto = texto.Substring(parte);
            }
        }

        /// <summary>
        /// Completa a linha com espaços de modo que o texto termine na última coluna.
        /// </summary>
        public virtual void adicionarTextoAlinhadoDireita(string texto)
        {
            texto = texto ?? "";
            // Breaks only when the line has text and the new text will not fit. With 48 columns,
            // 30 used and 10 characters, 8 spaces are padded.
            if (TamanhoLinha() > 0 && TamanhoLinha() + texto.Length > QuantidadeColunas) pularLinha(1);
            _BufferLinha.Append(' ', Math.Max(0, QuantidadeColunas - TamanhoLinha() - texto.Length));
            adicionarTexto(texto);
        }

        /// <summary>
        /// Ocupa uma linha inteira com o texto no centro.
        /// </summary>
        public virtual void adicionarTextoCentralizado(string texto)
        {
            texto = texto ?? "";
            if (TamanhoLinha() > 0) pularLinha(1);
            // With 48 columns and 10 characters, 19 spaces go before the text and 19 after, so the
            // next text starts on a new line.
            _BufferLinha.Append(' ', Math.Max(0, (QuantidadeColunas - texto.Length) / 2));
            adicionarTexto(texto);
            _BufferLinha.Append(' ', Math.Max(0, QuantidadeColunas - TamanhoLinha()));
        }

        public void adicionarTextoLinha(string texto)
        {
            adicionarTexto(texto);
            pularLinha(1);
        }

        /// <summary>
        /// Preenche o restante da linha com o caracter (a linha toda, se a atual já está cheia).
        /// </summary>
        public void completarLinhaComCaracter(char caracter)
        {
            // Closes a full line first; otherwise the count below would be negative and Append
            // would throw.
            if (TamanhoLinha() >= QuantidadeColunas) pularLinha(1);
            _BufferLinha.Append(caracter, QuantidadeColunas - TamanhoLinha());
        }

        public void pularLinha(int qtdLinhas = 1)
        {
            // Flushes before the line feeds so the line's text comes before them; a negative count
            // adds none.
            zerarBuffer();
            _ConteudoCompleto.Append('\n', Math.Max(0, qtdLinhas));
        }

        /// <summary>
        /// Passa a linha em montagem para o conteúdo a imprimir.
        /// </summary>
        protected void zerarBuffer()
        {
            _ConteudoCompleto.Append(_BufferLinha.ToString());
            _BufferLinha = new StringBuilder();
        }

        /// <summary>
        /// Colunas já ocupadas na linha atual.
        /// </summary>
        protected int TamanhoLinha()
        {
            string linha = retornarStringSemCaracteresControle(_BufferLinha.ToString());
            // Counts only the characters after the last '\n'. For example, "ab\ncde" gives 3; with
            // no '\n', LastIndexOf returns -1 and the full length counts.
            return linha.Length - linha.LastIndexOf('\n') - 1;
        }

        public string retiraAcentos(string texto)
        {
            // Null or empty text is returned unchanged.
            if (string.IsNullOrEmpty(texto)) return texto;
            StringBuilder semAcentos = new StringBuilder();
            // FormD splits each accent into its base letter plus a mark; dropping the marks turns
            // "ação" into "acao".
            foreach (char c in texto.Normalize(NormalizationForm.FormD))
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark) semAcentos.Append(c);
            return semAcentos.ToString().Normalize(NormalizationForm.FormC);
        }
        #endregion

        #region Impressão
        public virtual void imprimir()
        {
            zerarBuffer();
            RawPrinterHelper.SendStringToPrinter(NomeImpressoraWindows, _ConteudoCompleto.ToString());
            // Cleared after sending, so each call prints only what was built since the previous
            // one.
            _ConteudoCompleto = new StringBuilder();
        }

        /// <summary>
        /// Imprime com o nome de documento informado na fila do Windows.
        /// </summary>
        public virtual void imprimir(string nomeDocumento)
        {
            zerarBuffer();
            RawPrinterHelper.SendStringToPrinter(NomeImpressoraWindows, _ConteudoCompleto.ToString(), nomeDocumento);
            _ConteudoCompleto = new StringBuilder();
        }

        protected bool SendBytesToPrinter(IntPtr pBytes, int dwCount, string nomeDocumento)
        {
            return RawPrinterHelper.SendBytesToPrinter(NomeImpressoraWindows, pBytes, dwCount, nomeDocumento);
        }

        /// <summary>
        /// Aguarda até o tempo informado que a fila da impressora se esvazie.
        /// </summary>
        public virtual bool AguardarFinalImpressao(int tempoEmSegundos)
        {
            DateTime limite = DateTime.Now.AddSeconds(tempoEmSegundos);
            int trabalhos;
            // Polls every 250 ms. A zero or negative time checks the queue once.
            while ((trabalhos = RawPrinterHelper.TrabalhosNaFila(NomeImpressoraWindows)) > 0 && DateTime.Now < limite)
                Thread.Sleep(250);
            // Reports the last count seen, so it is false when jobs remain at the deadline.
            return trabalhos == 0;
        }

        public virtual bool ImpressoraEstaPronta()
        {
            return RawPrinterHelper.StatusImpressora(NomeImpressoraWindows) == 0;
        }

        /// <summary>
        /// Descarta o que foi montado e o que está pendente na fila da impressora.
        /// </summary>
        public virtual void LimparBufferImpressao(string nomeDocumento = "")
        {
            _BufferLinha = new StringBuilder();
            _ConteudoCompleto = new StringBuilder();
            RawPrinterHelper.LimparFila(NomeImpressoraWindows);
        }
        #endregion

        #region Comandos por etiqueta
        /// <summary>
        /// Linha com os parâmetros das impressoras por etiqueta: AC centralizado, AD à direita, B negrito,
        /// Q pula linha ao final, QRCODE imprime o texto como QrCode.
        /// </summary>
        public void AdicionarLinha(string texto, string parametros)
        {
            // Commas on both ends force whole-token matches. For example, "B,AC" becomes ",B,AC,";
            // tokens with spaces never match.
            parametros = "," + parametros + ",";
            if (parametros.Contains(",QRCODE,"))
            {
                // QRCODE always uses Quartil and ignores the other tokens.
                adicionarQrCode(texto, GrauCorrecaoQrCode.Quartil);
                return;
            }
            if (parametros.Contains(",B,")) habilitarNegrito();
            // AC wins when both AC and AD are given.
            if (parametros.Contains(",AC,")) adicionarTextoCentralizado(texto);
            else if (parametros.Contains(",AD,")) adicionarTextoAlinhadoDireita(texto);
            else adicionarTexto(texto);
            // Bold closes right after the text, so only this text is bold.
            if (parametros.Contains(",B,")) desabilitarNegrito();
            if (parametros.Contains(",Q,")) pularLinha(1);
        }

        public void AdicionarLinhaSeparadora()
        {
            // A separator always starts on a fresh line and leaves the next one empty.
            if (TamanhoLinha() > 0) pularLinha(1);
            completarLinhaComCaracter('-');
            pularLinha(1);
        }

        public void AdicionarCortePapel()
        {
            adicionarCortePapel();
        }

        /// <summary>
        /// Estas impressoras já imprimem na fonte que cada uma escolhe em imprimir().
        /// </summary>
        public void AtivarModoCondensado()
        {
        }

        public void AvancarLinha(int qtdLinhas)
        {
            pularLinha(qtdLinhas);
        }

        /// <summary>
        /// Imprime o conteúdo informado (por exemplo um espelho guardado) ou, sem ele, o que foi montado.
        /// </summary>
        public void Imprimir(string conteudo = "")
        {
            // Whitespace-only content is ignored; any other content discards everything built, the
            // pending line included.
            if (!string.IsNullOrWhiteSpace(conteudo))
            {
                _BufferLinha = new StringBuilder();
                _ConteudoCompleto = new StringBuilder(conteudo);
            }
            // Calls the virtual imprimir, so subclass prefixes and suffixes still apply.
            imprimir();
        }
        #endregion
    }
}
