using System;
using System.Xml;

namespace Nfe
{
    /// <summary>
    /// Interface de acesso aos métodos de acesso
    /// </summary>
    public static class FuncoesXml
    {
        /// <summary>
        /// Obtém o valor da TAG informada do XML
        /// </summary>
        /// <param name="nodeXml">Nó XML que contém a tag</param>
        /// <param name="nomeTag">Nome da tag</param>
        /// <param name="valorTag">Retorna o valor</param>
        /// <param name="numeroOcorrencia">Número de ocorrência da tag</param>
        /// <param name="mensagemErro">Retorna a mensagem de Erro</param>
        /// <returns>True: Valor obtido - False: Erro na leitura da Tag</returns>
        internal static bool ObterValorTag(XmlNode nodeXml, string nomeTag, ref double valorTag, int numeroOcorrencia, ref string mensagemErro)
        {
            // GetElementsByTagName searches all descendants, not only direct children, and an
            // occurrence beyond the last one gives null; a missing or empty tag therefore yields 0
            // and still returns true.
            try
            {
                XmlElement elemento = (XmlElement)nodeXml;
                XmlNode noTag = elemento.GetElementsByTagName(nomeTag)[numeroOcorrencia];

                if (noTag == null || String.IsNullOrEmpty(noTag.InnerText))
                {
                    valorTag = 0;
                }
                else
                {
                    // Invariant culture: "1.50" is read as 1.5 whatever the machine's culture.
                    valorTag = Convert.ToDouble(noTag.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Also reached when nodeXml is null or not an XmlElement, such as an XmlDocument.
                mensagemErro = "Impossível obter o valor da TAG Xml. (" + nomeTag + "): " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Obtém o valor da TAG informada do XML
        /// </summary>
        internal static bool ObterValorTag(XmlNode nodeXml, string nomeTag, ref string valorTag, int numeroOcorrencia, ref string mensagemErro, ref string stackTrace)
        {
            // Same lookup as above: a missing or empty tag gives "" and true. On success
            // mensagemErro and stackTrace are left untouched.
            try
            {
                XmlElement elemento = (XmlElement)nodeXml;
                XmlNode noTag = elemento.GetElementsByTagName(nomeTag)[numeroOcorrencia];

                if (noTag == null || String.IsNullOrEmpty(noTag.InnerText))
                {
                    valorTag = "";
                }
                else
                {
                    valorTag = noTag.InnerText;
                }

                return true;
            }
            catch (Exception ex)
            {
                mensagemErro = "Impossível obter o valor da TAG Xml. (" + nomeTag + "): " + ex.Message;
                stackTrace = ex.StackTrace;
                return false;
            }
        }

        /// <summary>
        /// Obtém o valor da TAG informada do XML
        /// </summary>
        internal static bool ObterValorTag(XmlNode nodeXml, string nomeTag, ref DateTime valorTag, int numeroOcorrencia, ref string mensagemErro, ref string stackTrace)
        {
            try
            {
                XmlElement elemento = (XmlElement)nodeXml;
                XmlNode noTag = elemento.GetElementsByTagName(nomeTag)[numeroOcorrencia];

                if (noTag == null || String.IsNullOrEmpty(noTag.InnerText))
                {
                    valorTag = new DateTime();
                }
                else
                {
                    // Parsed with the current culture, so the date formats accepted depend on the
                    // machine.
                    valorTag = Convert.ToDateTime(noTag.InnerText);
                }

                return true;
            }
            catch (Exception ex)
            {
                mensagemErro = "Impossível obter o valor da TAG Xml. (" + nomeTag + "): " + ex.Message;
                stackTrace = ex.StackTrace;
                return false;
            }
        }

        /// <summary>
        /// Obtém o valor da TAG informada do XML
        /// </summary>
        internal static bool ObterValorTag(XmlNode nodeXml, string nomeTag, ref int valorTag, int numeroOcorrencia, ref string mensagemErro, ref string stackTrace)
        {
            try
            {
                XmlElement elemento = (XmlElement)nodeXml;
                XmlNode noTag = elemento.GetElementsByTagName(nomeTag)[numeroOcorrencia];

                if (noTag == null || String.IsNullOrEmpty(noTag.InnerText))
                {
                    valorTag = 0;
                }
                else
                {
                    // Current culture and whole numbers only: "1.0" throws and the method returns
                    // false.
                    valorTag = Convert.ToInt32(noTag.InnerText);
                }

                return true;
            }
            catch (Exception ex)
            {
                mensagemErro = "Impossível obter o valor da TAG Xml. (" + nomeTag + "): " + ex.Message;
                stackTrace = ex.StackTrace;

                return false;
            }
        }

        /// <summary>
        ///  Obtém o node do XML de acordo com o nome do node
        /// </summary>
        /// <param name="noXmlOrigem">No do XML que contém o node desejado</param>
        /// <param name="nomeNoDesejado">Nome do node desejado</param>
        /// <param name="noXmlDesejado">Node desejado</param>
        /// <param name="mensagemErro">Mensagem de erro da exceção</param>
        /// <param name="stackTrace">Stack Trace da exceção</param>
        internal static bool ObterNo(XmlNode noXmlOrigem, string nomeNoDesejado, ref XmlNode noXmlDesejado, ref string mensagemErro, ref string stackTrace)
        {
            try
            {
                XmlElement elemento = (XmlElement)noXmlOrigem;
                // Null when no descendant has that name; the method still returns true, so callers
                // must test the node.
                noXmlDesejado = elemento.GetElementsByTagName(nomeNoDesejado)[0];

                return true;
            }
            catch (Exception ex)
            {
                mensagemErro = "Impossível obter o nó do Xml: " + ex.Message;
                stackTrace = ex.StackTrace;

                return false;
            }
        }
    }
}
