using System;
using System.Windows.Forms;

namespace ImportarExcel
{
    static class Program
    {
        /// <summary>Sem argumento abre a importação de mercadorias (ImportarExcel); com o argumento 2, a de cadastros (ImportarExcel2).</summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Only the first argument is read; " 2 " also opens ImportarExcel2, and any other
            // value opens ImportarExcel.
            if (args.Length > 0 && args[0].Trim() == "2")
                Application.Run(new ImportarExcel2());
            else
                Application.Run(new ImportarExcel());
        }
    }
}
