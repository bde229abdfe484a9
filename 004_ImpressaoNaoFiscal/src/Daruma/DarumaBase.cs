/*
 * Builds a receipt as one tagged markup string and prints it through a native DLL. Each
 * Adicionar/adicionar call appends to the shared ConteudoAImprimir builder; text lines first lose
 * their angle brackets and then get formatting tags from InterpretarParametros. The lowercase
 * methods forward to the capitalized ones or append a tag directly, so both call styles fill the
 * same buffer. Imprimir sends the string, turns any DLL result other than 1 into an exception
 * through InterpretarRetorno, and clears the buffer only after success.
 */
using ImpressaoNaoFiscal.Infra;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ImpressaoNaoFiscal.Daruma
{
    public class DarumaBase : IImpressoraNaoFiscal
    {
        private const string _QR_CODE_ABERTURA = "<ean13>";
        private const string _QR_CODE_FECHAMENTO = "</ean13>";
        /// <summary>
        /// Opening and closing tags placed around every barcode chunk written by
        /// AdicionarCodigoBarras; the closing string closes the tags in reverse order.
        /// </summary>
        private const string _CODE_128_ABERTURA = "<ce><code128><w2><h80>";
        private const string _CODE_128_FECHAMENTO = "</h80></w2></code128></ce>";

        public DarumaBase()
        {
            ConteudoAImprimir = new StringBuilder();            
            NomeImpressoraWindows = "Generic / Text Only";
            // Width used to pad AdicionarLinhaTabulada and to size the runs in
            // AdicionarLinhaSeparadora and completarLinhaComCaracter.
            QuantidadeColunas = 56;
        }

        public StringBuilder ConteudoAImprimir { get; set; }
        public string NomeImpressoraWindows { get; set; }
        public int QuantidadeColunas { get; set; }

        public void AdicionarBmp()
        {
            ConteudoAImprimir.Append("<bmp></bmp>");
        }

        public void AdicionarLinha(string texto, string parametros)
        {
            //Remove os parenteses angulares pois pode quebrar os comandos da impressora.
            texto = texto.Replace(">", "");
            // Stripping both brackets keeps user text from opening or closing a printer tag:
            // "a<b>c" becomes "abc". A null texto throws NullReferenceException here.
            texto = texto.Replace("<", "");

            texto = InterpretarParametros(texto, parametros);

            ConteudoAImprimir.Append(texto);
        }

        public void AdicionarLinhaTabulada(string valor1, string valor2, string parametros)
        {
            //Remove os parenteses angulares pois pode quebrar os comandos da impressora.
            valor1 = valor1.Replace(">", "").Replace("<", "");
            valor2 = valor2.Replace(">", "").Replace("<", "");

            //Calcula quantos espaços devem ser utilizados
            var qtdEspacos = QuantidadeColunas - (valor1.Length + valor2.Length);

            var stringFinal = new StringBuilder();
            stringFinal.Append(valor1);
            // With 56 columns, "Total" (5) and "12,50" (5) get 46 spaces, so the second value ends
            // at the last column. When the two values fill or exceed the width, no space is added
            // and they run together.
            if (qtdEspacos > 0)
            {
                stringFinal.Append(' ', qtdEspacos);
            }
            stringFinal.Append(valor2);

            // Tags wrap the already padded line, so tag characters do not count toward the column
            // width.
            var linha = InterpretarParametros(stringFinal.ToString(), parametros);
            ConteudoAImprimir.Append(linha);
        }

        /// <summary>
        /// Longer text is cut into 22-character barcodes, recursing on the remainder with a
        /// one-line advance between them: 50 characters give barcodes of 22, 22 and 6. An empty
        /// string still writes an empty tag pair.
        /// </summary>
        public void AdicionarCodigoBarras(string texto, TipoCodigoBarras tipoCodigo)
        {
            int QTDE_MAXIMA_CARACTERES = 22;
            if (texto.Length > QTDE_MAXIMA_CARACTERES)
            {
                ConteudoAImprimir.Append(_CODE_128_ABERTURA);
                ConteudoAImprimir.Append(texto.Substring(0, QTDE_MAXIMA_CARACTERES));
                ConteudoAImprimir.Append(_CODE_128_FECHAMENTO);
                AvancarLinha(1);
                AdicionarCodigoBarras(texto.Substring(QTDE_MAXIMA_CARACTERES, texto.Length - QTDE_MAXIMA_CARACTERES), tipoCodigo);
            }
            else
            {
                ConteudoAImprimir.Append(_CODE_128_ABERTURA);
                ConteudoAImprimir.Append(texto);
                ConteudoAImprimir.Append(_CODE_128_FECHAMENTO);
            }
        }

        public void AdicionarCortePapel()
        {
            // Uses the same line-advance tag as AvancarLinha with 05 before the gui tag pair.
            ConteudoAImprimir.Append("<sl>05</sl><gui></gui>");
        }

        public void AdicionarLinhaSeparadora()
        {
            // Centers a run of QuantidadeColunas dashes and ends the line with CRLF; with the
            // default it is 56 dashes.
            ConteudoAImprimir.Append("<ce>");
            ConteudoAImprimir.Append('-', QuantidadeColunas);
            ConteudoAImprimir.Append("</ce>\r\n");
        }

        public void AdicionarQrCode(string texto, GrauCorrecaoQrCode grauQrCode)
        {
            ConteudoAImprimir.Append("<ce><qrcode>");
            ConteudoAImprimir.Append(texto);
            ConteudoAImprimir.Append("</qrcode></ce>");
        }

        public void AtivarModoCondensado()
        {
            ConteudoAImprimir.Append("<c>");
        }

        public void CarregarBmp(string caminhoArquivo)
        {
            // Any result other than 1 is passed to InterpretarRetorno, which throws, for example
            // "Arquivo não encontrado." for -9 or the non-monochrome message for -3.
            var iRetorno = DarumaFramework.iEnviarBMP_DUAL_DarumaFramework(caminhoArquivo);
            if (iRetorno != 1)
            {
                InterpretarRetorno(iRetorno);
            }
        }

        public void DefinirEspacamentoEntreLinhas(int espacamento)
        {
            ConteudoAImprimir.Append(string.Format("<cespl>{0}</cespl>", espacamento));
        }

        public void DesativarModoCondensado()
        {
            ConteudoAImprimir.Append("</c>");
        }

        public void AvancarLinha(int qtdLinhas)
        {
            ConteudoAImprimir.Append(string.Format("<sl>{0}</sl>", qtdLinhas));
        }

        public void Imprimir(string conteudo = "")
        {
            // A null, empty or whitespace-only argument prints the accumulated buffer; any other
            // string is printed instead of it.
            if (string.IsNullOrWhiteSpace(conteudo))
            {
                conteudo = ConteudoAImprimir.ToString();
            }

            var iRetorno = 0;
            iRetorno = DarumaFramework.iImprimirTexto_DUAL_DarumaFramework(conteudo, 0);
            if (iRetorno != 1)
            {
                InterpretarRetorno(iRetorno);
            }

            // Reached only when the DLL returned 1, because InterpretarRetorno throws otherwise,
            // so after a failure the buffer keeps its content for a later call. It is cleared even
            // when an explicit string was printed.
            ConteudoAImprimir.Clear();
        }

        public void FecharPortaComunicacao()
        {
            //Impressora para uso em Windows não precisa fechar a porta, apenas impressoras USB
        }

        /// <summary>
        /// Commas around the list make each check match whole tokens only: "AC" does not trigger C,
        /// codes must be separated by commas without spaces, and an empty or null list matches
        /// nothing. Wrapping order is fixed: QRCODE innermost, then AC, AD, C, B and E outermost,
        /// so "B,AC" gives &lt;b&gt;&lt;ce&gt;text&lt;/ce&gt;&lt;/b&gt;; Q adds CRLF after all
        /// closing tags.
        /// </summary>
        private string InterpretarParametros(string texto, string parametros)
        {
            //Indica fim de comando para não concatenar
            parametros = "," + parametros + ",";

            //QRCODE - Gera QR Code
            if (parametros.Contains(",QRCODE,"))
            {
                texto = "<qrcode>" + texto + "<correcao>Q</correcao><lmodulo>4</lmodulo></qrcode>";
            }

            //AC - Alinhado ao centro
            if (parametros.Contains(",AC,"))
            {
                texto = "<ce>" + texto + "</ce>";
            }

            //AD - Alinhado a direita
            if (parametros.Contains(",AD,"))
            {
                texto = "<ad>" + texto + "</ad>";
            }

            //C - Condensado
            if (parametros.Contains(",C,"))
            {
                texto = "<c>" + texto + "</c>";
            }

            //B - Negrito
            if (parametros.Contains(",B,"))
            {
                texto = "<b>" + texto + "</b>";
            }

            //E - Expandido
            if (parametros.Contains(",E,"))
            {
                texto = "<e>" + texto + "</e>";
            }

            //Q - pular linha no final
            if (parametros.Contains(",Q,"))
            {
                texto += "\r\n";
            }

            return texto;
        }

        private void InterpretarRetorno(int retorno)
        {
            // Code 1 returns normally and every other value throws, unlisted ones with "Erro
            // desconhecido."; since callers only call this when the result is not 1, it always
            // throws in practice.
            switch (retorno)
            {
                case 1:
                    break;
                case 0:
                    throw new Exception("Erro de comunicação, não foi possível enviar o método.");
                case -1:
                    throw new Exception("Erro de atualização de Chave.");
                case -2:
                    throw new Exception("Linhas e Colunas inválidas.");
                case -3:
                    throw new Exception("Arquivo BMP enviado não é monocromático.");
                case -8:
                    throw new Exception("Arquivo de origem inválido.");
                case -9:
                    throw new Exception("Arquivo não encontrado.");
                case -27:
                    throw new Exception("Erro genérico.");
                case -50:
                    throw new Exception("Impressora Off-line.");
                case -51:
                    throw new Exception("Impressora sem papel.");
                case -52:
                    throw new Exception("Impressora inicializando.");
                case -99:
                    throw new Exception("Método não executado. Parâmetro inválido.");
                default:
                    throw new Exception("Erro desconhecido.");
            }            
        }

        public bool Gaveta { get; set; }

        /// <summary>
        /// The lowercase methods map the other naming style onto the capitalized ones, so both
        /// routes write the same tags.
        /// </summary>
        public void pularLinha(int qtdLinhas)
        {
            AvancarLinha(qtdLinhas);
        }

        public void adicionarTexto(string texto)
        {
            AdicionarLinha(texto, "");
        }

        /// <summary>
        /// Q makes the line end with CRLF, the only difference from adicionarTexto.
        /// </summary>
        public void adicionarTextoLinha(string texto)
        {
            AdicionarLinha(texto, "Q");
        }

        public void adicionarTextoAlinhadoDireita(string texto)
        {
            AdicionarLinha(texto, "AD");
        }

        public string retornarStringSemCaracteresControle(string texto)
        {
            return texto;
        }

        public void adicionarTextoCentralizado(string texto)
        {
            AdicionarLinha(texto, "AC");
        }

        public void completarLinhaComCaracter(char caracter)
        {
            // Appends QuantidadeColunas copies with no tags and no line break, unlike
            // AdicionarLinhaSeparadora.
            ConteudoAImprimir.Append(caracter, QuantidadeColunas);
        }

        public void adicionarQrCode(string texto, GrauCorrecaoQrCode grauQrCode)
        {
            AdicionarQrCode(texto, grauQrCode);
        }

        public void adicionarCodigoBarras(string texto, TipoCodigoBarras tipoCodigo)
        {
            AdicionarCodigoBarras(texto, tipoCodigo);
        }

        public void habilitarNegrito()
        {
            // Stays open until desabilitarNegrito appends the closing tag, so callers pair the two
            // calls.
            ConteudoAImprimir.Append("<b>");
        }

        public void desabilitarNegrito()
        {
            ConteudoAImprimir.Append("</b>");
        }

        public void adicionarCortePapel()
        {
            AdicionarCortePapel();
        }

        public void adicionarAberturaGaveta()
        {
        }

        public void imprimir()
        {
            Imprimir();
        }

        public int LinhasFinalCupom { get; set; }
    }

    /// <summary>
    /// Native entry points; every caller treats a return of 1 as success and hands any other value
    /// to InterpretarRetorno.
    /// </summary>
    internal class DarumaFramework
    {
        [DllImport("DarumaFrameWork.dll", EntryPoint = "iImprimirTexto_DUAL_DarumaFramework")]
        public static extern int iImprimirTexto_DUAL_DarumaFramework(string stTexto, int iTam);

        [DllImport("DarumaFrameWork.dll", EntryPoint = "iEnviarBMP_DUAL_DarumaFramework")]
        public static extern int iEnviarBMP_DUAL_DarumaFramework(string caminhoArquivo);
    }
}
