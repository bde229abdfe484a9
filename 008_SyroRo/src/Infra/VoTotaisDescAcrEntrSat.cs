using XmlSerializer;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    /// <summary>
    /// Both fields sit under W19. As plain doubles, an unset value reads 0 rather than absent,
    /// which ValorMinimo 0.00 accepts. Formato then writes it as 0.00.
    /// </summary>
    public class VoTotaisDescAcrEntrSat
    {
        /// <summary>
        ///     W20.
        ///     Tag: N+15v2, Tamanho ~denos (tamanho min 4) - Valor do desconto incondicional sobre o subtotal.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Formato = "{0:0.00}", Nome = "vDescSubtot", Id = "W20", IdPai = "W19", Origem = OrigemElemento.Aplicacao, MinimoOcorrencias = 0, MaximoOcorrencias = 1, ValorMinimo = 0.00)]
        public double ValorDescontoSubtotal { get; set; }

        /// <summary>
        ///     W21.
        ///     Tag: N+15v2, Tamanho ~denos (tamanho min 4) - Valor do acréscimo incondicional sobre o subtotal.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Formato = "{0:0.00}", Nome = "vAcresSubtot", Id = "W21", IdPai = "W19", Origem = OrigemElemento.Aplicacao, MinimoOcorrencias = 0, MaximoOcorrencias = 1, ValorMinimo = 0.00)]
        public double ValorAcrescimoSubtotal { get; set; }
    }
}
