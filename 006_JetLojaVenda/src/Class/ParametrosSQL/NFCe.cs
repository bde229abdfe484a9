using JalbeRix.ParametrosSQL;

namespace JetLojaVenda.Class.ParametrosSQL
{
    /// <summary>
    /// Settings read through the ParametroSQL wrappers under the keys below; ExistemPendencias is
    /// the only plain in-memory flag and starts false on each run.
    /// </summary>
    public class NFCe
    {
        public static ParametroSQL_string NomeCertificado;
        public static ParametroSQL_string CscTOKEN;
        public static ParametroSQL_string IdToken;
        public static ParametroSQL_bool Expect100Continue;
        public static ParametroSQL_string Vinco_URLBaseWebService;

        /// <summary>
        /// Runs once, before the first use of any static member, so the contingency properties are
        /// not null until a caller assigns them.
        /// </summary>
        static NFCe()
        {
            NomeCertificado = new ParametroSQL_string("NFCe.NomeCertificado", true, "");
            CscTOKEN = new ParametroSQL_string("NFCe.CscTOKEN", false, "");
            IdToken = new ParametroSQL_string("NFCe.IdToken", false, "");
            // The key carries a Vinco_ prefix that the member name lacks; renaming the member
            // leaves the key as written here.
            Expect100Continue = new ParametroSQL_bool("NFCe.Vinco_Expect100Continue", false, false);
            Vinco_URLBaseWebService = new ParametroSQL_string("NFCe.Vinco_URLBaseWebService", false, "");
            PermitirContingencia = new ParametroSQL_bool("NFCe.PermitirContingencia", false, false);
            // Date and time are kept as two separate strings; nothing here checks their format.
            ContingenciaData = new ParametroSQL_string("NFCe.ContingenciaData", false, "");
            ContingenciaHora = new ParametroSQL_string("NFCe.ContingenciaHora", false, "");
            ContingenciaJustificativa = new ParametroSQL_string("NFCe.ContingenciaJustificativa", false, "");
            ContingenciaPcResp = new ParametroSQL_string("NFCe.ContingenciaPcResp", false, "");
            ContingenciaLastTry = new ParametroSQL_string("NFCe.ContingenciaLastTry", false, "");
        }

        /// <summary>
        /// TRUE quando nao foi possivel geral XMLs online
        /// </summary>
        public static bool ExistemPendencias { get; set; }

        /// <summary>
        /// Usado quando há flag de contingencia no processamento da Nota.
        /// </summary>
        public static ParametroSQL_bool PermitirContingencia { get; set; }

        /// <summary>
        /// Informado pelo usuario
        /// </summary>
        public static ParametroSQL_string ContingenciaData { get; set; }

        /// <summary>
        /// Informado pelo usuario
        /// </summary>
        public static ParametroSQL_string ContingenciaHora { get; set; }

        /// <summary>
        /// Informado pelo usuario
        /// </summary>
        public static ParametroSQL_string ContingenciaJustificativa { get; set; }

        /// <summary>
        /// Usado para identificar qual o local esta mandando as Notas
        /// </summary>
        public static ParametroSQL_string ContingenciaPcResp { get; set; }

        /// <summary>
        /// Usado para identificar a última tentativa de geração de Notas NORMALMENTE.
        /// Só tenta gerar após X minutos, de acordo com os dados inseridos em "NFCe_PDV".
        /// </summary>
        public static ParametroSQL_string ContingenciaLastTry { get; set; }
    }
}
