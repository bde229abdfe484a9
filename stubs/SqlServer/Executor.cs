// Stand-in for SQL Server (see Program.cs): runs T-SQL statements on SQLite, keeping variables, procedures and functions.
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServerStandIn;

sealed class Parametro
{
    public string Nome;
    public TipoSql Tipo;
    public List<Token> Padrao;
    public bool Saida;
}

/// <summary>A stored procedure, a scalar function or an inline table-valued function of the schema.</summary>
sealed class Rotina
{
    public string Nome;
    public bool Funcao, Tabela;
    public TipoSql Retorno;
    public List<Parametro> Parametros = [];
    public List<Token> Corpo;
    public List<Instrucao> Instrucoes;

    /// <summary>Reads "CREATE [OR ALTER] PROC|FUNCTION name [(]params[)] [RETURNS x] AS body".</summary>
    public static Rotina De(List<Token> t)
    {
        int i = 1;
        if (t[i].E("OR")) i += 2;
        var r = new Rotina { Funcao = t[i].E("FUNCTION") };
        i++;
        r.Nome = TSql.NomeObjeto(t, ref i);
        i++;
        int fimParametros = i;
        for (int prof = 0; fimParametros < t.Count; fimParametros++)
        {
            if (t[fimParametros].S("(")) prof++;
            else if (t[fimParametros].S(")")) prof--;
            else if (prof == 0 && (t[fimParametros].E("AS") || t[fimParametros].E("RETURNS") || t[fimParametros].E("WITH"))) break;
        }
        int a = i, b = fimParametros;
        if (a < b && t[a].S("(") && TSql.Fecha(t, a) == b - 1) { a++; b--; }
        if (a < b)
            foreach (var p in TSql.Virgulas(t, a, b))
            {
                var par = new Parametro { Nome = p[0].Texto };
                int k = 1;
                if (k < p.Count && p[k].E("AS")) k++;
                var tipo = new List<Token>();
                while (k < p.Count && !p[k].S("=") && !p[k].E("OUT") && !p[k].E("OUTPUT") && !p[k].E("READONLY") && !p[k].E("VARYING")) tipo.Add(p[k++]);
                par.Tipo = TipoSql.De(string.Concat(tipo.Select(x => x.Texto)));
                if (k < p.Count && p[k].S("="))
                {
                    par.Padrao = [];
                    for (k++; k < p.Count && !p[k].E("OUT") && !p[k].E("OUTPUT"); k++) par.Padrao.Add(p[k]);
                }
                par.Saida = p.Any(x => x.E("OUT") || x.E("OUTPUT"));
                r.Parametros.Add(par);
            }
        i = fimParametros;
        if (t[i].E("RETURNS"))
        {
            i++;
            if (t[i].E("TABLE")) { r.Tabela = true; i++; }
            else
            {
                int ini = i;
                while (!t[i].E("AS") && !t[i].E("WITH") && !t[i].E("BEGIN")) i++;
                r.Retorno = TipoSql.De(string.Concat(t.Skip(ini).Take(i - ini).Select(x => x.Texto)));
            }
        }
        while (i < t.Count && !t[i].E("AS") && !t[i].E("BEGIN")) i++;
        if (i < t.Count && t[i].E("AS")) i++;
        r.Corpo = t.Skip(i).ToList();
        if (r.Tabela)
        {
            if (r.Corpo.Count > 0 && r.Corpo[0].E("RETURN")) r.Corpo.RemoveAt(0);
            if (r.Corpo.Count > 0 && r.Corpo[0].S("(") && TSql.Fecha(r.Corpo, 0) == r.Corpo.Count - 1) r.Corpo = r.Corpo.Skip(1).Take(r.Corpo.Count - 2).ToList();
        }
        else r.Instrucoes = TSql.Analisar(r.Corpo);
        return r;
    }
}

/// <summary>What the stand-in knows of one database beyond SQLite's own catalogue: T-SQL column types, procedures, functions.</summary>
sealed class Catalogo
{
    public readonly Dictionary<string, Dictionary<string, TipoSql>> Colunas = new(StringComparer.OrdinalIgnoreCase);
    public readonly Dictionary<string, Rotina> Rotinas = new(StringComparer.OrdinalIgnoreCase);
    public int Versao;

    public Rotina Funcao(string nome) => Rotinas.TryGetValue(nome, out var r) && r.Funcao ? r : null;
    public Rotina Procedimento(string nome) => Rotinas.TryGetValue(nome, out var r) && !r.Funcao ? r : null;

