/*
 * Routes the IDllSat interface to the native Gertec\GERSAT.dll library, declaring every import
 * with the Cdecl calling convention. Each interface method forwards its arguments to the
 * like-named import, which returns a pointer, and returns whatever tratarRetorno from DllBaseSat
 * makes of that pointer. Only EnviarDadosVenda alters its input, passing the sale text through
 * retiraAcentos and then ConverterToUTF8. ConsultarInterfaceDeRede throws NotSupportedException
 * and touches no native code.
 */
using System;
using System.Xml.XPath;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

using SyroRo.Infra;


namespace SyroRo.ComunicacaoDll
{
    public class DllGertec : DllBaseSat, SyroRo.Infra.IDllSat
    {
        /// <summary>
        /// Relative path that Windows resolves through the DLL search order when the first import
        /// runs. GERSAT.dll must therefore sit in a Gertec folder found that way; otherwise
        /// DllNotFoundException is raised on that first call.
        /// </summary>
        private const string _DLLNAME = "Gertec\\GERSAT.dll";

        /// <summary>
        /// Cdecl means the caller cleans the stack, and the attribute has to match how GERSAT.dll
        /// exports its functions; this matters in 32-bit processes, where the default would be
        /// StdCall. CharSet.Ansi together with LPStr sends each string as a null-terminated ANSI
        /// copy.
        /// </summary>
        [DllImport(_DLLNAME, EntryPoint = "AtivarSAT", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr AtivarSAT(int numeroSessao, int subComando, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)] string CNPJ, int cUF);

        [DllImport(_DLLNAME, EntryPoint = "EnviarDadosVenda", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr EnviarDadosVenda(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)] string dadosVenda);

        [DllImport(_DLLNAME, EntryPoint = "CancelarUltimaVenda", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CancelarUltimaVenda(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)] string chave, [MarshalAs(UnmanagedType.LPStr)] string dadosCancelamento);

