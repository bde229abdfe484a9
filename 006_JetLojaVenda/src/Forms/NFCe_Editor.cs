/*
 * A form for editing a stored Vendas record. It shows the record in a PropertyGrid, where any
 * property can be changed in memory. Salvar reloads the row by id_Venda in a new Entities context
 * and copies back only the status, key, protocol, both XMLs and the note date. It then stamps
 * dtModify, saves, logs the change and closes with OK; other properties edited in the grid are not
 * written to the database.
 */
using JalbeRix;
using NtClass.Controls;
using NtClass.Forms;
using System;
using System.Windows.Forms;

namespace JetLojaVenda.Forms
{
    /// <summary>
    /// Edição direta de uma NFC-e pendente (situação, chave, protocolo, XML), para o suporte
    /// </summary>
    public class NFCe_Editor : ntFormBase
    {
        private readonly Vendas venda;
        private readonly PropertyGrid propriedades = new PropertyGrid { Dock = DockStyle.Fill };
        private readonly ntButton btnSalvar = new ntButton { Text = "Salvar", Dock = DockStyle.Bottom };

        public NFCe_Editor(Vendas venda)
        {
            this.venda = venda;
            Text = "NFC-e " + venda.Serie + " / " + venda.Numero;
            Width = 520;
            Height = 560;
            StartPosition = FormStartPosition.CenterParent;
            // The grid edits the passed object itself, so the caller's instance keeps the changes
            // even if Salvar is never pressed.
            propriedades.SelectedObject = venda;
            Controls.Add(propriedades);
            Controls.Add(btnSalvar);
            btnSalvar.Click += btnSalvar_Click;
        }

        private void btnSalvar_Click(object sender, EventArgs e)
        {
            using (Entities context = new Entities(JetLojaSQL.StringConnection()))
            {
                // If the row no longer exists, the handler returns without saving, logging or
                // closing the form.
                Vendas gravada = context.Vendas.Find(venda.id_Venda);
                if (gravada == null)
                    return;
                gravada.cod_sit = venda.cod_sit;
                gravada.CHV_NFE = venda.CHV_NFE;
                gravada.ProtocoloAutorizacao = venda.ProtocoloAutorizacao;
                gravada.Xml_Autorizacao = venda.Xml_Autorizacao;
                gravada.NFe_XML = venda.NFe_XML;
                gravada.dt_nota = venda.dt_nota;
                gravada.dtModify = DateTime.Now;
                context.SaveChanges();
            }
            // The log entry is written only after SaveChanges, so it records only a save that
            // succeeded.
            NtClass.Login.Log("NFC-e " + venda.Serie + "/" + venda.Numero + " alterada no editor", "NFCe_Editor");
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