    public TipoSql TipoColuna(string tabela, string coluna) =>
        tabela != null && coluna != null && Colunas.TryGetValue(tabela, out var c) && c.TryGetValue(coluna, out var t) ? t : null;

    /// <summary>The type of a column known only by name: from the tables (and views) the statement names first, else from any.</summary>
    public TipoSql TipoColunaQualquer(string coluna, ICollection<string> preferidas) =>
        Colunas.Where(c => preferidas.Contains(c.Key)).Concat(Colunas).Select(c => c.Value.GetValueOrDefault(coluna)).FirstOrDefault(t => t != null);

    public static Catalogo Carregar(SqliteConnection c, int versao)
    {
        var cat = new Catalogo { Versao = versao };
        using var cmd = c.CreateCommand();
        cmd.CommandText = "SELECT nome, tipo, definicao FROM __tsql";
        using var r = cmd.ExecuteReader();
        while (r.Read())
        {
            string nome = r.GetString(0), tipo = r.GetString(1), def = r.GetString(2);
            if (tipo == "U")
                cat.Colunas[nome] = def.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split('\t'))
                    .ToDictionary(p => p[0], p => TipoSql.De(p[1]), StringComparer.OrdinalIgnoreCase);
            else
            {
                try { cat.Rotinas[nome] = Rotina.De(TSql.Tokens(def)); }
                catch (Exception e) { Console.Error.WriteLine($"Rotina {nome} ignorada: {e.Message}"); }
            }
        }
        return cat;
    }
}

sealed class Retorno(object valor) : Exception { public readonly object Valor = valor; }
sealed class Interrupcao(bool continuar) : Exception { public readonly bool Continuar = continuar; }

sealed class Variavel(TipoSql tipo, object valor)
{
    public TipoSql Tipo = tipo;
    public object Valor = valor;
}

/// <summary>Runs statements for one scope (a batch, a procedure or a function body).</summary>
sealed class Executor(Sessao s, bool emProcedimento, bool comSaida = true)
{
    public readonly Dictionary<string, Variavel> Vars = new(StringComparer.OrdinalIgnoreCase);
    bool nocount;

    Escritor Saida => comSaida ? s.Saida : null;
    Catalogo Cat => s.Catalogo;
    sqlite3 Db => s.Conexao.Handle;

    public object Executar(List<Instrucao> itens)
    {
        try { foreach (var i in itens) Executar(i); }
        catch (Retorno r) { return r.Valor; }
        return null;
    }

    void Executar(Instrucao i)
    {
        switch (i)
        {
            case Bloco b: foreach (var x in b.Itens) Executar(x); break;
            case Se se:
                if (Condicao(se.Condicao)) Executar(se.Entao);
                else if (se.Senao != null) Executar(se.Senao);
                break;
            case Enquanto w:
                while (Condicao(w.Condicao))
                {
                    try { Executar(w.Corpo); }
                    catch (Interrupcao x) { if (!x.Continuar) break; }
                }
                break;
            case Simples st: Instrucao(st.T); break;
        }
    }

    Reescritor NovoReescritor() => new(Cat, n => Vars.TryGetValue(n, out var v) ? v.Valor : null);

    bool Condicao(List<Token> cond)
    {
        var rw = NovoReescritor();
        return Conv.Long(Escalar("SELECT CASE WHEN " + rw.Reescrever(cond) + " THEN 1 ELSE 0 END") ?? 0L) == 1;
    }

    public object Avaliar(List<Token> expr)
    {
        if (expr.Count == 1 && expr[0].E("NULL")) return null;
        return Escalar("SELECT " + NovoReescritor().Reescrever(expr));
    }

    object Escalar(string sql)
    {
        object r = null;
        Consultar(sql, st => { if (r == null) r = Coluna(st, 0); });
        return r;
    }

    void Atribuir(string nome, object valor)
    {
        if (!Vars.TryGetValue(nome, out var v)) throw new ErroSql(137, 15, $"Must declare the scalar variable \"{nome}\".");
        v.Valor = v.Tipo == null ? valor : v.Tipo.ParaSqlite(valor);
    }

