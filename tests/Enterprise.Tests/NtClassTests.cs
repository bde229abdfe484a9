using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using NtClass;
using NtClass.Code;
using Xunit;

namespace Enterprise.Tests
{
    public class NtClassTests
    {
        [Fact]
        public void StrExtract_e_ChrTran_seguem_as_regras_de_delimitador_ocorrencia_e_troca()
        {
            string xml = "<a><CFe>um</CFe><CFe>dois</CFe></a>";
            Assert.Equal("um", Util.StrExtract(xml, "<CFe>", "</CFe>", 1, false, false));
            Assert.Equal("<CFe>dois</CFe>", Util.StrExtract(xml, "<CFe>", "</CFe>", 2, false, true));
            Assert.Equal("", Util.StrExtract(xml, "<CFe>", "</CFe>", 3, false, false));
            Assert.Equal("dois", Util.StrExtract(xml, "<cfe>", "</cfe>", 2, true, false));
            Assert.Equal("", Util.StrExtract(xml, "<cfe>", "</cfe>", 1, false, false));
            Assert.Equal("", Util.StrExtract("<x>sem fim", "<x>", "</x>", 1, false, false));
            Assert.Equal("Id=\"CFe123\"", "<infCFe Id=\"CFe123\">".StrExtract("<infCFe ", ">"));
            Assert.Equal("123", "<infCFe Id=\"CFe123\">".StrExtract("CFe", "\"", 2));

            Assert.Equal("12345678000195", Util.ChrTran("12.345.678/0001-95", " .,-/", ""));
            Assert.Equal("a-b-c", Util.ChrTran("a b_c", " _", "--"));
            Assert.Equal("abc", Util.ChrTran("aXbYc", "XY", ""));
            Assert.Equal("", Util.ChrTran(null, "a", ""));
            Assert.Equal("SAO JOAO", Util.TiraAcentos("SÃO JOÃO"));
        }

        [Fact]
        public void CalcularAT_arredonda_ou_trunca_conforme_o_tipo()
        {
            Assert.Equal(2.35m, Util.calcularAT(Util.TipoCalculo.Normal, 2.345m));
            Assert.Equal(2.34m, Util.calcularAT(Util.TipoCalculo.Financeiro, 2.349m));
            Assert.Equal(1.234m, Util.calcularAT(Util.TipoCalculo.Peso_kg, 1.2349m, 3));
        }

        [Fact]
        public void Digitos_verificadores_de_CPF_CNPJ_e_GTIN()
        {
            Assert.True(Validacao.IsCpf("529.982.247-25"));
            Assert.False(Validacao.IsCpf("529.982.247-24"));
            Assert.False(Validacao.IsCpf("111.111.111-11"));
            Assert.True(Validacao.IsCnpj("11.222.333/0001-81"));
            Assert.False(Validacao.IsCnpj("11.222.333/0001-80"));
            Assert.False(Validacao.IsCnpj("1122233300018"));

            Assert.True(EAN.IsValidGtin("7891000315507"));
            Assert.False("7891000315508".IsValidGtin(false));
            Assert.True("96385074".IsValidGtin());
            Assert.False("".IsValidGtin(false));
            Assert.False("78910003155A7".IsValidGtin());
        }

        [Fact]
        public void LerDBF_le_campos_e_filtra_pelo_criterio()
        {
            string arquivo = Path.Combine(Path.GetTempPath(), "municipios" + Guid.NewGuid().ToString("N"));
            EscreverDbf(arquivo + ".dbf", new[] { "UF", "CODIGO", "NOME" }, new[] { 2, 7, 20 }, new[]
            {
                new[] { "SP", "3550308", "SAO PAULO" },
                new[] { "RJ", "3304557", "RIO DE JANEIRO" },
                new[] { "SP", "3509502", "CAMPINAS" },
            }, excluido: 1);
            try
            {
                DataTable todos = Util.LerDBF(arquivo, "*", "");
                Assert.Equal(2, todos.Rows.Count);
                DataTable sp = Util.LerDBF(arquivo, "nome, codigo", " WHERE uf = 'SP' AND nome = 'CAMPINAS' ");
                Assert.Single(sp.Rows);
                Assert.Equal("CAMPINAS", sp.Rows[0][0]);
                Assert.Equal("3509502", sp.Rows[0][1]);
            }
            finally
            {
                File.Delete(arquivo + ".dbf");
            }
        }

