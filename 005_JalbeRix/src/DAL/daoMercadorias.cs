/*
 * Reads and writes merchandise records (M_Item rows tied to Mercadoria, Unidade and Aliquota) in a
 * SQL database, using an Entity Framework context for lookups and updates and raw ADO.NET commands
 * for inserts and code generation. A barcode lookup returns a full M_Item with its related rows
 * filled in by separate queries, while the three search methods project active items into flat
 * PocoMerc rows. CadastrarNovaMercadoria first makes sure the unit row exists and then inserts a
 * Mercadoria and its M_Item together, only when the barcode lookup returns null.
 * GerarCodigoMercadoria draws numbers from the SequenciaNFe row with modelo -1 until one is not
 * already used as a barcode. Each method opens and disposes its own context or connection, so no
 * state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using NtClass;
using System.Data;

namespace JalbeRix.DAL
{
    public static class daoMercadorias
    {
        /// <summary>
        /// Runs the lookup below through daoUtil.TrataErroSQL, which receives the whole query as a
        /// delegate.
        /// </summary>
        public static M_Item BuscaCodigoSQL(string codbar, bool includeInativa = false)
        {
            return daoUtil.TrataErroSQL(() => _buscaCodigoSQL(codbar, includeInativa));
        }
        /// <summary>
        /// Finds the first M_Item whose codbar equals the argument exactly, then loads Mercadoria,
        /// Unidade and Aliquota one by one. The result is null when no item matches, when the item
        /// or its Mercadoria is inactive and includeInativa is false, or when no Mercadoria row
        /// exists for the item's id_merc.
        /// </summary>
        private static M_Item _buscaCodigoSQL(string codbar, bool includeInativa = false)
        {
            
            // Related entities are assigned by hand before the context is disposed, so callers
            // receive them already filled in.
            using (Entities context = new Entities(JetLojaSQL.StringConnection()))
            {   
                M_Item produto = context.M_Item
                    .Where(i => i.codbar.Equals(codbar))
                    .FirstOrDefault();

                if (produto != null)
                {       
                    // An inactive item is dropped here, before any related rows are queried.
                    if (produto.inativa && !includeInativa)
                    {
                        produto = null;
                    }
                    else
                    {
                        produto.Mercadoria = context.Mercadoria.Where(m => m.id_merc == produto.id_merc).FirstOrDefault();

                        if (produto.Mercadoria == null)
                        {
                            produto = null;
                        }
                        else
                        {
                            // Writes during a read: an inactive Mercadoria marks its item inactive
                            // and saves at once, whatever includeInativa is. With includeInativa
                            // true, the item is still returned with inativa now true.
                            if (produto.Mercadoria.inativa )
                            {
                                produto.inativa = true;
                                context.SaveChanges();
                            }
                            
                            if (produto.Mercadoria.inativa && !includeInativa)
                            {
                                produto = null;
                            }
                            else
                            {
                                produto.Mercadoria.Unidade = context.Unidade
                                    .Where(u => u.sigla_unid == produto.Mercadoria.sigla_unidade)
                                    .FirstOrDefault();

                                // The database match can succeed where ordinal C# comparison
                                // differs, for example in case or trailing spaces under the column
                                // collation, so the unit's stored sigla is copied back onto the
                                // Mercadoria.
                                if (produto.Mercadoria.Unidade != null)
                                    if (produto.Mercadoria.sigla_unidade != produto.Mercadoria.Unidade.sigla_unid)
                                        produto.Mercadoria.sigla_unidade = produto.Mercadoria.Unidade.sigla_unid;

                                // Aliquota is only looked up when id_aliq is set, and otherwise
                                // keeps whatever value it already had.
                                if (produto.Mercadoria.id_aliq != null)
                                    produto.Mercadoria.Aliquota = context.Aliquota
                                        .Where(a => a.id_aliq == produto.Mercadoria.id_aliq)
                                        .FirstOrDefault();
                            }
                        } 
                    }                       
                }

                return produto;

            }
        }

        /// <summary>
        /// Flat row returned by the search methods, filled directly by the LINQ projections.
        /// </summary>
        public class PocoMerc
        {
            public int id_mitem { get; set; }
            private string _descricao;
            public string descricao
            {
                get
                {
                    // Builds the display text from the trimmed base description plus size and
                    // colour, each trimmed and joined by one space when not blank. Example:
                    // "CAMISA ", tamanho "M ", cor "AZUL" gives "CAMISA M AZUL".
                    string s = _descricao.Trim();

                    if (!string.IsNullOrWhiteSpace(tamanho)) s = s + " " + tamanho.Trim();
                    if (!string.IsNullOrWhiteSpace(cor)) s = s + " " + cor.Trim();

                    return s;
                }
                set { _descricao = value; }
            }
            public string codbar { get; set; }
            public string referencia { get; set; }
            public decimal precoVenda { get; set; }
            public decimal precoAtacado { get; set; }
            public int id_merc { get; set; }
            public string sigla_unidade { get; set; }
            public decimal estoque { get; set; }
            public string tamanho { get; set; }
            public string cor { get; set; }
        }

        /// <summary>
        /// Prefix search on codbar, so "78" matches "789..." but not "178". It keeps only active
        /// items whose Mercadoria is also active, and the database orders them by codbar. Wholesale
        /// price falls back to the retail price when VendaAtacado is null. Stock is reported as 0
        /// for tipo_merc 9, the type that CadastrarNovaMercadoria assigns to "S" or "9".
        /// </summary>
        public static List<PocoMerc> BuscarPorCodigo(string palavraChave)
        {
            using (Entities context = new Entities(JetLojaSQL.StringConnection()))
            {
                var items = from i in context.M_Item
                            where i.codbar.StartsWith(palavraChave)
                                && i.inativa == false
                                && i.Mercadoria.inativa == false
                            orderby i.codbar
                            select new PocoMerc { 
                                id_mitem = i.id_mitem,
                                descricao = i.Mercadoria.descricao,
                                codbar = i.codbar,
                                referencia = (i.referencia ?? "").Trim(),
                                id_merc = i.Mercadoria.id_merc,
                                precoVenda = i.Mercadoria.venda,
                                precoAtacado = i.Mercadoria.VendaAtacado ?? i.Mercadoria.venda,
                                sigla_unidade = i.Mercadoria.sigla_unidade,
                                estoque = i.Mercadoria.tipo_merc == 9 ? 0 : i.estoque,
                                tamanho = i.cod_tamanho ?? "",
                                cor = i.cod_cor ?? ""
                            };
                return items.ToList();
            }
        }

        public static List<PocoMerc> BuscarPorDescricao(string palavraChave)
        {
            // A blank keyword returns every active item instead of filtering by description.
            if (string.IsNullOrWhiteSpace(palavraChave))
            {
                using (Entities context = new Entities(JetLojaSQL.StringConnection()))
                {
                    var items = from i in context.M_Item
                                where i.inativa == false
                                    && i.Mercadoria.inativa == false
                                select new PocoMerc
                                {
                                    id_mitem = i.id_mitem,
                                    descricao = i.Mercadoria.descricao,
                                    codbar = i.codbar,
                                    referencia = (i.referencia ?? "").Trim(),
                                    id_merc = i.Mercadoria.id_merc,
                                    precoVenda = i.Mercadoria.venda,
                                    precoAtacado = i.Mercadoria.VendaAtacado ?? i.Mercadoria.venda,
                                    sigla_unidade = i.Mercadoria.sigla_unidade,
                                    estoque = i.Mercadoria.tipo_merc == 9 ? 0 : i.estoque,
                                    tamanho = i.cod_tamanho ?? "",
                                    cor = i.cod_cor ?? ""
                                };
                    var xitems = items.ToList();
                    // Sorting happens in memory after ToList because it uses the computed
                    // descricao, which includes size and colour and which the database query
                    // cannot produce.
                    return xitems.OrderBy(ob => ob.descricao).ToList();
                }
            }
            else
            {
                using (Entities context = new Entities(JetLojaSQL.StringConnection()))
                {
                    // Contains becomes a substring match in SQL, so the keyword can appear
                    // anywhere in the description. Here referencia is passed through as stored,
                    // without the trim and empty-string replacement that the other searches apply.
                    var items = from i in context.M_Item
                                where i.Mercadoria.descricao.Contains(palavraChave)
                                    && i.inativa == false
                                    && i.Mercadoria.inativa == false
                                select new PocoMerc
                                {
                                    id_mitem = i.id_mitem,
                                    descricao = i.Mercadoria.descricao,
                                    codbar = i.codbar,
                                    referencia = i.referencia,
                                    id_merc = i.Mercadoria.id_merc,
                                    precoVenda = i.Mercadoria.venda,
                                    precoAtacado = i.Mercadoria.VendaAtacado ?? i.Mercadoria.venda,
                                    sigla_unidade = i.Mercadoria.sigla_unidade,
                                    estoque = i.Mercadoria.tipo_merc == 9 ? 0 : i.estoque,
                                    tamanho = i.cod_tamanho ?? "",
                                    cor = i.cod_cor ?? ""
                                };
                    var xitems = items.ToList();
                    return xitems.OrderBy(ob => ob.descricao).ToList();
                }
            }
        }

        /// <summary>
        /// Prefix search on referencia, with the same active filters and field rules as the barcode
        /// search, ordered by referencia in the database.
        /// </summary>
        public static List<PocoMerc> BuscarPorReferencia(string palavraChave)
        {

            using (Entities context = new Entities(JetLojaSQL.StringConnection()))
            {
                var items = from i in context.M_Item
                            where i.referencia.StartsWith(palavraChave)
                                && i.inativa == false
                                && i.Mercadoria.inativa == false
                            orderby i.referencia
                            select new PocoMerc
                            {
                                id_mitem = i.id_mitem,
                                descricao = i.Mercadoria.descricao,
                                codbar = i.codbar,
                                referencia = (i.referencia ?? "").Trim(),
                                id_merc = i.Mercadoria.id_merc,
                                precoVenda = i.Mercadoria.venda,
                                precoAtacado = i.Mercadoria.VendaAtacado ?? i.Mercadoria.venda,
                                sigla_unidade = i.Mercadoria.sigla_unidade,
                                estoque = i.Mercadoria.tipo_merc == 9 ? 0 : i.estoque,
                                tamanho = i.cod_tamanho ?? "",
                                cor = i.cod_cor ?? ""
                            };
                return items.ToList();
            }
        }

        /// <summary>
        /// Returns the M_SubItem entities of one Mercadoria, leaving out any whose item or
        /// Mercadoria is inactive.
        /// </summary>
        public static List<M_SubItem> BuscaSubItens(int id_Merc)
        {
            using (Entities context = new Entities(JetLojaSQL.StringConnection()))
            {
                return context.M_SubItem.Where(i => i.id_merc.Equals(id_Merc) 
                    && i.M_Item.inativa == false
                    && i.Mercadoria.inativa == false).ToList();
            }
        }

        /// <summary>
        /// Registers a product from loose values and returns false only when an exception was
        /// caught and logged. It also returns true when the barcode lookup finds an existing
        /// product and nothing is inserted.
        /// </summary>
        public static bool CadastrarNovaMercadoria(string codBar, string descricao, decimal precoUnitarioVenda, 
            string tipo_M_ou_S, string siglaUnidade, decimal? aliquotaICMS, string cstICMS, string ncm)
        {
            bool retorno = true;
            codBar = codBar.Trim();
            descricao = descricao.Trim();
            // Keeps at most three characters of the unit: "UNIDADE" becomes "UNI", and "KG" stays
            // "KG" because the padding added for the cut is trimmed off again.
            siglaUnidade = siglaUnidade.Trim().PadRight(3, ' ').Substring(0, 3).Trim(); 

            SqlConnection SqlCon = null;
            SqlCommand sqlCom = null;
            SqlDataReader sqlLer = null;
            try
            {
                SqlCon = new SqlConnection(JetLojaSQL.AdoStringConnection());
                SqlCon.Open();

                // verificar se unidade existe , se não existe inserir
                sqlCom = new SqlCommand("SELECT sigla_unid FROM Unidade WHERE sigla_unid = @Sigla", SqlCon);
                sqlCom.Parameters.AddWithValue("@Sigla", siglaUnidade);
                sqlLer = sqlCom.ExecuteReader();
                // A missing unit is created with its sigla also used as its description and with
                // q_decimal 3.
                if (!sqlLer.HasRows)
                {
                    // The reader is disposed before the next command runs, since an open data
                    // reader holds the connection.
                    sqlLer.Dispose();
                    string strSQL = "INSERT INTO Unidade (sigla_unid, Desc_Unid, q_decimal, Operator) VALUES (@Sigla, @Sigla, 3,'Imp ORC');";
                    sqlCom = new SqlCommand(strSQL, SqlCon);
                    sqlCom.Parameters.AddWithValue("@Sigla", siglaUnidade);
                    sqlCom.ExecuteNonQuery();
                }
                sqlLer.Dispose();

                // verificar se codigo existe , se não existe inserir
                if (BuscaCodigoSQL(codBar, false) == null)
                {
                    int id_TpMerc = 0;
                    // Strips one leading zero from two-character codes: "01" becomes "1", while
                    // "10" is left as it is.
                    if (tipo_M_ou_S.Length == 2 && tipo_M_ou_S.StartsWith("0")) tipo_M_ou_S = tipo_M_ou_S.Substring(1, 1);

                    string pOuT = "T";
                    // Maps the type code to tipo_merc. Only type 4 is stored as "P" in
                    // propria_terceiros, and every other type as "T". A code that no case matches
                    // leaves tipo_merc at 0.
                    switch (tipo_M_ou_S.ToUpper())
                    {
                        case "S": case "9":
                            id_TpMerc = 9;
                            break;
                        case "1":
                            id_TpMerc = 1;
                            break;
                        case "2":
                            id_TpMerc = 2;
                            break;
                        case "3":
                            id_TpMerc = 3;
                            break;
                        case "4":
                            id_TpMerc = 4;
                            pOuT = "P";
                            break;
                        case "5":
                            id_TpMerc = 5;
                            break;
                        case "6":
                            id_TpMerc = 6;
                            break;
                        case "7":
                            id_TpMerc = 7;
                            break;
                        case "8":
                            id_TpMerc = 8;
                            break;
                        case "10": case "A":
                            id_TpMerc = 10;
                            break;
                        case "99": case "Z":
                            id_TpMerc = 99;
                            break;
                    }

                    // A blank ncm stores NULL in both clas_fisc and Cod_Servico.
                    object ncm_ou_servico = DBNull.Value;
                    object servico = DBNull.Value;
                    if (!String.IsNullOrWhiteSpace(ncm)) 
                    {
                        switch (id_TpMerc)
                        {
                            // For services, clas_fisc is fixed to "99" and the value is stored as
                            // a five-character service code: "107" becomes "00107", and "1234567"
                            // is cut to "12345".
                            case 9:
                                ncm_ou_servico = "99";
                                servico = ncm.Trim().PadLeft(5, '0').Substring(0, 5);
                                break;
                            default:
                                ncm_ou_servico = ncm.Trim();
                                break;
                        }
                    }

                    object CodAliq = DBNull.Value;
                    // The tax-rate lookup runs only when a CST is given or the rate is nonzero,
                    // and the third argument tells it whether the item is a service. A null result
                    // is stored as NULL.
                    if (!String.IsNullOrWhiteSpace(cstICMS) || aliquotaICMS.GetValueOrDefault() != 0)
                    {
                        CodAliq = daoAliquotas.Get_IdAliq(aliquotaICMS, cstICMS, id_TpMerc == 9);
                        if (CodAliq == null) CodAliq = DBNull.Value;
                    }

                    int p_Decimal = 2;
                    // Uses 3 decimal places only when the price has more than two: 10.125 gives 3,
                    // and 10.10 gives 2.
                    if (decimal.Round(precoUnitarioVenda,2) != precoUnitarioVenda)
                        p_Decimal = 3;

                    string strSQL2 = "INSERT INTO Mercadoria (Descricao, Venda, p_Decimal, Sigla_Unidade, tipo_merc, propria_terceiros, clas_fisc, Cod_Servico, id_aliq, Operator) ";
                    strSQL2 += " VALUES (@Descricao, @Venda, @p_Decimal, @UN, @Tipo, @PouT, @Ncm, @CodServico, @CodAliq, 'Imp Orc')";
                    // Both inserts run in one batch, so SCOPE_IDENTITY() returns the id just
                    // generated for the Mercadoria row and links the new M_Item to it, with stock
                    // starting at 0.
                    strSQL2 += "INSERT INTO M_Item (id_Merc, codbar, estoque) VALUES (SCOPE_IDENTITY(), @CodBar, 0)";
                    sqlCom = new SqlCommand(strSQL2, SqlCon);
                    sqlCom.Parameters.AddWithValue("@Descricao", descricao.Trim());
                    sqlCom.Parameters.AddWithValue("@Venda", precoUnitarioVenda);
                    sqlCom.Parameters.AddWithValue("@p_Decimal", p_Decimal);
                    sqlCom.Parameters.AddWithValue("@UN", siglaUnidade.Trim());
                    sqlCom.Parameters.AddWithValue("@Tipo", id_TpMerc);
                    sqlCom.Parameters.AddWithValue("@PouT", pOuT);
                    sqlCom.Parameters.AddWithValue("@Ncm", ncm_ou_servico);
                    sqlCom.Parameters.AddWithValue("@CodServico", servico);
                    sqlCom.Parameters.AddWithValue("@CodAliq", CodAliq);
                    sqlCom.Parameters.AddWithValue("@CodBar", codBar.Trim());
                    sqlCom.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                // Adds every input value to the logged exception so that the failing call can be
                // reproduced.
                string strDebug = "";
                strDebug = "\n------------------------------------------------------------------\n";
                strDebug += "codBar:" + codBar + "\n";
                strDebug += "descricao:" + descricao + "\n";
                strDebug += "precoUnitarioVenda:" + precoUnitarioVenda.ToString () + "\n";
                strDebug += "tipo_M_ou_S:" + tipo_M_ou_S + "\n";
                strDebug += "siglaUnidade:" + siglaUnidade + "\n";
                strDebug += "aliquotaICMS:" + (!aliquotaICMS.HasValue ? "null" : aliquotaICMS.ToString()) + "\n";
                strDebug += "cstICMS:" + cstICMS + "\n";                
                strDebug += "ncm:" + ncm;

                Login.Log(ex.ToString() + strDebug, "daoMercadoria.CadastrarNovaMercadoria");
                retorno = false;
            }
            finally
            {
                // Runs on success and on failure alike, closing the last reader and the connection
                // if either is still open.
                if (sqlLer != null) sqlLer.Close();
                if (SqlCon != null && SqlCon.State == ConnectionState.Open) SqlCon.Close();
            }

            return retorno;
        }

        /// <summary>
        /// Saves an M_Item edited outside any context, together with its Mercadoria, which must not
        /// be null. The same unit-sigla alignment as in the lookup runs first.
        /// </summary>
        public static void AlterarCadastro(M_Item mercadoria)
        {
            using (Entities context = new Entities(JetLojaSQL.StringConnection()))
            {
                if (mercadoria.Mercadoria.Unidade != null)
                    if (mercadoria.Mercadoria.sigla_unidade != mercadoria.Mercadoria.Unidade.sigla_unid)
                        mercadoria.Mercadoria.sigla_unidade = mercadoria.Mercadoria.Unidade.sigla_unid;

                // Attach brings the whole reachable graph in as Unchanged. Only the item and its
                // Mercadoria are then marked Modified, so all of their columns are written, while
                // attached Unidade or Aliquota rows are not updated.
                context.M_Item.Attach(mercadoria);
                context.Entry(mercadoria).State = System.Data.Entity.EntityState.Modified;
                context.Mercadoria.Attach(mercadoria.Mercadoria);
                context.Entry(mercadoria.Mercadoria).State = System.Data.Entity.EntityState.Modified;
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Uses the SequenciaNFe row with modelo -1 as a barcode counter. It returns the first
        /// number not already used as a codbar, or "" when the counter row cannot be created or an
        /// exception occurs.
        /// </summary>
        public static string GerarCodigoMercadoria()
        {
            SqlConnection SqlCon = null;
            SqlCommand SqlCom = null;
            SqlDataReader SqlLer = null;
            try
            {
                SqlCon = new SqlConnection(JetLojaSQL.AdoStringConnection());
                SqlCon.Open();

                while (true)
                {

                    // The UPDATE in the same batch moves the counter forward, so each pass of the
                    // loop reads the next number. Example: with the counter at 150 and a codbar
                    // "150" already present, the next pass reads 151.
                    SqlCom = new SqlCommand(
                        "SELECT ProximoNumeroNota FROM SequenciaNFe  WHERE modelo = -1; \r\n" +
                        "                                        UPDATE SequenciaNFe " +
                        " SET ProximoNumeroNota = ProximoNumeroNota + 1 WHERE modelo = -1",
                        SqlCon);

                    SqlLer = SqlCom.ExecuteReader();
                    // With no counter row, the method inserts one starting at 1 and loops so that
                    // the new row is read on the next pass.
                    if (!SqlLer.HasRows)
                    {
                        SqlLer.Dispose();
                        SqlCom = new SqlCommand("INSERT INTO SequenciaNFe (modelo,ProximoNumeroNota,ProximoNumeroSerie) VALUES (-1, 1, 1)", SqlCon);
                        if (SqlCom.ExecuteNonQuery() == 1) continue;
                        return "";
                    }
                    else
                    {
                        SqlLer.Read();
                        // The counter is turned into plain decimal digits with no padding, so the
                        // code for 42 is "42".
                        string sugestao = SqlLer[0].ToString();
                        SqlLer.Dispose();

                        SqlCom = new SqlCommand("SELECT codbar FROM M_Item WHERE codbar = @CodBar", SqlCon);
                        SqlCom.Parameters.AddWithValue("@CodBar", sugestao);

                        SqlLer = SqlCom.ExecuteReader();
                        // A number with no matching codbar is returned. Otherwise the loop repeats
                        // with the next number.
                        if (!SqlLer.HasRows)
                        {
                            SqlLer.Dispose();
                            return sugestao;
                        }
                        SqlLer.Dispose();
                    }
                }

            }
            catch (Exception ex)
            {
                // Any error is logged and turned into an empty string, which callers receive
                // instead of an exception.
                Login.Log(ex.ToString(), "daoMercadoria.GerarCodigoMercadoria");
                return "";
            }
            finally
            {
                if (SqlLer != null) SqlLer.Close();
                if (SqlCon != null && SqlCon.State == ConnectionState.Open) SqlCon.Close();
            }
        }
    }
}
