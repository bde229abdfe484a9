/*
 * Asks the operator to pick a digital certificate from the current user's personal store. Only
 * certificates with a private key are listed, by Subject, in a small modal window. The chosen
 * Subject or an error message is returned through the ref argument, with the bool telling which.
 */
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace ntClass.Criptografia
{
    public static class CertificadoX509
    {
        /// <summary>
        /// Lista os certificados com chave privada do repositório pessoal do usuário para o operador escolher.
        /// true: nomeOuErro recebe o nome (Subject) escolhido; false: recebe a mensagem de erro.
        /// </summary>
        public static bool SelecionarCertificadoWindows(ref string nomeOuErro)
        {
            X509Store repositorio = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            try
            {
                repositorio.Open(OpenFlags.ReadOnly);
                // Certificates without a private key are dropped, so an empty result can occur
                // even when the store is not empty.
                X509Certificate2[] certificados = repositorio.Certificates.Cast<X509Certificate2>().Where(c => c.HasPrivateKey).ToArray();
                if (certificados.Length == 0)
                {
                    nomeOuErro = "Nenhum certificado digital encontrado";
                    return false;
                }
                using (Form janela = new Form { Text = "Certificados digitais", Width = 600, Height = 300, StartPosition = FormStartPosition.CenterScreen })
                {
                    ListBox lista = new ListBox { Dock = DockStyle.Fill };
                    lista.Items.AddRange(certificados.Select(c => (object)c.Subject).ToArray());
                    // The first entry is preselected, so pressing OK or Enter at once returns it.
                    lista.SelectedIndex = 0;
                    Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                    janela.Controls.Add(lista);
                    janela.Controls.Add(ok);
                    janela.AcceptButton = ok;
                    // Closing the window with its close button gives Cancel, which is reported as
                    // no selection.
                    if (janela.ShowDialog() != DialogResult.OK || lista.SelectedItem == null)
                    {
                        nomeOuErro = "Nenhum certificado selecionado";
                        return false;
                    }
                    // Only the Subject text is returned. Two certificates with the same Subject
                    // appear as identical lines.
                    nomeOuErro = (string)lista.SelectedItem;
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                nomeOuErro = ex.Message;
                return false;
            }
            finally
            {
                // Runs on every path, including the early returns and the exception case.
                repositorio.Close();
            }
        }
    }
}
