using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace SyroRo.ComunicacaoDll
{
    /// <summary>
    /// Base dos wrappers das DLLs dos fabricantes que retornam 'char*': leitura do retorno e preparo do XML enviado
    /// </summary>
    public abstract class DllBaseSat
    {
        /// <summary>
        /// Converte o ponteiro 'char*' retornado pela DLL em string
        /// </summary>
        protected string tratarRetorno(IntPtr retorno)
        {
            // A null pointer gives "" and never null, so callers can parse the result without a
            // null check.
            if (retorno == IntPtr.Zero)
                return "";

            return Marshal.PtrToStringAnsi(retorno);
        }

        /// <summary>
        /// Deixa nos caracteres da string os bytes UTF-8 do texto, para que o marshalling ANSI entregue UTF-8 à DLL
        /// </summary>
        protected string ConverterToUTF8(string texto)
        {
            if (string.IsNullOrEmpty(texto))
                return texto;

            // Each UTF-8 byte becomes one character of the ANSI code page, and ANSI marshalling
            // then writes those same bytes. For example, "é" gives bytes C3 A9, which Windows-1252
            // shows as "Ã©".
            return Encoding.Default.GetString(Encoding.UTF8.GetBytes(texto));
        }

        /// <summary>
        /// Retira os acentos (e cedilha) do texto
        /// </summary>
        protected string retiraAcentos(string texto)
        {
            if (string.IsNullOrEmpty(texto))
                return texto;

            StringBuilder resultado = new StringBuilder(texto.Length);
            // FormD splits "ç" into "c" plus a combining cedilla. Dropping NonSpacing marks turns
            // "ação" into "acao".
            foreach (char c in texto.Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    resultado.Append(c);
            }

            return resultado.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
