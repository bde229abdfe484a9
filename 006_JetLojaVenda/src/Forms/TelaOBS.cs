/*
 * Collects free text typed into a multiline box. Both the exit button and the Escape key copy that
 * text into textoobs and then close, so the caller reads the result from that field afterwards.
 */
using System;
using NtClass.Forms;
using System.Windows.Forms;

using JetLojaVenda;

namespace JetLojaVenda.Forms
{
    public partial class TelaOBS : ntFormBase
    {
        /// <summary>
        /// Keeps its previous value (empty at first) if the window is closed some other way than
        /// the button or Escape.
        /// </summary>
        public string textoobs = "";


        public TelaOBS()
        {
            InitializeComponent();

        }

        private void cmdFecharTela_Click(object sender, EventArgs e)
        {
            textoobs = TxtOBS.Text;
            this.Close();
        }

        private void TelaOBS_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                textoobs = TxtOBS.Text;
                this.Close();
            }
        }

    }

}
