// Stand-in for Microsoft SQL Server on machines that have none (the suite's programs and tests use it; it is not part of them).
// It listens on a loopback TCP port and speaks TDS 7.4 without encryption to System.Data.SqlClient (Mono's managed one),
// runs the T-SQL it receives (SQL batches, sp_executesql, stored procedures, transactions) on SQLite, one file per database
// in the data folder, and answers with the column types the schema declares. A new database is created from the T-SQL
// schema script (batches split on GO lines).
//   dotnet SqlServer.dll [--port 1433] [--data <folder>] [--schema <script.sql>] [--database <database created at start>]
// --port 0 takes a free port; the line "Ouvindo em 127.0.0.1:<port>" tells which.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

sealed class Servidor
{
    public string Pasta = "data", Script, BasePadrao = "master";
    readonly ConcurrentDictionary<string, Catalogo> catalogos = new(StringComparer.OrdinalIgnoreCase);
    int versao;

    static int Main(string[] args)
    {
        var srv = new Servidor();
        int porta = 1433;
        for (int i = 0; i + 1 < args.Length; i += 2)
            switch (args[i])
            {
                case "--port": porta = int.Parse(args[i + 1]); break;
                case "--data": srv.Pasta = args[i + 1]; break;
                case "--schema": srv.Script = Path.GetFullPath(args[i + 1]); break;
                case "--database": srv.BasePadrao = args[i + 1]; break;
                default: Console.Error.WriteLine($"Opção desconhecida: {args[i]}"); return 2;
            }
        Directory.CreateDirectory(srv.Pasta);
        if (srv.Script != null && !File.Exists(srv.Script)) { Console.Error.WriteLine($"Script não encontrado: {srv.Script}"); return 2; }
        try
        {
            var inicial = new Sessao(null, srv);
            inicial.Usar(srv.BasePadrao);
            inicial.Fechar();
        }
        catch (ErroSql e) { Console.Error.WriteLine($"Erro ao criar a base {srv.BasePadrao}: {e.Message}"); return 1; }
        var ouvinte = new TcpListener(IPAddress.Loopback, porta);
        ouvinte.Start();
        Console.WriteLine($"Ouvindo em 127.0.0.1:{((IPEndPoint)ouvinte.LocalEndpoint).Port}");
        while (true)
        {
            var cliente = ouvinte.AcceptTcpClient();
            cliente.NoDelay = true;
            new Thread(() => new Sessao(cliente.GetStream(), srv).Atender()) { IsBackground = true }.Start();
        }
    }

    public string Arquivo(string nome) => Path.Combine(Path.GetFullPath(Pasta), nome + ".db");

    public SqliteConnection Abrir(string nome)
    {
        var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Arquivo(nome), Pooling = false }.ToString());
        c.Open();
        using (var cmd = c.CreateCommand())
        {
            cmd.CommandText = "PRAGMA journal_mode = WAL; PRAGMA busy_timeout = 30000; PRAGMA foreign_keys = ON; " +
                              "CREATE TABLE IF NOT EXISTS __tsql (nome TEXT PRIMARY KEY COLLATE NOCASE, tipo TEXT, definicao TEXT)";
            cmd.ExecuteNonQuery();
        }
        FuncoesTSql.Registrar(c);
        c.CreateFunction("db_name", () => nome);
        c.CreateFunction("db_id", (string n) => File.Exists(Arquivo(n ?? nome)) ? 1L : (long?)null);
        return c;
    }

    public Catalogo Catalogo(string nome, SqliteConnection c) => catalogos.GetOrAdd(nome, _ => SqlServerStandIn.Catalogo.Carregar(c, Interlocked.Increment(ref versao)));

    public void Recarregar(string nome, SqliteConnection c) => catalogos[nome] = SqlServerStandIn.Catalogo.Carregar(c, Interlocked.Increment(ref versao));
}
