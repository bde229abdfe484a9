// Stand-in for SQL Server (see Program.cs): T-SQL tokens, statements, and their rewriting into SQLite SQL.
using System.Text;

namespace SqlServerStandIn;

enum TK { Palavra, Nome, Texto, Numero, Variavel, Simbolo }

sealed class Token(TK tipo, string texto, bool unicode = false)
{
    public readonly TK Tipo = tipo;
    public readonly string Texto = texto;     // identifiers without brackets, strings without quotes
    public readonly bool Unicode = unicode;
    public string Chave => Tipo == TK.Palavra ? Texto.ToUpperInvariant() : null;
    public bool E(string chave) => Tipo == TK.Palavra && Texto.Equals(chave, StringComparison.OrdinalIgnoreCase);
    public bool S(string simbolo) => Tipo == TK.Simbolo && Texto == simbolo;
    public bool Identificador => Tipo is TK.Palavra or TK.Nome;
    public override string ToString() => Tipo switch
    {
        TK.Texto => "'" + Texto.Replace("'", "''") + "'",
        TK.Nome => "[" + Texto + "]",
        TK.Variavel => Texto.StartsWith("@@") ? Texto : Texto.ToLowerInvariant(),
        _ => Texto
    };
}

abstract class Instrucao { }
sealed class Simples(List<Token> t) : Instrucao { public readonly List<Token> T = t; }
sealed class Bloco(List<Instrucao> itens) : Instrucao { public readonly List<Instrucao> Itens = itens; }
sealed class Se(List<Token> condicao, Instrucao entao, Instrucao senao) : Instrucao
{
    public readonly List<Token> Condicao = condicao;
    public readonly Instrucao Entao = entao, Senao = senao;
}
sealed class Enquanto(List<Token> condicao, Instrucao corpo) : Instrucao
{
    public readonly List<Token> Condicao = condicao;
    public readonly Instrucao Corpo = corpo;
}

static class TSql
{
    public static List<Token> Tokens(string sql)
    {
        var r = new List<Token>();
        int i = 0, n = sql.Length;
        while (i < n)
        {
            char c = sql[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && sql[i + 1] == '-') { while (i < n && sql[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && sql[i + 1] == '*')
            {
                int nivel = 0;
                do
                {
                    if (sql[i] == '/' && i + 1 < n && sql[i + 1] == '*') { nivel++; i += 2; }
                    else if (sql[i] == '*' && i + 1 < n && sql[i + 1] == '/') { nivel--; i += 2; }
                    else i++;
                } while (nivel > 0 && i < n);
                continue;
            }
            bool unicode = (c == 'N' || c == 'n') && i + 1 < n && sql[i + 1] == '\'';
            if (c == '\'' || unicode)
            {
                if (unicode) i++;
                var sb = new StringBuilder();
                for (i++; i < n; i++)
                {
                    if (sql[i] == '\'') { if (i + 1 < n && sql[i + 1] == '\'') { sb.Append('\''); i++; } else { i++; break; } }
                    else sb.Append(sql[i]);
                }
                r.Add(new Token(TK.Texto, sb.ToString(), unicode));
                continue;
            }
            if (c == '[' || c == '"')
            {
                char fecha = c == '[' ? ']' : '"';
                var sb = new StringBuilder();
                for (i++; i < n; i++)
                {
                    if (sql[i] == fecha) { if (i + 1 < n && sql[i + 1] == fecha) { sb.Append(fecha); i++; } else { i++; break; } }
                    else sb.Append(sql[i]);
                }
                r.Add(new Token(TK.Nome, sb.ToString()));
                continue;
            }
            if (c == '0' && i + 1 < n && (sql[i + 1] == 'x' || sql[i + 1] == 'X'))
            {
                int ini = i; i += 2;
                while (i < n && Uri.IsHexDigit(sql[i])) i++;
                r.Add(new Token(TK.Numero, "X'" + sql[(ini + 2)..i] + "'"));
                continue;
            }
            if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
            {
                int ini = i;
                while (i < n && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                if (i < n && (sql[i] == 'e' || sql[i] == 'E') && i + 1 < n && (char.IsDigit(sql[i + 1]) || sql[i + 1] == '-' || sql[i + 1] == '+'))
                { i += 2; while (i < n && char.IsDigit(sql[i])) i++; }
                r.Add(new Token(TK.Numero, sql[ini..i]));
                continue;
            }
            if (c == '@' || char.IsLetter(c) || c == '_' || c == '#')
            {
                int ini = i++;
                while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] is '_' or '@' or '#' or '$')) i++;
                string p = sql[ini..i];
                r.Add(new Token(c == '@' ? TK.Variavel : TK.Palavra, p));
                continue;
            }
            string dois = i + 1 < n ? sql.Substring(i, 2) : "";
            if (dois is "<=" or ">=" or "<>" or "!=" or "!<" or "!>" or "+=" or "-=" or "*=" or "/=" or "||")
            { r.Add(new Token(TK.Simbolo, dois)); i += 2; continue; }
            r.Add(new Token(TK.Simbolo, c.ToString()));
            i++;
        }
        return r;
    }

