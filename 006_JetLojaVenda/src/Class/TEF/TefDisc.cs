namespace JetLojaVenda.Class.TEF
{
    /// <summary>
    /// TEF Disc: gerenciador padrão na pasta C:\TEF_DISC\ (mesmos arquivos IntPos.001 do TEF Dial)
    /// </summary>
    public class TefDisc : TefDial
    {
        public TefDisc()
        {
            // Runs after the TefDial constructor, so PermiteMultiCartoes stays false.
            DiretorioGerenciador = @"C:\TEF_DISC\";
            Id_Gerenciador = 1;
        }
    }
}
