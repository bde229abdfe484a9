/*
 * Builds the consumer receipt text (DANFE NFC-e) for a sale held in a BllNfe and prints it through
 * an IImpressoraNaoFiscal chosen by printer name. DefinirImpressoraNaoFiscal, which the
 * constructor calls with a Daruma default, must have set ImpressoraNaoFiscal before
 * MontarEspelhoDanfe runs, because every receipt line goes to that object and its
 * ConteudoAImprimir becomes the mirror text. MontarEspelhoDanfe clears EspelhoDanfe, writes the
 * receipt and then stores the result both in its ref argument and in EspelhoDanfe; the receipt
 * covers the header, items, totals, payments grouped by ObterListaPagamentos, the tax estimate,
 * the access key, the consumer and a QR code whose URL MontarUrlQrCode signs with SHA-1.
 * ImprimirDanfeNfce sends either that stored text or a supplied text to the printer, and
 * ImprimirDanfeNfceDoArquivo supplies text read from a file. Most methods report errors through
 * AdicionarErro and return false; MontarEspelhoDanfe instead lets its exceptions reach the caller.
 */
using ImpressaoNaoFiscal.Daruma;
using ImpressaoNaoFiscal.Infra;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Nfe
{
    public class BllImpressao : BllAbstrata
    {
        /// <summary>
        /// Receives every line that MontarEspelhoDanfe emits and every print request from
        /// ImprimirDanfeNfce. It is assigned by DefinirImpressoraNaoFiscal, and a call that fails
        /// validation or throws leaves the previous driver in place.
        /// </summary>
        private ImpressaoNaoFiscal.Infra.IImpressoraNaoFiscal _impressoraNaoFiscal;
        public ImpressaoNaoFiscal.Infra.IImpressoraNaoFiscal ImpressoraNaoFiscal
        {
            get { return _impressoraNaoFiscal; }
            set { _impressoraNaoFiscal = value; }
        }

        /// <summary>
        /// Holds the receipt text built by MontarEspelhoDanfe. The constructor does not create it,
        /// so ObterEspelhoImpressao, and ImprimirDanfeNfce called without an argument, need
        /// LimparEspelhoDanfe or MontarEspelhoDanfe to have run first.
        /// </summary>
        private StringBuilder _espelhoDanfe;
        public StringBuilder EspelhoDanfe
        {
            get { return _espelhoDanfe; }
            set { _espelhoDanfe = value; }
        }

        /// <summary>
        /// Starts with a Daruma driver on the Windows printer "Generic / Text Only" at 57 columns.
        /// The bool result is discarded, so a failure here shows only in the errors recorded by
        /// AdicionarErro.
        /// </summary>
        public BllImpressao()
        {
            DefinirImpressoraNaoFiscal("DARUMA", "Generic / Text Only", 57, "");
        }

        /// <summary>
        /// Chooses the driver class by nomeClasseImpressora, compared after ToUpper, so letter case
        /// does not matter but spacing does. For example, "bematech mp4200 th" selects the
        /// MP4200_TH model, while "BEMATECH MP4200TH" reaches the default branch and returns false.
        /// An empty name fails before any driver is built, and porta is used only by the Bematech
        /// models.
        /// </summary>
        public bool DefinirImpressoraNaoFiscal(string nomeClasseImpressora, string nomeImpressoraWindows, int quantidadeColunas, string porta = "")
        {
            try
            {
                if (string.IsNullOrEmpty(nomeClasseImpressora))
                {
                    AdicionarErro("Erro ao definir a impressora não fiscal: Parâmetro 'NomeClasseImpressora' inválido");
                    return false;
                }

                if (string.IsNullOrEmpty(nomeImpressoraWindows))
                {
                    AdicionarErro("Erro ao definir a impressora não fiscal: Parâmetro 'NomeImpressoraWindows' inválido");
                    return false;
                }

                switch (nomeClasseImpressora.ToUpper())
                {
                    case "DARUMA":
                        var darumaBase = new DarumaBase();
                        darumaBase.NomeImpressoraWindows = nomeImpressoraWindows;
                        darumaBase.QuantidadeColunas = quantidadeColunas;
                        ImpressoraNaoFiscal = darumaBase;
                        break;
                    case "SWEDA SI 150":
                        break;
                    case "SWEDA SI 300":
                        break;
                    case "BEMATECH MP2000 TH":
                        // The four Bematech cases differ only in the model value passed to the
                        // constructor together with porta.
                        var bematechBase = new ImpressaoNaoFiscal.Bematech.BematechBase(
                            (int)ImpressaoNaoFiscal.Bematech.BematechBase.Modelo.MP2000_TH, porta);
                        bematechBase.NomeImpressoraWindows = nomeImpressoraWindows;
                        bematechBase.QuantidadeColunas = quantidadeColunas;
                        ImpressoraNaoFiscal = bematechBase;
                        break;
                    case "BEMATECH MP2500 TH":
                        var bematechBase1 = new ImpressaoNaoFiscal.Bematech.BematechBase(
                            (int)ImpressaoNaoFiscal.Bematech.BematechBase.Modelo.MP2500_TH, porta);
                        bematechBase1.NomeImpressoraWindows = nomeImpressoraWindows;
                        bematechBase1.QuantidadeColunas = quantidadeColunas;
                        ImpressoraNaoFiscal = bematechBase1;
                        break;
                    case "BEMATECH MP4000 TH":
                        var bematechBase2 = new ImpressaoNaoFiscal.Bematech.BematechBase(
                            (int)ImpressaoNaoFiscal.Bematech.BematechBase.Modelo.MP4000_TH, porta);
                        bematechBase2.NomeImpressoraWindows = nomeImpressoraWindows;
                        bematechBase2.QuantidadeColunas = quantidadeColunas;
                        ImpressoraNaoFiscal = bematechBase2;
                        break;
                    case "BEMATECH MP4200 TH":
                        var bematechBase3 = new ImpressaoNaoFiscal.Bematech.BematechBase(
                            (int)ImpressaoNaoFiscal.Bematech.BematechBase.Modelo.MP4200_TH, porta);
                        bematechBase3.NomeImpressoraWindows = nomeImpressoraWindows;
                        bematechBase3.QuantidadeColunas = quantidadeColunas;
                        ImpressoraNaoFiscal = bematechBase3;
                        break;
                    case "EPSON TM-20":
                        // The Epson driver ignores quantidadeColunas and is set to 64 columns.
                        var epsonBase = new ImpressaoNaoFiscal.Epson.EpsonBase();
                        epsonBase.NomeImpressoraWindows = nomeImpressoraWindows;
                        epsonBase.QuantidadeColunas = 64;
                        ImpressoraNaoFiscal = epsonBase;
                        break;
                    default:
                        // The message carries the name as the caller wrote it, not the uppercased
                        // form used for matching.
                        AdicionarErro(string.Format("Erro ao definir a impressora não fiscal: Impressora desconhecida: {0}", nomeClasseImpressora));
                        return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // An exception from building or configuring a driver becomes an error entry and a
                // false return, so callers check the result instead of catching.
                AdicionarErro(string.Format("Erro ao definir a impressora não fiscal: {0}", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Writes the whole receipt line by line into ImpressoraNaoFiscal and returns true. There
        /// is no try/catch, so a non-numeric TipoAmbiente or an access key shorter than 44
        /// characters raises an exception in the caller. With danfeResumido set, the per-item lines
        /// are skipped, but the items are still walked to build the quantity, discount and
        /// surcharge totals printed later.
        /// </summary>
        internal bool MontarEspelhoDanfe(BllNfe bllNfe, bool viaEstabelecimento, string iDToken, string token, UfHomologada uf, string numeroProtocolo, DateTime dataProtocolo, string digestValue, ref string espelhoDanfe, bool danfeResumido = false)
        {
            var enderecoEntidade = "";
            var cidadeEntidade = "";
            // The second argument selects which part goes into the ref string: 1 fills
            // enderecoEntidade and 2 fills cidadeEntidade.
            bllNfe.ObterEnderecoEmitente(ref enderecoEntidade, 1);
            bllNfe.ObterEnderecoEmitente(ref cidadeEntidade, 2);

            var chaveAcesso = "";
            bllNfe.ObterChaveAcesso(ref chaveAcesso);

            // Cleared before building, so that after the final append EspelhoDanfe holds only this
            // receipt.
            LimparEspelhoDanfe();

            ImpressoraNaoFiscal.AtivarModoCondensado();
            ImpressoraNaoFiscal.AdicionarLinha(bllNfe.Venda.DadosVenda.Emitente.RazaoSocial, "AC,B,Q");
            ImpressoraNaoFiscal.AdicionarLinha("CNPJ:" + bllNfe.Venda.DadosVenda.Emitente.Cnpj + " / Ins. Est.: " + bllNfe.Venda.DadosVenda.Emitente.InscricaoEstadual, "AC,B,Q");

            // Printed only when the value is not null; an empty string still prints the label.
            if (bllNfe.Venda.DadosVenda.Emitente.InscricaoMunicipal != null)
            {
                ImpressoraNaoFiscal.AdicionarLinha("Ins. Mun:" + bllNfe.Venda.DadosVenda.Emitente.InscricaoMunicipal, "AC,B,Q");
            }
            ImpressoraNaoFiscal.AdicionarLinha(enderecoEntidade, "AC,B,Q");
            ImpressoraNaoFiscal.AdicionarLinha(cidadeEntidade, "AC,B,Q");
            ImpressoraNaoFiscal.AdicionarLinhaSeparadora();
            ImpressoraNaoFiscal.AdicionarLinha("DANFE NFCe - Documento Auxiliar de", "AC,B,Q");
            ImpressoraNaoFiscal.AdicionarLinha("Nota Fiscal de Consumidor Eletrônica", "AC,B,Q");
            ImpressoraNaoFiscal.AdicionarLinha("Não permite aproveitamento de crédito de ICMS", "AC,Q");
            ImpressoraNaoFiscal.AdicionarLinhaSeparadora();

            // Running totals, filled by whichever branch below runs and printed after the item
            // list.
            double quantidadeTotal = 0;
            double totalDesconto = 0;
            double totalDespesas = 0;

            if (!danfeResumido)
            {
                ImpressoraNaoFiscal.AdicionarLinha("Item Código Descrição Qtd. Un. Vl.Unit(R$)  Vl.Item(R$)", "B,Q,AC");
                ImpressoraNaoFiscal.AdicionarLinhaSeparadora();
                foreach (var itemNfe in bllNfe.Venda.DadosVenda.Itens)
                {
                    // Example: ValorBrutoItem 100.00, Desconto 5.00 and RateioDesconto 2.00, with
                    // other expenses, freight and insurance summing to 3.00, give
                    // valorDescontoRateio 7.00, valorTotalAcessorios 93.00 and valorTotalItem
                    // 96.00.
                    var valorDescontoRateio = itemNfe.Produto.Desconto + itemNfe.Produto.RateioDesconto;
                    var valorDespesas = itemNfe.Produto.ValorOutrasDespesas + itemNfe.Produto.ValorTotalFrete + itemNfe.Produto.ValorTotalSeguro;
                    var valorTotalAcessorios = itemNfe.Produto.ValorBrutoItem - valorDescontoRateio;
                    var valorTotalItem = itemNfe.Produto.ValorBrutoItem - valorDescontoRateio + valorDespesas;
                    totalDesconto += valorDescontoRateio;
                    totalDespesas += valorDespesas;
                    quantidadeTotal += itemNfe.Produto.Quantidade;
                    // The description is padded to 40 characters. The next line formats quantity
                    // with N3 and money with N2, both in the current culture.
                    ImpressoraNaoFiscal.AdicionarLinha(itemNfe.NumeroItem.ToString().Trim() + " " + itemNfe.Produto.Codigo.Trim() + " " + itemNfe.Produto.Descricao.PadRight(40, ' '), "Q,AE");
                    ImpressoraNaoFiscal.AdicionarLinha(string.Format("{0,0:N3}", itemNfe.Produto.Quantidade) + " " + itemNfe.Produto.UnidadeComercial.Trim() + " x " + string.Format("{0,0:N2}", itemNfe.Produto.PrecoUnitario) + " = " + string.Format("{0,0:N2}", itemNfe.Produto.ValorBrutoItem), "Q,AD");
                    // This test looks at Desconto alone, so an item with only RateioDesconto
                    // prints no discount line, although its rateio still enters totalDesconto.
                    if (itemNfe.Produto.Desconto > 0)
                    {
                        ImpressoraNaoFiscal.AdicionarLinha("Desconto:" + string.Format("{0,13:N2}", valorDescontoRateio) + " = " + string.Format("{0,0:N2}", valorTotalAcessorios), "Q,AD");
                    }
                    if (valorDespesas > 0)
                    {
                        ImpressoraNaoFiscal.AdicionarLinha("Acréscimo:" + string.Format("{0,13:N2}", valorDespesas) + " = " + string.Format("{0,0:N2}", valorTotalItem), "AD,Q");
                    }
                }

                ImpressoraNaoFiscal.AdicionarLinhaSeparadora();
            }
            else
            {
                // Does the same accumulation as the detailed branch without printing, so the
                // totals block comes out the same in both layouts.
                foreach (var itemNfe in bllNfe.Venda.DadosVenda.Itens)
                {
                    totalDesconto += itemNfe.Produto.Desconto + itemNfe.Produto.RateioDesconto;
                    totalDespesas += itemNfe.Produto.ValorOutrasDespesas + itemNfe.Produto.ValorTotalFrete + itemNfe.Produto.ValorTotalSeguro;
                    quantidadeTotal += itemNfe.Produto.Quantidade;
                }
            }

            // A field width of 15 right-aligns the number, so the values of the summary lines line
            // up in one column under their labels.
            ImpressoraNaoFiscal.AdicionarLinha("QTDE. TOTAL" + string.Format("{0,15:N3}", quantidadeTotal), "AD,Q");

            // When ISSQN totals exist, their services value is added to the product subtotal. The
            // same condition is checked again for valorTotal below.
            if (bllNfe.Venda.DadosVenda.Totais.TotaisIssqn != null)
            {
                ImpressoraNaoFiscal.AdicionarLinha("Subtotal R$" + string.Format("{0,15:N2}", bllNfe.Venda.DadosVenda.Totais.TotaisIcms.ValorPodutosServicos + bllNfe.Venda.DadosVenda.Totais.TotaisIssqn.ValorServicos), "AD,Q");
            }
            else
            {
                ImpressoraNaoFiscal.AdicionarLinha("Subtotal R$" + string.Format("{0,15:N2}", bllNfe.Venda.DadosVenda.Totais.TotaisIcms.ValorPodutosServicos), "AD,Q");
            }

            if (totalDesconto > 0)
            {
                ImpressoraNaoFiscal.AdicionarLinha("Desconto R$" + string.Format("{0,15:N2}", totalDesconto), "AD,Q");
            }

            if (totalDespesas > 0)
            {
                ImpressoraNaoFiscal.AdicionarLinha("Acréscimo R$" + string.Format("{0,15:N2}", totalDespesas), "AD,Q");
            }

            // Example: products 200.00, discounts 7.00 and surcharges 3.00 with no ISSQN give
            // 196.00; with ISSQN services of 50.00 the total becomes 246.00.
            var valorTotal = bllNfe.Venda.DadosVenda.Totais.TotaisIcms.ValorPodutosServicos - totalDesconto + totalDespesas;
            if (bllNfe.Venda.DadosVenda.Totais.TotaisIssqn != null)
            {
                valorTotal += bllNfe.Venda.DadosVenda.Totais.TotaisIssqn.ValorServicos;
            }
            ImpressoraNaoFiscal.AdicionarLinha("Total R$" + string.Format("{0,15:N2}", valorTotal), "AD,Q");

            ImpressoraNaoFiscal.AdicionarLinha("FORMA DE PAGAMENTO" + "".PadLeft(15, ' '), "AD,B,Q");

            // Shows one line per payment name, each amount already summed over all payments that
            // share that name.
            var listaPagamentos = ObterListaPagamentos(bllNfe);
            foreach (var pagamento in listaPagamentos)
            {
                ImpressoraNaoFiscal.AdicionarLinha(pagamento.Key + string.Format("{0,15:N2}", pagamento.Value), "AD,Q");
            }

            string tributos;
            // A municipal tax of exactly zero selects the two-part wording; any other value,
            // including a negative one, prints all three amounts.
            if (bllNfe.Venda.DadosVenda.Totais.TotaisIcms.ValorAproximadoTributosMunicipais == 0)
            {
                tributos = string.Format("Trib aprox R$: {0:N2} Federal e R$ {1:N2} Estadual", bllNfe.Venda.DadosVenda.Totais.TotaisIcms.ValorAproximadoTributosFederais, bllNfe.Venda.DadosVenda.Totais.TotaisIcms.ValorAproximadoTributosEstaduais);
            }
            else
            {
                tributos = string.Format("Trib aprox R$ {0:N2} Fed, R$ {1:N2} Est e R$ {2:N2} Mun", bllNfe.Venda.DadosVenda.Totais.TotaisIcms.ValorAproximadoTributosFederais, bllNfe.Venda.DadosVenda.Totais.TotaisIcms.ValorAproximadoTributosEstaduais, bllNfe.Venda.DadosVenda.Totais.TotaisIcms.ValorAproximadoTributosMunicipais);
            }

            ImpressoraNaoFiscal.AdicionarLinhaSeparadora();
            ImpressoraNaoFiscal.AdicionarLinha(tributos, "AC,Q");
            // When no calculation source is filled in, the fixed text "Fonte: IBPT" is printed
            // instead.
            if (!string.IsNullOrEmpty(bllNfe.Venda.DadosVenda.FonteCalculoImpostos))
            {
                ImpressoraNaoFiscal.AdicionarLinha(bllNfe.Venda.DadosVenda.FonteCalculoImpostos, "AC,Q");
            }
            else
            {
                ImpressoraNaoFiscal.AdicionarLinha("Fonte: IBPT", "AC,Q");
            }

            ImpressoraNaoFiscal.AdicionarLinhaSeparadora();

            // A TipoAmbiente of "2" adds the no-fiscal-value warning. The same string is converted
            // to the TipoAmbiente enum below to choose the lookup URL.
            if (bllNfe.Venda.DadosVenda.IdentificacaoDocumento.TipoAmbiente == "2")
            {
                ImpressoraNaoFiscal.AdicionarLinha("EMITIDA EM AMBIENTE DE HOMOLOGAÇÃO - SEM VALOR FISCAL", "AC,B,Q");
            }

            // Any TipoEmissaoNfe other than "1" is treated as contingency, which also turns on the
            // copy label further down.
            if (bllNfe.Venda.DadosVenda.IdentificacaoDocumento.TipoEmissaoNfe != "1")
            {
                ImpressoraNaoFiscal.AdicionarLinha("EMITIDA EM CONTINGÊNCIA", "B,AC,Q");
            }
            ImpressoraNaoFiscal.AdicionarLinha("" + "Número:" + bllNfe.Venda.DadosVenda.IdentificacaoDocumento.NumeroDocumento + " Série: " + bllNfe.Venda.DadosVenda.IdentificacaoDocumento.Serie + " Emissão: " + string.Format("{0:dd/MM/yyyy HH:mm:ss}", bllNfe.Venda.DadosVenda.IdentificacaoDocumento.DataEmissao), "AC,Q");

            // Convert.ToInt16 throws FormatException for a non-numeric or empty string and returns
            // 0 for null.
            var tipoAmbienteUrl = (TipoAmbiente)Convert.ToInt16(bllNfe.Venda.DadosVenda.IdentificacaoDocumento.TipoAmbiente);
            var urlConsultaNfce = UtilUrls.ObterUrlConsultaNfceChaveAcesso(uf, tipoAmbienteUrl);
            ImpressoraNaoFiscal.AdicionarLinha("Consulte pela Chave de Acesso em", "AC,Q");
            ImpressoraNaoFiscal.AdicionarLinha(urlConsultaNfce, "AC,Q");

            // The copy label is printed only in contingency, and viaEstabelecimento chooses
            // between the establishment and consumer copies.
            if (bllNfe.Venda.DadosVenda.IdentificacaoDocumento.TipoEmissaoNfe != "1")
            {
                if (viaEstabelecimento)
                {
                    ImpressoraNaoFiscal.AdicionarLinha("Via do estabelecimento", "AC,Q");
                }
                else
                {
                    ImpressoraNaoFiscal.AdicionarLinha("Via do consumidor", "AC,Q");
                }
            }

            ImpressoraNaoFiscal.AdicionarLinha("CHAVE DE ACESSO", "AC,Q");

            // Splits the key into eleven groups of four separated by spaces, so a 44-character key
            // becomes a 54-character line. Substring throws if the key is shorter than 44, and any
            // characters past the 44th are dropped.
            var chaveFormatada = new StringBuilder();
            chaveFormatada.Append(chaveAcesso.Substring(0, 4));
            chaveFormatada.Append(" ");
            chaveFormatada.Append(chaveAcesso.Substring(4, 4));
            chaveFormatada.Append(" ");
            chaveFormatada.Append(chaveAcesso.Substring(8, 4));
            chaveFormatada.Append(" ");
            chaveFormatada.Append(chaveAcesso.Substring(12, 4));
            chaveFormatada.Append(" ");
            chaveFormatada.Append(chaveAcesso.Substring(16, 4));
            chaveFormatada.Append(" ");
            chaveFormatada.Append(chaveAcesso.Substring(20, 4));
            chaveFormatada.Append(" ");
            chaveFormatada.Append(chaveAcesso.Substring(24, 4));
            chaveFormatada.Append(" ");
            chaveFormatada.Append(chaveAcesso.Substring(28, 4));
            chaveFormatada.Append(" ");
            chaveFormatada.Append(chaveAcesso.Substring(32, 4));
            chaveFormatada.Append(" ");
            chaveFormatada.Append(chaveAcesso.Substring(36, 4));
            chaveFormatada.Append(" ");
            chaveFormatada.Append(chaveAcesso.Substring(40, 4));
            string chaveFormatadaTela = chaveFormatada.ToString();

            ImpressoraNaoFiscal.AdicionarLinha(chaveFormatadaTela, "AC,Q");

            ImpressoraNaoFiscal.AdicionarLinhaSeparadora();

            // A sale without a recipient prints only the unidentified-consumer heading.
            if (bllNfe.Venda.DadosVenda.Destinatario == null)
            {
                ImpressoraNaoFiscal.AdicionarLinha("CONSUMIDOR NÃO IDENTIFICADO", "AC,B,Q");
            }
            else
            {
                ImpressoraNaoFiscal.AdicionarLinha("CONSUMIDOR", "AC,B,Q");

                // Each identifier is printed only when it is not null, so a recipient with both
                // CPF and CNPJ filled shows both lines.
                if (bllNfe.Venda.DadosVenda.Destinatario.Cpf != null)
                {
                    ImpressoraNaoFiscal.AdicionarLinha("CPF: " + bllNfe.Venda.DadosVenda.Destinatario.Cpf, "AC,Q");
                }
                if (bllNfe.Venda.DadosVenda.Destinatario.Cnpj != null)
                {
                    ImpressoraNaoFiscal.AdicionarLinha("CNPJ: " + bllNfe.Venda.DadosVenda.Destinatario.Cnpj, "AC,Q");
                }
                if (bllNfe.Venda.DadosVenda.Destinatario.Nome != null)
                {
                    ImpressoraNaoFiscal.AdicionarLinha("Nome: " + bllNfe.Venda.DadosVenda.Destinatario.Nome, "AC,Q");
                }
                // Both address lines are printed as ObterEnderecoDestinatario returns them, even
                // if one comes back empty.
                if (bllNfe.Venda.DadosVenda.Destinatario.EnderecoDestinatario != null)
                {
                    var enderecoLinha1 = "";
                    bllNfe.ObterEnderecoDestinatario(ref enderecoLinha1, 1);
                    var enderecoLinha2 = "";
                    bllNfe.ObterEnderecoDestinatario(ref enderecoLinha2, 2);
                    ImpressoraNaoFiscal.AdicionarLinha(enderecoLinha1, "AC,Q");
                    ImpressoraNaoFiscal.AdicionarLinha(enderecoLinha2, "AC,Q");
                }
            }

            ImpressoraNaoFiscal.AdicionarLinhaSeparadora();

            ImpressoraNaoFiscal.AdicionarLinha("Consulta via leitor de QR Code", "AC,Q");

            // The signed URL is passed with the QRCODE option instead of the text options used by
            // the other lines.
            var urlParaQrCode = MontarUrlQrCode(bllNfe, iDToken, token, digestValue, uf);
            ImpressoraNaoFiscal.AdicionarLinha(urlParaQrCode, "AC,QRCODE");

            // A blank or whitespace-only protocol omits the authorization line entirely, together
            // with its date.
            if (!string.IsNullOrWhiteSpace(numeroProtocolo))
            {
                ImpressoraNaoFiscal.AdicionarLinha("Prot. Autorização: " + numeroProtocolo + " " + dataProtocolo.ToString("dd/MM/yyyy HH:mm:ss"), "AC,Q");
            }

            ImpressoraNaoFiscal.AdicionarLinhaSeparadora();

            // Advances two lines before requesting the paper cut.
            ImpressoraNaoFiscal.AvancarLinha(2);

            ImpressoraNaoFiscal.AdicionarCortePapel();

            // The whole printer buffer becomes the mirror. It is returned through the ref argument
            // and appended to the EspelhoDanfe cleared earlier, so both hold the same text.
            espelhoDanfe = ImpressoraNaoFiscal.ConteudoAImprimir.ToString();
            EspelhoDanfe.Append(espelhoDanfe);

            return true;
        }

        /// <summary>
        /// Sums payments by display name, so codes that share a name are added together. For
        /// example, "01" payments of 10.00 and 5.50 give Dinheiro 15.50, and every code not listed
        /// below lands under Outros.
        /// </summary>
        private Dictionary<string, double> ObterListaPagamentos(BllNfe bllNfe)
        {
            var listaPagamentos = new Dictionary<string, double>();

            foreach (var itemPagamento in bllNfe.Venda.DadosVenda.Pagamentos)
            {
                string nomeFormaPagamento;
                switch (itemPagamento.FormaPagamento)
                {
                    case "01":
                        nomeFormaPagamento = "Dinheiro";
                        break;
                    case "02":
                        nomeFormaPagamento = "Cheque";
                        break;
                    case "03":
                        nomeFormaPagamento = "Cartão de Crédito";
                        break;
                    case "04":
                        nomeFormaPagamento = "Cartão de Débito";
                        break;
                    case "05":
                        nomeFormaPagamento = "Crédito Loja";
                        break;
                    case "10":
                        nomeFormaPagamento = "Vale Alimentação";
                        break;
                    case "11":
                        nomeFormaPagamento = "Crédito Refeição";
                        break;
                    case "12":
                        nomeFormaPagamento = "Vale Presente";
                        break;
                    case "13":
                        nomeFormaPagamento = "Crédito Combustível";
                        break;
                    default:
                        nomeFormaPagamento = "Outros";
                        break;
                }

                double valorPagamento;
                // Updating an existing entry, rather than calling Add again, avoids the exception
                // that Dictionary.Add throws for a duplicate key.
                if (listaPagamentos.TryGetValue(nomeFormaPagamento, out valorPagamento))
                {
                    listaPagamentos[nomeFormaPagamento] = valorPagamento + itemPagamento.ValorPagamento;
                }
                else
                {
                    listaPagamentos.Add(nomeFormaPagamento, itemPagamento.ValorPagamento);
                }
            }

            return listaPagamentos;
        }

        /// <summary>
        /// Copies the current mirror text and always returns true.
        /// </summary>
        public bool ObterEspelhoImpressao(ref string espelhoImpressaoNfe)
        {
            espelhoImpressaoNfe = EspelhoDanfe.ToString();
            return true;
        }

        /// <summary>
        /// Reuses the existing builder when there is one, so any reference already obtained from
        /// EspelhoDanfe sees the cleared content. It always returns true.
        /// </summary>
        public bool LimparEspelhoDanfe()
        {
            if (EspelhoDanfe == null)
            {
                EspelhoDanfe = new StringBuilder();
            }
            else
            {
                EspelhoDanfe.Clear();
            }
            return true;
        }

        /// <summary>
        /// A null argument means print EspelhoDanfe as MontarEspelhoDanfe left it, while an empty
        /// string is printed as given. Driver exceptions are caught and recorded with the stack
        /// trace, both inside the message and as a separate argument.
        /// </summary>
        internal bool ImprimirDanfeNfce(string espelhoDanfe = null)
        {
            try
            {
                if (espelhoDanfe == null)
                {
                    espelhoDanfe = EspelhoDanfe.ToString();
                }
                ImpressoraNaoFiscal.Imprimir(espelhoDanfe);
                return true;
            }
            catch (Exception ex)
            {
                var erro = "Erro na impressão do Danfe: " + ex.Message + " " + ex.StackTrace;
                AdicionarErro(erro, ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// A read failure is recorded with the file name and returns false without touching the
        /// printer. Otherwise the file content is printed exactly as read.
        /// </summary>
        internal bool ImprimirDanfeNfceDoArquivo(string nomeArquivo)
        {
            string conteudo;
            try
            {
                conteudo = File.ReadAllText(nomeArquivo);
            }
            catch (Exception ex)
            {
                AdicionarErro("Impossível ler o arquivo de espelho do Danfe (" + nomeArquivo + "):" + ex.Message);
                return false;
            }

            return ImprimirDanfeNfce(conteudo);
        }

        /// <summary>
        /// Builds the query string with key, version, environment, optional recipient, emission
        /// time, totals, digest and token id. It then hashes that string with the token appended
        /// and returns the state consultation URL, followed by "?", the query string and
        /// cHashQRCode.
        /// </summary>
        public string MontarUrlQrCode(BllNfe bllNfe, string idToken, string token, string digestValue, UfHomologada uf)
        {
            // The zzz specifier adds the UTC offset, for example -03:00, before the text is passed
            // through Funcoes.ConverterStringParaHexadecimal.
            string dhEmi = string.Format("{0:yyyy-MM-ddTHH:mm:sszzz}", bllNfe.Venda.DadosVenda.IdentificacaoDocumento.DataEmissao);
            string dhEmiHex = Funcoes.ConverterStringParaHexadecimal(dhEmi);
            string digValHex = Funcoes.ConverterStringParaHexadecimal(digestValue);

            var sb = new System.Text.StringBuilder();
            // The first three characters of ChaveAcesso are dropped, and this throws if it is
            // shorter than three characters.
            sb.Append("chNFe=" + bllNfe.Venda.DadosVenda.ChaveAcesso.Substring(3));
            sb.Append("&nVersao=100");
            sb.Append("&tpAmb=" + bllNfe.Venda.DadosVenda.IdentificacaoDocumento.TipoAmbiente);
            if (bllNfe.Venda.DadosVenda.Destinatario != null)
            {
                if (!string.IsNullOrWhiteSpace(bllNfe.Venda.DadosVenda.Destinatario.Cnpj))
                {
                    sb.Append("&cDest=" + bllNfe.Venda.DadosVenda.Destinatario.Cnpj);
                }

                if (!string.IsNullOrWhiteSpace(bllNfe.Venda.DadosVenda.Destinatario.Cpf))
                {
                    sb.Append("&cDest=" + bllNfe.Venda.DadosVenda.Destinatario.Cpf);
                }
            }
            sb.Append("&dhEmi=" + dhEmiHex);
            // InvariantCulture keeps a dot as the decimal separator, so 12.5 becomes "12.50"
            // whatever the machine culture is.
            sb.Append("&vNF=" + string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.00}", bllNfe.Venda.DadosVenda.Totais.TotaisIcms.ValorTotalNfe));
            sb.Append("&vICMS=" + string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.00}", bllNfe.Venda.DadosVenda.Totais.TotaisIcms.ValorIcms));
            sb.Append("&digVal=" + digValHex);
            string idTokenParaModuloSeguranca = idToken;
            sb.Append("&cIdToken=" + idTokenParaModuloSeguranca);

            // Taken before the token is appended, so the token enters the hash but never the
            // visible URL.
            string qrCodeSknp = sb.ToString();
            string tokenParaModuloSeguranca = token;
            sb.Append(tokenParaModuloSeguranca);
            string moduloSeguranca = sb.ToString();
            // The SHA-1 input is the full query string with the token appended directly after
            // cIdToken, with no separator.
            string hashSha1 = Funcoes.CalcularHashSha1(moduloSeguranca);
            string urlQrCode = qrCodeSknp + "&cHashQRCode=" + hashSha1;
            var tipoAmbiente = (TipoAmbiente)Convert.ToInt16(bllNfe.Venda.DadosVenda.IdentificacaoDocumento.TipoAmbiente);
            var urlConsultaNfce = UtilUrls.ObterUrlConsultaNfceQrCode(uf, tipoAmbiente);
            var urlQrCodeCompleto = urlConsultaNfce + "?" + urlQrCode;

            return urlQrCodeCompleto;
        }
    }
}
