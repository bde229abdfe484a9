/*
 * Writes finished and cancelled point-of-sale coupons into e-commerce order staging stored
 * procedures in SQL Server, as a KhanSQL subclass whose quote-loading overrides only clear the
 * list or report false. For a successful sale, VendaFinalizada builds a composite order key from
 * the coupon id and its SAT_ or NFCE_ prefix. It then derives customer, payment and seller fields
 * and, inside one transaction, writes one header row, one row per item with a non-zero subtotal
 * and one row per payment. VendaCancelada rebuilds the same key and header fields and writes only
 * the header, with the cancel flag set. Both methods log any exception and rethrow it.
 */
using JalbeRix.ParametrosSQL;
using Newtonsoft.Json;
using NtClass.Code;
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows.Forms;

namespace JalbeRix.Orcamento
{
    //Envia venda para o Ecommerce no JetLoja

    public class KhanSQL_Exporta : KhanSQL
    {
        /// <summary>
        /// Sets the inherited EditarOrcamento flag to true for every instance; nothing else is
        /// initialized here.
        /// </summary>
        public KhanSQL_Exporta()
        {
            EditarOrcamento = true;
        }

        /// <summary>
        /// Loads no quotes: the override only empties the inherited listaOrcamentos, so callers get
        /// an empty list.
        /// </summary>
        public override void CarregarListaOrcamentos()
        {
            listaOrcamentos.Clear();
        }

        /// <summary>
        /// Behaves like the parameterless overload: the date is ignored and the list is left empty.
        /// </summary>
        public override void CarregarListaOrcamentos(DateTime dataOrcamento)
        {
            listaOrcamentos.Clear();
        }

        /// <summary>
        /// Returns false for any code, since this exporter performs no quote lookup.
        /// </summary>
        public override bool CarregarOrcamento(string Codigo)
        {
            return false;
        }

