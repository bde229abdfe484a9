namespace ImpressaoNaoFiscal.Bematech
{
    /// <summary>
    /// Bematech MP-4200 TH no modo ESC/POS.
    /// </summary>
    public class BematechEscPosBase : BematechBase
    {
        /// <summary>
        /// The port is passed empty; the Windows queue comes from NomeImpressoraWindows.
        /// </summary>
        public BematechEscPosBase() : base((int)Modelo.MP4200_TH, "")
        {
        }
    }
}
