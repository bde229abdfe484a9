/*
 * Describes the content of the cancellation CF-e root A01: the attributes versao, Id and chCanc;
 * the elements dEmi and hEmi; and the composite children ide, emit, dest, total and infAdic, each
 * tagged with its layout Id and Origem. Emission date and time share one DateTime. dEmi writes the
 * date part, and HoraEmissaoASerCancelado reads and replaces the time part. Assigning
 * DataEmissaoASerCancelado afterwards therefore replaces a time set earlier.
 */
using System;
using SyroRo.Infra;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
	public class VoDadosVendaCacelamentoSat
	{
		/// <summary>
		/// The versao attribute is required, one or two characters long, and taken from the sale
		/// configuration.
		/// </summary>
		[InformacaoFiscal(TipoElemento = TipoElementoXml.AtributoTag,
			TipoPropriedade = TipoPropriedadeXml.AlfaNumerico,
			Nome = "versao", Id = "A02", IdPai = "A01",
			MinimoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 2,
			Origem = OrigemElemento.ConfiguracaoComVenda)]
		public string VersaoLayout { get; set; }

		/// <summary>
		/// The Id attribute is required once and may be at most 47 characters.
		/// </summary>
		[InformacaoFiscal(TipoElemento = TipoElementoXml.AtributoTag,
			TipoPropriedade = TipoPropriedadeXml.AlfaNumerico,
			Nome = "Id",
			Id = "A05",
			IdPai = "A01",
			MinimoOcorrencias = 1,
			MaximoOcorrencias = 1,
			Origem = OrigemElemento.ConfiguracaoComVenda,
			ComprimentoMaximo = 47)]
		public string IdentificadorTagAssinada { get; set; }

		/// <summary>
		/// The chCanc attribute is required once; no length limits are declared.
		/// </summary>
		[InformacaoFiscal(TipoElemento = TipoElementoXml.AtributoTag,
			TipoPropriedade = TipoPropriedadeXml.AlfaNumerico, Nome = "chCanc", Id = "A06", IdPai = "A01",
			MinimoOcorrencias = 1, MaximoOcorrencias = 1)]
		public string ChaveAcesso { get; set; }

		/// <summary>
		/// Holds both emission date and time; only the date part is written, as yyyyMMdd.
		/// </summary>
		[InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoSimples,
			TipoPropriedade = TipoPropriedadeXml.Data,
			Nome = "dEmi",
			Id = "A07", IdPai = "A01", MinimoOcorrencias = 1, MaximoOcorrencias = 1, Formato = "yyyyMMdd",
			Origem = OrigemElemento.ConfiguracaoComVenda)]
		public DateTime DataEmissaoASerCancelado { get; set; }

		[InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoSimples,
			TipoPropriedade = TipoPropriedadeXml.AlfaNumerico,
			Nome = "hEmi",
			Id = "A08",
			IdPai = "A01",
			MinimoOcorrencias = 1,
			MaximoOcorrencias = 1,
			Formato = "hhmmss",
			Origem = OrigemElemento.ConfiguracaoComVenda)]
		public string HoraEmissaoASerCancelado
		{
			// Uses 24-hour format: a time of 14:05:09 reads as "140509".
			get { return DataEmissaoASerCancelado.ToString("HHmmss"); }
			set
			{
				var valor = value;
				int hora = 0, minuto = 0, segundo = 0;
				// Only exactly six characters pass. Other lengths, including empty, throw
				// ArgumentException, and null throws NullReferenceException.
				if (valor.Length == 6)
				{
					try
					{
						// "093015" gives 9, 30 and 15; non-digit text throws and is rewrapped as
						// ArgumentException.
						hora = Convert.ToInt32(valor.Substring(0, 2));
						minuto = Convert.ToInt32(valor.Substring(2, 2));
						segundo = Convert.ToInt32(valor.Substring(4, 2));
					}
					catch (Exception exc)
					{
						var msg = string.Format("Erro ao tentar converter o valor {0} para hora, minuto e segundo", valor);
						var argEx = new ArgumentException(msg, exc);
						throw argEx;
					}
				}
				else
				{
					const string msg = "Tamanho inválido para HoraEmissao";
					var argEx = new ArgumentException(msg);
					throw argEx;
				}

				// Keeps the current date part; if no date was set, that is year 1, month 1, day 1.
				int ano = DataEmissaoASerCancelado.Year,
					mes = DataEmissaoASerCancelado.Month,
					dia = DataEmissaoASerCancelado.Day;

				// Out-of-range parts such as "250000" throw ArgumentOutOfRangeException here,
				// outside the try, so they are not wrapped.
				DataEmissaoASerCancelado = new DateTime(ano, mes, dia, hora, minuto, segundo);
			}
		}

		/// <summary>
		/// This and the four composite children below are each required exactly once and sourced
		/// from Acbr.
		/// </summary>
		[InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoComposto,
			Nome = "ide",
			Id = "B01",
			IdPai = "A01",
			MinimoOcorrencias = 1,
			MaximoOcorrencias = 1,
			Origem = OrigemElemento.Acbr)]
		public VoIdentificacaoDocumentoCanceladoSat IdentificacaoCancelamento { get; set; }

		[InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoComposto,
			Nome = "emit",
			Id = "C01",
			IdPai = "A01",
			MinimoOcorrencias = 1,
			MaximoOcorrencias = 1,
			Origem = OrigemElemento.Acbr)]
		public VoEmitenteCancelamentoSat Emitente { get; set; }

		[InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoComposto,
			Nome = "dest",
			Id = "E01",
			IdPai = "A01",
			MinimoOcorrencias = 1,
			MaximoOcorrencias = 1,
			Origem = OrigemElemento.Acbr)]
		public VoDestinatarioCancelmanetoSat Destinatario { get; set; }

		[InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoComposto,
			Nome = "total",
			Id = "W01",
			IdPai = "A01",
			MinimoOcorrencias = 1,
			MaximoOcorrencias = 1,
			Origem = OrigemElemento.Acbr)]
		public VoTotaisCancelamentoSat Totais { get; set; }

		[InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoComposto,
			Nome = "infAdic",
			Id = "Z01",
			IdPai = "A01",
			MinimoOcorrencias = 1,
			MaximoOcorrencias = 1,
			Origem = OrigemElemento.Acbr)]
		public VoInformacoesAdicionaisCancelamentoSat InformacoesAdicionais { get; set; }
	}
}
