/*
 * Holds the purchase references of an invoice: a commitment note, an order and a contract. They
 * are three optional strings under parent ZB01, with element names xNEmp, xPed and xCont.
 */
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    public class VoInformacoesComprasNfe
    {
        /// <summary>
        /// All three fields start as null, which matches MinimoOcorrencias = 0. An empty string is
        /// a distinct value and is stored as is.
        /// </summary>
        private string notaEmpenho;
        private string pedido;
        private string contrato;
        /// <summary>
        /// These properties have no summary comments. The attribute Nome values and the length
        /// limits of 22, 60 and 60 characters are the only declared rules, and the setters do not
        /// apply them.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "xNEmp",
                          Id = "ZB02",
                          IdPai = "ZB01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1,
                          ComprimentoMaximo = 22)]
        public string NotaEmpenho
        {
            get { return this.notaEmpenho; }
            set { this.notaEmpenho = value; }
        }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "xPed",
                          Id = "ZB03",
                          IdPai = "ZB01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1,
                          ComprimentoMaximo = 60)]
        public string Pedido
        {
            get { return this.pedido; }
            set { this.pedido = value; }
        }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "xCont",
                          Id = "ZB04",
                          IdPai = "ZB01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1,
                          ComprimentoMaximo = 60)]
        public string Contrato
        {
            get { return this.contrato; }
            set { this.contrato = value; }
        }
    }
}
