/*
 * Reads, numbers and totals fiscal sale documents kept in the Vendas table, and builds daily
 * closing summaries from them. Each method opens its own Entities context on
 * JetLojaSQL.StringConnection() and disposes it before returning. The three Movimento methods
 * share one path. They select a day's sales, call daoVendas.preencherNFe while the context is
 * still open to load cancellations, items and payments, and then work in memory. In memory they
 * split out cancelled documents, cancelled items and the remaining emitted set, total surcharges
 * and discounts over that emitted set, and add one payment line per payment form. Which sales
 * count where depends only on numeric cod_sit values.
 */
using JalbeRix.ClassesAuxiliares;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core;
using System.Data.SqlClient;
using System.Linq;

namespace JalbeRix.DAL
{
    public class daoNFe
    {
        /// <summary>
        /// Gets the next series, number and security key of the NFCe sequence from
        /// daoRetaguarda.CodigoSequencial and returns them through the ref parameters. The three
        /// outputs are zeroed before the call, so if it throws, the caller's variables hold 0
        /// rather than earlier values. If the method returns, it returns true; failures surface
        /// only as exceptions. When an EntityException wraps an inner exception, the inner one is
        /// rethrown so callers see the provider's own error; otherwise the original is rethrown.
        /// </summary>
        public static bool GerarNumeracaoNFce(ref int numSerie, ref int numNota, ref int chaveSeguranca)
        {
            numSerie = 0;
            numNota = 0;
            chaveSeguranca = 0;
            try {var nc = daoRetaguarda.CodigoSequencial(daoRetaguarda.CodigoSequencial_Modelo.NFCe); 
                  numNota = nc.Codigo; numSerie = nc.Serie; chaveSeguranca = nc.ChaveSeguranca;} catch (EntityException ex)
            {if (ex.InnerException != null) throw ex.InnerException; throw;}
            return true;
        }
        /// <summary>
        /// Modelo and Serie are stored as text, so the integers are turned into strings before the
        /// query. Only exact text matches count and no padding is added: modelo 65 and serie 1
        /// match Modelo "65" and Serie "1". Returns null when nothing matches. If several rows
        /// match, FirstOrDefault takes whichever row the database returns first, because no
        /// ordering is applied.
        /// </summary>
        public static Vendas SelecionarNfe(int modelo, int numSerie, int numNota)
        {
            Vendas nfe;
            using (Entities db = new Entities(JetLojaSQL.StringConnection()))
            {
                string sModelo = modelo.ToString();
                string sSerie = numSerie.ToString();
                nfe = db.Vendas.Where(nf => nf.Modelo == sModelo && nf.Serie == sSerie && nf.Numero == numNota).FirstOrDefault();
            }
            return nfe;
        }
        /// <summary>
        /// Same lookup as the overload above, but cNF must also equal chaveSeguranca. This
        /// separates rows that share model, series and number.
        /// </summary>
        public static Vendas SelecionarNfe(int modelo, int numSerie, int numNota, int chaveSeguranca)
        {
            Vendas nfe;
            using (Entities db = new Entities(JetLojaSQL.StringConnection()))
            {
                string sModelo = modelo.ToString();
                string sSerie = numSerie.ToString();
                nfe = db.Vendas.Where(nf => nf.Modelo == sModelo &&  nf.Serie == sSerie &&  nf.Numero == numNota &&  nf.cNF == chaveSeguranca).FirstOrDefault();
            }
            return nfe;
        }

