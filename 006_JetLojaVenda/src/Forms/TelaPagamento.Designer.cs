namespace JetLojaVenda.Forms
{
    partial class TelaPagamento
    {
        /// <summary>
        /// Variável de designer necessária.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Libere todos os recursos que estão sendo usados.
        /// </summary>
        /// <param name="disposing">true se for necessário descartar os recursos gerenciados; caso contrário, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código gerado pelo Windows Form Designer

        /// <summary>
        /// Método necessário para suporte ao Designer - não modifique 
        /// o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ntGrid1 = new NtClass.Controls.ntGrid();
            this.txtNomeMeioPagamento = new NtClass.Controls.ntText();
            this.txtCodigoMeioPagamento = new NtClass.Controls.ntText();
            this.txtValorPago = new NtClass.Controls.ntTextNumber();
            this.txtTotalAPagar = new NtClass.Controls.ntTextNumber();
            this.txtTroco = new NtClass.Controls.ntTextNumber();
            this.ntLabel1 = new NtClass.Controls.ntLabel();
            this.ntLabel2 = new NtClass.Controls.ntLabel();
            this.lblAcrescimo = new NtClass.Controls.ntLabel();
            this.txtAcrescimo = new NtClass.Controls.ntTextNumber();
            this.lblDesconto = new NtClass.Controls.ntLabel();
            this.txtDesconto = new NtClass.Controls.ntTextNumber();
            this.chkExtratoResumido = new NtClass.Controls.ntCheckBox();
            this.cmbCFe = new System.Windows.Forms.ComboBox();
            this.lblCfe = new NtClass.Controls.ntLabel();
            this.lblRodape = new System.Windows.Forms.Label();
            this.chkEhDelivery = new NtClass.Controls.ntCheckBox();
            this.lblGorjeta = new NtClass.Controls.ntLabel();
            this.txtValorGorjeta = new NtClass.Controls.ntTextNumber();
            this.cmdGorjeta = new NtClass.Controls.ntButton();
            this.cmdFecharCupom = new NtClass.Controls.ntButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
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
            this.ntGrid1.Location = new System.Drawing.Point(16, 49);
            this.ntGrid1.MultiSelect = false;
            this.ntGrid1.Name = "ntGrid1";
            this.ntGrid1.ReadOnly = true;
            this.ntGrid1.RowHeadersWidth = 25;
            this.ntGrid1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ntGrid1.Size = new System.Drawing.Size(573, 153);
            this.ntGrid1.TabIndex = 0;
            this.ntGrid1.TabStop = false;
            this.ntGrid1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ntGrid1_KeyDown);
            // 
            // txtNomeMeioPagamento
            // 
            this.txtNomeMeioPagamento.BackColor = System.Drawing.SystemColors.Window;
            this.txtNomeMeioPagamento.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtNomeMeioPagamento.Location = new System.Drawing.Point(66, 208);
            this.txtNomeMeioPagamento.Name = "txtNomeMeioPagamento";
            this.txtNomeMeioPagamento.ReadOnly = true;
            this.txtNomeMeioPagamento.Size = new System.Drawing.Size(352, 32);
            this.txtNomeMeioPagamento.TabIndex = 2;
            this.txtNomeMeioPagamento.TabStop = false;
            this.txtNomeMeioPagamento.TextAnterior = null;
            // 
            // txtCodigoMeioPagamento
            // 
            this.txtCodigoMeioPagamento.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCodigoMeioPagamento.Location = new System.Drawing.Point(17, 208);
            this.txtCodigoMeioPagamento.MaxLength = 2;
            this.txtCodigoMeioPagamento.Name = "txtCodigoMeioPagamento";
            this.txtCodigoMeioPagamento.Size = new System.Drawing.Size(41, 32);
            this.txtCodigoMeioPagamento.TabIndex = 1;
            this.txtCodigoMeioPagamento.TextAnterior = null;
            this.txtCodigoMeioPagamento.Enter += new System.EventHandler(this.txtCodigoMeioPagamento_Enter);
            this.txtCodigoMeioPagamento.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCodigoMeioPagamento_KeyDown);
            this.txtCodigoMeioPagamento.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtCodigoMeioPagamento_MouseDown);
            this.txtCodigoMeioPagamento.Validating += new System.ComponentModel.CancelEventHandler(this.txtCodigoMeioPagamento_Validating);
            // 
            // txtValorPago
            // 
            this.txtValorPago.ColorOnFocus = System.Drawing.Color.Empty;
            this.txtValorPago.CorFonteNegativo = System.Drawing.Color.Empty;
            this.txtValorPago.CorFontePositivo = System.Drawing.Color.Empty;
            this.txtValorPago.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold);
            this.txtValorPago.HabilitarValorNegativo = false;
            this.txtValorPago.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.txtValorPago.Location = new System.Drawing.Point(425, 208);
            this.txtValorPago.Mask = "999999999.99";
            this.txtValorPago.Name = "txtValorPago";
            this.txtValorPago.PromptChar = ' ';
            this.txtValorPago.QuantidadeCasasDecimais = ((byte)(2));
            this.txtValorPago.Size = new System.Drawing.Size(164, 32);
            this.txtValorPago.TabIndex = 3;
            this.txtValorPago.Text = "        000";
            this.txtValorPago.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtValorPago.TextAnterior = null;
            this.txtValorPago.NtKeyDown += new NtClass.Controls.ntTextNumber.NtKeyDownHandler(this.txtValorPago_NtKeyDown);
            // 
            // txtTotalAPagar
            // 
            this.txtTotalAPagar.BackColor = System.Drawing.SystemColors.Window;
            this.txtTotalAPagar.ColorOnFocus = System.Drawing.Color.Empty;
            this.txtTotalAPagar.CorFonteNegativo = System.Drawing.Color.Empty;
            this.txtTotalAPagar.CorFontePositivo = System.Drawing.Color.Empty;
            this.txtTotalAPagar.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold);
            this.txtTotalAPagar.HabilitarValorNegativo = false;
            this.txtTotalAPagar.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.txtTotalAPagar.Location = new System.Drawing.Point(425, 290);
            this.txtTotalAPagar.Mask = "999999999.99";
            this.txtTotalAPagar.Name = "txtTotalAPagar";
            this.txtTotalAPagar.PromptChar = ' ';
            this.txtTotalAPagar.QuantidadeCasasDecimais = ((byte)(2));
            this.txtTotalAPagar.ReadOnly = true;
            this.txtTotalAPagar.Size = new System.Drawing.Size(164, 32);
            this.txtTotalAPagar.TabIndex = 7;
            this.txtTotalAPagar.TabStop = false;
            this.txtTotalAPagar.Text = "        000";
            this.txtTotalAPagar.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTotalAPagar.TextAnterior = null;
            // 
            // txtTroco
            // 
            this.txtTroco.BackColor = System.Drawing.SystemColors.Window;
            this.txtTroco.ColorOnFocus = System.Drawing.Color.Empty;
            this.txtTroco.CorFonteNegativo = System.Drawing.Color.DarkRed;
            this.txtTroco.CorFontePositivo = System.Drawing.Color.Empty;
            this.txtTroco.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold);
            this.txtTroco.HabilitarValorNegativo = true;
            this.txtTroco.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.txtTroco.Location = new System.Drawing.Point(425, 331);
            this.txtTroco.Mask = "999999999.99";
            this.txtTroco.Name = "txtTroco";
            this.txtTroco.PromptChar = ' ';
            this.txtTroco.QuantidadeCasasDecimais = ((byte)(2));
            this.txtTroco.ReadOnly = true;
            this.txtTroco.Size = new System.Drawing.Size(164, 32);
            this.txtTroco.TabIndex = 10;
            this.txtTroco.TabStop = false;
            this.txtTroco.Text = "        000";
            this.txtTroco.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTroco.TextAnterior = null;
            // 
            // ntLabel1
            // 
            this.ntLabel1.AutoSize = true;
            this.ntLabel1.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel1.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold);
            this.ntLabel1.Location = new System.Drawing.Point(271, 293);
            this.ntLabel1.Name = "ntLabel1";
            this.ntLabel1.Size = new System.Drawing.Size(136, 25);
            this.ntLabel1.TabIndex = 6;
            this.ntLabel1.Text = "Total a Pagar";
            // 
            // ntLabel2
            // 
            this.ntLabel2.AutoSize = true;
            this.ntLabel2.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel2.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold);
            this.ntLabel2.Location = new System.Drawing.Point(339, 334);
            this.ntLabel2.Name = "ntLabel2";
            this.ntLabel2.Size = new System.Drawing.Size(68, 25);
            this.ntLabel2.TabIndex = 9;
            this.ntLabel2.Text = "Troco";
            // 
            // lblAcrescimo
            // 
            this.lblAcrescimo.AutoSize = true;
            this.lblAcrescimo.BackColor = System.Drawing.Color.Transparent;
            this.lblAcrescimo.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold);
            this.lblAcrescimo.Location = new System.Drawing.Point(12, 14);
            this.lblAcrescimo.Name = "lblAcrescimo";
            this.lblAcrescimo.Size = new System.Drawing.Size(145, 25);
            this.lblAcrescimo.TabIndex = 13;
            this.lblAcrescimo.Text = "Acréscimo R$";
            this.lblAcrescimo.Visible = false;
            // 
            // txtAcrescimo
            // 
            this.txtAcrescimo.ColorOnFocus = System.Drawing.Color.Empty;
            this.txtAcrescimo.CorFonteNegativo = System.Drawing.Color.Empty;
            this.txtAcrescimo.CorFontePositivo = System.Drawing.Color.Empty;
            this.txtAcrescimo.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold);
            this.txtAcrescimo.HabilitarValorNegativo = false;
            this.txtAcrescimo.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.txtAcrescimo.Location = new System.Drawing.Point(163, 11);
            this.txtAcrescimo.Mask = "999999999.99";
            this.txtAcrescimo.Name = "txtAcrescimo";
            this.txtAcrescimo.PromptChar = ' ';
            this.txtAcrescimo.QuantidadeCasasDecimais = ((byte)(2));
            this.txtAcrescimo.Size = new System.Drawing.Size(107, 32);
            this.txtAcrescimo.TabIndex = 14;
            this.txtAcrescimo.Text = "        000";
            this.txtAcrescimo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtAcrescimo.TextAnterior = null;
            this.txtAcrescimo.Visible = false;
            this.txtAcrescimo.Validating += new System.ComponentModel.CancelEventHandler(this.txtAcrescimo_Validating);
            // 
            // lblDesconto
            // 
            this.lblDesconto.AutoSize = true;
            this.lblDesconto.BackColor = System.Drawing.Color.Transparent;
            this.lblDesconto.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold);
            this.lblDesconto.Location = new System.Drawing.Point(330, 14);
            this.lblDesconto.Name = "lblDesconto";
            this.lblDesconto.Size = new System.Drawing.Size(133, 25);
            this.lblDesconto.TabIndex = 15;
            this.lblDesconto.Text = "Desconto R$";
            this.lblDesconto.Visible = false;
            // 
            // txtDesconto
            // 
            this.txtDesconto.ColorOnFocus = System.Drawing.Color.Empty;
            this.txtDesconto.CorFonteNegativo = System.Drawing.Color.Empty;
            this.txtDesconto.CorFontePositivo = System.Drawing.Color.Empty;
            this.txtDesconto.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold);
            this.txtDesconto.HabilitarValorNegativo = false;
            this.txtDesconto.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.txtDesconto.Location = new System.Drawing.Point(469, 11);
            this.txtDesconto.Mask = "999999999.99";
            this.txtDesconto.Name = "txtDesconto";
            this.txtDesconto.PromptChar = ' ';
            this.txtDesconto.QuantidadeCasasDecimais = ((byte)(2));
            this.txtDesconto.Size = new System.Drawing.Size(119, 32);
            this.txtDesconto.TabIndex = 16;
            this.txtDesconto.Text = "        000";
            this.txtDesconto.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtDesconto.TextAnterior = null;
            this.txtDesconto.Visible = false;
            this.txtDesconto.Validating += new System.ComponentModel.CancelEventHandler(this.txtDesconto_Validating);
            // 
            // chkExtratoResumido
            // 
            this.chkExtratoResumido.AutoSize = true;
            this.chkExtratoResumido.Location = new System.Drawing.Point(172, 357);
            this.chkExtratoResumido.Name = "chkExtratoResumido";
            this.chkExtratoResumido.Size = new System.Drawing.Size(132, 18);
            this.chkExtratoResumido.TabIndex = 11;
            this.chkExtratoResumido.TabStop = false;
            this.chkExtratoResumido.Text = "Extrato resumido";
            this.chkExtratoResumido.UseVisualStyleBackColor = true;
            this.chkExtratoResumido.CheckedChanged += new System.EventHandler(this.chkExtratoResumido_CheckedChanged);
            // 
            // cmbCFe
            // 
            this.cmbCFe.FormattingEnabled = true;
            this.cmbCFe.Location = new System.Drawing.Point(100, 249);
            this.cmbCFe.Name = "cmbCFe";
            this.cmbCFe.Size = new System.Drawing.Size(81, 22);
            this.cmbCFe.TabIndex = 5;
            this.cmbCFe.TabStop = false;
            this.cmbCFe.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmbCFe_KeyDown);
            // 
            // lblCfe
            // 
            this.lblCfe.AutoSize = true;
            this.lblCfe.BackColor = System.Drawing.Color.Transparent;
            this.lblCfe.Location = new System.Drawing.Point(14, 252);
            this.lblCfe.Name = "lblCfe";
            this.lblCfe.Size = new System.Drawing.Size(84, 14);
            this.lblCfe.TabIndex = 4;
            this.lblCfe.Text = "Usando (F5):";
            // 
            // lblRodape
            // 
            this.lblRodape.AutoEllipsis = true;
            this.lblRodape.BackColor = System.Drawing.Color.Transparent;
            this.lblRodape.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRodape.ForeColor = System.Drawing.Color.Black;
            this.lblRodape.Location = new System.Drawing.Point(360, 366);
            this.lblRodape.Name = "lblRodape";
            this.lblRodape.Size = new System.Drawing.Size(229, 47);
            this.lblRodape.TabIndex = 12;
            this.lblRodape.Text = "CTRL+(→) ou CTRL+(←)   Modo avançado; E-Seleciona Pgto";
            this.lblRodape.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // chkEhDelivery
            // 
            this.chkEhDelivery.AutoSize = true;
            this.chkEhDelivery.Location = new System.Drawing.Point(172, 381);
            this.chkEhDelivery.Name = "chkEhDelivery";
            this.chkEhDelivery.Size = new System.Drawing.Size(166, 18);
            this.chkEhDelivery.TabIndex = 17;
            this.chkEhDelivery.TabStop = false;
            this.chkEhDelivery.Text = "Para entrega (delivery)";
            this.toolTip1.SetToolTip(this.chkEhDelivery, "Os dados de endereço do cliente será informado no XML do cupom fiscal");
            this.chkEhDelivery.UseVisualStyleBackColor = true;
            this.chkEhDelivery.CheckedChanged += new System.EventHandler(this.chkEhDelivery_CheckedChanged);
            // 
            // lblGorjeta
            // 
            this.lblGorjeta.AutoSize = true;
            this.lblGorjeta.BackColor = System.Drawing.Color.Transparent;
            this.lblGorjeta.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold);
            this.lblGorjeta.Location = new System.Drawing.Point(323, 252);
            this.lblGorjeta.Name = "lblGorjeta";
            this.lblGorjeta.Size = new System.Drawing.Size(84, 25);
            this.lblGorjeta.TabIndex = 18;
            this.lblGorjeta.Text = "Gorjeta";
            // 
            // txtValorGorjeta
            // 
            this.txtValorGorjeta.ColorOnFocus = System.Drawing.Color.Empty;
            this.txtValorGorjeta.CorFonteNegativo = System.Drawing.Color.Empty;
            this.txtValorGorjeta.CorFontePositivo = System.Drawing.Color.Empty;
            this.txtValorGorjeta.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold);
            this.txtValorGorjeta.HabilitarValorNegativo = false;
            this.txtValorGorjeta.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.txtValorGorjeta.Location = new System.Drawing.Point(464, 249);
            this.txtValorGorjeta.Mask = "999999999.99";
            this.txtValorGorjeta.Name = "txtValorGorjeta";
            this.txtValorGorjeta.PromptChar = ' ';
            this.txtValorGorjeta.QuantidadeCasasDecimais = ((byte)(2));
            this.txtValorGorjeta.Size = new System.Drawing.Size(125, 32);
            this.txtValorGorjeta.TabIndex = 19;
            this.txtValorGorjeta.Text = "        000";
            this.txtValorGorjeta.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtValorGorjeta.TextAnterior = null;
            this.txtValorGorjeta.Validating += new System.ComponentModel.CancelEventHandler(this.txtValorGorjeta_Validating);
            // 
            // cmdGorjeta
            // 
            this.cmdGorjeta.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdGorjeta.Image = global::JetLojaVenda.Properties.Resources.calcula;
            this.cmdGorjeta.Location = new System.Drawing.Point(425, 249);
            this.cmdGorjeta.Name = "cmdGorjeta";
            this.cmdGorjeta.Size = new System.Drawing.Size(33, 33);
            this.cmdGorjeta.TabIndex = 20;
            this.cmdGorjeta.TabStop = false;
            this.cmdGorjeta.UseVisualStyleBackColor = true;
            this.cmdGorjeta.Click += new System.EventHandler(this.cmdGorjeta_Click);
            // 
            // cmdFecharCupom
            // 
            this.cmdFecharCupom.Font = new System.Drawing.Font("Cambria", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdFecharCupom.Image = global::JetLojaVenda.Properties.Resources.Baixa;
            this.cmdFecharCupom.Location = new System.Drawing.Point(14, 336);
            this.cmdFecharCupom.Name = "cmdFecharCupom";
            this.cmdFecharCupom.Size = new System.Drawing.Size(142, 68);
            this.cmdFecharCupom.TabIndex = 8;
            this.cmdFecharCupom.Text = "Fechar Cupom";
            this.cmdFecharCupom.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.cmdFecharCupom.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.cmdFecharCupom.Click += new System.EventHandler(this.cmdFecharCupom_Click);
            // 
            // TelaPagamento
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(601, 412);
            this.Controls.Add(this.cmdGorjeta);
            this.Controls.Add(this.lblGorjeta);
            this.Controls.Add(this.txtValorGorjeta);
            this.Controls.Add(this.chkEhDelivery);
            this.Controls.Add(this.lblRodape);
            this.Controls.Add(this.lblCfe);
            this.Controls.Add(this.cmbCFe);
            this.Controls.Add(this.chkExtratoResumido);
            this.Controls.Add(this.lblAcrescimo);
            this.Controls.Add(this.txtAcrescimo);
            this.Controls.Add(this.lblDesconto);
            this.Controls.Add(this.txtDesconto);
            this.Controls.Add(this.cmdFecharCupom);
            this.Controls.Add(this.ntLabel2);
            this.Controls.Add(this.ntLabel1);
            this.Controls.Add(this.txtTroco);
            this.Controls.Add(this.txtTotalAPagar);
            this.Controls.Add(this.txtValorPago);
            this.Controls.Add(this.txtNomeMeioPagamento);
            this.Controls.Add(this.txtCodigoMeioPagamento);
            this.Controls.Add(this.ntGrid1);
            this.EnterProximoCampo = true;
            this.Name = "TelaPagamento";
            this.SempreEditando = true;
            this.ShowInTaskbar = false;
            this.Text = "Formas de Pagamento";
            this.Load += new System.EventHandler(this.TelaPagamento_Load);
            this.Shown += new System.EventHandler(this.TelaPagamento_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TelaPagamento_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.ntGrid1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private NtClass.Controls.ntGrid ntGrid1;
        private NtClass.Controls.ntText txtNomeMeioPagamento;
        private NtClass.Controls.ntText txtCodigoMeioPagamento;
        private NtClass.Controls.ntTextNumber txtValorPago;
        private NtClass.Controls.ntTextNumber txtTotalAPagar;
        private NtClass.Controls.ntTextNumber txtTroco;
        private NtClass.Controls.ntLabel ntLabel1;
        private NtClass.Controls.ntLabel ntLabel2;
        private NtClass.Controls.ntButton cmdFecharCupom;
        private NtClass.Controls.ntLabel lblAcrescimo;
        private NtClass.Controls.ntTextNumber txtAcrescimo;
        private NtClass.Controls.ntLabel lblDesconto;
        private NtClass.Controls.ntTextNumber txtDesconto;
        private NtClass.Controls.ntCheckBox chkExtratoResumido;
        private System.Windows.Forms.ComboBox cmbCFe;
        private NtClass.Controls.ntLabel lblCfe;
        private System.Windows.Forms.Label lblRodape;
        private NtClass.Controls.ntCheckBox chkEhDelivery;
        private NtClass.Controls.ntLabel lblGorjeta;
        private NtClass.Controls.ntTextNumber txtValorGorjeta;
        private NtClass.Controls.ntButton cmdGorjeta;
        private System.Windows.Forms.ToolTip toolTip1;

    }
}
