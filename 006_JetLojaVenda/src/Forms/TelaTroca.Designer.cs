namespace JetLojaVenda.Forms
{
    partial class TelaTroca
    {
        private System.ComponentModel.IContainer components = null;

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
            this.ntGrid1 = new NtClass.Controls.ntGrid();
            this.ntLabel1 = new NtClass.Controls.ntLabel();
            this.txtCodigo = new NtClass.Controls.ntText();
            this.txtDescricao = new NtClass.Controls.ntText();
            this.ntLabel2 = new NtClass.Controls.ntLabel();
            this.txtQtd = new NtClass.Controls.ntTextNumber();
            this.ntLabel3 = new NtClass.Controls.ntLabel();
            this.ntLabel4 = new NtClass.Controls.ntLabel();
            this.txtValorUnitario = new NtClass.Controls.ntTextNumber();
            this.ntLabel5 = new NtClass.Controls.ntLabel();
            this.txtSubTotal = new NtClass.Controls.ntTextNumber();
            this.cmdAdd = new NtClass.Controls.ntButton();
            this.txtNomeVendedor = new NtClass.Controls.ntText();
            this.ntLabel6 = new NtClass.Controls.ntLabel();
            this.txtCodVendedor = new NtClass.Controls.ntText();
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // ntGrid1
            // 
            this.ntGrid1.AllowUserToAddRows = false;
            this.ntGrid1.AllowUserToDeleteRows = false;
            this.ntGrid1.AllowUserToOrderColumns = true;
            this.ntGrid1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.ntGrid1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.ntGrid1.BackgroundColor = System.Drawing.Color.White;
            this.ntGrid1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ntGrid1.Location = new System.Drawing.Point(12, 12);
            this.ntGrid1.MultiSelect = false;
            this.ntGrid1.Name = "ntGrid1";
            this.ntGrid1.ReadOnly = true;
            this.ntGrid1.RowHeadersWidth = 25;
            this.ntGrid1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ntGrid1.Size = new System.Drawing.Size(581, 150);
            this.ntGrid1.TabIndex = 0;
            this.ntGrid1.TabStop = false;
            this.ntGrid1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ntGrid1_KeyDown);
            // 
            // ntLabel1
            // 
            this.ntLabel1.AutoSize = true;
            this.ntLabel1.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel1.Location = new System.Drawing.Point(12, 201);
            this.ntLabel1.Name = "ntLabel1";
            this.ntLabel1.Size = new System.Drawing.Size(50, 14);
            this.ntLabel1.TabIndex = 4;
            this.ntLabel1.Text = "Código";
            // 
            // txtCodigo
            // 
            this.txtCodigo.Location = new System.Drawing.Point(12, 218);
            this.txtCodigo.Name = "txtCodigo";
            this.txtCodigo.Size = new System.Drawing.Size(100, 22);
            this.txtCodigo.TabIndex = 5;
            this.txtCodigo.TextAnterior = null;
            this.txtCodigo.NtKeyDown += new NtClass.Controls.ntText.NtKeyDownHandler(this.txtCodigo_NtKeyDown);
            this.txtCodigo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtCodigo_MouseDown);
            this.txtCodigo.Validating += new System.ComponentModel.CancelEventHandler(this.txtCodigo_Validating);
            // 
            // txtDescricao
            // 
            this.txtDescricao.Location = new System.Drawing.Point(118, 218);
            this.txtDescricao.Name = "txtDescricao";
            this.txtDescricao.ReadOnly = true;
            this.txtDescricao.Size = new System.Drawing.Size(344, 22);
            this.txtDescricao.TabIndex = 7;
            this.txtDescricao.TabStop = false;
            this.txtDescricao.TextAnterior = null;
            // 
            // ntLabel2
            // 
            this.ntLabel2.AutoSize = true;
            this.ntLabel2.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel2.Location = new System.Drawing.Point(118, 201);
            this.ntLabel2.Name = "ntLabel2";
            this.ntLabel2.Size = new System.Drawing.Size(64, 14);
            this.ntLabel2.TabIndex = 6;
            this.ntLabel2.Text = "Descrição";
            // 
            // txtQtd
            // 
            this.txtQtd.ColorOnFocus = System.Drawing.Color.Empty;
            this.txtQtd.CorFonteNegativo = System.Drawing.Color.Empty;
            this.txtQtd.CorFontePositivo = System.Drawing.Color.Empty;
            this.txtQtd.HabilitarValorNegativo = false;
            this.txtQtd.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.txtQtd.Location = new System.Drawing.Point(177, 273);
            this.txtQtd.Mask = "999999999.99";
            this.txtQtd.Name = "txtQtd";
            this.txtQtd.PromptChar = ' ';
            this.txtQtd.QuantidadeCasasDecimais = 2;
            this.txtQtd.Size = new System.Drawing.Size(91, 22);
            this.txtQtd.TabIndex = 9;
            this.txtQtd.Text = "        000";
            this.txtQtd.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtQtd.TextAnterior = null;
            this.txtQtd.Validating += new System.ComponentModel.CancelEventHandler(this.txtQtd_Validating);
            // 
            // ntLabel3
            // 
            this.ntLabel3.AutoSize = true;
            this.ntLabel3.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel3.Location = new System.Drawing.Point(174, 256);
            this.ntLabel3.Name = "ntLabel3";
            this.ntLabel3.Size = new System.Drawing.Size(30, 14);
            this.ntLabel3.TabIndex = 8;
            this.ntLabel3.Text = "Qtd";
            // 
            // ntLabel4
            // 
            this.ntLabel4.AutoSize = true;
            this.ntLabel4.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel4.Location = new System.Drawing.Point(271, 256);
            this.ntLabel4.Name = "ntLabel4";
            this.ntLabel4.Size = new System.Drawing.Size(90, 14);
            this.ntLabel4.TabIndex = 10;
            this.ntLabel4.Text = "Valor Unitario";
            // 
            // txtValorUnitario
            // 
            this.txtValorUnitario.ColorOnFocus = System.Drawing.Color.Empty;
            this.txtValorUnitario.CorFonteNegativo = System.Drawing.Color.Empty;
            this.txtValorUnitario.CorFontePositivo = System.Drawing.Color.Empty;
            this.txtValorUnitario.HabilitarValorNegativo = false;
            this.txtValorUnitario.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.txtValorUnitario.Location = new System.Drawing.Point(274, 273);
            this.txtValorUnitario.Mask = "999999999.99";
            this.txtValorUnitario.Name = "txtValorUnitario";
            this.txtValorUnitario.PromptChar = ' ';
            this.txtValorUnitario.QuantidadeCasasDecimais = 2;
            this.txtValorUnitario.Size = new System.Drawing.Size(91, 22);
            this.txtValorUnitario.TabIndex = 11;
            this.txtValorUnitario.Text = "        000";
            this.txtValorUnitario.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtValorUnitario.TextAnterior = null;
            this.txtValorUnitario.Validating += new System.ComponentModel.CancelEventHandler(this.txtValorUnitario_Validating);
            // 
            // ntLabel5
            // 
            this.ntLabel5.AutoSize = true;
            this.ntLabel5.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel5.Location = new System.Drawing.Point(368, 256);
            this.ntLabel5.Name = "ntLabel5";
            this.ntLabel5.Size = new System.Drawing.Size(62, 14);
            this.ntLabel5.TabIndex = 12;
            this.ntLabel5.Text = "SubTotal";
            // 
            // txtSubTotal
            // 
            this.txtSubTotal.ColorOnFocus = System.Drawing.Color.Empty;
            this.txtSubTotal.CorFonteNegativo = System.Drawing.Color.Empty;
            this.txtSubTotal.CorFontePositivo = System.Drawing.Color.Empty;
            this.txtSubTotal.HabilitarValorNegativo = false;
            this.txtSubTotal.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.txtSubTotal.Location = new System.Drawing.Point(371, 273);
            this.txtSubTotal.Mask = "999999999.99";
            this.txtSubTotal.Name = "txtSubTotal";
            this.txtSubTotal.PromptChar = ' ';
            this.txtSubTotal.QuantidadeCasasDecimais = 2;
            this.txtSubTotal.ReadOnly = true;
            this.txtSubTotal.Size = new System.Drawing.Size(91, 22);
            this.txtSubTotal.TabIndex = 13;
            this.txtSubTotal.TabStop = false;
            this.txtSubTotal.Text = "        000";
            this.txtSubTotal.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtSubTotal.TextAnterior = null;
            // 
            // cmdAdd
            // 
            this.cmdAdd.Image = global::JetLojaVenda.Properties.Resources.Baixa;
            this.cmdAdd.Location = new System.Drawing.Point(468, 271);
            this.cmdAdd.Name = "cmdAdd";
            this.cmdAdd.Size = new System.Drawing.Size(27, 26);
            this.cmdAdd.TabIndex = 14;
            this.cmdAdd.UseVisualStyleBackColor = true;
            this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
            // 
            // txtNomeVendedor
            // 
            this.txtNomeVendedor.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.txtNomeVendedor.Location = new System.Drawing.Point(135, 171);
            this.txtNomeVendedor.Name = "txtNomeVendedor";
            this.txtNomeVendedor.Size = new System.Drawing.Size(327, 22);
            this.txtNomeVendedor.TabIndex = 3;
            this.txtNomeVendedor.TabStop = false;
            this.txtNomeVendedor.TextAnterior = null;
            // 
            // ntLabel6
            // 
            this.ntLabel6.AutoSize = true;
            this.ntLabel6.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel6.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.ntLabel6.Location = new System.Drawing.Point(9, 174);
            this.ntLabel6.Name = "ntLabel6";
            this.ntLabel6.Size = new System.Drawing.Size(94, 14);
            this.ntLabel6.TabIndex = 1;
            this.ntLabel6.Text = "Vendedor (F5)";
            // 
            // txtCodVendedor
            // 
            this.txtCodVendedor.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.txtCodVendedor.Location = new System.Drawing.Point(105, 171);
            this.txtCodVendedor.Name = "txtCodVendedor";
            this.txtCodVendedor.Size = new System.Drawing.Size(25, 22);
            this.txtCodVendedor.TabIndex = 2;
            this.txtCodVendedor.TabStop = false;
            this.txtCodVendedor.TextAnterior = null;
            this.txtCodVendedor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCodVendedor_KeyDown);
            this.txtCodVendedor.Leave += new System.EventHandler(this.txtCodVendedor_Leave);
            this.txtCodVendedor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtCodVendedor_MouseDown);
            // 
            // TelaTroca
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(605, 314);
            this.Controls.Add(this.txtNomeVendedor);
            this.Controls.Add(this.ntLabel6);
            this.Controls.Add(this.txtCodVendedor);
            this.Controls.Add(this.cmdAdd);
            this.Controls.Add(this.ntLabel5);
            this.Controls.Add(this.txtSubTotal);
            this.Controls.Add(this.ntLabel4);
            this.Controls.Add(this.txtValorUnitario);
            this.Controls.Add(this.ntLabel3);
            this.Controls.Add(this.txtQtd);
            this.Controls.Add(this.txtDescricao);
            this.Controls.Add(this.ntLabel2);
            this.Controls.Add(this.txtCodigo);
            this.Controls.Add(this.ntLabel1);
            this.Controls.Add(this.ntGrid1);
            this.EnterProximoCampo = true;
            this.Name = "TelaTroca";
            this.SempreEditando = true;
            this.ShowInTaskbar = false;
            this.Text = "Troca de Mercadorias";
            this.Load += new System.EventHandler(this.TelaTroca_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TelaTroca_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private NtClass.Controls.ntGrid ntGrid1;
        private NtClass.Controls.ntLabel ntLabel1;
        private NtClass.Controls.ntText txtCodigo;
        private NtClass.Controls.ntText txtDescricao;
        private NtClass.Controls.ntLabel ntLabel2;
        private NtClass.Controls.ntTextNumber txtQtd;
        private NtClass.Controls.ntLabel ntLabel3;
        private NtClass.Controls.ntLabel ntLabel4;
        private NtClass.Controls.ntTextNumber txtValorUnitario;
        private NtClass.Controls.ntLabel ntLabel5;
        private NtClass.Controls.ntTextNumber txtSubTotal;
        private NtClass.Controls.ntButton cmdAdd;
        private NtClass.Controls.ntText txtNomeVendedor;
        private NtClass.Controls.ntLabel ntLabel6;
        private NtClass.Controls.ntText txtCodVendedor;
    }
}
