/*
 * Holds the helper types nested in the sale object, which cover loading a payment method, showing
 * tax data, capturing the buyer at checkout, expanding exchanged combo items, checking the
 * operator's shift, and building the receipt's promotional text. DadosCliente links its Codigo,
 * CpfCnpj and OCliente setters so that setting one clears the record and reloads the rest from the
 * client lookups. ItemTroca loads products through an Entities context and splits combos into
 * their component items, keeping the combo total. Login wraps NtClass.Login and keeps a static
 * shift window, set by the Turno setter and checked by VerificarLogin. MensagemPromocional reads
 * the owning boVenda's client, items, IdVenda and budget, plus Login.Operador, and fills
 * placeholders in the stored templates.
 */
using JalbeRix;
using JalbeRix.DAL;
using NtClass;
using NtClass.Code;
using ntClass;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Util = NtClass.Code.Util;
using Orcamento = JalbeRix.Orcamento;

namespace JetLojaVenda.Class
{
    public partial class boVenda : INotifyPropertyChanged
    {
        #region classes
        public partial class ItemPagamento
        {
            /// <summary>
            /// Copies a payment method's settings into this payment item and always returns true;
            /// nullable and integer flags are turned into plain values so later code never sees
            /// null here.
            /// </summary>
            public bool CarregarItemPagamento(JalbeRix.FormasPgto pgtoSelecionado)
            {
                CodigoMeioPagamento = pgtoSelecionado.CodForma;
                NomeMeioPagamento = pgtoSelecionado.DescForma;
                CadastrarCheque = pgtoSelecionado.CadastrarCheque;
                // The comparison with the nullable 1 makes null and any other value false.
                ConsultarCheque = pgtoSelecionado.ConsultarCheque == (int?)1;
                ContraVale = pgtoSelecionado.ContraVale;
                Divida = pgtoSelecionado.divida;
                Tef = pgtoSelecionado.tef != 0;
                Troca = pgtoSelecionado.troca;
                TipoPagamento = (daoFormasPgto.TipoFormaPagamento)pgtoSelecionado.TipoFormaPagamento;
                // A missing CDC administrator code is stored as 0 rather than left empty.
                CodAdmCDC = !pgtoSelecionado.CodAdmCDC.HasValue ? 0 : pgtoSelecionado.CodAdmCDC.Value;
                // The card brand is reset to empty on every load, so a brand from an earlier
                // method never carries over.
                BandeiraCartao = "";
                InstituicaoPgCnpj = pgtoSelecionado.InstituicaoPgCnpj ?? "";
                InstituicaoPgUf = pgtoSelecionado.InstituicaoPgUf ?? "";
                return true;
            }
        }
        /// <summary>
        /// Plain tax record of origin, CST and rate, with a short text form for display.
        /// </summary>
        public class Imposto
        {
            public int Origem = 0;
            public string CST = "";
            public decimal Aliquota = 0m;
            public override string ToString()
            {
                // The rate is printed only when it is non-zero, e.g. CST "00" with rate 18 gives
                // "CST 00 18.00 %", while CST "40" with rate 0 gives "CST 40 ".
                return "CST " + CST + " " + (Aliquota !=decimal.Zero? Aliquota.ToString("0.00") + " %" : "" );
            }
        }
        /// <summary>
        /// PIS/COFINS data for one sale item; it keeps a reference to the item, so BaseCalculo is
        /// worked out again from the item's current subtotal and ICMS rate on each read.
        /// </summary>
        public class ImpostoPisCofins
        {
            private boVenda.ItemVenda _item;
            public string CST = "";
            public decimal Aliquota = 0m;
            public ImpostoPisCofins(boVenda.ItemVenda item)
            {
                this._item = item;
            }
            public decimal BaseCalculo
            {
                get
                {
                    // CST "99" with a zero rate has no base at all.
                    if (this.CST == "99" && this.Aliquota == decimal.Zero)
                        return decimal.Zero;
                    decimal num = this._item.subTotal;
                    // When the issuer parameter says so, the ICMS share is taken out of the base,
                    // e.g. subtotal 100.00 with ICMS 18% gives 100.00 - 18.00 = 82.00.
                    if (JalbeRix.ParametrosSQL.Emitente.ExcluirIcmsBasePisCofins.Valor)
                    {
                        decimal num2 = this._item.subTotal * (this._item.ICMS.Aliquota / 100m);
                        // The ICMS share is subtracted only if a positive base would remain,
                        // otherwise the full subtotal is kept.
                        if (num - num2 > decimal.Zero)
                            num -= num2;
                    }
                    return num;
                }
            }
        }
        /// <summary>
        /// Buyer identity for the current sale, set by client code, by CPF/CNPJ or directly as a
        /// Cliente record; each path clears the other fields first and then fills them from the
        /// record that was found.
        /// </summary>
        public class DadosCliente
        {
            private string codigo;
            private string nome = "";
            private string cpfCnpj = "";
            private JalbeRix.Cliente oCliente;
            public string Tipo;
            private string endereco;
            public string email;

