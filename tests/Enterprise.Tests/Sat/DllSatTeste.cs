/*
 * A scripted IDllSat for SAT tests. Instalar puts it inside a BllVendaSat by reflection. The test
 * queues raw responses in Respostas, and each answered call records its function name in Chamadas
 * before taking the next response. Only EnviarDadosVenda and ConsultarUltimaSessaoFiscal answer;
 * every other function throws NotSupportedException, so a test that reaches one fails. Base64 and
 * RespostaSucesso help build the pipe-separated text a test enqueues.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using SyroRo.ComunicacaoDll;
using SyroRo.Infra;

namespace Enterprise.Tests.Sat
{
    /// <summary>
    /// IDllSat dos testes, para as respostas que o SAT substituto (stubs/Sat) não dá, como "SAT ocupado" (xx098):
    /// guarda as funções chamadas e responde com as respostas enfileiradas pelo teste.
    /// </summary>
    public class DllSatTeste : IDllSat
    {
        /// <summary>
        /// First in, first out: the test enqueues one response per expected call, in order. A call
        /// made with the queue empty throws InvalidOperationException from Dequeue.
        /// </summary>
        public readonly Queue<string> Respostas = new Queue<string>();
        /// <summary>
        /// Names in call order, so a test can check which functions ran and how often, such as a
        /// repeated EnviarDadosVenda after a busy answer.
        /// </summary>
        public readonly List<string> Chamadas = new List<string>();

        /// <summary>BllVendaSat só cria a comunicação com as DLLs nativas (DefinirDllFabricante): o teste põe esta no lugar</summary>
        public static DllSatTeste Instalar(BllVendaSat bll, string codigoAtivacao)
        {
            // The activation code is given to the bll first. The private field "dll" is then
            // replaced with a ComunicacaoSatLocal holding this fake and the same code. If that
            // field is renamed, GetField returns null and the call fails with
            // NullReferenceException.
            var dll = new DllSatTeste();
            bll.InformarCodigoAtivacaoSat(codigoAtivacao);
            typeof(BllVendaSat).GetField("dll", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(bll, new ComunicacaoSatLocal(codigoAtivacao, dll));
            return dll;
        }

        public static string Base64(string xml)
        {
            // Uses Encoding.Default, so the XML comes back intact only when decoded with the same
            // encoding.
            return Convert.ToBase64String(Encoding.Default.GetBytes(xml));
        }

        /// <summary>Resposta de sucesso (12 campos) de EnviarDadosVenda ou CancelarUltimaVenda, como o SAT a dá</summary>
        public static string RespostaSucesso(int sessao, string codigo, string xml, string chave)
        {
            // Twelve pipe-separated fields: session, code, "0000", the success text, two empty
            // fields, the Base64 XML, a fixed timestamp, the key, a fixed total, a fixed CPF, and
            // a 344-character run of 'Q'.
            return string.Format("{0}|{1}|0000|Emitido com sucesso|||{2}|20240115103000|{3}|14.00|12345678909|{4}",
                sessao, codigo, Base64(xml), chave, new string('Q', 344));
        }

        private string Responder(string funcao)
        {
            // The name is recorded before dequeuing, so a call is listed in Chamadas even when the
            // empty queue makes Dequeue throw.
            Chamadas.Add(funcao);
            return Respostas.Dequeue();
        }

        public string EnviarDadosVenda(int numeroSessao, string codigoDeAtivacao, string dadosVenda)
        {
            // The arguments are ignored; the answer depends only on what the test enqueued.
            return Responder("EnviarDadosVenda");
        }

        public string ConsultarUltimaSessaoFiscal(int numeroSessao, string codigoDeAtivacao)
        {
            return Responder("ConsultarUltimaSessaoFiscal");
        }

        /// <summary>
        /// Functions the tests do not script throw, so an unexpected call fails the test instead of
        /// returning an empty answer.
        /// </summary>
        public string CancelarUltimaVenda(int numeroSessao, string codigoDeAtivacao, string chave, string dadosCancelamento) { throw new NotSupportedException(); }
        public string ConsultarSAT(int numeroSessao) { throw new NotSupportedException(); }
        public string TesteFimAFim(int numeroSessao, string codigoDeAtivacao, string dadosVenda) { throw new NotSupportedException(); }
        public string ConsultarStatusOperacional(int numeroSessao, string codigoDeAtivacao) { throw new NotSupportedException(); }
        public string ConsultarNumeroSessao(int numeroSessao, string codigoDeAtivacao, int cNumeroDeSessao) { throw new NotSupportedException(); }
        public string ConsultarInterfaceDeRede(int numeroSessao, string codigoDeAtivacao, string dadosConfiguracao) { throw new NotSupportedException(); }
        public string AssociarAssinatura(int numeroSessao, string codigoDeAtivacao, string CNPJvalue, string assinaturaCNPJs) { throw new NotSupportedException(); }
        public string AtualizarSoftwareSAT(int numeroSessao, string codigoDeAtivacao) { throw new NotSupportedException(); }
        public string ExtrairLogs(int numeroSessao, string codigoDeAtivacao) { throw new NotSupportedException(); }
        public string BloquearSAT(int numeroSessao, string codigoDeAtivacao) { throw new NotSupportedException(); }
        public string DesbloquearSAT(int numeroSessao, string codigoDeAtivacao) { throw new NotSupportedException(); }
        public string TrocarCodigoDeAtivacao(int numeroSessao, string codigoDeAtivacao, int opcao, string novoCodigo, string confNovoCodigo) { throw new NotSupportedException(); }
    }
}
