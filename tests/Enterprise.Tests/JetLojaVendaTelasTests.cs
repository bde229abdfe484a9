using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Enterprise.Tests.BancoLoja;
using Enterprise.Tests.JetLojaVendaTelas;
using JalbeRix;
using JalbeRix.DAL;
using JetLojaVenda.Class;
using JetLojaVenda.Forms;
using FundoDeCaixa = JetLojaVenda.Forms.FundoDeCaixa;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// As outras telas do caixa (006), abertas pelo menu da janela principal sob Xvfb, no banco, na impressora e no SAT
    /// substitutos. Coleção "Impressora": imprimem, e a fila do spooler e a pasta do SAT são uma por processo.
    /// </summary>
    [Collection("Impressora")]
    public class JetLojaVendaTelasTests : IClassFixture<Caixa>, IDisposable
    {
        readonly Caixa caixa;
        readonly System.Globalization.CultureInfo cultura = Thread.CurrentThread.CurrentCulture;

        public JetLojaVendaTelasTests(Caixa caixa)
        {
            this.caixa = caixa;
            Thread.CurrentThread.CurrentCulture = JetLojaVenda.Program.CultureInfoPtBr; // como Program.Main
        }

        public void Dispose() => Thread.CurrentThread.CurrentCulture = cultura;

        [Fact]
        public void SangriaESuprimento_SoComPermissao_GravamEImprimemOComprovante()
        {
            Semear.Gravar(new Nta11 { C = "MOVIMENT-FUNDO_SANGRIA", D = "Sangria", N = "5" });
            daoNta.DefinirNta11();
            NtClass.Login.Poder = 4;
            var mensagens = new List<string>();
            using (TelaPrincipal principal = Caixa.Abrir())
            using (Janelas.AoAbrir(f => f.GetType().Name == "MessageBoxForm", f => mensagens.Add(Caixa.Responder(f))))
            using (Janelas.AoAbrir(f => f is FundoDeCaixa, f =>
            {
                Caixa.Digitar(f, "txtCodigoMeioPagamento", "1");
                Caixa.Digitar(f, "txtValorPago", "50");
                Caixa.Digitar(f, "txtOBS", "DEPOSITO NO BANCO");
                Caixa.Controle<Button>(f, "cmdOK").PerformClick();
                NtClass.Login.Poder = 5;
                Caixa.Controle<Button>(f, "cmdOK").PerformClick();
            }))
            {
                Caixa.Menu(principal, "Sangria");
            }
            Assert.Equal(new[] { "Não foi possivel inserir o Fundo de Caixa" }, mensagens);
            Assert.Equal(-50m, daoFundoDeCaixa.ListarSangria(DateTime.Today).Single().Valor);
            Assert.Contains("DEPOSITO NO BANCO", caixa.Impresso);
        }
    

        [Fact]
        public void Troca_MercadoriaDevolvidaPagaParteDaVenda()
        {
            Semear.Gravar(new FormasPgto { CodForma = 9, DescForma = "TROCA", TipoFormaPagamento = 99, troca = true, dtmodify = DateTime.Now });
            using (TelaPrincipal principal = Caixa.Abrir())
            {
                Caixa.Vender(principal, Caixa.Arroz);
                using (Janelas.AoAbrir(f => f is TelaTroca, f =>
                {
                    Caixa.Digitar(f, "txtCodigo", Caixa.Feijao);
                    Caixa.Digitar(f, "txtQtd", "2");
                    Caixa.Controle<Button>(f, "cmdAdd").PerformClick();
                    f.Close();
                }))
                    Caixa.Menu(principal, "Troca");

                boVenda venda = principal.frmVenda.oVenda;
                boVenda.ItemTroca troca = Assert.Single(venda.ListaTrocas);
                Assert.Equal((Caixa.Feijao, 2m, 16.90m), (troca.Codbar, troca.Qtd, troca.SubTotal));
                boVenda.ItemPagamento pagamento = Assert.Single(venda.ListaPagamentos);
                Assert.Equal(("TROCA", 16.90m), (pagamento.NomeMeioPagamento, pagamento.ValorPago));
                Assert.Equal(5.00m, venda.Total - venda.ValorPago);
                Assert.True(venda.VerificarTrocas());
                principal.Close();
            }
        }

        [Fact]
        public void Cliente_PeloCodigoEPeloCpf_CpfInvalidoRecusado_DividasImpressas()
        {
            Cliente maria = Semear.Gravar(new Cliente { Nome_Razao = "MARIA DA SILVA", Cpf_Cnpj = "12345678909", Fisica_Juridica = 1, Endereco = "RUA DAS FLORES", Num_Endereco = "10", DtModify = DateTime.Now });
            foreach (var (numero, valor) in new[] { (70, 40m), (71, 25.5m) })
                Semear.Gravar(new Vendas
                {
                    Modelo = "65", Serie = "1", Numero = numero, cod_sit = 100, TotalLiquido = valor, dt_nota = DateTime.Today.AddHours(9 + numero - 70),
                    dt_recebimento = DateTime.Today, dtModify = DateTime.Now, Operator = "CAIXA1", id_turno = 1,
                    VendaCliente = new VendaCliente { id_cliente = maria.Id_Cliente, cpf_cnpj = "12345678909" },
                    VendaPag = { new VendaPag { CodForma = "05", TipoFormaPagamento = 5, Valor = valor, Divida = true } },
                });
            var mensagens = new List<string>();
            var nomes = new List<string>();
            using (TelaPrincipal principal = Caixa.Abrir())
            using (Janelas.AoAbrir(f => f.GetType().Name == "MessageBoxForm", f => mensagens.Add(Caixa.Responder(f))))
            using (Janelas.AoAbrir(f => f is SituacaoFinanceira, f =>
            {
                Assert.Equal(65.50m, Caixa.Controle<NtClass.Controls.ntTextNumber>(f, "txtValorDevido").getValor());
                Caixa.Controle<Button>(f, "cmdPrint").PerformClick();
                f.Close();
            }))
            using (Janelas.AoAbrir(f => f is BuscaCliente, f =>
            {
                Caixa.Digitar(f, "txtCpfCnpj", maria.Id_Cliente.ToString()); // até 7 dígitos: o código
                nomes.Add(Caixa.Controle<TextBox>(f, "txtNome").Text);
                Caixa.Digitar(f, "txtCpfCnpj", "123.456.789-00");
                nomes.Add(Caixa.Controle<TextBox>(f, "txtNome").Text);
                Caixa.Digitar(f, "txtCpfCnpj", "123.456.789-09");
                nomes.Add(Caixa.Controle<TextBox>(f, "txtNome").Text);
                Caixa.Controle<Button>(f, "cmdFinanceiro").PerformClick();
                Caixa.Controle<Button>(f, "cmdConfirmar").PerformClick();
            }))
            {
                Caixa.Menu(principal, "Cliente");
                Assert.Equal(new[] { "MARIA DA SILVA", "", "MARIA DA SILVA" }, nomes);
                Assert.Equal(new[] { "CPF / CNPJ inválido" }, mensagens);
                Assert.Equal(maria.Id_Cliente, principal.frmVenda.oVenda.oDadosCliente.OCliente.Id_Cliente);
                Assert.True(principal.frmVenda.oVenda.IsVendaAberta);
                principal.Close();
            }
            Assert.Contains("Histórico de Pendências", caixa.Impresso);
            Assert.Contains("Total Devido: R$ 65,50", caixa.Impresso);
        }
    }
}
