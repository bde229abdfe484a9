/*
 * Describes one sale item under H01: its number, product, tax block and additional text. It also
 * has a Cancelado flag that carries no InformacaoFiscal attribute.
 */
using System.Collections.Generic;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoItemSat
    {
        /// <summary>
        /// Both Imposto and Produto are declared with MinimoOcorrencias 1. Creating them here lets
        /// callers fill their fields without null checks, while InformacoesAdicionais is left null.
        /// </summary>
        public VoItemSat()
        {
            Imposto = new VoImpostoSat();
            Produto = new VoProdutoSat();
        }
        /// <summary>
        /// nItem is declared as an AtributoTag with a range of 1 to 500.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.AtributoTag, TipoPropriedade = TipoPropriedadeXml.Inteiro, Nome = "nItem", Id = "H02", IdPai = "H01", Origem = OrigemElemento.Sat, MinimoOcorrencias = 1, ValorMinimo = 1, ValorMaximo = 500)]
        public int NumeroItem { get; set; }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Elemento, Nome = "prod", Id = "I01", IdPai = "H01", Origem = OrigemElemento.Sat, MinimoOcorrencias = 1)]
        public VoProdutoSat Produto { get; set; }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Elemento, Nome = "imposto", Id = "M01", IdPai = "H01", Origem = OrigemElemento.Sat, MinimoOcorrencias = 1)]
        public VoImpostoSat Imposto { get; set; }
        /// <summary>
        /// A list of strings declared as Atributo, with at most one occurrence and a length of 1 to
        /// 500 characters.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "infAdProd", Id = "V01", IdPai = "H01", Origem = OrigemElemento.Sat, MinimoOcorrencias = 0, TipoPropriedade = TipoPropriedadeXml.String, MaximoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 500)]
        public List<string> InformacoesAdicionais { get; set; }
        public bool Cancelado { get; set; }
    }
}
