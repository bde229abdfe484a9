/*
 * Builds the result for a reply that fits no known layout: type RetornoInvalido, code "99999",
 * session zero, empty messages, and the raw string kept in _RetornoDLL.
 */
using SyroRo.ComunicacaoDll;

namespace SyroRo.Infra
{
    public class SatRetornoNaoDocumentado : SatRetornoBase
    {
        public SatRetornoNaoDocumentado(string retornoDLL) : base("",null)
        {
            TipoRetorno = SatRetornoEnum.RetornoInvalido;
            _NumeroSessao = 0;
            _CodigoEEEEE = "99999";
            _Mensagem = "";
            _CodigoSefaz = "";
            _MensagemSefaz = "";
            _RetornoDLL = retornoDLL;
        }
    }
}
