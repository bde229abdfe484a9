using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SyroRo.Infra
{
	/// <summary>Retorno da função ConsultarStatusOperacional</summary>
	// [FUNÇÃO: ConsultarStatusOperacional] -> RetornoDll: nnnnnn|10000|msg da Impressora|NNNNNNNN|msgSEFAZ|NNNNNNNNNNNNNNN|cccccccccc|ip|mac|mask|gw|dns-1|dns-2|Status|NN|AAAA|B|CCCCCCCC|DDDDDDDDDDDD|DDDDDDDDDDDDDD|F|G|AAAAMMDDhhmmss|X|Y|AAAAMMDDhhmmss|AAAAMMDDhhmmss|AAAAMMDDhhmmss|TTTT            
	// nnnnnn = NÚMERO SESSÃO
	// 10000 = EEEEE
	// msg da Impressora = mensagem de retorno do SAT
	// NNNNNNNN = CCCC
	// msgSEFAZ = MensagemSEFAZ
	// NNNNNNNNNNNNNNN = NumeroSerie
	// cccccccccc = TipoLan
	// ip = Lan_IP
	// mac = Lan_mac
	// mask = Lan_mask
	// gw = Lan_gw
	// dns-1 = Lan_dns1
	// dns-2 = Lan_dns2
	// Status = Status_Lan
	// NN = NivelBateria
	// AAAA = MemoriaTotal
	// B = MemoriaUsada
	// CCCCCCCC = DataHoraSBAtual (dh_atual)
	// DDDDDDDDDDDD = VersaoSB
	// DDDDDDDDDDDDDD = VersaoLayout
	// F = UltimoCfeSAT
	// G = Lista_inicial
	// AAAAMMDDhhmmss = DataHoraUltimoCFeSAT
	// X = DataHoraUltimaTransmissãoSAT
	// Y = DataHora Ultima Acao SAT
	// AAAAMMDDhhmmss = DataHoraVencimentoCertificado
	// AAAAMMDDhhmmss = DataEmissaoCertificado
	// TTTTTTTT = EstadoOperacao

	/*
	New: <numeroSessao>|<EEEEE>|<mensagem>|<cod>| <mensagemSefaz>|<numeroSerie> 
	|<tipoLan>|<lanIp>|<lanMac>|<lanMask>|<lanGw>|<lanDns1>| <lanDns2>|<statusLan> 
	|<nivelBateria>|<memoriaTotal>|<memoriaUsada>| <dataHoraSB>|<versaoSB>|<versaoLayout>|<lastFiscalDoc> 
	|<listaInicial>|<dataHoraLastFiscalDoc>|<dataHoraUltimaTransmissao(SEFAZ)( yyyyMMddhhmmss000)> |<dataHoraUltimaAcao> 
	|<dataHoraCertValidade>|<dataEmissaoCert>| <numeroCertificador>| <estadoOperacao>

	#01# <NUMERO_SESSAO> - Número da sessão 00000000 - 999999999
	|#02#<EEEEE> - Código da Resposta - 10000 - Consulta Status Operacional do SAT 00000 - Função Executada com Sucesso.
	|#03# <RESPOSTA>  - Resposta da função 
	|#04# <CCCC>- Código de Retorno da SEFAZ. Caso o SAT não consiga comunicar com a SEFAZ, deverão ser retornados 04 caracteres zero ("0000")
	|#05# <MENSAGEM_SEFAZ> Mensagem de Retorno da SEFAZ 
	|#06#<NumeroSerie>  Número de Série do SAT
	|#07#<TipoLan> Cabeado/Sem fio
	|#08#<Lan IP> - IP do SAT 
	|#09#<Lan MAC> – MAC do SAT
	|#010#<Lan Máscara>  – Máscara de Sub-Rede
	|#011#<Lan Gateway>  – Gateway padrão
	|#012#<Lan Dns-1> – DNS1
	|#013#<Lan Dns-2>  DNS2
	|#014#<Status Lan>  – Status da Conexão com a rede LAN
	|#15#<NivelBateria>  – 01- Muito baixo 02- Baixo 03-Médio 04-Alto
	|#016#<MemoriaTotal>  – Memoria total ex: 4180
	|#017#<MemoriaUsada>   – Memoria em uso ex: 4180
	|#018#<dataHoraSB>  	 - AAAAMMDDhhmmss
	|#019#<VersaoSB> - Versão do Software base que está rodando no SAT
	|#020#<VersaoLayout>  – Versao do Layout de arquivos do SAT
	|#021#<lastFiscalDoc> – Último cupom fiscal emitido
	|#022#<listaInicial>  – primeiro cupom fiscal emitido após a ativação
	|#023#<dataHoraLastFiscalDoc> – Data e hora da emissão do último cupom fiscal emitido
	|#024#<dataHoraUltimaTransmissao(SEFAZ)( AAAAMMDDhhmmss)> – Data da última transmissão com sucesso para o servidor da SEFAZ
	|#025#<dataHoraUltimaAcao>  – Data da última consulta com sucesso a SEFAZ
	|#026#<dataHoraCertValidade> – Vencimento do Certificado Digital no formato AAAAMMDDhhmmss
	|#027#<dataEmissaoCert> – Data de Emissão do Certificado Digital no formato AAAAMMDDhhmmss
	|#028#<numeroCertificador>  – CNPJ do Certificado Digital 
	a) 51818  71.785.590-0001-46 – Daruma mod. Extra
	b) 51824  80.582.605-0001-67 – Daruma mod. PDV
	c) 51830  76.077.027-0001-40 – Daruma mod. Fit
	d) 51835  76.077.064-0001-63 – Daruma mod. Smart
	#029#<estadoOperacao> – Estado de Operação do SAT
	a) 00000001 – Bloqueado porque o equipamento não está associado ao emitente
	b) 00000002 – Bloqueado porque o arquivo de recuperação (arquivo que contém chave de ativação) não pode ser acessado
	c) 00000004 – Bloqueado porque o Número de Série do SAT está zerado
	d) 00000008 – Bloqueado pela Sefaz
	e) 00000010 – Bloqueado pelo Contribuinte
	f) 00000020 – Bloqueado pelo Fisco
*/

    public class SatRetornoConsultarStatusOperacional : SatRetornoBase
	{
		public string NumeroSerie { get; protected set; }
		public string TipoLan { get; protected set; }
		public string Lan_IP { get; protected set; }
		public string Lan_Mac { get; protected set; }
		public string Lan_Mask { get; protected set; }
		public string Lan_Gw { get; protected set; }
		public string Lan_Dns_1 { get; protected set; }
		public string Lan_Dns_2 { get; protected set; }
		public string Status_Lan { get; protected set; }
		public string NivelBateria { get; protected set; }
		public string Mt_Total { get; protected set; }
		public string Mt_Usada { get; protected set; }
		public DateTime Dh_Atual { get; protected set; }
		public string Ver_Sb { get; protected set; }
		public string Ver_Layout { get; protected set; }
		public string Ultimo_Cfe_Sat { get; protected set; }
		public string Lista_Inicial { get; protected set; }
		public string Lista_Final { get; protected set; }
		public DateTime Dh_Cfe { get; protected set; }
		public DateTime Dh_Ultima { get; protected set; }
		public DateTime Cert_Emissao { get; protected set; }
		public DateTime Cert_Vencimento { get; protected set; }
		public string Estado_Operacao { get; protected set; }

		/// <summary>
		/// Parses the status layout on top of the five common fields read by the base.
		/// </summary>
		public SatRetornoConsultarStatusOperacional(string retornoDLL, Encoding encoding = null) : base(retornoDLL, encoding)
		{
			var temp = retornoDLL.Split('|');

			// Fields beyond the fifth are only read on success, so an error return stops here with
			// just the common fields filled.
			if (DeuErroSat)
				return;

			// Indexes 5 to 19 hold the same fields in both accepted layouts.
			NumeroSerie = temp[5];
			TipoLan = temp[6];
			Lan_IP = temp[7];
			Lan_Mac = temp[8];
			Lan_Mask = temp[9];
			Lan_Gw = temp[10];
			Lan_Dns_1 = temp[11];
			Lan_Dns_2 = temp[12];
			Status_Lan = temp[13];
			NivelBateria = temp[14];
			Mt_Total = temp[15];
			Mt_Usada = temp[16];
			// Missing trailing digits are padded with zeros, so an eight-digit yyyyMMdd value
			// becomes midnight of that day. Unlike the dates further down, a malformed value here
			// throws instead of being skipped.
			Dh_Atual = DateTime.ParseExact(temp[17].Trim().PadRight(14, '0'), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			Ver_Sb = temp[18];
			Ver_Layout = temp[19];
			// The layout is chosen by field count. With exactly 27 fields there is no final list
			// and the dates start at index 22. Any other count is read as the longer layout,
			// shifted by one from index 22 on, which needs at least 28 fields or an index throws.
			if (temp.Count() == 27)
			{
				Ultimo_Cfe_Sat = temp[20];
				Lista_Inicial = temp[21];
				// This layout carries no final list, so it is filled with 44 zeros.
				Lista_Final = "0".PadRight(44, '0');                            
				DateTime dh_cfe;
				// A date that fails to parse is not assigned, so the property stays at
				// DateTime.MinValue. The same holds for the other tried dates.
				if (DateTime.TryParseExact(temp[22].Trim().PadRight(14, '0'), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dh_cfe))
					Dh_Cfe = dh_cfe;

				DateTime dh_ultima;
				if (DateTime.TryParseExact(temp[23].Trim().PadRight(14, '0'), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dh_ultima))
					Dh_Ultima = dh_ultima;

				DateTime cert_emissao;
				if (DateTime.TryParseExact(temp[24].Trim().PadRight(14, '0'), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out cert_emissao))
					Cert_Emissao = cert_emissao;

				DateTime cert_vencimento;
				if (DateTime.TryParseExact(temp[25].Trim().PadRight(14, '0'), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out cert_vencimento))
					Cert_Vencimento = cert_vencimento;

				Estado_Operacao = temp[26];
			}
			else
			{
				Ultimo_Cfe_Sat = temp[20];
				Lista_Inicial = temp[21];
				// In the longer layout the final list sits at index 22, so every later field is
				// one position further on than in the 27-field case.
				Lista_Final = temp[22];				
				if (string.IsNullOrWhiteSpace(temp[23].Trim().PadRight(14, '0').Replace("0", " ")))
				{					
					Dh_Cfe = DateTime.MinValue;
				}

				DateTime dh_ultima;
				if (DateTime.TryParseExact(temp[24].Trim().PadRight(14, '0'), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dh_ultima))
					Dh_Ultima = dh_ultima;

				DateTime cert_emissao;
				if (DateTime.TryParseExact(temp[25].Trim().PadRight(14, '0'), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out cert_emissao))
					Cert_Emissao = cert_emissao;

				DateTime cert_vencimento;
				if (DateTime.TryParseExact(temp[26].Trim().PadRight(14, '0'), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out cert_vencimento))
					Cert_Vencimento = cert_vencimento;

				Estado_Operacao = temp[27];
			}
		}
	}
}
