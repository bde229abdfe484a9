/*
 * Lets the user pick a fiscal operation that fits the tipo, destino and finalidade codes given to
 * the constructor. Each checkbox turns filtering on one code on or off. An operation passes a
 * checked filter when its value equals the code or is -1, which counts as matching any code.
 * Double-click or Enter on a row stores it in operacaoFiscal and closes the form, and the field
 * stays null otherwise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace JalbeRix.Forms
{
    public partial class BuscaOperacoesFiscais : NtClass.Forms.ntFormBase
    {
        private int tipo;
        private int destino;
        private int finalidade;
        public JalbeRix.DAL.daoOperacoesFiscais.Operacao operacaoFiscal = null;

        public BuscaOperacoesFiscais(int Tipo, int Destino, int Finalidade)
        {
            InitializeComponent();

            tipo = Tipo;
            destino = Destino;
            finalidade = Finalidade;
        }

        private void BuscaOperacoesFiscais_Load(object sender, EventArgs e)
        {
            // The codes are cast to the daoOperacoesFiscais enums only to build the labels; a
            // value the enum does not define is shown as its number.
            chkTipo.Text = "Tipo: " + ((DAL.daoOperacoesFiscais.eTipoOperacao)tipo).ToString();
            // Each change to Checked raises CheckedChanged, which fetches and binds a filtered
            // list, before the explicit three-filter binding further down.
            chkTipo.Checked = true;
            chkFinalidade.Text = "Finalidade: " + ((DAL.daoOperacoesFiscais.eFinalidade)finalidade).ToString();
            chkFinalidade.Checked = true;
            chkDestino.Text = "Destino: " + ((DAL.daoOperacoesFiscais.eDestino)destino).ToString();
            chkDestino.Checked = true;

            grdOperacoes.Columns["OperacaoFiscal"].DataPropertyName = "OperacaoFiscal";
            grdOperacoes.ReadOnly = true;
            
            grdOperacoes.AutoGenerateColumns = false;
            // Gives the same result as CheckedChanged with all three boxes checked.
            grdOperacoes.DataSourceSortable(DAL.daoOperacoesFiscais.ListarOperacoesFiscais().Where(o => (o.Tipo == tipo || o.Tipo == -1) && (o.Finalidade == finalidade || o.Finalidade == -1) && (o.Destino == destino || o.Destino == -1)).ToList());

            grdOperacoes.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        }

        private void chkTipo_CheckedChanged(object sender, EventArgs e)
        {
            CheckedChanged();
        }

        private void chkDestino_CheckedChanged(object sender, EventArgs e)
        {
            CheckedChanged();
        }

        private void chkFinalidade_CheckedChanged(object sender, EventArgs e)
        {
            CheckedChanged();
        }

        private void CheckedChanged()
        {
            // A fresh list is fetched each time, and unchecked filters are simply not applied. For
            // example, with only chkTipo checked and tipo 1, an operation with Tipo 2 is dropped
            // and one with Tipo -1 is kept.
            List<DAL.daoOperacoesFiscais.Operacao> lstOperacoes = DAL.daoOperacoesFiscais.ListarOperacoesFiscais();

            if (chkTipo.Checked)
                RemoverDaLista(lstOperacoes, lstOperacoes.Where(o => o.Tipo != tipo && o.Tipo != -1).ToList());

            if (chkFinalidade.Checked)
                RemoverDaLista(lstOperacoes, lstOperacoes.Where(o => o.Finalidade != finalidade && o.Finalidade != -1).ToList());

            if (chkDestino.Checked)
                RemoverDaLista(lstOperacoes, lstOperacoes.Where(o => o.Destino != destino && o.Destino != -1).ToList());

            grdOperacoes.AutoGenerateColumns = false;
            grdOperacoes.DataSourceSortable(lstOperacoes);

            grdOperacoes.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        }

        private void RemoverDaLista(List<DAL.daoOperacoesFiscais.Operacao> lista, List<DAL.daoOperacoesFiscais.Operacao> listaNegativa)
        {
            foreach (DAL.daoOperacoesFiscais.Operacao o in listaNegativa)
            {
                lista.Remove(o);
            }
        }

        private void grdOperacoes_DoubleClick(object sender, EventArgs e)
        {
            // With no selected row nothing happens and the form stays open.
            if (grdOperacoes.SelectedRows.Count == 0) return;

            operacaoFiscal = (DAL.daoOperacoesFiscais.Operacao)grdOperacoes.SelectedRows[0].DataBoundItem;
            Close();
        }

        private void grdOperacoes_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter reuses the double-click path, so both ways of choosing behave the same.
            if (e.KeyCode == Keys.Enter)
                grdOperacoes_DoubleClick(sender, e);
        }
    }
}