    /// <summary>Splits a script into batches on GO lines.</summary>
    public static List<string> Lotes(string script)
    {
        var lotes = new List<string>();
        var atual = new StringBuilder();
        foreach (string linha in script.Split('\n'))
        {
            if (System.Text.RegularExpressions.Regex.IsMatch(linha, @"^\s*GO\s*(\d+\s*)?(--.*)?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            { lotes.Add(atual.ToString()); atual.Clear(); }
            else atual.Append(linha).Append('\n');
        }
        lotes.Add(atual.ToString());
        // Each GO line ends a batch once, and a count after it is read but ignored. In sqlcmd, "GO
        // 3" runs the batch three times; here the batch runs once. Batches that hold only blank
        // space are dropped.
        return lotes.Where(l => l.Trim().Length > 0).ToList();
    }

    static readonly HashSet<string> Inicios = new(StringComparer.OrdinalIgnoreCase)
    {
        "SELECT", "INSERT", "UPDATE", "DELETE", "SET", "DECLARE", "IF", "WHILE", "BEGIN", "END", "ELSE", "RETURN", "EXEC", "EXECUTE",
        "PRINT", "RAISERROR", "THROW", "COMMIT", "ROLLBACK", "SAVE", "USE", "BACKUP", "CREATE", "ALTER", "DROP", "TRUNCATE", "MERGE",
        "BREAK", "CONTINUE", "GRANT", "DENY", "REVOKE"
    };

    /// <summary>Parses a batch into statements (IF/WHILE/BEGIN..END become nodes).</summary>
    public static List<Instrucao> Analisar(List<Token> t)
    {
        int p = 0;
        var r = new List<Instrucao>();
        while (true)
        {
            while (p < t.Count && t[p].S(";")) p++;
            if (p >= t.Count) return r;
            if (t[p].E("END") || t[p].E("ELSE")) throw new ErroSql(156, 15, $"Incorrect syntax near the keyword '{t[p].Texto}'.");
            r.Add(Instrucao(t, ref p));
        }
    }

    static Instrucao Instrucao(List<Token> t, ref int p)
    {
        while (p < t.Count && t[p].S(";")) p++;
        if (p >= t.Count) throw new ErroSql(102, 15, "Incorrect syntax near the end of the batch.");
        Token a = t[p];
        Token b = p + 1 < t.Count ? t[p + 1] : null;
        if (a.E("BEGIN") && !(b != null && (b.E("TRAN") || b.E("TRANSACTION") || b.E("DISTRIBUTED"))))
        {
            p++;
            var itens = new List<Instrucao>();
            while (true)
            {
                while (p < t.Count && t[p].S(";")) p++;
                if (p >= t.Count) throw new ErroSql(102, 15, "Incorrect syntax: BEGIN without END.");
                if (t[p].E("END")) { p++; break; }
                itens.Add(Instrucao(t, ref p));
            }
            return new Bloco(itens);
        }
        if (a.E("IF") || a.E("WHILE"))
        {
            p++;
            var cond = Ate(t, ref p, condicao: true);
            var corpo = Instrucao(t, ref p);
            if (a.E("WHILE")) return new Enquanto(cond, corpo);
            int q = p;
            while (q < t.Count && t[q].S(";")) q++;
            Instrucao senao = null;
            if (q < t.Count && t[q].E("ELSE")) { p = q + 1; senao = Instrucao(t, ref p); }
            return new Se(cond, corpo, senao);
        }
        return new Simples(Ate(t, ref p, condicao: false));
    }

    /// <summary>Collects the tokens of one statement (or of an IF/WHILE condition) up to where the next begins.</summary>
    static List<Token> Ate(List<Token> t, ref int p, bool condicao)
    {
        var r = new List<Token>();
        int prof = 0, casos = 0;
        string k0 = condicao ? "IF" : t[p].Chave;
        bool corpoInteiro = k0 is "CREATE" or "ALTER" && p + 1 < t.Count &&
            (t[p + 1].E("PROCEDURE") || t[p + 1].E("PROC") || t[p + 1].E("FUNCTION") || t[p + 1].E("VIEW") || t[p + 1].E("TRIGGER") || t[p + 1].E("OR"));
        bool viuSelect = false, viuValues = false, viuSet = false;
        for (; p < t.Count; p++)
        {
            Token x = t[p];
            if (corpoInteiro) { r.Add(x); continue; }
            if (x.S("(")) prof++;
            else if (x.S(")")) prof--;
            else if (prof == 0 && r.Count > 0)
            {
                if (x.S(";")) { p++; break; }
                if (x.E("CASE")) casos++;
                else if (x.E("END") && casos > 0) casos--;
                else if (casos == 0 && x.Tipo == TK.Palavra && Inicios.Contains(x.Texto))
                {
                    Token ant = r[^1];
                    string k = x.Chave;
                    bool continua = k switch
                    {
                        "SELECT" => ant.E("UNION") || ant.E("ALL") || ant.E("EXCEPT") || ant.E("INTERSECT") ||
                                    (k0 == "INSERT" && !viuValues && !viuSelect) || (k0 == "WITH" && !viuSelect),
                        "SET" => k0 == "UPDATE" && !viuSet,
                        "DELETE" or "UPDATE" => ant.E("ON"),
                        _ => false
                    };
                    if (!continua) break;
                }
                if (x.E("SELECT")) viuSelect = true;
                else if (x.E("VALUES")) viuValues = true;
                else if (x.E("SET")) viuSet = true;
            }
            else if (prof == 0 && x.E("SELECT")) viuSelect = true;
            r.Add(x);
        }
        return r;
    }

    /// <summary>Index of the matching ")" for the "(" at i.</summary>
    public static int Fecha(List<Token> t, int i)
    {
        for (int prof = 0; i < t.Count; i++)
        {
            if (t[i].S("(")) prof++;
            else if (t[i].S(")") && --prof == 0) return i;
        }
        throw new ErroSql(102, 15, "Incorrect syntax: unbalanced parentheses.");
    }

    /// <summary>Splits t[ini..fim) on commas at depth 0.</summary>
    public static List<List<Token>> Virgulas(List<Token> t, int ini, int fim)
    {
        var r = new List<List<Token>> { new() };
        for (int i = ini, prof = 0; i < fim; i++)
        {
            if (t[i].S("(")) prof++;
            else if (t[i].S(")")) prof--;
            else if (prof == 0 && t[i].S(",")) { r.Add([]); continue; }
            r[^1].Add(t[i]);
        }
        return r;
    }

    /// <summary>Removes schema and database prefixes from a dotted name at i (dbo.T, [db].[dbo].[T], db..T); returns the parts kept.</summary>
    public static List<Token> NomeSemEsquema(List<Token> t, ref int i)
    {
        var partes = new List<Token> { t[i] };
        while (i + 2 < t.Count && t[i + 1].S(".") && (t[i + 2].Identificador || t[i + 2].S(".")))
        {
            i += 2;
            if (t[i].S(".")) { partes.Clear(); i--; continue; }   // db..T
            partes.Add(t[i]);
        }
        int k = partes.FindLastIndex(x => x.Texto.Equals("dbo", StringComparison.OrdinalIgnoreCase) || x.Texto.Equals("sys", StringComparison.OrdinalIgnoreCase));
        if (k >= 0 && k < partes.Count - 1) partes.RemoveRange(0, k + 1);
        else if (partes.Count > 2) partes.RemoveRange(0, partes.Count - 2);
        return partes;
    }

    public static string NomeObjeto(List<Token> t, ref int i) => NomeSemEsquema(t, ref i)[^1].Texto;
}

/// <summary>Rewrites T-SQL expressions and statements into SQLite SQL; records the variables they use.</summary>
sealed class Reescritor(Catalogo catalogo, Func<string, object> valorVariavel)
{
    public readonly HashSet<string> Variaveis = new(StringComparer.OrdinalIgnoreCase);

    static readonly HashSet<string> Dicas = new(StringComparer.OrdinalIgnoreCase)
    { "NOLOCK", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "READPAST", "TABLOCK", "TABLOCKX", "XLOCK", "READUNCOMMITTED", "READCOMMITTED", "PAGLOCK", "INDEX", "NOWAIT", "SERIALIZABLE", "REPEATABLEREAD" };

    public string Reescrever(List<Token> t) => Reescrever(t, 0, t.Count);

    public string Reescrever(List<Token> t, int ini, int fim)
    {
        var sb = new StringBuilder();
        string limite = null, deslocamento = null;
        bool ultimoTexto = false;
        void Add(string s) { if (sb.Length > 0 && sb[^1] != '.' && !s.StartsWith('.') && !s.StartsWith(',') && !s.StartsWith(')')) sb.Append(' '); sb.Append(s); }

        for (int i = ini; i < fim; i++)
        {
            Token x = t[i];
            Token prox = i + 1 < fim ? t[i + 1] : null;
            bool eraTexto = ultimoTexto;
            ultimoTexto = false;

            if (x.E("SELECT") && prox != null)
            {
                Add("SELECT");
                int j = i + 1;
                if (t[j].E("DISTINCT") || t[j].E("ALL")) { Add(t[j].Texto); j++; }
                if (j < fim && t[j].E("TOP"))
                {
                    j++;
                    if (t[j].S("(")) { int f = TSql.Fecha(t, j); limite = Reescrever(t, j + 1, f); j = f + 1; }
                    else { limite = t[j].ToString(); j++; }
                    // TOP n PERCENT removes the limit entirely, so every row comes back. In SQL
                    // Server it returns that percentage of the rows.
                    if (j < fim && t[j].E("PERCENT")) { limite = null; j++; }
                    // WITH TIES is skipped, so the result stops at exactly n rows. SQL Server
                    // would also return the rows that tie with the last one on the ORDER BY.
                    if (j + 1 < fim && t[j].E("WITH") && t[j + 1].E("TIES")) j += 2;
                }
                i = j - 1;
                continue;
            }
            if (x.E("OFFSET") && prox != null && i + 2 < fim && (t[i + 2].E("ROWS") || t[i + 2].E("ROW")))
            {
                deslocamento = prox.Tipo == TK.Variavel ? Var(prox) : prox.Texto;
                i += 2;
                if (i + 4 < fim && t[i + 1].E("FETCH"))
                {
                    Token n = t[i + 3];
                    limite = n.Tipo == TK.Variavel ? Var(n) : n.Texto;
                    i += 5;
                }
                continue;
            }
            // OPTION (...) query hints are dropped without effect. SQL Server uses them to change
            // how it builds the plan.
            if (x.E("OPTION") && prox != null && prox.S("(")) { i = TSql.Fecha(t, i + 1); continue; }
            // Table hints such as NOLOCK or UPDLOCK are removed, whether they are written as WITH
            // (...) or as a bare parenthesis after a name. No locking behaviour they ask for in
            // SQL Server takes place here.
            if (x.E("WITH") && prox != null && prox.S("(") && i + 2 < fim && Dicas.Contains(t[i + 2].Texto)) { i = TSql.Fecha(t, i + 1); continue; }
            if (x.S("(") && prox != null && Dicas.Contains(prox.Texto) && prox.Tipo == TK.Palavra && i > ini && t[i - 1].Identificador) { i = TSql.Fecha(t, i); continue; }
            // Whatever collation the script names, the output always uses the one collation CI.
            // The named collation's own rules for case, accents and sort order are not applied.
            if (x.E("COLLATE") && prox != null) { Add("COLLATE CI"); i++; continue; }
            if (x.E("CURRENT_TIMESTAMP")) { Add("getdate()"); continue; }
            if ((x.E("INSERT") && prox != null && !prox.E("INTO")) || (x.E("DELETE") && prox != null && !prox.E("FROM") && i == ini))
            { Add(x.Texto); Add(x.E("INSERT") ? "INTO" : "FROM"); continue; }

            if (x.Tipo == TK.Texto) { Add(x.ToString()); ultimoTexto = true; continue; }
            if (x.Tipo == TK.Variavel)
            {
                Add(x.Texto.ToUpperInvariant() switch
                {
                    "@@IDENTITY" => "last_insert_rowid()",
                    "@@ROWCOUNT" => Var(new Token(TK.Variavel, "@__rowcount")),
                    "@@TRANCOUNT" => Var(new Token(TK.Variavel, "@__trancount")),
                    "@@ERROR" or "@@FETCH_STATUS" => "0",
                    "@@SPID" => "51",
                    "@@VERSION" => "'Microsoft SQL Server (stand-in on SQLite)'",
                    "@@SERVERNAME" => "'127.0.0.1'",
                    _ => Var(x)
                });
                ultimoTexto = !x.Texto.StartsWith("@@") && valorVariavel(x.Texto) is string;
                continue;
            }
            // "+" becomes "||" only if the token before it was text, or the next token is a
            // literal or a string-valued variable. For example, two varchar columns joined with
            // "+" stay "+", which SQLite treats as numeric addition. SQL Server would concatenate
            // them.
            if (x.S("+") && (eraTexto || (prox != null && (prox.Tipo == TK.Texto || (prox.Tipo == TK.Variavel && valorVariavel(prox.Texto) is string)))))
            { Add("||"); continue; }
            if (x.S("!<")) { Add(">="); continue; }
            if (x.S("!>")) { Add("<="); continue; }
            if (x.S("("))
            {
                int f = TSql.Fecha(t, i);
                Add("(" + Reescrever(t, i + 1, f) + ")");
                i = f;
                continue;
            }
            if (x.Identificador)
            {
                var partes = TSql.NomeSemEsquema(t, ref i);
                if (i + 1 < fim && t[i + 1].S("(") && partes.Count == 1 && x.Tipo == TK.Palavra || (partes.Count == 1 && i + 1 < fim && t[i + 1].S("(") && catalogo.Funcao(partes[0].Texto) != null))
                {
                    int a = i + 1, f = TSql.Fecha(t, a);
                    string s = Funcao(partes[0].Texto, t, a, f, out ultimoTexto);
                    Add(s);
                    i = f;
                    continue;
                }
                Add(string.Join(".", partes.Select(p => p.ToString())));
                continue;
            }
            Add(x.ToString());
        }
        if (limite != null) Add("LIMIT " + limite);
        if (deslocamento != null) Add((limite == null ? "LIMIT -1 " : "") + "OFFSET " + deslocamento);
        return sb.ToString();
    }

    string Var(Token v)
    {
        Variaveis.Add(v.Texto);
        return v.Texto.ToLowerInvariant();
    }

    static readonly Dictionary<string, string> Partes = new(StringComparer.OrdinalIgnoreCase)
    {
        ["year"] = "year", ["yy"] = "year", ["yyyy"] = "year", ["quarter"] = "quarter", ["qq"] = "quarter", ["q"] = "quarter",
        ["month"] = "month", ["mm"] = "month", ["m"] = "month", ["dayofyear"] = "dayofyear", ["dy"] = "dayofyear", ["y"] = "dayofyear",
        ["day"] = "day", ["dd"] = "day", ["d"] = "day", ["week"] = "week", ["wk"] = "week", ["ww"] = "week", ["weekday"] = "weekday", ["dw"] = "weekday",
        ["hour"] = "hour", ["hh"] = "hour", ["minute"] = "minute", ["mi"] = "minute", ["n"] = "minute", ["second"] = "second", ["ss"] = "second", ["s"] = "second",
        ["millisecond"] = "millisecond", ["ms"] = "millisecond"
    };

    /// <summary>A function call name(t[a+1..f)) where t[a] is "(".</summary>
    string Funcao(string nome, List<Token> t, int a, int f, out bool texto)
    {
        texto = false;
        var args = TSql.Virgulas(t, a + 1, f);
        string Arg(int k) => Reescrever(args[k], 0, args[k].Count);
        switch (nome.ToUpperInvariant())
        {
            // TRY_CAST is rewritten exactly like CAST. For example, TRY_CAST('abc' AS int) gives 0
            // here, because SQLite casts non-numeric text to 0. SQL Server returns NULL.
            case "CAST": case "TRY_CAST":
            {
                int k = -1;
                for (int i = a + 1, prof = 0; i < f; i++)
                {
                    if (t[i].S("(")) prof++; else if (t[i].S(")")) prof--;
                    else if (prof == 0 && t[i].E("AS")) k = i;
                }
                var tipo = TipoSql.De(string.Concat(t.Skip(k + 1).Take(f - k - 1).Select(x => x.Tipo == TK.Nome ? x.Texto : x.Texto)));
                texto = tipo?.Texto == true;
                return Converter(tipo, Reescrever(t, a + 1, k), null);
            }
            // TRY_CONVERT is treated exactly like CONVERT, so a value that cannot convert gives
            // SQLite's cast result instead of SQL Server's NULL.
            case "CONVERT": case "TRY_CONVERT":
            {
                var tipo = TipoSql.De(string.Concat(args[0].Select(x => x.Texto)));
                texto = tipo?.Texto == true;
                return Converter(tipo, Arg(1), args.Count > 2 ? Arg(2) : null);
            }
            case "DATEADD": case "DATEDIFF": case "DATEDIFF_BIG": case "DATEPART": case "DATENAME":
            {
                string parte = Partes.GetValueOrDefault(args[0][0].Texto.Trim('\''), args[0][0].Texto);
                var resto = Enumerable.Range(1, args.Count - 1).Select(Arg);
                return $"{nome.ToLowerInvariant().Replace("_big", "")}('{parte}', {string.Join(", ", resto)})";
            }
            case "ISNULL": return $"ifnull({Arg(0)}, {Arg(1)})";
            case "SCOPE_IDENTITY": return "last_insert_rowid()";
            case "IDENT_CURRENT": return $"(SELECT seq FROM sqlite_sequence WHERE name = {Arg(0)} COLLATE NOCASE)";
            case "COUNT_BIG": return $"count({Arg(0)})";
            case "LEFT": case "RIGHT": texto = true; return $"tsql_{nome.ToLowerInvariant()}({Arg(0)}, {Arg(1)})";
            case "LEN": case "LOWER": case "UPPER": case "LTRIM": case "RTRIM": case "SUBSTRING": case "REPLACE": case "REPLICATE": case "SPACE": case "CONCAT": case "STR":
                texto = nome.ToUpperInvariant() != "LEN";
                break;
        }
        var fn = catalogo.Funcao(nome);
        if (fn != null && fn.Tabela)
        {
            // inline table-valued function: its SELECT, with the arguments in place of the parameters
            var corpo = new List<Token>();
            foreach (Token x in fn.Corpo)
            {
                int k = x.Tipo == TK.Variavel ? fn.Parametros.FindIndex(p => p.Nome.Equals(x.Texto, StringComparison.OrdinalIgnoreCase)) : -1;
                if (k < 0) { corpo.Add(x); continue; }
                corpo.Add(new Token(TK.Simbolo, "("));
                corpo.AddRange(k < args.Count ? args[k] : [new Token(TK.Palavra, "NULL")]);
                corpo.Add(new Token(TK.Simbolo, ")"));
            }
            return "(" + Reescrever(corpo) + ")";
        }
        return nome + "(" + (f > a + 1 ? Reescrever(t, a + 1, f) : "") + ")";
    }

    static string Converter(TipoSql tipo, string expr, string estilo)
    {
        if (tipo == null) return expr;
        if (tipo.Data) return $"tsql_data({expr}, '{tipo.Nome}'{(estilo != null ? ", " + estilo : "")})";
        // Text is cast to a number before the test, so CAST('true' AS bit) gives false here. SQL
        // Server turns the strings 'TRUE' and 'FALSE' into 1 and 0.
        if (tipo.Nome == "bit") return $"(CAST({expr} AS REAL) <> 0)";
        // A non-numeric string becomes 0 here. In SQL Server, CAST('abc' AS int) raises a
        // conversion error.
        if (tipo.Inteiro) return $"CAST({expr} AS INTEGER)";
        // decimal becomes a rounded double, so values are limited to double precision. SQL Server
        // keeps decimal as an exact type.
        if (tipo.Nome == "decimal") return $"round(CAST({expr} AS REAL), {tipo.Escala})";
        if (tipo.Nome is "float" or "real") return $"CAST({expr} AS REAL)";
        if (tipo.Nome == "varbinary") return $"CAST({expr} AS BLOB)";
        if (estilo != null) return $"tsql_texto({expr}, {estilo})";
        return $"CAST({expr} AS TEXT)";
    }
}
