/*
 * Loads the first sheet of a chosen .xls or .xlsx workbook into a grid, lets the user map each
 * product field to a sheet column through the combo boxes, and writes the rows into the product
 * tables through the Entities context and the daoMercadorias and daoAliquotas helpers. Whenever a
 * mapping or the start row changes, AtualizarTela runs ConverteReg on the start row and shows the
 * parsed values as a preview. The import converts every row from the start row onward in the same
 * way. An unknown code creates a product, a known code updates it, and optional extra fields are
 * applied afterwards. The column mapping is saved as JSON when the form closes and restored after
 * each workbook is loaded, and positive stock quantities are written to a text file beside the
 * workbook.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using ExcelDataReader;
using JalbeRix;
using JalbeRix.DAL;
using ntClass;
using ntClass.Forms;

namespace ImportarExcel
{
    public partial class ImportarExcel : NtClass.Forms.ntFormBase
    {
        /// <summary>
        /// The workbook as read by ExcelDataReader. Only Tables[0] is used. It stays null until a
        /// file is loaded, which is why AtualizarTela checks it first.
        /// </summary>
        DataSet excelDataSet;
        /// <summary>
        /// Holds one "code,quantity" line for each imported row with positive stock. It is
        /// recreated at the start of each import.
        /// </summary>
        StringBuilder DadosEstoque;
        /// <summary>
        /// The column mapping, set by recuperarPreferencia once a workbook is loaded.
        /// salvarPreferencia writes nothing while this is null, so closing before any file is
        /// loaded leaves the saved JSON untouched.
        /// </summary>
        PreferenciaMercadoria preferenciaMercadoria;
        /// <summary>
        /// Column names of the first sheet, preceded by an empty entry so that each combo can be
        /// left unmapped. It also decides which saved mappings still apply to the current workbook.
        /// </summary>
        List<string> colNames = new List<string>();
        /// <summary>
        /// Parent of the working directory, always ending in a backslash. The shared "Comum" folder
        /// path is built from it.
        /// </summary>
        string folderJetLoja = "";

        public ImportarExcel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The path is derived from the current directory, not from the executable's location, so
        /// the program must run from a folder one level below the installation. For example, a
        /// working directory of C:\X\Bin gives C:\X\ and C:\X\Comum\.
        /// </summary>
        private void ImportarExcel_Load(object sender, EventArgs e)
        {
            //Verificar ambiente
            folderJetLoja = Directory.GetParent(Directory.GetCurrentDirectory()).ToString();
            if (!folderJetLoja.EndsWith("\\"))
                folderJetLoja += "\\";
            NtClass.ProtNt.diretorioDats = folderJetLoja + "Comum\\";

            //Login do sistema
            NtClass.Login.Operador = "Imp_Excel";
            JetLojaSQL.LerParconex(folderJetLoja + "Comum\\");
            // If the connection test fails, the form closes right after the error message and no
            // file dialog appears.
            if (!JetLojaSQL.TestarConexão())
            {
                Message_Box.Error("Falha de conexão com o servidor SQL Server", "Erro", false);
                Close();
            }
        }

        /// <summary>
        /// Opening the file dialog here rather than in Load lets the form be visible behind the
        /// dialog.
        /// </summary>
        private void ImportarExcel_Shown(object sender, EventArgs e)
        {
            //Chamar select folder
            cmdSelecionarArquivo_Click(sender, e);
        }

        /// <summary>
        /// Any close, including the one at the end of an import, persists the current column
        /// mapping.
        /// </summary>
        private void ImportarExcel_FormClosing(object sender, FormClosingEventArgs e)
        {
            salvarPreferencia();
        }

        /// <summary>
        /// Cancelling the dialog returns early and keeps whatever workbook and mappings were
        /// already loaded. The DoEvents calls let the progress label repaint before the slow steps
        /// run.
        /// </summary>
        private void cmdSelecionarArquivo_Click(object sender, EventArgs e)
        {
            lblProgresso.Text = "Selecione o arquivo";
            Application.DoEvents();
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter= "Excel (*.xls;*.xlsx)|*.xls;*.xlsx";
            ofd.CheckFileExists= true;
            ofd.CheckPathExists= true;
            ofd.Multiselect = false;
            DialogResult dr = ofd.ShowDialog();
            if (dr != DialogResult.OK) return;
            txtFileName.Text = ofd.FileName;
            lblProgresso.Text = "Importando arquivo";
            Application.DoEvents();
            FileStream stream = File.Open(txtFileName.Text, FileMode.Open, FileAccess.Read);
            string ext = Path.GetExtension(txtFileName.Text);
            IExcelDataReader dataReader = null;
            // The extension decides the reader: the binary reader for .xls and the Open XML reader
            // for .xlsx, compared case-insensitively.
            if (ext.ToLower() == ".xls")
            {
                dataReader = ExcelReaderFactory.CreateBinaryReader(stream);
            }
            else if (ext.ToLower() == ".xlsx")
            {
                dataReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
            }
            else return;
            // AsDataSet is called with no configuration, so a header row in the sheet appears as
            // an ordinary data row. The start-row control is how such rows are skipped.
            excelDataSet = dataReader.AsDataSet();
            dataReader.Close();
            lblProgresso.Text = "Carregando dados";
            Application.DoEvents();
            dataGridView1.AutoGenerateColumns = true;
            dataGridView1.AllowUserToOrderColumns = false;
            dataGridView1.AllowUserToResizeColumns = true;
            dataGridView1.DataSource = excelDataSet.Tables[0];
            // Sorting is turned off so that grid rows keep the same order as the DataTable rows
            // that the start row and the import index into.
            foreach (DataGridViewColumn col in dataGridView1.Columns)
            {
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            // The leading empty entry makes "no column" the first choice in every combo.
            colNames = new List<string>();
            colNames.Add("");
            foreach (DataColumn col in excelDataSet.Tables[0].Columns)
            {
                colNames.Add(col.ColumnName);
            }
            // Each combo receives its own copy of the list. If they shared one list object, they
            // would share one binding position, and picking a column in one combo would move all
            // the others.
            cmbCodigo.DataSource = colNames.ToList();
            cmbDescricao.DataSource = colNames.ToList();
            cmbPrecoVenda.DataSource = colNames.ToList();
            cmbPrecoCompra.DataSource = colNames.ToList();
            cmbSegundoCodigo.DataSource = colNames.ToList();
            cmbSiglaUnidade.DataSource = colNames.ToList();
            cmbPrecoAtacado.DataSource = colNames.ToList();
            cmbNCM.DataSource = colNames.ToList();
            cmbCEST.DataSource = colNames.ToList();
            cmbEstoque.DataSource = colNames.ToList();
            cmbEstoqueMinimo.DataSource = colNames.ToList();
            cmbNomeGrupo.DataSource = colNames.ToList();
            cmbAliquotaIcms.DataSource = colNames.ToList();
            cmbCstIcms.DataSource = colNames.ToList();
            // Saved mappings are restored before the preview is drawn, so the first preview
            // already reflects them.
            recuperarPreferencia();
            AtualizarTela();
            lblProgresso.Text = "";
        }

        /// <summary>
        /// Builds the preview from the row chosen by the start-row control, which is 1-based. A
        /// value of 2 reads Rows[1]. Every preview box is cleared first, so a workbook with too few
        /// rows leaves all boxes blank.
        /// </summary>
        private void AtualizarTela()
        {
            int linhaDados = (int)(this.txtRegistroInicial.Value - 1);
            txtExemploCodigo.Text = "";
            txtExemploDescricao.Text = "";
            txtExemploPrecoCompra.Text = "";
            txtExemploPrecoVenda.Text = "";
            txtExemploSegundoCodigo.Text = "";
            txtExemploSiglaUnidade.Text = "";
            txtExemploPrecoAtacado.Text = "";
            txtExemploNCM.Text = "";
            txtExemploCEST.Text = "";
            txtExemploEstoque.Text = "";
            txtExemploEstoqueMinimo.Text = "";
            txtExemploNomeGrupo.Text = "";
            txtExemploAliquotaIcms.Text = "";
            txtExemploCstIcms.Text = "";
            if (excelDataSet is null) return;
            if (excelDataSet.Tables.Count == 0) return;
            if (excelDataSet.Tables[0].Rows.Count <= linhaDados) return;
            DataRow row = excelDataSet.Tables[0].Rows[linhaDados];
            if (row is null) return;
            RegConvertido r = ConverteReg(row);
            txtExemploCodigo.Text = r.CodBar;
            txtExemploDescricao.Text = r.Descricao;
            txtExemploPrecoVenda.Text = r.campoVenda;
            txtExemploPrecoCompra.Text = r.campoCompra;
            txtExemploSegundoCodigo.Text = r.SegundoCodigo;
            txtExemploSiglaUnidade.Text = r.SiglaUnidade;
            txtExemploPrecoAtacado.Text = r.campoAtacado;
            txtExemploNCM.Text = r.NCM;
            txtExemploCEST.Text = r.CEST;
            txtExemploEstoque.Text = r.campoEstoque;
            txtExemploEstoqueMinimo.Text = r.campoEstoqueMinimo;
            txtExemploNomeGrupo.Text = r.NomeGrupo;
            txtExemploAliquotaIcms.Text = r.campoAliquotaICMS;
            txtExemploCstIcms.Text = r.CST_ICMS;
        }

        /// <summary>
        /// Shared handler for the mapped combos and for the start-row control's ValueChanged event.
        /// Every change simply rebuilds the preview.
        /// </summary>
        private void cmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            AtualizarTela();
        }

        /// <summary>
        /// The button stays disabled for the whole import. It is re-enabled only when validation
        /// fails, because a finished import closes the form.
        /// </summary>
        private void cmdImportar_Click(object sender, EventArgs e)
        {
            cmdImportar.Enabled = false;
            Application.DoEvents();
            DadosEstoque = new StringBuilder();

            if (string.IsNullOrWhiteSpace(cmbCodigo.Text))
            {
                Message_Box.Error("Campo Código Obrigatório", "Erro", false);
                cmdImportar.Enabled = true;
                return;
            }

            if (string.IsNullOrWhiteSpace(cmbDescricao.Text))
            {
                Message_Box.Error("Campo Descrição Obrigatório", "Erro", false);
                cmdImportar.Enabled = true;
                return;
            }

            // Same 1-based to 0-based conversion as the preview, so the preview row is the first
            // row imported.
            int linhaDados = (int)(this.txtRegistroInicial.Value - 1);
            using(var db = new Entities(JetLojaSQL.StringConnection()))
            {
                int qtdReg = excelDataSet.Tables[0].Rows.Count;
                for (var i = linhaDados; i < qtdReg; i++)
                {
                    // The label shows the 0-based index, so the second row of a ten-row sheet
                    // reads "1 de 10".
                    lblProgresso.Text = i.ToString() + " de " + qtdReg.ToString();
                    Application.DoEvents();
                    RegConvertido reg = ConverteReg(excelDataSet.Tables[0].Rows[i]);
                    // Rows with no code, after any fallback to the second code, are skipped
                    // entirely, including their stock.
                    if(string.IsNullOrWhiteSpace(reg.CodBar)) continue;
                    // The stock line is recorded before any lookup, so it is kept even if the
                    // product is later skipped. Replacing the comma makes the quantity use a dot
                    // whatever the culture: 12,5 becomes 12.5.
                    if(reg.Estoque > 0)
                        DadosEstoque.AppendLine(reg.CodBar + "," + reg.Estoque.ToString().Replace(",", "."));
                    M_Item mitem = db.M_Item.Include("Mercadoria").Where(mi => mi.codbar == reg.CodBar).FirstOrDefault();
                    // An unknown code needs a description to be created. The NCM passes through
                    // the same 8-digit normalisation, so a missing NCM becomes an empty string.
                    if (mitem is null)
                    {
                        if (string.IsNullOrWhiteSpace(reg.Descricao)) continue;
                        daoMercadorias.CadastrarNovaMercadoria(reg.CodBar, reg.Descricao, reg.PrecoVenda, "M", reg.SiglaUnidade, 
                            reg.AliquotaICMS, reg.CST_ICMS, (reg.NCM ?? "").PadRight(8, '0').Substring(0, 8).Replace("00000000", ""));
                        // Without extra fields, the new product is complete. Otherwise it is read
                        // back by code so the extra fields can be applied to it.
                        if (!TemCamposExtras(reg))
                            continue;
                        //Recuperar o registro criado
                        mitem = db.M_Item.Include("Mercadoria").Where(mi => mi.codbar == reg.CodBar).FirstOrDefault();
                        if (mitem is null) continue;
                    }
                    else
                    {
                        // For existing products, only non-blank text and non-zero prices overwrite
                        // stored values. Empty cells leave the current data alone.
                        if (!string.IsNullOrWhiteSpace(reg.Descricao))
                            mitem.Mercadoria.descricao = reg.Descricao;
                        if (reg.PrecoVenda != 0)
                            mitem.Mercadoria.venda = reg.PrecoVenda;
                        if (!string.IsNullOrWhiteSpace(reg.NCM))
                            mitem.Mercadoria.clas_fisc = reg.NCM.PadRight(8, '0').Substring(0, 8).Replace("00000000", "");
                        // The raw cell is checked as well as the mapping because SiglaUnidade
                        // returns "UN" for a blank cell. Without this check, a blank cell would
                        // reset the unit to UN. The comparison ignores case.
                        if (!string.IsNullOrWhiteSpace(cmbSiglaUnidade.Text) &&
                            !string.IsNullOrWhiteSpace(excelDataSet.Tables[0].Rows[i][cmbSiglaUnidade.Text].ToString()) &&
                            reg.SiglaUnidade.ToUpper() != mitem.Mercadoria.sigla_unidade.ToUpper())
                        {
                            //Criar nova unidade caso não exista
                            var novaUnid = db.Unidade.Where(su => su.sigla_unid.ToUpper() == reg.SiglaUnidade.ToUpper()).FirstOrDefault();
                            // A missing unit is added to the context and is stored by the next
                            // SaveChanges, together with the product change.
                            if (novaUnid is null)
                            {
                                novaUnid = new Unidade();
                                novaUnid.sigla_unid = reg.SiglaUnidade.ToUpper();
                                novaUnid.Desc_Unid = reg.SiglaUnidade;
                                novaUnid.@operator = "ImpExcel";
                                novaUnid.dtmodify = DateTime.Now;
                                db.Unidade.Add(novaUnid);
                            }
                            mitem.Mercadoria.Unidade = novaUnid;
                        }
                        // An aliquot id is looked up only when a CST or a non-zero rate is
                        // present. Otherwise the product keeps its current aliquot.
                        if (!string.IsNullOrWhiteSpace(reg.CST_ICMS) ||
                            (reg.AliquotaICMS.GetValueOrDefault() != 0))
                        {
                            var id_aliq = daoAliquotas.Get_IdAliq(reg.AliquotaICMS, reg.CST_ICMS, false);
                            mitem.Mercadoria.id_aliq = id_aliq;
                        }
                        // Every updated product is stamped with the operator and time, and both
                        // the item and its product are marked active again.
                        mitem.Mercadoria.@operator = NtClass.Login.Operador;
                        mitem.Mercadoria.dtmodify = DateTime.Now;
                        mitem.inativa = false;
                        mitem.Mercadoria.inativa = false;
                        // When no extra fields are present, the changes are saved here and the row
                        // ends.
                        if (!TemCamposExtras(reg))
                        {
                            //Salvar alterações feitas em mercadorias
                            db.SaveChanges();
                            continue;
                        }
                    }

                    //Campos extras
                    if (reg.PrecoCompra != 0)
                        mitem.compra = reg.PrecoCompra;
                    // The raw text is parsed again so that an empty cell, which also yields 0,
                    // does not overwrite the wholesale price. A cell that really holds 0 is
                    // applied.
                    if (decimal.TryParse(reg.campoAtacado, out _) && reg.PrecoAtacado >= 0)
                        mitem.Mercadoria.VendaAtacado = reg.PrecoAtacado;
                    // Same rule as the wholesale price: only a cell that parses sets the minimum
                    // stock, and zero counts.
                    if (decimal.TryParse(reg.campoEstoqueMinimo, out _) && reg.EstoqueMinimo >= 0)
                        mitem.Mercadoria.estoque_minimo = reg.EstoqueMinimo;
                    // CEST is normalised to 7 digits, and an all-zero value becomes empty.
                    if (!string.IsNullOrWhiteSpace(reg.CEST))
                        mitem.Mercadoria.cest = reg.CEST.PadRight(7, '0').Substring(0, 7).Replace("0000000", "");
                    if (!string.IsNullOrWhiteSpace(reg.NomeGrupo))
                    {
                        //Criar novo grupo caso não exista
                        var novoGrupo = db.Grupo.Where(g => g.desc_grupo.ToUpper() == reg.NomeGrupo.ToUpper()).FirstOrDefault();
                        // Group names match case-insensitively. A new group takes the highest
                        // existing id plus one, or 1 when the table is empty. Its name is cut to
                        // 30 characters, so "Bebidas" is padded and then trimmed back to
                        // "Bebidas".
                        if (novoGrupo is null)
                        {
                            var maxGrpCod = db.Grupo.OrderByDescending(g => g.id_grupo).FirstOrDefault();
                            var cod = 1;
                            if (maxGrpCod != null)
                                cod = maxGrpCod.id_grupo + 1;
                            novoGrupo = new Grupo { id_grupo = cod, desc_grupo = reg.NomeGrupo.PadRight(30).Substring(0, 30).Trim(), obs = "", @operator = "ImpExcel", dtmodify = DateTime.Now };
                            db.Grupo.Add(novoGrupo);
                        }
                        mitem.Mercadoria.Grupo = novoGrupo;
                    }
                    // Saves the base update together with the extra fields, any new unit and any
                    // new group in one call.
                    db.SaveChanges();

                    //Código alternativo caso tenha coluna 2ºCodigo
                    if (!string.IsNullOrWhiteSpace(reg.SegundoCodigo))
                    {
                        M_Item mi2 = db.M_Item.Include("Mercadoria").Where(mi => mi.codbar == reg.SegundoCodigo).FirstOrDefault();
                        // A second code that already exists is left as it is, whichever product it
                        // belongs to.
                        if (mi2 != null) continue;
                        mi2 = new M_Item();
                        mi2.codbar = reg.SegundoCodigo;
                        mi2.id_merc = mitem.Mercadoria.id_merc;
                        mi2.compra = reg.PrecoCompra;
                        mi2.estoque = 0;
                        db.M_Item.Add(mi2);
                        db.SaveChanges();
                    }
                }
                lblProgresso.Text = "Importação Concluída";

                // The stock file is written next to the workbook and replaces any earlier
                // AcertoEstoque.txt there.
                if(DadosEstoque.Length > 0)
                {
                    var dir = Path.GetDirectoryName(txtFileName.Text);
                    dir = Path.Combine(dir, "AcertoEstoque.txt");
                    File.WriteAllText(dir, DadosEstoque.ToString());
                    MessageBox.Show("Arquivo para Acerto de estoque gerado em \n" + dir, "Acerto de Estoque",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            // Closing triggers FormClosing, which saves the mapping used for this import.
            this.Close();
        }

        /// <summary>
        /// Reads each field only when its combo names a column. Unmapped text stays null, and
        /// unmapped numbers stay 0. TryParse uses the current culture and leaves 0 when the text
        /// does not parse.
        /// </summary>
        private RegConvertido ConverteReg(DataRow row)
        {
            RegConvertido r = new RegConvertido();
            if (row is null) return r;
            if (!string.IsNullOrWhiteSpace(cmbCodigo.Text))
                r.CodBar = row[cmbCodigo.Text].ToString();
            if (!string.IsNullOrWhiteSpace(cmbDescricao.Text))
                r.Descricao = row[cmbDescricao.Text].ToString();
            if (!string.IsNullOrWhiteSpace(cmbPrecoVenda.Text))
            {
                r.campoVenda = row[cmbPrecoVenda.Text].ToString();
                decimal.TryParse(r.campoVenda, out r.PrecoVenda);
            }
            if (!string.IsNullOrWhiteSpace(cmbPrecoCompra.Text))
            {
                r.campoCompra = row[cmbPrecoCompra.Text].ToString();
                decimal.TryParse(r.campoCompra, out r.PrecoCompra);
            }
            if (!string.IsNullOrWhiteSpace(cmbSegundoCodigo.Text))
            {
                // When the code cell is blank, the second-code column is used as the main code and
                // SegundoCodigo stays null. For example, code "" with second code "789" gives
                // CodBar "789".
                if (string.IsNullOrWhiteSpace(r.CodBar))
                    r.CodBar = row[cmbSegundoCodigo.Text].ToString();
                else
                    r.SegundoCodigo = row[cmbSegundoCodigo.Text].ToString();
            }
            if (!string.IsNullOrWhiteSpace(cmbSiglaUnidade.Text))
                r.SiglaUnidade = row[cmbSiglaUnidade.Text].ToString();
            if (!string.IsNullOrWhiteSpace(cmbPrecoAtacado.Text))
            {
                r.campoAtacado = row[cmbPrecoAtacado.Text].ToString();
                decimal.TryParse(r.campoAtacado, out r.PrecoAtacado);
            }
            if (!string.IsNullOrWhiteSpace(cmbEstoque.Text))
            {
                r.campoEstoque = row[cmbEstoque.Text].ToString();
                decimal.TryParse(r.campoEstoque, out r.Estoque);
            }
            if (!string.IsNullOrWhiteSpace(cmbEstoqueMinimo.Text))
            {
                r.campoEstoqueMinimo = row[cmbEstoqueMinimo.Text].ToString();
                decimal.TryParse(r.campoEstoqueMinimo, out r.EstoqueMinimo);
            }
            // Dots and spaces are removed, and the result is padded or cut to 8 digits.
            // "2202.10.00" becomes "22021000", "2202" becomes "22020000", and an empty cell
            // becomes "00000000" and then "".
            if (!string.IsNullOrWhiteSpace(cmbNCM.Text))
                r.NCM = row[cmbNCM.Text].ToString().Replace(".","").Replace(" ","").PadRight(8, '0').Substring(0, 8).Replace("00000000", "");
            if (!string.IsNullOrWhiteSpace(cmbCEST.Text))
                r.CEST = row[cmbCEST.Text].ToString().Replace(".","").Replace(" ","").PadRight(7, '0').Substring(0, 7).Replace("0000000", "");
            if (!string.IsNullOrWhiteSpace(cmbNomeGrupo.Text))
                r.NomeGrupo = row[cmbNomeGrupo.Text].ToString();
            if (!string.IsNullOrWhiteSpace(cmbCstIcms.Text))
                r.CST_ICMS = row[cmbCstIcms.Text].ToString();
            if (!string.IsNullOrWhiteSpace(cmbAliquotaIcms.Text))
            {
                r.campoAliquotaICMS = row[cmbAliquotaIcms.Text].ToString();
                decimal ali;
                // A percent sign is dropped before parsing, and a value strictly between 0 and 1
                // is read as a fraction: 0.18 becomes 18. If parsing fails, AliquotaICMS stays
                // null.
                if (decimal.TryParse(r.campoAliquotaICMS.Replace("%", ""), out ali))
                {
                    if (ali > 0 && ali < 1) ali *= 100;
                    r.AliquotaICMS = ali;
                }
            }
            return r;
        }

        /// <summary>
        /// True when the row carries any value that is handled after the base create or update.
        /// Prices and minimum stock count only when strictly positive. Stock is not included, since
        /// it only goes to the text file.
        /// </summary>
        private bool TemCamposExtras(RegConvertido convertido)
        {
            return
                !string.IsNullOrWhiteSpace(convertido.SegundoCodigo) || 
                convertido.PrecoAtacado > 0 || 
                convertido.PrecoCompra > 0 || 
                convertido.EstoqueMinimo > 0 || 
                !string.IsNullOrWhiteSpace(convertido.CEST)
                ||
                !string.IsNullOrWhiteSpace(convertido.NomeGrupo);
        }

        /// <summary>
        /// The JSON file is written to the current working directory, which is the same relative
        /// path recuperarPreferencia reads. Column names are stored rather than positions.
        /// </summary>
        private void salvarPreferencia()
        {
            if (preferenciaMercadoria != null)
            {
                preferenciaMercadoria.Codigo = cmbCodigo.Text;
                preferenciaMercadoria.Descricao = cmbDescricao.Text;
                preferenciaMercadoria.Venda = cmbPrecoVenda.Text;
                preferenciaMercadoria.Compra = cmbPrecoCompra.Text;
                preferenciaMercadoria.RegistroInicial = (int)txtRegistroInicial.Value;
                preferenciaMercadoria.SegundoCodigo = cmbSegundoCodigo.Text;
                preferenciaMercadoria.SiglaUnidade = cmbSiglaUnidade.Text;
                preferenciaMercadoria.PrecoAtacado = cmbPrecoAtacado.Text;
                preferenciaMercadoria.Estoque = cmbEstoque.Text;
                preferenciaMercadoria.EstoqueMinimo = cmbEstoqueMinimo.Text;
                preferenciaMercadoria.NCM = cmbNCM.Text;
                preferenciaMercadoria.CEST = cmbCEST.Text;
                preferenciaMercadoria.NomeGrupo = cmbNomeGrupo.Text;
                preferenciaMercadoria.CstIcms = cmbCstIcms.Text;
                preferenciaMercadoria.AliquotaIcms = cmbAliquotaIcms.Text;
                string json = new JavaScriptSerializer().Serialize(preferenciaMercadoria);
                File.WriteAllText("ImportarExcelMercadoria.json", json);
            }
        }

        /// <summary>
        /// A saved column is applied only if the loaded sheet still has a column with that name, so
        /// each field falls back to its default separately. A saved empty selection matches the
        /// leading "" entry. Each assignment fires the preview handler.
        /// </summary>
        private void recuperarPreferencia()
        {
            if (File.Exists("ImportarExcelMercadoria.json"))
                preferenciaMercadoria = new JavaScriptSerializer().Deserialize<PreferenciaMercadoria>(File.ReadAllText("ImportarExcelMercadoria.json"));
            else
                preferenciaMercadoria = new PreferenciaMercadoria();
            if (colNames.Contains(preferenciaMercadoria.Codigo))
                cmbCodigo.Text = preferenciaMercadoria.Codigo;
            if (colNames.Contains(preferenciaMercadoria.Descricao))
                cmbDescricao.Text = preferenciaMercadoria.Descricao;
            if (colNames.Contains(preferenciaMercadoria.Venda))
                cmbPrecoVenda.Text = preferenciaMercadoria.Venda;
            if (colNames.Contains(preferenciaMercadoria.Compra))
                cmbPrecoCompra.Text = preferenciaMercadoria.Compra;
            if (preferenciaMercadoria.RegistroInicial > 0)
                txtRegistroInicial.Value = preferenciaMercadoria.RegistroInicial;
            if (colNames.Contains(preferenciaMercadoria.SegundoCodigo))
                cmbSegundoCodigo.Text = preferenciaMercadoria.SegundoCodigo;
            if (colNames.Contains(preferenciaMercadoria.SiglaUnidade))
                cmbSiglaUnidade.Text = preferenciaMercadoria.SiglaUnidade;
            if (colNames.Contains(preferenciaMercadoria.PrecoAtacado))
                cmbPrecoAtacado.Text = preferenciaMercadoria.PrecoAtacado;
            if (colNames.Contains(preferenciaMercadoria.Estoque))
                cmbEstoque.Text = preferenciaMercadoria.Estoque;
            if (colNames.Contains(preferenciaMercadoria.EstoqueMinimo))
                cmbEstoqueMinimo.Text = preferenciaMercadoria.EstoqueMinimo;
            if (colNames.Contains(preferenciaMercadoria.NCM))
                cmbNCM.Text = preferenciaMercadoria.NCM;
            if (colNames.Contains(preferenciaMercadoria.CEST))
                cmbCEST.Text = preferenciaMercadoria.CEST;
            if (colNames.Contains(preferenciaMercadoria.NomeGrupo))
                cmbNomeGrupo.Text = preferenciaMercadoria.NomeGrupo;
            if (colNames.Contains(preferenciaMercadoria.CstIcms))
                cmbCstIcms.Text = preferenciaMercadoria.CstIcms;
            if (colNames.Contains(preferenciaMercadoria.AliquotaIcms))
                cmbAliquotaIcms.Text = preferenciaMercadoria.AliquotaIcms;
        }

        /// <summary>
        /// One converted sheet row. The campo* strings keep the raw cell text for the preview and
        /// let the import tell an empty cell from a zero. The decimals are fields rather than
        /// properties because ConverteReg passes them to TryParse as out arguments.
        /// </summary>
        class RegConvertido
        {
            public string CodBar { get; set; }
            public string Descricao { get; set; }
            public string campoVenda { get; set; }
            public string campoCompra { get; set; }
            public decimal PrecoVenda = 0;
            public decimal PrecoCompra = 0;
            public string SegundoCodigo { get; set; }
            private string siglaUnidade = "";
            /// <summary>
            /// Reading this property never returns blank: an empty or whitespace unit becomes "UN".
            /// </summary>
            public string SiglaUnidade { 
                get
                {
                    if (string.IsNullOrWhiteSpace(siglaUnidade))
                        return "UN";
                    return siglaUnidade;
                }
                set => siglaUnidade = value;
            }
            public string campoAtacado { get; set; }
            public decimal PrecoAtacado = 0;
            public string campoEstoque { get; set; }
            public decimal Estoque = 0;
            public string campoEstoqueMinimo { get; set; }
            public decimal EstoqueMinimo = 0;
            public string NCM { get; set; }
            public string CEST { get; set; }
            public string NomeGrupo { get; set; }
            public string CST_ICMS { get; set; }
            public string campoAliquotaICMS { get; set; }
            /// <summary>
            /// Null when no rate column is mapped or the cell does not parse. The import reads it
            /// with GetValueOrDefault.
            /// </summary>
            public decimal? AliquotaICMS = null;
        }

        /// <summary>
        /// Mapping persisted by JavaScriptSerializer through its public properties. Each string
        /// holds a sheet column name, and RegistroInicial holds the 1-based start row.
        /// </summary>
        class PreferenciaMercadoria
        {
            public string Codigo { get; set; }
            public string Descricao { get; set; }
            public string Venda { get; set; }
            public string Compra { get; set; }
            public bool PulaPrimeiraLinha { get; set; }
            public int RegistroInicial { get; set; }
            public string SegundoCodigo { get; set; }
            public string SiglaUnidade { get; set; }
            public string PrecoAtacado { get; set; }
            public string Estoque { get; set; }
            public string EstoqueMinimo { get; set; }
            public string NCM { get; set; }
            public string CEST { get; set; }
            public string NomeGrupo { get; set; }
            public string CstIcms { get; set; }
            public string AliquotaIcms { get; set; }
        }
    }
}
