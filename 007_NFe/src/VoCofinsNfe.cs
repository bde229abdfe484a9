/*
 * Holds an item's COFINS group (Id S01) as four sub-group references: COFINSAliq, COFINSQtde,
 * COFINSNT and COFINSOutr. Each has its own class and is tagged as a G-type element under S01 with
 * one occurrence at most. All four start null. The class neither fills nor checks them, so the
 * caller decides which groups are set.
 */
namespace Nfe
{
    using LorviRex.Fiscal.Serializacao;

    public class VoCofinsNfe
    {
        private VoCofinsAliqNfe cofinsAliq;
        private VoCofinsQtdeNfe cofinsQtde;
        private VoCofinsNaoTributadoNfe cofinsNt;
        private VoCofinsOutrNfe cofinsOutr;

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.G,
            Nome = "COFINSAliq",
            Id = "S02",
            IdPai = "S01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1)]
        public VoCofinsAliqNfe CofinsAliq
        {
            get { return this.cofinsAliq; }
            set { this.cofinsAliq = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.G,
            Nome = "COFINSQtde",
            Id = "S03",
            IdPai = "S01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1)]
        public VoCofinsQtdeNfe CofinsQtde
        {
            get { return this.cofinsQtde; }
            set { this.cofinsQtde = value; }
        }

        /// <summary>
        /// Non-taxed CSTs go in this group, whose class holds only the CST.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.G,
            Nome = "COFINSNT",
            Id = "S04",
            IdPai = "S01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1)]
        public VoCofinsNaoTributadoNfe CofinsNt
        {
            get { return this.cofinsNt; }
            set { this.cofinsNt = value; }
        }
        
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.G,
            Nome = "COFINSOutr",
            Id = "S05",
            IdPai = "S01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1)]
        public VoCofinsOutrNfe CofinsOutr
        {
            get { return this.cofinsOutr; }
            set { this.cofinsOutr = value; }
        }
    }
}