        [DllImport(_DLLNAME, EntryPoint = "ConsultarSAT", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ConsultarSAT(int numeroSessao);

        [DllImport(_DLLNAME, EntryPoint = "TesteFimAFim", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr TesteFimAFim(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)] string dadosVenda);

        [DllImport(_DLLNAME, EntryPoint = "ConsultarStatusOperacional", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ConsultarStatusOperacional(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao);

        [DllImport(_DLLNAME, EntryPoint = "ConsultarNumeroSessao", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ConsultarNumeroSessao(int numeroSessaoControle, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao, int numeroSessaoConsulta);

        [DllImport(_DLLNAME, EntryPoint = "AssociarAssinatura", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr AssociarAssinatura(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)] string CNPJvalue, [MarshalAs(UnmanagedType.LPStr)] string assinaturaCNPJs);

        [DllImport(_DLLNAME, EntryPoint = "AtualizarSoftwareSAT", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr AtualizarSoftwareSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao);

        [DllImport(_DLLNAME, EntryPoint = "ExtrairLogs", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ExtrairLogs(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao);

        [DllImport(_DLLNAME, EntryPoint = "BloquearSAT", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr BloquearSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao);

        [DllImport(_DLLNAME, EntryPoint = "DesbloquearSAT", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr DesbloquearSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao);

        [DllImport(_DLLNAME, EntryPoint = "TrocarCodigoDeAtivacao", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr TrocarCodigoDeAtivacao(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao, int opcao, [MarshalAs(UnmanagedType.LPStr)] string novoCodigo, [MarshalAs(UnmanagedType.LPStr)] string confNovoCodigo);

        [DllImport(_DLLNAME, EntryPoint = "ConsultarUltimaSessaoFiscal", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ConsultarUltimaSessaoFiscal(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao);

        /// <summary>
        /// Sale text takes the path retiraAcentos, then ConverterToUTF8, then ANSI marshalling.
        /// Swapping the first two steps would give retiraAcentos the converted text instead of the
        /// original.
        /// </summary>
        string SyroRo.Infra.IDllSat.EnviarDadosVenda(int numeroSessao, string codigoDeAtivacao, string dadosVenda)
        {
            return tratarRetorno(EnviarDadosVenda(numeroSessao, codigoDeAtivacao, ConverterToUTF8(retiraAcentos(dadosVenda))));
        }

        /// <summary>
        /// Key and cancellation data are sent unchanged. A null string is marshalled as a null
        /// pointer rather than throwing here.
        /// </summary>
        string SyroRo.Infra.IDllSat.CancelarUltimaVenda(int numeroSessao, string codigoDeAtivacao, string chave, string dadosCancelamento)
        {
            return tratarRetorno(CancelarUltimaVenda(numeroSessao, codigoDeAtivacao, chave, dadosCancelamento));
        }

        /// <summary>
        /// Takes only the session number; no activation code is passed.
        /// </summary>
        string SyroRo.Infra.IDllSat.ConsultarSAT(int numeroSessao)
        {
            return tratarRetorno(ConsultarSAT(numeroSessao));
        }

        /// <summary>
        /// Same parameters as EnviarDadosVenda, but dadosVenda is forwarded without conversion, so
        /// non-ANSI characters reach the library only as the marshaler maps them.
        /// </summary>
        string SyroRo.Infra.IDllSat.TesteFimAFim(int numeroSessao, string codigoDeAtivacao, string dadosVenda)
        {
            return tratarRetorno(TesteFimAFim(numeroSessao, codigoDeAtivacao, dadosVenda));
        }

        string SyroRo.Infra.IDllSat.ConsultarStatusOperacional(int numeroSessao, string codigoDeAtivacao)
        {
            return tratarRetorno(ConsultarStatusOperacional(numeroSessao, codigoDeAtivacao));
        }

        /// <summary>
        /// The two session numbers go to the export in the interface's order: control first,
        /// queried second.
        /// </summary>
        string SyroRo.Infra.IDllSat.ConsultarNumeroSessao(int numeroSessaoControle, string codigoDeAtivacao, int numeroSessaoConsulta)
        {
            return tratarRetorno(ConsultarNumeroSessao(numeroSessaoControle, codigoDeAtivacao, numeroSessaoConsulta));
        }

        /// <summary>
        /// Throws NotSupportedException immediately; no import is called.
        /// </summary>
        string SyroRo.Infra.IDllSat.ConsultarInterfaceDeRede(int numeroSessao, string codigoDeAtivacao, string dadosConfiguracao)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// CNPJvalue and assinaturaCNPJs are forwarded in that order as ANSI strings, with no
        /// length or format check in this wrapper.
        /// </summary>
        string SyroRo.Infra.IDllSat.AssociarAssinatura(int numeroSessao, string codigoDeAtivacao, string CNPJvalue, string assinaturaCNPJs)
        {
            return tratarRetorno(AssociarAssinatura(numeroSessao, codigoDeAtivacao, CNPJvalue, assinaturaCNPJs));
        }

        string SyroRo.Infra.IDllSat.AtualizarSoftwareSAT(int numeroSessao, string codigoDeAtivacao)
        {
            return tratarRetorno(AtualizarSoftwareSAT(numeroSessao, codigoDeAtivacao));
        }

        string SyroRo.Infra.IDllSat.ExtrairLogs(int numeroSessao, string codigoDeAtivacao)
        {
            return tratarRetorno(ExtrairLogs(numeroSessao, codigoDeAtivacao));
        }

        string SyroRo.Infra.IDllSat.BloquearSAT(int numeroSessao, string codigoDeAtivacao)
        {
            return tratarRetorno(BloquearSAT(numeroSessao, codigoDeAtivacao));
        }

        string SyroRo.Infra.IDllSat.DesbloquearSAT(int numeroSessao, string codigoDeAtivacao)
        {
            return tratarRetorno(DesbloquearSAT(numeroSessao, codigoDeAtivacao));
        }

        /// <summary>
        /// opcao is an int forwarded as-is, and novoCodigo and confNovoCodigo are not compared
        /// before the call.
        /// </summary>
        string SyroRo.Infra.IDllSat.TrocarCodigoDeAtivacao(int numeroSessao, string codigoDeAtivacao, int opcao, string novoCodigo, string confNovoCodigo)
        {
            return tratarRetorno(TrocarCodigoDeAtivacao(numeroSessao, codigoDeAtivacao, opcao, novoCodigo, confNovoCodigo));
        }

        /// <summary>
        /// Even a null pointer from the library goes straight to tratarRetorno; no check is made
        /// here.
        /// </summary>
        string SyroRo.Infra.IDllSat.ConsultarUltimaSessaoFiscal(int numeroSessao, string codigoDeAtivacao)
        {
            return tratarRetorno(ConsultarUltimaSessaoFiscal(numeroSessao, codigoDeAtivacao));
        }

    }
}
