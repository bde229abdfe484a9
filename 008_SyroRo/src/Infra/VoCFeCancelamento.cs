/*
 * Models a cancellation CF-e, with root tag CFeCanc. The constructor creates the infCFe node and
 * its totals, so both are non-null from the start. DocumentoXml is never set here.
 */
using System.Xml;
using XmlSerializer;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoCFeCancelamento
    {
        #region Private attributes
        public readonly string _NOMETAGRAIZ = "CFeCanc";
        /// <summary>
        /// Starts at the root name and changes only through NoAtual.
        /// </summary>
        private string noAtual = "CFeCanc";
        #endregion Private attributes
        #region Constructor
        public VoCFeCancelamento()
        {
            // Totais is set right after, so callers can write totals without a null check.
            DadosVendaCancelamento = new VoDadosVendaCacelamentoSat();
            DadosVendaCancelamento.Totais = new VoTotaisCancelamentoSat();
        }
        #endregion

        #region Public attributes
        public XmlDocument DocumentoXml { get; set; }

        public string NoAtual
        {
            get { return noAtual; }
            set { noAtual = value; }
        }

        /// <summary>
        ///     Nó infCFe
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Grupo, Nome = "infCFe", Id = "A01", IdPai = "-")]
        public VoDadosVendaCacelamentoSat DadosVendaCancelamento { get; set; }

        #endregion Public attributes
    }
}
