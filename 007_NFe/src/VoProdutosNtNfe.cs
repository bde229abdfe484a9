/*
 * Carries one product line as private fields behind properties, most of them tagged with
 * InformacaoFiscal metadata under parent I01, with Ids from I02 to I17b. The metadata gives each
 * element's occurrence bounds, text length limits or number format. Commercial EAN, unit, quantity
 * and unit value each have a separate Trib counterpart (cEANTrib, uTrib, qTrib, vUnTrib) with its
 * own limits or format. Five trailing auto-properties carry no attribute. Setters store values as
 * given, and no limit is checked in the class.
 */
using System;
using System.Xml.Serialization;
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    public class VoProdutoNfe
    {
        /// <summary>
        /// String fields start as null and Double fields as 0.0 until set. So a required text
        /// element reads null if never assigned.
        /// </summary>
        private String _cProd;
        private String _cEan;
        private String _xProd;
        private String _ncm;
        private String _nve;
        private String _cest;
        private String _extipi;
        private String _cfop;
        private String _uCom;
        private Double _qCom;
        private Double _vUnCom;
        private Double _vProd;
        private String _cEanTrib;
        private String _uTrib;
        private Double _qTrib;
        private Double _vUnTrib;
        private Double _vFrete;
        private Double _vSeg;
        private Double _vDesc;
        private Double _vOutro;
        private String _indTot;

        /// <summary>
        /// Required, 1 to 60 characters. An empty string falls below the minimum of 1.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.texto
            , Nome = "cProd"
            , Id = "I02"
            , IdPai = "I01"
            , MinimoOcorrencias = 1
            , ComprimentoMinimo = 1
            , ComprimentoMaximo = 60
          )]
        public String Codigo
        {
            get { return _cProd; }
            set { _cProd = value; }
        }

        /// <summary>
        /// Only a maximum of 14 is set. Unlike Codigo, an empty string stays within the declared
        /// length.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.texto
            , Nome = "cEAN"
            , Id = "I03"
            , IdPai = "I01"
            , MinimoOcorrencias = 1
            , ComprimentoMaximo = 14
          )]
        public String Ean
        {
            get
            {
                return _cEan;
            }
            set
            {
                _cEan = value;
            }
        }

        /// <summary>
        /// Required, 1 to 120 characters, the longest text limit in the class.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.texto
            , Nome = "xProd"
            , Id = "I04"
            , IdPai = "I01"
            , MinimoOcorrencias = 1
            , ComprimentoMinimo = 1
            , ComprimentoMaximo = 120
          )]
        public String Descricao
        {
            get
            {
                return _xProd;
            }
            set
            {
                _xProd = value;
            }
        }

        /// <summary>
        /// Required, from 2 up to 8 characters.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.texto
            , Nome = "NCM"
            , Id = "I05"
            , IdPai = "I01"
            , MinimoOcorrencias = 1
            , ComprimentoMinimo = 2
            , ComprimentoMaximo = 8
          )]
        public String Ncm
        {
            get { return _ncm; }
            set { _ncm = value; }
        }

        /// <summary>
        /// Exactly six characters, as minimum and maximum are both 6. Optional, with up to eight
        /// occurrences allowed by the attribute.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.texto
            , Nome = "NVE"
            , Id = "I05a"
            , IdPai = "I01"
            , MinimoOcorrencias = 0
            , MaximoOcorrencias = 8
            , ComprimentoMinimo = 6
            , ComprimentoMaximo = 6
          )]
        public String CodificacaoNve
        {
            get { return _nve; }
            set { _nve = value; }
        }

        /// <summary>
        /// Optional, and exactly seven characters when present.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.texto
            , Nome = "CEST"
            , Id = "I05w"
            , IdPai = "I01"
            , MinimoOcorrencias = 0
            , MaximoOcorrencias = 1
            , ComprimentoMinimo = 7
            , ComprimentoMaximo = 7
          )]
        public String CodigoCest
        {
            get { return _cest; }
            set { _cest = value; }
        }

        /// <summary>
        /// Optional, 2 or 3 characters when present.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.texto
            , Nome = "EXTIPI"
            , Id = "I06"
            , IdPai = "I01"
            , MinimoOcorrencias = 0
            , MaximoOcorrencias = 1
            , ComprimentoMinimo = 2
            , ComprimentoMaximo = 3
          )]
        public String ExTip
        {
            get { return _extipi; }
            set { _extipi = value; }
        }

        /// <summary>
        /// Required and exactly four characters long.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.texto
            , Nome = "CFOP"
            , Id = "I08"
            , IdPai = "I01"
            , MinimoOcorrencias = 1
            , ComprimentoMinimo = 4
            , ComprimentoMaximo = 4
          )]
        public String Cfop
        {
            get { return _cfop; }
            set { _cfop = value; }
        }

        /// <summary>
        /// 1 to 6 characters, much shorter than the 14 allowed for uTrib.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.texto
            , Nome = "uCom"
            , Id = "I09"
            , IdPai = "I01"
            , MinimoOcorrencias = 1
            , ComprimentoMinimo = 1
            , ComprimentoMaximo = 6
          )]
        public String UnidadeComercial
        {
            get { return _uCom; }
            set { _uCom = value; }
        }

        /// <summary>
        /// Three decimals, the only such format in the class, so 2.5 is written 2.500. The Trib
        /// quantity qTrib uses four decimals instead.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "qCom"
            , Id = "I10"
            , IdPai = "I01"
            , MinimoOcorrencias = 1
            , Formato = "{0:0.000}"
          )]
        public Double Quantidade
        {
            get { return _qCom; }
            set { _qCom = value; }
        }

        /// <summary>
        /// Four decimals, so a price of 1.5 is written 1.5000.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "vUnCom"
            , Id = "I10a"
            , IdPai = "I01"
            , MinimoOcorrencias = 1
            , Formato = "{0:0.0000}"
            )]
        public Double PrecoUnitario
        {
            get { return _vUnCom; }
            set { _vUnCom = value; }
        }

        /// <summary>
        /// Two decimals. The value is stored as set and is not computed here from Quantidade and
        /// PrecoUnitario.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "vProd"
            , Id = "I11"
            , IdPai = "I01"
            , Formato = "{0:0.00}"
            , MinimoOcorrencias = 1
          )]
        public Double ValorBrutoItem
        {
            get { return _vProd; }
            set { _vProd = value; }
        }

        /// <summary>
        /// Same 14-character maximum and no minimum as cEAN, so empty text stays within the
        /// declared length.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.texto
            , Nome = "cEANTrib"
            , Id = "I12"
            , IdPai = "I01"
            , MinimoOcorrencias = 1
            , ComprimentoMaximo = 14
          )]
        public String EanTributavel
        {
            get { return _cEanTrib; }
            set { _cEanTrib = value; }
        }

        /// <summary>
        /// Required exactly once, 1 to 14 characters, unlike the 6-character limit of uCom.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.texto
            , Nome = "uTrib"
            , Id = "I13"
            , IdPai = "I01"
            , MinimoOcorrencias = 1
            , MaximoOcorrencias = 1
            , ComprimentoMinimo = 1
            , ComprimentoMaximo = 14
          )]
        public String UnidadeTributavel
        {
            get { return _uTrib; }
            set { _uTrib = value; }
        }

        /// <summary>
        /// Four decimals, one more than qCom, so 2.5 becomes 2.5000.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "qTrib"
            , Id = "I14"
            , IdPai = "I01"
            , MinimoOcorrencias = 1
            , MaximoOcorrencias = 1
            , Formato = "{0:0.0000}"
          )]
        public Double QuantidadeTributavel
        {
            get { return _qTrib; }
            set { _qTrib = value; }
        }

        /// <summary>
        /// Four decimals, like vUnCom. It is set independently of it and of QuantidadeTributavel.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "vUnTrib"
            , Id = "I14a"
            , IdPai = "I01"
            , MinimoOcorrencias = 1
            , MaximoOcorrencias = 1
            , Formato = "{0:0.0000}"
        )]
        public Double ValorUnitarioTributacao
        {
            get { return _vUnTrib; }
            set { _vUnTrib = value; }
        }

        /// <summary>
        /// vFrete, vSeg, vDesc and vOutro are each optional, at most once, with two decimals. An
        /// unset one holds 0.0, which formats as 0.00.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "vFrete"
            , Id = "I15"
            , IdPai = "I01"
            , MinimoOcorrencias = 0
            , MaximoOcorrencias = 1
            , Formato = "{0:0.00}"
          )]
        public Double ValorTotalFrete
        {
            get { return _vFrete; }
            set { _vFrete = value; }
        }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "vSeg"
            , Id = "I16"
            , IdPai = "I01"
            , MinimoOcorrencias = 0
            , MaximoOcorrencias = 1
            , Formato = "{0:0.00}"
            )]
        public Double ValorTotalSeguro
        {
            get { return _vSeg; }
            set { _vSeg = value; }
        }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "vDesc"
            , Id = "I17"
            , IdPai = "I01"
            , MinimoOcorrencias = 0
            , MaximoOcorrencias = 1
            , Formato = "{0:0.00}"
          )]
        public Double Desconto
        {
            get { return _vDesc; }
            set { _vDesc = value; }
        }

        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.numerico
            , Nome = "vOutro"
            , Id = "I17a"
            , IdPai = "I01"
            , MinimoOcorrencias = 0
            , MaximoOcorrencias = 1
            , Formato = "{0:0.00}"
          )]
        public Double ValorOutrasDespesas
        {
            get { return _vOutro; }
            set { _vOutro = value; }
        }

        /// <summary>
        /// Exactly one character, either 0 or 1. It is null until set, although the attribute
        /// requires one occurrence.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E
            , TipoPropriedade = TipoPropriedadeXml.texto
            , Nome = "indTot"
            , Id = "I17b"
            , IdPai = "I01"
            , MinimoOcorrencias = 1
            , MaximoOcorrencias = 1
            , ComprimentoMinimo = 1
            , ComprimentoMaximo = 1
            , ListaPermitida = "0,1"
        )]
        public String IndicadorValorItemValorNFe
        {
            get { return _indTot; }
            set { _indTot = value; }
        }

        /// <summary>
        /// These five auto-properties have no InformacaoFiscal attribute, so they carry no element
        /// name, Id, bounds or format. They are set independently of the tagged values, including
        /// Desconto and Ncm.
        /// </summary>
        public Double ValorLiquidoItem { get; set; }
        public Double Acrescimo { get; set; }
        public Double RateioDesconto { get; set; }
        public Double RateioAcrescimo { get; set; }
        public String NcmEx { get; set; }
    }
}
