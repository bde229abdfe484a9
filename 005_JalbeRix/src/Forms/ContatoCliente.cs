/*
 * Shows a customer's name, e-mail, phones and a folder path, with buttons to start an e-mail or
 * open the folder. Everything is built in the constructor. A null customer, name, e-mail or phone
 * number is shown as empty text instead of failing. The e-mail button is enabled only when the
 * trimmed e-mail contains "@". It passes a mailto address with an escaped subject to
 * Process.Start.
 */
using NtClass.Forms;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace JalbeRix.Forms
{
    /// <summary>
    /// Formas de contato do cliente para lhe mandar os arquivos da pasta (e-mail e telefones)
    /// </summary>
    public class ContatoCliente : ntFormBase
    {
        private readonly Cliente cliente;
        private readonly string diretorio;

        public ContatoCliente(Cliente cliente, string diretorio)
        {
            this.cliente = cliente;
            this.diretorio = diretorio;
            Text = "Enviar arquivos ao cliente";
            Width = 460;
            Height = 220;
            StartPosition = FormStartPosition.CenterParent;

            FlowLayoutPanel painel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10) };
            string email = cliente == null ? "" : (cliente.Email ?? "").Trim();
            // Phones are joined with " / ", so two numbers A and B show as "A / B". A null
            // Fone_Cliente collection shows nothing.
            string fones = cliente == null || cliente.Fone_Cliente == null ? "" : string.Join(" / ", cliente.Fone_Cliente.Select(f => (f.Fone_Cliente1 ?? "").Trim()));
            painel.Controls.Add(new Label { AutoSize = true, Text = "Cliente: " + (cliente == null ? "não informado" : (cliente.Nome_Razao ?? "").Trim()) });
            painel.Controls.Add(new Label { AutoSize = true, Text = "E-mail: " + email });
            painel.Controls.Add(new Label { AutoSize = true, Text = "Telefone: " + fones });
            painel.Controls.Add(new Label { AutoSize = true, Text = "Arquivos: " + diretorio });
            Button btnEmail = new Button { Text = "Enviar e-mail", AutoSize = true, Enabled = email.Contains("@") };
            Button btnPasta = new Button { Text = "Abrir pasta", AutoSize = true };
            // Uri.EscapeDataString encodes the spaces and accents of the subject, so the mailto
            // address stays a single valid string.
            btnEmail.Click += (s, e) => Process.Start("mailto:" + email + "?subject=" + Uri.EscapeDataString("Documento da sua compra"));
            // The folder path itself goes to Process.Start, which opens it through the shell.
            btnPasta.Click += (s, e) => Process.Start(diretorio);
            painel.Controls.Add(btnEmail);
            painel.Controls.Add(btnPasta);
            Controls.Add(painel);
        }
    }
}
