/*
 * Shows a customer's active debt entries in a read-only grid with their total, and prints them as
 * a pending-items report on a non-fiscal printer. The constructor loads the list once. The Load
 * handler binds that same list to the grid and puts the sum of its values in the total field. The
 * print handler reads both the list and that field. Both the first selected row and the print
 * start point are found by position in the list, so its order matters.
 */
using JalbeRix;
using JalbeRix.DAL;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using NtClass.Forms;
using NtClass.Controls;
using ImpressaoNaoFiscal.Infra;
using JetLojaVenda.Class;
using ImpressaoNaoFiscal;
using ParametrosSQL = JetLojaVenda.Class.ParametrosSQL;

namespace JetLojaVenda.Forms
{
    public class SituacaoFinanceira : ntFormBase
    {
        private Cliente Cliente;
        /// <summary>
        /// Filled once in the constructor and never reloaded. Grid rows follow its order, so an
        /// index found in it also addresses a grid row.
        /// </summary>
        private List<daoClientes.pocoClienteFinanceiro> ListaDivida;
        private ntGrid grdFinanceiro;
        private ntTextNumber txtValorDevido;
        private ntLabel ntLabel1;
        private ntButton cmdPrint;
        private ntCheckBox chkQuitado;
        private System.ComponentModel.IContainer components = null;

        public SituacaoFinanceira(Cliente cliente)
        {
            InitializeComponent();
            this.Cliente = cliente;
            ListaDivida = daoClientes.ListaDividaAtiva(cliente.Id_Cliente);
        }

