/*
 * Connects IDllSat to the Tanca SAT library. Each explicit interface method calls the native
 * export of the same name and converts the returned char* into a string with tratarRetorno from
 * DllBaseSat, yielding an empty string for a null pointer. The explicit form is needed because the
 * private static externs share names and parameter lists with the interface methods. As a result,
 * these methods are reachable only through an IDllSat reference. Apart from EnviarDadosVenda,
 * which cleans the sale XML, every argument goes through unchanged. ConsultarInterfaceDeRede does
 * not call the library at all.
 */
using System;
using System.Runtime.InteropServices;
using SyroRo.Infra;

namespace SyroRo.ComunicacaoDll
{
    /// <summary>
    /// Classe responsável por encapsular o chamado das funções da DLL SAT da Tanca (caminho da DLL como em ntSat_Vinco.pathDLLs)
    /// </summary>
    public class DllTanca : DllBaseSat, IDllSat
    {
        /// <summary>
        /// This relative path is used when the first extern call loads the library. A missing file
        /// surfaces then as DllNotFoundException, not when the object is built.
        /// </summary>
        private const string _DLLNAME = @"Tanca\Sat.dll";

        /// <summary>
        /// The exports return IntPtr so that the marshaller does not free the buffer owned by the
        /// DLL. CharSet.Ansi marshals the string arguments in the ANSI code page.
        /// </summary>
        [DllImport(_DLLNAME, EntryPoint = "EnviarDadosVenda", CharSet = CharSet.Ansi)]
        private static extern IntPtr EnviarDadosVenda(int numeroSessao, string codigoDeAtivacao, string dadosVenda);
        [DllImport(_DLLNAME, EntryPoint = "CancelarUltimaVenda", CharSet = CharSet.Ansi)]
        private static extern IntPtr CancelarUltimaVenda(int numeroSessao, string codigoDeAtivacao, string chave, string dadosCancelamento);
        [DllImport(_DLLNAME, EntryPoint = "ConsultarSAT", CharSet = CharSet.Ansi)]
        private static extern IntPtr ConsultarSAT(int numeroSessao);
        [DllImport(_DLLNAME, EntryPoint = "TesteFimAFim", CharSet = CharSet.Ansi)]
        private static extern IntPtr TesteFimAFim(int numeroSessao, string codigoDeAtivacao, string dadosVenda);
        [DllImport(_DLLNAME, EntryPoint = "ConsultarStatusOperacional", CharSet = CharSet.Ansi)]
        private static extern IntPtr ConsultarStatusOperacional(int numeroSessao, string codigoDeAtivacao);
        [DllImport(_DLLNAME, EntryPoint = "ConsultarNumeroSessao", CharSet = CharSet.Ansi)]
        private static extern IntPtr ConsultarNumeroSessao(int numeroSessaoControle, string codigoDeAtivacao, int numeroSessaoConsulta);
        [DllImport(_DLLNAME, EntryPoint = "AssociarAssinatura", CharSet = CharSet.Ansi)]
        private static extern IntPtr AssociarAssinatura(int numeroSessao, string codigoDeAtivacao, string CNPJvalue, string assinaturaCNPJs);
        [DllImport(_DLLNAME, EntryPoint = "AtualizarSoftwareSAT", CharSet = CharSet.Ansi)]
        private static extern IntPtr AtualizarSoftwareSAT(int numeroSessao, string codigoDeAtivacao);
        [DllImport(_DLLNAME, EntryPoint = "ExtrairLogs", CharSet = CharSet.Ansi)]
        private static extern IntPtr ExtrairLogs(int numeroSessao, string codigoDeAtivacao);
        [DllImport(_DLLNAME, EntryPoint = "BloquearSAT", CharSet = CharSet.Ansi)]
        private static extern IntPtr BloquearSAT(int numeroSessao, string codigoDeAtivacao);
        [DllImport(_DLLNAME, EntryPoint = "DesbloquearSAT", CharSet = CharSet.Ansi)]
        private static extern IntPtr DesbloquearSAT(int numeroSessao, string codigoDeAtivacao);
        [DllImport(_DLLNAME, EntryPoint = "TrocarCodigoDeAtivacao", CharSet = CharSet.Ansi)]
        private static extern IntPtr TrocarCodigoDeAtivacao(int numeroSessao, string codigoDeAtivacao, int opcao, string novoCodigo, string confNovoCodigo);
        [DllImport(_DLLNAME, EntryPoint = "ConsultarUltimaSessaoFiscal", CharSet = CharSet.Ansi)]
        private static extern IntPtr ConsultarUltimaSessaoFiscal(int numeroSessao, string codigoDeAtivacao);

