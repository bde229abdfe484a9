/*
 * Drives the WinForms search screens by showing them non-modally, typing into named controls and
 * sending keystrokes through Tecla. It then reads the grid and the property each screen exposes
 * for the chosen row. Data comes from rows seeded with Semear or DAO registration, or from DBF
 * files written by NtClassTests.EscreverDbf for CEP and municipality lookups. Application.DoEvents
 * follows each step so the form's pending messages run before the assertions.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Enterprise.Tests.BancoLoja;
using JalbeRix;
using JalbeRix.DAL;
using JalbeRix.Forms;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>As telas de busca de 005 abertas (sob Xvfb) sobre linhas semeadas, e as buscas por CEP e município nos DBF.</summary>
    [Collection("BancoLoja")]
    public class JalbeRixBuscasTests
    {
        /// <summary>
        /// Show instead of ShowDialog keeps control in the test; DoEvents lets Load run and the
        /// grid fill.
        /// </summary>
        static T Abrir<T>(T tela) where T : Form
        {
            tela.Show();
            Application.DoEvents();
            return tela;
        }

        /// <summary>
        /// Find searches child controls recursively; Single throws if the name is missing or
        /// repeated, and the cast throws on a different control type.
        /// </summary>
        static T Controle<T>(Form tela, string nome) where T : Control => (T)tela.Controls.Find(nome, true).Single();

        /// <summary>Uma tecla como o teclado a entrega ao controle: primeiro as teclas de diálogo, depois o WM_KEYDOWN.</summary>
        static void Tecla(Control c, Keys tecla)
        {
            // PreProcessMessage gives dialog keys such as Return and Escape to the form's key
            // handling first; only when it returns false is the message passed to the protected
            // WndProc through reflection.
            var m = Message.Create(c.Handle, 0x100, (IntPtr)tecla, IntPtr.Zero);
            if (!c.PreProcessMessage(ref m))
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { m });
            Application.DoEvents();
        }

        /// <summary>
        /// After pressing Return, waits up to 100 times 20 ms (about 2 s) for at least linhas rows,
        /// for screens that fill later; with the default 0 there is no wait.
        /// </summary>
        static DataGridView Buscar(Form tela, string texto, string caixa = "txtDigitacao", int linhas = 0)
        {
            var txt = Controle<TextBox>(tela, caixa);
            txt.Text = texto;
            Tecla(txt, Keys.Return);
            var grade = Controle<DataGridView>(tela, "ntGrid1");
            for (int i = 0; i < 100 && grade.Rows.Count < linhas; i++, Thread.Sleep(20))
                Application.DoEvents();
            return grade;
        }

        /// <summary>
        /// Three municipalities, two of them in SP, with field widths 2, 7 and 30.
        /// </summary>
        static void MunicipiosDbf() => NtClassTests.EscreverDbf(@"..\comum\municipios.dbf", new[] { "UF", "CODIGO", "NOME" }, new[] { 2, 7, 30 }, new[]
        {
            new[] { "SP", "3550308", "SAO PAULO" }, new[] { "RJ", "3304557", "RIO DE JANEIRO" }, new[] { "SP", "3509502", "CAMPINAS" },
        });

        [Fact]
        public void Endereco_pelo_CEP_com_o_codigo_IBGE_e_municipios_por_UF_e_por_codigo()
        {
            MunicipiosDbf();
            NtClassTests.EscreverDbf(@"..\cep\ntcep.dbf", new[] { "CEP_CEP9", "LOGRADOURO", "BAIRRO", "CIDADE", "UF" }, new[] { 9, 40, 20, 25, 2 },
                new[] { new[] { "01001-000", "PRACA DA SE", "SE", "Sao Paulo", "SP" } });

            var endereco = daoCEP.buscarEnderecoPorCep("01001-000");

            // The CEP file has no IBGE column, so 3550308 comes from municipios.dbf, matched
            // although the city is "Sao Paulo" there and "SAO PAULO" in the municipalities file.
            Assert.Equal(("PRACA DA SE", "SE", "Sao Paulo", "SP", "3550308"), (endereco.Logradouro, endereco.Bairro, endereco.Cidade, endereco.UF, endereco.CodigoMunicipioIBGE));
            Assert.Null(daoCEP.buscarEnderecoPorCep("99999-999"));
            // Lowercase "sp" still matches, and an empty second argument returns every city of
            // that UF.
            Assert.Equal(new[] { "SAO PAULO", "CAMPINAS" }, daoCEP.buscarMunicipioIBGE("sp", "").Select(m => m.NomeMunicipio));
            Assert.Equal("RJ", daoCEP.buscarMunicipioIBGE("3304557").Single().UF);
            Assert.Empty(daoCEP.buscarMunicipioIBGE("0000000"));
        }

        [Fact]
        public void Busca_de_municipio_acha_pela_cidade_e_devolve_o_escolhido()
        {
            MunicipiosDbf();
            using (var tela = Abrir(new BuscaMunicipioIBGE()))
            {
                // An empty search lists all three cities, RJ before SP and then by name within SP,
                // not in file order.
                Assert.Equal(new[] { "RIO DE JANEIRO", "CAMPINAS", "SAO PAULO" }, Buscar(tela, "").Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Cidade"].Value));
                // Return on the grid takes the current row into municipio and hides the screen.
                Tecla(Buscar(tela, "campinas"), Keys.Return);
                Assert.Equal("3509502", tela.municipio.CodigoIBGE);
                Assert.False(tela.Visible);
            }
        }

        [Fact]
        public void Busca_de_clientes_acha_pelo_nome_e_devolve_o_escolhido()
        {
            var cliente = Semear.Gravar(new Cliente { Nome_Razao = "ZULMIRA DA BUSCA", Cpf_Cnpj = "22233344455", Fisica_Juridica = 1, DtModify = DateTime.Now });
            using (var tela = Abrir(new BuscaClientes("Teste")))
            {
                // A single space lists as many clients as BuscaPorNome with an empty name.
                Assert.Equal(daoClientes.BuscaPorNome("", "").Count, Buscar(tela, " ").Rows.Count);
                var grade = Buscar(tela, "zulmira");
                Assert.Equal(1, grade.Rows.Count);
                // The filter left one row, so the current row is the seeded client.
                Tecla(grade, Keys.Return);
                Assert.Equal(cliente.Id_Cliente, tela.cliente.Id_Cliente);
            }
        }

        [Fact]
        public void Busca_de_complemento_acha_o_cliente_pelo_apartamento()
        {
            var cliente = Semear.Gravar(new Cliente { Nome_Razao = "OTAVIO DO APTO", Fisica_Juridica = 1, DtModify = DateTime.Now });
            Semear.Gravar(new Comp_Cliente { Id_Cliente = cliente.Id_Cliente, Complemento = "APTO 42 BLOCO ALFA" });
            using (var tela = Abrir(new BuscaComplemento()))
            {
                var grade = Buscar(tela, "BLOCO ALFA");
                Assert.Equal("APTO 42 BLOCO ALFA", grade.Rows.Cast<DataGridViewRow>().Single().Cells["Complemento"].Value);
                Tecla(grade, Keys.Return);
                Assert.Equal("OTAVIO DO APTO", tela.cliente.Nome_Razao);
            }
        }

        [Fact]
        public void Busca_de_mercadorias_acha_pela_descricao_e_devolve_o_codigo()
        {
            Assert.True(daoMercadorias.CadastrarNovaMercadoria("7895555000011", "ZZ CHOCOLATE DA BUSCA", 5.5m, "0", "UN", 18m, "00", "18063210"));
            using (var tela = Abrir(new BuscaMercadoria(false)))
            {
                int todas = daoMercadorias.BuscarPorDescricao("").Count;
                // This screen's box is ntText1, and the wait is for every product because its grid
                // fills later.
                Assert.Equal(todas, Buscar(tela, "", "ntText1", todas).Rows.Count);
                var grade = Buscar(tela, "CHOCOLATE DA", "ntText1", 1);
                Assert.Equal("ZZ CHOCOLATE DA BUSCA", grade.Rows[0].Cells["Descrição"].Value);
                Tecla(grade, Keys.Return);
                Assert.Equal("7895555000011", tela.codbar);
            }
        }

        [Fact]
        public void Busca_de_fornecedor_acha_pelo_nome_e_devolve_o_escolhido()
        {
            var fornecedor = Semear.Gravar(new Fornecedor { Nome_Fornecedor = "Atacadista Busca Sul", Cpf_Cnpj = "77888999000155", Dtmodify = DateTime.Now });
            using (var tela = Abrir(new BuscaFornecedor()))
            {
                Assert.Equal(daoFornecedor.BuscaPorNome("").Count, Buscar(tela, "").Rows.Count);
                Tecla(Buscar(tela, "busca sul"), Keys.Return);
                Assert.Equal(fornecedor.Cod_Fornecedor, tela.fornecedor.Cod_Fornecedor);
            }
        }

        [Fact]
        public void Busca_de_forma_de_pagamento_devolve_o_codigo_da_linha_escolhida_ou_nada_no_Esc()
        {
            using (var tela = Abrir(new BuscaFormaPagamento()))
            {
                var grade = Controle<DataGridView>(tela, "ntGrid1");
                Assert.Equal(new[] { "DINHEIRO", "CHEQUE", "CARTAO DE CREDITO", "CARTAO DE DEBITO", "CREDITO LOJA", "PIX" },
                    grade.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Descrição"].Value));
                // Row 5 is PIX, whose code the screen returns as "17".
                grade.CurrentCell = grade.Rows[5].Cells[0];
                Tecla(grade, Keys.Return);
                Assert.Equal(("17", DialogResult.OK), (tela.CodigoSelecionado, tela.DialogResult));
            }
            using (var tela = Abrir(new BuscaFormaPagamento()))
            {
                // Escape leaves the code empty and cancels the dialog.
                Tecla(Controle<DataGridView>(tela, "ntGrid1"), Keys.Escape);
                Assert.Equal(("", DialogResult.Cancel), (tela.CodigoSelecionado, tela.DialogResult));
            }
        }

        [Fact]
        public void Busca_de_operacao_fiscal_filtra_por_tipo_destino_e_finalidade_e_devolve_a_escolhida()
        {
            // The constructor values filter by type, destination and finality; unchecking
            // chkDestino drops the destination filter, growing the list from 5 to 9.
            using (var tela = Abrir(new BuscaOperacoesFiscais(1, 1, 1)))
            {
                var grade = Controle<DataGridView>(tela, "grdOperacoes");
                Func<string[]> operacoes = () => grade.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["OperacaoFiscal"].Value).ToArray();
                Assert.Equal(5, operacoes().Length);
                Assert.All(operacoes(), o => Assert.DoesNotContain("Fora do Estado", o));
                Controle<CheckBox>(tela, "chkDestino").Checked = false;
                Assert.Equal(9, operacoes().Length);
                grade.CurrentCell = grade.Rows[1].Cells[0];
                // The text is read before Return, while row 1 is still current.
                string escolhida = operacoes()[1];
                Tecla(grade, Keys.Return);
                Assert.Equal(escolhida, tela.operacaoFiscal.OperacaoFiscal);
            }
        }
    }
}
