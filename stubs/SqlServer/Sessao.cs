// Stand-in for SQL Server (see Program.cs): one client connection: PRELOGIN, LOGIN7, SQL batches, RPC, transactions, bulk load.
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServerStandIn;

sealed class Sessao(Stream rede, Servidor srv)
{
    int pacote = 4096;
    string baseLogin;
    readonly Dictionary<string, SqliteConnection> conexoes = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<SqliteConnection, int> funcoesRegistradas = [];
    readonly HashSet<string> pontos = new(StringComparer.OrdinalIgnoreCase);
    long tranId;

    public string Base;
    public SqliteConnection Conexao;
    public Catalogo Catalogo;
    public int Trancount;
    public long Rowcount;
    public readonly Escritor Saida = new();
    public ErroSql ErroPendente;
    public bool FmtOnly;          // SET FMTONLY ON: a SELECT answers its columns only
    public string TabelaBulk;     // INSERT BULK t (...): the table of the bulk load message that follows

    public void Atender()
    {
        try
        {
            while (true)
            {
                var (tipo, status, dados) = LerMensagem();
                if (dados == null) break;
                if ((status & 0x18) != 0) Reiniciar((status & 0x10) != 0);
                switch (tipo)
                {
                    case 0x12:   // PRELOGIN: version 14.0, encryption not supported, no MARS
                        Saida.Bytes([0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF, 14, 0, 0x03, 0xE8, 0, 0, 2, 0, 0]);
                        Saida.Enviar(rede, pacote);
                        break;
                    case 0x10: Login(dados); break;
                    case 0x01: Responder(0xFD, () => { var l = new Leitor(dados); l.PularCabecalhos(); ExecutarLote(l.Ucs2((dados.Length - l.Pos) / 2)); Saida.Done(0xFD, 0, 0, 0); }); break;
                    case 0x03: Responder(0xFE, () => Rpc(dados)); break;
                    case 0x07: Responder(0xFD, () => CargaEmMassa(dados)); break;
                    case 0x0E: Responder(0xFD, () => { Transacao(dados); Saida.Done(0xFD, 0, 0, 0); }); break;
                    // An attention signal only gets a DONE with the attention bit set. Each
                    // request runs to completion before the next message is read, so unlike SQL
                    // Server, nothing is cancelled.
                    case 0x06: Saida.Done(0xFD, 0x20, 0, 0); Saida.Enviar(rede, pacote); break;
                }
            }
        }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
        finally { Fechar(); }
    }

    public void Fechar()
    {
        foreach (var c in conexoes.Values) c.Dispose();
        conexoes.Clear();
        rede?.Dispose();
    }

    (byte tipo, byte status, byte[] dados) LerMensagem()
    {
        var ms = new MemoryStream();
        byte tipo = 0, status = 0;
        byte[] cab = new byte[8];
        for (bool primeiro = true; ; primeiro = false)
        {
            try { rede.ReadExactly(cab); }
            catch (EndOfStreamException) { return (0, 0, null); }
            if (primeiro) { tipo = cab[0]; status = cab[1]; }
            byte[] corpo = new byte[(cab[2] << 8 | cab[3]) - 8];
            rede.ReadExactly(corpo);
            ms.Write(corpo);
            if ((cab[1] & 1) != 0) return (tipo, status, ms.ToArray());
        }
    }

    void Login(byte[] d)
    {
        int tamanho = BitConverter.ToInt32(d, 8);
        string nome = System.Text.Encoding.Unicode.GetString(d, BitConverter.ToUInt16(d, 68), BitConverter.ToUInt16(d, 70) * 2);
        try
        {
            Usar(nome.Length > 0 ? nome : srv.BasePadrao);
            baseLogin = Base;
            Saida.EnvChangeBinario(7, Colacao.Padrao, []);
            Saida.LoginAck();
            pacote = Math.Clamp(tamanho == 0 ? 4096 : tamanho, 512, 32767);
            Saida.EnvChange(4, pacote.ToString(), "4096");
            Saida.Done(0xFD, 0, 0, 0);
        }
        catch (ErroSql e)
        {
            Console.Error.WriteLine(e.Message);
            Saida.Erro(new ErroSql(4060, 11, $"Cannot open database \"{nome}\" requested by the login. The login failed. {e.Message}"), "127.0.0.1");
            Saida.Done(0xFD, 0x02, 0, 0);
        }
        Saida.Enviar(rede, 4096);
    }

