namespace Nfe
{
    /// <summary>
    /// Origem da mercadoria (orig): valores 0 a 8 conforme BllNfe.DefinirIcms10; recebido por conversão do código
    /// </summary>
    public enum OrigemProduto
    {
    }
}