            public string Codigo
            {
                get
                {
                    return this.codigo;
                }
                set
                {
                    // Setting the same code again does nothing, which avoids a repeat lookup.
                    if (!(this.codigo != value))
                        return;
                    // Clear runs before the lookup, so Tipo is empty; if the lookup returns null,
                    // the OCliente setter clears again and Codigo ends up "", and if a client is
                    // found, the code is rewritten in padded form.
                    this.Clear();
                    this.codigo = value;
                    this.OCliente = daoClientes.BuscaPorCodigo(this.codigo, "Informando Cliente na venda");
                }
            }

            public string Nome
            {
                get
                {
                    if (nome == null)
                        return "";
                    else if (nome.Length > 60) return this.nome.Substring(0, 60);
                    else return this.nome;
                }
                set
                {
                    this.nome = value;
                }
            }

            public string CpfCnpj
            {
                get
                {
                    if (string.IsNullOrWhiteSpace(this.cpfCnpj))
                        return "";
                    else if (this.Tipo == "pf")
                        return Convert.ToUInt64(this.cpfCnpj).ToString("000\\.000\\.000\\-00");
                    else
                    {
                        // Any Tipo other than "pf", including "pj", uses the ToMasked mask.
                        return ntClass.Extensions.StringExtensions.ToMasked(this.cpfCnpj, ">AA,AAA,AAA/AAAA-00");
                    }
                }
                set
                {
                    // Null and whitespace are turned into "" so that clearing compares equal to an
                    // already empty value.
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        value = "";
                    }
                    if (this.cpfCnpj == value)
                        return;
                    // Clear sets Tipo to "", and the CNPJ check below relies on that.
                    this.Clear();
                    string s = Util.ChrTran(value, "/\\.,- ", "");
                    if (s.Length > 0)
                    {
                        // After ChrTran, 1 to 7 characters are treated as an internal client code;
                        // anything longer is checked as a document.
                        if (s.Length <= 7)
                        {
                            this.Codigo = s;
                        }
                        else
                        {
                            // Up to 11 characters that form a valid CPF once zero-padded to 11 are
                            // treated as a person; otherwise Tipo stays "" and the CNPJ check
                            // runs.
                            if (s.Length <= 11 && Validacao.IsCpf(s.PadLeft(11, '0')))
                            {
                                this.Tipo = "pf";
                            }
                            // CNPJ is tried with zero-padding to 14, so a string of 11 or fewer
                            // characters that fails the CPF check can still pass as a CNPJ.
                            if (this.Tipo == "")
                                if (Validacao.IsCnpj(s.PadLeft(14, '0')))
                                {
                                    this.Tipo = "pj";
                                }
                                else
                                {
                                    // An invalid document leaves the record cleared, with Tipo "",
                                    // and only shows a message; it does not throw.
                                    this.cpfCnpj = "";
                                    MessageBox.Show("CPF / CNPJ inválido");
                                    return;
                                }
                            // Tipo is set before this assignment, so when no client is found the
                            // OCliente setter keeps the typed document rather than clearing;
                            // cpfCnpj is then written last, so it holds s even when a client
                            // record was loaded.
                            this.OCliente = daoClientes.BuscaPorCpfCnpj(s, "Informando cliente na venda").FirstOrDefault();
                            this.cpfCnpj = s;
                        }
                    }
                }
            }

