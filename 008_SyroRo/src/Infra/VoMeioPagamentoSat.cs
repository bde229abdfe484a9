/*
 * Holds one payment entry under WA02, the Id that VoPagamentosSat gives its MeiosPagamento list.
 * The entry has a code cMP, an amount vMP and a code cAdmC.
 */
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoMeioPagamentoSat
    {
        /// <summary>
        /// {0:00} pads the code to two digits, so 3 becomes 03, which stays within the declared
        /// length of 1 to 2.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, TipoPropriedade = TipoPropriedadeXml.Inteiro, ComprimentoMinimo = 1, ComprimentoMaximo = 2, Nome = "cMP", Id = "WA03", IdPai = "WA02", Origem = OrigemElemento.Sat, MinimoOcorrencias = 1, MaximoOcorrencias = 1, Formato = "{0:00}")]
        public int CodigoMeioPagamento { get; set; }
        /// <summary>
        /// vMP must be at least 0.01; no ceiling is declared.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, TipoPropriedade = TipoPropriedadeXml.Decimal, Formato = "{0:0.00}", Nome = "vMP", Id = "WA04", IdPai = "WA02", Origem = OrigemElemento.Sat, MinimoOcorrencias = 1, MaximoOcorrencias = 1, ValorMinimo = 0.01)]
        public double Valor { get; set; }
        /// <summary>
        /// An int defaults to 0 when it is not set, and {0:000} writes that as 000. The value 5
        /// becomes 005.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, TipoPropriedade = TipoPropriedadeXml.Inteiro, Nome = "cAdmC", Id = "WA05", IdPai = "WA02", Origem = OrigemElemento.Sat, MinimoOcorrencias = 0, MaximoOcorrencias = 1, Formato = "{0:000}")]
        public int CodigoCredenciadoraCartaoCreditoDebito { get; set; }
    }
}
