/*
 * Holds the ISSQN values of one item as properties whose InformacaoFiscal attributes give each
 * field's XML name, type, allowed range or list, occurrence count and output format. Every field
 * names U01 as IdPai, which is the Id that VoImpostoSat gives its Issqn property, so an instance
 * sits under that node. Amount fields use Formato {0:0.00}, so 12.5 is written as 12.50.
 */
using System;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoImpostoIssqnSat
    {
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "vDeducISSQN", TipoPropriedade = TipoPropriedadeXml.Decimal, ValorMinimo = 0, ValorMaximo = 9999999999999.99, MinimoOcorrencias = 1, MaximoOcorrencias = 1, Formato="{0:0.00}", Origem = OrigemElemento.Sat, IdPai = "U01", Id="U02")]
        public double ValorDeducoesIssqn { get; set; }
        /// <summary>
        /// vBC and vISSQN carry Origem Documento, while the other fields in this class carry Origem
        /// Sat.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "vBC", TipoPropriedade = TipoPropriedadeXml.Decimal, ValorMinimo = 0, ValorMaximo = 9999999999999.99, MinimoOcorrencias = 1, MaximoOcorrencias = 1, Formato="{0:0.00}", Origem = OrigemElemento.Documento, IdPai = "U01", Id="U03")]
        public double ValorBaseCalculo { get; set; }
        /// <summary>
        /// Unlike the amount fields, this rate declares no ValorMinimo or ValorMaximo. The format
        /// {0:000.00} pads to three integer digits, so 5 becomes 005.00.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "vAliq", TipoPropriedade = TipoPropriedadeXml.Decimal, MinimoOcorrencias = 1, MaximoOcorrencias = 1, Formato="{0:000.00}", Origem = OrigemElemento.Sat, Id="U04", IdPai = "U01")]
        public double AliquotaPercentual { get; set; }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "vISSQN", TipoPropriedade = TipoPropriedadeXml.Decimal, ValorMinimo = 0, ValorMaximo = 9999999999999.99, MinimoOcorrencias = 1, MaximoOcorrencias = 1, Formato="{0:0.00}", Origem = OrigemElemento.Documento, IdPai = "U01", Id="U05")]
        public double ValorIssQn { get; set; }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "cMunFG", TipoPropriedade = TipoPropriedadeXml.String, MinimoOcorrencias = 0, MaximoOcorrencias = 1, Formato="{0:0}", Origem = OrigemElemento.Sat, Id="U06", IdPai = "U01")]
        public string CodigoMunicipio { get; set; }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "cListServ", TipoPropriedade = TipoPropriedadeXml.String, MinimoOcorrencias = 0, MaximoOcorrencias = 1, ComprimentoMaximo = 5, Origem = OrigemElemento.Sat, Id="U07", IdPai = "U01")]
        public string CodigoListaServico { get; set; }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "cServTribMun", TipoPropriedade = TipoPropriedadeXml.String, MinimoOcorrencias = 0, MaximoOcorrencias = 1, ComprimentoMaximo = 20, Origem = OrigemElemento.Sat, Id="U08", IdPai = "U01")]
        public string CodigoServicoMunicipio { get; set; }
        /// <summary>
        /// The int is formatted with {0:00}, so 1 becomes 01, which has the same two-digit shape as
        /// the entries in ListaPermitida. The value 04 is not in the list.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "cNatOp", TipoPropriedade = TipoPropriedadeXml.Inteiro, ListaPermitida = "01,02,03,05,06,07,08", MinimoOcorrencias = 1, MaximoOcorrencias = 1, Formato = "{0:00}", Origem = OrigemElemento.Sat, Id="U09", IdPai = "U01")]
        public int NaturezaOperacao { get; set; }
        /// <summary>
        /// ListaPermitida and the range of 1 to 2 both admit only the values 1 and 2.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, Nome = "indIncFisc", TipoPropriedade = TipoPropriedadeXml.Inteiro, ListaPermitida = "1,2", MinimoOcorrencias = 1, MaximoOcorrencias = 1, ValorMinimo = 1, ValorMaximo = 2, Formato = "{0:0}", Origem = OrigemElemento.Sat, Id="U10", IdPai = "U01")]
        public int IncentivoFiscal { get; set; }
    }
}
