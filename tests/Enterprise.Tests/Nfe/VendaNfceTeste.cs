/*
 * Builds one fixed NFC-e sale on a ProxyNfe through its staged calls, asserting that each returns
 * true so a failing stage stops the test at that call. IniciarVenda opens the sale. Numbering,
 * identification, issuer, address and consumer follow, then two items, each with its ICMS, PIS and
 * COFINS set right after it is added. The access key is computed next, and payment, transport and
 * supplementary data close the sale.
 */
using System;
using Nfe;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Monta pelo ProxyNfe a venda NFC-e que os testes usam, na sequência de chamadas do ntNFCe (006):
    /// emitente, consumidor, dois itens com ICMS/PIS/COFINS, um pagamento, transporte e o QR code provisório.
    /// </summary>
    internal static class VendaNfceTeste
    {
        /// <summary>
        /// Fixed issue time passed to DefinirIdentificacao, so every call to Montar uses the same
        /// emission moment.
        /// </summary>
        public static readonly DateTime DataEmissao = new DateTime(2019, 8, 22, 11, 50, 30);

        /// <summary>
        /// codigoSeguranca is passed as the second argument of DefinirIdentificacao; callers may
        /// pass their own value instead of the default.
        /// </summary>
        public static void Montar(ProxyNfe nfce, string codigoSeguranca = "12345678")
        {
            Assert.True(nfce.IniciarVenda());
            Assert.True(nfce.DefinirNumeracaoDocumento(CodigoModeloDocumento.code65, 123, 1));
            Assert.True(nfce.DefinirIdentificacao("35", codigoSeguranca, "VENDA", IndicadorFormaPagamentoNfe.iPagamentoVista, TipoOperacao.toSaida,
                IndicadorLocalDestino.ldInterna, "3550308", FormatoImpressaoDanfe.fidNFCe, TipoEmissaoNfe.tenNormal, TipoAmbiente.tahhHomologacao,
                FinalidadeEmissaoNfe.feNormal, IndicadorOperacaoConsumidorFinal.cofOperacaoConsumidorFinal, IndicadorPresencaComprador.ipcOperacaoPresencial,
                ProcessoEmissao.peAplicativoContribuinte, "JetLoja 1.0", DataEmissao, DateTime.MinValue, DateTime.MinValue, null));
            Assert.True(nfce.DefinirEmitente("11222333000181", null, "EMPRESA TESTE LTDA", "LOJA TESTE", "111111111111", "", null, "4711302", "3"));
            Assert.True(nfce.DefinirEnderecoEmitente("RUA DAS FLORES", "100", "", "CENTRO", "3550308", "SAO PAULO", "SP", "01001000", "1058", "Brasil", "1133334444"));
            Assert.True(nfce.DefinirDestinatario("F", null, "12345678909", null, "CONSUMIDOR TESTE", null, "9", null, null, null));

            // Passed by ref: AdicionarItem sets it to the number of the item just added, and the
            // tax calls then use that number. The asserts of 1 and 2 check that numbering starts
            // at one and grows by one.
            int item = 0;
            // Worked numbers: 2 units at 20.0 make 40.0; ICMS is 18% of 40.0 = 7.2, PIS is 1.65%
            // of 40.0 = 0.66, COFINS is 7.6% of 40.0 = 3.04.
            Assert.True(nfce.AdicionarItem("7891234567895", "7891234567895", "ARROZ 5KG", 20.0, 2, "UN", 0, 0, "10063021", "", "5102", ref item,
                "", "", "", 2, 40.0, 40.0, 20.0, 0, 0, "1"));
            Assert.Equal(1, item);
            Assert.True(nfce.DefinirIcms00(item, 0, "00", "3", 40.0, 18.0, 7.2));
            Assert.True(nfce.DefinirPisAliq(item, "01", 40.0, 1.65, 0.66));
            Assert.True(nfce.DefinirCofinsAliq(item, "01", 40.0, 7.6, 3.04));

            // One unit at 7.5 with 0.5 taken off gives the 7.0 used as the PIS and COFINS base:
            // 1.65% of 7.0 = 0.1155, written 0.12, and 7.6% of 7.0 = 0.532, written 0.53.
            Assert.True(nfce.AdicionarItem("123", "", "FEIJAO 1KG", 7.5, 1, "UN", 0.5, 0, "07133399", "", "5102", ref item,
                "", "", "", 1, 7.5, 7.0, 7.5, 0, 0, "1"));
            Assert.Equal(2, item);
            Assert.True(nfce.DefinirIcms40(item, 0, "40", 0, ""));
            Assert.True(nfce.DefinirPisAliq(item, "01", 7.0, 1.65, 0.12));
            Assert.True(nfce.DefinirCofinsAliq(item, "01", 7.0, 7.6, 0.53));

            string chave = "";
            // The key returned here is discarded; tests read it afterwards through
            // ObterChaveAcesso.
            Assert.True(nfce.CalcularChaveAcesso(ref chave));
            // 47.0 is the sum of the two item values, 40.0 + 7.0.
            Assert.True(nfce.RegistrarPagamento("01", 47.0, null, null, null, null));
            Assert.True(nfce.DefinirTransporte("9"));
            Assert.True(nfce.DefinirInformacoesSuplementares(""));
        }
    }
}
