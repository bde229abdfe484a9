// O banco da loja para os testes: o stand-in do SQL Server (stubs/SqlServer) com o esquema de 005
// (005_JalbeRix/Database/JalbeRix.sql), e o Comum/Parconex.ini onde os programas o leem (..\comum\, relativo à pasta
// atual; sob Mono, uma pasta com esse nome), apontando para a porta do stand-in. Os testes que usam o banco ficam na
// coleção "BancoLoja": um banco para todos, um teste de cada vez (a conexão JetLojaSQL/WelroRelSQL é estática).
using System;
using System.IO;
using Enterprise.Tests.SqlServer;
using JalbeRix;
using Xunit;

namespace Enterprise.Tests.BancoLoja
{
    public sealed class BancoDaLoja : IDisposable
    {
        public ServidorSql Servidor { get; }

        public BancoDaLoja()
        {
            string raiz = ServidorSql.RaizRepositorio();
            Servidor = ServidorSql.Iniciar(Path.Combine(raiz, "005_JalbeRix", "Database", "JalbeRix.sql"), "JetLoja");
            // The copied file names port 1433. Only this exact text is replaced with the started
            // server's port, so any other spelling in the file leaves the programs on 1433.
            string parconex = File.ReadAllText(Path.Combine(raiz, "Comum", "Parconex.ini"))
                .Replace("Servidor=127.0.0.1,1433", "Servidor=127.0.0.1," + Servidor.Porta);
            Directory.CreateDirectory(@"..\comum\");
            File.WriteAllText(Path.Combine(@"..\comum\", "Parconex.ini"), parconex);
            // The file has to be written first. The connection read here is static and shared by
            // every test in the collection.
            JetLojaSQL.LerParconex();
        }

        public void Dispose() => Servidor.Dispose();
    }

    [CollectionDefinition("BancoLoja")]
    public class ColecaoBancoLoja : ICollectionFixture<BancoDaLoja> { }
}
