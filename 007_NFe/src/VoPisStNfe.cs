/*
 * Holds a PIS group under R Ids: an optional vBC/pPIS pair under R01.1, an optional
 * qBCProd/vAliqProd pair under R03.1, and a required vPIS under R01. Each property is described by
 * an InformacaoFiscal attribute. Unlike VoPisOutrNfe, it has no CST property, and its value
 * property is named Valor.
 */
using System;
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    public class VoPisStNfe
    {
        /// <summary>
        /// Unset fields stay at 0.0. Setters store values without checking the attribute limits.
        /// </summary>
        private double _vBc;
        private double _pPis;
        private double _qBcProd;
        private double _vAliqProd;
        private double _valor;

        /// <summary>
        /// Same element name and format as the vBC of VoPisOutrNfe, but with Id R02. A base of 3 is
        /// written 3.00.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "vBC"
            , Id = "R02"
            , IdPai = "R01.1"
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
        /// Four decimals, so 0.5 is written 0.5000.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "pPIS"
            , Id = "R03"
            , IdPai = "R01.1"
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
        /// Parent R03.1, not R01.1, keeps this pair apart from vBC and pPIS. The range begins at
        /// 0.0 and values use four decimals.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "qBCProd"
            , Id = "R04"
            , IdPai = "R03.1"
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

        /// <summary>
        /// Shares parent R03.1 with qBCProd and is optional, like it.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "vAliqProd"
            , Id = "R05"
            , IdPai = "R03.1"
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
        /// The only required member, exactly once, under R01. Two decimals turn 4 into 4.00.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "vPIS"
            , Id = "R06"
            , IdPai = "R01"
            , MinimoOcorrencias = 1
            , MaximoOcorrencias = 1
            , Formato = "{0:0.00}"
        )]
        public Double Valor
        {
            get { return _valor; }
            set { _valor = value; }
        }
    }
}
