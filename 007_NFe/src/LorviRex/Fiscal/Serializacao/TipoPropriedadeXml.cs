/*
 * Lists the value formats a serialized property can take: CNPJ, CPF, cUF, UF, date, date-time,
 * integer, numeric and text.
 */
namespace LorviRex.Fiscal.Serializacao
{
    public enum TipoPropriedadeXml
    {
        CNPJ,
        CPF,
        cUF,
        data,
        datahora,
        inteiro,
        numerico,
        texto,
        UF
    }
}
