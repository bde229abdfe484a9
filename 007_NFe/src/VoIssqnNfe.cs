/*
 * Holds the ISSQN values of one item as plain get/set properties, each tagged with
 * InformacaoFiscal metadata. The metadata ties each property to an entry id from U02 to U17 under
 * parent U01 and gives its name, kind, occurrence bounds and, for numbers, a composite format
 * string. No property computes or checks anything. ValorIssqn is stored as given rather than
 * derived from ValorBaseCalculo and AliquotaIssqn, and the declared bounds, lengths and allowed
 * lists are only metadata on the attribute. Doubles start at 0 and strings start null until set.
 */
namespace Nfe
{
    using LorviRex.Fiscal.Serializacao;

    public class VoIssqnNfe
    {
        /// <summary>
        /// Backing fields, one per property below; getters and setters pass values through
        /// unchanged, so nothing is rounded or trimmed before the attribute's Formato is applied.
        /// </summary>
        private double baseCalculo;
        private double aliquotaIssqn;
        private double valorIssqn;
        private string codigoMunicipioGerador;
        private string codigoItemListaServico;
        private double valorDeducaoBaseCalculo;
        private double valorOutrasRetencoes;
        private double valorDescontoIncondicionado;
        private double valorDescontoCondicionado;
        private double valorRetencaoIss;
        private string indicadorExigibilidadeIss;
        private string codigoServicoMunicipio;
        private string codigoMunicipioIncidenciaImposto;
        private string codigoPais;
        private string numeroProcesso;
        private string indicadorIncentivoFiscal;

        /// <summary>
        /// Mandatory base amount (MinimoOcorrencias 1); the composite format "{0:0.00}" always
        /// shows two decimals, so 1234.5 becomes "1234.50" and 7 becomes "7.00".
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.numerico,
            Nome = "vBC",
            Id = "U02",
            IdPai = "U01",
            MinimoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorBaseCalculo
        {
            get { return this.baseCalculo; }
            set { this.baseCalculo = value; }
        }

        /// <summary>
        /// The rate keeps four decimals with "{0:0.0000}", so 5 prints as "5.0000" and 2.5 as
        /// "2.5000", while the amounts around it use two.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.numerico,
            Nome = "vAliq",
            Id = "U03",
            IdPai = "U01",
            MinimoOcorrencias = 1,
            Formato = "{0:0.0000}")]
        public double AliquotaIssqn
        {
            get { return this.aliquotaIssqn; }
            set { this.aliquotaIssqn = value; }
        }

        /// <summary>
        /// Stored, not computed: nothing links this amount to the base and rate above, so changing
        /// either of them later leaves this value as it was until a caller sets it again.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.numerico,
            Nome = "vISSQN",
            Id = "U04",
            IdPai = "U01",
            MinimoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorIssqn
        {
            get { return this.valorIssqn; }
            set { this.valorIssqn = value; }
        }

        /// <summary>
        /// The municipality code is text with no declared length bounds, unlike the service list
        /// item below, whose maximum length is 5.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "cMunFG",
            Id = "U05",
            IdPai = "U01",
            MinimoOcorrencias = 1)]
        public string CodigoMunicipioFatoGerador
        {
            get { return this.codigoMunicipioGerador; }
            set { this.codigoMunicipioGerador = value; }
        }

        /// <summary>
        /// ComprimentoMaximo 5 is only declared on the attribute; the setter itself accepts a
        /// string of any length, or null.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "cListServ",
            Id = "U06",
            IdPai = "U01",
            MinimoOcorrencias = 1,
            ComprimentoMaximo = 5)]
        public string CodigoItemListaServico
        {
            get { return this.codigoItemListaServico; }
            set { this.codigoItemListaServico = value; }
        }

        /// <summary>
        /// U07 to U11 are optional amounts (MinimoOcorrencias 0, MaximoOcorrencias 1), but they are
        /// doubles, so a value never set still reads as 0 and the type alone cannot tell it apart
        /// from a real 0.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.numerico,
            Nome = "vDeducao",
            Id = "U07",
            IdPai = "U01",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorDeducaoBaseCalculo
        {
            get { return this.valorDeducaoBaseCalculo; }
            set { this.valorDeducaoBaseCalculo = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.numerico,
            Nome = "vOutro",
            Id = "U08",
            IdPai = "U01",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorOutrasRetencoes
        {
            get { return this.valorOutrasRetencoes; }
            set { this.valorOutrasRetencoes = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.numerico,
            Nome = "vDescIncond",
            Id = "U09",
            IdPai = "U01",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorDescontoIncondicionado
        {
            get { return this.valorDescontoIncondicionado; }
            set { this.valorDescontoIncondicionado = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.numerico,
            Nome = "vDescCond",
            Id = "U10",
            IdPai = "U01",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorDescontoCondicionado
        {
            get { return this.valorDescontoCondicionado; }
            set { this.valorDescontoCondicionado = value; }
        }

        /// <summary>
        /// Same two-decimal format as the other amounts, so a retained value of 12.3 prints as
        /// "12.30".
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.numerico,
            Nome = "vISSRet",
            Id = "U11",
            IdPai = "U01",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorRetencaoIss
        {
            get { return this.valorRetencaoIss; }
            set { this.valorRetencaoIss = value; }
        }

        /// <summary>
        /// Mandatory, with the allowed codes declared as the comma-separated text "1,2,3,4,5,6,7";
        /// the property holds a plain string, and the setter does not enforce that list.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "indISS",
            Id = "U12",
            IdPai = "U01",
            MinimoOcorrencias = 1,
            ListaPermitida = "1,2,3,4,5,6,7")]
        public string IndicadorExigibilidadeIss
        {
            get { return this.indicadorExigibilidadeIss; }
            set { this.indicadorExigibilidadeIss = value; }
        }

        /// <summary>
        /// U13 to U16 are optional text entries; unlike the optional doubles above, a string that
        /// is never set stays null, so absence stays distinct from an empty value.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "cServico",
            Id = "U13",
            IdPai = "U01",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1)]
        public string CodigoServicoMunicipio
        {
            get { return this.codigoServicoMunicipio; }
            set { this.codigoServicoMunicipio = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "cMun",
            Id = "U14",
            IdPai = "U01",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1)]
        public string CodigoMunicipioIncidenciaImposto
        {
            get { return this.codigoMunicipioIncidenciaImposto; }
            set { this.codigoMunicipioIncidenciaImposto = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "cPais",
            Id = "U15",
            IdPai = "U01",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1)]
        public string CodigoPais
        {
            get { return this.codigoPais; }
            set { this.codigoPais = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "nProcesso",
            Id = "U16",
            IdPai = "U01",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1)]
        public string NumeroProcesso
        {
            get { return this.numeroProcesso; }
            set { this.numeroProcesso = value; }
        }

        /// <summary>
        /// Mandatory like the exigibility indicator, with the allowed values declared as "1,2"; the
        /// field starts null, so MinimoOcorrencias 1 is not met until a caller sets it.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "indIncentivo",
            Id = "U17",
            IdPai = "U01",
            MinimoOcorrencias = 1,
            ListaPermitida = "1,2")]
        public string IndicadorIncentivoFiscal
        {
            get { return this.indicadorIncentivoFiscal; }
            set { this.indicadorIncentivoFiscal = value; }
        }
    }
}
