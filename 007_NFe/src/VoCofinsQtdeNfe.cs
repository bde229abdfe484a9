/*
 * Holds the COFINS values for a quantity-based calculation as plain get/set state. Each property
 * carries an InformacaoFiscal attribute that names its XML element (CST, qBCProd, vAliqProd or
 * vCOFINS), gives its Id under parent S03, and declares that it is required and how it is
 * formatted. Nothing here computes or checks values. The tax amount is stored as given and is not
 * derived from quantity times rate, so callers set all four values themselves.
 */
using System;
using System.Xml.Serialization;
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    public class VoCofinsQtdeNfe
    {
        private string _cst;
        private double _qbcProd;
        private double _vAliqProd;
        private double _valor;

        /// <summary>
        /// Cst is the only text element, and ListaPermitida admits only the single code 03. The
        /// setter performs no check, so a null or any other value is stored as given.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.texto
            , Nome = "CST"
            , Id = "S06"
            , IdPai = "S03"
            , MinimoOcorrencias = 1
            , ListaPermitida = "03"
        )]
        public string Cst
        {
            get { return _cst; }
            set { _cst = value; }
        }

        /// <summary>
        /// The range 0 to 999999999999.9999 allows twelve integer digits and four decimal digits,
        /// which the trailing comment counts. With the four-place pattern, a quantity of 2.5
        /// renders as 2.5000 under an invariant culture.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "qBCProd"
            , Id = "S09"
            , IdPai = "S03"
            , ValorMinimo = 0.0
            , ValorMaximo = 999999999999.9999 // 12
            , MinimoOcorrencias = 1
            , Formato = "{0:0.0000}"
        )]
        public Double QuantidadeVendida
        {
            get
            {
                return _qbcProd;
            }
            set
            {
                _qbcProd = value;
            }
        }

        /// <summary>
        /// Uses the same four-decimal pattern as the quantity but allows one fewer integer digit,
        /// eleven, so the largest accepted amount is 99999999999.9999.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "vAliqProd"
            , Id = "S10"
            , IdPai = "S03"
            , ValorMinimo = 0.0
            , ValorMaximo = 99999999999.9999 // 11
            , MinimoOcorrencias = 1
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
        /// Unlike the two properties before it, this declares no ValorMinimo or ValorMaximo and
        /// uses two decimal places, so 12.3 renders as 12.30.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "vCOFINS"
            , Id = "S11"
            , IdPai = "S03"
            , MinimoOcorrencias = 1
            , Formato = "{0:0.00}"
        )]
        public Double ValorCofins
        {
            get
            {
                return _valor;
            }
            set
            {
                _valor = value;
            }
        }
    }
}
