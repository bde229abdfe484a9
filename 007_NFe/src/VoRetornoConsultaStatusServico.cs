namespace Nfe
{
    /// <summary>
    /// Retorno da consulta do status do serviço na SEFAZ (retConsStatServ)
    /// </summary>
    public class VoRetornoConsultaStatusServico
    {
        /// <summary>
        /// TipoAmbiente is held as text here, while the event receipt uses the TipoAmbiente enum.
        /// </summary>
        public string TipoAmbiente { get; set; }

        public string VersaoLayout { get; set; }

        public int Status { get; set; }

        public string Motivo { get; set; }

        public string CodigoUfEmitente { get; set; }
    }
}
