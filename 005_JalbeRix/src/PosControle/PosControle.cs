/*
 * Takes card payments through a remote POS service and reports the outcome to the caller.
 * SmartTef_Pagamento first makes sure a bearer token is held, then posts the amount to create a
 * payment item. It then hands the status check to a wait window while the customer pays on the
 * terminal. The static token, its timestamp and the endpoint are shared by every instance.
 * TransacaoPOS holds both API responses, so its properties can give the command id, status,
 * messages and payments from whichever response has them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ntClass;
using ntClass.Forms;
using NtClass;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows.Forms;
using JalbeRix.ParametrosSQL;

namespace JalbeRix.PosControle
{
    public class PdvMobi
    {
        /// <summary>
        /// Static, so one base address is shared by every instance. The static Authentication
        /// overwrites it with the configured value, so this initial value only applies until the
        /// first login.
        /// </summary>
        private static string endpoint = "https://api.poscontrole.com.br";
        /// <summary>
        /// Bearer token returned by the auth endpoint and shared by all instances. It stays empty
        /// until a login succeeds.
        /// </summary>
        private static string _jwt { get; set; } = string.Empty;
        /// <summary>
        /// Holds the moment the current token was obtained, not an expiry. It starts one day in the
        /// past, so an empty or stale token forces a login on first use.
        /// </summary>
        private static DateTime _jwtValidade { get; set; } = DateTime.Now.AddDays(-1);
        #region auth
        /// <summary>
        /// Reuses the cached token while it is non-blank and at most 43 minutes old. For example, a
        /// token obtained 40 minutes ago is kept, but one obtained 44 minutes ago triggers a new
        /// login with the configured user name and password.
        /// </summary>
        private bool Authentication()
        {
            if (!string.IsNullOrWhiteSpace(_jwt) && (DateTime.Now - _jwtValidade).TotalMinutes <= 43)
            {
                return true;
            }
            else
                return Authentication(ParametrosSQL.PosControle.UserName.Valor, ParametrosSQL.PosControle.Password.Valor);
        }
        /// <summary>
        /// Logs in with form-encoded credentials and stores the returned "jwt" value in the shared
        /// token field. It returns true only when the status is a success, the body is non-empty
        /// and it holds a non-empty "jwt". A failed status or a missing token returns false without
        /// logging, while exceptions are logged and also give false.
        /// </summary>
        public static bool Authentication(string userName, string passWord)
        {
            // Trims any trailing slash from the configured base address so the route can be
            // appended directly. For example, a configured "host/" becomes "host", and
            // "/v2/auth/token" then gives "host/v2/auth/token".
            endpoint = ParametrosSQL.PosControle.EndPoint.Valor.Trim().TrimEnd('/');
            try
            {
                using (var client = new HttpClient())
                {
                    var values = new List<KeyValuePair<string, string>>();
                    values.Add(new KeyValuePair<string, string>("username", userName));
                    values.Add(new KeyValuePair<string, string>("password", passWord));

                    using (HttpRequestMessage request = new HttpRequestMessage())
                    {
                        var content = new FormUrlEncodedContent(values);
                        // The subscription key header goes on the content headers, so it travels
                        // with the POST body.
                        content.Headers.Add("Ocp-Apim-Subscription-Key", ParametrosSQL.PosControle.SubscriptionKey.Valor);
                        // Blocks on .Result, so the calling thread waits for the HTTP round trip.
                        using (var response = client.PostAsync(endpoint + "/v2/auth/token", content).Result)
                        {
                            if (response.IsSuccessStatusCode)
                            {
                                string str = response.Content.ReadAsStringAsync().Result;
                                if (!string.IsNullOrEmpty(str))
                                {
                                    JObject jsonRes = JObject.Parse(str);
                                    _jwt = (string)jsonRes.SelectToken("jwt");
                                    if (string.IsNullOrEmpty(_jwt)) return false;
                                    // The timestamp is recorded only after a non-empty token is
                                    // stored, and the 43-minute reuse window in the instance
                                    // overload is measured from here.
                                    _jwtValidade = DateTime.Now;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            { Login.Log(ex.ToString(), "PosControle.PdvMobi.Authentication"); }
            return false;
        }
        #endregion

        /// <summary>
        /// Holds the state of the current payment and is shared between SmartTef_Pagamento and the
        /// status check. A new one is created for each payment. The status check reads it without a
        /// null test, so it must be set before that check runs.
        /// </summary>
        public PosControleAPI_Analiser TransacaoPOS = null;

        #region smarTef

        /// <summary>
        /// Solicitar is 0 and sends no payment type. DEBITO and CREDITO are aliases with the same
        /// values as Debito and Credito, so they take the same branches in
        /// SmartTef_Pagamento_Envio.
        /// </summary>
        public enum TipoTransacao
        {
            Solicitar = 0,
            Debito = 1,
            Credito = 2,
            DEBITO = Debito,
            CREDITO = Credito
        }
        /// <summary>
        /// Runs one whole payment: login, create the item, wait for the terminal, then judge the
        /// final status. It returns false if login fails or the item could not be created.
        /// Otherwise it returns true only when the final command status starts with "2".
        /// </summary>
        public bool SmartTef_Pagamento(decimal valor, TipoTransacao tipoTransacao = TipoTransacao.Solicitar)
        {
            if (!Authentication())
                return false;

            TransacaoPOS = new PosControleAPI_Analiser();
            // A null result means the create call already showed or logged its error, so the
            // payment stops here.
            TransacaoPOS.smartTefNewItem_Retorno = _smartTef_EnviarTransacao(valor, tipoTransacao);
            if (TransacaoPOS.smartTefNewItem_Retorno == null)
                return false;

            // The wait is given a limit of 5 * 60 * 1000 = 300000 ms, which is five minutes. If
            // the wait reports false, the status check is run once more directly so that
            // TransacaoPOS holds the newest response before it is judged.
            if (!WaitWindow.WaitProcess(() => _smartTef_ConfirmarFimTransacao(), "Efetue o pagamento na maquininha do POS pelo app Comanda.MOBI...", (5 * 60) * 1000, true))
            {
                _smartTef_ConfirmarFimTransacao();
            }
            // ComandaStatus prefers the latest status-check response and falls back to the create
            // response. An empty status does not start with "2", so it counts as a failure.
            if (TransacaoPOS.ComandaStatus.StartsWith("2"))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Posts the payment request and returns the parsed response only when both the HTTP status
        /// and the body's own responseCode show success. Every failure path shows a message or
        /// logs, then returns null.
        /// </summary>
        private SmartTefNewItem_Retorno _smartTef_EnviarTransacao(decimal valor, TipoTransacao tipoPagamento = TipoTransacao.Solicitar)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    // The constructor sets the payment type and installments. Amount is the
                    // decimal formatted with two places, and any comma is turned into a dot. For
                    // example, 12.5 in a culture that uses a comma decimal gives "12,50", which
                    // becomes "12.50".
                    var modeloEnvio = new SmartTefNewItem_Envio(tipoPagamento)
                    {
                        NumSerialPOS = ParametrosSQL.PosControle.NumSerialPOS.Valor,
                        Amount = valor.ToString("0.00").Replace(",", ".")
                    };
                    var json = JsonConvert.SerializeObject(modeloEnvio);


                    // Only on a machine with this name, the outgoing JSON is written to a
                    // timestamped file so requests can be inspected. The status check does the
                    // same with the p3 and p4 files.
                    if (Environment.MachineName.ToUpper() == "DEV1")
                    {
                        if (!System.IO.Directory.Exists(@"C:\ntdir\PosControleLog\"))
                            System.IO.Directory.CreateDirectory(@"C:\ntdir\PosControleLog\");

                        System.IO.File.WriteAllText(@"C:\ntdir\PosControleLog\" + DateTime.Now.ToString("yyyyMMddHHmmss") +
                                                    "p1_envio.json", json);
                    }

                    var content = new StringContent(json);
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    content.Headers.Add("Ocp-Apim-Subscription-Key", ParametrosSQL.PosControle.SubscriptionKey.Valor);
                    // Uses the shared token obtained by Authentication, which the caller checks
                    // first.
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _jwt);
                    using (HttpRequestMessage request = new HttpRequestMessage())
                    {
                        using (var response = client.PostAsync(endpoint + "/v3/smart-tef/newItem", content).Result)
                        {
                            if (response.IsSuccessStatusCode)
                            {
                                // Any success code other than 200, such as 201 or 204, is treated
                                // as an error, and the request description is shown.
                                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                                {
                                    Message_Box.Error(response.RequestMessage.ToString(), "Erro", false);
                                    return null;
                                }
                                string str = response.Content.ReadAsStringAsync().Result;
                                if (!string.IsNullOrEmpty(str))
                                {
                                    if (Environment.MachineName.ToUpper() == "DEV1")
                                    {
                                        if (!System.IO.Directory.Exists(@"C:\ntdir\PosControleLog\"))
                                            System.IO.Directory.CreateDirectory(@"C:\ntdir\PosControleLog\");

                                        System.IO.File.WriteAllText(@"C:\ntdir\PosControleLog\" +
                                                                    DateTime.Now.ToString("yyyyMMddHHmmss") +
                                                                    "p2_retorno.json", str);
                                    }

                                    // Newtonsoft maps the JSON fields onto the nested classes
                                    // below by property name. A body of "null" deserializes to
                                    // null, which the next check handles.
                                    SmartTefNewItem_Retorno retorno =
                                        JsonConvert.DeserializeObject<SmartTefNewItem_Retorno>(str);
                                    if (retorno == null)
                                    {
                                        Message_Box.Error("Falha ao recuperar as informações", "Erro", true);
                                        Login.Log("Envio:\n" + json + "\n\nResposta:\n" + str,
                                            "PosControle.PdvMobi._smartTef_EnviarTransacao");
                                        return null;
                                    }

                                    // The body carries its own responseCode as a string. Anything
                                    // other than "200" shows the code and message, and logs both
                                    // the request and the response.
                                    if (retorno.responseCode != "200")
                                    {
                                        Message_Box.Error("Erro código: " + retorno.responseCode + "\n" + retorno.msg, "Erro", true);
                                        Login.Log("Envio:\n" + json + "\n\nResposta:\n" + str,
                                            "PosControle.PdvMobi._smartTef_EnviarTransacao");
                                        return null;
                                    }

                                    return retorno;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            { Login.Log(ex.ToString(), "PosControle.PdvMobi._smartTef_EnviarTransacao"); }

            return null;
        }
        /// <summary>
        /// Used as the wait condition. It returns true when waiting should stop, because the
        /// payment reached a status starting with "2" or because of any error. It returns false
        /// while the payment is still pending, or when the HTTP status was not a success, or when
        /// the body was empty, so the caller keeps waiting in those cases.
        /// </summary>
        private bool _smartTef_ConfirmarFimTransacao()
        {
            if (!Authentication())
            {
                // Errors are stored on TransacaoPOS.Msg, not shown in a dialog, so the caller can
                // report them after the wait ends.
                TransacaoPOS.Msg = "Falha na Autenticação";
                return true;
            }

            // The command id comes from the create response, or from an earlier status response.
            // Without it there is nothing to query.
            if (string.IsNullOrWhiteSpace(TransacaoPOS.ComandaHDID))
            {
                TransacaoPOS.Msg = "ComandaHDID não informada";
                return true;
            }

            try
            {
                // Serializes an anonymous object, so the body is a single "chaveTransacao" field
                // holding the command id.
                string jsonPergunta = JsonConvert.SerializeObject(new { chaveTransacao = TransacaoPOS.ComandaHDID });

                using (var client = new HttpClient())
                {
                    var content = new StringContent(jsonPergunta);
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    content.Headers.Add("Ocp-Apim-Subscription-Key", ParametrosSQL.PosControle.SubscriptionKey.Valor);

                    if (Environment.MachineName.ToUpper() == "DEV1")
                    {
                        if (!System.IO.Directory.Exists(@"C:\ntdir\PosControleLog\"))
                            System.IO.Directory.CreateDirectory(@"C:\ntdir\PosControleLog\");

                        System.IO.File.WriteAllText(@"C:\ntdir\PosControleLog\" + DateTime.Now.ToString("yyyyMMddHHmmss") +
                                                    "p3_pergunta.json", jsonPergunta);
                    }

                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _jwt);
                    using (HttpRequestMessage request = new HttpRequestMessage())
                    {
                        using (var response = client.PostAsync(endpoint + "/v3/pedidos/lstitem", content).Result)
                        {
                            if (response.IsSuccessStatusCode)
                            {
                                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                                {
                                    TransacaoPOS.Msg = response.RequestMessage.ToString();
                                    return true;
                                }
                                string str = response.Content.ReadAsStringAsync().Result;
                                if (!string.IsNullOrEmpty(str))
                                {
                                    if (Environment.MachineName.ToUpper() == "DEV1")
                                    {
                                        if (!System.IO.Directory.Exists(@"C:\ntdir\PosControleLog\"))
                                            System.IO.Directory.CreateDirectory(@"C:\ntdir\PosControleLog\");

                                        System.IO.File.WriteAllText(@"C:\ntdir\PosControleLog\" + DateTime.Now.ToString("yyyyMMddHHmmss") +
                                                                    "p4_resposta.json", str);
                                    }

                                    LstItem_Retorno retorno = JsonConvert.DeserializeObject<LstItem_Retorno>(str);
                                    if (retorno == null)
                                    {
                                        TransacaoPOS.Msg = "Falha ao recuperar as informações da API";
                                        Login.Log("Falha ao recuperar as informações\nEnvio:\n" + jsonPergunta + "\n\nResposta:\n" + str,
                                            "PosControle.PdvMobi._smartTef_ConfirmarFimTransacao");
                                        return true;
                                    }
                                    if (retorno.responseCode != "200")
                                    {
                                        // A response with a non-200 code is still stored, so its
                                        // msg shows up through TransacaoPOS.Msg.
                                        TransacaoPOS.lstItem_Retorno = retorno;
                                        Login.Log("Envio:\n" + jsonPergunta + "\n\nResposta:\n" + str,
                                            "PosControle.PdvMobi._smartTef_ConfirmarFimTransacao");
                                        return true;
                                    }
                                    // The status is taken from the first order in the response.
                                    // Only a status starting with "2" stores the response and ends
                                    // the wait; any other status keeps polling without storing it.
                                    if (retorno.BuscaComandaStatus().StartsWith("2"))
                                    {
                                        TransacaoPOS.lstItem_Retorno = retorno;
                                        return true;
                                    }
                                    else
                                        return false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text becomes the message and the wait is ended.
                TransacaoPOS.Msg = ex.ToString();
                Login.Log(ex.ToString(), "PosControle.PdvMobi._smartTef_ConfirmarFimTransacao");
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Combines the create response and the latest status response so callers can read one view
        /// of the transaction.
        /// </summary>
        public class PosControleAPI_Analiser
        {
            /// <summary>
            /// Prefers the id from the create response, meaning the first item of its first order.
            /// It falls back to the first order of the status response when that is blank.
            /// </summary>
            public string ComandaHDID
            {
                get
                {
                    string tmp = string.Empty;
                    if (smartTefNewItem_Retorno != null)
                        tmp = smartTefNewItem_Retorno.BuscaComandaHDID();
                    if (string.IsNullOrWhiteSpace(tmp) && lstItem_Retorno != null)
                        tmp = lstItem_Retorno.BuscaComandaHDID();
                    return tmp;
                }
            }
            /// <summary>
            /// Uses the reverse order to ComandaHDID. The status response is checked first because
            /// it is the newer one, and the create response is used only when that status is blank.
            /// </summary>
            public string ComandaStatus
            {
                get
                {
                    string tmp = string.Empty;
                    if (lstItem_Retorno != null)
                        tmp = lstItem_Retorno.BuscaComandaStatus();
                    if (string.IsNullOrWhiteSpace(tmp) && smartTefNewItem_Retorno != null)
                        tmp = smartTefNewItem_Retorno.BuscaComandaStatus();
                    return tmp;
                }
            }
            internal SmartTefNewItem_Retorno smartTefNewItem_Retorno = null;
            internal LstItem_Retorno lstItem_Retorno = null;
            private string msg = string.Empty;
            /// <summary>
            /// Joins the locally set message with one API message. The status response's msg is
            /// used first and the create response's msg only if that is skipped. A message equal to
            /// "OK" in any letter case is left out. For example, a local "Falha" plus a status msg
            /// "Negado" gives "Falha\nNegado\n".
            /// </summary>
            public string Msg
            {
                get
                {
                    string tmp = string.Empty;
                    if (!string.IsNullOrWhiteSpace(msg))
                        tmp += msg + "\n";

                    if (lstItem_Retorno != null && !string.IsNullOrWhiteSpace(lstItem_Retorno.msg) && lstItem_Retorno.msg.ToUpper() != "OK")
                        tmp += lstItem_Retorno.msg + "\n";
                    else if (smartTefNewItem_Retorno != null && !string.IsNullOrWhiteSpace(smartTefNewItem_Retorno.msg) && smartTefNewItem_Retorno.msg.ToUpper() != "OK")
                        tmp += smartTefNewItem_Retorno.msg;

                    return tmp;
                }
                set => msg = value;
            }
            /// <summary>
            /// Flattens the payments of every order in the status response into one new list. It
            /// returns an empty list when there is no status response or no orders.
            /// </summary>
            public List<PosPagamento> Pagamentos()
            {
                List<PosPagamento> listPagamentos = new List<PosPagamento>();
                if (lstItem_Retorno != null && lstItem_Retorno.data != null && lstItem_Retorno.data.Pedido != null
                    && lstItem_Retorno.data.Pedido.Count != 0)
                {
                    foreach (LstItem_Retorno.LstItemData.LstItemPedido pedido in lstItem_Retorno.data.Pedido)
                    {
                        if (pedido.Pagamentos != null && pedido.Pagamentos.Count != 0)
                        {
                            listPagamentos.AddRange(pedido.Pagamentos);
                        }
                    }
                }
                return listPagamentos;
            }

        }

        /// <summary>
        /// Request body for the payment create call. The property names here become the JSON field
        /// names.
        /// </summary>
        internal class SmartTefNewItem_Envio
        {
            public string NumSerialPOS { get; set; } = string.Empty;
            public string IDCobranca { get; set; } = string.Empty;
            public string IDPagamento { get; set; } = string.Empty;
            public string QTParcelas { get; set; } = string.Empty;
            public Extra Extras { get; set; } = new Extra();
            public string Amount { get; set; } = string.Empty;

            /// <summary>
            /// Debito sends payment id "1", and Credito sends "2" with one installment. Solicitar
            /// leaves both empty, so the request does not fix the payment type.
            /// </summary>
            public SmartTefNewItem_Envio(TipoTransacao tipoPagamento)
            {
                if (tipoPagamento == TipoTransacao.Debito)
                {
                    IDPagamento = "1";
                }
                else if (tipoPagamento == TipoTransacao.Credito)
                {
                    IDPagamento = "2";
                    if (string.IsNullOrEmpty(QTParcelas))
                        QTParcelas = "1";
                }
            }

            internal class Extra
            {
                public string CPF { get; set; } = string.Empty;
                public string Nome { get; set; } = string.Empty;
            }
        }

        /// <summary>
        /// Response of the create call. The two lookup methods read only the first item of the
        /// first order, and they return an empty string when any level is null or empty.
        /// </summary>
        internal class SmartTefNewItem_Retorno
        {
            public string BuscaComandaHDID()
            {
                if (data == null || data.Pedidos == null || data.Pedidos.Count == 0)
                    return string.Empty;
                else if (data.Pedidos[0].Itens == null || data.Pedidos[0].Itens.Count == 0)
                    return string.Empty;
                else
                    return data.Pedidos[0].Itens[0].comandaHDID;
            }
            public string BuscaComandaStatus()
            {
                if (data == null || data.Pedidos == null || data.Pedidos.Count == 0)
                    return string.Empty;
                else if (data.Pedidos[0].Itens == null || data.Pedidos[0].Itens.Count == 0)
                    return string.Empty;
                else
                    return data.Pedidos[0].Itens[0].comandaStatus;
            }


            /// <summary>
            /// Compared as a string against "200" by the create call.
            /// </summary>
            public string responseCode { get; set; } = string.Empty;
            public SmartTefData data { get; set; } = new SmartTefData();
            public string msg { get; set; } = string.Empty;

            public class SmartTefData
            {
                public List<SmartTefPedidos> Pedidos { get; set; } = new List<SmartTefPedidos>();
                public class SmartTefPedidos
                {
                    public List<SmartTefItem> Itens { get; set; } = new List<SmartTefItem>();
                    public class SmartTefItem
                    {
                        public string comandaOPERSEQ { get; set; } = string.Empty;
                        public string comandaHDID { get; set; } = string.Empty;
                        public string comandaStatus { get; set; } = string.Empty;
                        public string comandaNumber { get; set; } = string.Empty;
                        public string ProductID { get; set; } = string.Empty;
                        public string ProductName { get; set; } = string.Empty;
                        public string Quantity { get; set; } = string.Empty;
                        public string Discount { get; set; } = string.Empty;
                        public string PriceAmount { get; set; } = string.Empty;
                        public string movStatus { get; set; } = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Response of the status query. Here the command id and status sit on each order, not on
        /// the items, so the lookups read the first order.
        /// </summary>
        internal class LstItem_Retorno
        {
            public string BuscaComandaHDID()
            {
                if (data == null || data.Pedido == null || data.Pedido.Count == 0)
                    return string.Empty;
                else
                    return data.Pedido[0].comandaHDID;
            }
            public string BuscaComandaStatus()
            {
                if (data == null || data.Pedido == null || data.Pedido.Count == 0)
                    return string.Empty;
                else
                    return data.Pedido[0].comandaStatus;
            }

            public string responseCode { get; set; } = string.Empty;
            public LstItemData data { get; set; } = new LstItemData();
            public string msg { get; set; } = string.Empty;

            public class LstItemData
            {
                public List<LstItemPedido> Pedido { get; set; } = new List<LstItemPedido>();
                public class LstItemPedido
                {
                    public string comandaHDID { get; set; } = string.Empty;
                    public string comandaStatus { get; set; } = string.Empty;

                    public List<LstItemItem> Itens { get; set; } = new List<LstItemItem>();
                    public class LstItemItem
                    {
                        public string ProductName { get; set; } = string.Empty;
                        public decimal Quantity { get; set; } = 0;
                        public decimal Discount { get; set; } = 0;
                        public decimal PriceAmount { get; set; } = 0;
                    }

                    /// <summary>
                    /// Payments are read through PosControleAPI_Analiser.Pagamentos, which merges
                    /// them across all orders.
                    /// </summary>
                    public List<PosPagamento> Pagamentos { get; set; } = new List<PosPagamento>();
                }
            }
        }


        /// <summary>
        /// A single payment as returned by the status query. It is public so callers can read what
        /// Pagamentos returns.
        /// </summary>
        public class PosPagamento
        {
            public string NameBase { get; set; } = string.Empty;
            public string Name { get; set; } = string.Empty;
            public decimal PaidAmount { get; set; } = decimal.Zero;
            public string TEFType { get; set; } = string.Empty;
            public string TEFRede { get; set; } = string.Empty;
            public string TEFCartao { get; set; } = string.Empty;
            public string TEFRedeStr { get; set; } = string.Empty;
            public string TEFCartaoStr { get; set; } = string.Empty;
            public string TEFParcelas { get; set; } = string.Empty;
            public string TEFDataHora { get; set; } = string.Empty;
            public string TEFAutorizacao { get; set; } = string.Empty;
            public string TEFNSUSitef { get; set; } = string.Empty;
            public string TEFNSUHost { get; set; } = string.Empty;
        }
    }
}
