/*
 * Groups the invoice totals. The ICMS totals are created in the constructor and tagged as
 * required, while the ISSQN totals are optional and stay null until assigned. Both are tagged with
 * parent W01, the Id that VoDadosVendaNfe gives its Totais property.
 */
using System.Data.SqlClient;
namespace Nfe
{
    public class VoTotaisNfe
    {
        VoTotaisIcmsNfe mTotaisIcms;
        VoTotaisIssqnNfe mTotaisIssqn;
        double mValorDescontoSubtotal;
        double mTotalQuantidade;

        public VoTotaisNfe()
        {
            TotaisIcms = new VoTotaisIcmsNfe();
        }

        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
        TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.G,
        Nome = "ICMSTot",
        Id = "W02",
        IdPai = "W01",
        MinimoOcorrencias = 1)]
        public VoTotaisIcmsNfe TotaisIcms
        {
            get { return mTotaisIcms; }

            set { mTotaisIcms = value; }
        }

        /// <summary>
        /// Optional, from 0 to 1 occurrences. A null value leaves the ISSQN totals unset, and
        /// assigning a VoTotaisIssqnNfe fills the group.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
        TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.G,
        Nome = "ISSQNtot",
        Id = "W17",
        IdPai = "W01",
        MinimoOcorrencias = 0,
        MaximoOcorrencias = 1)]
        public VoTotaisIssqnNfe TotaisIssqn
        {
            get { return mTotaisIssqn; }

            set { mTotaisIssqn = value; }
        }

        /// <summary>
        /// These two amounts carry no attribute and are plain values kept alongside the tagged
        /// groups.
        /// </summary>
        public double ValorDescontoSubtotal
        {
            get { return mValorDescontoSubtotal; }

            set { mValorDescontoSubtotal = value; }
        }

        public double TotalQuantidade
        {
            get { return mTotalQuantidade; }

            set { mTotalQuantidade = value; }
        }
    }
}
