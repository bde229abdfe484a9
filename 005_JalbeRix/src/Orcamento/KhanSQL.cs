/*
 * Brings pending orders from the Khan ERP's SQL Server into budgets that the point-of-sale can
 * load, and writes the sale result back to that ERP. KhanSQL reads a joined view of orders and
 * items and groups the rows into OrcamentoKhanSQL objects, keyed by "numped-seqped". Each item
 * carries that key inside "<KAN>…</KAN>" in its Obs text. When a sale is finalized or cancelled,
 * the key is read back from the receipt items and passed to a stored procedure. Each write also
 * produces a text log in a per-day folder. Every database call opens its own connection built by
 * GetSqlConnection from the Khan parameters.
 */
using ntClass.Forms;
using ntClass.Controls.ntCombobox;
using NtClass;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using JalbeRix.ParametrosSQL;

namespace JalbeRix.Orcamento
{
    public class KhanSQL : BaseOrcamento
    {
        /// <summary>
        /// Fixed to the KhanSQL type, so the base class can tell this source apart from the other
        /// budget providers.
        /// </summary>
        public override ParametrosSQL.Orcamento.TipoOrcamento TipoOrcamento { get; set; } = ParametrosSQL.Orcamento.TipoOrcamento.KhanSQL;

        #region Campos
        /// <summary>
        /// Absolute folder for the sale and cancellation logs, always ending in a backslash so the
        /// file names can be appended directly; set once per instance.
        /// </summary>
        protected string pastaLog = "";
        public string Token { get; set; }
        public string Codempresa { get; set; }
        #endregion

