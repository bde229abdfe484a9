/*
 * Groups the tax blocks of one item under Id M01, the Id that VoItemSat gives its Imposto
 * property. Each child property's Id is the IdPai of the fields in its class, such as U01 for
 * VoImpostoIssqnSat and R01 for VoImpostoPisStSat. No constructor sets the children, so each stays
 * null until it is assigned, which fits the MinimoOcorrencias 0 declared on all of them.
 */
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoImpostoSat
    {
        /// <summary>
        /// vItem12741 is a non-nullable double with MinimoOcorrencias 0. It defaults to 0 and has a
        /// ceiling of 9999.99 but no floor.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "vItem12741", Id="M02", IdPai="M01", Origem = OrigemElemento.Sat, MinimoOcorrencias = 0, MaximoOcorrencias = 1, TipoPropriedade = TipoPropriedadeXml.Decimal, ValorMaximo = 9999.99, Formato = "{0:0.00}")]
        public double ValorAproximadoTributos { get; set; }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Elemento, Nome = "ICMS", Id="N01", IdPai="M01", Origem = OrigemElemento.Sat, MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoIcmsSat ImpostoIcms { get; set; }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Elemento, Nome = "ISSQN", Id="U01", IdPai="M01", Origem = OrigemElemento.Sat, MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoIssqnSat Issqn { get; set; }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Elemento, Nome = "PIS", Id="Q01", IdPai="M01", Origem = OrigemElemento.Sat, MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoPisSat ImpostoPis { get; set; }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Elemento, Nome = "PISST", Id="R01", IdPai="M01", Origem = OrigemElemento.Sat, MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoPisStSat PisSt { get; set; }
        /// <summary>
        /// ImpostoCofins and CofinsSt use types without the Sat suffix, under Ids S01 and T01.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Elemento, Nome = "COFINS", Id="S01", IdPai="M01", Origem = OrigemElemento.Sat, MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoCofins ImpostoCofins { get; set; }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Elemento, Nome = "COFINSST", Id="T01", IdPai="M01", Origem = OrigemElemento.Sat, MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoImpostoCofinsSt CofinsSt { get; set; }
    }
}
