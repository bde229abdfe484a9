/*
 * Attribute for properties that describes one field of the SAT CF-e layout. It extends the fiscal
 * serializer's attribute and hides its TipoElemento, TipoPropriedade and Origem with this
 * project's own enums. ObterCampo takes the CampoFiscal built by the base class and overwrites
 * three of its settings from these enums: whether the SAT fills the field, the XML node kind and
 * the value type.
 */
using System;
using System.Reflection;
using LorviRex.Fiscal.Serializacao;

namespace XmlSerializer.Atributos
{
    /// <summary>
    /// Informação do leiaute do CF-e SAT de uma propriedade de classe Vo*Sat: o atributo do serializador fiscal
    /// (LorviRex.Fiscal.Serializacao) com o vocabulário de enums do 008 no lugar do do 007.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class InformacaoFiscalAttribute : LorviRex.Fiscal.Serializacao.InformacaoFiscalAttribute, IInformacaoFiscal
    {
        /// <summary>
        /// Because of new, code that reads the attribute through the base type sees the base
        /// property and not this one.
        /// </summary>
        public new TipoElementoXml TipoElemento { get; set; }

        public new TipoPropriedadeXml TipoPropriedade { get; set; }

        public new OrigemElemento Origem { get; set; }

        public new CampoFiscal ObterCampo(PropertyInfo propriedade)
        {
            CampoFiscal campo = base.ObterCampo(propriedade);
            // Every alias of Dll, such as Documento, counts as filled by the SAT. Every alias of
            // Aplicacao counts as filled by the application.
            campo.PreenchidoPeloSat = this.Origem == OrigemElemento.Dll;

            // Aliases share values, so ElementoComposto maps to Grupo. Campo and its aliases,
            // including Atributo, fall to the default and become an element. Only AtributoTag
            // becomes an XML attribute.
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

            // Texto, its aliases and any value outside the four listed cases become text.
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
