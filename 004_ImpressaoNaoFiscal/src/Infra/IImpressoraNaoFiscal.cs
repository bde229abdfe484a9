/*
 * Lists what callers use to build and print a non-fiscal receipt, in two parallel styles. The
 * capitalized label-style methods take text plus a comma list of options, while the lower-case
 * line-style methods build the content piece by piece; NaoFiscalBase implements the former through
 * the latter.
 */
using System.Text;

namespace ImpressaoNaoFiscal.Infra
{
    /// <summary>
    /// Impressora não fiscal: os comandos por etiqueta (AdicionarLinha...) e os comandos por linha (adicionarTexto...).
    /// </summary>
    public interface IImpressoraNaoFiscal
    {
        /// <summary>
        /// In NaoFiscalBase, reading this flushes the pending line first.
        /// </summary>
        StringBuilder ConteudoAImprimir { get; }
        string NomeImpressoraWindows { get; set; }
        int QuantidadeColunas { get; set; }
        bool Gaveta { get; set; }
        int LinhasFinalCupom { get; set; }

        void AdicionarLinha(string texto, string parametros);
        void AdicionarLinhaSeparadora();
        void AdicionarCortePapel();
        void AtivarModoCondensado();
        void AvancarLinha(int qtdLinhas);
        void Imprimir(string conteudo = "");

        void pularLinha(int qtdLinhas);
        void adicionarTexto(string texto);
        void adicionarTextoAlinhadoDireita(string texto);
        void adicionarTextoCentralizado(string texto);
        void completarLinhaComCaracter(char caracter);
        void adicionarQrCode(string texto, GrauCorrecaoQrCode grauQrCode);
        void adicionarCodigoBarras(string texto, TipoCodigoBarras tipoCodigo);
        void habilitarNegrito();
        void desabilitarNegrito();
        void adicionarCortePapel();
        void adicionarAberturaGaveta();
        void imprimir();
    }
}
