using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Security.Cryptography;

namespace Nfe
{
    /// <summary>
    /// Static helpers for building xml nodes, encoding strings, extracting substrings and writing
    /// the daily log.
    /// </summary>
    public class Funcoes
    {
        #region Tratamentos para arquivos XML

        /// <summary>
        /// Acrescenta um atributo no nó.
        /// </summary>
        /// <param name="nodeRaiz">Nó raiz</param>
        /// <param name="nomeAtributo">Nome do atributo</param>
        /// <param name="valorAtributo">Valor do atributo</param>
        public static void AdicionarAtributo(XmlNode nodeRaiz, string nomeAtributo, string valorAtributo)
        {
            // Criar o atributo
            XmlAttribute atributo = nodeRaiz.OwnerDocument.CreateAttribute(nomeAtributo);
            // Appending a name the element already has replaces the existing attribute.
            atributo.Value = valorAtributo;
            
            // Adicionar o atributo na tag
            nodeRaiz.Attributes.Append(atributo);
        }

        /// <summary>
        /// Acrescenta a tag XML no objeto XML fornecido.
        /// </summary>
        /// <param name="nodeRaiz">Nó raiz do XML</param>
        /// <param name="nomeTag">Nome da tag</param>
        /// <param name="valorTag">Valor da tag</param>
        public static void AdicionarTag(XmlNode nodeRaiz, string nomeTag, string valorTag)
        {
            // Criar o nó que será acrescentado na raiz doc
            XmlNode nodeNo = nodeRaiz.OwnerDocument.CreateElement(nomeTag);
            // The value goes into a text node, so &, < and > are escaped on output; an empty value
            // gives an empty element.
            nodeNo.AppendChild(nodeRaiz.OwnerDocument.CreateTextNode(valorTag));

            // Acrescentar o node no nó raiz do xml
            nodeRaiz.AppendChild(nodeNo);
        }

        /// <summary>
        /// Acrescenta a tag XML no objeto XML fornecido com valor inteiro.
        /// Métodos AdicionarTag podem ser acrescentados com valores de outro tipo variável.
        /// Por exemplo: double, string, bool, date etc.
        /// </summary>
        /// <param name="nodeRaiz">Nó raiz do XML</param>
        /// <param name="nomeTag">Nome da tag</param>
        /// <param name="valorTag">Valor da tag do tipo inteiro</param>
        public static void AdicionarTag(XmlNode nodeRaiz, string nomeTag, int valorTag)
        {
            // Criar o nó que será acrescentado na raiz doc
            XmlNode nodeNo = nodeRaiz.OwnerDocument.CreateElement(nomeTag);
            nodeNo.AppendChild(nodeRaiz.OwnerDocument.CreateTextNode(valorTag.ToString().Trim()));

            // Acrescentar o node no nó raiz do xml
            nodeRaiz.AppendChild(nodeNo);
        }

        #endregion

        #region Conversões de strings de caracteres para strings Hexadecimais e Base64

        /// <summary>
        /// Converte uma string de caracteres ASCII para String Hexadecimal
        /// </summary>
        public static string ConverterStringParaHexadecimal(string input)
        {
            string hexadecimal = "";
            char[] auxiliarStringEntrada = input.ToCharArray();

            // {0:X} does not pad, so a character code below 16 gives a single hex digit.
            foreach (char caractere in auxiliarStringEntrada)
            {
                // Example: "AB" gives codes 65 and 66, written "41" and "42", so the result is
                // "4142".
                int valorEmDecimal = Convert.ToInt32(caractere);

                // Converte o valor decimal em hexadecimal
                hexadecimal += string.Format("{0:X}", valorEmDecimal);
            }

            hexadecimal = hexadecimal.ToLower();

            return hexadecimal;
        }

