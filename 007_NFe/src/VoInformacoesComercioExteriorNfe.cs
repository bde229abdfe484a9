/*
 * Holds the export place data of an invoice: the state abbreviation and description of where goods
 * leave the country, and optionally the place of dispatch. The three strings are stored as given.
 * Their InformacaoFiscal attributes tie them to parent ZA01 under the element names UFSaidaPais,
 * xLocExporta and xLocDespacho.
 */
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    public class VoInformacoesComercioExteriorNfe
    {
        /// <summary>
        /// Field names differ from the element names in the attributes. For example, ufEmbarq maps
        /// to UFSaidaPais and xLocEmbarq to xLocExporta, and it is the attribute Nome, not the
        /// field name, that gives the element name.
        /// </summary>
        private string ufEmbarq;
        private string xLocEmbarq;
        private string xLocDespacho;

       /// <summary>
       /// Sigla da UF de embarque ou de transposição de fronteira
       /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "UFSaidaPais",
                          Id = "ZA02",
                          IdPai = "ZA01",
                          MinimoOcorrencias = 1,
                          MaximoOcorrencias = 1,
                          ComprimentoMaximo = 2)]
        public string SiglaUfEmbarqueOuTransposicaoFronteira
        {
            // Nothing here enforces the two-character limit or changes the case of the value. A
            // value such as "SP" fits the declared length, but a full state name would still be
            // stored as is.
            get { return ufEmbarq; }
            set { ufEmbarq = value; }
        }
        /// <summary>
        /// Descrição do Local de embarque ou transposição de fronteiras
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "xLocExporta",
                          Id = "ZA03",
                          IdPai = "ZA01",
                          MinimoOcorrencias = 1,
                          MaximoOcorrencias = 1,
                          ComprimentoMaximo = 60)]
        public string DescricaoLocalEmbarqueOuTransposicaoFronteira
        {
            get { return xLocEmbarq; }
            set { xLocEmbarq = value; }
        }
        /// <summary>
        /// Descrição do local de despacho
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "xLocDespacho",
                          Id = "ZA04",
                          IdPai = "ZA01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1,
                          ComprimentoMaximo = 60)]
        public string DescricaoLocalDespacho
        {
            get { return xLocDespacho; }
            set { xLocDespacho = value; }
        }
    }
}
