namespace SyroRo.ComunicacaoDll
{
    /// <summary>
    /// SAT da CsCare: ntSat_Vinco.pathDLLs não dá DLL própria para a CsCare e usa a DLL padrão 'Sat.dll', a de DllPadrao
    /// </summary>
    public class DllCsCare : DllPadrao
    {
    }
}
