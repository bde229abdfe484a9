/*
 * Holds the plate, state abbreviation and RNTC values of one trailer as plain string fields behind
 * properties. Each property's InformacaoFiscal attribute declares the XML element name, its Id and
 * parent Id, how many times it may occur and its allowed length. The setters store whatever string
 * they receive, so those length and presence limits are not checked by this class.
 */
namespace Nfe
{
    /// <summary>
    /// Classe que implementa os valores relativos ao campo (X18) NT2013_006.grupo_reboque da
    /// nota técnica NT2013_006_v1.23 que contempla o MOC 7.00a.
    /// </summary>
    public class VoReboqueNfe
    {
        /// <summary>
        /// Backing fields start as null because the constructor assigns nothing, so any property
        /// read before it is set returns null.
        /// </summary>
        private string placa;
        private string siglaUf;
        private string rntc;

        public VoReboqueNfe()
        {
        }

        /// <summary>
        /// (X19) NT2013_006.placa 
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.texto,
                                    Nome = "placa", Id = "X19", IdPai = "X18",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1,
                                    ComprimentoMinimo = 7, ComprimentoMaximo = 7)]
        public string PlacaVeiculo
        {
            get { return placa; }
            // Stored unchanged; the attribute fixes the length at exactly 7, so "ABC1234" matches
            // it while "ABC-1234", with 8 characters, does not.
            set { placa = value; }
        }

        /// <summary>
        /// (X24) NT2013_006.UF
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.texto,
                                    Nome = "UF", Id = "X24", IdPai = "X22",
                                    MinimoOcorrencias = 1, MaximoOcorrencias = 1,
                                    ComprimentoMinimo = 2, ComprimentoMaximo = 2)]
        public string SiglaUf
        {
            get { return siglaUf; }
            set { siglaUf = value; }
        }

        /// <summary>
        /// (X25) NT2013_006.RNTC
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
                                    TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.texto,
                                    Nome = "RNTC", Id = "X25", IdPai = "X22",
                                    MinimoOcorrencias = 0, MaximoOcorrencias = 1,
                                    ComprimentoMinimo = 1, ComprimentoMaximo = 20)]
        public string RegistroNacionalTransportadorCarga
        {
            get { return rntc; }
            // The attribute's MinimoOcorrencias of 0 makes this the only one of the three elements
            // declared optional, with 1 to 20 characters when present.
            set { rntc = value; }
        }
    }
}