            public JalbeRix.Cliente OCliente
            {
                get
                {
                    return this.oCliente;
                }
                set
                {
                    this.oCliente = value;
                    // Only a record with a non-zero Id counts as a real client; null or Id 0 goes
                    // to the else branch.
                    if (this.oCliente != null && this.oCliente.Id_Cliente != 0)
                    {
                        // The code is shown as six digits, e.g. Id 123 becomes "000123".
                        this.codigo = this.oCliente.Id_Cliente.ToString().PadLeft(6, '0');
                        this.Nome = this.oCliente.Nome_Razao ?? "";
                        this.cpfCnpj = this.oCliente.Cpf_Cnpj ?? "";
                        string s = Util.ChrTran(cpfCnpj, "/\\.,- ", "");
                        // Tipo comes from the length of the document after ChrTran: empty gives
                        // "", up to 11 characters gives "pf", longer gives "pj".
                        if (s.Length == 0) this.Tipo = "";
                        else if (s.Length <= 11) this.Tipo = "pf";
                        else this.Tipo = "pj";
                        // The address is built as street, number and complement; if nothing but
                        // spaces, commas, dashes and dots remains after ChrTran, it is cleared.
                        this.Endereco = (this.oCliente.Endereco ?? "").Trim() + ", " + this.oCliente.Num_Endereco + " - " + (this.oCliente.Comp_Endereco ?? "").Trim();
                        if (string.IsNullOrWhiteSpace(Util.ChrTran(this.Endereco, " ,-.", "")))
                            this.Endereco = "";
                        this.email = this.oCliente.Email ?? "";
                    }
                    else if (string.IsNullOrWhiteSpace(this.Tipo))
                        this.Clear();
                }
            }

            public string Endereco
            {
                get
                {
                    // An address made only of spaces, dashes and commas reads as ""; longer ones
                    // are cut to 40 characters.
                    if (string.IsNullOrWhiteSpace(endereco) || string.IsNullOrWhiteSpace(this.endereco.Trim(' ', '-', ',')))
                        return "";
                    else if (endereco.Length > 40) return endereco.Substring(0, 40);
                    else return this.endereco;
                }
                set
                {
                    this.endereco = value;
                }
            }

            /// <summary>
            /// Starts with every field set to empty strings and no client.
            /// </summary>
            public DadosCliente()
            {
                this.Clear();
            }

            /// <summary>
            /// Resets every field; Nome and Endereco go through their setters, the others are
            /// written to the fields directly, so nothing triggers a lookup.
            /// </summary>
            public void Clear()
            {
                codigo = "";
                Nome = "";
                cpfCnpj = "";
                oCliente = null;
                Tipo = "";
                Endereco = "";
                email = "";
            }

            /// <summary>
            /// The copy takes Nome and Endereco through their getters, so the clone holds the 60-
            /// and 40-character truncated forms.
            /// </summary>
            public boVenda.DadosCliente CloneMe()
            {
                return new boVenda.DadosCliente()
                {
                    codigo = this.codigo,
                    Nome = this.Nome,
                    cpfCnpj = this.cpfCnpj,
                    oCliente = this.oCliente,
                    Tipo = this.Tipo,
                    Endereco = this.Endereco,
                    email = this.email
                };
            }

            public override string ToString()
            {
                string s = "";
                // Partly hides the formatted document and adds the name, e.g. a CPF shown as
                // "123.456.789-01" becomes "123.***.***-01  " followed by the name.
                if (this.CpfCnpj.Length != 0)
                {
                    if (this.Tipo == "pj")
                    {
                        // For "pj", the leading 2 characters and the 7 characters from index 11 of
                        // the masked CNPJ text are kept.
                        s = this.CpfCnpj.Substring(0, 2) + ".***.***/" + this.CpfCnpj.Substring(11, 7) + "  ";
                    }
                    else
                    {
                        if (this.Tipo == "pf")
                        {
                            s = this.CpfCnpj.Substring(0, 3) + ".***.***-" + this.CpfCnpj.Substring(12, 2) + "  ";
                        }
                        else
                        {
                            // A document whose Tipo is neither "pj" nor "pf" is shown as "???".
                            s = "???";
                        }
                    }
                }
                if (!string.IsNullOrEmpty(Nome))
                {
                    s = s + Nome;
                }
                return s;
            }
        }
        /// <summary>
        /// One product being returned in an exchange: it is found by barcode, quantity and price
        /// are rounded to the product's own decimal places, and SubTotal is derived from them.
        /// </summary>
        public class ItemTroca
        {
            public JalbeRix.M_Item ItemCadastro;
            public int decimalQtd = 3;
            public int decimalPreco = 2;
            private string codbar;
            private string descricao;
            private decimal qtd = 0m;
            private decimal valorUnitario = 0m;
            private decimal subTotal = 0m;
            private int cod_Vendedor = 0;

            public string Codbar
            {
                get
                {
                    return this.codbar;
                }
                set
                {
                    // Setting the barcode runs a full lookup without a description, so an unknown
                    // code shows an error and clears the item instead of registering a product.
                    this.BuscaCodigoSQL(value, null, 0m);
                }
            }

            public string Descricao
            {
                get
                {
                    return this.descricao;
                }
            }

