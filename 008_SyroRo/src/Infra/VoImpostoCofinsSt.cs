/*
 * VoImpostoCofinsSt describes COFINS group T01 through attributed double properties with ids T02
 * to T06. Unlike the S groups, it declares no CST. The base, percentage, quantity and per-unit
 * amount each have MinimoOcorrencias 0, while vCOFINS must appear once.
 */
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoImpostoCofinsSt
    {
        /// <summary>
        /// These four are plain doubles, not nullable as in VoCofinsOutrSat, so an unset value
        /// reads as 0 and cannot be told apart from an explicit zero.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            Nome = "vBC",
            TipoPropriedade = TipoPropriedadeXml.Decimal,
            Formato = "{0:0.00}",
            ValorMinimo = 0,
            ValorMaximo = 9999999999999.99,
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Origem = OrigemElemento.GeradoAutomaticamentePeloAplicativoComercial,
            Id = "T02", IdPai = "T01")]
        public double ValorBaseCalculo { get; set; }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            Nome = "pCOFINS",
            TipoPropriedade = TipoPropriedadeXml.Decimal,
            Formato = "{0:0.0000}",
            ValorMinimo = 0,
            ValorMaximo = 9.9999,
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Origem = OrigemElemento.GeradoAutomaticamentePeloAplicativoComercial,
            Id = "T03", IdPai = "T01")]
        public double AliquotaPercentual { get; set; }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            Nome = "qBCProd",
            TipoPropriedade = TipoPropriedadeXml.Decimal,
            Formato = "{0:0.0000}",
            ValorMinimo = 0,
            ValorMaximo = 999999999999.9999,
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Origem = OrigemElemento.GeradoAutomaticamentePeloAplicativoComercial,
            Id = "T04", IdPai = "T01")]
        public double QuantidadeVendida { get; set; }

        /// <summary>
        /// Same four-decimal format and bound as vAliqProd in the S groups; {0:0.0000} renders 0.15
        /// as 0.1500.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            Nome = "vAliqProd",
            TipoPropriedade = TipoPropriedadeXml.Decimal,
            Formato = "{0:0.0000}",
            ValorMinimo = 0,
            ValorMaximo = 99999999999.9999,
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Origem = OrigemElemento.GeradoAutomaticamentePeloAplicativoComercial,
            Id = "T05", IdPai = "T01")]
        public double AliquotaValor { get; set; }

        /// <summary>
        /// The only required element of the group, with two decimals and the
        /// typed-by-user-or-calculated origin.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            Nome = "vCOFINS",
            TipoPropriedade = TipoPropriedadeXml.Decimal,
            Formato = "{0:0.00}",
            ValorMinimo = 0,
            ValorMaximo = 9999999999999.99,
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente,
            Id = "T06", IdPai = "T01")]
        public double Valor { get; set; }

    }
}
