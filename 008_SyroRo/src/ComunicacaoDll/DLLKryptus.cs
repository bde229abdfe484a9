/*
 * Adapts the IDllSat interface to the native SatKryptus.dll library through platform invoke. Each
 * supported interface method calls an IntPtr-returning import and copies the returned ANSI text
 * into a managed string with Marshal.PtrToStringAnsi. Cancellation also rewrites "CFe" to "Cfe" in
 * its inputs before the call. Methods not routed to the library throw NotSupportedException. The
 * constructor only makes sure the temporary directory exists, and the imports keep no state in
 * this class, so the class imposes no call order.
 */
using System;
using System.IO;
using System.Xml.XPath;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

using SyroRo.Infra;


namespace SyroRo.ComunicacaoDll
{
    public class DLLKryptus : SyroRo.Infra.IDllSat
    {
        /// <summary>
        /// Bare file name, so Windows finds the library through its DLL search order when the first
        /// import is called. A missing file shows up at that point as DllNotFoundException, not
        /// when the object is built.
        /// </summary>
        private const string _DLLNAME = "SatKryptus.dll";
        private const string _DIRARQTMP = @"C:\temp";

        /// <summary>
        /// An import whose return type is string makes the marshaler copy the returned text and
        /// then free the native buffer with CoTaskMemFree. The interface methods below call the
        /// IntPtr variants instead.
        /// </summary>
        [DllImport(_DLLNAME, EntryPoint = "AtivarSAT", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern string AtivarSAT(int numeroSessao, int subComando, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)] string CNPJ, int cUF);

        [DllImport(_DLLNAME, EntryPoint = "EnviarDadosVenda", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern string EnviarDadosVenda(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)] string dadosVenda);

        [DllImport(_DLLNAME, EntryPoint = "CancelarUltimaVenda", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern string CancelarUltimaVenda(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)] string chave, [MarshalAs(UnmanagedType.LPStr)] string dadosCancelamento);

