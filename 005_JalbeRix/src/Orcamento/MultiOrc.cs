/*
 * Combines several quote sources into one, each a BaseOrcamento picked in the constructor from
 * configuration. It loads their lists in parallel, merges the results and passes every merged code
 * to the turnstile object (Catraca) to block. Single-quote load, lock and unlock are routed to one
 * source by quote type. Finished and cancelled sales go out to every source in parallel, and sold
 * codes are released from the turnstile.
 */
using JalbeRix.ParametrosSQL;
using ntClass.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;


namespace JalbeRix.Orcamento
{
    public class MultiORC : BaseOrcamento
    {
        /// <summary>
        /// No value is assigned in this class, so it keeps the enum's default unless set from
        /// outside.
        /// </summary>
        public override ParametrosSQL.Orcamento.TipoOrcamento TipoOrcamento { get; set; }

        /// <summary>
        /// Registration order matters: merged lists follow it, and the fallback in
        /// CarregarOrcamento takes the first source that loads the code.
        /// </summary>
        List<BaseOrcamento> GerenciadoresORC = new List<BaseOrcamento>();
        /// <summary>
        /// Typed references kept for routing in BloquearOrcamento and DesbloquearOrcamento; each
        /// stays null when its source is not configured.
        /// </summary>
        ArquivoORC GerenciadorArquivoORC = null;
        AnotaAi_API GerenciadorAnotaAI = null;
        KhanSQL GerenciadorKhanSql = null;
        NossaLojaORC GerenciadorNL = null;
        /// <summary>
        /// The constructor always replaces this with one of two implementations.
        /// </summary>
        public Catraca.iCatraca Catraca = null;

        /// <summary>
        /// The order of the checks below sets the list order: file, AnotaAI, Khan, NossaLoja.
        /// </summary>
        public MultiORC()
        {
            EditarOrcamento = true;

            // The two values are joined before the blank test, so one non-blank directory is
            // enough, e.g. import "" and export "C:\orc" gives a non-blank string.
            if (!string.IsNullOrWhiteSpace(ParametrosSQL.Orcamento.DiretorioImportacao.Valor.Trim() + ParametrosSQL.Orcamento.DiretorioExportacao.Valor.Trim()))
            {
                GerenciadorArquivoORC = new ArquivoORC();
                GerenciadoresORC.Add(GerenciadorArquivoORC);
                // At construction only the file and Khan sources can turn editing off;
                // _carregarListaOrcamentos later checks every source.
                if (GerenciadorArquivoORC.EditarOrcamento == false) EditarOrcamento = false;
            }

            if (!string.IsNullOrWhiteSpace(JalbeRix.ParametrosSQL.AnotaAI.Token.Valor.Trim()))
            {
                GerenciadorAnotaAI = new AnotaAi_API();
                GerenciadoresORC.Add(GerenciadorAnotaAI);
            }
            if (!string.IsNullOrWhiteSpace(JalbeRix.ParametrosSQL.Khan.Khan_CodEmpresa.Valor))
            {
                // Exact text comparison: any other mode, including empty, selects KhanSQL_Exporta.
                if (JalbeRix.ParametrosSQL.Khan.Khan_Modo.Valor == "Importa Orçamento")
                    GerenciadorKhanSql = new KhanSQL() { Codempresa = JalbeRix.ParametrosSQL.Khan.Khan_CodEmpresa.Valor };
                else
                    GerenciadorKhanSql = new KhanSQL_Exporta() { Codempresa = JalbeRix.ParametrosSQL.Khan.Khan_CodEmpresa.Valor };

                GerenciadoresORC.Add(GerenciadorKhanSql);
                if (GerenciadorKhanSql.EditarOrcamento == false) EditarOrcamento = false;
            }

            // Relative path, resolved against the process's current working directory.
            if (System.IO.File.Exists("JetLojaVenda_NL.exe"))
            {
                GerenciadorNL = new NossaLojaORC();
                GerenciadoresORC.Add(GerenciadorNL);
            }

            if (!string.IsNullOrWhiteSpace(ParametrosSQL.Catraca.AcessoSolucoes.Diretorio.Valor))
                this.Catraca = new Catraca.AcessoSolucoes();
            else
                this.Catraca = new Catraca.SemCatraca();
        }

        public override void CarregarListaOrcamentos()
        {
            // Runs the load behind a wait window; the bool it returns is not used here.
            WaitWindow.WaitProcess<bool>(() => _carregarListaOrcamentos(),"Aguarde... Carregando lista de orçamentos");
        }

