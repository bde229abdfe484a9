/*
 * Plain property bag describing one fiscal emitter: user CNPJ, IE and IM, ECF brand, model, type
 * and serial data, DLL and SB versions, and the Cliche text. It also records the change date with
 * COOMudanca, plus flags for ISSQN discount and inactivity. Values are only stored and read here.
 */
using System;
using ntClass;

namespace JalbeRix
{
    public class EmissorFiscal
    {
        public string Cliche { get; set; }
        public string CNPJ_Usuario { get; set; }
        public string CodigoNacional { get; set; }
        public int COOMudanca { get; set; }
        public System.DateTime DataEHoraDoSB { get; set; }
        public System.DateTime DataMudanca { get; set; }
        public bool DescontoISSQN { get; set; }
        public string id_emissor { get; set; }
        public string IE_Usuario { get; set; }
        public string IM_Usuario { get; set; }
        public bool inativa { get; set; }
        public string MarcaDoECF { get; set; }
        public string MFAdicional { get; set; }
        public string ModeloDoECF { get; set; }
        public string NumeroFabricacao { get; set; }
        public int NumeroSeqDoECF { get; set; }
        /// <summary>
        /// Nullable, so a record may carry no change sequence.
        /// </summary>
        public long? seq_alteracao { get; set; }
        public string SerieMFD { get; set; }
        public string TipoDeECF { get; set; }
        public string VersaoDLL { get; set; }
        public string VersaoDoSB { get; set; }
    }
}
