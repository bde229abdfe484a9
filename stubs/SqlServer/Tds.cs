// Stand-in for SQL Server (see Program.cs): TDS 7.4 packets, tokens and the encoding of values.
using System.Globalization;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

/// <summary>A T-SQL data type as the schema declares it, reduced to the TDS types the stand-in sends.</summary>
sealed class TipoSql
{
    public string Nome;          // int bigint smallint tinyint bit decimal float real datetime datetime2 date time nvarchar varbinary uniqueidentifier
    public int Tamanho = -1;     // characters (nvarchar) or bytes (varbinary); -1 = max
    public byte Precisao = 38, Escala;

    public static TipoSql Novo(string nome, int tamanho = -1, byte p = 38, byte s = 0) => new() { Nome = nome, Tamanho = tamanho, Precisao = p, Escala = s };

    /// <summary>Parses "decimal(12, 2)", "[varchar](60)", "nvarchar(max)", "INTEGER"...; null when empty.</summary>
    public static TipoSql De(string texto)
    {
        if (string.IsNullOrWhiteSpace(texto)) return null;
        texto = texto.Replace("[", "").Replace("]", "").Trim().ToLowerInvariant();
        int i = texto.IndexOf('(');
        string nome = (i < 0 ? texto : texto[..i]).Trim();
        string[] args = i < 0 ? [] : texto[(i + 1)..].TrimEnd(')', ' ').Split(',', StringSplitOptions.TrimEntries);
        int Arg(int k, int padrao) => args.Length > k && int.TryParse(args[k], out int v) ? v : padrao;
        // With no length argument this gives 30, also in column declarations, where SQL Server
        // takes a length of 1 for char, varchar, binary and varbinary.
        int tam = args.Length > 0 && args[0] == "max" ? -1 : Arg(0, 30);
        switch (nome)
        {
            case "int": case "integer": case "bigint": case "smallint": case "tinyint": case "bit":
            case "float": case "real": case "datetime": case "datetime2": case "date": case "time": case "uniqueidentifier":
                return Novo(nome == "integer" ? "int" : nome);
            case "decimal": case "numeric": case "dec": return Novo("decimal", -1, (byte)Arg(0, 18), (byte)Arg(1, 0));
            // money and smallmoney are reported as decimal(19,4) and decimal(10,4), not as SQL
            // Server's money types, so clients see decimal metadata for them.
            case "money": return Novo("decimal", -1, 19, 4);
            case "smallmoney": return Novo("decimal", -1, 10, 4);
            case "double precision": return Novo("float");
            case "smalldatetime": return Novo("datetime");
            // The offset of datetimeoffset is dropped here, while SQL Server keeps it with the
            // value.
            case "datetimeoffset": return Novo("datetime2");
            // Every character type, varchar included, becomes nvarchar, so results carry Unicode
            // nvarchar metadata where SQL Server would send varchar with the column's collation.
            case "char": case "varchar": case "nchar": case "nvarchar": case "sysname":
                return Novo("nvarchar", tam > 4000 ? -1 : tam);
            case "text": case "ntext": case "xml": return Novo("nvarchar");
            case "binary": case "varbinary": return Novo("varbinary", tam > 8000 ? -1 : tam);
            case "image": case "timestamp": case "rowversion": return Novo("varbinary");
            default: return null;
        }
    }

    public bool Inteiro => Nome is "int" or "bigint" or "smallint" or "tinyint" or "bit";
    public bool Data => Nome is "datetime" or "datetime2" or "date" or "time";
    public bool Texto => Nome == "nvarchar";

    /// <summary>Brings a value (from the client or from SQLite) to the form it is stored in SQLite.</summary>
    public object ParaSqlite(object v)
    {
        if (v == null || v is DBNull) return null;
        try
        {
            if (Nome == "bit") return Conv.Long(v) != 0 ? 1L : 0L;
            if (Inteiro) return Conv.Long(v);
            // Exact numerics are kept as double, so digits beyond double precision are lost,
            // whereas SQL Server keeps decimal values exact.
            if (Nome is "decimal" or "float" or "real") return v is string s ? double.Parse(s, CultureInfo.InvariantCulture) : Convert.ToDouble(v, CultureInfo.InvariantCulture);
            if (Nome == "date") return Conv.TextoData(Conv.Data(v).Date);
            if (Data) return Conv.TextoData(Conv.Data(v));
            if (Texto) return Conv.Texto(v);
            if (Nome == "uniqueidentifier") return v is byte[] b ? new Guid(b).ToString().ToUpperInvariant() : v.ToString().ToUpperInvariant();
        }
        catch (FormatException) { throw new ErroSql(245, 16, $"Conversion failed when converting the value '{v}' to data type {Nome}."); }
        return v;
    }
}

