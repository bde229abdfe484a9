/*
 * Shows the rows returned by daoFormasPgto.BuscaFormaPagamento in a read-only grid and hands back
 * the first cell of the chosen row. Enter stores that value in CodigoSelecionado and closes with
 * OK; Escape empties it and closes with Cancel, so callers check DialogResult before reading it.
 */
using NtClass.Forms;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JalbeRix.DAL;

namespace JalbeRix.Forms
{
    public partial class BuscaFormaPagamento : ntFormBase
    {
        public BuscaFormaPagamento()
        {
            InitializeComponent();
            // Closing by any path other than Enter therefore reports Cancel.
            DialogResult = DialogResult.Cancel;
        }

        public string CodigoSelecionado { get; private set; }

        private void BuscaFormaPagamento_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                // With no selected row, Enter is swallowed and the dialog stays open.
                if (ntGrid1.SelectedRows.Count == 0)
                    return;
                CodigoSelecionado = ntGrid1.SelectedRows[0].Cells[0].Value.ToString();
                DialogResult = DialogResult.OK;
                Close();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                CodigoSelecionado = "";
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        private void BuscaFormaPagamento_Load(object sender, EventArgs e)
        {
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Código", DataPropertyName = "CodForma" });
            ntGrid1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Descrição", DataPropertyName = "DescForma" });
            ntGrid1.ReadOnly = true;
            // Set before DataSource is assigned, so only the two defined columns appear.
            ntGrid1.AutoGenerateColumns = false;
            // Numeric codes are zero-padded, e.g. 5 shows as 05.
            ntGrid1.Columns["Código"].DefaultCellStyle.Format = "00";
            ntGrid1.Columns["Descrição"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            ntGrid1.DataSource = daoFormasPgto.BuscaFormaPagamento();
        }
    }
}