            public decimal Qtd
            {
                get
                {
                    // Both getters round to the product's decimals, and Recalcular uses these
                    // rounded values, not the raw fields.
                    return decimal.Round(this.qtd, this.decimalQtd);
                }
                set
                {
                    this.qtd = value;
                    this.Recalcular();
                }
            }

            public decimal ValorUnitario
            {
                get
                {
                    return decimal.Round(this.valorUnitario, this.decimalPreco);
                }
                set
                {
                    this.valorUnitario = value;
                    this.Recalcular();
                }
            }

            public decimal SubTotal
            {
                get
                {
                    return this.subTotal;
                }
            }

            public int Cod_Vendedor
            {
                get
                {
                    return this.cod_Vendedor;
                }
                set
                {
                    this.cod_Vendedor = value;
                }
            }

            /// <summary>
            /// Finds the item by exact barcode, loading its Mercadoria, unit and rate; when a
            /// description is given and the code is unknown, a new product is registered and the
            /// lookup is run again.
            /// </summary>
            public bool BuscaCodigoSQL(string codBar, string descricaoMercadoria = null, decimal precoUnitario = 0m)
            {
                JalbeRix.M_Item m_Item;
                using (JalbeRix.Entities Entities = new JalbeRix.Entities(JetLojaSQL.StringConnection()))
                {
                    m_Item = null;
                    // The loop repeats the query only after CadastrarNovaMercadoria reports
                    // success; it stops as soon as an item is found or registration is not
                    // possible.
                    while (true)
                    {
                        m_Item = Entities.M_Item.Include("Mercadoria").Include("Mercadoria.Unidade").Include("Mercadoria.Aliquota").Where(i => i.codbar.Equals(codBar)).FirstOrDefault();
                        if (m_Item == null && descricaoMercadoria != null && daoMercadorias.CadastrarNovaMercadoria(codBar, descricaoMercadoria, precoUnitario, "M", "UN", null, "", ""))
                            continue;
                        else
                            break;
                    }
                    // A failed lookup shows an error, resets every field and returns false.
                    if (m_Item == null)
                    {
                        MessageBox.Show("Mercadoria não cadastrada", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        this.Clear();
                    }
                    else
                    {
                        this.ItemCadastro = m_Item;
                        // Price decimals are never below 2, while quantity decimals follow the
                        // unit, e.g. 0 for pieces.
                        this.decimalPreco = Math.Max(this.ItemCadastro.Mercadoria.p_decimal, 2);
                        this.decimalQtd = this.ItemCadastro.Mercadoria.Unidade.q_decimal;
                        this.codbar = this.ItemCadastro.codbar;
                        this.descricao = this.ItemCadastro.Mercadoria.descricao;
                        this.valorUnitario = this.ItemCadastro.Mercadoria.venda;
                        // Each successful lookup sets quantity to 1 and the unit price to the sale
                        // price, so callers have to set Qtd again afterwards.
                        this.qtd = 1m;
                        this.Recalcular();
                        return true;
                    }
                }
                return false;
            }

            public void Recalcular()
            {
                // E.g. a quantity of 1.2345 with 3 decimals rounds to 1.234 and a price of 9.99
                // stays 9.99, so the subtotal is 12.32766, rounded to 12.33.
                this.subTotal = decimal.Round(this.Qtd * this.ValorUnitario, 2);
            }

            public void Clear()
            {
                this.ItemCadastro = null;
                this.decimalQtd = 3;
                this.decimalPreco = 2;
                this.codbar = "";
                this.descricao = "";
                this.qtd = 0m;
                this.valorUnitario = 0m;
                this.subTotal = 0m;
            }

            /// <summary>
            /// Expande itens combos em itens simples para troca, com preco decomposto e proporcional ao total combo
            /// </summary>
            /// <param name="itemTroca"></param>
            /// <returns></returns>
            public static List<boVenda.ItemTroca> ListaTroca(boVenda.ItemTroca itemTroca)
            {
                List<boVenda.ItemTroca> lista = new List<boVenda.ItemTroca>();
                boVenda.ItemTroca.ListaTroca(itemTroca, lista, 1);
                //ajustar caso subtotal da lista tenha alguma diferença
                decimal subtotalLista = lista.Sum(t => t.SubTotal);
                // If the parts do not add up to the combo total, unit prices are scaled by the
                // ratio, e.g. combo 10.00 with parts adding to 12.00 gives a factor of 0.8333; an
                // empty list, which is what a failed expansion leaves, skips this step.
                if (subtotalLista != itemTroca.SubTotal && subtotalLista != decimal.Zero)
                {
                    //rateio no valor unitario
                    decimal fator = itemTroca.SubTotal / subtotalLista;
                    foreach (boVenda.ItemTroca item in lista)
                        item.ValorUnitario = (decimal.Round(item.ValorUnitario * fator, item.ItemCadastro.Mercadoria.p_decimal));
                    subtotalLista = lista.Sum(t => t.SubTotal);
                    // If rounding still leaves a gap, it is added to the unit price of the
                    // quantity-1 part with the largest subtotal, so that part's subtotal changes
                    // by exactly the gap; if no part has quantity 1, the gap stays.
                    if (subtotalLista != itemTroca.SubTotal)
                    {
                        //ajuste de diferenca no único campo editavel da lista

                        boVenda.ItemTroca itemTrocaCorrecao = lista.Where(v => v.Qtd == 1).OrderByDescending(o => o.SubTotal).FirstOrDefault();
                        if (itemTrocaCorrecao != null)
                            itemTrocaCorrecao.ValorUnitario += (itemTroca.SubTotal - subtotalLista);//inserir diferença no unico campo auditavel para troca
                    }
                }
                return lista;
            }

            //ListaTroca para recursividade
            private static bool ListaTroca(boVenda.ItemTroca itemTroca, List<boVenda.ItemTroca> lista, int iteração)
            {
                // The top call uses level 1, so combos can nest four levels deep; reaching level 5
                // empties the list and fails the whole expansion.
                if (iteração >= 5)
                {
                    lista.Clear();
                    return false;
                }
                // A non-zero sub_item marks a combo, whose parts are read by product id and
                // expanded one by one.
                if (itemTroca.ItemCadastro.sub_item != 0)
                {
                    List<M_SubItem> listaSub = daoMercadorias.BuscaSubItens(itemTroca.ItemCadastro.id_merc);
                    foreach (M_SubItem sub in listaSub)
                    {
                        boVenda.ItemTroca novoItemTroca = new boVenda.ItemTroca();
                        novoItemTroca.Codbar = sub.codbarsub;
                        // A part whose barcode is unknown empties the list; the error message has
                        // already been shown by the barcode setter.
                        if (novoItemTroca.ItemCadastro == null)
                        {
                            lista.Clear();
                            return false;
                        }
                        // Part quantity is multiplied by the parent's, e.g. 2 per combo times 3
                        // combos gives 6; the part keeps its own sale price until ListaTroca
                        // scales it.
                        novoItemTroca.Qtd = sub.quant * itemTroca.Qtd;
                        if (!boVenda.ItemTroca.ListaTroca(novoItemTroca, lista, iteração + 1))
                            return false;
                    }
                    return true;
                }
                else
                {
                    // A plain item is added as the same instance, so an item that is not a combo
                    // comes back as itself.
                    lista.Add(itemTroca);
                    return true;
                }
            }
        }
        /// <summary>
        /// Static front for the shared NtClass login, plus the shift window that decides whether
        /// the operator may sell now.
        /// </summary>
        public static class Login
        {
            public static string Operador
            {
                get
                {
                    return NtClass.Login.Operador;
                }
            }