        /// <summary>
        /// Filters in two stages. The database query keeps model "65" rows whose cod_sit is -100,
        /// -101, 0 or greater than 200. The in-memory pass then drops 205, 301, 302, 303 and 654.
        /// For example, cod_sit 204 is kept, 205 is fetched and then dropped, and 100 is never
        /// fetched.
        /// </summary>
        public static List<Vendas> SelecionarNFesPendentes()
        {
            List<Vendas> listaNfePendentes = null;
            using (Entities db = new Entities(JetLojaSQL.StringConnection()))
            {try {
                    // The values these locals carry, as their names label them, are passed into
                    // the query as variables.
                    int codContingencia = -100;int codErroEmissao = -101;int codDesconhecido = 0;
                    listaNfePendentes = db.Vendas.Where(nf => nf.Modelo == "65" && (nf.cod_sit == codContingencia|| nf.cod_sit == codErroEmissao|| nf.cod_sit == codDesconhecido || nf.cod_sit > 200)).ToList();
                } catch (EntityException ex)
                {if (ex.InnerException != null) throw ex.InnerException;}
            }
            // GetValueOrDefault maps a null cod_sit to 0 for the exclusion test, so a null status
            // is never excluded here.
            List<Vendas> nfesPendentes = (from pend in listaNfePendentes let cStat = pend.cod_sit.GetValueOrDefault() where cStat != 205 && cStat != 301 && cStat != 302 && cStat != 303 && cStat != 654 select pend).ToList();
            return nfesPendentes;
        }
        /// <summary>
        /// Keeps model "65" sales dated on the given day, excluding cod_sit -101, 0 and 102 and
        /// anything at 200 or above. For example, 100 is kept while 102 and 204 are not. Each
        /// sale's child collections are loaded inside the using block, before the context is
        /// disposed on return.
        /// </summary>
        public static List<Vendas> BuscarPorData(DateTime Dia)
        {
            using (Entities db = new Entities(JetLojaSQL.StringConnection()))
            {
                const int codErroEmissao = -101; const int codDesconhecido = 0; const int codInutilizada = 102; string modelo = 65.ToString();
                // Date removes the time of day, so any time on the day gives the same half-open
                // window. For example, 14:30 on the 5th gives 5th 00:00 up to, but not including,
                // 6th 00:00, so midnight of the next day falls outside.
                Dia = Dia.Date; DateTime nxtDia = Dia.AddDays(1);
                // The sale's date is DtRef, or dt_recebimento when DtRef is null.
                var vendas = db.Vendas.Where(v => (v.DtRef ?? v.dt_recebimento) >= Dia && (v.DtRef ?? v.dt_recebimento) < nxtDia && v.Modelo == modelo && v.cod_sit != codErroEmissao && v.cod_sit != codDesconhecido && v.cod_sit != codInutilizada && v.cod_sit < 200).ToList();
                foreach (var ven in vendas) daoVendas.preencherNFe(ven, db, "VendaItens, VendaCliente, VendaPag, VendasCancelamento"); 
                return vendas;
            }
        }

