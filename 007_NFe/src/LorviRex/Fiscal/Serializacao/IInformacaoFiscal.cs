using System.Reflection;

namespace LorviRex.Fiscal.Serializacao
{
    /// <summary>
    /// Atributo de informação fiscal lido pelo serializador. Cada vocabulário de atributos
    /// (NF-e: LorviRex.Fiscal.Serializacao.InformacaoFiscalAttribute; CF-e: XmlSerializer.Atributos.InformacaoFiscalAttribute)
    /// implementa esta interface e traduz os seus valores para o formato comum CampoFiscal.
    /// </summary>
    public interface IInformacaoFiscal
    {
        /// <summary>
        /// Called once per property of each type; the serializer caches the result.
        /// </summary>
        CampoFiscal ObterCampo(PropertyInfo propriedade);
    }
}
