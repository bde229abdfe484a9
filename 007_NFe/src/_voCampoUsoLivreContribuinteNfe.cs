/*
 * Stores one free-use field as an identifier and its text. Attribute metadata maps Identificacao
 * to xCampo with element kind A and Conteudo to xTexto with kind E, both under parent Z04.
 */
namespace Nfe
{
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using LorviRex.Fiscal.Serializacao;

    public class VoCampoUsoLivreContribuinteNfe
    {
        private string identificacao;

        private string conteudo;

        /// <summary>
        /// No occurrence limits and no minimum length are declared, only a maximum of 20.
        /// </summary>
        [InformacaoFiscal(TipoElemento=TipoElementoXml.A, TipoPropriedade=TipoPropriedadeXml.texto, Nome="xCampo", Id="Z05", IdPai="Z04", ComprimentoMaximo=20)]
        public string Identificacao
        {
            get => this.identificacao;
            set => this.identificacao = value;
        }

        /// <summary>
        /// Exactly one occurrence is required, with at most 60 characters.
        /// </summary>
        [InformacaoFiscal(TipoElemento=TipoElementoXml.E, TipoPropriedade=TipoPropriedadeXml.texto, Nome="xTexto", Id="Z06", IdPai="Z04", MinimoOcorrencias=1, MaximoOcorrencias=1, ComprimentoMaximo=60)]
        public string Conteudo
        {
            get => this.conteudo;
            set => this.conteudo = value;
        }
    }
}
