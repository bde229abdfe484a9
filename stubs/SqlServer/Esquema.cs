// Stand-in for SQL Server (see Program.cs): T-SQL DDL on SQLite, the schema script, and the T-SQL built-in functions SQLite lacks.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

static class Esquema
{
    static bool Restricao(Token x) => x.E("CONSTRAINT") || x.E("PRIMARY") || x.E("UNIQUE") || x.E("FOREIGN") || x.E("CHECK") || x.E("INDEX");

    /// <summary>CREATE/ALTER/DROP of tables, views, indexes, procedures and functions. tabelasDoScript: while a schema script loads, tables are collected there (with the constraints ALTER TABLE adds) and created at its end.</summary>
    public static void Ddl(Sessao s, List<Token> t, Dictionary<string, List<List<Token>>> tabelasDoScript)
    {
        int i = 1;
        if (t[i].E("OR")) i += 2;
        string tipo = t[i].Chave ?? "";
        if (t[0].E("DROP")) { Drop(s, t); return; }
        if (tipo == "TABLE")
        {
            i++;
            string nome = TSql.NomeObjeto(t, ref i);
            i++;
            if (t[0].E("ALTER")) { AlterarTabela(s, nome, t, i, tabelasDoScript); return; }
            var defs = TSql.Virgulas(t, i + 1, TSql.Fecha(t, i));
            if (tabelasDoScript != null) tabelasDoScript[nome] = defs;
            else CriarTabela(s, nome, defs);
            return;
        }
        if (tipo == "VIEW")
        {
            i++;
            string nome = TSql.NomeObjeto(t, ref i);
            int a = t.FindIndex(i, x => x.E("AS"));
            string select = new Reescritor(s.Catalogo, _ => null).Reescrever(t, a + 1, t.Count);
            // the types of the view's computed columns (SQLite knows only those of plain columns)
            var tipos = new Executor(s, false, comSaida: false).Dicas(t.Skip(a + 1).ToList());
            Sql(s, $"DROP VIEW IF EXISTS [{nome}]; CREATE VIEW [{nome}] AS {select}; INSERT OR REPLACE INTO __tsql VALUES ($n, 'U', $d)",
                ("$n", nome), ("$d", string.Concat(tipos.Select(x => $"{x.Key}\t{x.Value.Nome}({(x.Value.Nome == "decimal" ? $"{x.Value.Precisao},{x.Value.Escala}" : x.Value.Tamanho)})\n"))));
            s.CatalogoAlterado();
            return;
        }
        if (tipo is "PROC" or "PROCEDURE" or "FUNCTION")
        {
            var r = Rotina.De(t);
            Sql(s, "INSERT OR REPLACE INTO __tsql VALUES ($n, $t, $d)", ("$n", r.Nome), ("$t", r.Funcao ? "F" : "P"), ("$d", string.Join(" ", t)));
            s.CatalogoAlterado();
            return;
        }
        if (tipo is "UNIQUE" or "INDEX" or "CLUSTERED" or "NONCLUSTERED")
        {
            int k = t.FindIndex(x => x.E("INDEX")), on = t.FindIndex(x => x.E("ON"));
            int j = on + 1;
            string tabela = TSql.NomeObjeto(t, ref j);
            int f = TSql.Fecha(t, j + 1);
            var rw = new Reescritor(s.Catalogo, _ => null);
            int w = t.FindIndex(f, x => x.E("WHERE"));
            string onde = "";
            if (w > 0) { int fw = w + 1; while (fw < t.Count && !t[fw].E("WITH") && !t[fw].E("ON")) fw++; onde = " WHERE " + rw.Reescrever(t, w + 1, fw); }
            // SQLite index names are shared by the whole database, so the index is named
            // table_index. IF NOT EXISTS silently keeps an index that already exists, whereas SQL
            // Server raises an error for a duplicate index name.
            Sql(s, $"CREATE {(t.Take(k).Any(x => x.E("UNIQUE")) ? "UNIQUE " : "")}INDEX IF NOT EXISTS [{tabela}_{t[k + 1].Texto}] ON [{tabela}] ({rw.Reescrever(t, j + 2, f)}){onde}");
            return;
        }
        // Other CREATE and ALTER statements, such as triggers or schemas, are only reported here
        // and skipped, while SQL Server would create them.
        Console.Error.WriteLine($"Ignorado (não suportado pelo stand-in): {string.Join(" ", t.Take(4))}");
    }

