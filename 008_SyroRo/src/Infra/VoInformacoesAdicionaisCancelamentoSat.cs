/*
 * Holds up to ten obsFisco entries under Z01. The entries are typed as VoObsFisco, whose fields
 * name Z03, the Id given here, as their IdPai.
 */
using System.Collections.Generic;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoInformacoesAdicionaisCancelamentoSat
    {
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Elemento, Nome = "obsFisco", Origem = OrigemElemento.Documento, Id = "Z03", IdPai = "Z01", MinimoOcorrencias = 0, MaximoOcorrencias = 10)]
        public List<VoObsFisco> ObsFisco { get; set; }
    }
}
