/*
 * Holds the six values of the ICMS retention group for transport services: service value,
 * retention base, rate, retained ICMS, CFOP and municipality code. Each property has an
 * InformacaoFiscal attribute naming its element under parent X11 and marking it required exactly
 * once. The four amounts are doubles whose Formato strings give two decimals, or four for the
 * rate, and the two text fields have fixed lengths, with CFOP also limited to a list. The class
 * only stores values: the setters check nothing and no value is computed from another.
 */
namespace Nfe
{
    /// <summary>
    /// Classe que implementa os valores relativos ao campo (X11) NT2013_006.grupo_ICMS_transp 
    /// da nota técnica NT2013_006_v1.23 que contempla o MOC 7.00a.
    /// </summary>
    public class VoRetencaoIcmsTransporteNfe
    {
        /// <summary>
        /// All amounts are doubles starting at 0.0; nothing rejects negative values or rounds them
        /// on assignment.
        /// </summary>
        private double valorServico;
        private double baseCalculoValorIcmsRetencao;
        private double percualIcmsRetencao;
        private double valorIcmsRetencao;
        private string cfop;
        private string codigoMunicipioOcorrenciaFatoGeradorIcmsTransporte;

        public VoRetencaoIcmsTransporteNfe()
        {
        }

        /// <summary>
        /// (X12) NT2013_006.vServ 
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "vServ", Id = "X12", IdPai = "X11",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1,
                                    Formato = "{0:0.00}")]
        public double ValorServico
        {
            get { return valorServico; }
            // Stored at full double precision; the "{0:0.00}" format only affects how the number
            // is written, so 1234.5 becomes "1234.50".
            set { valorServico = value; }
        }

        /// <summary>
        /// (X13) NT2013_006.vBCRet
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "vBCRet", Id = "X13", IdPai = "X11",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1,
                                    Formato = "{0:0.00}")]
        public double BaseCalculoRetencaoIcms
        {
            get { return baseCalculoValorIcmsRetencao; }
            set { baseCalculoValorIcmsRetencao = value; }
        }

        /// <summary>
        /// (X14) NT2013_006.pICMSRet
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "pICMSRet", Id = "X14", IdPai = "X11",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1,
                                    Formato = "{0:0.0000}")]
        public double AliquotaRetencao
        {
            // Uses four decimal places unlike the money fields: 12 is written as "12.0000" and
            // 4.56789 as "4.5679".
            get { return percualIcmsRetencao; }
            set { percualIcmsRetencao = value; }
        }

        /// <summary>
        /// (X15) NT2013_006.vICMSRet
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
                                    Nome = "vICMSRet", Id = "X15", IdPai = "X11",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1,
                                    Formato = "{0:0.00}")]
        public double ValorIcmsRetido
        {
            get { return valorIcmsRetencao; }
            // Set on its own; no property recomputes it from BaseCalculoRetencaoIcms and
            // AliquotaRetencao, so changing either of those leaves this value as it was.
            set { valorIcmsRetencao = value; }
        }

        /// <summary>
        /// (X16) NT2013_006.CFOP
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.texto,
                                    Nome = "CFOP", Id = "X16", IdPai = "X11",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1,
                                    ComprimentoMinimo = 4, ComprimentoMaximo = 4,
                                    ListaPermitida = "5351,5352,5353,5354,5355,5356,5357,5359,5360," +
                                        "5931,5932,6351,6352,6353,6354,6355,6356,6357,6359,6360,6931,6932,7358")]
        public string Cfop
        {
            // The attribute lists 23 allowed four-digit codes from the 5, 6 and 7 series, but the
            // setter accepts any string, so a value like "5350" is stored even though it is not in
            // the list.
            get { return cfop; }
            set { cfop = value; }
        }

        /// <summary>
        /// (X17) NT2013_006.cMunFG
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.texto,
                                    Nome = "cMunFG", Id = "X17", IdPai = "X11",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1,
                                    ComprimentoMinimo = 7, ComprimentoMaximo = 7)]
        public string CodigoMunicipioOcorrenciaFatoGeradorIcmsTransporte
        {
            // Held as text with a fixed length of 7 in its attribute; the setter checks neither
            // the length nor that the characters are digits.
            get { return codigoMunicipioOcorrenciaFatoGeradorIcmsTransporte; }
            set { codigoMunicipioOcorrenciaFatoGeradorIcmsTransporte = value; }
        }
    }
}