    static void Drop(Sessao s, List<Token> t)
    {
        string tipo = t[1].Chave;
        int i = 2;
        if (t[i].E("IF")) i += 2;
        foreach (var nomeTokens in TSql.Virgulas(t, i, t.Count))
        {
            int j = 0;
            string nome = TSql.NomeObjeto(nomeTokens, ref j);
            switch (tipo)
            {
                // Dropping a table or view that does not exist passes silently, whereas SQL Server
                // raises an error unless IF EXISTS is given.
                case "TABLE": Sql(s, $"DROP TABLE IF EXISTS [{nome}]; DELETE FROM __tsql WHERE nome = $n", ("$n", nome)); break;
                case "VIEW": Sql(s, $"DROP VIEW IF EXISTS [{nome}]; DELETE FROM __tsql WHERE nome = $n", ("$n", nome)); break;
                case "INDEX":
                    j += 2;
                    Sql(s, $"DROP INDEX IF EXISTS [{(j < nomeTokens.Count ? TSql.NomeObjeto(nomeTokens, ref j) + "_" : "")}{nome}]");
                    break;
                default: Sql(s, "DELETE FROM __tsql WHERE nome = $n", ("$n", nome)); break;
            }
        }
        s.CatalogoAlterado();
    }

    static void AlterarTabela(Sessao s, string nome, List<Token> t, int i, Dictionary<string, List<List<Token>>> tabelasDoScript)
    {
        while (i < t.Count && (t[i].E("WITH") || t[i].E("CHECK") || t[i].E("NOCHECK"))) i++;
        if (i >= t.Count || !t[i].E("ADD")) return;   // CHECK CONSTRAINT, DROP ...: nothing to do here
        foreach (var def in TSql.Virgulas(t, i + 1, t.Count))
        {
            if (tabelasDoScript == null || !tabelasDoScript.TryGetValue(nome, out var defs))
            {
                // Outside a schema script, constraints added by ALTER TABLE are skipped, so SQLite
                // does not enforce them as SQL Server would.
                if (Restricao(def[0])) continue;
                string col = Coluna(s.Catalogo, def, null, out string tipo);
                Sql(s, $"ALTER TABLE [{nome}] ADD COLUMN {col}; UPDATE __tsql SET definicao = definicao || $d WHERE nome = $n", ("$d", tipo), ("$n", nome));
                s.CatalogoAlterado();
                continue;
            }
            int por = def.FindIndex(x => x.E("FOR"));
            int padrao = def.FindIndex(x => x.E("DEFAULT"));
            if (padrao >= 0 && por > padrao)
                defs.FirstOrDefault(d => d[0].Texto.Equals(def[por + 1].Texto, StringComparison.OrdinalIgnoreCase))?.AddRange(def.Skip(padrao).Take(por - padrao));
            else defs.Add(def);
        }
    }

    /// <summary>Creates a table from its T-SQL column and constraint definitions; keeps the declared T-SQL types in __tsql.</summary>
    public static void CriarTabela(Sessao s, string nome, List<List<Token>> defs)
    {
        string identidade = defs.Where(d => d.Count > 1 && !Restricao(d[0]) && d.Any(x => x.E("IDENTITY"))).Select(d => d[0].Texto).FirstOrDefault();
        List<string> pk = null;
        foreach (var d in defs)
        {
            int k = d.FindIndex(x => x.E("PRIMARY"));
            if (k < 0) continue;
            if (!Restricao(d[0])) { pk = [d[0].Texto]; continue; }
            int a = d.FindIndex(k, x => x.S("("));
            pk = TSql.Virgulas(d, a + 1, TSql.Fecha(d, a)).Select(c => c[0].Texto).ToList();
        }
        string autoinc = identidade != null && pk?.Count == 1 && pk[0].Equals(identidade, StringComparison.OrdinalIgnoreCase) ? identidade : null;
        var partes = new List<string>();
        var tipos = new StringBuilder();
        var rw = new Reescritor(s.Catalogo, _ => null);
        foreach (var d0 in defs)
        {
            var d = Limpar(d0);
            if (d.Count == 0) continue;
            if (Restricao(d[0]))
            {
                if (!d[0].E("INDEX") && !(autoinc != null && d.Any(x => x.E("PRIMARY")))) partes.Add(rw.Reescrever(d));
                continue;
            }
            if (d.Count > 1 && d[1].E("AS")) { Console.Error.WriteLine($"Coluna calculada {nome}.{d[0].Texto} ignorada pelo stand-in."); continue; }
            partes.Add(Coluna(s.Catalogo, d, autoinc, out string tipo));
            tipos.Append(tipo);
        }
        Sql(s, $"CREATE {(nome.StartsWith('#') ? "TEMP " : "")}TABLE [{nome}] ({string.Join(", ", partes)}); INSERT OR REPLACE INTO __tsql VALUES ($n, 'U', $d)",
            ("$n", nome), ("$d", tipos.ToString()));
        s.CatalogoAlterado();
    }

