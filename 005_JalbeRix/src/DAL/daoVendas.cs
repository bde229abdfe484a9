/*
 * Reads, lists, imports and cancels fiscal notes stored in the Vendas table and its child tables.
 * Most reads open their own Entities context, query the Vendas row, then call preencherNFe with an
 * include list that controls which related rows are loaded into it. ListarNFes uses raw ADO.NET
 * and a hand-written join to build lightweight pocoNFe summaries. Busca_XML gathers stored note,
 * cancellation and SAT XML for export, honouring each row's PDC_Sync flag. ImportarXml parses
 * processed note or cancellation XML with string extraction and writes the results back through
 * the same entity model.
 */
using JalbeRix;
using NtClass.Code;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace JalbeRix.DAL
{
    /// <summary>
    /// Static data-access methods for notes. No state is kept between calls: each method creates
    /// and disposes its own connection or context.
    /// </summary>
    public class daoVendas
    {
        #region Busca por data
        /// <summary>
        /// Returns the notes of one day for a model, with cod_sit equal to -1. The day is taken
        /// from DtRef, or from dt_recebimento when DtRef is null. Items, payments, customer and
        /// cancellation are loaded into each returned row.
        /// </summary>
        public static List<Vendas> BuscarPorData(DateTime Dia, int modeloCFe, int numero = 0)
        {
            // The window is half-open, from midnight of Dia up to but not including midnight of
            // the next day, so any time of day on Dia falls inside it.
            DateTime dtInicial = Dia.Date;
            DateTime dtFinal = dtInicial.AddDays(1);
            string modelo = modeloCFe.ToString();
            using (Entities le = new Entities(JetLojaSQL.StringConnection()))
            {
                List<Vendas> vendas;
                // A numero of 0 means no filter on note number. Any other value also restricts the
                // result to that Numero.
                if (numero == 0)
                    vendas = le.Vendas.Where(v => (v.DtRef ?? v.dt_recebimento) >= dtInicial && (v.DtRef ?? v.dt_recebimento) < dtFinal && v.cod_sit == -1 && v.Modelo == modelo).ToList();
                else
                    vendas = le.Vendas.Where(v => (v.DtRef ?? v.dt_recebimento) >= dtInicial && (v.DtRef ?? v.dt_recebimento) < dtFinal && v.cod_sit == -1 && v.Modelo == modelo && v.Numero == numero).ToList();

                // Each sale triggers its own set of child queries in preencherNFe, so the number
                // of round trips grows with the number of notes found.
                foreach (Vendas venda in vendas)
                    preencherNFe(venda, le, "VendaItens, VendaPag, VendaCliente, VendasCancelamento");
                return vendas;
            }
        }

        /// <summary>
        /// Looks up a single note by id_Venda, not by Numero, with cod_sit -1 and the given model.
        /// Returns null when nothing matches, and in that case loads no children.
        /// </summary>
        public static Vendas SelecionarNfe(int modeloCFe, int numNota)
        {
            string modelo = modeloCFe.ToString();
            using (Entities le = new Entities(JetLojaSQL.StringConnection()))
            {
                Vendas venda = le.Vendas.Where(v => v.id_Venda == numNota && v.cod_sit == -1 && v.Modelo == modelo).FirstOrDefault();
                if (venda != null)
                {
                    // This include list leaves out VendaCartaCorrecao and Acertos, so those
                    // members are not filled here.
                    preencherNFe(venda, le, "VendaCliente, VendaItens, VendaPag, VendasCancelamento, VendaTransp, VendaRef");
                }
                return venda;
            }
        }
        #endregion

        #region Listagem de NFes
        /// <summary>
        /// Lista sumária de NFes. Rápigo
        /// </summary>
        public static List<pocoNFe> ListarNFes(string modelo, string serie, int ultimosDias = 0)
        {
            // Builds a flat list for display without loading entities. Each row of the join
            // becomes one pocoNFe, in descending note number order.
            List<pocoNFe> retorno = new List<pocoNFe>();
            using (SqlConnection connSql = new SqlConnection(JetLojaSQL.AdoStringConnection()))
            {
                connSql.Open();
                using (SqlCommand comm = connSql.CreateCommand())
                {
                    // The LEFT JOINs keep notes that have no cancellation or no customer row;
                    // their columns then come back as DBNull. The numbered column comments match
                    // the ordinals read below. Rows with Numero 0 or less are excluded.
                    comm.CommandText = @"SELECT Vendas.id_Venda, -- 0
		                        dt_nota, -- 1
		                        Serie, -- 2
		                        Numero, -- 3
		                        Emitente, -- 4
		                        CHV_NFE, -- 5
		                        TotalLiquido, -- 6
		                        Vendas.Modelo, -- 7
		                        Vendas.cod_sit, -- 8
		                        VendasCancelamento.IdCancelamento, -- 9
		                        Cliente.Nome_Razao, -- 10
		                        Cliente.Estado, -- 11
		                        VendaCliente.cpf_cnpj, -- 12
		                        VendaCliente.nome_razao as Apelido -- 13
	                        FROM Vendas
		                        LEFT JOIN VendasCancelamento ON Vendas.id_Venda = VendasCancelamento.IdNotaCancelada
		                        LEFT JOIN VendaCliente ON Vendas.id_Venda = VendaCliente.id_Venda
		                        LEFT JOIN Cliente ON VendaCliente.id_cliente = Cliente.Id_Cliente
	                        WHERE Vendas.Modelo = @modelo
		                        AND Serie = @serie 
                                AND Numero > 0 ";

                    comm.Parameters.AddWithValue("modelo", modelo);
                    comm.Parameters.AddWithValue("serie", serie);

                    // A positive ultimosDias keeps notes dated from that many days before today's
                    // midnight onward, plus notes with no dt_nota. For example, 7 keeps today and
                    // the seven previous calendar days. A value of 0 returns every date.
                    if (ultimosDias != 0)
                    {
                        DateTime dtInicio = DateTime.Now.Date.AddDays(-ultimosDias);
                        comm.CommandText += " AND (dt_nota >= @dtInicio OR dt_nota IS NULL) ";
                        comm.Parameters.AddWithValue("dtInicio", dtInicio);
                    }

                    // The ORDER BY is appended last so that it follows the optional date condition
                    // in the WHERE clause.
                    comm.CommandText += " ORDER BY Numero DESC ";

                    using (SqlDataReader dr = comm.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            pocoNFe poco = new pocoNFe();
                            // Ordinals 0, 2, 3, 4 and 7 are read without a DBNull check, so those
                            // columns must be non-null in the data for the read to succeed.
                            poco.id = dr.GetInt32(0);
                            poco.DataAutorizacao = null;
                            if (!dr.IsDBNull(1))
                                poco.DataAutorizacao = dr.GetDateTime(1);
                            poco.Serie = dr.GetString(2);
                            poco.Numero = dr.GetInt32(3);
                            // An Emitente value of 1 is shown as "Saída"; any other value,
                            // including 0, is shown as "Entrada".
                            poco.Tipo = dr.GetInt32(4) == 1 ? "Saída" : "Entrada";
                            poco.ChaveAcesso = dr.IsDBNull(5) ? "" : dr.GetString(5);
                            poco.ValorNota = dr.IsDBNull(6) ? 0 : dr.GetDecimal(6);
                            poco.Modelo = dr.GetString(7);
                            // A null cod_sit becomes 0, which SetSituacao turns into "Em
                            // Digitação" when there is no cancellation row.
                            int codsit = dr.IsDBNull(8) ? 0 : dr.GetInt32(8);
                            String idCancelamento = dr.IsDBNull(9) ? null : dr.GetString(9);
                            // idCancelamento is null only when the LEFT JOIN found no cancellation
                            // row, and SetSituacao treats that case differently from an empty id.
                            poco.SetSituacao(codsit, idCancelamento);
                            // The recipient name is taken from the customer record first, then
                            // from the name stored on VendaCliente, and finally from the CPF/CNPJ.
                            // If all three are null, Destinatario stays null.
                            if (!dr.IsDBNull(10))
                                poco.Destinatario = dr.GetString(10);
                            else if (!dr.IsDBNull(13))
                                poco.Destinatario = dr.GetString(13);
                            else if (!dr.IsDBNull(12))
                                poco.Destinatario = dr.GetString(12);
                            poco.UF = dr.IsDBNull(11) ? "" : dr.GetString(11);
                            retorno.Add(poco);
                        }
                    }
                }
            }

            return retorno;
        }

        #endregion

        #region nfes comandas
        /// <summary>
        /// Finds a note by model, number and series, with no status filter. When several rows
        /// match, the first one returned by the database is used. All related data is loaded
        /// through the default include list.
        /// </summary>
        public static Vendas BuscarNFe(String modelo, int numero, string serie)
        {
            using (Entities le = new Entities(JetLojaSQL.StringConnection()))
            {
                Vendas v = le.Vendas.Where(s => s.Modelo == modelo && s.Numero == numero && s.Serie == serie).FirstOrDefault();
                if (v != null)
                {
                    // With no include argument, preencherNFe loads every related set it supports,
                    // including Acertos when the sale has a troca id.
                    preencherNFe(v, le);
                }
                return v;
            }
        }

        /// <summary>
        /// Same as the overload above but keyed by id_Venda; returns null when the id is not found.
        /// </summary>
        public static Vendas BuscarNFe(int Id_Venda)
        {
            using (Entities le = new Entities(JetLojaSQL.StringConnection()))
            {
                Vendas v = le.Vendas.Where(s => s.id_Venda == Id_Venda).FirstOrDefault();
                if (v != null)
                {
                    preencherNFe(v, le);
                }
                return v;
            }
        }

        /// <summary>
        /// Returns every note of a model whose dt_nota lies within the given dates. The caller can
        /// narrow the related data loaded through include.
        /// </summary>
        public static List<Vendas> BuscarNFes(DateTime dtInicio, DateTime dtFinal, string modelo, string include = "VendaCliente, VendaItens, VendaPag, VendasCancelamento, VendaTransp, VendaRef, VendaCartaCorrecao, Acertos")
        {
            using (Entities le = new Entities(JetLojaSQL.StringConnection()))
            {
                dtInicio = dtInicio.Date;
                // Both dates are reduced to midnight and the end is pushed one day forward, so a
                // range ending on day D includes every time on D.
                dtFinal = dtFinal.Date.AddDays(1);
                List<Vendas> vendas = le.Vendas.Where(v => v.dt_nota >= dtInicio && v.dt_nota < dtFinal && v.Modelo == modelo).ToList();
                foreach (Vendas venda in vendas)
                    preencherNFe(venda, le, include);
                return vendas;
            }
        }

        /// <summary>
        /// Finds a model 55 note by receipt day and by a number equal to the given comanda code.
        /// </summary>
        public static Vendas BuscarNFe_NossaLoja(DateTime Data, int codigoComanda)
        {
            using (Entities le = new Entities(JetLojaSQL.StringConnection()))
            {
                DateTime dtInicial = Data.Date;
                DateTime dtFinal = dtInicial.AddDays(1);
                // Only rows with cod_sit -1 or 101 qualify; other statuses on the same day and
                // number are ignored.
                Vendas v = le.Vendas.Where(s => s.dt_recebimento >= dtInicial && s.dt_recebimento < dtFinal && (s.cod_sit == -1 || s.cod_sit == 101)
                                    && s.Numero == codigoComanda && s.Modelo == "55").FirstOrDefault();
                if (v != null)
                {
                    preencherNFe(v, le);
                }
                return v;
            }
        }
        #endregion

        #region Preencher NFe
        /// <summary>
        /// Fills the related data of an already loaded sale using the given context, one query per
        /// requested relation. include is a free-text list; a relation is loaded when its name
        /// appears anywhere in it.
        /// </summary>
        public static void preencherNFe(Vendas retorno, Entities context, string include = "VendaCliente, VendaItens, VendaPag, VendasCancelamento, VendaTransp, VendaRef, VendaCartaCorrecao, Acertos")
        {
            // Matching upper-cases both sides and checks for a substring, so spacing, commas and
            // letter case in include do not matter.
            if (include.ToUpper().Contains("VendaCliente".ToUpper())) retorno.VendaCliente = context.VendaCliente.Where(cl => cl.id_Venda == retorno.id_Venda).FirstOrDefault();
            if (include.ToUpper().Contains("VendaItens".ToUpper()))
            {
                // Collection relations are appended to the sale's existing collections rather than
                // replacing them. VendaCliente, VendaTransp and Acertos are single references and
                // are assigned directly.
                List<VendaItens> itens = context.VendaItens.Where(i => i.id_Venda == retorno.id_Venda).ToList();
                foreach (VendaItens item in itens)
                    retorno.VendaItens.Add(item);
            }
            if (include.ToUpper().Contains("VendaPag".ToUpper()))
            {
                List<VendaPag> pags = context.VendaPag.Where(p => p.id_Venda == retorno.id_Venda).ToList();
                foreach (VendaPag pag in pags)
                    retorno.VendaPag.Add(pag);
            }
            if (include.ToUpper().Contains("VendasCancelamento".ToUpper()))
            {
                // Only the first cancellation row whose IdNotaCancelada matches is attached, even
                // when more than one exists.
                VendasCancelamento cancel = context.VendasCancelamento.Where(c => c.IdNotaCancelada == retorno.id_Venda).FirstOrDefault();
                if (cancel != null)
                    retorno.VendasCancelamento.Add(cancel);
            }
            if (include.ToUpper().Contains("VendaTransp".ToUpper()))
                retorno.VendaTransp = context.VendaTransp.Where(t => t.id_Venda == retorno.id_Venda).FirstOrDefault();
            if (include.ToUpper().Contains("VendaRef".ToUpper()))
            {
                List<VendaRef> refs = context.VendaRef.Where(r => r.id_Venda == retorno.id_Venda).ToList();
                foreach (VendaRef @ref in refs)
                    retorno.VendaRef.Add(@ref);
            }
            if (include.ToUpper().Contains("VendaCartaCorrecao".ToUpper()))
            {
                List<VendaCartaCorrecao> cartas = context.VendaCartaCorrecao.Where(c => c.id_venda == retorno.id_Venda).ToList();
                foreach (VendaCartaCorrecao carta in cartas)
                    retorno.VendaCartaCorrecao.Add(carta);
            }
            // Acertos is skipped when id_troca is null or 0. Both cases count as "no exchange"
            // through GetValueOrDefault.
            if (include.ToUpper().Contains("Acertos".ToUpper()) && retorno.id_troca.GetValueOrDefault() != 0)
            {
                retorno.Acertos = context.Acertos.Where(ac => ac.id_Acertos == retorno.id_troca).FirstOrDefault();
                if (retorno.Acertos != null)
                    retorno.Acertos.AcertoItem = context.AcertoItem.Where(ai => ai.id_Acertos == retorno.Acertos.id_Acertos).ToList();
            }

        }
        #endregion

        #region Ultima Nota
        /// <summary>
        /// Returns the highest Numero stored for the model and series, or 0 when that pair has no
        /// rows yet. Every status is counted, including cancelled and unused numbers.
        /// </summary>
        public static Int32 UltimaNota(String modelo, string numSerie)
        {
            using (Entities le = new Entities(JetLojaSQL.StringConnection()))
            {
                Vendas venda = le.Vendas
                                .Where(v => v.Modelo == modelo && v.Serie == numSerie)
                                .OrderByDescending(o => o.Numero)
                                .FirstOrDefault();

                if (venda == null)
                    return 0;
                else
                    return venda.Numero;
            }
        }
        #endregion

        #region Nota Já Existe
        /// <summary>
        /// Tells whether any row already holds this model, series and number, whatever its status.
        /// </summary>
        public static bool NotaJaExiste(String modelo, string numSerie, int numero)
        {
            using (Entities le = new Entities(JetLojaSQL.StringConnection()))
            {
                Vendas retorno = le.Vendas
                                .Where(v => v.Modelo == modelo & v.Serie == numSerie & v.Numero == numero)
                                .FirstOrDefault();
                return retorno != null;
            }
        }
        #endregion

        #region XML
        /// <summary>
        /// One exported XML document, either a note or a cancellation. id is the id_Venda for
        /// models 55 and 65, or id_SAT for model 59.
        /// </summary>
        public class XmlNFe
        {
            public int id { get; set; }
            public string chave { get; set; }
            public situacao Situacao { get; set; }
            public string modelo { get; set; }
            public string xml { get; set; }
            /// <summary>
            /// True when the matching sync flag was false at read time. A note and its cancellation
            /// each carry their own flag.
            /// </summary>
            public bool PDC_Pendente { get; set; }

            /// <summary>
            /// Situation attached to each exported XML. Busca_XML sets Emitido, Cancelado and
            /// Inutilizado.
            /// </summary>
            public enum situacao
            {
                Emitido,
                Cancelado,
                Inutilizado,
                Recebido
            }
        }
        /// <summary>
        /// Retorna uma lista de XML de NFes ou cancelamento.
        /// </summary>
        /// <param name="Inicio"></param>
        /// <param name="Fim"></param>
        /// <param name="apenasPDC_Pendente">Apenas os que ainda nao foram enviados para o PDC</param>
        /// <returns></returns>
        public static List<XmlNFe> Busca_XML(DateTime Inicio, DateTime Fim, bool apenasPDC_Pendente = false)
        {
            // Collects XML from model 55 and 65 notes and from SAT orders in the date range. A
            // single source row can yield two entries, one for the note and one for its
            // cancellation.
            List<XmlNFe> retorno = new List<XmlNFe>();
            Inicio = Inicio.Date;
            // The end date is pushed to the following midnight, so the whole final day is
            // included.
            Fim = Fim.Date.AddDays(1);
            using (Entities le = new Entities(JetLojaSQL.StringConnection()))
            {
                //-- NF modelo 55,65
                List<Vendas> vendas = le.Vendas.Where(v => v.dt_recebimento >= Inicio && v.dt_recebimento < Fim && (v.Modelo == "55" || v.Modelo == "65") && v.Numero > 0).ToList();
                // The note filter uses dt_recebimento, while the SAT filter below uses DT_DOC.
                foreach (Vendas v in vendas)
                {

                    //-- Retorna venda
                    preencherNFe(v, le,"VendasCancelamento");
                    // When only pending items are wanted, an already synced note is left out. Its
                    // cancellation is still checked separately below.
                    if (!apenasPDC_Pendente || !v.PDC_Sync)
                    {
                        XmlNFe x = new XmlNFe
                        {
                            id = v.id_Venda,
                            modelo = v.Modelo,
                            PDC_Pendente = !v.PDC_Sync
                        };

                        // cod_sit 102 is reported as Inutilizado; every other status, including
                        // rejected ones, is reported as Emitido.
                        if (v.cod_sit == 102)
                            x.Situacao = XmlNFe.situacao.Inutilizado;
                        else
                            x.Situacao = XmlNFe.situacao.Emitido;


                        // Model 55 reads its XML from NFe_XML, while model 65 reads it from
                        // Xml_Autorizacao, which is also the column the import fills.
                        if (x.modelo == "55")
                            x.xml = v.NFe_XML;
                        else if (x.modelo == "65")
                            x.xml = v.Xml_Autorizacao;

                        // Notes with empty XML are not exported. If Xml_Autorizacao is empty as
                        // well, the loop moves to the next sale and skips its cancellation.
                        // Otherwise the cancellation check still runs.
                        if (!String.IsNullOrWhiteSpace(x.xml))
                            retorno.Add(x);
                        else if (String.IsNullOrWhiteSpace(v.Xml_Autorizacao))
                            continue;

                    }
                    //-- Retorna cancelamento
                    if (v.VendasCancelamento != null && v.VendasCancelamento.Count > 0)
                    {
                        // Only the first cancellation attached by preencherNFe is used. Its
                        // XmlCancelamento is exported even when empty.
                        VendasCancelamento cancelamento = v.VendasCancelamento.FirstOrDefault();
                        if (!apenasPDC_Pendente || !cancelamento.PDC_Sync)
                        {
                            XmlNFe x = new XmlNFe
                            {
                                id = v.id_Venda,
                                Situacao = XmlNFe.situacao.Cancelado,
                                modelo = v.Modelo,
                                xml = cancelamento.XmlCancelamento,
                                PDC_Pendente = !cancelamento.PDC_Sync
                            };
                            retorno.Add(x);

                        }
                    }
                }
                //-- CFe-SAT-------------------------
                List<SAT_Pedido> sats = le.SAT_Pedido.Where(s => s.DT_DOC >= Inicio && s.DT_DOC < Fim).ToList();
                // A SAT order keeps its emission and cancellation inside one SAT_XML field. Each
                // part is exported on its own, with its own sync flag: PDC_Sync for the emission
                // and PDC_SyncCanc for the cancellation.
                foreach (SAT_Pedido sat in sats)
                {
                    // Takes the first CFe element from the stored XML. An empty result means the
                    // order has no emission to export.
                    String autorizacao = NtClass.Code.Util.StrExtract(sat.SAT_XML, "<CFe>", "</CFe>", 1, false, true);
                    if (!String.IsNullOrWhiteSpace(autorizacao))
                    {
                        if (!apenasPDC_Pendente || !sat.PDC_Sync)
                        {
                            XmlNFe x = new XmlNFe
                            {
                                id = sat.id_SAT,
                                Situacao = XmlNFe.situacao.Emitido,
                                modelo = "59",
                                xml = autorizacao,
                                PDC_Pendente = !sat.PDC_Sync
                            };
                            retorno.Add(x);
                        }
                    }
                    // The cancellation part is looked for independently, so an order with only a
                    // cancellation still yields one entry.
                    String cancelamento = NtClass.Code.Util.StrExtract(sat.SAT_XML, "<CFeCanc>", "</CFeCanc>", 1, false, true);
                    if (!String.IsNullOrWhiteSpace(cancelamento))
                    {
                        if (!apenasPDC_Pendente || !sat.PDC_SyncCanc)
                        {
                            XmlNFe x = new XmlNFe
                            {
                                id = sat.id_SAT,
                                Situacao = XmlNFe.situacao.Cancelado,
                                modelo = "59",
                                xml = cancelamento,
                                PDC_Pendente = !sat.PDC_SyncCanc
                            };
                            retorno.Add(x);
                        }
                    }
                }
            }
            return retorno;
        }
        #endregion

        #region Importar XML
        public static bool ImportarXml(String xml)
        {
            // Chooses the importer by the closing tag, so the text must end exactly with that tag.
            // An event XML is imported only when its tpEvento is 110111; anything else returns
            // false.
            if (xml.EndsWith("</nfeProc>"))
                return ImportarXmlVenda(xml);
            else if (xml.EndsWith("</procEventoNFe>"))
            {
                if (NtClass.Code.Util.StrExtract(xml, "<tpEvento>", "</tpEvento>", 1, false, false) == "110111")
                    return ImportarXmlCancelamento(xml);
            }
            return false;
        }
        /// <summary>
        /// Cuts out the nfeProc element and runs the import through daoUtil.TrataErroSQL, returning
        /// its result. If no nfeProc element is found, nothing is written and false is returned.
        /// </summary>
        public static bool ImportarXmlVenda(String xml)
        {
            String xmlNFe = NtClass.Code.Util.StrExtract(xml, "<nfeProc", "</nfeProc>", 1, false, true);
            if (!String.IsNullOrWhiteSpace(xmlNFe))
                return daoUtil.TrataErroSQL(() => _importarXmlVenda(xmlNFe));
            return false;

        }
        /// <summary>
        /// Checks again that the event type is 110111 before running the cancellation import
        /// through daoUtil.TrataErroSQL.
        /// </summary>
        public static bool ImportarXmlCancelamento(String xml)
        {

            String xmlCancelamento = NtClass.Code.Util.StrExtract(xml, "<procEventoNFe", "</procEventoNFe>", 1, false, true);
            if (!String.IsNullOrWhiteSpace(xmlCancelamento))
                if (NtClass.Code.Util.StrExtract(xmlCancelamento, "<tpEvento>", "</tpEvento>", 1, false, false) == "110111")
                    return daoUtil.TrataErroSQL(() => _importarXmlCancelamento(xml));

            return false;
        }
        /// <summary>
        /// Creates or rebuilds a sale from processed note XML. Each field is read by tag
        /// extraction, and missing or unparsable numbers usually leave the property unchanged.
        /// Customers and products that do not exist yet are registered along the way. All sale
        /// changes are saved in one SaveChanges at the end.
        /// </summary>
        private static bool _importarXmlVenda(String xmlNFe)
        {
            // The rate table is loaded once here, so each item can turn the rate id into its Sigla
            // without another query.
            List<Aliquota> aliquotas = JalbeRix.DAL.daoAliquotas.ListaAliquotas();
            String infNFe = Util.StrExtract(xmlNFe, "<infNFe", ">", 1, false, true);
            // The key comes from the Id attribute of infNFe. Spaces are removed and the value is
            // upper-cased before ChrTran. This key is what later matches existing rows by CHV_NFE.
            String chave = Util.ChrTran(Util.StrExtract(infNFe.Replace(" ", ""), "Id=\"", "\"", 1, false, false).ToUpper(), "= \"NFE", "");


            //-- Emitente
            String xmlEmitente = Util.StrExtract(xmlNFe, "<emit>", "</emit>", 1, false, true);
            // The issuer CNPJ is compared with the configured one after the same separators are
            // removed from both. On a mismatch the import returns false, unless the machine name
            // equals the one checked here.
            String cnpjEmitente = Util.ChrTran(Util.StrExtract(xmlEmitente, "<CNPJ>", "</CNPJ>", 1, false, false), " .,-/\n", "");
            if (cnpjEmitente != Util.ChrTran(ParametrosSQL.Emitente.Cnpj.Valor, " .,-/", ""))
                if (Environment.MachineName != "DEV1")
                    return false;


            using (Entities le = new Entities(JetLojaSQL.StringConnection()))
            {

                #region Venda
                // Importing a key that is already stored updates that row instead of adding a
                // second one.
                Vendas venda = le.Vendas.Where(v => v.CHV_NFE == chave).FirstOrDefault();
                if (venda != null)
                {
                    //-- Limpa para reimport
                    preencherNFe(venda, le, "VendaCliente, VendaItens, VendaPag, VendasCancelamento, VendaTransp, VendaRef");
                    // The items, references, payments and cancellation are removed so the XML can
                    // rebuild them. VendaCliente and VendaTransp are loaded but not removed, so
                    // the existing customer link is kept.
                    le.VendaItens.RemoveRange(venda.VendaItens);
                    le.VendaRef.RemoveRange(venda.VendaRef);
                    le.VendaPag.RemoveRange(venda.VendaPag);
                    if (venda.VendasCancelamento != null && venda.VendasCancelamento.Count > 0)
                        le.VendasCancelamento.RemoveRange(venda.VendasCancelamento);
                }
                else
                {
                    // A new sale is tracked by the context at once, but nothing is written until
                    // SaveChanges.
                    venda = new Vendas();
                    le.Vendas.Add(venda);
                    venda.CHV_NFE = chave;
                }
                #endregion

                #region Venda - Tags NFe

                #region TAGS da NFe
                // Every ide field below is searched inside this fragment, so tags of the same name
                // elsewhere in the document are not picked up.
                String ide = Util.StrExtract(xmlNFe, "<ide>", "</ide>", 1, false, true);

                String cNF = Util.StrExtract(ide, "<cNF>", "</cNF>", 1, false, false);
                int CNF;
                if (Int32.TryParse(cNF, out CNF))
                    venda.cNF = CNF;

                // PadRight then Substring caps the text at 60 characters without throwing on
                // shorter input. For example, "VENDA" is padded to 60 and trimmed back to "VENDA",
                // while a 70-character value keeps its first 60.
                venda.NaturezaOp_B04 = Util.StrExtract(ide, "<natOp>", "</natOp>", 1, false, false).PadRight(60).Substring(0, 60).Trim();
                venda.Modelo = Util.ChrTran(Util.StrExtract(ide, "<mod>", "</mod>", 1, false, false), " .,-/\n", "");
                venda.Serie = Util.StrExtract(ide, "<serie>", "</serie>", 1, false, false).PadRight(3).Substring(0, 3).Trim();
                venda.ind_pgto = 0;

                String nNF = Util.StrExtract(ide, "<nNF>", "</nNF>", 1, false, false);
                int Numero;
                if (Int32.TryParse(nNF, out Numero))
                    venda.Numero = Numero;

                // Newer layouts carry dhEmi with time and offset. Older ones carry only dEmi,
                // which gets a midnight time and a fixed offset appended so the same exact format
                // can parse it.
                String dhEmi = Util.ChrTran(Util.StrExtract(ide, "<dhEmi>", "</dhEmi>", 1, false, false), " \n", "");
                if (String.IsNullOrWhiteSpace(dhEmi))
                    dhEmi = Util.ChrTran(Util.StrExtract(ide, "<dEmi>", "</dEmi>", 1, false, false), " \n", "") + "T00:00:00-03:00";

                DateTime DtNota;
                if (DateTime.TryParseExact(dhEmi, "yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal, out DtNota))
                    venda.dt_nota = DtNota;

                String dhSaiEnt = Util.StrExtract(ide, "<dhSaiEnt>", "</dhSaiEnt>", 1, false, false);
                DateTime dtRecebimento;
                // When dhSaiEnt is missing or unparsable, the receipt date is set to the emission
                // date, so date searches on dt_recebimento still find the note.
                if (DateTime.TryParseExact(dhSaiEnt, "yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal, out dtRecebimento))
                    venda.dt_recebimento = dtRecebimento;
                else
                    venda.dt_recebimento = DtNota;

                String tpNF = Util.StrExtract(ide, "<tpNF>", "</tpNF>", 1, false, false);
                int Emitente;
                if (Int32.TryParse(tpNF, out Emitente))
                    venda.Emitente = Emitente;

                String idDest = Util.StrExtract(ide, "<idDest>", "</idDest>", 1, false, false);
                int idDest_B11a;
                if (Int32.TryParse(idDest, out idDest_B11a))
                    venda.idDest_B11a = idDest_B11a;

                //-- Não adiciona quando for HOMOLOGAÇÃO
                if (Util.StrExtract(ide, "<tpAmb>", "</tpAmb>", 1, false, false) == "2")
                {
                    // Returning before SaveChanges means nothing from this XML is stored,
                    // including a new sale already added to the context.
                    venda.Modelo = "HO";
                    return false;
                }

                String finNFe = Util.StrExtract(ide, "<finNFe>", "</finNFe>", 1, false, false);
                int finNFe_B25;
                if (Int32.TryParse(finNFe, out finNFe_B25))
                    venda.finNFe_B25 = finNFe_B25;

                // Any value other than "0", including a missing tag, sets the final-consumer flag.
                venda.indFinal_B25a = (Util.StrExtract(ide, "<indFinal>", "</indFinal>", 1, false, false) != "0");

                String indPres = Util.StrExtract(ide, "<indPres>", "</indPres>", 1, false, false);
                int indPres_B25b;
                if (Int32.TryParse(indPres, out indPres_B25b))
                    venda.indPres_B25b = indPres_B25b;

                venda.infCpl = Util.StrExtract(xmlNFe, "<infCpl>", "</infCpl>", 1, false, false);
                #endregion

                #region Protocolo de Autorização
                // nProt is capped at 15 characters, and cStat becomes cod_sit, which the listing
                // shows through SetSituacao.
                String xmlProt = Util.StrExtract(xmlNFe, "<infProt>", "</infProt>", 1, false, false);
                venda.ProtocoloAutorizacao = Util.StrExtract(xmlProt, "<nProt>", "</nProt>", 1, false, false).PadRight(15).Substring(0, 15).Trim();
                Int32 codSit = 100;
                Int32.TryParse(Util.StrExtract(xmlProt, "<cStat>", "</cStat>", 1, false, false), out codSit);
                venda.cod_sit = codSit;

                #endregion

                #region Destinatário
                // A CNPJ is looked for first and marks a legal person (FisJur 2). Without it, the
                // CPF is used and FisJur becomes 1.
                String xmlDesti = Util.StrExtract(xmlNFe, "<dest>", "</dest>", 1, false, true);
                String cpfCnpjDest = Util.ChrTran(Util.StrExtract(xmlDesti, "<CNPJ>", "</CNPJ>", 1, false, false), " .,-/\n", "");
                Int32 FisJur = 2;
                if (String.IsNullOrWhiteSpace(cpfCnpjDest))
                {
                    cpfCnpjDest = Util.ChrTran(Util.StrExtract(xmlDesti, "<CPF>", "</CPF>", 1, false, false), " .,-/\n", "");
                    FisJur = 1;
                }


                // When a reimported sale already points to the same CPF/CNPJ, the customer link is
                // left untouched.
                if (venda.VendaCliente != null && venda.VendaCliente.cpf_cnpj == cpfCnpjDest)
                {
                }
                else
                {
                    // The customer is searched by document. Only when none is found is a new one
                    // built from the dest address tags and registered.
                    Cliente cliente = DAL.daoClientes.BuscaPorCpfCnpj(cpfCnpjDest, "Importar XML NFe " + venda.Numero.ToString()).FirstOrDefault();
                    if (cliente == null)
                    {
                        cliente = new Cliente();
                        cliente.Cpf_Cnpj = cpfCnpjDest;
                        cliente.Nome_Razao = Util.StrExtract(xmlDesti, "<xNome>", "</xNome>", 1, false, false);
                        cliente.Endereco = Util.StrExtract(xmlDesti, "<xLgr>", "</xLgr>", 1, false, false);
                        cliente.Num_Endereco = Util.StrExtract(xmlDesti, "<nro>", "</nro>", 1, false, false);
                        cliente.Comp_Endereco = Util.StrExtract(xmlDesti, "<xCpl>", "</xCpl>", 1, false, false);
                        cliente.Bairro = Util.StrExtract(xmlDesti, "<xBairro>", "</xBairro>", 1, false, false);
                        cliente.CodMunicIBGE = Util.StrExtract(xmlDesti, "<cMun>", "</cMun>", 1, false, false);
                        cliente.Cidade = Util.StrExtract(xmlDesti, "<xMun>", "</xMun>", 1, false, false);
                        cliente.Estado = Util.StrExtract(xmlDesti, "<UF>", "</UF>", 1, false, false);
                        cliente.Cep = Util.ChrTran(Util.StrExtract(xmlDesti, "<CEP>", "</CEP>", 1, false, false), " .,-/\n", "");
                        cliente.Fisica_Juridica = FisJur;
                        cliente.Operator = "Import_XML";

                        String Telefone = Util.StrExtract(xmlDesti, "<fone>", "</fone>", 1, false, false);
                        // A leading "55" is removed from the phone before it is passed to the
                        // registration call.
                        if (Telefone.StartsWith("55")) Telefone = Telefone.Substring(2);
                        DAL.daoClientes.CadastrarClienteVenda(cliente, Telefone, "Importar XML NFe " + venda.Numero.ToString());
                    }
                    // A sale without a customer link gets a new VendaCliente. An existing one is
                    // updated in place with the found or newly registered customer.
                    if (venda.VendaCliente == null)
                        venda.VendaCliente = new VendaCliente();

                    venda.VendaCliente.id_cliente = cliente.Id_Cliente;
                    venda.VendaCliente.cpf_cnpj = cpfCnpjDest;
                    venda.VendaCliente.nome_razao = cliente.Nome_Razao;
                }
                #endregion

                #region Itens
                #region Itens - Tags
                // Reads the i-th det element on each pass and stops at the first empty result.
                // Because i is incremented at the top, every pass moves to the next occurrence.
                int i = 0;
                while (true)
                {
                    i++;
                    String det = Util.StrExtract(xmlNFe, "<det", "</det>", i, false, true);
                    if (String.IsNullOrWhiteSpace(det))
                    {
                        break;
                    }
                    else
                    {
                        // The opening det tag is lower-cased with spaces removed so the nItem
                        // attribute can be matched as nitem. The loop position is the intended
                        // fallback sequence number.
                        String nItem = Util.StrExtract(det, "<det", ">", 1, false, false).Replace(" ", "").ToLower();
                        String nItem_att = Util.StrExtract(nItem, "nitem=\"", "\"", 1, false, false);
                        int item_seq = i;
                        Int32.TryParse(nItem_att, out item_seq);

                        #region Item
                        VendaItens item = new VendaItens();
                        venda.VendaItens.Add(item);
                        item.seq_item = item_seq;
                        item.codbar = Util.StrExtract(det, "<cEAN>", "</cEAN>", 1, false, false).Trim();
                        // When cEAN is empty or holds "SEM GTIN", the product code cProd is used
                        // as the bar code, so every item has a lookup key for the product check
                        // below.
                        if (String.IsNullOrWhiteSpace(item.codbar) || item.codbar.ToUpper() == "SEM GTIN")
                        {
                            item.codbar = Util.StrExtract(det, "<cProd>", "</cProd>", 1, false, false).Trim();
                        }
                        item.Descricao = Util.StrExtract(det, "<xProd>", "</xProd>", 1, false, false).Trim();
                        String NCM = Util.StrExtract(det, "<NCM>", "</NCM>", 1, false, false).Trim();
                        item.CFOP = Util.StrExtract(det, "<CFOP>", "</CFOP>", 1, false, false).Trim();
                        item.sigla_unid = Util.StrExtract(det, "<uCom>", "</uCom>", 1, false, false).Trim().PadRight(3).Substring(0, 3).Trim();
                        decimal qtd;
                        // Numbers are parsed with InvariantCulture because the XML always uses a
                        // dot as the decimal separator, whatever the machine's culture.
                        if (decimal.TryParse(Util.StrExtract(det, "<qCom>", "</qCom>", 1, false, false).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out qtd))
                            item.quantidade = qtd;
                        decimal vUnitario;
                        if (decimal.TryParse(Util.StrExtract(det, "<vUnCom>", "</vUnCom>", 1, false, false).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out vUnitario))
                            item.ValorUnitario = vUnitario;
                        decimal vProd;
                        if (decimal.TryParse(Util.StrExtract(det, "<vProd>", "</vProd>", 1, false, false).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out vProd))
                            item.SubTotal = vProd;
                        decimal freteRateio;
                        if (decimal.TryParse(Util.StrExtract(det, "<vFrete>", "</vFrete>", 1, false, false).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out freteRateio))
                            item.FreteRateio = freteRateio;
                        #endregion

                        #region Item - Aliquotas
                        //-- ICMS
                        String xICMS = Util.StrExtract(det, "<ICMS>", "</ICMS>", 1, false, true).Trim();
                        // CST is used when present; otherwise CSOSN fills the same field, so both
                        // tax regimes end up in ICMS_CST.
                        item.ICMS_CST = Util.StrExtract(xICMS, "<CST>", "</CST>", 1, false, false).Trim();
                        if (String.IsNullOrEmpty(item.ICMS_CST))
                            item.ICMS_CST = Util.StrExtract(xICMS, "<CSOSN>", "</CSOSN>", 1, false, false).Trim();

                        decimal icms_aliq;
                        if (decimal.TryParse(Util.StrExtract(xICMS, "<pICMS>", "</pICMS>", 1, false, false).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out icms_aliq))
                            item.ICMS_ALIQ = icms_aliq;
                        decimal icms_vBC;
                        if (decimal.TryParse(Util.StrExtract(xICMS, "<vBC>", "</vBC>", 1, false, false).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out icms_vBC))
                            item.ICMS_VL_BC = icms_vBC;
                        decimal icms_vl;
                        if (decimal.TryParse(Util.StrExtract(xICMS, "<vICMS>", "</vICMS>", 1, false, false).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out icms_vl))
                            item.ICMS_VL = icms_vl;
                        // The rate id is chosen from the item's rate and CST. Without a match,
                        // cod_aliq is stored as an empty string.
                        int? cod_aliq = JalbeRix.DAL.daoAliquotas.Get_IdAliq(item.ICMS_ALIQ, item.ICMS_CST, false);
                        if (!cod_aliq.HasValue)
                            item.cod_aliq = "";
                        else
                        {
                            //-- Pega a sigla no id
                            Aliquota al = aliquotas.Where(a => a.id_aliq == cod_aliq).FirstOrDefault();
                            item.cod_aliq = al.Sigla;
                        }


                        //-- PIS
                        String xPIS = Util.StrExtract(det, "<PIS>", "</PIS>", 1, false, true).Trim();
                        item.PIS_CST = Util.StrExtract(xPIS, "<CST>", "</CST>", 1, false, false).Trim();

                        decimal pis_aliq;
                        if (decimal.TryParse(Util.StrExtract(xPIS, "<pPIS>", "</pPIS>", 1, false, false).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out pis_aliq))
                            item.PIS_ALIQ = pis_aliq;
                        decimal pis_vBC;
                        if (decimal.TryParse(Util.StrExtract(xPIS, "<vBC>", "</vBC>", 1, false, false).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out pis_vBC))
                            item.PIS_VL_BC = pis_vBC;
                        decimal pis_vl;
                        if (decimal.TryParse(Util.StrExtract(xPIS, "<vPIS>", "</vPIS>", 1, false, false).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out pis_vl))
                            item.PIS_VL = pis_vl;
                        //-- COFINS
                        String xCOFINS = Util.StrExtract(det, "<COFINS>", "</COFINS>", 1, false, true).Trim();
                        item.COFINS_CST = Util.StrExtract(xCOFINS, "<CST>", "</CST>", 1, false, false).Trim();

                        decimal cofins_aliq;
                        if (decimal.TryParse(Util.StrExtract(xCOFINS, "<pCOFINS>", "</pCOFINS>", 1, false, false).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out cofins_aliq))
                            item.COFINS_ALIQ = cofins_aliq;
                        decimal cofins_vBC;
                        if (decimal.TryParse(Util.StrExtract(xCOFINS, "<vBC>", "</vBC>", 1, false, false).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out cofins_vBC))
                            item.COFINS_VL_BC = cofins_vBC;
                        decimal cofins_vl;
                        if (decimal.TryParse(Util.StrExtract(xCOFINS, "<vCOFINS>", "</vCOFINS>", 1, false, false).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out cofins_vl))
                            item.COFINS_VL = cofins_vl;
                        #endregion

                        #region Item - Mercadoria
                        //-- Verifica se a mercadoria já existe
                        M_Item m = DAL.daoMercadorias.BuscaCodigoSQL(item.codbar, true);
                        // Products missing from the register are created from the item's code,
                        // description, unit price, unit, ICMS data and NCM. Existing products are
                        // not changed.
                        if (m == null)
                        {
                            //-- cadastra a nova mercadoria 
                            DAL.daoMercadorias.CadastrarNovaMercadoria(item.codbar, item.Descricao, item.ValorUnitario.GetValueOrDefault(), "M", item.sigla_unid, item.ICMS_ALIQ, item.ICMS_CST, NCM);
                        }
                        #endregion
                    }
                }
                #endregion


                #region Nota Referenciada
                // Each NFref element is read in turn. Entries without refNFe, such as references
                // to other document types, are skipped without stopping the loop.
                i = 0;
                while (true)
                {
                    i++;
                    String tagNfeRef = Util.StrExtract(xmlNFe, "<NFref>", "</NFref>", i, false, true);
                    if (String.IsNullOrWhiteSpace(tagNfeRef))
                    {
                        break;
                    }
                    else
                    {
                        String idRef = Util.StrExtract(tagNfeRef, "<refNFe>", "</refNFe>", 1, false, false);
                        if (String.IsNullOrWhiteSpace(idRef))
                            continue;
                        VendaRef refNFe = new VendaRef();
                        venda.VendaRef.Add(refNFe);
                        refNFe.ChaveNFeRef = idRef;
                    }
                }
                #endregion

                #endregion

                #region Formas de Pagamento
                // Payment forms are loaded once and matched by the tPag code of each pag element.
                List<FormasPgto> formas = DAL.daoFormasPgto.BuscaFormaPagamento();
                i = 0;
                while (true)
                {
                    i++;
                    String pag = Util.StrExtract(xmlNFe, "<pag>", "</pag>", i, false, true);
                    if (String.IsNullOrWhiteSpace(pag))
                    {
                        break;
                    }
                    int tagTPag = 1;
                    Int32.TryParse(Util.StrExtract(pag, "<tPag>", "</tPag>", 1, false, false), out tagTPag);
                    decimal vpag;
                    decimal.TryParse(Util.StrExtract(pag, "<vPag>", "</vPag>", 1, false, false), NumberStyles.Any, CultureInfo.InvariantCulture, out vpag);

                    FormasPgto form = formas.Where(fp => fp.TipoFormaPagamento == tagTPag).FirstOrDefault();

                    // An unknown code falls back to the form whose type is 1. If that one does not
                    // exist either, the payment is dropped.
                    if (form == null) form = formas.Where(fp => fp.TipoFormaPagamento == 1).FirstOrDefault();
                    if (form == null)
                    {
                        continue;
                    }

                    VendaPag vp = new VendaPag();
                    venda.VendaPag.Add(vp);
                    // CodForma is stored with two digits, for example 3 becomes "03".
                    vp.CodForma = form.CodForma.ToString("00");
                    vp.TipoFormaPagamento = form.TipoFormaPagamento;
                    vp.Valor = vpag;
                }
                #endregion

                #region Transportes
                // Only the freight mode is read from the transport section. No VendaTransp row is
                // created here.
                String tTransp = Util.StrExtract(xmlNFe, "<transp>", "</transp>", 1, false, true);
                Int32 ind_frt = 9;
                Int32.TryParse(Util.StrExtract(tTransp, "<modFrete>", "</modFrete>", 1, false, false), out ind_frt);
                venda.ind_frt = ind_frt;

                #endregion

                #region Totais
                String tTotais = Util.StrExtract(xmlNFe, "<ICMSTot>", "</ICMSTot>", 1, false, true);

                decimal TotalLiquido;
                // A missing or unparsable total leaves TryParse's 0 in place, so each total is
                // always overwritten, even on reimport.
                decimal.TryParse(Util.StrExtract(tTotais, "<vNF>", "</vNF>", 1, false, false).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out TotalLiquido);
                venda.TotalLiquido = TotalLiquido;

                decimal Frete;
                decimal.TryParse(Util.StrExtract(tTotais, "<vFrete>", "</vFrete>", 1, false, false).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out Frete);
                venda.Frete = Frete;

                decimal seguro;
                decimal.TryParse(Util.StrExtract(tTotais, "<vSeg>", "</vSeg>", 1, false, false).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out seguro);
                venda.Seguro = seguro;

                decimal Desconto;
                decimal.TryParse(Util.StrExtract(tTotais, "<vDesc>", "</vDesc>", 1, false, false).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out Desconto);
                venda.Desconto = Desconto;

                decimal Despesas;
                decimal.TryParse(Util.StrExtract(tTotais, "<vOutro>", "</vOutro>", 1, false, false).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out Despesas);
                venda.Despesas = Despesas;


                #endregion



                // PDC_Sync is cleared so that Busca_XML with apenasPDC_Pendente picks up the
                // imported note.
                venda.Operator = "Import_XML";
                venda.dtModify = DateTime.Now;
                venda.PDC_Sync = false;

                // The extracted nfeProc element is kept as Xml_Autorizacao, the column Busca_XML
                // reads for model 65.
                venda.Xml_Autorizacao = xmlNFe;

                // The sale, its new children and the removals of old children are all written in
                // this one call.
                le.SaveChanges();
                #endregion
            }
            return true;
        }
        private static bool _importarXmlCancelamento(String xmlCancelamento)
        {
            // The Id attribute of infEvento, upper-cased with spaces removed and run through
            // ChrTran, becomes IdCancelamento.
            String infEvento = Util.StrExtract(xmlCancelamento, "<infEvento", ">", 1, false, true);
            String Id = Util.ChrTran(Util.StrExtract(infEvento.Replace(" ", ""), "Id=\"", "\"", 1, false, false).ToUpper(), "= \"", "");
            String cnpj = Util.StrExtract(xmlCancelamento, "<CNPJ>", "</CNPJ>", 1, false, false);
            // chNFe is the key of the cancelled note and is matched against CHV_NFE. The note must
            // already be stored, or the import returns false.
            String chaveNFeCancelada = Util.StrExtract(xmlCancelamento, "<chNFe>", "</chNFe>", 1, false, false);

            // The first CNPJ tag in the event is compared unchanged with the configured issuer
            // CNPJ stripped of separators, with the same machine-name exception as the note
            // import.
            if (cnpj != Util.ChrTran(ParametrosSQL.Emitente.Cnpj.Valor, " .,-/", ""))
                if (Environment.MachineName != "DEV1")
                    return false;

            using (Entities le = new Entities(JetLojaSQL.StringConnection()))
            {
                #region Tags
                Vendas venda = le.Vendas.Where(v => v.CHV_NFE == chaveNFeCancelada).FirstOrDefault();
                if (venda == null)
                    return false;

                // A note that already has a cancellation row gets that row updated, so reimporting
                // the same event does not add a second one.
                VendasCancelamento cancelamento = venda.VendasCancelamento.FirstOrDefault();
                if (cancelamento == null)
                {
                    cancelamento = new VendasCancelamento();
                    venda.VendasCancelamento.Add(cancelamento);
                }

                String xJust = Util.StrExtract(xmlCancelamento, "<xJust>", "</xJust>", 1, false, false);
                String nProt = Util.StrExtract(xmlCancelamento, "<nProt>", "</nProt>", 1, false, false);
                String timeStamp = Util.StrExtract(xmlCancelamento, "<dhEvento>", "</dhEvento>", 1, false, false);
                DateTime dt;
                // When dhEvento cannot be parsed, the current time is used as the cancellation
                // date.
                if (!DateTime.TryParseExact(timeStamp, "yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal, out dt))
                    dt = DateTime.Now;

                cancelamento.IdCancelamento = Id;
                cancelamento.Modelo = venda.Modelo;
                cancelamento.PDC_Sync = false;
                cancelamento.XmlCancelamento = xmlCancelamento;
                cancelamento.XmlProtocolo = "";
                cancelamento.Justificativa = xJust;
                cancelamento.Protocolo = nProt;
                cancelamento.DataHora = dt;

                #endregion
                le.SaveChanges();
                return true;
            }
        }
        #endregion

        /// <summary>
        /// Records a manual cancellation for a model 55 sale, with empty protocol and XML.
        /// IdCancelamento is set to "x", which is non-blank, so ListarNFes reports the note as
        /// "Cancelada". The insert runs through daoUtil.TrataErroSQL.
        /// </summary>
        public static bool InserirCancelamento(int idVenda, string justificativa, bool cancelarTrocas = true)
        {
            VendasCancelamento cancelamento = new VendasCancelamento();
            cancelamento.IdNotaCancelada = idVenda;
            cancelamento.IdCancelamento = "x";
            cancelamento.Justificativa = justificativa;
            cancelamento.Modelo = "55";
            cancelamento.Protocolo = "";
            cancelamento.XmlCancelamento = "";
            cancelamento.XmlProtocolo = "";
            cancelamento.DataHora = DateTime.Now;
            // Delegates to the overload that replaces earlier cancellations and optionally cancels
            // the exchange.
            return daoUtil.TrataErroSQL(() => InserirCancelamento(cancelamento, cancelarTrocas));
        }

        /// <summary>
        /// Saves a cancellation for IdNotaCancelada and removes any earlier cancellation of the
        /// same note in the same SaveChanges.
        /// </summary>
        public static bool InserirCancelamento(VendasCancelamento cancelamento, bool cancelarTrocas = true)
        {
            using (Entities le = new Entities(JetLojaSQL.StringConnection()))
            {
                le.VendasCancelamento.Add(cancelamento);

                // The query goes to the database, which does not yet contain the newly added row,
                // so only earlier rows are removed.
                IQueryable<VendasCancelamento> query_anterior = le.VendasCancelamento.Where(ca => ca.IdNotaCancelada == cancelamento.IdNotaCancelada);
                foreach (VendasCancelamento cancelamentoAnterior in query_anterior)
                    le.VendasCancelamento.Remove(cancelamentoAnterior);

                if (!cancelamento.DataHora.HasValue)
                    cancelamento.DataHora = DateTime.Now;

                // When asked to, the exchange linked to the sale is cancelled through
                // daoAcertos.CancelarTroca before saving. Sales with no troca id are skipped.
                if (cancelarTrocas)
                {
                    Vendas venda = le.Vendas.Where(can => can.id_Venda == cancelamento.IdNotaCancelada).FirstOrDefault();
                    if (venda != null && venda.id_troca.GetValueOrDefault() != 0)
                        daoAcertos.CancelarTroca(venda.id_troca.GetValueOrDefault());
                }

                le.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Deletes a sale by id. Returns false when the id does not exist or when any exception is
        /// raised while deleting.
        /// </summary>
        public static bool ExcluirNFe(int idVenda)
        {
            try
            {
                using (Entities le = new Entities(JetLojaSQL.StringConnection()))
                {
                    Vendas venda = le.Vendas.Where(v => v.id_Venda == idVenda).FirstOrDefault();
                    if (venda == null)
                        return false;

                    le.Vendas.Remove(venda);
                    le.SaveChanges();
                    return true;
                }
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Summary row filled by ListarNFes.
        /// </summary>
        public class pocoNFe
        {
            public int id { get; set; }
            public string Tipo { get; set; }
            public string Serie { get; set; }
            public int Numero { get; set; }
            public DateTime? DataAutorizacao { get; set; }
            public string Destinatario { get; set; }
            public decimal ValorNota { get; set; }
            public string UF { get; set; }

            /// <summary>
            /// Builds a readable status. Any cancellation row takes priority: a blank id gives
            /// "Cancelamento não efetivado" and any other id gives "Cancelada". Otherwise cod_sit
            /// decides: 150 gives "Emitida-150", 101 gives "Cancelada101", 104 gives "Lote
            /// Recebido", 250 gives "Rejeitada-250", and an unlisted value such as 106 gives "Em
            /// Digitação-106".
            /// </summary>
            public void SetSituacao(int cod_sit, string idCancelamento)
            {
                if (idCancelamento != null)
                {
                    if (String.IsNullOrWhiteSpace(idCancelamento))
                        Situacao = "Cancelamento não efetivado";
                    else
                        Situacao = "Cancelada";
                }
                else if (cod_sit == 0)
                    Situacao = "Em Digitação";
                else if (cod_sit == 100)
                    Situacao = "Emitida";
                else if (cod_sit == 150)
                    Situacao = "Emitida-150";
                else if (cod_sit == 101 || cod_sit == 151)
                    Situacao = "Cancelada" + cod_sit.ToString();
                else if (cod_sit == 102)
                    Situacao = "Inutilizada";
                else if (cod_sit == 103 || cod_sit == 104 || cod_sit == 105)
                    Situacao = "Lote Recebido";
                else if (cod_sit >= 200)
                    Situacao = "Rejeitada-" + cod_sit.ToString();
                else
                    Situacao = "Em Digitação-" + cod_sit.ToString();
            }

            public string Situacao { get; set; }
            public string ChaveAcesso { get; set; }
            public string Modelo { get; set; }
        }
    }
}
