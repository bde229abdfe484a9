/*
 * Holds the additional information block under Z01: an optional infCpl text of 1 to 5000
 * characters and up to ten obsFisco entries. The entries are typed as VoObsFiscoCancelamentoSat,
 * whose fields name Z03 as IdPai. Neither property is initialized, so both start null.
 */
using System.Collections.Generic;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoInformacoesAdicionaisSat
    {
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Atributo, TipoPropriedade = TipoPropriedadeXml.String, ComprimentoMinimo = 1, ComprimentoMaximo = 5000, Nome = "infCpl", Id = "Z02", IdPai = "Z01", Origem = OrigemElemento.Sat, MinimoOcorrencias = 0, MaximoOcorrencias = 1)]
        public string InformacoesComplementaresContribuinte { get; set; }
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Elemento, Nome = "obsFisco", Origem = OrigemElemento.Documento, Id = "Z03", IdPai = "Z01", MinimoOcorrencias = 0, MaximoOcorrencias = 10)]
        public List<VoObsFiscoCancelamentoSat> ObsFisco { get; set; }
    }
}
