/*
 * Same shape as the contributor free-use field, under parent Z07. Identificacao maps to xCampo
 * with kind A (Z08) and Conteudo to xTexto with kind E (Z09).
 */
namespace Nfe
{
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using LorviRex.Fiscal.Serializacao;

    public class VoCampoUsoLivreFiscoNfe
    {
        private string identificacao;

        private string conteudo;

        /// <summary>
        /// Only a maximum length of 20 is declared; no occurrence bounds.
        /// </summary>
        [InformacaoFiscal(TipoElemento=TipoElementoXml.A, TipoPropriedade=TipoPropriedadeXml.texto, Nome="xCampo", Id="Z08", IdPai="Z07", ComprimentoMaximo=20)]
        public string Identificacao
        {
            get => this.identificacao;
            set => this.identificacao = value;
        }

        /// <summary>
        /// Minimum and maximum occurrence of 1 make this element mandatory and single, capped at 60
        /// characters.
        /// </summary>
        [InformacaoFiscal(TipoElemento=TipoElementoXml.E, TipoPropriedade=TipoPropriedadeXml.texto, Nome="xTexto", Id="Z09", IdPai="Z07", MinimoOcorrencias=1, MaximoOcorrencias=1, ComprimentoMaximo=60)]
        public string Conteudo
        {
            get => this.conteudo;
            set => this.conteudo = value;
        }
    }
}
