/*
 * Implements typed settings stored as rows of the Param_Geral table. ParametroSQL_string keeps the
 * raw text and reloads it through LoadSQL on each Valor read or write once its cache window has
 * passed. SaveSQL writes the text back with a one-letter type prefix before the value. The int,
 * long, decimal, bool, date and datetime subclasses change only that prefix and hide Valor with a
 * converting version that falls back to 0, false or a fixed date when parsing fails. A row is
 * matched by parameter name plus either this machine's ProtNt.dadosProtecao.NumeroHD or an empty
 * string, depending on the hd flag.
 */
using System;
using System.Linq;
using ntClass.Forms;
using NtClass;

namespace JalbeRix.ParametrosSQL
{
public class ParametroSQL_string
{
	/// <summary>
	/// Starts at DateTime.MinValue, so the first Valor access always queries the database.
	/// </summary>
	DateTime UltimaLeitura;
	/// <summary>
	/// One-letter prefix written before the value in ValorParam; subclass constructors replace it
	/// with N, L, D or T.
	/// </summary>
	protected string TipoParametro = "C";
	protected string NomeParametro = "";
	/// <summary>
	/// When true, rows are matched on ProtNt.dadosProtecao.NumeroHD; when false, on an empty
	/// ntNumeroHD.
	/// </summary>
	protected bool HD = false;

	public ParametroSQL_string(string nomeParametro, bool hd)
	{
		NomeParametro = nomeParametro;
		HD = hd;
	}

	public ParametroSQL_string(string nomeParametro, bool hd, string defaulValue) : this(nomeParametro, hd)
	{
		// The default lives only in memory and is returned until a row is found. It is written to
		// the database only when Valor is later set to a different value.
		valueString = defaulValue;

	}

	protected string valueString = "";
	/// <summary>
	/// Setting this to false makes every Valor access query the database.
	/// </summary>
	public Boolean cache = true;
	public string Valor
	{


		get
		{
			LoadSQL();
			return valueString;
		}
		set
		{
			// Loading first makes the comparison run against the stored value, so assigning an
			// unchanged value causes no write.
			LoadSQL();
			if (valueString != value)
			{
				valueString = value;
				SaveSQL();
			}
		}
	}

	protected void LoadSQL()
	{


		if (cache)
		{
			// Within 5 minutes of the last read for per-machine rows, or 1 minute for shared rows,
			// the held value is returned without a query.
			if ((HD && UltimaLeitura.AddMinutes(5).Ticks > DateTime.Now.Ticks) || (!HD && UltimaLeitura.AddMinutes(1).Ticks > DateTime.Now.Ticks))
			{
				return;
			}
		}



		// The timestamp is set before the query, so a failed read is not retried until the window
		// passes.
		UltimaLeitura = DateTime.Now;

		// TrataErroSQL runs the load and reports success. When it returns false, the user gets a
		// message naming the parameter.
		if (!JalbeRix.DAL.daoUtil.TrataErroSQL(() => _loadValueString()))
			Message_Box.Error("Não foi possível ler o parametro (" + NomeParametro + ")\nVerifique o log para mais informações", "Erro", true);
	}

	void _loadValueString()
	{
		using (var entities = new Entities(WelroRelSQL.StringConnection()))
		{
			Param_Geral param;

			if (HD)
				param = entities.Param_Geral.Where(p => p.NomeParametro == NomeParametro && p.ntNumeroHD == ProtNt.dadosProtecao.NumeroHD).FirstOrDefault();
			else
				param = entities.Param_Geral.Where(p => p.NomeParametro == NomeParametro && p.ntNumeroHD == "").FirstOrDefault();



			// Without a row, the current value (the default or the last read) is kept.
			// Substring(1) drops the type prefix, so a stored "N15" becomes "15".
			if (param != null)
				valueString = param.ValorParam.Substring(1).Trim();
		}
	}

	protected void SaveSQL()
	{
		using (var entities = new Entities(WelroRelSQL.StringConnection()))
		{
			try
			{
				Param_Geral param;

				// Uses the same key rule as _loadValueString, so the row written is the row that
				// is read.
				if (HD)
					param = entities.Param_Geral.Where(p => p.NomeParametro == NomeParametro && p.ntNumeroHD == ProtNt.dadosProtecao.NumeroHD).FirstOrDefault();
				else
					param = entities.Param_Geral.Where(p => p.NomeParametro == NomeParametro && p.ntNumeroHD == "").FirstOrDefault();

				if (param == null)
				{
					param = new Param_Geral();
					param.NomeParametro = NomeParametro;

					if (HD)
						param.ntNumeroHD = ProtNt.dadosProtecao.NumeroHD;
					else
						param.ntNumeroHD = "";


					entities.Param_Geral.Add(param);

				}

				// For example, a ParametroSQL_bool set to true stores "L.T.".
				param.ValorParam = TipoParametro + valueString.Trim();
				entities.SaveChanges();

				// Refreshing the read stamp means the next access within the window returns the
				// saved value without a query.
				UltimaLeitura = DateTime.Now;
			}
			catch (System.Exception er)
			{
				Message_Box.Error("Não foi possível salvar parametro (" + NomeParametro + "): \n " + er.Message, "Erro", false);
			}
		}
	}
}

public class ParametroSQL_int : ParametroSQL_string
{
	/// <summary>
	/// Serves only as the out target for TryParse and is overwritten on every read.
	/// </summary>
	int valor = 0;

