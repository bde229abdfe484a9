/*
 * Builds a PDF mirror of a sale and handles sales paid partly on credit, reading the same sale
 * state throughout: IdVenda, listaItens, ListaTrocas, the payment list, oDadosCliente and oCFe.
 * GerarEspelho adds PDF tables one after another in the order they appear: company header,
 * optional customer block, items, exchanges, then totals beside the promotional message. It saves
 * the file and returns its path. VerificarFiado returns true or false so a caller can block a
 * credit sale that would exceed the customer's credit limit. ImprimirFiado prints slips for each
 * credit payment on the non-fiscal printer, and the gorjeta property creates its object on first
 * read.
 */
using ImpressaoNaoFiscal.Infra;
using JalbeRix;
using JalbeRix.DAL;
using JetLojaVenda.Class.CFe;
using ntClass;
using ntClass.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace JetLojaVenda.Class
{
    public partial class boVenda : INotifyPropertyChanged
    {
        /// <summary>
        /// The output path is pathDestino joined directly to "Espelho &lt;IdVenda&gt;.PDF", so
        /// pathDestino must already end with a directory separator. For example, "C:\temp\" and
        /// sale 123 give "C:\temp\Espelho 123.PDF".
        /// </summary>
        public string GerarEspelho(string pathDestino)
        {
            string pathEspelho = pathDestino + "Espelho " + IdVenda + ".PDF";

            ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPDF docPdf =
                new ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPDF()
                .SetFontePadrao(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.FontePDF.Modelos.MediaNegrito);

            // Width of the header table in columns; the text cells span whatever the logo leaves
            // free.
            int ColSpanTotal = 4;

            ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.TabelaPDF DadosEmpresa = docPdf.
                AdicionarTabela(ColSpanTotal).
                SetBorder(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.EnumBorda.Nenhum).
                SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Center);

            // Runs before any of the logo or emitter settings below are read.
            ParametrosSQL.SAT.AtualizarConfiguracoes();

            if (!string.IsNullOrWhiteSpace(ImpressaoNaoFiscal.ModoGraficoPDF.Settings.Logotipo))
            {
                // With a logo, the image takes one column and spans the four text rows that follow
                // (trade name, street, CEP line, phone/CNPJ), so each of those rows is 1 + 3 = 4
                // columns.
                ColSpanTotal--;
                DadosEmpresa.AdicionarCelulaImagem(ImpressaoNaoFiscal.ModoGraficoPDF.Settings.Logotipo).
                    SetColspan(1).
                    SetRowspan(4);
            }

            DadosEmpresa.AdicionarCelulaTexto(JalbeRix.ParametrosSQL.Emitente.Fantasia.Valor).SetColspan(ColSpanTotal).
                SetFonte(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.FontePDF.Modelos.Titulo);

            DadosEmpresa.AdicionarCelulaTexto(JalbeRix.ParametrosSQL.Emitente.Endereco.Valor + ", " + JalbeRix.ParametrosSQL.Emitente.Numero.Valor + " " + JalbeRix.ParametrosSQL.Emitente.Complemento.Valor).SetColspan(ColSpanTotal);

            DadosEmpresa.AdicionarCelulaTexto("CEP:" + JalbeRix.ParametrosSQL.Emitente.CEP.Valor + " - " + JalbeRix.ParametrosSQL.Emitente.Bairro.Valor + " - " +
                JalbeRix.ParametrosSQL.Emitente.Municipio.Valor + " - " + JalbeRix.ParametrosSQL.Emitente.UF.Valor).SetColspan(ColSpanTotal);

            // The stored CNPJ must hold digits only for the UInt64 conversion; the mask restores
            // leading zeros, e.g. 1234567000189 becomes 01.234.567/0001-89.
            string Cnpj = Convert.ToUInt64(JalbeRix.ParametrosSQL.Emitente.Cnpj.Valor).ToString(@"00\.000\.000\/0000\-00");

            DadosEmpresa.AdicionarCelulaTexto("Fone: " + JalbeRix.ParametrosSQL.Emitente.Telefone.Valor + " - CNPJ: " + Cnpj).SetColspan(ColSpanTotal);

            // Any model other than the three below keeps the plain "Controle Interno" label and no
            // access key.
            string TipoDocumento = "Controle Interno";
            string ChaveAcesso = string.Empty;
            if (oCFe.codigoModeloDocumento == CodigoModeloDocumento.NFe)
            {
                TipoDocumento = "Controle Interno " + oCFe.NumeroNF().ToString().Replace("-", "");
            }
            else if (oCFe.codigoModeloDocumento == CodigoModeloDocumento.NFCe_SAT)
            {
                TipoDocumento = "Cupom SAT " + oCFe.NumeroNF().ToString();
                // The SAT key is upper-cased and its "CFE" prefix removed before being masked into
                // groups of four digits.
                ChaveAcesso = "\nChave de Acesso: " + oCFe.ChaveDeAcesso().ToUpper().Replace("CFE", "").ToMasked("0000 0000 0000 0000 0000 0000 0000 0000 0000 0000 0000");
            }
            else if (oCFe.codigoModeloDocumento == CodigoModeloDocumento.NFCe)
            {
                TipoDocumento = "Cupom NFCe " + oCFe.NumeroNF().ToString();
                ChaveAcesso = "\nChave de Acesso: " + oCFe.ChaveDeAcesso().ToMasked("0000 0000 0000 0000 0000 0000 0000 0000 0000 0000 0000");
            }

            // This row uses a fixed span of 4 rather than ColSpanTotal, because the logo's rowspan
            // covers only the four rows above, leaving all four columns free here and in the
            // spacer below.
            DadosEmpresa.AdicionarCelulaTexto(TipoDocumento + " - " + DataHoraEmissao.ToString("dd/MM/yyyy HH:mm") + ChaveAcesso).SetColspan(4).
                SetFonte(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.FontePDF.Modelos.SubTituloItalico);

            DadosEmpresa.AdicionarCelulaTexto("         ").SetColspan(4);

            ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.TabelaPDF DadosCliente;
            if (oDadosCliente != null)
            {
                // The customer block is drawn only when there is a CPF/CNPJ or a code. Labels take
                // 1 of the 6 columns and values the other 5.
                if (!string.IsNullOrWhiteSpace(oDadosCliente.CpfCnpj) || !string.IsNullOrWhiteSpace(oDadosCliente.Codigo))
                {
                    DadosCliente = docPdf.AdicionarTabela(6).
                        SetBorder(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.EnumBorda.Tudo).
                        SetFonte(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.FontePDF.Modelos.PequenaNormal).
                        SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Left)
                        .SetAlinhamentoVertical(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoVertical.Middle);

                    DadosCliente.AdicionarCelulaTexto("Cliente").SetFonte(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.FontePDF.Modelos.PequenaNegrito).SetColspan(1);

                    string texto = string.Empty;
                    // CPF/CNPJ takes precedence over the customer code; the name is appended only
                    // when present.
                    if (!string.IsNullOrWhiteSpace(oDadosCliente.CpfCnpj))
                        texto += oDadosCliente.CpfCnpj;
                    else
                        texto += oDadosCliente.Codigo;

                    if (!string.IsNullOrWhiteSpace(oDadosCliente.Nome))
                        texto += " - " + oDadosCliente.Nome;

                    DadosCliente.AdicionarCelulaTexto(texto).SetColspan(5);

                    if (!string.IsNullOrWhiteSpace(oDadosCliente.Endereco))
                    {
                        DadosCliente.AdicionarCelulaTexto("Endereço").SetFonte(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.FontePDF.Modelos.PequenaNegrito).SetColspan(1);

                        // Starts from the free-text address. When a registered customer is linked,
                        // it is replaced by that record's street, number, complement and CEP line;
                        // those fields are trimmed, so they are expected to be non-null.
                        string textoEndereco = oDadosCliente.Endereco;

                        if (oDadosCliente.OCliente != null)
                        {
                            textoEndereco = oDadosCliente.OCliente.Endereco.Trim();
                            if (!string.IsNullOrWhiteSpace(oDadosCliente.OCliente.Num_Endereco))
                                textoEndereco += ", " + oDadosCliente.OCliente.Num_Endereco;

                            if (!string.IsNullOrWhiteSpace(oDadosCliente.OCliente.Comp_Endereco))
                                textoEndereco += " - " + oDadosCliente.OCliente.Comp_Endereco;

                            textoEndereco += "\nCEP: " + oDadosCliente.OCliente.Cep.ToMasked(@"00000-000") +
                                " - " + oDadosCliente.OCliente.Bairro.Trim() +
                                " - " + oDadosCliente.OCliente.Cidade.Trim() + " - " + oDadosCliente.OCliente.Estado.Trim();
                        }

                        DadosCliente.AdicionarCelulaTexto(textoEndereco).SetColspan(5);
                    }

                    // Each part is appended and the result re-trimmed, which drops the leading
                    // space when a part is the first one, e.g. only an e-mail "a@b" gives "e-mail:
                    // a@b". Only the first phone in the list is used.
                    string textoContato = string.Empty;
                    if (oDadosCliente.OCliente != null)
                    {
                        if (!string.IsNullOrWhiteSpace(oDadosCliente.OCliente.Empresa_Contato))
                            textoContato = (textoContato + " " + oDadosCliente.OCliente.Empresa_Contato.Trim()).Trim();

                        if (!string.IsNullOrWhiteSpace(oDadosCliente.OCliente.Email))
                            textoContato = (textoContato + " e-mail: " + oDadosCliente.OCliente.Email.Trim()).Trim();

                        if (oDadosCliente.OCliente.Fone_Cliente != null && oDadosCliente.OCliente.Fone_Cliente.Count > 0)
                        {
                            textoContato = (textoContato + " Fone: " + oDadosCliente.OCliente.Fone_Cliente.FirstOrDefault().Fone_Cliente1.Trim()).Trim();
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(textoContato))
                    {
                        DadosCliente.AdicionarCelulaTexto("Contato").SetFonte(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.FontePDF.Modelos.PequenaNegrito).SetColspan(1);
                        DadosCliente.AdicionarCelulaTexto(textoContato).SetColspan(5);
                    }

                    // A borderless spacer row spanning the full six columns, separating the
                    // customer block from the items.
                    DadosCliente.AdicionarCelulaTexto("  ").SetColspan(6).SetBorder(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.EnumBorda.Nenhum);
                }
            }

            // The items table has 10 columns: code 2, description 4, quantity 1, unit price 1,
            // subtotal 2.
            ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.TabelaPDF Itens = docPdf.
                AdicionarTabela(10).
                SetBorder(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.EnumBorda.Tudo).
                SetFonte(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.FontePDF.Modelos.SubTitulo).
                SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Center).
                SetAlinhamentoVertical(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoVertical.Middle);

            Itens.AdicionarCelulaTexto("Código").SetColspan(2);
            Itens.AdicionarCelulaTexto("Descrição").SetColspan(4);
            Itens.AdicionarCelulaTexto("Qtd.");
            Itens.AdicionarCelulaTexto("Unit.");
            Itens.AdicionarCelulaTexto("SubTotal").SetColspan(2);

            decimal descontoRateio = 0;
            decimal AcrescimoRateio = 0;
            int ContadorLinha = 0;
            foreach (ItemVenda iv in listaItens)
            {
                // The table font and alignment are switched before each item row. Rows with Kit
                // above zero are shown in bold italic; all others use the normal small font.
                if (iv.Kit > 0)
                    Itens.SetFonte(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.FontePDF.Modelos.PequenaNegritoItalico).SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Left);
                else
                    Itens.SetFonte(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.FontePDF.Modelos.PequenaNormal).SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Left);

                Itens.AdicionarCelulaTexto(iv.Codbar).SetColspan(2);
                Itens.AdicionarCelulaTexto(iv.Descricao).SetColspan(4);
                Itens.AdicionarCelulaTexto(iv.Qtd.ToString() + " x" + iv.SiglaUnidadeMedida).SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Right);

                // A negative Kit marks a kit component whose parent has Kit equal to its absolute
                // value. Instead of unit price and subtotal, it shows the parent's code across
                // those 3 columns. Components add nothing to the apportioned sums or the row
                // counter.
                if (iv.Kit < 0)
                {
                    string codigoPai = " ";
                    ItemVenda ivPai = listaItens.Where(li => li.Kit == iv.Kit * -1).FirstOrDefault();
                    if (ivPai != null)
                        codigoPai = "Cód.: " + ivPai.Codbar.Trim();

                    Itens.AdicionarCelulaTexto(codigoPai).SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Center).SetColspan(3);
                }
                else
                {
                    Itens.AdicionarCelulaTexto(iv.ValorUnitario.ToString()).SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Right);
                    // Net item-level adjustment: positive means surcharge, negative means
                    // discount.
                    decimal AcrescimoItem = iv.Acrescimo - iv.Desconto;

                    // Sale-level discount and surcharge apportioned to items are summed for the
                    // totals block.
                    descontoRateio = descontoRateio + iv.DescontoRateio;
                    AcrescimoRateio = AcrescimoRateio + iv.AcrescimoRateio;

                    // The apportioned amounts are taken back out so the line shows the value
                    // before them. For example, subTotal 90 with DescontoRateio 10 prints "R$
                    // 100"; the 10 then appears as DESCONTO in the totals.
                    ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.CelulaPDF celula = Itens.AdicionarCelulaTexto("R$ " + (iv.subTotal + iv.DescontoRateio - iv.AcrescimoRateio).ToString()).
                        SetColspan(2).
                        SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Right);

                    // When there is a net item adjustment, the subtotal cell spans two rows, and a
                    // note across the other 8 columns fills the second row. A discount keeps its
                    // minus sign, e.g. Desconto 5 prints "Desconto R$ -5".
                    if (AcrescimoItem != 0)
                    {
                        celula.SetRowspan(2);
                        if (AcrescimoItem > 0)
                        {
                            Itens.AdicionarCelulaTexto("Acréscimo R$ " + AcrescimoItem.ToString()).
                                SetColspan(8).
                                SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Right);
                        }
                        else if (AcrescimoItem < 0)
                        {
                            Itens.AdicionarCelulaTexto("Desconto R$ " + AcrescimoItem.ToString()).
                                SetColspan(8).
                                SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Right);
                        }
                    }

                    // After every 4 counted items, a fresh 10-column table with the small normal
                    // font continues the list; the column headers are not repeated.
                    ContadorLinha++;

                    if (ContadorLinha == 4)
                    {
                        Itens = docPdf.
                            AdicionarTabela(10).
                            SetBorder(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.EnumBorda.Tudo).
                            SetAlinhamentoVertical(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoVertical.Middle).
                            SetFonte(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.FontePDF.Modelos.PequenaNormal).
                            SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Left);

                        ContadorLinha = 0;
                    }
                }
            }

            // Total quantity of exchanged items, shown under the item count in the totals block.
            decimal qtdTroca = 0;
            if (ListaTrocas.Count > 0)
            {
                ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.TabelaPDF Trocas = docPdf.
                    AdicionarTabela(10).SetBorder(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.EnumBorda.Tudo).
                    SetFonte(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.FontePDF.Modelos.SubTitulo).
                    SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Left).
                    SetAlinhamentoVertical(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoVertical.Middle);
                // The spacer and "Trocas" heading use the SubTitulo font; the font is then
                // switched so the exchange rows use the small font, in the same column layout as
                // the items.
                Trocas.AdicionarCelulaTexto(" ").SetColspan(10).SetBorder(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.EnumBorda.Nenhum);
                Trocas.AdicionarCelulaTexto("Trocas").SetColspan(10);
                Trocas.SetFonte(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.FontePDF.Modelos.PequenaNormal);

                foreach (ItemTroca iv in ListaTrocas)
                {
                    qtdTroca = qtdTroca + iv.Qtd;
                    Trocas.AdicionarCelulaTexto(iv.Codbar).SetColspan(2);
                    Trocas.AdicionarCelulaTexto(iv.Descricao).SetColspan(4);
                    Trocas.AdicionarCelulaTexto(iv.Qtd.ToString()).SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Right);
                    Trocas.AdicionarCelulaTexto(iv.ValorUnitario.ToString()).SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Right);
                    Trocas.AdicionarCelulaTexto("R$ " + iv.SubTotal.ToString()).
                        SetColspan(2).
                        SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Right);
                }
                Trocas.AdicionarCelulaTexto(" ").SetColspan(10).SetBorder(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.EnumBorda.Nenhum);
            }

            ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.TabelaPDF Totais = docPdf.
                AdicionarTabela(10).
                SetBorder(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.EnumBorda.Tudo).
                SetFonte(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.FontePDF.Modelos.PequenaNegrito).
                SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Left).
                SetAlinhamentoVertical(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoVertical.Middle);

            List<Tuple<string, decimal>> listaTotal = new List<Tuple<string, decimal>>();

            // The SubTotal, DESCONTO and ACRÉSCIMO lines appear only when some apportioned amount
            // exists; SubTotal rebuilds the pre-adjustment value. For example, Total 95, discount
            // 10 and surcharge 5 give SubTotal 100, DESCONTO -10, ACRÉSCIMO 5, TOTAL 95.
            if (descontoRateio != 0 || AcrescimoRateio != 0)
            {
                listaTotal.Add(new Tuple<string, decimal>("SubTotal", Total - AcrescimoRateio + descontoRateio));
                if (descontoRateio != 0) listaTotal.Add(new Tuple<string, decimal>("DESCONTO", descontoRateio * -1));
                if (AcrescimoRateio != 0) listaTotal.Add(new Tuple<string, decimal>("ACRÉSCIMO", AcrescimoRateio));
            }

            listaTotal.Add(new Tuple<string, decimal>("TOTAL", Total));

            // Each payment adds one line with its method name and amount paid.
            foreach (ItemPagamento ip in listaPagamentos)
            {
                listaTotal.Add(new Tuple<string, decimal>(ip.NomeMeioPagamento, ip.ValorPago));
            }
            // The promotional message fills the left 5 columns and spans one row per total line,
            // so each row adds 5 cells on the right. Row 0 is "Tot.Qtd." 1 + quantity 1 + label 1
            // + value 2. Later rows are blank 2 + label 1 + value 2.
            var linhasCelulaEsquerda = listaTotal.Count;
            Totais.AdicionarCelulaTexto(mensagemPromocionalReimpressao).SetColspan(5).SetRowspan(linhasCelulaEsquerda).
                SetBorder(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.EnumBorda.Nenhum).
                SetFonte(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.FontePDF.Modelos.MuitoPequenaNormal);

            for (int i = 0; i < listaTotal.Count; i++)
            {
                if (i == 0)
                {
                    string txt = string.Empty;
                    // The exchanged quantity, when non-zero, goes on a second line under the sold
                    // item count.
                    if (qtdTroca != 0) txt = txt + "\n" + qtdTroca.ToString();
                    Totais.AdicionarCelulaTexto("Tot.Qtd.");
                    Totais.AdicionarCelulaTexto(TotalItens.ToString() + txt).SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Center);
                }
                else
                {
                    Totais.AdicionarCelulaTexto(" ").SetColspan(2).SetBorder(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.EnumBorda.Nenhum);
                }
                Totais.AdicionarCelulaTexto(listaTotal[i].Item1);
                // Labels containing "TOTAL" in any case, which includes "SubTotal" and any payment
                // name containing the word, get bold values; the others use the normal font.
                Totais.AdicionarCelulaTexto("R$ " + listaTotal[i].Item2.ToString("0.00").ToString()).
                    SetColspan(2).SetAlinhamentoHorizontal(ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.AlinhamentoHorizontal.Right).
                    SetFonte(listaTotal[i].Item1.ToUpper().Contains("TOTAL") ? ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.FontePDF.Modelos.PequenaNegrito :
                        ImpressaoNaoFiscal.ModoGrafico_PDF.DocumentoPdf.FontePDF.Modelos.PequenaNormal);
            }

            docPdf.SalvarPDF(pathEspelho);

            return pathEspelho;
        }

        #region Dívida
        /// <summary>
        /// Returns true when no payment is marked as debt. It returns false, with a message, when
        /// there is no registered customer. A null or zero credit limit counts as unlimited and
        /// returns true. Otherwise the limit is compared with the customer's open debt plus this
        /// sale's debt payments. For example, limit 500, open 420 and sale 100 make 520, which is
        /// blocked; exactly 500 is allowed.
        /// </summary>
        public bool VerificarFiado()
        {
            List<ItemPagamento> listafiado = ListaPagamentos.Where(f => f.Divida).ToList();
            if (listafiado == null || listafiado.Count == 0) return true;
            else if (oDadosCliente == null || oDadosCliente.OCliente == null)
            {
                MessageBox.Show("É obrigatório informar um cliente cadastrado", "Venda com Dívida", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else
            {
                // The customer is reloaded from the database so that the limit checked is the
                // stored one, not the copy held in oDadosCliente.
                Cliente cliente = daoClientes.BuscaPorCodigo(oDadosCliente.OCliente.Id_Cliente, "Verificação de Dívida");
                if (cliente.Limite_Credito == null || cliente.Limite_Credito == 0)
                    return true;
                else
                {
                    decimal DividaAtiva = daoClientes.DividaAtiva(oDadosCliente.OCliente.Id_Cliente);
                    decimal DividaVenda = listafiado.Sum(n => n.ValorPago);

                    if (cliente.Limite_Credito < DividaAtiva + DividaVenda)
                    {
                        MessageBox.Show("Valor total que ficará à pagar supera o Limite de Crédito", "Contas a Pagar", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        return false;
                    }
                    else
                        return true;
                }
            }
        }

        /// <summary>
        /// Does nothing when there are no debt payments or the printer check fails. The message
        /// text is built once from DividaTexto, then each debt payment gets DividaQtdVias printed
        /// copies.
        /// </summary>
        public void ImprimirFiado()
        {
            List<ItemPagamento> listafiado = ListaPagamentos.Where(f => f.Divida).ToList();

            if (listafiado == null || listafiado.Count == 0) return;

            if (!VerificarImpressoraNaoFiscal()) return;

            MensagemPromocional mp = new MensagemPromocional(this);
            mp.SetMensagemCliente(DividaTexto);

            string textodivida = mp.ToString(null);

            foreach (ItemPagamento ip in listafiado)
            {
                // The value placeholder is filled per payment with the current culture's decimal
                // separator. Both newline and ';' act as line breaks, e.g. "Devo
                // <<VALORDIVIDA>>;Assinatura" with 50 gives two lines, "Devo 50,00" under pt-BR
                // and "Assinatura".
                string[] linhasMensagem = textodivida.Replace("<<VALORDIVIDA>>", ip.ValorPago.ToString("0.00")).Split(new char[] { '\n', ';' });

                // Each copy is a separate printed ticket with a header of sale id and current
                // time, the message lines, then a paper cut. A quantity of zero or less prints
                // nothing.
                for (int i = 0; i < DividaQtdVias; i++)
                {
                    ImpressoraNaoFiscal.habilitarNegrito();
                    ImpressoraNaoFiscal.completarLinhaComCaracter('-');
                    ImpressoraNaoFiscal.adicionarTextoCentralizado(IdVenda + " - " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
                    ImpressoraNaoFiscal.pularLinha(1);
                    ImpressoraNaoFiscal.completarLinhaComCaracter('-');

                    foreach (string ls in linhasMensagem)
                    {
                        ImpressoraNaoFiscal.adicionarTextoLinha(ls);
                    }
                    ImpressoraNaoFiscal.pularLinha(1);
                    ImpressoraNaoFiscal.completarLinhaComCaracter('-');
                    
                    ImpressoraNaoFiscal.adicionarCortePapel();
                    ImpressoraNaoFiscal.imprimir();
                }
            }
        }

        #endregion

        /// <summary>
        /// Created on first read, bound to this sale. The setter replaces it; setting null makes
        /// the next read create a fresh one.
        /// </summary>
        public Gorjeta gorjeta
        {
            get
            {
                if (_gorjeta == null) _gorjeta = new Gorjeta(this);
                return _gorjeta;
            }
            set => _gorjeta = value;
        }
    }
}
