using System;
using System.Linq;

namespace SyroRo.Infra
{
	/// <summary>
	/// Picks the typed result for a raw SAT DLL answer from its field count, a timeout marker and
	/// the two-character function code.
	/// </summary>
	public class FactorySatRetorno
	{
		// [FUNÇÃO: EnviarDadosVenda     # 06]-> RetornoDll: nnnnnn|yy|msg|NNNNNNNN|msgSEFAZ|CCCC|base64
		// [FUNÇÃO: CancelarUltimaVenda  # 07]-> RetornoDll: nnnnnn|zz|msg|NNNNNNNN|msgSEFAZ|CCCC|base64
		// [FUNÇÃO: ConsultarStatusOperacional # 10] -> RetornoDll: nnnnnn|10000|msg da Impressora|NNNNNNNN|msgSEFAZ|NNNNNNNNNNNNNNN|cccccccccc|ip|mac|mask|gw|dns-1|dns-2|Status|NN|AAAA|B|CCCCCCCC|DDDDDDDDDDDD|DDDDDDDDDDDDDD|F|G|AAAAMMDDhhmmss|X|Y|AAAAMMDDhhmmss|AAAAMMDDhhmmss|AAAAMMDDhhmmss|TTTT
		// [FUNÇÃO: ExtrairLogs 15] -> RetornoSDLL: "nnnnnn|yy|00000 - Função executada com sucesso.|force SAT nao associado|base64|"

		/// <summary>
		/// Converte a string de retorno da DLL SAT em um objeto tipado
		/// </summary>
		/// <param name="retornoDll">string de retorno da DLL SAT</param>
		/// <returns></returns>
		public static SatRetornoBase getInstanciaRetorno(string retornoDll)
		{
			var itens = retornoDll.Split('|');
			int qtItens = itens.Count();
			// A trailing "|" counts as documented whatever the field count; otherwise only 5, 6,
			// 9, 12 or 28 fields do. For example, "a|b|c" has 3 fields and no trailing pipe, so it
			// is undocumented.
			bool naoEhRetornoDocumentadoPelaNT2013_005 = !retornoDll.EndsWith("|") && qtItens != 5 && qtItens != 6 && qtItens != 9 && qtItens != 12 &&  qtItens != 28;

			// This runs before the field-count test, so any answer containing "timeout" in any
			// case becomes SatRetornoTimeout, whatever its shape.
			if (retornoDll.ToUpper().Contains("TIMEOUT"))
				return new SatRetornoTimeout(retornoDll);

			if (naoEhRetornoDocumentadoPelaNT2013_005)
				return new SatRetornoNaoDocumentado(retornoDll);

			SatRetornoBase retornoBase = null;

		 	try
			{
				// The first two characters of the second field select the type: "123456|06000|..."
				// gives "06".
				switch (itens[1].Substring(0, 2))
				{
					case "06":
					case "07":
						retornoBase = new SatRetornoVendaCancelamento(retornoDll);
						break;
					case "10":                        
						retornoBase = new SatRetornoConsultarStatusOperacional(retornoDll);
						break;
                    case "15":
                        retornoBase = new SatRetornoExtrairLogs(retornoDll);
                        break;
					// These functions have no dedicated type and get the generic base parse.
					case "04":
					case "05":
					case "08":
					case "09":
					case "11":
					case "12":
					case "13":
					case "14":
					case "16":
					case "17":
					case "18":
						retornoBase = new SatRetornoBase(retornoDll);
						break;

					default:
                        return new SatRetornoNaoDocumentado(retornoDll);
				}
			}
			catch (Exception)
			{
				throw;
			}

			return retornoBase;
		}
	}
}
