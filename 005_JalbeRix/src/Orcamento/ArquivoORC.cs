/*
 * Implements the quote manager on plain files in the import directory. Listing and loading
 * deserialize each .ORC JSON file, then fill in the code, date, lock owner and total from the file
 * system. Locking writes the machine name into a matching .LCK file. When a sale finishes, every
 * file-based quote in it is exported as a .FIN cupom, moved to the ArquivoMorto subfolder and
 * unlocked. Loading the list first moves quotes older than the configured number of days into that
 * subfolder.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;

namespace JalbeRix.Orcamento
{
    /// <summary>
    /// Orçamentos em arquivos: cada orçamento é um arquivo CODIGO.ORC (o orçamento em JSON) no diretório de importação (ARQ_ORC.DIR_IMPORT);
    /// CODIGO.LCK guarda a máquina que está com ele aberto. Na venda finalizada grava CODIGO.FIN (o cupom em JSON) no diretório
    /// de exportação (ARQ_ORC.DIR_EXPORT) e envia o .ORC para o arquivo morto; no cancelamento grava IDENTIFICACAO.CAN.
    /// Orçamentos com mais de ARQ_ORC.DaysDeadFile dias vão para o arquivo morto (subpasta ArquivoMorto).
    /// </summary>
    public class ArquivoORC : BaseOrcamento
    {
        public override ParametrosSQL.Orcamento.TipoOrcamento TipoOrcamento { get; set; } = ParametrosSQL.Orcamento.TipoOrcamento.ArquivoORC;

        /// <summary>
        /// Both directories are evaluated on every access, so a changed setting applies on the next
        /// call.
        /// </summary>
        string DiretorioImportacao { get { return ParametrosSQL.Orcamento.DiretorioImportacao.Valor.Trim(); } }
        string DiretorioExportacao { get { return ParametrosSQL.Orcamento.DiretorioExportacao.Valor.Trim(); } }

        /// <summary>
        /// The code is trimmed, so " 12 " and "12" name the same file.
        /// </summary>
        string ArquivoOrcamento(string codigo) { return Path.Combine(DiretorioImportacao, codigo.Trim() + ".ORC"); }
        string ArquivoTrava(string codigo) { return Path.Combine(DiretorioImportacao, codigo.Trim() + ".LCK"); }

        public override void CarregarListaOrcamentos()
        {
            listaOrcamentos.Clear();
            // With no configured or existing import directory, the list stays empty and nothing is
            // archived.
            if (string.IsNullOrWhiteSpace(DiretorioImportacao) || !Directory.Exists(DiretorioImportacao)) return;

            EnviarParaArquivoMorto();
            // Files are processed sorted by path. Ones that fail to read are skipped.
            foreach (var arquivo in Directory.GetFiles(DiretorioImportacao, "*.ORC").OrderBy(a => a))
            {
                var orc = LerArquivo(arquivo);
                if (orc != null)
                    listaOrcamentos.Add(orc);
            }
        }

        public override void CarregarListaOrcamentos(DateTime dataOrcamento)
        {
            CarregarListaOrcamentos();
            // Filters the full list after loading, comparing only the date part. ToList copies the
            // matches first, so removing them while iterating is allowed.
            foreach (var o in listaOrcamentos.Where(o => o.DataHora.Date != dataOrcamento.Date).ToList())
                listaOrcamentos.Remove(o);
        }

        public override bool CarregarOrcamento(string Codigo)
        {
            // The active quote is cleared up front, so a failed load leaves no previous quote
            // active.
            OrcamentoAtivo = null;
            if (string.IsNullOrWhiteSpace(Codigo) || string.IsNullOrWhiteSpace(DiretorioImportacao) || !File.Exists(ArquivoOrcamento(Codigo)))
                return false;

            OrcamentoAtivo = LerArquivo(ArquivoOrcamento(Codigo));
            return OrcamentoAtivo != null;
        }

        orcamento LerArquivo(string arquivo)
        {
            try
            {
                var orc = JsonConvert.DeserializeObject<orcamento>(File.ReadAllText(arquivo));
                if (orc == null) return null;
                orc.tipoOrcamento = ParametrosSQL.Orcamento.TipoOrcamento.ArquivoORC;
                // The code always comes from the file name and overrides any value in the JSON.
                // This keeps the .LCK, .FIN and archive names matched to the .ORC file.
                orc.Codigo = Path.GetFileNameWithoutExtension(arquivo);
                // A date left at the default DateTime falls back to the file's last write time.
                if (orc.DataHora == new DateTime())
                    orc.DataHora = File.GetLastWriteTime(arquivo);
                orc.BloqueadoPor = File.Exists(ArquivoTrava(orc.Codigo)) ? File.ReadAllText(ArquivoTrava(orc.Codigo)).Trim() : "";
                // A zero total is recomputed from the items.
                if (orc.Total == 0)
                    orc.Recalcular();
                return orc;
            }
            catch (Exception ex)
            {
                // Any read or parse failure is logged and yields null, which both loaders treat as
                // not loaded.
                NtClass.Login.Log(ex.ToString(), "ArquivoORC.LerArquivo " + arquivo);
                return null;
            }
        }

        public override bool BloquearOrcamento(orcamento orcamento, bool force)
        {
            string trava = ArquivoTrava(orcamento.Codigo);
            if (File.Exists(trava))
            {
                orcamento.BloqueadoPor = File.ReadAllText(trava).Trim();
                // Another machine's lock blocks only when force is false. An empty lock file or
                // this machine's own lock is taken over. With force, the lock file is overwritten
                // regardless of its owner.
                if (!force && orcamento.BloqueadoPor != "" && orcamento.BloqueadoPor != Environment.MachineName)
                    return false;
            }
            File.WriteAllText(trava, Environment.MachineName);
            orcamento.BloqueadoPor = Environment.MachineName;
            return true;
        }

        public override bool DesbloquearOrcamento(orcamento orcamento)
        {
            if (File.Exists(ArquivoTrava(orcamento.Codigo)))
                File.Delete(ArquivoTrava(orcamento.Codigo));
            orcamento.BloqueadoPor = "";
            return true;
        }

        public override void VendaFinalizada(bool sucesso, dadosCupom cupom)
        {
            if (sucesso == false) return;

            // Only file-based quotes are handled, because the sold list can hold quotes of other
            // types.
            foreach (var orc in ListarOrcamentosVendidos().Where(o => o.tipoOrcamento == ParametrosSQL.Orcamento.TipoOrcamento.ArquivoORC))
            {
                // Each quote gets its own .FIN containing the same full cupom. With no export
                // directory, only archiving and unlocking happen.
                if (!string.IsNullOrWhiteSpace(DiretorioExportacao))
                    File.WriteAllText(Path.Combine(DiretorioExportacao, orc.Codigo.Trim() + ".FIN"), JsonConvert.SerializeObject(cupom, Formatting.Indented));

                if (File.Exists(ArquivoOrcamento(orc.Codigo)))
                    MoverParaArquivoMorto(ArquivoOrcamento(orc.Codigo));
                DesbloquearOrcamento(orc);
            }
        }

        public override void VendaCancelada(dadosCupom cupom)
        {
            // The .CAN name comes from the cupom identification, not from a quote code.
            if (!string.IsNullOrWhiteSpace(DiretorioExportacao))
                File.WriteAllText(Path.Combine(DiretorioExportacao, cupom.IdentificacaoCupom.Trim() + ".CAN"), JsonConvert.SerializeObject(cupom, Formatting.Indented));
        }

        void EnviarParaArquivoMorto()
        {
            int dias = ParametrosSQL.Orcamento.DaysToDead.Valor;
            // Zero or negative days disables archiving.
            if (dias <= 0) return;

            foreach (var arquivo in Directory.GetFiles(DiretorioImportacao, "*.ORC"))
            {
                // Example: with 30 days, a file last written 31 days ago is moved and its lock
                // file deleted.
                if (File.GetLastWriteTime(arquivo) < DateTime.Now.AddDays(-dias))
                {
                    MoverParaArquivoMorto(arquivo);
                    if (File.Exists(Path.ChangeExtension(arquivo, ".LCK")))
                        File.Delete(Path.ChangeExtension(arquivo, ".LCK"));
                }
            }
        }

        void MoverParaArquivoMorto(string arquivo)
        {
            string pasta = Path.Combine(DiretorioImportacao, "ArquivoMorto");
            Directory.CreateDirectory(pasta);
            string destino = Path.Combine(pasta, Path.GetFileName(arquivo));
            // An existing file of the same name in ArquivoMorto is deleted first, because
            // File.Move fails when the destination exists.
            if (File.Exists(destino))
                File.Delete(destino);
            File.Move(arquivo, destino);
        }
    }
}
