/*
 * Holds the payment block under WA01: a list of 1 to 10 MP entries and the change amount vTroco.
 */
using System.Collections.Generic;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoPagamentosSat
    {
        /// <summary>
        /// Starts MeiosPagamento as an empty list so entries can be added at once. Because
        /// MinimoOcorrencias is 1, at least one entry must be added.
        /// </summary>
        public VoPagamentosSat()
        {
            MeiosPagamento = new List<VoMeioPagamentoSat>();
        }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Elemento, Nome = "MP", Id = "WA02", IdPai = "WA01", Origem = OrigemElemento.Sat, MinimoOcorrencias = 1, MaximoOcorrencias = 10)]
        public List<VoMeioPagamentoSat> MeiosPagamento { get; set; }
        /// <summary>
        /// vTroco is required and carries Origem Documento, unlike the MP list.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, TipoPropriedade = TipoPropriedadeXml.Decimal, Formato = "{0:0.00}", Nome = "vTroco", Id = "WA06", IdPai = "WA01", Origem = OrigemElemento.Documento, MinimoOcorrencias = 1, MaximoOcorrencias = 1)]
        public double Troco { get; set; }
    }
}
