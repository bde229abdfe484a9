using System;
using System.Reflection;
using LorviRex.Fiscal.Serializacao;

namespace XmlSerializer.Atributos
{
    /// <summary>
    /// Informação do leiaute do CF-e SAT de uma propriedade de classe Vo*Sat, lida pelo serializador fiscal
    /// (LorviRex.Fiscal.Serializacao) através de IInformacaoFiscal.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class InformacaoFiscalAttribute : Attribute, IInformacaoFiscal
    {
        public InformacaoFiscalAttribute()
        {
            this.ValorMinimo = double.NaN;
            this.ValorMaximo = double.NaN;
        }

        public TipoElementoXml TipoElemento { get; set; }

        public TipoPropriedadeXml TipoPropriedade { get; set; }

        public OrigemElemento Origem { get; set; }

        public string Nome { get; set; }

        public string Id { get; set; }

        public string IdPai { get; set; }

        public string Formato { get; set; }

        public string ListaPermitida { get; set; }

        public int MinimoOcorrencias { get; set; }

        public int MaximoOcorrencias { get; set; }

        public int ComprimentoMinimo { get; set; }

        public int ComprimentoMaximo { get; set; }

        public double ValorMinimo { get; set; }

        public double ValorMaximo { get; set; }

        public CampoFiscal ObterCampo(PropertyInfo propriedade)
        {
            CampoFiscal campo = new CampoFiscal
            {
                Nome = this.Nome,
                Id = this.Id,
                IdPai = this.IdPai,
                Formato = this.Formato,
                ListaPermitida = this.ListaPermitida,
                MinimoOcorrencias = this.MinimoOcorrencias,
                MaximoOcorrencias = this.MaximoOcorrencias,
                ComprimentoMinimo = this.ComprimentoMinimo,
                ComprimentoMaximo = this.ComprimentoMaximo,
                ValorMinimo = double.IsNaN(this.ValorMinimo) ? (double?)null : this.ValorMinimo,
                ValorMaximo = double.IsNaN(this.ValorMaximo) ? (double?)null : this.ValorMaximo,
                PreenchidoPeloSat = this.Origem == OrigemElemento.Dll
            };

            switch (this.TipoElemento)
            {
                case TipoElementoXml.AtributoTag:
                    campo.No = CampoFiscal.TipoNo.Atributo;
                    break;
                case TipoElementoXml.Grupo:
                    campo.No = CampoFiscal.TipoNo.Grupo;
                    break;
                default:
                    campo.No = CampoFiscal.TipoNo.Elemento;
                    break;
            }

            switch (this.TipoPropriedade)
            {
                case TipoPropriedadeXml.Numero:
                    campo.Valor = CampoFiscal.TipoValor.Numerico;
                    break;
                case TipoPropriedadeXml.Inteiro:
                    campo.Valor = CampoFiscal.TipoValor.Inteiro;
                    break;
                case TipoPropriedadeXml.Data:
                    campo.Valor = CampoFiscal.TipoValor.Data;
                    break;
                case TipoPropriedadeXml.DataHora:
                    campo.Valor = CampoFiscal.TipoValor.DataHora;
                    break;
                default:
                    campo.Valor = CampoFiscal.TipoValor.Texto;
                    break;
            }

            return campo;
        }
    }
}
