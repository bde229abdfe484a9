using JetLojaVenda.Class;
using JetLojaVenda.Class.TEF;
using NtClass.Forms;
using System;
using System.Windows.Forms;

namespace JetLojaVenda.Forms
{
    /// <summary>
    /// Janela principal do caixa: a tela de venda (frmVenda) e o menu com as outras telas do caixa
    /// </summary>
    public class TelaPrincipal : ntFormBase
    {
        public TelaVenda frmVenda;
        private MenuStrip menu;

        public TelaPrincipal()
        {
            Text = "JetLoja Venda - " + NtClass.Login.Operador;
            Width = 900;
            Height = 640;
            StartPosition = FormStartPosition.CenterScreen;

            frmVenda = new TelaVenda { TopLevel = false, FormBorderStyle = FormBorderStyle.None, Dock = DockStyle.Fill };
            frmVenda.oVenda = new boVenda();
            Controls.Add(frmVenda);

            menu = new MenuStrip();
            ToolStripMenuItem venda = new ToolStripMenuItem("&Venda");
            Item(venda, "&Pagamento", Keys.F2, (s, e) => AbrirPagamento());
            Item(venda, "Venda com &desconto", Keys.F3, (s, e) => new TelaVendaComDesconto(frmVenda.oVenda, frmVenda.CodigoVendedor).ShowDialog(this));
            Item(venda, "&Cliente", Keys.F4, (s, e) => new BuscaCliente { oVenda = frmVenda.oVenda }.ShowDialog(this));
            Item(venda, "&Troca", Keys.F5, (s, e) => AbrirTroca());
            ToolStripMenuItem caixa = new ToolStripMenuItem("&Caixa");
            Item(caixa, "&Cancelamento", Keys.F6, (s, e) => new TelaCancelamento().ShowDialog(this));
            Item(caixa, "Cancelamento pelo &XML", Keys.Control | Keys.F6, (s, e) => new TelaCancelamentoXML().ShowDialog(this));
            Item(caixa, "&Reimpressão", Keys.F12, (s, e) => new ReimpressaoCupom().ShowDialog(this));
            Item(caixa, "&Sangria", Keys.Control | Keys.S, (s, e) => new FundoDeCaixa(FundoDeCaixa.FundoCaixa.Sangria).ShowDialog(this));
            Item(caixa, "S&uprimento", Keys.Control | Keys.U, (s, e) => new FundoDeCaixa(FundoDeCaixa.FundoCaixa.Suprimento).ShowDialog(this));
            Item(caixa, "&NFC-e pendentes", Keys.Control | Keys.N, (s, e) => NFePendente.ShowAsDialog(NFePendente.modoVerificacao.Forçado));
            Item(caixa, "Salvar XML de &vendas", Keys.None, (s, e) => new SalvarXmlVenda().ShowDialog(this));
            ToolStripMenuItem tef = new ToolStripMenuItem("&TEF");
            Item(tef, "&Funções administrativas", Keys.None, (s, e) => FuncaoAdministrativaTef());
            Item(tef, "&Cancelar transação", Keys.None, (s, e) => new frmCancelaTEF().ShowDialog(this));
            ToolStripMenuItem sistema = new ToolStripMenuItem("&Sistema");
            Item(sistema, "&Parâmetros do sistema", Keys.None, (s, e) => new ParametrosSistema().ShowDialog(this));
            Item(sistema, "Sai&r", Keys.Alt | Keys.F4, (s, e) => Close());
            menu.Items.AddRange(new ToolStripItem[] { venda, caixa, tef, sistema });
            MainMenuStrip = menu;
            Controls.Add(menu);

            Shown += (s, e) =>
            {
                frmVenda.Show();
                frmVenda.txtCodigo.Select();
            };
        }

        private static void Item(ToolStripMenuItem menuPai, string texto, Keys tecla, EventHandler acao)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(texto, null, acao);
            if (tecla != Keys.None)
                item.ShortcutKeys = tecla;
            menuPai.DropDownItems.Add(item);
        }

        private void AbrirPagamento()
        {
            if (!frmVenda.oVenda.IsVendaAberta || frmVenda.oVenda.ListaItens.Count == 0)
                return;
            TelaPagamento tela = new TelaPagamento();
            tela.oVenda = frmVenda.oVenda;
            tela.ShowDialog(this);
            frmVenda.AtualizarTela();
            frmVenda.txtCodigo.Select();
        }

        private void AbrirTroca()
        {
            if (!frmVenda.oVenda.IsVendaAberta && !frmVenda.oVenda.IniciarVenda())
                return;
            new TelaTroca(frmVenda.oVenda).ShowDialog(this);
            frmVenda.AtualizarTela();
        }

        private void FuncaoAdministrativaTef()
        {
            GerenciadorTEF gerenciador = frmVenda.oVenda.TEF;
            if (gerenciador == null)
            {
                MessageBox.Show("Nenhuma forma de pagamento usa TEF", "TEF");
                return;
            }
            frmSelectTEF tela = new frmSelectTEF(gerenciador);
            tela.ShowDialog(this);
            if (tela.gerenciador != null)
                gerenciador.FuncaoAdministrativa(tela.gerenciador.id);
        }
    }
}