    void Instrucao(List<Token> t)
    {
        string k = t[0].Chave ?? "";
        switch (k)
        {
            case "SELECT": case "WITH": Selecionar(t); break;
            // BULK INSERT loads no data here. It only records the target table in the session and
            // reports completion, where SQL Server reads the named file into the table.
            case "INSERT" when t.Count > 2 && t[1].E("BULK"): { int b = 2; s.TabelaBulk = TSql.NomeObjeto(t, ref b); Saida?.Done(0xFD, 0, 0, 0); break; }
            case "INSERT": case "UPDATE": case "DELETE": case "MERGE": Dml(t); break;
            // TRUNCATE TABLE runs as DELETE FROM the same table, so an AUTOINCREMENT column keeps
            // counting from its last value, whereas SQL Server's TRUNCATE resets the identity
            // seed.
            case "TRUNCATE": Dml([new Token(TK.Palavra, "DELETE"), new Token(TK.Palavra, "FROM"), .. t.Skip(2)]); break;
            case "DECLARE": Declarar(t); break;
            case "SET": Set(t); break;
            case "RETURN": throw new Retorno(t.Count > 1 ? Avaliar(t.Skip(1).ToList()) : null);
            case "BREAK": case "CONTINUE": throw new Interrupcao(k == "CONTINUE");
            case "EXEC": case "EXECUTE": Exec(t); break;
            case "RAISERROR": case "THROW": Erro(t); break;
            case "BEGIN": s.Iniciar(); break;
            case "COMMIT": s.Confirmar(); break;
            case "ROLLBACK": s.Desfazer(t.Count > 2 && t[2].Identificador ? t[2].Texto : t.Count == 2 && !t[1].E("TRAN") && !t[1].E("TRANSACTION") && !t[1].E("WORK") ? t[1].Texto : null); break;
            case "SAVE": s.Salvar(t[^1].Texto); break;
            case "USE": s.Usar(t[1].Texto); break;
            case "BACKUP": Backup(t); break;
            case "CREATE": case "ALTER": case "DROP": Esquema.Ddl(s, t, null); break;
            // These statements are accepted and skipped. PRINT sends no message to the client, and
            // permission statements change nothing, unlike SQL Server.
            case "PRINT": case "GRANT": case "DENY": case "REVOKE": break;
            default: throw new ErroSql(102, 15, $"Incorrect syntax near '{t[0].Texto}'.");
        }
    }

    void Declarar(List<Token> t)
    {
        foreach (var d in TSql.Virgulas(t, 1, t.Count))
        {
            int k = 1;
            if (d[k].E("AS")) k++;
            int igual = d.FindIndex(x => x.S("="));
            var tipoTokens = d.Skip(k).Take((igual < 0 ? d.Count : igual) - k).ToList();
            if (tipoTokens.Count > 0 && (tipoTokens[0].E("TABLE") || tipoTokens[0].E("CURSOR")))
                throw new ErroSql(50000, 16, "Table variables and cursors are not supported by this stand-in.");
            // Declaring a name again silently replaces the earlier variable, whereas SQL Server
            // rejects a second DECLARE of the same name in a batch.
            Vars[d[0].Texto] = new Variavel(TipoSql.De(string.Concat(tipoTokens.Select(x => x.Texto))), null);
            if (igual >= 0) Atribuir(d[0].Texto, Avaliar(d.Skip(igual + 1).ToList()));
        }
    }

    void Set(List<Token> t)
    {
        if (t[1].Tipo != TK.Variavel)
        {
            if (t[1].E("NOCOUNT")) nocount = t[2].E("ON");
            if (t[1].E("FMTONLY")) s.FmtOnly = t[2].E("ON");
            return;   // session options (ANSI_NULLS, XACT_ABORT, IDENTITY_INSERT, TRANSACTION ISOLATION LEVEL...) have no effect here
        }
        var expr = t.Skip(3).ToList();
        string op = t[2].Texto;
        if (op.Length == 2) expr = [t[1], new Token(TK.Simbolo, op[..1]), new Token(TK.Simbolo, "("), .. expr, new Token(TK.Simbolo, ")")];
        Atribuir(t[1].Texto, Avaliar(expr));
    }

