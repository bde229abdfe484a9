/*
 * Reads SAT order records with their related items, payments and customer rows, and builds a
 * per-day closing summary for the SAT issuer. Each public method opens its own context, queries
 * the orders, then fills the navigation properties with separate queries per order before the
 * context is disposed. The related data loaded differs by method: the single-day search loads only
 * the customer, and the summary loads items and payments but no customer.
 */
using JalbeRix.ClassesAuxiliares;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalbeRix.DAL {
    public class daoSAT_Pedido {

        /// <summary>
        /// Busca registro por identificação. Ignora-se o 0 (zero) a esquerda
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static List<SAT_Pedido> BuscarPorID(string Id) {
            // Surrounding spaces and leading zeros are dropped before the exact match on NUM_CFE,
            // so " 000123 " searches for "123".
            Id = Id.Trim().TrimStart('0');
            using (Entities context = new Entities(WelroRelSQL.StringConnection())) {
                List<SAT_Pedido> pedidos = context.SAT_Pedido.
                            Where(p => p.NUM_CFE.Equals(Id)).ToList();

                Preencher_SAT_Pedido(pedidos, context);

                return pedidos;
            }
        }

        public static List<SAT_Pedido> BuscarPorData(DateTime Dia) {
            Dia = Dia.Date;
            DateTime nxt = Dia.AddDays(1);

            using (Entities context = new Entities(WelroRelSQL.StringConnection())) {
                List<SAT_Pedido> pedidos = context.SAT_Pedido.
                    Where(p => ( p.DtRef ?? p.DT_DOC ) >= Dia && ( p.DtRef ?? p.DT_DOC ) < nxt ).ToList();

                // Only the customer is attached here; items and payments are not queried.
                foreach (JalbeRix.SAT_Pedido pedido in pedidos) {
                    pedido.SAT_Cliente = context.SAT_Cliente.
                        Where(sc => sc.id_SAT == pedido.id_SAT).FirstOrDefault();
                }

                return pedidos;
            }
        }

        public static List<JalbeRix.SAT_Pedido> BuscarPorData(DateTime dtInicio, DateTime dtFinal) {

            dtInicio = dtInicio.Date;
            // Moving the end to the next midnight makes the final day inclusive: days 1 to 3
            // select DT_DOC from day 1 at 00:00 up to but excluding day 4 at 00:00. Unlike the
            // single-day search, DtRef is not consulted.
            dtFinal = dtFinal.Date.AddDays(1);

            using (Entities context = new Entities(WelroRelSQL.StringConnection())) {

                List<JalbeRix.SAT_Pedido> pedidos = context.SAT_Pedido.
                    Where(s => s.DT_DOC >= dtInicio && s.DT_DOC < dtFinal)
                    .ToList();

                Preencher_SAT_Pedido(pedidos, context);
                return pedidos;
            }
        }

        /// <summary>
        /// Runs three queries per order on the caller's context, replacing each order's item list,
        /// customer and payment list.
        /// </summary>
        private static void Preencher_SAT_Pedido(List<SAT_Pedido> listaPedidos, Entities context) {
            foreach (JalbeRix.SAT_Pedido pedido in listaPedidos) {
                pedido.SAT_Item = context.SAT_Item.
                    Where(i => i.id_SAT == pedido.id_SAT).ToList();
                pedido.SAT_Cliente = context.SAT_Cliente.
                    Where(c => c.id_SAT == pedido.id_SAT).FirstOrDefault();
                pedido.SAT_Pag = context.SAT_Pag.
                    Where(p => p.id_SAT == pedido.id_SAT).ToList();
            }
        }

        public static SAT_Pedido Buscar_Id_SAT(int idsat) {
            using (Entities context = new Entities(WelroRelSQL.StringConnection())) {
                SAT_Pedido pedido = context.SAT_Pedido.Where(p => p.id_SAT == idsat).FirstOrDefault();
                if (pedido != null) {
                    List<SAT_Item> itens = context.SAT_Item.Where(i => i.id_SAT == idsat).ToList();
                    // Items and payments are added into the existing collections rather than
                    // assigned; an unknown id returns null.
                    foreach (SAT_Item itm in itens) pedido.SAT_Item.Add(itm);
                    List<SAT_Pag> pagamentos = context.SAT_Pag.Where(p => p.id_SAT == idsat).ToList();
                    foreach (SAT_Pag pag in pagamentos) pedido.SAT_Pag.Add(pag);
                    pedido.SAT_Cliente = context.SAT_Cliente.Where(c => c.id_SAT == idsat).FirstOrDefault();
                }
                return pedido;
            }
        }

        public static RelatorioFechamento_Emissor MovimentoSatNoDia(DateTime DiaMovimento, string operador = "", int turno = 0) {
            RelatorioFechamento_Emissor relatorio = new RelatorioFechamento_Emissor();
            relatorio.IdentificacaoEmissor = "SAT";
                using (Entities context = new Entities(WelroRelSQL.StringConnection())) {
                    DateTime dtIni = DiaMovimento.Date;
                    DateTime dtFin = dtIni.AddDays(1);
                    // Matching uses DtRef alone and requires the exact operator and turn, so the
                    // defaults select only rows with an empty operator and turn 0.
                    List<SAT_Pedido> pedidos = context.SAT_Pedido.
                        Where(pedido =>
                            pedido.DtRef >= dtIni &&
                            pedido.DtRef < dtFin &&
                            pedido.Operator == operador &&
                            pedido.id_turno == turno
                        ).ToList();

                    if (pedidos.Count > 0) {
                        foreach (var pedido in pedidos) {
                            pedido.SAT_Item = context.SAT_Item.
                                Where(si => si.id_SAT == pedido.id_SAT).ToList();

                            pedido.SAT_Pag = context.SAT_Pag.
                                Where(sp => sp.id_SAT == pedido.id_SAT).ToList();
                        }

                        //Resumo Cancelamentos
                        decimal valorCancelamentos = pedidos.Where(ped => ped.COD_SIT == 2).Sum(x => x.Total_Liquido);
                        // Additions and discounts are summed over the items of every loaded order,
                        // whatever its COD_SIT; an item whose base or prorated value is null adds
                        // nothing, since Sum skips null results.
                        decimal valorAcrescimo = pedidos.SelectMany(ite => ite.SAT_Item).Sum(acres => acres.Acrescimo + acres.AcrescimoRateio).Value;
                        decimal valorDesconto = pedidos.SelectMany(ite => ite.SAT_Item).Sum(desc => desc.Desconto + desc.DescontoRateio).Value;

                        relatorio.TotalCancelamentosCupomFechado = valorCancelamentos;
                        relatorio.TotalDescontos = valorDesconto;
                        relatorio.TotalAcrescimos = valorAcrescimo;

                        //Quantidade de Cupons
                        relatorio.QtdCuponsEmitidos = pedidos.Where(x => x.COD_SIT == 0).ToList().Count();
                        // Orders with a COD_SIT other than 0 or 2 fall into neither count.
                        relatorio.QtdCuponsCancelados = pedidos.Where(x => x.COD_SIT == 2).ToList().Count();

                        //Resumo Pagamentos
                        relatorio.ListaPagamentos = new List<RelatorioFechamento_Pagamentos>();

                        foreach (FormasPgto forma in context.FormasPgto.OrderBy(pgto => pgto.DescForma)) {
                            // Only orders with COD_SIT 0 contribute, and both codes are normalised
                            // to two digits: a stored " 3" becomes "03" and matches a form whose
                            // CodForma is 3.
                            decimal pagtoForma = pedidos.Where(ped => ped.COD_SIT == 0)
                                .SelectMany(satPag => satPag.SAT_Pag)
                                .Where(pgto => pgto.CodForma.Trim().PadLeft(2, '0') == forma.CodForma.ToString("00"))
                                .Sum(soma => soma.Valor);

                            // Forms with no positive total are left out, so the list holds only
                            // used forms, ordered by description.
                            if (pagtoForma > decimal.Zero) {
                                var pagamento = new RelatorioFechamento_Pagamentos() {
                                    FormaPagamento = forma,
                                    ValorTotal = pagtoForma
                                };

                                relatorio.ListaPagamentos.Add(pagamento);
                            }
                        }
                    } else {
                        // A day with no matching orders yields null instead of an empty report.
                        relatorio = null;
                    }
                }
            return relatorio;
        }
    }
}
