/*
 * Describes identification block B01 of a cancelled SAT document as attributed properties that
 * give each XML element its name, id, bounds and format. Issue date and time share one DateTime:
 * DataEmissao holds it, and HoraEmissao reads and rewrites only its time part. Because of this,
 * DataEmissao must be assigned before HoraEmissao, or the later date assignment replaces the time.
 * CnpjSoftwareHouse keeps the raw input and returns it through RemoverCaracteresFormatacao.
 * Several elements are marked as generated by the commercial application rather than typed by the
 * user.
 */
using System;
using System.Xml.Serialization;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    public class VoIdentificacaoDocumentoCanceladoSat
    {
        /// <summary>
        /// Backing field for CnpjSoftwareHouse; it holds the value exactly as it was set.
        /// </summary>
        private string _cnpj;

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Codigo,
            Nome = "cUF",
            Id = "B03",
            IdPai = "B01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 2,
            ComprimentoMaximo = 2,
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public string CodigoUfEmitente { get; set; }

        /// <summary>
        /// cNF is a fixed six-character text rather than a number, so leading zeros supplied by the
        /// caller are kept as they are.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Texto,
            Nome = "cNF",
            Id = "B03",
            IdPai = "B01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 6,
            ComprimentoMaximo = 6,
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public string CodigoSegurancaChaveAcesso { get; set; }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Texto,
            Nome = "mod",
            Id = "B04",
            IdPai = "B01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 2,
            ComprimentoMaximo = 2,
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public string CodigoModeloDocumento { get; set; }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Texto,
            Nome = "nserieSAT",
            Id = "B05",
            IdPai = "B01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 9,
            ComprimentoMaximo = 9,
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public string NumeroSerieEquipamento { get; set; }

        /// <summary>
        /// The int itself accepts any value; the 0 to 999999 range exists only in the attribute, so
        /// it is not checked on assignment.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade, TipoPropriedade = TipoPropriedadeXml.Inteiro,
            Nome = "nCFe",
            Id = "B06",
            IdPai = "B01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            ValorMinimo = 0,
            ValorMaximo = 999999,
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public int NumeroDocumento { get; set; }

        /// <summary>
        /// Formato yyyyMMdd covers only the date part; the time stored in the same DateTime is
        /// exposed through HoraEmissao.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade, TipoPropriedade = TipoPropriedadeXml.Data,
            Nome = "dEmi",
            Id = "B07",
            IdPai = "B01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            Formato = "yyyyMMdd",
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public DateTime DataEmissao { get; set; }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Texto,
            Nome = "hEmi",
            Id = "B08",
            IdPai = "B01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            Formato = "hhmmss",
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public string HoraEmissao
        {
            // Reads the time from DataEmissao in 24-hour form: 14:30:15 becomes "143015", and an
            // unset DataEmissao gives "000000".
            get { return this.DataEmissao.ToString("HHmmss"); }
            set
            {
                string strValorEntrada = value;
                int hora = 0;
                int minuto = 0;
                int segundo = 0;
                // Anything other than exactly six characters is rejected before any parsing.
                if (strValorEntrada.Length != 6)
                {
                    string strMensagemErro = string.Format("Tamanho inválido para HoraEmissao", 0);
                    throw new ArgumentException(strMensagemErro);
                }
                // Each two-character slice is parsed separately, so "143015" gives 14, 30 and 15.
                // A non-numeric slice makes Convert throw, and that exception is wrapped with the
                // input in the message.
                try
                {
                    hora = Convert.ToInt32(strValorEntrada.Substring(0, 2));
                    minuto = Convert.ToInt32(strValorEntrada.Substring(2, 2));
                    segundo = Convert.ToInt32(strValorEntrada.Substring(4, 2));
                }
                catch (Exception e)
                {
                    string strMensagemErro =
                        string.Format(
                            "Erro ao tentar converter o valor {0} para hora, minuto e segundo",
                            strValorEntrada);

                    ArgumentException gerarErro = new ArgumentException(strMensagemErro, e);
                    throw gerarErro;
                }

                // The date parts are read back from the current DataEmissao, so only the time
                // changes. A slice that parses but is out of range, such as hour 25 from "250000",
                // throws ArgumentOutOfRangeException in this constructor call. That call is
                // outside the try, so the exception is not wrapped.
                int ano = this.DataEmissao.Year;
                int mes = this.DataEmissao.Month;
                int dia = this.DataEmissao.Day;
                this.DataEmissao = new DateTime(ano, mes, dia, hora, minuto, segundo);
            }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Texto,
            Nome = "cDV",
            Id = "B09",
            IdPai = "B01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 1,
            ComprimentoMaximo = 1,
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public string DigitoVerificadorChaveAcesso { get; set; }

        /// <summary>
        /// Marked as generated by the commercial application. The fixed length of 14 applies to the
        /// getter's result, not the stored _cnpj.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Texto,
            Nome = "CNPJ",
            Id = "B10",
            IdPai = "B01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 14,
            ComprimentoMaximo = 14,
            Origem = OrigemElemento.GeradoAutomaticamentePeloAplicativoComercial)]
        public string CnpjSoftwareHouse
        {
            get { return _cnpj.RemoverCaracteresFormatacao(); }
            set { _cnpj = value; }
        }

        /// <summary>
        /// Both signature elements allow 1 to 344 characters. This one is generated by the
        /// commercial application, while assinaturaQRCODE carries the typed-or-calculated origin.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Texto,
            Nome = "signAC",
            Id = "B11",
            IdPai = "B01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 1,
            ComprimentoMaximo = 344,
            Origem = OrigemElemento.GeradoAutomaticamentePeloAplicativoComercial)]
        public string AssinaturaAplicativoComercial { get; set; }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Texto,
            Nome = "assinaturaQRCODE",
            Id = "B12",
            IdPai = "B01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 1,
            ComprimentoMaximo = 344,
            Origem = OrigemElemento.DigitadoPeloUsuarioECalculadoAutomaticamente)]
        public string AssinaturaDigitalQrcode { get; set; }

        /// <summary>
        /// The format {0:000} pads to three digits, so 7 renders as "007", and the 0 to 999 range
        /// keeps every value within that width.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.Propriedade,
            TipoPropriedade = TipoPropriedadeXml.Inteiro,
            Nome = "numeroCaixa",
            Id = "B13",
            IdPai = "B01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1,
            ValorMinimo = 0,
            ValorMaximo = 999,
            Formato = "{0:000}",
            Origem = OrigemElemento.GeradoAutomaticamentePeloAplicativoComercial)]
        public int NumeroCaixa { get; set; }
    }
}
