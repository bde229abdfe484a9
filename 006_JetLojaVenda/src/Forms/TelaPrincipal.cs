/*
 * Hosts the sale screen as a borderless child form that fills the window, and builds the menu
 * whose items open the other cashier screens as modal dialogs. The embedded TelaVenda holds the
 * current boVenda. Most menu actions read or pass that same sale object and refresh the sale
 * screen once the dialog closes. Dialogs opened through Abrir are disposed when they close. The
 * sale screen is shown, and its code box focused, only when the main window's Shown event fires.
 */
using ImpressaoNaoFiscal.Infra;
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

            // TopLevel must be false before a Form can be added to Controls as a child; a
            // top-level form makes Controls.Add throw.
            frmVenda = new TelaVenda { TopLevel = false, FormBorderStyle = FormBorderStyle.None, Dock = DockStyle.Fill };
            // The sale object is assigned after construction. The oVenda setter binds the grid to
            // it and subscribes to its PropertyChanged.
            frmVenda.oVenda = new boVenda();
            Controls.Add(frmVenda);

            menu = new MenuStrip();
            ToolStripMenuItem venda = new ToolStripMenuItem("&Venda");
            // The lambdas read frmVenda.oVenda at click time, so each dialog receives whatever
            // sale is current then.
            Item(venda, "&Pagamento", Keys.F2, (s, e) => AbrirPagamento());
            Item(venda, "Venda com &desconto", Keys.F3, (s, e) => Abrir(new TelaVendaComDesconto(frmVenda.oVenda, frmVenda.CodigoVendedor)));
            Item(venda, "&Cliente", Keys.F4, (s, e) => Abrir(new BuscaCliente { oVenda = frmVenda.oVenda }));
            Item(venda, "&Troca", Keys.F5, (s, e) => AbrirTroca());
            ToolStripMenuItem caixa = new ToolStripMenuItem("&Caixa");
            Item(caixa, "&Cancelamento", Keys.F6, (s, e) => Abrir(new TelaCancelamento()));
            Item(caixa, "Cancelamento pelo &XML", Keys.Control | Keys.F6, (s, e) => Abrir(new TelaCancelamentoXML()));
            Item(caixa, "&Reimpressão", Keys.F12, (s, e) => Abrir(new ReimpressaoCupom()));
            Item(caixa, "&Sangria", Keys.Control | Keys.S, (s, e) => Abrir(new FundoDeCaixa(FundoDeCaixa.FundoCaixa.Sangria)));
            Item(caixa, "S&uprimento", Keys.Control | Keys.U, (s, e) => Abrir(new FundoDeCaixa(FundoDeCaixa.FundoCaixa.Suprimento)));
            Item(caixa, "&NFC-e pendentes", Keys.Control | Keys.N, (s, e) => NFePendente.ShowAsDialog(NFePendente.modoVerificacao.Forçado));
            Item(caixa, "Salvar XML de &vendas", Keys.None, (s, e) => AbrirSalvarXml());
            Item(caixa, "Relatório de &fechamento", Keys.None, (s, e) => ImprimirFechamento());
            ToolStripMenuItem tef = new ToolStripMenuItem("&TEF");
            Item(tef, "&Funções administrativas", Keys.None, (s, e) => FuncaoAdministrativaTef());
            Item(tef, "&Cancelar transação", Keys.None, (s, e) => Abrir(new frmCancelaTEF()));
            ToolStripMenuItem sistema = new ToolStripMenuItem("&Sistema");
            Item(sistema, "&Parâmetros do sistema", Keys.None, (s, e) => Abrir(new ParametrosSistema()));
            Item(sistema, "Sai&r", Keys.Alt | Keys.F4, (s, e) => Close());
            menu.Items.AddRange(new ToolStripItem[] { venda, caixa, tef, sistema });
            // MainMenuStrip makes the form route the shortcut keys and Alt mnemonics to this menu.
            MainMenuStrip = menu;
            Controls.Add(menu);

            // Showing the child form and selecting the code box wait for Shown, when the window
            // and its handles exist; selecting earlier would not give the box focus.
            Shown += (s, e) =>
            {
                frmVenda.Show();
                frmVenda.txtCodigo.Select();
            };
        }

        /// <summary>
        /// Items passed Keys.None get no shortcut. acao becomes the item's Click handler.
        /// </summary>
        private static void Item(ToolStripMenuItem menuPai, string texto, Keys tecla, EventHandler acao)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(texto, null, acao);
            if (tecla != Keys.None)
                item.ShortcutKeys = tecla;
            menuPai.DropDownItems.Add(item);
        }

        /// <summary>
        /// Abre a tela como diálogo e a descarta ao fechar (no Mono, o finalizador de um Form não descartado falha na saída)
        /// </summary>
        private void Abrir(Form tela)
        {
            using (tela)
                tela.ShowDialog(this);
        }

        /// <summary>
        /// A importação dos XML põe as vendas no turno 0; depois o caixa segue no turno que estava aberto
        /// </summary>
        private void AbrirSalvarXml()
        {
            int turno = boVenda.Login.Turno;
            Abrir(new SalvarXmlVenda());
            boVenda.Login.Turno = turno;
        }

        private void AbrirPagamento()
        {
            // Payment needs an open sale with at least one item; otherwise F2 does nothing. After
            // the dialog the screen is refreshed and focus returns to the code box, because
            // payment may have closed or changed the sale.
            if (!frmVenda.oVenda.IsVendaAberta || frmVenda.oVenda.ListaItens.Count == 0)
                return;
            TelaPagamento tela = new TelaPagamento();
            tela.oVenda = frmVenda.oVenda;
            Abrir(tela);
            frmVenda.AtualizarTela();
            frmVenda.txtCodigo.Select();
        }

        private void AbrirTroca()
        {
            // A trade-in may start a sale. If none is open, IniciarVenda is tried, and nothing
            // opens when it fails.
            if (!frmVenda.oVenda.IsVendaAberta && !frmVenda.oVenda.IniciarVenda())
                return;
            Abrir(new TelaTroca(frmVenda.oVenda));
            frmVenda.AtualizarTela();
        }

        /// <summary>
        /// Relatório de conferência do caixa: vendas, fundos e pagamentos do operador no turno, na impressora do cupom
        /// </summary>
        private void ImprimirFechamento()
        {
            NaoFiscalBase impressora;
            // Both a false return and a null printer are treated as no receipt printer, so the
            // report is not built.
            if (!Class.ParametrosSQL.Impressora.GetImpressoraNaoFiscal(out impressora) || impressora == null)
            {
                MessageBox.Show("Nenhuma impressora de cupom configurada", "Relatório de fechamento");
                return;
            }
            // The report covers the current operator and turn of boVenda.Login on its reference
            // movement date, and it always includes fund details.
            new RelatorioFechamento { DataMovimento = boVenda.Login.DtRef_Movimento(), Operador = boVenda.Login.Operador, Turno = boVenda.Login.Turno, ImprimirDetalhesFundoCaixa = true, ImpressoraNaoFiscal = impressora }.printReport();
        }

        private void FuncaoAdministrativaTef()
        {
            // A null manager is handled as no payment form using TEF, so no selector opens.
            GerenciadorTEF gerenciador = frmVenda.oVenda.TEF;
            if (gerenciador == null)
            {
                MessageBox.Show("Nenhuma forma de pagamento usa TEF", "TEF");
                return;
            }
            frmSelectTEF tela = new frmSelectTEF(gerenciador);
            Abrir(tela);
            // A null selection on the dialog means nothing runs. Otherwise the sale's own manager
            // runs the administrative function for the selected id.
            if (tela.gerenciador != null)
                gerenciador.FuncaoAdministrativa(tela.gerenciador.id);
        }
    }
}
