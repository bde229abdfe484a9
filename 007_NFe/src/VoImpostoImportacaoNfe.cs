/*
 * Holds the import-duty values for one item as four plain doubles. Each carries InformacaoFiscal
 * metadata that gives its XML element name (vBC, vDespAdu, vII, vIOF), marks it numeric and
 * required, and sets its IdPai to P01, the Id that VoImpostoNfe.ImpostoImportacao declares for
 * this group. The class does no calculation or checking of its own.
 */
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    /// <summary>
    /// Every member is a double, so an unset value reads as 0. A caller therefore cannot tell a
    /// missing amount from an explicit zero, even though each element is marked MinimoOcorrencias =
    /// 1.
    /// </summary>
    public class VoImpostoImportacaoNfe
    {
        private double vII;
        private double vDespAdu;
        /// <summary>
        /// Valor BC do Imposto de Importação
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.numerico,
                          Nome = "vBC",
                          Id = "P02",
                          IdPai = "P01",
                          MinimoOcorrencias = 1)]
        public double ValorBaseCalculo
        {
            get { return this.vII; }
            set { this.vII = value; }
        }

        /// <summary>
        /// Valor Despesas aduaneiras
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.numerico,
                          Nome = "vDespAdu",
                          Id = "P03",
                          IdPai = "P01",
                          MinimoOcorrencias = 1)]
        public double ValorDespesasAduaneiras
        {
            get { return this.vDespAdu; }
            set { this.vDespAdu = value; }
        }

        /// <summary>
        /// Valor de Imposto de Importação
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.numerico,
                          Nome = "vII",
                          Id = "P04",
                          IdPai = "P01",
                          MinimoOcorrencias = 1)]
        public double ValorIi { get; set; }
        /// <summary>
        /// Valor Imposto sobre Operações de Crédito, Câmbio e Seguro, ou relativo a Títulos ou Valores Mobiliários
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.numerico,
                          Nome = "vIOF",
                          Id = "P05",
                          IdPai = "P01",
                          MinimoOcorrencias = 1)]
        public double ValorImpostoOperacoesFinanceiras { get; set; }
    }
}