    static string Coluna(Catalogo cat, List<Token> d, string autoinc, out string linhaTipo)
    {
        d = Limpar(d);
        int k = 2;
        string tipoTexto = d[1].Texto, args = "";
        if (k < d.Count && d[k].S("("))
        {
            int f = TSql.Fecha(d, k);
            args = "(" + string.Join(",", d.Skip(k + 1).Take(f - k - 1).Where(x => !x.S(",")).Select(x => x.Texto)) + ")";
            k = f + 1;
        }
        linhaTipo = $"{d[0].Texto}\t{tipoTexto}{args}\n";
        bool identidade = autoinc != null && d[0].Texto.Equals(autoinc, StringComparison.OrdinalIgnoreCase);
        var resto = new List<Token>();
        for (; k < d.Count; k++)
        {
            // The seed and increment of IDENTITY are dropped. Unless the column is the table's
            // single-column primary key, it gets no generated values at all, unlike SQL Server.
            if (d[k].E("IDENTITY")) { if (k + 1 < d.Count && d[k + 1].S("(")) k = TSql.Fecha(d, k + 1); continue; }
            if (identidade && d[k].E("PRIMARY")) { k++; continue; }
            // A declared collation is dropped. Every character column gets the case-insensitive CI
            // collation instead (set below), whichever SQL Server collation was named.
            if (d[k].E("COLLATE")) { k++; continue; }
            if (d[k].E("ROWGUIDCOL") || d[k].E("SPARSE")) continue;
            resto.Add(d[k]);
        }
        string tipoSqlite = identidade ? "INTEGER PRIMARY KEY AUTOINCREMENT" : tipoTexto + (args.Contains("max", StringComparison.OrdinalIgnoreCase) ? "" : args);
        TipoSql t = TipoSql.De(tipoTexto + args);
        string colacao = t?.Texto == true ? " COLLATE CI" : t?.Data == true && t.Nome != "time" ? " COLLATE DT" : "";
        return $"{d[0]} {tipoSqlite} {new Reescritor(cat, _ => null).Reescrever(resto)}{colacao}";
    }

    /// <summary>Drops what SQLite has no use for: CLUSTERED, index options WITH (...), filegroups ON [PRIMARY], NOT FOR REPLICATION.</summary>
    static List<Token> Limpar(List<Token> d)
    {
        var r = new List<Token>();
        for (int i = 0; i < d.Count; i++)
        {
            if (d[i].E("CLUSTERED") || d[i].E("NONCLUSTERED")) continue;
            if (d[i].E("WITH") && i + 1 < d.Count && d[i + 1].S("(")) { i = TSql.Fecha(d, i + 1); continue; }
            if (d[i].E("ON") && i + 1 < d.Count && !d[i + 1].E("DELETE") && !d[i + 1].E("UPDATE")) { i++; continue; }
            if (d[i].E("NOT") && i + 1 < d.Count && d[i + 1].E("FOR")) { i += 2; continue; }
            r.Add(d[i]);
        }
        return r;
    }

    static void Sql(Sessao s, string sql, params (string, object)[] parametros)
    {
        using var cmd = s.Conexao.CreateCommand();
        cmd.CommandText = sql;
        foreach (var (n, v) in parametros) cmd.Parameters.AddWithValue(n, v);
        try { cmd.ExecuteNonQuery(); }
        catch (SqliteException e) { throw new ErroSql(2714, 16, $"{e.Message} in: {sql}"); }
    }

