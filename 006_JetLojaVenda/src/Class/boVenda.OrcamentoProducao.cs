/*
 * Connects the current sale with budgets (orçamentos) in three ways, all working on the same sale
 * state: ListaItens, ListaPagamentos, ListaTrocas, Desconto, Acrescimo, gorjeta and oDadosCliente.
 * ImprimirProducao prints the sale's items, optionally filtered by product group, as production
 * tickets on the non-fiscal printer set in ParametrosSQL.Producao. gerarDadosOrcamento goes from
 * sale to budget: it copies the header, customer, items, an optional zero-valued tip line,
 * payments and exchanges into a BaseOrcamento.dadosCupom. EmitirOrcamento goes the other way and
 * imports oOrcamento.OrcamentoAtivo into the sale. It validates the budget, opens the sale if
 * needed, builds and sells the items, then adds payments, discount or surcharge, exchanges and the
 * customer. Finally it calls oOrcamento.EmitirOrcamento, undoing the added items, payments,
 * exchanges, discount and surcharge if that call fails.
 */
namespace JetLojaVenda.Class
{
    using ImpressaoNaoFiscal.Infra;
    using JalbeRix;
    using JalbeRix.DAL;
    using JalbeRix.Orcamento;
    using JetLojaVenda.Forms;
    using NtClass;
    using NtClass.Code;
    using NtClass.Controls;
    using ntClass.Forms;
    using SyroRo;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    public partial class boVenda : INotifyPropertyChanged
    {
        /// <summary>
        ///     Imprime estes itens na impressora de produção
        /// </summary>
        public void ImprimirProducao()
        {
            // All production settings are read once before printing. QtdVias is the number of
            // copies the loop prints, so 0 or a negative value prints nothing.
            var NomeImpressora = ParametrosSQL.Producao.NomeImpressora.Valor;
            var Fabricante = ParametrosSQL.Producao.Fabricante.Valor;
            var filtroGrupos = ParametrosSQL.Producao.FiltroGrupos.Valor;
            var Guilhotina = ParametrosSQL.Producao.Guilhotina.Valor;
            var EditarTexto = ParametrosSQL.Producao.EditarTexto.Valor;
            var viaProducao = ParametrosSQL.Producao.QtdVias.Valor;

            NaoFiscalBase impp;

            // The printer is resolved from the upper-cased manufacturer and the printer name. If
            // resolution fails the method returns silently, with no message and nothing printed.
            if (!ParametrosSQL.Impressora.GetImpressoraNaoFiscal(Fabricante.ToUpper(), NomeImpressora, false, out impp))
                return;

            // A column count of 0 means the setting is unset, and the printer object keeps its own
            // width.
            if (ParametrosSQL.Producao.QtdColunas.Valor != 0)
                impp.QuantidadeColunas = ParametrosSQL.Producao.QtdColunas.Valor;

            // The initialization string is converted by ParametrosSQL.Impressora.GetString before
            // it is queued. It is added once, outside the copy loop.
            if (!string.IsNullOrWhiteSpace(ParametrosSQL.Producao.StringInicializacao.Valor))
                impp.adicionarTexto(ParametrosSQL.Impressora.GetString(ParametrosSQL.Producao.StringInicializacao.Valor));

            //Gera uma lista com os itens selecionados e com grupos que estejam dentro do filtro
            var lista = string.IsNullOrWhiteSpace(filtroGrupos) ? ListaItens.ToList() : ListaItens.Where(i => filtroGrupos.Contains(i.ItemCadastro.Mercadoria.id_grupo.ToString().Trim().PadLeft(3, '0'))).ToList();

            // The list built above matches groups by text containment: id_grupo 7 becomes "007"
            // and is kept when "007" appears anywhere in FiltroGrupos. A blank filter keeps every
            // item.
            if (impp != null)
            {
                // Each pass builds one complete ticket (header, items, optional note, footer) and
                // sends it with imprimir.
                for (int i = 0; i < viaProducao; i++)
                {
                    impp.habilitarNegrito();
                    impp.pularLinha();
                    impp.completarLinhaComCaracter('-');
                    impp.pularLinha();
                    // The ticket number is the promotional message's password when one is set.
                    // Otherwise it is the last three characters of IdVenda, e.g. "000123456" gives
                    // "456". The Substring call requires IdVenda to have at least three
                    // characters.
                    string senha = "";
                    if(!string.IsNullOrWhiteSpace(mensagemPromocional.Senha))
                        senha = mensagemPromocional.Senha;
                    else
                        senha = IdVenda.Substring(IdVenda.Length - 3, 3);

                    // DateTime.Now is read on every copy, so copies printed across a second
                    // boundary can show different times.
                    impp.adicionarTextoCentralizado("PEDIDO: " + senha + " - " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
                    impp.pularLinha();
                    impp.completarLinhaComCaracter('-');
                    impp.pularLinha();
                    foreach (var item in lista)
                    {
                        // Code and upper-cased description go on one line with the quantity
                        // right-aligned, followed by two line feeds per item.
                        impp.adicionarTexto(item.Codbar + "-" + item.Descricao.ToUpper());
                        impp.adicionarTextoAlinhadoDireita(item.Qtd.ToString());
                        impp.pularLinha(2);
                    }

                    // TelaOBS is shown modally inside the copy loop, so with two copies the
                    // operator types a note twice. Each note goes only on its own copy.
                    if (EditarTexto)
                    {
                        TelaOBS f = new TelaOBS();
                        f.ShowDialog();
                        impp.pularLinha();
                        impp.adicionarTexto(f.textoobs);
                        impp.pularLinha();
                    }



                    impp.completarLinhaComCaracter('-');
                    impp.pularLinha();

                    // Extra blank lines at the end come from LinhasFinalCupom and are added only
                    // when it is positive.
                    if (ParametrosSQL.Producao.LinhasFinalCupom.Valor > 0)
                        impp.pularLinha(ParametrosSQL.Producao.LinhasFinalCupom.Valor);


                    // With a cutter the paper is cut; without one, four line feeds push the ticket
                    // out of the printer.
                    if (Guilhotina)
                        impp.adicionarCortePapel();
                    else
                        impp.pularLinha(4);

                    impp.imprimir();
                }
            }
        }


        /// <summary>
        ///     Devolve todas as informações necessárias para emissão do orçamento com base na venda atual.
        /// </summary>
        /// <returns></returns>
        public BaseOrcamento.dadosCupom gerarDadosOrcamento()
        {
            // Header fields come from the sale and from oCFe. The access key is produced by
            // calling ChaveDeAcesso, not read from a stored value.
            var res = new BaseOrcamento.dadosCupom
            {
                ChaveDeAcesso = oCFe.ChaveDeAcesso(),
                DataHoraEmissao = DataHoraEmissao,
                Desconto = Desconto,
                IdentificacaoCupom = IdVenda,
                Id_VendaSQL = oCFe.Id_VendaSQL,
                XmlVenda = Xml,
                XmlCancelamento = XmlCancelamento,
                DataHoraEmissaoCancelamento = DataHoraEmissaoCancelamento,
                JustificativaCancelamento = JustificativaCancelamento,
                Total = Total
            };

            // The customer starts from oDadosCliente. When a registered OCliente exists, its
            // address overrides Endereco and fills the remaining fields, with nulls replaced by
            // empty strings.
            res.Cliente = new BaseOrcamento.clienteOrc
            {
                Codigo = oDadosCliente.Codigo,
                CpfCnpj = oDadosCliente.CpfCnpj,
                Nome = oDadosCliente.Nome,
                Endereco = oDadosCliente.Endereco,
                Email = oDadosCliente.email,
                Tipo = oDadosCliente.Tipo
            };

            if (oDadosCliente.OCliente != null)
            {
                res.Cliente.RgIe = oDadosCliente.OCliente.Rg_Inscricao ?? "";
                res.Cliente.Endereco = oDadosCliente.OCliente.Endereco ?? "";
                res.Cliente.Numero = oDadosCliente.OCliente.Num_Endereco ?? "";
                res.Cliente.Complemento = oDadosCliente.OCliente.Comp_Endereco ?? "";
                res.Cliente.UF = oDadosCliente.OCliente.Estado ?? "";
                res.Cliente.Municipio = oDadosCliente.OCliente.Cidade ?? "";
                res.Cliente.Bairro = oDadosCliente.OCliente.Bairro ?? "";
                res.Cliente.CEP = oDadosCliente.OCliente.Cep ?? "";

                // The phone with the lowest Tipo_Telefone is chosen. When the collection is empty,
                // Telefone is left unset.
                if (oDadosCliente.OCliente.Fone_Cliente != null)
                {
                    var telefone =
                        oDadosCliente.OCliente.Fone_Cliente.OrderBy(o => o.Tipo_Telefone).FirstOrDefault();
                    if (telefone != null)
                        res.Cliente.Telefone = telefone.Fone_Cliente1 ?? "";
                }
            }



            // Every sale item is copied without filtering. COFINS and PIS are read directly, while
            // ICMS, Vendedor and ItemOrcamento are checked for null before use.
            foreach (var item in ListaItens)
            {
                var tmp = new BaseOrcamento.itensCupom()
                {
                    CodBar = item.Codbar,
                    Descricao = item.Descricao,
                    Qtd = item.Qtd,
                    ValorUnitario = item.ValorUnitario,
                    SiglaUnidade = item.SiglaUnidadeMedida,
                    SubTotal = item.subTotal,
                    AliquotaCofins = item.COFINS.Aliquota.ToString(),
                    CstCofins = item.COFINS.CST,
                    AliquotaPis = item.PIS.Aliquota.ToString(),
                    CstPis = item.PIS.CST,
                    Desconto = item.Desconto,
                    DescontoRateio = item.DescontoRateio,
                    Ncm = item.Ncm,
                    NcmEx = item.Ncm_Ex,
                    Cest = item.Cest,
                    Tipo = item.ItemCadastro.Mercadoria.tipo_merc.ToString(),
                    Kit = item.Kit,

                    DataHora = item.Venda.DataHoraEmissao,
                    Obs = item.Obs,
                    Referencia = item.ItemCadastro.referencia
                };

                if (item.ICMS != null)
                {
                    // The ICMS rate is rounded to two places before formatting, e.g. 17.9999
                    // becomes 18.00. Its text form follows the current culture.
                    tmp.Aliquota = decimal.Round(item.ICMS.Aliquota, 2).ToString();
                    tmp.CstIcms = item.ICMS.CST;
                }

                if (item.Vendedor != null)
                {
                    tmp.Cod_Vendedor = item.Vendedor.Id_Funcionario;
                    tmp.Vendedor_Nome = item.Vendedor.Nome_Funcionario;
                }

                if (item.ItemOrcamento != null)
                    tmp.CampoLivre = item.ItemOrcamento.CampoLivre;
                res.ListaItens.Add(tmp);
            }


            //INCLUI GORJETA
            if (gorjeta.Taxa >= 0 && !gorjeta.CalculoAutomatico && gorjeta.Valor == 0)
            {
                // This tip line is added only when the rate is not negative, automatic calculation
                // is off and the tip value is 0. It uses the first configured tip code, and all
                // its amounts are zero, so it names the tip product without changing any totals. A
                // budget tip imported by EmitirOrcamento raises gorjeta.Valor, and a non-zero
                // value stops this line from being added.
                var codigosGorjeta = JalbeRix.ParametrosSQL.Gorjeta.CodigosGorjeta();
                if (codigosGorjeta.Count > 0)
                {
                    // If the tip product is not found, no line is added and the rest of the data
                    // is still returned.
                    var mercGorjeta = daoMercadorias.BuscaCodigoSQL(codigosGorjeta[0]);
                    if (mercGorjeta != null)
                    {
                        var gorj = new BaseOrcamento.itensCupom()
                        {
                            CodBar = mercGorjeta.codbar,
                            Descricao = mercGorjeta.Mercadoria.descricao,
                            Qtd = 0,
                            ValorUnitario = 0,
                            SiglaUnidade = mercGorjeta.Mercadoria.sigla_unidade,
                            SubTotal = 0,
                            AliquotaCofins = "",
                            CstCofins = "",
                            AliquotaPis = "",
                            CstPis = "",
                            Desconto = 0,
                            DescontoRateio = 0,
                            Ncm = "",
                            NcmEx = "",
                            Cest = "",
                            Tipo = mercGorjeta.Mercadoria.tipo_merc.ToString(),
                            Kit = 0,

                            DataHora = DateTime.Now,
                            Obs = "",
                            Referencia = ""
                        };
                        res.ListaItens.Add(gorj);
                    }
                }
            }

            // Each payment takes its printed Codigo from the register's PagamentoOrc mapping when
            // present, otherwise from the payment method's own code. TipoPagamento is stored as
            // its integer value.
            foreach (var item in ListaPagamentos)
            {
                var tmp = new BaseOrcamento.pagOrc
                {
                    CodigoInterno = item.CodigoMeioPagamento,
                    Descricao = item.NomeMeioPagamento,
                    ValorPago = item.ValorPago,
                    Obs = item.Obs,

                    TipoPagamento = (int)item.TipoPagamento
                };

                if (item.PagamentoOrc != null)   //Personaliza o cupom a partir do config do caixa
                    tmp.Codigo = item.PagamentoOrc.Codigo;
                else
                    tmp.Codigo = item.CodigoMeioPagamento;

                res.ListaPagamento.Add(tmp);
            }

            // Exchanges are copied with only code, seller, description, quantity and unit price.
            foreach (var item in ListaTrocas)
            {
                var tmp = new BaseOrcamento.trocaOrc
                {
                    CodBar = item.Codbar,
                    Cod_Vendedor = item.Cod_Vendedor,
                    Descricao = item.Descricao,
                    Qtd = item.Qtd,
                    ValorUnitario = item.ValorUnitario
                };
                res.ListaTrocas.Add(tmp);
            }

            return res;
        }

        /// <summary>
        ///     Emite o orçamento ativo na venda atual.
        /// </summary>
        /// <returns></returns>
        public bool EmitirOrcamento()
        {
            // Each guard below shows an error and returns false before the sale is changed in any
            // way.
            if (oOrcamento == null)
            {
                Message_Box.Error("Objeto de emissão de orçamento não foi definido", "Erro no orçamento", false);
                return false;
            }
            if (oOrcamento.OrcamentoAtivo == null || string.IsNullOrWhiteSpace(oOrcamento.OrcamentoAtivo.Codigo))
            {
                Message_Box.Error("Nenhum orçamento ativo", "Erro no orçamento", false);
                return false;
            }


            //Verifica se o Atacado está correto
            if (VendaAtacado != oOrcamento.OrcamentoAtivo.Atacado && !oOrcamento.EditarOrcamento && Total != 0)
            {
                // The wholesale/retail mismatch is rejected only when not editing and the sale
                // total is non-zero. A sale with Total 0 accepts either kind and then adopts the
                // budget's flag further down.
                if (VendaAtacado)
                    Message_Box.Error("Venda de Atacado. Não pode incluir um Orçamento de Varejo", "Erro no orçamento", false);
                else
                    Message_Box.Error("Venda de Varejo. Não pode incluir um Orçamento de Atacado", "Erro no orçamento", false);
                return false;
            }

            // A budget counts as already included when its Codigo appears in
            // ListarOrcamentosVendidos.
            var jaFoiIncluido =
                oOrcamento.ListarOrcamentosVendidos().Where(o => o.Codigo == oOrcamento.OrcamentoAtivo.Codigo) .FirstOrDefault();
            if (jaFoiIncluido != null)
            {
                Message_Box.Error("Este orçamento já foi incluído nesta venda", "Erro no orçamento", false);
                return false;
            }

            if (!isVendaAberta)
            {
                // The active budget is saved before IniciarVenda and put back afterwards, so the
                // import continues with the same budget whatever starting the sale does to it.
                var tmpOrcAtivo = oOrcamento.OrcamentoAtivo;  //Preserva o orçamento para Iniciar a venda sem finalizar ele
                if (!IniciarVenda())
                    return false;
                oOrcamento.OrcamentoAtivo = tmpOrcAtivo;
            }

            // A budget tip turns off automatic tip calculation and is added to any tip already on
            // the sale; a null tip leaves gorjeta untouched.
            if (oOrcamento.OrcamentoAtivo.Gorjeta != null)
            {
                gorjeta.CalculoAutomatico = false;
                gorjeta.Valor += oOrcamento.OrcamentoAtivo.Gorjeta.GetValueOrDefault();
            }

            VendaAtacado = oOrcamento.OrcamentoAtivo.Atacado;

            Login.Log("Importando orçamento " + oOrcamento.OrcamentoAtivo.Codigo, "boVenda.EmitirOrcamento");

            // Only items created from this budget are tracked, so a rollback removes these items
            // and leaves the sale's earlier items in place.
            var listaAdicionados = new System.Collections.Generic.List<ItemVenda>();
            foreach (var itemDentroDoOrc in oOrcamento.OrcamentoAtivo.ListaItens)
            {
                // Lines with zero quantity are skipped entirely.
                if (itemDentroDoOrc.Qtd == 0) continue;

                // An NCM counts as empty when nothing remains after removing spaces, dots, commas,
                // hyphens and zeros, e.g. "0000.00.00". With model Item65 it is replaced by
                // NcmPadrao, with separators stripped but zeros kept. The replacement happens only
                // if NcmPadrao itself passes the same non-empty test.
                if (string.IsNullOrWhiteSpace(Util.ChrTran(itemDentroDoOrc.Ncm, " .,-0", "")))
                {
                    var modelo = (CodigoModeloDocumento)ParametrosSQL.Impressora.SelectedCFe.Valor;
                    if (modelo == CodigoModeloDocumento.Item65)
                    {
                        if (!string.IsNullOrWhiteSpace(Util.ChrTran(JalbeRix.ParametrosSQL.Orcamento.NcmPadrao.Valor, " .,-0", "")))
                        {
                            itemDentroDoOrc.Ncm = Util.ChrTran(JalbeRix.ParametrosSQL.Orcamento.NcmPadrao.Valor, " .,-", "");
                        }
                    }
                }


                // An item the factory cannot build is reported and skipped, and the import
                // continues with the next line.
                var item = FabricaItemVenda(itemDentroDoOrc);
                if (item == null)
                {
                    Message_Box.Error(
                        "Não foi possível incluir o item \n" + itemDentroDoOrc + "\n", "Erro ao emitir o orçamento", true);
                }
                else
                {
                    // A quantity changed by the factory's rounding to the stock unit's decimal
                    // places aborts the whole import. Nothing has been sold yet at this point,
                    // because VenderItem runs after this loop. The unit shown in the message is
                    // taken from the registered product when available.
                    if (item.Qtd != itemDentroDoOrc.Qtd)
                    {
                        var sigla = item.SiglaUnidadeMedida;
                        if (item.ItemCadastro != null && item.ItemCadastro.Mercadoria != null && !string.IsNullOrWhiteSpace(item.ItemCadastro.Mercadoria.sigla_unidade))
                            sigla = item.ItemCadastro.Mercadoria.sigla_unidade;
                        Message_Box.Error("Diferença na Quantidade informada do item \n" + itemDentroDoOrc + "\ndevido a problemas de arredondamento\n\n(Estoque em " + sigla + " - " + item.Qtd_CasasDecimais + " casas decimais)", "Erro ao emitir o orçamento", true);
                        return false;
                    }

                    // A price difference is tolerated only when the item uses two decimals and the
                    // budget price has at most three, e.g. 1.235. If the document model is not
                    // Item59, the product switches to three decimals and keeps the budget price.
                    // With Item59 the operator may accept rounding to two places (1.235 becomes
                    // 1.24, since decimal.Round rounds half to even) or abort.
                    if (item.ValorUnitario != itemDentroDoOrc.ValorUnitario)
                    {
                        if (item.ValorUnitario_CasasDecimais == 2 &&
                            decimal.Round(itemDentroDoOrc.ValorUnitario, 3) == itemDentroDoOrc.ValorUnitario)
                        {
                            if (oCFe.codigoModeloDocumento != CodigoModeloDocumento.Item59)
                            {
                                if (item.ItemCadastro != null && item.ItemCadastro.Mercadoria != null)
                                {
                                    item.ItemCadastro.Mercadoria.p_decimal = 3;
                                    item.ValorUnitario = itemDentroDoOrc.ValorUnitario;
                                }
                            }
                            else
                            {
                                if (Message_Box.SN("Item informado com 3 casas decimais no Valor Unitário\n" + itemDentroDoOrc + "\nQuer emitir ele usando 2 casas decimais ?\nPode ocorrer diferença no valor total", "Não autorizado o uso de 3 casas decimais no Valor Unitário", MessageBoxDefaultButton.Button2))
                                {
                                    itemDentroDoOrc.ValorUnitario = decimal.Round(itemDentroDoOrc.ValorUnitario, 2);
                                }
                                else return false;
                            }
                        }
                        else
                        {
                            // Any other price difference, such as one needing four decimals,
                            // aborts the import.
                            Message_Box.Error(
                                "Diferença no Valor Unitário informado do item \n" + itemDentroDoOrc +
                                "\n devido a problemas de arredondamento", "Erro ao emitir o orçamento", true);
                            return false;
                        }
                    }
                    listaAdicionados.Add(item);
                }
            }

            // Items are sold only after all lines were checked. Any item VenderItem rejects is
            // dropped from listaAdicionados, so the rollback removes only items actually sold. The
            // ToList copy lets items be removed while looping.
            foreach (var item in listaAdicionados.ToList())
            {
                if (!VenderItem(item))
                    listaAdicionados.Remove(item);
            }

            // These snapshots are taken before any budget payment, exchange, discount or surcharge
            // is applied. A failed emission restores the sale to them.
            var pagamentosAntes = ListaPagamentos.ToList();
            var trocasAntes = ListaTrocas.ToList();
            var descontoAntes = Desconto;
            var acrescimoAntes = Acrescimo;

            bool incluiuTroca = false;
            // Every budget payment is added through AdicionarPagamento with false as its second
            // argument. A payment flagged Troca is what allows the budget's exchanges to be
            // imported below.
            foreach (var fpItemDentroDoOrc in oOrcamento.OrcamentoAtivo.ListaPagamento)
            {
                var fpNovo = FabricaFormaPagamento(fpItemDentroDoOrc);
                AdicionarPagamento(fpNovo, false);
                if (fpNovo.Troca)
                    incluiuTroca = true;
            }

            //INCLUIR ACRESCIMO / DESCONTO
            if (oOrcamento.OrcamentoAtivo.Desconto < 0)
            {
                // A negative budget discount is a surcharge, e.g. -5.00 adds 5.00 to Acrescimo.
                Acrescimo += (oOrcamento.OrcamentoAtivo.Desconto * -1);
            }
            else
            {
                Desconto += oOrcamento.OrcamentoAtivo.Desconto;
            }

            //Tratamento de erro para as casas decimais
            if (ValorPago > 0)
            {
                // A shortfall below 2% of the total is absorbed as extra discount, e.g. Total
                // 100.00 with 99.97 paid adds 0.03. A 3.00 shortfall (3%) is left unchanged. Total
                // is positive here because it exceeds ValorPago > 0, so the division is defined.
                var diferencaPagamento = Total - ValorPago;   //Calcula a diferença do pagamento
                if (diferencaPagamento > 0)  //Se houver diferença
                {

                    var percentualDif = (diferencaPagamento / Total) * 100;   //Calcula o percentual da diferença
                    if (percentualDif < 2)   
                    {
                        //Se a diferença for menor que 2% inclui um desconto
                        //Esse procedimento trata a diferença de pagamentos de orçamentos que possuam várias parcelas e tenham itens com 3 casas decimais
                        Desconto += diferencaPagamento;
                    }
                }
            }

            // Budget exchanges are ignored with a warning unless some imported payment was an
            // exchange.
            if (oOrcamento.OrcamentoAtivo.ListaTrocas.Count > 0)
            {
                if (!incluiuTroca)
                {
                    Message_Box.Error("Os itens Devolvidos/Trocados informados no orçamento serão ignorados, pois não foi informado uma forma de pagamento com a opção TROCA", "Erro no arquivo FIN", true);
                }
                else
                {
                    foreach (var item in oOrcamento.OrcamentoAtivo.ListaTrocas)
                    {
                        // A barcode that is not registered is reported and skipped, and the
                        // remaining exchanges are still imported.
                        var troca = new ItemTroca();
                        if (!troca.BuscaCodigoSQL(item.CodBar))
                        {
                            Message_Box.Error(
                                "Não foi possível efetuar a Devolução/Troca da mercadoria " + troca.Codbar + " - " +
                                troca.Descricao + " pois ela não está cadstrada no sistema",
                                "Erro na Devolução/Troca", true);
                            continue;
                        }
                        troca.Qtd = item.Qtd;
                        troca.ValorUnitario = item.ValorUnitario;
                        troca.Cod_Vendedor = item.Cod_Vendedor;
                        ListaTrocas.Add(troca);
                    }
                }
            }
            
            // Customer data is copied only when the sale has neither a document nor a customer
            // code. Only non-blank budget fields overwrite the sale's values.
            if (string.IsNullOrWhiteSpace(oDadosCliente.CpfCnpj) && string.IsNullOrWhiteSpace(oDadosCliente.Codigo))
            {
                //Inclui o cliente na venda
                if (!string.IsNullOrWhiteSpace(oOrcamento.OrcamentoAtivo.Cliente.CpfCnpj))
                    oDadosCliente.CpfCnpj = oOrcamento.OrcamentoAtivo.Cliente.CpfCnpj;
                if (!string.IsNullOrWhiteSpace(oOrcamento.OrcamentoAtivo.Cliente.Nome))
                    oDadosCliente.Nome = oOrcamento.OrcamentoAtivo.Cliente.Nome;
                if (!string.IsNullOrWhiteSpace(oOrcamento.OrcamentoAtivo.Cliente.Endereco))
                    oDadosCliente.Endereco = oOrcamento.OrcamentoAtivo.Cliente.Endereco;

                //Cadastra o Cliente caso não exista
                if (oDadosCliente.OCliente == null)
                {
                    // Automatic registration needs a document, a name and a phone that still has
                    // characters after spaces, parentheses, hyphens, dots and zeros are removed.
                    // Up to 11 digits gives Fisica_Juridica 1 (CPF); more, e.g. a 14-digit CNPJ,
                    // gives 2.
                    if (!string.IsNullOrWhiteSpace(oDadosCliente.CpfCnpj) && !string.IsNullOrWhiteSpace(oOrcamento.OrcamentoAtivo.Cliente.Nome) &&
                        !string.IsNullOrWhiteSpace(Util.ChrTran(oOrcamento.OrcamentoAtivo.Cliente.Telefone, " ()-.0", "")))
                    {
                        Cliente newCliente = new Cliente();
                        newCliente.Cpf_Cnpj = Util.ChrTran(oDadosCliente.CpfCnpj, @"/\.,- ", "");
                        newCliente.Nome_Razao = oOrcamento.OrcamentoAtivo.Cliente.Nome;
                        newCliente.Endereco = oOrcamento.OrcamentoAtivo.Cliente.Endereco;
                        newCliente.Num_Endereco = oOrcamento.OrcamentoAtivo.Cliente.Numero;
                        newCliente.Comp_Endereco = oOrcamento.OrcamentoAtivo.Cliente.Complemento;
                        newCliente.Bairro = oOrcamento.OrcamentoAtivo.Cliente.Bairro;
                        newCliente.Cidade = oOrcamento.OrcamentoAtivo.Cliente.Municipio;
                        newCliente.Estado = oOrcamento.OrcamentoAtivo.Cliente.UF;
                        newCliente.Cep = oOrcamento.OrcamentoAtivo.Cliente.CEP;
                        newCliente.Email = oOrcamento.OrcamentoAtivo.Cliente.Email;
                        if (newCliente.Cpf_Cnpj.Length <= 11)
                            newCliente.Fisica_Juridica = 1;
                        else
                            newCliente.Fisica_Juridica = 2;

                        daoClientes.CadastrarClienteVenda(newCliente, oOrcamento.OrcamentoAtivo.Cliente.Telefone, "Import. Orçamento");
                        oDadosCliente.OCliente = newCliente;
                    }
                }

                oDadosCliente = oDadosCliente; //Carrega novamente o obj DadosCliente com o novo cliente cadastrado
            }

            // If the budget emission fails, everything added by this import is removed by
            // comparing against the snapshots, and discount and surcharge get their earlier values
            // back.
            if (!oOrcamento.EmitirOrcamento())
            {
                foreach (var item in listaAdicionados)
                    ListaItens.Remove(item);
                foreach (var troca in ListaTrocas.Except(trocasAntes).ToList())
                    ListaTrocas.Remove(troca);
                foreach (var pag in ListaPagamentos.Except(pagamentosAntes).ToList())
                    ListaPagamentos.Remove(pag);
                Desconto = descontoAntes;
                Acrescimo = acrescimoAntes;
                return false;
            }

            // When not editing, the sale is finalized at once if Total is not negative and the
            // payments cover it. For example, Total 50 with 50 paid finalizes the sale, while 40
            // paid leaves it open for more payment.
            if(!oOrcamento.EditarOrcamento)
            {
                if (Total >= 0)
                {
                    if (ValorPago - Total >= 0)
                    {
                        FinalizarVenda();
                    }
                }
            }

            // The result is true even when some lines were skipped because their items could not
            // be built or sold.
            return true;
        }
    }
}
