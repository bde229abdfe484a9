using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Enterprise.Tests.SqlServer;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The SQL Server stand-in through Mono's System.Data.SqlClient, as the data layer will use it.</summary>
    public class SqlServerTests : IDisposable
    {
        const string Schema = @"
CREATE TABLE [dbo].[Cliente](
    [Id_Cliente] [int] IDENTITY(1,1) NOT NULL,
    [Nome_Razao] [varchar](60) NOT NULL,
    [Limite] [decimal](12, 2) NULL CONSTRAINT [DF_Cliente_Limite] DEFAULT ((0)),
    [Ativo] [bit] NOT NULL,
    [Dt_Cadastro] [datetime] NULL,
 CONSTRAINT [PK_Cliente] PRIMARY KEY CLUSTERED ([Id_Cliente] ASC) WITH (PAD_INDEX = OFF) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[SequenciaNFe]([modelo] [int] NOT NULL, [ProximoNumeroNota] [int] NULL,
 CONSTRAINT [PK_SequenciaNFe] PRIMARY KEY CLUSTERED ([modelo] ASC))
GO
CREATE PROCEDURE [dbo].[sp_ProximoNumero] @pModelo int, @pNumero int OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    SELECT @pNumero = ProximoNumeroNota FROM SequenciaNFe WHERE modelo = @pModelo
    IF @pNumero IS NULL
        RAISERROR('Modelo %d sem sequência', 16, 1, @pModelo)
    UPDATE SequenciaNFe SET ProximoNumeroNota = ProximoNumeroNota + 1 WHERE modelo = @pModelo
END
GO
INSERT INTO SequenciaNFe (modelo, ProximoNumeroNota) VALUES (65, 41)
";
        readonly string arquivoSchema = Path.GetTempFileName();
        readonly ServidorSql servidor;

        public SqlServerTests()
        {
            File.WriteAllText(arquivoSchema, Schema);
            servidor = ServidorSql.Iniciar(arquivoSchema, "Loja");
        }

        public void Dispose()
        {
            servidor.Dispose();
            File.Delete(arquivoSchema);
        }

        [Fact]
        public void GravaLeEDesfazComOsTiposDoEsquema()
        {
            using (var c = new SqlConnection(servidor.StringConexao()))
            {
                c.Open();
                var insert = new SqlCommand("INSERT INTO Cliente (Nome_Razao, Limite, Ativo, Dt_Cadastro) VALUES (@nome, @limite, @ativo, @dt); SET @id = @@identity", c);
                insert.Parameters.AddWithValue("@nome", "João da Silva");
                insert.Parameters.AddWithValue("@limite", 150.255m);
                insert.Parameters.AddWithValue("@ativo", true);
                insert.Parameters.AddWithValue("@dt", new DateTime(2024, 3, 5, 14, 30, 0));
                var id = insert.Parameters.Add("@id", SqlDbType.Int);
                id.Direction = ParameterDirection.Output;
                Assert.Equal(1, insert.ExecuteNonQuery());
                Assert.Equal(1, id.Value);

                // EF6's insert with an identity key, then its query shape (sp_executesql, TOP, [Extent1] aliases)
                var ef = new SqlCommand("INSERT [dbo].[Cliente]([Nome_Razao], [Ativo])\r\nVALUES (@0, @1)\r\nSELECT [Id_Cliente]\r\nFROM [dbo].[Cliente]\r\nWHERE @@ROWCOUNT > 0 AND [Id_Cliente] = scope_identity()", c);
                ef.Parameters.AddWithValue("@0", "Maria");
                ef.Parameters.AddWithValue("@1", false);
                Assert.Equal(2, ef.ExecuteScalar());
                var select = new SqlCommand("SELECT TOP (1) [Extent1].[Id_Cliente] AS [Id_Cliente], [Extent1].[Nome_Razao] AS [Nome_Razao], [Extent1].[Limite] AS [Limite], " +
                    "[Extent1].[Ativo] AS [Ativo], [Extent1].[Dt_Cadastro] AS [Dt_Cadastro] FROM [dbo].[Cliente] AS [Extent1] WHERE [Extent1].[Nome_Razao] LIKE @p__linq__0 ESCAPE N'~' ORDER BY [Extent1].[Id_Cliente] DESC", c);
                select.Parameters.AddWithValue("@p__linq__0", "JOÃO%");
                using (var r = select.ExecuteReader())
                {
                    Assert.True(r.Read());
                    Assert.Equal(1, r.GetInt32(0));
                    Assert.Equal("João da Silva", r.GetString(1));
                    Assert.Equal(150.26m, r.GetDecimal(2));
                    Assert.True(r.GetBoolean(3));
                    Assert.Equal(new DateTime(2024, 3, 5, 14, 30, 0), r.GetDateTime(4));
                    Assert.False(r.Read());
                }

                using (var tx = c.BeginTransaction())
                {
                    Assert.Equal(2, new SqlCommand("DELETE FROM Cliente", c, tx).ExecuteNonQuery());
                    tx.Rollback();
                }
                Assert.Equal(2, new SqlCommand("SELECT COUNT(*) FROM Cliente", c).ExecuteScalar());

                var proc = new SqlCommand("dbo.sp_ProximoNumero", c) { CommandType = CommandType.StoredProcedure };
                proc.Parameters.AddWithValue("@pModelo", 65);
                var numero = proc.Parameters.Add("@pNumero", SqlDbType.Int);
                numero.Direction = ParameterDirection.Output;
                proc.ExecuteNonQuery();
                Assert.Equal(41, numero.Value);
                proc.ExecuteNonQuery();
                Assert.Equal(42, numero.Value);
            }
        }

        [Fact]
        public void ErrosChegamComoSqlExceptionComONumero()
        {
            using (var c = new SqlConnection(servidor.StringConexao()))
            {
                c.Open();
                var duplicado = Assert.Throws<SqlException>(() => new SqlCommand("INSERT INTO SequenciaNFe (modelo, ProximoNumeroNota) VALUES (65, 1)", c).ExecuteNonQuery());
                Assert.Equal(2627, duplicado.Number);

                var proc = new SqlCommand("sp_ProximoNumero", c) { CommandType = CommandType.StoredProcedure };
                proc.Parameters.AddWithValue("@pModelo", 55);
                proc.Parameters.Add("@pNumero", SqlDbType.Int).Direction = ParameterDirection.Output;
                var semSequencia = Assert.Throws<SqlException>(() => proc.ExecuteNonQuery());
                Assert.Equal(16, semSequencia.Class);
                Assert.Contains("Modelo 55", semSequencia.Message);
            }
        }
    }
}