        /// <summary>
        /// Receives the outcome of a sale. For a successful one it copies the coupon into the
        /// header, item and parcel procedures, all on one transaction, so the rows commit together
        /// or not at all.
        /// </summary>
        public override void VendaFinalizada(bool sucesso, BaseOrcamento.dadosCupom cupom)
        {
            // A failed sale causes no database write and no log entry.
            if (!sucesso) return;

            try
            {
                int idNita = cupom.Id_VendaSQL;

                // A zero id cannot form the composite key, so the coupon identifier is logged and
                // the sale is skipped without throwing.
                if (idNita == 0)
                {
                    NtClass.Login.Log("IdentificacaoCupom incorreto: " + cupom.IdentificacaoCupom, "KhanSQL_Exporta.VendaFinalizada");
                    return;
                }
                // 1 = SAT (Identificador '_1')
                // 2 = NFCe (Identificador '_2')
                if (cupom.IdentificacaoCupom.StartsWith("SAT_")) idNita = idNita * 10 + 1;
                else if (cupom.IdentificacaoCupom.ToUpper().StartsWith("NFCE_")) idNita = idNita * 10 + 2;
                else
                {
                    // Any identifier that starts with neither SAT_ (checked case-sensitively) nor
                    // NFCE_ (checked in any case, since it is upper-cased first) is logged and
                    // skipped. The key built above is the id times ten plus a kind digit: id 123
                    // with SAT_ gives 1231, and with nfce_ gives 1232.
                    NtClass.Login.Log("IdentificacaoCupom incorreta: " + cupom.IdentificacaoCupom, "KhanSQL_Exporta.VendaFinalizada");
                    return;
                }

                // The order date is the coupon's emission time, and the customer order number is
                // the full identifier string.
                DateTime datApp = cupom.DataHoraEmissao;
                string numPedCliente = cupom.IdentificacaoCupom;
                #region Cliente
                // These defaults describe an anonymous customer. Every field stays empty and
                // tipDoc1 stays 0 unless a usable document is found below.
                string nomCli = "";
                int tipDoc1 = 0;
                string numDoc1 = "";
                string cepEnt = "";
                string endEnt = "";
                string numEnt = "";
                string endEntCompl = "";
                string baiEnt = "";
                string cidEnt = "";
                string estEnt = "";
                string email = "";

                // The document is passed through Util.ChrTran with the separator characters and an
                // empty replacement, and only a non-blank result is used.
                if (!string.IsNullOrWhiteSpace(Util.ChrTran(cupom.Cliente.CpfCnpj, ",.-/\\ ", "")))
                {
                    numDoc1 = Util.ChrTran(cupom.Cliente.CpfCnpj, ",.-/\\ ", "");
                    // Six characters or fewer counts as no document. numDoc1 is blanked, and name,
                    // email and address also stay empty, so the order goes out without customer
                    // data.
                    if (numDoc1.Length <= 6)
                    {
                        numDoc1 = "";
                    }
                    else
                    {
                        nomCli = cupom.Cliente.Nome;
                        email = cupom.Cliente.Email;
                        // More than 11 characters sends tipDoc1 1, and 7 to 11 characters sends 2.
                        // For example, a 14-character document gives 1 and an 11-character one
                        // gives 2.
                        if (numDoc1.Length > 11) tipDoc1 = 1;
                        else tipDoc1 = 2;

                        // Delivery fields are filled only when the document passes the length
                        // check; the billing-address parameters are always sent empty.
                        cepEnt = cupom.Cliente.CEP;
                        endEnt = cupom.Cliente.Endereco;
                        numEnt = cupom.Cliente.Numero;
                        endEntCompl = cupom.Cliente.Complemento;
                        baiEnt = cupom.Cliente.Bairro;
                        cidEnt = cupom.Cliente.Municipio;
                        estEnt = cupom.Cliente.UF;
                    }
                }
                #endregion
                #region Pagamento
                //Tipo de Pagamento:
                //1 - Dinheiro
                //2 - Cheque
                //....
                //3 - Cartão de Crédito
                //4 - Cartão de Débito

                int tipPag = 1; // (1=à vista, 2=cheque, 3=cartão de crédito, 4=cartão de débito, etc.)
                // Each payment's TipoPagamento is matched against kinds 3 and 4. If any single
                // payment matches, the whole order's tipPag becomes 35; otherwise it stays 1.
                int credito = 3;
                int debito = 4;
                if (cupom.ListaPagamento.Where(p => new[] { credito, debito }.Contains(p.TipoPagamento)).Count() > 0) tipPag = 35;

                // The parcel count is the number of payment entries, which equals the number of
                // parcel rows written later, one per payment.
                int qtdPar = cupom.ListaPagamento.Count;
                #endregion
                #region Dados adicionais para gravar
                // A fixed status and the company code go into the header, and the company code
                // also goes into every item call. codEmpresa is read from the shared Khan setting
                // at call time.
                string status = "250";
                string codEmpresa = Khan.Khan_CodEmpresa.Valor;
                // The seller is the first non-zero Cod_Vendedor in item order, or 0 when no item
                // has one, since FirstOrDefault on int yields 0.
                int codVen = cupom.ListaItens.Where(i => i.Cod_Vendedor != 0).Select(i => i.Cod_Vendedor).FirstOrDefault();
                // The internal order number and sequence are sent as 0 on every header, item and
                // parcel call.
                int numPed = 0;
                int seqPed = 0;
                // Takes the text after the last underscore of the identifier; for example,
                // NFCE_456 gives 456. The prefix check above guarantees an underscore, so
                // LastIndexOf never returns -1 here.
                string numNfce = cupom.IdentificacaoCupom.Substring(cupom.IdentificacaoCupom.LastIndexOf('_') + 1);
                string xml = cupom.XmlVenda;
                string chaveAcesso = cupom.ChaveDeAcesso;
                #endregion
                // This is the header procedure. The item and parcel procedures below are keyed by
                // the same idNita with sequence 0.
                string query = "KhanPc_vINT_Ecommerce_Pedidos";
                // If any call throws before Commit, the transaction is never committed, and
                // disposing the connection rolls it back.
                using (SqlConnection cnx = GetSqlConnection())
                {
                    SqlTransaction trans = null;
                    using (SqlCommand cmd = new SqlCommand(query, cnx))
                    {
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        // This composite key links the header to the item and parcel rows written
                        // afterwards.
                        cmd.Parameters.Add("@V_NUMPED_INT", System.Data.SqlDbType.Int).Value = idNita;
                        cmd.Parameters.Add("@V_SEQPED_INT", System.Data.SqlDbType.Int).Value = 0;
                        cmd.Parameters.Add("@V_DATPED", System.Data.SqlDbType.DateTime).Value = datApp;
                        cmd.Parameters.Add("@V_NUMPEDC", System.Data.SqlDbType.VarChar, 50).Value = numPedCliente;
                        cmd.Parameters.Add("@V_CODCAD", System.Data.SqlDbType.Int).Value = 0;
                        cmd.Parameters.Add("@V_NOMCAD", System.Data.SqlDbType.VarChar, 60).Value = nomCli;
                        cmd.Parameters.Add("@V_TIPOS", System.Data.SqlDbType.VarChar, 60).Value = "Cliente, Ecommerce";
                        cmd.Parameters.Add("@V_TIPODOC1", System.Data.SqlDbType.Int).Value = tipDoc1;
                        cmd.Parameters.Add("@V_NUMDOC1", System.Data.SqlDbType.VarChar, 15).Value = numDoc1;
                        cmd.Parameters.Add("@V_TIPODOC2", System.Data.SqlDbType.Int).Value = 0;
                        cmd.Parameters.Add("@V_NUMDOC2", System.Data.SqlDbType.VarChar, 15).Value = "";
                        cmd.Parameters.Add("@V_CEPFAT", System.Data.SqlDbType.VarChar, 9).Value = "";
                        cmd.Parameters.Add("@V_ENDFAT", System.Data.SqlDbType.VarChar, 60).Value = "";
                        cmd.Parameters.Add("@V_ENDFAT_NUM", System.Data.SqlDbType.VarChar, 10).Value = "";
                        cmd.Parameters.Add("@V_ENDFAT_COMPLEMENTO", System.Data.SqlDbType.VarChar, 30).Value = "";
                        cmd.Parameters.Add("@V_BAIFAT", System.Data.SqlDbType.VarChar, 30).Value = "";
                        cmd.Parameters.Add("@V_CIDFAT", System.Data.SqlDbType.VarChar, 30).Value = "";
                        cmd.Parameters.Add("@V_ESTFAT", System.Data.SqlDbType.VarChar, 2).Value = "";
                        cmd.Parameters.Add("@V_CEPENT", System.Data.SqlDbType.VarChar, 9).Value = cepEnt;
                        cmd.Parameters.Add("@V_ENDENT", System.Data.SqlDbType.VarChar, 60).Value = endEnt;
                        cmd.Parameters.Add("@V_ENDENT_NUM", System.Data.SqlDbType.VarChar, 10).Value = numEnt;
                        cmd.Parameters.Add("@V_ENDENT_COMPLEMENTO", System.Data.SqlDbType.VarChar, 30).Value = endEntCompl;
                        cmd.Parameters.Add("@V_BAIENT", System.Data.SqlDbType.VarChar, 30).Value = baiEnt;
                        cmd.Parameters.Add("@V_CIDENT", System.Data.SqlDbType.VarChar, 30).Value = cidEnt;
                        cmd.Parameters.Add("@V_ESTENT", System.Data.SqlDbType.VarChar, 2).Value = estEnt;
                        cmd.Parameters.Add("@V_TIPPAG", System.Data.SqlDbType.Int).Value = tipPag;
                        cmd.Parameters.Add("@V_TIPPAG_OBSV", System.Data.SqlDbType.VarChar, 200).Value = "";
                        cmd.Parameters.Add("@V_NUMPAR", System.Data.SqlDbType.Int).Value = qtdPar;
                        cmd.Parameters.Add("@V_OBSVINT", System.Data.SqlDbType.Text).Value = "";
                        cmd.Parameters.Add("@V_STATUSW", System.Data.SqlDbType.VarChar, 50).Value = status;
                        // Rows start unprocessed. DBNull.Value is how ADO.NET sends SQL NULL for
                        // the processed date.
                        cmd.Parameters.Add("@V_FLAGPROCESSADO", System.Data.SqlDbType.Bit).Value = 0;
                        cmd.Parameters.Add("@V_DATPROCESSADO", System.Data.SqlDbType.DateTime).Value = DBNull.Value;
                        cmd.Parameters.Add("@V_NUMPED", System.Data.SqlDbType.Int).Value = numPed;
                        cmd.Parameters.Add("@V_SEQPED", System.Data.SqlDbType.Int).Value = seqPed;
                        cmd.Parameters.Add("@V_CODEMPRESA", System.Data.SqlDbType.VarChar, 5).Value = codEmpresa;
                        cmd.Parameters.Add("@V_EMAIL", System.Data.SqlDbType.VarChar, 50).Value = email;
                        cmd.Parameters.Add("@V_FONEDDD", System.Data.SqlDbType.VarChar, 8).Value = "";
                        cmd.Parameters.Add("@V_FONENUM", System.Data.SqlDbType.VarChar, 25).Value = "";
                        cmd.Parameters.Add("@V_CODVEN", System.Data.SqlDbType.Int).Value = codVen;
                        cmd.Parameters.Add("@V_AUTORIZ_COMERCIAL", System.Data.SqlDbType.VarChar, 30).Value = "";
                        cmd.Parameters.Add("@V_CONTRATO", System.Data.SqlDbType.VarChar, 40).Value = "";
                        cmd.Parameters.Add("@V_NUMNF", System.Data.SqlDbType.VarChar, 15).Value = numNfce;
                        cmd.Parameters.Add("@V_SERIE", System.Data.SqlDbType.VarChar, 15).Value = "";
                        // Flag 0 marks a completed sale; VendaCancelada sends the same header with
                        // 1.
                        cmd.Parameters.Add("@V_FLAGCAN", System.Data.SqlDbType.Bit).Value = 0;
                        // The connection opens only after all parameters are set. The transaction
                        // must begin on the open connection before it is bound to the header
                        // command.
                        cnx.Open();
                        trans = cnx.BeginTransaction();
                        cmd.Transaction = trans;

                        cmd.ExecuteNonQuery();
                    }

                    // nroitem counts only the items actually sent, so sequences stay contiguous:
                    // subtotals 10, 0 and 5 produce rows 1 and 2.
                    int nroitem = 0;
                    foreach (var i in cupom.ListaItens)
                    {
                        // Items with a zero subtotal are not exported and do not consume a
                        // sequence number.
                        if (i.SubTotal == 0) continue;
                        nroitem++;
                        #region Dados adicionais para gravar
                        string codpro = i.Referencia;
                        // The product code falls back to the barcode when the reference is blank.
                        if (string.IsNullOrWhiteSpace(codpro))
                        {
                            codpro = i.CodBar;
                        }
                        decimal qtdpro = i.Qtd;
                        decimal pruni = i.ValorUnitario;
                        decimal aliquotaIcms = 0;
                        // The rate text is parsed with invariant culture and no thousands style,
                        // so a value such as 12,5 fails to parse. A failed parse leaves
                        // aliquotaIcms at 0, because TryParse writes 0 to its out argument.
                        Decimal.TryParse(i.Aliquota, NumberStyles.Float, CultureInfo.InvariantCulture, out aliquotaIcms);
                        string cstIcms = i.CstIcms;
                        #endregion

                        // Each item command joins the header's transaction through the
                        // constructor, so items commit with the header.
                        using (SqlCommand cmd = new SqlCommand("KhanPc_vINT_Ecommerce_Pedidos_Itens", cnx, trans))
                        {
                            cmd.CommandType = System.Data.CommandType.StoredProcedure;
                            cmd.Parameters.Add("@V_NUMPED_INT", System.Data.SqlDbType.Int).Value = idNita;
                            cmd.Parameters.Add("@V_SEQPED_INT", System.Data.SqlDbType.Int).Value = 0;
                            cmd.Parameters.Add("@V_SEQ_INT", System.Data.SqlDbType.Int).Value = nroitem;
                            cmd.Parameters.Add("@V_CODPRO", System.Data.SqlDbType.VarChar, 24).Value = codpro;
                            // Quantity and unit price are decimals sent as Float parameters, which
                            // the provider converts to double.
                            cmd.Parameters.Add("@V_QTDPRO", System.Data.SqlDbType.Float).Value = qtdpro;
                            cmd.Parameters.Add("@V_PRUNIT", System.Data.SqlDbType.Float).Value = pruni;
                            cmd.Parameters.Add("@V_LOTE", System.Data.SqlDbType.VarChar, 24).Value = "";
                            cmd.Parameters.Add("@V_OBSVINT", System.Data.SqlDbType.Text).Value = "";
                            cmd.Parameters.Add("@V_FLAGPROCESSADO", System.Data.SqlDbType.Bit).Value = 0;
                            cmd.Parameters.Add("@V_DATPROCESSADO", System.Data.SqlDbType.DateTime).Value = DBNull.Value;
                            cmd.Parameters.Add("@V_NUMPED", System.Data.SqlDbType.Int).Value = numPed;
                            cmd.Parameters.Add("@V_SEQPED", System.Data.SqlDbType.Int).Value = seqPed;
                            cmd.Parameters.Add("@V_CODEMPRESA", System.Data.SqlDbType.VarChar, 5).Value = codEmpresa;
                            cmd.ExecuteNonQuery();
                        }
                    }

                    // Payment rows are numbered from 1 in list order, with one parcel each.
                    // Payments are written whatever their value, with no filter like the one
                    // applied to items.
                    int nropag = 0;
                    foreach (var i in cupom.ListaPagamento)
                    {
                        nropag++;
                        using (SqlCommand cmd = new SqlCommand("KhanPc_vINT_Ecommerce_Pedidos_Parcelas", cnx, trans))
                        {
                            cmd.CommandType = System.Data.CommandType.StoredProcedure;
                            cmd.Parameters.Add("@V_NUMPED_INT", System.Data.SqlDbType.Int).Value = idNita;
                            cmd.Parameters.Add("@V_SEQPED_INT", System.Data.SqlDbType.Int).Value = 0;
                            cmd.Parameters.Add("@V_SEQDCO_INT", System.Data.SqlDbType.Int).Value = nropag;
                            cmd.Parameters.Add("@V_DATVENC", System.Data.SqlDbType.DateTime).Value = DBNull.Value;
                            cmd.Parameters.Add("@V_TRANSACAO", System.Data.SqlDbType.VarChar, 32).Value = "";
                            // The transaction date is the coupon emission time, and the due date
                            // is NULL for every payment.
                            cmd.Parameters.Add("@V_DATATRANSACAO", System.Data.SqlDbType.DateTime).Value = cupom.DataHoraEmissao;
                            cmd.Parameters.Add("@V_TIPOPAGAMENTO", System.Data.SqlDbType.VarChar, 30).Value = i.Descricao;
                            cmd.Parameters.Add("@V_STATUSTRANSACAO", System.Data.SqlDbType.VarChar, 30).Value = "";
                            cmd.Parameters.Add("@V_PARCELAS", System.Data.SqlDbType.Int).Value = 1;
                            // ValorPago becomes the parcel value, and the payment's Descricao text
                            // is sent as its type.
                            cmd.Parameters.Add("@V_VALOR", System.Data.SqlDbType.Float).Value = i.ValorPago;
                            cmd.Parameters.Add("@V_FLAGPROCESSADO", System.Data.SqlDbType.Bit).Value = 0;
                            cmd.Parameters.Add("@V_DATPROCESSADO", System.Data.SqlDbType.DateTime).Value = DBNull.Value;
                            cmd.Parameters.Add("@V_NUMPED", System.Data.SqlDbType.Int).Value = numPed;
                            cmd.Parameters.Add("@V_SEQPED", System.Data.SqlDbType.Int).Value = seqPed;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    // Commit runs only after the header, every item and every payment have been
                    // written without an exception.
                    trans.Commit();
                }
                
            }
            catch (Exception e)
            {
                // The full exception text is logged, and then throw rethrows with the original
                // stack, so the caller still sees the failure.
                NtClass.Login.Log(e.ToString(), "KhanSQL_Exporta.VendaFinalizada");
                throw;
            }
        }

        /// <summary>
        /// Records a cancellation by resending the order header with the cancel flag set. No item
        /// or payment rows are written, and only one procedure call is made, without a transaction.
        /// </summary>
        public override void VendaCancelada(BaseOrcamento.dadosCupom cupom)
        {
            try
            {
                // This builds the same composite key as VendaFinalizada so that the cancel header
                // matches the sale. A zero id is not rejected here: id 0 with SAT_ gives key 1.
                int idNita = cupom.Id_VendaSQL;

                // 1 = SAT (Identificador '_1')
                // 2 = NFCe (Identificador '_2')
                if (cupom.IdentificacaoCupom.StartsWith("SAT_")) idNita = idNita * 10 + 1;
                else if (cupom.IdentificacaoCupom.ToUpper().StartsWith("NFCE_")) idNita = idNita * 10 + 2;
                else
                {
                    // An unrecognized identifier prefix ends the method silently, without a log
                    // entry.
                    return;
                }

                DateTime datApp = cupom.DataHoraEmissao;
                string numPedCliente = cupom.IdentificacaoCupom;
                #region Cliente
                string nomCli = "";
                int tipDoc1 = 0;
                string numDoc1 = "";
                string cepEnt = "";
                string endEnt = "";
                string numEnt = "";
                string endEntCompl = "";
                string baiEnt = "";
                string cidEnt = "";
                string estEnt = "";
                string email = "";

                // Customer fields follow the same rules as for a finished sale, so a document of
                // six characters or fewer leaves the header without customer data.
                if (!string.IsNullOrWhiteSpace(Util.ChrTran(cupom.Cliente.CpfCnpj, ",.-/\\ ", "")))
                {
                    numDoc1 = Util.ChrTran(cupom.Cliente.CpfCnpj, ",.-/\\ ", "");
                    if (numDoc1.Length <= 6)
                    {
                        numDoc1 = "";
                    }
                    else
                    {
                        nomCli = cupom.Cliente.Nome;
                        email = cupom.Cliente.Email;
                        if (numDoc1.Length > 11) tipDoc1 = 1;
                        else tipDoc1 = 2;

                        cepEnt = cupom.Cliente.CEP;
                        endEnt = cupom.Cliente.Endereco;
                        numEnt = cupom.Cliente.Numero;
                        endEntCompl = cupom.Cliente.Complemento;
                        baiEnt = cupom.Cliente.Bairro;
                        cidEnt = cupom.Cliente.Municipio;
                        estEnt = cupom.Cliente.UF;
                    }
                }
                #endregion
                #region Pagamento
                //Tipo de Pagamento:
                //1 - Dinheiro
                //2 - Cheque
                //....
                //3 - Cartão de Crédito
                //4 - Cartão de Débito

                int tipPag = 1; // (1=à vista, 2=cheque, 3=cartão de crédito, 4=cartão de débito, etc.)
                int credito = 3;
                int debito = 4;
                // Payment kind, parcel count, seller and note number are derived exactly as in
                // VendaFinalizada, so the header values match those written for the sale.
                if (cupom.ListaPagamento.Where(p => new[] { credito, debito }.Contains(p.TipoPagamento)).Count() > 0) tipPag = 35;

                int qtdPar = cupom.ListaPagamento.Count;
                #endregion
                #region Dados adicionais para gravar
                string status = "250";
                string codEmpresa = Khan.Khan_CodEmpresa.Valor;
                int codVen = cupom.ListaItens.Where(i => i.Cod_Vendedor != 0).Select(i => i.Cod_Vendedor).FirstOrDefault();
                int numPed = 0;
                int seqPed = 0;
                string numNfce = cupom.IdentificacaoCupom.Substring(cupom.IdentificacaoCupom.LastIndexOf('_') + 1);
                string xml = cupom.XmlCancelamento;
                string chaveAcesso = cupom.ChaveDeAcesso;
                #endregion
                string query = "KhanPc_vINT_Ecommerce_Pedidos";
                // This single call opens its own connection, and the using block disposes it
                // afterwards.
                using (SqlConnection cnx = GetSqlConnection())
                {
                    using (SqlCommand cmd = new SqlCommand(query, cnx))
                    {
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.Parameters.Add("@V_NUMPED_INT", System.Data.SqlDbType.Int).Value = idNita;
                        cmd.Parameters.Add("@V_SEQPED_INT", System.Data.SqlDbType.Int).Value = 0;
                        cmd.Parameters.Add("@V_DATPED", System.Data.SqlDbType.DateTime).Value = datApp;
                        cmd.Parameters.Add("@V_NUMPEDC", System.Data.SqlDbType.VarChar, 50).Value = numPedCliente;
                        cmd.Parameters.Add("@V_CODCAD", System.Data.SqlDbType.Int).Value = 0;
                        cmd.Parameters.Add("@V_NOMCAD", System.Data.SqlDbType.VarChar, 60).Value = nomCli;
                        cmd.Parameters.Add("@V_TIPOS", System.Data.SqlDbType.VarChar, 60).Value = "Cliente, Ecommerce";
                        cmd.Parameters.Add("@V_TIPODOC1", System.Data.SqlDbType.Int).Value = tipDoc1;
                        cmd.Parameters.Add("@V_NUMDOC1", System.Data.SqlDbType.VarChar, 15).Value = numDoc1;
                        cmd.Parameters.Add("@V_TIPODOC2", System.Data.SqlDbType.Int).Value = 0;
                        cmd.Parameters.Add("@V_NUMDOC2", System.Data.SqlDbType.VarChar, 15).Value = "";
                        cmd.Parameters.Add("@V_CEPFAT", System.Data.SqlDbType.VarChar, 9).Value = "";
                        cmd.Parameters.Add("@V_ENDFAT", System.Data.SqlDbType.VarChar, 60).Value = "";
                        cmd.Parameters.Add("@V_ENDFAT_NUM", System.Data.SqlDbType.VarChar, 10).Value = "";
                        cmd.Parameters.Add("@V_ENDFAT_COMPLEMENTO", System.Data.SqlDbType.VarChar, 30).Value = "";
                        cmd.Parameters.Add("@V_BAIFAT", System.Data.SqlDbType.VarChar, 30).Value = "";
                        cmd.Parameters.Add("@V_CIDFAT", System.Data.SqlDbType.VarChar, 30).Value = "";
                        cmd.Parameters.Add("@V_ESTFAT", System.Data.SqlDbType.VarChar, 2).Value = "";
                        cmd.Parameters.Add("@V_CEPENT", System.Data.SqlDbType.VarChar, 9).Value = cepEnt;
                        cmd.Parameters.Add("@V_ENDENT", System.Data.SqlDbType.VarChar, 60).Value = endEnt;
                        cmd.Parameters.Add("@V_ENDENT_NUM", System.Data.SqlDbType.VarChar, 10).Value = numEnt;
                        cmd.Parameters.Add("@V_ENDENT_COMPLEMENTO", System.Data.SqlDbType.VarChar, 30).Value = endEntCompl;
                        cmd.Parameters.Add("@V_BAIENT", System.Data.SqlDbType.VarChar, 30).Value = baiEnt;
                        cmd.Parameters.Add("@V_CIDENT", System.Data.SqlDbType.VarChar, 30).Value = cidEnt;
                        cmd.Parameters.Add("@V_ESTENT", System.Data.SqlDbType.VarChar, 2).Value = estEnt;
                        cmd.Parameters.Add("@V_TIPPAG", System.Data.SqlDbType.Int).Value = tipPag;
                        cmd.Parameters.Add("@V_TIPPAG_OBSV", System.Data.SqlDbType.VarChar, 200).Value = "";
                        cmd.Parameters.Add("@V_NUMPAR", System.Data.SqlDbType.Int).Value = qtdPar;
                        cmd.Parameters.Add("@V_OBSVINT", System.Data.SqlDbType.Text).Value = "";
                        cmd.Parameters.Add("@V_STATUSW", System.Data.SqlDbType.VarChar, 50).Value = status;
                        cmd.Parameters.Add("@V_FLAGPROCESSADO", System.Data.SqlDbType.Bit).Value = 0;
                        cmd.Parameters.Add("@V_DATPROCESSADO", System.Data.SqlDbType.DateTime).Value = DBNull.Value;
                        cmd.Parameters.Add("@V_NUMPED", System.Data.SqlDbType.Int).Value = numPed;
                        cmd.Parameters.Add("@V_SEQPED", System.Data.SqlDbType.Int).Value = seqPed;
                        cmd.Parameters.Add("@V_CODEMPRESA", System.Data.SqlDbType.VarChar, 5).Value = codEmpresa;
                        cmd.Parameters.Add("@V_EMAIL", System.Data.SqlDbType.VarChar, 50).Value = email;
                        cmd.Parameters.Add("@V_FONEDDD", System.Data.SqlDbType.VarChar, 8).Value = "";
                        cmd.Parameters.Add("@V_FONENUM", System.Data.SqlDbType.VarChar, 25).Value = "";
                        cmd.Parameters.Add("@V_CODVEN", System.Data.SqlDbType.Int).Value = codVen;
                        cmd.Parameters.Add("@V_AUTORIZ_COMERCIAL", System.Data.SqlDbType.VarChar, 30).Value = "";
                        cmd.Parameters.Add("@V_CONTRATO", System.Data.SqlDbType.VarChar, 40).Value = "";
                        cmd.Parameters.Add("@V_NUMNF", System.Data.SqlDbType.VarChar, 15).Value = numNfce;
                        cmd.Parameters.Add("@V_SERIE", System.Data.SqlDbType.VarChar, 15).Value = "";
                        // Flag 1 marks this header as cancelled.
                        cmd.Parameters.Add("@V_FLAGCAN", System.Data.SqlDbType.Bit).Value = 1;
                        cnx.Open();

                        cmd.ExecuteNonQuery();
                    }
                }

            }
            catch (Exception e)
            {
                // The exception is logged under this method's source name and then rethrown to the
                // caller.
                NtClass.Login.Log(e.ToString(), "OrcKhanSQL.VendaCancelada");
                throw;
            }
        }
    }
}
