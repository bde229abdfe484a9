namespace XmlSerializer.Atributos
{
    /// <summary>
    /// Tipo do valor de uma propriedade. Grafias de mesmo valor são o mesmo tipo.
    /// </summary>
    public enum TipoPropriedadeXml
    {
        Texto = 0,
        String = Texto,
        AlfaNumerico = Texto,
        Alfanumerico = Texto,
        Caractere = Texto,
        Codigo = Texto,

        Numero = 1,
        Decimal = Numero,
        NumerosComDuasCasasDecimais = Numero,
        Numerico = Numero,

        Inteiro = 2,

        Data = 3,

        DataHora = 4
    }
}
