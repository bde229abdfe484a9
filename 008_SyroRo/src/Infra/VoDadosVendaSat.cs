using System.Collections.Generic;
using System.Runtime.InteropServices;
using XmlSerializer;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    /// <summary>
    ///     Nó da tag infCFE
    /// </summary>

    [ProgId("VoVendaNfce")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class VoDadosVendaSat
    {

        #region Constructor

        /// <summary>
        /// Items, payments, consumer and totals are created up front so callers can fill them
        /// without null checks. IdentificacaoDocumento, Emitente, SoftwareHouse, DadosEntrega and
        /// InformacaoAdicional stay null until assigned.
        /// </summary>
        public VoDadosVendaSat()
        {
            // Starts empty. The det group allows at most 500 entries (MaximoOcorrencias = 500).
            Itens = new List<VoItemSat>();
            Pagamentos = new VoPagamentosSat();
            Consumidor = new VoDestinatarioSat();
            Totais = new VoTotaisSat();
        }

        #endregion

        #region Public properties

        /// <summary>
        ///     A02.
        ///     Tag: C+2, Tamanho ~(ALFA, obrigatório, 1-2) - Versão do layout do CF-e
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.AtributoTag, TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "versao", Id = "A02", IdPai = "A01", MinimoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 2, Origem = OrigemElemento.Dll)]
        public string VersaoLayout { get; set; }

        /// <summary>
        ///     A03.
        ///     Tag: N+3, Tamanho ~denos (Preencher com 0.0) - Versão do Aplicativo Comercial.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.AtributoTag, TipoPropriedade = TipoPropriedadeXml.Numero, Nome = "versaoDadosEnt", Id = "A03", IdPai = "A01", MinimoOcorrencias = 1, MaximoOcorrencias = 1, Origem = OrigemElemento.Aplicacao, Formato = "{0:0.00}")]
        public double VersaoDadosAC { get; set; }

        /// <summary>
        ///     A04.
        ///     Tag: N+4, Tamanho ~ (NUMÉRICO, opcional, 1) - Versão do SWEXPRESS (outros fabricantes colocar a versão do
        ///     SwExpress
        ///     EMBUTIDO): ver no site sat/esp ou declaração de conformidade
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.AtributoTag, TipoPropriedade = TipoPropriedadeXml.Inteiro, Nome = "versaoSB", Id = "A04", IdPai = "A01", MinimoOcorrencias = 1, MaximoOcorrencias = 1, Origem = OrigemElemento.Dll, Formato = "{0:0}")]
        public double VersaoSB { get; set; }

        /// <summary>
        ///     A05.
        ///     Tag: C+47
        ///     Regra de Validação A000
        ///     Ex.:"CFe99999999999999999999999999999999999999999999"
        ///     -----------------------------
        ///     CNPJ número do Documento Fiscal CF-e Numérico da Sessão do Aplicativo Comercial ------------------------
        ///     Deve ser | 99999999999999 | 999999999 | 99999999 | CF-e e Único a cada Chave único
        ///     Documento Fiscal
        ///     K01:deve ser igual à EMIT/CNPJ
        ///     =======================
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.AtributoTag, TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "Id", Id = "A05", IdPai = "A01", MinimoOcorrencias = 1, MaximoOcorrencias = 1, Origem = OrigemElemento.Dll, ComprimentoMaximo = 47)]
        public string IdentificadorTagAssinada { get; set; }

        /// <summary>
        ///     Nó da tag ide
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Grupo, Nome = "ide", Id = "B01", IdPai = "A01")]
        public VoIdentificacaoDocumentoSat IdentificacaoDocumento { get; set; }

        /// <summary>
        ///     Nó Emitente
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Grupo, Nome = "emit", Id = "C01", IdPai = "A01")]
        public VoEmitenteSat Emitente { get; set; }

        /// <summary>
        /// Unlike its siblings, it carries no InformacaoFiscal attribute, so it has no tag id under
        /// A01.
        /// </summary>
        public VoSoftwareHouseSat SoftwareHouse { get; set; }

        /// <summary>
        ///     Nó Cpf do Consumidor ou cliente CF-e
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Grupo, Nome = "dest", Id = "E01", IdPai = "A01", MinimoOcorrencias = 1)]
        public VoDestinatarioSat Consumidor { get; set; }

        /// <summary>
        ///     Nó Informações do Entrega
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Grupo, Nome = "entrega", Id = "G01", IdPai = "A01")]
        public VoDadosEntregaSat DadosEntrega { get; set; }

        /// <summary>
        ///     Nó da tag Dets
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Grupo, Nome = "det", Id = "H01", IdPai = "A01", MaximoOcorrencias = 500)]
        public List<VoItemSat> Itens { get; set; }

        /// <summary>
        ///     Nó Total da Venda
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Grupo, Nome = "total", Id = "W01", IdPai = "A01", MinimoOcorrencias = 1, MaximoOcorrencias = 1, Origem = OrigemElemento.Aplicacao)]
        public VoTotaisSat Totais { get; set; }

        /// <summary>
        /// pgto must occur exactly once. The constructor already supplies an instance.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Grupo, Nome = "pgto", Id = "WA01", IdPai = "A01", MinimoOcorrencias = 1, MaximoOcorrencias = 1)]
        public VoPagamentosSat Pagamentos { get; set; }

        /// <summary>
        /// infAdic is declared with MinimoOcorrencias = 1, but the constructor leaves it null, so
        /// the caller must assign it.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Grupo, Nome = "infAdic", Id = "Z01", IdPai = "A01", MinimoOcorrencias = 1, MaximoOcorrencias = 1)]
        public VoInformacoesAdicionaisSat InformacaoAdicional { get; set; }

        #endregion
    }
}
