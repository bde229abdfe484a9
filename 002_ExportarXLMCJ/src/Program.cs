/*
 * Reads products, items, groups, tax rates and customers from the JetLoja SQL database and writes
 * them as semicolon-separated CSV files in ISO-8859-1 for the Saurus, Acronyn and Avante targets.
 * Main must run first: it resolves the base folder from the parent of the working directory,
 * checks the connection, and loads the default tax rate and PIS/COFINS settings into static
 * fields. Only then does it open one Entities context and pass it to each exporter in turn. The
 * exporters share BuscaImposto, BuscaPisCofins, CorrigirString and formataValorDecimal to derive
 * tax codes and to clean and format text and numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ntClass.Extensions;
using NtClass;
using NtClass.Code;

namespace ExportarCadastros
{
    class Program
    {
        /// <summary>
        /// Starts as the working directory; Main replaces it with the parent folder plus a trailing
        /// backslash, and serviceLog builds its path by plain concatenation onto it.
        /// </summary>
        static string folderJetLoja = Directory.GetCurrentDirectory();
        /// <summary>
        /// Fallback rate id that BuscaImposto uses when a product has no rate; Main overwrites it
        /// with the ECF.ALIQUOTAPADRAO parameter before any export runs.
        /// </summary>
        static int aliquotaPadrao = 1;
        /// <summary>
        /// Stays null until Main fills it from the ECF PIS/COFINS parameters, so BuscaPisCofins
        /// must not be called before that.
        /// </summary>
        static PisCofins pisCofinsPadrao = null;

        /// <summary>
        /// Tax data derived for one product by BuscaImposto and read column by column when rows are
        /// written.
        /// </summary>
        public class Imposto
        {
            public decimal Aliquota { get; set; } = 0;
            public string descImpo { get; set; } = string.Empty;
            public string cfop { get; set; } = string.Empty;
            public string cst_Csosn { get; set; } = string.Empty;

            /// <summary>
            /// Maps CSOSN "101" to "102" and returns every other code unchanged, so "500" stays
            /// "500".
            /// </summary>
            public string CstCsosnConsumidorFinal()
            {
                if (this.cst_Csosn == "101")
                    return "102";
                else
                    return this.cst_Csosn;
            }
        }

        public class PisCofins
        {
            public string CstPis { get; set; } = string.Empty;
            public decimal AliquotaPis { get; set; } = 0;
            public string CstCofins { get; set; } = string.Empty;
            public decimal AliquotaCofins { get; set; } = 0;
        }

        /// <summary>
        /// Gerar os arquivos de Mercadorias e Estoque
        /// </summary>
        /// <param name="context"></param>
        static void ExportaMercadoria(JalbeRix.Entities context)
        {
            // Writes one product row per active item of each active product, using the item id
            // plus one as the row id, and one stock row per item with positive stock.
            Console.WriteLine("Buscando cadastro de Mercadorias");
            var mercadorias = context.Mercadoria.Include("M_Item").ToList();
            var grupos = context.Grupo.ToList();
            var aliquotas = context.Aliquota.ToList();
            Console.WriteLine("Montando arquivo de Mercadorias");
            var csvMercadorias = new System.Text.StringBuilder();
            csvMercadorias.AppendLine("id;codigo;codigo2;codigo3;descricao;categoria;subcategoria;marca;medida;vCompra;vPreco;vPreco2;vPreco3;vPreco4;codncm;cest;pTribNac;pTribImp;descImposto;cfop;ecf_aliq;descLocal;urlImpressora;tpBalanca;diasValidade");
            var csvEstoque = new System.Text.StringBuilder();
            csvEstoque.AppendLine("id;codigo;qtd;data");
            foreach (var merc in mercadorias)
            {
                if (merc.inativa == false)
                {
                    var listItens = merc.M_Item;
                    foreach (var item in listItens)
                    {
                        if (item.inativa == false)
                        {
                            // Resolved per item from the preloaded group list; a missing or zero
                            // group id, or an id with no match, leaves the category empty.
                            string grupoDescricao = "";
                            if (merc.id_grupo != null && merc.id_grupo != 0)
                                grupoDescricao = grupos.Where(g => g.id_grupo == merc.id_grupo).Select(m => m.desc_grupo).FirstOrDefault() ?? "";
                            var impo = BuscaImposto(merc.id_aliq, aliquotas, merc);
                            var ncm = (merc.clas_fisc ?? "").Trim();
                            // An empty or whitespace NCM is written as "99999999" so the column is
                            // never blank.
                            if (string.IsNullOrWhiteSpace(ncm))
                                ncm = "99999999";
                            // Empty fields between semicolons keep the header's column positions;
                            // the second-to-last field is "3" for unit "KG" and "0" for any other
                            // unit, and a null unit is written as "UN".
                            csvMercadorias.AppendLine((item.id_mitem + 1) + ";" + item.codbar.Trim() + ";;;" + CorrigirString(merc.descricao) + ";" + CorrigirString(grupoDescricao) + ";;;" +
                                    (merc.sigla_unidade ?? "UN") + ";" + formataValorDecimal(item.compra) + ";" + formataValorDecimal(merc.venda) + ";" + formataValorDecimal(merc.VendaAtacado) + ";;;" +
                                    ncm + ";" + (merc.cest ?? "").Trim() + ";;;" + impo.descImpo + ";" + impo.cfop + ";;;;" + (merc.sigla_unidade == "KG" ? "3" : "0") + ";0");
                            
                            // Zero or negative stock produces no inventory row; the stock value
                            // has its decimal point turned into a comma.
                            if (item.estoque > 0)
                            {
                                csvEstoque.AppendLine((item.id_mitem + 1) + ";" + item.codbar.Trim() + ";" + item.estoque.ToString().Replace(".", ",") + ";" + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"));
                            }
                        }
                    }
                }
            }
            Console.WriteLine("Gravando CSV de Mercadorias");
            File.WriteAllText("cargapdvProduto.csv", csvMercadorias.ToString(), System.Text.Encoding.GetEncoding("ISO-8859-1"));
            File.WriteAllText("Inventario.csv", csvEstoque.ToString(), System.Text.Encoding.GetEncoding("ISO-8859-1"));
        }

        /// <summary>
        /// Gerar os arquivos de Mercadorias e Estoque
        /// </summary>
        /// <param name="context"></param>
        static void SaurusExportaMercadoria_v2(JalbeRix.Entities context)
        {
            // Writes one product row for each group of up to three active items of a product,
            // putting their barcodes in codigo, codigo2 and codigo3, and one stock row per item
            // with positive stock.
            Console.WriteLine("Buscando cadastro de Mercadorias");
            var mercadorias = context.Mercadoria.Include("M_Item").ToList();
            var grupos = context.Grupo.ToList();
            var aliquotas = context.Aliquota.ToList();
            Console.WriteLine("Montando arquivo de Mercadorias");
            var csvMercadorias = new System.Text.StringBuilder();
            csvMercadorias.AppendLine("id;codigo;codigo2;codigo3;descricao;categoria;subcategoria;marca;medida;vCompra;vPreco;vPreco2;vPreco3;vPreco4;codncm;cest;pTribNac;pTribImp;descImposto;cfop;ecf_aliq;descLocal;urlImpressora;tpBalanca;diasValidade");
            var csvEstoque = new System.Text.StringBuilder();
            csvEstoque.AppendLine("id;codigo;qtd;data");
            foreach (var merc in mercadorias)
            {
                if (merc.inativa == false)
                {
                    // Inactive items are dropped before grouping, so they never take a barcode
                    // slot or add stock.
                    var listItens = merc.M_Item.Where(li => li.inativa == false).ToList();
                    // The loop index is also advanced inside the body: each pass consumes one to
                    // three items. With five active items, the first row holds items 0, 1 and 2
                    // and the second holds items 3 and 4.
                    for (int i = 0; i < listItens.Count(); i++)
                    { 
                        var barList1 = listItens[i].codbar.Trim();
                        // vCompra ends as the highest purchase price in the group, with null
                        // treated as 0. For example, prices 4.00, null and 6.50 give 6.50.
                        var vCompra = listItens[i].compra ?? 0;
                        if (listItens[i].estoque > 0) 
                            csvEstoque.AppendLine((merc.id_merc + 1) + ";" + listItens[i].codbar.Trim() + ";" + listItens[i].estoque.ToString().Replace(".", ",") + ";" + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"));
                    
                        var barList2 = "";
                        // Takes a second item only if one remains; otherwise codigo2 stays empty.
                        if (i + 1 < listItens.Count)
                        {
                            // Moving i here means the loop's own increment then skips past the
                            // consumed item.
                            i += 1;
                            barList2 = listItens[i].codbar.Trim();
                            if ((listItens[i].compra ?? 0) > vCompra)
                                vCompra = listItens[i].compra ?? 0;
                            if (listItens[i].estoque > 0)
                                csvEstoque.AppendLine((merc.id_merc + 1) + ";" + listItens[i].codbar.Trim() + ";" + listItens[i].estoque.ToString().Replace(".", ",") + ";" + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"));
                        }
                        var barList3 = "";
                        // Same check for a third item; with only two items left, codigo3 stays
                        // empty.
                        if (i + 1 < listItens.Count)
                        {
                            i += 1;
                            barList3 = listItens[i].codbar.Trim();
                            if ((listItens[i].compra ?? 0) > vCompra)
                                vCompra = listItens[i].compra ?? 0;
                            if (listItens[i].estoque > 0)
                                csvEstoque.AppendLine((merc.id_merc + 1) + ";" + listItens[i].codbar.Trim() + ";" + listItens[i].estoque.ToString().Replace(".", ",") + ";" + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"));
                        }

                        string grupoDescricao = "";
                        if (merc.id_grupo != null && merc.id_grupo != 0)
                            grupoDescricao = grupos.Where(g => g.id_grupo == merc.id_grupo).Select(m => m.desc_grupo).FirstOrDefault() ?? "";
                        var impo = BuscaImposto(merc.id_aliq, aliquotas, merc);
                        var ncm = (merc.clas_fisc ?? "").Trim();
                        if (string.IsNullOrWhiteSpace(ncm))
                            ncm = "99999999";
                        // Every row of the same product uses the product id plus one, so a product
                        // with four or more active items produces several rows with the same id.
                        csvMercadorias.AppendLine((merc.id_merc + 1) + ";" + barList1 + ";" + barList2 + ";" + barList3 + ";" + CorrigirString(merc.descricao) + ";" + CorrigirString(grupoDescricao) + ";;;" +
                                (merc.sigla_unidade ?? "UN") + ";" + formataValorDecimal(vCompra) + ";" + formataValorDecimal(merc.venda) + ";" + formataValorDecimal(merc.VendaAtacado) + ";;;" +
                                ncm + ";" + (merc.cest ?? "").Trim() + ";;;" + impo.descImpo + ";" + impo.cfop + ";;;;" + (merc.sigla_unidade == "KG" ? "3" : "0") + ";0");
                    }
                }
            }
            Console.WriteLine("Gravando CSV de Mercadorias");
            // The output folder is relative to the working directory and is created on first use.
            if (!Directory.Exists("Arquivos_Saurus"))
                Directory.CreateDirectory("Arquivos_Saurus");
            File.WriteAllText(@"Arquivos_Saurus\cargapdvProduto.csv", csvMercadorias.ToString(), System.Text.Encoding.GetEncoding("ISO-8859-1"));
            File.WriteAllText(@"Arquivos_Saurus\Inventario.csv", csvEstoque.ToString(), System.Text.Encoding.GetEncoding("ISO-8859-1"));
        }

        /// <summary>
        /// Exportar o arquivo cargapdvCadastro.csv referente aos Clientes/Fornecedores do JetLoja
        /// </summary>
        /// <param name="context"></param>
        static void SaurusExportaClientes(JalbeRix.Entities context)
        {
            // Writes one row per active customer to cargapdvCadastro.csv, with the customer id
            // plus 1000 as idCadastro.
            Console.WriteLine("Buscando cadastro de Clientes");
            var clientes = context.Cliente.Include("Fone_Cliente").ToList();
            var csvCliente = new System.Text.StringBuilder();
            csvCliente.AppendLine("idCadastro;tpcadastro;documento;inscricaoEstadual;razaosocial;cep;logradouro;numero;complemento;bairro;codMunicipio;municipio;uf;telefone;infAdic;conceitos");
            Console.WriteLine("Montando arquivo de Clientes");
            foreach (var cli in clientes)
            {
                if (cli.inativa == false)
                {
                    // Type "30" is used when the customer has a CPF/CNPJ, and "60" when that field
                    // is null or whitespace.
                    var tpcadastro = "30";
                    if (string.IsNullOrWhiteSpace(cli.Cpf_Cnpj))
                        tpcadastro = "60";
                    var telefone = "";
                    if (cli.Fone_Cliente != null)
                    {
                        // The phone with the lowest Tipo_Telefone is chosen; it is passed through
                        // Util.ChrTran with the characters "()- " and an empty replacement.
                        var fone = cli.Fone_Cliente.OrderBy(f => f.Tipo_Telefone).FirstOrDefault();
                        if (fone != null)
                            telefone = Util.ChrTran(fone.Fone_Cliente1, @"()- ", "");
                    }
                    // Quotes and semicolons in free-text fields become spaces so that no field can
                    // break the semicolon layout; the hyphen is removed from the CEP.
                    csvCliente.AppendLine( (cli.Id_Cliente + 1000) + ";" + tpcadastro + ";" + (cli.Cpf_Cnpj??"").Trim() + ";" + (cli.Rg_Inscricao ?? "").Trim()  + ";" + (cli.Nome_Razao ?? "").Trim().Replace("\"", " ").Replace(";", " ") + ";" + 
                        (cli.Cep ?? "").Trim().Replace("-", "") + ";" + (cli.Endereco ?? "").Trim().Replace("\"", " ").Replace(";", " ") + ";" + (cli.Num_Endereco ?? "").Trim().Replace("\"", " ").Replace(";", " ") +
                        ";" + (cli.Comp_Endereco ?? "").Trim().Replace("\"", " ").Replace(";", " ") + ";" + (cli.Bairro ?? "").Trim().Replace("\"", " ").Replace(";", " ") + ";" + (cli.CodMunicIBGE ?? "").Trim() + ";" + (cli.Cidade ?? "").Trim() + ";" + (cli.Estado ?? "").Trim() + ";" +
                        telefone + ";;");
                }
            }
            Console.WriteLine("Gravando CSV de Clientes");
            if (!Directory.Exists("Arquivos_Saurus"))
                Directory.CreateDirectory("Arquivos_Saurus");
            File.WriteAllText(@"Arquivos_Saurus\cargapdvCadastro.csv", csvCliente.ToString(), System.Text.Encoding.GetEncoding("ISO-8859-1"));
        }

        /// <summary>
        /// Exportar o arquivo products.csv referente às Mercadorias para o Acronyn
        /// </summary>
        /// <param name="context"></param>
        static void AcronynExportaMercadorias(JalbeRix.Entities context)
        {
            // Writes one row per active item of each active product to products.csv for Acronyn,
            // filtering inactive products in the query and inactive items in memory.
            Console.WriteLine("Buscando cadastro de Mercadorias");
            var mercadorias = context.Mercadoria.Include("M_Item").Where(m => m.inativa == false).ToList();
            var grupos = context.Grupo.ToList();
            var aliquotas = context.Aliquota.ToList();
            Console.WriteLine("Montando arquivo de Mercadorias");
            var csvMercadorias = new System.Text.StringBuilder();
            csvMercadorias.AppendLine("Codigo;EAN;Descrição;Venda;Compra;PDV;Preço de Compra;Preço de Venda;NCM;CFOP;CEST;CSTCSOSN;Cbenef;CSTIPI;Enquadramento IPI;CSTPIS;CSTCOFINS;Unidade;Quantidade;Peso Líquido;Peso Bruto;Estoque Mínimo;Estoque Máximo;Estoque Real;Imagem");
            foreach (var merc in mercadorias)
            {
                var listItens = merc.M_Item.Where(li => li.inativa == false).ToList();
                foreach (var item in listItens)
                {
                    // Both tax lookups depend only on the product, so every item of the same
                    // product gets the same tax columns.
                    Imposto impo = BuscaImposto(merc.id_aliq, aliquotas, merc);
                    PisCofins pisCofins = BuscaPisCofins(merc);
                    var ncm = (merc.clas_fisc ?? "").Trim();
                    if (string.IsNullOrWhiteSpace(ncm))
                        ncm = "99999999";
                    // The three "1" fields, "99;999" and "1;0;0" are fixed values written for
                    // every row. A blank CEST is written as "99999999". Prices use the raw decimal
                    // with "." turned into ",", not the ten-place format.
                    csvMercadorias.AppendLine(merc.id_merc + ";" + item.codbar.Trim() + ";" + CorrigirString(merc.descricao) + ";" + 1 + ";" + 1 + ";" + 1 +
                            ";" + (item.compra ?? 0).ToString().Replace(".", ",") + ";" + merc.venda.ToString().Replace(".", ",") + ";" + ncm + ";" + impo.cfop + ";" + IfEmptyValue((merc.cest ?? "").Trim(), "99999999") +
                            ";" + impo.cst_Csosn + ";" + (merc.cbenef ?? "").Trim() + ";99;999;" + pisCofins.CstPis + ";" + pisCofins.CstCofins + ";" + (merc.sigla_unidade ?? "UN") + ";1;0;0;" + (merc.estoque_minimo??0).ToString().Replace(".",",") + ";0;" + 
                            (item.estoque < 0 ? 0 : item.estoque).ToString().Replace(".", ",") + ";");
                }
            }
            Console.WriteLine("Gravando CSV de Mercadorias");
            if (!Directory.Exists("Arquivos_Acronyn"))
                Directory.CreateDirectory("Arquivos_Acronyn");
            File.WriteAllText(@"Arquivos_Acronyn\products.csv", csvMercadorias.ToString(), System.Text.Encoding.GetEncoding("ISO-8859-1"));
        }

        /// <summary>
        /// Remove caracteres inválidos
        /// </summary>
        /// <param name="original"></param>
        /// <returns></returns>
        public static string CorrigirString(string original)
        {
            // Whitelist of lowercase letters, the listed accented vowels, ç, digits, space and "
            // -.,/%$&". Uppercase input passes because each character is lowercased before the
            // check.
            string validChar = "abcdefghijklmnopqrstuvxwyz";
            validChar = validChar + "áãâ";
            validChar = validChar + "éê";
            validChar = validChar + "í";
            validChar = validChar + "óõô";
            validChar = validChar + "ú";
            validChar = validChar + "ç";
            validChar = validChar + "0123456789";
            validChar = validChar + " -.,/%$&";
            // Replace swaps every occurrence of the rejected character for a space, so the length
            // is unchanged and the index stays aligned; "Caixa;12" becomes "Caixa 12".
            for (int i = 0; i < original.Length; i++)
            {
                if (!(validChar.Contains(original.Substring(i, 1).ToLower())))
                {
                    original = original.Replace(original.Substring(i, 1), " ");
                }
            }
            // Trimming removes spaces that were left at the ends by replaced characters.
            return original.Trim();
        }

        /// <summary>
        /// Formata o valor decimal em 0,0000000000
        /// </summary>
        /// <param name="valor"></param>
        /// <returns></returns>
        public static string formataValorDecimal(decimal? valor)
        {
            // A null value is written as zero with ten decimal places.
            if (valor == null)
                return "0,0000000000";
            else
                return valor.GetValueOrDefault().ToString("0.0000000000").Replace(".", ",");
        }

        /// <summary>
        /// Verifica se o campo está vazio e joga um valor padrão
        /// </summary>
        /// <param name="valor"></param>
        /// <param name="valorPadrao"></param>
        /// <returns></returns>
        public static string IfEmptyValue(string valor, string valorPadrao)
        {
            // Whitespace-only input also counts as empty and gets the default.
            if (string.IsNullOrWhiteSpace(valor))
                return valorPadrao;
            else
                return valor;
        }

        /// <summary>
        /// Faz a montagem de dados a serem usados na exportação
        /// </summary>
        /// <param name="idAliquota"></param>
        /// <param name="aliquotas"></param>
        /// <param name="mercadoria"></param>
        /// <returns></returns>
        public static Imposto BuscaImposto(int? idAliquota, List<JalbeRix.Aliquota> aliquotas, JalbeRix.Mercadoria mercadoria)
        {
            
            // A null or zero rate id falls back to aliquotaPadrao, which Main loaded.
            if (idAliquota == null || idAliquota == 0)
                idAliquota = aliquotaPadrao;
            var alq = aliquotas.Where(a => a.id_aliq == idAliquota).FirstOrDefault();
            // When no rate matches, the result is ICMS with CFOP "5102", an empty CST and a rate
            // of 0, and the product-based CFOP adjustments below are skipped.
            if (alq == null)
                return new Imposto() { cfop = "5102", descImpo = "ICMS" };
            Imposto result = new Imposto();
            // With CRT 1 or 4 the stored code is used as is. Otherwise it is left-padded to three
            // characters and its last two are kept, so "60" becomes "060" and then "60", and "160"
            // becomes "60".
            if (JalbeRix.ParametrosSQL.Emitente.CRT.Valor.InList(1, 4))
            {
                result.cst_Csosn = alq.cst;
            }
            else
            {
                result.cst_Csosn = alq.cst.PadLeft(3, '0').Substring(1, 2);
            }
            // A code in this list gives descImpo "ST" and CFOP "5405"; any other code, including
            // an empty one, gives "ICMS" and "5102".
            if ((new string[] { "30", "40", "41", "60", "300", "400", "500" }).Contains(result.cst_Csosn))
            {
                result.descImpo = "ST";
                result.cfop = "5405";
            }
            else
            {
                result.descImpo = "ICMS";
                result.cfop = "5102";
            }
            // For products marked "P", the last CFOP digit is replaced by "1", so "5405" becomes
            // "5401" and "5102" becomes "5101".
            if (mercadoria.propria_terceiros == "P")
                result.cfop = result.cfop.Substring(0, 3) + "1";
            // A product with both an NCM and an ANP code gets CFOP "5656", which overrides the
            // previous steps.
            if (!string.IsNullOrEmpty(mercadoria.clas_fisc))
                if (!string.IsNullOrWhiteSpace(mercadoria.Cod_ANP_SIMP))
                    result.cfop = "5656";
            result.Aliquota = alq.Valor;
            return result;
        }

        /// <summary>
        /// Faz a verificação dos dados Pis e Cofins do Produto e se caso não achar usa valor padrão
        /// </summary>
        /// <param name="mercadoria"></param>
        /// <returns></returns>
        public static PisCofins BuscaPisCofins(JalbeRix.Mercadoria mercadoria)
        {
            // Each field is taken from the product when it is set, and from pisCofinsPadrao when
            // the CST is blank or the rate is null or zero.
            var result = new PisCofins();
            if (string.IsNullOrWhiteSpace(mercadoria.pis_cst ?? ""))
                result.CstPis = pisCofinsPadrao.CstPis;
            else
                result.CstPis = mercadoria.pis_cst;
            // A rate of exactly zero on the product counts as unset, so it is replaced by the
            // default rate.
            if ((mercadoria.pis_aliq ?? 0) == 0)
                result.AliquotaPis = pisCofinsPadrao.AliquotaPis;
            else
                result.AliquotaPis = mercadoria.pis_aliq ?? 0;
            if (string.IsNullOrWhiteSpace(mercadoria.cofins_cst ?? ""))
                result.CstCofins = pisCofinsPadrao.CstCofins;
            else
                result.CstCofins = mercadoria.cofins_cst;
            if ((mercadoria.cofins_aliq ?? 0) == 0)
                result.AliquotaCofins = pisCofinsPadrao.AliquotaCofins;
            else
                result.AliquotaCofins = mercadoria.cofins_aliq ?? 0;
            return result;
        }

        /// <summary>
        /// Função genérica para montar os arquivos de Log
        /// </summary>
        /// <param name="linhaLog"></param>
        public static void serviceLog(string linhaLog)
        {
            // The path is built as base folder, log_ExportarCadastros, a yyyyMMdd subfolder and
            // _Historico.log, giving one log file per day.
            string folderLog = folderJetLoja + @"log_ExportarCadastros\" + DateTime.Now.ToString("yyyyMMdd") + @"\_Historico.log";

            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(folderLog)))
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(folderLog));
            // OpenOrCreate does not truncate, and FileShare.None keeps other writers out while the
            // line is written.
            using (var arq = new System.IO.FileStream(folderLog, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write, System.IO.FileShare.None))
            {
                using (var sw = new System.IO.StreamWriter(arq))
                {
                    // Moving to the end before the first write appends the line instead of
                    // overwriting the start of an existing log.
                    arq.Position = arq.Length;
                    sw.WriteLine(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " -> " + linhaLog);
                }
            }
        }

        /// <summary>
        /// Inicializar a conexão e pegar os valores iniciais
        /// </summary>
        /// <param name="args"></param>
        static void Main(string[] args)
        {
            Console.Title = "Exportando do JetLoja SQL para CSV";

            // The base is the parent of the working directory, and a trailing backslash is added
            // because later paths are concatenated onto it.
            folderJetLoja = Directory.GetParent(folderJetLoja).ToString();
            if (!folderJetLoja.EndsWith(@"\"))
                folderJetLoja += @"\";
            ProtNt.diretorioDats = folderJetLoja + @"Comum\";
            ProtNt.DiretorioLogs = folderJetLoja + @"Log\";
            Login.Operador = "Export_Cad";

            // Connection settings are read from the Comum folder before the connection test, which
            // depends on them.
            JalbeRix.JetLojaSQL.LerParconex(folderJetLoja + @"Comum\");
            // On failure, the message and the error text are logged and no export runs.
            if (!JalbeRix.JetLojaSQL.TestarConexão())
            {
                Console.WriteLine("Falha de conexão com o servidor SQL Server");
                serviceLog("Falha de conexão com o servidor SQL Server");
                serviceLog(JalbeRix.JetLojaSQL.TestarConexão_MensagemErro);
            }
            else
            {
                Console.WriteLine("Conexão com SQL Server efetuada com sucesso");

                // Default tax rate id and PIS/COFINS CST and rates are read from SQL parameters,
                // with 0 or "" as defaults; they must be loaded before the exporters call
                // BuscaImposto and BuscaPisCofins.
                JalbeRix.ParametrosSQL.ParametroSQL_int NCM_ECF_Padrao = new JalbeRix.ParametrosSQL.ParametroSQL_int("ECF.ALIQUOTAPADRAO", false, 0);
                JalbeRix.ParametrosSQL.ParametroSQL_string s1 = new JalbeRix.ParametrosSQL.ParametroSQL_string("ECF.CST_PIS", false, "");
                JalbeRix.ParametrosSQL.ParametroSQL_decimal d1 = new JalbeRix.ParametrosSQL.ParametroSQL_decimal("ECF.PIS", false, 0);
                JalbeRix.ParametrosSQL.ParametroSQL_string s2 = new JalbeRix.ParametrosSQL.ParametroSQL_string("ECF.CST_COFINS", false, "");
                JalbeRix.ParametrosSQL.ParametroSQL_decimal d2 = new JalbeRix.ParametrosSQL.ParametroSQL_decimal("ECF.COFINS", false, 0);
                aliquotaPadrao = NCM_ECF_Padrao.Valor;
                pisCofinsPadrao = new PisCofins() { CstPis = s1.Valor, AliquotaPis = d1.Valor, CstCofins = s2.Valor, AliquotaCofins = d2.Valor };

                // One context is shared by all exporters in sequence, so each export queries it
                // again instead of reusing loaded lists.
                using (var context = new JalbeRix.Entities(JalbeRix.JetLojaSQL.StringConnection())) 
                {
                    Console.WriteLine("Gerando arquivos para o SAURUS");
                    SaurusExportaMercadoria_v2(context);
                    SaurusExportaClientes(context);

                    Console.WriteLine("----------------------------------");
                    Console.WriteLine("Gerando arquivos para o ACRONYN");
                    AcronynExportaMercadorias(context);

                    Console.WriteLine("----------------------------------");
                    Console.WriteLine("Gerando arquivos para o AVANTE");
                    Avante.ExportaMercadorias(context);
                }
                Console.WriteLine("Exportação para CSV concluída com sucesso");
                // Waits two seconds before exiting after the completion message.
                System.Threading.Thread.Sleep(2000);
            }
        }
    }
}
