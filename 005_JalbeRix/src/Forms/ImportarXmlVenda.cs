/*
 * A Windows form that collects XML files from a file dialog or a folder tree, lists them in a grid
 * with an imported flag, and imports them. Import splits each file's text on the CFe/CFeCanc tags.
 * Fragments starting with <infCFe go to the ImportarXmlSat delegate, and the rest go to
 * daoVendas.ImportarXml. listaXmls is the grid's data source and is rebuilt and rebound after each
 * change. After an import with failures, only the failed files remain in it.
 */
using Newtonsoft.Json;
using NtClass.Code;
using NtClass.Controls;
using JalbeRix.DAL;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NtClass.Forms;
using System.IO;

namespace JalbeRix.Forms
{
    public class ImportarXmlVenda : NtClass.Forms.ntFormBase
    {
        #region Variáveis Globais

        private OpenFileDialog openFileDialog1;

        private DataGridViewTextBoxColumn clFileName;

        private DataGridViewCheckBoxColumn clBdSaved;
        protected NtClass.Controls.ntGrid ntGrid1;
        protected Button btnImportar;
        protected Button btnLocalizarXML;
        /// <summary>
        /// Set by the caller before import. While it is null, fragments starting with &lt;infCFe
        /// are skipped.
        /// </summary>
        public Func<string, bool> ImportarXmlSat = null;
        /// <summary>
        /// Null until the first file is added. Import returns at once while it is null.
        /// </summary>
        protected List<ItemXMLBD> listaXmls = null;
        protected NtClass.Controls.ntButton btnAdicionarPasta;
        private FolderBrowserDialog folderBrowserDialog1;
        private System.ComponentModel.IContainer components = null;
        #endregion Variáveis Globais

        public ImportarXmlVenda()
        {
            InitializeComponent();
            base.SempreEditando = true;
        }

        protected void SalvarXmlVenda_Load(object sender, EventArgs e)
        {
            // The grid shows only the two designer columns, bound by DataPropertyName.
            this.ntGrid1.AutoGenerateColumns = false;
        }

        protected void AdicionarArquivos(string diretorio)
        {
            // Only files directly in this folder are scanned. Any extension ending in XML, in any
            // letter case, is accepted.
            if (!Directory.Exists(diretorio)) return;

            String[] arquivos = Directory.GetFiles(diretorio);

            foreach (String f in arquivos)
            {
                FileInfo fInfo = new FileInfo(f);

                if (!fInfo.Extension.ToUpper().EndsWith("XML"))
                    continue;                

                ItemXMLBD novo = new ItemXMLBD()
                    {
                        FInfo = fInfo,
                        BdSaved = false,
                    };

                // Files are appended without a duplicate check, so adding the same folder twice
                // lists its files twice.
                listaXmls.Add(novo);
            }
        }

        protected void AdicionarArquivosESubdiretorios(string diretorio)
        {
            if (!Directory.Exists(diretorio)) return;

            AdicionarArquivos(diretorio);

            String[] subdiretorios = Directory.GetDirectories(diretorio);

            foreach (String s in subdiretorios)
            {
                AdicionarArquivosESubdiretorios(s);
            }

            // Sorting and rebinding happen at each recursion level. The last pass, at the top
            // folder, leaves the whole list newest first by last write time.
            listaXmls = listaXmls.OrderByDescending(o => o.DataHora).ToList();
            ntGrid1.DataSource = listaXmls;
        }
        /// <summary>
        /// One grid row per file. FileName and DataHora read through FInfo, so FInfo must be set
        /// before the row is shown or sorted.
        /// </summary>
        protected class ItemXMLBD
        {
            public FileInfo FInfo { get; set; }
            public String FileName {
                get
                {
                    return this.FInfo.Name;
                }
            }
            public Boolean BdSaved { get; set; }

            public DateTime DataHora
            {
                get
                {
                    return this.FInfo.LastWriteTime;
                }
            }

        }

