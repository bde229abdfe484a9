/*
 * Pulls delivery orders from the AnotaAI HTTP API into the quote list inherited from BaseOrcamento
 * and, after a successful sale, posts a status change back for each order the sale contained.
 * CarregarListaOrcamentos fetches the list of order ids and passes each one not yet loaded to
 * CarregarOrcamentoPorID, which builds a quote from the order's customer, items, delivery fee,
 * discounts and payments. CarregarOrcamento finds a quote by its short code, reloads the list when
 * the code is missing, and refetches entries older than two minutes. Every item and payment gets
 * an "<AnotaAI:code>" marker in Obs, and VendaFinalizada reads these markers from the receipt to
 * find the orders to close. All requests block on .Result and send the configured token in the
 * Authorization header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;
using JalbeRix.DAL;
using NtClass;
using NtClass.Code;
using static JalbeRix.Orcamento.BaseOrcamento;

namespace JalbeRix.Orcamento
{
    public class AnotaAi_API : BaseOrcamento
    {
        /// <summary>
        /// Read once when the instance is constructed; every request URL appends a path to this
        /// value.
        /// </summary>
        internal string urlBase = ParametrosSQL.AnotaAI.UrlBase.Valor;

        public override ParametrosSQL.Orcamento.TipoOrcamento TipoOrcamento { get; set; } = ParametrosSQL.Orcamento.TipoOrcamento.AnotaAI;

        #region ApiEntidade
        /// <summary>
        /// Quote that keeps the API's long order id next to Codigo, which holds the short
        /// reference, plus the time of the last fetch used by the two-minute refresh in
        /// CarregarOrcamento.
        /// </summary>
        public class orcamento_AnotaAI : orcamento
        {
            public string AnotaAI_id { get; set; }
            public DateTime? UltimaConsultaAPI { get; set; }

            public orcamento_AnotaAI(ParametrosSQL.Orcamento.TipoOrcamento tipo_Orcamento) : base(tipo_Orcamento)
            {
            }
        }
        #endregion

        /// <summary>
        /// Adds only orders whose ids are not already loaded; quotes already in the list are
        /// refreshed by CarregarOrcamento, not here.
        /// </summary>
        public override void CarregarListaOrcamentos()
        {
            // Reloaded on every list load because CarregarOrcamentoPorID maps payments against
            // this list; until this runs the list is empty and no payments are added.
            formasPagamento = daoFormasPgto.BuscaFormaPagamento();

            string url = urlBase + "/ping/list";
            // Builds the optional query string: with both flags set,
            // "&inProduction=true&inFinished=true" becomes "?inProduction=true&inFinished=true";
            // with neither set, the URL has no query.
            string listParams = "";
            if (ParametrosSQL.AnotaAI.ListarProducao.Valor)
                listParams += "&inProduction=true";
            if (ParametrosSQL.AnotaAI.ListarProntos.Valor)
                listParams += "&inFinished=true";
            if (listParams.StartsWith("&"))
                listParams = "?" + listParams.Substring(1);
            url += listParams;


            HttpClient client = new HttpClient();

            client.DefaultRequestHeaders.Add("Authorization", ParametrosSQL.AnotaAI.Token.Valor);

            ListOrdersJson lJson;
            try
            {
                // A non-success status returns without logging, so the list simply stays as it
                // was.
                var response = client.GetAsync(url).Result;
                if (!response.IsSuccessStatusCode)
                    return;

                lJson = JsonConvert.DeserializeObject<ListOrdersJson>(response.Content.ReadAsStringAsync().Result);
            }
            catch (Exception ex)
            {
                Login.Log(ex.ToString(), "AnotaAi_API.CarregarListaOrcamentos.PingList");
                return;
            }

            // Every quote of type AnotaAI is cast to orcamento_AnotaAI, so quotes of that type
            // must have been created as this subclass.
            List<orcamento_AnotaAI> lista = ListaOrcamentos.Where(a => a.tipoOrcamento == JalbeRix.ParametrosSQL.Orcamento.TipoOrcamento.AnotaAI).Select(a => (orcamento_AnotaAI)a).ToList();
            foreach (var pedido in lJson.info.docs)
            {
                if (string.IsNullOrWhiteSpace(pedido._id))
                    continue;
                // Ids are compared case-insensitively here, so an already loaded order is never
                // fetched again by this loop.
                if (lista.Where(p => p.AnotaAI_id.ToUpper() == pedido._id.ToUpper()).Any())
                    continue;

                CarregarOrcamentoPorID(pedido._id);
            }
        }
        /// <summary>
        /// Returns false when the HTTP status fails, the body does not deserialize, or an exception
        /// is thrown; returns true once the quote is rebuilt and in the list.
        /// </summary>
        bool CarregarOrcamentoPorID(string id)
        {
            string url = urlBase + "/ping/get/";
            url += id;


            HttpClient client = new HttpClient();

            client.DefaultRequestHeaders.Add("Authorization", ParametrosSQL.AnotaAI.Token.Valor);

            OrderJson order;
            try
            {
                var response = client.GetAsync(url).Result;
                if (!response.IsSuccessStatusCode)
                {
                    return false;
                }

                string jsonOrder = response.Content.ReadAsStringAsync().Result;
                order = JsonConvert.DeserializeObject<OrderJson>(jsonOrder);
                if (order == null)
                {
                    Login.Log("Não deserializou o Json:\n"+jsonOrder, "AnotaAi_API.CarregarOrcamentoPorID");
                    return false;
                }

            }
            catch (Exception ex)
            {
                Login.Log(ex.ToString(), "AnotaAi_API.CarregarOrcamentoPorID.PingGet");
                return false;
            }

            List<orcamento_AnotaAI> lista = ListaOrcamentos.Where(a => a.tipoOrcamento == JalbeRix.ParametrosSQL.Orcamento.TipoOrcamento.AnotaAI).Select(a => (orcamento_AnotaAI)a).ToList();
            // Here the stored id must match exactly, unlike the case-insensitive check in
            // CarregarListaOrcamentos.
            orcamento_AnotaAI o = lista.Where(p => p.AnotaAI_id == id).FirstOrDefault();
            if (o == null)
            {
                o = new orcamento_AnotaAI(ParametrosSQL.Orcamento.TipoOrcamento.AnotaAI);
            }
            else
            {
                // Reusing and clearing the existing instance keeps the same object in the list and
                // in OrcamentoAtivo, while preventing items and payments from being added twice on
                // a refetch.
                o.Clear();
            }

            o.AnotaAI_id = order.info.id;
            // The short reference becomes Codigo, which CarregarOrcamento searches by and which is
            // written into every "<AnotaAI:...>" marker below.
            o.Codigo = order.info.shortReference.ToString();
            o.DataHora = order.info.createdAt.ToLocalTime();
            o.Cliente.Nome = order.info.customer.name;
            o.Cliente.Telefone = order.info.customer.phone;
            if (!string.IsNullOrWhiteSpace(order.info.customer.taxPayerIdentificationNumber))
                o.Cliente.CpfCnpj = order.info.customer.taxPayerIdentificationNumber;
            else
            {
                // When the order has no tax id, the first local customer found by phone with a
                // non-blank CPF/CNPJ supplies it; with no match the field is left unset.
                daoClientes.pocoClienteComplemento cC = daoClientes.BuscarPorTelefone(o.Cliente.Telefone).Where(pc => !string.IsNullOrWhiteSpace(pc.cliente.Cpf_Cnpj)).FirstOrDefault();
                if (cC != null)
                    o.Cliente.CpfCnpj = cC.cliente.Cpf_Cnpj;
            }

            // Address fields are written only when the order carries a delivery address.
            if (order.info.deliveryAddress != null)
            {
                o.Cliente.CEP = order.info.deliveryAddress.postalCode;
                o.Cliente.UF = order.info.deliveryAddress.state;
                o.Cliente.Municipio = order.info.deliveryAddress.city;
                o.Cliente.Bairro = order.info.deliveryAddress.neighborhood;
                o.Cliente.Endereco = order.info.deliveryAddress.streetName;
                o.Cliente.Numero = order.info.deliveryAddress.streetNumber;
                o.Cliente.Complemento = order.info.deliveryAddress.complement;
            }

            // The seller is the employee whose name equals the order's sales channel, ignoring
            // case; with no match, items and the fee line get no Cod_Vendedor.
            Funcionario vendedor = funcionarios.Where(f => f.Nome_Funcionario.ToUpper() == order.info.salesChannel.ToUpper()).FirstOrDefault();

            foreach (var item in order.info.items)
            {
                // Each subitem becomes its own line right after its parent, with its own quantity
                // and price; the parent's observation is appended after the marker already in Obs.
                var itemOrcamento = AddItemOrcamento(o, item, vendedor);
                if (!string.IsNullOrWhiteSpace(item.observation))
                    itemOrcamento.Obs += item.observation;
                foreach (var subitem in item.subitems)
                {
                    AddItemOrcamento(o, subitem, vendedor);
                }
            }


            // A non-zero delivery fee becomes an extra line of quantity 1; when a fee product code
            // is configured and found, its barcode and description replace the default text.
            if (order.info.deliveryFee != 0)//taxa de entrega
            {
                itensOrc itemTaxaEntrega = new itensOrc();
                itemTaxaEntrega.Descricao = "Taxa de Entrega";
                itemTaxaEntrega.Qtd = 1;
                itemTaxaEntrega.ValorUnitario = order.info.deliveryFee;
                itemTaxaEntrega.Obs = "<AnotaAI:" + o.Codigo + ">";
                if (vendedor != null)
                    itemTaxaEntrega.Cod_Vendedor = vendedor.Id_Funcionario;
                if(!string.IsNullOrWhiteSpace(ParametrosSQL.Orcamento.CodTaxaEntrega.Valor))
                {
                    M_Item mItem = daoMercadorias.BuscaCodigoSQL(ParametrosSQL.Orcamento.CodTaxaEntrega.Valor, false);
                    if(mItem != null)
                    {
                        itemTaxaEntrega.CodBar = mItem.codbar;
                        itemTaxaEntrega.Descricao = mItem.Mercadoria.descricao;
                    }
                }
                o.ListaItens.Add(itemTaxaEntrega);
            }

            // Recalcular runs once before the discounts are applied; for discounts of 5 and 3
            // tagged A and B, Desconto rises by 8 and Obs gains "Descontos:A;B;" and a line break.
            if (order.info.discounts.Count > 0)
            {
                o.Recalcular();
                o.Obs += "Descontos:";
                foreach (var desconto in order.info.discounts)
                {
                    o.Desconto += desconto.amount;
                    o.Obs += desconto.tag + ";";
                }
                o.Obs += Environment.NewLine;
            }

            foreach (var pag in order.info.payments)
            {
                // Maps each payment code to a numeric payment-form type; a code not listed adds no
                // payment and no card brand note.
                int tipoPagamento = 0;
                if (pag.code == "money")
                    tipoPagamento = 1;
                else if (pag.code == "card")
                    tipoPagamento = 3;
                else if (pag.code == "pix")
                    tipoPagamento = 17;
                else if (pag.code == "debit")
                    tipoPagamento = 4;
                else if (pag.code == "online")
                    tipoPagamento = 18;
                else
                    continue;

                if (!string.IsNullOrWhiteSpace(pag.cardSelected))
                {
                    o.Obs += "Bandeira:" + pag.cardSelected + "; ";
                }

                // Takes the first configured payment form of that type; if none is configured,
                // that payment is dropped.
                FormasPgto forma = formasPagamento.Where(p => p.TipoFormaPagamento == tipoPagamento).FirstOrDefault();
                if (forma == null)
                    continue;

                var itemPag = new pagOrc();
                itemPag.CodigoInterno = forma.CodForma;
                itemPag.Descricao = forma.DescForma;
                // When change is requested the amount tendered is recorded: value 42 with
                // changeFor 50 gives ValorPago 50.
                if (pag.changeFor != null && pag.changeFor > 0)
                    itemPag.ValorPago = pag.changeFor.Value;
                else
                    itemPag.ValorPago = pag.value;
                itemPag.Obs = "<AnotaAI:" + o.Codigo + ">";
                o.ListaPagamento.Add(itemPag);
            }

            // Timestamp checked by CarregarOrcamento to decide whether the quote is older than two
            // minutes.
            o.UltimaConsultaAPI = DateTime.Now;

            // A reused instance is already in the list, so only a new quote is added.
            if (!listaOrcamentos.Contains(o))
                listaOrcamentos.Add(o);

            return true;
        }
        /// <summary>
        /// Builds one quote line from an item or subitem; the API's externalId is used as the
        /// barcode only when it is not blank. The line is added to the quote and also returned so
        /// the caller can extend its Obs.
        /// </summary>
        itensOrc AddItemOrcamento(orcamento_AnotaAI orc, OrderJson.Info.Produto item, Funcionario func)
        {
            itensOrc itemOrc = new itensOrc();
            if (!string.IsNullOrWhiteSpace(item.externalId))
                itemOrc.CodBar = item.externalId;
            itemOrc.Descricao = item.name;
            itemOrc.Qtd = item.quantity;
            itemOrc.ValorUnitario = item.price;
            itemOrc.Obs = "<AnotaAI:" + orc.Codigo + ">";
            if (func != null)
                itemOrc.Cod_Vendedor = func.Id_Funcionario;
            orc.ListaItens.Add(itemOrc);
            return itemOrc;
        }

        /// <summary>
        /// Sets OrcamentoAtivo to the quote with this short code, or to null, and returns whether
        /// one was found.
        /// </summary>
        public override bool CarregarOrcamento(string Codigo)
        {
            var orc = (orcamento_AnotaAI)listaOrcamentos.Where(o => o.tipoOrcamento == JalbeRix.ParametrosSQL.Orcamento.TipoOrcamento.AnotaAI && o.Codigo.ToUpper() == Codigo.ToUpper()).FirstOrDefault();

            // A code not in the list triggers a full list load, which adds only new orders,
            // followed by a second search.
            if (orc == null)//buscar online se não estiver carregado
            {
                CarregarListaOrcamentos();
                orc = (orcamento_AnotaAI)listaOrcamentos.Where(o => o.tipoOrcamento == JalbeRix.ParametrosSQL.Orcamento.TipoOrcamento.AnotaAI && o.Codigo.ToUpper() == Codigo.ToUpper()).FirstOrDefault();
            }

            if (orc == null)
                return false;

            // A quote never fetched or fetched more than two minutes ago is refetched: one fetched
            // at 10:00 is refreshed when loaded at 10:03; if the refetch fails, the quote is
            // removed from the list and the call returns false.
            if (!orc.UltimaConsultaAPI.HasValue || ((DateTime.Now - orc.UltimaConsultaAPI).Value.TotalMinutes > 2))
            {
                if (!CarregarOrcamentoPorID(orc.AnotaAI_id))
                {
                    listaOrcamentos.Remove(orc);
                    orc = null;
                }
            }
            OrcamentoAtivo = orc;

            return orc != null;
        }

        /// <summary>
        /// After a successful sale, collects each distinct order reference found in the receipt
        /// items' markers and asks the API to change those orders' status.
        /// </summary>
        public override void VendaFinalizada(bool sucesso, dadosCupom cupom)
        {
            if (!sucesso)
                return;

            // A value of 0 turns status updates off; 2 calls the finalize endpoint and any other
            // value calls ready.
            if (ParametrosSQL.AnotaAI.MudarStatusPara.Valor == 0)
                return;

            List<string> listaReferencias = new List<string>();
            // Only receipt items carrying the marker are considered, and duplicate references are
            // skipped so each order is posted once.
            var itensC = cupom.ListaItens.Where(i => i.Obs.Contains("<AnotaAI:")).ToList();
            foreach (var itemCupom in itensC)
            {
                var carregarOrc = Util.StrExtract(itemCupom.Obs, "<AnotaAI:", ">", 1, false, false);
                if (string.IsNullOrWhiteSpace(carregarOrc))
                    continue;
                if (listaReferencias.Contains(carregarOrc))
                    continue;

                listaReferencias.Add(carregarOrc);
            }

            // Each call goes through CarregarOrcamento and overwrites OrcamentoAtivo, which is
            // cleared after the loop.
            foreach (string shortRef in listaReferencias)
                FinalizarPedido_AnotaAI(shortRef);

            OrcamentoAtivo = null;
        }
        /// <summary>
        /// Loads the quote, which may refetch it, then posts an empty JSON body to the status
        /// endpoint using the long API id. On success the quote leaves the list; on failure it
        /// stays and only exceptions are logged.
        /// </summary>
        void FinalizarPedido_AnotaAI(string shortReference)
        {
            if (!CarregarOrcamento(shortReference))
                return;

            string url = urlBase + "/order/";
            if (ParametrosSQL.AnotaAI.MudarStatusPara.Valor == 2)
                url += "finalize/";
            else
                url += "ready/";

            orcamento_AnotaAI o = (orcamento_AnotaAI)OrcamentoAtivo;
            url += o.AnotaAI_id;

            HttpClient client = new HttpClient();

            StringContent q = new StringContent("");
            q.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            client.DefaultRequestHeaders.Add("Authorization", ParametrosSQL.AnotaAI.Token.Valor);
            try
            {
                var response = client.PostAsync(url, q).Result;
                if (response.IsSuccessStatusCode)
                {
                    if (ListaOrcamentos.Contains(OrcamentoAtivo))
                    {
                        ListaOrcamentos.Remove(OrcamentoAtivo);
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                Login.Log(ex.ToString(), "AnotaAi_API.FinalizarPedido_AnotaAI");
            }
        }

        /// <summary>
        /// Loads all orders, then drops the AnotaAI quotes whose creation date differs from the
        /// requested day; because they leave the list, the next list load fetches them again.
        /// </summary>
        public override void CarregarListaOrcamentos(DateTime dataOrcamento)
        {
            CarregarListaOrcamentos();
            var list = listaOrcamentos.Where(o => o.tipoOrcamento == JalbeRix.ParametrosSQL.Orcamento.TipoOrcamento.AnotaAI && o.DataHora.Date != dataOrcamento.Date).ToList();
            foreach (var o in list)
            {
                listaOrcamentos.Remove(o);
            }
        }

        /// <summary>
        /// Cancelling a sale sends nothing to the API and leaves the list unchanged.
        /// </summary>
        public override void VendaCancelada(dadosCupom cupom)
        {
            
        }

        /// <summary>
        /// Always reports success and keeps no lock, so the same order can be opened more than
        /// once.
        /// </summary>
        public override bool BloquearOrcamento(orcamento orcamento, bool force)
        {
            return true;
        }

        /// <summary>
        /// Always succeeds, matching BloquearOrcamento, which keeps no lock.
        /// </summary>
        public override bool DesbloquearOrcamento(orcamento orcamento)
        {
            return true;
        }

        /// <summary>
        /// Filled by CarregarListaOrcamentos; consulted by CarregarOrcamentoPorID for payment
        /// mapping.
        /// </summary>
        List<FormasPgto> formasPagamento = new List<FormasPgto>();

        /// <summary>
        /// Loaded once at construction, so employees added later are not matched to sales channels
        /// until a new instance is created.
        /// </summary>
        List<Funcionario> funcionarios = daoRetaguarda.Funcionarios.BuscaPorNome("");

        #region Classes

        /// <summary>
        /// Response shape of the order list endpoint; of its fields, only docs and each doc's _id
        /// are read.
        /// </summary>
        internal class ListOrdersJson
        {
            public bool success { get; set; }
            public Info info { get; set; }

            internal class Info
            {
                public List<Docs> docs { get; set; }
                public int count { get; set; }
                public int limit { get; set; }
                public int currentpage { get; set; }
            }
            internal class Docs
            {
                public string _id { get; set; }
                public int check { get; set; }
                public string salesChannel { get; set; }
            }
        }
        /// <summary>
        /// Response shape of the single-order endpoint; CarregarOrcamentoPorID maps its info into
        /// the quote.
        /// </summary>
        internal class OrderJson
        {
            public bool success { get; set; }
            public Info info { get; set; }

            internal class Info
            {
                public int menu_version { get; set; }
                public string id { get; set; }
                public int check { get; set; }
                /// <summary>
                /// Integer short code converted to the string Codigo used for lookups and markers.
                /// </summary>
                public int shortReference { get; set; }
                public DateTime createdAt { get; set; }
                public string type { get; set; }
                public DateTime time_max { get; set; }
                public List<Payments> payments { get; set; }
                public Customer customer { get; set; }
                public List<Item> items { get; set; }
                public decimal total { get; set; }
                public decimal deliveryFee { get; set; }
                public Pdv pdv { get; set; }
                public string salesChannel { get; set; }
                public DeliveryAddress deliveryAddress { get; set; }
                public List<Discounts> discounts { get; set; }

                internal class Payments
                {
                    public string name { get; set; }
                    public string code { get; set; }
                    public decimal value { get; set; }
                    public string cardSelected { get; set; }
                    public string externalId { get; set; }
                    /// <summary>
                    /// Nullable amount tendered for change; only a positive value replaces the
                    /// payment value.
                    /// </summary>
                    public decimal? changeFor { get; set; }
                    public bool prepaid { get; set; }
                }

                internal class Customer
                {
                    public string id { get; set; }
                    public string name { get; set; }
                    public string phone { get; set; }
                    public string taxPayerIdentificationNumber { get; set; }
                }

                /// <summary>
                /// Shared base of Item and Subitems, so AddItemOrcamento accepts both.
                /// </summary>
                internal class Produto
                {
                    public int id { get; set; }
                    public string name { get; set; }
                    public decimal quantity { get; set; }
                    public string externalId { get; set; }
                    public decimal price { get; set; }
                    public decimal total { get; set; }

                }

                internal class Item : Produto
                {
                    public string observation { get; set; }
                    public List<Subitems> subitems { get; set; }

                    internal class Subitems : Produto
                    {
                        public string externalCode { get; set; }
                        public int id_parent { get; set; }
                    }
                }

                internal class Pdv
                {
                    public bool status { get; set; }
                }

                internal class DeliveryAddress
                {
                    public string formattedAddress { get; set; }
                    public string country { get; set; }
                    public string state { get; set; }
                    public string city { get; set; }
                    public Coordinates coordinates { get; set; }
                    public string neighborhood { get; set; }
                    public string streetName { get; set; }
                    public string streetNumber { get; set; }
                    public string postalCode { get; set; }
                    public string reference { get; set; }
                    public string complement { get; set; }

                    /// <summary>
                    /// Nullable latitude and longitude; these are not copied into the customer's
                    /// address.
                    /// </summary>
                    internal class Coordinates
                    {
                        public decimal? latitude { get; set; }
                        public decimal? longitude { get; set; }
                    }
                }

                internal class Discounts
                {
                    public decimal amount { get; set; }
                    public string tag { get; set; }

                }
            }
        }

        #endregion
    }
}
