/*
 * Represents one item as an item number, a product group and a tax group, each tagged with
 * InformacaoFiscal metadata under parent H01. It also has two untagged members: a cancelled flag
 * and a list of extra text lines. The constructor fills all three reference members, so a new item
 * never starts with null children.
 */
namespace Nfe
{
    using System;
    using System.Collections.Generic;

    using LorviRex.Fiscal.Serializacao;

    public class VoItemNfe
    {
        private bool cancelado;
        private int numeroItem;
        private VoProdutoNfe produto;
        private VoImpostoNfe imposto;
        private List<string> informacoesAdicionais;

        /// <summary>
        /// Children are created through the property setters, so callers can use item.Produto
        /// members right away; assigning a new object later replaces the created one, and assigning
        /// null is not blocked.
        /// </summary>
        public VoItemNfe()
        {
            this.Imposto = new VoImpostoNfe();
            this.Produto = new VoProdutoNfe();
            this.InformacoesAdicionais = new List<string>();
        }

        public bool Cancelado
        {
            get { return this.cancelado; }
            set { this.cancelado = value; }
        }

        /// <summary>
        /// The value range is declared as 1 to 990 through ValorMinimo and ValorMaximo, but the int
        /// field defaults to 0, which lies outside that range until it is set.
        /// </summary>
        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.A,
            TipoPropriedade = TipoPropriedadeXml.inteiro,
            Nome = "nItem",
            Id = "H02",
            IdPai = "H01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 990,
            ValorMinimo = 1,
            ValorMaximo = 990)]
        public int NumeroItem
        {
            get { return this.numeroItem; }
            set { this.numeroItem = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.G,
            Nome = "prod",
            Id = "I01",
            IdPai = "H01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1)]
        public VoProdutoNfe Produto
        {
            get { return this.produto; }
            set { this.produto = value; }
        }

        [InformacaoFiscal(
            TipoElemento = TipoElementoXml.G,
            Nome = "imposto",
            Id = "M01",
            IdPai = "H01",
            MinimoOcorrencias = 1,
            MaximoOcorrencias = 1)]
        public VoImpostoNfe Imposto
        {
            get { return this.imposto; }
            set { this.imposto = value; }
        }

        /// <summary>
        /// Like Cancelado, this has no InformacaoFiscal attribute, so it carries no element name or
        /// id in the metadata scheme the other members use.
        /// </summary>
        public List<String> InformacoesAdicionais
        {
            get { return this.informacoesAdicionais; }
            set { this.informacoesAdicionais = value; }
        }
    }
}