    /// <summary>SELECT: a result set for the client, or "SELECT @v = expr ..." assigning from the last row.</summary>
    void Selecionar(List<Token> t)
    {
        int i = 1;
        if (t[0].E("SELECT"))
        {
            if (t[i].E("DISTINCT") || t[i].E("ALL")) i++;
            if (t[i].E("TOP")) i += t[i + 1].S("(") ? TSql.Fecha(t, i + 1) - i + 1 : 2;
        }
        if (t[0].E("SELECT") && t[i].Tipo == TK.Variavel && i + 1 < t.Count && t[i + 1].S("="))
        {
            int fim = i;
            for (int prof = 0; fim < t.Count; fim++)
            {
                if (t[fim].S("(")) prof++;
                else if (t[fim].S(")")) prof--;
                else if (prof == 0 && (t[fim].E("FROM") || t[fim].E("WHERE") || t[fim].E("GROUP") || t[fim].E("ORDER") || t[fim].E("UNION"))) break;
            }
            var itens = TSql.Virgulas(t, i, fim);
            var nova = t.Take(i).ToList();
            foreach (var item in itens)
            {
                if (nova.Count > i) nova.Add(new Token(TK.Simbolo, ","));
                nova.AddRange(item.Skip(2));
            }
            nova.AddRange(t.Skip(fim));
            long n = 0;
            Consultar(NovoReescritor().Reescrever(nova), st =>
            {
                n++;
                for (int c = 0; c < itens.Count; c++) Atribuir(itens[c][0].Texto, Coluna(st, c));
            });
            s.Rowcount = n;
            return;
        }
        string sql = NovoReescritor().Reescrever(t);
        var linhas = new List<object[]>();
        var colunas = new List<(string nome, TipoSql tipo)>();
        var dicas = Dicas(t);
        int nc = 0;
        // With FMTONLY on, the statement still runs here and only its rows are dropped, whereas
        // SQL Server returns the column metadata without executing it.
        Consultar(sql, s.FmtOnly ? null : st =>
        {
            var linha = new object[nc];
            for (int c = 0; c < nc; c++) linha[c] = Coluna(st, c);
            linhas.Add(linha);
        }, st =>
        {   // the columns, known once prepared (also when no row comes)
            nc = raw.sqlite3_column_count(st);
            for (int c = 0; c < nc; c++)
            {
                string nome = raw.sqlite3_column_name(st, c).utf8_to_string();
                var tipo = Cat.TipoColuna(raw.sqlite3_column_table_name(st, c).utf8_to_string(), raw.sqlite3_column_origin_name(st, c).utf8_to_string())
                    ?? TipoSql.De(raw.sqlite3_column_decltype(st, c).utf8_to_string())
                    ?? dicas.GetValueOrDefault(nome)
                    ?? Cat.TipoColunaQualquer(nome, tabelas);
                // A column whose name is not a plain identifier, such as an alias containing a
                // space, goes to the client with an empty name, while SQL Server sends such
                // aliases as written.
                colunas.Add((Regex.IsMatch(nome, @"^[\p{L}_#@$][\p{L}\d_#@$]*$") ? nome : "", tipo));
            }
        });
        s.Rowcount = linhas.Count;
        if (Saida == null) return;
        for (int c = 0; c < colunas.Count; c++)
        {
            var tipo = colunas[c].tipo ?? Inferir(linhas.Select(l => l[c]));
            colunas[c] = (colunas[c].nome, Escritor.Ajustar(tipo, linhas.Select(l => l[c])));
        }
        Saida.ColMetadata(colunas);
        foreach (var l in linhas) Saida.Linha(colunas, l);
        Saida.Done(emProcedimento ? (byte)0xFF : (byte)0xFD, (ushort)(0x01 | (nocount ? 0 : 0x10)), 0xC1, linhas.Count);
    }

    static TipoSql Inferir(IEnumerable<object> valores)
    {
        // Where no type is known, one is guessed from the values, where SQL Server would report
        // the declared type. All NULL or no rows gives int; integers give int or bigint by range;
        // a mix with reals gives decimal(38,6); timestamp-shaped text gives datetime; anything
        // else gives nvarchar.
        var v = valores.Where(x => x != null).ToList();
        if (v.Count == 0) return TipoSql.Novo("int");
        if (v.All(x => x is long)) return TipoSql.Novo(v.All(x => (long)x is >= int.MinValue and <= int.MaxValue) ? "int" : "bigint");
        if (v.All(x => x is long or double)) return TipoSql.Novo("decimal", -1, 38, 6);
        if (v.All(x => x is byte[])) return TipoSql.Novo("varbinary");
        if (v.All(x => x is string s && Regex.IsMatch(s, @"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d(\.\d+)?$"))) return TipoSql.Novo("datetime");
        return TipoSql.Novo("nvarchar");
    }

    /// <summary>Types of result columns that SQLite can't tell (expressions): from "CAST(.. AS t) AS x", "COUNT(..) AS x", "SUM(col) AS x", "CASE .. THEN CAST(..) .. END AS x".</summary>
    HashSet<string> tabelas = [];