        /// <summary>
        /// Selects the day's sales by the calendar date of dt_nota, with no filter on model,
        /// operator or shift. DbFunctions.TruncateTime drops the time in SQL so the comparison is
        /// made against DiaMovimento.Date.
        /// </summary>
        public static RelatorioFechamento_Emissor MovimentoModelo55_65Dia(DateTime DiaMovimento)
        {
            RelatorioFechamento_Emissor dados = new RelatorioFechamento_Emissor();
            dados.IdentificacaoEmissor = "NF_e";
            List<Vendas> listaVendasNFeEmitidas;
            List<VendaItens> listaVendasItensCanceladasCupomAberto;
            List<Vendas> listaVendasNFeEmitidasCurrentView;
            decimal somaNFeEmitidasCanceladasCupomFechado, somaValorTotalItensCuponsFechadosCanceladosCupomAberto, somaAcrescimosCuponsEmitidos, somaDescontosCuponsEmitidos;
            RelatorioFechamento_Pagamentos ListaPagamento;
            using (Entities db = new Entities(JetLojaSQL.StringConnection()))
            {
                listaVendasNFeEmitidas = db.Vendas.Where(pedido => System.Data.Entity.DbFunctions.TruncateTime(pedido.dt_nota) == DiaMovimento.Date).ToList();
                foreach (var vw in listaVendasNFeEmitidas) daoVendas.preencherNFe(vw, db, "VendasCancelamento, VendaItens, VendaPag");

                // Takes the cancellation records hanging off sales whose status is 135 or 101.
                List<VendasCancelamento> listaVendasNFeCanceladasCupomFechado = listaVendasNFeEmitidas.Where(ped => ped.cod_sit.GetValueOrDefault() == 135 || ped.cod_sit.GetValueOrDefault() == 101).SelectMany(canc => canc.VendasCancelamento).ToList();
                listaVendasItensCanceladasCupomAberto = listaVendasNFeEmitidas.SelectMany(canc => canc.VendaItens).Where(itec => itec.CanceladoItem).ToList();
                // The emitted set is every sale that is neither 101 nor 135 and is not named as
                // IdNotaCancelada by any of those cancellation records.
                listaVendasNFeEmitidasCurrentView = listaVendasNFeEmitidas.Where( emitidas => emitidas.cod_sit.GetValueOrDefault() != 101 && emitidas.cod_sit.GetValueOrDefault() != 135 && !(listaVendasNFeCanceladasCupomFechado.Any(canc => canc.IdNotaCancelada == emitidas.id_Venda))).ToList();

                // Each cancellation record adds the TotalLiquido of the sale it reaches through
                // its Vendas navigation. An empty list sums to 0.
                somaNFeEmitidasCanceladasCupomFechado = listaVendasNFeCanceladasCupomFechado.Sum(x => x.Vendas.TotalLiquido).Value;
                // Item cancellations are gathered from all of the day's sales, including sales
                // whose whole document was cancelled.
                somaValorTotalItensCuponsFechadosCanceladosCupomAberto = listaVendasItensCanceladasCupomAberto.Sum(itec => itec.SubTotal);
                // Only items not flagged CanceladoItem in the emitted set count. An item with
                // Acrescimo 2.00 and AcrescimoRateio 0.50 adds 2.50.
                somaAcrescimosCuponsEmitidos = listaVendasNFeEmitidasCurrentView.SelectMany(ite => ite.VendaItens).Where(canc => !canc.CanceladoItem).Sum(acres => acres.Acrescimo + acres.AcrescimoRateio);
                somaDescontosCuponsEmitidos = listaVendasNFeEmitidasCurrentView.SelectMany(ite => ite.VendaItens).Where(canc => !canc.CanceladoItem).Sum(desc => desc.Desconto + desc.DescontoRateio);

                dados.TotalCancelamentosCupomFechado = somaNFeEmitidasCanceladasCupomFechado;
                dados.TotalCancelamentosItensCupomAberto = somaValorTotalItensCuponsFechadosCanceladosCupomAberto;
                dados.TotalDescontos = somaDescontosCuponsEmitidos;
                dados.TotalAcrescimos = somaAcrescimosCuponsEmitidos;
                dados.QtdCuponsEmitidos = listaVendasNFeEmitidasCurrentView.Count;
                // Mixes two kinds of count: 2 cancellation records plus 3 cancelled item lines
                // gives 5.
                dados.QtdCuponsCancelados = listaVendasNFeCanceladasCupomFechado.Count + listaVendasItensCanceladasCupomAberto.Count;
                dados.ListaPagamentos = new List<RelatorioFechamento_Pagamentos>();

                // Payment forms are visited in DescForma order. CodForma is formatted with two
                // digits so it matches the text code in VendaPag: 3 becomes "03". A form whose
                // total is zero or negative gets no line.
                foreach (FormasPgto forma in db.FormasPgto.OrderBy(pgto => pgto.DescForma))
                {
                    decimal ValorTotalFormaPgto = listaVendasNFeEmitidasCurrentView.SelectMany(nfe_pag => nfe_pag.VendaPag).Where(pgto => pgto.CodForma == forma.CodForma.ToString("00")).Sum(soma => soma.Valor);
                    if (ValorTotalFormaPgto > 0)
                    {
                        ListaPagamento = new RelatorioFechamento_Pagamentos { FormaPagamento = forma, ValorTotal = ValorTotalFormaPgto };
                        dados.ListaPagamentos.Add(ListaPagamento);
                    }
                }
            }
            return dados;
        }

