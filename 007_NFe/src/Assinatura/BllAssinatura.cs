/*
 * Signs NF-e XML with XML-DSig using a certificate from the current user's personal store.
 * CarregarCertificados must run first: it fills the list of certificates that hold a private key.
 * SelecionarCertificadoNome searches that list to set the active certificate, and AssinarXml
 * refuses to work until one is set. Methods that can fail return false and record a message
 * through the base class, which ObterUltimoErro reads back. The list and the active certificate
 * persist on the instance between calls.
 */
namespace Nfe.Assinatura
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Cryptography.Xml;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Assinatura digital (XML-DSig) dos documentos da NF-e com um certificado X509 do repositório do usuário (CurrentUser\My)
    /// </summary>
    public class BllAssinatura : BllAbstrata
    {
        /// <summary>
        /// Holds only certificates with a private key. It is replaced on each load and emptied when
        /// the store cannot be opened.
        /// </summary>
        private List<X509Certificate2> certificados = new List<X509Certificate2>();

        /// <summary>
        /// Null until SelecionarCertificadoNome succeeds. A later reload of the list does not clear
        /// it.
        /// </summary>
        private X509Certificate2 certificadoAtivo;

        /// <summary>
        /// Certificado selecionado para a assinatura e a comunicação com a SEFAZ
        /// </summary>
        public X509Certificate2 CertificadoAtivo
        {
            get { return this.certificadoAtivo; }
        }

        public X509Certificate2 ObterCertificadoAtivo()
        {
            return this.certificadoAtivo;
        }

        /// <summary>
        /// Carrega os certificados com chave privada do repositório pessoal do usuário
        /// </summary>
        internal bool CarregarCertificados()
        {
            try
            {
                X509Store repositorio = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                // OpenExistingOnly makes Open fail rather than create a missing store, and that
                // failure lands in the catch below.
                repositorio.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);

                try
                {
                    this.certificados = repositorio.Certificates.Cast<X509Certificate2>().Where(c => c.HasPrivateKey).ToList();
                }
                finally
                {
                    // Close runs even if the enumeration throws.
                    repositorio.Close();
                }
            }
            catch (Exception ex)
            {
                this.certificados = new List<X509Certificate2>();
                AdicionarErro("Não foi possível abrir o repositório de certificados: " + ex.Message);
                return false;
            }

            // An empty store, or one with no private-key certificate, is also an error, since
            // nothing could sign.
            if (this.certificados.Count == 0)
            {
                AdicionarErro("Nenhum certificado digital com chave privada encontrado no repositório do usuário");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Seleciona o certificado cujo nome (assunto) contém o nome informado
        /// </summary>
        internal bool SelecionarCertificadoNome(string nomeCertificado)
        {
            if (string.IsNullOrWhiteSpace(nomeCertificado))
            {
                AdicionarErro("Nome do certificado não informado");
                return false;
            }

            // Case-insensitive substring match on the whole subject string, and the first match in
            // load order wins. "loja" matches any subject containing "CN=LOJA ...", so a name
            // shared by several certificates picks the first.
            X509Certificate2 certificado = this.certificados.FirstOrDefault(c =>
                c.Subject.IndexOf(nomeCertificado, StringComparison.OrdinalIgnoreCase) >= 0);

            if (certificado == null)
            {
                AdicionarErro("Certificado não encontrado: " + nomeCertificado);
                return false;
            }

            this.certificadoAtivo = certificado;
            return true;
        }

        /// <summary>
        /// Always succeeds. It reports the count from the last load, which is 0 before any load.
        /// </summary>
        internal bool ObterNumeroCertificados(ref int numeroCertificados)
        {
            numeroCertificados = this.certificados.Count;
            return true;
        }

        /// <summary>
        /// Lista dos certificados carregados em xml: certificados/certificado (nome, emissor, numeroSerie, validade)
        /// </summary>
        internal bool ObterListaCertificadosXml(ref string listaCertificados)
        {
            XmlDocument documento = new XmlDocument();
            XmlNode raiz = documento.CreateElement("certificados");
            documento.AppendChild(raiz);

            foreach (X509Certificate2 certificado in this.certificados)
            {
                XmlNode no = documento.CreateElement("certificado");
                Funcoes.AdicionarTag(no, "nome", certificado.Subject);
                Funcoes.AdicionarTag(no, "emissor", certificado.Issuer);
                Funcoes.AdicionarTag(no, "numeroSerie", certificado.SerialNumber);
                // NotAfter is in local time and is written without an offset.
                Funcoes.AdicionarTag(no, "validade", certificado.NotAfter.ToString("yyyy-MM-ddTHH:mm:ss"));
                raiz.AppendChild(no);
            }

            listaCertificados = documento.OuterXml;
            return true;
        }

        /// <summary>
        /// Assina a primeira tag "uri" (infNFe, infEvento, infInut) do arquivo pelo seu atributo Id; a assinatura
        /// é acrescentada à tag que a contém. Grava o xml assinado em arquivoDestino quando informado.
        /// </summary>
        internal bool AssinarXml(
            string arquivoOrigem,
            string uri,
            ref string xmlAssinatura,
            ref string digestValue,
            ref string x509Certificate,
            ref string signatureValue,
            ref string xmlNfeAssinado,
            string arquivoDestino = null)
        {
            // Precondition: a certificate must have been selected.
            if (this.certificadoAtivo == null)
            {
                AdicionarErro("Nenhum certificado selecionado para a assinatura do xml");
                return false;
            }

            try
            {
                XmlDocument documento = new XmlDocument();
                // With a null resolver, loading does not fetch external DTDs or entities.
                documento.XmlResolver = null;
                using (var arquivo = System.IO.File.OpenRead(arquivoOrigem)) // pela mesma API (File) que o gravou; Load(string) lê um URI
                    documento.Load(arquivo);

                // Matches the tag name anywhere in the document, so when several exist, the first
                // one in document order is signed.
                XmlNodeList nos = documento.GetElementsByTagName(uri);

                if (nos.Count == 0)
                {
                    AdicionarErro("A tag " + uri + " não foi encontrada no arquivo " + arquivoOrigem);
                    return false;
                }

                XmlElement noAssinado = (XmlElement)nos[0];

                SignedXml assinatura = new SignedXml(documento);
                assinatura.SigningKey = this.certificadoAtivo.PrivateKey;
                assinatura.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigC14NTransformUrl;
                assinatura.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;

                Reference referencia = new Reference("#" + noAssinado.GetAttribute("Id"));
                referencia.DigestMethod = SignedXml.XmlDsigSHA1Url;
                referencia.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                // Transforms run in order: the enveloped-signature transform drops any Signature
                // inside the referenced content, then C14N canonicalizes it before the SHA-1
                // digest.
                referencia.AddTransform(new XmlDsigC14NTransform());
                assinatura.AddReference(referencia);

                KeyInfo informacaoChave = new KeyInfo();
                // KeyInfo carries the whole certificate, which is where the X509Certificate value
                // read below comes from.
                informacaoChave.AddClause(new KeyInfoX509Data(this.certificadoAtivo));
                assinatura.KeyInfo = informacaoChave;

                // Any failure using the key or computing the signature goes to the catch and
                // returns false.
                assinatura.ComputeSignature();

                XmlElement elementoAssinatura = assinatura.GetXml();
                // GetXml builds the element outside this document, so it must be imported before
                // it is appended. It goes inside the signed element's parent, after the signed
                // element, e.g. NFe/infNFe followed by NFe/Signature.
                noAssinado.ParentNode.AppendChild(documento.ImportNode(elementoAssinatura, true));

                xmlAssinatura = elementoAssinatura.OuterXml;
                // The three values are read from the standalone signature element. The KeyInfo
                // built above guarantees an X509Certificate node.
                digestValue = elementoAssinatura.GetElementsByTagName("DigestValue")[0].InnerText;
                signatureValue = elementoAssinatura.GetElementsByTagName("SignatureValue")[0].InnerText;
                x509Certificate = elementoAssinatura.GetElementsByTagName("X509Certificate")[0].InnerText;
                // The signed xml is returned whether or not a destination file is given.
                xmlNfeAssinado = documento.OuterXml;

                if (!string.IsNullOrEmpty(arquivoDestino))
                {
                    // Encoding.UTF8 writes a byte-order mark at the start of the file.
                    File.WriteAllText(arquivoDestino, xmlNfeAssinado, Encoding.UTF8);
                }

                return true;
            }
            catch (Exception ex)
            {
                AdicionarErro("Erro na assinatura do xml " + arquivoOrigem + ": " + ex.Message);
                return false;
            }
        }
    }
}
