/*
 * Runs the built ExportarCadastros program end to end under mono against a fresh SQL Server
 * database loaded with the 005 schema, then checks the files it writes. The test copies the
 * program's bin folder into a temporary base folder and writes a Parconex.ini there that points at
 * the test server's port. It seeds parameters, products, items and clients by raw SQL and runs the
 * program once while the server is up. The Saurus CSVs, the Acronyn CSV and the Avante XLS are
 * then compared line by line or cell by cell. A second run after the server is disposed checks the
 * logged failure, and the base folder is removed at the end.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Enterprise.Tests.SqlServer;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>A parte 002: o ExportarCadastros iniciado como o usuário o inicia (mono ExportarCadastros.exe na sua pasta).</summary>
    public class ExportarCadastrosTests
    {
        /// <summary>
        /// The expected accented text (Descrição, Exportação) only matches if the exported files
        /// are decoded with this encoding.
        /// </summary>
        static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");

        // A pasta do programa copiada para <base>/JetLoja/ExportarCadastros; o programa lê <pai>\Comum\Parconex.ini,
        // que sob Mono é a entrada "JetLoja\Comum\" de <base>.
        static string Executar(string pastaPrograma)
        {
            // The program's own folder is the working directory, so its relative paths to the
            // Comum folder and to the Arquivos_* output folders resolve from there.
            var inicio = new ProcessStartInfo("mono", "ExportarCadastros.exe")
            { WorkingDirectory = pastaPrograma, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var processo = Process.Start(inicio))
            {
                // Standard output and standard error are joined, so the success or failure message
                // is found whichever stream the program writes it to.
                string saida = processo.StandardOutput.ReadToEnd() + processo.StandardError.ReadToEnd();
                // A two-minute limit makes a hung program fail the test instead of blocking the
                // run.
                Assert.True(processo.WaitForExit(120000), "o programa não terminou");
                return saida;
            }
        }

        /// <summary>
        /// Runs one SQL batch on the test server and returns the first column of the first row;
        /// here it returns the SCOPE_IDENTITY of an insert.
        /// </summary>
        static object Executar(ServidorSql servidor, string sql)
        {
            using (var c = new SqlConnection(servidor.StringConexao()))
            {
                c.Open();
                return new SqlCommand(sql, c).ExecuteScalar();
            }
        }

        static string[] Linhas(string arquivo) => File.ReadAllLines(arquivo, Latin1);

        [Fact]
        public void Exporta_mercadorias_estoque_e_clientes_do_banco_e_sem_banco_registra_a_falha()
        {
            string raiz = ServidorSql.RaizRepositorio();
            // The build configuration is the name of the folder above the test's base directory,
            // so bin/Debug/net48 gives Debug and the program is taken from
            // 002_ExportarXLMCJ/bin/Debug/net48.
            string cfg = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name;
            string binPrograma = Path.Combine(raiz, "002_ExportarXLMCJ", "bin", cfg, "net48");
            // Each run gets a new GUID folder, and the program sits two levels below it so that
            // its parent folder is JetLoja.
            string pastaBase = Path.Combine(Path.GetTempPath(), "exportar-" + Guid.NewGuid().ToString("N"));
            string pasta = Path.Combine(pastaBase, "JetLoja", "ExportarCadastros");
            Directory.CreateDirectory(pasta);
            try
            {
                foreach (string arquivo in Directory.GetFiles(binPrograma))
                    File.Copy(arquivo, Path.Combine(pasta, Path.GetFileName(arquivo)));
                string comum = Path.Combine(pastaBase, @"JetLoja\Comum\");
                Directory.CreateDirectory(comum);

                // The server exists only for the first run. Leaving this block disposes it, and
                // the failure run at the end depends on that.
                using (var servidor = ServidorSql.Iniciar(Path.Combine(raiz, "005_JalbeRix", "Database", "JalbeRix.sql"), "JetLoja"))
                {
                    // The repository's Parconex.ini is copied with the default port 1433 replaced
                    // by the test server's port. All other text is kept unchanged.
                    File.WriteAllText(Path.Combine(comum, "Parconex.ini"), File.ReadAllText(Path.Combine(raiz, "Comum", "Parconex.ini"))
                        .Replace("Servidor=127.0.0.1,1433", "Servidor=127.0.0.1," + servidor.Porta));

                    // The ST aliquota is inserted first because its generated id is needed in the
                    // ECF.ALIQUOTAPADRAO value below, which is written as N followed by that id.
                    int aliquotaST = Convert.ToInt32(Executar(servidor,
                        "INSERT INTO Aliquota (Sigla, desc_aliquota, tipo, cst, Valor) VALUES ('F60', 'ST 060', 'ICMS', '060', 0); SELECT SCOPE_IDENTITY()"));
                    // The seed data covers each filter: cerveja items including an inactive one
                    // (codbar 55) and ones with zero and negative stock; a product with its own
                    // pis_cst and the one-character barcode 1; an inactive product; a client with
                    // a semicolon in the name and two phones; a bare client; and an inactive
                    // client. The literal ids 1, 2 and 3 assume that identity values start at 1 in
                    // the fresh database.
                    Executar(servidor, $@"
INSERT INTO Param_Geral (NomeParametro, ntNumeroHD, ValorParam) VALUES ('ECF.ALIQUOTAPADRAO', '', 'N{aliquotaST}');
INSERT INTO Param_Geral (NomeParametro, ntNumeroHD, ValorParam) VALUES ('ECF.CST_PIS', '', 'C01');
INSERT INTO Param_Geral (NomeParametro, ntNumeroHD, ValorParam) VALUES ('ECF.PIS', '', 'N0.65');
INSERT INTO Param_Geral (NomeParametro, ntNumeroHD, ValorParam) VALUES ('ECF.CST_COFINS', '', 'C01');
INSERT INTO Param_Geral (NomeParametro, ntNumeroHD, ValorParam) VALUES ('ECF.COFINS', '', 'N3');
INSERT INTO Grupo (id_grupo, desc_grupo) VALUES (7, 'BEBIDAS');
INSERT INTO Mercadoria (descricao, id_grupo, clas_fisc, sigla_unidade, venda, VendaAtacado, cest, estoque_minimo, propria_terceiros)
    VALUES ('CERVEJA PILSEN*350ML', 7, '22030000', 'UN', 4.99, 4.5, '0302100', 12, 'T');
INSERT INTO M_Item (id_merc, codbar, compra, estoque, referencia) VALUES (1, '7891234500017', 2.5, 24, 'LATA');
INSERT INTO M_Item (id_merc, codbar, compra, estoque) VALUES (1, '7891234500024', 2.75, 0);
INSERT INTO M_Item (id_merc, codbar, compra, estoque, inativa) VALUES (1, '55', 9, 5, 1);
INSERT INTO M_Item (id_merc, codbar, compra, estoque) VALUES (1, '7891234500031', 2.6, -2);
INSERT INTO Mercadoria (descricao, id_aliq, sigla_unidade, venda, propria_terceiros, pis_cst)
    VALUES ('QUEIJO MINAS', 1, 'KG', 39.9, 'P', '06');
INSERT INTO M_Item (id_merc, codbar, compra, estoque) VALUES (2, '1', 20, 3.5);
INSERT INTO Mercadoria (descricao, id_aliq, venda, inativa) VALUES ('FORA DE LINHA', 1, 1, 1);
INSERT INTO M_Item (id_merc, codbar, estoque) VALUES (3, '789000000009', 1);
INSERT INTO Cliente (Nome_Razao, Cpf_Cnpj, Rg_Inscricao, Cep, Endereco, Num_Endereco, Bairro, CodMunicIBGE, Cidade, Estado, Fisica_Juridica)
    VALUES ('MARIA; DA SILVA', '123.456.789-09', '12345678', '01310-100', 'AV PAULISTA', '1000', 'BELA VISTA', '3550308', 'SAO PAULO', 'SP', 1);
INSERT INTO Fone_Cliente (Id_Cliente, Fone_Cliente, Tipo_Telefone) VALUES (1, '(11) 98888-7777', 2);
INSERT INTO Fone_Cliente (Id_Cliente, Fone_Cliente, Tipo_Telefone) VALUES (1, '(11) 3333-4444', 1);
INSERT INTO Cliente (Nome_Razao, Cidade) VALUES ('BALCAO', 'SAO PAULO');
INSERT INTO Cliente (Nome_Razao, Cpf_Cnpj, inativa) VALUES ('INATIVO', '987.654.321-00', 1);");

                    // The exported files are checked after the server is gone, since they are
                    // already on disk.
                    string saida = Executar(pasta);
                    Assert.Contains("Exportação para CSV concluída com sucesso", saida);
                }

                // Saurus: até três códigos por linha, com o maior preço de compra; itens e mercadorias inativos ficam fora.
                Assert.Equal(new[]
                {
                    "id;codigo;codigo2;codigo3;descricao;categoria;subcategoria;marca;medida;vCompra;vPreco;vPreco2;vPreco3;vPreco4;codncm;cest;pTribNac;pTribImp;descImposto;cfop;ecf_aliq;descLocal;urlImpressora;tpBalanca;diasValidade",
                    "2;7891234500017;7891234500024;7891234500031;CERVEJA PILSEN 350ML;BEBIDAS;;;UN;2,7500000000;4,9900000000;4,5000000000;;;22030000;0302100;;;ST;5405;;;;0;0",
                    "3;1;;;QUEIJO MINAS;;;;KG;20,0000000000;39,9000000000;0,0000000000;;;99999999;;;;ICMS;5101;;;;3;0",
                }, Linhas(Path.Combine(pasta, @"Arquivos_Saurus\cargapdvProduto.csv")));
                // Only items with positive stock appear (24 and 3.5). The 0 and -2 items, the
                // inactive item and the inactive product are left out.
                var inventario = Linhas(Path.Combine(pasta, @"Arquivos_Saurus\Inventario.csv"));
                Assert.Equal("id;codigo;qtd;data", inventario[0]);
                // The trailing date and time of each line are removed with the regex, so only id,
                // code and quantity are compared.
                Assert.Equal(new[] { "2;7891234500017;24,0000;", "3;1;3,5000;" }, inventario.Skip(1).Select(l => Regex.Replace(l, @"\d\d-\d\d-\d{4} \d\d:\d\d:\d\d$", "")));
                // The semicolon in MARIA; DA SILVA becomes a space, which leaves two spaces. The
                // CEP loses its hyphen, the phone is the Tipo_Telefone 1 number reduced to digits,
                // the inactive client is dropped, and the ids come out as 1001 and 1002.
                Assert.Equal(new[]
                {
                    "idCadastro;tpcadastro;documento;inscricaoEstadual;razaosocial;cep;logradouro;numero;complemento;bairro;codMunicipio;municipio;uf;telefone;infAdic;conceitos",
                    "1001;30;123.456.789-09;12345678;MARIA  DA SILVA;01310100;AV PAULISTA;1000;;BELA VISTA;3550308;SAO PAULO;SP;1133334444;;",
                    "1002;60;;;BALCAO;;;;;;;SAO PAULO;;;;",
                }, Linhas(Path.Combine(pasta, @"Arquivos_Saurus\cargapdvCadastro.csv")));

                // Acronyn: uma linha por item ativo; PIS/COFINS da mercadoria ou, sem ele, das configurações ECF.
                var acronyn = Linhas(Path.Combine(pasta, @"Arquivos_Acronyn\products.csv"));
                // The asterisk in the description becomes a space, as in the Saurus file. Only the
                // start of the header is checked.
                Assert.StartsWith("Codigo;EAN;Descrição;Venda;Compra;PDV;Preço de Compra;Preço de Venda;NCM;CFOP;CEST;CSTCSOSN;", acronyn[0]);
                // Each active item gets its own row. Each cerveja row keeps its own purchase price
                // (2.50, 2.75, 2.60) and stock, and the -2 stock is written as a bare 0. QUEIJO
                // MINAS has no clas_fisc and shows 99999999 for NCM and CEST. Its PIS CST 06 comes
                // from its own pis_cst, and its COFINS CST 01 comes from ECF.CST_COFINS.
                Assert.Equal(new[]
                {
                    "1;7891234500017;CERVEJA PILSEN 350ML;1;1;1;2,5000;4,9900;22030000;5405;0302100;60;;99;999;01;01;UN;1;0;0;12,0000;0;24,0000;",
                    "1;7891234500024;CERVEJA PILSEN 350ML;1;1;1;2,7500;4,9900;22030000;5405;0302100;60;;99;999;01;01;UN;1;0;0;12,0000;0;0,0000;",
                    "1;7891234500031;CERVEJA PILSEN 350ML;1;1;1;2,6000;4,9900;22030000;5405;0302100;60;;99;999;01;01;UN;1;0;0;12,0000;0;0;",
                    "2;1;QUEIJO MINAS;1;1;1;20,0000;39,9000;99999999;5101;99999999;00;;99;999;06;01;KG;1;0;0;0;0;3,5000;",
                }, acronyn.Skip(1));

                // Avante: o código de barras curto e numérico é o código; os outros ganham um código sequencial livre.
                ISheet planilha;
                // The XLS is read with NPOI, and the sheet must be named Plan1.
                using (var arquivo = File.OpenRead(Path.Combine(pasta, @"Arquivos_Avante\Mercadorias.xls")))
                    planilha = new HSSFWorkbook(arquivo).GetSheet("Plan1");
                // LastCellNum is one past the last cell index, so 49 means the header row has
                // cells 0 to 48.
                Assert.Equal(49, planilha.GetRow(0).LastCellNum);
                // LastRowNum is zero-based, so 4 means the header plus four item rows: three
                // cervejas and the queijo.
                Assert.Equal(4, planilha.LastRowNum);
                Func<int, int, string> texto = (l, c) => planilha.GetRow(l).GetCell(c).StringCellValue;
                Func<int, int, double> numero = (l, c) => planilha.GetRow(l).GetCell(c).NumericCellValue;
                // The queijo's barcode 1 is short and numeric, so it becomes code 1 and comes
                // last. The three cerveja items get the codes 2, 3 and 4.
                Assert.Equal(new[] { "2", "3", "4", "1" }, Enumerable.Range(1, 4).Select(l => texto(l, 0)));
                // Column 9 holds the barcode for the items that got a sequential code. It is empty
                // for the queijo, whose barcode became its code.
                Assert.Equal(new[] { "7891234500017", "7891234500024", "7891234500031", "" }, Enumerable.Range(1, 4).Select(l => texto(l, 9)));
                // The first cerveja row carries the description, the referencia LATA, the group
                // name, NCM, CEST, the unit spelled out as UNIDADE, CFOP 5405, and 60 from the ST
                // aliquota's cst.
                Assert.Equal(new[] { "CERVEJA PILSEN 350ML", "LATA", "BEBIDAS", "22030000", "0302100", "00", "UNIDADE", "5405", "60", "60", "01", "01" },
                    new[] { 1, 2, 5, 6, 7, 8, 16, 18, 19, 22, 28, 30 }.Select(c => texto(1, c)));
                // The numbers on that row are sale price 4.99, purchase price 2.5, stock 24,
                // minimum stock 12, and PIS 0.65 and COFINS 3 from the ECF parameters.
                Assert.Equal(new[] { 4.99, 2.5, 24, 12, 0, 0.65, 3 }, new[] { 10, 11, 13, 14, 20, 29, 31 }.Select(c => numero(1, c)));
                // Row 3 is the item with -2 stock, and its stock cell holds 0.
                Assert.Equal(0, numero(3, 13));
                // With no clas_fisc, the queijo's NCM here is 00000000, unlike the 99999999 in the
                // CSVs, and KG becomes QUILOGRAMA.
                Assert.Equal(new[] { "QUEIJO MINAS", "00000000", "QUILOGRAMA", "5101", "00", "06" }, new[] { 1, 6, 16, 18, 19, 28 }.Select(c => texto(4, c)));
                Assert.Equal(new[] { 39.9, 20, 3.5, 18 }, new[] { 10, 11, 13, 20 }.Select(c => numero(4, c)));

                // Banco parado: o programa registra a falha e a mensagem do erro no histórico do dia, sem exportar.
                File.Delete(Path.Combine(pasta, @"Arquivos_Acronyn\products.csv"));
                // The same Parconex.ini now points at a port with no server, so the program must
                // report the connection failure.
                Assert.Contains("Falha de conexão com o servidor SQL Server", Executar(pasta));
                // Under Mono the program's log path becomes a single file in the base folder whose
                // name contains the backslashes. Single fails unless exactly one such file exists.
                string historico = Directory.GetFiles(pastaBase).Single(f => Path.GetFileName(f).StartsWith(@"JetLoja\log_ExportarCadastros\"));
                Assert.EndsWith(@"\_Historico.log", historico);
                var log = File.ReadAllLines(historico);
                // The first log line is the timestamped connection failure.
                Assert.Matches(@"^\d\d/\d\d/\d{4} \d\d:\d\d:\d\d -> Falha de conexão com o servidor SQL Server$", log[0]);
                // The second line is the error's own message, checked only to start with a
                // non-space character after the arrow.
                Assert.Matches(@"^\d\d/\d\d/\d{4} \d\d:\d\d:\d\d -> \S", log[1]);
                // products.csv was deleted before this run, so its absence shows that nothing was
                // exported.
                Assert.False(File.Exists(Path.Combine(pasta, @"Arquivos_Acronyn\products.csv")));
            }
            finally
            {
                // A failed cleanup is ignored so that it does not replace the test's own result.
                try { Directory.Delete(pastaBase, true); } catch (IOException) { }
            }
        }
    }
}
