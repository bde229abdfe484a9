/*
 * Reads active goods and their items, groups, units and tax rates from the Entities context and
 * writes one row per active item into an .xls sheet at Arquivos_Avante\Mercadorias.xls.
 * ExportaMercadorias creates the workbook and the two shared static cell styles, writes a header
 * row whose column positions come from the integer constants, and then fills each data row through
 * CreateStringCell and CreateDecimalCell, which rely on those styles already existing.
 * BuscaCodigoAvante chooses each row's code: a short all-digit barcode is reused as the code, and
 * otherwise the next number from the static counter that no loaded item's barcode matches is used.
 * The counter is never reset, so codes keep rising if the export runs again in the same process.
 */
using JalbeRix;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NtClass.Code;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ExportarCadastros
{
    /// <summary>
    /// All state is static, so every export in the same process shares the code counter and
    /// overwrites the two styles.
    /// </summary>
    public static class Avante
    {
        /// <summary>
        /// Assigned from the workbook created in ExportaMercadorias and then read by both cell
        /// helpers, so the helpers must only run after that assignment within the same export.
        /// </summary>
        private static HSSFCellStyle cellTextStyle, cellNumericStyle;
        /// <summary>
        /// Last generated code handed out by BuscaCodigoAvante; it starts at 0, so the first
        /// generated code is "1".
        /// </summary>
        private static int codigoInterno = 0;

        /// <summary>
        /// Column indexes 0 to 48, used both for the header and for each data cell, so a header and
        /// its value always land in the same column; a new column needs a constant plus a header
        /// call and a data call.
        /// </summary>
        public const int Codigo = 0;
        public const int Descricao = 1;
        public const int Referencia = 2;
        public const int Marca = 3;
        public const int Secao = 4;
        public const int Grupo = 5;
        public const int NCM = 6;
        public const int CEST = 7;
        public const int TipoItem = 8;
        public const int CodigoBarras = 9;
        public const int PrecoVenda = 10;
        public const int Custo = 11;
        public const int Margem = 12;
        public const int Estoque = 13;
        public const int EstoqueMinimo = 14;
        public const int EstoqueMaximo = 15;
        public const int UnidadeMedida = 16;
        public const int Origem = 17;
        public const int CfopSaida = 18;
        public const int CstIcms = 19;
        public const int AliquotaIcms = 20;
        public const int ReducaoBaseIcms = 21;
        public const int CstIcmsNfce = 22;
        public const int AliquotaIcmsNfce = 23;
        public const int ReducaoIcmsNfce = 24;
        public const int CfopNfce = 25;
        public const int CstIpi = 26;
        public const int AliquotaIpi = 27;
        public const int CstPis = 28;
        public const int AliquotaPis = 29;
        public const int CstCofins = 30;
        public const int AliquotaCofins = 31;
        public const int AliquotaDiferimento = 32;
        public const int AliquotaSimplesNacional = 33;
        public const int CstIcmsSat = 34;
        public const int Observacao = 35;
        public const int NaturezaReceita = 36;
        public const int CodigoAnp = 37;
        public const int LocalEstoque = 38;
        public const int PesoBruto = 39;
        public const int PesoLiquido = 40;
        public const int CstIcmsST = 41;
        public const int CfopST = 42;
        public const int CfopSTInterestadual = 43;
        public const int ModalidadeBcIcmsST = 44;
        public const int MVA = 45;
        public const int ReducaoBcIcmsST = 46;
        public const int AliquotaIcmsInterna = 47;
        public const int ReducaoBcIcmsInterna = 48;

        /// <summary>
        /// Every table is loaded into memory lists first, so the lookups inside the row loop do not
        /// query the context again.
        /// </summary>
        public static void ExportaMercadorias(Entities context)
        {
            Console.WriteLine("Buscando cadastro de Mercadorias");
            // Include loads each good's item collection eagerly; only goods with inativa false are
            // kept, and this same list is what BuscaCodigoAvante scans for barcode collisions,
            // including items that are themselves inactive.
            var listaMercadorias = context.Mercadoria.Include("M_Item").Where(m => m.inativa == false).ToList();
            var listaGrupos = context.Grupo.ToList();
            var listaUnidades = context.Unidade.ToList();
            var listaAliquotas = context.Aliquota.ToList();

            Console.WriteLine("Montando arquivo de Mercadorias");

            // HSSF writes the binary .xls format, which matches the .xls file name used when
            // saving.
            HSSFWorkbook workbook = new HSSFWorkbook();
            HSSFFont cellfont = (HSSFFont)workbook.CreateFont();
            cellfont.FontHeightInPoints = 11;
            cellfont.FontName = "Calibri";
            cellTextStyle = (HSSFCellStyle)workbook.CreateCellStyle();
            cellTextStyle.SetFont(cellfont);
            cellNumericStyle = (HSSFCellStyle)workbook.CreateCellStyle();
            cellNumericStyle.SetFont(cellfont);
            // The built-in format shows thousands separators and two decimals, e.g. 1234.5
            // displays as 1,234.50, while the stored number keeps its full value.
            cellNumericStyle.DataFormat = HSSFDataFormat.GetBuiltinFormat("#,##0.00");
            var sheet = workbook.CreateSheet("Plan1");

            //Criando cabeçalho
            var headerRow = sheet.CreateRow(0);
            // The header row sits at index 0 and uses the text style, just like string data cells.
            CreateStringCell(headerRow, Codigo,                 "CÓDIGO");
            CreateStringCell(headerRow, Descricao,              "DESCRICAO");
            CreateStringCell(headerRow, Referencia,             "REFERENCIA");
            CreateStringCell(headerRow, Marca,                  "MARCA");
            CreateStringCell(headerRow, Secao,                  "SEÇÃO");
            CreateStringCell(headerRow, Grupo,                  "GRUPO");
            CreateStringCell(headerRow, NCM,                    "NCM");
            CreateStringCell(headerRow, CEST,                   "CEST");
            CreateStringCell(headerRow, TipoItem,               "TIPO ITEM");
            CreateStringCell(headerRow, CodigoBarras,           "CODIGO BARRAS");
            CreateStringCell(headerRow, PrecoVenda,             "PRECO_VENDA");
            CreateStringCell(headerRow, Custo,                  "CUSTO");
            CreateStringCell(headerRow, Margem,                 "MARGEM LUCRO");
            CreateStringCell(headerRow, Estoque,                "ESTOQUE");
            CreateStringCell(headerRow, EstoqueMinimo,          "ESTOQUE MINIMO");
            CreateStringCell(headerRow, EstoqueMaximo,          "ESTOQUE MAXIMO");
            CreateStringCell(headerRow, UnidadeMedida,          "UNIDADE MEDIDA");
            CreateStringCell(headerRow, Origem,                 "ORIGEM");
            CreateStringCell(headerRow, CfopSaida,              "CFOP SAIDA");
            CreateStringCell(headerRow, CstIcms,                "CST ICMS");
            CreateStringCell(headerRow, AliquotaIcms,           "ALIQUOTA ICMS");
            CreateStringCell(headerRow, ReducaoBaseIcms,        "REDUCAO BASE ICMS");
            CreateStringCell(headerRow, CstIcmsNfce,            "CST ICMS NFCE");
            CreateStringCell(headerRow, AliquotaIcmsNfce,       "ALIQUOTA ICMS NFCE");
            CreateStringCell(headerRow, ReducaoIcmsNfce,        "REDUCAO BASE ICMS NFCE");
            CreateStringCell(headerRow, CfopNfce,               "CFOP NFCE");
            CreateStringCell(headerRow, CstIpi,                 "CST IPI");
            CreateStringCell(headerRow, AliquotaIpi,            "ALIQUOTA IPI");
            CreateStringCell(headerRow, CstPis,                 "CST PIS");
            CreateStringCell(headerRow, AliquotaPis,            "ALIQUOTA PIS");
            CreateStringCell(headerRow, CstCofins,              "CST COFINS");
            CreateStringCell(headerRow, AliquotaCofins,         "ALIQUOTA COFINS");
            CreateStringCell(headerRow, AliquotaDiferimento,    "ALIQUOTA DIFERIMENTO");
            CreateStringCell(headerRow, AliquotaSimplesNacional,"ALIQUOTA SIMPLES NACIONAL");
            CreateStringCell(headerRow, CstIcmsSat,             "CST_ICMS_SAT");
            CreateStringCell(headerRow, Observacao,             "OBSERVAÇÃO");
            CreateStringCell(headerRow, NaturezaReceita,        "NATUREZA DE RECEITA");
            CreateStringCell(headerRow, CodigoAnp,              "CODIGO_ANP");
            CreateStringCell(headerRow, LocalEstoque,           "LOCAL_ESTOQUE");
            CreateStringCell(headerRow, PesoBruto,              "PESO BRUTO");
            CreateStringCell(headerRow, PesoLiquido,            "PESO LÍQUIDO");
            CreateStringCell(headerRow, CstIcmsST,              "CST ICMS ST");
            CreateStringCell(headerRow, CfopST,                 "CFOP ST");
            CreateStringCell(headerRow, CfopSTInterestadual,    "CFOP ST Interestadual");
            CreateStringCell(headerRow, ModalidadeBcIcmsST,     "Modalidade BC ICMS ST");
            CreateStringCell(headerRow, MVA,                    "MVA(%)/Pauta");
            CreateStringCell(headerRow, ReducaoBcIcmsST,        "Redução BC ICMS ST");
            CreateStringCell(headerRow, AliquotaIcmsInterna,    "Alíquota ICMS Interna(%)");
            CreateStringCell(headerRow, ReducaoBcIcmsInterna,   "Redução BC ICMS Interna(%)");

            //Criando demais linhas
            int numeroLinha = 1;
            // One row is written per active item, so a good with three active items yields three
            // rows that share description, price and tax columns but differ in reference, cost,
            // stock and code; a good with no active items yields no row.
            foreach (var mercadoria in listaMercadorias)
            {
                var itensAtivos = mercadoria.M_Item.Where(li => li.inativa == false).ToList();
                foreach (var item in itensAtivos)
                {
                    // Both lookups take only the good (and the loaded rates), so every item of the
                    // same good gets the same tax values.
                    Program.Imposto impostoSaida = Program.BuscaImposto(mercadoria.id_aliq, listaAliquotas,mercadoria);
                    Program.PisCofins pisCofins = Program.BuscaPisCofins(mercadoria);

                    // A null or blank NCM becomes "00000000"; for example "  " trims to "" and is
                    // replaced.
                    string clas_fisc = (mercadoria.clas_fisc ?? "").Trim();
                    if (string.IsNullOrWhiteSpace(clas_fisc)) clas_fisc = "00000000";

                    string grupo = string.Empty;

                    // A null or zero group id leaves the group blank; an id missing from the list,
                    // or a null description, also ends as "".
                    if (mercadoria.id_grupo != null && mercadoria.id_grupo != 0)
                    {
                        grupo = listaGrupos.Where(g => g.id_grupo == mercadoria.id_grupo).Select(m => m.desc_grupo).FirstOrDefault() ?? "";
                    }

                    // The unit is matched by its abbreviation; with no match or a null description
                    // the text "Unidade" is written.
                    string unidade = listaUnidades.Where(un => mercadoria.sigla_unidade == un.sigla_unid).Select(un => un.Desc_Unid).FirstOrDefault() ?? "Unidade";

                    // Called before the row is created; it may advance the shared counter even
                    // though the row uses only the returned pair.
                    var codigosAvante = BuscaCodigoAvante(item, listaMercadorias);

                    // numeroLinha starts at 1, directly below the header.
                    var row = sheet.CreateRow(numeroLinha);

                    // Código            
                    CreateStringCell(   row, Codigo, codigosAvante.CodigoInterno);
                    // Descrição
                    CreateStringCell(   row, Descricao,                 CorrigirDescricaoAvante(mercadoria.descricao));
                    // Referência
                    CreateStringCell(   row, Referencia,                item.referencia);
                    // Marca
                    CreateStringCell(   row, Marca,                     "");
                    // Seção
                    CreateStringCell(   row, Secao,                     "");

                    // Grupo
                    CreateStringCell(   row, Grupo,                     grupo);
                    // NCM
                    CreateStringCell(   row, NCM,                       clas_fisc);
                    // CEST
                    CreateStringCell(   row, CEST,                      (mercadoria.cest ?? "").Trim());
                    // TipoItem
                    CreateStringCell(   row, TipoItem,                  mercadoria.tipo_merc.ToString("00"));
                    // CodigoBarras
                    CreateStringCell(   row, CodigoBarras,              codigosAvante.CodigoBarras);
                    // PrecoVenda
                    CreateDecimalCell(  row, PrecoVenda,                mercadoria.venda);
                    // Custo
                    CreateDecimalCell(  row, Custo,                     item.compra ?? 0);
                    // Margem
                    CreateStringCell(   row, Margem,                    "");
                    // Estoque
                    CreateDecimalCell(  row, Estoque,                   Math.Max(item.estoque, 0));
                    // EstoqueMinimo
                    CreateDecimalCell(  row, EstoqueMinimo,             mercadoria.estoque_minimo);
                    // EstoqueMaximo
                    CreateStringCell(   row, EstoqueMaximo,             "");
                    // UnidadeMedida
                    CreateStringCell(   row, UnidadeMedida,             unidade);
                    // Origem
                    CreateStringCell(   row, Origem,                    mercadoria.origem);
                    // CfopSaida
                    CreateStringCell(   row, CfopSaida,                 impostoSaida.cfop);
                    // CstIcms
                    CreateStringCell(   row, CstIcms,                   impostoSaida.cst_Csosn);
                    // AliquotaIcms
                    CreateDecimalCell(  row, AliquotaIcms,              impostoSaida.Aliquota);
                    // ReducaoBaseIcms
                    CreateStringCell(   row, ReducaoBaseIcms,           ""); 
                    // CstIcmsNfce
                    CreateStringCell(   row, CstIcmsNfce,               impostoSaida.CstCsosnConsumidorFinal());
                    // AliquotaIcmsNfce
                    CreateDecimalCell(  row, AliquotaIcmsNfce,          impostoSaida.Aliquota);
                    // ReducaoIcmsNfce
                    CreateStringCell(   row, ReducaoIcmsNfce,           "");
                    // CfopNfce
                    CreateStringCell(   row, CfopNfce,                  impostoSaida.cfop);
                    // CstIpi
                    CreateStringCell(   row, CstIpi,                    "");
                    // AliquotaIpi
                    CreateStringCell(   row, AliquotaIpi,               "");
                    // CstPis
                    CreateStringCell(   row, CstPis,                    pisCofins.CstPis);
                    // AliquotaPis
                    CreateDecimalCell(  row, AliquotaPis,               pisCofins.AliquotaPis);
                    // CstCofins
                    CreateStringCell(   row, CstCofins,                 pisCofins.CstCofins);
                    // AliquotaCofins
                    CreateDecimalCell(  row, AliquotaCofins,            pisCofins.AliquotaCofins);
                    // AliquotaDiferimento
                    CreateStringCell(   row, AliquotaDiferimento,       "");
                    // AliquotaSimplesNacional
                    CreateStringCell(   row, AliquotaSimplesNacional,   "");
                    // CstIcmsSat
                    CreateStringCell(   row, CstIcmsSat,                impostoSaida.CstCsosnConsumidorFinal());
                    // Observacao
                    CreateStringCell(   row, Observacao,                "");
                    // NaturezaReceita
                    CreateStringCell(   row, NaturezaReceita,           "");
                    // CodigoAnp
                    CreateStringCell(   row, CodigoAnp,                 "");
                    // LocalEstoque
                    CreateStringCell(   row, LocalEstoque,              "");
                    // PesoBruto
                    CreateStringCell(   row, PesoBruto,                 "");
                    // PesoLiquido
                    CreateStringCell(   row, PesoLiquido,               "");
                    // CstIcmsST
                    CreateStringCell(   row, CstIcmsST,                 "");
                    // CfopST
                    CreateStringCell(   row, CfopST,                    "");
                    // CfopSTInterestadual
                    CreateStringCell(   row, CfopSTInterestadual,       "");
                    // ModalidadeBcIcmsST
                    CreateStringCell(   row, ModalidadeBcIcmsST,        "");
                    // MVA
                    CreateStringCell(   row, MVA,                       "");
                    // ReducaoBcIcmsST
                    CreateStringCell(   row, ReducaoBcIcmsST,           "");
                    // AliquotaIcmsInterna
                    CreateStringCell(   row, AliquotaIcmsInterna,       "");
                    // ReducaoBcIcmsInterna
                    CreateStringCell(   row, ReducaoBcIcmsInterna,      "");

                    // Advanced only after a full row is written, so data rows are contiguous.
                    numeroLinha++;
                }
            }
            // LastCellNum is the last cell index plus one, 49 for these 49 header cells, and the
            // bound is inclusive, so the loop visits indexes 0 to 49.
            int lastColumn = sheet.GetRow(0).LastCellNum;
            for (int i = 0; i <= lastColumn; i++)
            {
                sheet.AutoSizeColumn(i);
                GC.Collect();
            }
            Console.WriteLine("Gravando XLS de Mercadorias");

            // The folder is relative to the current working directory and is created only when
            // missing.
            if (!Directory.Exists("Arquivos_Avante")) Directory.CreateDirectory("Arquivos_Avante");
            // FileMode.Create replaces any existing file, and the using block closes the stream
            // once the workbook is written.
            using (var file = new FileStream(@"Arquivos_Avante\Mercadorias.xls", FileMode.Create))
            {
                // Writes the whole in-memory workbook in one call.
                workbook.Write(file);
            }
        }

        /// <summary>
        /// Used for both header and data text; every cell gets the shared text style, so the style
        /// must already be created for this workbook.
        /// </summary>
        private static void CreateStringCell(IRow CurrentRow, int CellIndex, string Value)
        {
            var headerCell = CurrentRow.CreateCell(CellIndex);
            headerCell.SetCellValue(Value);
            headerCell.CellStyle = cellTextStyle;
        }

        /// <summary>
        /// A null value is written as 0; the decimal is converted to double, so 12.5m is stored as
        /// 12.5 and shown as 12.50 by the numeric style.
        /// </summary>
        private static void CreateDecimalCell(IRow CurrentRow, int CellIndex, decimal? Value)
        {
            var Cell = CurrentRow.CreateCell(CellIndex);
            Cell.SetCellValue(Convert.ToDouble(Value ?? 0));
            Cell.CellStyle = cellNumericStyle;
        }

        /// <summary>
        /// Both values default to empty, so a barcode reused as the code leaves the barcode column
        /// blank.
        /// </summary>
        private class codigosAvante
        {
            public string CodigoInterno { get; set; } = string.Empty;
            public string CodigoBarras { get; set; } = string.Empty;
        }

        /// <summary>
        /// Takes the current item and the full list of loaded goods, and returns the code pair for
        /// the row; a null codbar would make Trim throw a NullReferenceException.
        /// </summary>
        private static codigosAvante BuscaCodigoAvante(M_Item itemAtual, List<Mercadoria> listaItens)
        {
            var codigo = new codigosAvante();
            var codigoItem = itemAtual.codbar.Trim();

            // Se o código do item atual tiver até 10 dígitos e for inteiro, será usado o código de barras como código interno
            if (codigoItem.Length > 0 && codigoItem.Length <= 10 && Util.ChrTran(codigoItem, "0123456789", "").Length == 0)
            {
                // For example "7891234567" (10 digits) becomes the code itself, while a 13-digit
                // "7891234567890" or a value with letters falls through to the counter.
                codigo.CodigoInterno = codigoItem;
                return codigo;
            }

            // Caso não seja inteiro ou possua mais que 10 dígitos, criar um código interno incremental
            while (true)
            {
                // Incremented before use, so numbers rejected below are skipped for good and never
                // retried.
                codigoInterno++;
                var novoCodigo = codigoInterno.ToString();
                // Verifica se o código incremental não se repete em outros itens
                if (!listaItens.Where(m => m.M_Item.Where(mi => mi.codbar.Trim() == novoCodigo).Any()).Any())
                {
                    // The candidate is compared with the trimmed codbar of every item of every
                    // loaded good; if some item has codbar "5", number 5 is passed over and 6 is
                    // tried. Each attempt scans all items, and since the counter only rises,
                    // generated codes never repeat each other as strings.
                    codigo.CodigoInterno = novoCodigo;
                    // The original long or non-numeric barcode moves to the barcode column.
                    codigo.CodigoBarras = codigoItem;
                    return codigo;
                }
            }
        }

        /// <summary>
        /// After CorrigirString, quotes become spaces, "=" becomes "_", "," becomes "." and "&amp;"
        /// becomes "e"; for text it leaves unchanged, "Cabo 2,5mm &amp; X" gives "Cabo 2.5mm e X".
        /// No replacement inserts a character that a later one replaces, so the order of the calls
        /// does not change the result.
        /// </summary>
        public static string CorrigirDescricaoAvante(string original)
        {
            return Program.CorrigirString(original).Replace("'", " ").Replace("\"", " ").Replace("=", "_").Replace(",", ".").Replace("&", "e");
        }
    }
}
