/*
 * Holds the optional subtotal discount and surcharge, which InformacaoFiscal maps to vDescSubtot
 * (W20) and vAcresSubtot (W21) under parent W19.
 */
using SyroRo.Infra;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoAcrescimoDescontoSubtotal
    {
        /// <summary>
        /// The nullable type matches MinimoOcorrencias 0 and MaximoOcorrencias 1; the format
        /// renders 5 as "5.00" and 2.5 as "2.50".
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoSimples,
            Nome = "vDescSubtot",
            Id = "W20",
            IdPai = "W19",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            TipoPropriedade = TipoPropriedadeXml.NumerosComDuasCasasDecimais,
            Formato = "{0:0.00}")]
        public double? ValorDesconto { get; set; }
        /// <summary>
        /// Same rules as the discount, under the same parent W19.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoSimples,
            Nome = "vAcresSubtot",
            Id = "W21",
            IdPai = "W19",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            TipoPropriedade = TipoPropriedadeXml.NumerosComDuasCasasDecimais,
            Formato = "{0:0.00}")]
        public double? ValorAcrescimo { get; set; }
    }
}