        /// <summary>
        /// Restricts to model "65", the DtRef/dt_recebimento day window, and an exact operator and
        /// shift. With the defaults, only sales whose Operator is "" and whose id_turno equals 0
        /// are included.
        /// </summary>
        public static RelatorioFechamento_Emissor MovimentoModelo65Dia(DateTime DiaMovimento, string operador = "", int turno = 0)
        {
            RelatorioFechamento_Emissor dados = new RelatorioFechamento_Emissor();
            dados.IdentificacaoEmissor = "NFc_e";
            string ModeloDocumento = "65";
            List<Vendas> listaVendasOperador;
            List<VendaItens> listaVendasItensCanceladasCupomAberto;
            List<Vendas> listaVendasEmitidasCurrentView;
            decimal somaNFeEmitidasCanceladasCupomFechado, somaValorTotalItensCuponsFechadosCanceladosCupomAberto, somaAcrescimosCuponsEmitidos, somaDescontosCuponsEmitidos;
            RelatorioFechamento_Pagamentos ListaPagamento;
            using (Entities db = new Entities(JetLojaSQL.StringConnection()))
            {
                string modelo_cupom = CodigoModeloDocumento.NFCe.ToString();
                DateTime dtIni = DiaMovimento.Date;
                DateTime dtFin = dtIni.AddDays(1);
                listaVendasOperador = db.Vendas.Where(pedido => pedido.Modelo == ModeloDocumento && ((pedido.DtRef ?? pedido.dt_recebimento)>= dtIni && (pedido.DtRef ?? pedido.dt_recebimento) < dtFin) && pedido.Operator == operador && pedido.id_turno == turno).ToList(); 
                foreach (var vw in listaVendasOperador) daoVendas.preencherNFe(vw, db, "VendasCancelamento, VendaItens, VendaPag");

                // Here only sales with status 135 supply cancellation records.
                List<VendasCancelamento> listaVendasNFeCanceladasCupomFechado = listaVendasOperador.Where(ped => ped.cod_sit.GetValueOrDefault() == 135).SelectMany(canc => canc.VendasCancelamento).ToList();
                listaVendasItensCanceladasCupomAberto = listaVendasOperador.SelectMany(canc => canc.VendaItens).Where(itec => itec.CanceladoItem).ToList();
                // Only sales with status 100 count as emitted. A sale with any other status
                // belongs neither to the emitted set nor to the cancelled documents.
                listaVendasEmitidasCurrentView = listaVendasOperador.Where(emitidas => emitidas.cod_sit.GetValueOrDefault() == 100 && !(listaVendasNFeCanceladasCupomFechado.Any(canc => canc.IdNotaCancelada == emitidas.id_Venda))).ToList();

                somaNFeEmitidasCanceladasCupomFechado = listaVendasNFeCanceladasCupomFechado.Sum(x => x.Vendas.TotalLiquido).Value;
                somaValorTotalItensCuponsFechadosCanceladosCupomAberto = listaVendasItensCanceladasCupomAberto.Sum(itec => itec.SubTotal);
                // A cancelled item is left out even when its sale is in the emitted set.
                somaAcrescimosCuponsEmitidos = listaVendasEmitidasCurrentView.SelectMany(ite => ite.VendaItens).Where(iteC => !iteC.CanceladoItem).Sum(acres => acres.Acrescimo + acres.AcrescimoRateio);
                somaDescontosCuponsEmitidos = listaVendasEmitidasCurrentView.SelectMany(ite => ite.VendaItens).Where(iteC => !iteC.CanceladoItem).Sum(desc => desc.Desconto + desc.DescontoRateio);

                dados.TotalCancelamentosCupomFechado = somaNFeEmitidasCanceladasCupomFechado;
                dados.TotalCancelamentosItensCupomAberto = somaValorTotalItensCuponsFechadosCanceladosCupomAberto;
                dados.TotalDescontos = somaDescontosCuponsEmitidos;
                dados.TotalAcrescimos = somaAcrescimosCuponsEmitidos;
                dados.QtdCuponsEmitidos = listaVendasEmitidasCurrentView.Count;
                // Unlike MovimentoModelo55_65Dia, cancelled item lines are not added to this
                // count.
                dados.QtdCuponsCancelados = listaVendasNFeCanceladasCupomFechado.Count;
                dados.ListaPagamentos = new List<RelatorioFechamento_Pagamentos>();

                foreach (FormasPgto forma in db.FormasPgto.OrderBy(pgto => pgto.DescForma))
                {
                    decimal ValorTotalFormaPgto = listaVendasEmitidasCurrentView.SelectMany(nfe_pag => nfe_pag.VendaPag).Where(pgto => pgto.CodForma == forma.CodForma.ToString("00")).Sum(soma => soma.Valor);
                    if (ValorTotalFormaPgto > 0)
                    {
                        ListaPagamento = new RelatorioFechamento_Pagamentos { FormaPagamento = forma, ValorTotal = ValorTotalFormaPgto };
                        dados.ListaPagamentos.Add(ListaPagamento);
                    }
                }
            }
            return dados;
        }