            public static int Poder
            {
                get
                {
                    return NtClass.Login.Poder;
                }
            }

            public static void Log(string mensagem, string origem = "") => NtClass.Login.Log(mensagem, origem);

            public static bool Permitir(string chavePermissao) => NtClass.Login.Permitir(chavePermissao);

            private static DateTime DataTurnoFinal { get; set; }

            /// <summary>
            /// Until a shift is set, the start is the moment this type was first used, so
            /// DtRef_Movimento falls back to that day.
            /// </summary>
            private static DateTime DataTurnoInicio { get; set; } = DateTime.Now;

            /// <summary>
            /// The movement date is the shift's start date, so a night shift started yesterday
            /// keeps booking to yesterday.
            /// </summary>
            public static DateTime DtRef_Movimento()
            {
                return boVenda.Login.DataTurnoInicio.Date;
            }

            /// <summary>
            /// -1 means no valid shift has been set.
            /// </summary>
            private static int turno = -1;
            public static int Turno
            {
                get
                {
                    return boVenda.Login.turno;
                }
                set
                {
                    // The description is cleared first, and an unknown shift code throws with
                    // turno at -1.
                    JalbeRix.Turno oTurno = daoRetaguarda.Turnos.BuscaPorCodigo(value);
                    boVenda.Login.DescricaoTurno = "";
                    if (oTurno == null)
                    {
                        boVenda.Login.turno = -1;
                        throw new Exception("Código do turno não encontrado");
                    }
                    try
                    {
                        // The hours are compared as text; when start comes before end, both ends
                        // fall on today, e.g. 08:00–17:59 gives today 08:00:00 to today 17:59:59.
                        if (oTurno.HoraInicio.CompareTo(oTurno.HoraFim) < 0)
                        {
                            boVenda.Login.DataTurnoInicio = DateTime.ParseExact(DateTime.Now.ToString("yyyyMMdd") + oTurno.HoraInicio.Replace(":", "") + "00", "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                            boVenda.Login.DataTurnoFinal = DateTime.ParseExact(DateTime.Now.ToString("yyyyMMdd") + oTurno.HoraFim.Replace(":", "") + "59", "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            // A shift that crosses midnight, e.g. 22:00–06:00: at 03:00 it runs
                            // from yesterday 22:00:00 to today 06:00:59, and at 23:00 from today
                            // 22:00:00 to tomorrow 06:00:59; equal start and end also take this
                            // path.
                            if (DateTime.Now.ToString("HH:mm").CompareTo(oTurno.HoraFim) < 0)
                            {
                                boVenda.Login.DataTurnoInicio = DateTime.ParseExact(DateTime.Now.AddDays(-1).ToString("yyyyMMdd") + oTurno.HoraInicio.Replace(":", "") + "00", "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                                boVenda.Login.DataTurnoFinal = DateTime.ParseExact(DateTime.Now.ToString("yyyyMMdd") + oTurno.HoraFim.Replace(":", "") + "59", "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                boVenda.Login.DataTurnoInicio = DateTime.ParseExact(DateTime.Now.ToString("yyyyMMdd") + oTurno.HoraInicio.Replace(":", "") + "00", "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                                boVenda.Login.DataTurnoFinal = DateTime.ParseExact(DateTime.Now.AddDays(1).ToString("yyyyMMdd") + oTurno.HoraFim.Replace(":", "") + "59", "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Hours that fail to parse reset the shift and throw.
                        boVenda.Login.turno = -1;
                        throw new Exception("Horário do turno cadastrado incorretamente");
                    }
                    // The window is stored even when the check fails; in that case the shift is
                    // unset, and the check itself shows a message.
                    if (!boVenda.Login.VerificarTurno())
                    {
                        boVenda.Login.turno = -1;
                        boVenda.Login.DescricaoTurno = "";
                    }
                    else
                    {
                        boVenda.Login.turno = value;
                        boVenda.Login.DescricaoTurno = oTurno.DescTurno;
                    }
                }
            }

            private static string descricaoTurno;
            public static string DescricaoTurno
            {
                get { return descricaoTurno; }
                set { descricaoTurno = value; }
            }

            /// <summary>
            /// Both ends of the window count as inside; outside it a message is shown and the
            /// result is false.
            /// </summary>
            private static bool VerificarTurno()
            {
                if (DateTime.Now.Ticks < boVenda.Login.DataTurnoInicio.Ticks || DateTime.Now.Ticks > boVenda.Login.DataTurnoFinal.Ticks)
                {
                    MessageBox.Show("Fora do período do turno. Faça o login novamente", "Turno inválido", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
                else
                    return true;
            }

            /// <summary>
            /// Requires a logged-in operator and a current time inside the shift window, showing a
            /// message for whichever check fails first.
            /// </summary>
            public static bool VerificarLogin()
            {
                if (boVenda.Login.Operador == "")
                {
                    MessageBox.Show("Efetuar Login", "Login", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
                else if (!boVenda.Login.VerificarTurno())
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Builds the free-text block printed on the receipt from a promotional template or a
        /// client template, filling placeholders from the owning sale; reprint text, OBS text and
        /// Senha are cleared each time ToString(vendaDONI) runs.
        /// </summary>
        public class MensagemPromocional
        {
            private boVenda oVenda;
            private bool simplesNacional = false;
            private string mensagemPromocional = "";
            private string mensagemCliente = "";
            private string mensagemReimpressao = string.Empty;
            public string CampoOBS = "";
            public string Senha = "";
            public bool SimplesNacional
            {
                get
                {
                    return this.simplesNacional;
                }
                set
                {
                    simplesNacional = value;
                }
            }

            public MensagemPromocional(boVenda venda)
            {
                oVenda = venda;
            }

            /// <summary>
            /// Only ".T." in any letter case turns the flag on; any other text turns it off.
            /// </summary>
            public void SetSimplesNacional(string sn)
            {
                if (sn.ToUpper() == ".T.")
                    this.simplesNacional = true;
                else
                    this.simplesNacional = false;
            }

            public void SetMensagemPromocional(string mp)
            {
                this.mensagemPromocional = mp;
            }

            public void SetMensagemCliente(string mc)
            {
                this.mensagemCliente = mc;
            }

            public void SetMensagemReimpressao(string mri)
            {
                this.mensagemReimpressao = mri;
            }

            public bool temOBS()
            {
                string messageMessageText;
                // The client template is chosen when there is a code or a loaded client, or when a
                // CPF/CNPJ was typed; otherwise the promotional one is used.
                if (this.oVenda.oDadosCliente != null && (!(string.IsNullOrWhiteSpace(this.oVenda.oDadosCliente.Codigo) && this.oVenda.oDadosCliente.OCliente == null) || !string.IsNullOrWhiteSpace(this.oVenda.oDadosCliente.CpfCnpj)))
                    messageMessageText = this.mensagemCliente;
                else
                    messageMessageText = this.mensagemPromocional;
                return messageMessageText.Contains("<<OBS>>");
            }

            public string ToString(DeOlhoNoImposto vendaDONI)
            {
                StringBuilder MessageMessageText = new StringBuilder();
                // A reprint message replaces everything else and is used only once, because it is
                // cleared before returning.
                if (!string.IsNullOrWhiteSpace(this.mensagemReimpressao))
                {
                    MessageMessageText.Append(this.mensagemReimpressao);
                    this.mensagemReimpressao = string.Empty;
                    return MessageMessageText.ToString().Trim(' ', ';');
                }
                else
                {
                    // Parts are added in this order: the Simples Nacional line, the DONI text,
                    // then the client or promotional template, each separated with "; ".
                    if (this.simplesNacional)
                    {
                        MessageMessageText.Append("ICMS A SER RECOLHIDO CONFORME LC123/2006-SIMPLES NACIONAL; ");
                    }
                    if (vendaDONI != null)
                        MessageMessageText.Append(vendaDONI.MensagemDONI() + "; ");
                    // Same client test as temOBS, so the template that temOBS checked is the one
                    // used here.
                    if (this.oVenda.oDadosCliente != null && (!(string.IsNullOrWhiteSpace(this.oVenda.oDadosCliente.Codigo) && this.oVenda.oDadosCliente.OCliente == null) || !string.IsNullOrWhiteSpace(this.oVenda.oDadosCliente.CpfCnpj)))
                    {
                        MessageMessageText.Append(" ; " + this.mensagemCliente);
                        MessageMessageText.Replace("<<NOMEDOCLIENTE>>", this.oVenda.oDadosCliente.Nome.Trim());
                        MessageMessageText.Replace("<<ENDERECO>>", this.oVenda.oDadosCliente.Endereco.Trim());
                        MessageMessageText.Replace("<<CPF/CNPJ>>", this.oVenda.oDadosCliente.CpfCnpj.Trim());
                        // A document typed without a client record has no address details, so
                        // those placeholders are emptied.
                        if (this.oVenda.oDadosCliente.OCliente == null)
                        {
                            MessageMessageText.Replace("<<BAIRRO>>", "");
                            MessageMessageText.Replace("<<CIDADE>>", "");
                            MessageMessageText.Replace("<<ESTADO>>", "");
                            MessageMessageText.Replace("<<CEP>>", "");
                            MessageMessageText.Replace("<<RG/IE>>", "");
                        }
                        else
                        {
                            MessageMessageText.Replace("<<BAIRRO>>", (this.oVenda.oDadosCliente.OCliente.Bairro ?? "").Trim());
                            MessageMessageText.Replace("<<CIDADE>>", (this.oVenda.oDadosCliente.OCliente.Cidade ?? "").Trim());
                            MessageMessageText.Replace("<<ESTADO>>", (this.oVenda.oDadosCliente.OCliente.Estado ?? "").Trim());
                            MessageMessageText.Replace("<<CEP>>", (this.oVenda.oDadosCliente.OCliente.Cep ?? "").Trim());
                            MessageMessageText.Replace("<<RG/IE>>", (this.oVenda.oDadosCliente.OCliente.Rg_Inscricao ?? "").Trim());
                        }
                    }
                    else
                    {
                        MessageMessageText.Append(this.mensagemPromocional);
                    }
                    // Both $CHR markers become "; ", so the template text stays on one line.
                    MessageMessageText.Replace("$CHR(13)$CHR(10)", "; ");
                    MessageMessageText.Replace("$CHR(13)", "; ");
                    MessageMessageText.Replace("<<CAIXA>>", boVenda.Login.Operador.Trim());
                    string codigoVendedor = "";
                    // The seller is taken from the first item whose vendor has a positive Id; with
                    // none, the placeholder is emptied.
                    boVenda.ItemVenda oItemVendedor = this.oVenda.ListaItens.Where(i => i.Vendedor != null && i.Vendedor.Id_Funcionario > 0).FirstOrDefault();
                    if (oItemVendedor != null)
                    {
                        codigoVendedor = oItemVendedor.Vendedor.Nome_Funcionario.Trim();
                    }
                    MessageMessageText.Replace("<<VENDEDOR>>", codigoVendedor);
                    MessageMessageText.Replace("<<CONTA>>", "");
                    MessageMessageText.Replace("<<OBS>>", this.CampoOBS.Trim());
                    // The observation text is used once and then cleared for the next sale.
                    this.CampoOBS = "";
                    MessageMessageText.Replace("<<COO>>", this.oVenda.IdVenda);
                    // Only the first <<VFP= ... /VFP>> block is removed; a missing or earlier end
                    // marker gives a size below 12, the length of an empty block, so nothing is
                    // removed.
                    int pos = MessageMessageText.ToString().IndexOf("<<VFP=");
                    if (pos != -1)
                    {
                        int size = MessageMessageText.ToString().IndexOf("/VFP>>") - pos + 6;
                        if (size >= 12) MessageMessageText.Remove(pos, size);
                    }
                    this.Senha = "";
                    // A <<SENHA>> placeholder draws the next number from a counter file shared in
                    // the data folder.
                    if (MessageMessageText.ToString().Contains("<<SENHA>>"))
                    {
                        string sequenciaPath = Program.diretorioDats + @"\senha_producao.seq";
                        int seq;
                        // A missing counter file is created holding "0".
                        if (!File.Exists(sequenciaPath))
                        {
                            using (FileStream file = File.Create(sequenciaPath))
                            {
                                byte[] text = new UTF8Encoding(true).GetBytes("0");
                                file.Write(text, 0, text.Length);
                            }
                        }
                        seq = 0;
                        int tentativas = 0;
                        while (tentativas < 5)
                        {
                            try
                            {
                                // The file is opened with no sharing, so a second writer gets an
                                // IOException and tries again.
                                using (FileStream file = File.Open(sequenciaPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                                {
                                    byte[] buffer = new byte[1024];
                                    UTF8Encoding utf = new UTF8Encoding(true);
                                    string textSeq = "0";
                                    while (file.Read(buffer, 0, buffer.Length) > 0) textSeq += utf.GetString(buffer);
                                    // The text read is put after a leading "0" before parsing,
                                    // e.g. "041" becomes "0041", which parses to 41, and the next
                                    // number is 42.
                                    int.TryParse(textSeq, out seq);
                                    seq++;
                                    // The counter wraps from 999 to 1 and is written back as three
                                    // digits at the start of the file.
                                    if (seq > 999) seq = 1;
                                    byte[] info = new UTF8Encoding().GetBytes(seq.ToString("000"));
                                    file.Position = 0;
                                    file.Write(info, 0, info.Length);
                                }
                                break;
                            }
                            catch (IOException)
                            {
                            }
                            catch (Exception)
                            {
                                // Any error other than IOException drops the placeholder and stops
                                // retrying.
                                MessageMessageText.Replace("<<SENHA>>", "");
                                break;
                            }
                            // Only IOException reaches this point, so there are at most five
                            // tries.
                            tentativas++;
                        }
                        // The number ends up in both the text and Senha, e.g. "042".
                        MessageMessageText.Replace("<<SENHA>>", seq.ToString("000"));
                        this.Senha = seq.ToString("000");
                    }
                    // Notes from every sold budget are added at the end with no separator.
                    if (this.oVenda.oOrcamento != null)
                    {
                        foreach (Orcamento.BaseOrcamento.orcamento orca in this.oVenda.oOrcamento.ListarOrcamentosVendidos())
                        {
                            if (!string.IsNullOrEmpty(orca.Obs)) MessageMessageText.Append(orca.Obs);
                        }
                    }
                }
                // Whitespace is trimmed at the end, then spaces and semicolons at both ends, which
                // removes leftover "; " separators.
                return MessageMessageText.ToString().TrimEnd(new char[0]).Trim(' ', ';');
            }
        }
        #endregion
    }
}
