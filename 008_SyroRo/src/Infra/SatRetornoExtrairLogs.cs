/*
 * Wraps an ExtrairLogs reply: unless DeuErroSat is set, the sixth pipe field is kept as base64,
 * decoded to text with TipoEncoding, and the type is set to ExtrairLogs.
 */
using System;
using System.Text;

namespace SyroRo.Infra
{
    public class SatRetornoExtrairLogs : SatRetornoBase
    {
        public string ArquivoLog64 { get; protected set; }

        public string ArquivoLogDecodificado { get; protected set; }

        public SatRetornoExtrairLogs(string retornoDLL, Encoding encoding = null) : base(retornoDLL, encoding)
        {
            if (DeuErroSat)
                return;

            var temp = retornoDLL.Split('|');

            ArquivoLog64 = temp[5];
            // A field that is not valid base64 makes Convert throw FormatException here.
            ArquivoLogDecodificado = TipoEncoding.GetString(Convert.FromBase64String(temp[5]));
            TipoRetorno = SatRetornoEnum.ExtrairLogs;
        }
    }
}