        /// <summary>
        /// Filters model "55", the day window and the operator in the database. The shift is
        /// checked only in memory, and only when incluirNFe is false. In that case a sale with a
        /// null id_turno is dropped. When incluirNFe is true, all of the operator's shifts are
        /// kept.
        /// </summary>
        public static RelatorioFechamento_Emissor MovimentoModelo55Dia(DateTime DiaMovimento, string operador = "", int turno = 0, bool incluirNFe = false)
        {
            RelatorioFechamento_Emissor dados = new RelatorioFechamento_Emissor();
            dados.IdentificacaoEmissor = "NF_e";
            string ModeloDocumento = "55";
            List<Vendas> listaVendasOperadorTurno, listaVendasCanceladasCupomFechado, listaVendasCupomFechado, listaVendasEmitidasCupomFechadoCurrentView;
            decimal somaNFeEmitidasCanceladasCupomFechado, somaValorTotalItensCuponsFechadosCanceladosCupomAberto, somaAcrescimosCuponsEmitidos, somaDescontosCuponsEmitidos;
            RelatorioFechamento_Pagamentos ListaPagamento;
            using (Entities db = new Entities(JetLojaSQL.StringConnection()))
            {
                string modelo_cupom = CodigoModeloDocumento.NFe.ToString();
                DateTime dtIni = DiaMovimento.Date;
                DateTime dtFin = dtIni.AddDays(1);
                listaVendasOperadorTurno = db.Vendas.Where(pedido => pedido.Modelo == ModeloDocumento && ((pedido.DtRef ?? pedido.dt_recebimento) >= dtIni && (pedido.DtRef ?? pedido.dt_recebimento) < dtFin) && pedido.Operator == operador).ToList(); 
                foreach (var vw in listaVendasOperadorTurno) daoVendas.preencherNFe(vw, db, "VendasCancelamento, VendaItens, VendaPag");

                if (!incluirNFe) listaVendasOperadorTurno = listaVendasOperadorTurno.Where(ped => ped.id_turno.HasValue && ped.id_turno.Value == turno).ToList();
                listaVendasCupomFechado = listaVendasOperadorTurno.ToList();
                // Sales with status -1 supply the cancellation records.
                List<VendasCancelamento> listaVendasNFeCanceladasCupomFechado = listaVendasOperadorTurno.Where(ped => ped.cod_sit.GetValueOrDefault() == -1).SelectMany(canc => canc.VendasCancelamento).ToList();
                listaVendasCanceladasCupomFechado = listaVendasOperadorTurno.Where(ped => ped.cod_sit.GetValueOrDefault() == 101).ToList();
                // Status 100 or -1 counts as emitted, unless a cancellation record names the sale.
                // So a -1 sale can be emitted and also own cancellation records.
                listaVendasEmitidasCupomFechadoCurrentView = listaVendasOperadorTurno.Where(emitidas => (emitidas.cod_sit.GetValueOrDefault() == 100 || emitidas.cod_sit.GetValueOrDefault() == -1) && !(listaVendasNFeCanceladasCupomFechado.Any(canc => canc.IdNotaCancelada == emitidas.id_Venda))).ToList();
                // Rebuilds the same status -1 cancellation set as above and sums the TotalLiquido
                // of each record's referenced sale.
                somaNFeEmitidasCanceladasCupomFechado = listaVendasOperadorTurno.Where(ped => ped.cod_sit.GetValueOrDefault() == -1).SelectMany(canc => canc.VendasCancelamento).Sum(x => x.Vendas.TotalLiquido).Value;
                // Here the item-cancellation total is the SubTotal of every item of every status
                // 101 sale, whether or not the item is flagged CanceladoItem.
                somaValorTotalItensCuponsFechadosCanceladosCupomAberto = listaVendasOperadorTurno.Where(ped => ped.cod_sit.GetValueOrDefault() == 101).SelectMany(canc => canc.VendaItens).Sum(x => x.SubTotal); 
                // Every item of the emitted set is counted, because CanceladoItem is not checked
                // in this method.
                somaAcrescimosCuponsEmitidos = listaVendasEmitidasCupomFechadoCurrentView.SelectMany(ite => ite.VendaItens).Sum(acres => acres.Acrescimo + acres.AcrescimoRateio);
                somaDescontosCuponsEmitidos = listaVendasEmitidasCupomFechadoCurrentView.SelectMany(ite => ite.VendaItens).Sum(desc => desc.Desconto + desc.DescontoRateio);

                dados.TotalCancelamentosCupomFechado = somaNFeEmitidasCanceladasCupomFechado;
                dados.TotalCancelamentosItensCupomAberto = somaValorTotalItensCuponsFechadosCanceladosCupomAberto;
                dados.TotalDescontos = somaDescontosCuponsEmitidos;
                dados.TotalAcrescimos = somaAcrescimosCuponsEmitidos;
                dados.QtdCuponsEmitidos = listaVendasEmitidasCupomFechadoCurrentView.Count;
                // Counts cancellation records only. Status 101 sales do not add to the count.
                dados.QtdCuponsCancelados = listaVendasNFeCanceladasCupomFechado.Count ;
                dados.ListaPagamentos = new List<RelatorioFechamento_Pagamentos>();

                foreach (FormasPgto forma in db.FormasPgto.OrderBy(pgto => pgto.DescForma))
                {
                    decimal ValorTotalFormaPgto = listaVendasEmitidasCupomFechadoCurrentView.SelectMany(nfe_pag => nfe_pag.VendaPag).Where(pgto => pgto.CodForma == forma.CodForma.ToString("00")).Sum(soma => soma.Valor);
                    if (ValorTotalFormaPgto > 0)
                    {
                        ListaPagamento = new RelatorioFechamento_Pagamentos { FormaPagamento = forma, ValorTotal = ValorTotalFormaPgto };
                        dados.ListaPagamentos.Add(ListaPagamento);
                    }
                }
            }
            return dados;
        }
    }
}
