/*
 * Lets the user check merchandise groups and returns the choice in ListaGrupo. On load it reads
 * the active groups from the database, ordered by description, and pre-checks each one whose
 * three-digit code already appears in ListaGrupo. A caller can therefore set ListaGrupo before
 * showing the form to restore an earlier choice.
 */
using NtClass.Forms;
using System;
using System.Linq;
using System.Windows.Forms;

namespace JalbeRix.Forms
{
    /// <summary>
    /// Escolha de grupos de mercadorias; ListaGrupo são os códigos escolhidos com 3 dígitos, separados por vírgula
    /// </summary>
    public class BuscaGrupos : ntFormBase
    {
        public string ListaGrupo = "";

        private readonly CheckedListBox lstGrupos = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly Button btnOk = new Button { Text = "OK", Dock = DockStyle.Bottom };

        public BuscaGrupos()
        {
            Text = "Grupos";
            Width = 360;
            Height = 420;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(lstGrupos);
            Controls.Add(btnOk);
            AcceptButton = btnOk;
            Load += BuscaGrupos_Load;
            btnOk.Click += (s, e) =>
            {
                // Example: groups 5 and 12 checked give "005,012", and no group checked gives an
                // empty string. Closing the window any other way leaves ListaGrupo as it was.
                ListaGrupo = string.Join(",", lstGrupos.CheckedItems.Cast<Grupo>().Select(g => g.id_grupo.ToString().PadLeft(3, '0')));
                Close();
            };
        }

        private void BuscaGrupos_Load(object sender, EventArgs e)
        {
            lstGrupos.DisplayMember = "desc_grupo";
            using (Entities context = new Entities(JetLojaSQL.StringConnection()))
            {
                foreach (Grupo grupo in context.Grupo.Where(g => !g.inativa).OrderBy(g => g.desc_grupo).ToList())
                    lstGrupos.Items.Add(grupo, (ListaGrupo ?? "").Contains(grupo.id_grupo.ToString().PadLeft(3, '0')));
            }
        }
    }
}