    /// <summary>Runs the schema script (batches split on GO) on a new database: tables first (with the constraints later ALTER TABLEs add), then everything else in order.</summary>
    public static void CarregarScript(Sessao s, string script)
    {
        Sql(s, "PRAGMA foreign_keys = OFF");
        var tabelas = new Dictionary<string, List<List<Token>>>(StringComparer.OrdinalIgnoreCase);
        var ordem = new List<string>();
        var resto = new List<Instrucao>();
        foreach (string lote in TSql.Lotes(script))
            foreach (var inst in TSql.Analisar(TSql.Tokens(lote)))
            {
                var t = (inst as Simples)?.T;
                if (t != null && t.Count > 2 && (t[0].E("CREATE") || t[0].E("ALTER")) && t[1].E("TABLE"))
                {
                    Ddl(s, t, tabelas);
                    foreach (var n in tabelas.Keys) if (!ordem.Contains(n, StringComparer.OrdinalIgnoreCase)) ordem.Add(n);
                }
                else if (t != null && (t[0].E("USE") || (t.Count > 1 && t[1].E("DATABASE")))) continue;
                else resto.Add(inst);
            }
        foreach (string n in ordem) CriarTabela(s, n, tabelas[n]);
        new Executor(s, false, comSaida: false).Executar(resto);
        Sql(s, "PRAGMA foreign_keys = ON");
    }
}

/// <summary>T-SQL built-in functions that SQLite lacks, registered on each connection, and the procedures' scalar functions.</summary>
static class FuncoesTSql
{
    static object N(object x) => x is DBNull ? null : x;
    static DateTime D(object x) => Conv.Data(N(x));
    static readonly ConcurrentDictionary<string, Regex> Padroes = new();