        protected void btnImportar_Click_1(object sender, EventArgs e)
        {
            if (listaXmls == null)
                return;

            // These are the split separators. Each CFe or CFeCanc body becomes its own fragment,
            // and any text outside those tags becomes fragments too.
            string[] CFes ={ "<CFe>", "</CFe>", "<CFeCanc>", "</CFeCanc>" };

            foreach (ItemXMLBD xml in listaXmls)
            {
                // Selects the grid row of the file being processed and scrolls so it sits about
                // five rows below the top.
                foreach (DataGridViewRow row in ntGrid1.Rows)
                {
                    if (row.Cells["clFileName"].Value.ToString() == xml.FileName)
                    {
                        ntGrid1.Rows[row.Index].Selected = true;
                        ntGrid1.Rows[row.Index].Cells[0].Selected = true;
                        if (ntGrid1.SelectedRows[0].Index > 5)
                            ntGrid1.FirstDisplayedScrollingRowIndex = ntGrid1.SelectedRows[0].Index - 5;
                        else
                            ntGrid1.FirstDisplayedScrollingRowIndex = 0;
                    }
                }

                // Files already imported are skipped, so pressing the button again retries only
                // the failures.
                if (xml.BdSaved)
                    continue;

                if (!File.Exists(xml.FInfo.FullName)) continue;

                var arquivo = File.ReadAllText(xml.FInfo.FullName);
                var xmls = arquivo.Split(CFes, StringSplitOptions.RemoveEmptyEntries);
                // satOk starts true and is combined with AND, so one failed SAT fragment fails the
                // file. outroOk starts false and is combined with OR, so one successful non-SAT
                // fragment is enough.
                bool satVisto = false, satOk = true, outroOk = false;
                foreach (string x in xmls)
                {
                    if (x.StartsWith("<infCFe"))//SAT
                    {
                        if (ImportarXmlSat != null)
                        {
                            satVisto = true;
                            satOk = ImportarXmlSat(x) && satOk;
                        }
                    }
                    else
                    {
                        try
                        {
                            outroOk = daoVendas.ImportarXml(x) || outroOk;
                        }
                        catch (Exception ex)
                        {
                            // The error is shown and that fragment counts as not imported. The
                            // loop goes on with the next fragment.
                            ntClass.Forms.Message_Box.Error(ex.Message, "Erro", false);
                        }
                    }
                }
                // When any fragment went to the SAT delegate, the SAT result alone decides. Two
                // SAT fragments with one failing give false even if other fragments imported.
                xml.BdSaved = satVisto ? satOk : outroOk;
                ntGrid1.Refresh();
            }

            int importacoesErradas = listaXmls.Count(xml => !xml.BdSaved);
            if (importacoesErradas > 0)
            {
                System.Windows.Forms.MessageBox.Show(
                    "Foi encontrado " + importacoesErradas.ToString() + " xmls com erros", "Falhas na importação",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                // Imported files are dropped, leaving only the failures in the list and the grid.
                listaXmls = listaXmls.Where(xml => !xml.BdSaved).ToList();
                ntGrid1.DataSource = listaXmls;
            }
            else
                System.Windows.Forms.MessageBox.Show("Arquivos XML importados com sucesso");
        }

        #region Buscar Nota

        protected void btnLocalizar_Click(object sender, EventArgs e)
        {
            openFileDialog1.Filter = "XMLs de venda (*.xml)|*.xml";
            openFileDialog1.FileName = "";
            openFileDialog1.Multiselect = true;
            openFileDialog1.InitialDirectory = "CopiaSeguranca";

            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (listaXmls == null)
                    listaXmls = new List<ItemXMLBD>();

                foreach (string file in openFileDialog1.FileNames)
                {
                    FileInfo fInfo = new FileInfo(file);

                    ItemXMLBD novo = new ItemXMLBD()
                    {
                        FInfo = fInfo,
                        BdSaved = false,
                    };
                    listaXmls.Add(novo);
                }

                // Newly chosen files are sorted together with those already listed, newest first.
                listaXmls = listaXmls.OrderByDescending(o => o.DataHora).ToList();
                ntGrid1.DataSource = listaXmls; 
            }
        }
        #endregion

        protected void btnAdicionarPasta_Click(object sender, EventArgs e)
        {
            // The list must exist before the recursive scan, which adds to it without checking for
            // null.
            if (listaXmls == null)
                listaXmls = new List<ItemXMLBD>();

            folderBrowserDialog1.Description = "Pasta com os xmls do SAT";

            if(folderBrowserDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                AdicionarArquivosESubdiretorios(folderBrowserDialog1.SelectedPath);
            }         
        }

