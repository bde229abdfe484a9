namespace LorviRex.Fiscal.Serializacao
{
    /// <summary>
    /// Descrição comum de um campo do leiaute fiscal, lida do atributo de informação fiscal de uma propriedade.
    /// </summary>
    public class CampoFiscal
    {
        /// <summary>
        /// Grupo is a child object or list written as nested elements, or text holding xml.
        /// </summary>
        public enum TipoNo
        {
            Atributo,
            Elemento,
            Grupo
        }

        public enum TipoValor
        {
            Texto,
            Numerico,
            Inteiro,
            Data,
            DataHora
        }

        public TipoNo No { get; set; }

        public TipoValor Valor { get; set; }

        public string Nome { get; set; }

        public string Id { get; set; }

        public string IdPai { get; set; }

        public string Formato { get; set; }

        /// <summary>
        /// Valores permitidos separados por vírgula
        /// </summary>
        public string ListaPermitida { get; set; }

        /// <summary>
        /// Above zero makes the field mandatory: a missing value is reported, and a zero or empty
        /// value is still written.
        /// </summary>
        public int MinimoOcorrencias { get; set; }

        /// <summary>
        /// Zero: sem limite informado
        /// </summary>
        public int MaximoOcorrencias { get; set; }

        public int ComprimentoMinimo { get; set; }

        /// <summary>
        /// Zero: sem limite informado
        /// </summary>
        public int ComprimentoMaximo { get; set; }

        /// <summary>
        /// Null means no bound. Only numeric values are checked against ValorMinimo and
        /// ValorMaximo.
        /// </summary>
        public double? ValorMinimo { get; set; }

        public double? ValorMaximo { get; set; }

        /// <summary>
        /// Campo preenchido pelo equipamento SAT: somente é escrito quando serializarTagSat é verdadeiro
        /// </summary>
        public bool PreenchidoPeloSat { get; set; }
    }
}
