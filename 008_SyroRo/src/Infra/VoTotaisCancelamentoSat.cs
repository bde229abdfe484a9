using XmlSerializer;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    /// <summary>
    /// Holds only W11. Being nullable, the total can stay empty instead of defaulting to 0.
    /// </summary>
    public class VoTotaisCancelamentoSat
    {
        /// <summary>
        ///     W11.
        ///     Este campo deve ser vazio/nulo se a venda foi cancelada.
        ///     Tag N+11
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Nome = "vCFe", Id = "W11", IdPai = "W01")]
        public double? ValorTotalCFe { get; set; }
    }
}