    public Dictionary<string, TipoSql> Dicas(List<Token> t)
    {
        tabelas = t.Where(x => x.Identificador && Cat.Colunas.ContainsKey(x.Texto)).Select(x => x.Texto).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var defs = new List<(string alias, int prof, TipoSql tipo, string referencia)>();
        for (int i = 0, prof = 0; i + 1 < t.Count; i++)
        {
            if (t[i].S("(")) prof++;
            else if (t[i].S(")")) prof--;
            if (i == 0 || !t[i].E("AS") || !t[i + 1].Identificador) continue;
            TipoSql tipo = null;
            Token ant = t[i - 1];
            if (ant.S(")"))
            {
                int a = i - 1;
                for (int p = 0; a >= 0; a--) { if (t[a].S(")")) p++; else if (t[a].S("(") && --p == 0) break; }
                tipo = a > 0 ? TipoFuncao(t, a - 1, i - 1) : null;
            }
            else if (ant.E("END"))
            {
                int a = i - 1;
                for (int p = 0; a >= 0; a--) { if (t[a].E("END")) p++; else if (t[a].E("CASE") && --p == 0) break; }
                // the branches after THEN/ELSE of this CASE: decimals widen to the largest scale, as SQL Server's CASE does
                var ramos = new List<TipoSql>();
                for (int k = a + 1, p = 0, casos = 0; k < i - 1; k++)
                {
                    if (t[k].S("(")) p++; else if (t[k].S(")")) p--;
                    else if (t[k].E("CASE")) casos++; else if (t[k].E("END")) casos--;
                    else if (p == 0 && casos == 0 && (t[k].E("THEN") || t[k].E("ELSE"))) ramos.Add(TipoRamo(t, k + 1));
                }
                tipo = ramos.FirstOrDefault(x => x?.Nome == "decimal") is TipoSql dec
                    ? TipoSql.Novo("decimal", -1, 38, ramos.Where(x => x?.Nome == "decimal").Max(x => x.Escala))
                    : ramos.FirstOrDefault(x => x != null);
            }
            else if (ant.Tipo == TK.Numero) tipo = ant.Texto.Contains('.') ? TipoSql.Novo("decimal", -1, 38, 6) : TipoSql.Novo("int");
            else if (ant.Tipo == TK.Variavel) tipo = Vars.GetValueOrDefault(ant.Texto)?.Tipo;
            defs.Add((t[i + 1].Texto, prof, tipo, ant.Identificador ? ant.Texto : null));
        }
        // "[Limit1].[C1] AS [C2]": C2 has the type of the nearest C1 defined one level further in
        TipoSql Resolver(int k, int n)
        {
            var d = defs[k];
            if (d.tipo != null || d.referencia == null || n > 20) return d.tipo;
            int j = -1;
            for (int x = 0; x < defs.Count; x++)
                if (defs[x].prof > d.prof && defs[x].alias.Equals(d.referencia, StringComparison.OrdinalIgnoreCase) && (j < 0 || defs[x].prof < defs[j].prof)) j = x;
            return j >= 0 ? Resolver(j, n + 1) : Cat.TipoColunaQualquer(d.referencia, tabelas);
        }
        var r = new Dictionary<string, TipoSql>(StringComparer.OrdinalIgnoreCase);
        int minimo = defs.Count > 0 ? defs.Min(d => d.prof) : 0;
        for (int k = 0; k < defs.Count; k++)
            if (defs[k].prof == minimo && Resolver(k, 0) is TipoSql tp) r.TryAdd(defs[k].alias, tp);
        return r;
    }

    TipoSql TipoRamo(List<Token> t, int k)
    {
        if (k >= t.Count) return null;
        if (t[k].Tipo == TK.Numero) return t[k].Texto.Contains('.') ? TipoSql.Novo("decimal", -1, 38, (byte)(t[k].Texto.Length - t[k].Texto.IndexOf('.') - 1)) : TipoSql.Novo("int");
        if (!t[k].Identificador) return null;
        if (k + 1 < t.Count && t[k + 1].S("(")) return TipoFuncao(t, k, TSql.Fecha(t, k + 1));
        while (k + 2 < t.Count && t[k + 1].S(".")) k += 2;
        return Cat.TipoColunaQualquer(t[k].Texto, tabelas);
    }

