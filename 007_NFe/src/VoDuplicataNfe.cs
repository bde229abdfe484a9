/*
 * Describes one duplicata entry under parent Y07 as three properties whose InformacaoFiscal
 * attributes give the XML name, layout identifier and occurrence bounds, plus either a length
 * limit or a format for each value. Only vDup has MinimoOcorrencias 1, while nDup and dVenc allow
 * zero occurrences.
 */
using System;
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{   
    /// <summary>
    /// Classe que corresponde ao elemento Y07da Nfe.
    /// </summary>
    public class VoDuplicataNfe
    {
        private string numeroDuplicata;
        /// <summary>
        /// DateTime is a value type, so an unset due date holds DateTime.MinValue rather than null;
        /// its attribute carries the yyyy-MM-dd pattern.
        /// </summary>
        private DateTime dataVencimento;
        private double valorDuplicata;

        /// <summary>
        /// Número da duplicata.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E, 
                          TipoPropriedade = TipoPropriedadeXml.texto, 
                          Nome = "nDup", 
                          Id = "Y08",
                          IdPai = "Y07",                          
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1,
                          ComprimentoMaximo = 60)]
        public string NumeroDuplicata
        {
            get { return numeroDuplicata; }
            set { numeroDuplicata = value; }
        }

        /// <summary>
        /// Data de vencimento da duplicata.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.data,
                          Nome = "dVenc",
                          Id = "Y09",
                          IdPai = "Y07",
                          MinimoOcorrencias = 0,
                          MaximoOcorrencias = 1,
                          Formato = "yyyy-MM-dd")]
        public DateTime DataVencimento
        {
            get { return dataVencimento; }
            set { dataVencimento = value; }
        }

        /// <summary>
        /// Valor da duplicata.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.numerico,
                          Nome = "vDup",
                          Id = "Y10",
                          IdPai = "Y07",
                          MinimoOcorrencias = 1,
                          MaximoOcorrencias = 1,
                          Formato = "{0:0.00}")]
        public double ValorDuplicata
        {
            // The {0:0.00} pattern fixes two decimals, so under composite formatting 1234.5 gives
            // 1234.50, with the decimal separator set by the culture. An unset value stays 0 even
            // though vDup is the required element.
            get { return valorDuplicata; }
            set { valorDuplicata = value; }
        }
    }
}
