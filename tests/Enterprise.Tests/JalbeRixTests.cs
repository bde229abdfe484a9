/*
 * Checks JalbeRix rules that need no database: status-code descriptions, the interstate tax table
 * and fuel-code table read from CSV files, the tax-message text built from IBPT lines, and the
 * customer search screen remembering its search column. Tests that read files first write their
 * fixtures with Gravar at the paths the code is expected to read. Number handling runs under pt-BR
 * through EmPtBr, which puts the previous culture back even when an assertion throws.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using JalbeRix;
using JalbeRix.DAL;
using JalbeRix.Forms;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>Regras da parte 005 (JalbeRix) que não precisam do banco de dados.</summary>
    public class JalbeRixTests
    {
        // O programa roda em pt-BR; os arquivos de tabela chegam em formatos fixos.
        static void EmPtBr(Action acao)
        {
            var cultura = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            // The finally restores the thread's culture so a failed assertion does not leave pt-BR
            // behind for later tests on the same thread.
            try { acao(); }
            finally { Thread.CurrentThread.CurrentCulture = cultura; }
        }

        // Caminhos Windows do código usados como estão (sob Mono, um arquivo com "\" no nome na pasta atual)
        static void Gravar(string caminho, string conteudo)
        {
            // The directory is taken from the full path so a missing folder is created first;
            // Encoding.Default writes the text in the system's default code page.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(caminho)));
            File.WriteAllText(caminho, conteudo, Encoding.Default);
        }

        /// <summary>
        /// Codes 110, 205, 301 and 303 all read "Uso denegado" and count as denied, 539 counts as a
        /// duplicate while 100 does not, and an unknown code such as 999 gives an empty
        /// description.
        /// </summary>
        [Fact]
        public void COD_SIT_Util_descreve_e_agrupa_os_codigos_da_Sefaz()
        {
            Assert.Equal("Autorizado o uso da NF-e", COD_SIT_Util.Descricao(COD_SIT.AutorizadoUsodaNFe));
            Assert.Equal("Contingência Off-Line", COD_SIT_Util.Descricao(-100));
            Assert.Equal("Evento registrado - Documento cancelado", COD_SIT_Util.Descricao(135));
            foreach (int denegado in new[] { 110, 205, 301, 303 })
            {
                Assert.Equal("Uso denegado", COD_SIT_Util.Descricao(denegado));
                Assert.True(COD_SIT_Util.IsDenegado(denegado));
            }
            Assert.Equal("Rejeição: Duplicidade", COD_SIT_Util.Descricao(204));
            Assert.True(COD_SIT_Util.IsDuplicidade(539));
            Assert.False(COD_SIT_Util.IsDuplicidade(100));
            Assert.False(COD_SIT_Util.IsDenegado(101));
            Assert.Equal("", COD_SIT_Util.Descricao(999));
        }

        [Fact]
        public void Aliquota_interestadual_e_interna_da_tabela_CSV()
        {
            // The header row lists destination states and each data row starts with its origin
            // state. So SP to RJ reads 12, and RJ to SP reads 7 even with padding and lower case.
            // The diagonal gives the internal rate, 18 for MG, and a state missing from the file
            // or an empty one gives 0.
            Gravar(@"..\Comum\AliquotaInterestatual.csv",
                "UF;SP;RJ;MG\r\nSP;18,00;12,00;12,00\r\nRJ;7,00;20,00;12,00\r\nMG;12,00;12,00;18,00\r\n");
            EmPtBr(() =>
            {
                Assert.Equal(12m, Tabela_AliquotaIterestadual.BuscaAliquotaInterestadual("SP", "RJ"));
                Assert.Equal(7m, Tabela_AliquotaIterestadual.BuscaAliquotaInterestadual(" rj", "sp "));
                Assert.Equal(18m, Tabela_AliquotaIterestadual.BuscaAliquotaInterna("MG"));
                Assert.Equal(0m, Tabela_AliquotaIterestadual.BuscaAliquotaInterestadual("SP", "BA"));
                Assert.Equal(0m, Tabela_AliquotaIterestadual.BuscaAliquotaInterestadual("", "SP"));
            });
        }

        [Fact]
        public void Descricao_ANP_pelo_codigo_ignora_linhas_invalidas()
        {
            // The middle line has no separator and is skipped, so the lines around it still
            // resolve, and an unknown code gives an empty string.
            Gravar(@"..\Comum\TabelaANP.csv",
                "210203001;GASOLINA C COMUM\r\nlinha sem separador\r\n820101034;OLEO DIESEL B S10 - COMUM\r\n");
            Assert.Equal("GASOLINA C COMUM", Tabela_ANP.BuscaDescricaoANP("210203001"));
            Assert.Equal("OLEO DIESEL B S10 - COMUM", Tabela_ANP.BuscaDescricaoANP("820101034"));
            Assert.Equal("", Tabela_ANP.BuscaDescricaoANP("999999999"));
        }

        [Fact]
        public void Mensagem_de_olho_no_imposto_pelas_aliquotas_do_IBPT()
        {
            // Validity dates are formatted with the invariant culture so the record keeps the
            // dd/MM/yyyy shape whatever the thread culture.
            string validade = DateTime.Today.AddDays(30).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            string vencida = DateTime.Today.AddDays(-10).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            // Both settings are static and shared, so they are saved here and restored in the
            // finally below.
            int tipo = DeOlhoNoImposto.TipoMensagem;
            bool cartaz = DeOlhoNoImposto.OptanteCartaz;
            EmPtBr(() =>
            {
                try
                {
                    var siscomex = new System.Collections.Generic.Dictionary<string, DeOlhoNoImposto.Registro_Ncm_Nbs>();
                    // The rates in these lines use a dot while the thread is pt-BR, and the
                    // expected totals require 13.45 to be read as thirteen point four five.
                    var cerveja = DeOlhoNoImposto.Registro_Ncm_Nbs.PreencherDadosIBPT(
                        "22030000;;0;Cervejas de malte;13.45;15.45;18.00;0.00;01/01/2024;" + validade + ";A1B2C3;24.1.A;IBPTax", siscomex);
                    var antiga = DeOlhoNoImposto.Registro_Ncm_Nbs.PreencherDadosIBPT(
                        "22021000;;0;Aguas;10.00;10.00;10.00;0.00;01/01/2024;" + vencida + ";X;24.1.A;IBPTax", siscomex);
                    // A line with too few fields returns null.
                    Assert.Null(DeOlhoNoImposto.Registro_Ncm_Nbs.PreencherDadosIBPT("22030000;;0;curta", siscomex));

                    var doni = new DeOlhoNoImposto();
                    // Worked sum: the origin-"0" item uses the fifth field, 100 × 13.45% = 13.45
                    // federal and 100 × 18% = 18.00 state. The origin-"1" item uses the sixth
                    // field, 20 × 15.45% = 3.09 federal and 20 × 18% = 3.60 state. That gives
                    // 16.54 federal and 21.60 state in all. The expired item adds 30 to the value
                    // but no tax, and ValorGeralUltimoItem is 0 after it.
                    doni.AdicionarItem(cerveja, 100m, "0");   // nacional: 13,45 federal + 18,00 estadual
                    doni.AdicionarItem(cerveja, 20m, "1");    // importada: 3,09 federal + 3,60 estadual
                    doni.AdicionarItem(antiga, 30m, "0");     // tabela vencida: sem imposto, mas entra no total
                    Assert.Equal(0m, doni.ValorGeralUltimoItem);

                    DeOlhoNoImposto.OptanteCartaz = false;
                    DeOlhoNoImposto.TipoMensagem = 2;
                    Assert.Equal("Trib aprox R$:16,54 Federal e 21,60 Estadual ; Fonte: IBPTax       A1B2C3; ", doni.MensagemDONI());
                    DeOlhoNoImposto.TipoMensagem = 1;
                    // The long form's product amount is the value less the taxes: 100 + 20 + 30 =
                    // 150, minus 16.54 and 21.60, gives 111.86.
                    Assert.Equal("Voce pagou aproximadamente:; R$ 16,54 de impostos federais; R$ 21,60 de impostos estaduais; R$ 111,86 pelos produtos; Fonte: IBPTax       A1B2C3; ", doni.MensagemDONI());
                    DeOlhoNoImposto.OptanteCartaz = true;
                    // OptanteCartaz set to true suppresses the message whatever the type.
                    Assert.Equal("", doni.MensagemDONI());

                    DeOlhoNoImposto.OptanteCartaz = false;
                    var semImposto = new DeOlhoNoImposto();
                    semImposto.AdicionarItem(antiga, 30m, "0");
                    // When no item carries any tax, the message is empty.
                    Assert.Equal("", semImposto.MensagemDONI());
                }
                finally
                {
                    DeOlhoNoImposto.TipoMensagem = tipo;
                    DeOlhoNoImposto.OptanteCartaz = cartaz;
                }
            });
        }

        [Fact]
        public void BuscaClientes_lembra_a_coluna_de_busca()
        {
            // The rooted path is written exactly as the form is expected to read it; Gravar
            // creates its folder.
            const string memoria = @"C:\NtDir\BuscaClientes.txt";
            Gravar(memoria, "Cpf_Cnpj");

            using (var frm = new BuscaClientes("Teste"))
            {
                frm.Show();
                // ntGrid1 is a private field, read by reflection. The remembered column's header
                // is light green and the others are gray.
                var grid = (DataGridView)typeof(BuscaClientes).GetField("ntGrid1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frm);
                Assert.Equal(Color.LightGreen, grid.Columns["Cpf_Cnpj"].HeaderCell.Style.BackColor);
                Assert.Equal(Color.Gray, grid.Columns["Nome"].HeaderCell.Style.BackColor);

                // Clique no cabeçalho da coluna Código: passa a buscar por ela e grava a escolha
                typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(grid, new object[] { new DataGridViewCellMouseEventArgs(grid.Columns["Código"].Index, -1, 1, 1, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0)) });
                // OnColumnHeaderMouseClick is protected, so it is invoked by reflection with row
                // index -1, the header row, acting as a real click on the Código header; the new
                // choice is expected in the memory file at once.
                Assert.Equal("Código", File.ReadAllText(memoria));
                Assert.Equal(Color.LightGreen, grid.Columns["Código"].HeaderCell.Style.BackColor);
                Assert.Equal(Color.Gray, grid.Columns["Cpf_Cnpj"].HeaderCell.Style.BackColor);
                frm.Close();
            }

            // Memória com uma coluna que não existe: volta a buscar por Nome
            Gravar(memoria, "Telefone");
            using (var frm = new BuscaClientes("Teste"))
            {
                frm.Show();
                var grid = (DataGridView)typeof(BuscaClientes).GetField("ntGrid1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frm);
                Assert.Equal(Color.LightGreen, grid.Columns["Nome"].HeaderCell.Style.BackColor);
                frm.Close();
            }
        }
    }
}