	public ParametroSQL_int(string nomeParametro, bool hd) : base(nomeParametro, hd)
	{
		// Runs after the base constructor, replacing the C prefix.
		TipoParametro = "N";

	}

	public ParametroSQL_int(string nomeParametro, bool hd, int defaultValue) : this(nomeParametro, hd)
	{
		valueString = defaultValue.ToString();
	}

	public new int Valor
	{


		get
		{
			LoadSQL();
			// Text that does not parse, such as an empty value, reads as 0 rather than the
			// constructor default.
			if (int.TryParse(valueString, out valor))
				return valor;
			else
				return 0;
		}

		set
		{
			LoadSQL();
			if (valueString != value.ToString())
			{
				valueString = value.ToString();
				SaveSQL();
			}
		}
	}
}

public class ParametroSQL_bigInt : ParametroSQL_string
{
	long valor = 0;

	public ParametroSQL_bigInt(string nomeParametro, bool hd) : base(nomeParametro, hd)
	{
		TipoParametro = "N";

	}

	public ParametroSQL_bigInt(string nomeParametro, bool hd, long defaultValue) : this(nomeParametro, hd)
	{
		valueString = defaultValue.ToString();
	}

	public new long Valor
	{


		get
		{
			LoadSQL();
			if (long.TryParse(valueString, out valor))
				return valor;
			else
				return 0;
		}

		set
		{
			LoadSQL();
			if (valueString != value.ToString())
			{
				valueString = value.ToString();
				SaveSQL();
			}
		}
	}
}

public class ParametroSQL_decimal : ParametroSQL_string
{
	decimal valor = 0;

	public ParametroSQL_decimal(string nomeParametro, bool hd) : base(nomeParametro, hd)
	{
		TipoParametro = "N";
	}

	public ParametroSQL_decimal(string nomeParametro, bool hd, decimal defaultValue) : this(nomeParametro, hd)
	{
		// Written with the invariant culture, so a default of 2.5 is held as "2.5".
		valueString = defaultValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	public new decimal Valor
	{

		get
		{
			LoadSQL();
			// Commas are turned into dots before the invariant parse, so a stored "1,5" also reads
			// as 1.5.
			if (decimal.TryParse(valueString.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out valor))
				return valor;
			else
				return 0;
		}

		set
		{
			LoadSQL();
			if (valueString != value.ToString(System.Globalization.CultureInfo.InvariantCulture))
			{
				valueString = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
				SaveSQL();
			}
		}
	}
}

public class ParametroSQL_bool : ParametroSQL_string
{
	public ParametroSQL_bool(string nomeParametro, bool hd) : base(nomeParametro, hd)
	{
		TipoParametro = "L";
	}

	public ParametroSQL_bool(string nomeParametro, bool hd, bool defaultValue) : this(nomeParametro, hd)
	{
		// ".T." and ".F." are the markers for true and false in the stored text.
		valueString = defaultValue ? ".T." : ".F.";
	}

	public new bool Valor
	{

		get
		{
			LoadSQL();
			// Any text that contains .T., in any letter case, reads as true; empty or any other
			// text reads as false.
			if (valueString.ToUpper().Contains(".T."))
				return true;
			else
				return false;
		}

		set
		{
			LoadSQL();
			// Compares against the exact marker, so a stored ".t." is rewritten as ".T." when the
			// value is set to true.
			if (valueString != (value ? ".T." : ".F."))
			{
				valueString = value ? ".T." : ".F.";
				SaveSQL();
			}
		}
	}
}

public class ParametroSQL_date : ParametroSQL_string
{
	DateTime valor = new DateTime(1900, 1, 1);

	public ParametroSQL_date(string nomeParametro, bool hd) : base(nomeParametro, hd)
	{
		TipoParametro = "D";
	}

	public ParametroSQL_date(string nomeParametro, bool hd, DateTime defaultValue) : this(nomeParametro, hd)
	{
		valueString = defaultValue.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
	}

	public new DateTime Valor
	{

		get
		{
			LoadSQL();
			// Only the exact dd/MM/yyyy form parses; any other text returns the fixed fallback
			// date.
			if (DateTime.TryParseExact(valueString, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out valor))
				return valor;
			else
				return new DateTime(1900, 1, 1);
		}

		set
		{
			LoadSQL();
			if (valueString != value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture))
			{
				valueString = value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
				SaveSQL();
			}
		}
	}
}

public class ParametroSQL_datetime : ParametroSQL_string
{

	DateTime valor = new DateTime(1900, 1, 1);

	public ParametroSQL_datetime(string nomeParametro, bool hd) : base(nomeParametro, hd)
	{
		TipoParametro = "T";
	}

	public ParametroSQL_datetime(string nomeParametro, bool hd, DateTime defaultValue) : this(nomeParametro, hd)
	{
		valueString = defaultValue.ToString("dd/MM/yyyy HH:mm:ss");
	}

	public new DateTime Valor
	{

		get
		{
			LoadSQL();
			// Needs the full dd/MM/yyyy HH:mm:ss text; a date without a time, or any other form,
			// returns the fallback date.
			if (DateTime.TryParseExact(valueString, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out valor))
				return valor;
			else
				return new DateTime(1900, 1, 1);
		}

		set
		{
			LoadSQL();
			if (valueString != value.ToString("dd/MM/yyyy HH:mm:ss"))
			{
				valueString = value.ToString("dd/MM/yyyy HH:mm:ss");
				SaveSQL();
			}
		}
	}
}
}