/// <summary>An error sent to the client as an ERROR token (the client raises SqlException with this number and class).</summary>
sealed class ErroSql(int numero, byte classe, string mensagem) : Exception(mensagem)
{
    public int Numero = numero;
    public byte Classe = classe;
}

static class Conv
{
    /// <summary>
    /// Slash dates are read day first whatever SET DATEFORMAT or the session language says, unlike
    /// SQL Server, which follows the session's date format.
    /// </summary>
    static readonly string[] FormatosData = ["yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd'T'HH:mm:ss.FFFFFFF", "yyyy-MM-dd", "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy.MM.dd", "dd/MM/yyyy", "dd/MM/yyyy HH:mm:ss", "HH:mm:ss.FFFFFFF"];

    /// <summary>
    /// Stored times keep milliseconds only, so datetime2 and time lose the sub-millisecond part
    /// that SQL Server keeps down to 100 ns.
    /// </summary>
    public static string TextoData(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

    public static bool TentarData(string s, out DateTime d) =>
        DateTime.TryParseExact(s.Trim(), FormatosData, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d);

    public static DateTime Data(object v) => v switch
    {
        DateTime d => d,
        DateTimeOffset o => o.DateTime,
        string s when TentarData(s, out DateTime d) => d,
        string s => throw new ErroSql(241, 16, $"Conversion failed when converting date and/or time from character string '{s}'."),
        long n => new DateTime(1900, 1, 1).AddDays(n),
        double x => new DateTime(1900, 1, 1).AddDays(x),
        _ => throw new ErroSql(241, 16, "Conversion failed when converting date and/or time.")
    };

    public static long Long(object v) => v switch
    {
        long n => n,
        double x => (long)x,
        bool b => b ? 1 : 0,
        string s => long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long n) ? n
            : (long)decimal.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture),
        _ => Convert.ToInt64(v, CultureInfo.InvariantCulture)
    };

    public static decimal Decimal(object v, int escala)
    {
        decimal d = v switch
        {
            double x => (decimal)x,
            string s => decimal.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture),
            _ => Convert.ToDecimal(v, CultureInfo.InvariantCulture)
        };
        return Math.Round(d, escala, MidpointRounding.AwayFromZero);
    }

    public static string Texto(object v) => v switch
    {
        null => null,
        string s => s,
        double x => x.ToString("R", CultureInfo.InvariantCulture),
        DateTime d => TextoData(d),
        decimal m => m.ToString(CultureInfo.InvariantCulture),
        byte[] b => Encoding.UTF8.GetString(b),
        _ => Convert.ToString(v, CultureInfo.InvariantCulture)
    };
}

/// <summary>Reads little-endian TDS data from one message.</summary>
sealed class Leitor(byte[] dados)
{
    public readonly byte[] Dados = dados;
    public int Pos;
    public bool Fim => Pos >= Dados.Length;
    public byte Byte() => Dados[Pos++];
    public ushort UShort() { Pos += 2; return BitConverter.ToUInt16(Dados, Pos - 2); }
    public int Int() { Pos += 4; return BitConverter.ToInt32(Dados, Pos - 4); }
    public long Long() { Pos += 8; return BitConverter.ToInt64(Dados, Pos - 8); }
    public byte[] Bytes(int n) { var b = Dados.AsSpan(Pos, n).ToArray(); Pos += n; return b; }
    public string Ucs2(int caracteres) { var s = Encoding.Unicode.GetString(Dados, Pos, caracteres * 2); Pos += caracteres * 2; return s; }
    public string BVarchar() => Ucs2(Byte());
    public string UsVarchar() => Ucs2(UShort());
    public void PularCabecalhos() { if (Dados.Length - Pos >= 4) { int total = Int(); Pos += total - 4; } }   // ALL_HEADERS

