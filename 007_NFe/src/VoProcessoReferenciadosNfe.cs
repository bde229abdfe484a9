/*
 * Holds one referenced process entry: an identifier of up to 60 characters and a one-character
 * origin indicator. Both are required once under parent Z10 by their InformacaoFiscal attributes.
 */
using LorviRex.Fiscal.Serializacao;
using System.Xml.Serialization;

namespace Nfe
{
    public class VoProcessoReferenciadoNfe
    {
        private string _nProc;
        private string _indProc;

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.texto
            , Nome = "nProc"
            , Id = "Z11"
            , IdPai = "Z10"
            , MinimoOcorrencias = 1
            , MaximoOcorrencias = 1
            , ComprimentoMaximo = 60
        )]
        public string IdentificadorProcessoOuAtoConcessorio
        {
            get { return _nProc; }
            set { _nProc = value; }
        }

        /// <summary>
        /// The metadata allows only 0, 1, 2, 3 and 9. The setter stores any string, and the field
        /// is null until assigned.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.texto
            , Nome = "indProc"
            , Id = "Z12"
            , IdPai = "Z10"
            , MinimoOcorrencias = 1
            , MaximoOcorrencias = 1
            , ComprimentoMaximo = 1
            , ListaPermitida = "0,1,2,3,9"
        )]
        public string IndicadorOrigemProcesso
        {
            get { return _indProc; }
            set { _indProc = value; }
        }
    }
}
