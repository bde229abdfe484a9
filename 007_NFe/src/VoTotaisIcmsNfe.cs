/*
 * Holds the ICMS totals group of a nota fiscal as double amounts behind properties. Fifteen
 * properties carry InformacaoFiscal attributes naming their XML element, with Ids W03 to W16 plus
 * W04a under parent W02, one required occurrence each and the two-decimal format "{0:0.00}".
 * ValorDescontos is the only computed value, a read-only sum of the item and subtotal discounts.
 * Everything else, ValorTotalNfe included, is stored exactly as set. Seven properties have no
 * attribute: the PIS and COFINS ST totals, the two discount parts and the three approximate-tax
 * values.
 */
namespace Nfe
{
    /// <summary>
    /// Classe que implementa os valores relativos ao campo (W02) NT2013_006.grupo_totalizador_ICMS 
    /// da nota técnica NT2013_006_v1.23 que contempla o MOC 7.00a.
    /// </summary>
    public class VoTotaisIcmsNfe
    {
        /// <summary>
        /// Totals for PIS and COFINS with ST have no InformacaoFiscal attribute, unlike the ICMS
        /// totals below, so no element name or format is declared for them here.
        /// </summary>
        private double valorTotalPisSt;
        private double valorTotalCofinsSt;
        /// <summary>
        /// The two discount parts are kept separately and within this class are read only by
        /// ValorDescontos, which adds them; neither has an attribute of its own.
        /// </summary>
        private double valorDescontoItens;
        private double valorDescontoSubtotal;
        /// <summary>
        /// Every amount field defaults to 0.0, so a required total that is never set still has a
        /// value of zero rather than being absent.
        /// </summary>
        private double valorBaseCalculoIcms;
        private double valorIcms;
        /// <summary>
        /// Kept apart from valorIcms; no property subtracts it from or adds it to another total.
        /// </summary>
        private double valorIcmsDesonerado;
        private double valorBaseCalculoIcmsSt;
        private double valorIcmsSt;
        private double valorProdutosServicos;
        private double valorFrete;
        private double valorSeguro;
        private double valorImpostoImportacao;
        private double valorIpi;
        /// <summary>
        /// ValorPis and ValorCofins are separate from the ST totals ValorTotalPisSt and
        /// ValorTotalCofinsSt, and only the former two carry attributes.
        /// </summary>
        private double valorPis;
        private double valorCofins;
        private double valorOutrasDespesas;
        /// <summary>
        /// Stores the note total as given; the class does not derive it from products, freight,
        /// insurance, taxes or discounts.
        /// </summary>
        private double valorTotalNfe;
        /// <summary>
        /// The three approximate-tax amounts have no attribute and are not part of any computed
        /// value in this class.
        /// </summary>
        private double valorAproximadoTributosFederais;
        private double valorAproximadoTributosEstaduais;
        private double valorAproximadoTributosMunicipais;

        /// <summary>
        /// Campo associado ao PIS com retenção na fonte (ST)
        /// </summary>
        public double ValorTotalPisSt
        {
            get { return valorTotalPisSt; }
            set { valorTotalPisSt = value; }
        }

        /// <summary>
        /// Campo associado ao COFINS com retenção na fonte (ST) 
        /// </summary>
        public double ValorTotalCofinsSt
        {
            get { return valorTotalCofinsSt; }
            set { valorTotalCofinsSt = value; }
        }

        /// <summary>
        /// Valor dos descontos concedidos sobre os itens do 
        /// documento fiscal. 
        /// </summary>
        public double ValorDescontoItens
        {
            get { return valorDescontoItens; }
            // Changing this immediately changes ValorDescontos, which is computed on each read
            // instead of being cached.
            set { valorDescontoItens = value; }
        }

        /// <summary>
        /// Valor dos descontos concedidos sobre os subtotais do 
        /// documento fiscal. 
        /// </summary>
        public double ValorDescontoSubtotal
        {
            get { return valorDescontoSubtotal; }
            set { valorDescontoSubtotal = value; }
        }