    /// <summary>A PLP value (varchar(max) etc.): 8-byte length, then chunks until a zero-length one.</summary>
    public byte[] Plp()
    {
        ulong total = (ulong)Long();
        if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        for (int n = Int(); n != 0; n = Int()) ms.Write(Bytes(n));
        return ms.ToArray();
    }

    /// <summary>Reads a TYPE_INFO and the value after it (an RPC parameter); returns the value as SQLite stores it.
    /// tipoDe: the TYPE_INFO is read there instead (a bulk load row, whose types came in its COLMETADATA); soTipo: the TYPE_INFO only.</summary>
    public object Valor(out TipoSql tipo, Leitor tipoDe = null, bool soTipo = false)
    {
        var ti = tipoDe ?? this;
        byte t = ti.Byte();
        Encoding cod = Encoding.Unicode;
        switch (t)
        {
            case 0x30: tipo = TipoSql.Novo("tinyint"); return soTipo ? null : (long)Byte();
            case 0x32: tipo = TipoSql.Novo("bit"); return soTipo ? null : (long)Byte();
            case 0x34: tipo = TipoSql.Novo("smallint"); return soTipo ? null : (long)(short)UShort();
            case 0x38: tipo = TipoSql.Novo("int"); return soTipo ? null : (long)Int();
            case 0x7F: tipo = TipoSql.Novo("bigint"); return soTipo ? null : Long();
            case 0x3E: tipo = TipoSql.Novo("float"); if (soTipo) return null; Pos += 8; return BitConverter.ToDouble(Dados, Pos - 8);
            case 0x3D: tipo = TipoSql.Novo("datetime"); return soTipo ? null : DataHora(Bytes(8));
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
            {
                byte max = ti.Byte();
                tipo = t switch
                {
                    0x26 => TipoSql.Novo(max switch { 1 => "tinyint", 2 => "smallint", 8 => "bigint", _ => "int" }),
                    0x68 => TipoSql.Novo("bit"),
                    0x6D => TipoSql.Novo(max == 4 ? "real" : "float"),
                    0x6E => TipoSql.Novo("decimal", -1, 19, 4),
                    0x6F => TipoSql.Novo("datetime"),
                    _ => TipoSql.Novo("uniqueidentifier")
                };
                if (soTipo) return null;
                byte n = Byte();
                if (n == 0) return null;
                byte[] b = Bytes(n);
                return t switch
                {
                    0x26 => n switch { 1 => b[0], 2 => BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) },
                    0x68 => (long)(b[0] != 0 ? 1 : 0),
                    0x6D => n == 4 ? (double)BitConverter.ToSingle(b) : BitConverter.ToDouble(b),
                    0x6E => (double)((n == 4 ? BitConverter.ToInt32(b) : ((long)BitConverter.ToInt32(b) << 32) | BitConverter.ToUInt32(b, 4)) / 10000m),
                    0x6F => DataHora(b),
                    _ => new Guid(b).ToString().ToUpperInvariant()
                };
            }
            case 0x6A: case 0x6C:
            {
                ti.Byte(); byte p = ti.Byte(), s = ti.Byte();
                tipo = TipoSql.Novo("decimal", -1, p, s);
                if (soTipo) return null;
                byte n = Byte();
                if (n == 0) return null;
                byte sinal = Byte();
                var m = new BigInteger(Bytes(n - 1), isUnsigned: true);
                decimal d = (decimal)m / (decimal)BigInteger.Pow(10, s);
                return (double)(sinal == 0 ? -d : d);
            }
            case 0x28: case 0x29: case 0x2A: case 0x2B:
            {
                byte escala = t == 0x28 ? (byte)0 : ti.Byte();
                tipo = TipoSql.Novo(t switch { 0x28 => "date", 0x29 => "time", _ => "datetime2" });
                if (soTipo) return null;
                byte n = Byte();
                if (n == 0) return null;
                byte[] b = Bytes(n);
                int lt = t == 0x28 ? 0 : escala <= 2 ? 3 : escala <= 4 ? 4 : 5;
                long unidades = 0;
                for (int k = lt - 1; k >= 0; k--) unidades = (unidades << 8) | b[k];
                var hora = TimeSpan.FromTicks(unidades * (long)Math.Pow(10, 7 - escala));
                if (t == 0x29) return Conv.TextoData(DateTime.MinValue + hora)[11..];
                int dias = b[lt] | b[lt + 1] << 8 | b[lt + 2] << 16;
                var d = new DateTime(1, 1, 1).AddDays(dias) + hora;
                if (t == 0x2B) d = d.AddMinutes(BitConverter.ToInt16(b, lt + 3));
                return Conv.TextoData(d);
            }
            case 0xA5: case 0xAD: case 0xA7: case 0xAF: case 0xE7: case 0xEF:
            {
                ushort max = ti.UShort();
                bool ehTexto = t is 0xA7 or 0xAF or 0xE7 or 0xEF;
                if (ehTexto) { byte[] col = ti.Bytes(5); if (t is 0xA7 or 0xAF) cod = Colacao.Codificacao(col); }
                tipo = ehTexto ? TipoSql.Novo("nvarchar", max == 0xFFFF ? -1 : (t is 0xE7 or 0xEF ? max / 2 : max)) : TipoSql.Novo("varbinary", max == 0xFFFF ? -1 : max);
                if (soTipo) return null;
                byte[] b;
                if (max == 0xFFFF) b = Plp();
                else { ushort n = UShort(); b = n == 0xFFFF ? null : Bytes(n); }
                if (b == null) return null;
                return ehTexto ? cod.GetString(b) : b;
            }
            case 0x23: case 0x63: case 0x22: case 0xF1:
            {
                if (t == 0xF1) ti.Byte(); else ti.Int();
                if (t == 0x23 || t == 0x63) { byte[] col = ti.Bytes(5); if (t == 0x23) cod = Colacao.Codificacao(col); }
                tipo = t == 0x22 ? TipoSql.Novo("varbinary") : TipoSql.Novo("nvarchar");
                if (soTipo) return null;
                if (tipoDe != null && t != 0xF1) { byte ptr = Byte(); if (ptr == 0) return null; Pos += ptr + 8; }   // bulk row: text pointer and timestamp
                byte[] b;
                if (t == 0xF1) b = Plp();
                else { int n = Int(); b = n == -1 ? null : Bytes(n); }
                if (b == null) return null;
                return t == 0x22 ? b : cod.GetString(b);
            }
            // Type codes not handled above, for example money (0x3C), sql_variant or table-valued
            // parameters, are refused here, while SQL Server accepts them.
            default: throw new ErroSql(8009, 16, $"TDS type 0x{t:X2} of a parameter is not supported by this stand-in.");
        }
    }

    static string DataHora(byte[] b)
    {
        int dias = BitConverter.ToInt32(b, 0);
        uint tiques = BitConverter.ToUInt32(b, 4);
        return Conv.TextoData(new DateTime(1900, 1, 1).AddDays(dias).AddMilliseconds(Math.Round(tiques * 10 / 3.0)));
    }
}

