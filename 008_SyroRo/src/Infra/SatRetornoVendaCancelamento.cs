/*
 * Turns the pipe-separated reply of a sale or cancellation into typed fields. The constructor
 * gives the base an empty string and fills the shared fields itself from fields 0 to 5. With
 * DeuErroSat set, only field 2 is added. Otherwise field 6 is decoded as CF-e XML, and fields 7 to
 * 11 give the date, query key, total, CPF/CNPJ and QR signature.
 */
using System;
using System.Globalization;
using System.Text;
using SyroRo.ComunicacaoDll;

namespace SyroRo.Infra
{
    /// <summary>
    /// Retorna a implementação do retorno da função enviar venda: TipoRetorno: SatRetornoTipo.EnviarDadosVenda
    /// </summary>
    public class SatRetornoVendaCancelamento : SatRetornoBase
    {
        public string CodigoCCCC { get; protected set; }
        public string RetornoBase64 { get; protected set; }
        public string XmlCfe { get; protected set; }
        public DateTime DataVenda { get; protected set; }
        /// <summary>Nr CFe + HASH XML CFe</summary>
        public string ChaveConsulta { get; protected set; } // ChaveConsultaCfe
        public double ValorTotal { get; protected set; }
        public string CPF_CNPJ { get; protected set; }
        public string AssinaturaQrCode { get; protected set; }

        /// <summary>Instancia um objeto do tipo SatRetorno a partir do resultado da DLL</summary>
        public SatRetornoVendaCancelamento(string retornoDLL, Encoding encoding = null) : base("",encoding)
        {
            // A null encoding falls back to Encoding.Default.
            if (encoding != null)
                TipoEncoding = encoding;
            else
                TipoEncoding = Encoding.Default;

            _RetornoDLL = retornoDLL;

            var temp = retornoDLL.Split('|');

            // A non-numeric session field throws here; the error path needs six fields and the
            // success path needs twelve.
            _NumeroSessao = Convert.ToInt32(temp[0]);
            _CodigoEEEEE = temp[1];
            _Mensagem = temp[3];
            _CodigoSefaz = temp[4];
            // An empty SEFAZ message is stored as null, not as an empty string.
            _MensagemSefaz = (string.IsNullOrEmpty(temp[5]) ? null : temp[5]);

            if (DeuErroSat)
            {
                CodigoCCCC = temp[2];
            }
            else
            {
                RetornoBase64 = temp[6];

                TryConvertFromBase64String();

                // Padding to 14 digits lets a date-only yyyyMMdd value parse as midnight; any
                // other shape throws.
                DataVenda = DateTime.ParseExact(temp[7].Trim().PadRight(14, '0'), "yyyyMMddHHmmss",
                    CultureInfo.InvariantCulture);
                // A value like "cfe1234" becomes "1234".
                ChaveConsulta = temp[8].ToUpper().Replace("CFE", "").Trim();
                // Invariant culture makes the dot the decimal separator: "10.50" gives 10.5.
                ValorTotal = Convert.ToDouble(temp[9], CultureInfo.InvariantCulture);
                CPF_CNPJ = temp[10].Trim();
                AssinaturaQrCode = temp[11].Trim();
            }
        }

        // Quando na string falta o fechamento do base64
        private void TryConvertFromBase64String()
        {
            // Tries to decode the whole string first; on failure it cuts after the last '=' (or,
            // if there is none, the last '+') and retries. Example: "QUI=xy" is cut to "QUI=",
            // which decodes.
            Exception exc = null;
            try
            {
                XmlCfe = TipoEncoding.GetString(Convert.FromBase64String(RetornoBase64));
            }
            catch (Exception e)
            {
                exc = e;
            }
            if (exc != null)
            {
                var index = RetornoBase64.LastIndexOf('=');
                if (index == -1) index = RetornoBase64.LastIndexOf('+');
                // A marker at position 0, or no marker at all, skips the retry.
                if (index > 0)
                {
                    var correcao = RetornoBase64.Substring(0, index + 1);
                    try
                    {
                        XmlCfe = TipoEncoding.GetString(Convert.FromBase64String(correcao));
                        try
                        {
                            // A logging failure is swallowed so it cannot undo a successful
                            // correction.
                            ComunicacaoSatLocal.LogErro(_NumeroSessao, "CorrecaoBase64", RetornoBase64, exc);
                        }
                        catch
                        {
                        }

                        RetornoBase64 = correcao;
                        return;
                    }
                    catch
                    {
                    }
                }

                // Rethrows the first decoding error when the cut string also fails.
                throw exc;
            }
        }
    }
}
