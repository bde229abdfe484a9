/*
 * TefDial variant using directory C:\HIPERTEF\ and gerenciador code 4.
 */
namespace JetLojaVenda.Class.TEF
{
    public class HiperCard : TefDial
    {
        public HiperCard()
        {
            DiretorioGerenciador = @"C:\HIPERTEF\";
            Id_Gerenciador = 4;
        }

    }
}
