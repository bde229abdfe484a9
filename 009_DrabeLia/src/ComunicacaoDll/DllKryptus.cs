/*
 * Adapts the SatKryptus.dll native library to IDllSat. Each implemented interface method forwards
 * to a cdecl export and copies the returned char pointer into a managed string with
 * Marshal.PtrToStringAnsi. The native calls are static and share no state with the instance; the
 * constructor only makes sure a scratch folder exists. The library is loaded on the first P/Invoke
 * call, not at construction, so a missing DLL or export surfaces as DllNotFoundException or
 * EntryPointNotFoundException from whichever interface method runs first.
 */
using SyroRo.Infra;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace SyroRo.ComunicacaoDll
{
    public class DLLKryptus : IDllSat
    {
        /// <summary>
        /// Resolved by file name alone through the normal Windows DLL search order, and shared by
        /// every import below.
        /// </summary>
        const string _DLLNAME = @"SatKryptus.dll";
        const string _DIRARQTMP = @"C:\temp";

        /// <summary>
        /// Directory.CreateDirectory throws, for example UnauthorizedAccessException or
        /// IOException, when the folder cannot be created, so construction fails rather than
        /// yielding an instance.
        /// </summary>
        public DLLKryptus()
        {
            if (!Directory.Exists(_DIRARQTMP))
                Directory.CreateDirectory(_DIRARQTMP);
        }

        #region PInvoke DLL

        /// <summary>
        /// Every import uses cdecl, so the caller cleans the stack, and CharSet.Ansi, so each
        /// string argument goes out as a null-terminated buffer in the system ANSI code page;
        /// characters outside that code page do not arrive unchanged.
        /// </summary>
        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern string AtivarSAT(int numeroSessao, int subComando, string codigoDeAtivacao, string CNPJ, int cUF);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern string EnviarDadosVenda(int numeroSessao, string codigoDeAtivacao, string dadosVenda);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern string CancelarUltimaVenda(int numeroSessao, string codigoDeAtivacao, string chave, string dadosCancelamento);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern string ConsultarSAT(int numeroSessao);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern string ConsultarNumeroSessao(int numeroSessaoControle, string codigoDeAtivacao, int numeroSessaoConsulta);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern string ConsultarStatusOperacional(int numeroSessao, string codigoDeAtivacao);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern string BloquearSAT(int numeroSessao, string codigoDeAtivacao);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern string DesbloquearSAT(int numeroSessao, string codigoDeAtivacao);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern string ConsultarUltimaSessaoFiscal(int numeroSessao, string codigoDeAtivacao);

        /// <summary>
        /// EntryPoint binds a second C# name to the same native export, because C# cannot overload
        /// on return type alone. Returning IntPtr hands back the raw pointer without the marshaler
        /// taking ownership, whereas a string return type makes the runtime free the buffer with
        /// CoTaskMemFree after copying it.
        /// </summary>
        [DllImport(_DLLNAME, EntryPoint = "EnviarDadosVenda", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr EnviarDadosVendaPtr(int numeroSessao, string codigoDeAtivacao, string dadosVenda);

        [DllImport(_DLLNAME, EntryPoint = "CancelarUltimaVenda", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CancelarUltimaVendaPtr(int numeroSessao, string codigoDeAtivacao, string chave, string dadosCancelamento);

        [DllImport(_DLLNAME, EntryPoint = "ConsultarSAT", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ConsultarSATPtr(int numeroSessao);

        [DllImport(_DLLNAME, EntryPoint = "ConsultarNumeroSessao", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ConsultarNumeroSessaoPtr(int numeroSessaoControle, string codigoDeAtivacao, int numeroSessaoConsulta);

        [DllImport(_DLLNAME, EntryPoint = "ConsultarStatusOperacional", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ConsultarStatusOperacionalPtr(int numeroSessao, string codigoDeAtivacao);

        [DllImport(_DLLNAME, EntryPoint = "ConsultarUltimaSessaoFiscal", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ConsultarUltimaSessaoFiscalPtr(int numeroSessao, string codigoDeAtivacao);

        #endregion

        #region  Metodos Implementados via interface

        string IDllSat.EnviarDadosVenda(int numeroSessao, string codigoDeAtivacao, string dadosVenda)
        {
            // PtrToStringAnsi reads bytes up to the first null terminator into a new managed
            // string and returns null when the export returns a null pointer; the native buffer is
            // not released here.
            return Marshal.PtrToStringAnsi(EnviarDadosVendaPtr(numeroSessao, codigoDeAtivacao, dadosVenda));
        }
        string IDllSat.CancelarUltimaVenda(int numeroSessao, string codigoDeAtivacao, string chave, string dadosCancelamento)
        {
            // This is an ordinal, case-sensitive replacement of every occurrence: "CFe3519..."
            // becomes "Cfe3519...", while "cfe" or "CFE" stay as they are. A null key throws
            // NullReferenceException before the DLL is reached.
            chave = chave.Replace("CFe", "Cfe");
            // The same rewrite touches every "CFe" anywhere in the cancellation payload, not only
            // inside the key; a null payload also throws here.
            dadosCancelamento = dadosCancelamento.Replace("CFe", "Cfe");

            // string.Replace returns new strings, so only the rewritten copies reach the export
            // and the caller's values are left untouched.
            return Marshal.PtrToStringAnsi(CancelarUltimaVendaPtr(numeroSessao, codigoDeAtivacao, chave, dadosCancelamento));
        }
        string IDllSat.ConsultarSAT(int numeroSessao)
        {
            // Only the session number is passed; this query takes no activation code.
            return Marshal.PtrToStringAnsi(ConsultarSATPtr(numeroSessao));
        }

        string IDllSat.TesteFimAFim(int numeroSessao, string codigoDeAtivacao, string dadosVenda)
        {
            throw new NotImplementedException();
        }

        string IDllSat.ConsultarStatusOperacional(int numeroSessao, string codigoDeAtivacao)
        {
            // The same pointer-to-string conversion is used here, so a null pointer from the DLL
            // becomes a null result.
            return Marshal.PtrToStringAnsi(ConsultarStatusOperacionalPtr(numeroSessao, codigoDeAtivacao));
        }

        string IDllSat.ConsultarNumeroSessao(int numeroSessaoControle, string codigoDeAtivacao, int numeroSessaoConsulta)
        {
            return Marshal.PtrToStringAnsi(ConsultarNumeroSessaoPtr(numeroSessaoControle, codigoDeAtivacao, numeroSessaoConsulta));
        }

        string IDllSat.ConsultarInterfaceDeRede(int numeroSessao, string codigoDeAtivacao, string dadosConfiguracao)
        {
            throw new NotImplementedException();
        }

        string IDllSat.AssociarAssinatura(int numeroSessao, string codigoDeAtivacao, string CNPJvalue, string assinaturaCNPJs)
        {
            throw new NotImplementedException();
        }

        string IDllSat.AtualizarSoftwareSAT(int numeroSessao, string codigoDeAtivacao)
        {
            throw new NotImplementedException();
        }

        string IDllSat.ExtrairLogs(int numeroSessao, string codigoDeAtivacao)
        {
            throw new NotImplementedException();
        }

        string IDllSat.BloquearSAT(int numeroSessao, string codigoDeAtivacao)
        {
            throw new NotImplementedException();
        }

        string IDllSat.DesbloquearSAT(int numeroSessao, string codigoDeAtivacao)
        {
            throw new NotImplementedException();
        }

        string IDllSat.TrocarCodigoDeAtivacao(int numeroSessao, string codigoDeAtivacao, int opcao, string novoCodigo, string confNovoCodigo)
        {
            throw new NotImplementedException();
        }

        string IDllSat.ConsultarUltimaSessaoFiscal(int numeroSessao, string codigoDeAtivacao)
        {
            // The session number and activation code are forwarded unchanged, and the result is
            // copied the same way as in the other implemented queries.
            return Marshal.PtrToStringAnsi(ConsultarUltimaSessaoFiscalPtr(numeroSessao, codigoDeAtivacao));
        }

        #endregion
    }
}
