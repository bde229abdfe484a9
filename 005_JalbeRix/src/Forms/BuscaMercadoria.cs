/*
 * A merchandise search dialog: the user types a key, runs a search on the chosen column and picks
 * a row, whose barcode is left in codbar for the caller. The header clicked last decides the
 * search (code, reference or description). That choice lives in preferenciasTela, which is loaded
 * on Load and saved on FormClosing. Each search queries daoMercadorias and applies the price
 * filter. Rows are then fed from a new background thread, one by one, onto the UI thread. A shared
 * counter makes an older load stop when a newer search starts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NtClass;
using NtClass.Controls;
using NtClass.Forms;
using JalbeRix.DAL;

namespace JalbeRix.Forms
{
    public class BuscaMercadoria : ntFormResizable
    {
        #region [ Free Mothods ]
        const string colCodigo = "Código";
        const string colDescricao = "Descrição";
        const string colReferencia = "Ref.";

        /// <summary>
        /// Paints the header of the current search column light green and every other header gray,
        /// so the user can see which field a search will use.
        /// </summary>
        private void AtualizarTela()
        {
            foreach (var col in ntGrid1.Columns.Cast<DataGridViewColumn>())
            {
                if (col.Name == this.preferenciasTela.colSelected)
                {
                    col.HeaderCell.Style = styleSelected;
                }
                else
                {
                    col.HeaderCell.Style = styleDefault;
                }
            }
        }

        /// <summary>
        /// A negative filtroPreco turns the filter off and returns the list untouched. The
        /// comparison is strict: with filtroPreco 100 and prices 50, 100 and 150, only the 50 item
        /// is kept and the warning label becomes visible. When nothing is removed, the label text
        /// is still updated but it stays hidden.
        /// </summary>
        private List<DAL.daoMercadorias.PocoMerc> FiltroPreco(List<DAL.daoMercadorias.PocoMerc> tabelaCompleta)
        {
            if (this.preferenciasTela.filtroPreco < 0)
                return tabelaCompleta;

            this.lblFiltroPreco.Text = string.Format("Mercadorias com valor acima de R$ {0} excluídas da pesquisa", this.preferenciasTela.filtroPreco.ToString("0.00"));

            var list = tabelaCompleta.Where(fp => fp.precoVenda < this.preferenciasTela.filtroPreco).ToList();
            this.lblFiltroPreco.Visible = (list.Count != tabelaCompleta.Count);
            return list;
        }
        #endregion

        #region [ Construtor ]
        bool Atacado = false;
        public BuscaMercadoria(bool atacado)
        {
            InitializeComponent();
            Atacado = atacado;

            // Header colours from AtualizarTela only show when visual styles are off for the
            // headers.
            ntGrid1.EnableHeadersVisualStyles = false;

            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = colCodigo, DataPropertyName = "codbar", AutoSizeMode = DataGridViewAutoSizeColumnMode.None, Width = 130 });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = colReferencia, DataPropertyName = "referencia", AutoSizeMode = DataGridViewAutoSizeColumnMode.None, Width = 60 });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = colDescricao, DataPropertyName = "descricao", AutoSizeMode = DataGridViewAutoSizeColumnMode.None, Width = 280 });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Venda", DataPropertyName = "precoVenda", AutoSizeMode = DataGridViewAutoSizeColumnMode.None, Width = 80 });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Un.", DataPropertyName = "sigla_unidade", AutoSizeMode = DataGridViewAutoSizeColumnMode.None, Width = 30 });
            // The stock column is added only when the system code is not "16", so the grid has
            // five or six columns.
            if (NtClass.ProtNt.dadosProtecao.CodigoSistema != "16")
            {
                ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Estoque", DataPropertyName = "estoque", AutoSizeMode = DataGridViewAutoSizeColumnMode.None, Width = 80 });
            }
            ntGrid1.ReadOnly = true;
            ntGrid1.AutoGenerateColumns = false;
        }

        /// <summary>
        /// Set only when a row is confirmed with Enter or a double click, just before the form
        /// closes. If the form is closed any other way, it keeps its previous value.
        /// </summary>
        public string codbar;

        /// <summary>
        /// Filled by ntLoadPreferences in the Load handler. Header clicks and searches read it
        /// afterwards.
        /// </summary>
        public BuscaMercadoria.Preferencias preferenciasTela;
        #endregion

        #region Eventos [ Load ]
        private void BuscaMercadoria_Load(object sender, EventArgs e)
        {
            ntLoadPreferences(out this.preferenciasTela);
            this.AtualizarTela();
        }
        #endregion

        #region Busca    
        public void BuscarPorDescricao(string chave)
        {
            var first = 0;
            var mercadorias = daoMercadorias.BuscarPorDescricao(chave);
            mercadorias = FiltroPreco(mercadorias);
            AtualizarTela();
            // Index of the first result whose description starts with the key, ignoring case.
            // AddRowSafe acts on it only when it is greater than zero.
            first = mercadorias.IndexOf(mercadorias.Where(i => i.descricao.StartsWith(chave, true, CultureInfo.InvariantCulture)).FirstOrDefault());
            
            // ToList hands the thread its own copy of the filtered list. Each search starts a new
            // thread, and older ones give way through the counter in ntGrid1_CarregaDataSource.
            Thread th = new Thread(() => ntGrid1_CarregaDataSource(mercadorias.ToList(), first));

            th.Start();
        }

        /// <summary>
        /// Consulta por codigo de barras.
        /// </summary>
        /// <param name="chave">Chave de pesquisa</param>
        public void BuscarPorCodigo(string chave)
        {
            var mercadorias = daoMercadorias.BuscarPorCodigo(chave);
            mercadorias = FiltroPreco(mercadorias);
            AtualizarTela();

            Thread th = new Thread(() => ntGrid1_CarregaDataSource(mercadorias.ToList()));

            th.Start();
        }

        private void BuscarPorReferencia(string chave)
        {
            var mercadorias = daoMercadorias.BuscarPorReferencia(chave);
            mercadorias = FiltroPreco(mercadorias);
            AtualizarTela();
            Thread th = new Thread(() => ntGrid1_CarregaDataSource(mercadorias.ToList()));

            th.Start();
        }


        #endregion

        #region [ Events ]

        #region ntText1
        /// <summary>
        /// Enter in the text box runs the same search as the button.
        /// </summary>
        private void ntText1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.CmdBusca_Click(sender, e);
                return;
            }
        }

        private void ntText1_TextChanged(object sender, EventArgs e)
        {
            this.EditMode = !string.IsNullOrWhiteSpace(this.ntText1.Text);
            return;
        }
        #endregion

        #region [ ntGrid1 ]

        /// <summary>
        /// Enter copies the Código cell of the selected row into codbar and closes the form. Any
        /// other key that maps to a letter or digit moves typing into the text box.
        /// </summary>
        private void ntGrid1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (ntGrid1.CurrentRow != null)
                {
                    codbar = ntGrid1.SelectedRows[0].Cells[colCodigo].Value.ToString();
                    this.Close();
                    return;
                }
            }
            else
            {
                // For letter and digit keys, the Keys value equals the character's uppercase code,
                // so the cast gives the typed character and letters always arrive in uppercase.
                char c = (char)e.KeyCode;
                if (char.IsLetterOrDigit(c))
                {
                    ntText1.Focus();
                    ntText1.Text = c.ToString();
                    // On the one-character text this puts the caret after the character, so typing
                    // goes on from there.
                    ntText1.Select(1, 1);
                }
            }
        }

        /// <summary>
        /// Clicking a header picks the search field. A column other than code, reference or
        /// description falls back to description. The old key is cleared and focus goes back to the
        /// text box.
        /// </summary>
        private void ntGrid1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            ntText1.Text = "";
            ntGrid grid = sender as ntGrid;
            var c = grid.Columns[e.ColumnIndex];
            switch (c.Name)
            {
                case colCodigo:
                    this.preferenciasTela.colSelected = c.Name;
                    break;
                case colDescricao:
                    this.preferenciasTela.colSelected = c.Name;
                    break;
                case colReferencia:
                    this.preferenciasTela.colSelected = c.Name;
                    break;
                default:
                    this.preferenciasTela.colSelected = colDescricao;
                    break;
            }
            AtualizarTela();
            ntText1.Focus();
            ntText1.Select();
        }

        private void ntGrid1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (ntGrid1.CurrentRow != null)
            {
            }
        }

        /// <summary>
        /// Reuses the Enter path, so a double click confirms the current row.
        /// </summary>
        private void ntGrid1_DoubleClick(object sender, EventArgs e)
        {
            this.ntGrid1_KeyDown(sender, new KeyEventArgs(Keys.Enter));
        }

        /// <summary>
        /// The lock serializes loads so that two threads never fill the grid at once. cargaAtual
        /// counts every load ever started.
        /// </summary>
        private readonly object cargaLock = new object();
        private int cargaAtual = 0;

        /// <summary>
        /// Each call takes a ticket from the counter. After getting the lock, and before every row,
        /// it checks whether a newer call has raised the counter, and stops if so. The newer thread
        /// waiting on the lock then starts from a hidden, cleared grid. The grid is shown again
        /// once more than 30 rows are in, so results appear early. It is also shown after the loop,
        /// even when the loop stopped early.
        /// </summary>
        private void ntGrid1_CarregaDataSource(List<DAL.daoMercadorias.PocoMerc> lPoco, int selectedRow = 0)
        {
            int carga = Interlocked.Increment(ref cargaAtual);
            lock (cargaLock)
            {
                if (carga != Thread.VolatileRead(ref cargaAtual)) return;
                ntGrid1_VisibleSafe(false);
                foreach (var poco in lPoco)
                {
                    if (carga != Thread.VolatileRead(ref cargaAtual)) break;
                    ntGrid1_AddRowSafe(poco, selectedRow);
                    if (ntGrid1.Rows.Count > 30) ntGrid1_VisibleSafe(true);
                }
                ntGrid1_VisibleSafe(true);
            }
        }

        private delegate void SafeCallDelegate(DAL.daoMercadorias.PocoMerc poco, int selectedRow);
        /// <summary>
        /// When called from the loading thread, it runs itself again through a blocking Invoke on
        /// the UI thread. Any exception from that call, such as the form already being closed, is
        /// dropped so the thread ends quietly. The values are placed by position, so their order
        /// must follow the columns added in the constructor.
        /// </summary>
        private void ntGrid1_AddRowSafe(DAL.daoMercadorias.PocoMerc poco, int selectedRow)
        {
            if (this.ntGrid1.InvokeRequired)
            {
                try
                {
                    SafeCallDelegate d = new SafeCallDelegate(ntGrid1_AddRowSafe);
                    this.ntGrid1.Invoke(d, new object[] { poco, selectedRow });
                }
                catch (Exception)
                {
                }
            }
            else
            {
                this.ntGrid1.Rows.Add(new object[] {
                                poco.codbar,
                                poco.referencia,
                                poco.descricao,
                                poco.precoVenda,
                                poco.sigla_unidade,
                                poco.estoque
                            });
                // The target row is selected right after it is added. With selectedRow 5, that
                // happens when the row count reaches 6. The row is then scrolled to the top of the
                // view.
                if (selectedRow > 0 && this.ntGrid1.Rows.Count == selectedRow + 1)
                {
                    ntGrid1.Rows[selectedRow].Selected = true;
                    ntGrid1.Rows[selectedRow].Cells[0].Selected = true;
                    ntGrid1.FirstDisplayedScrollingRowIndex = ntGrid1.SelectedRows[0].Index;
                    selectedRow = 0;
                }
            }
        }

        private delegate void SafeCallDelegate2(bool visible);
        /// <summary>
        /// Hiding the grid also clears its rows, which is how each load starts empty. Showing it
        /// moves focus to the grid when there are rows. With no rows, it selects the whole key in
        /// the text box so the user can retype it.
        /// </summary>
        private void ntGrid1_VisibleSafe(bool visible)
        {
            if (this.ntGrid1.InvokeRequired)
            {
                try
                {
                    SafeCallDelegate2 d = new SafeCallDelegate2(ntGrid1_VisibleSafe);
                    this.ntGrid1.Invoke(d, new object[] { visible });
                }
                catch (Exception)
                {
                }
            }
            else
            {
                this.ntGrid1.Visible = visible;
                if (!visible)
                    this.ntGrid1.Rows.Clear();
                else
                {
                    if (ntGrid1.Rows.Count > 0)
                        ntGrid1.Focus();
                    else
                    {
                        ntText1.Select();
                        ntText1.SelectAll();
                    }
                }
            }
        }

        
        #endregion

        /// <summary>
        /// The first Escape only clears a non-blank key. An Escape with an empty key closes the
        /// form. F11 runs the search.
        /// </summary>
        private void BuscaMercadoria_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                if (!(string.IsNullOrWhiteSpace(ntText1.Text)))
                {
                    ntText1.Text = "";
                    ntText1.Focus();
                    ntText1.Select();
                    return;
                }
                this.Close();
            }
            if (e.KeyCode == Keys.F11)
                CmdBusca_Click(sender, e);
        }

        /// <summary>
        /// An unknown column name searches by description, the same as the default.
        /// </summary>
        private void CmdBusca_Click(object sender, EventArgs e)
        {
            switch (this.preferenciasTela.colSelected)
            {
                case colCodigo:
                    BuscarPorCodigo(ntText1.Text);
                    break;
                case colReferencia:
                    this.BuscarPorReferencia(ntText1.Text);
                    break;
                case colDescricao:
                    BuscarPorDescricao(ntText1.Text);
                    break;
                default:
                    BuscarPorDescricao(ntText1.Text);
                    break;
            }
        }
        #endregion

        private void BuscaMercadoria_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.ntSavePreferences(this.preferenciasTela);
        }

        #region [ class preferencias ]
        public class Preferencias : ntFormBase.PreferenciasTela
        {
            /// <summary>
            /// Description is the default search column. A filtroPreco of -1 leaves the price
            /// filter off.
            /// </summary>
            public string colSelected = colDescricao;
            public string orderBy = "ASC";
            public decimal filtroPreco = -1;

            /// <summary>
            /// Restores the form and its grid through the base class helpers. frm must be a
            /// BuscaMercadoria for the cast to succeed.
            /// </summary>
            public override void RecuperarPreferencias()
            {
                BuscaMercadoria _form = (BuscaMercadoria)this.frm;
                this.RecuperarForm();
                this.RecuperarGrid(_form.ntGrid1);
            }

            public override void SalvarPreferencias()
            {
                BuscaMercadoria _form = (BuscaMercadoria)this.frm;
                this.SalvarForm();
                this.SalvarGrid(_form.ntGrid1);
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ntText1 = new NtClass.Controls.ntText();
            ntGrid1 = new NtClass.Controls.ntGrid();
            CmdBusca = new NtClass.Controls.ntButton();
            lblFiltroPreco = new NtClass.Controls.ntLabel();
            ((ISupportInitialize)ntGrid1).BeginInit();
            SuspendLayout();
            // 
            // ntText1
            // 
            this.ntText1.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.ntText1.Location = new System.Drawing.Point(14, 407);
            this.ntText1.Name = "ntText1";
            this.ntText1.Size = new System.Drawing.Size(669, 22);
            this.ntText1.TabIndex = 1;
            this.ntText1.TextAnterior = null;
            this.ntText1.TextChanged += new EventHandler(this.ntText1_TextChanged);
            this.ntText1.KeyDown += new KeyEventHandler(this.ntText1_KeyDown);
            // 
            // ntGrid1
            // 
            this.ntGrid1.AllowUserToAddRows = false;
            this.ntGrid1.AllowUserToDeleteRows = false;
            this.ntGrid1.AllowUserToOrderColumns = true;
            this.ntGrid1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.ntGrid1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.ntGrid1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.ntGrid1.BackgroundColor = System.Drawing.Color.White;
            this.ntGrid1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ntGrid1.Location = new System.Drawing.Point(14, 13);
            this.ntGrid1.MultiSelect = false;
            this.ntGrid1.Name = "ntGrid1";
            this.ntGrid1.ReadOnly = true;
            this.ntGrid1.RowHeadersWidth = 25;
            this.ntGrid1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.ntGrid1.Size = new System.Drawing.Size(711, 378);
            this.ntGrid1.TabIndex = 3;
            this.ntGrid1.CellDoubleClick += new DataGridViewCellEventHandler(this.ntGrid1_CellDoubleClick);
            this.ntGrid1.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.ntGrid1_ColumnHeaderMouseClick);
            this.ntGrid1.DoubleClick += new EventHandler(this.ntGrid1_DoubleClick);
            this.ntGrid1.KeyDown += new KeyEventHandler(this.ntGrid1_KeyDown);
            // 
            // CmdBusca
            // 
            this.CmdBusca.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.CmdBusca.Image = global::JalbeRix.Properties.Resources.lupa;
            this.CmdBusca.Location = new System.Drawing.Point(689, 397);
            this.CmdBusca.Name = "CmdBusca";
            this.CmdBusca.Size = new System.Drawing.Size(38, 38);
            this.CmdBusca.TabIndex = 5;
            this.CmdBusca.UseVisualStyleBackColor = true;
            this.CmdBusca.Click += new EventHandler(this.CmdBusca_Click);
            // 
            // lblFiltroPreco
            // 
            this.lblFiltroPreco.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.lblFiltroPreco.AutoSize = true;
            this.lblFiltroPreco.BackColor = System.Drawing.Color.Transparent;
            this.lblFiltroPreco.ForeColor = System.Drawing.Color.Red;
            this.lblFiltroPreco.Location = new System.Drawing.Point(211, 392);
            this.lblFiltroPreco.Name = "lblFiltroPreco";
            this.lblFiltroPreco.Size = new System.Drawing.Size(388, 14);
            this.lblFiltroPreco.TabIndex = 6;
            this.lblFiltroPreco.Text = "Mercadorias com valor acima de R$ 0,00 excluídas da pesquisa";
            this.lblFiltroPreco.Visible = false;
            // 
            // BuscaMercadoria
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(739, 439);
            this.Controls.Add(this.lblFiltroPreco);
            this.Controls.Add(this.CmdBusca);
            this.Controls.Add(this.ntGrid1);
            this.Controls.Add(this.ntText1);
            this.MinimizeBox = false;
            this.Name = "BuscaMercadoria";
            this.SempreEditando = true;
            this.ShowInTaskbar = false;
            this.Text = "Buscar Mercadorias";
            this.FormClosing += new FormClosingEventHandler(this.BuscaMercadoria_FormClosing);
            this.Load += new EventHandler(this.BuscaMercadoria_Load);
            this.KeyDown += new KeyEventHandler(this.BuscaMercadoria_KeyDown);
            ((ISupportInitialize)ntGrid1).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }
        #endregion

        private ntText ntText1;
        private NtClass.Controls.ntGrid ntGrid1;
        /// <summary>
        /// Header styles switched by AtualizarTela: green marks the search column, gray marks the
        /// rest.
        /// </summary>
        DataGridViewCellStyle styleSelected = new DataGridViewCellStyle { BackColor = Color.LightGreen };
        DataGridViewCellStyle styleDefault = new DataGridViewCellStyle { BackColor = Color.Gray };
        private IContainer components = null;
        private ntButton CmdBusca;
        private ntLabel lblFiltroPreco;
    }
}
