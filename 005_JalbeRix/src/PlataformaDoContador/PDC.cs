/*
 * Sends fiscal XML documents to an accounting platform over HTTP and tracks progress in a shared
 * Estatistica object. Sincronizar_SQL fetches pending sale and purchase XML from the database,
 * posts each one and marks it as sent. Sincronizar_Arquivos posts backup XML files from disk,
 * selected by last write time. Both call Iniciar, then Enviar for each document, then Terminar,
 * and each step raises PropertyChanged for estatistica so a view can refresh. The counters
 * accumulate across calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using JalbeRix.DAL;
using NtClass;

namespace JalbeRix.PlataformaDoContador
{
    /// <summary>
    /// Sincronização dos XML fiscais com a Plataforma do Contador: cada XML vai num POST (application/xml,
    /// autenticação básica com o usuário e a senha da plataforma) para ParametrosSQL.PlataformaDoContador.EndPointUrl.
    /// </summary>
    public class PDC : INotifyPropertyChanged
    {
        /// <summary>Cópias de segurança dos XML gravadas pelo caixa (Xml_NFe\AAAAMM\DD\, Xml_NaoSalvoBD\).</summary>
        public const string DiretorioArquivos = "CopiaSeguranca\\";

        /// <summary>
        /// These are plain properties with no change notification of their own; PDC raises
        /// PropertyChanged named estatistica after changing them.
        /// </summary>
        public class Estatistica
        {
            public int TotalArquivos { get; set; }
            public int TotalProcessados { get; set; }
            public int TotalErros { get; set; }
            public bool Sincronizando { get; set; }
            public string Erros { get; set; } = "";
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public Estatistica estatistica = new Estatistica();
        /// <summary>
        /// Read from the UltimaSinc parameter on first use and not read again. A later UltimaSinc
        /// update by Sincronizar_SQL does not move the cutoff that Sincronizar_Arquivos uses on
        /// this instance.
        /// </summary>
        private DateTime? sincAnterior;

        /// <summary>
        /// Envia os XML de NF-e, NFC-e, CF-e (e cancelamentos) e de compras do período que ainda não foram enviados
        /// (todos, com reenviar) e os marca como enviados; com atualizarUltimaSinc e sem erros grava a data da sincronização.
        /// </summary>
        public void Sincronizar_SQL(DateTime inicio, DateTime fim, bool reenviar, bool atualizarUltimaSinc)
        {
            // Captured before sending; this start time, not the end of the run, is what gets saved
            // to UltimaSinc.
            DateTime agora = DateTime.Now;
            if (sincAnterior == null)
                sincAnterior = ParametrosSQL.PlataformaDoContador.UltimaSinc.Valor;
            // The error count is compared with its value before this run, because TotalErros
            // accumulates across calls.
            int errosAntes = estatistica.TotalErros;
            Iniciar();
            try
            {
                // Passing !reenviar asks only for documents not yet sent. Purchase XML is appended
                // to the same list.
                List<daoVendas.XmlNFe> xmls = daoVendas.Busca_XML(inicio, fim, !reenviar);
                xmls.AddRange(daoCompras.Busca_XML(inicio, fim, !reenviar));
                estatistica.TotalArquivos += xmls.Count;
                Avisar();
                foreach (daoVendas.XmlNFe xml in xmls)
                {
                    // A document is marked only after a successful POST. An exception in
                    // MarcarEnviado reaches the outer catch and skips the remaining documents and
                    // the UltimaSinc update.
                    if (Enviar(xml.modelo + " " + xml.Situacao + " " + xml.id, xml.xml))
                        MarcarEnviado(xml);
                }
                // Example: with 5 errors before the run and 5 after, the time is saved. Any new
                // error leaves UltimaSinc unchanged.
                if (atualizarUltimaSinc && estatistica.TotalErros == errosAntes)
                    ParametrosSQL.PlataformaDoContador.UltimaSinc.Valor = agora;
            }
            catch (Exception ex)
            {
                Erro("SQL", ex);
            }
            // Terminar runs after the catch, so Sincronizando is reset after both success and
            // caught failure.
            Terminar();
        }

        /// <summary>
        /// Envia os XML das cópias de segurança (CopiaSeguranca\): os gravados depois da sincronização anterior
        /// (todos, com reenviar); com somenteMesAtual só os deste mês.
        /// </summary>
        public void Sincronizar_Arquivos(bool reenviar, bool somenteMesAtual)
        {
            if (sincAnterior == null)
                sincAnterior = ParametrosSQL.PlataformaDoContador.UltimaSinc.Valor;
            Iniciar();
            try
            {
                // With somenteMesAtual, write times are compared with midnight on the first day of
                // the current month.
                DateTime mesAtual = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                List<string> arquivos = new List<string>();
                // Files with an .XML extension in any letter case are taken from all subfolders.
                // Without the folder, the list stays empty.
                if (Directory.Exists(DiretorioArquivos))
                    arquivos = Directory.GetFiles(DiretorioArquivos, "*", SearchOption.AllDirectories)
                        .Where(a => Path.GetExtension(a).ToUpper() == ".XML")
                        .Where(a => reenviar || File.GetLastWriteTime(a) > sincAnterior.Value)
                        .Where(a => !somenteMesAtual || File.GetLastWriteTime(a) >= mesAtual)
                        .ToList();
                estatistica.TotalArquivos += arquivos.Count;
                Avisar();
                foreach (string arquivo in arquivos)
                    Enviar(arquivo, File.ReadAllText(arquivo, Encoding.UTF8));
            }
            catch (Exception ex)
            {
                Erro("Arquivos", ex);
            }
            Terminar();
        }

        private bool Enviar(string nome, string xml)
        {
            bool ok = false;
            try
            {
                // A new HttpClient is created per document, and .Result blocks the calling thread
                // until the response arrives.
                using (HttpClient client = new HttpClient())
                {
                    string usuarioSenha = ParametrosSQL.PlataformaDoContador.Usuario + ":" + ParametrosSQL.PlataformaDoContador.Senha;
                    // Basic authentication sends user:password encoded as UTF-8 and then Base64.
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(usuarioSenha)));
                    StringContent content = new StringContent(xml, Encoding.UTF8, "application/xml");
                    using (HttpResponseMessage response = client.PostAsync(ParametrosSQL.PlataformaDoContador.EndPointUrl.Valor, content).Result)
                    {
                        // A non-success status is recorded as an error, with the numeric status
                        // and the response body as its message.
                        if (response.IsSuccessStatusCode)
                            ok = true;
                        else
                            Erro(nome, new Exception((int)response.StatusCode + " " + response.Content.ReadAsStringAsync().Result));
                    }
                }
            }
            catch (Exception ex)
            {
                // GetBaseException unwraps the AggregateException thrown through .Result, so the
                // innermost cause is recorded.
                Erro(nome, ex.GetBaseException());
            }
            // Every attempt counts as processed, whether it succeeded or not.
            estatistica.TotalProcessados++;
            Avisar();
            return ok;
        }

        private void MarcarEnviado(daoVendas.XmlNFe xml)
        {
            using (Entities le = new Entities(JetLojaSQL.StringConnection()))
            {
                // The branch order matters. Recebido marks a purchase. Model 59 is stored in
                // SAT_Pedido, with separate flags for the sale and its cancellation. Other
                // cancellations are found by the cancelled note id, and everything else is a sale.
                // Single throws if the id matches no row or more than one.
                if (xml.Situacao == daoVendas.XmlNFe.situacao.Recebido)
                    le.Compras.Single(c => c.id_compra == xml.id).PDC_Sync = true;
                else if (xml.modelo == "59" && xml.Situacao == daoVendas.XmlNFe.situacao.Cancelado)
                    le.SAT_Pedido.Single(s => s.id_SAT == xml.id).PDC_SyncCanc = true;
                else if (xml.modelo == "59")
                    le.SAT_Pedido.Single(s => s.id_SAT == xml.id).PDC_Sync = true;
                else if (xml.Situacao == daoVendas.XmlNFe.situacao.Cancelado)
                    le.VendasCancelamento.First(c => c.IdNotaCancelada == xml.id).PDC_Sync = true;
                else
                    le.Vendas.Single(v => v.id_Venda == xml.id).PDC_Sync = true;
                le.SaveChanges();
            }
        }

        private void Erro(string nome, Exception ex)
        {
            estatistica.TotalErros++;
            // Erros keeps one short line per failure for display, while the log receives the full
            // exception text.
            estatistica.Erros += nome + ": " + ex.Message + "\n";
            Login.Log(nome + ": " + ex, "PDC");
        }

        private void Iniciar()
        {
            estatistica.Sincronizando = true;
            Avisar();
        }

        private void Terminar()
        {
            estatistica.Sincronizando = false;
            Avisar();
        }

        private void Avisar()
        {
            // The event always carries the name estatistica, whatever changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(estatistica)));
        }
    }
}
