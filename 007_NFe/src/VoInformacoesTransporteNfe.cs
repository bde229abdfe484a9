/*
 * Groups the transport data of an invoice under parent X01. It holds the freight mode as a
 * one-character code, plus optional references to the carrier, ICMS retention on transport,
 * vehicle and volumes objects. The class only holds these references; it neither creates the child
 * objects nor checks them against the attribute rules.
 */
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    public class VoInformacoesTransporteNfe
    {
        /// <summary>
        /// The freight mode is a string, so the allowed codes 0, 1, 2 and 9 in ListaPermitida are
        /// one-character text values. The setter accepts any string, and a fresh object leaves it
        /// null even though the attribute marks it as required.
        /// </summary>
        private string modFrete;
        private VoTransportadorNfe transporta;
        private VoRetencaoIcmsTransporteNfe retTransp;
        private VoVeiculoTransporteNfe veicTransp;
        private VoVolumesNfe vol;
        /// <summary>
        /// Modalidade do frete
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "modFrete",
                          Id = "X02",
                          IdPai = "X01",
                          MinimoOcorrencias = 1,
                          MaximoOcorrencias = 1,
                          ComprimentoMaximo = 1,
                          ListaPermitida = "0,1,2,9")]
        public string ModalidadeFrete
        {
            get { return modFrete; }
            set { modFrete = value; }
        }
        /// <summary>
        /// Dados do transportador
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                          Nome = "transporta",
                          Id = "X03",
                          IdPai = "X01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1)]
        public VoTransportadorNfe Transportador
        {
            get { return transporta; }
            set { transporta = value; }
        }
        /// <summary>
        /// RetencaoIcmsTransporte and VeiculoTransporte have no summary comments. Like
        /// Transportador, they are optional single groups and stay null until assigned.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                          Nome = "retTransp",
                          Id = "X11",
                          IdPai = "X01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1)]
        public VoRetencaoIcmsTransporteNfe RetencaoIcmsTransporte
        {
            get { return retTransp; }
            set { retTransp = value; }
        }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                          Nome = "veicTransp",
                          Id = "X18",
                          IdPai = "X01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1)]
        public VoVeiculoTransporteNfe VeiculoTransporte
        {
            get { return veicTransp; }
            set { veicTransp = value; }
        }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                          Nome = "vol",
                          Id = "X26",
                          IdPai = "X01",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 5000)]
        public VoVolumesNfe Volumes
        {
            get { return vol; }
            set { vol = value; }
        }
    }
}
