/*
 * COFINS group S03 for quantity-based lines, whose CST may only be 03. Instead of a base and a
 * percentage, it carries the quantity sold and an amount per unit. Every element is required
 * exactly once, and all four properties are non-nullable.
 */
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoImpostoCofinsQtdeSat
    {
        /// <summary>
        /// CST is text, so 03 keeps its leading zero.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            Nome = "CST",
            TipoPropriedade = TipoPropriedadeXml.Texto,
            ListaPermitida = "03",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            Origem = OrigemElemento.GeradoAutomaticamentePeloAplicativoComercial,
            IdPai = "S03",
            Id = "S07")]
        public string Cst { get; set; }

        /// <summary>
        /// Four decimals: {0:0.0000} writes 3 as 3.0000, up to the bound of 999999999999.9999.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            Nome = "qBCProd",
            TipoPropriedade = TipoPropriedadeXml.Decimal,
            Formato = "{0:0.0000}",
            ValorMinimo = 0,
            ValorMaximo = 999999999999.9999,
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            Origem = OrigemElemento.GeradoAutomaticamentePeloAplicativoComercial,
            IdPai = "S03",
            Id = "S11")]
        public double QuantidadeVendida { get; set; }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            Nome = "vAliqProd",
            TipoPropriedade = TipoPropriedadeXml.Decimal,
            Formato = "{0:0.0000}",
            ValorMinimo = 0,
            ValorMaximo = 99999999999.9999,
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            Origem = OrigemElemento.GeradoAutomaticamentePeloAplicativoComercial,
            IdPai = "S03",
            Id = "S12")]
        public double AliquotaReais { get; set; }

        /// <summary>
        /// vCOFINS keeps two decimals, so {0:0.00} turns 1.236 into 1.24. It is the only element
        /// here marked as typed by the user or calculated.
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
            IdPai = "S03",
            Id = "S10")]
        public double Valor { get; set; }

   }
}