        private void SituacaoFinanceira_Load(object sender, EventArgs e)
        {
            grdFinanceiro.Columns.Add(new DataGridViewTextBoxColumn { Name = "Data", DataPropertyName = "Data" });
            grdFinanceiro.Columns.Add(new DataGridViewTextBoxColumn { Name = "ID", DataPropertyName = "Id_Venda" });
            grdFinanceiro.Columns.Add(new DataGridViewTextBoxColumn { Name = "Valor", DataPropertyName = "Valor" });
            grdFinanceiro.Columns.Add(new DataGridViewTextBoxColumn { Name = "SaldoDevedor", HeaderText = "Saldo Devedor", DataPropertyName = "SaldoDevedor" });
            grdFinanceiro.ReadOnly = true;
            grdFinanceiro.AutoGenerateColumns = false;

            grdFinanceiro.Columns["Valor"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            grdFinanceiro.Columns["SaldoDevedor"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            grdFinanceiro.DataSource = ListaDivida;

            // LastOrDefault gives null when no entry has a non-negative balance, and IndexOf then
            // returns -1. Selection is applied only when the index is above zero, so a match in
            // the first row keeps the grid's default selection.
            int index = ListaDivida.IndexOf(ListaDivida.Where(d => d.SaldoDevedor >= 0).LastOrDefault());
            if (index > 0)
            {
                grdFinanceiro.Rows[index].Selected = true;
                grdFinanceiro.Rows[index].Cells[0].Selected = true;
            }

            // This sums Valor over every entry, not SaldoDevedor; the print footer reads this
            // field back.
            var SomaValor = ListaDivida.Sum(d => d.Valor);
            txtValorDevido.Text = SomaValor.ToString();
        }

        private void cmdPrint_Click(object sender, EventArgs e)
        {
            // Settings are refreshed before the printer is looked up. When no non-fiscal printer
            // is returned, nothing is printed.
            ParametrosSQL.SAT.AtualizarConfiguracoes();

            NaoFiscalBase printer;
            if (ParametrosSQL.Impressora.GetImpressoraNaoFiscal(out printer))
            {
                // A column count of zero keeps the printer's own width.
                if (ParametrosSQL.Impressora.QuantidadeColunas.Valor != 0) printer.QuantidadeColunas = ParametrosSQL.Impressora.QuantidadeColunas.Valor;
                if (!string.IsNullOrWhiteSpace(ParametrosSQL.Impressora.StringInicializacao.Valor))
                    printer.adicionarTexto(ParametrosSQL.Impressora.GetString(ParametrosSQL.Impressora.StringInicializacao.Valor));

                printer.habilitarNegrito();
                printer.adicionarTextoCentralizado("Histórico de Pendências");
                printer.pularLinha(2);
                printer.adicionarTexto("Cliente:" + Cliente.Nome_Razao.Trim());
                printer.pularLinha(1);
                printer.adicionarTexto("Data");
                printer.adicionarTextoAlinhadoDireita("Valor Devido");
                printer.desabilitarNegrito();

                int start = 0;
                // Zero-balance entries mark settlements, and printing starts right after one. With
                // balances 10, 0, 5, 0, 8 and a non-zero total, the last zero is at index 3, so
                // only index 4 prints. With a zero total and balances 10, 0, 5, 0, the
                // second-to-last zero at index 1 gives start 2. With no zero entry, IndexOf(null)
                // is -1, so start is 0.
                if (chkQuitado.Checked)
                {
                    var TotalRecebido = ListaDivida.Where(d => d.SaldoDevedor == 0).ToList();
                    if (txtValorDevido.getValor() == 0)//se o total for zero busca a penúltima
                    {
                        if (TotalRecebido.Count >= 2)
                            start = ListaDivida.IndexOf(TotalRecebido[TotalRecebido.Count - 2]) + 1;
                    }
                    else
                        start = ListaDivida.IndexOf(TotalRecebido.LastOrDefault()) + 1;
                }

                for (int i = start; i < ListaDivida.Count; i++)
                {
                    var item = ListaDivida[i];
                    printer.adicionarTexto(item.Data.ToString("dd/MM/yyyy HH:mm") + " - " + item.Id_Venda);
                    printer.adicionarTextoAlinhadoDireita(item.Valor.ToString("0.00"));
                }

                printer.habilitarNegrito();
                printer.adicionarTextoAlinhadoDireita("------------");
                // The field holds the sum over all entries, whichever start was chosen above.
                printer.adicionarTextoAlinhadoDireita("Total Devido: R$ " + txtValorDevido.getValor().ToString("0.00"));
                printer.desabilitarNegrito();

                // The cut is queued before imprimir sends everything added so far.
                printer.adicionarCortePapel();
                printer.imprimir();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The check box starts checked, so printing begins after the last settlement unless the
        /// user clears it.
        /// </summary>
        private void InitializeComponent()
        {
            this.grdFinanceiro = new ntGrid();
            this.txtValorDevido = new ntTextNumber();
            this.ntLabel1 = new ntLabel();
            this.cmdPrint = new ntButton();
            this.chkQuitado = new ntCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.grdFinanceiro)).BeginInit();
            this.SuspendLayout();
            // 
            // grdFinanceiro
            // 
            this.grdFinanceiro.AllowUserToAddRows = false;
            this.grdFinanceiro.AllowUserToDeleteRows = false;
            this.grdFinanceiro.AllowUserToOrderColumns = true;
            this.grdFinanceiro.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grdFinanceiro.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.grdFinanceiro.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.grdFinanceiro.BackgroundColor = Color.White;
            this.grdFinanceiro.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdFinanceiro.Location = new Point(12, 12);
            this.grdFinanceiro.MultiSelect = false;
            this.grdFinanceiro.Name = "grdFinanceiro";
            this.grdFinanceiro.ReadOnly = true;
            this.grdFinanceiro.RowHeadersWidth = 25;
            this.grdFinanceiro.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.grdFinanceiro.Size = new Size(496, 325);
            this.grdFinanceiro.TabIndex = 0;
            // 
            // txtValorDevido
            // 
            this.txtValorDevido.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.txtValorDevido.ColorOnFocus = Color.Empty;
            this.txtValorDevido.CorFonteNegativo = Color.Empty;
            this.txtValorDevido.CorFontePositivo = Color.Empty;
            this.txtValorDevido.HabilitarValorNegativo = false;
            this.txtValorDevido.InsertKeyMode = InsertKeyMode.Overwrite;
            this.txtValorDevido.Location = new Point(408, 345);
            this.txtValorDevido.Mask = "999999999.99";
            this.txtValorDevido.Name = "txtValorDevido";
            this.txtValorDevido.PromptChar = ' ';
            this.txtValorDevido.QuantidadeCasasDecimais = 2;
            this.txtValorDevido.ReadOnly = true;
            this.txtValorDevido.Size = new Size(100, 22);
            this.txtValorDevido.TabIndex = 1;
            this.txtValorDevido.TabStop = false;
            this.txtValorDevido.Text = "        000";
            this.txtValorDevido.TextAlign = HorizontalAlignment.Right;
            this.txtValorDevido.TextAnterior = null;
            // 
            // ntLabel1
            // 
            this.ntLabel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.ntLabel1.AutoSize = true;
            this.ntLabel1.BackColor = Color.Transparent;
            this.ntLabel1.Location = new Point(315, 348);
            this.ntLabel1.Name = "ntLabel1";
            this.ntLabel1.Size = new Size(87, 14);
            this.ntLabel1.TabIndex = 2;
            this.ntLabel1.Text = "Valor devido:";
            // 
            // cmdPrint
            // 
            this.cmdPrint.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.cmdPrint.Location = new Point(12, 343);
            this.cmdPrint.Name = "cmdPrint";
            this.cmdPrint.Size = new Size(72, 25);
            this.cmdPrint.TabIndex = 3;
            this.cmdPrint.Text = "Imprimir";
            this.cmdPrint.UseVisualStyleBackColor = true;
            this.cmdPrint.Click += new EventHandler(this.cmdPrint_Click);
            // 
            // chkQuitado
            // 
            this.chkQuitado.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.chkQuitado.AutoSize = true;
            this.chkQuitado.Checked = true;
            this.chkQuitado.CheckState = CheckState.Checked;
            this.chkQuitado.Location = new Point(90, 347);
            this.chkQuitado.Name = "chkQuitado";
            this.chkQuitado.Size = new Size(173, 18);
            this.chkQuitado.TabIndex = 4;
            this.chkQuitado.Text = "Desde a última quitação";
            this.chkQuitado.UseVisualStyleBackColor = true;
            // 
            // SituacaoFinanceira
            // 
            this.AutoScaleDimensions = new SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(520, 377);
            this.Controls.Add(this.chkQuitado);
            this.Controls.Add(this.cmdPrint);
            this.Controls.Add(this.ntLabel1);
            this.Controls.Add(this.txtValorDevido);
            this.Controls.Add(this.grdFinanceiro);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SituacaoFinanceira";
            this.SempreEditando = true;
            this.ShowInTaskbar = false;
            this.Text = "Situação Financeira";
            this.Load += new EventHandler(this.SituacaoFinanceira_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdFinanceiro)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
