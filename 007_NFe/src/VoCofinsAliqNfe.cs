/*
 * Holds one item's COFINSAliq group (Id S02): a CST code and three double amounts. Each property
 * carries InformacaoFiscal metadata giving its XML element name, its Id and parent Id, the
 * required occurrences, and either an allowed-value list or a format string. The class itself does
 * no validation or arithmetic.
 */
namespace Nfe
{
    using LorviRex.Fiscal.Serializacao;

    public class VoCofinsAliqNfe
    {
        private string cst;
        /// <summary>
        /// The doubles start at 0.0, so a value that was never set cannot be told apart from a real
        /// zero.
        /// </summary>
        private double valorBaseCalculo;
        private double aliquotaCofins;
        private double valorCofins;

        /// <summary>
        /// ListaPermitida limits CST to 01 or 02. CST is kept as a string so the leading zero is
        /// preserved.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.texto,
            Nome = "CST",
            Id = "S06",
            IdPai = "S02",
            MinimoOcorrencias = 1,
            ListaPermitida = "01,02")]
        public string Cst
        {
            get { return this.cst; }
            set { this.cst = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.numerico,
            Nome = "vBC",
            Id = "S07",
            IdPai = "S02",
            MinimoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorBaseCalculo
        {
            get { return this.valorBaseCalculo; }
            set { this.valorBaseCalculo = value; }
        }

        /// <summary>
        /// The rate uses four decimal places while the amounts use two. Under string.Format,
        /// {0:0.0000} renders 7.6 as 7.6000, whereas {0:0.00} renders it as 7.60.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.numerico,
            Nome = "pCOFINS",
            Id = "S08",
            IdPai = "S02",
            MinimoOcorrencias = 1,
            Formato = "{0:0.0000}")]
        public double AliquotaCofins
        {
            get { return this.aliquotaCofins; }
            set { this.aliquotaCofins = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.E,
            TipoPropriedade = TipoPropriedadeXml.numerico,
            Nome = "vCOFINS",
            Id = "S11",
            IdPai = "S02",
            MinimoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorCofins
        {
            get { return this.valorCofins; }
            set { this.valorCofins = value; }
        }
    }
}
