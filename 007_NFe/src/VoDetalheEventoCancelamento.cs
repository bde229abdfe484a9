using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    /// <summary>
    /// Detalhes do evento de cancelamento
    /// </summary>
    public class VoDetalheEventoCancelamento
    {
        private string versao;

        private string descricaoEvento;

        private string numeroProtocolo;

        private string justificativa;

        /// <summary>
        /// Versão do evento de cancelamento
        /// </summary>
        [InformacaoFiscal(MinimoOcorrencias = 1, Id = "HP18", IdPai = "HP17", Nome = "versao", TipoElemento = TipoElementoXml.A, TipoPropriedade = TipoPropriedadeXml.texto)]
        public string Versao
        {
            // Version of the detail group only. It is set apart from the layout version on the
            // root element.
            get { return versao; }
            set { versao = value; }
        }

        /// <summary>
        /// Descrição do evento de cancelamento
        /// </summary>
        [InformacaoFiscal(MinimoOcorrencias = 1, Id = "HP19", IdPai = "HP17", Nome = "descEvento", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, ListaPermitida = "Cancelamento")]
        public string DescricaoEvento
        {
            // The allowed list holds a single value, so only "Cancelamento" is accepted.
            get { return descricaoEvento; }
            set { descricaoEvento = value; }
        }

        /// <summary>
        /// Número do protocolo do evento de cancelamento
        /// Formato: UF + Ano (2 posições) + N° Seq.
        /// <para>AAnnnnnnnnnnnnn</para>
        /// </summary>
        [InformacaoFiscal(ComprimentoMinimo = 15, MinimoOcorrencias = 1, ComprimentoMaximo = 15, Id = "HP20", IdPai = "HP17", Nome = "nProt", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto)]
        public string NumeroProtocolo
        {
            // Exactly 15 characters, matching the 2 + 13 character pattern above.
            get { return numeroProtocolo; }
            set { numeroProtocolo = value; }
        }

        /// <summary>
        /// Justificativa
        /// </summary>
        [InformacaoFiscal(ComprimentoMinimo = 15, MinimoOcorrencias = 1, ComprimentoMaximo = 255, Id = "HP21", IdPai = "HP17", Nome = "xJust", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto)]
        public string Justificativa
        {
            // Between 15 and 255 characters. Shorter text fails the declared minimum.
            get { return justificativa; }
            set { justificativa = value; }
        }
    }
}
