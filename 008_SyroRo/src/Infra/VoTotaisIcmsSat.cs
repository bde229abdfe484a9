using XmlSerializer;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    /// <summary>
    ///     Nó ICMSTot do nó total do nó infCFe
    /// </summary>
    public class VoTotaisIcmsSat
    {
        /// <summary>
        ///     W03.
        ///     Tag: N+15v2, Tamanho ~Min 4 - Valor total do ICMS Dll.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Formato = "{0:0.00}", Nome = "vICMS", Id = "W03", IdPai = "W02", Origem = OrigemElemento.Dll, MinimoOcorrencias = 1, MaximoOcorrencias = 1, ValorMinimo = 0.00)]
        public double ValorTotalIcms { get; set; }

        /// <summary>
        ///     W04.
        ///     Tag: N+15v2, Tamanho ~Min 4 - Valor total dos produtos e serviços.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Formato = "{0:0.00}", Nome = "vProd", Id = "W04", IdPai = "W02", Origem = OrigemElemento.Dll, MinimoOcorrencias = 1, MaximoOcorrencias = 1, ValorMinimo = 0.01)]
        public double ValorTotalPodutosServicos { get; set; }

        /// <summary>
        ///     W05.
        ///     Tag: N+15v2, Tamanho ~Min 4 - Valor total dos descontos.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Formato = "{0:0.00}", Nome = "vDesc", Id = "W05", IdPai = "W02", Origem = OrigemElemento.Dll, MinimoOcorrencias = 1, MaximoOcorrencias = 1, ValorMinimo = 0.00)]
        public double ValorTotalDescontosItem { get; set; }

        /// <summary>
        ///     W06.
        ///     Tag: N+15v2, Tamanho ~Min 4 - Valor total do PIS.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Formato = "{0:0.00}", Nome = "vPIS", Id = "W06", IdPai = "W02", Origem = OrigemElemento.Dll, MinimoOcorrencias = 1, MaximoOcorrencias = 1, ValorMinimo = 0.00)]
        public double ValorTotalPis { get; set; }

        /// <summary>
        ///     W07.
        ///     Tag: N+15v2, Tamanho ~Min 4 - Valor total do COFINS.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Formato = "{0:0.00}", Nome = "vCOFINS", Id = "W07", IdPai = "W02", Origem = OrigemElemento.Dll, MinimoOcorrencias = 1, MaximoOcorrencias = 1, ValorMinimo = 0.00)]
        public double ValorTotalCofins { get; set; }

        /// <summary>
        ///     W08.
        ///     Tag: N+15v2, Tamanho ~Min 4 - Valor total de PIS por Substituição Tributária
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Formato = "{0:0.00}", Nome = "vPISST", Id = "W08", IdPai = "W02", Origem = OrigemElemento.Dll, MinimoOcorrencias = 1, MaximoOcorrencias = 1, ValorMinimo = 0.00)]
        public double ValorTotalPisSt { get; set; }

        /// <summary>
        ///     W09.
        ///     Tag: N+15v2, Tamanho ~Min 4 - Valor total de COFINS por Substituição Tributária
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Formato = "{0:0.00}", Nome = "vCOFINSST", Id = "W09", IdPai = "W02", Origem = OrigemElemento.Dll, MinimoOcorrencias = 1, MaximoOcorrencias = 1, ValorMinimo = 0.00)]
        public double ValorTotalCofinsSt { get; set; }

        /// <summary>
        ///     W10.
        ///     Tag: N+15v2, Tamanho ~Min 4 - Valor total de outras despesas.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Formato = "{0:0.00}", Nome = "vOutro", Id = "W10", IdPai = "W02", Origem = OrigemElemento.Dll, MinimoOcorrencias = 1, MaximoOcorrencias = 1, ValorMinimo = 0.00)]
        public double ValorTotalOutrasDespesas { get; set; }

        /// <summary>
        ///     W22.
        ///     Tag: N+15v2, Tamanho ~ máximo 15 para uma unidade de SAT, valor se ñao houver pode ser 0 - Valor aproximado dos tributos do conjunto de produtos e serviços da NFVC-e obtido exclusivamente pelas tabelas de IBPT (MT) 1.306.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Nome = "vCFeLei12741", Id = "W22", IdPai = "W01",Formato = "{0:0.00}",ValorMaximo = 9999.99, Origem = OrigemElemento.Aplicacao, MinimoOcorrencias = 0, MaximoOcorrencias = 1 )]
        public double ValorAproximadoTributos { get; set; }
    }
}
