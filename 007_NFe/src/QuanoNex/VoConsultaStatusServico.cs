namespace QuanoNex
{
    /// <summary>
    /// Consulta do status do serviço (consStatServ FP01), grupo de VoTeste
    /// </summary>
    public class VoConsultaStatusServico
    {
    }
}
