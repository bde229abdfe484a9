/*
 * Keeps the receipt-printer settings as SQL-backed parameters and builds a shared non-fiscal
 * printer object from them. The parameterless GetImpressoraNaoFiscal reads the stored
 * manufacturer, Windows printer name and drawer flag and passes them to the overload. The overload
 * reuses the cached ImpNF when both the printer name and the type match. Otherwise it creates a
 * new driver object for the manufacturer and stores it in ImpNF for later calls. GetString turns
 * the semicolon-separated initialization setting into a string of characters.
 */
using JalbeRix.ParametrosSQL;
using ImpressaoNaoFiscal;
using ImpressaoNaoFiscal.Infra;
using ImpressaoNaoFiscal.Daruma;
using ImpressaoNaoFiscal.Diebold;
using ImpressaoNaoFiscal.Bematech;
using System.Windows.Forms;
using ImpressaoNaoFiscal.Epson;
using ImpressaoNaoFiscal.Elgin;
using ImpressaoNaoFiscal.Perto;
using ImpressaoNaoFiscal.Sweda;

namespace JetLojaVenda.Class.ParametrosSQL
{
	public class Impressora
	{
		public static ParametroSQL_string NomeImpressora = new ParametroSQL_string("ImpressoraCupom.NomeImpressora", true, "");
		public static ParametroSQL_string Fabricante = new ParametroSQL_string("ImpressoraCupom.Fabricante", true, "EPSON");

		/// <summary>
		/// Cached printer shared by every caller of the overload; it is replaced when a different
		/// printer or type is requested and set to null for "SEM IMPRESSORA" or an empty
		/// manufacturer.
		/// </summary>
		static ImpressaoNaoFiscal.Infra.NaoFiscalBase ImpNF = null;
		public static ParametroSQL_bool Gaveta = new ParametroSQL_bool("ImpressoraCupom.Gaveta", true, false);
		public static ParametroSQL_bool LimparBuffer = new ParametroSQL_bool("ImpressoraCupom.LimparBuffer", true, false);

		public static ParametroSQL_int SelectedCFe = new ParametroSQL_int("ImpressoraCupom.SelectedCFe", true, 0);
		public static ParametroSQL_int QuantidadeColunas = new ParametroSQL_int("ImpressoraCupom.QuantidadeColunas", true, 0);
		public static ParametroSQL_string StringInicializacao = new ParametroSQL_string("ImpressoraCupom.StringInicializacao", true, "");
		public static ParametroSQL_int LinhasFinalCupom { get; set; } = new ParametroSQL_int("ImpressoraCupom.LinhasFinalCupom", true, 0);
		public static ParametroSQL_int PrgImpressao = new ParametroSQL_int("ImpressoraCupom.PrgImpressao", true, 1);

		/// <summary>
		/// Retorna a impressora usada na configuração atual do sistema
		/// </summary>
		/// <param name="imp">A impressora</param>
		/// <returns>Verdadeiro se sucesso</returns>
		public static bool GetImpressoraNaoFiscal(out NaoFiscalBase imp)
		{
			imp = null;

			// PDF output needs no Windows printer name, so a blank name passes only when the
			// manufacturer is "SALVAR PDF".
			if (string.IsNullOrWhiteSpace(NomeImpressora.Valor) && Fabricante.Valor.ToUpper() != "SALVAR PDF")
				return false; // Não há nenhuma impressora que não seja SALVAR PDF definida

			if (!GetImpressoraNaoFiscal(Impressora.Fabricante.Valor, Impressora.NomeImpressora.Valor, Impressora.Gaveta.Valor, out imp))
				return false;

			return true;
		}