        private bool _carregarListaOrcamentos()
        {
            // Cleared before the count check, so with no sources the list ends empty and false is
            // returned.
            ListaOrcamentos.Clear();

            // Reset, then turned off below if any source disallows editing after its load.
            EditarOrcamento = true;
            if (GerenciadoresORC.Count == 0) return false;

            List<Task> lt = new List<Task>();
            foreach (var gerenciador in GerenciadoresORC)
            {
                // Each source loads on its own task. If one throws, WaitAll raises an
                // AggregateException, which leaves this method uncaught.
                lt.Add(Task.Factory.StartNew(() => gerenciador.CarregarListaOrcamentos()));
            }
            Task.WaitAll(lt.ToArray());

            foreach (var gerenciador in GerenciadoresORC)
            {
                if (gerenciador.EditarOrcamento == false) EditarOrcamento = false;
                // Copies each source's list before adding its entries.
                foreach (var orc in gerenciador.ListaOrcamentos.ToList())
                {
                    ListaOrcamentos.Add(orc);
                }
            }
            List<string> ListaCodigos = ListaOrcamentos.Select(c => c.Codigo).ToList();

            // Every merged code is blocked in the turnstile after all sources have loaded.
            Catraca.Bloquear(ListaCodigos);

            return true;
        }

        public override void CarregarListaOrcamentos(DateTime dataOrcamento)
        {
            ListaOrcamentos.Clear();
            // With no sources this returns before the turnstile is called; EditarOrcamento is not
            // recomputed in this overload.
            if (GerenciadoresORC.Count == 0) return;

            try
            {
                List<Task> lt = new List<Task>();
                foreach (var gerenciador in GerenciadoresORC)
                {
                    lt.Add(Task.Factory.StartNew(() => gerenciador.CarregarListaOrcamentos(dataOrcamento)));
                }
                Task.WaitAll(lt.ToArray());
            }
            catch (Exception ex)
            {
                NtClass.Login.Log(ex.ToString(), "MultiORC.CarregarListaOrcamentos");
                Message_Box.Error("Falha ao carregar lista de orçamento. Verifique o log para mais detalhes", "Orçamento", false);
            }

            foreach (var gerenciador in GerenciadoresORC)
            {
                foreach (var orc in gerenciador.ListaOrcamentos)
                    ListaOrcamentos.Add(orc);
            }
            List<string> ListaCodigos = ListaOrcamentos.Select(c => c.Codigo).ToList();

            Catraca.Bloquear(ListaCodigos);
        }

        public override bool CarregarOrcamento(string Codigo)
        {
            // First pass: find the code in the merged list, then give it to the first source whose
            // TipoOrcamento matches the entry's type.
            OrcamentoAtivo = ListaOrcamentos.Where(o => o.Codigo == Codigo).FirstOrDefault();

            BaseOrcamento orc = null;
            if (OrcamentoAtivo!=null)
            {
                orc = GerenciadoresORC.Where(g => g.TipoOrcamento == OrcamentoAtivo.tipoOrcamento).FirstOrDefault();
                // No matching source, or its load failed, sends the code to the fallback loop.
                if (orc == null || !orc.CarregarOrcamento(Codigo))
                    OrcamentoAtivo = null;
                else
                    OrcamentoAtivo = orc.OrcamentoAtivo;
            }

            if (OrcamentoAtivo == null)
            { 
                orc = null;
                // Fallback tries each source in list order, for codes not in the list or whose own
                // source failed.
                foreach (var gerenciador in GerenciadoresORC)
                {
                    if (gerenciador.CarregarOrcamento(Codigo))
                    {
                        orc = gerenciador;
                        OrcamentoAtivo = orc.OrcamentoAtivo;
                        break;
                    }
                }
                if (orc == null)
                {
                    // Nothing could load the code: the active quote becomes an empty ArquivoORC
                    // one, the code is released and false is returned.
                    OrcamentoAtivo = new orcamento(ParametrosSQL.Orcamento.TipoOrcamento.ArquivoORC);
                    Catraca.Liberar(new List<string> { Codigo });
                    return false;
                }
            }

            // A loaded quote with no items and a zero total is released at once but still counts
            // as loaded.
            if (orc.OrcamentoAtivo.ListaItens.Count == 0 && orc.OrcamentoAtivo.Total == 0)
            {
                Catraca.Liberar(new List<string> { orc.OrcamentoAtivo.Codigo });
            }
            return true;
        }

