using System;
using System.Xml;
using SyroRo.Infra;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    /// <summary>
    /// Classe raiz XML do CF-e SAT. Informações a serem assinadas limitadas a TAG CFE apenas.
    /// </summary>
    public class VoCFe
    {
        public readonly string _NOMETAGRAIZ = "CFe";
        /// <summary>
        /// Starts at the root tag name, the same value as _NOMETAGRAIZ.
        /// </summary>
        private string noAtual = "CFe";
        /// <summary>
        /// DadosVenda is created up front, so it is not null right after construction.
        /// </summary>
        public VoCFe()
        {
            DadosVenda = new VoDadosVendaSat();
        }

        public XmlDocument DocumentoXml { get; set; }
        public string NoAtual
        {
          get { return noAtual; }
          set { noAtual = value; }
        }

        public DateTime DataInicio { get; set; }

        public DateTime DataEncerramento { get; set; }

        public bool VendaIniciada { get; set; }
        
        /// <summary>
        /// Dados da venda para geração do XML do CF-e
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.ElementoComposto,
            Nome = "infCFe",
            Id = "A01",
            IdPai = "-")]
        public VoDadosVendaSat DadosVenda { get; set; }
    }
}