    /// <summary>Type of a call t[n](..)t[f].</summary>
    TipoSql TipoFuncao(List<Token> t, int n, int f)
    {
        string nome = t[n].Chave ?? "";
        var args = TSql.Virgulas(t, n + 2, f);
        TipoSql Coluna(List<Token> a) => a.Count > 0 && a[^1].Identificador ? Cat.TipoColunaQualquer(a[^1].Texto, tabelas) : null;   // SUM([Extent1].[Valor])
        switch (nome)
        {
            case "CAST": case "TRY_CAST":
                int k = t.FindLastIndex(f, f - n, x => x.E("AS"));
                return TipoSql.De(string.Concat(t.Skip(k + 1).Take(f - k - 1).Select(x => x.Texto)));
            case "CONVERT": case "TRY_CONVERT": return TipoSql.De(string.Concat(args[0].Select(x => x.Texto)));
            case "COUNT": case "LEN": case "CHARINDEX": case "DATEPART": case "DATEDIFF": case "YEAR": case "MONTH": case "DAY": return TipoSql.Novo("int");
            case "COUNT_BIG": return TipoSql.Novo("bigint");
            case "GETDATE": case "DATEADD": case "SYSDATETIME": return TipoSql.Novo("datetime");
            case "SUM": case "MIN": case "MAX": case "AVG": case "ISNULL": case "COALESCE": return Coluna(args[0]);
            default:
                var fn = Cat.Funcao(nome);
                return fn?.Retorno;
        }
    }

    void Dml(List<Token> t)
    {
        if (t[0].E("UPDATE") && !AtribuicoesDoUpdate(ref t)) return;
        string sql = NovoReescritor().Reescrever(t);
        Consultar(sql, null);
        long n = raw.sqlite3_changes(Db);
        s.Rowcount = n;
        ushort cmd = t[0].Chave switch { "INSERT" => 0xC3, "UPDATE" => 0xC5, "DELETE" => 0xC4, _ => 0 };
        Saida?.Done(emProcedimento ? (byte)0xFF : (byte)0xFD, (ushort)(0x01 | (nocount ? 0 : 0x10)), cmd, n);
    }

    /// <summary>"UPDATE T SET @v = col, col = col + 1 WHERE ..." (and "@v = col = expr"): the variables take their values from the rows
    /// before the update, then the UPDATE runs without them. False when nothing is left to update.</summary>
    bool AtribuicoesDoUpdate(ref List<Token> t)
    {
        int set = t.FindIndex(x => x.E("SET")), fim = set + 1;
        for (int prof = 0; fim < t.Count; fim++)
        {
            if (t[fim].S("(")) prof++; else if (t[fim].S(")")) prof--;
            else if (prof == 0 && (t[fim].E("WHERE") || t[fim].E("FROM"))) break;
        }
        var itens = TSql.Virgulas(t, set + 1, fim);
        var vars = itens.Where(i => i.Count > 2 && i[0].Tipo == TK.Variavel && i[1].S("=")).ToList();
        if (vars.Count == 0) return true;
        var select = new List<Token> { new(TK.Palavra, "SELECT") };
        foreach (var v in vars)
        {
            if (select.Count > 1) select.Add(new Token(TK.Simbolo, ","));
            bool nova = v.Count > 4 && v[2].Identificador && v[3].S("=");   // @v = col = expr: the new value
            select.AddRange(v.Skip(nova ? 4 : 2));
        }
        select.Add(new Token(TK.Palavra, "FROM"));
        select.AddRange(t.Skip(1).Take(set - 1));
        select.AddRange(t.Skip(fim));
        Consultar(NovoReescritor().Reescrever(select), st => { for (int c = 0; c < vars.Count; c++) Atribuir(vars[c][0].Texto, Coluna(st, c)); });
        var resto = itens.Where(i => !vars.Contains(i)).Concat(vars.Where(v => v.Count > 4 && v[3].S("=")).Select(v => v.Skip(2).ToList())).ToList();
        if (resto.Count == 0) return false;
        var nova2 = t.Take(set + 1).ToList();
        foreach (var i in resto) { if (nova2.Count > set + 1) nova2.Add(new Token(TK.Simbolo, ",")); nova2.AddRange(i); }
        nova2.AddRange(t.Skip(fim));
        t = nova2;
        return true;
    }

