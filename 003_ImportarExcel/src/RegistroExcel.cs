namespace ImportarExcel{
    /// <summary>Um campo do cadastro ligado a uma coluna da planilha (número da coluna ColumnN) e o valor dela na linha de amostra.</summary>
    public class RegistroExcel{
        public string NomeCampo { get; set; }
        public string Coluna { get; set; }
        /// <summary>
        /// Text of this column in the sample row.
        /// </summary>
        public string Amostra { get; set; }
    }
}
