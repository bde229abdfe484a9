/*
 * Groups the per-item tax data. ICMS, IPI, import duty, ISSQN, PIS, PIS ST, COFINS and COFINS ST
 * each hang off one reference property whose InformacaoFiscal attribute marks it as a group (G)
 * under parent M01, optional and allowed at most once. Each group is a separate object held by
 * reference and is null until assigned; this class never creates, validates or links them. Three
 * approximate tax totals, for state, federal and municipal taxes, sit alongside as plain doubles.
 */
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    /// <summary>
    /// Nothing here makes the groups exclusive of one another. Any rule about which combinations
    /// may appear together must be kept by the code that fills or reads this object.
    /// </summary>
    public class VoImpostoNfe
    {
        /// <summary>
        /// These backing fields hold the three approximate totals. As doubles they default to 0,
        /// which cannot be told apart from an explicit zero total.
        /// </summary>
        private double vTotTrib_ESTADUAL;
        private double vTotTrib_FEDERAL;

        private double vTotTrib_MUNICIPAL;

        /// <summary>
        /// ICMS
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                          Nome = "ICMS",
                          Id = "N01",
                          IdPai = "M01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1)]
        public VoIcmsNfe Icms { get; set; }

        /// <summary>
        /// Imposto de IPI Informado na NF
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                          Nome = "IPI",
                          Id = "R01",
                          IdPai = "M01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1)]
        public VoIpiNfe Ipi { get; set; }

        /// <summary>
        /// Imposto de Importação
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                          Nome = "II",
                          Id = "P01",
                          IdPai = "M01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1)]
        public VoImpostoImportacaoNfe ImpostoImportacao { get; set; }

        /// <summary>
        /// Valor aproximado total de tributos
        /// </summary>
        public double ValorAproximadoTributosEstaduais
        {
            get { return this.vTotTrib_ESTADUAL; }
            set { this.vTotTrib_ESTADUAL = value; }
        }
        /// <summary>
        /// Unlike the tax groups, the three approximate totals carry no InformacaoFiscal attribute,
        /// so no element name, Id or occurrence rule is declared for them here. They are stored
        /// exactly as assigned.
        /// </summary>
        public double ValorAproximadoTributosFederais
        {
            get { return this.vTotTrib_FEDERAL; }
            set { this.vTotTrib_FEDERAL = value; }
        }

        public double ValorAproximadoTributosMunicipais
        {
            get { return this.vTotTrib_MUNICIPAL; }
            set { this.vTotTrib_MUNICIPAL = value; }
        }

        /// <summary>
        /// ISSQN
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                          Nome = "ISSQN",
                          Id = "T01",
                          IdPai = "M01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1)]
        public VoIssqnNfe Issqn { get; set; }

        /// <summary>
        /// PIS
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                          Nome = "PIS",
                          Id = "Q01 ",
                          IdPai = "M01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1)]
        public VoPisNfe Pis { get; set; }

        /// <summary>
        /// PIS ST
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                          Nome = "PISST",
                          Id = "R01",
                          IdPai = "M01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1)]
        public VoPisStNfe PisSt { get; set; }

        /// <summary>
        /// COFINS
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                          Nome = "COFINS",
                          Id = "S01",
                          IdPai = "M01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1)]
        public VoCofinsNfe Cofins { get; set; }

        /// <summary>
        /// COFINS ST
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                          Nome = "COFINSST",
                          Id = "T01",
                          IdPai = "M01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1)]
        public VoCofinsStNfe CofinsSt { get; set; }
    }
}