    void Erro(List<Token> t)
    {
        if (t[0].E("THROW"))
        {
            var a = TSql.Virgulas(t, 1, t.Count);
            throw new ErroSql((int)Conv.Long(Avaliar(a[0])), 16, Conv.Texto(Avaliar(a[1])));
        }
        var args = TSql.Virgulas(t, 2, TSql.Fecha(t, 1));
        string msg = Conv.Texto(Avaliar(args[0]));
        int sev = (int)Conv.Long(Avaliar(args[1]));
        int n = 3;
        // Each specifier is replaced by the next argument's text, ignoring the flags, width and
        // precision that SQL Server applies. A specifier with no argument left becomes empty.
        msg = Regex.Replace(msg, @"%[-+ 0#]*\d*(\.\d+)?[dislux]", _ => n < args.Count ? Conv.Texto(Avaliar(args[n++])) : "");
        // At severity 10 or lower, nothing is raised and the message is lost, where SQL Server
        // sends it to the client as an informational message.
        if (sev > 10) throw new ErroSql(50000, (byte)sev, msg);
    }

    void Backup(List<Token> t)
    {
        int disco = t.FindIndex(x => x.E("DISK"));
        object Valor(Token x) => x.Tipo == TK.Variavel ? Vars[x.Texto].Valor : x.Texto;
        s.Backup(Conv.Texto(Valor(t[2])), Conv.Texto(Valor(t[disco + 2])));
    }

    /// <summary>EXEC [@r =] proc [@p =] value [OUTPUT], ...</summary>
    void Exec(List<Token> t)
    {
        int i = 1;
        string varRetorno = null;
        if (t[i].Tipo == TK.Variavel && t[i + 1].S("=")) { varRetorno = t[i].Texto; i += 2; }
        if (t[i].S("(")) { s.ExecutarLote(Conv.Texto(Avaliar(t.Skip(i).ToList()))); return; }
        string nome = TSql.NomeObjeto(t, ref i);
        i++;
        var args = new List<(string nome, object valor, bool saida, string destino)>();
        if (i < t.Count)
            foreach (var a in TSql.Virgulas(t, i, t.Count))
            {
                string pnome = a.Count > 2 && a[0].Tipo == TK.Variavel && a[1].S("=") ? a[0].Texto : null;
                var expr = a.Skip(pnome == null ? 0 : 2).ToList();
                bool saida = expr[^1].E("OUTPUT") || expr[^1].E("OUT");
                if (saida) expr.RemoveAt(expr.Count - 1);
                args.Add((pnome, expr[0].E("DEFAULT") ? Padrao : Avaliar(expr), saida, saida ? expr[0].Texto : null));
            }
        var (ret, saidas) = s.Chamar(nome, args.Select(a => (a.nome, a.valor)).ToList());
        for (int k = 0; k < args.Count; k++)
            if (args[k].saida && saidas.TryGetValue(k, out var v)) Atribuir(args[k].destino, v);
        if (varRetorno != null) Atribuir(varRetorno, ret ?? 0L);
    }

    public static readonly object Padrao = new();

    /// <summary>Runs a procedure or function body with its parameters bound; returns the RETURN value and the values of OUTPUT parameters by position.</summary>
    public (object retorno, Dictionary<int, object> saidas) Rotina(Rotina r, List<(string nome, object valor)> args)
    {
        var posicao = new Dictionary<int, int>();
        for (int p = 0; p < r.Parametros.Count; p++)
        {
            var par = r.Parametros[p];
            int k = args.FindIndex(a => a.nome != null && a.nome.TrimStart('@').Equals(par.Nome.TrimStart('@'), StringComparison.OrdinalIgnoreCase));
            if (k < 0 && p < args.Count && args[p].nome == null) k = p;
            object v = k >= 0 ? args[k].valor : Padrao;
            // A parameter that is neither passed nor given a default gets NULL here, whereas SQL
            // Server refuses the call with error 201. An argument that names no parameter is
            // silently ignored rather than rejected.
            if (v == Padrao) v = par.Padrao != null ? Avaliar(par.Padrao) : null;
            Vars[par.Nome] = new Variavel(par.Tipo, par.Tipo?.ParaSqlite(v) ?? v);
            if (k >= 0) posicao[k] = p;
        }
        object ret = Executar(r.Instrucoes);
        var saidas = new Dictionary<int, object>();
        foreach (var (k, p) in posicao)
            if (r.Parametros[p].Saida) saidas[k] = Vars[r.Parametros[p].Nome].Valor;
        return (r.Retorno != null ? r.Retorno.ParaSqlite(ret) : ret, saidas);
    }

    // ---- SQLite ----