        public override bool BloquearOrcamento(orcamento orcamento, bool force)
        {
            // A null quote or a blank code is treated as nothing to lock and reports success.
            if (orcamento == null || string.IsNullOrWhiteSpace(orcamento.Codigo)) return true;
            BaseOrcamento gerenciador = null;
            // Types other than these three, such as AnotaAI, report success without locking.
            if (orcamento.tipoOrcamento == ParametrosSQL.Orcamento.TipoOrcamento.ArquivoORC)
                gerenciador = GerenciadorArquivoORC;
            else if (orcamento.tipoOrcamento == ParametrosSQL.Orcamento.TipoOrcamento.KhanSQL)
                gerenciador = GerenciadorKhanSql;
            else if (orcamento.tipoOrcamento == ParametrosSQL.Orcamento.TipoOrcamento.NossaLojaSQL)
                gerenciador = GerenciadorNL;
            else
                return true;

            // The first attempt is never forced.
            bool ret = gerenciador.BloquearOrcamento(orcamento, false);

            if (ret == false)
            {
                // The user is asked only when force was requested and the source recorded who
                // holds the lock; otherwise the failed result is returned as is.
                if (force && !string.IsNullOrWhiteSpace(orcamento.BloqueadoPor))
                {
                    if (Message_Box.SN("Este orçamento está em edição em: " + orcamento.BloqueadoPor + "\nDeseja correr o risco de perder informações ?", "Orçamento aberto em outra máquina", MessageBoxDefaultButton.Button2) == false)
                    {
                        // Declining clears the caller's quote so it is not used half-loaded.
                        orcamento.Clear();
                        ret = false;
                    }
                    else
                    {
                        // Overriding a lock needs the ORCAMENTO-DESBLOQUEAR permission; without it
                        // the quote is cleared and false returned.
                        if (NtClass.Login.Permitir("ORCAMENTO-DESBLOQUEAR") == false)
                        {
                            orcamento.Clear();
                            return false;
                        }

                        NtClass.Login.Log("Orçamento " + orcamento.Codigo + " importado forçadamente. Estava aberto em: " + orcamento.BloqueadoPor, "MultiORC.CarregarOrcamento");
                        // The forced lock's result becomes the return value.
                        ret = gerenciador.BloquearOrcamento(orcamento, true);
                    }
                }
            }

            return ret;
        }

        public override bool DesbloquearOrcamento(orcamento orcamento)
        {
            // Same routing as BloquearOrcamento; unrouted types and null or blank codes return
            // true.
            if (orcamento == null || string.IsNullOrWhiteSpace(orcamento.Codigo)) return true;

            BaseOrcamento gerenciador = null;
            if (orcamento.tipoOrcamento == ParametrosSQL.Orcamento.TipoOrcamento.ArquivoORC)
                gerenciador = GerenciadorArquivoORC;
            else if (orcamento.tipoOrcamento == ParametrosSQL.Orcamento.TipoOrcamento.KhanSQL)
                gerenciador = GerenciadorKhanSql;
            else if (orcamento.tipoOrcamento == ParametrosSQL.Orcamento.TipoOrcamento.NossaLojaSQL)
                gerenciador = GerenciadorNL;
            else
                return true;

            return gerenciador.DesbloquearOrcamento(orcamento);
        }

        public override void VendaFinalizada(bool sucesso, BaseOrcamento.dadosCupom cupom)
        {
            if (GerenciadoresORC.Count == 0) return;

            try
            {
                List<Task> lt = new List<Task>();
                foreach (var gerenciador in GerenciadoresORC)
                {
                    // Each source's sold list is replaced with this object's before its task
                    // starts, so every source sees the same set.
                    gerenciador.ListarOrcamentosVendidos().Clear();
                    foreach (var orcamento in ListarOrcamentosVendidos())
                        gerenciador.ListarOrcamentosVendidos().Add(orcamento);

                    lt.Add(Task.Factory.StartNew(() => gerenciador.VendaFinalizada(sucesso, cupom)));
                }
                List<string> ListaCodigos = ListarOrcamentosVendidos().Select(c => c.Codigo).ToList();
                // Sold codes are released in the turnstile before waiting on the sources.
                Catraca.Liberar(ListaCodigos);
                Task.WaitAll(lt.ToArray());
            }
            catch (Exception ex)
            {
                NtClass.Login.Log(ex.ToString(), "MultiORC.VendaFinalizada");
                Message_Box.Error("Falha na emissão do orçamento. Verifique o log para mais detalhes", "Orçamento", false);
            }


        }

        public override void VendaCancelada(BaseOrcamento.dadosCupom cupom)
        {
            if (GerenciadoresORC.Count == 0) return;

            try
            {
                List<Task> lt = new List<Task>();
                foreach (var gerenciador in GerenciadoresORC)
                {
                    // Cancellation goes to every source in parallel; the turnstile is not touched.
                    lt.Add(Task.Factory.StartNew(() => gerenciador.VendaCancelada(cupom)));
                }
                Task.WaitAll(lt.ToArray());
            }
            catch (Exception ex)
            {
                NtClass.Login.Log(ex.ToString(), "MultiORC.VendaCancelada");
                Message_Box.Error("Falha no cancelamento do orçamento. Verifique o log para mais detalhes", "Orçamento", false);
            }
        }
    }
}
