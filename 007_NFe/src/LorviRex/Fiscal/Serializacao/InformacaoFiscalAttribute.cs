/*
 * Property attribute that holds the NF-e/NFC-e layout description of a Vo property and turns it
 * into the shared CampoFiscal form that the serializer reads. ObterCampo copies the names, limits
 * and allowed list unchanged. It turns the NaN marker for value limits into null and marks fields
 * whose Origem is SAT as filled by the SAT. It also maps the element and property kinds onto
 * CampoFiscal's node and value kinds.
 */
using System;
using System.Reflection;

namespace LorviRex.Fiscal.Serializacao
{
    /// <summary>
    /// Informação do leiaute fiscal (NF-e/NFC-e) de uma propriedade de classe Vo.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class InformacaoFiscalAttribute : Attribute, IInformacaoFiscal
    {
        public InformacaoFiscalAttribute()
        {
            // NaN stands for "no limit" because an attribute property cannot be a nullable double.
            // Any ValorMinimo or ValorMaximo given where the attribute is applied replaces it.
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
            // A limit still at NaN becomes null, so the serializer's range check skips it. An
            // explicit limit, including 0, is kept.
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
                ValorMinimo = double.IsNaN(this.ValorMinimo) ? null : this.ValorMinimo,
                ValorMaximo = double.IsNaN(this.ValorMaximo) ? null : this.ValorMaximo,
                PreenchidoPeloSat = this.Origem == OrigemElemento.SAT
            };

            // Only A and E get their own node kind. Every other TipoElementoXml value becomes
            // Grupo, which the serializer writes as a nested element or list of elements.
            switch (this.TipoElemento)
            {
                case TipoElementoXml.A:
                    campo.No = CampoFiscal.TipoNo.Atributo;
                    break;
                case TipoElementoXml.E:
                    campo.No = CampoFiscal.TipoNo.Elemento;
                    break;
                default:
                    campo.No = CampoFiscal.TipoNo.Grupo;
                    break;
            }

            // Only the four listed kinds get a specific value type. Everything else becomes Texto,
            // and only DataHora changes how an unformatted DateTime is written.
            switch (this.TipoPropriedade)
            {
                case TipoPropriedadeXml.numerico:
                    campo.Valor = CampoFiscal.TipoValor.Numerico;
                    break;
                case TipoPropriedadeXml.inteiro:
                    campo.Valor = CampoFiscal.TipoValor.Inteiro;
                    break;
                case TipoPropriedadeXml.data:
                    campo.Valor = CampoFiscal.TipoValor.Data;
                    break;
                case TipoPropriedadeXml.datahora:
                    campo.Valor = CampoFiscal.TipoValor.DataHora;
                    break;
                default:
                    // CNPJ, CPF, cUF, UF e texto
                    campo.Valor = CampoFiscal.TipoValor.Texto;
                    break;
            }

            return campo;
        }
    }
}
