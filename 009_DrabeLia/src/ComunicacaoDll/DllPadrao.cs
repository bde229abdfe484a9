/*
 * Adapts the Sat.dll native library to IDllSat and inherits helper methods from DllBaseSat. Each
 * implemented interface method calls the cdecl export of the same name, which returns a raw char
 * pointer as IntPtr, and hands that pointer to the inherited tratarRetorno to build the string
 * result. Only the sale submission transforms its input first, through retiraAcentos and then
 * ConverterToUTF8; every other argument reaches the DLL as given. The class declares no fields, so
 * the static imports are its only link to the native side.
 */
using SyroRo.Infra;
using System;
using System.Runtime.InteropServices;

namespace SyroRo.ComunicacaoDll
{
    public class DllPadrao : DllBaseSat, IDllSat
    {
        /// <summary>
        /// This file name differs from the library bound by DLLKryptus, so both adapters can have
        /// their DLLs loaded in one process. It is found through the Windows search order on the
        /// first call.
        /// </summary>
        const string _DLLNAME = @"Sat.dll";

        #region PInvoke DLL

        /// <summary>
        /// Every import here returns IntPtr, so the marshaler never takes ownership of the returned
        /// buffer; a string return type would make it free the buffer with CoTaskMemFree. String
        /// arguments are marshaled as ANSI.
        /// </summary>
        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr AtivarSAT(int numeroSessao, int subComando, string codigoDeAtivacao, string CNPJ, int cUF);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr EnviarDadosVenda(int numeroSessao, string codigoDeAtivacao, string dadosVenda);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CancelarUltimaVenda(int numeroSessao, string codigoDeAtivacao, string chave, string dadosCancelamento);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ConsultarSAT(int numeroSessao);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr TesteFimAFim(int numeroSessao, string codigoDeAtivacao, string dadosVenda);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ConsultarStatusOperacional(int numeroSessao, string codigoDeAtivacao);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ConsultarNumeroSessao(int numeroSessaoControle, string codigoDeAtivacao, int numeroSessaoConsulta);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr AssociarAssinatura(int numeroSessao, string codigoDeAtivacao, string CNPJvalue, string assinaturaCNPJs);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr AtualizarSoftwareSAT(int numeroSessao, string codigoDeAtivacao);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ExtrairLogs(int numeroSessao, string codigoDeAtivacao);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr BloquearSAT(int numeroSessao, string codigoDeAtivacao);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr DesbloquearSAT(int numeroSessao, string codigoDeAtivacao);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr TrocarCodigoDeAtivacao(int numeroSessao, string codigoDeAtivacao, int opcao, string novoCodigo, string confNovoCodigo);

        [DllImport(_DLLNAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ConsultarUltimaSessaoFiscal(int numeroSessao, string codigoDeAtivacao);

        #endregion

        #region  Metodos Implementados via interface

        /// <summary>
        /// Inside an explicit interface implementation, the interface member cannot be reached by
        /// simple name. The unqualified EnviarDadosVenda call below therefore binds to the private
        /// static extern and does not recurse into this method.
        /// </summary>
        string IDllSat.EnviarDadosVenda(int numeroSessao, string codigoDeAtivacao, string dadosVenda)
        {
            // retiraAcentos runs on the original managed text before ConverterToUTF8. Because of
            // CharSet.Ansi on the import, the converted result is still marshaled as an ANSI
            // string.
            return tratarRetorno(EnviarDadosVenda(numeroSessao, codigoDeAtivacao, ConverterToUTF8(retiraAcentos(dadosVenda))));
        }

        string IDllSat.CancelarUltimaVenda(int numeroSessao, string codigoDeAtivacao, string chave, string dadosCancelamento)
        {
            // The key and cancellation data pass through unchanged, with none of the case
            // rewriting that the other adapter applies.
            return tratarRetorno(CancelarUltimaVenda(numeroSessao, codigoDeAtivacao, chave, dadosCancelamento));
        }
        string IDllSat.ConsultarSAT(int numeroSessao)
        {
            return tratarRetorno(ConsultarSAT(numeroSessao));
        }

        string IDllSat.TesteFimAFim(int numeroSessao, string codigoDeAtivacao, string dadosVenda)
        {
            // The test payload is passed as is, without the conversions that EnviarDadosVenda
            // applies to sale data.
            return tratarRetorno(TesteFimAFim(numeroSessao, codigoDeAtivacao, dadosVenda));
        }
        string IDllSat.ConsultarStatusOperacional(int numeroSessao, string codigoDeAtivacao)
        {
            return tratarRetorno(ConsultarStatusOperacional(numeroSessao, codigoDeAtivacao));
        }

        string IDllSat.ConsultarNumeroSessao(int numeroSessaoControle, string codigoDeAtivacao, int numeroSessaoConsulta)
        {
            // Both session numbers are forwarded as given, and nothing here checks that they
            // differ.
            return tratarRetorno(ConsultarNumeroSessao(numeroSessaoControle, codigoDeAtivacao, numeroSessaoConsulta));
        }

        string IDllSat.ConsultarInterfaceDeRede(int numeroSessao, string codigoDeAtivacao, string dadosConfiguracao)
        {
            throw new NotImplementedException();
        }

        string IDllSat.AssociarAssinatura(int numeroSessao, string codigoDeAtivacao, string CNPJvalue, string assinaturaCNPJs)
        {
            // The CNPJ value and signature strings go to the export untouched, with no accent
            // removal or encoding conversion.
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
            // tratarRetorno receives the raw pointer directly, so any handling of a null pointer
            // or of the encoding depends entirely on that inherited method.
            return tratarRetorno(BloquearSAT(numeroSessao, codigoDeAtivacao));

        }

        string IDllSat.DesbloquearSAT(int numeroSessao, string codigoDeAtivacao)
        {
            return tratarRetorno(DesbloquearSAT(numeroSessao, codigoDeAtivacao));

        }

        string IDllSat.TrocarCodigoDeAtivacao(int numeroSessao, string codigoDeAtivacao, int opcao, string novoCodigo, string confNovoCodigo)
        {
            // No check that novoCodigo equals confNovoCodigo happens here; all three values,
            // together with opcao, are forwarded as received.
            return tratarRetorno(TrocarCodigoDeAtivacao(numeroSessao, codigoDeAtivacao, opcao, novoCodigo, confNovoCodigo));
        }

        string IDllSat.ConsultarUltimaSessaoFiscal(int numeroSessao, string codigoDeAtivacao)
        {
            // This follows the same pattern as the other queries, passing the export's pointer
            // straight to tratarRetorno.
            return tratarRetorno(ConsultarUltimaSessaoFiscal(numeroSessao, codigoDeAtivacao));
        }

        #endregion
    }
}
