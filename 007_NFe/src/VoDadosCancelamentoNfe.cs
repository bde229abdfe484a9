using System;
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
    /// <summary>
    /// Classe com os dados da nota de cancelamento.
    /// </summary>
    public class VoDadosCancelamentoNfe
    {
        /// <summary>
        /// Holds the infEvento contents of a cancellation event. All fields start null or zero, and
        /// this class does not enforce the limits declared in the attributes.
        /// </summary>
        private string idEvento;

        private string codigoOrgao;

        private string tipoAmbiente;

        private string cnpj;

        private string cpf;

        private string chaveNfe;

        private DateTime dataHora;

        private string tipoEvento;

        private int numeroSequencialEvento;

        private string versaoEvento;

        private VoDetalheEventoCancelamento detalheEvento;

        /// <summary>
        /// Id do evento com o formato:
        /// ID + tpEvento + chave da NF-e + numSeqEvento
        /// </summary>
        [InformacaoFiscal(ComprimentoMinimo = 54, MinimoOcorrencias = 1, ComprimentoMaximo = 54, Id = "HP07", IdPai = "HP06", Nome = "Id", TipoElemento = TipoElementoXml.A, TipoPropriedade = TipoPropriedadeXml.texto)]
        public string IdEvento
        {
            // Exactly 54 characters: "ID" (2) + tpEvento (6) + chNFe (44) + nSeqEvento (2) = 54,
            // so the sequence takes two digits, e.g. 1 as "01". TipoEvento and ChaveNfe must match
            // the parts embedded here.
            get { return idEvento; }
            set { idEvento = value; }
        }

        /// <summary>
        /// Código do orgão do autor do evento.
        /// </summary>
        [InformacaoFiscal(ComprimentoMinimo = 2, MinimoOcorrencias = 1, ComprimentoMaximo = 2, Id = "HP08", IdPai = "HP06", Nome = "cOrgao", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto)]
        public string CodigoOrgao
        {
            get { return codigoOrgao; }
            set { codigoOrgao = value; }
        }

        /// <summary>
        /// Tipo do ambiente.
        /// </summary>
        [InformacaoFiscal(ComprimentoMinimo = 1, MinimoOcorrencias = 1, ComprimentoMaximo = 1, Id = "HP09", IdPai = "HP06", Nome = "tpAmb", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto)]
        public string TipoAmbiente
        {
            get { return tipoAmbiente; }
            set { tipoAmbiente = value; }
        }

        /// <summary>
        /// CNPJ do autor do evento.
        /// </summary>
        [InformacaoFiscal(ComprimentoMinimo = 14, MinimoOcorrencias = 0, ComprimentoMaximo = 14, Id = "HP10", IdPai = "HP06", Nome = "CNPJ", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto)]
        public string Cnpj
        {
            // CNPJ and CPF both declare zero minimum occurrences, so the attributes alone require
            // neither of them.
            get { return cnpj; }
            set { cnpj = value; }
        }

        /// <summary>
        /// CPF do autor do evento.
        /// </summary>
        [InformacaoFiscal(ComprimentoMinimo = 11, MinimoOcorrencias = 0, ComprimentoMaximo = 11, Id = "HP11", IdPai = "HP06", Nome = "CPF", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto)]
        public string Cpf
        {
            get { return cpf; }
            set { cpf = value; }
        }

        /// <summary>
        /// Chave da NFe
        /// </summary>
        [InformacaoFiscal(ComprimentoMinimo = 44, MinimoOcorrencias = 1, ComprimentoMaximo = 44, Id = "HP12", IdPai = "HP06", Nome = "chNFe", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto)]
        public string ChaveNfe
        {
            get { return chaveNfe; }
            set { chaveNfe = value; }
        }

        /// <summary>
        /// Data e hora do evento no formato UTC (AAAA-MM-DDTHH:MM:SSTZD)
        /// </summary>
        [InformacaoFiscal(MinimoOcorrencias = 1, Id = "HP13", IdPai = "HP06", Nome = "dhEvento", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.datahora, Formato = "yyyy-MM-ddTHH:mm:sszzz")]
        public DateTime DataHora
        {
            // With a DateTime, the "zzz" specifier writes the local machine's UTC offset, e.g.
            // "-03:00", not an offset carried by the value.
            get { return dataHora; }
            set { dataHora = value; }
        }

        /// <summary>
        /// Tipo do evento.
        /// 110111: Evento de Cancelamento
        /// 110112: Evento de Cancelamento por Substituição
        /// </summary>
        [InformacaoFiscal(ComprimentoMinimo = 6, MinimoOcorrencias = 1, ComprimentoMaximo = 6, Id = "HP14", IdPai = "HP06", Nome = "tpEvento", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto)]
        public string TipoEvento
        {
            // Six characters, matching the codes listed above.
            get { return tipoEvento; }
            set { tipoEvento = value; }
        }

        /// <summary>
        /// Sequencial do evento para o mesmo tipo de evento.
        /// Para maioria dos eventos será 1.
        /// </summary>
        [InformacaoFiscal(MinimoOcorrencias = 1, Id = "HP15", IdPai = "HP06", Nome = "nSeqEvento", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.inteiro)]
        public int NumeroSequencialEvento
        {
            // Its attribute sets no length, but the Id above reserves only two characters for it.
            get { return numeroSequencialEvento; }
            set { numeroSequencialEvento = value; }
        }

        /// <summary>
        /// Versão do envio de evento de evento.
        /// </summary>
        [InformacaoFiscal(MinimoOcorrencias = 1, Id = "HP16", IdPai = "YA04", Nome = "verEvento", TipoElemento = TipoElementoXml.E, TipoPropriedade = TipoPropriedadeXml.texto)]
        public string VersaoEvento
        {
            get { return versaoEvento; }
            set { versaoEvento = value; }
        }

        /// <summary>
        /// Detalhes do evento
        /// </summary>
        [InformacaoFiscal(MinimoOcorrencias = 1, Id = "HP17", IdPai = "HP06", Nome = "detEvento", TipoElemento = TipoElementoXml.G)]
        public VoDetalheEventoCancelamento DetalheEvento
        {
            // This class never creates it, so it stays null until a detail object is assigned,
            // although one occurrence is required.
            get { return detalheEvento; }
            set { detalheEvento = value; }
        }
    }
}
