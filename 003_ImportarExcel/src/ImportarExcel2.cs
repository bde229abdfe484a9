/*
 * Loads a spreadsheet into a DataSet, shows its first table, lets the user map the file's columns
 * onto the fields of the chosen cadastro configuration, and then hands that whole first table to
 * the configuration's SalvarSQL. Two pieces of state tie the handlers together: ImportarCadastro,
 * replaced whenever cmbCadastro changes, and excelDataSet, filled when a file is picked.
 * AtualizarTela rebuilds the field list and sample grid from both and is called after almost every
 * change. Progress text reaches lblProgresso through Application.DoEvents, because loading and
 * importing run on the UI thread.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using ExcelDataReader;
using NtClass.Forms;
using JalbeRix;

namespace ImportarExcel{
    public partial class ImportarExcel2 : ntFormBase{

        /// <summary>
        /// Parent of the working directory, always ending in a backslash; its "Comum" subfolder
        /// holds the connection and data settings.
        /// </summary>
        private string folderJetLoja = "";
        /// <summary>
        /// Entry 0 is blank so cmbColuna can show no column; the fallbacks to SelectedIndex 1
        /// therefore mean the first real column.
        /// </summary>
        private List<String> colNames = new List<string>();
        /// <summary>
        /// Stays null until a file loads; only Tables[0] is ever read.
        /// </summary>
        private DataSet excelDataSet;

        /// <summary>
        /// Null when cmbCadastro's text matches neither known item.
        /// </summary>
        private BaseImportarCfg ImportarCadastro = null;
        public ImportarExcel2(){
            InitializeComponent();
        }
        private void ImportarExcel2_Load(object sender, EventArgs e){
            folderJetLoja = Directory.GetParent(Directory.GetCurrentDirectory()).ToString();
            if (!folderJetLoja.EndsWith("\\")) folderJetLoja += "\\";

            NtClass.ProtNt.diretorioDats = folderJetLoja + "Comum\\";
            NtClass.Login.Operador = "Imp_Excel";

            JetLojaSQL.LerParconex(folderJetLoja + "Comum\\");
            if (!JetLojaSQL.TestarConexão()){
                ntClass.Forms.Message_Box.Error("Falha de conexão com o servidor SQL Server", "Erro", false);
                this.Close();
            }

            ntGridAmostras.AutoGenerateColumns = false;
            // The combo starts at -1, so this assignment fires cmbCadastro_SelectedIndexChanged,
            // which creates the first configuration and calls AtualizarTela.
            cmbCadastro.SelectedIndex = 0;
            lblProgresso.Text = "Selecione o arquivo Excel";
        }

        private void cmbCadastro_SelectedIndexChanged(object sender, EventArgs e){
            // Unsubscribes from the outgoing configuration so it neither updates the label nor
            // leaves a stacked handler.
            if (ImportarCadastro != null) ImportarCadastro.Progresso.PropertyChanged -= Progresso_PropertyChanged;

            if (cmbCadastro.Text == "Mercadoria")
                ImportarCadastro = new MercadoriaCfg();
            else if (cmbCadastro.Text == "Clientes")
                ImportarCadastro = new ClienteCfg();
            else{
                ImportarCadastro = null;
            }
            if (ImportarCadastro != null){
                // A stored start row of 0 or less keeps the current spinner value; assigning Value
                // fires ValueChanged, which calls AtualizarTela again.
                if (ImportarCadastro.RegistroInicial > 0)
                    txtRegistroInicial.Value = ImportarCadastro.RegistroInicial;

                ImportarCadastro.Progresso.PropertyChanged += Progresso_PropertyChanged;
            }
            AtualizarTela();
        }

        #region Funções de seleção de Campo

        private void cmdSelecionarArquivoMercadoria_Click(object sender, EventArgs e){
            lblProgresso.Text = "Selecione o arquivo";
            Application.DoEvents();

            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "Excel (*.xls;*.xlsx;*.csv)|*.xls;*.xlsx;*.csv";
            fileDialog.CheckFileExists = true;
            fileDialog.CheckPathExists = true;
            fileDialog.Multiselect = false;
            DialogResult r = fileDialog.ShowDialog();
            if (r != DialogResult.OK) return;

            txtFileName.Text = fileDialog.FileName;

            lblProgresso.Text = "Importando arquivo";
            Application.DoEvents();

            string extensao = Path.GetExtension(txtFileName.Text).ToUpper();

            CarregarArquivoExcel();

            lblProgresso.Text = "Carregando dados";
            Application.DoEvents();

            dataGridView1.AutoGenerateColumns = true;
            dataGridView1.AllowUserToOrderColumns = false;
            dataGridView1.AllowUserToResizeColumns = true;
            dataGridView1.DataSource = excelDataSet.Tables[0];

            foreach (DataGridViewColumn c in dataGridView1.Columns){
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            // Column names come from the DataTable the reader built, so cmbColuna lists exactly
            // the grid's columns, after the blank entry.
            colNames = new List<string>();
            colNames.Add("");
            foreach (DataColumn c in excelDataSet.Tables[0].Columns){
                colNames.Add(c.ColumnName);
            }
            cmbColuna.DataSource = colNames;

            AtualizarTela();

            lblProgresso.Text = "";
        }

        /// <summary>
        /// Chooses the reader by extension, ignoring case; any other extension returns early and
        /// leaves excelDataSet as it was.
        /// </summary>
        private void CarregarArquivoExcel(){
            FileStream stream = File.Open(txtFileName.Text, FileMode.Open, FileAccess.Read);

            String extension = Path.GetExtension(txtFileName.Text);

            IExcelDataReader excelReader;
            //1. Reading from a binary Excel file ('97-2003 format; *.xls)
            if (extension.ToLower() == ".xls"){
                excelReader = ExcelReaderFactory.CreateBinaryReader(stream);
            }
            //2. Reading from a OpenXml Excel file (2007 format; *.xlsx)
            else if (extension.ToLower() == ".xlsx"){
                excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
            }
            //3. Reading from a CSV file (*.csv)
            else if (extension.ToLower() == ".csv"){
                excelReader = ExcelReaderFactory.CreateCsvReader(stream);
            }else return;

            // AsDataSet produces one DataTable per sheet; the rest of the form reads only the
            // first.
            excelDataSet = excelReader.AsDataSet();
            excelReader.Close();
        }

        private void txtRegistroInicial_ValueChanged(object sender, EventArgs e){
            AtualizarTela();
        }
        private void txtRegistroInicial_Validated(object sender, EventArgs e){
            // Runs when focus leaves the spinner, so the start row is stored and saved without
            // waiting for an import.
            ImportarCadastro.RegistroInicial = (Int32)txtRegistroInicial.Value;
            ImportarCadastro.SalvarConfiguracao();
        }

        /// <summary>
        /// ListarAmostras is called even when no row is available (r is null), so the sample grid
        /// still lists the mapped fields.
        /// </summary>
        private void AtualizarTela(){
            txtAmostra.Text = "";
            if (ImportarCadastro == null){
                cmbCampo.DataSource = null;
                ntGridAmostras.DataSource = null;
            }else{
                cmbCampo.DataSource = ImportarCadastro.ListarNomeCampos(false);
                try{
                    // Throws when the field list is empty; the catch then just clears the combo
                    // text.
                    cmbCampo.SelectedIndex = 0;
                }
                catch (Exception){
                    cmbCampo.Text = "";
                }

                DataRow r = RecuperarRegistro();
                ntGridAmostras.DataSource = ImportarCadastro.ListarAmostras(r);
                if (r == null)
                    return;
                if (!string.IsNullOrWhiteSpace(cmbColuna.Text))
                    txtAmostra.Text = r[cmbColuna.Text].ToString();
            }
        }

        /// <summary>
        /// Turns the 1-based spinner value into a row index: a value of 3 reads Rows[2]. With 2
        /// rows and a value of 3 it returns null instead of throwing.
        /// </summary>
        private DataRow RecuperarRegistro(){
            if (excelDataSet == null) return null;
            int reg = (Int32)txtRegistroInicial.Value;
            if (excelDataSet.Tables.Count == 0 || reg <= 0)
                return null;
            if (excelDataSet.Tables[0].Rows.Count < reg)
                return null;
            DataRow r = excelDataSet.Tables[0].Rows[reg - 1];
            return r;
        }

        private void cmbColuna_SelectedIndexChanged(object sender, EventArgs e){
            txtAmostra.Text = "";
            DataRow r = RecuperarRegistro();
            if (r == null) return;
            if (!string.IsNullOrWhiteSpace(cmbColuna.Text))
                txtAmostra.Text = r[cmbColuna.Text].ToString();
        }
        private void cmbAdicionarCampo_Click(object sender, EventArgs e){
            // A blank column means the empty first entry of colNames is selected, so there is
            // nothing to map.
            if (string.IsNullOrWhiteSpace(cmbCampo.Text) || string.IsNullOrWhiteSpace(cmbColuna.Text)) return;
            ImportarCadastro.PreencherCampo(cmbCampo.Text, cmbColuna.Text);
            ImportarCadastro.SalvarConfiguracao();
            AtualizarTela();
        }

        private void dataGridView1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e){
            string colunaClick = dataGridView1.Columns[e.ColumnIndex].Name;
            try{
                // FindStringExact returns -1 when no item matches, which clears the selection.
                cmbColuna.SelectedIndex = cmbColuna.FindStringExact(colunaClick);
            }
            catch (Exception){
                cmbColuna.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// A click on the column-header row arrives here too, and a click on the row-header cell
        /// has ColumnIndex -1, so Columns[-1] throws and the catch picks the first real column.
        /// </summary>
        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e){
            try{
                string colunaClick = dataGridView1.Columns[e.ColumnIndex].Name;
                cmbColuna.SelectedIndex = cmbColuna.FindStringExact(colunaClick);
            }
            catch (Exception){
                cmbColuna.SelectedIndex = 1;
            }
        }

        #endregion

        #region Funções de saida de Amostra

        private void ntGridAmostras_CellDoubleClick(object sender, DataGridViewCellEventArgs e){
            // A row index of -1 is the header row, which holds no mapping.
            if (e.RowIndex < 0) return;
            ntGridAmostras_KeyDown(sender, new KeyEventArgs(Keys.Delete));
        }

        /// <summary>
        /// Delete unmaps the selected field by assigning an empty column. It then reselects that
        /// field and its old column in the combos so they can be remapped at once.
        /// </summary>
        private void ntGridAmostras_KeyDown(object sender, KeyEventArgs e){
            //Usuário apertou a tecla Delete no Grid de Campos
            if (e.KeyCode == Keys.Delete){
                if (ntGridAmostras.SelectedRows.Count <= 0) return;
                RegistroExcel r = (RegistroExcel)ntGridAmostras.SelectedRows[0].DataBoundItem;
                string nomeCampo = r.NomeCampo;
                string coluna = r.Coluna;
                ImportarCadastro.PreencherCampo(nomeCampo, "");
                AtualizarTela();
                try{
                    cmbCampo.SelectedIndex = cmbCampo.FindStringExact(nomeCampo);
                }
                catch (Exception){
                    cmbCampo.SelectedIndex = 1;
                }
                try{
                    // The stored Coluna evidently lacks the "Column" prefix that the DataTable's
                    // generated column names carry, so it is added back to find the combo entry.
                    cmbColuna.SelectedIndex = cmbColuna.FindStringExact("Column" + coluna);
                }
                catch (Exception){
                    cmbColuna.SelectedIndex = 1;
                }
            }
        }
        #endregion

        private void cmdImportar_Click(object sender, EventArgs e){
            if (excelDataSet == null) return;
            // The button stays disabled during SalvarSQL so that clicks processed by DoEvents
            // cannot start a second import.
            cmdImportar.Enabled = false;
            lblProgresso.Text = "Inicializando importação";
            Application.DoEvents();

            // Success shows a completion message, while failure only clears the label.
            if (ImportarCadastro.SalvarSQL(excelDataSet.Tables[0]))
                lblProgresso.Text = "Importação concluída";
            else
                lblProgresso.Text = "";

            cmdImportar.Enabled = true;
        }

        /// <summary>
        /// Raised for every Progresso property change, with DoEvents so the label repaints while
        /// the import keeps the UI thread busy.
        /// </summary>
        private void Progresso_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e){
            lblProgresso.Text = ImportarCadastro.Progresso.Mensagem();
            Application.DoEvents();
        }
    }
}