        [Fact]
        public void Parconex_monta_as_strings_de_conexao_da_secao_do_arquivo()
        {
            string pasta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            File.WriteAllText(Path.Combine(pasta, Parconex.NomeArquivo),
                "[Outra]\nServidor=errado\n[Retaguarda]\nServidor=SRV\\SQLEXPRESS\nBaseDados=JetLoja\nUsuario=sa\nSenha=s3nha\n");
            Parconex p = new Parconex("Retaguarda");
            p.LerParconex(pasta + Path.DirectorySeparatorChar);

            Assert.Equal("SRV\\SQLEXPRESS", p.Servidor);
            var ado = new System.Data.SqlClient.SqlConnectionStringBuilder(p.AdoStringConnection());
            Assert.Equal("JetLoja", ado.InitialCatalog);
            Assert.Equal("sa", ado.UserID);
            Assert.Equal("s3nha", ado.Password);
            var ef = new System.Data.Entity.Core.EntityClient.EntityConnectionStringBuilder(p.StringConnection());
            Assert.Equal("System.Data.SqlClient", ef.Provider);
            Assert.Equal(p.AdoStringConnection(), ef.ProviderConnectionString);
            Assert.Contains("Entities.csdl", ef.Metadata);
            Assert.Contains("Database=JetLoja;Uid=sa;Pwd=s3nha", p.OdbcStringConnection());

            Parconex semArquivo = new Parconex("Retaguarda");
            semArquivo.LerParconex(Path.Combine(pasta, "nada"));
            Assert.False(semArquivo.TestarConexão());
            Assert.NotEqual("", semArquivo.TestarConexão_MensagemErro);
        }

        /// <summary>Escreve um arquivo dBase III com campos caractere; o registro "excluido" fica marcado como apagado.</summary>
        internal static void EscreverDbf(string arquivo, string[] campos, int[] tamanhos, string[][] registros, int excluido = -1)
        {
            Encoding enc = Encoding.ASCII;
            int tamRegistro = 1;
            foreach (int t in tamanhos) tamRegistro += t;
            using (BinaryWriter w = new BinaryWriter(File.Create(arquivo)))
            {
                w.Write((byte)3); w.Write((byte)124); w.Write((byte)1); w.Write((byte)1);
                w.Write(registros.Length);
                w.Write((short)(32 + 32 * campos.Length + 1));
                w.Write((short)tamRegistro);
                w.Write(new byte[20]);
                for (int i = 0; i < campos.Length; i++)
                {
                    w.Write(enc.GetBytes(campos[i].PadRight(11, '\0')));
                    w.Write((byte)'C'); w.Write(new byte[4]);
                    w.Write((byte)tamanhos[i]); w.Write((byte)0); w.Write(new byte[14]);
                }
                w.Write((byte)0x0D);
                for (int r = 0; r < registros.Length; r++)
                {
                    w.Write((byte)(r == excluido ? '*' : ' '));
                    for (int i = 0; i < campos.Length; i++)
                        w.Write(enc.GetBytes(registros[r][i].PadRight(tamanhos[i])));
                }
                w.Write((byte)0x1A);
            }
        }
    }

    [CollectionDefinition("Licenca", DisableParallelization = true)]
    public class LicencaColecao
    {
    }

    /// <summary>Alone: Inic shows its message box, which the window tests that watch the open dialogs would see.</summary>
    [Collection("Licenca")]
    public class ProtNtTests
    {
        [Fact]
        public void ProtNt_recusa_sem_licenca_do_fabricante()
        {
            string pasta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            File.WriteAllText(Path.Combine(pasta, "JETLOJA.NTX"), "Plena;2099-12-31");

            ProtNt.CarregarNTX(pasta);
            Assert.NotEqual(ProtNt.TipoLicenca.Plena, ProtNt.dadosProtecao.Tipo);
            Assert.NotEqual(ProtNt.TipoLicenca.AvalMensal, ProtNt.dadosProtecao.Tipo);
            Assert.False(string.IsNullOrEmpty(ProtNt.dadosProtecao.NumeroHD));
            TextWriter erro = Console.Error;
            StringWriter mensagem = new StringWriter();
            Console.SetError(mensagem);
            try
            {
                Assert.False(ProtNt.Inic(new ProtNt.DadosSistema { CodigoSistema = 10, NomeSistema = "Teste" }, pasta));
            }
            finally
            {
                Console.SetError(erro);
            }
            Assert.Contains("Licença não encontrada para Teste", mensagem.ToString());
        }
    }
}
