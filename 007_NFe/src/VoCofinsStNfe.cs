/*
 * Carries the COFINS substitution values as five double fields behind explicit properties, each
 * with InformacaoFiscal metadata. Two pairs are described: a percentage pair (vBC, pCOFINS) under
 * parent T01.1 and a quantity pair (qBCProd, vAliqProd) under parent T03.1. All four are optional
 * with at most one occurrence, while vCOFINS under T01 is the one required element. The class
 * keeps no link between the pairs and leaves both settable at once. Every double starts at 0, and
 * nothing distinguishes an unset value from a real zero.
 */
using System;
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    public class VoCofinsStNfe
    {
        private double _vBc;
        private double _pCofins;
        private double _qBcProd;
        private double _vAliqProd;
        private double _valor;

        /// <summary>
        /// Base amount for the percentage pair. It uses the two-decimal pattern, so 1500 renders as
        /// 1500.00.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "vBC"
            , Id = "T02"
            , IdPai = "T01.1"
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
        /// Rate carried with four decimals, so 7.6 renders as 7.6000. Unlike the quantity pair
        /// below, it declares no range.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "pCOFINS"
            , Id = "T03"
            , IdPai = "T01.1"
            , MinimoOcorrencias = 0
            , MaximoOcorrencias = 1
            , Formato = "{0:0.0000}"
        )]
        public Double AliquotaCofins
        {
            get
            {
                return _pCofins;
            }
            set
            {
                _pCofins = value;
            }
        }

        /// <summary>
        /// Has the same twelve-integer, four-decimal range as qBCProd in the quantity-based COFINS
        /// class, but here it is optional, with MinimoOcorrencias 0 and MaximoOcorrencias 1.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "qBCProd"
            , Id = "T04"
            , IdPai = "T03.1"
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
        /// Per-unit amount for the quantity pair, capped at eleven integer digits. It is declared
        /// under the same parent, T03.1, as the quantity.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "vAliqProd"
            , Id = "T05"
            , IdPai = "T03.1"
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
        /// This is the only element here with MinimoOcorrencias 1, and its parent Id T01 differs
        /// from the T01.1 and T03.1 parents of the other four. The amount is stored as set and is
        /// not computed from either pair.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "vCOFINS"
            , Id = "T06"
            , IdPai = "T01"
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
