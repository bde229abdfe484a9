/*
 * Holds the IPI tax group of an item, itself Id O01. It keeps classification and control-seal data
 * as plain values, followed by two child groups: taxed IPI (IPITrib, Id O07) and non-taxed IPI
 * (IPINT, Id O08). The child classes name these Ids as the IdPai of their CST element, which is
 * how the metadata nests them under this group. Everything here is storage; the class never builds
 * the child objects or checks the attribute limits.
 */
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    public class VoIpiNfe
    {
        /// <summary>
        /// String fields start as null and qSelo starts at 0. Because qSelo is a double with
        /// MinimoOcorrencias = 0, an absent seal count and a count of zero look the same.
        /// </summary>
        private string clEnq;
        private string cnpj;
        private string cSelo;
        private double qSelo;
        private string cEnq;
        private VoIpiTributadoNfe IPITrib;
        private VoIpiNaoTributadoNfe IPINT;

        /// <summary>
        /// Classe de enquadramento do IPI para Cigarros e Bebidas
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "clEnq",
                          Id = "O02",
                          IdPai = "O01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1,
                          ComprimentoMinimo = 1,
                          ComprimentoMaximo = 5)]
        public string ClasseEnquadramentoCigarrosEBebidas
        {
            // The setter does not enforce the declared length of 1 to 5 characters. An empty
            // string is stored even though it falls below ComprimentoMinimo.
            get { return this.clEnq; }
            set { this.clEnq = value; }
        }
        /// <summary>
        /// CNPJ do produtor da mercadoria, quando diferente do emitente
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.CNPJ,
                          Nome = "CNPJProd",
                          Id = "O03",
                          IdPai = "O01",
                          MinimoOcorrencias = 0)]
        public string CnpjProdutorMercadoria
        {
            // The CNPJ is kept as a string, so leading zeros are preserved. The CNPJ property type
            // in the attribute names the expected format, but the setter does not check it.
            get { return this.cnpj; }
            set { this.cnpj = value; }
        }
        /// <summary>
        /// Código do selo de controle IPI
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "cSelo",
                          Id = "O04",
                          IdPai = "O01",
                          MinimoOcorrencias = 0)]
        public string CodigoSeloControleIpi
        {
            get { return this.cSelo; }
            set { this.cSelo = value; }
        }
        /// <summary>
        /// Quantidade de selo de controle
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.numerico,
                          Nome = "qSelo",
                          Id = "O05",
                          IdPai = "O01",
                          MinimoOcorrencias = 0)]
        public double QuantidadeSeloControle
        {
            get { return this.qSelo; }
            set { this.qSelo = value; }
        }
        /// <summary>
        /// Código de enquadramento legal do IPI
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "cEnq",
                          Id = "O06",
                          IdPai = "O01",
                          MinimoOcorrencias = 0)]
        public string CodigoEnquadramentoLegalIpi
        {
            get { return this.cEnq; }
            set { this.cEnq = value; }
        }
        /// <summary>
        /// Dados do IPI tributado
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                          Nome = "IPITrib",
                          Id = "O07",
                          IdPai = "O01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1)]
        public VoIpiTributadoNfe IpiTrib
        {
            get { return IPITrib; }
            set { IPITrib = value; }
        }
        /// <summary>
        /// Both IpiTrib and IpiNaoTributado are optional. Nothing here stops both from being set,
        /// or both from being left null, so choosing between the taxed and non-taxed group is up to
        /// the caller.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                          Nome = "IPINT",
                          Id = "O08",
                          IdPai = "O01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1)]
        public VoIpiNaoTributadoNfe IpiNaoTributado
        {
            get { return IPINT; }
            set { IPINT = value; }
        }
    }
}
