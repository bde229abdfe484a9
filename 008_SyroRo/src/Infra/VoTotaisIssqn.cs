using XmlSerializer;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    /// <summary>
    /// All six fields sit under the W12 group, are marked Origem Dll and are declared exactly once
    /// each. None of them sets ValorMinimo or ValorMaximo, so unlike the ICMS totals no range is
    /// declared for them. As plain doubles, an unset field holds 0 and is written as 0.00. Formato
    /// {0:0.00} always gives two decimals: 7 becomes 7.00 and 3.456 becomes 3.46.
    /// </summary>
    public class VoTotaisIssqn
    {
        /// <summary>
        ///     W13.
        ///     Tag: N+9v2, Tamanho ~5 a 24 - Valor total da Base de Cálculo do ISSQN.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Formato = "{0:0.00}", Nome = "vBC", Id = "W13", IdPai = "W12", Origem = OrigemElemento.Dll, MinimoOcorrencias = 1, MaximoOcorrencias = 1)]
        public double ValorTotalBaseCalculoIssqn { get; set; }

        /// <summary>
        ///     W14.
        ///     Tag: N+9v2, Tamanho ~5 a 24 - Valor total do ISSQN.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Formato = "{0:0.00}", Nome = "vISS", Id = "W14", IdPai = "W12", Origem = OrigemElemento.Dll, MinimoOcorrencias = 1, MaximoOcorrencias = 1)]
        public double ValorTotalIss { get; set; }

        /// <summary>
        ///     W15.
        ///     Tag: N+9v2, Tamanho ~5 a 24 - Valor total do PIS sobre Serviços.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Formato = "{0:0.00}", Nome = "vPIS", Id = "W15", IdPai = "W12", Origem = OrigemElemento.Dll, MinimoOcorrencias = 1, MaximoOcorrencias = 1)]
        public double ValorTotalPisServico { get; set; }

        /// <summary>
        ///     W16.
        ///     Tag: N+9v2, Tamanho ~5 a 24 - Valor total do COFINS sobre Serviços.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Formato = "{0:0.00}", Nome = "vCOFINS", Id = "W16", IdPai = "W12", Origem = OrigemElemento.Dll, MinimoOcorrencias = 1, MaximoOcorrencias = 1)]
        public double ValorTotalCofinsServico { get; set; }

        /// <summary>
        ///     W17.
        ///     Tag: N+9v2, Tamanho ~5 a 24 - Valor total do PIS por Substituição Tributária sobre Serviços.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Formato = "{0:0.00}", Nome = "vPISST", Id = "W17", IdPai = "W12", Origem = OrigemElemento.Dll, MinimoOcorrencias = 1, MaximoOcorrencias = 1)]
        public double ValorTotalPisStServico { get; set; }

        /// <summary>
        ///     W18.
        ///     Tag: N+9v2, Tamanho ~5 a 24 - Valor total do COFINS por Substituição Tributária sobre Serviços.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Formato = "{0:0.00}", Nome = "vCOFINSST", Id = "W18", IdPai = "W12", Origem = OrigemElemento.Dll, MinimoOcorrencias = 1, MaximoOcorrencias = 1)]
        public double ValorTotalCofinsStServico { get; set; }
    }
}
