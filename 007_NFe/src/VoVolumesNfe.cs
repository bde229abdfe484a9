using System.Xml.Serialization;
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    /// <summary>
    /// VolumesXml
    /// </summary>
    public class VoVolumesNfe
    {
        /// <summary>
        /// This is a plain double with no null state, so an unset quantity reads as 0. Per the
        /// summary, qVol must be filled whenever c01 differs from 65.
        /// </summary>
        private double _quantidadeVolumesTransportados;

        /// <summary>
        /// X27 Quantidade de volumes transportados
        /// Campo:qVol Id: X27 Pai: X26 Tipo:Numérico Ocorrência: 1:1 Tamanho:1-15
        /// Validação:Deve ser informada quando o campo c01 for diferente de 65.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "qVol", Id = "X27", IdPai = "X26", MinimoOcorrencias = 0, MaximoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 15)]
        public double QuantidadeVolumesTransportados
        {
            get { return _quantidadeVolumesTransportados; }
            set { _quantidadeVolumesTransportados = value; }
        }

        /// <summary>
        /// The text fields here declare a length of 1 to 60 characters, so an empty string falls
        /// below the declared minimum.
        /// </summary>
        private string _especieVolumesTransportados;

        ///<summary>
        /// X28 Espécie dos volumes transportados
        /// Campo:esp Id: X28 Pai: X26 Tipo:Texto Ocorrência: 0:1 Tamanho:1-60
        /// Validação:-.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "esp", Id = "X28", IdPai = "X26", MinimoOcorrencias = 0, MaximoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 60)]
        public string EspecieVolumesTransportados
        {
            get { return _especieVolumesTransportados; }
            set { _especieVolumesTransportados = value; }
        }

        private string _marcaVolumesTransportados;

        ///<summary>
        /// X29 Marca dos volumes transportados
        /// Campo:marca Id: X29 Pai: X26 Tipo:Texto Ocorrência: 0:1 Tamanho:1-60
        /// Validação:-.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "marca", Id = "X29", IdPai = "X26", MinimoOcorrencias = 0, MaximoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 60)]
        public string MarcaVolumesTransportados
        {
            get { return _marcaVolumesTransportados; }
            set { _marcaVolumesTransportados = value; }
        }

        /// <summary>
        /// This backs the nVol element, whatever the member name suggests.
        /// </summary>
        private string _numeracaoProdutosTransportados;

        ///<summary>
        /// X30 Numeração dos volumes transportados
        /// Campo:nVol Id: X30 Pai: X26 Tipo:Texto Ocorrência: 0:1 Tamanho:1-60
        /// Validação:-.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto, Nome = "nVol", Id = "X30", IdPai = "X26", MinimoOcorrencias = 0, MaximoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 60)]
        public string NumeracaoProdutosTransportados
        {
            get { return _numeracaoProdutosTransportados; }
            set { _numeracaoProdutosTransportados = value; }
        }

        /// <summary>
        /// The attribute formats weights with three decimals, so 12.5 is written as 12.500 and
        /// 1.23456 as 1.235.
        /// </summary>
        private double _pesoLiquido;

        ///<summary>
        /// X31 Peso líquido(em kg)  
        /// Campo:pesoL Id: X31 Pai: X26 Tipo:Numérico Ocorrência: 0:1 Tamanho:1-15
        /// Validação:Peso líquido total da mercadoria acondicionada nos volumes.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pesoL", Id = "X31", IdPai = "X26", MinimoOcorrencias = 0, MaximoOcorrencias = 1, ComprimentoMinimo = 1, Formato = "{0:0.000}")]
        public double PesoLiquido
        {
            get { return _pesoLiquido; }
            set { _pesoLiquido = value; }
        }

        /// <summary>
        /// pesoB uses the same three-decimal format as pesoL. Per the summary, it includes the tare
        /// of containers and packaging.
        /// </summary>
        private double _pesoBruto;

        ///<summary>
        /// X32 Peso bruto(em kg)
        /// Campo:pesoB Id: X32 Pai: X26 Tipo:Numérico Ocorrência: 0:1 Tamanho:1-15
        /// Validação:Peso bruto total das meradorias transportadas (incluindo a tara dos containeres e dos outros materiais de embalagem).
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.numerico, Nome = "pesoB", Id = "X32", IdPai = "X26", MinimoOcorrencias = 0, MaximoOcorrencias = 1, ComprimentoMinimo = 1, Formato = "{0:0.000}")]
        public double PesoBruto
        {
            get { return _pesoBruto; }
            set { _pesoBruto = value; }
        }

        /// <summary>
        /// This is a G-type group element, declared for 0 to 5000 occurrences under X26.
        /// </summary>
        private VoLacresNfe _lacres;

        ///<summary>
        /// Grupo de identificação dos lacres dos volumes. 
        /// Id: X33 Pai: X26 Ocorrência: 0:5000
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.G, Nome = "lacres", Id = "X33", IdPai = "X26", MinimoOcorrencias = 0, MaximoOcorrencias = 5000)]
        public VoLacresNfe Lacres
        {
            get { return _lacres; }
            set { _lacres = value; }
        }
    }
}
