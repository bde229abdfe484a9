namespace XmlSerializer
{
    /// <summary>
    /// Serializador do CF-e SAT chamado pelo 008 (BllVendaSat): o mesmo serializador fiscal do 007
    /// (LorviRex.Fiscal.Serializacao), que lê os atributos XmlSerializer.Atributos.InformacaoFiscal das classes Vo*Sat.
    /// </summary>
    public class SerializarDocumentoFiscal<T> : LorviRex.Fiscal.Serializacao.SerializarDocumentoFiscal<T>
    {
    }
}