    public static void Registrar(SqliteConnection c)
    {
        c.CreateCollation("CI", (a, b) => string.Compare(a, b, CultureInfo.InvariantCulture, CompareOptions.IgnoreCase));
        // date columns compare as dates: a literal '2019-04-01 00:00:00' equals the parameter stored as '...00:00:00.000'
        c.CreateCollation("DT", (a, b) => string.CompareOrdinal(Conv.TentarData(a, out DateTime x) ? Conv.TextoData(x) : a, Conv.TentarData(b, out DateTime y) ? Conv.TextoData(y) : b));
        c.CreateFunction("getdate", () => Conv.TextoData(DateTime.Now));
        c.CreateFunction("sysdatetime", () => Conv.TextoData(DateTime.Now));
        c.CreateFunction("getutcdate", () => Conv.TextoData(DateTime.UtcNow));
        c.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant());
        c.CreateFunction("tsql_data", (object v, string tipo) => DataComo(v, tipo));
        // The style argument is accepted but ignored, so date conversion does not follow CONVERT
        // styles as it does in SQL Server.
        c.CreateFunction("tsql_data", (object v, string tipo, object estilo) => DataComo(v, tipo));
        c.CreateFunction("tsql_texto", (object v, object estilo) => Texto(N(v), Convert.ToInt32(N(estilo) ?? 0L)));
        c.CreateFunction("dateadd", (string parte, object n, object d) => N(d) == null || N(n) == null ? null : Conv.TextoData(DateAdd(parte, Conv.Long(N(n)), D(d))));
        c.CreateFunction("datediff", (string parte, object a, object b) => N(a) == null || N(b) == null ? (long?)null : DateDiff(parte, D(a), D(b)));
        c.CreateFunction("datepart", (string parte, object d) => N(d) == null ? (long?)null : DatePart(parte, D(d)));
        // DATENAME returns the part's number as text, e.g. '4' for April, where SQL Server returns
        // names such as 'April' for month and weekday.
        c.CreateFunction("datename", (string parte, object d) => N(d) == null ? null : DatePart(parte, D(d)).ToString(CultureInfo.InvariantCulture));
        c.CreateFunction("year", (object d) => N(d) == null ? (long?)null : D(d).Year);
        c.CreateFunction("month", (object d) => N(d) == null ? (long?)null : D(d).Month);
        c.CreateFunction("day", (object d) => N(d) == null ? (long?)null : D(d).Day);
        c.CreateFunction("eomonth", (object d) => N(d) == null ? null : Conv.TextoData(D(d).Date.AddDays(1 - D(d).Day).AddMonths(1).AddDays(-1)));
        c.CreateFunction("len", (object s) => N(s) == null ? (long?)null : Conv.Texto(s).TrimEnd(' ').Length);
        // Text counts 2 bytes per character whatever its declared type, while SQL Server counts 1
        // byte per character for varchar.
        c.CreateFunction("datalength", (object s) => N(s) switch { null => (long?)null, byte[] b => b.Length, var x => Conv.Texto(x).Length * 2 });
        // CHARINDEX always matches without regard to case here, whereas SQL Server follows the
        // collation of its arguments.
        c.CreateFunction("charindex", (object a, object b) => CharIndex(a, b, 1));
        c.CreateFunction("charindex", (object a, object b, object i) => CharIndex(a, b, Conv.Long(N(i) ?? 1L)));
        c.CreateFunction("tsql_left", (object s, object n) => N(s) == null ? null : new string(Conv.Texto(s).Take((int)Conv.Long(n)).ToArray()));
        c.CreateFunction("tsql_right", (object s, object n) => N(s) == null ? null : new string(Conv.Texto(s).TakeLast((int)Conv.Long(n)).ToArray()));
        // A negative count gives an empty string here (and in SPACE below), where SQL Server's
        // REPLICATE and SPACE return NULL.
        c.CreateFunction("replicate", (object s, object n) => N(s) == null ? null : string.Concat(Enumerable.Repeat(Conv.Texto(s), (int)Math.Max(0, Conv.Long(n)))));
        c.CreateFunction("space", (object n) => new string(' ', (int)Math.Max(0, Conv.Long(n))));
        c.CreateFunction("reverse", (object s) => N(s) == null ? null : new string(Conv.Texto(s).Reverse().ToArray()));
        c.CreateFunction("upper", (object s) => N(s) == null ? null : Conv.Texto(s).ToUpperInvariant());
        c.CreateFunction("lower", (object s) => N(s) == null ? null : Conv.Texto(s).ToLowerInvariant());
        c.CreateFunction("floor", (object x) => N(x) is long n ? n : N(x) == null ? null : (object)Math.Floor(Convert.ToDouble(x, CultureInfo.InvariantCulture)));
        c.CreateFunction("ceiling", (object x) => N(x) is long n ? n : N(x) == null ? null : (object)Math.Ceiling(Convert.ToDouble(x, CultureInfo.InvariantCulture)));
        c.CreateFunction("power", (object x, object y) => N(x) == null || N(y) == null ? (double?)null : Math.Pow(Convert.ToDouble(x, CultureInfo.InvariantCulture), Convert.ToDouble(y, CultureInfo.InvariantCulture)));
        c.CreateFunction("isnumeric", (object x) => N(x) is long or double || double.TryParse(Conv.Texto(N(x)) ?? "", NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? 1L : 0L);
        c.CreateFunction("concat", (object[] a) => string.Concat(a.Select(x => Conv.Texto(N(x)))));
        // Only three properties get fixed answers and any other gives NULL, where SQL Server
        // answers many more.
        c.CreateFunction("serverproperty", (object p) => Conv.Texto(N(p)) switch { "EngineEdition" => (object)3L, "ProductVersion" => "14.0.1000.169", "Edition" => "Developer Edition", _ => null });
        c.CreateFunction("like", (object p, object v) => Like(p, v, null));
        c.CreateFunction("like", (object p, object v, object e) => Like(p, v, Conv.Texto(N(e))));
    }

    static object DataComo(object v, string tipo)
    {
        v = N(v);
        if (v == null) return null;
        DateTime d = Conv.Data(v);
        return tipo == "date" ? Conv.TextoData(d.Date) : tipo == "time" ? Conv.TextoData(d)[11..] : Conv.TextoData(d);
    }

