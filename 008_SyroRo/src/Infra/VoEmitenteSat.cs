/*
 * Describes the emitter element emit (C01): CNPJ, name, trade name, address, state and municipal
 * registrations, and tax regime codes. Each carries its layout Id, occurrence and length limits,
 * and an Origem of Acbr or sale configuration. CNPJ and IE are stored as given and returned
 * through RemoverCaracteresFormatacao.
 */
using SyroRo.Infra;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
	public class VoEmitenteSat
	{
		private string _cnpj;
		private string _inscricaoEstadual;

		/// <summary>
		/// CNPJ is required and declared with exactly 14 characters.
		/// </summary>
		[InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoSimples,
			TipoPropriedade = TipoPropriedadeXml.Alfanumerico,
			Nome = "CNPJ", Id = "C02", IdPai = "C01", Origem = OrigemElemento.Acbr,
			MinimoOcorrencias = 1, ComprimentoMinimo = 14, ComprimentoMaximo = 14)]
		public string Cnpj { get { return _cnpj.RemoverCaracteresFormatacao(); } set { _cnpj = value; } }

		/// <summary>
		/// xNome is required and 1 to 60 characters long, taken from the configuration.
		/// </summary>
		[InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoSimples,
			TipoPropriedade = TipoPropriedadeXml.AlfaNumerico,
			Nome = "xNome", Id = "C03", IdPai = "C01", Origem = OrigemElemento.ConfiguracaoComVenda,
			MinimoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 60)]
		public string RazaoSocial { get; set; }

		/// <summary>
		/// xFant may be left out (MinimoOcorrencias 0) but is 1 to 60 characters when present.
		/// </summary>
		[InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoSimples,
			TipoPropriedade = TipoPropriedadeXml.AlfaNumerico,
			Nome = "xFant",
			Id = "C04",
			IdPai = "C01",
			Origem = OrigemElemento.ConfiguracaoComVenda,
			MinimoOcorrencias = 0, ComprimentoMinimo = 1, ComprimentoMaximo = 60)]
		public string NomeFantasia { get; set; }

		/// <summary>
		/// The nested address element is required exactly once.
		/// </summary>
		[InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoComposto,
			Nome = "enderEmit", Id = "C05", IdPai = "C01", Origem = OrigemElemento.Acbr,
			MinimoOcorrencias = 1, MaximoOcorrencias = 1)]
		public VoEnderecoEmitenteSat EnderecoEmitente { get; set; }

		/// <summary>
		/// IE is required and declared with exactly 12 characters.
		/// </summary>
		[InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoSimples,
			TipoPropriedade = TipoPropriedadeXml.AlfaNumerico,
			Nome = "IE",
			Id = "C12", IdPai = "C01",
			MinimoOcorrencias = 1, ComprimentoMinimo = 12, ComprimentoMaximo = 12,
			Origem = OrigemElemento.Acbr)]
		public string InscricaoEstadual { get { return _inscricaoEstadual.RemoverCaracteresFormatacao(); } set { _inscricaoEstadual = value; } }

		/// <summary>
		/// IM declares no MinimoOcorrencias; it appears at most once with 1 to 15 characters.
		/// </summary>
		[InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoSimples,
			TipoPropriedade = TipoPropriedadeXml.AlfaNumerico,
			Nome = "IM",
			Id = "C13", IdPai = "C01",
			MaximoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 15,
			Origem = OrigemElemento.Acbr)]
		public string InscricaoMunicipal { get; set; }

		/// <summary>
		/// cRegTrib is required once, one character long, taken from the configuration.
		/// </summary>
		[InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoSimples,
			TipoPropriedade = TipoPropriedadeXml.AlfaNumerico,
			Nome = "cRegTrib",
			Id = "C14", IdPai = "C01",
			MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 1,
			Origem = OrigemElemento.ConfiguracaoComVenda)]
		public string CodigoRegimeTributario { get; set; }

		/// <summary>
		/// cRegTribISSQN is one character long, at most once, and declares no minimum.
		/// </summary>
		[InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoSimples,
			TipoPropriedade = TipoPropriedadeXml.AlfaNumerico,
			Nome = "cRegTribISSQN",
			Id = "C15", IdPai = "C01",
			MaximoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 1,
			Origem = OrigemElemento.Acbr)]
		public string RegimeTributacaoEspecialIssqn { get; set; }

		/// <summary>
		/// indRatISSQN is required once and is one character long.
		/// </summary>
		[InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoSimples,
			TipoPropriedade = TipoPropriedadeXml.AlfaNumerico,
			Nome = "indRatISSQN",
			Id = "C16", IdPai = "C01",
			MinimoOcorrencias = 1, MaximoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 1,
			Origem = OrigemElemento.Acbr)]
		public string RateioDescontoSubtotalIssqn { get; set; }
	}
}
