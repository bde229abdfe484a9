/*
 * Models an ICMS block as a set of optional child groups, each carrying InformacaoFiscal metadata:
 * its XML element name, an identifier, the parent identifier and occurrence bounds. Every property
 * is declared as a group element (TipoElemento.G) under the same parent Id "N01", with
 * MinimoOcorrencias 0 and MaximoOcorrencias 1, so each group may be absent or appear once.
 */
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    /// <summary>
    /// Holds fifteen settable references, nine for the numbered ICMS groups and six for the ICMSSN
    /// groups. The class has no logic of its own, so which groups are filled depends entirely on
    /// what the caller assigns.
    /// </summary>
    public class VoIcmsNfe
    {
        /// <summary>
        /// Across the numbered groups, the Id values run from N02 to N10 in declaration order, and
        /// every one has IdPai N01.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G, Nome = "ICMS00", Id = "N02", IdPai = "N01",
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoIcms00Nfe Icms00 { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.G, Nome = "ICMS10", Id = "N03", IdPai = "N01",
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoIcms10Nfe Icms10 { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.G, Nome = "ICMS20", Id = "N04", IdPai = "N01",
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoIcms20Nfe Icms20 { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.G, Nome = "ICMS30", Id = "N05", IdPai = "N01",
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoIcms30Nfe Icms30 { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.G, Nome = "ICMS40", Id = "N06", IdPai = "N01",
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoIcms40Nfe Icms40 { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.G, Nome = "ICMS51", Id = "N07", IdPai = "N01",
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoIcms51Nfe Icms51 { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.G, Nome = "ICMS60", Id = "N08", IdPai = "N01",
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoIcms60Nfe Icms60 { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.G, Nome = "ICMS70", Id = "N09", IdPai = "N01",
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoIcms70Nfe Icms70 { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.G, Nome = "ICMS90", Id = "N10", IdPai = "N01",
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoIcms90Nfe Icms90 { get; set; }

        /// <summary>
        /// The ICMSSN groups continue the Id series with lettered suffixes, N10c through N10h,
        /// instead of new numbers. Their Id therefore does not follow the number in Nome.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G, Nome = "ICMSSN101", Id = "N10c", IdPai = "N01",
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoIcmsSn101Nfe IcmsSn101 { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.G, Nome = "ICMSSN102", Id = "N10d", IdPai = "N01",
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoIcmsSn102Nfe IcmsSn102 { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.G, Nome = "ICMSSN201", Id = "N10e", IdPai = "N01",
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoIcmsSn201Nfe IcmsSn201 { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.G, Nome = "ICMSSN202", Id = "N10f", IdPai = "N01",
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoIcmsSn202Nfe IcmsSn202 { get; set; }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.G, Nome = "ICMSSN500", Id = "N10g", IdPai = "N01",
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoIcmsSn500Nfe IcmsSn500 { get; set; }

        /// <summary>
        /// This is the last of the six ICMSSN groups and uses the same bounds as the rest, at most
        /// one occurrence and optional.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G, Nome = "ICMSSN900", Id = "N10h", IdPai = "N01",
            MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoIcmsSn900Nfe IcmsSn900 { get; set; }
    }
}
