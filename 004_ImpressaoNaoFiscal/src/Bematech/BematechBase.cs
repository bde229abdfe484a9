namespace ImpressaoNaoFiscal.Bematech
{
    /// <summary>
    /// Impressoras térmicas Bematech pela fila do Windows, no modo ESC/POS (os comandos da EpsonBase).
    /// </summary>
    public class BematechBase : Epson.EpsonBase
    {
        public enum Modelo
        {
            MP2000_TH = 0,
            MP2500_TH = 1,
            MP4000_TH = 2,
            MP4200_TH = 3
        }

        /// <summary>
        /// modelo and porta are not stored; the implicit EpsonBase constructor still sets 64
        /// columns.
        /// </summary>
        public BematechBase(int modelo, string porta)
        {
        }
    }
}