        #region Construtores
        public KhanSQL ()
        {
            // Khan orders are loaded read-only; this integration never sends them back for
            // editing.
            EditarOrcamento = false;
            // The path is resolved against the process's current directory. The "yyyy-MM/dd"
            // format with the slash turned into a backslash gives a year-month folder holding a
            // day folder, so logs are split by day.
            pastaLog = Path.GetFullPath(@"..\Comum\LogKhanSQL\" + DateTime.Now.ToString("yyyy-MM/dd").Replace("/", @"\"));
            if (!pastaLog.EndsWith(@"\")) pastaLog += @"\";
            // CreateDirectory also creates any missing parent folders, so the first run builds the
            // whole chain.
            if (!Directory.Exists(pastaLog)) Directory.CreateDirectory(pastaLog);
        }
        #endregion

        #region Métodos da Base
        public override void CarregarListaOrcamentos()
        {
            // Delegates to the bool-returning loader; the success flag is dropped here.
            carregarListaOrcamentos();
        }
        #endregion

        #region Métodos do Khan
        /// <summary>
        /// Carrega a lista de orçamentos com seus itens a partir dos pedidos do Khan
        /// </summary>
        /// <returns></returns>
        public bool carregarListaOrcamentos()
        {
            // Stays false if anything in the query or row mapping throws, because the catch below
            // returns it unchanged.
            bool retorno = false;
            try
            {
                // The list is rebuilt from scratch on every call, so budgets loaded earlier are
                // replaced rather than merged.
                listaOrcamentos = new NtClass.Controls.ntGrid.SortableBindingList<orcamento>();

                // Header and item columns come back on one row per item through a LEFT JOIN. The
                // ORDER BY keeps each order's rows together, although grouping below works by
                // lookup and does not depend on that order.
                string script = "SELECT ";
                script += "  ped.numped, ped.seqped, ped.datped, ped.numdoc1, ped.nomcad";
                script += " ,ite.codpro, nompro, unipro, cod_cest, codclass";
                script += "  ,ite.picms, CSOSN, ite.sittrib, ite.PPIS, ite.sittrib_pis, ite.pcofins, ite.sittrib_cofins";
                script += "  ,ite.prunit, ite.qtdpro, ite.vdesc";
                script += " FROM vINT_ListaPedidos_Cupons_NewNess AS ped LEFT JOIN vINT_ListaPedidos_Cupons_NewNess_Itens AS ite";
                script += " ON ped.numped = ite.numped AND ped.seqped = ite.seqped";
                script += " ORDER BY ped.numped, ped.seqped";
                using (SqlConnection con = GetSqlConnection())
                {
                    con.Open();
                    using (SqlCommand cmd = new SqlCommand(script, con))
                    {
                        // Row values are read as text and parsed. A value that does not parse
                        // keeps the default set before TryParse, or zero for the out variables.
                        SqlDataReader reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            // Budget key built from the two order columns, e.g. numped 1500 and
                            // seqped 2 give "1500-2".
                            string codigo = string.Format("{0}-{1}", reader["numped"], reader["seqped"]);

                            //cria item
                            decimal aliqIcms;
                            string aliquota = "0.00";
                            // A tax rate is written with two decimals and a dot whatever the
                            // machine culture, e.g. 18 becomes "18.00". A null or unparsable rate
                            // stays "0.00".
                            if (decimal.TryParse(reader["PICMS"].ToString(), out aliqIcms))
                                aliquota = aliqIcms.ToString("0.00", CultureInfo.InvariantCulture);

                            string cstIcms = "";
                            // When the emitter's CRT value is 1 or 4, the CSOSN column is used,
                            // falling back to SITTRIB when CSOSN is null. Any other CRT always
                            // uses SITTRIB.
                            if (ntClass.Extensions.IntExtensions.InList(ParametrosSQL.Emitente.CRT.Valor, new int[] { 1, 4 }))
                                cstIcms = reader["csosn"] == DBNull.Value ? reader["SITTRIB"].ToString() : reader["csosn"].ToString();
                            else
                                cstIcms = reader["SITTRIB"].ToString() ?? "";

                            decimal aliqPis;
                            string aliquotaPis = "0.00";
                            if (decimal.TryParse(reader["PPIS"].ToString(), out aliqPis))
                                aliquotaPis = aliqPis.ToString("0.00", CultureInfo.InvariantCulture);

                            decimal aliqCofins;
                            string aliquotaCofins = "0.00";
                            if (decimal.TryParse(reader["PCOFINS"].ToString(), out aliqCofins))
                                aliquotaCofins = aliqCofins.ToString("0.00", CultureInfo.InvariantCulture);

                            decimal valorUnitario;
                            // Only a parsed price is rounded to two places; a failed parse leaves
                            // zero.
                            if (decimal.TryParse(reader["prunit"].ToString(), out valorUnitario))
                                valorUnitario = NtClass.Code.Util.calcularAT(NtClass.Code.Util.TipoCalculo.Arredondar, valorUnitario, 2);

                            decimal qtd;
                            decimal.TryParse(reader["qtdpro"].ToString(), out qtd);

                            decimal desconto;
                            decimal.TryParse(reader["vdesc"].ToString(), out desconto);

                            // Obs tags the item with the order key. VendaCancelada and
                            // VendaFinalizada later pull the key back out of the receipt items to
                            // find the Khan order.
                            itensOrc item = new itensOrc()
                            {
                                CodBar = reader["codpro"].ToString(),
                                Descricao = reader["nompro"].ToString(),
                                SiglaUnidade = reader["unipro"].ToString(),
                                Cest = reader["cod_cest"].ToString(),
                                Ncm = reader["codclass"].ToString(),
                                Aliquota = aliquota,
                                CstIcms = cstIcms,
                                AliquotaPis = aliquotaPis,
                                CstPis = reader["SITTRIB_PIS"].ToString(),
                                AliquotaCofins = aliquotaCofins,
                                CstCofins = reader["SITTRIB_COFINS"].ToString(),
                                ValorUnitario = valorUnitario,
                                Qtd = qtd,
                                Desconto = desconto,
                                Obs = "<KAN>" + codigo + "</KAN>"
                            };

                            //cria orcamento
                            orcamento orc = ListaOrcamentos.FirstOrDefault(o => o.Codigo == codigo);
                            // The first row of each order creates the budget and fills the header
                            // fields from columns 0 to 4. Later rows of the same order only add
                            // items.
                            if (orc == null)
                            {
                                // The Codigo built from columns 0 and 1 matches the codigo used
                                // for the lookup above, so later rows find this budget. The raw
                                // numbers are also kept as text for VendaFinalizada's fallback.
                                orc = new OrcamentoKhanSQL(ParametrosSQL.Orcamento.TipoOrcamento.KhanSQL)
                                {
                                    Codigo = string.Format("{0}-{1}", reader[0], reader[1]),
                                    khan_NumPed = reader[0].ToString(),
                                    khan_SeqPed = reader[1].ToString(),
                                };

                                DateTime aux;
                                // The date is accepted only if its text matches dd/MM/yyyy
                                // exactly; otherwise DataHora keeps whatever the budget
                                // constructor set.
                                if (DateTime.TryParseExact(reader[2].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out aux))
                                    orc.DataHora = aux;

                                // The document column is copied only when it checks out as a valid
                                // CNPJ or CPF. Any other text leaves the customer document unset,
                                // while the name is always copied.
                                if (!string.IsNullOrWhiteSpace(reader[3].ToString()))
                                {
                                    if (NtClass.Code.Validacao.IsCnpj(reader[3].ToString()))
                                        orc.Cliente.CpfCnpj = reader[3].ToString();
                                    else if (NtClass.Code.Validacao.IsCpf(reader[3].ToString()))
                                        orc.Cliente.CpfCnpj = reader[3].ToString();
                                }
                                orc.Cliente.Nome = reader[4].ToString();

                                // Added once per order; the item added just below goes into this
                                // same object, whether it is new or was found.
                                listaOrcamentos.Add(orc);
                            }
                            orc.ListaItens.Add(item);
                        }
                    }
                    con.Close();
                }

                // Reached only after every row has been mapped without an exception.
                retorno = true;
            }
            catch (Exception)
            {

            }
            return retorno;
        }

        /// <summary>
        /// Altera o Orçamento Ativo atraves do Código
        /// </summary>
        /// <param name="Codigo">Codigo do pedido que será alterado</param>
        /// <returns></returns>
        public override bool CarregarOrcamento(string Codigo)
        {
            // Tries the cached list first, so a code already loaded does not cost a database round
            // trip.
            OrcamentoAtivo = listaOrcamentos.Where(o => o.Codigo == Codigo).FirstOrDefault();
            if (OrcamentoAtivo == null)
            {
                // On a miss, reloads the whole list behind a wait window and searches once more.
                // False means the code is absent even after refreshing.
                WaitWindow.WaitProcess(() => { return carregarListaOrcamentos(); },
                    "Aguarde...Carregando lista de orçamentos do ERP KHAN");
                OrcamentoAtivo = listaOrcamentos.Where(o => o.Codigo == Codigo).FirstOrDefault();
                if (OrcamentoAtivo == null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Bloqueio de orçamento não é utilizado no Khan
        /// </summary>
        /// <param name="orcamento"></param>
        /// <param name="force">true = forçar bloqueio</param>
        /// <returns></returns>
        public override bool BloquearOrcamento(orcamento orcamento, bool force)
        {
            // Always succeeds, since Khan orders are not locked while a sale is in progress.
            return true;
        }
        /// <summary>
        /// Desbloquear o orçamento
        /// </summary>
        /// <param name="orcamento"></param>
        /// <returns></returns>
        public override bool DesbloquearOrcamento(orcamento orcamento)
        {
            // Always succeeds, matching the no-op lock above.
            return true;
        }

        /// <summary>
        /// Realiza a atualização do pedido de venda caso a venda tenha sido cancelada
        /// </summary>
        public override void VendaCancelada(dadosCupom cupom)
        {
            // Collects the distinct order keys tagged in the receipt items, so an order with
            // several items on the receipt is cancelled only once.
            List<u<string>> lstUn = cupom.ListaItens.Where(i => i.Obs.Contains("<KAN>"))
                    .GroupBy(ig => NtClass.Code.Util.StrExtract(ig.Obs, "<KAN>", "</KAN>", 1, false, false))
                    .Select(ic => new u<string>(ic.Key))
                    .ToList();
            for (int i = 0; i < lstUn.Count; i++)
            {
                // A key must split into exactly two parts, both integers, e.g. "1500-2" gives 1500
                // and 2. Malformed keys are skipped silently.
                string[] v = lstUn[i].Key.ToString().Split('-');
                if (v.Count() != 2)
                {
                    continue;
                }

                int numPed = 0;
                int seqPed = 0;
                if (!Int32.TryParse(v[0], out numPed)) continue;
                if (!Int32.TryParse(v[1], out seqPed)) continue;

                // A receipt without a positive SQL sale id ends the whole method at the first
                // valid key, before any order is cancelled.
                if (cupom.Id_VendaSQL <= 0)
                    return;
                try
                {
                    string identificadorVenda = cupom.IdentificacaoCupom;
                    int khan_NumPed = numPed;
                    int khan_SeqPed = seqPed;
                    // Uses the receipt's cancellation time when it has one; otherwise the current
                    // time is sent.
                    DateTime khan_DATA_CANCELAMENTO = cupom.DataHoraEmissaoCancelamento ?? DateTime.Now;
                    string khan_NFE_XML_CANCELADO = cupom.XmlCancelamento;
                    string khan_OBS_CANCELAMENTO = cupom.JustificativaCancelamento;

                    string sql_command = "vINT_CancelaPedido_Newness";
                    // Each order gets its own connection, opened only after all parameters are
                    // set.
                    using (SqlConnection con = GetSqlConnection())
                    {
                        using (SqlCommand cmd = new SqlCommand(sql_command, con))
                        {
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.Add("@NUMPED", SqlDbType.Int).Value = khan_NumPed;
                            cmd.Parameters.Add("@SEQPED", SqlDbType.Int).Value = khan_SeqPed;
                            cmd.Parameters.Add("@DATA_CANCELAMENTO", SqlDbType.DateTime).Value = khan_DATA_CANCELAMENTO;
                            cmd.Parameters.Add("@NFE_XML_CANCELADO", SqlDbType.Text).Value = khan_NFE_XML_CANCELADO;
                            cmd.Parameters.Add("@OBS_CANCELAMENTO", SqlDbType.VarChar).Value = khan_OBS_CANCELAMENTO;
                            con.Open();
                            cmd.ExecuteNonQuery();
                        }
                    }
                    #region LOG DA VENDA CANCELADA
                    // The log name joins the order key, a timestamp to the second and a
                    // "_Cancelado" suffix, e.g. "1500-2_<timestamp>_Cancelado.log", inside the day
                    // folder.
                    string logVendaFile = pastaLog + khan_NumPed.ToString() + "-" + khan_SeqPed.ToString() + "_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + "_Cancelado.log";
                    StringBuilder log = new StringBuilder();
                    log.AppendFormat("NT_IdentificadorVenda: '{0}'\r\n", identificadorVenda);
                    log.AppendFormat("KHAN_NumPed: '{0}'\r\n", khan_NumPed);
                    log.AppendFormat("KHAN_SeqPed: '{0}'\r\n", khan_SeqPed);
                    log.AppendFormat("KHAN_DATA_CANCELAMENTO: '{0}'\r\n", cupom.DataHoraEmissao);
                    log.AppendFormat("KHAN_OBS_CANCELAMENTO: '{0}'\r\n", khan_OBS_CANCELAMENTO);
                    log.AppendFormat("KHAN_NFE_XML_CANCELADO: '{0}'\r\n", khan_NFE_XML_CANCELADO);
                    log.AppendLine("=============================================================================================================================================================================================");
                    File.WriteAllText(logVendaFile, log.ToString());
                    #endregion
                }
                catch (Exception ex)
                {
                    // The error is logged and rethrown, so an exception stops the loop and any
                    // orders after it are not cancelled.
                    NtClass.Login.Log(ex.ToString(), "OrcKhanSQL.VendaCancelada");
                    throw;
                }
            }

        }
        /// <summary>
        /// Atualiza o pedido no Khan com os dados da venda finalizada
        /// </summary>
        /// <param name="sucesso"></param>
        /// <param name="cupom"></param>
        public override void VendaFinalizada(bool sucesso, dadosCupom cupom)
        {
            string numPedkhan = "";
            string seqPedkhan = "";
            // Nothing is sent to Khan for a sale that did not complete.
            if (sucesso == false) return;
            try
            {
                // Only the first tagged item is used, so a receipt is treated as belonging to a
                // single Khan order.
                itensCupom item = cupom.ListaItens.Where(i => i.Obs.Contains("<KAN>")).FirstOrDefault();
                if (item != null)
                {
                    // Extracts the text between the tags, e.g. "1500-2", and splits it into order
                    // number and sequence. A failure here is swallowed and handled by the fallback
                    // below.
                    string Obs = NtClass.Code.Util.StrExtract(item.Obs, "<KAN>", "</KAN>", 1, false, false);
                    string[] v = Obs.Split('-');
                    numPedkhan = v[0];
                    seqPedkhan = v[1];
                }
            }
            catch (Exception) { }

            try
            {
                // When no number came from the items, the active budget supplies it. This needs
                // OrcamentoAtivo to be an OrcamentoKhanSQL, or the cast throws and the outer catch
                // logs and rethrows.
                if (string.IsNullOrWhiteSpace(numPedkhan))
                {
                    numPedkhan = ((OrcamentoKhanSQL)OrcamentoAtivo).khan_NumPed;
                    seqPedkhan = ((OrcamentoKhanSQL)OrcamentoAtivo).khan_SeqPed;
                }

                string identificadorVenda = cupom.IdentificacaoCupom;
                // Keeps the text after the last underscore of the receipt id, e.g. "abc_123" gives
                // "123". With no underscore the whole id is used, since LastIndexOf returns -1.
                string numNFE = cupom.IdentificacaoCupom.Substring(cupom.IdentificacaoCupom.LastIndexOf('_') + 1);
                string xmlVenda = cupom.XmlVenda;
                string ChaveVenda = cupom.ChaveDeAcesso;
                string sqlSelect_ARFAT = "";

                string sql_command = "vINT_AtualizaPedido_Newness";
                // One connection serves both the update and the read-back of ARFAT, so the log
                // shows the row state right after the procedure ran.
                using (SqlConnection con = GetSqlConnection())
                {
                    con.Open();
                    using (SqlCommand cmd = new SqlCommand(sql_command, con))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        // The order number and sequence are strings here but go into Int
                        // parameters; the conversion happens when the command runs.
                        cmd.Parameters.Add("@NUMPED", SqlDbType.Int).Value = numPedkhan;
                        cmd.Parameters.Add("@SEQPED", SqlDbType.Int).Value = seqPedkhan;
                        cmd.Parameters.Add("@NUMNF", SqlDbType.VarChar, 15).Value = numNFE;
                        cmd.Parameters.Add("@NFE_XML", SqlDbType.Text).Value = xmlVenda;
                        cmd.Parameters.Add("@NFE_IDNOTA", SqlDbType.VarChar).Value = ChaveVenda;
                        cmd.ExecuteNonQuery();
                    }
                    using (SqlCommand cmdSelect_ARFAT = new SqlCommand("select NUMPED, SEQPED, DATPED, TOTPED, TOTDES, FLAGCAN, NUMNF, CODEMPRESA, DATA_ULT_ALTER, USUARIO_ULT_ALTER, numped_int, seqped_int  from ARFAT where NUMPED = @NUMPED and SEQPED = @SEQPED", con))
                    {
                        cmdSelect_ARFAT.CommandType = CommandType.Text;
                        cmdSelect_ARFAT.Parameters.Add("@NUMPED", SqlDbType.Int).Value = numPedkhan;
                        cmdSelect_ARFAT.Parameters.Add("@SEQPED", SqlDbType.Int).Value = seqPedkhan;
                        // The ARFAT rows for the order are stored as JSON text only for the log
                        // below.
                        sqlSelect_ARFAT = ToJson(cmdSelect_ARFAT.ExecuteReader());
                    }
                }
                #region LOG DA VENDA FINALIZADA
                // Same naming as the cancellation log but without the suffix, e.g.
                // "1500-2_<timestamp>.log".
                string logVendaFile = pastaLog + numPedkhan + "-" + seqPedkhan + "_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".log";
                StringBuilder log = new StringBuilder();
                log.AppendFormat("NT_IdentificadorVenda: '{0}'\r\n", identificadorVenda);
                log.AppendFormat("NumPed: '{0}'\r\n", numPedkhan);
                log.AppendFormat("SeqPed: '{0}'\r\n", seqPedkhan);
                log.AppendFormat("NumNfe: '{0}'\r\n", numNFE);
                log.AppendFormat("khan_IdNota: '{0}'\r\n", ChaveVenda);
                log.AppendFormat("khan_NFeXML: '{0}'\r\n", xmlVenda);
                log.AppendFormat("\r\nSELECT FROM ARFAT => {0}\r\n", sqlSelect_ARFAT);
                log.AppendLine("=============================================================================================================================================================================================");
                File.WriteAllText(logVendaFile, log.ToString());
                #endregion
            }
            catch (Exception ex)
            {
                // Logged under a fixed tag and rethrown, so the caller still sees the failure.
                NtClass.Login.Log(ex.ToString(), "OrcKhanSQL.VendaFinalizada");
                throw;
            }
        }
        #endregion
        #region Funções KhanSQL
        /// <summary>
        /// Converte Reader em texto Json
        /// </summary>
        /// <param name="rdr"></param>
        /// <returns></returns>
        public string ToJson(SqlDataReader rdr)
        {
            // Streams the reader into a JSON array with one object per row, keyed by column name,
            // e.g. two rows of NUMPED and SEQPED give [{"NUMPED":…,"SEQPED":…},{…}]. An empty
            // reader yields "[]".
            StringBuilder data = new StringBuilder();
            StringWriter strWrite = new StringWriter(data);
            using (JsonWriter jsonWriter = new JsonTextWriter(strWrite))
            {
                jsonWriter.WriteStartArray();
                while (rdr.Read())
                {
                    jsonWriter.WriteStartObject();
                    int countFields = rdr.FieldCount;
                    for (int f = 0; f < countFields; f++)
                    {
                        jsonWriter.WritePropertyName(rdr.GetName(f));
                        // The column value is written as the reader returns it, so the JSON type
                        // follows the SQL column type.
                        jsonWriter.WriteValue(rdr[f]);
                    }
                    jsonWriter.WriteEndObject();
                }
                jsonWriter.WriteEndArray();
                // The text is read before the writer is disposed, after the closing bracket has
                // been written.
                return strWrite.ToString();
            }
        }
        #endregion
        /// <summary>
        /// Retorna uma connection com base nos parametros para acesso ao SQL do Khan
        /// </summary>
        /// <returns></returns>
        public SqlConnection GetSqlConnection()
        {
            // Every setting comes from the Khan parameters, with SQL Server login instead of
            // Windows authentication.
            SqlConnectionStringBuilder conecDados = new SqlConnectionStringBuilder();
            conecDados.InitialCatalog = JalbeRix.ParametrosSQL.Khan.Khan_SQL_DataBase.Valor;
            // The server is given as "host,port", the SqlClient form for an explicit TCP port.
            conecDados.DataSource = string.Format("{0},{1}",
                 JalbeRix.ParametrosSQL.Khan.Khan_SQL_Server.Valor, JalbeRix.ParametrosSQL.Khan.Khan_SQL_Porta.Valor);
            conecDados.IntegratedSecurity = false;
            conecDados.UserID = JalbeRix.ParametrosSQL.Khan.Khan_SQL_User.Valor;
            conecDados.Password = JalbeRix.ParametrosSQL.Khan.Khan_SQL_Pass.Valor;
            // Returned unopened; each caller opens it and disposes it through its own using block.
            return new System.Data.SqlClient.SqlConnection()
            {
                ConnectionString = conecDados.ToString()
            };
        }
    }

    /// <summary>
    /// Classe de orçamento Khan SQL
    /// </summary>
    public class OrcamentoKhanSQL : BaseOrcamento.orcamento
    {
        /// <summary>
        /// Construtores
        /// </summary>
        public OrcamentoKhanSQL(ParametrosSQL.Orcamento.TipoOrcamento tipo_Orcamento) : base(tipo_Orcamento)
        {
        }
        /// <summary>
        /// Numero do pedido no sql do khan
        /// </summary>
        public string khan_NumPed { get; set; }
        /// <summary>
        /// Seq. do pedido no sql do khan
        /// </summary>
        public string khan_SeqPed { get; set; }

    }
}
