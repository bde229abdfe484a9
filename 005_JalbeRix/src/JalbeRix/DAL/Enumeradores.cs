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
        NFCe = 65
    }

}
