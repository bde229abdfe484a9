/*
 * Reflection-based XML reader and writer for fiscal documents. Serializar walks the properties of
 * an object that carry an IInformacaoFiscal attribute, base classes first, and writes attributes,
 * text elements and nested groups. Deserializar finds the root element and fills a new T by
 * walking the same field list the other way. ObterCampos builds the field list once per runtime
 * type and caches it in a static dictionary. Layout checks run only while writing, while reading
 * reports only conversion failures. Both entry points clear the per-instance error list first, so
 * read Erros after a call and before the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace LorviRex.Fiscal.Serializacao
{
    /// <summary>
    /// Serializa e desserializa um documento fiscal (NF-e, NFC-e, evento, CF-e) a partir dos atributos de
    /// informação fiscal (IInformacaoFiscal) das propriedades das classes Vo, na ordem em que estão declaradas.
    /// As violações do leiaute (comprimentos, lista permitida, faixa de valores, ocorrências) são registradas em Erros.
    /// </summary>
    public class SerializarDocumentoFiscal<T> : ISerializarFiscal<T>
    {
        /// <summary>
        /// Formats and parses with the invariant culture, so decimals always use a dot, e.g. 10.5
        /// and never 10,5, whatever the machine's culture.
        /// </summary>
        private static readonly CultureInfo Invariante = CultureInfo.InvariantCulture;

        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each T has its own
        /// cache. Dictionary is not thread-safe, so every access goes through the lock in
        /// ObterCampos.
        /// </summary>
        private static readonly Dictionary<Type, List<KeyValuePair<PropertyInfo, CampoFiscal>>> camposPorTipo =
            new Dictionary<Type, List<KeyValuePair<PropertyInfo, CampoFiscal>>>();

        /// <summary>
        /// Belongs to the instance, so two documents processed at once by one serializer would mix
        /// their messages.
        /// </summary>
        private readonly List<string> erros = new List<string>();

        /// <summary>
        /// Used only to build the XPath query for the root in ProcurarRaiz. It has no effect on
        /// serialization.
        /// </summary>
        private string prefixoNameSpace;

        /// <summary>
        /// Null or empty means namespaces are ignored when matching the root and child elements
        /// while reading.
        /// </summary>
        private string nameSpace;

        public bool DeuErro
        {
            get { return this.erros.Count > 0; }
        }

        public IEnumerable<string> Erros
        {
            // AsReadOnly returns a wrapper over the live list, so a kept reference shows the
            // messages of later calls too.
            get { return this.erros.AsReadOnly(); }
        }

        /// <summary>
        /// Define o namespace dos elementos do xml a desserializar
        /// </summary>
        public void SetNameSpace(string prefixo, string uri)
        {
            this.prefixoNameSpace = prefixo;
            this.nameSpace = uri;
        }

        /// <summary>
        /// Builds a new document whose only root is an element named nomeTagRaiz, in no namespace.
        /// A null entidade gives just the empty root. serializarTagSat decides whether fields with
        /// Origem SAT are written.
        /// </summary>
        public XmlDocument Serializar(T entidade, string nomeTagRaiz, bool serializarTagSat = false)
        {
            this.erros.Clear();

            XmlDocument documento = new XmlDocument();
            XmlElement raiz = documento.CreateElement(nomeTagRaiz);
            documento.AppendChild(raiz);

            if (entidade != null)
            {
                this.EscreverObjeto(raiz, entidade, serializarTagSat);
            }

            return documento;
        }

        public T Deserializar(string xml, string nomeTagRaiz)
        {
            this.erros.Clear();

            XmlDocument documento = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
            // input text.
            documento.XmlResolver = null;
            documento.LoadXml(xml);

            // The root can be nested anywhere in the input, e.g. inside a SOAP envelope.
            // ProcurarRaiz searches the whole document for it.
            XmlElement raiz = this.ProcurarRaiz(documento, nomeTagRaiz);

            if (raiz == null)
            {
                throw new XmlException("Tag raiz '" + nomeTagRaiz + "' não encontrada no xml");
            }

            // The true argument lets T have a non-public parameterless constructor. A T without
            // one throws MissingMethodException.
            T entidade = (T)Activator.CreateInstance(typeof(T), true);
            this.LerObjeto(raiz, entidade);
            return entidade;
        }

        #region Serialização

        private void EscreverObjeto(XmlElement elemento, object objeto, bool serializarTagSat)
        {
            // Fields are visited in the cached order, so the XML element order follows property
            // declaration order, base classes first.
            foreach (KeyValuePair<PropertyInfo, CampoFiscal> item in ObterCampos(objeto.GetType()))
            {
                CampoFiscal campo = item.Value;

                // Skips SAT-origin fields unless they were asked for. It also skips properties
                // without a getter, since there is nothing to read.
                if ((campo.PreenchidoPeloSat && !serializarTagSat) || item.Key.GetGetMethod(true) == null)
                {
                    continue;
                }

                object valor = item.Key.GetValue(objeto, null);

                switch (campo.No)
                {
                    case CampoFiscal.TipoNo.Atributo:
                        string texto = this.ObterTextoValidado(campo, valor);

                        if (texto != null)
                        {
                            elemento.SetAttribute(campo.Nome, texto);
                        }

                        break;

                    case CampoFiscal.TipoNo.Elemento:
                        // A list in an element field writes one sibling per item, all with the
                        // same name, e.g. three strings give three <Nome> elements. The count
                        // checked here includes null items, unlike EscreverGrupo, which drops them
                        // first.
                        if (EhLista(valor))
                        {
                            List<object> itens = ((IEnumerable)valor).Cast<object>().ToList();
                            this.ValidarOcorrencias(campo, itens.Count);

                            foreach (object itemLista in itens)
                            {
                                this.EscreverElemento(elemento, campo, itemLista);
                            }
                        }
                        else
                        {
                            // A single value goes through the same validation and is written only
                            // when ObterTextoValidado returns text.
                            this.EscreverElemento(elemento, campo, valor);
                        }

                        break;

                    default:
                        // Everything that is not an attribute or a plain element is treated as a
                        // group and handled by EscreverGrupo.
                        this.EscreverGrupo(elemento, campo, valor, serializarTagSat);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes nothing when ObterTextoValidado returns null. Validation errors do not stop an
        /// element from being written.
        /// </summary>
        private void EscreverElemento(XmlElement pai, CampoFiscal campo, object valor)
        {
            string texto = this.ObterTextoValidado(campo, valor);

            if (texto != null)
            {
                XmlElement elemento = pai.OwnerDocument.CreateElement(campo.Nome);
                elemento.AppendChild(pai.OwnerDocument.CreateTextNode(texto));
                pai.AppendChild(elemento);
            }
        }

        private void EscreverGrupo(XmlElement pai, CampoFiscal campo, object valor, bool serializarTagSat)
        {
            // Grupo ausente (p.ex. as opções não escolhidas de ICMS, PIS, COFINS) não é escrito
            if (valor == null)
            {
                return;
            }

            XmlDocument documento = pai.OwnerDocument;

            // A string group holds ready text instead of an object to walk, so no field
            // description applies inside it.
            string textoXml = valor as string;
            if (textoXml != null)
            {
                // Grupo guardado como texto xml (p.ex. Signature)
                if (textoXml.Length == 0)
                {
                    return;
                }

                // Text starting with '<' is parsed as markup and inserted as it stands, keeping
                // its own root tag, so campo.Nome is not used. InnerXml throws XmlException on
                // malformed markup. Any other text is wrapped in an element named campo.Nome.
                if (textoXml.TrimStart().StartsWith("<"))
                {
                    XmlDocumentFragment fragmento = documento.CreateDocumentFragment();
                    fragmento.InnerXml = textoXml;
                    pai.AppendChild(fragmento);
                }
                else
                {
                    XmlElement elementoTexto = documento.CreateElement(campo.Nome);
                    elementoTexto.InnerText = textoXml;
                    pai.AppendChild(elementoTexto);
                }

                return;
            }

            // Null items are dropped before counting, so [a, null, b] counts as 2 occurrences.
            // Each remaining item gets its own element named campo.Nome, filled recursively.
            if (EhLista(valor))
            {
                List<object> itens = ((IEnumerable)valor).Cast<object>().Where(i => i != null).ToList();
                this.ValidarOcorrencias(campo, itens.Count);

                foreach (object item in itens)
                {
                    XmlElement elementoItem = documento.CreateElement(campo.Nome);
                    pai.AppendChild(elementoItem);
                    this.EscreverObjeto(elementoItem, item, serializarTagSat);
                }

                return;
            }

            // The element is built unattached so the check below can still leave it out. Errors
            // raised while filling it are kept even when it is omitted.
            XmlElement elemento = documento.CreateElement(campo.Nome);
            this.EscreverObjeto(elemento, valor, serializarTagSat);

            // Grupo opcional sem conteúdo é omitido; grupo obrigatório é escrito mesmo vazio
            if (elemento.HasChildNodes || elemento.HasAttributes || campo.MinimoOcorrencias > 0)
            {
                pai.AppendChild(elemento);
            }
        }

        /// <summary>
        /// Formata e valida o valor de um elemento ou atributo. Retorna null quando o campo não deve ser escrito.
        /// </summary>
        private string ObterTextoValidado(CampoFiscal campo, object valor)
        {
            // DateTime.MinValue counts as absent like null. An unset date on a required field is
            // therefore reported instead of being written as year 1.
            if (EhAusente(valor))
            {
                if (campo.MinimoOcorrencias > 0)
                {
                    this.AdicionarErro(campo, "informação obrigatória não preenchida");
                }

                return null;
            }

            // Campo opcional vazio ou com valor padrão (zero) não é escrito; obrigatório vazio é escrito vazio
            if (campo.MinimoOcorrencias == 0 && (EhValorPadrao(valor) || (valor is string && ((string)valor).Length == 0)))
            {
                return null;
            }

            // Required fields get here even when they hold zero or an empty string, and that value
            // is written. For example, a required int 0 is written as "0", and an empty required
            // string gives empty text that still fails any ComprimentoMinimo.
            string texto = Formatar(campo, valor);

            // Lengths are measured on the formatted text. For example, 5 with format "0.00"
            // becomes "5.00", which has length 4.
            if (campo.ComprimentoMinimo > 0 && texto.Length < campo.ComprimentoMinimo)
            {
                this.AdicionarErro(campo, string.Format("'{0}' tem {1} caracteres, mínimo {2}", texto, texto.Length, campo.ComprimentoMinimo));
            }

            if (campo.ComprimentoMaximo > 0 && texto.Length > campo.ComprimentoMaximo)
            {
                this.AdicionarErro(campo, string.Format("'{0}' tem {1} caracteres, máximo {2}", texto, texto.Length, campo.ComprimentoMaximo));
            }

            // The list is split on commas and each entry trimmed, then compared exactly and
            // case-sensitively with the formatted text. An enum is therefore matched by its
            // number, because Formatar converts it first.
            if (!string.IsNullOrEmpty(campo.ListaPermitida) &&
                !campo.ListaPermitida.Split(',').Select(v => v.Trim()).Contains(texto))
            {
                this.AdicionarErro(campo, string.Format("valor '{0}' não permitido. Valores permitidos: {1}", texto, campo.ListaPermitida));
            }

            // The range is checked only for the listed numeric CLR types. A number held in a
            // string or an enum is not range-checked, and a value out of range is still written.
            if ((campo.ValorMinimo.HasValue || campo.ValorMaximo.HasValue) && EhNumero(valor))
            {
                double numero = Convert.ToDouble(valor, Invariante);

                if (campo.ValorMinimo.HasValue && numero < campo.ValorMinimo.Value)
                {
                    this.AdicionarErro(campo, string.Format(Invariante, "valor {0} menor que o mínimo {1}", numero, campo.ValorMinimo.Value));
                }

                if (campo.ValorMaximo.HasValue && numero > campo.ValorMaximo.Value)
                {
                    this.AdicionarErro(campo, string.Format(Invariante, "valor {0} maior que o máximo {1}", numero, campo.ValorMaximo.Value));
                }
            }

            return texto;
        }

        /// <summary>
        /// The minimum is always checked, so an empty list for a field with MinimoOcorrencias 1 is
        /// reported. A MaximoOcorrencias of zero means no upper limit.
        /// </summary>
        private void ValidarOcorrencias(CampoFiscal campo, int quantidade)
        {
            if (quantidade < campo.MinimoOcorrencias)
            {
                this.AdicionarErro(campo, string.Format("{0} ocorrência(s), mínimo {1}", quantidade, campo.MinimoOcorrencias));
            }

            if (campo.MaximoOcorrencias > 0 && quantidade > campo.MaximoOcorrencias)
            {
                this.AdicionarErro(campo, string.Format("{0} ocorrência(s), máximo {1}", quantidade, campo.MaximoOcorrencias));
            }
        }

        private static string Formatar(CampoFiscal campo, object valor)
        {
            string texto = valor as string;
            if (texto != null)
            {
                // Texto é escrito como está
                return texto;
            }

            if (valor is Enum)
            {
                // Enums become their underlying integer, so a member declared as 65 is written as
                // 65 and never by its name.
                valor = Convert.ChangeType(valor, Enum.GetUnderlyingType(valor.GetType()), Invariante);
            }

            string formato = campo.Formato;

            if (!string.IsNullOrEmpty(formato))
            {
                // A format containing "{0" is a composite format such as "{0:0.00}". Any other
                // format is passed to IFormattable.ToString, e.g. "0.00". On a value that is not
                // IFormattable, that other kind of format is ignored.
                if (formato.Contains("{0"))
                {
                    return string.Format(Invariante, formato, valor);
                }

                if (valor is IFormattable)
                {
                    return ((IFormattable)valor).ToString(formato, Invariante);
                }
            }

            if (valor is DateTime)
            {
                // Unformatted dates use "yyyy-MM-ddTHH:mm:sszzz" for DataHora, where zzz is an
                // offset such as -03:00, and "yyyy-MM-dd" otherwise.
                return ((DateTime)valor).ToString(campo.Valor == CampoFiscal.TipoValor.DataHora ? "yyyy-MM-ddTHH:mm:sszzz" : "yyyy-MM-dd", Invariante);
            }

            return Convert.ToString(valor, Invariante);
        }

        #endregion Serialização

        #region Desserialização

        /// <summary>
        /// Searches in three steps: first the prefixed name anywhere in the document when a
        /// namespace is set, then the document element by local name, then any element with that
        /// local name regardless of namespace.
        /// </summary>
        private XmlElement ProcurarRaiz(XmlDocument documento, string nomeTagRaiz)
        {
            if (!string.IsNullOrEmpty(this.nameSpace))
            {
                XmlNamespaceManager gerenciador = new XmlNamespaceManager(documento.NameTable);
                gerenciador.AddNamespace(this.prefixoNameSpace, this.nameSpace);
                // "//" searches the whole document, so the first match in document order wins,
                // even if it is not the outermost one.
                XmlElement raizNameSpace = documento.SelectSingleNode("//" + this.prefixoNameSpace + ":" + nomeTagRaiz, gerenciador) as XmlElement;

                if (raizNameSpace != null)
                {
                    return raizNameSpace;
                }
            }

            if (documento.DocumentElement != null && documento.DocumentElement.LocalName == nomeTagRaiz)
            {
                return documento.DocumentElement;
            }

            return documento.SelectSingleNode("//*[local-name()='" + nomeTagRaiz + "']") as XmlElement;
        }

        /// <summary>
        /// Missing attributes or children leave the property as the constructor set it. Properties
        /// without a setter are skipped, so read-only fields are never filled.
        /// </summary>
        private void LerObjeto(XmlElement elemento, object objeto)
        {
            foreach (KeyValuePair<PropertyInfo, CampoFiscal> item in ObterCampos(objeto.GetType()))
            {
                PropertyInfo propriedade = item.Key;
                CampoFiscal campo = item.Value;

                if (propriedade.GetSetMethod(true) == null)
                {
                    continue;
                }

                Type tipo = propriedade.PropertyType;

                switch (campo.No)
                {
                    case CampoFiscal.TipoNo.Atributo:
                        if (elemento.HasAttribute(campo.Nome))
                        {
                            this.AtribuirTexto(objeto, propriedade, campo, elemento.GetAttribute(campo.Nome));
                        }

                        break;

                    case CampoFiscal.TipoNo.Elemento:
                        // For a list field, every child with the name is read and its text
                        // converted. Empty text or text that fails to convert is skipped, so the
                        // list can be shorter than the number of children.
                        if (tipo != typeof(string) && typeof(IList).IsAssignableFrom(tipo))
                        {
                            IList lista = CriarLista(tipo);
                            Type tipoItem = ObterTipoItem(tipo);

                            foreach (XmlElement filho in this.ObterFilhos(elemento, campo.Nome))
                            {
                                object valorItem;
                                if (this.Converter(filho.InnerText, tipoItem, campo, out valorItem))
                                {
                                    lista.Add(valorItem);
                                }
                            }

                            // AjustarLista copies the items into an array when the property is
                            // declared as an array.
                            propriedade.SetValue(objeto, AjustarLista(lista, tipo), null);
                        }
                        else
                        {
                            // Only the first matching child is read, and later duplicates are
                            // ignored.
                            XmlElement filho = this.ObterFilhos(elemento, campo.Nome).FirstOrDefault();

                            if (filho != null)
                            {
                                this.AtribuirTexto(objeto, propriedade, campo, filho.InnerText);
                            }
                        }

                        break;

                    default:
                        // A string group receives the child's OuterXml, including its own tag.
                        // Markup written by EscreverGrupo comes back the same. Plain text, which
                        // EscreverGrupo wrapped in a campo.Nome element, comes back with that
                        // wrapper.
                        if (tipo == typeof(string))
                        {
                            XmlElement filho = this.ObterFilhos(elemento, campo.Nome).FirstOrDefault();

                            if (filho != null)
                            {
                                propriedade.SetValue(objeto, filho.OuterXml, null);
                            }
                        }
                        else if (typeof(IList).IsAssignableFrom(tipo))
                        {
                            IList lista = CriarLista(tipo);
                            Type tipoItem = ObterTipoItem(tipo);

                            foreach (XmlElement filho in this.ObterFilhos(elemento, campo.Nome))
                            {
                                // Each item type needs a parameterless constructor, which may be
                                // non-public.
                                object itemLista = Activator.CreateInstance(tipoItem, true);
                                this.LerObjeto(filho, itemLista);
                                lista.Add(itemLista);
                            }

                            propriedade.SetValue(objeto, AjustarLista(lista, tipo), null);
                        }
                        else
                        {
                            XmlElement filho = this.ObterFilhos(elemento, campo.Nome).FirstOrDefault();

                            if (filho != null)
                            {
                                object grupo = Activator.CreateInstance(tipo, true);
                                this.LerObjeto(filho, grupo);
                                propriedade.SetValue(objeto, grupo, null);
                            }
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Matches direct children by local name only. When a namespace is set, children in that
        /// namespace or in none are accepted, and children in any other namespace are skipped.
        /// </summary>
        private IEnumerable<XmlElement> ObterFilhos(XmlElement elemento, string nome)
        {
            return elemento.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == nome &&
                (string.IsNullOrEmpty(this.nameSpace) || e.NamespaceURI == this.nameSpace || e.NamespaceURI.Length == 0));
        }

        private void AtribuirTexto(object objeto, PropertyInfo propriedade, CampoFiscal campo, string texto)
        {
            object valor;

            if (this.Converter(texto, propriedade.PropertyType, campo, out valor))
            {
                propriedade.SetValue(objeto, valor, null);
            }
        }

        /// <summary>
        /// Strings are kept as written, including spaces and empty text. Other types are trimmed
        /// first, and blank text returns false without an error, leaving the property unchanged.
        /// </summary>
        private bool Converter(string texto, Type tipo, CampoFiscal campo, out object valor)
        {
            valor = null;
            Type tipoBase = Nullable.GetUnderlyingType(tipo) ?? tipo;

            if (tipoBase == typeof(string))
            {
                valor = texto;
                return true;
            }

            texto = texto.Trim();

            if (texto.Length == 0)
            {
                return false;
            }

            try
            {
                if (tipoBase == typeof(DateTime))
                {
                    valor = ConverterData(texto, campo.Formato);
                }
                else if (tipoBase.IsEnum)
                {
                    long numero;
                    // A number is tried first, e.g. "65" becomes the value 65 even if no member
                    // declares it. Otherwise the text is parsed as a member name, ignoring case.
                    valor = long.TryParse(texto, NumberStyles.Integer, Invariante, out numero)
                        ? Enum.ToObject(tipoBase, numero)
                        : Enum.Parse(tipoBase, texto, true);
                }
                else
                {
                    // Nullable properties use their underlying type here, e.g. int for int?. The
                    // boxed int is then accepted by SetValue. "10.50" reads as 10.5 for double or
                    // decimal.
                    valor = Convert.ChangeType(texto, tipoBase, Invariante);
                }

                return true;
            }
            catch (Exception erro)
            {
                // Any parse exception becomes an error message, and false keeps the property
                // untouched, so reading continues with the next field.
                this.AdicionarErro(campo, string.Format("não foi possível ler '{0}': {1}", texto, erro.Message));
                return false;
            }
        }

        private static DateTime ConverterData(string texto, string formato)
        {
            if (!string.IsNullOrEmpty(formato))
            {
                // "{0:yyyy-MM-dd}" => "yyyy-MM-dd"
                if (formato.StartsWith("{0:") && formato.EndsWith("}"))
                {
                    // Removes the three characters "{0:" and the closing "}". For example,
                    // "{0:yyyy-MM-dd}" has 14 characters, so Substring(3, 10) gives "yyyy-MM-dd".
                    formato = formato.Substring(3, formato.Length - 4);
                }

                DateTimeOffset dataComFuso;
                // Formats with z are read with their offset, and dataComFuso.DateTime keeps the
                // clock time without converting it to local time.
                if (formato.Contains("z") &&
                    DateTimeOffset.TryParseExact(texto, formato, Invariante, DateTimeStyles.None, out dataComFuso))
                {
                    // Mantém a hora escrita no documento
                    return dataComFuso.DateTime;
                }

                DateTime data;
                if (DateTime.TryParseExact(texto, formato, Invariante, DateTimeStyles.None, out data))
                {
                    return data;
                }
            }

            // The general parse is used when there is no format or the format did not match. It
            // throws on unreadable text, and Converter catches that.
            return DateTimeOffset.Parse(texto, Invariante).DateTime;
        }

        private static IList CriarLista(Type tipo)
        {
            // Interfaces and arrays cannot be created, so both get a List of the item type.
            // Concrete list types are created directly.
            Type tipoConcreto = tipo.IsInterface || tipo.IsArray ? typeof(List<>).MakeGenericType(ObterTipoItem(tipo)) : tipo;
            return (IList)Activator.CreateInstance(tipoConcreto, true);
        }

        private static object AjustarLista(IList lista, Type tipo)
        {
            if (!tipo.IsArray)
            {
                return lista;
            }

            Array vetor = Array.CreateInstance(tipo.GetElementType(), lista.Count);
            lista.CopyTo(vetor, 0);
            return vetor;
        }

        private static Type ObterTipoItem(Type tipoLista)
        {
            if (tipoLista.IsArray)
            {
                return tipoLista.GetElementType();
            }

            // A generic list type gives its first type argument, e.g. List<string> gives string. A
            // non-generic type must implement IList<>, or First throws InvalidOperationException.
            Type generico = tipoLista.IsGenericType ? tipoLista : tipoLista.GetInterfaces().First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>));
            return generico.GetGenericArguments()[0];
        }

        #endregion Desserialização

        #region Auxiliares

        /// <summary>
        /// Propriedades com atributo de informação fiscal, na ordem de declaração (classes base primeiro)
        /// </summary>
        private static List<KeyValuePair<PropertyInfo, CampoFiscal>> ObterCampos(Type tipo)
        {
            // The lookup and the build both happen under the lock, so each type is scanned once
            // per T.
            lock (camposPorTipo)
            {
                List<KeyValuePair<PropertyInfo, CampoFiscal>> campos;

                if (!camposPorTipo.TryGetValue(tipo, out campos))
                {
                    List<Type> hierarquia = new List<Type>();
                    // Walks up to object and inserts at the front, so the list runs from the
                    // farthest base class to the type itself.
                    for (Type atual = tipo; atual != null && atual != typeof(object); atual = atual.BaseType)
                    {
                        hierarquia.Insert(0, atual);
                    }

                    campos = new List<KeyValuePair<PropertyInfo, CampoFiscal>>();

                    // DeclaredOnly takes each level's own properties once. Sorting by
                    // MetadataToken gives the order of the metadata property table, which
                    // GetProperties alone does not promise.
                    foreach (PropertyInfo propriedade in hierarquia.SelectMany(t => t
                        .GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                        .OrderBy(p => p.MetadataToken)))
                    {
                        // Only the first IInformacaoFiscal attribute is used, and properties
                        // without one are ignored.
                        IInformacaoFiscal informacao = propriedade.GetCustomAttributes(true).OfType<IInformacaoFiscal>().FirstOrDefault();

                        if (informacao != null)
                        {
                            campos.Add(new KeyValuePair<PropertyInfo, CampoFiscal>(propriedade, informacao.ObterCampo(propriedade)));
                        }
                    }

                    camposPorTipo[tipo] = campos;
                }

                return campos;
            }
        }

        private static bool EhLista(object valor)
        {
            // Strings are IEnumerable, so they are excluded here so they are written as text and
            // not character by character.
            return valor != null && !(valor is string) && valor is IEnumerable;
        }

        private static bool EhAusente(object valor)
        {
            return valor == null || (valor is DateTime && (DateTime)valor == DateTime.MinValue);
        }

        private static bool EhValorPadrao(object valor)
        {
            // Compares with a new default instance of the same type: 0 for numbers, false for
            // bool, and the member with value 0 for an enum. So an optional enum set to its 0
            // member is not written.
            return valor is ValueType && valor.Equals(Activator.CreateInstance(valor.GetType()));
        }

        private static bool EhNumero(object valor)
        {
            // Only these seven types qualify. uint, ulong, sbyte and enums are not range-checked.
            return valor is double || valor is float || valor is decimal || valor is int || valor is long || valor is short || valor is byte;
        }

        private void AdicionarErro(CampoFiscal campo, string mensagem)
        {
            // Messages read "Nome (Id): text", using IdPai when Id is null.
            this.erros.Add(string.Format("{0} ({1}): {2}", campo.Nome, campo.Id ?? campo.IdPai, mensagem));
        }

        #endregion Auxiliares
    }
}