        /// <summary>
        /// retiraAcentos must run before ConverterToUTF8. Once the UTF-8 bytes are packed into the
        /// string, accented letters no longer decompose into a base letter and a mark, so they
        /// would not be removed. Example: Ação becomes Acao, and that ASCII text passes the UTF-8
        /// step unchanged.
        /// </summary>
        string IDllSat.EnviarDadosVenda(int numeroSessao, string codigoDeAtivacao, string dadosVenda)
        {
            return tratarRetorno(EnviarDadosVenda(numeroSessao, codigoDeAtivacao, ConverterToUTF8(retiraAcentos(dadosVenda))));
        }

        string IDllSat.CancelarUltimaVenda(int numeroSessao, string codigoDeAtivacao, string chave, string dadosCancelamento)
        {
            return tratarRetorno(CancelarUltimaVenda(numeroSessao, codigoDeAtivacao, chave, dadosCancelamento));
        }

        string IDllSat.ConsultarSAT(int numeroSessao)
        {
            return tratarRetorno(ConsultarSAT(numeroSessao));
        }

        /// <summary>
        /// The test sale data reaches the DLL exactly as given, without the cleaning applied in
        /// EnviarDadosVenda.
        /// </summary>
        string IDllSat.TesteFimAFim(int numeroSessao, string codigoDeAtivacao, string dadosVenda)
        {
            return tratarRetorno(TesteFimAFim(numeroSessao, codigoDeAtivacao, dadosVenda));
        }

        string IDllSat.ConsultarStatusOperacional(int numeroSessao, string codigoDeAtivacao)
        {
            return tratarRetorno(ConsultarStatusOperacional(numeroSessao, codigoDeAtivacao));
        }

        /// <summary>
        /// The first session number belongs to this call, and the second is the earlier session
        /// being queried.
        /// </summary>
        string IDllSat.ConsultarNumeroSessao(int numeroSessaoControle, string codigoDeAtivacao, int numeroSessaoConsulta)
        {
            return tratarRetorno(ConsultarNumeroSessao(numeroSessaoControle, codigoDeAtivacao, numeroSessaoConsulta));
        }

        /// <summary>
        /// With no export declared for this function, every call throws NotSupportedException, so
        /// IDllSat callers need to handle it.
        /// </summary>
        string IDllSat.ConsultarInterfaceDeRede(int numeroSessao, string codigoDeAtivacao, string dadosConfiguracao)
        {
            throw new NotSupportedException("ConsultarInterfaceDeRede");
        }

        string IDllSat.AssociarAssinatura(int numeroSessao, string codigoDeAtivacao, string CNPJvalue, string assinaturaCNPJs)
        {
            return tratarRetorno(AssociarAssinatura(numeroSessao, codigoDeAtivacao, CNPJvalue, assinaturaCNPJs));
        }

        string IDllSat.AtualizarSoftwareSAT(int numeroSessao, string codigoDeAtivacao)
        {
            return tratarRetorno(AtualizarSoftwareSAT(numeroSessao, codigoDeAtivacao));
        }

        string IDllSat.ExtrairLogs(int numeroSessao, string codigoDeAtivacao)
        {
            return tratarRetorno(ExtrairLogs(numeroSessao, codigoDeAtivacao));
        }

        string IDllSat.BloquearSAT(int numeroSessao, string codigoDeAtivacao)
        {
            return tratarRetorno(BloquearSAT(numeroSessao, codigoDeAtivacao));
        }

        string IDllSat.DesbloquearSAT(int numeroSessao, string codigoDeAtivacao)
        {
            return tratarRetorno(DesbloquearSAT(numeroSessao, codigoDeAtivacao));
        }

        string IDllSat.TrocarCodigoDeAtivacao(int numeroSessao, string codigoDeAtivacao, int opcao, string novoCodigo, string confNovoCodigo)
        {
            return tratarRetorno(TrocarCodigoDeAtivacao(numeroSessao, codigoDeAtivacao, opcao, novoCodigo, confNovoCodigo));
        }

        string IDllSat.ConsultarUltimaSessaoFiscal(int numeroSessao, string codigoDeAtivacao)
        {
            return tratarRetorno(ConsultarUltimaSessaoFiscal(numeroSessao, codigoDeAtivacao));
        }
    }
}