static class Colacao
{
    /// <summary>SQL_Latin1_General_CP1_CI_AS (LCID 1033, sort id 52 = code page 1252).</summary>
    public static readonly byte[] Padrao = [0x09, 0x04, 0xD0, 0x00, 0x34];
    static Colacao() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    /// <summary>
    /// The collation bytes are ignored and code page 1252 is always used, whereas SQL Server takes
    /// the code page from the collation it is given.
    /// </summary>
    public static Encoding Codificacao(byte[] colacao) => Encoding.GetEncoding(1252);
}

/// <summary>Writes a token stream and sends it as TDS packets of type 4 (tabular result).</summary>
sealed class Escritor
{
    readonly MemoryStream ms = new();
    public void Byte(byte b) => ms.WriteByte(b);
    public void UShort(int v) => ms.Write(BitConverter.GetBytes((ushort)v));
    public void Int(int v) => ms.Write(BitConverter.GetBytes(v));
    public void Long(long v) => ms.Write(BitConverter.GetBytes(v));
    public void Bytes(byte[] b) => ms.Write(b);
    public void BVarchar(string s) { s ??= ""; Byte((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarchar(string s) { s ??= ""; UShort(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    public void Enviar(Stream rede, int tamanhoPacote, byte tipo = 4)
    {
        byte[] dados = ms.ToArray();
        ms.SetLength(0);
        int carga = tamanhoPacote - 8, pos = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(carga, dados.Length - pos);
            bool ultimo = pos + n >= dados.Length;
            byte[] cab = [tipo, (byte)(ultimo ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, id++, 0];
            rede.Write(cab);
            rede.Write(dados, pos, n);
            pos += n;
        } while (pos < dados.Length);
        rede.Flush();
    }

    // ---- tokens ----

    public void EnvChange(byte tipo, string novo, string antigo)
    {
        var e = new Escritor();
        e.Byte(tipo); e.BVarchar(novo); e.BVarchar(antigo);
        Token(0xE3, e);
    }

    public void EnvChangeBinario(byte tipo, byte[] novo, byte[] antigo)
    {
        var e = new Escritor();
        e.Byte(tipo); e.Byte((byte)novo.Length); e.Bytes(novo); e.Byte((byte)antigo.Length); e.Bytes(antigo);
        Token(0xE3, e);
    }

    void Token(byte token, Escritor corpo)
    {
        byte[] b = corpo.ms.ToArray();
        Byte(token); UShort(b.Length); Bytes(b);
    }

    public void LoginAck()
    {
        var e = new Escritor();
        e.Byte(1); e.Bytes([0x74, 0x00, 0x00, 0x04]); e.BVarchar("Microsoft SQL Server"); e.Bytes([14, 0, 0x03, 0xE8]);
        Token(0xAD, e);
    }

    public void Erro(ErroSql erro, string servidor, bool info = false)
    {
        var e = new Escritor();
        // The state, the procedure name and the line number are fixed at 1, empty and 1, where SQL
        // Server reports the real ones.
        e.Int(erro.Numero); e.Byte(1); e.Byte(erro.Classe); e.UsVarchar(erro.Message); e.BVarchar(servidor); e.BVarchar(""); e.Int(1);
        Token(info ? (byte)0xAB : (byte)0xAA, e);
    }

    /// <summary>DONE (0xFD), DONEPROC (0xFE) or DONEINPROC (0xFF).</summary>
    public void Done(byte token, ushort status, ushort comando, long linhas)
    {
        Byte(token); UShort(status); UShort(comando); Long(linhas);
    }

    public void ReturnStatus(int valor) { Byte(0x79); Int(valor); }

    public void ReturnValue(int ordinal, string nome, TipoSql tipo, object valor)
    {
        Byte(0xAC); UShort(ordinal); BVarchar(nome); Byte(1); Int(0); UShort(0);
        tipo = Ajustar(tipo, [valor]);
        TypeInfo(tipo); Valor(tipo, valor);
    }

    public void ColMetadata(IList<(string nome, TipoSql tipo)> colunas)
    {
        Byte(0x81); UShort(colunas.Count);
        foreach (var (nome, tipo) in colunas)
        {
            // Every column gets user type 0 and only the nullable flag, with no identity, computed
            // or updatable flags, whereas SQL Server reports each column's own flags.
            Int(0); UShort(0x0001); TypeInfo(tipo); BVarchar(nome);
        }
    }

    public void Linha(IList<(string nome, TipoSql tipo)> colunas, object[] valores)
    {
        Byte(0xD1);
        for (int i = 0; i < colunas.Count; i++) Valor(colunas[i].tipo, valores[i]);
    }

    /// <summary>Widens a char/binary type to max when a value is longer than the declared size allows in a non-PLP column.</summary>
    public static TipoSql Ajustar(TipoSql t, IEnumerable<object> valores)
    {
        if (t.Tamanho == -1 || !(t.Texto || t.Nome == "varbinary")) return t;
        int limite = t.Texto ? 4000 : 8000, maior = t.Tamanho;
        foreach (var v in valores)
            maior = Math.Max(maior, v is byte[] b ? b.Length : v == null ? 0 : Conv.Texto(v).Length);
        // Unlike SQL Server, which sends the declared size, the size sent grows to the longest
        // value and becomes max above 4000 characters or 8000 bytes.
        return TipoSql.Novo(t.Nome, maior > limite ? -1 : Math.Max(1, maior));
    }

    public void TypeInfo(TipoSql t)
    {
        switch (t.Nome)
        {
            case "int": Byte(0x26); Byte(4); break;
            case "bigint": Byte(0x26); Byte(8); break;
            case "smallint": Byte(0x26); Byte(2); break;
            case "tinyint": Byte(0x26); Byte(1); break;
            case "bit": Byte(0x68); Byte(1); break;
            case "decimal": Byte(0x6A); Byte(17); Byte(t.Precisao); Byte(t.Escala); break;
            case "float": Byte(0x6D); Byte(8); break;
            case "real": Byte(0x6D); Byte(4); break;
            case "datetime": Byte(0x6F); Byte(8); break;
            // datetime2 and time always go out with scale 7, whatever scale the schema declared,
            // while SQL Server sends the column's own scale.
            case "datetime2": Byte(0x2A); Byte(7); break;
            case "date": Byte(0x28); break;
            case "time": Byte(0x29); Byte(7); break;
            case "uniqueidentifier": Byte(0x24); Byte(16); break;
            case "varbinary": Byte(0xA5); UShort(t.Tamanho == -1 ? 0xFFFF : t.Tamanho); break;
            default: Byte(0xE7); UShort(t.Tamanho == -1 ? 0xFFFF : t.Tamanho * 2); Bytes(Colacao.Padrao); break;
        }
    }

    public void Valor(TipoSql t, object v)
    {
        bool plp = t.Tamanho == -1 && (t.Texto || t.Nome == "varbinary");
        if (v == null || v is DBNull)
        {
            if (plp) Long(-1);
            else if (t.Texto || t.Nome == "varbinary") UShort(0xFFFF);
            else Byte(0);
            return;
        }
        switch (t.Nome)
        {
            case "int": Byte(4); Int((int)Conv.Long(v)); break;
            case "bigint": Byte(8); Long(Conv.Long(v)); break;
            case "smallint": Byte(2); UShort((short)Conv.Long(v)); break;
            case "tinyint": Byte(1); Byte((byte)Conv.Long(v)); break;
            case "bit": Byte(1); Byte((byte)(Conv.Long(v) != 0 ? 1 : 0)); break;
            case "float": Byte(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(v is string s ? double.Parse(s, CultureInfo.InvariantCulture) : v, CultureInfo.InvariantCulture))); break;
            case "real": Byte(4); Bytes(BitConverter.GetBytes(Convert.ToSingle(v is string s2 ? float.Parse(s2, CultureInfo.InvariantCulture) : v, CultureInfo.InvariantCulture))); break;
            case "decimal":
            {
                decimal d = Conv.Decimal(v, t.Escala);
                var m = BigInteger.Abs(new BigInteger(d * (decimal)Math.Pow(10, t.Escala)));
                byte[] b = new byte[16];
                m.TryWriteBytes(b, out _, isUnsigned: true);
                Byte(17); Byte((byte)(d < 0 ? 0 : 1)); Bytes(b);
                break;
            }
            case "datetime":
            {
                DateTime d = Conv.Data(v);
                var baseData = new DateTime(1900, 1, 1);
                int dias = (d.Date - baseData).Days;
                long tiques = (long)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3);
                if (tiques >= 25920000) { dias++; tiques = 0; }
                Byte(8); Int(dias); Int((int)tiques);
                break;
            }
            case "datetime2": case "date": case "time":
            {
                DateTime d = t.Nome == "time" && v is string hs && TimeSpan.TryParse(hs, CultureInfo.InvariantCulture, out var ts) ? DateTime.MinValue + ts : Conv.Data(v);
                var b = new List<byte>();
                if (t.Nome != "date") b.AddRange(BitConverter.GetBytes(d.TimeOfDay.Ticks)[..5]);
                if (t.Nome != "time") b.AddRange(BitConverter.GetBytes((d.Date - DateTime.MinValue).Days)[..3]);
                Byte((byte)b.Count); Bytes(b.ToArray());
                break;
            }
            case "uniqueidentifier": Byte(16); Bytes(Guid.Parse(Conv.Texto(v)).ToByteArray()); break;
            default:
            {
                byte[] b = t.Nome == "varbinary" ? (v as byte[] ?? Encoding.UTF8.GetBytes(Conv.Texto(v))) : Encoding.Unicode.GetBytes(Conv.Texto(v));
                if (plp)
                {
                    Long(b.Length);
                    if (b.Length > 0) { Int(b.Length); Bytes(b); }
                    Int(0);
                }
                else { UShort(b.Length); Bytes(b); }
                break;
            }
        }
    }
}
