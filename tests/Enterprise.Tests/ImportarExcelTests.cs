/*
 * Tests the two spreadsheet import windows, ImportarExcel and ImportarExcel2, against a SQL Server
 * process started for each test from the JalbeRix.sql script. The constructor writes a
 * Parconex.ini one folder above the current directory that points the windows at that server's
 * port. It also deletes the saved mapping JSON files, so no test sees column choices left by
 * another. Each test seeds rows with Sql, writes a sheet with Planilha.Gravar or a CSV, and drives
 * the window inside Janelas.Executar by setting combos and clicking buttons. It then reads the
 * tables back through Linhas as '|'-joined strings. Inside Executar, j.Arquivo is the path the
 * window's file request receives, and j.Mensagens collects the messages the window shows.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.ImportarExcel;
using Enterprise.Tests.SqlServer;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The windows read the connection from the static JetLojaSQL: these tests run apart from the other collections.</summary>
    [CollectionDefinition("ImportarExcel", DisableParallelization = true)]
    public class ImportarExcelCollection { }

    /// <summary>003 ImportarExcel: both import windows on spreadsheets, against the SQL Server stand-in.</summary>
    [Collection("ImportarExcel")]
    public class ImportarExcelTests : IDisposable
    {
        /// <summary>
        /// Relative paths, so the mapping files live in the current directory. They are deleted
        /// before and after every test because the windows write them on import and ImportarExcel2
        /// reads them back on the next opening.
        /// </summary>
        static readonly string[] preferencias = { "ImportarExcelMercadoria.json", "ImportarCadastroMercadoria.json", "ImportarCadastroClientes.json" };
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own empty folder for sheets
        /// and for the AcertoEstoque.txt the import writes next to them; Dispose deletes it
        /// recursively.
        /// </summary>
        readonly string pasta = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "importar" + Guid.NewGuid().ToString("N"))).FullName;
        readonly string parconex;
        readonly ServidorSql servidor;

        public ImportarExcelTests()
        {
            // Porta and StringConexao of this server feed both the ini the windows read and the
            // helpers that seed and query rows.
            servidor = ServidorSql.Iniciar(Path.Combine(ServidorSql.RaizRepositorio(), "005_JalbeRix", "Database", "JalbeRix.sql"));
            // the windows read ..\Comum\Parconex.ini from the current folder, a Windows path used as it is
            string comum = Directory.GetParent(Directory.GetCurrentDirectory()) + "\\Comum\\";
            // Created first so the ini write below does not fail on a machine where the folder is
            // missing.
            Directory.CreateDirectory(comum);
            parconex = Path.Combine(comum, "Parconex.ini");
            // Servidor takes host and port separated by a comma, the SQL Server form for a
            // non-default port, so the windows reach the port this test's server chose.
            File.WriteAllText(parconex, "[Retaguarda]\nServidor=127.0.0.1," + servidor.Porta + "\nBaseDados=JetLoja\nUsuario=sa\nSenha=standin\n");
            // File.Delete does not throw for a missing file, so a clean directory is fine here and
            // in Dispose.
            foreach (string arquivo in preferencias)
                File.Delete(arquivo);
        }

        public void Dispose()
        {
            // The server is stopped first, then the ini, the mapping files and the temp folder are
            // removed, so no test leaves a config pointing at a dead port.
            servidor.Dispose();
            File.Delete(parconex);
            foreach (string arquivo in preferencias)
                File.Delete(arquivo);
            Directory.Delete(pasta, true);
        }

        /// <summary>
        /// The whole string runs as one batch, so several statements separated by ';' can be sent
        /// in one call, as CadastroInicial does.
        /// </summary>
        void Sql(string comandos)
        {
            using (SqlConnection conexao = new SqlConnection(servidor.StringConexao()))
            {
                conexao.Open();
                new SqlCommand(comandos, conexao).ExecuteNonQuery();
            }
        }

        /// <summary>Each row as its values joined by '|' (NULL as empty).</summary>
        List<string> Linhas(string consulta)
        {
            // Convert.ToString with the invariant culture prints decimals with '.', and money
            // columns keep their four places, so 25.9 reads back as "25.9000" in the expected
            // rows.
            List<string> linhas = new List<string>();
            using (SqlConnection conexao = new SqlConnection(servidor.StringConexao()))
            {
                conexao.Open();
                using (SqlDataReader leitor = new SqlCommand(consulta, conexao).ExecuteReader())
                    while (leitor.Read())
                        linhas.Add(string.Join("|", Enumerable.Range(0, leitor.FieldCount).Select(i => Convert.ToString(leitor.GetValue(i), CultureInfo.InvariantCulture))));
            }
            return linhas;
        }

        /// <summary>
        /// One row per barcode in M_Item, so a product with a second code appears twice. LEFT JOIN
        /// keeps products with no group, which show an empty group field. ORDER BY codbar keeps the
        /// comparison stable.
        /// </summary>
        const string Mercadorias = "SELECT i.codbar, m.descricao, m.venda, m.sigla_unidade, m.clas_fisc, m.id_aliq, g.desc_grupo, i.compra " +
            "FROM M_Item i JOIN Mercadoria m ON m.id_merc = i.id_merc LEFT JOIN Grupo g ON g.id_grupo = m.id_grupo ORDER BY i.codbar";

        /// <summary>
        /// Leaves one ICMS rate (CST 00, 18), unit UN, group 5 and one existing product with
        /// barcode ...048. The M_Item row uses the fixed id_merc 1, so the inserted Mercadoria must
        /// receive that id.
        /// </summary>
        void CadastroInicial()
        {
            Sql("DELETE FROM Aliquota; DELETE FROM Unidade;" +
                "INSERT INTO Aliquota (tipo, cst, Valor, desc_aliquota) VALUES ('ICMS', '00', 18, 'ICMS 18%');" +
                "INSERT INTO Unidade (sigla_unid, Desc_Unid) VALUES ('UN', 'UNIDADE');" +
                "INSERT INTO Grupo (id_grupo, desc_grupo) VALUES (5, 'HORTIFRUTI');" +
                "INSERT INTO Mercadoria (descricao, venda, sigla_unidade, id_grupo) VALUES ('CAFE', 10, 'UN', 5);" +
                "INSERT INTO M_Item (id_merc, codbar) VALUES (1, '7890000000048');");
        }

        /// <summary>
        /// PerformClick raises the button's Click as a user click would, on the thread inside
        /// Janelas.Executar.
        /// </summary>
        static void Clicar(Form janela, string botao)
        {
            Janelas.Controle<Button>(janela, botao).PerformClick();
        }

        [Fact]
        public void ImportarExcel_cadastra_as_novas_atualiza_a_existente_e_grava_o_acerto_de_estoque()
        {
            CadastroInicial();
            // The existing product gets wholesale price 14 and minimum stock 6 before the import,
            // so a later assertion can show that unmapped columns leave these values untouched.
            Sql("UPDATE Mercadoria SET VendaAtacado = 14, estoque_minimo = 6");
            string planilha = Path.Combine(pasta, "produtos.xlsx");
            // Five data rows: a new product with every column, a new one with a second code and no
            // unit, the existing barcode with new values, one with no code and one with no
            // description. The last two never reach M_Item. ICMS is given once as 0.18 and once as
            // 18, and both rows end on the same 18% rate.
            Planilha.Gravar(planilha,
                new object[] { "Código", "Descrição", "Venda", "Compra", "2º Código", "Unid", "Estoque", "NCM", "Grupo", "CST", "ICMS" },
                new object[] { "7890000000017", "ARROZ 5KG", 25.9, 18.5, null, "PCT", 10, "1006.30.21", "MERCEARIA", "00", 0.18 },
                new object[] { "7890000000024", "FEIJAO 1KG", 8.5, null, "7890000000031", null, null, "0713.33.19", "MERCEARIA" },
                new object[] { "7890000000048", "CAFE 500G", 15.9, null, null, "KG", 2.5, null, "BEBIDAS", "00", 18 },
                new object[] { null, "SEM CODIGO", 1 },
                new object[] { "7890000000055", null, 3 });

            Janelas.Executar(j =>
            {
                j.Arquivo = planilha;
                var janela = new global::ImportarExcel.ImportarExcel();
                janela.Show();
                // Shown opens the file dialog; the sheet's columns then fill the combos
                Janelas.Esperar(() => Janelas.Controle<ComboBox>(janela, "cmbCodigo").Items.Count == 12);
                string[] combos = { "cmbCodigo", "cmbDescricao", "cmbPrecoVenda", "cmbPrecoCompra", "cmbSegundoCodigo", "cmbSiglaUnidade",
                    "cmbEstoque", "cmbNCM", "cmbNomeGrupo", "cmbCstIcms", "cmbAliquotaIcms" };
                // Combo c gets "Columnc", so each field maps to the sheet column in the same
                // position as the header above.
                for (int c = 0; c < combos.Length; c++)
                    Janelas.Controle<ComboBox>(janela, combos[c]).Text = "Column" + c;
                // Starting at row 2 skips the header row. The preview asserted next then shows the
                // first data row's description.
                Janelas.Controle<NumericUpDown>(janela, "txtRegistroInicial").Value = 2;
                Assert.Equal("ARROZ 5KG", Janelas.Controle<TextBox>(janela, "txtExemploDescricao").Text);

                // A successful import closes and disposes the window and shows a stock adjustment
                // message, because two rows carry a stock column.
                Clicar(janela, "cmdImportar");
                Assert.True(janela.IsDisposed);
                Assert.Contains(j.Mensagens, m => m.StartsWith("Acerto de Estoque"));
            });

            // CadastroInicial left a single rate, so row 0 is the id every taxed product must
            // point to.
            string aliq = Linhas("SELECT id_aliq FROM Aliquota")[0];
            // New products without a unit get UN. NCM loses its dots (1006.30.21 becomes
            // 10063021). The second code gets its own M_Item row with purchase 0.0000, while the
            // first code of that product keeps a NULL purchase. The existing product is renamed
            // and repriced and keeps no NCM.
            Assert.Equal(new[] {
                "7890000000017|ARROZ 5KG|25.9000|PCT|10063021|" + aliq + "|MERCEARIA|18.5000",
                "7890000000024|FEIJAO 1KG|8.5000|UN|07133319||MERCEARIA|",
                "7890000000031|FEIJAO 1KG|8.5000|UN|07133319||MERCEARIA|0.0000",
                "7890000000048|CAFE 500G|15.9000|KG||" + aliq + "|BEBIDAS|" }, Linhas(Mercadorias));
            // PCT and KG are created by the import, each with its own operator value, while the
            // seeded UN keeps none.
            Assert.Equal(new[] { "KG|ImpExcel", "PCT|Imp ORC", "UN|" }, Linhas("SELECT sigla_unid, operator FROM Unidade ORDER BY sigla_unid"));
            // sem as colunas de atacado e estoque mínimo, a existente guarda os seus
            Assert.Equal(new[] { "14.0000|6.0000" }, Linhas("SELECT VendaAtacado, estoque_minimo FROM Mercadoria WHERE descricao = 'CAFE 500G'"));
            // New groups take the next ids in sheet order: MERCEARIA 6 and then BEBIDAS 7, after
            // the seeded 5.
            Assert.Equal(new[] { "5|HORTIFRUTI", "6|MERCEARIA", "7|BEBIDAS" }, Linhas("SELECT id_grupo, desc_grupo FROM Grupo ORDER BY id_grupo"));
            // One "code,quantity" line per row with a stock value, written beside the sheet; the
            // row with no stock is left out, so only 10 and 2.5 appear.
            Assert.Equal(new[] { "7890000000017,10", "7890000000048,2.5" }, File.ReadAllLines(Path.Combine(pasta, "AcertoEstoque.txt")));
            // The saved mapping stores the combo text per field, which is how a later opening can
            // restore it.
            Assert.Contains("\"Codigo\":\"Column0\"", File.ReadAllText("ImportarExcelMercadoria.json"));
        }

        [Fact]
        public void ImportarExcel_exige_a_coluna_do_codigo_e_aceita_aliquota_sem_CST()
        {
            CadastroInicial();
            string planilha = Path.Combine(pasta, "aliquotas.xlsx");
            // No price, unit, NCM, group or CST column, so only the description and the rate
            // mapping can change anything.
            Planilha.Gravar(planilha,
                new object[] { "Código", "Descrição", "ICMS" },
                new object[] { "7890000000017", "ARROZ 5KG", 18 },
                new object[] { "7890000000048", "CAFE 500G", 12 });

            Janelas.Executar(j =>
            {
                j.Arquivo = planilha;
                var janela = new global::ImportarExcel.ImportarExcel();
                janela.Show();
                // Four items for three columns, so the combos are ready before they are set.
                Janelas.Esperar(() => Janelas.Controle<ComboBox>(janela, "cmbCodigo").Items.Count == 4);
                // The code combo is left unset on purpose, so the first click must fail
                // validation.
                Janelas.Controle<ComboBox>(janela, "cmbDescricao").Text = "Column1";
                Janelas.Controle<ComboBox>(janela, "cmbAliquotaIcms").Text = "Column2";
                Janelas.Controle<NumericUpDown>(janela, "txtRegistroInicial").Value = 2;
                Clicar(janela, "cmdImportar");
                // Validation reports only the missing code and keeps the window open, so nothing
                // is imported on this click.
                Assert.Equal(new[] { "Erro: Campo Código Obrigatório" }, j.Mensagens);
                Assert.False(janela.IsDisposed);

                // Setting the code and clicking again imports with the other two mappings still in
                // place, and the window closes.
                Janelas.Controle<ComboBox>(janela, "cmbCodigo").Text = "Column0";
                Clicar(janela, "cmdImportar");
                Assert.True(janela.IsDisposed);
            });

            // no tax rate of 18 % without CST: none is set, and the rows are still imported
            Assert.Equal(new[] { "7890000000017|ARROZ 5KG|0.0000|UN||||", "7890000000048|CAFE 500G|10.0000|UN|||HORTIFRUTI|" },
                Linhas(Mercadorias));
        }

        /// <summary>As the user does in ImportarExcel2: picks the field and the column, then "Adicionar".</summary>
        static void Mapear(Form janela, string campo, string coluna)
        {
            // SelectedItem is matched against the listed items, so campo and coluna must equal the
            // displayed texts exactly.
            Janelas.Controle<ComboBox>(janela, "cmbCampo").SelectedItem = campo;
            Janelas.Controle<ComboBox>(janela, "cmbColuna").SelectedItem = coluna;
            Clicar(janela, "cmbAdicionarCampo");
        }

        /// <summary>
        /// Follows the user's order: open the window, choose the register type (0 products, 1
        /// clients in these tests), set the path the file request returns, click select. The
        /// assertion confirms the chosen file reached txtFileName.
        /// </summary>
        static global::ImportarExcel.ImportarExcel2 AbrirImportarExcel2(Janelas j, string planilha, int cadastro = 0)
        {
            var janela = new global::ImportarExcel.ImportarExcel2();
            janela.Show();
            Janelas.Controle<ComboBox>(janela, "cmbCadastro").SelectedIndex = cadastro;
            j.Arquivo = planilha;
            Clicar(janela, "cmdSelecionarArquivoMercadoria");
            Assert.Equal(planilha, Janelas.Controle<TextBox>(janela, "txtFileName").Text);
            return janela;
        }

        /// <summary>
        /// Reads "Importação concluída" after a completed import and stays empty when validation
        /// stops it.
        /// </summary>
        static string Progresso(Form janela)
        {
            return Janelas.Controle<Label>(janela, "lblProgresso").Text;
        }

        [Fact]
        public void ImportarExcel2_importa_mercadorias_e_a_janela_seguinte_usa_o_mapeamento_gravado()
        {
            CadastroInicial();
            // The second sheet renames and reprices one product and is imported in a new window
            // with no mapping set by hand.
            string planilha = Path.Combine(pasta, "mercadorias.xlsx"), planilha2 = Path.Combine(pasta, "precos.xlsx");
            Planilha.Gravar(planilha,
                new object[] { "Código", "Descrição", "Preço", "Unid", "NCM", "CST", "ICMS" },
                new object[] { "7890000000017", "ARROZ 5KG", 25.9, "PCT", "1006.30.21", "00", 18 },
                new object[] { "7890000000048", "CAFE 500G", 15.9 });
            Planilha.Gravar(planilha2,
                new object[] { "Código", "Descrição", "Preço" },
                new object[] { "7890000000017", "ARROZ TIPO 1 5KG", 27.5 });

            Janelas.Executar(j =>
            {
                var janela = AbrirImportarExcel2(j, planilha);
                // Field c maps to Column c, so the order of this array must follow the header
                // order of the first sheet.
                string[] campos = { "Código", "Descrição", "Preço Venda", "Unid. Medida", "NCM", "CST ICMS", "% ICMS" };
                for (int c = 0; c < campos.Length; c++)
                    Mapear(janela, campos[c], "Column" + c);
                Janelas.Controle<NumericUpDown>(janela, "txtRegistroInicial").Value = 2;
                // ValidateChildren raises validation on the child controls, which commits the
                // starting row before the sample grid is read.
                janela.ValidateChildren();
                // Each mapped field has one sample taken from the starting row: the first is the
                // code from column 0, the last is 18 from column 6.
                var amostras = (List<global::ImportarExcel.RegistroExcel>)Janelas.Controle<DataGridView>(janela, "ntGridAmostras").DataSource;
                Assert.Equal(new[] { "Código|0|7890000000017", "% ICMS|6|18" },
                    new[] { amostras.First(), amostras.Last() }.Select(a => a.NomeCampo + "|" + a.Coluna + "|" + a.Amostra));
                Clicar(janela, "cmdImportar");
                Assert.Equal("Importação concluída", Progresso(janela));
                janela.Close();

                // The reopened window restores the starting row (2) and the seven mappings saved
                // by the first import. Only columns 0 to 2 exist in this sheet, yet the product
                // keeps the unit, NCM and rate from the first import.
                janela = AbrirImportarExcel2(j, planilha2);
                Assert.Equal(2, Janelas.Controle<NumericUpDown>(janela, "txtRegistroInicial").Value);
                Clicar(janela, "cmdImportar");
                Assert.Equal("Importação concluída", Progresso(janela));
            });

            string aliq = Linhas("SELECT id_aliq FROM Aliquota")[0];
            // The first product shows the second sheet's description and price. The existing
            // product keeps group HORTIFRUTI and unit UN, and gets no NCM or rate because that row
            // had none.
            Assert.Equal(new[] {
                "7890000000017|ARROZ TIPO 1 5KG|27.5000|PCT|10063021|" + aliq + "||",
                "7890000000048|CAFE 500G|15.9000|UN|||HORTIFRUTI|" }, Linhas(Mercadorias));
        }

        [Fact]
        public void ImportarExcel2_exige_o_nome_do_cliente_e_atualiza_o_cliente_do_mesmo_CPF()
        {
            // An existing client with a CPF and a city. The import must update this client,
            // matched by CPF, instead of adding a new one.
            Sql("INSERT INTO Cliente (Nome_Razao, Cpf_Cnpj, Cidade, Fisica_Juridica) VALUES ('JOSE DA SILVA', '12345678909', 'CAMPINAS', 1)");
            string planilha = Path.Combine(pasta, "clientes.csv");
            // Semicolon-separated CSV with a header. It has a new person with a punctuated CPF and
            // lowercase state, a new name for the existing CPF with empty city and state, a row
            // with no name, and a named row with the same CNPJ.
            File.WriteAllText(planilha, "Nome;CPF/CNPJ;Cidade;UF;Telefone\n" +
                "MARIA SOUZA;987.654.321-00;SANTOS;sp;(13) 99876-5432\n" +
                "JOSE DA SILVA ME;123.456.789-09;;;\n" +
                ";11.222.333/0001-81;SAO PAULO;SP;\n" +
                "MERCADO BOM LTDA;11.222.333/0001-81;SAO PAULO;SP;\n");

            Janelas.Executar(j =>
            {
                // Index 1 selects the client register.
                var janela = AbrirImportarExcel2(j, planilha, 1);
                // Every column except the name is mapped, to trigger the required-name check.
                Mapear(janela, "CPF/CNPJ", "Column1");
                Mapear(janela, "Cidade", "Column2");
                Mapear(janela, "UF", "Column3");
                Mapear(janela, "Telefone", "Column4");
                Janelas.Controle<NumericUpDown>(janela, "txtRegistroInicial").Value = 2;
                janela.ValidateChildren();
                Clicar(janela, "cmdImportar");
                // The check runs before any row is written: one error message, no progress text
                // and still only the seeded client.
                Assert.Equal(new[] { "Erro: Campo Nome/Razão Social Obrigatório" }, j.Mensagens);
                Assert.Equal("", Progresso(janela));
                Assert.Single(Linhas("SELECT Id_Cliente FROM Cliente"));

                // Earlier mappings stay in the window, so adding only the name lets the second
                // click complete.
                Mapear(janela, "Nome/Razão Social", "Column0");
                Clicar(janela, "cmdImportar");
                Assert.Equal("Importação concluída", Progresso(janela));
            });

            // Documents are stored as digits only and the state in upper case. The existing client
            // is renamed, but its city is not cleared by the empty cell. The two CNPJ rows end as
            // one client. The 14-digit document gets Fisica_Juridica 2, the 11-digit ones 1.
            Assert.Equal(new[] {
                "JOSE DA SILVA ME|12345678909|CAMPINAS||1",
                "MARIA SOUZA|98765432100|SANTOS|SP|1",
                "MERCADO BOM LTDA|11222333000181|SAO PAULO|SP|2" },
                Linhas("SELECT Nome_Razao, Cpf_Cnpj, Cidade, Estado, Fisica_Juridica FROM Cliente ORDER BY Id_Cliente"));
            // Only the new person had a phone, so exactly one phone row exists.
            Assert.Equal(new[] { "MARIA SOUZA|(13) 99876-5432" },
                Linhas("SELECT c.Nome_Razao, f.Fone_Cliente FROM Fone_Cliente f JOIN Cliente c ON c.Id_Cliente = f.Id_Cliente"));
        }
    }
}
