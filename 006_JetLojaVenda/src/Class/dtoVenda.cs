/*
 * Renders a plain-text preview of a stored sale, 40 characters wide. PreviewCupom first loads the
 * sale's table row and then works with either a Vendas or a SAT_Pedido record. It writes the sale
 * number and date, the customer, items with Kit not above zero in seq_item order, the payments,
 * the total and a cancellation note.
 */
using JalbeRix;
using JalbeRix.DAL;
using System;
using System.Linq;
using System.Text;

namespace JetLojaVenda.Class
{
    /// <summary>
    /// Linha das telas de cancelamento e reimpressão: a venda gravada (Vendas ou SAT_Pedido) e a prévia do seu cupom
    /// </summary>
    public class dtoVenda : daoVendasLazyLoad.dtoVendaLazyLoad
    {
        public string PreviewCupom()
        {
            // The row must be loaded before TabelaSQL is inspected. If it is neither type, only
            // the header, total and cancellation lines appear.
            daoVendasLazyLoad.CarregarTabelaSQL(this);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(IdVenda + "  " + DataHoraEmissao.ToString("dd/MM/yyyy HH:mm:ss"));
            if (!string.IsNullOrWhiteSpace(Cliente))
                sb.AppendLine("Cliente: " + Cliente);
            sb.AppendLine(new string('-', 40));

            if (TabelaSQL is Vendas)
            {
                Vendas venda = (Vendas)TabelaSQL;
                // A null ValorUnitario on Vendas items is shown as 0.
                foreach (VendaItens item in venda.VendaItens.Where(i => i.Kit <= 0).OrderBy(i => i.seq_item))
                    sb.AppendLine(LinhaItem(item.seq_item, item.codbar, item.Descricao, item.quantidade, item.ValorUnitario ?? 0, item.SubTotal, item.CanceladoItem));
                sb.AppendLine(new string('-', 40));
                foreach (VendaPag pag in venda.VendaPag)
                    sb.AppendLine(LinhaValor(pag.CodForma, pag.Valor));
            }
            else if (TabelaSQL is SAT_Pedido)
            {
                SAT_Pedido sat = (SAT_Pedido)TabelaSQL;
                foreach (SAT_Item item in sat.SAT_Item.Where(i => i.Kit <= 0).OrderBy(i => i.seq_item))
                    sb.AppendLine(LinhaItem(item.seq_item, item.codbar, item.Descricao, item.quantidade, item.ValorUnitario, item.SubTotal, item.Cancelado));
                sb.AppendLine(new string('-', 40));
                foreach (SAT_Pag pag in sat.SAT_Pag)
                    sb.AppendLine(LinhaValor(pag.CodForma, pag.Valor));
            }
            sb.AppendLine(LinhaValor("TOTAL R$", Total));
            if (Cancelado)
                sb.AppendLine("CANCELADO " + (JustificativaCancelamento ?? ""));
            return sb.ToString();
        }

        private static string LinhaItem(int seq, string codbar, string descricao, decimal qtd, decimal unitario, decimal subTotal, bool cancelado)
        {
            // Each item takes two lines, e.g. seq 3, code "789", 2.5 x 4.2 = 10.5 gives "003 789
            // ..." and then "    2.5 x 4.20 = 10.50". The decimal separator follows the current
            // culture.
            return string.Format("{0:000} {1} {2}\r\n    {3:0.###} x {4:0.00} = {5:0.00}{6}", seq, (codbar ?? "").Trim(), (descricao ?? "").Trim(), qtd, unitario, subTotal, cancelado ? " (cancelado)" : "");
        }

        private static string LinhaValor(string texto, decimal valor)
        {
            // The label is padded to 28 and the value right-aligned in 12, giving the same 40
            // columns as the separators. Labels longer than 28 are not truncated.
            return (texto ?? "").Trim().PadRight(28) + valor.ToString("0.00").PadLeft(12);
        }
    }
}
