/*
 * Describes a transport vehicle under parent X18. The plate and state are marked as required
 * exactly once, while the carrier registration is optional. The values are plain strings, and
 * their length bounds live only on the attributes.
 */
using System.Data.SqlClient;
namespace Nfe
{
    public class VoVeiculoTransporteNfe
    {
        string mPlacaVeiculo;
        string mSiglaUf;
        string mRegistoNacionalTransportadorCarga;

        /// <summary>
        /// Exactly 7 characters and required. A plate entered with a hyphen becomes 8 characters
        /// and exceeds the bound, yet the setter stores it anyway.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.texto,
            Nome = "placa",
            Id = "X19",
            IdPai = "X18",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 7,
            ComprimentoMaximo = 7)]
        public string PlacaVeiculo
        {
            get { return mPlacaVeiculo; }

            set { mPlacaVeiculo = value; }
        }

        /// <summary>
        /// Required, and exactly two characters.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.texto,
            Nome = "UF",
            Id = "X20",
            IdPai = "X18",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 2,
            ComprimentoMaximo = 2)]
        public string SiglaUf
        {
            get { return mSiglaUf; }

            set { mSiglaUf = value; }
        }

        /// <summary>
        /// Optional, bounded from 1 to 20 characters, and stays null unless assigned.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.texto,
            Nome = "RNTC",
            Id = "X21",
            IdPai = "X18",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 1,
            ComprimentoMaximo = 20)]
        public string RegistoNacionalTransportadorCarga
        {
            get { return mRegistoNacionalTransportadorCarga; }

            set { mRegistoNacionalTransportadorCarga = value; }
        }
    }
}
