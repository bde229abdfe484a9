using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using ntClass.Forms;

namespace ImportarExcel{
    /// <summary>
    /// Importação de um cadastro a partir da planilha: a coluna de cada campo e a linha inicial ficam gravadas em
    /// ImportarCadastro{Cadastro}.json na pasta atual; SalvarSQL grava as linhas, a partir da inicial, no banco.
    /// </summary>
    public abstract class BaseImportarCfg{
        private readonly string nomeCadastro;
        private readonly string[] nomeCampos;
        private readonly string[] camposObrigatorios;
        /// <summary>
        /// Field name mapped to a column number without the "Column" prefix, e.g. "CPF/CNPJ" to
        /// "3".
        /// </summary>
        private Dictionary<string, string> colunas = new Dictionary<string, string>();

        public ProgressoImportacao Progresso { get; } = new ProgressoImportacao();
        public int RegistroInicial { get; set; }

        protected BaseImportarCfg(string nomeCadastro, string[] nomeCampos, params string[] camposObrigatorios){
            this.nomeCadastro = nomeCadastro;
            this.nomeCampos = nomeCampos;
            this.camposObrigatorios = camposObrigatorios;
            // Read from the working directory. Saved entries for fields not in nomeCampos are
            // dropped by PreencherCampo.
            if (File.Exists(ArquivoConfiguracao)){
                Configuracao cfg = new JavaScriptSerializer().Deserialize<Configuracao>(File.ReadAllText(ArquivoConfiguracao));
                RegistroInicial = cfg.RegistroInicial;
                foreach (var c in cfg.Colunas ?? new Dictionary<string, string>())
                    PreencherCampo(c.Key, c.Value);
            }
        }

        /// <summary>
        /// For example, "Clientes" gives ImportarCadastroClientes.json.
        /// </summary>
        private string ArquivoConfiguracao => "ImportarCadastro" + nomeCadastro + ".json";

        public void SalvarConfiguracao(){
            Configuracao cfg = new Configuracao { RegistroInicial = RegistroInicial, Colunas = colunas };
            File.WriteAllText(ArquivoConfiguracao, new JavaScriptSerializer().Serialize(cfg));
        }

        /// <summary>Campos do cadastro; sem incluirPreenchidos, só os que ainda não têm coluna.</summary>
        public List<string> ListarNomeCampos(bool incluirPreenchidos){
            return nomeCampos.Where(c => incluirPreenchidos || !colunas.ContainsKey(c)).ToList();
        }

        /// <summary>Campos que têm coluna, com o valor dela no registro (vazio sem registro).</summary>
        public List<RegistroExcel> ListarAmostras(DataRow registro){
            return nomeCampos.Where(c => colunas.ContainsKey(c))
                .Select(c => new RegistroExcel { NomeCampo = c, Coluna = colunas[c], Amostra = Valor(registro, c) }).ToList();
        }

        /// <summary>Liga o campo à coluna (ColumnN ou N); coluna vazia desliga.</summary>
        public void PreencherCampo(string campo, string coluna){
            if (!nomeCampos.Contains(campo)) return;
            coluna = (coluna ?? "").Trim();
            // "Column3" and "3" are both stored as "3". Valor adds the prefix back to find the
            // table column.
            if (coluna.StartsWith("Column")) coluna = coluna.Substring("Column".Length);
            if (coluna == "")
                colunas.Remove(campo);
            else
                colunas[campo] = coluna;
        }

        protected string Valor(DataRow registro, string campo){
            string coluna;
            // No row, no mapping and a missing column all yield "", the same as an empty cell.
            if (registro == null || !colunas.TryGetValue(campo, out coluna) || !registro.Table.Columns.Contains("Column" + coluna))
                return "";
            return registro["Column" + coluna].ToString().Trim();
        }

        /// <summary>Grava as linhas da tabela a partir de RegistroInicial; linhas sem algum campo obrigatório são puladas.</summary>
        public bool SalvarSQL(DataTable tabela){
            foreach (string campo in camposObrigatorios){
                if (!colunas.ContainsKey(campo)){
                    Message_Box.Error("Campo " + campo + " Obrigatório", "Erro", false);
                    return false;
                }
            }
            try{
                int qtdReg = tabela.Rows.Count;
                // RegistroInicial is 1-based, and values of 0 or below start at the first row. For
                // example, 2 starts at index 1, which skips a header row.
                for (int i = Math.Max(RegistroInicial, 1) - 1; i < qtdReg; i++){
                    // Progress is reported before the required-field check, so skipped rows still
                    // count.
                    Progresso.Atualizar(i + 1, qtdReg);
                    DataRow registro = tabela.Rows[i];
                    // A row is skipped when any required field is blank after trimming.
                    if (camposObrigatorios.Any(c => Valor(registro, c) == "")) continue;
                    GravarRegistro(c => Valor(registro, c));
                }
            }
            catch (Exception ex){
                Message_Box.Error("Falha ao importar " + nomeCadastro + ": " + ex.Message, "Erro", true);
                return false;
            }
            return true;
        }

        /// <summary>Grava um registro; valor(campo) dá o valor do campo na linha ("" sem coluna).</summary>
        protected abstract void GravarRegistro(Func<string, string> valor);

        private class Configuracao{
            public int RegistroInicial { get; set; }
            public Dictionary<string, string> Colunas { get; set; }
        }

        public class ProgressoImportacao : INotifyPropertyChanged{
            public event PropertyChangedEventHandler PropertyChanged;
            public int Registro { get; private set; }
            public int Total { get; private set; }

            internal void Atualizar(int registro, int total){
                Registro = registro;
                Total = total;
                // Only Registro is announced. Total is set in the same call, so listeners read
                // both.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Registro)));
            }

            public string Mensagem(){
                return Registro.ToString() + " de " + Total.ToString();
            }
        }
    }
}
