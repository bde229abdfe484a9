/*
 * Holds the Sweda printer models. Si150 and Si250 reuse the Epson command set but strip accents
 * from text. Si300 declares the entry points of SI300.DLL, and SwedaBase builds a tag markup
 * string for that DLL. SwedaBase's capitalized methods append tags such as ce, b, sl and code128
 * to ConteudoAImprimir. Imprimir then prefixes a line-spacing tag, sends the whole string with
 * SI300_iImprimirTexto and starts a new buffer. Gaveta and the lowercase interface methods throw
 * NotImplementedException, so SwedaBase is usable only through its own methods.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using System.Drawing.Printing;


namespace ImpressaoNaoFiscal.Sweda
{
    /// <summary>
    /// Removes accents before text reaches the Epson base and replaces the paper cut with five line
    /// feeds.
    /// </summary>
    public class Si150 : Epson.EpsonBase
    {
        public Si150()
        {
        }

        public override void adicionarTexto(string texto)
        {
            base.adicionarTexto(NtClass.Code.Util.TiraAcentos(texto));
        }
        public override void adicionarTextoCentralizado(string texto)
        {
            base.adicionarTextoCentralizado(NtClass.Code.Util.TiraAcentos(texto));
        }
        public override void adicionarCortePapel()
        {
            pularLinha(5);
        }
    }
    /// <summary>
    /// Strips accents the same way as Si150 but keeps the Epson paper cut.
    /// </summary>
    public class Si250 : Epson.EpsonBase
    {
        public Si250()
        {
        }

        public override void adicionarTexto(string texto)
        {
            base.adicionarTexto(NtClass.Code.Util.TiraAcentos(texto));
        }
        public override void adicionarTextoCentralizado(string texto)
        {
            base.adicionarTextoCentralizado(NtClass.Code.Util.TiraAcentos(texto));
        }
    }

    /// <summary>
    /// P/Invoke bindings to SI300.DLL, which is loaded by name on first call. SwedaBase reads each
    /// int status as 1 for success, 0 for a communication error and -99 for an invalid parameter.
    /// </summary>
    public class Si300
    {
        #region Funcoes Baixo Nivel
        // Funcoess usadas no cadastro do equipamento
        [DllImport("SI300.DLL")]
        public static extern int SI300_eBuscarPortaVelocidade();

        // Consulta preenchimento numerico do equipamento
        [DllImport("SI300.DLL")]
        public static extern int SI300_rConsultaStatusImpressora(String indice, String retorno, ref String ret);

        // Consulta o status da Guilhotina
        [DllImport("SI300.DLL")]
        public static extern int SI300_rStatusGuilhotina();

        // Consulta o status do documento
        [DllImport("SI300.DLL")]
        public static extern int SI300_rStatusDocumento();

        // Fecha a porta da comunicacao
        [DllImport("SI300.DLL")]
        public static extern int SI300_fecharPorta();

        // Funcoes para a seta para baixo
        [DllImport("SI300.DLL")]
        public static extern int SI300_regEnterFinal(String valor);

        // Funcoes para o TAB
        [DllImport("SI300.DLL")]
        public static extern int SI300_regTabulacao(String tab);

        // Funcoes para o COM 
        [DllImport("SI300.DLL")]
        public static extern int SI300_regPortaComunicacao(StringBuilder porta);

        // Funcoes para o CodePage
        [DllImport("SI300.DLL")]
        public static extern int SI300_regCodePageAutomatico(String value);

        // Funcoes para o ModoGaveta
        [DllImport("SI300.DLL")]
        public static extern int SI300_regModoGaveta(String status);

        // Funcoes de Impressao normais

        // Aciona a Gaveta
        [DllImport("SI300.DLL")]
        public static extern int SI300_iAcionarGaveta();

        // Imprime sem memoria (0 a 8) 0-Normal
        [DllImport("SI300.DLL")]
        public static extern int SI300_iImprimirTexto(String texto, int tamanho);

        // Imprime JPG somente na slip
        [DllImport("SI300.DLL")]
        public static extern int SI300_iImprimirImagem(String arq);

        // Imprimir BMP sem memoria
        [DllImport("SI300.DLL")]
        public static extern int SI300_iImprimirBMP(String arq);

        // Funcoes de Impressao com memoria

        // Imprimir BMP com memoria
        [DllImport("SI300.DLL")]
        public static extern int SI300_iImprimirBMPMemoria();

        // Carrega BMP para memoria
        [DllImport("SI300.DLL")]
        public static extern int SI300_iCarregarBMPMemoria(String arquivo, int tipo);
        #endregion
    }

    public class SwedaBase : Infra.IImpressoraNaoFiscal
    {
        #region Ctor
        /// <summary>
        /// Defaults to 56 columns. NomeImpressoraWindows is set, but Imprimir passes no printer
        /// name to the DLL.
        /// </summary>
        public SwedaBase()
        {
            ConteudoAImprimir = new StringBuilder();
            NomeImpressoraWindows = "Generic / Text Only"; //formato texto simples
            QuantidadeColunas = 56;
        }
        #endregion

        #region Propriedades
        public StringBuilder ConteudoAImprimir { get; set; }
        public string NomeImpressoraWindows { get; set; }
        public int QuantidadeColunas { get; set; }
        #endregion

        #region Metodos		
        /// <summary>
        /// Angle brackets are removed so caller text cannot open or close a markup tag; the flags
        /// in parametros then wrap the text.
        /// </summary>
        public void AdicionarLinha(String texto, String parametros)
        {
            texto = texto.Replace(">", "");
            texto = texto.Replace("<", "");
            texto = InterpretarParametros(texto, parametros);
            ConteudoAImprimir.Append(texto);
        }
        public void AdicionarLinhaTabulada(String valor1, String valor2, String parametros)
        {
            valor1 = valor1.Replace(">", "").Replace("<", "");
            valor2 = valor2.Replace(">", "").Replace("<", "");

            // With 56 columns, "TOTAL" and "12,50" get 46 spaces between them, so the value ends
            // at the last column. When the two texts together reach or exceed the width, no space
            // is added and they run together.
            int requisitado = QuantidadeColunas - (valor1.Length + valor2.Length);
            StringBuilder linha = new StringBuilder();
            linha.Append(valor1);
            if (requisitado > 0)
            {
                linha.Append(' ', requisitado);
            }
            linha.Append(valor2);

            String tmp = InterpretarParametros(linha.ToString(), parametros);
            ConteudoAImprimir.Append(tmp);
        }
        /// <summary>
        /// Splits the text into blocks of at most 22 characters, each its own centred Code 128
        /// symbol, by recursing on the remainder; 50 characters give blocks of 22, 22 and 6. An
        /// empty text still produces one empty block.
        /// </summary>
        public void AdicionarCodigoBarras(string texto, Infra.TipoCodigoBarras tipoCodigo)
        {
                int tamAceitavel = 22;
                if (texto.Length > tamAceitavel)
                {
                    ConteudoAImprimir.Append(_CODE_128_ABERTURA);
                    ConteudoAImprimir.Append(texto.Substring(0, tamAceitavel));
                    ConteudoAImprimir.Append(_CODE_128_FECHAMENTO);
                    AdicionarCodigoBarras(texto.Substring(tamAceitavel, texto.Length - tamAceitavel), tipoCodigo);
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
            ConteudoAImprimir.Append("<sl>05</sl>");
            ConteudoAImprimir.Append("<gui></gui>");

        }
        public void AdicionarLinhaSeparadora()
        {
            ConteudoAImprimir.Append("<ce>");
            ConteudoAImprimir.Append('-', QuantidadeColunas);
            ConteudoAImprimir.Append("</ce>");
            ConteudoAImprimir.Append("<sl>1</sl>");
        }
        public void AdicionarQrCode(string texto, Infra.GrauCorrecaoQrCode grauQrCode)
        {
            ConteudoAImprimir.Append("<ce>");
            ConteudoAImprimir.Append("<qrcode>");
            ConteudoAImprimir.Append(texto);
            ConteudoAImprimir.Append("</qrcode>");
            ConteudoAImprimir.Append("</ce>");
        }
        public void AtivarModoCondensado()
        {
            ConteudoAImprimir.Append("<c>");
        }
        public void DefinirEspacamentoEntreLinhas(int espacamento)
        {
            ConteudoAImprimir.Append(String.Format("<cespl>{0}</cespl>", espacamento));
        }
        public void DesativarModoCondensado()
        {
            ConteudoAImprimir.Append("</c>");
        }
        public void AvancarLinha(int qtdLinhas)
        {
            ConteudoAImprimir.Append(String.Format("<sl>{0}</sl>", qtdLinhas));
        }
        /// <summary>
        /// With no argument, the buffered content is sent with a cespl 10 prefix. With an argument,
        /// only that string is sent with the prefix, yet the buffer is still cleared afterwards,
        /// discarding anything queued. A status of 0 or -99 throws and keeps the buffer, which in
        /// the no-argument case already starts with the prefix; any value other than 1, 0 or -99 is
        /// ignored.
        /// </summary>
        public void Imprimir(string conteudo = "")
        {
            if (String.IsNullOrWhiteSpace(conteudo))
            {
                ConteudoAImprimir.Insert(0, "<cespl>10</cespl>");
                conteudo = ConteudoAImprimir.ToString();
            }
            else
            {
                conteudo = "<cespl>10</cespl>" + conteudo;
            }

            int retornoSw = 0;
            retornoSw = Si300.SI300_iImprimirTexto(conteudo, 0);

            switch (retornoSw)
            {
                case 1: //retorno OK
                    break;
                case 0:
                    throw new Exception("Erro de comunicação com a impressora, não foi possível enviar o método");
                case -99:
                    throw new Exception("Erro na impressão: parâmetro inválido");
                default:
                    break;
            }
            ConteudoAImprimir = new StringBuilder();
        }
        public void FecharPortaComunicacao()
        {
        }

        /// <summary>
        /// Flags are matched as whole comma-separated tokens by padding with commas, so "AC,B"
        /// becomes ",AC,B," and the "C" inside "AC" does not trigger condensed mode. The result is
        /// b wrapping ce wrapping the text. The wrapping order is fixed whatever the flag order:
        /// QRCODE is innermost, then ce, ad, c, b, and e is outermost.
        /// </summary>
        private string InterpretarParametros(string texto, String parametros)
        {
            parametros = "," + parametros + ",";
            if (parametros.Contains(",QRCODE,"))
            {
                texto = "<qrcode>" + texto + "<correcao>Q</correcao><lmodulo>4</lmodulo></qrcode>";
            }
            if (parametros.Contains(",AC,"))
            {
                texto = "<ce>" + texto + "</ce>";
            }
            if (parametros.Contains(",AD,"))
            {
                texto = "<ad>" + texto + "</ad>";
            }
            if (parametros.Contains(",C,"))
            {
                texto = "<c>" + texto + "</c>";
            }
            if (parametros.Contains(",B,"))
            {
                texto = "<b>" + texto + "</b>";
            }
            if (parametros.Contains(",E,"))
            {
                texto = "<e>" + texto + "</e>";
            }
            // Q appends the line break after all formatting tags, so the break sits outside them.
            if (parametros.Contains(",Q,"))
            {
                texto += "\r\n";
            }
            // Every newline, including the one added by Q, becomes a two-line feed tag, so a
            // "\r\n" leaves the "\r" in front of the tag.
            texto = texto.Replace("\n", "<sl>2</sl>");
            return texto;
        }
        /// <summary>
        /// Prints the bitmap already loaded by CarregarBmp straight through the DLL rather than
        /// adding it to ConteudoAImprimir. It therefore comes out at call time, ahead of any text
        /// still buffered for Imprimir, with the same status handling as Imprimir.
        /// </summary>
        public void AdicionarBmp()
        {
            int retornoSw = 0;
            retornoSw = Si300.SI300_iImprimirBMPMemoria();
            switch (retornoSw)
            {
                case 1: //retorno OK
                    break;
                case 0:
                    throw new Exception("Erro de comunicação com a impressora, não foi possível enviar o método");
                case -99:
                    throw new Exception("Erro na impressão: parâmetro inválido");
                default:
                    break;
            }
        }
        /// <summary>
        /// Loads a bitmap file into printer memory with type 0; this must come before AdicionarBmp.
        /// </summary>
        public void CarregarBmp(string caminhoArquivo)
        {
            int retornoSw = 0;
            retornoSw = Si300.SI300_iCarregarBMPMemoria(caminhoArquivo, 0);
            switch (retornoSw)
            {
                case 1: //retorno OK
                    break;
                case 0:
                    throw new Exception("Erro de comunicação com a impressora, não foi possível enviar o método");
                case -99:
                    throw new Exception("Erro na impressão: parâmetro inválido");
                default:
                    break;
            }
        }
        #endregion

        #region Not Implemented
        /// <summary>
        /// Gaveta and the lowercase methods below throw NotImplementedException when used;
        /// LinhasFinalCupom is a plain property.
        /// </summary>
        public bool Gaveta
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        public void pularLinha(int qtdLinhas) => throw new NotImplementedException();
        public void adicionarTexto(string texto) => throw new NotImplementedException();
        public void adicionarTextoLinha(string texto) => throw new NotImplementedException();
        public void adicionarTextoAlinhadoDireita(string texto) => throw new NotImplementedException();
        public string retornarStringSemCaracteresControle(string texto) => throw new NotImplementedException();
        public void adicionarTextoCentralizado(string texto) => throw new NotImplementedException();
        public void completarLinhaComCaracter(char caracter) => throw new NotImplementedException();
        public void adicionarQrCode(string texto, Infra.GrauCorrecaoQrCode grauQrCode) => throw new NotImplementedException();
        public void adicionarCodigoBarras(string texto, Infra.TipoCodigoBarras tipoCodigo) => throw new NotImplementedException();
        public void habilitarNegrito() => throw new NotImplementedException();
        public void desabilitarNegrito() => throw new NotImplementedException();
        public void adicionarCortePapel() => throw new NotImplementedException();
        public void adicionarAberturaGaveta() => throw new NotImplementedException();
        public void imprimir() => throw new NotImplementedException();
        public int LinhasFinalCupom { get; set; }
        #endregion

        #region Constants
        const String _QR_CODE_ABERTURA = "<ean13>";
        const String _QR_CODE_FECHAMENTO = "</ean13>";

        /// <summary>
        /// Code 128 blocks are centred and use bar width 1 and bar height 70.
        /// </summary>
        const String _CODE_128_ABERTURA = "<largbarras>1</largbarras><altbarras>70</altbarras><ce><code128>";
        const String _CODE_128_FECHAMENTO = "</code128></ce>";
        #endregion
    }
}
