/*
 * Holds the ISSQN service-tax totals. Each property is tagged with parent W17, which is the Id
 * that VoTotaisNfe gives its TotaisIssqn property, so this object is the content of that group.
 * Every element is optional, with 0 to 1 occurrences. Amounts are doubles with the format
 * "{0:0.00}", the date uses a yyyy-MM-dd pattern, and the regime code is limited to an allowed
 * list. The class only stores values: it computes and validates nothing.
 */
using System;
using System.Data.SqlClient;
namespace Nfe
{
    public class VoTotaisIssqnNfe
    {
        /// <summary>
        /// Unset doubles stay 0 and an unset DataPrestacao stays DateTime.MinValue. The class
        /// therefore cannot tell an amount that was never assigned from a real zero.
        /// </summary>
        double mValorServicos;
        double mValorBaseCalculoIssqn;
        double mValorIssqn;
        double mValorPisServicos;
        double mValorCofinsServicos;
        DateTime mDataPrestacao;
        double mValorDeducao;
        double mValorOutrasRetencoes;
        double mValorDescontoIncondicionado;
        double mValorDescontoCondicionado;
        double mValorRetencao;
        string mCodigoRegimeEspecial;

        /// <summary>
        /// Two-decimal format: a value of 1500 is written as 1500.00 and 0.5 as 0.50 by a standard
        /// composite format.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
            Nome = "vServ",
            Id = "W18",
            IdPai = "W17",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorServicos
        {
            get { return mValorServicos; }

            set { mValorServicos = value; }
        }

        /// <summary>
        /// The base, the tax and the PIS and COFINS amounts are independent fields. ValorIssqn is
        /// not derived from ValorBaseCalculoIssqn here, so the caller keeps these values
        /// consistent.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
            Nome = "vBC",
            Id = "W19",
            IdPai = "W17",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorBaseCalculoIssqn
        {
            get { return mValorBaseCalculoIssqn; }

            set { mValorBaseCalculoIssqn = value; }
        }

        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
            Nome = "vISS",
            Id = "W20",
            IdPai = "W17",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorIssqn
        {
            get { return mValorIssqn; }

            set { mValorIssqn = value; }
        }

        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
            Nome = "vPIS",
            Id = "W21",
            IdPai = "W17",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorPisServicos
        {
            get { return mValorPisServicos; }

            set { mValorPisServicos = value; }
        }

        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
            Nome = "vCOFINS",
            Id = "W22",
            IdPai = "W17",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorCofinsServicos
        {
            get { return mValorCofinsServicos; }

            set { mValorCofinsServicos = value; }
        }

        /// <summary>
        /// Typed as data with a four-digit year, a two-digit month and a two-digit day separated by
        /// hyphens. Because DateTime cannot be null, leaving it unset yields DateTime.MinValue
        /// rather than an absent value.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.data,
            Nome = "dCompet",
            Id = "W22a",
            IdPai = "W17",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Formato = "yyyy-MM-dd")]       
        public DateTime DataPrestacao
        {
            get { return mDataPrestacao; }

            set { mDataPrestacao = value; }
        }

        /// <summary>
        /// This amount and the four after it use the same two-decimal format. Any double rounding
        /// happens before formatting: 0.1 + 0.2 is 0.30000000000000004 and prints as 0.30.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
             TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
             TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
             Nome = "vDeducao",
             Id = "W22b",
             IdPai = "W17",
             MinimoOcorrencias = 0,
             MaximoOcorrencias = 1,
             Formato = "{0:0.00}")]
        public double ValorDeducao
        {
            get { return mValorDeducao; }

            set { mValorDeducao = value; }
        }

        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
            Nome = "vOutro",
            Id = "W22c",
            IdPai = "W17",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorOutrasRetencoes
        {
            get { return mValorOutrasRetencoes; }

            set { mValorOutrasRetencoes = value; }
        }

        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
            Nome = "vDescIncond",
            Id = "W22d",
            IdPai = "W17",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorDescontoIncondicionado
        {
            get { return mValorDescontoIncondicionado; }

            set { mValorDescontoIncondicionado = value; }
        }

        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
            Nome = "vDescCond",
            Id = "W22e",
            IdPai = "W17",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorDescontoCondicionado
        {
            get { return mValorDescontoCondicionado; }

            set { mValorDescontoCondicionado = value; }
        }

        /// <summary>
        /// Retained tax is a separate field. Nothing here subtracts it from or compares it with
        /// ValorIssqn.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.numerico,
            Nome = "vISSRet",
            Id = "W22f",
            IdPai = "W17",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            Formato = "{0:0.00}")]
        public double ValorRetencao
        {
            get { return mValorRetencao; }

            set { mValorRetencao = value; }
        }

        /// <summary>
        /// Text restricted by ListaPermitida to the six strings "1" through "6". The setter stores
        /// any string without consulting that list.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.texto,
            Nome = "cRegtrib",
            Id = "W22g",
            IdPai = "W17",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            ListaPermitida = "1,2,3,4,5,6")]
        public string CodigoRegimeEspecial
        {
            get { return mCodigoRegimeEspecial; }

            set { mCodigoRegimeEspecial = value; }
        }
    }
}
