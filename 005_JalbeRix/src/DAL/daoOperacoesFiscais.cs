/*
 * Loads fiscal operations and fiscal groups through an Entity Framework context and flattens each
 * operation's per-group configuration rows into one object per group. ListarOperacoesFiscais reads
 * operations, their configuration rows and all groups, then builds an Operacao per operation with
 * one OperacaoGrupo per group. It then passes the same context, the group list and the result list
 * to CarregarOperacaoFiscalPadrao. That method makes sure groups 1 to 3 exist with their expected
 * names. If they do, it appends built-in default operations to the result for any pattern it does
 * not find.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace JalbeRix.DAL
{
    #region daoOperacoesFiscais
    public class daoOperacoesFiscais
    {
        private static List<Operacao> listaOperacoes;
        /// <summary>
        /// The getter calls CarregarListaOperacoes on first access when nothing has been assigned,
        /// so callers never get null. The shown loader leaves the list empty; it holds data only
        /// after something assigns or adds to it.
        /// </summary>
        public static List<Operacao> ListaOperacoes { get { if (listaOperacoes == null) CarregarListaOperacoes(); return listaOperacoes; } set { listaOperacoes = value; } }
        /// <summary>
        /// Replaces the cached list with a new empty list, dropping anything assigned earlier
        /// through the setter.
        /// </summary>
        public static void CarregarListaOperacoes()
        {
            listaOperacoes = new List<Operacao>();
        }
        /// <summary>
        /// These values are stored as plain ints in Operacao.Destino, so every comparison below
        /// casts the enum to int.
        /// </summary>
        public enum eDestino
        {
            Interna = 1, Interestadual = 2, Exterior = 3
        }
        /// <summary>
        /// Entrada is 0 and Saída is 1, which is how Operacao.Tipo is read and written.
        /// </summary>
        public enum eTipoOperacao
        {
            Entrada = 0, Saída = 1
        }
        /// <summary>
        /// Finalidade is kept as an int on Operacao; the default searches rely on Normal being 1
        /// and Devolução being 4.
        /// </summary>
        public enum eFinalidade
        {
            Normal = 1, Complementar = 2, Ajuste = 3, Devolução = 4
        }
        /// <summary>
        /// An in-memory view of one fiscal operation, built from database rows rather than mapped
        /// to a table. Destino, Finalidade and Tipo hold the int values of the enums above.
        /// </summary>
        public class Operacao
        {
            public int id_OperacaoFiscal { get; set; }
            public int Destino { get; set; }
            public int Finalidade { get; set; }
            public int Tipo { get; set; }
            public string OperacaoFiscal { get; set; }
            /// <summary>
            /// The list is created with the object, so the loaders can call Grupos.Add right after
            /// construction. ListarOperacoesFiscais adds one entry per fiscal group known at load
            /// time.
            /// </summary>
            public List<OperacaoGrupo> Grupos = new List<OperacaoGrupo>();
        }
        /// <summary>
        /// Holds one operation's settings for one fiscal group, with one property per configuration
        /// name. A text property stays null when no row for it exists, and a numeric property stays
        /// 0.
        /// </summary>
        public class OperacaoGrupo
        {
            public int id_GrupoFiscal { get; set; }
            public GruposFiscais GrupoFiscal { get; set; }
            public string CFOP { get; set; }
            public string ICMS_CST { get; set; }
            public decimal ICMS_Aliq { get; set; }
            public decimal ICMS_ReduBC { get; set; }
            public decimal ICMS_ST_Aliq { get; set; }
            public decimal ICMS_ST_IVA { get; set; }
            public decimal ICMS_ST_ReduBC { get; set; }
            public string Simples_CSOSN { get; set; }
            public decimal Simples_Aliq_Cred { get; set; }
            public string IPI_CST { get; set; }
            public decimal IPI_Aliq { get; set; }
            public string IPI_Enquad { get; set; }
            public string PIS_CST { get; set; }
            public decimal PIS_Aliq { get; set; }
            public string COFINS_CST { get; set; }
            public decimal COFINS_Aliq { get; set; }
            public string InformacaoAd { get; set; }
        }
        /// <summary>
        /// Opens a fresh context for this call. ToList materialises the groups before the using
        /// block disposes the context, so the returned entities are detached.
        /// </summary>
        public static List<GruposFiscais> ListarGruposFiscais()
        {
            using (var context = new Entities(WelroRelSQL.StringConnection()))
                return context.GruposFiscais.ToList();
        }
        /// <summary>
        /// Builds the full operation list in one context. It loads operations, their configuration
        /// rows and all fiscal groups, pivots the rows per group, and finally lets
        /// CarregarOperacaoFiscalPadrao add missing defaults. An empty OperacoesFiscais table gives
        /// an empty list before seeding, so the result then holds only the defaults.
        /// </summary>
        public static List<Operacao> ListarOperacoesFiscais()
        {
            List<Operacao> lst = new List<Operacao>();
            using (var context = new Entities(WelroRelSQL.StringConnection()))
            {
                // ToList runs the query at once, so the loop below can issue further queries on
                // the same context while it walks the operations.
                var opsFiscais = context.OperacoesFiscais.ToList();
                // Issues one query per operation and stores the rows in the OperacaoFiscalCfg
                // navigation. The inner loop further down reads only this in-memory collection.
                foreach (var opFisc in opsFiscais)
                    opFisc.OperacaoFiscalCfg = context.OperacaoFiscalCfg.Where(ofc => ofc.id_OperacaoFiscal == opFisc.id_OperacaoFiscal).ToList();
                // The groups are loaded once and reused for every operation. Each Operacao
                // therefore gets the same set of group entries, in the same order.
                var grFiscals = context.GruposFiscais.ToList();
                foreach (var opFiscal in opsFiscais)
                {
                    // TipoOperacao from the entity is copied into Tipo; the rest keep their names.
                    // Grupos is filled below.
                    var o = new Operacao { id_OperacaoFiscal = opFiscal.id_OperacaoFiscal, Destino = opFiscal.Destino, Finalidade = opFiscal.Finalidade, OperacaoFiscal = opFiscal.OperacaoFiscal, Tipo = opFiscal.TipoOperacao };
                    lst.Add(o);
                    // A group entry is added even when the operation has no configuration rows for
                    // that group. For example, 2 operations and 3 groups give 6 OperacaoGrupo
                    // objects, with nulls and zeros where rows are missing.
                    foreach (var grFiscal in grFiscals)
                    {
                        // Narrows the operation's rows to the current group; each remaining row
                        // sets at most one property.
                        var ofcs = opFiscal.OperacaoFiscalCfg.Where(c => c.id_OperacaoFiscal == opFiscal.id_OperacaoFiscal && c.id_GrupoFiscal == grFiscal.id_GrupoFiscal).ToList();
                        var Opg = new OperacaoGrupo { id_GrupoFiscal = grFiscal.id_GrupoFiscal, GrupoFiscal=grFiscal};
                        o.Grupos.Add(Opg);
                        // Each row names a target property in campoNfe and carries its value in
                        // tipoTexto or tipoNumerico. Names not listed below are ignored. If two
                        // rows name the same property, the later one in the list overwrites the
                        // earlier.
                        foreach (var ofc in ofcs)
                        {
                            // campoNfe is trimmed before comparing, so a stored "CFOP " with
                            // trailing padding still matches. This means campoNfe must not be null
                            // for any row. The comparison is otherwise exact and case-sensitive.
                            if (ofc.campoNfe.Trim() == "CFOP")
                                Opg.CFOP = ofc.tipoTexto ?? "";
                            else if (ofc.campoNfe.Trim() == "ICMS_CST")
                                Opg.ICMS_CST = ofc.tipoTexto ?? "";
                            else if (ofc.campoNfe.Trim() == "ICMS_Aliq")
                                Opg.ICMS_Aliq = ofc.tipoNumerico ?? 0;
                            else if (ofc.campoNfe.Trim() == "ICMS_ReduBC")
                                Opg.ICMS_ReduBC = ofc.tipoNumerico ?? 0;
                            else if (ofc.campoNfe.Trim() == "ICMS_ST_Aliq")
                                Opg.ICMS_ST_Aliq = ofc.tipoNumerico ?? 0;
                            else if (ofc.campoNfe.Trim() == "ICMS_ST_IVA")
                                Opg.ICMS_ST_IVA = ofc.tipoNumerico ?? 0;
                            else if (ofc.campoNfe.Trim() == "ICMS_ST_ReduBC")
                                Opg.ICMS_ST_ReduBC = ofc.tipoNumerico ?? 0;

                            else if (ofc.campoNfe.Trim() == "Simples_CSOSN")
                                Opg.Simples_CSOSN = ofc.tipoTexto ?? "";
                            else if (ofc.campoNfe.Trim() == "Simples_Aliq_Cred")
                                Opg.Simples_Aliq_Cred = ofc.tipoNumerico ?? 0;

                            else if (ofc.campoNfe.Trim() == "IPI_CST")
                                Opg.IPI_CST = ofc.tipoTexto ?? "";
                            else if (ofc.campoNfe.Trim() == "IPI_Aliq")
                                Opg.IPI_Aliq = ofc.tipoNumerico ?? 0;
                            else if (ofc.campoNfe.Trim() == "IPI_Enquad")
                                Opg.IPI_Enquad = ofc.tipoTexto ?? "";

                            else if (ofc.campoNfe.Trim() == "PIS_CST")
                                Opg.PIS_CST = ofc.tipoTexto ?? "";
                            else if (ofc.campoNfe.Trim() == "PIS_Aliq")
                                Opg.PIS_Aliq = ofc.tipoNumerico ?? 0;

                            else if (ofc.campoNfe.Trim() == "COFINS_CST")
                                Opg.COFINS_CST = ofc.tipoTexto ?? "";
                            else if (ofc.campoNfe.Trim() == "COFINS_Aliq")
                                Opg.COFINS_Aliq = ofc.tipoNumerico ?? 0;
                            else if (ofc.campoNfe.Trim() == "InformacaoAd")
                                Opg.InformacaoAd = ofc.tipoTexto ?? "";
                        }
                    }
                }
                // Called inside the using block, so any group it adds or renames is saved through
                // this same context. Groups it appends to grFiscals come after the loop above, so
                // operations read from the database carry no entry for them.
                CarregarOperacaoFiscalPadrao(context, grFiscals, lst);
            }
            // The list holds the stored operations first, followed by any defaults that
            // CarregarOperacaoFiscalPadrao appended.
            return lst;
        }
        /// <summary>
        /// Ensures fiscal groups 1, 2 and 3 exist with their expected names, then appends a default
        /// Operacao to `of` for each pattern with no match. Both `gf` and `of` are changed in
        /// place. If a group exists under some other name, the method returns before SaveChanges
        /// and before seeding any operation.
        /// </summary>
        static void CarregarOperacaoFiscalPadrao(Entities context, List<GruposFiscais> gf, List<Operacao> of)
        {
            // Group 1 is looked up by id. A missing group is created, added to the context for
            // insertion and added to `gf`, so the later lookups and the Grupos entries can use it.
            var grFiscal=gf.Where(g=>g.id_GrupoFiscal==1).FirstOrDefault();
            if (grFiscal==null)
            {
                grFiscal=new GruposFiscais { id_GrupoFiscal = 1, GrupoFiscal = "Mercadoria sem ST" };
                context.GruposFiscais.Add(grFiscal);
                gf.Add(grFiscal);
            }
            else
            {
                // A group named "Grupo Fiscal Deletado" has its name set back to the expected one.
                // Any other name stops the whole method, so a group that was renamed by hand
                // blocks the defaults.
                if (grFiscal.GrupoFiscal == "Grupo Fiscal Deletado")
                    grFiscal.GrupoFiscal = "Mercadoria sem ST";
                else if (grFiscal.GrupoFiscal != "Mercadoria sem ST")
                    return;
            }
            // Same check as for group 1, for id 2 and its expected name. It is only reached when
            // group 1 passed.
            var grFiscalST = gf.Where(g => g.id_GrupoFiscal == 2).FirstOrDefault();
            if (grFiscalST == null)
            {
                grFiscalST = new GruposFiscais { id_GrupoFiscal = 2, GrupoFiscal = "Mercadoria com ST" };
                context.GruposFiscais.Add(grFiscalST);
                gf.Add(grFiscalST);
            }
            else
            {
                if (grFiscalST.GrupoFiscal == "Grupo Fiscal Deletado")
                    grFiscalST.GrupoFiscal = "Mercadoria com ST";
                else if (grFiscalST.GrupoFiscal != "Mercadoria com ST")
                    return;
            }
            // Same check for id 3, reached only when groups 1 and 2 passed.
            var grFiscalProdProp = gf.Where(g => g.id_GrupoFiscal == 3).FirstOrDefault();
            if (grFiscalProdProp == null)
            {
                grFiscalProdProp = new GruposFiscais { id_GrupoFiscal = 3, GrupoFiscal = "Produção Própria" };
                context.GruposFiscais.Add(grFiscalProdProp);
                gf.Add(grFiscalProdProp);
            }
            else
            {
                if (grFiscalProdProp.GrupoFiscal == "Grupo Fiscal Deletado")
                    grFiscalProdProp.GrupoFiscal = "Produção Própria";
                else if (grFiscalProdProp.GrupoFiscal != "Produção Própria")
                    return;
            }
            // Saves the group inserts and renames in one call. It is reached only when all three
            // groups have their expected names, which the default operations below rely on.
            context.SaveChanges();

            bool salvar = false;
            Operacao o;
            // An existing operation counts as this default when its type, destination and purpose
            // match and its upper-cased name contains both "VENDA" and "FINAL". "Venda a
            // Consumidor Final" matches and suppresses the default; "Venda para Revenda" has no
            // "FINAL", so the default is added.
            o = of.Where(op => op.Tipo == (int)eTipoOperacao.Saída && op.Destino == (int)eDestino.Interna && op.Finalidade == (int)eFinalidade.Normal && op.OperacaoFiscal.ToUpper().Contains("VENDA") && op.OperacaoFiscal.ToUpper().Contains("FINAL")).FirstOrDefault();
            if (o == null)
            {
                salvar = true;
                o = new Operacao
                {
                    id_OperacaoFiscal = 1,
                    OperacaoFiscal = "Venda de Mercadorias para Consumidor Final",
                    Tipo = (int)eTipoOperacao.Saída,
                    Finalidade = (int)eFinalidade.Normal,
                    Destino = (int)eDestino.Interna
                };
                of.Add(o);
                // Each seeded operation gets one entry per group, for ids 1 to 3. Each entry
                // points at the group objects checked above, so the entries stay in line with
                // `gf`.
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 1, GrupoFiscal=grFiscal, CFOP = "5102", ICMS_CST = "00", ICMS_Aliq = -1M, Simples_CSOSN = "102" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 2, GrupoFiscal= grFiscalST, CFOP = "5405", ICMS_CST = "60", ICMS_Aliq = 0M, Simples_CSOSN = "500" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 3, GrupoFiscal=grFiscalProdProp,CFOP = "5101", ICMS_CST = "00", ICMS_Aliq = -1M, Simples_CSOSN = "102" });
            }
            // Defaults appended earlier are already in `of` and take part in this search. The
            // internal default does not satisfy it, though, because Destino must be Interestadual
            // here.
            o = of.Where(op => op.Tipo == (int)eTipoOperacao.Saída && op.Destino == (int)eDestino.Interestadual && op.Finalidade == (int)eFinalidade.Normal && op.OperacaoFiscal.ToUpper().Contains("VENDA") && op.OperacaoFiscal.ToUpper().Contains("FINAL")).FirstOrDefault();
            if (o == null)
            {
                salvar = true;
                o = new Operacao
                {
                    id_OperacaoFiscal = 2,
                    OperacaoFiscal = "Venda para Fora do Estado Consumidor Final",
                    Tipo = (int)eTipoOperacao.Saída,
                    Finalidade = (int)eFinalidade.Normal,
                    Destino = (int)eDestino.Interestadual
                };
                of.Add(o);
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 1,GrupoFiscal=grFiscal, CFOP = "6102", ICMS_CST = "00", ICMS_Aliq = -1M, Simples_CSOSN = "102" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 2, GrupoFiscal = grFiscalST, CFOP = "6404", ICMS_CST = "60", ICMS_Aliq = 0M, Simples_CSOSN = "500" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 3, GrupoFiscal=grFiscalProdProp, CFOP = "6107", ICMS_CST = "00", ICMS_Aliq = -1M, Simples_CSOSN = "102" });
            }
            // Same type, destination and purpose as the first search, but the name must contain
            // "COMERCIALIZAÇÃO" instead of "FINAL". A single name containing "VENDA", "FINAL" and
            // "COMERCIALIZAÇÃO" would satisfy both searches and suppress both defaults.
            o = of.Where(op => op.Tipo == (int)eTipoOperacao.Saída && op.Destino == (int)eDestino.Interna && op.Finalidade == (int)eFinalidade.Normal && op.OperacaoFiscal.ToUpper().Contains("VENDA") && op.OperacaoFiscal.ToUpper().Contains("COMERCIALIZAÇÃO")).FirstOrDefault();
            if (o == null)
            {
                salvar = true;
                o = new Operacao
                {
                    id_OperacaoFiscal = 3,
                    OperacaoFiscal = "Venda de Mercadorias para Comercialização",
                    Tipo = (int)eTipoOperacao.Saída,
                    Finalidade = (int)eFinalidade.Normal,
                    Destino = (int)eDestino.Interna
                };
                of.Add(o);
                // Differs from the consumer-final default only in Simples_CSOSN for groups 1 and
                // 3; the CFOP and ICMS values are the same.
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 1, GrupoFiscal=grFiscal, CFOP = "5102", ICMS_CST = "00", ICMS_Aliq = -1M, Simples_CSOSN = "101" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 2,GrupoFiscal=grFiscalST, CFOP = "5405", ICMS_CST = "60", ICMS_Aliq = 0M, Simples_CSOSN = "500" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 3,GrupoFiscal=grFiscalProdProp, CFOP = "5101", ICMS_CST = "00", ICMS_Aliq = -1M, Simples_CSOSN = "101" });
            }
            // Interstate form of the previous search; the name filter is the same and only Destino
            // differs.
            o = of.Where(op => op.Tipo == (int)eTipoOperacao.Saída && op.Destino == (int)eDestino.Interestadual && op.Finalidade == (int)eFinalidade.Normal && op.OperacaoFiscal.ToUpper().Contains("VENDA") && op.OperacaoFiscal.ToUpper().Contains("COMERCIALIZAÇÃO")).FirstOrDefault();
            if (o == null)
            {
                salvar = true;
                o = new Operacao
                {
                    id_OperacaoFiscal = 4,
                    OperacaoFiscal = "Venda para Fora do Estado para Comercialização",
                    Tipo = (int)eTipoOperacao.Saída,
                    Finalidade = (int)eFinalidade.Normal,
                    Destino = (int)eDestino.Interestadual
                };
                of.Add(o);
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 1, GrupoFiscal=grFiscal, CFOP = "6102", ICMS_CST = "00", ICMS_Aliq = -1M, Simples_CSOSN = "101" });
                // Group 2 here uses a Simples_CSOSN that differs from the one in the matching
                // internal default; the other group 2 values match it.
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 2,GrupoFiscal=grFiscalST, CFOP = "6404", ICMS_CST = "60", ICMS_Aliq = 0M, Simples_CSOSN = "201" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 3,GrupoFiscal=grFiscalProdProp, CFOP = "6107", ICMS_CST = "00", ICMS_Aliq = -1M, Simples_CSOSN = "101" });
            }
            // This search has no name filter, so any outgoing internal operation with purpose
            // Devolução counts. For example, a stored "Devolução a Fornecedor" with those three
            // values suppresses this default.
            o = of.Where(op => op.Tipo == (int)eTipoOperacao.Saída && op.Destino == (int)eDestino.Interna && op.Finalidade == (int)eFinalidade.Devolução).FirstOrDefault();
            if (o == null)
            {
                salvar = true;
                o = new Operacao
                {
                    id_OperacaoFiscal = 5,
                    OperacaoFiscal = "Devolução de Mercadorias para Dentro do Estado",
                    Tipo = (int)eTipoOperacao.Saída,
                    Finalidade = (int)eFinalidade.Devolução,
                    Destino = (int)eDestino.Interna
                };
                of.Add(o);
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 1, GrupoFiscal=grFiscal, CFOP = "5202", ICMS_CST = "90", ICMS_Aliq = -1M, Simples_CSOSN = "900" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 2, GrupoFiscal=grFiscalST, CFOP = "5411", ICMS_CST = "90", ICMS_Aliq = -1M, Simples_CSOSN = "900" });
                // Group 3 gets only its id and group reference, so its CFOP, CST and CSOSN stay
                // null and its numeric fields stay 0.
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 3, GrupoFiscal=grFiscalProdProp });
            }
            // Interstate counterpart of the return search, also with no name filter.
            o = of.Where(op => op.Tipo == (int)eTipoOperacao.Saída && op.Destino == (int)eDestino.Interestadual && op.Finalidade == (int)eFinalidade.Devolução).FirstOrDefault();
            if (o == null)
            {
                salvar = true;
                o = new Operacao
                {
                    id_OperacaoFiscal = 6,
                    OperacaoFiscal = "Devolução de Mercadorias para Fora do Estado",
                    Tipo = (int)eTipoOperacao.Saída,
                    Finalidade = (int)eFinalidade.Devolução,
                    Destino = (int)eDestino.Interestadual
                };
                of.Add(o);
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 1, GrupoFiscal=grFiscal, CFOP = "6202", ICMS_CST = "90", ICMS_Aliq = -1M, Simples_CSOSN = "900" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 2, GrupoFiscal=grFiscalST, CFOP = "6411", ICMS_CST = "90", ICMS_Aliq = -1M, Simples_CSOSN = "900" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 3, GrupoFiscal=grFiscalProdProp });
            }
            // Matches any outgoing internal Normal operation whose name contains "GARANTIA". None
            // of the sale defaults added above contain it, so they never satisfy this search.
            o = of.Where(op => op.Tipo == (int)eTipoOperacao.Saída && op.Destino == (int)eDestino.Interna && op.Finalidade == (int)eFinalidade.Normal && op.OperacaoFiscal.ToUpper().Contains("GARANTIA")).FirstOrDefault();
            if (o == null)
            {
                salvar = true;
                o = new Operacao
                {
                    id_OperacaoFiscal = 7,
                    OperacaoFiscal = "Remessa para Garantia",
                    Tipo = (int)eTipoOperacao.Saída,
                    Finalidade = (int)eFinalidade.Normal,
                    Destino = (int)eDestino.Interna
                };
                of.Add(o);
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 1, GrupoFiscal=grFiscal, CFOP = "5949", ICMS_CST = "90", ICMS_Aliq = -1M, Simples_CSOSN = "900" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 2, GrupoFiscal=grFiscalST, CFOP = "5949", ICMS_CST = "90", ICMS_Aliq = -1M, Simples_CSOSN = "900" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 3,GrupoFiscal=grFiscalProdProp });
            }
            // Interstate form of the warranty search; it is independent of the internal one
            // because Destino differs.
            o = of.Where(op => op.Tipo == (int)eTipoOperacao.Saída && op.Destino == (int)eDestino.Interestadual && op.Finalidade == (int)eFinalidade.Normal && op.OperacaoFiscal.ToUpper().Contains("GARANTIA")).FirstOrDefault();
            if (o == null)
            {
                salvar = true;
                o = new Operacao
                {
                    id_OperacaoFiscal = 8,
                    OperacaoFiscal = "Remessa para Garantia fora do Estado",
                    Tipo = (int)eTipoOperacao.Saída,
                    Finalidade = (int)eFinalidade.Normal,
                    Destino = (int)eDestino.Interestadual
                };
                of.Add(o);
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 1,GrupoFiscal=grFiscal, CFOP = "6949", ICMS_CST = "90", ICMS_Aliq = -1M, Simples_CSOSN = "900" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 2,GrupoFiscal=grFiscalST, CFOP = "6949", ICMS_CST = "90", ICMS_Aliq = -1M, Simples_CSOSN = "900" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 3, GrupoFiscal=grFiscalProdProp});
            }
            // Matches on "CONSERTO" in the name, with the same type, destination and purpose
            // filters as the warranty search.
            o = of.Where(op => op.Tipo == (int)eTipoOperacao.Saída && op.Destino == (int)eDestino.Interna && op.Finalidade == (int)eFinalidade.Normal && op.OperacaoFiscal.ToUpper().Contains("CONSERTO")).FirstOrDefault();
            if (o == null)
            {
                salvar = true;
                o = new Operacao
                {
                    id_OperacaoFiscal = 9,
                    OperacaoFiscal = "Remessa para Conserto",
                    Tipo = (int)eTipoOperacao.Saída,
                    Finalidade = (int)eFinalidade.Normal,
                    Destino = (int)eDestino.Interna
                };
                of.Add(o);
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 1, GrupoFiscal=grFiscal, CFOP = "5915", ICMS_CST = "90", ICMS_Aliq = -1M, Simples_CSOSN = "900" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 2, GrupoFiscal=grFiscalST, CFOP = "5915", ICMS_CST = "90", ICMS_Aliq = -1M, Simples_CSOSN = "900" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 3,GrupoFiscal=grFiscalProdProp });
            }
            // Interstate form of the repair search, with the same group layout and the interstate
            // CFOP.
            o = of.Where(op => op.Tipo == (int)eTipoOperacao.Saída && op.Destino == (int)eDestino.Interestadual && op.Finalidade == (int)eFinalidade.Normal && op.OperacaoFiscal.ToUpper().Contains("CONSERTO")).FirstOrDefault();
            if (o == null)
            {
                salvar = true;
                o = new Operacao
                {
                    id_OperacaoFiscal = 10,
                    OperacaoFiscal = "Remessa para Conserto fora do Estado",
                    Tipo = (int)eTipoOperacao.Saída,
                    Finalidade = (int)eFinalidade.Normal,
                    Destino = (int)eDestino.Interestadual
                };
                of.Add(o);
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 1, GrupoFiscal=grFiscal, CFOP = "6915", ICMS_CST = "90", ICMS_Aliq = -1M, Simples_CSOSN = "900" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 2, GrupoFiscal=grFiscalST, CFOP = "6915", ICMS_CST = "90", ICMS_Aliq = -1M, Simples_CSOSN = "900" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 3, GrupoFiscal=grFiscalProdProp});
            }
            // Matches outgoing internal Normal operations whose name contains "TRANSFERÊNCIA".
            // There is no interstate transfer default.
            o = of.Where(op => op.Tipo == (int)eTipoOperacao.Saída && op.Destino == (int)eDestino.Interna && op.Finalidade == (int)eFinalidade.Normal && op.OperacaoFiscal.ToUpper().Contains("TRANSFERÊNCIA")).FirstOrDefault();
            if (o == null)
            {
                salvar = true;
                o = new Operacao
                {
                    id_OperacaoFiscal = 11,
                    OperacaoFiscal = "Transferência para Dentro do Estado",
                    Tipo = (int)eTipoOperacao.Saída,
                    Finalidade = (int)eFinalidade.Normal,
                    Destino = (int)eDestino.Interna
                };
                of.Add(o);
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 1, GrupoFiscal=grFiscal, CFOP = "5152", ICMS_CST = "41", ICMS_Aliq = -1M, Simples_CSOSN = "400" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 2, GrupoFiscal=grFiscalST, CFOP = "5152", ICMS_CST = "41", ICMS_Aliq = -1M, Simples_CSOSN = "400" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 3, GrupoFiscal=grFiscalProdProp, CFOP = "5151", ICMS_CST = "41", ICMS_Aliq = -1M, Simples_CSOSN = "400" });
            }
            // This is the only incoming default. Its name filter is the full phrase "DEVOLUÇÃO DE
            // VENDA", so other incoming internal returns do not suppress it.
            o = of.Where(op => op.Tipo == (int)eTipoOperacao.Entrada && op.Destino == (int)eDestino.Interna && op.Finalidade == (int)eFinalidade.Devolução && op.OperacaoFiscal.ToUpper().Contains("DEVOLUÇÃO DE VENDA")).FirstOrDefault();
            if (o == null)
            {
                salvar = true;
                o = new Operacao
                {
                    id_OperacaoFiscal = 12,
                    OperacaoFiscal = "Devolução de Venda de Mercadoria",
                    Tipo = (int)eTipoOperacao.Entrada,
                    Finalidade = (int)eFinalidade.Devolução,
                    Destino = (int)eDestino.Interna
                };
                of.Add(o);
                // ICMS_CST and Simples_CSOSN are set to empty strings here, not left null. The
                // text-field defaults therefore differ from those of the group-3 entries in the
                // return and remittance defaults.
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 1, GrupoFiscal=grFiscal, CFOP = "1202", ICMS_CST = "", ICMS_Aliq = -1M, Simples_CSOSN = "" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 2, GrupoFiscal=grFiscalST, CFOP = "1202", ICMS_CST = "", ICMS_Aliq = -1M, Simples_CSOSN = "" });
                o.Grupos.Add(new OperacaoGrupo { id_GrupoFiscal = 3, GrupoFiscal=grFiscalProdProp, CFOP = "1201", ICMS_CST = "", ICMS_Aliq = -1M, Simples_CSOSN = "" });
            }
        }
    }
    #endregion
}
