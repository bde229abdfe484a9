/*
 * Plain property bag for one document record of an emitter. It holds integer counters,
 * Denominacao, the FinalEmissao time, the emitter id, an inactive flag and a change sequence.
 */
using System;
using ntClass;

namespace JalbeRix
{
    public class DocumentoECF
    {
        public int ccf { get; set; }
        public int cdc { get; set; }
        public int clx { get; set; }
        public int coo { get; set; }
        public int cro { get; set; }
        public int crz { get; set; }
        public int? cs { get; set; }
        public string Denominacao { get; set; }
        public System.DateTime FinalEmissao { get; set; }
        public int gnf { get; set; }
        public int grg { get; set; }
        public string id_emissor { get; set; }
        public bool inativa { get; set; }
        public int nfc { get; set; }
        /// <summary>
        /// Nullable, so a record may carry no change sequence.
        /// </summary>
        public long? seq_alteracao { get; set; }
    }
}
