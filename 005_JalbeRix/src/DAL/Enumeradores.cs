/*
 * Integer codes for document status and document model, compared with numbers and strings read
 * from the database. Zero and negative status values stand for states kept inside the application,
 * such as typing, offline contingency or send errors.
 */
namespace JalbeRix.DAL
{
    public enum COD_SIT
    {
        DocumentoCancelado = 101,
        NumeracaoInutilizada = 102,
        UsoDenegado = 110,
        EventoRegistradoDocumentoCancelado = 135,
        CancelamentoForaDoPrazo = 151,

        // Alguns inventados:

        AutorizadoUsodaNFe = 100,
        RejeicaoDuplicidade = 539,
        EmDigitacao = 0,
        EmitidaEmContingenciOffLine = -100,
        ErroAoEnviar = -101,
        ControleInterno = -1
    }

    public enum CodigoModeloDocumento
    {
        NFe = 55,
        SAT = 59,
        NFCe = 65,

        // Grafias usadas pelo 006
        NFE_NFE = NFe, NotaConsumidor = NFe, // TelaPagamento: "remove NFe da lista de seleção se for cartão"
        /// <summary>
        /// Aliases share the value of their model, so parsing any of these spellings gives the same
        /// code, while ToString on such a value may return any of its names.
        /// </summary>
        SAT_SAT = SAT, SAT_CFE = SAT, SAT_CF_e = SAT, CF_e_SAT = SAT, CFe = SAT, Item59 = SAT, NFCe_SAT = SAT,
        SAT_NFCE = NFCe, NFC_e = NFCe, Modelo65_NFCe = NFCe, Item65 = NFCe
    }

}