        /// <summary>
        /// Calcula o hash SHA1
        /// </summary>
        /// <param name="entrada">string de entrada</param>
        public static string CalcularHashSha1(String entrada)
        {
            // The result has 40 uppercase hex characters: 20 bytes with the dashes removed.
            string strSha1 = "";

            using (HashAlgorithm auxSha1 = HashAlgorithm.Create("SHA1"))
            {
                // Encoding.Default follows the host's code page, so non-ASCII input can give
                // different bytes, and a different hash, on another machine.
                byte[] auxBytes = Encoding.Default.GetBytes(entrada);
                byte[] auxHash = auxSha1.ComputeHash(auxBytes);

                strSha1 = BitConverter.ToString(auxHash).Replace("-", "").ToUpper();
            }

            return strSha1;
        }

        /// <summary>
        /// Converte a string para Base64
        /// </summary>
        /// <param name="stringUTF8">String no formato UTF8</param>
        public static string ConverterParaBase64(string stringUTF8)
        {
            // Example: "é" becomes the two UTF-8 bytes C3 A9, which give "w6k=".
            byte[] bytesStringUTF8 = Encoding.UTF8.GetBytes(stringUTF8);

            string stringBase64 = Convert.ToBase64String(bytesStringUTF8);

            return stringBase64;
        }

        #endregion

        #region Funções

        /// <summary>
        /// Extrai a string entre dois delimitadores
        /// </summary>
        /// <param name="stringOrigem">String Origem onde se deseja recortar um substring</param>
        /// <param name="delimitadorInicial">String com o deliminador Inicial</param>
        /// <param name="delimitadorFinal">String com o deliminador Final</param>
        /// <param name="incluirDelimitadores">Determina se os delimitadores deverão ser inclusos no retorno</param>
        public static string StrExtract(string stringOrigem, string delimitadorInicial, string delimitadorFinal, bool incluirDelimitadores)
        {
            // Only the first initial delimiter is used. Returns "" when it is absent or no final
            // delimiter follows it. Example: ("a[b]c", "[", "]", false) gives "b"; with true it
            // gives "[b]".
            string retorno = "";

            if (stringOrigem.Contains(delimitadorInicial))
            {
                // Determina em qual posição começa o delimitador inicial
                int delimitadoInicialInicio = (stringOrigem.IndexOf(delimitadorInicial));

                // Se for para não incluir os delimitadores; acrescenta o tamanho do delimitador inicial
                // na posição para que a string retornada não comece pelo delimitador inicial
                if (incluirDelimitadores == false)
                {
                    delimitadoInicialInicio += delimitadorInicial.Length;
                }

                // Determina em qual posição termina o delimitador final
                int delimitadoFinalInicio = stringOrigem.IndexOf(delimitadorFinal, stringOrigem.IndexOf(delimitadorInicial) + delimitadorInicial.Length);
                int delimitadoFinalFim = (delimitadoFinalInicio + delimitadorFinal.Length);

                // Se nãoo for para incluir os delimitadores; retira o tamanho do delimitador final
                // da posição para que a string retornada não termine pelo delimitador final
                if (incluirDelimitadores == false)
                {
                    delimitadoFinalFim -= delimitadorFinal.Length;
                }

                // IndexOf gives -1 when no final delimiter follows the initial one, and the
                // positions computed above are then ignored.
                if (delimitadoFinalInicio >= 0)
                {
                    retorno = stringOrigem.Substring(delimitadoInicialInicio, delimitadoFinalFim - delimitadoInicialInicio);
                }
            }

            return retorno;
        }
        #endregion

        #region Escrever arquivo de log

        /// <summary>
        /// Subrotina para escrita de Log
        /// </summary>
        /// <param name="evento">Texto a ser logado</param>
        public static void Logar(string evento)
        {

            // Definir o nome do arquivo de Log do dia
            string arquivoLog = "LogQuanoNex-" + DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day + ".txt";

            //Open the File
            StreamWriter w = File.AppendText(arquivoLog);
            // The file name is relative to the current directory, and month and day are not
            // zero-padded; every call on the same day appends to one file.
            try
            {
                RegistrarLog(evento, w);
            }

            finally
            {
                // Runs even when the write throws, so the file is released for the next call.
                w.Dispose();
            }
        }

        static void RegistrarLog(string logMessage, TextWriter logWriter)
        {
            // DateTime.Now.ToString() uses the current culture's date format.
            logWriter.WriteLine("{0}:{1}", DateTime.Now.ToString(), logMessage);
        }
        #endregion
    }
}
