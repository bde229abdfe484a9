/*
 * Builds a customer's open debt ledger from three queries in one database context: debt-flagged
 * payments of SAT sales, debt-flagged payments of NF-e and NFC-e sales, and debt payments entered
 * as negative amounts. The merged list is sorted by date and a running balance is written into
 * each entry. Everything up to and including the last point where the balance reached zero is then
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalbeRix.DAL {
    public partial class daoClientes {
        /// <summary>
        /// Dívida em aberto do cliente: vendas (SAT, NFC-e, NF-e) pagas com forma de pagamento "dívida", menos os pagamentos da dívida (PagDivida),
        /// em ordem de data, com o saldo devedor acumulado, a partir da última vez em que o saldo foi quitado (zerado).
        /// </summary>
        public static List<pocoClienteFinanceiro> ListaDividaAtiva(int id_cliente) {
            List<pocoClienteFinanceiro> lista = new List<pocoClienteFinanceiro>();
            using (var context = new Entities(JetLojaSQL.StringConnection())) {
                // Each query first projects only the needed columns and materializes with ToList.
                // It then maps to pocoClienteFinanceiro in memory.
                lista.AddRange(context.SAT_Pag.Where(p => p.Divida == true && p.SAT_Pedido.COD_SIT == 0 && p.SAT_Pedido.SAT_Cliente.id_cliente == id_cliente)
                    .Select(p => new { p.id_SAT, p.SAT_Pedido.DT_DOC, p.Valor }).ToList()
                    .Select(p => new pocoClienteFinanceiro { Data = p.DT_DOC, Fonte = "SAT", ID = p.id_SAT, Valor = p.Valor }));

                lista.AddRange(context.VendaPag.Where(p => p.Divida && (p.Vendas.cod_sit == (int)COD_SIT.AutorizadoUsodaNFe || p.Vendas.cod_sit == (int)COD_SIT.EmitidaEmContingenciOffLine
                                                          || p.Vendas.cod_sit == (int)COD_SIT.ControleInterno)
                                                          && !p.Vendas.VendasCancelamento.Any() && p.Vendas.VendaCliente.id_cliente == id_cliente)
                    .Select(p => new { p.id_Venda, p.Vendas.Modelo, Data = p.Vendas.dt_nota ?? p.Vendas.dt_recebimento, p.Valor }).ToList()
                    .Select(p => new pocoClienteFinanceiro { Data = p.Data, Fonte = p.Modelo == "55" ? "NFE" : "NFCE", ID = p.id_Venda, Valor = p.Valor }));

                lista.AddRange(context.PagDivida.Where(p => p.id_Cliente == id_cliente)
                    .Select(p => new { p.DataPgto, p.ValorPago }).ToList()
                    .Select(p => new pocoClienteFinanceiro { Data = p.DataPgto, Fonte = "Pagamento", ID = 0, Valor = -p.ValorPago }));
            }

            lista = lista.OrderBy(l => l.Data).ToList();
            decimal saldo = 0;
            int inicio = 0;
            for (int i = 0; i < lista.Count; i++) {
                saldo += lista[i].Valor;
                lista[i].SaldoDevedor = saldo;
                // Example: values 100, -100 and 50 give balances 100, 0 and 50. Here inicio
                // becomes 2, so only the 50 entry is returned. If the final balance is zero,
                // inicio equals Count and the result is empty.
                if (saldo == 0)
                    inicio = i + 1;
            }
            return lista.Skip(inicio).ToList();
        }
    }
}
