namespace JetLojaVenda.Class.TEF
{
    /// <summary>
    /// TEF Dial: gerenciador padrão que troca os arquivos IntPos.001 nas pastas REQ e RESP, o mesmo protocolo do
    /// cliente SiTef, com uma transação de cartão por venda
    /// </summary>
    public class TefDial : ClientSiTef
    {
        public TefDial() : base(null)
        {
            // Folder holding the REQ and RESP exchange. TefDisc replaces it after this constructor
            // runs.
            DiretorioGerenciador = @"C:\TEF_DIAL\";
            Id_Gerenciador = 2;
            PermiteMultiCartoes = false;
        }
    }
}
