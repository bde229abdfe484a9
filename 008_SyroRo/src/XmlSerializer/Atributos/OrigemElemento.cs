namespace XmlSerializer.Atributos
{
    /// <summary>
    /// Quem preenche o campo do CF-e. Cada família de classes Vo*Sat usa a sua grafia (conferidas com o leiaute do CF-e):
    /// os campos preenchidos pelo SAT só são escritos quando serializarTagSat é verdadeiro.
    /// </summary>
    public enum OrigemElemento
    {
        // preenchido pelo aplicativo comercial (AC)
        Aplicacao = 0,
        EstadoAplicacao = Aplicacao,
        Sat = Aplicacao,
        GeradoAutomaticamentePeloAplicativoComercial = Aplicacao,
        Acbr = Aplicacao,

        // preenchido pelo equipamento SAT
        Dll = 1,
        AplicacaoPrincipal = Dll,
        Documento = Dll,
        DigitadoPeloUsuarioECalculadoAutomaticamente = Dll,
        ConfiguracaoComVenda = Dll
    }
}
