using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    public class VoIpiNaoTributadoNfe
    {
        private string cst;

        /// <summary>
        /// Código da situação tributária do IPI: 
        /// 01-Entrada tributada com alíquota zero
        /// 02-Entrada isenta
        /// 03-Entrada não-tributada
        /// 04-Entrada imune
        /// 05-Entrada com suspensão
        /// 51-Saída tributada com alíquota zero
        /// 52-Saída isenta
        /// 53-Saída não-tributada
        /// 54-Saída imune
        /// 55-Saída com suspensão
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                          TipoPropriedade = TipoPropriedadeXml.texto,
                          Nome = "CST",
                          Id = "O09",
                          IdPai = "O08",
                          MinimoOcorrencias = 1,
                          ListaPermitida = "01,02,03,04,05,51,52,53,54,55")]
        public string Cst
        {
            // Required, and must be one of the ten codes in ListaPermitida. It shares Id O09 with
            // the taxed CST; IdPai O08 tells them apart.
            get { return cst; }
            set { cst = value; }
        }
    }
}