    /// <summary>Prepares sql with the variables bound by name, steps it and calls porLinha for each row.</summary>
    public void Consultar(string sql, Action<sqlite3_stmt> porLinha, Action<sqlite3_stmt> preparado = null)
    {
        int rc = raw.sqlite3_prepare_v2(Db, sql, out sqlite3_stmt st);
        if (rc != raw.SQLITE_OK) throw ErroSqlite(sql);
        using (st)
        {
            for (int p = 1; p <= raw.sqlite3_bind_parameter_count(st); p++)
            {
                string nome = raw.sqlite3_bind_parameter_name(st, p).utf8_to_string();
                object v = nome switch
                {
                    "@__rowcount" => s.Rowcount,
                    "@__trancount" => (long)s.Trancount,
                    _ => Vars.TryGetValue(nome, out var x) ? x.Valor : throw new ErroSql(137, 15, $"Must declare the scalar variable \"{nome}\".")
                };
                switch (v)
                {
                    case null: raw.sqlite3_bind_null(st, p); break;
                    case long n: raw.sqlite3_bind_int64(st, p, n); break;
                    case double d: raw.sqlite3_bind_double(st, p, d); break;
                    case byte[] b: raw.sqlite3_bind_blob(st, p, b); break;
                    default: raw.sqlite3_bind_text(st, p, Conv.Texto(v)); break;
                }
            }
            preparado?.Invoke(st);
            while ((rc = raw.sqlite3_step(st)) == raw.SQLITE_ROW) porLinha?.Invoke(st);
            if (rc != raw.SQLITE_DONE) throw ErroSqlite(sql);
        }
    }

    public static object Coluna(sqlite3_stmt st, int c) => raw.sqlite3_column_type(st, c) switch
    {
        raw.SQLITE_INTEGER => raw.sqlite3_column_int64(st, c),
        raw.SQLITE_FLOAT => raw.sqlite3_column_double(st, c),
        raw.SQLITE_TEXT => raw.sqlite3_column_text(st, c).utf8_to_string(),
        raw.SQLITE_BLOB => raw.sqlite3_column_blob(st, c).ToArray(),
        _ => null
    };

    ErroSql ErroSqlite(string sql)
    {
        if (s.ErroPendente != null) { var e = s.ErroPendente; s.ErroPendente = null; return e; }
        int ext = raw.sqlite3_extended_errcode(Db);
        string msg = raw.sqlite3_errmsg(Db).utf8_to_string();
        var m = Regex.Match(msg, @"failed: (\w+)\.");
        string tabela = m.Success ? m.Groups[1].Value : "?";
        // SQLite failures map to SQL Server error numbers. A duplicate in a unique index gets 2627
        // here, where SQL Server reports 2601, and the message carries SQLite's text instead of
        // the constraint name.
        return ext switch
        {
            raw.SQLITE_CONSTRAINT_PRIMARYKEY or raw.SQLITE_CONSTRAINT_UNIQUE =>
                new ErroSql(2627, 14, $"Violation of PRIMARY KEY or UNIQUE KEY constraint. Cannot insert duplicate key in object 'dbo.{tabela}'. ({msg})"),
            raw.SQLITE_CONSTRAINT_FOREIGNKEY => new ErroSql(547, 16, $"The statement conflicted with the FOREIGN KEY constraint. ({msg})"),
            raw.SQLITE_CONSTRAINT_CHECK => new ErroSql(547, 16, $"The statement conflicted with the CHECK constraint. ({msg})"),
            raw.SQLITE_CONSTRAINT_NOTNULL => new ErroSql(515, 16, $"Cannot insert the value NULL into column '{msg[(msg.LastIndexOf('.') + 1)..]}', table 'dbo.{tabela}'; column does not allow nulls."),
            _ when msg.StartsWith("no such table") => new ErroSql(208, 16, $"Invalid object name '{msg[(msg.IndexOf(':') + 2)..]}'."),
            _ when msg.StartsWith("no such column") => new ErroSql(207, 16, $"Invalid column name '{msg[(msg.IndexOf(':') + 2)..]}'."),
            _ when msg.Contains("syntax error") => new ErroSql(102, 15, $"Incorrect syntax ({msg}) in: {sql}"),
            _ when (ext & 0xFF) == raw.SQLITE_BUSY => new ErroSql(1222, 16, "Lock request time out period exceeded."),
            _ => new ErroSql(50000, 16, $"{msg} in: {sql}")
        };
    }
}