    static string Texto(object v, int estilo)
    {
        if (v is not string s || !Conv.TentarData(s, out DateTime d)) return Conv.Texto(v);
        string f = estilo switch
        {
            101 => "MM/dd/yyyy", 102 => "yyyy.MM.dd", 103 => "dd/MM/yyyy", 104 => "dd.MM.yyyy", 105 => "dd-MM-yyyy", 108 => "HH:mm:ss",
            112 => "yyyyMMdd", 120 => "yyyy-MM-dd HH:mm:ss", 23 => "yyyy-MM-dd", 126 => "yyyy-MM-dd'T'HH:mm:ss.fff", _ => "yyyy-MM-dd HH:mm:ss.fff"
        };
        return d.ToString(f, CultureInfo.InvariantCulture);
    }

    static long CharIndex(object agulha, object palheiro, long inicio)
    {
        if (N(agulha) == null || N(palheiro) == null) return 0;
        string h = Conv.Texto(palheiro);
        int de = (int)Math.Clamp(inicio - 1, 0, h.Length);
        return h.IndexOf(Conv.Texto(agulha), de, StringComparison.OrdinalIgnoreCase) + 1;
    }

    static object Like(object p, object v, string escape)
    {
        if (N(p) == null || N(v) == null) return null;
        var re = Padroes.GetOrAdd(Conv.Texto(p) + "\u0001" + escape, _ =>
        {
            string padrao = Conv.Texto(p);
            var sb = new StringBuilder("^");
            for (int i = 0; i < padrao.Length; i++)
            {
                char c = padrao[i];
                if (escape != null && escape.Length > 0 && c == escape[0] && i + 1 < padrao.Length) sb.Append(Regex.Escape(padrao[++i].ToString()));
                else if (c == '%') sb.Append(".*");
                else if (c == '_') sb.Append('.');
                else if (c == '[' && padrao.IndexOf(']', i + 1) is int f && f > i)
                {
                    string cls = padrao[(i + 1)..f];
                    sb.Append('[').Append(cls.StartsWith('^') ? "^" + Regex.Escape(cls[1..]) : Regex.Escape(cls)).Append(']');
                    i = f;
                }
                else sb.Append(Regex.Escape(c.ToString()));
            }
            return new Regex(sb.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
        });
        return re.IsMatch(Conv.Texto(v)) ? 1L : 0L;
    }

    static DateTime DateAdd(string parte, long n, DateTime d) => parte switch
    {
        "year" => d.AddYears((int)n),
        "quarter" => d.AddMonths((int)n * 3),
        "month" => d.AddMonths((int)n),
        "week" => d.AddDays(7 * n),
        "hour" => d.AddHours(n),
        "minute" => d.AddMinutes(n),
        "second" => d.AddSeconds(n),
        "millisecond" => d.AddMilliseconds(n),
        _ => d.AddDays(n)
    };

    static long DateDiff(string parte, DateTime a, DateTime b)
    {
        long Ticks(long unidade) => b.Ticks / unidade - a.Ticks / unidade;
        return parte switch
        {
            "year" => b.Year - a.Year,
            "quarter" => (b.Year - a.Year) * 4 + (b.Month - 1) / 3 - (a.Month - 1) / 3,
            "month" => (b.Year - a.Year) * 12 + b.Month - a.Month,
            "week" => (b.Date.AddDays(-(int)b.DayOfWeek) - a.Date.AddDays(-(int)a.DayOfWeek)).Days / 7,
            "hour" => Ticks(TimeSpan.TicksPerHour),
            "minute" => Ticks(TimeSpan.TicksPerMinute),
            "second" => Ticks(TimeSpan.TicksPerSecond),
            "millisecond" => Ticks(TimeSpan.TicksPerMillisecond),
            _ => (b.Date - a.Date).Days
        };
    }

    static long DatePart(string parte, DateTime d) => parte switch
    {
        "year" => d.Year,
        "quarter" => (d.Month - 1) / 3 + 1,
        "month" => d.Month,
        "dayofyear" => d.DayOfYear,
        "week" => CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(d, CalendarWeekRule.FirstDay, DayOfWeek.Sunday),
        "weekday" => (int)d.DayOfWeek + 1,
        "hour" => d.Hour,
        "minute" => d.Minute,
        "second" => d.Second,
        "millisecond" => d.Millisecond,
        _ => d.Day
    };
}