        #region Windows Form Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnImportar = new System.Windows.Forms.Button();
            this.btnLocalizarXML = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.ntGrid1 = new NtClass.Controls.ntGrid();
            this.clFileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clBdSaved = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.btnAdicionarPasta = new NtClass.Controls.ntButton();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnImportar
            // 
            this.btnImportar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnImportar.Location = new System.Drawing.Point(605, 293);
            this.btnImportar.Name = "btnImportar";
            this.btnImportar.Size = new System.Drawing.Size(75, 25);
            this.btnImportar.TabIndex = 2;
            this.btnImportar.Text = "Importar";
            this.btnImportar.UseVisualStyleBackColor = true;
            this.btnImportar.Click += new System.EventHandler(this.btnImportar_Click_1);
            // 
            // btnLocalizarXML
            // 
            this.btnLocalizarXML.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLocalizarXML.Location = new System.Drawing.Point(303, 293);
            this.btnLocalizarXML.Name = "btnLocalizarXML";
            this.btnLocalizarXML.Size = new System.Drawing.Size(174, 25);
            this.btnLocalizarXML.TabIndex = 0;
            this.btnLocalizarXML.Text = "Adicionar arquivos XMLs";
            this.btnLocalizarXML.UseVisualStyleBackColor = true;
            this.btnLocalizarXML.Click += new System.EventHandler(this.btnLocalizar_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // ntGrid1
            // 
            this.ntGrid1.AllowUserToAddRows = false;
            this.ntGrid1.AllowUserToDeleteRows = false;
            this.ntGrid1.AllowUserToOrderColumns = true;
            this.ntGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ntGrid1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.ntGrid1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.ntGrid1.BackgroundColor = System.Drawing.Color.White;
            this.ntGrid1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ntGrid1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clFileName,
            this.clBdSaved});
            this.ntGrid1.Location = new System.Drawing.Point(12, 12);
            this.ntGrid1.MultiSelect = false;
            this.ntGrid1.Name = "ntGrid1";
            this.ntGrid1.ReadOnly = true;
            this.ntGrid1.RowHeadersWidth = 25;
            this.ntGrid1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ntGrid1.Size = new System.Drawing.Size(662, 276);
            this.ntGrid1.TabIndex = 3;
            // 
            // clFileName
            // 
            this.clFileName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.clFileName.DataPropertyName = "FileName";
            this.clFileName.HeaderText = "Nome do Arquivo";
            this.clFileName.Name = "clFileName";
            this.clFileName.ReadOnly = true;
            // 
            // clBdSaved
            // 
            this.clBdSaved.DataPropertyName = "BdSaved";
            this.clBdSaved.HeaderText = "Importado";
            this.clBdSaved.Name = "clBdSaved";
            this.clBdSaved.ReadOnly = true;
            this.clBdSaved.Width = 79;
            // 
            // btnAdicionarPasta
            // 
            this.btnAdicionarPasta.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdicionarPasta.Location = new System.Drawing.Point(483, 293);
            this.btnAdicionarPasta.Name = "btnAdicionarPasta";
            this.btnAdicionarPasta.Size = new System.Drawing.Size(116, 25);
            this.btnAdicionarPasta.TabIndex = 1;
            this.btnAdicionarPasta.Text = "Adicionar Pastas";
            this.btnAdicionarPasta.UseVisualStyleBackColor = true;
            this.btnAdicionarPasta.Click += new System.EventHandler(this.btnAdicionarPasta_Click);
            // 
            // ImportarXmlVenda
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(686, 321);
            this.Controls.Add(this.btnAdicionarPasta);
            this.Controls.Add(this.ntGrid1);
            this.Controls.Add(this.btnLocalizarXML);
            this.Controls.Add(this.btnImportar);
            this.Name = "ImportarXmlVenda";
            this.ShowInTaskbar = false;
            this.Text = "Importar XML de venda";
            this.Load += new System.EventHandler(this.SalvarXmlVenda_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Windows Form Designer
    }
}
