namespace XmlSerializer.Atributos
{
    /// <summary>
    /// Tipo do nó XML de uma propriedade. Cada família de classes Vo*Sat usa a sua grafia; grafias de mesmo valor são o mesmo tipo.
    /// </summary>
    public enum TipoElementoXml
    {
        // elemento simples: <Nome>valor</Nome>
        Campo = 0,
        ElementoSimples = Campo,
        SimpleType = Campo,
        Propriedade = Campo,
        Atributo = Campo,

        // grupo: <Nome>...</Nome> com as propriedades da classe (uma vez por item, numa lista)
        Grupo = 1,
        ElementoComposto = Grupo,
        ComplexType = Grupo,
        Elemento = Grupo,

        // atributo XML do grupo que contém a propriedade: <grupo Nome="valor">
        AtributoTag = 2
    }
}
