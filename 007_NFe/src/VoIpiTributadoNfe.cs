/*
 * Holds the taxed-IPI group that VoIpiNfe exposes as IpiTrib: a CST code limited to 00, 49, 50 or
 * 99, the amounts that lead to the tax, and the tax value itself. Base and rate name O09.1 as
 * IdPai, quantity and unit value name O13.1, and only CST and vIPI name the group Id O07 directly.
 * Every value is stored as assigned, and none is derived here.
 */
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    public class VoIpiTributadoNfe
    {
        /// <summary>
        /// Every double starts at 0, so the optional amounts cannot be left absent by value.
        /// Whatever reads this class sees 0 for any amount that was never set.
        /// </summary>
        private string cst;
        private double vBC;
        private double pIPI;
        private double qUnid;
        private double vUnid;
        private double vIPI;

        /// <summary>
        /// Código da situação tributária do IPI: 
        /// 00-Entrada com recuperação de crédito
        /// 49-Outras entradas
        /// 50-Saída tributada
        /// 99-Outras saídas
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "CST",
                          Id = "O09",
                          IdPai = "O07",
                          MinimoOcorrencias = 1,
                          ListaPermitida = "00,49,50,99")]
        public string Cst
        {
            get { return cst; }
            set { cst = value; }
        }

        /// <summary>
        /// Valor da BC do IPI
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.numerico,
                          Nome = "vBC",
                          Id = "O10",
                          IdPai = "O09.1",
                          MinimoOcorrencias = 0,
                          Formato = "{0:0.00}")]
        public double ValorBaseCalculo
        {
            // The Formato string is a .NET composite format with two fixed decimals. For example,
            // a base of 150.5 formatted with it reads 150.50, while the stored double keeps full
            // precision.
            get { return vBC; }
            set { vBC = value; }
        }
        /// <summary>
        /// Alíquota do IPI %
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.numerico,
                          Nome = "pIPI",
                          Id = "O13",
                          IdPai = "O09.1",
                          MinimoOcorrencias = 0,
                          Formato = "{0:0.0000}")]
        public double AliquotaIpi
        {
            // The rate uses a four-decimal format, so 10 formats as 10.0000 and 7.25 as 7.2500.
            get { return pIPI; }
            set { pIPI = value; }
        }
        /// <summary>
        /// Quantidade total na unidade padrão para tributação(somente para os produtos tributados por unidade)
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.numerico,
                          Nome = "qUnid",
                          Id = "O11",
                          IdPai = "O13.1",
                          MinimoOcorrencias = 0,
                          Formato = "{0:0.0000}")]
        public double QuantidadeTotalUnidadePadrao
        {
            get { return qUnid; }
            set { qUnid = value; }
        }
        /// <summary>
        /// Valor por unidade tributável
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.numerico,
                          Nome = "vUnid",
                          Id = "O12",
                          IdPai = "O13.1",
                          MinimoOcorrencias = 0,
                          Formato = "{0:0.0000}")]
        public double ValorUnidadeTributavel
        {
            get { return vUnid; }
            set { vUnid = value; }
        }
        /// <summary>
        /// Valor do IPI
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.numerico,
                          Nome = "vIPI",
                          Id = "O14",
                          IdPai = "O07",
                          MinimoOcorrencias = 1,
                          Formato = "{0:0.00}")]
        public double ValorIpi
        {
            // ValorIpi is stored independently. Nothing in this class multiplies base by rate or
            // quantity by unit value, so keeping it consistent with those fields is up to the
            // caller.
            get { return vIPI; }
            set { vIPI = value; }
        }
    }
}