        /// <summary>
        /// Inclusão da exigência de informar o valor total da BC do ICMS.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "vBC", Id = "W03", IdPai = "W02",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1,
                                    Formato = "{0:0.00}")]
        public double ValorBaseCalculoIcms
        {
            // Held as a double; "{0:0.00}" writes 1234.5 as "1234.50" with no thousands separator,
            // while the stored number keeps its full precision.
            get { return valorBaseCalculoIcms; }
            set { valorBaseCalculoIcms = value; }
        }

        /// <summary>
        /// Valor total do ICMS
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade =  LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "vICMS", Id = "W04", IdPai = "W02",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1, 
                                    Formato = "{0:0.00}")]
        public double ValorIcms
        {
            get { return valorIcms; }
            // Not derived from ValorBaseCalculoIcms; the two are set independently and no rate is
            // kept in this class to link them.
            set { valorIcms = value; }
        }

        /// <summary>
        /// Valor total do ICMS da devolução desonerado.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "vICMSDeson", Id = "W04a", IdPai = "W02",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1, 
                                    Formato = "{0:0.00}")]
        public double ValorIcmsDesonerado
        {
            // Declared required like the other totals, so when nothing is set it still holds the
            // default 0.0, written as "0.00".
            get { return valorIcmsDesonerado; }
            set { valorIcmsDesonerado = value; }
        }

        /// <summary>
        /// Inclusão da exigência de informar o valor total da BC do ICMS ST.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "vBCST", Id = "W05", IdPai = "W02",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1, 
                                    Formato = "{0:0.00}")]
        public double ValorBaseCalculoIcmsSt
        {
            // This ST base is stored apart from ValorBaseCalculoIcms; neither value includes the
            // other.
            get { return valorBaseCalculoIcmsSt; }
            set { valorBaseCalculoIcmsSt = value; }
        }

        /// <summary>
        /// Valor total do ICMS Retenção ST
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "vST", Id = "W06", IdPai = "W02",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1, 
                                    Formato = "{0:0.00}")]
        public double ValorIcmsSt
        {
            // The ST base and the ST value are separate fields with no link between them; updating
            // the base leaves ValorIcmsSt unchanged.
            get { return valorIcmsSt; }
            set { valorIcmsSt = value; }
        }

        /// <summary>
        /// Valor Total dos produtos e serviços - Somatório dos produtos, e outros valores adicionados na composição do valor – Frete, seguro, possíveis acréscimos
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade =  LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "vProd", Id = "W07", IdPai = "W02",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1, 
                                    Formato = "{0:0.00}")]
        public double ValorPodutosServicos
        {
            // Stored as given; nothing here adds ValorFrete, ValorSeguro or ValorOutrasDespesas
            // into it, so any combined figure must come from the caller.
            get { return valorProdutosServicos; }
            set { valorProdutosServicos = value; }
        }

        /// <summary>
        /// Valor total do frete
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade =  LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "vFrete", Id = "W08", IdPai = "W02",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1, 
                                    Formato = "{0:0.00}")]
        public double ValorFrete
        {
            // Freight has its own field and is not summed into any other property in this class.
            get { return valorFrete; }
            set { valorFrete = value; }
        }

        /// <summary>
        /// Valor total do seguro
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade =  LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "vSeg", Id = "W09", IdPai = "W02",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1, 
                                    Formato = "{0:0.00}")]
        public double ValorSeguro
        {
            // Kept at full precision; only formatting through "{0:0.00}" limits it to two
            // decimals.
            get { return valorSeguro; }
            set { valorSeguro = value; }
        }

        /// <summary>
        /// Valor total dos descontos. Este valor é calculado através da soma dos atributos ValorDescontoSubtotal e ValorDescontoItens
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "vDesc", Id = "W10", IdPai = "W02",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1, 
                                    Formato = "{0:0.00}")]
        public double ValorDescontos
        {
            // Read-only and recomputed on each access from the two discount parts, so it cannot be
            // assigned directly. With subtotal 5.00 and items 12.50 it returns 17.50. With 0.1 and
            // 0.2 the double sum is 0.30000000000000004, which the "{0:0.00}" format writes as
            // "0.30". Negative parts are not rejected and lower the sum.
            get { return (ValorDescontoSubtotal + ValorDescontoItens); }
        }

        /// <summary>
        /// Valor total de Imposto de Importação
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "vII", Id = "W11", IdPai = "W02",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1, 
                                    Formato = "{0:0.00}")]
        public double ValorImpostoImportacao
        {
            // Import tax total, stored unchanged; like the other setters here it does no range
            // check, so negative values are accepted.
            get { return valorImpostoImportacao; }
            set { valorImpostoImportacao = value; }
        }

        /// <summary>
        /// Valor total do IPI
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade =  LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "vIPI", Id = "W12", IdPai = "W02",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1, 
                                    Formato = "{0:0.00}")]
        public double ValorIpi
        {
            // The IPI, PIS and COFINS totals are independent stored values; none is computed from
            // item data in this class.
            get { return valorIpi; }
            set { valorIpi = value; }
        }


        /// <summary>
        /// Valor total do PIS
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade =  LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "vPIS", Id = "W13", IdPai = "W02",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1, 
                                    Formato = "{0:0.00}")]
        public double ValorPis
        {
            // Stored as given; nothing here checks it against ValorBaseCalculoIcms or any other
            // total.
            get { return valorPis; }
            set { valorPis = value; }
        }

        /// <summary>
        /// Valor total do Cofins
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "vCOFINS", Id = "W14", IdPai = "W02",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1, 
                                    Formato = "{0:0.00}")]
        public double ValorCofins
        {
            get { return valorCofins; }
            set { valorCofins = value; }
        }

        /// <summary>
        /// Valor total de Despesas Acessórias
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "vOutro", Id = "W15", IdPai = "W02",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1, 
                                    Formato = "{0:0.00}")]
        public double ValorOutrasDespesas
        {
            // Other expenses stay separate from ValorPodutosServicos and ValorTotalNfe; no
            // property here adds them in.
            get { return valorOutrasDespesas; }
            set { valorOutrasDespesas = value; }
        }

        /// <summary>
        /// Valor total da Nota Fiscal
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "vNF", Id = "W16", IdPai = "W02",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1, 
                                    Formato = "{0:0.00}")]
        public double ValorTotalNfe
        {
            // Returns the stored total untouched; changing any component, including ValorDescontos
            // through its parts, does not update it.
            get { return valorTotalNfe; }
            set { valorTotalNfe = value; }
        }

        /// <summary>
        /// Implementação da NT2017_004 Valor aproximado: Federal.
        /// </summary>
        public double ValorAproximadoTributosFederais { get => valorAproximadoTributosFederais; set => valorAproximadoTributosFederais = value; }

        /// <summary>
        /// Implementação da NT2017_004 Valor aproximado: Estadual.
        /// </summary>
        public double ValorAproximadoTributosEstaduais { get => valorAproximadoTributosEstaduais; set => valorAproximadoTributosEstaduais = value; }

        /// <summary>
        /// Implementação da NT2017_004 Valor aproximado: Municipal.
        /// </summary>
        public double ValorAproximadoTributosMunicipais { get => valorAproximadoTributosMunicipais; set => valorAproximadoTributosMunicipais = value; }
    }
}
