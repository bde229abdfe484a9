/*
 * Holds the COFINSNT group (Id S04). It carries only a CST code, which its metadata restricts to
 * 04 through 09, and has no amounts.
 */
namespace Nfe
{
    using LorviRex.Fiscal.Serializacao;

    public class VoCofinsNaoTributadoNfe
    {
        private string cst;

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "CST",
            Id = "S06",
            IdPai = "S04",
            MinimoOcorrencias = 1,
            ListaPermitida = "04,05,06,07,08,09")]
        public string Cst
        {
            get { return this.cst; }
            set { this.cst = value; }
        }
    }
}
