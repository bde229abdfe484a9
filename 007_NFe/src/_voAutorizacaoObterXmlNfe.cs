/*
 * Holds a CNPJ or CPF string. Each property's attribute records the fiscal XML metadata for its
 * element: the name, an id, the shared parent G50, occurrence limits and length bounds.
 */
namespace Nfe
{
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using LorviRex.Fiscal.Serializacao;

    public class VoAutorizacaoObterXmlNfe
    {
        private string cnpj;

        private string cpf;

        /// <summary>
        /// Optional and at most once; equal minimum and maximum fix the length at exactly 14.
        /// </summary>
        [InformacaoFiscal(TipoElemento=TipoElementoXml.E, TipoPropriedade=TipoPropriedadeXml.CNPJ, Nome="CNPJ", Id="G51", IdPai="G50", MinimoOcorrencias=0, MaximoOcorrencias=1, ComprimentoMinimo=14, ComprimentoMaximo=14)]
        public string Cnpj
        {
            get => this.cnpj;
            set => this.cnpj = value;
        }

        /// <summary>
        /// Same parent and occurrence rules as CNPJ, but the length is fixed at exactly 11.
        /// </summary>
        [InformacaoFiscal(TipoElemento=TipoElementoXml.E, TipoPropriedade=TipoPropriedadeXml.CPF, Nome="CPF", Id="G52", IdPai="G50", MinimoOcorrencias=0, MaximoOcorrencias=1, ComprimentoMinimo=11, ComprimentoMaximo=11)]
        public string Cpf
        {
            get => this.cpf;
            set => this.cpf = value;
        }
    }
}
