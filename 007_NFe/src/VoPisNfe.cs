/*
 * Bundles four PIS groups, tagged Q02 to Q05 under Q01, each held as its own object. Unlike the
 * item class, this class has no constructor that creates them, so all four start null. A caller
 * must assign each group it uses before reading that group's members.
 */
namespace Nfe
{
    using LorviRex.Fiscal.Serializacao;

    public class VoPisNfe
    {
        private VoPisAliqNfe pisAliq;
        private VoPisQtdeNfe pisQtde;
        private VoPisNaoTributadoNfe pisNt;
        private VoPisOutrNfe pisOutr;

        /// <summary>
        /// Each group declares MinimoOcorrencias and MaximoOcorrencias of 1, but the class neither
        /// requires nor prevents several groups being set at once; each property simply stores the
        /// reference it is given.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.G,
            Nome = "PISAliq",
            Id = "Q02",
            IdPai = "Q01 ",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1)]
        public VoPisAliqNfe PisAliq
        {
            get { return this.pisAliq; }
            set { this.pisAliq = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.G,
            Nome = "PISQtde",
            Id = "Q03",
            IdPai = "Q01 ",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1)]
        public VoPisQtdeNfe PisQtde
        {
            get { return this.pisQtde; }
            set { this.pisQtde = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.G,
            Nome = "PISNT",
            Id = "Q04",
            IdPai = "Q01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1)]
        public VoPisNaoTributadoNfe PisNt
        {
            get { return this.pisNt; }
            set { this.pisNt = value; }
        }
        
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.G,
            Nome = "PISOutr",
            Id = "Q05",
            IdPai = "Q01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1)]
        public VoPisOutrNfe PisOutr
        {
            get { return this.pisOutr; }
            set { this.pisOutr = value; }
        }
    }
}
