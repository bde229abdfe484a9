/*
 * Runs the DAO layer against the shared store database fixture and checks the rows it leaves
 * behind. It checks them through the DAO's own lookups, through Entities, or through raw SQL via
 * Contar and Semear.Sql. One test registers a client with phones and log rows, and another
 * registers a product and finds it by barcode. The others persist parameters in Param_Geral,
 * number NFC-e notes, and insert a TEF transaction twice. The static Login.Operador is set only
 * inside try/finally, so later tests in the same collection see it empty.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using Enterprise.Tests.BancoLoja;
using JalbeRix;
using JalbeRix.DAL;
using JalbeRix.ParametrosSQL;
using NtClass;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>Os trabalhos de 005 no banco da loja (esquema e modelo Entities de 005, no stand-in do SQL Server).</summary>
    [Collection("BancoLoja")]
    public class JalbeRixBancoTests
    {
        /// <summary>
        /// Injected by xUnit for the "BancoLoja" collection; its Servidor supplies the connection
        /// string Contar uses.
        /// </summary>
        readonly BancoDaLoja banco;

        public JalbeRixBancoTests(BancoDaLoja banco)
        {
            this.banco = banco;
        }

        int Contar(string sql, int id)
        {
            using (var c = new SqlConnection(banco.Servidor.StringConexao()))
            {
                c.Open();
                var cmd = new SqlCommand(sql, c);
                cmd.Parameters.AddWithValue("@id", id);
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        [Fact]
        public void Cliente_cadastrado_na_venda_com_dois_telefones_e_achado_por_cpf_e_por_nome_com_registro_LGPD()
        {
            var novo = new Cliente { Nome_Razao = "MARIA APARECIDA TESTE", Cpf_Cnpj = "123.456.789-09", Fisica_Juridica = 1, TipoIE = 9, Estado = "SP" };
            novo.Fone_Cliente.Add(new Fone_Cliente { Fone_Cliente1 = "(11) 3333-4444", Tipo_Telefone = (int)daoClientes.TipoFone.Prioritario });

            // The registration reads this static operator, and the test expects it in
            // Cliente.Operator; the finally resets it even if registration throws.
            Login.Operador = "CAIXA7";
            try { daoClientes.CadastrarClienteVenda(novo, "(11) 98888-7777", "Teste"); }
            finally { Login.Operador = ""; }

            Assert.NotEqual(0, novo.Id_Cliente);
            Assert.Equal("CAIXA7", Semear.Sql("SELECT Operator FROM Cliente WHERE Id_Cliente = @p0", novo.Id_Cliente));
            // Registration stored "123.456.789-09" but the search gets "12345678909", so the
            // single match shows punctuation is ignored when comparing.
            var porCpf = daoClientes.BuscaPorCpfCnpj("12345678909", "Teste");
            var cliente = Assert.Single(porCpf);
            Assert.Equal(novo.Id_Cliente, cliente.Id_Cliente);
            Assert.Equal("MARIA APARECIDA TESTE", cliente.Nome_Razao);
            // O telefone da venda fica prioritário; o do cadastro passa a "Outro".
            var fones = cliente.Fone_Cliente.OrderBy(f => f.Id_Fone_Cliente).ToList();
            Assert.Equal(2, fones.Count);
            Assert.Equal(new[] { "(11) 3333-4444", "(11) 98888-7777" }, fones.Select(f => f.Fone_Cliente1));
            Assert.Equal(new[] { (int)daoClientes.TipoFone.Outro, (int)daoClientes.TipoFone.Prioritario }, fones.Select(f => f.Tipo_Telefone));

            var porNome = daoClientes.BuscaPorNome("aparecida", "Teste");
            Assert.Contains(porNome, c => c.Id_Cliente == novo.Id_Cliente && c.Fone_Cliente.Count == 2);

            // Pessoa física: o cadastro e cada busca deixam uma linha em ClienteLOG (as buscas gravam em segundo plano).
            int registros = 0;
            // Polls up to 100 times with a 100 ms sleep in the loop's step (about 10 s) until
            // three rows appear: one from the registration and one each from the CPF and name
            // searches.
            for (int i = 0; i < 100 && registros < 3; i++, Thread.Sleep(100))
                registros = Contar("SELECT COUNT(*) FROM ClienteLOG l JOIN LGPD_Log g ON g.id_LGPD_Log = l.id_LGPD_Log WHERE l.id_Cliente = @id", novo.Id_Cliente);
            Assert.Equal(3, registros);
        }

        [Fact]
        public void Mercadoria_nova_com_item_e_codigo_de_barras_achada_pelo_codigo()
        {
            // The unit goes in as "lt" and comes back as "LT" through the Unidade navigation
            // property.
            Assert.True(daoMercadorias.CadastrarNovaMercadoria("7891234500017", "CERVEJA LATA 350ML", 4.99m, "0", "lt", 18m, "00", "22030000"));

            M_Item item = daoMercadorias.BuscaCodigoSQL("7891234500017");
            Assert.NotNull(item);
            Assert.Equal("CERVEJA LATA 350ML", item.Mercadoria.descricao);
            Assert.Equal(4.99m, item.Mercadoria.venda);
            Assert.Equal("22030000", item.Mercadoria.clas_fisc);
            Assert.Equal("LT", item.Mercadoria.Unidade.sigla_unid);
            Assert.Equal("00", item.Mercadoria.Aliquota.cst);
            Assert.Equal(18m, item.Mercadoria.Aliquota.Valor);

            // "78912345" is only a prefix of the barcode, so BuscarPorCodigo matches partially
            // while BuscaCodigoSQL needs the full code and returns null for an unknown one.
            var lista = daoMercadorias.BuscarPorCodigo("78912345");
            var achada = Assert.Single(lista);
            Assert.Equal(item.id_mitem, achada.id_mitem);
            Assert.Equal("CERVEJA LATA 350ML", achada.descricao);
            Assert.Null(daoMercadorias.BuscaCodigoSQL("7891234599999"));
        }

        [Fact]
        public void Parametros_global_e_por_maquina_lidos_e_gravados_em_Param_Geral()
        {
            // The third argument is what Valor returns while no row exists; the second chooses a
            // per-machine row instead of the global one.
            var global = new ParametroSQL_decimal("Teste.ValorGlobal", false, 1.5m);
            Assert.Equal(1.5m, global.Valor);
            global.Valor = 12.75m;
            // A new instance rereads the database, proving the setter wrote the row.
            Assert.Equal(12.75m, new ParametroSQL_decimal("Teste.ValorGlobal", false, 1.5m).Valor);

            var maquina = new ParametroSQL_bool("Teste.DaMaquina", true, false);
            maquina.Valor = true;
            Assert.True(new ParametroSQL_bool("Teste.DaMaquina", true, false).Valor);
            // A linha é desta máquina: a configuração global de mesmo nome continua no padrão.
            Assert.False(new ParametroSQL_bool("Teste.DaMaquina", false, false).Valor);
            // LerParametro returns ".T." while the stored text is "L.T.", so the leading letter (N
            // for decimal, L for bool) marks the type and is stripped on read.
            Assert.Equal(".T.", new daoParamGeral().LerParametro("Teste.DaMaquina"));

            using (var db = new Entities(WelroRelSQL.StringConnection()))
            {
                // Global rows carry an empty ntNumeroHD; the per-machine row carries
                // ProtNt.dadosProtecao.NumeroHD.
                Assert.Equal("N12.75", db.Param_Geral.Single(p => p.NomeParametro == "Teste.ValorGlobal" && p.ntNumeroHD == "").ValorParam);
                Assert.Equal("L.T.", db.Param_Geral.Single(p => p.NomeParametro == "Teste.DaMaquina").ValorParam);
                Assert.Equal(ProtNt.dadosProtecao.NumeroHD, db.Param_Geral.Single(p => p.NomeParametro == "Teste.DaMaquina").ntNumeroHD);
            }
        }

        [Fact]
        public void Numeracao_da_NFCe_comeca_em_1_e_segue()
        {
            // Deleting the model 65 rows makes numbering start from scratch regardless of what
            // earlier tests in the shared database emitted.
            using (var db = new Entities(WelroRelSQL.StringConnection()))
            {
                // Loja que ainda não emitiu NFC-e: sem linha do modelo 65 em SequenciaNFe.
                db.SequenciaNFe.RemoveRange(db.SequenciaNFe.Where(s => s.modelo == 65));
                db.SaveChanges();
            }
            int serie = 0, nota = 0, chave = 0, serie2 = 0, nota2 = 0, chave2 = 0;

            // Each call fills the ref arguments and consumes one number, so after notes 1 and 2
            // the stored next number is 3, series stays 1 and the key is an eight-digit number.
            Assert.True(daoNFe.GerarNumeracaoNFce(ref serie, ref nota, ref chave));
            Assert.True(daoNFe.GerarNumeracaoNFce(ref serie2, ref nota2, ref chave2));

            Assert.Equal(new[] { 1, 2 }, new[] { nota, nota2 });
            Assert.Equal(new[] { 1, 1 }, new[] { serie, serie2 });
            Assert.InRange(chave, 10000000, 99999999);
            using (var db = new Entities(WelroRelSQL.StringConnection()))
                Assert.Equal(3, db.SequenciaNFe.Single(s => s.modelo == 65).ProximoNumeroNota);
        }

        [Fact]
        public void Transacao_TEF_repetida_da_erro_de_chave_duplicada_sem_nova_tentativa()
        {
            // A Func builds a new entity per insert with the same key fields (id_emissor, coo,
            // coo_cupom_tef, cro) that BuscaPorPK uses.
            Func<TefVenda> transacao = () => new TefVenda
            {
                id_emissor = "CAIXA01", coo = 321, coo_cupom_tef = 322, cro = 1, DTransacao = DateTime.Now, DtModify = DateTime.Now,
                valor = 50m, rede = "REDE", NSU = "000123", Administradora = "VISA", Operacao = "CRT", Origem = "TEF", Operator = "Teste",
            };
            Assert.True(daoUtil.TrataErroSQL(() => daoRetaguarda.TefVenda.Insert(transacao())));

            // 2627 is SQL Server's primary key or unique constraint violation; TrataErroSQL lets
            // it propagate instead of returning, and the first row stays in place.
            var erro = Assert.Throws<SqlException>(() => daoUtil.TrataErroSQL(() => daoRetaguarda.TefVenda.Insert(transacao())));

            Assert.Equal(2627, erro.Number);
            Assert.NotNull(daoRetaguarda.TefVenda.BuscaPorPK("CAIXA01", 321, 322, 1));
        }
    }
}
