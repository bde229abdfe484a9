/*
 * Validates an XML file against one XSD by reading it to the end through a validating XmlReader.
 * Every schema error is collected with its line and column instead of stopping at the first. Each
 * collected error, or a single load or parse failure, is recorded in the base class's error list,
 * and the result is true only when no schema error was seen.
 */
namespace Nfe
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Schema;

    /// <summary>
    /// Validação de um arquivo xml por um schema (XSD)
    /// </summary>
    public class BllValidacao : BllAbstrata
    {
        internal bool ValidarXml(string arquivoXml, string arquivoSchema)
        {
            List<string> erros = new List<string>();

            try
            {
                XmlReaderSettings configuracao = new XmlReaderSettings();
                configuracao.ValidationType = ValidationType.Schema;
                // A null target namespace takes the namespace declared in the schema file itself.
                configuracao.Schemas.Add(null, arquivoSchema);
                configuracao.ValidationEventHandler += (origem, evento) =>
                    erros.Add(string.Format("Linha {0}, coluna {1}: {2}", evento.Exception.LineNumber, evento.Exception.LinePosition, evento.Message));

                using (var arquivo = System.IO.File.OpenRead(arquivoXml)) // pela mesma API (File) que o gravou
                using (XmlReader leitor = XmlReader.Create(arquivo, configuracao))
                {
                    // The loop only drives the reader; errors reach the handler as it reads.
                    while (leitor.Read())
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // Malformed xml or an unreadable schema throws and ends validation here, and
                // schema errors collected before the throw are not recorded.
                AdicionarErro("Erro na validação do xml " + arquivoXml + " pelo schema " + arquivoSchema + ": " + ex.Message);
                return false;
            }

            // A file with three errors adds three messages, and ObterUltimoErro returns only the
            // last one.
            foreach (string erro in erros)
            {
                AdicionarErro("Xml " + arquivoXml + " inválido: " + erro);
            }

            return erros.Count == 0;
        }
    }
}
