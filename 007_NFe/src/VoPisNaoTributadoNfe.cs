/*
 * Holds only the CST of the PIS group tagged Q04. It is declared mandatory and limited to the
 * two-digit codes 04 through 09. It shares id Q06 with the CST of the Q02 group, and the parent id
 * distinguishes them.
 */
namespace Nfe
{
    using LorviRex.Fiscal.Serializacao;

    public class VoPisNaoTributadoNfe
    {
        private string cst;

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "CST",
            Id = "Q06",
            IdPai = "Q04",
            MinimoOcorrencias = 1,
            ListaPermitida = "04,05,06,07,08,09")]
        public string Cst
        {
            get { return this.cst; }
            set { this.cst = value; }
        }
    }
}
