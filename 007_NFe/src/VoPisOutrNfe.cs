/*
 * Holds the values of one PIS group in private fields behind get/set properties. Each property
 * carries InformacaoFiscal metadata giving its XML element, Id, parent Id and occurrence bounds,
 * plus allowed codes, range and number format where these are set. CST and vPIS are required once
 * under Q05. The vBC/pPIS pair under Q06.1 and the qBCProd/vAliqProd pair under Q08.1 are both
 * optional.
 */
using System;
using System.Xml.Serialization;
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    public class VoPisOutrNfe
    {
        /// <summary>
        /// Fields start at null and 0.0. Setters store any value, since no attribute limit is
        /// checked in this class.
        /// </summary>
        private string _cst;
        private double _vBc;
        private double _pPis;
        private double _qBcProd;
        private double _vAliqProd;
        private double _vPis;

        /// <summary>
        /// The metadata allows only the listed two-digit codes from 49 to 99, with gaps. The setter
        /// itself accepts any string.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.texto
            , Nome = "CST"
            , Id = "Q06"
            , IdPai = "Q05"
            , MinimoOcorrencias = 1
            , ListaPermitida = "49,50,51,52,53,54,55,56,60,61,62,63,64,65,66,67,70,71,72,73,74,75,98,99",
            MaximoOcorrencias = 1)
        ]
        public string Cst
        {
            get { return _cst; }
            set { _cst = value; }
        }

        /// <summary>
        /// Optional. The format {0:0.00} writes a base of 3 as 3.00.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "vBC"
            , Id = "Q07"
            , IdPai = "Q06.1"
            , MinimoOcorrencias = 0
            , MaximoOcorrencias = 1
            , Formato ="{0:0.00}"
        )]
        public Double ValorBaseCalculo
        {
            get
            {
                return _vBc;
            }
            set
            {
                _vBc = value;
            }
        }

        /// <summary>
        /// Four decimal places, so a rate of 0.5 is written 0.5000.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "pPIS"
            , Id = "Q08"
            , IdPai = "Q06.1"
            , MinimoOcorrencias = 0
            , MaximoOcorrencias = 1
            , Formato = "{0:0.0000}"
        )]
        public Double AliquotaPis
        {
            get
            {
                return _pPis;
            }
            set
            {
                _pPis = value;
            }
        }

        /// <summary>
        /// The range starts at 0.0, so a negative quantity lies outside the metadata range even
        /// though the setter stores it.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "qBCProd"
            , Id = "Q10"
            , IdPai = "Q08.1"
            , ValorMinimo = 0.0
            , ValorMaximo = 999999999999.9999 // 12
            , MinimoOcorrencias = 0
            , MaximoOcorrencias = 1
            , Formato = "{0:0.0000}"
        )]
        public Double QuantidadeVendida
        {
            get
            {
                return _qBcProd;
            }
            set
            {
                _qBcProd = value;
            }
        }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "vAliqProd"
            , Id = "Q11"
            , IdPai = "Q08.1"
            , ValorMinimo = 0.0
            , ValorMaximo = 99999999999.9999 // 11
            , MinimoOcorrencias = 0
            , MaximoOcorrencias = 1
            , Formato = "{0:0.0000}"
        )]
        public Double AliquotaReais
        {
            get
            {
                return _vAliqProd;
            }
            set
            {
                _vAliqProd = value;
            }
        }

        /// <summary>
        /// Required once under Q05, like CST, with two decimals. Its Id Q09 falls between the Q08
        /// and Q10 groups, though the property is declared last.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "vPIS"
            , Id = "Q09"
            , IdPai = "Q05"
            , MinimoOcorrencias = 1
            , MaximoOcorrencias = 1
            , Formato = "{0:0.00}"
        )]
        public Double ValorPis
        {
            get
            {
                return _vPis;
            }
            set
            {
                _vPis = value;
            }
        }
    }
}