		public static bool GetImpressoraNaoFiscal(string NomeClasseImpressora, string NomeImpressoraWindows, bool gaveta, out NaoFiscalBase imp)
		{
			imp = null;
			if (string.IsNullOrEmpty(NomeImpressoraWindows) && NomeClasseImpressora.ToUpper() != "SALVAR PDF")
				return false; // Não foi definida nenhuma impressora

			if (Impressora.ImpNF != null)
			{
				if (Impressora.ImpNF.NomeImpressoraWindows == NomeImpressoraWindows)
				{
					// Reuse test: the upper-cased full type name must contain the upper-cased
					// manufacturer, e.g. "EPSON" is found in "IMPRESSAONAOFISCAL.EPSON.EPSONBASE".
					string s = Impressora.ImpNF.GetType().ToString().ToUpper();
					if (s.Contains(NomeClasseImpressora.ToUpper()))
					{
						imp = Impressora.ImpNF;
						return true;
					}
				}
			}
			try
			{

				// Matching is case-insensitive because both sides are upper-cased.
				switch (NomeClasseImpressora.ToUpper())
				{
					case "DARUMA":
						Impressora.ImpNF = new ImpressaoNaoFiscal.Daruma.DR_700() { NomeImpressoraWindows = NomeImpressoraWindows };
						break;
					case "DIEBOLD":
						Impressora.ImpNF = new ImpressaoNaoFiscal.Diebold.DieboldBase { NomeImpressoraWindows = NomeImpressoraWindows };
						break;
					case "EPSON":
						Impressora.ImpNF = new ImpressaoNaoFiscal.Epson.EpsonBase { NomeImpressoraWindows = NomeImpressoraWindows };
						break;
					case "ELGIN":
						Impressora.ImpNF = new ImpressaoNaoFiscal.Epson.EpsonBase { NomeImpressoraWindows = NomeImpressoraWindows };
						break;
					case "ELGIN I7":
						Impressora.ImpNF = new ImpressaoNaoFiscal.Elgin.ElginI7 { NomeImpressoraWindows = NomeImpressoraWindows };
						break;
					case "BEMATECH":
						Impressora.ImpNF = new ImpressaoNaoFiscal.Bematech.BematechEscPosBase { NomeImpressoraWindows = NomeImpressoraWindows };
						break;
					case "PERTO PRINTER 1AG":
						Impressora.ImpNF = new ImpressaoNaoFiscal.Perto.PertoParalela1aG { NomeImpressoraWindows = NomeImpressoraWindows };
						break;
					case "SWEDA SI 150":
						Impressora.ImpNF = new ImpressaoNaoFiscal.Sweda.Si150 { NomeImpressoraWindows = NomeImpressoraWindows };
						break;
					case "SWEDA SI 250":
						Impressora.ImpNF = new ImpressaoNaoFiscal.Sweda.Si250 { NomeImpressoraWindows = NomeImpressoraWindows };
						break;
					case "SEM IMPRESSORA":
					case "":
						// Clearing the cache keeps a later call from handing back the previously
						// chosen printer.
						Impressora.ImpNF = null;
						return false;
					case "SALVAR PDF":
						Impressora.ImpNF = new ImpressaoNaoFiscal.ModoGrafico_PDF.ImpressoraPDF { NomeImpressoraWindows = NomeImpressoraWindows };
						break;
					default:
						// An unknown name leaves ImpNF as it was and imp as null.
						MessageBox.Show(string.Format("Erro ao definir a impressora não fiscal: Impressora desconhecida: '{0}'", NomeClasseImpressora));
						return false;
				}
				// Only physical printers receive the drawer flag and the trailing line count,
				// which comes from the stored LinhasFinalCupom parameter rather than from an
				// argument.
				if (Impressora.ImpNF != null && NomeClasseImpressora.ToUpper() != "SALVAR PDF") // No PDF não se verificam estas propriedades
				{
					Impressora.ImpNF.Gaveta = gaveta;
					Impressora.ImpNF.LinhasFinalCupom = LinhasFinalCupom.Valor;
				}
			}
			catch (System.Exception)
			{
				// Any exception while building or configuring the driver returns false with imp
				// null, though ImpNF may already hold the new object if the failure came after its
				// assignment.
				return false;
			}
			imp = Impressora.ImpNF;
			return true;
		}

		/// <summary>
		/// Converte a string de inicialização 
		/// </summary>
		public static string GetString(string stringInicializacao)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// Semicolons are only separators and are dropped, e.g. "27;64;ABC" yields the
			// characters with codes 27 and 64 followed by the text "ABC".
			string[] bts = (stringInicializacao).Split(';');
			foreach (string s in bts)
			{
				// Verifica se é um número, em valor decimal
				if (int.TryParse(s, out int key) && key >= 0 && key < 255) // É um número como 27
				{
					sb.Append((char)key);
				}
				else
				{
					sb.Append(s);
				}
			}
			// An empty input splits into one empty piece, giving an empty result.
			return sb.ToString();
		}
	}
}
