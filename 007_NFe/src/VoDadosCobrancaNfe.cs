/*
 * Holds the cobr (Y01) billing group of an NF-e sale: at most one invoice (fat) and up to 120
 * duplicates (dup), each described to the fiscal serializer through InformacaoFiscal with its
 * element name, id, parent id and occurrence limits.
 */
using System.Collections.Generic;
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    /// <summary>
    /// Dados da cobrança (cobr Y01): fatura e duplicata
    /// </summary>
    public class VoDadosCobrancaNfe
    {
        #region Propriedades

        private VoFaturaNfe fatura;
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.G,
            Nome = "fat",
            Id = "Y02",
            IdPai = "Y01",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1)]
        public VoFaturaNfe Fatura
        {
            get { return this.fatura; }
            set { this.fatura = value; }
        }

        /// <summary>
        /// Starts as an empty list, so callers can Add duplicates without creating it first. The
        /// setter replaces the whole list, and it accepts null as well.
        /// </summary>
        private List<VoDuplicataNfe> duplicata = new List<VoDuplicataNfe>();
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.G,
            Nome = "dup",
            Id = "Y07",
            IdPai = "Y01",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 120)]
        public List<VoDuplicataNfe> Duplicata
        {
            get { return this.duplicata; }
            set { this.duplicata = value; }
        }

        #endregion
    }
}
