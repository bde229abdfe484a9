using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    /// <summary>
    /// Grupo de Cartões (card YA04)
    /// </summary>
    public class VoCartoesNfe
    {
        /// <summary>
        /// tpIntegra is required (MinimoOcorrencias 1) and must be exactly "1" or "2". Any other
        /// string falls outside ListaPermitida.
        /// </summary>
        private string tipoIntegracao;

        /// <summary>
        /// The attribute fixes the length at exactly 14 characters. A formatted CNPJ with dots,
        /// slash and dash runs to 18 and breaks that rule.
        /// </summary>
        private string cnpjCredenciadoraCartao;

        /// <summary>
        /// tBand takes only the listed two-digit codes, so "1" is not the same as "01".
        /// </summary>
        private string bandeiraCartao;

        /// <summary>
        /// cAut is optional, but when present it must be 1 to 20 characters long.
        /// </summary>
        private string numeroAutorizacaoOperacao;

        /// <summary>
        /// Tipo de integração do processo de pagamento com o sistema de automação (1-integrado; 2-não integrado)
        /// </summary>
        [InformacaoFiscal(MinimoOcorrencias = 1, Id = "YA04a", IdPai = "YA04", Nome = "tpIntegra", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, ListaPermitida = "1,2")]
        public string TipoIntegracao
        {
            get { return tipoIntegracao; }
            set { tipoIntegracao = value; }
        }

        /// <summary>
        /// CNPJ da credenciadora de cartão
        /// </summary>
        [InformacaoFiscal(MinimoOcorrencias = 0, Id = "YA05", IdPai = "YA04", Nome = "CNPJ", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.CNPJ, ComprimentoMinimo = 14, ComprimentoMaximo = 14)]
        public string CnpjCredenciadoraCartao
        {
            get { return cnpjCredenciadoraCartao; }
            set { cnpjCredenciadoraCartao = value; }
        }

        /// <summary>
        /// Bandeira da operadora de cartão
        /// </summary>
        [InformacaoFiscal(MinimoOcorrencias = 0, Id = "YA06", IdPai = "YA04", Nome = "tBand", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, ListaPermitida = "01,02,03,04,99")]
        public string BandeiraCartao
        {
            get { return bandeiraCartao; }
            set { bandeiraCartao = value; }
        }

        /// <summary>
        /// Número de autorização da operação cartão de crédito/débito
        /// </summary>
        [InformacaoFiscal(MinimoOcorrencias = 0, Id = "YA07", IdPai = "YA04", Nome = "cAut", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, ComprimentoMinimo = 1, ComprimentoMaximo = 20)]
        public string NumeroAutorizacaoOperacao
        {
            get { return numeroAutorizacaoOperacao; }
            set { numeroAutorizacaoOperacao = value; }
        }
    }
}