        [DllImport(_DLLNAME, EntryPoint = "ConsultarSAT", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern string ConsultarSAT(int numeroSessao);

        [DllImport(_DLLNAME, EntryPoint = "ConsultarNumeroSessao", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern string ConsultarNumeroSessao(int numeroSessaoControle, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao, int numeroSessaoConsulta);

        [DllImport(_DLLNAME, EntryPoint = "ConsultarStatusOperacional", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern string ConsultarStatusOperacional(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao);

        [DllImport(_DLLNAME, EntryPoint = "BloquearSAT", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern string BloquearSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao);
        
        [DllImport(_DLLNAME, EntryPoint = "DesbloquearSAT", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern string DesbloquearSAT(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao);

        /// <summary>
        /// Same entry point as EnviarDadosVenda but typed as IntPtr, so the marshaler frees nothing
        /// and the buffer stays owned by the library. It is only read when Marshal.PtrToStringAnsi
        /// copies it, and a null pointer yields a null string. The Cdecl setting must match the
        /// library's exports in 32-bit processes.
        /// </summary>
        [DllImport(_DLLNAME, EntryPoint = "EnviarDadosVenda", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr EnviarDadosVendaPtr(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)] string dadosVenda);

        [DllImport(_DLLNAME, EntryPoint = "CancelarUltimaVenda", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CancelarUltimaVendaPtr(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao, [MarshalAs(UnmanagedType.LPStr)] string chave, [MarshalAs(UnmanagedType.LPStr)] string dadosCancelamento);

        [DllImport(_DLLNAME, EntryPoint = "ConsultarSAT", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ConsultarSATPtr(int numeroSessao);

        [DllImport(_DLLNAME, EntryPoint = "ConsultarNumeroSessao", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ConsultarNumeroSessaoPtr(int numeroSessaoControle, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao, int numeroSessaoConsulta);

        [DllImport(_DLLNAME, EntryPoint = "ConsultarStatusOperacional", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ConsultarStatusOperacionalPtr(int numeroSessao, [MarshalAs(UnmanagedType.LPStr)] string codigoDeAtivacao);



        /// <summary>
        /// Creates C:\temp and any missing parent folder when it is absent. On an existing folder
        /// CreateDirectory does nothing, while a permission or IO failure throws out of the
        /// constructor.
        /// </summary>
        public DLLKryptus()
        {
            if (!Directory.Exists(_DIRARQTMP)) Directory.CreateDirectory(_DIRARQTMP);
        }


        /// <summary>
        /// Sale data goes to the library exactly as given, without the retiraAcentos and
        /// ConverterToUTF8 steps the other adapters in this folder apply.
        /// </summary>
        string SyroRo.Infra.IDllSat.EnviarDadosVenda(int numeroSessao, string codigoDeAtivacao, string dadosVenda)
        {
            return Marshal.PtrToStringAnsi(EnviarDadosVendaPtr(numeroSessao, codigoDeAtivacao, dadosVenda));
        }


        /// <summary>
        /// Every case-sensitive, ordinal "CFe" in the key and in the cancellation data becomes
        /// "Cfe" before the native call. So "CFe123" is sent as "Cfe123", while "CFE123" passes
        /// unchanged. Matching text inside element names of the data is rewritten too. A null key
        /// or null data throws NullReferenceException before the library is reached.
        /// </summary>
        string SyroRo.Infra.IDllSat.CancelarUltimaVenda(int numeroSessao, string codigoDeAtivacao, string chave, string dadosCancelamento)
        {
            chave = chave.Replace("CFe", "Cfe");
            dadosCancelamento = dadosCancelamento.Replace("CFe", "Cfe");
            return Marshal.PtrToStringAnsi(CancelarUltimaVendaPtr(numeroSessao, codigoDeAtivacao, chave, dadosCancelamento));
        }


        string SyroRo.Infra.IDllSat.ConsultarSAT(int numeroSessao)
        {
            return Marshal.PtrToStringAnsi(ConsultarSATPtr(numeroSessao));
        }

        /// <summary>
        /// Throws NotSupportedException without any native call. The other throwing members below
        /// behave the same way, so callers using this class must expect that exception for those
        /// operations.
        /// </summary>
        string SyroRo.Infra.IDllSat.TesteFimAFim(int numeroSessao, string codigoDeAtivacao, string dadosVenda)
        {
            throw new NotSupportedException();
        }

        string SyroRo.Infra.IDllSat.ConsultarStatusOperacional(int numeroSessao, string codigoDeAtivacao)
        {
            return Marshal.PtrToStringAnsi(ConsultarStatusOperacionalPtr(numeroSessao, codigoDeAtivacao));
        }

        /// <summary>
        /// Control session first, queried session second, in the same order as the export. Swapping
        /// them would ask about the wrong session.
        /// </summary>
        string SyroRo.Infra.IDllSat.ConsultarNumeroSessao(int numeroSessaoControle, string codigoDeAtivacao, int numeroSessaoConsulta)
        {
            return Marshal.PtrToStringAnsi(ConsultarNumeroSessaoPtr(numeroSessaoControle, codigoDeAtivacao, numeroSessaoConsulta));
        }

        string SyroRo.Infra.IDllSat.ConsultarInterfaceDeRede(int numeroSessao, string codigoDeAtivacao, string dadosConfiguracao)
        {
            throw new NotSupportedException();
        }

        string SyroRo.Infra.IDllSat.AssociarAssinatura(int numeroSessao, string codigoDeAtivacao, string CNPJvalue, string assinaturaCNPJs)
        {
            throw new NotSupportedException();
        }

        string SyroRo.Infra.IDllSat.AtualizarSoftwareSAT(int numeroSessao, string codigoDeAtivacao)
        {
            throw new NotSupportedException();
        }

        string SyroRo.Infra.IDllSat.ExtrairLogs(int numeroSessao, string codigoDeAtivacao)
        {
            throw new NotSupportedException();
        }

        string SyroRo.Infra.IDllSat.BloquearSAT(int numeroSessao, string codigoDeAtivacao)
        {
            throw new NotSupportedException();
        }

        string SyroRo.Infra.IDllSat.DesbloquearSAT(int numeroSessao, string codigoDeAtivacao)
        {
            throw new NotSupportedException();
        }

        string SyroRo.Infra.IDllSat.TrocarCodigoDeAtivacao(int numeroSessao, string codigoDeAtivacao, int opcao, string novoCodigo, string confNovoCodigo)
        {
            throw new NotSupportedException();
        }

    }
}
