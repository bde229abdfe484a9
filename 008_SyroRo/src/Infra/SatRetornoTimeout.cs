/*
 * Builds the result for a reply containing TIMEOUT: type Timeout, code "99999", session zero, and
 * the raw string used as both message and _RetornoDLL.
 */
using SyroRo.ComunicacaoDll;

namespace SyroRo.Infra
{
    public class SatRetornoTimeout : SatRetornoBase
    {
        public SatRetornoTimeout(string retornoDLL) : base("",null)
        {
            TipoRetorno = SatRetornoEnum.Timeout;
            _NumeroSessao = 0;
            _CodigoEEEEE = "99999";
            _Mensagem = retornoDLL;
            _CodigoSefaz = "";
            _MensagemSefaz = "";
            _RetornoDLL = retornoDLL;
        }
    }
}
