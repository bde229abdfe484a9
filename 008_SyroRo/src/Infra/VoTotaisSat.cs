using XmlSerializer;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoTotaisSat
    {
        #region Constructor

        public VoTotaisSat()
        {
            // Only the ICMS totals are created here. The DescAcrEntr group stays null until
            // assigned, in line with its MinimoOcorrencias 0.
            TotaisIcms = new VoTotaisIcmsSat();
        }

        #endregion

        #region Public attributes

        /// <summary>
        ///     Nó do total para o estado
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Grupo, Nome = "ICMSTot", Id = "W02", IdPai = "W01", MinimoOcorrencias = 0, Origem = OrigemElemento.Dll)]
        public VoTotaisIcmsSat TotaisIcms { get; set; }

        /// <summary>
        ///     W11.
        ///     Atualmente esse campo provoca um erro se este campo enviado com valor 0, deve mandar sem valor
        ///     Tag:N+10v2, Tamanho ~5 a 15 - Valor total do CF-e.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Formato = "{0:0.00}", Nome = "vCFe", Id = "W11", IdPai = "W01", Origem = OrigemElemento.Dll, MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public double ValorTotal { get; set; }

        /// <summary>
        ///     Nó de descontos e acréscimos sobre o subtotal
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Grupo, Nome = "DescAcrEntr", Id = "W19", IdPai = "W01", MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public VoAcrescimoDescontoSubtotal ValorDescontoAcrescimoSubtotal { get; set; }

        /// <summary>
        /// This W22 is nullable and sets no Origem or ValorMaximo. The W22 in VoTotaisIcmsSat is a
        /// plain double limited to 9999.99, so here null stays distinct from 0.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, 
               Nome = "vCFeLei12741", Id = "W22", IdPai = "W01",
                  MinimoOcorrencias = 0, MaximoOcorrencias = 1, TipoPropriedade = TipoPropriedadeXml.Numero, Formato = "{0:0.00}")]
        public double? ValorAproximadoTributos { get; set; }

        #endregion
    }
}
