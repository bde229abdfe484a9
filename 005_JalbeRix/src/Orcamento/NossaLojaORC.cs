/*
 * Offers the day's sales from the store's sales tables (daoVendas) as quotes. orcamentoNL wraps a
 * Vendas record and copies its header fields when assigned. Loading one quote rebuilds its items
 * from the sale items and any linked adjustment (Acertos), plus its payments. Lock and unlock do
 * nothing and always succeed. After a successful sale a cancellation is recorded against each sold
 * record of this type; both loading methods skip sales that have cancellations.
 */
using JalbeRix.DAL;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalbeRix.Orcamento
{
    public class NossaLojaORC : BaseOrcamento
    {
        /// <summary>
        /// MultiORC matches quote entries to this source by this value.
        /// </summary>
        public override ParametrosSQL.Orcamento.TipoOrcamento TipoOrcamento { get; set; } = ParametrosSQL.Orcamento.TipoOrcamento.NossaLojaSQL;

        public NossaLojaORC()
        {
        }

        public class orcamentoNL : BaseOrcamento.orcamento
        {
            private Vendas vendaSQL;

            /// <summary>
            /// Assigning VendaSQL fills Codigo, date, discount and customer, so it must be set
            /// right after construction.
            /// </summary>
            public Vendas VendaSQL
            {
                get
                {
                    return vendaSQL;
                }

                set
                {
                    vendaSQL = value;

                    // Leading zeros are stripped, e.g. "000450" becomes "450"; CarregarOrcamento
                    // strips its input the same way before comparing.
                    this.Codigo = vendaSQL.Numero.ToString().TrimStart(new char[] { '0' });
                    // Falls back to dt_recebimento when dt_nota is null.
                    DataHora = vendaSQL.dt_nota ?? vendaSQL.dt_recebimento;
                    this.Desconto = vendaSQL.Desconto ?? 0;

                    // Customer fields are set only when a customer record exists; a null
                    // id_cliente becomes "0".
                    if (vendaSQL.VendaCliente != null)
                    {
                        this.Cliente.Codigo = vendaSQL.VendaCliente.id_cliente.GetValueOrDefault().ToString();
                        this.Cliente.Nome = vendaSQL.VendaCliente.nome_razao;
                        this.Cliente.CpfCnpj = vendaSQL.VendaCliente.cpf_cnpj;
                    }
                }
            }

            public orcamentoNL(ParametrosSQL.Orcamento.TipoOrcamento tipo_Orcamento) : base(tipo_Orcamento)
            {
            }
        }

        public override void CarregarListaOrcamentos()
        {
            this.CarregarListaOrcamentos(DateTime.Now.Date);
        }

        public override void CarregarListaOrcamentos(DateTime dataOrcamento)
        {
            ListaOrcamentos.Clear();

            // Passes 0 as the third argument, where CarregarOrcamento passes the parsed code.
            List<JalbeRix.Vendas> ListaVendas = JalbeRix.DAL.daoVendas.BuscarPorData(dataOrcamento, 55, 0);
            foreach (var venda in ListaVendas)
            {
                // Sales that already have a cancellation are left out.
                if (venda.VendasCancelamento.Count > 0) continue;
                BaseOrcamento.orcamento o = new orcamentoNL(ParametrosSQL.Orcamento.TipoOrcamento.NossaLojaSQL);
                ((orcamentoNL)o).VendaSQL = venda;

                listaOrcamentos.Add(o);
            }
        }

        public override bool CarregarOrcamento(string Codigo)
        {
            // A code made only of zeros becomes empty and is rejected.
            Codigo = Codigo.TrimStart(new char[] { '0' });

            if (string.IsNullOrWhiteSpace(Codigo)) return false;

            OrcamentoAtivo = listaOrcamentos.Where(o => o.Codigo == Codigo).FirstOrDefault();

            JalbeRix.Vendas Venda;
            if (OrcamentoAtivo == null)
            {
                int i = 0;
                // A code missing from the list must be numeric; it is then searched among today's
                // sales only.
                if (!int.TryParse(Codigo, out i)) return false;

                Venda = JalbeRix.DAL.daoVendas.BuscarPorData(System.DateTime.Now.Date, 55, i).FirstOrDefault();

                if (Venda == null) return false;

                if (Venda.VendasCancelamento.Count > 0) return false;

                OrcamentoAtivo = new orcamentoNL(ParametrosSQL.Orcamento.TipoOrcamento.NossaLojaSQL);
                ((orcamentoNL)OrcamentoAtivo).VendaSQL = Venda;
            }
            else
            {
                Venda = ((orcamentoNL)OrcamentoAtivo).VendaSQL;
            }

            // Both branches end here, so the rest works on the quote's own Vendas record.
            Venda = ((orcamentoNL)OrcamentoAtivo).VendaSQL;

            // The adjustment is fetched only when id_troca is non-zero and not yet loaded, then
            // kept on the record.
            if (Venda.id_troca != null && Venda.id_troca != 0 && Venda.Acertos == null)
                Venda.Acertos = DAL.daoAcertos.BuscarAcerto((int)Venda.id_troca);

            decimal total_desconto = 0;
            OrcamentoAtivo.ListaItens.Clear();
            OrcamentoAtivo.ListaPagamento.Clear();
            foreach (var item in Venda.VendaItens)
            {
                // Amounts are rounded to 2 places and quantity to 0 with decimal.Round's default
                // banker's rounding, e.g. 1.5 gives 2 and 2.5 gives 2.
                var itemOrc = new BaseOrcamento.itensOrc()
                {
                    CodBar = item.codbar,
                    Descricao = item.Descricao,
                    ValorUnitario = decimal.Round(item.ValorUnitario.GetValueOrDefault(), 2),
                    Qtd = decimal.Round(item.quantidade, 0),
                    Desconto = decimal.Round(item.Desconto, 2),
                    SiglaUnidade = item.sigla_unid,
                    Cod_Vendedor = item.cod_vendedor,
                    Obs = "<NL" + Venda.id_Venda + ">"
                };

                OrcamentoAtivo.ListaItens.Add(itemOrc);

                total_desconto += item.DescontoRateio;
            }

            if (Venda.Acertos != null && Venda.Acertos.AcertoItem != null)
            {
                foreach (var item in Venda.Acertos.AcertoItem)
                {
                    // Zero-quantity adjustment lines are skipped; others go in negated, e.g. qtd 2
                    // becomes -2, with an empty description.
                    if (item.qtd == 0) continue;

                    var itemOrc = new BaseOrcamento.itensOrc()
                    {
                        CodBar = item.codbar,
                        Descricao = "",
                        ValorUnitario = decimal.Round(item.ValorUnitario.GetValueOrDefault(), 2),
                        Qtd = item.qtd * -1,
                        Cod_Vendedor = item.Cod_Vendedor ?? 0
                    };

                    OrcamentoAtivo.ListaItens.Add(itemOrc);
                }
            }

            foreach (var tipo in Venda.VendaPag)
            {
                int codFormaPagto = 0;
                // Payments with a non-numeric form code, or marked as a trade, are not added.
                if (!int.TryParse(tipo.CodForma, out codFormaPagto)) continue;

                if (tipo.Troca)
                    continue;

                var tipoPagto = new BaseOrcamento.pagOrc()
                {
                    Codigo = codFormaPagto,
                    CodigoInterno = codFormaPagto,
                    ValorPago = tipo.Valor,
                };

                OrcamentoAtivo.ListaPagamento.Add(tipoPagto);
            }

            OrcamentoAtivo.Recalcular();

            // Set after Recalcular, so the sum of the items' DescontoRateio is the value left in
            // place.
            OrcamentoAtivo.Desconto = total_desconto;

            return true;
        }

        public override bool BloquearOrcamento(orcamento orcamento, bool force)
        {
            // No locking for this source: lock and unlock always report success.
            return true;
        }

        public override bool DesbloquearOrcamento(orcamento orcamento)
        {
            return true;
        }

        public override void VendaCancelada(dadosCupom cupom)
        {
        }

        public override void VendaFinalizada(bool sucesso, dadosCupom cupom)
        {
            // Nothing is recorded unless the sale succeeded.
            if (sucesso == false) return;

            foreach (var orc in ListarOrcamentosVendidos())
            {
                // The sold list holds every source's quotes, copied by MultiORC, so only entries
                // of this type are cast and handled.
                if (orc.tipoOrcamento != ParametrosSQL.Orcamento.TipoOrcamento.NossaLojaSQL) continue;
                var vendaNL = ((NossaLojaORC.orcamentoNL)orc).VendaSQL;

                // The cancellation text carries the coupon identification.
                JalbeRix.DAL.daoVendas.InserirCancelamento(vendaNL.id_Venda, "Emitido cupom " + cupom.IdentificacaoCupom,true);
            }
        }
    }
}
