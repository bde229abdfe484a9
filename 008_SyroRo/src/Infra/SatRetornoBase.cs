/*
 * Parses a pipe-delimited reply from a SAT DLL call into session number, return code, message and
 * SEFAZ fields, then classifies the reply by its code. The constructor splits the string once and
 * stores the first five fields plus the raw text. The properties recompute their flags and the
 * call type from those stored fields on every read. A null or empty reply returns early and leaves
 * every field, and the encoding, unset.
 */
using SyroRo.ComunicacaoDll;
using System;
using System.Text;

namespace SyroRo.Infra
{
    // [FUNÇÃO: EnviarDadosVenda     # 06]-> RetornoDll: nnnnnn|yy|msg|NNNNNNNN|msgSEFAZ|CCCC|base64
    // [FUNÇÃO: CancelarUltimaVenda  # 07]-> RetornoDll: nnnnnn|zz|msg|NNNNNNNN|msgSEFAZ|CCCC|base64
    // [FUNÇÃO: ConsultarStatusOperacional # 10] -> RetornoDll: nnnnnn|10000|msg da Impressora|NNNNNNNN|msgSEFAZ|NNNNNNNNNNNNNNN|cccccccccc|ip|mac|mask|gw|dns-1|dns-2|Status|NN|AAAA|B|CCCCCCCC|DDDDDDDDDDDD|DDDDDDDDDDDDDD|F|G|AAAAMMDDhhmmss|X|Y|AAAAMMDDhhmmss|AAAAMMDDhhmmss|AAAAMMDDhhmmss|TTTT
    // [FUNÇÃO: ExtrairLogs 15] -> RetornoSDLL: "nnnnnn|yy|00000 - Função executada com sucesso.|force SAT nao associado|base64|"

    public class SatRetornoBase
	{
		protected SatRetornoEnum _TipoRetorno;
		protected int _NumeroSessao;
		protected string _CodigoEEEEE, _Mensagem, _CodigoSefaz, _MensagemSefaz;
		protected string _RetornoDLL;

        public Encoding TipoEncoding { get; protected set; }

		public int NumeroSessao { get { return _NumeroSessao; } }
		public string CodigoRetornoEEEEEE { get { return _CodigoEEEEE; } protected set { _CodigoEEEEE = value; } }
		public string MensagemRetorno { get { return _Mensagem; } }
		public string CodigoSEFAZ { get { return _CodigoSefaz; } }
		public string MensagemSEFAZ { get { return _MensagemSefaz; } }
		/// <summary>
		/// True whenever the fourth field holds any non-blank text, whatever the call.
		/// </summary>
		public bool AltertaSEFAZ { get { return !string.IsNullOrWhiteSpace(_CodigoSefaz); } }
		/// <summary>
		/// Only the last two characters count: for example, "06000" is not an error, while "06001"
		/// is.
		/// </summary>
		public bool DeuErroSat { get { return !_CodigoEEEEE.EndsWith("00"); } }
		public bool NumeroSessaoInvalido { get { return _CodigoEEEEE.EndsWith("097"); } }
        public bool RetornoInvalido { get { return TipoRetorno == SatRetornoEnum.RetornoInvalido; } }
		public string RetornoDLL { get { return _RetornoDLL; } }
		public SatRetornoEnum TipoRetorno
		{
			get
			{
				SatRetornoEnum retorno = SatRetornoEnum.RetornoInvalido;

				// The first two characters pick the call. For example, "10000" gives "10", which
				// is ConsultarStatusOperacional. A code shorter than two characters makes
				// Substring throw ArgumentOutOfRangeException.
				switch (CodigoRetornoEEEEEE.Substring(0, 2))
				{
					case "04":
						retorno = SatRetornoEnum.AtivarSat;
						break;
					case "05":
						retorno = SatRetornoEnum.ComunicarCertificadoICPBRASIl;
						break;
					case "06":
						retorno = SatRetornoEnum.EnviarDadosVenda;
						break;
					case "07":
						retorno = SatRetornoEnum.CancelarUltimaVenda;
						break;
					case "08":
						retorno = SatRetornoEnum.ConsultarSat;
						break;
					case "09":
						retorno = SatRetornoEnum.TesteFimAFim;
						break;
					case "10":
						retorno = SatRetornoEnum.ConsultarStatusOperacional;
						break;
					case "11":
						retorno = SatRetornoEnum.ConsultarNumeroSessao;
						break;
					case "12":
						retorno = SatRetornoEnum.ConfigurarInterfaceRede;
						break;
					case "13":
						retorno = SatRetornoEnum.AssociarAssinatura;
						break;
					case "14":
						retorno = SatRetornoEnum.AtualizarSoftwareSat;
						break;
					case "15":
						retorno = SatRetornoEnum.ExtrairLogs;
						break;
					case "16":
						retorno = SatRetornoEnum.BloquearSat;
						break;
					case "17":
						retorno = SatRetornoEnum.DesbloquearSat;
						break;
					case "18":
						retorno = SatRetornoEnum.TrocarCodigoDeAtivacao;
						break;

					default:

						// An unknown prefix falls back to a case-insensitive search of the whole
						// raw reply for "TIMEOUT".
						if (RetornoDLL.ToUpper().Contains("TIMEOUT"))
							retorno = SatRetornoEnum.Timeout;
						else
							retorno = SatRetornoEnum.RetornoInvalido;
						break;
				}

				return retorno;
			}

			protected set { _TipoRetorno = value; }
		}

		public SatRetornoBase(string retornoDll, Encoding tipoEncoding = null)
		{
			if (string.IsNullOrEmpty(retornoDll))
				return;

			var itens = retornoDll.Split('|');
			if (itens != null)
			{
				// Convert.ToInt32 throws FormatException on a non-numeric session field; "000123"
				// becomes 123. Reading indices up to 4 needs at least five fields, or an
				// IndexOutOfRangeException follows.
				_NumeroSessao = Convert.ToInt32(itens[0]);
				_CodigoEEEEE = itens[1];
				_Mensagem = itens[2];
				_CodigoSefaz = itens[3];
				// Only the SEFAZ message turns an empty field into null; the other fields keep
				// empty strings.
				_MensagemSefaz = (string.IsNullOrEmpty(itens[4]) ? null : itens[4]);
				_RetornoDLL = retornoDll;
			}

			// Reached only for a non-empty reply, because of the early return above.
			if (tipoEncoding == null)
				TipoEncoding = Encoding.Default;
			else
				TipoEncoding = tipoEncoding;
		}

		/// <summary>
		/// Gives back the unparsed reply, or null when the constructor received an empty one.
		/// </summary>
		public override string ToString()
		{
			return _RetornoDLL;
		}
	}
}
