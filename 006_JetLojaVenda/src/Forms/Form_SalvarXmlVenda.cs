/*
 * Imports sale XML files from a folder without user input and moves the imported ones into a
 * subfolder. SalvarXmlNaoSalvo fills listaXmls from the folder, closes at once when it is empty,
 * otherwise shows itself, binds the list and runs the inherited import handler directly.
 */
using System;
using System.Windows.Forms;
using ImpressaoNaoFiscal;
using JalbeRix.DAL;
using JetLojaVenda.Class;
using NtClass;
using NtClass.Forms;

namespace JetLojaVenda.Forms
{
    public partial class SalvarXmlVenda:JalbeRix.Forms.ImportarXmlVenda
    {
        public SalvarXmlVenda()
        {
            InitializeComponent();
        }

        public void SalvarXmlNaoSalvo(string diretorio, boVenda oVenda)
        {
            ImportarXmlSat = oVenda.ImportarXmlSat;
            if (listaXmls == null) listaXmls = new System.Collections.Generic.List<ItemXMLBD>();
            AdicionarArquivos(diretorio);
            if (listaXmls.Count == 0)
            {
                Close();
                return;
            }
            Show();
            ntGrid1.DataSource = listaXmls;
            // Called as if the button were clicked; the list is read back from the grid to get
            // each item's BdSaved flag.
            btnImportar_Click_1(new object(), new EventArgs());
            listaXmls = (System.Collections.Generic.List<ItemXMLBD>)ntGrid1.DataSource;
            foreach (ItemXMLBD itemXmlbd in listaXmls)
            {
                if (itemXmlbd.BdSaved)
                {
                    try
                    {
                        var diretorioSalvos =
                            itemXmlbd.FInfo.Directory.CreateSubdirectory("xmlImportado");
                        // Files saved to the database go into "xmlImportado" with a " yyyy-MM-dd
                        // HHmmss" suffix; a failed move leaves the file in place and is ignored.
                        itemXmlbd.FInfo.MoveTo(System.IO.Path.Combine(diretorioSalvos.ToString(),
                            itemXmlbd.FileName + DateTime.Now.ToString(" yyyy-MM-dd HHmmss")));
                    }
                    catch (Exception )
                    {
                    }
                }
            }
            Close();
        }

        /// <summary>
        /// Runs the base load, then sets Login.Turno to 0 and takes ImportarXmlSat from a new
        /// boVenda.
        /// </summary>
        protected void SalvarXmlVenda_Load(object sender, EventArgs e)
        {
            base.SalvarXmlVenda_Load(sender, e);
            var oVenda = new boVenda();
            boVenda.Login.Turno = 0;

            ImportarXmlSat = oVenda.ImportarXmlSat;
        }
    }
}