    void Responder(byte tokenDone, Action acao)
    {
        try
        {
            AtualizarCatalogo();
            acao();
        }
        catch (Exception e) when (e is not IOException)
        {
            var erro = e as ErroSql ?? new ErroSql(50000, 16, e.Message);
            Console.Error.WriteLine($"Erro {erro.Numero}: {erro.Message}");
            Saida.Erro(erro, "127.0.0.1");
            Saida.Done(tokenDone, 0x02, 0, 0);
            if (Trancount > 0 && raw.sqlite3_get_autocommit(Conexao.Handle) != 0)
            {   // SQLite rolled the transaction back (e.g. a lock timeout): tell the client
                Trancount = 0;
                Saida.EnvChangeBinario(10, [], BitConverter.GetBytes(tranId));
            }
        }
        Saida.Enviar(rede, pacote);
    }

    public void ExecutarLote(string sql) => new Executor(this, false).Executar(TSql.Analisar(TSql.Tokens(sql)));

    void Rpc(byte[] dados)
    {
        var l = new Leitor(dados);
        l.PularCabecalhos();
        ushort n = l.UShort();
        string nome = n == 0xFFFF ? (l.UShort() == 10 ? "sp_executesql" : "?") : l.Ucs2(n);
        l.UShort();
        var pars = new List<(string nome, byte status, TipoSql tipo, object valor)>();
        while (!l.Fim)
        {
            string pn = l.BVarchar();
            byte st = l.Byte();
            object v = l.Valor(out var tp);
            pars.Add((pn, st, tp, v));
        }
        int i = 0;
        string proc = TSql.NomeObjeto(TSql.Tokens(nome), ref i);
        object ret;
        Dictionary<int, object> saidas;
        if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            var ex = new Executor(this, true);
            foreach (var p in pars.Skip(2)) ex.Vars[p.nome] = new Variavel(p.tipo, p.valor);
            ex.Executar(TSql.Analisar(TSql.Tokens(Conv.Texto(pars[0].valor))));
            ret = 0L;
            saidas = Enumerable.Range(2, Math.Max(0, pars.Count - 2)).ToDictionary(k => k, k => ex.Vars[pars[k].nome].Valor);
        }
        else (ret, saidas) = Chamar(proc, pars.Select(p => (p.nome, p.valor)).ToList());
        Saida.ReturnStatus((int)Conv.Long(ret ?? 0L));
        foreach (var (k, v) in saidas.OrderBy(x => x.Key))
            if ((pars[k].status & 1) != 0) Saida.ReturnValue(k, pars[k].nome, pars[k].tipo, pars[k].tipo.ParaSqlite(v));
        Saida.Done(0xFE, 0, 0, 0);
    }

    public (object retorno, Dictionary<int, object> saidas) Chamar(string proc, List<(string nome, object valor)> args)
    {
        if (proc.Equals("sp_tablecollations_100", StringComparison.OrdinalIgnoreCase)) { Colacoes(Conv.Texto(args[0].valor)); return (0L, []); }
        var r = Catalogo.Procedimento(proc) ?? throw new ErroSql(2812, 16, $"Could not find stored procedure '{proc}'.");
        return new Executor(this, true).Rotina(r, args);
    }

    public object ExecutarFuncao(Rotina r, object[] args)
    {
        try { return new Executor(this, true, comSaida: false).Rotina(r, args.Select(x => ((string)null, x is DBNull ? null : x)).ToList()).retorno; }
        catch (ErroSql e) { ErroPendente = e; throw; }
    }

    /// <summary>sp_tablecollations_100 N'schema.table' (SqlBulkCopy asks it before INSERT BULK): one row per column, in order.</summary>
    void Colacoes(string objeto)
    {
        string tabela = objeto[(objeto.LastIndexOf('.') + 1)..].Trim('[', ']');
        var colunas = new List<(string nome, TipoSql tipo)> { ("colid", TipoSql.Novo("int")), ("name", TipoSql.Novo("nvarchar", 128)),
            ("tds_collation", TipoSql.Novo("varbinary", 5)), ("collation_name", TipoSql.Novo("nvarchar", 128)) };
        Saida.ColMetadata(colunas);
        using var cmd = Conexao.CreateCommand();
        cmd.CommandText = "SELECT cid + 1, name FROM pragma_table_info($t)";
        cmd.Parameters.AddWithValue("$t", tabela);
        long n = 0;
        using (var r = cmd.ExecuteReader())
            for (; r.Read(); n++) Saida.Linha(colunas, [r.GetInt64(0), r.GetString(1), Colacao.Padrao, "SQL_Latin1_General_CP1_CI_AS"]);
        Saida.Done(0xFF, 0x11, 0xC1, n);
    }

    /// <summary>The bulk load message after INSERT BULK: COLMETADATA, then a ROW token per row, then DONE; the rows go into the table.</summary>
    void CargaEmMassa(byte[] dados)
    {
        var l = new Leitor(dados);
        string tabela = TabelaBulk;
        TabelaBulk = null;
        if (tabela == null || l.Byte() != 0x81) throw new ErroSql(4804, 16, "The bulk load data was not preceded by INSERT BULK.");
        int n = l.UShort();
        var tipos = new Leitor[n];
        var nomes = new string[n];
        for (int c = 0; c < n; c++)
        {
            l.Int(); l.UShort();   // user type, flags
            tipos[c] = new Leitor(dados) { Pos = l.Pos };
            byte t = dados[l.Pos];
            l.Valor(out _, soTipo: true);
            if (t is 0x22 or 0x23 or 0x63) l.UsVarchar();   // text, ntext, image: table name
            nomes[c] = l.BVarchar();
        }
        var inicios = tipos.Select(x => x.Pos).ToArray();
        using var cmd = Conexao.CreateCommand();
        cmd.CommandText = $"INSERT INTO [{tabela}] ({string.Join(", ", nomes.Select(x => $"[{x}]"))}) VALUES ({string.Join(", ", nomes.Select((_, c) => $"$p{c}"))})";
        for (int c = 0; c < n; c++) cmd.Parameters.Add(new SqliteParameter($"$p{c}", null));
        bool propria = Trancount == 0;
        if (propria) Sql("BEGIN");
        long linhas = 0;
        try
        {
            for (byte token = l.Byte(); token == 0xD1; token = l.Byte(), linhas++)
            {
                for (int c = 0; c < n; c++)
                {
                    tipos[c].Pos = inicios[c];
                    cmd.Parameters[c].Value = l.Valor(out _, tipos[c]) ?? DBNull.Value;
                }
                cmd.ExecuteNonQuery();
            }
            if (propria) Sql("COMMIT");
        }
        catch (SqliteException e)
        {
            if (propria) Sql("ROLLBACK");
            throw new ErroSql(e.SqliteExtendedErrorCode is raw.SQLITE_CONSTRAINT_PRIMARYKEY or raw.SQLITE_CONSTRAINT_UNIQUE ? 2627 : 4815, 16, $"Bulk load into {tabela} failed: {e.Message}");
        }
        Saida.Done(0xFD, 0x10, 0, linhas);
    }

    // ---- databases ----

    public void Usar(string nome)
    {
        // Names outside word characters, hyphens and spaces are reported as missing. SQL Server
        // accepts other characters in bracketed database names.
        if (!System.Text.RegularExpressions.Regex.IsMatch(nome, @"^[\w\- ]+$")) throw new ErroSql(911, 16, $"Database '{nome}' does not exist.");
        if (!conexoes.TryGetValue(nome, out var c))
            lock (srv)
            {
                // A database that does not exist is created here as an empty SQLite file and, when
                // a schema script is given, filled from that script. SQL Server would refuse to
                // open it with an error.
                bool nova = !File.Exists(srv.Arquivo(nome));
                c = srv.Abrir(nome);
                conexoes[nome] = c;
                if (nova && srv.Script != null && !nome.Equals("master", StringComparison.OrdinalIgnoreCase))
                {
                    (Conexao, Catalogo, Base) = (c, srv.Catalogo(nome, c), nome);
                    try { Esquema.CarregarScript(this, File.ReadAllText(srv.Script)); }
                    catch
                    {
                        c.Dispose(); conexoes.Remove(nome);
                        SqliteConnection.ClearAllPools();
                        foreach (var f in Directory.GetFiles(Path.GetDirectoryName(srv.Arquivo(nome)), nome + ".db*")) File.Delete(f);
                        throw;
                    }
                    Console.WriteLine($"Base {nome} criada de {srv.Script}");
                }
            }
        string antiga = Base;
        (Conexao, Base) = (c, nome);
        AtualizarCatalogo();
        Saida.EnvChange(1, nome, antiga ?? "master");
    }

    void AtualizarCatalogo()
    {
        if (Conexao == null) return;
        Catalogo = srv.Catalogo(Base, Conexao);
        if (funcoesRegistradas.GetValueOrDefault(Conexao, -1) == Catalogo.Versao) return;
        foreach (var r in Catalogo.Rotinas.Values.Where(r => r.Funcao && !r.Tabela))
            Conexao.CreateFunction(r.Nome, (object[] a) => ExecutarFuncao(r, a));
        funcoesRegistradas[Conexao] = Catalogo.Versao;
    }

    public void CatalogoAlterado()
    {
        srv.Recarregar(Base, Conexao);
        AtualizarCatalogo();
    }

    void Reiniciar(bool manterTransacao)
    {
        if (!manterTransacao && Trancount > 0) { Sql("ROLLBACK"); Trancount = 0; }
        // A reset only rolls back, returns to the login database and clears Rowcount. FmtOnly and
        // TabelaBulk stay as they were, unlike SQL Server's reset, which also restores session
        // options.
        if (baseLogin != null && conexoes.TryGetValue(baseLogin, out var c)) (Conexao, Base) = (c, baseLogin);
        Rowcount = 0;
    }

    public void Backup(string nomeBase, string arquivo)
    {
        if (!conexoes.ContainsKey(nomeBase)) { string atual = Base; Usar(nomeBase); Usar(atual); }
        try
        {
            // Any existing file is replaced. SQL Server's BACKUP appends a new backup set unless
            // told to initialize the media.
            if (File.Exists(arquivo)) File.Delete(arquivo);
            using var destino = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = arquivo, Pooling = false }.ToString());
            destino.Open();
            conexoes[nomeBase].BackupDatabase(destino);
        }
        catch (Exception e) when (e is IOException or SqliteException or UnauthorizedAccessException)
        {
            throw new ErroSql(3201, 16, $"Cannot open backup device '{arquivo}'. {e.Message}");
        }
    }

    // ---- transactions (TDS transaction manager requests and T-SQL BEGIN TRAN/COMMIT/ROLLBACK) ----

    void Sql(string sql)
    {
        using var cmd = Conexao.CreateCommand();
        cmd.CommandText = sql;
        cmd.ExecuteNonQuery();
    }

    void Transacao(byte[] dados)
    {
        var l = new Leitor(dados);
        l.PularCabecalhos();
        switch (l.UShort())
        {
            case 5: Iniciar(); break;
            case 7: if (Trancount > 0) { Trancount = 1; Confirmar(); } break;
            case 8: Desfazer(l.Fim ? null : l.BVarchar()); break;
            case 9: Salvar(l.BVarchar()); break;
            default: throw new ErroSql(8501, 16, "Distributed transactions are not supported by this stand-in.");
        }
    }

    public void Iniciar()
    {
        if (Trancount > 0) { Trancount++; return; }
        // BEGIN IMMEDIATE reserves the whole SQLite file for writing at once, unlike SQL Server's
        // row and page locks. A second session's transaction on the same database waits up to the
        // 30-second busy timeout set in Abrir, then fails.
        Sql("BEGIN IMMEDIATE");
        Trancount = 1;
        pontos.Clear();
        Saida.EnvChangeBinario(8, BitConverter.GetBytes(++tranId), []);
    }

    public void Confirmar()
    {
        if (Trancount == 0) throw new ErroSql(3902, 16, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        if (--Trancount > 0) return;
        Sql("COMMIT");
        Saida.EnvChangeBinario(9, [], BitConverter.GetBytes(tranId));
    }

    public void Desfazer(string ponto)
    {
        if (Trancount == 0) return;
        if (!string.IsNullOrEmpty(ponto) && pontos.Contains(ponto)) { Sql($"ROLLBACK TO [{ponto}]"); return; }
        Trancount = 0;
        Sql("ROLLBACK");
        Saida.EnvChangeBinario(10, [], BitConverter.GetBytes(tranId));
    }

    public void Salvar(string ponto)
    {
        Sql($"SAVEPOINT [{ponto}]");
        pontos.Add(ponto);
    }
}
