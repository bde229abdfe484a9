using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Enterprise.Tests.BancoLoja;
using JalbeRix;
using JalbeRix.DAL;
using JalbeRix.Forms;
using JalbeRix.ParametrosSQL;
using NtClass;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>Os demais trabalhos de dados de 005 no banco da loja (vendas, clientes, caixa, cadastros, backup, CEP).</summary>
    [Collection("BancoLoja")]
    public class JalbeRixDaosTests
    {
        static Vendas Venda(string modelo, int numero, DateTime dia, int codSit, decimal total, string operador = "CAIXA", int turno = 1) => new Vendas
        {
            Modelo = modelo, Serie = "1", Numero = numero, cod_sit = codSit, TotalLiquido = total, dt_nota = dia.AddHours(10),
            dt_recebimento = dia.AddHours(10), dtModify = DateTime.Now, Operator = operador, id_turno = turno,
        };

        [Fact]
        public void Vendas_do_dia_juntam_SAT_NFe_e_NFCe_filtradas_por_modelo_com_cancelada_e_lista_de_NFes()
        {
            var dia = new DateTime(2024, 2, 10);
            var nfce = Venda("65", 10, dia, 100, 30m);
            nfce.VendaCliente = new VendaCliente { nome_razao = "CONSUMIDOR", cpf_cnpj = "12345678909" };
            Semear.Gravar(nfce);
            var nfe = Venda("55", 20, dia, 100, 80m);
            nfe.VendasCancelamento.Add(new VendasCancelamento { IdCancelamento = "ID11011135240200", Justificativa = "VALOR ERRADO", Modelo = "55" });
            Semear.Gravar(nfe);
            Semear.Gravar(Venda("65", 11, dia.AddDays(1), 100, 5m));
            Semear.Gravar(new SAT_Pedido { NR_SAT = "900001", NUM_CFE = "123", COD_SIT = 0, DT_DOC = dia.AddHours(9), Total_Liquido = 12.5m, SAT_XML = "<CFe><infCFe/></CFe>" });

            var lista = daoVendasLazyLoad.BuscarDataRef(dia, new[] { "59", "55", "65" });

            Assert.Equal(new[] { "SAT_900001_123", "NFCe_1_10", "NFe_1_20" }, lista.Select(d => d.IdVenda));
            Assert.Equal(new[] { false, false, true }, lista.Select(d => d.Cancelado));
            Assert.Equal("12345678909", lista[1].Cliente);
            Assert.Equal("VALOR ERRADO", lista[2].JustificativaCancelamento);
            Assert.Equal("<CFe><infCFe/></CFe>", lista[0].Xml);
            Assert.Equal(new[] { "NFCe_1_10" }, daoVendasLazyLoad.BuscarDataRef(dia, new[] { "65" }).Select(d => d.IdVenda));

            var nfes = daoVendas.ListarNFes("55", "1");
            Assert.Equal("Cancelada", nfes.Single(n => n.Numero == 20).Situacao);
            Assert.DoesNotContain(daoVendas.ListarNFes("55", "1", 30), n => n.Numero == 20);
        }

        const string Cnpj = "12345678000195";
        const string Chave = "35240212345678000195650010000000421123456780";

        static string XmlNFCe() =>
            "<nfeProc versao=\"4.00\" xmlns=\"http://www.portalfiscal.inf.br/nfe\"><NFe><infNFe Id=\"NFe" + Chave + "\" versao=\"4.00\">" +
            "<ide><cNF>12345678</cNF><natOp>VENDA</natOp><mod>65</mod><serie>1</serie><nNF>42</nNF><dhEmi>2024-02-11T10:00:00-03:00</dhEmi>" +
            "<tpNF>1</tpNF><idDest>1</idDest><tpAmb>1</tpAmb><finNFe>1</finNFe><indFinal>1</indFinal><indPres>1</indPres></ide>" +
            "<emit><CNPJ>" + Cnpj + "</CNPJ></emit><dest><CPF>98765432100</CPF><xNome>JOSE IMPORTADO</xNome></dest>" +
            "<det nItem=\"1\"><prod><cProd>1</cProd><cEAN>7890000000017</cEAN><xProd>SABAO EM BARRA</xProd><NCM>34011190</NCM><CFOP>5102</CFOP>" +
            "<uCom>UN</uCom><qCom>2.0000</qCom><vUnCom>3.50</vUnCom><vProd>7.00</vProd></prod><imposto><ICMS><ICMS00><CST>00</CST><vBC>7.00</vBC>" +
            "<pICMS>18.00</pICMS><vICMS>1.26</vICMS></ICMS00></ICMS></imposto></det><total><ICMSTot><vNF>7.00</vNF></ICMSTot></total>" +
            "<transp><modFrete>9</modFrete></transp><pag><detPag><tPag>01</tPag><vPag>7.00</vPag></detPag></pag></infNFe></NFe>" +
            "<protNFe><infProt><nProt>135240000000001</nProt><cStat>100</cStat></infProt></protNFe></nfeProc>";

        static string XmlCancelamento() =>
            "<procEventoNFe versao=\"1.00\"><evento><infEvento Id=\"ID110111" + Chave + "01\"><CNPJ>" + Cnpj + "</CNPJ><chNFe>" + Chave + "</chNFe>" +
            "<dhEvento>2024-02-11T10:20:00-03:00</dhEvento><tpEvento>110111</tpEvento><detEvento><nProt>135240000000001</nProt>" +
            "<xJust>CLIENTE DESISTIU DA COMPRA</xJust></detEvento></infEvento></evento></procEventoNFe>";

        /// <summary>A tela de importação como o 006 a usa (SalvarXmlVenda): os XMLs de uma pasta, importados de uma vez.</summary>
        class ImportacaoDePasta : ImportarXmlVenda
        {
            public bool Importar(string pasta)
            {
                listaXmls = new List<ItemXMLBD>();
                AdicionarArquivos(pasta);
                ntGrid1.DataSource = listaXmls;
                btnImportar_Click_1(this, EventArgs.Empty);
                return listaXmls.All(x => x.BdSaved);
            }
        }

        [Fact]
        public void XML_de_NFCe_e_do_seu_cancelamento_importados_da_pasta_e_exportados_para_o_contador()
        {
            Emitente.Cnpj.Valor = "12.345.678/0001-95";
            string pasta = Path.Combine(Path.GetTempPath(), "xmlvenda" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            File.WriteAllText(Path.Combine(pasta, "venda.xml"), XmlNFCe());

            using (var tela = new ImportacaoDePasta())
            using (Janelas.AoAbrir(f => f.GetType().Name == "MessageBoxForm", f => f.Close()))
            {
                tela.Show();
                Assert.True(tela.Importar(pasta));
                File.Delete(Path.Combine(pasta, "venda.xml"));
                File.WriteAllText(Path.Combine(pasta, "cancelamento.xml"), XmlCancelamento());
                Assert.True(tela.Importar(pasta));
            }

            Vendas venda = daoVendas.BuscarNFe("65", 42, "1");
            Assert.Equal(Chave, venda.CHV_NFE);
            Assert.Equal(7m, venda.TotalLiquido);
            var item = Assert.Single(venda.VendaItens);
            Assert.Equal(("7890000000017", 2m, "T18"), (item.codbar, item.quantidade, item.cod_aliq));
            Assert.Equal("01", Assert.Single(venda.VendaPag).CodForma);
            Assert.Equal("JOSE IMPORTADO", daoClientes.BuscaPorCodigo(venda.VendaCliente.id_cliente.Value, "Teste").Nome_Razao);
            Assert.Equal("SABAO EM BARRA", daoMercadorias.BuscaCodigoSQL("7890000000017").Mercadoria.descricao);
            Assert.Equal("CLIENTE DESISTIU DA COMPRA", Assert.Single(venda.VendasCancelamento).Justificativa);

            var exportados = daoVendas.Busca_XML(new DateTime(2024, 2, 11), new DateTime(2024, 2, 11), apenasPDC_Pendente: true).Where(x => x.id == venda.id_Venda);
            Assert.Equal(new[] { "Emitido", "Cancelado" }, exportados.Select(x => x.Situacao.ToString()));
            Assert.Equal(XmlNFCe(), exportados.First().xml);
        }

        [Fact]
        public void Cancelamento_de_venda_com_troca_substitui_o_anterior_e_cancela_a_troca()
        {
            var troca = Semear.Gravar(new Acertos { Tipo = "T", Data = new DateTime(2024, 2, 12), dtModify = DateTime.Now, Obs = "Troca de tamanho" });
            Semear.Gravar(new AcertoItem { id_Acertos = troca.id_Acertos, codbar = "7891111111111", qtd = 1, ValorUnitario = 10m });
            var venda = Venda("65", 30, new DateTime(2024, 2, 12), 100, 10m);
            venda.id_troca = troca.id_Acertos;
            Semear.Gravar(venda);

            Assert.True(daoVendas.InserirCancelamento(new VendasCancelamento { IdNotaCancelada = venda.id_Venda, Justificativa = "PRIMEIRA TENTATIVA", Modelo = "65" }));
            Assert.True(daoVendas.InserirCancelamento(new VendasCancelamento { IdNotaCancelada = venda.id_Venda, Justificativa = "CLIENTE DESISTIU", Modelo = "65", IdCancelamento = "ID110111" }));

            Vendas cancelada = daoVendas.BuscarNFe(venda.id_Venda);
            var cancelamento = Assert.Single(cancelada.VendasCancelamento);
            Assert.Equal("CLIENTE DESISTIU", cancelamento.Justificativa);
            Assert.NotNull(cancelamento.DataHora);
            Assert.True(cancelada.Acertos.Cancelado);
            Assert.Equal("7891111111111", Assert.Single(cancelada.Acertos.AcertoItem).codbar);
            Assert.StartsWith("Troca de tamanho\nTroca cancelada em ", daoAcertos.BuscarAcerto(troca.id_Acertos).Obs);
            Assert.False(daoAcertos.CancelarTroca(-5));
        }
    }
}
