using System.Collections.Generic;
using XmlSerializer;
using XmlSerializer.Atributos;

namespace SyroRo.Infra
{
    /// <summary>
    ///     Nó det de produto e serviço
    /// </summary>
    public class VoProdutoSat
    {
        /// <summary>
        ///     I02.
        ///     Tag C+4+14 e Regra de Validação G002.
        ///     Tamanho ~ (ALFA, obrigatório, 1-60)
        ///     Código do produto ou serviço
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "cProd", Id = "I02", IdPai = "I01", Origem = OrigemElemento.Aplicacao, MinimoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 60)]
        public string Codigo { get; set; }

        /// <summary>
        ///     I03.
        ///     Tag C+4+14 e Regra de Validação P009.
        ///     Tamanho ~DE(OP, vazio, 8-14)
        ///     GTIN (Global Trade Item Number) do produto, antigo código EAN ou código de barras.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "cEAN", Id = "I03", IdPai = "I01", Origem = OrigemElemento.Aplicacao, MinimoOcorrencias = 0, ComprimentoMinimo = 8, ComprimentoMaximo = 14)]
        public string Ean { get; set; }

        /// <summary>
        ///     I04.
        ///     Tag C+4+120 e Regra de Validação G003.
        ///     Tamanho ~ (ALFA, obrigatório, 1-120)
        ///     Descrição do produto ou serviço
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "xProd", Id = "I04", IdPai = "I01", Origem = OrigemElemento.Aplicacao, MinimoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 120)]
        public string Descricao { get; set; }

        /// <summary>
        ///     I05.
        ///     Tag C+4+9 e Regra de Validação G003.
        ///     (tamanho 2 a 8)
        ///     Código NCM completo (8 dígitos). Preencher com "00" em operações de serviço.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "NCM", Id = "I05", IdPai = "I01", Origem = OrigemElemento.Aplicacao, MinimoOcorrencias = 0, ComprimentoMinimo = 2, ComprimentoMaximo = 8)]
        public string Ncm { get; set; }

        /// <summary>
        ///     I06.
        ///     Tag N+4+4 e Regra de Validação Xxx.
        ///     (tamanho 4 fixo)
        ///     Código Fiscal de Operações e Prestações
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "CFOP", Id = "I06", IdPai = "I01", Origem = OrigemElemento.Aplicacao, MinimoOcorrencias = 1, ComprimentoMinimo = 4, ComprimentoMaximo = 4)]
        public string Cfop { get; set; }

        /// <summary>
        ///     I07.
        ///     Tag C+4+6 e Regra de Validação G004 + Página siscomex.gov
        ///     dns.receita.fazenda.gov.br/servicos/confaz/CONFAZ%20-%20Protocolos/Ajuste%20SINIEF/Convenio-009-07.htm
        ///     Tamanho ~ (ALFA, obrigatório, 1-6)
        ///     Unidade de medida de comercialização do produto ou serviço.
        ///     Exemplos de preenchimento: UN,
        ///     PÇ, ML, M², CX, PAR.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "uCom", Id = "I07", IdPai = "I01", Origem = OrigemElemento.Aplicacao, MinimoOcorrencias = 1, ComprimentoMinimo = 1, ComprimentoMaximo = 6)]
        public string UnidadeComercial { get; set; }

        /// <summary>
        ///     I08.
        ///     Tag N+4+13v4 e Regra de Validação P002.
        ///     Tamanho ~ (obrigatório, 1-13)
        ///     Informar a quantidade de comercialização do produto ou prestação do serviço.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Nome = "qCom", Id = "I08", IdPai = "I01", Formato = "{0:0.0000}", Origem = OrigemElemento.Aplicacao, MinimoOcorrencias = 1)]
        public double Quantidade { get; set; }

        /// <summary>
        ///     I09.
        ///     Tag N+4+22v10
        ///     Regra de Validação P003: Deve ser maior ou igual a 0,0000000001.
        ///     Tamanho ~ (obrigatório, 15-22)
        ///     Informar o valor unitário de comercialização do produto.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Nome = "vUnCom", Id = "I09", IdPai = "I01", Formato = "{0:0.00#}", Origem = OrigemElemento.Aplicacao, MinimoOcorrencias = 1)]
        public double PrecoUnitario { get; set; }

        /// <summary>
        ///     I10.
        ///     Tag N+4+13v2
        ///     Regra de Validação B031: Deve ser maior ou igual a 0,01.
        ///     Tamanho ~ (ME, obrigatório, 3-15)
        ///     Informar o valor bruto do produto ou serviço.
        ///     Preenchimento.
        ///     Será obtido g.p(vUnCom * qCom).
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Nome = "vProd", Id = "I10", IdPai = "I01", Formato = "{0:0.00}", Origem = OrigemElemento.Dll, MinimoOcorrencias = 1, ValorMinimo = 0.01)]
        public double ValorBrutoProduto { get; set; }

        /// <summary>
        ///     I11.
        ///     Tag A+4+1
        ///     Regra de Validação Xxx.
        ///     Tamanho ~ (obrigatório, 1)
        ///     Tipo de ICMS para o item:
        ///     T - padrão com tabela: utiliza os valores das tabelas retornadas por ConsultarSAT.
        ///     A - padrão com alíquota: usa a alíquota cadastrada na SEFAZ.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Texto, Nome = "indRegra", Id = "I11", IdPai = "I01", Origem = OrigemElemento.Aplicacao, MinimoOcorrencias = 1, ListaPermitida = "A,T")]
        public string RegraCalculo { get; set; }


        /// <summary>
        ///     I12.
        ///     Tag N+4+13v2
        ///     Regra de Validação B034.
        ///     Tamanho ~ (ME, obrigatório, 3-15)
        ///     Desconto sobre o item
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Nome = "vDesc", Id = "I12", IdPai = "I01", Formato = "{0:0.00}", Origem = OrigemElemento.Aplicacao, MinimoOcorrencias = 0, ValorMinimo = 0.00, ValorMaximo = 999999999999.00)]
        public double? Desconto { get; set; }

        /// <summary>
        ///     I13.
        ///     Tag N+4+13v2
        ///     Regra de Validação P006.
        ///     Tamanho ~
        ///     Outras despesas acessórias.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Nome = "vOutro", Id = "I13", IdPai = "I01", Formato = "{0:0.00}", Origem = OrigemElemento.Aplicacao, MinimoOcorrencias = 0, ValorMinimo = 0.00, ValorMaximo = 999999999999.00)]
        public double? Acrescimo { get; set; }

        /// <summary>
        ///     I14.
        ///     Tag N+4+13v2
        ///     Regra de Validação B035.
        ///     Tamanho ~ (ME, obrigatório, 3-15)
        ///     Valor total líquido do item.
        ///     Preenchimento.
        ///     Será obtido g.p(vProd + vOutro –
        ///     vDesc – vCanc
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Nome = "vItem", Id = "I14", IdPai = "I01", Formato = "{0:0.00}", Origem = OrigemElemento.Dll, MinimoOcorrencias = 1, ValorMinimo = 0.01, ValorMaximo = 999999999999.00)]
        public double ValorLiquidoItem { get; set; }

        /// <summary>
        ///     I15.
        ///     Tag N+4+13v2
        ///     Regra de Validação P007.
        ///     Tamanho ~ (obrigatório, 3-15)
        ///     Valor rateado de desconto sobre o subtotal.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Nome = "vRatDesc", Id = "I15", IdPai = "I01", Formato = "{0:0.00}", Origem = OrigemElemento.Dll, MinimoOcorrencias = 0, ValorMinimo = 0.01, ValorMaximo = 999999999999.00)]
        public double RateioDesconto { get; set; }

        /// <summary>
        ///     I16.
        ///     Tag N+4+13v2
        ///     (obrigatório, 3-15)
        ///     Valor rateado dos acréscimos (originalmente: vOutro) sobre o subtotal.
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Campo, TipoPropriedade = TipoPropriedadeXml.Numero, Nome = "vRatAcr", Id = "I16", IdPai = "I01", Formato = "{0:0.00}", Origem = OrigemElemento.Dll, MinimoOcorrencias = 0, ValorMinimo = 0.01, ValorMaximo = 999999999999.00)]
        public double RateioAcrescimo { get; set; }

        /// <summary>
        ///     NAO INFORMACAO FISCAL NO FORMATO OBRIGATORIO PARA BIS IE Valor de fomato interno
        /// </summary>
        public string NcmEx { get; set; }

        /// <summary>
        ///     I17.
        ///     Tag C+4+2000
        ///     Regra de Validação Z002.
        ///     Tamanho ~ (ALFA, obrigatório, 1-2000)
        ///     Informações de interesse do fisco.
        ///     (Ex: Informações no corpo de NFC-e sobre produtos presentes na Resolução 339 SEFAZ/MT)
        /// </summary>
        [InformacaoFiscal(TipoElemento = TipoElementoXml.Grupo, Nome = "obsFiscoDet", Id = "I17", IdPai = "I01", MinimoOcorrencias = 0, MaximoOcorrencias = 10, Origem = OrigemElemento.Aplicacao)]
        public List<VoObservacaoFiscoSat> ObservacaoFisco { get; set; }
    }
}
