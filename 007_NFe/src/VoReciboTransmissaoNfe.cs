namespace Nfe
{
    /// <summary>
    /// Recibo da transmissão de um lote de NF-e (guardado por BllComunicacao.ReciboTransmissaoNfe)
    /// </summary>
    public class VoReciboTransmissaoNfe
    {
    }
}
