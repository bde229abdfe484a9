namespace Nfe
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;

    public class BllNfe : BllAbstrata
    {
        private VoVendaNfe _venda;

        private VoEventoCancelamentoNfe _cancelamentoVenda;

        private VoRetornoConsultaStatusServico _statusServico;

        /// <summary>
        /// Dados do objeto venda, estoque, tabelas etc...
        /// </summary>
        public VoVendaNfe Venda
        {
            get
            {
                return _venda;
            }

            set
            {
                _venda = value;
            }
        }

        /// <summary>
        /// Dados do objeto cancelamento de venda
        /// </summary>
        public VoEventoCancelamentoNfe CancelamentoVenda
        {
            get
            {
                return _cancelamentoVenda;
            }

            set
            {
                _cancelamentoVenda = value;
            }
        }

        /// <summary>
        /// Retorno da consulta do status do serviço na SEFAZ
        /// </summary>
        public VoRetornoConsultaStatusServico StatusServico
        {
            get
            {
                return _statusServico;
            }

            set
            {
                _statusServico = value;
            }
        }

        internal bool IniciarVenda()
        {
            Venda = new VoVendaNfe();
            return true;
        }

        internal bool DefinirIdentificacao(
            string codigoUfEmitente,
            string codigoSegurancaChaveAcesso,
            string naturezaOperacao,
            IndicadorFormaPagamentoNfe indicadorFormaPagamento,
            TipoOperacao tipoOperacao,
            IndicadorLocalDestino identificadorLocalDestino,
            string codigoMunicipioFatoGerador,
            FormatoImpressaoDanfe formatoImpressaoDanfe,
            TipoEmissaoNfe tipoEmissaoNfe,
            TipoAmbiente tipoAmbiente,
            FinalidadeEmissaoNfe finalidadeEmissao,
            IndicadorOperacaoConsumidorFinal indicadorOperacaoConsumidorFinal,
            IndicadorPresencaComprador indicadorPresencaComprador,
            ProcessoEmissao processoEmissao,
            string versaoProcessoEmissao,
            DateTime dataEmissao,
            DateTime dataSaida,
            DateTime dataContingencia,
            string justificativaContingencia)
        {
            if (Venda == null)
            {
                this.AdicionarErro("Não foi possível definir a identificação da venda. Venda não iniciada ou não carregada", null);
                return false;
            }

            // Criar variável com classe de identificação
            if (Venda.DadosVenda.IdentificacaoDocumento == null)
            {
                Venda.DadosVenda.IdentificacaoDocumento = new VoIdentificacaoDocumentoNfe();
            }

            // Definir os valores dos atributos da classe de identificação 
            Venda.DadosVenda.IdentificacaoDocumento.CodigoUfEmitente = codigoUfEmitente;
            Venda.DadosVenda.IdentificacaoDocumento.CodigoSegurancaChaveAcesso = codigoSegurancaChaveAcesso?.PadLeft(8, '0');
            Venda.DadosVenda.IdentificacaoDocumento.NaturezaOperacao = naturezaOperacao;
            Venda.DadosVenda.IdentificacaoDocumento.IndicadorFormaPagamento = ((int)indicadorFormaPagamento).ToString();
            Venda.DadosVenda.IdentificacaoDocumento.TipoOperacao = ((int)tipoOperacao).ToString();
            Venda.DadosVenda.IdentificacaoDocumento.IdentificadorLocalDestino = ((int)identificadorLocalDestino).ToString();
            Venda.DadosVenda.IdentificacaoDocumento.CodigoMunicipioFatoGerador = codigoMunicipioFatoGerador;
            Venda.DadosVenda.IdentificacaoDocumento.TipoEmissaoNfe = ((int)tipoEmissaoNfe).ToString();
            Venda.DadosVenda.IdentificacaoDocumento.TipoAmbiente = ((int)tipoAmbiente).ToString();
            Venda.DadosVenda.IdentificacaoDocumento.FinalidadeEmissao = ((int)finalidadeEmissao).ToString();
            Venda.DadosVenda.IdentificacaoDocumento.IndicadorOperacaoConsumidorFinal = ((int)indicadorOperacaoConsumidorFinal).ToString();
            Venda.DadosVenda.IdentificacaoDocumento.IndicadorPresencaComprador = ((int)indicadorPresencaComprador).ToString();
            Venda.DadosVenda.IdentificacaoDocumento.ProcessoEmissao = ((int)processoEmissao).ToString();
            Venda.DadosVenda.IdentificacaoDocumento.VersaoProcessoEmissao = versaoProcessoEmissao;
            Venda.DadosVenda.IdentificacaoDocumento.FormatoImpressaoDanfe = ((int)formatoImpressaoDanfe).ToString();
            Venda.DadosVenda.IdentificacaoDocumento.DataEmissao = dataEmissao;

            // NFC-e sem a data de saida
            if (dataSaida.Year >= 2014)
            {
                Venda.DadosVenda.IdentificacaoDocumento.DataSaida = dataSaida;
            }

            // Emissão em contigência
            if (dataContingencia.Year >= 2014)
            {
                Venda.DadosVenda.IdentificacaoDocumento.DataHoraEntradaContingencia = dataContingencia;
                Venda.DadosVenda.IdentificacaoDocumento.JustificativaContingencia = justificativaContingencia;
            }

            return true;
        }

        internal bool DefinirNumeracaoDocumento(
            CodigoModeloDocumento codigoModeloDocumento,
            int numeroDocumento,
            int serieDocumento)
        {
            if (Venda == null)
            {
                this.AdicionarErro("Não foi possível definir a identificação da venda. Venda não iniciada ou não carregada", null);
                return false;
            }

            // Criar variável com classe de identificação
            if (Venda.DadosVenda.IdentificacaoDocumento == null)
            {
                Venda.DadosVenda.IdentificacaoDocumento = new VoIdentificacaoDocumentoNfe();
            }

            // Definir os valores dos atributos da classe de identificação 
            Venda.DadosVenda.IdentificacaoDocumento.Serie = serieDocumento;
            Venda.DadosVenda.IdentificacaoDocumento.NumeroDocumento = numeroDocumento;
            Venda.DadosVenda.IdentificacaoDocumento.CodigoModeloDocumento = ((int)codigoModeloDocumento).ToString();
            return true;
        }

        /// <summary>
        /// Zerar os dados de venda
        /// </summary>
        /// <returns> "True" - conseguiu iniciar a venda. "False" - problemas ao iniciar a venda</returns>
        internal bool AbandonarVenda()
        {
            Venda = new VoVendaNfe();
            return true;
        }

        /// <summary>
        /// Grava o valor do desconto de subtotal. O desconto é rateado nos itens.
        /// </summary>
        /// <param name="desconto">
        /// Valor do desconto
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool AplicarDescontoSubtotal(double desconto)
        {
            Venda.DadosVenda.Totais.TotaisIcms.ValorDescontoSubtotal = desconto;

            // Ratear o desconto para os itens
            RatearDescontoSubtotal();
            return true;
        }

        /// <summary>
        /// Aplicar acrécimo ao subtotal.
        /// </summary>
        /// <param name="acrescimo">
        /// Valor do acrecimo
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool AplicarAcrescimoSubtotal(double acrescimo)
        {
            // Ratear o ascrescimo para os itens
            RatearAcrescimoSubtotal();

            return true;
        }

        /// <summary>
        /// Retorna o valor total da venda
        /// </summary>
        /// <param name="valorVenda"> Valor total da venda</param>
        /// <returns>"True" - retorno com sucesso. "False" - Problemas </returns>
        internal bool ObterValorVenda(ref double valorVenda)
        {
            valorVenda = Venda.DadosVenda.Totais.TotaisIcms.ValorTotalNfe;
            return true;
        }

        /// <summary>
        /// Adiciona um item na venda. Os impostos do item somente devem ser definidos após 
        /// a inclusão do prodto na venda. A identificação do item é a ordem de inclusão na 
        /// venda, começando no número 1.
        /// </summary>
        /// <param name="codigo">
        /// Código do produto fornecido pelo ERP.
        /// </param>
        /// <param name="ean">
        /// EAN do produto. Obter esse valor do cadastro de produtos do ERP.
        /// </param>
        /// <param name="descricao">
        /// Descrição do produto
        /// </param>
        /// <param name="precoUnitario">
        /// Preço de venda do produto
        /// </param>
        /// <param name="quantidade">
        /// Quantidade vendida
        /// </param>
        /// <param name="unidade">
        /// Unidade do item vendido. Por exemplo: CX, UN, KG 
        /// </param>
        /// <param name="desconto">
        /// Valor de desconto aplicado ao item. Também é reservado aqui o campo do desconto condicional do ISSQN.
        /// </param>
        /// <param name="valorOutrasDespesas">
        /// Valor do acrescimo (outras despesas) aplicado ao item
        /// Também é reservado aqui o campo do desconto incondicional do ISSQN.
        /// </param>
        /// <param name="ncm">
        /// Código NCM do item. Caso o serviço não possua NCM, passar o valor "00"
        /// </param>
        /// <param name="ncmEx">
        /// Código de Exceção da TIPI
        /// </param>
        /// <param name="cfop">
        /// CFOP da nota. Exemplos de CFOP: "5102" - Venda dentro do estado, "5403" - Venda de produto que substituiu tributariamente em operação interna
        /// </param>
        /// <param name="numeroItem">
        /// Guarda o número do item em um parâmetro de saída de modo que auxilie a definição dos impostos
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool AdicionarItem(
            string codigo,
            string ean,
            string descricao,
            double precoUnitario,
            double quantidade,
            string unidade,
            double desconto,
            double valorOutrasDespesas,
            string ncm,
            string ncmEx,
            string cfop,
            ref int numeroItem,
            string codigoNVE,
            string codigoCest,
            string exTipi,
            double quantidadeTributavel,
            double valorBrutoItem,
            double valorLiquidoItem,
            double valorUnitarioTributacao,
            double valorTotalFrete,
            double valorTotalSeguro,
            string indicadorValorItemValorNfe)
        {
            try
            {
                // Criar variável com classe de produto
                VoProdutoNfe vProduto = new VoProdutoNfe
                {
                    // Popular os valores do produto
                    Cfop = cfop,
                    Codigo = codigo,
                    Desconto = desconto,
                    Descricao = descricao,
                    Ean = ean,
                    EanTributavel = ean,
                    Ncm = ncm,
                    NcmEx = ncmEx,
                    PrecoUnitario = precoUnitario,
                    Quantidade = quantidade,
                    UnidadeComercial = unidade,
                    UnidadeTributavel = unidade,
                    ValorOutrasDespesas = valorOutrasDespesas,
                    CodificacaoNve = codigoNVE,
                    ExTip = exTipi,
                    QuantidadeTributavel = quantidadeTributavel,
                    ValorBrutoItem = valorBrutoItem,
                    ValorLiquidoItem = valorLiquidoItem,
                    ValorUnitarioTributacao = valorUnitarioTributacao,
                    ValorTotalFrete = valorTotalFrete,
                    ValorTotalSeguro = valorTotalSeguro,
                    IndicadorValorItemValorNFe = indicadorValorItemValorNfe,
                    CodigoCest = codigoCest,
                };

                // INCLUIR O ITEM NA VENDA, COM TODOS OS CAMPOS
                // Obter o número do item. 
                numeroItem = this.Venda.DadosVenda.Itens.Count() + 1;

                this.Venda.DadosVenda.Itens.Add(new VoItemNfe { Produto = vProduto, NumeroItem = numeroItem, Cancelado = false });

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro(vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o valor aproximado dos impostos do Item, de acordo com as determinações da Receita Federal (Lei 12741/2012)
        /// </summary>
        /// <param name="numeroItem">
        /// Número do Item
        /// </param>
        /// <param name="valorAproximadoImpostosFederais">
        /// Valor aproximado dos impostos federais
        /// </param>
        /// <param name="valorAproximadoImpostosEstaduais">
        /// Valor aproximado dos impostos estaduais
        /// </param>
        /// <param name="valorAproximadoImpostosMunicipais">
        /// Valor aproximado dos impostos municipais
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirValorAproximadoImpostoItem(
            int numeroItem,
            double valorAproximadoImpostosFederais,
            double valorAproximadoImpostosEstaduais,
            double valorAproximadoImpostosMunicipais)
        {
            if (!this.ValidarItem(numeroItem, "DefinirValorAproximadoImpostoItem"))
            {
                return false;
            }

            try
            {
                int vIndiceItem = numeroItem - 1;

                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto = new VoImpostoNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.ValorAproximadoTributosFederais = valorAproximadoImpostosFederais;
                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.ValorAproximadoTributosEstaduais = valorAproximadoImpostosEstaduais;
                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.ValorAproximadoTributosMunicipais = valorAproximadoImpostosMunicipais;

                this.CalcularTotais();

                return true;
            }
            catch (Exception vErro)
            {
                // É um campo opcional. Se houver problemas não se faz nenhum tratamento na venda
                this.AdicionarErro("Não foi possível definir o valor dos impostos do Item " + vErro.Message, null);
                return true;
            }
        }

        /// <summary>
        /// Adicionar uma informação adicional ao Item
        /// </summary>
        /// <param name="numeroItem">
        /// Número do Item
        /// </param>
        /// <param name="informacaoAdicional">
        /// Informações adicional ao item da NFe
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool AdicionarInformacaoAdicionalItem(
            int numeroItem,
            string informacaoAdicional)
        {
            if (!this.ValidarItem(numeroItem, "AdicionarInformacaoAdicionalItem"))
            {
                return false;
            }

            try
            {
                int vIndiceItem = numeroItem - 1;
                this.Venda.DadosVenda.Itens[vIndiceItem].InformacoesAdicionais.Add(informacaoAdicional);
                return true;
            }
            catch (Exception vErro)
            {
                // É um campo opcional. Se houver problemas não se faz nenhum tratamento na venda
                this.AdicionarErro("Não foi possível adicionar informação adicional ao item. " + vErro.Message, null);
                return true;
            }
        }

        /// <summary>
        /// Grava o valor do desconto de item. 
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item
        /// </param>
        /// <param name="desconto">
        /// Valor do desconto
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool AplicarDescontoItem(
            int numeroItem,
            double desconto)
        {
            if (!this.ValidarItem(numeroItem, "AplicarDescontoItem"))
            {
                return false;
            }

            try
            {
                int vIndiceItem = numeroItem - 1;
                this.Venda.DadosVenda.Itens[vIndiceItem].Produto.Desconto = desconto;

                // Ratear o desconto para os totais
                this.RatearDescontoSubtotal();

                // Atualizar os totais
                this.CalcularTotais();
            }
            catch (Exception vErro)
            {
                this.AdicionarErro(vErro.Message, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Aplicar acrécimo ao item.
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item
        /// </param>
        /// <param name="acrescimo">
        /// Valor do acrecimo
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool AplicarAcrescimoItem(
            int numeroItem,
            double acrescimo)
        {
            if (!this.ValidarItem(numeroItem, "AplicarAcrescimoItem"))
            {
                return false;
            }

            try
            {
                int vIndiceItem = numeroItem - 1;
                this.Venda.DadosVenda.Itens[vIndiceItem].Produto.ValorOutrasDespesas = acrescimo;

                // Ratear o ascrescimo para os itens
                this.RatearAcrescimoSubtotal();

                // Atualizar os totais
                this.CalcularTotais();
            }
            catch (Exception vErro)
            {
                this.AdicionarErro(vErro.Message, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Cancelar o item. Só é permitido cancelamento de item antes da emissão da
        /// Nota Fiscal na SEFAZ
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item
        /// </param>
        /// <returns>
        /// verdadeiro ou falso
        /// </returns>
        internal bool CancelarItem(int numeroItem)
        {
            if (!this.ValidarItem(numeroItem, "CancelarItem"))
            {
                return false;
            }

            try
            {
                int vIndiceItem = numeroItem - 1;
                this.Venda.DadosVenda.Itens[vIndiceItem].Cancelado = true;
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro(vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Registra apenas uma forma de pagamento da venda.
        /// Observação: Há outra formade utilizar esta rotina. Neste caso, passam ser passados três parâmetros
        /// - codigoFormaPagamento 
        /// - valor
        /// - tipoIntegracao  -> Usar este parâmetro para
        /// - cnpjAdministradoraCartao  -> CNPJ da operadora do cartão de crédito ou débito -> Este campo deve ser passado em NFC-e sempre em caso de cartão de crédito
        /// - bandeiraCartao  -> Bandeira do cartão -> Este campo deve ser passado em NFC-e sempre em caso de cartão de crédito
        /// </summary>
        /// <param name="codigoFormaPagamento">
        /// Código da forma de pagamento.
        /// 01 - Dinheiro
        /// 02 - Cheque
        /// 03 - Cartão de Crédito
        /// 04 - Cartão de Débito
        /// 05 - Crédito Loja
        /// 10 - Vale Alimentação
        /// 11 - Vale Refeição
        /// 12 - Vale Presente
        /// 13 - Vale Combustível
        /// 99 - Outros
        /// </param>
        /// <param name="valor">
        /// Valor do pagamento
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool RegistrarPagamento(
            string codigoFormaPagamento,
            double valor,
            string tipoIntegracao = null,
            string cnpjAdministradoraCartao = null,
            string bandeiraCartao = null,
            string numeroAutorizacao = null)
        {
            if (valor <= 0)
            {
                this.AdicionarErro("O valor do pagamento deve ser positivo.", null);
                return false;
            }

            try
            {
                VoFormasPagamentoNfe vPagamento = new VoFormasPagamentoNfe
                {
                    FormaPagamento = codigoFormaPagamento,
                    ValorPagamento = valor,
                };

                if (bandeiraCartao != null)
                {
                    vPagamento.Cartoes = new VoCartoesNfe
                    {
                        BandeiraCartao = bandeiraCartao,
                        CnpjCredenciadoraCartao = cnpjAdministradoraCartao,
                        NumeroAutorizacaoOperacao = numeroAutorizacao,
                        TipoIntegracao = tipoIntegracao,
                    };
                }

                if (Venda.DadosVenda.Pagamentos == null)
                {
                    Venda.DadosVenda.Pagamentos = new List<VoFormasPagamentoNfe>();
                }

                Venda.DadosVenda.Pagamentos.Add(vPagamento);
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Registro de pagamento: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir os dados do consumidor
        /// </summary>
        /// <param name="tipo">
        /// Tipo do cliente (F, J, E)
        /// </param>
        /// <param name="cnpj">
        /// CNPJ do cliente
        /// </param>
        /// <param name="cpf">
        /// CPF do cliente
        /// </param>
        /// <param name="identificacaoEstrageiro">
        /// Número do passaporte do cliente
        /// </param>
        /// <param name="nome">
        /// Nome ou razão social do cliente
        /// </param>
        /// <param name="email">
        /// Email do cliente
        /// </param>
        /// <param name="indicadorInscricaoEstadual">
        /// Indicador de contribuinte do Icms (0-Contribuinte icms; 1- Contribuinte isento; 9-não contribuinte
        /// </param>
        /// <param name="inscricaoEstadual">
        /// Inscriçãoo estadual
        /// </param>
        /// <param name="inscricaoMunicipal">
        /// Inscrição municipal
        /// </param>
        /// <param name="inscricaoSuframa">
        /// Inscrição Suframa
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirDestinatario(
            string tipo,
            string cnpj,
            string cpf,
            string identificacaoEstrageiro,
            string nome,
            string email,
            string indicadorInscricaoEstadual,
            string inscricaoEstadual,
            string inscricaoMunicipal,
            string inscricaoSuframa)
        {
            VoDestinatarioNfe vCliente = new VoDestinatarioNfe
                {
                    Cnpj = cnpj,
                    Cpf = cpf,
                    Nome = nome,
                    Tipo = tipo,
                    Email = email,
                    IdentificacaoEstrageiro = identificacaoEstrageiro,
                    IndicadorInscricaoEstadual = indicadorInscricaoEstadual,
                    InscricaoEstadual = inscricaoEstadual,
                    InscricaoMunicipal = inscricaoMunicipal,
                    InscricaoSuframa = inscricaoSuframa,
                };

            try
            {
                Venda.DadosVenda.Destinatario = vCliente;
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição de consumidor: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o endereço do destinatário da nota. O endereço do destinatário pode ser diferente
        /// do endereço de entrega. 
        /// </summary>
        /// <param name="logradouro">
        /// Rua, avenida etc
        /// </param>
        /// <param name="numero">
        /// Número do endereço
        /// </param>
        /// <param name="complemento">
        /// Complemento do endereço
        /// </param>
        /// <param name="bairro">
        /// Bairro do destinatário
        /// </param>
        /// <param name="codigoMunicipio">
        /// Código do município do destinatário
        /// </param>
        /// <param name="nomeMunicipio">
        /// Nome do município do destinatário
        /// </param>
        /// <param name="siglaUf">
        /// Sigla do estado do destinatário
        /// </param>
        /// <param name="cep">
        /// Cep do destinatário
        /// </param>
        /// <param name="codigoPais">
        /// Código do país do destinatário. 1058 padrão. 1058 - Brasil.
        /// </param>
        /// <param name="nomePais">
        /// Nome do país do destinatário
        /// </param>
        /// <param name="telefone">
        /// Telefone do destinatário
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirEnderecoDestinatario(
            string logradouro,
            string numero,
            string complemento,
            string bairro,
            string codigoMunicipio,
            string nomeMunicipio,
            string siglaUf,
            string cep,
            string codigoPais,
            string nomePais,
            string telefone)
        {
            try
            {
                // Definir o endereço do destinatário
                VoEnderecoDestinatarioNfe vEnderecoDestinatario = new VoEnderecoDestinatarioNfe
                {
                    Logradouro = logradouro,
                    Numero = numero,
                    Complemento = complemento,
                    Bairro = bairro,
                    CodigoMunicipio = codigoMunicipio,
                    NomeMunicipio = nomeMunicipio,
                    SiglaUf = siglaUf,
                    Cep = cep,
                    CodigoPais = codigoPais,
                    NomePais = nomePais,
                    Telefone = telefone,
                };

                // Garantir que a instância do destinatário exista
                if (this.Venda.DadosVenda.Destinatario == null)
                {
                    this.Venda.DadosVenda.Destinatario = new VoDestinatarioNfe();
                }

                this.Venda.DadosVenda.Destinatario.EnderecoDestinatario = vEnderecoDestinatario;

                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do endereço do destinatário " + vErro.Message, null);
                return false;
            }
        }

        internal bool ObterEnderecoEmitente(ref string endereco, int numeroLinha = 0)
        {
            StringBuilder vStrLinha1 = new StringBuilder();
            StringBuilder vStrLinha2 = new StringBuilder();

            if (this.Venda.DadosVenda.Emitente == null)
            {
                this.AdicionarErro("Impossível obter endereço. Emitente não definido", null);
                return false;
            }

            if (this.Venda.DadosVenda.Emitente.EnderecoEmitente == null)
            {
                this.AdicionarErro("Impossível obter endereço. Endereço do emitente não definido", null);
                return false;
            }

            vStrLinha1.Append(this.Venda.DadosVenda.Emitente.EnderecoEmitente.Logradouro.Trim());

            if (this.Venda.DadosVenda.Emitente.EnderecoEmitente.Numero != null)
            {
                vStrLinha1.Append(", " + this.Venda.DadosVenda.Emitente.EnderecoEmitente.Numero.Trim());
            }

            if (this.Venda.DadosVenda.Emitente.EnderecoEmitente.Bairro != null)
            {
                vStrLinha1.Append(", " + this.Venda.DadosVenda.Emitente.EnderecoEmitente.Bairro.Trim());
            }

            if (this.Venda.DadosVenda.Emitente.EnderecoEmitente.NomeMunicipio != null)
            {
                vStrLinha2.Append(", " + this.Venda.DadosVenda.Emitente.EnderecoEmitente.NomeMunicipio.Trim());
            }

            vStrLinha2.Append(" - " + this.Venda.DadosVenda.Emitente.EnderecoEmitente.SiglaUf);

            if (this.Venda.DadosVenda.Emitente.EnderecoEmitente.Cep != null)
            {
                vStrLinha2.Append(" CEP: " + this.Venda.DadosVenda.Emitente.EnderecoEmitente.Cep.Trim());
            }

            switch (numeroLinha)
            {
                case 1:
                    endereco = vStrLinha1.ToString();
                    break;

                case 2:
                    endereco = vStrLinha2.ToString();
                    break;

                default:
                    endereco = vStrLinha1.ToString() + vStrLinha2.ToString();
                    break;
            }

            return true;
        }

        internal bool ObterEnderecoDestinatario(ref string endereco, int numeroLinha = 0)
        {
            StringBuilder vStrLinha1 = new StringBuilder();
            StringBuilder vStrLinha2 = new StringBuilder();

            if (this.Venda.DadosVenda.Destinatario == null)
            {
                this.AdicionarErro("Impossível obter endereço. Destinatário não definido", null);
                return false;
            }

            if (this.Venda.DadosVenda.Destinatario.EnderecoDestinatario == null)
            {
                this.AdicionarErro("Impossível obter endereço. Endereço do destinatário não definido", null);
                return false;
            }

            vStrLinha1.Append(this.Venda.DadosVenda.Destinatario.EnderecoDestinatario.Logradouro.Trim());

            if (this.Venda.DadosVenda.Destinatario.EnderecoDestinatario.Numero != null)
            {
                vStrLinha1.Append(", " + this.Venda.DadosVenda.Destinatario.EnderecoDestinatario.Numero.Trim());
            }

            if (this.Venda.DadosVenda.Destinatario.EnderecoDestinatario.Bairro != null)
            {
                vStrLinha1.Append(", " + this.Venda.DadosVenda.Destinatario.EnderecoDestinatario.Bairro.Trim());
            }

            if (this.Venda.DadosVenda.Destinatario.EnderecoDestinatario.NomeMunicipio != null)
            {
                vStrLinha2.Append(", " + this.Venda.DadosVenda.Destinatario.EnderecoDestinatario.NomeMunicipio.Trim());
            }

            vStrLinha2.Append(" - " + this.Venda.DadosVenda.Destinatario.EnderecoDestinatario.SiglaUf);

            if (this.Venda.DadosVenda.Destinatario.EnderecoDestinatario.Cep != null)
            {
                vStrLinha2.Append(" CEP: " + this.Venda.DadosVenda.Destinatario.EnderecoDestinatario.Cep.Trim());
            }

            switch (numeroLinha)
            {
                case 1:
                    endereco = vStrLinha1.ToString();
                    break;

                case 2:
                    endereco = vStrLinha2.ToString();
                    break;

                default:
                    endereco = vStrLinha1.ToString() + vStrLinha2.ToString();
                    break;
            }

            return true;
        }

        /// <summary>
        /// Definir o endereço de entrega do destinatário da nota.
        /// </summary>
        /// <param name="logradouro">
        /// Rua, avenida etc
        /// </param>
        /// <param name="numero">
        /// Número do endereço
        /// </param>
        /// <param name="complemento">
        /// Complemento do endereço
        /// </param>
        /// <param name="bairro">
        /// Bairro do destinatário
        /// </param>
        /// <param name="municipio">
        /// Código do município do destinatário
        /// </param>
        /// <param name="uf">
        /// Sigla do estado do destinatário
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirEnderecoEntrega(
            string logradouro,
            string numero,
            string complemento,
            string bairro,
            string municipio,
            string uf)
        {
            try
            {
                // Definir o endereço de entrega
                VoDadosEntregaNfe vEnderecoEntrega = new VoDadosEntregaNfe
                {
                    Bairro = bairro,
                    Complemento = complemento,
                    Logradouro = logradouro,
                    Municipio = municipio,
                    Numero = numero,
                    Uf = uf
                };

                Venda.DadosVenda.DadosEntrega = vEnderecoEntrega;
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição de endereço de entrega: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir os dados do emitente
        /// </summary>
        /// <param name="cnpj">
        /// CNPJ da empresa emitente
        /// </param>
        /// <param name="cpf">
        /// CPF do emitente
        /// </param>
        /// <param name="razaoSocial">
        /// Razão social da empresa emitente
        /// </param>
        /// <param name="nomeFantasia">
        /// Nome fantasia da empresa emitente
        /// </param>
        /// <param name="inscricaoEstadual">
        /// Inscrição estadual da empresa emitente
        /// </param>
        /// <param name="inscricaoEstadualSt">
        /// Inscrição estadual da empresa emitente para o regime de substituição tributária
        /// </param>
        /// <param name="inscricaoMunicipal">
        /// Inscrição municipal da empresa emitente
        /// </param>
        /// <param name="cnae">
        /// Código CNAE da empresa emitente
        /// </param>
        /// <param name="crt">
        /// Código de regime tributário da empresa emitente
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirEmitente(
            string cnpj,
            string cpf,
            string razaoSocial,
            string nomeFantasia,
            string inscricaoEstadual,
            string inscricaoEstadualSt,
            string inscricaoMunicipal,
            string cnae,
            string crt)
        {
            VoEmitenteNfe vEmitente = new VoEmitenteNfe
                {
                    Cnpj = cnpj,
                    Cpf = cpf,
                    NomeFantasia = nomeFantasia,
                    RazaoSocial = razaoSocial,
                    InscricaoEstadual = inscricaoEstadual,
                    InscricaoEstadualSubstitutoTributario = inscricaoEstadualSt,
                    Cnae = cnae,
                    Crt = crt,
                    InscricaoMunicipal = inscricaoMunicipal,
                };

            try
            {
                Venda.DadosVenda.Emitente = vEmitente;
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do emitente: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o endereço do emitente
        /// </summary>
        /// <param name="logradouro">
        /// Rua, avenida, etc...
        /// </param>
        /// <param name="numero">
        /// Número do endereço
        /// </param>
        /// <param name="complemento">
        /// Complemento
        /// </param>
        /// <param name="bairro">
        /// Bairro do emitente
        /// </param>
        /// <param name="codigoMunicipio">
        /// Código do município do emitente
        /// </param>
        /// <param name="nomeMunicipio">
        /// Nome do município do emitente
        /// </param>
        /// <param name="uf">
        /// Sigla do estado do emitente
        /// </param>
        /// <param name="cep">
        /// Cep do emitente (somente números)
        /// </param>
        /// <param name="codigoPais">
        /// Código do país do emitente
        /// </param>
        /// <param name="nomePais">
        /// Nome do país do emitente
        /// </param>
        /// <param name="telefone">
        /// Telefone do emitente (somente números)
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirEnderecoEmitente(
            string logradouro,
            string numero,
            string complemento,
            string bairro,
            string codigoMunicipio,
            string nomeMunicipio,
            string uf,
            string cep,
            string codigoPais,
            string nomePais,
            string telefone)
        {
            try
            {
                // Definir o endereço do emitente
                VoEnderecoEmitenteNfe vEnderecoEmitente = new VoEnderecoEmitenteNfe
                {
                    Bairro = bairro,
                    CodigoMunicipio = codigoMunicipio,
                    Complemento = complemento,
                    Logradouro = logradouro,
                    Numero = numero,
                    NomeMunicipio = nomeMunicipio,
                    SiglaUf = uf,
                    Cep = cep,
                    CodigoPais = codigoPais,
                    NomePais = nomePais,
                    Telefone = telefone,
                };
                Venda.DadosVenda.Emitente.EnderecoEmitente = vEnderecoEmitente;
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição de endereço do emitente: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Icms de um item da venda no modelo 00
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá o imposto
        /// </param>
        /// <param name="origem">
        /// Origem da mercadoria. Possíveis valores:
        /// "0": Nacional, exceto as indicadas nos códigos "3", "4", "5" e "8"
        /// "1": Estrangeira - Importação direta, exceto a indicada no código "6"
        /// "2": Estrangeira - Adquirida no mercado interno, exceto a indicada no código "7"
        /// "3": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 40% e inferior ou igual a 70%
        /// "4": Nacional, cuja produção tenha sido feita em conformidade com os processos produtivos básicos de que tratam 
        ///     as legislações citadas nos Ajustes
        /// "5": Nacional, mercadoria ou bem com Conteúdo de Importação inferior ou igual a 40%
        /// "6": Estrangeira - Importação direta, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "7": Estrangeira - Adquirida no mercado interno, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "8": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 70%
        /// </param>
        /// <param name="cst">
        /// Código de situção do Icms
        /// O valor deste parâmetro deve ser apenas o sufixo deste imposto. Por exemplo:00, 10, 20, 30, 40 ... 90
        /// </param>
        /// <param name="modalidadeDeterminacaoBaseCalculo">
        /// Modalidade de determinação da base de cálculo. "0": Margem Valor Agregado (%); "1": Pauta (Valor);"2": Preço Tabelado Máx. (valor); "3": Valor da operação.
        /// </param>
        /// <param name="valorBaseCalculo">
        /// Valor da base de cálculo do Icms
        /// </param>
        /// <param name="aliquota">
        /// Valor da aliquota do Icms
        /// </param>
        /// <param name="valorIcms">
        /// Valor do Icms
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIcms00(
            int numeroItem,
            OrigemProduto origem,
            string cst,
            string modalidadeDeterminacaoBaseCalculo,
            double valorBaseCalculo,
            double aliquota,
            double valorIcms)
        {
            if (!this.ValidarItem(numeroItem, "DefinirIcms"))
            {
                return false;
            }

            // O Cst deve ser 00
            if (cst != "00")
            {
                this.AdicionarErro("Código da situação da operação inválida. Valor permitido: 00. Valor recebido: " + cst, null);
                return false;
            }

            try
            {
                // Criar variável com Icms
                VoIcms00Nfe vIcms = new VoIcms00Nfe
                {
                    // Definir os valros do imposto
                    AliquotaIcms = aliquota,
                    Cst = cst,
                    ModalidadeBaseCalculo = modalidadeDeterminacaoBaseCalculo,
                    Origem = ((int)origem).ToString(),
                    ValorBaseCalculoIcms = valorBaseCalculo,
                    ValorIcms = valorIcms,
                };

                // Definir o Icms do produto
                int vIndiceItem = numeroItem - 1;

                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms = new VoIcmsNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms.Icms00 = vIcms;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro(" Definição do Icms (00) do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Icms de um item da venda no modelo 10
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá o imposto
        /// </param>
        /// <param name="cst">
        /// Código de situção do Icms. O valor deste campo deve ser apenas o sufixo do imposto. Por exemplo: 00, 10, 20
        /// </param>
        /// <param name="origem">
        /// Origem da mercadoria. Possíveis valores:
        /// "0": Nacional, exceto as indicadas nos códigos "3", "4", "5" e "8"
        /// "1": Estrangeira - Importação direta, exceto a indicada no código "6"
        /// "2": Estrangeira - Adquirida no mercado interno, exceto a indicada no código "7"
        /// "3": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 40% e inferior ou igual a 70%
        /// "4": Nacional, cuja produção tenha sido feita em conformidade com os processos produtivos básicos de que tratam 
        ///     as legislações citadas nos Ajustes
        /// "5": Nacional, mercadoria ou bem com Conteúdo de Importação inferior ou igual a 40%
        /// "6": Estrangeira - Importação direta, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "7": Estrangeira - Adquirida no mercado interno, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "8": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 70%
        /// </param>
        /// <param name="modalidadeBaseCalculo">
        /// Modalidade de determinação da base de cálculo. "0": Margem Valor Agregado (%); "1": Pauta (Valor);"2": Preço Tabelado Máx. (valor); "3": Valor da operação</param>
        /// <param name="valorBaseCalculoIcms">
        /// Valor da base de cálculo do Icms
        /// </param>
        /// <param name="aliquotaIcms">
        /// Valor da aliquota do Icms
        /// </param>
        /// <param name="modalidadeBaseCalculoSt">
        /// Modalidade de determinação da base de cálculo do Icms - Substituição tributária. "0": Preço Tabelado Máx.; "1": Lista Negativa (Valor);
        /// "2": Lista Positiva(Valor); "3": Lista Neutra (Valor); "4": Margem Valor Agregado (%); "5": Pauta (Valor).
        /// </param>
        /// <param name="valorBaseCalculoIcmsSt">
        /// Valor da base de cálculo do Icms - Substituição tributária.
        /// </param>
        /// <param name="aliquotaIcmsSt">
        /// Aliquota do Icms - Substituição tributária
        /// </param>
        /// <param name="percentualMargemValorAgregado">
        /// Valor percentual da margem de valor agregado. A margem de valor adicionado será informada no campo vBCST substituindo o preço médio ponderado a consumidor final.
        /// Quando o valor do MVA (valor agregado) for superior a 100%, a tag deverá ser informada com zero.
        /// </param>
        /// <param name="percentualReducaoBaseCalculoIcmsSt">
        /// Percentual da redução da base de cálculo do ICMS - Substituição tuibutária.
        /// </param>
        /// <param name="valorIcms">
        /// Valor do Icms
        /// </param>
        /// <param name="valorIcmsSt">
        /// Valor do Icms devido por substituição tributária
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIcms10(
            int numeroItem,
            string cst,
            OrigemProduto origem,
            string modalidadeBaseCalculo,
            double valorBaseCalculoIcms,
            double aliquotaIcms,
            string modalidadeBaseCalculoSt,
            double valorBaseCalculoIcmsSt,
            double aliquotaIcmsSt,
            double percentualMargemValorAgregado,
            double percentualReducaoBaseCalculoIcmsSt,
            double valorIcms,
            double valorIcmsSt)
        {
            if (!this.ValidarItem(numeroItem, "DefinirIcms"))
            {
                return false;
            }

            try
            {
                // Criar variável com Icms
                VoIcms10Nfe vIcms = new VoIcms10Nfe
                {
                    // Definir os valores do imposto
                    AliquotaIcms = aliquotaIcms,
                    AliquotaIcmsSt = aliquotaIcmsSt,
                    Cst = cst,
                    ModalidadeBaseCalculoIcms = modalidadeBaseCalculo,
                    ModalidadeBaseCalculoIcmsSt = modalidadeBaseCalculoSt,
                    Origem = ((int)origem).ToString(),
                    PercentualMargemValorAdicionado = percentualMargemValorAgregado,
                    PercentualReducaoBaseCalculoIcmsSt = percentualReducaoBaseCalculoIcmsSt,
                    ValorBaseCalculoIcms = valorBaseCalculoIcms,
                    ValorBaseCalculoIcmsSt = valorBaseCalculoIcmsSt,
                    ValorIcms = valorIcms,
                    ValorIcmsSt = valorIcmsSt,
                };

                // Definir o Icms do produto
                int vIndiceItem = numeroItem - 1;

                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms = new VoIcmsNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms.Icms10 = vIcms;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro(" Definição do Icms (10) do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Icms de um Item da venda no modelo 20
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá o imposto
        /// </param>
        /// <param name="origem">
        /// Origem da mercadoria. Possíveis valores:
        /// "0": Nacional, exceto as indicadas nos códigos "3", "4", "5" e "8"
        /// "1": Estrangeira - Importação direta, exceto a indicada no código "6"
        /// "2": Estrangeira - Adquirida no mercado interno, exceto a indicada no código "7"
        /// "3": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 40% e inferior ou igual a 70%
        /// "4": Nacional, cuja produção tenha sido feita em conformidade com os processos produtivos básicos de que tratam 
        ///     as legislações citadas nos Ajustes
        /// "5": Nacional, mercadoria ou bem com Conteúdo de Importação inferior ou igual a 40%
        /// "6": Estrangeira - Importação direta, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "7": Estrangeira - Adquirida no mercado interno, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "8": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 70%
        /// </param>
        /// <param name="cst">
        /// Código de situção do Icms. O Cst deve ser 20
        /// </param>
        /// <param name="modalidadeBaseCalculoIcms">
        /// Modalidade de determinação da base de cálculo do Icms
        /// </param>
        /// <param name="percentualReducaoBaseCalculoIcms">
        /// Percentual da redução da base de cálculo do Icms
        /// </param>
        /// <param name="valorBaseCalculoIcms">
        /// Valor da base de cálculo do Icms
        /// </param>
        /// <param name="aliquotaIcms">
        /// Valor da aliquota do Icms
        /// </param>
        /// <param name="valorIcms">
        /// Valor do Icms
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIcms20(
            int numeroItem,
            OrigemProduto origem,
            string cst,
            string modalidadeBaseCalculoIcms,
            double percentualReducaoBaseCalculoIcms,
            double valorBaseCalculoIcms,
            double aliquotaIcms,
            double valorIcms)
        {
            if (!this.ValidarItem(numeroItem, "DefinirIcms20"))
            {
                return false;
            }

            // O Cst deve ser 20
            if (cst != "20")
            {
                this.AdicionarErro("Código da situação da operação inválida. Valor permitido: 20. Valor recebido: " + cst, null);
                return false;
            }

            try
            {
                // Criar variável com Icms
                VoIcms20Nfe vIcms = new VoIcms20Nfe
                {
                    // Definir os valros do imposto
                    Origem = ((int)origem).ToString(),
                    Cst = cst,
                    ModalidadeBaseCalculoIcms = modalidadeBaseCalculoIcms,
                    PercentualReducaoBaseCalculoIcms = percentualReducaoBaseCalculoIcms,
                    ValorBaseCalculoIcms = valorBaseCalculoIcms,
                    AliquotaIcms = aliquotaIcms,
                    ValorIcms = valorIcms,
                };

                // Definir o Icms do produto
                int vIndiceItem = numeroItem - 1;
                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms = new VoIcmsNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms.Icms20 = vIcms;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do Icms (20) do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Icms de um item da venda no modelo 30
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá o imposto
        /// </param>
        /// <param name="origem">
        /// Origem da mercadoria. Possíveis valores:
        /// "0": Nacional, exceto as indicadas nos códigos "3", "4", "5" e "8"
        /// "1": Estrangeira - Importação direta, exceto a indicada no código "6"
        /// "2": Estrangeira - Adquirida no mercado interno, exceto a indicada no código "7"
        /// "3": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 40% e inferior ou igual a 70%
        /// "4": Nacional, cuja produção tenha sido feita em conformidade com os processos produtivos básicos de que tratam 
        ///     as legislações citadas nos Ajustes
        /// "5": Nacional, mercadoria ou bem com Conteúdo de Importação inferior ou igual a 40%
        /// "6": Estrangeira - Importação direta, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "7": Estrangeira - Adquirida no mercado interno, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "8": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 70%
        /// </param>
        /// <param name="cst">
        /// Código de situção do Icms
        /// O valor deste campo deve ser apenas o sufixo do imposto. Por exemplo: 00, 10, 20, 30, 40, 51 ,60, 70, 90
        /// </param>
        /// <param name="modalidadeBaseCalculoIcmsSt">
        /// Modalidade de determinação da base de cálculo do Icms - Substituição tributária. "0": Preço Tabelado Máx.; "1": Lista Negativa (Valor);
        /// "2": Lista Positiva(Valor); "3": Lista Neutra (Valor); "4": Margem Valor Agregado (%); "5": Pauta (Valor).
        /// </param>
        /// <param name="percentualMargemValorAdicionado">
        /// Valor percentual da margem de valor agregado. A margem de valor adicionado será informada no campo vBCST substituindo o preço médio ponderado a consumidor final.
        /// Quando o valor do MVA (valor agregado) for superior a 100%, a tag deverá ser informada com zero.
        /// </param>
        /// <param name="percentualReducaoBaseCalculoIcmsSt">
        /// Percentual da redução da base de cálculo do ICMS - Substituição tuibutária.
        /// </param>
        /// <param name="valorBaseCalculoIcmsSt">
        /// Valor da base de cálculo do Icms - Substituição tributária.
        /// </param>
        /// <param name="aliquotaIcmsSt">
        /// Aliquota do Icms - Substituição tributária
        /// </param>        
        /// <param name="valorIcmsSt">
        /// Valor do Icms devido por substituição tributária
        /// </param>
        /// <param name="valorIcmsDesonerado">
        /// Valor do Icms desonerado.
        /// </param>
        /// <param name="motivoDesoneracaoIcms">
        /// Código da situação do Icms desonerado do produto
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIcms30(
            int numeroItem,
            OrigemProduto origem,
            string cst,
            string modalidadeBaseCalculoIcmsSt,
            double percentualMargemValorAdicionado,
            double percentualReducaoBaseCalculoIcmsSt,
            double valorBaseCalculoIcmsSt,
            double aliquotaIcmsSt,
            double valorIcmsSt,
            double valorIcmsDesonerado,
            string motivoDesoneracaoIcms)
        {
            if (!this.ValidarItem(numeroItem, "DefinirIcms30"))
            {
                return false;
            }

            // O Cst deve ser 30
            if (cst != "30")
            {
                this.AdicionarErro("Código da situação da operação inválida. Valor permitido: 30. Valor recebido: " + cst, null);
                return false;
            }

            try
            {
                // Criar variável com Icms
                VoIcms30Nfe vIcms = new VoIcms30Nfe
                {
                    // Definir os valores do imposto
                    Origem = ((int)origem).ToString(),
                    Cst = cst,
                    ModalidadeBaseCalculoIcmsSt = modalidadeBaseCalculoIcmsSt,
                    PercentualMargemValorAdicionado = percentualMargemValorAdicionado,
                    PercentualReducaoBaseCalculoIcmsSt = percentualReducaoBaseCalculoIcmsSt,
                    ValorBaseCalculoIcmsSt = valorBaseCalculoIcmsSt,
                    AliquotaIcmsSt = aliquotaIcmsSt,
                    ValorIcmsSt = valorIcmsSt,
                    ValorIcmsDesonerado = valorIcmsDesonerado,
                    MotivoDesoneracaoIcms = motivoDesoneracaoIcms,
                };

                // Definir o Icms do produto
                int vIndiceItem = numeroItem - 1;

                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms = new VoIcmsNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms.Icms30 = vIcms;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do Icms (30) do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Icms de um Item da venda no modelo 40
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá o imposto
        /// </param>
        /// <param name="origem">
        /// Origem da mercadoria. Possíveis valores:
        /// "0": Nacional, exceto as indicadas nos códigos "3", "4", "5" e "8"
        /// "1": Estrangeira - Importação direta, exceto a indicada no código "6"
        /// "2": Estrangeira - Adquirida no mercado interno, exceto a indicada no código "7"
        /// "3": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 40% e inferior ou igual a 70%
        /// "4": Nacional, cuja produção tenha sido feita em conformidade com os processos produtivos básicos de que tratam 
        ///     as legislações citadas nos Ajustes
        /// "5": Nacional, mercadoria ou bem com Conteúdo de Importação inferior ou igual a 40%
        /// "6": Estrangeira - Importação direta, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "7": Estrangeira - Adquirida no mercado interno, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "8": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 70%
        /// </param>
        /// <param name="cst">
        /// Código de situção do Icms. 40, 41 ou 50
        /// O valor deste campo deve ser apenas o sufixo do imposto. Por exemplo: 00, 10, 20, 30, 40, 51 ,60, 70, 90.
        /// </param>
        /// <param name="valorIcmsDesonerado">
        /// Valor do Icms desonerado.
        /// </param>
        /// <param name="motivoDesoneracaoIcms">
        /// Código da situação do Icms desonerado do produto.
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIcms40(
            int numeroItem,
            OrigemProduto origem,
            string cst,
            double valorIcmsDesonerado,
            string motivoDesoneracaoIcms)
        {
            if (!this.ValidarItem(numeroItem, "DefinirIcms40"))
            {
                return false;
            }

            // O Cst deve ser 40, 41 ou 50
            if (cst != "40" && cst != "41" && cst != "50")
            {
                this.AdicionarErro("Código da situação da operação inválida. Valor permitido: 40. Valor recebido: " + cst, null);
                return false;
            }

            try
            {
                // Criar variável com Icms
                VoIcms40Nfe vIcms = new VoIcms40Nfe
                {
                    // Definir os valros do imposto
                    Origem = ((int)origem).ToString(),
                    Cst = cst,
                    ValorIcmsDesonerado = valorIcmsDesonerado,
                    MotivoDesoneracaoIcms = motivoDesoneracaoIcms,
                };

                // Definir o Icms do produto
                int vIndiceItem = numeroItem - 1;

                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms = new VoIcmsNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms.Icms40 = vIcms;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do Icms (40) do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Icms de um item da venda no modelo 51
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá o imposto
        /// </param>
        /// <param name="origem">
        /// Origem da mercadoria. Possíveis valores:
        /// "0": Nacional, exceto as indicadas nos códigos "3", "4", "5" e "8"
        /// "1": Estrangeira - Importação direta, exceto a indicada no código "6"
        /// "2": Estrangeira - Adquirida no mercado interno, exceto a indicada no código "7"
        /// "3": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 40% e inferior ou igual a 70%
        /// "4": Nacional, cuja produção tenha sido feita em conformidade com os processos produtivos básicos de que tratam 
        ///     as legislações citadas nos Ajustes
        /// "5": Nacional, mercadoria ou bem com Conteúdo de Importação inferior ou igual a 40%
        /// "6": Estrangeira - Importação direta, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "7": Estrangeira - Adquirida no mercado interno, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "8": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 70%
        /// </param>
        /// <param name="cst">
        /// Código de situção do Icms
        /// O valor deste campo deve ser apenas o sufixo do imposto. Por exemplo: 00, 10, 20, 30, 40, 51 ,60, 70, 90
        /// </param>
        /// <param name="modalidadeBaseCalculoIcms">
        /// Modalidade de determinação da base de cálculo. "0": Margem Valor Agregado (%); "1": Pauta (Valor);"2": Preço Tabelado Máx. (valor); "3": Valor da operação.
        /// </param>
        /// <param name="percentualReducaoBaseCalculoIcms">
        /// Percentual da redução da base de cálculo
        /// </param>
        /// <param name="valorBaseCalculoIcms">
        /// Valor da base de cálculo do Icms
        /// </param>
        /// <param name="aliquotaIcms">
        /// Aliquota do Icms.
        /// </param>
        /// <param name="valorIcmsOperacao">
        /// Valor do ICMS da operação.
        /// </param>
        /// <param name="percentualDiferimento">
        /// Percentual do diferimento do ICMS.
        /// </param>
        /// <param name="valorIcmsDiferido"> 
        /// Valor do Icms diferido.
        /// </param>
        /// <param name="valorIcms">
        /// Valor do Icms.
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIcms51(
            int numeroItem,
            OrigemProduto origem,
            string cst,
            string modalidadeBaseCalculoIcms,
            double percentualReducaoBaseCalculoIcms,
            double valorBaseCalculoIcms,
            double aliquotaIcms,
            double valorIcmsOperacao,
            double percentualDiferimento,
            double valorIcmsDiferido,
            double valorIcms)
        {
            if (!this.ValidarItem(numeroItem, "DefinirIcms51"))
            {
                return false;
            }

            // O Cst deve ser 51
            if (cst != "51")
            {
                this.AdicionarErro("Código da situação da operação inválida. Valor permitido: 51. Valor recebido: " + cst, null);
                return false;
            }

            try
            {
                // Criar variável com Icms
                VoIcms51Nfe vIcms = new VoIcms51Nfe
                {
                    // Definir os valros do imposto
                    Origem = ((int)origem).ToString(),
                    Cst = cst,
                    ModalidadeBaseCalculoIcms = modalidadeBaseCalculoIcms,
                    PercentualReducaoBaseCalculoIcms = percentualReducaoBaseCalculoIcms,
                    ValorBaseCalculoIcms = valorBaseCalculoIcms,
                    AliquotaIcms = aliquotaIcms,
                    ValorIcmsOperacao = valorIcmsOperacao,
                    PerecentualDiferimento = percentualDiferimento,
                    ValorIcmsDiferido = valorIcmsDiferido,
                    ValorIcms = valorIcms,
                };

                // Definir o Icms do produto
                int vIndiceItem = numeroItem - 1;

                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms = new VoIcmsNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms.Icms51 = vIcms;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do Icms (51) do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Icms de um Item da venda no modelo 60
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá o imposto
        /// </param>
        /// <param name="origem">
        /// Origem da mercadoria. Possíveis valores:
        /// "0": Nacional, exceto as indicadas nos códigos "3", "4", "5" e "8"
        /// "1": Estrangeira - Importação direta, exceto a indicada no código "6"
        /// "2": Estrangeira - Adquirida no mercado interno, exceto a indicada no código "7"
        /// "3": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 40% e inferior ou igual a 70%
        /// "4": Nacional, cuja produção tenha sido feita em conformidade com os processos produtivos básicos de que tratam 
        ///     as legislações citadas nos Ajustes
        /// "5": Nacional, mercadoria ou bem com Conteúdo de Importação inferior ou igual a 40%
        /// "6": Estrangeira - Importação direta, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "7": Estrangeira - Adquirida no mercado interno, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "8": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 70%
        /// </param>
        /// <param name="cst">
        /// Código de situção do Icms. O Cst deve ser 60.
        /// O valor deste campo deve ser apenas o sufixo do imposto. Por exemplo: 00, 10, 20, 30, 40, 51 ,60, 70, 90
        /// </param>
        /// <param name="valorBaseCalculoIcmsRetido">
        /// Valor base de cálculo do Icms retido
        /// </param>
        /// <param name="valorIcmsRetido">
        /// valor do Icms retido.
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIcms60(
            int numeroItem,
            OrigemProduto origem,
            string cst,
            double valorBaseCalculoIcmsRetido,
            double valorIcmsRetido)
        {
            if (!this.ValidarItem(numeroItem, "DefinirIcms60"))
            {
                return false;
            }

            // O Cst deve ser 60
            if (cst != "60")
            {
                this.AdicionarErro("Código da situação da operação inválida. Valor permitido: 60. Valor recebido: " + cst, null);
                return false;
            }

            try
            {
                // Criar variável com Icms
                VoIcms60Nfe vIcms = new VoIcms60Nfe
                {
                    // Definir os valros do imposto
                    Origem = ((int)origem).ToString(),
                    Cst = cst,
                    ValorBaseCalculoIcmsRetido = valorBaseCalculoIcmsRetido,
                    ValorIcmsRetido = valorIcmsRetido,
                };

                // Definir o Icms do produto
                int vIndiceItem = numeroItem - 1;
                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms = new VoIcmsNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms.Icms60 = vIcms;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do Icms (60) do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Icms de um Item da venda no modelo 70
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá o imposto
        /// </param>
        /// <param name="origem">
        /// Origem da mercadoria. Possíveis valores:
        /// "0": Nacional, exceto as indicadas nos códigos "3", "4", "5" e "8"
        /// "1": Estrangeira - Importação direta, exceto a indicada no código "6"
        /// "2": Estrangeira - Adquirida no mercado interno, exceto a indicada no código "7"
        /// "3": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 40% e inferior ou igual a 70%
        /// "4": Nacional, cuja produção tenha sido feita em conformidade com os processos produtivos básicos de que tratam 
        ///     as legislações citadas nos Ajustes
        /// "5": Nacional, mercadoria ou bem com Conteúdo de Importação inferior ou igual a 40%
        /// "6": Estrangeira - Importação direta, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "7": Estrangeira - Adquirida no mercado interno, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "8": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 70%
        /// </param>
        /// <param name="cst">
        /// Código de situção do Icms. O Cst deve ser 70
        /// O valor deste campo deve ser apenas o sufixo do imposto. Por exemplo: 00, 10, 20, 30, 40, 51 ,60, 70, 90
        /// </param>
        /// <param name="modalidadeBaseCalculoIcms">
        /// Modalidade de determinação da base de cálculo. "0": Margem Valor Agregado (%); "1": Pauta (Valor);"2": Preço Tabelado Máx. (valor); "3": Valor da operação.
        /// </param>
        /// <param name="percentualReducaoBaseCalculoIcms">
        /// Percentual da redução da base de cálculo
        /// </param>
        /// <param name="valorBaseCalculoIcms">
        /// Valor da base de cálculo do Icms
        /// </param>
        /// <param name="aliquotaIcms">
        /// Valor da aliquota do Icms
        /// </param>
        /// <param name="valorIcms">
        /// Valor do Icms
        /// </param>
        /// <param name="modalidadeBaseCalculoIcmsSt">
        /// Modalidade de determinação da base de cálculo do Icms - Substituição tributária. "0": Preço Tabelado Máx.; "1": Lista Negativa (Valor);
        /// "2": Lista Positiva(Valor); "3": Lista Neutra (Valor); "4": Margem Valor Agregado (%); "5": Pauta (Valor).
        /// </param>
        /// <param name="percentualMargemValorAdicionado">
        /// Valor percentual da margem de valor agregado. A margem de valor adicionado será informada no campo vBCST substituindo o preço médio ponderado a consumidor final.
        /// Quando o valor do MVA (valor agregado) for superior a 100%, a tag deverá ser informada com zero.
        /// </param>
        /// <param name="percentualReducaoBaseCalculoIcmsSt">
        /// Percentual da redução da base de cálculo do ICMS - Substituição tuibutária.
        /// </param>
        /// <param name="valorBaseCalculoIcmsSt">
        /// Valor da base de cálculo do Icms - Substituição tributária.
        /// </param>
        /// <param name="aliquotaIcmsSt">
        /// Aliquota do Icms - Substituição tributária
        /// </param>
        /// <param name="valorIcmsSt">
        /// Valor do Icms devido por substituição tributária
        /// </param>
        /// <param name="valorIcmsDesonerado">
        /// Valor do Icms desonerado.
        /// </param>
        /// <param name="motivoDesoneracaoIcms">
        /// Código da situação do Icms desonerado do produto.
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIcms70(
            int numeroItem,
            OrigemProduto origem,
            string cst,
            string modalidadeBaseCalculoIcms,
            double percentualReducaoBaseCalculoIcms,
            double valorBaseCalculoIcms,
            double aliquotaIcms,
            double valorIcms,
            string modalidadeBaseCalculoIcmsSt,
            double percentualMargemValorAdicionado,
            double percentualReducaoBaseCalculoIcmsSt,
            double valorBaseCalculoIcmsSt,
            double aliquotaIcmsSt,
            double valorIcmsSt,
            double valorIcmsDesonerado,
            string motivoDesoneracaoIcms)
        {
            if (!this.ValidarItem(numeroItem, "DefinirIcms70"))
            {
                return false;
            }

            // O Cst deve ser 70
            if (cst != "70")
            {
                this.AdicionarErro("Código da situação da operação inválida. Valor permitido: 70. Valor recebido: " + cst, null);
                return false;
            }

            try
            {
                // Criar variável com Icms
                VoIcms70Nfe vIcms = new VoIcms70Nfe
                {
                    // Definir os valros do imposto
                    Origem = ((int)origem).ToString(),
                    Cst = cst,
                    ModalidadeBaseCalculoIcms = modalidadeBaseCalculoIcms,
                    PercentualReducaoBaseCalculoIcms = percentualReducaoBaseCalculoIcms,
                    ValorBaseCalculoIcms = valorBaseCalculoIcms,
                    AliquotaIcms = aliquotaIcms,
                    ValorIcms = valorIcms,
                    ModalidadeBaseCalculoIcmsSt = modalidadeBaseCalculoIcmsSt,
                    PercentualMargemValorAdicionado = percentualMargemValorAdicionado,
                    PercentualReducaoBaseCalculoIcmsSt = percentualReducaoBaseCalculoIcmsSt,
                    ValorBaseCalculoIcmsSt = valorBaseCalculoIcmsSt,
                    AliquotaIcmsSt = aliquotaIcmsSt,
                    ValorIcmsSt = valorIcmsSt,
                    ValorIcmsDesonerado = valorIcmsDesonerado,
                    MotivoDesoneracaoIcms = motivoDesoneracaoIcms,
                };

                // Definir o Icms do produto
                int vIndiceItem = numeroItem - 1;
                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms = new VoIcmsNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms.Icms70 = vIcms;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do Icms (70) do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Icms de um Item da venda na situação 90
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá o imposto
        /// </param>
        /// <param name="origem">
        /// Origem da mercadoria. Possíveis valores:
        /// "0": Nacional, exceto as indicadas nos códigos "3", "4", "5" e "8"
        /// "1": Estrangeira - Importação direta, exceto a indicada no código "6"
        /// "2": Estrangeira - Adquirida no mercado interno, exceto a indicada no código "7"
        /// "3": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 40% e inferior ou igual a 70%
        /// "4": Nacional, cuja produção tenha sido feita em conformidade com os processos produtivos básicos de que tratam 
        ///     as legislações citadas nos Ajustes
        /// "5": Nacional, mercadoria ou bem com Conteúdo de Importação inferior ou igual a 40%
        /// "6": Estrangeira - Importação direta, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "7": Estrangeira - Adquirida no mercado interno, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "8": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 70%
        /// </param>
        /// <param name="cst">
        /// Código de situção do Icms. O Cst deve ser 90
        /// O valor deste campo deve ser apenas o sufixo do imposto. Por exemplo: 00, 10, 20, 30, 40, 51 ,60, 70, 90
        /// </param>
        /// <param name="modalidadeBaseCalculoIcms">
        /// Modalidade de determinação da base de cálculo. "0": Margem Valor Agregado (%); "1": Pauta (Valor);"2": Preço Tabelado Máx. (valor); "3": Valor da operação.
        /// </param>
        /// <param name="valorBaseCalculoIcms">
        /// Valor da base de cálculo do Icms
        /// </param>
        /// <param name="percentualReducaoBaseCalculoIcms">
        /// Percentual da redução da base de cálculo do Icms
        /// </param>
        /// <param name="aliquotaIcms">
        /// Aliquota do Icms.
        /// </param>
        /// <param name="valorIcms">
        /// Valor do Icms.
        /// </param>
        /// <param name="modalidadeBaseCalculoIcmsSt">
        /// Modalidade de determinação da base de cálculo do Icms - Substituição tributária. "0": Preço Tabelado Máx.; "1": Lista Negativa (Valor);
        /// "2": Lista Positiva(Valor); "3": Lista Neutra (Valor); "4": Margem Valor Agregado (%); "5": Pauta (Valor).
        /// </param>
        /// <param name="percentualMargemValorAdicionado">
        /// Valor percentual da margem de valor agregado. A margem de valor adicionado será informada no campo vBCST substituindo o preço médio ponderado a consumidor final.
        /// Quando o valor do MVA (valor agregado) for superior a 100%, a tag deverá ser informada com zero.
        /// </param>
        /// <param name="percentualReducaoBaseCalculoIcmsSt">
        /// Percentual da redução da base de cálculo do ICMS - Substituição tuibutária.
        /// </param>
        /// <param name="valorBaseCalculoIcmsSt">
        /// Valor da base de cálculo do Icms - Substituição tributária.
        /// </param>
        /// <param name="aliquotaIcmsSt">
        /// Aliquota do Icms - Substituição tributária
        /// </param>
        /// <param name="valorIcmsSt">
        /// Valor do Icms devido por substituição tributária
        /// </param>
        /// <param name="valorIcmsDesonerado">
        /// Valor do Icms desonerado.
        /// </param>
        /// <param name="motivoDesoneracaoIcms">
        /// Código da situação do Icms desonerado do produto
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIcms90(
            int numeroItem,
            OrigemProduto origem,
            string cst,
            string modalidadeBaseCalculoIcms,
            double valorBaseCalculoIcms,
            double percentualReducaoBaseCalculoIcms,
            double aliquotaIcms,
            double valorIcms,
            string modalidadeBaseCalculoIcmsSt,
            double percentualMargemValorAdicionado,
            double percentualReducaoBaseCalculoIcmsSt,
            double valorBaseCalculoIcmsSt,
            double aliquotaIcmsSt,
            double valorIcmsSt,
            double valorIcmsDesonerado,
            string motivoDesoneracaoIcms)
        {
            if (!this.ValidarItem(numeroItem, "DefinirIcms90"))
            {
                return false;
            }

            // O Cst deve ser 90
            if (cst != "90")
            {
                this.AdicionarErro("Código da situação da operação inválida. Valor permitido: 90. Valor recebido: " + cst, null);
                return false;
            }

            try
            {
                // Criar variável com Icms
                VoIcms90Nfe vIcms = new VoIcms90Nfe
                {
                    // Definir os valros do imposto
                    Origem = ((int)origem).ToString(),
                    Cst = cst,
                    ModalidadeBaseCalculoIcms = modalidadeBaseCalculoIcms,
                    ValorBaseCalculoIcms = valorBaseCalculoIcms,
                    PercentualReducaoBaseCalculoIcms = percentualReducaoBaseCalculoIcms,
                    AliquotaIcms = aliquotaIcms,
                    ValorIcms = valorIcms,
                    ModalidadeBaseCalculoIcmsSt = modalidadeBaseCalculoIcmsSt,
                    PercentualMargemValorAdicionado = percentualMargemValorAdicionado,
                    PercentualReducaoBaseCalculoIcmsSt = percentualReducaoBaseCalculoIcmsSt,
                    ValorBaseCalculoIcmsSt = valorBaseCalculoIcmsSt,
                    AliquotaIcmsSt = aliquotaIcmsSt,
                    ValorIcmsSt = valorIcmsSt,
                    ValorIcmsDesonerado = valorIcmsDesonerado,
                    MotivoDesoneracaoIcms = motivoDesoneracaoIcms,
                };

                // Definir o Icms do produto
                int vIndiceItem = numeroItem - 1;

                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms = new VoIcmsNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms.Icms90 = vIcms;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do Icms (90) do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Icms do simples nacional de um item da venda na situação 101
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá o imposto
        /// </param>
        /// <param name="csosn">
        /// CSOSN
        /// </param>
        /// <param name="origem">
        /// Origem da mercadoria. Possíveis valores:
        /// "0": Nacional, exceto as indicadas nos códigos "3", "4", "5" e "8"
        /// "1": Estrangeira - Importação direta, exceto a indicada no código "6"
        /// "2": Estrangeira - Adquirida no mercado interno, exceto a indicada no código "7"
        /// "3": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 40% e inferior ou igual a 70%
        /// "4": Nacional, cuja produção tenha sido feita em conformidade com os processos produtivos básicos de que tratam 
        ///     as legislações citadas nos Ajustes
        /// "5": Nacional, mercadoria ou bem com Conteúdo de Importação inferior ou igual a 40%
        /// "6": Estrangeira - Importação direta, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "7": Estrangeira - Adquirida no mercado interno, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "8": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 70%
        /// </param>
        /// <param name="percentualCreditoSn">
        /// Percentual de crédito do Simples Nacional.
        /// </param>
        /// <param name="valorCreditoIcmsSn">
        /// Valor do crédito de Icms do Simples Nacional.
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIcmsSn101(
            int numeroItem,
            string csosn,
            OrigemProduto origem,
            double percentualCreditoSn,
            double valorCreditoIcmsSn)
        {
            if (!this.ValidarItem(numeroItem, "DefinirIcmsSn101"))
            {
                return false;
            }

            // O Csson deve ser 101 pois é a única opção
            if (csosn != "101")
            {
                this.AdicionarErro("Código da situação da operação no simples nacional inválida. Valor permitido: 101. Valor recebido: " + csosn, null);
                return false;
            }

            try
            {
                // Criar variável com Icms
                VoIcmsSn101Nfe vIcms = new VoIcmsSn101Nfe
                {
                    // Definir os valros do imposto
                    Csosn = csosn,
                    Origem = ((int)origem).ToString(),
                    PercentualCreditoSn = percentualCreditoSn,
                    ValorCreditoIcmsSn = valorCreditoIcmsSn,
                };

                // Definir o Icms do produto
                int vIndiceItem = numeroItem - 1;

                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms = new VoIcmsNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms.IcmsSn101 = vIcms;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro(" Definição do Icms (101) do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Icms de um item da venda do simples nacional na situação 102, 103, 300 ou 400
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá o imposto
        /// </param>
        /// <param name="csosn">
        /// CSOSN
        /// </param>
        /// <param name="origem">
        /// Origem da mercadoria. Possíveis valores:
        /// "0": Nacional, exceto as indicadas nos códigos "3", "4", "5" e "8"
        /// "1": Estrangeira - Importação direta, exceto a indicada no código "6"
        /// "2": Estrangeira - Adquirida no mercado interno, exceto a indicada no código "7"
        /// "3": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 40% e inferior ou igual a 70%
        /// "4": Nacional, cuja produção tenha sido feita em conformidade com os processos produtivos básicos de que tratam 
        ///     as legislações citadas nos Ajustes
        /// "5": Nacional, mercadoria ou bem com Conteúdo de Importação inferior ou igual a 40%
        /// "6": Estrangeira - Importação direta, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "7": Estrangeira - Adquirida no mercado interno, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "8": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 70%
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIcmsSn102(
            int numeroItem,
            string csosn,
            OrigemProduto origem)
        {
            if (!this.ValidarItem(numeroItem, "DefinirIcmsSn102"))
            {
                return false;
            }

            // O Csosn deve ser 102, 103, 300 ou 400
            if (!"102,103,300,400".Contains(csosn))
            {
                this.AdicionarErro("Código da situação da operação no simples nacional inválida. Valores permitidos: 102,103,300,400. Valor recebido: " + csosn, null);
                return false;
            }

            try
            {
                // Criar variável com Icms
                VoIcmsSn102Nfe vIcms = new VoIcmsSn102Nfe
                {
                    // Definir os valros do imposto
                    Csosn = csosn,
                    Origem = ((int)origem).ToString(),
                };

                // Definir o Icms do produto
                int vIndiceItem = numeroItem - 1;

                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms = new VoIcmsNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms.IcmsSn102 = vIcms;
                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro(" Definição do Icms (102) do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Icms do simples nacional de um item da venda na situação 201
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá o imposto
        /// </param>
        /// <param name="origem">
        /// Origem da mercadoria. Possíveis valores:
        /// "0": Nacional, exceto as indicadas nos códigos "3", "4", "5" e "8"
        /// "1": Estrangeira - Importação direta, exceto a indicada no código "6"
        /// "2": Estrangeira - Adquirida no mercado interno, exceto a indicada no código "7"
        /// "3": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 40% e inferior ou igual a 70%
        /// "4": Nacional, cuja produção tenha sido feita em conformidade com os processos produtivos básicos de que tratam 
        ///     as legislações citadas nos Ajustes
        /// "5": Nacional, mercadoria ou bem com Conteúdo de Importação inferior ou igual a 40%
        /// "6": Estrangeira - Importação direta, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "7": Estrangeira - Adquirida no mercado interno, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "8": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 70%
        /// </param>
        /// <param name="csosn">
        /// CSOSN.  No modelo 201 o valor deve ser 201
        /// </param>
        /// <param name="modalidadeBaseCalculoIcmsSt">
        /// Modalidade de determinação da base de cálculo do Icms - Substituição tributária. "0": Preço Tabelado Máx.; "1": Lista Negativa (Valor);
        /// "2": Lista Positiva(Valor); "3": Lista Neutra (Valor); "4": Margem Valor Agregado (%); "5": Pauta (Valor).
        /// </param>
        /// <param name="percentualMargemValorAdicionado">
        /// Valor percentual da margem de valor agregado. A margem de valor adicionado será informada no campo vBCST substituindo o preço médio ponderado a consumidor final.
        /// Quando o valor do MVA (valor agregado) for superior a 100%, a tag deverá ser informada com zero.
        /// </param>
        /// <param name="percentualReducaoBaseCalculoIcmsSt">
        /// Percentual da redução da base de cálculo do ICMS - Substituição tuibutária.
        /// </param>
        /// <param name="valorBaseCalculoIcmsSt">
        /// Valor da base de cálculo do Icms - Substituição tributária.
        /// </param>
        /// <param name="aliquotaIcmsSt">
        /// Aliquota do Icms - Substituição tributária.
        /// </param>
        /// <param name="valorIcmsSt">
        /// Valor do Icms devido por substituição tributária
        /// </param>
        /// <param name="percentualCreditoSn">
        /// Percentual de crédito do Simples Nacional.
        /// </param>
        /// <param name="valorCreditoIcmsSn">
        /// Valor do crédito de Icms do Simples Nacional.
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIcmsSn201(
            int numeroItem,
            OrigemProduto origem,
            string csosn,
            string modalidadeBaseCalculoIcmsSt,
            double percentualMargemValorAdicionado,
            double percentualReducaoBaseCalculoIcmsSt,
            double valorBaseCalculoIcmsSt,
            double aliquotaIcmsSt,
            double valorIcmsSt,
            double percentualCreditoSn,
            double valorCreditoIcmsSn)
        {
            if (!this.ValidarItem(numeroItem, "DefinirIcmsSn201"))
            {
                return false;
            }

            // O Csson deve ser 201
            if (csosn != "201")
            {
                this.AdicionarErro("Código da situação da operação no simples nacional inválida. Valor permitido: 201. Valor recebido: " + csosn, null);
                return false;
            }

            try
            {
                // Criar variável com Icms
                VoIcmsSn201Nfe vIcms = new VoIcmsSn201Nfe
                {
                    // Definir os valros do imposto
                    Csosn = csosn,
                    Origem = ((int)origem).ToString(),
                    PerecentualCreditoSn = percentualCreditoSn,
                    ValorCreditoIcmsSn = valorCreditoIcmsSn,
                    AliquotaIcmsSt = aliquotaIcmsSt,
                    ModalidadeBaseCalculoIcmsSt = modalidadeBaseCalculoIcmsSt,
                    PercentualMargemValorAdicionado = percentualMargemValorAdicionado,
                    PercentualReducaoBaseCalculoIcmsSt = percentualReducaoBaseCalculoIcmsSt,
                    ValorBaseCalculoIcmsSt = valorBaseCalculoIcmsSt,
                    ValorIcmsSt = valorIcmsSt
                };

                // Definir o Icms do produto
                int vIndiceItem = numeroItem - 1;

                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms = new VoIcmsNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms.IcmsSn201 = vIcms;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro(" Definição do Icms (201) do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Icms do simples nacional de um item da venda na situação 202 ou 203
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá o imposto
        /// </param>
        /// <param name="origem">
        /// Origem da mercadoria. Possíveis valores:
        /// "0": Nacional, exceto as indicadas nos códigos "3", "4", "5" e "8"
        /// "1": Estrangeira - Importação direta, exceto a indicada no código "6"
        /// "2": Estrangeira - Adquirida no mercado interno, exceto a indicada no código "7"
        /// "3": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 40% e inferior ou igual a 70%
        /// "4": Nacional, cuja produção tenha sido feita em conformidade com os processos produtivos básicos de que tratam 
        ///     as legislações citadas nos Ajustes
        /// "5": Nacional, mercadoria ou bem com Conteúdo de Importação inferior ou igual a 40%
        /// "6": Estrangeira - Importação direta, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "7": Estrangeira - Adquirida no mercado interno, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "8": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 70%
        /// </param>
        /// <param name="csosn">
        /// CSOSN. No modelo 202 o valor deve ser 202. No modelo 203 o valor deve ser 203.
        /// </param>
        /// <param name="modalidadeBaseCalculoIcmsSt">
        /// Modalidade de determinação da base de cálculo do Icms - Substituição tributária. "0": Preço Tabelado Máx.; "1": Lista Negativa (Valor);
        /// "2": Lista Positiva(Valor); "3": Lista Neutra (Valor); "4": Margem Valor Agregado (%); "5": Pauta (Valor).
        /// </param>
        /// <param name="percentualMargemValorAdicionado">
        /// Valor percentual da margem de valor agregado. A margem de valor adicionado será informada no campo vBCST substituindo o preço médio ponderado a consumidor final.
        /// Quando o valor do MVA (valor agregado) for superior a 100%, a tag deverá ser informada com zero.
        /// </param>
        /// <param name="percentualReducaoBaseCalculoIcmsSt">
        /// Percentual da redução da base de cálculo do ICMS - Substituição tuibutária.
        /// </param>
        /// <param name="valorBaseCalculoIcmsSt">
        /// Valor da base de cálculo do Icms - Substituição tributária.
        /// </param>
        /// <param name="aliquotaIcmsSt">
        /// Aliquota do Icms - Substituição tributária.
        /// </param>
        /// <param name="valorIcmsSt">
        /// Valor do Icms devido por substituição tributária
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIcmsSn202(
            int numeroItem,
            OrigemProduto origem,
            string csosn,
            string modalidadeBaseCalculoIcmsSt,
            double percentualMargemValorAdicionado,
            double percentualReducaoBaseCalculoIcmsSt,
            double valorBaseCalculoIcmsSt,
            double aliquotaIcmsSt,
            double valorIcmsSt)
        {
            if (!this.ValidarItem(numeroItem, "DefinirIcmsSn202"))
            {
                return false;
            }

            // O Csson deve ser 202 ou 203
            if (csosn != "202" && csosn != "203")
            {
                this.AdicionarErro("Código da situação da operação no simples nacional inválida. Valor permitido: 202 ou 203. Valor recebido: " + csosn, null);
                return false;
            }

            try
            {
                // Criar variável com Icms
                VoIcmsSn202Nfe vIcms = new VoIcmsSn202Nfe
                {
                    // Definir os valros do imposto
                    Origem = ((int)origem).ToString(),
                    Csosn = csosn,
                    ModalidadeBaseCalculoIcmsSt = modalidadeBaseCalculoIcmsSt,
                    AliquotaIcmsSt = aliquotaIcmsSt,
                    ValorBaseCalculoIcmsSt = valorBaseCalculoIcmsSt,
                    PercentualMargemValorAdicionado = percentualMargemValorAdicionado,
                    PercentualReducaoBaseCalculoIcmsSt = percentualReducaoBaseCalculoIcmsSt,
                    ValorIcmsSt = valorIcmsSt
                };

                // Definir o Icms do produto
                int vIndiceItem = numeroItem - 1;
                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms = new VoIcmsNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms.IcmsSn202 = vIcms;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro(" Definição do Icms (202) do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Icms do simples nacional de um item da venda na situação 500
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá o imposto
        /// </param>
        /// <param name="csosn">
        /// CSOSN
        /// </param>
        /// <param name="origem">
        /// Origem da mercadoria. Possíveis valores:
        /// "0": Nacional, exceto as indicadas nos códigos "3", "4", "5" e "8"
        /// "1": Estrangeira - Importação direta, exceto a indicada no código "6"
        /// "2": Estrangeira - Adquirida no mercado interno, exceto a indicada no código "7"
        /// "3": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 40% e inferior ou igual a 70%
        /// "4": Nacional, cuja produção tenha sido feita em conformidade com os processos produtivos básicos de que tratam 
        ///     as legislações citadas nos Ajustes
        /// "5": Nacional, mercadoria ou bem com Conteúdo de Importação inferior ou igual a 40%
        /// "6": Estrangeira - Importação direta, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "7": Estrangeira - Adquirida no mercado interno, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "8": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 70%
        /// </param>
        /// <param name="valorBaseCalculoIcmsRetido">
        /// Valor base de cálculo do Icms retido.
        /// </param>
        /// <param name="valorIcmsRetido">
        /// Valor do Icms retido
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIcmsSn500(
            int numeroItem,
            string csosn,
            OrigemProduto origem,
            double valorBaseCalculoIcmsRetido,
            double valorIcmsRetido)
        {
            if (!this.ValidarItem(numeroItem, "DefinirIcmsSn500"))
            {
                return false;
            }

            // O Csson deve ser 500 pois é a única opção
            if (csosn != "500")
            {
                this.AdicionarErro("Código da situação da operação no simples nacional inválida. Valor permitido: 500. Valor recebido: " + csosn, null);
                return false;
            }

            try
            {
                // Criar variável com Icms
                VoIcmsSn500Nfe vIcms = new VoIcmsSn500Nfe
                {
                    // Definir os valros do imposto
                    Origem = ((int)origem).ToString(),
                    Csosn = csosn,
                    ValorBaseCalculoIcmsRetido = valorBaseCalculoIcmsRetido,
                    ValorIcmsRetido = valorIcmsRetido,                    
                };

                // Definir o Icms do produto
                int vIndiceItem = numeroItem - 1;
                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms = new VoIcmsNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms.IcmsSn500 = vIcms;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro(" Definição do Icms (500) do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Icms do simples nacional de um item da venda na situação 900.
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá o imposto
        /// </param>
        /// <param name="origem">
        /// Origem da mercadoria. Possíveis valores:
        /// "0": Nacional, exceto as indicadas nos códigos "3", "4", "5" e "8"
        /// "1": Estrangeira - Importação direta, exceto a indicada no código "6"
        /// "2": Estrangeira - Adquirida no mercado interno, exceto a indicada no código "7"
        /// "3": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 40% e inferior ou igual a 70%
        /// "4": Nacional, cuja produção tenha sido feita em conformidade com os processos produtivos básicos de que tratam 
        ///     as legislações citadas nos Ajustes
        /// "5": Nacional, mercadoria ou bem com Conteúdo de Importação inferior ou igual a 40%
        /// "6": Estrangeira - Importação direta, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "7": Estrangeira - Adquirida no mercado interno, sem similar nacional, constante em lista de Resolução CAMEX e gás natural
        /// "8": Nacional, mercadoria ou bem com Conteúdo de Importação superior a 70%
        /// </param>
        /// <param name="csosn">
        /// CSOSN
        /// </param>
        /// <param name="modalidadeBaseCalculoIcms">
        /// Modalidade de determinação da base de cálculo. "0": Margem Valor Agregado (%); "1": Pauta (Valor);"2": Preço Tabelado Máx. (valor); "3": Valor da operação.
        /// </param>
        /// <param name="valorBaseCalculoIcms">
        /// Valor da base de cálculo do Icms
        /// </param>
        /// <param name="percentualReducaoBaseCalculoIcms">
        /// Percentual da redução da base de cálculo do Icms
        /// </param>
        /// <param name="aliquotaIcms">
        /// Aliquota do Icms.
        /// </param>
        /// <param name="valorIcms">
        /// Valor do Icms.
        /// </param>
        /// <param name="modalidadeBaseCalculoIcmsSt">
        /// Modalidade de determinação da base de cálculo do Icms - Substituição tributária. "0": Preço Tabelado Máx.; "1": Lista Negativa (Valor);
        /// "2": Lista Positiva(Valor); "3": Lista Neutra (Valor); "4": Margem Valor Agregado (%); "5": Pauta (Valor).
        /// </param>
        /// <param name="percentualMargemValorAdicionado">
        /// Valor percentual da margem de valor agregado. A margem de valor adicionado será informada no campo vBCST substituindo o preço médio ponderado a consumidor final.
        /// Quando o valor do MVA (valor agregado) for superior a 100%, a tag deverá ser informada com zero.
        /// </param>
        /// <param name="percentualReducaoBaseCalculoIcmsSt">
        /// Percentual da redução da base de cálculo do ICMS - Substituição tuibutária.
        /// </param>
        /// <param name="valorBaseCalculoIcmsSt">
        /// Valor da base de cálculo do Icms - Substituição tributária.
        /// </param>
        /// <param name="aliquotaIcmsSt">
        /// Aliquota do Icms - Substituição tributária
        /// </param>
        /// <param name="valorIcmsSt">
        /// Valor do Icms devido por substituição tributária
        /// </param>
        /// <param name="percentualCreditoSn">
        /// Percentual de crédito do Simples Nacional.
        /// </param>
        /// <param name="valorCreditoIcmsSn">
        /// Valor do crédito de Icms do Simples Nacional.
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIcmsSn900(
            int numeroItem,
            OrigemProduto origem,
            string csosn,
            string modalidadeBaseCalculoIcms,
            double valorBaseCalculoIcms,
            double percentualReducaoBaseCalculoIcms,
            double aliquotaIcms,
            double valorIcms,
            string modalidadeBaseCalculoIcmsSt,
            double percentualMargemValorAdicionado,
            double percentualReducaoBaseCalculoIcmsSt,
            double valorBaseCalculoIcmsSt,
            double aliquotaIcmsSt,
            double valorIcmsSt,
            double percentualCreditoSn,
            double valorCreditoIcmsSn)
        {
            if (!this.ValidarItem(numeroItem, "DefinirIcmsSn900"))
            {
                return false;
            }

            // O Csson deve ser 900
            if (csosn != "900")
            {
                this.AdicionarErro("Código da situação da operação no simples nacional inválida. Valor permitido: 900. Valor recebido: " + csosn, null);
                return false;
            }

            try
            {
                // Criar variável com Icms
                VoIcmsSn900Nfe vIcms = new VoIcmsSn900Nfe
                {

                    // Definir os valros do imposto
                    Origem = ((int)origem).ToString(),
                    Csosn = csosn,
                    ModalidadeBaseCalculoIcms = modalidadeBaseCalculoIcms,                    
                    AliquotaIcms = aliquotaIcms,
                    PercentualReducaoBaseCalculoIcms = percentualReducaoBaseCalculoIcms,
                    ValorBaseCalculoIcms = valorBaseCalculoIcms,
                    ValorIcms = valorIcms,
                    ModalidadeBaseCalculoIcmsSt = modalidadeBaseCalculoIcmsSt,
                    PercentualMargemValorAdicionado = percentualMargemValorAdicionado,
                    PercentualReducaoBaseCalculoIcmsSt = percentualReducaoBaseCalculoIcmsSt,
                    AliquotaIcmsSt = aliquotaIcmsSt,
                    ValorBaseCalculoIcmsSt = valorBaseCalculoIcmsSt,
                    ValorIcmsSt = valorIcmsSt,
                    PercentualCreditoSn = percentualCreditoSn,
                    ValorCreditoIcmsSn = valorCreditoIcmsSn
                };

                // Definir o Icms do produto
                int vIndiceItem = numeroItem - 1;

                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms = new VoIcmsNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Icms.IcmsSn900 = vIcms;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro(" Definição do Icms (900) do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Pis pela aliquota de um item da venda 
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá os impostos
        /// </param>
        /// <param name="cst">
        /// Código da situação do Pis.
        /// </param>
        /// <param name="valorBaseCalculo">
        /// Valor da base de cálculo
        /// </param>
        /// <param name="aliquotaPis">
        /// Valor da aliquota do Pis
        /// </param>
        /// <param name="valorPis">
        /// Valor do Pis
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirPisAliq(
            int numeroItem,
            string cst,
            double valorBaseCalculo,
            double aliquotaPis,
            double valorPis)
        {
            if (!this.ValidarItem(numeroItem, "DefinirPisAliq"))
            {
                return false;
            }

            // O Cst deve ser 01 ou 02
            if (cst != "01" && cst != "02")
            {
                this.AdicionarErro("Código da situação da operação inválida. Valores permitidos: 01 e 02. Valor recebido: " + cst, null);
                return false;
            }

            try
            {
                // Criar variável com Pis
                VoPisAliqNfe vPis = new VoPisAliqNfe
                {
                    // Definir os valros do imposto
                    Cst = cst,
                    ValorBaseCalculo = valorBaseCalculo,
                    AliquotaPis = aliquotaPis,
                    ValorPis = valorPis,
                };

                // Definir o Pis do produto
                int vIndiceItem = numeroItem - 1;
                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Pis == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Pis = new VoPisNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Pis.PisAliq = vPis;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do PIS Aliq do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Pis pela quantidade de um item da venda 
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá os impostos
        /// </param>
        /// <param name="cst">
        /// Código da situação do Pis.
        /// </param>
        /// <param name="quantidadeVendida">
        /// Quantidade vendida
        /// </param>
        /// <param name="aliquotaReais">
        /// Valor da aliquota do Pis em Reais
        /// </param>
        /// <param name="valorPis">
        /// Valor do Pis
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirPisQtde(
            int numeroItem,
            string cst,
            double quantidadeVendida,
            double aliquotaReais,
            double valorPis)
        {
            if (!this.ValidarItem(numeroItem, "DefinirPisQtde"))
            {
                return false;
            }

            // O Cst deve ser 03
            if (cst != "03")
            {
                this.AdicionarErro("Código da situação da operação inválida. Valor permitido: 03. Valor recebido: " + cst, null);
                return false;
            }

            try
            {
                // Criar variável com Pis
                VoPisQtdeNfe vPis = new VoPisQtdeNfe
                {
                    // Definir os valros do imposto
                    Cst = cst,
                    QuantidadeVendida = quantidadeVendida,
                    AliquotaReais = aliquotaReais,
                    ValorPis = valorPis,
                };

                // Definir o Pis do produto
                int vIndiceItem = numeroItem - 1;
                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Pis == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Pis = new VoPisNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Pis.PisQtde = vPis;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do PIS Qtde do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Pis. Pis não tributado de um item da venda 
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá os impostos
        /// </param>
        /// <param name="cst">
        /// Código da situação do Pis
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirPisNt(
            int numeroItem,
            string cst)
        {
            if (!this.ValidarItem(numeroItem, "DefinirPisNt"))
            {
                return false;
            }

            // O Cst deve ser de 04 a 09
            if (cst != "04" && cst != "05" && cst != "06" && cst != "07" && cst != "08" && cst != "09")
            {
                this.AdicionarErro("Código da situação da operação inválida. Valores permitidos: 04, 05, 06, 07, 08 e 09. Valor recebido: " + cst, null);
                return false;
            }

            try
            {
                // Criar variável com Pis
                VoPisNaoTributadoNfe vPis = new VoPisNaoTributadoNfe
                {
                    // Definir os valros do imposto
                    Cst = cst
                };

                // Definir o Pis do produto
                int vIndiceItem = numeroItem - 1;
                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Pis == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Pis = new VoPisNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Pis.PisNt = vPis;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do PIS NT do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Pis de outras operações a uma determinada aliquota de um item da venda 
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá os impostos
        /// </param>
        /// <param name="cst">
        /// Código da situação do Pis
        /// </param>
        /// <param name="valorBaseCalculo">
        /// Valor da base de cálculo
        /// </param>
        /// <param name="aliquotaPis">
        /// Valor da aliquota do Pis
        /// </param>
        /// <param name="quantidadeVendida">
        /// Quantidade vendida
        /// </param>
        /// <param name="aliquotaReais">
        /// Valor da aliquota do Pis em Reais
        /// </param>
        /// <param name="valorPis">
        /// Valor do Pis
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirPisOutr(
            int numeroItem,
            string cst,
            double valorBaseCalculo,
            double aliquotaPis,
            double quantidadeVendida,
            double aliquotaReais,
            double valorPis)
        {
            if (!this.ValidarItem(numeroItem, "DefinirPisOutr"))
            {
                return false;
            }

            // O Cst deve ser 49-56 ou 60-67 ou 70-75 ou 98-99
            if (cst != "49" && cst != "50" && cst != "51" && cst != "52" && cst != "53" && cst != "54" && cst != "55"
                && cst != "56" && cst != "60" && cst != "61" && cst != "62" && cst != "63" && cst != "64" && cst != "65"
                && cst != "66" && cst != "67" && cst != "70" && cst != "71" && cst != "72" && cst != "73"
                && cst != "74" && cst != "75" && cst != "98" && cst != "99")
            {
                this.AdicionarErro("Código da situação da operação inválida. Valores permitidos: 49, 50, 51, 52, 53, 54, 55, 56, 60, 61, 62, 63, 64, 65, 66, 67, 70, 71, 72, 73, 74, 75, 98 e 99. Valor recebido: " + cst, null);
                return false;
            }

            try
            {
                // Criar variável com Pis
                VoPisOutrNfe vPis = new VoPisOutrNfe
                {
                    // Definir os valros do imposto
                    Cst = cst,
                    ValorBaseCalculo = valorBaseCalculo,
                    AliquotaPis = aliquotaPis,
                    QuantidadeVendida = quantidadeVendida,
                    AliquotaReais = aliquotaReais,
                    ValorPis = valorPis,
                };

                // Definir o Pis do produto
                int vIndiceItem = numeroItem - 1;

                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Pis == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Pis = new VoPisNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Pis.PisOutr = vPis;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do PIS de outras operações do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Pis Substituição tributária
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá os impostos
        /// </param>
        /// <param name="valorBaseCalculo">
        /// Valor da base de cálculo da substituição tributária
        /// </param>
        /// <param name="aliquotaPis">
        /// Valor da aliquota do Pis da substituição tributária
        /// </param>
        /// <param name="quantidadeVendida">
        /// Quantidade vendida
        /// </param>
        /// <param name="aliquotaReais">
        /// Valor da aliquota do Pis em Reais da substituição tributária
        /// </param>
        /// <param name="valor">
        /// Valor do Pis da substituição tributária
        /// </param>
        internal bool DefinirPisSt(
            int numeroItem,
            double valorBaseCalculo,
            double aliquotaPis,
            double quantidadeVendida,
            double aliquotaReais,
            double valor)
        {
            if (!this.ValidarItem(numeroItem, "DefinirPisSt"))
            {
                return false;
            }

            try
            {
                VoPisStNfe vPisSt = new VoPisStNfe
                {
                    ValorBaseCalculo = valorBaseCalculo,
                    AliquotaPis = aliquotaPis,
                    QuantidadeVendida = quantidadeVendida,
                    AliquotaReais = aliquotaReais,
                    Valor = valor
                };

                this.Venda.DadosVenda.Itens[numeroItem - 1].Imposto.PisSt = vPisSt;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do PIS ST do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Cofins pela aliquota de um item da venda 
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá os impostos
        /// </param>
        /// <param name="cst">
        /// Código da situação do Cofins.
        /// </param>
        /// <param name="valorBaseCalculo">
        /// Valor da base de cálculo
        /// </param>
        /// <param name="aliquotaCofins">
        /// Valor da aliquota do Cofins
        /// </param>
        /// <param name="valorCofins">
        /// Valor do Cofins
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirCofinsAliq(
            int numeroItem,
            string cst,
            double valorBaseCalculo,
            double aliquotaCofins,
            double valorCofins)
        {
            if (!this.ValidarItem(numeroItem, "DefinirCofinsAliq"))
            {
                return false;
            }

            try
            {
                // Criar variável com Cofins
                VoCofinsAliqNfe vCofins = new VoCofinsAliqNfe
                {
                    // Definir os valros do imposto
                    Cst = cst,
                    ValorBaseCalculo = valorBaseCalculo,
                    AliquotaCofins = aliquotaCofins,
                    ValorCofins = valorCofins,
                };

                // Definir o Cofins do produto
                int vIndiceItem = numeroItem - 1;
                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Cofins == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Cofins = new VoCofinsNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Cofins.CofinsAliq = vCofins;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do COFINS Aliq do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Cofins pela quantidade de um item da venda 
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá os impostos
        /// </param>
        /// <param name="cst">
        /// Código da situação do Cofins.
        /// </param>
        /// <param name="quantidadeVendida">
        /// Quantidade vendida
        /// </param>
        /// <param name="aliquotaReais">
        /// Valor da aliquota do Cofins em Reais
        /// </param>
        /// <param name="valorCofins">
        /// Valor do Cofins
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirCofinsQtde(
            int numeroItem,
            string cst,
            double quantidadeVendida,
            double aliquotaReais,
            double valorCofins)
        {
            if (!this.ValidarItem(numeroItem, "DefinirCofinsQtde"))
            {
                return false;
            }

            try
            {
                // Criar variável com Cofins
                VoCofinsQtdeNfe vCofins = new VoCofinsQtdeNfe
                {
                    // Definir os valros do imposto
                    Cst = cst,
                    QuantidadeVendida = quantidadeVendida,
                    AliquotaReais = aliquotaReais,
                    ValorCofins = valorCofins,
                };

                // Definir o Cofins do produto
                int vIndiceItem = numeroItem - 1;
                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Cofins == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Cofins = new VoCofinsNfe();
                }
                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Cofins.CofinsQtde = vCofins;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do COFINS Qtde do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir a data da prestação de serviço
        /// </summary>
        /// <param name="dataPrestacao">
        /// Data da prestação do serviço
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirDataPrestacaoServico(DateTime dataPrestacao)
        {
            if (Venda.DadosVenda.Totais.TotaisIssqn == null)
            {
                Venda.DadosVenda.Totais.TotaisIssqn = new VoTotaisIssqnNfe();
            }

            Venda.DadosVenda.Totais.TotaisIssqn.DataPrestacao = dataPrestacao;

            return true;
        }

        /// <summary>
        /// Definir o Cofins não tributado de um item da venda 
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá os impostos
        /// </param>
        /// <param name="cst">
        /// Código da situação do Cofins.
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirCofinsNt(
            int numeroItem,
            string cst)
        {
            if (!this.ValidarItem(numeroItem, "DefinirCofinsNt"))
            {
                return false;
            }

            try
            {
                // Criar variável com Cofins
                VoCofinsNaoTributadoNfe vCofins = new VoCofinsNaoTributadoNfe
                {
                    // Definir os valros do imposto
                    Cst = cst,
                };

                // Definir o Cofins do produto
                int vIndiceItem = numeroItem - 1;
                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Cofins == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Cofins = new VoCofinsNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Cofins.CofinsNt = vCofins;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do COFINS NT do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Cofins de outras operações a uma determinada aliquota de um item da venda 
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá os impostos
        /// </param>
        /// <param name="cst">
        /// Código da situação do Cofins
        /// </param>
        /// <param name="valorBaseCalculo">
        /// Valor da base de cálculo
        /// </param>
        /// <param name="aliquotaCofins">
        /// Valor da aliquota do Cofins
        /// </param>
        /// <param name="quantidadeVendida">
        /// Quantidade vendida
        /// </param>
        /// <param name="aliquotaReais">
        /// Valor da aliquota do Cofins em Reais
        /// </param>
        /// <param name="valorCofins">
        /// Valor do Cofins
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirCofinsOutr(
            int numeroItem,
            string cst,
            double valorBaseCalculo,
            double aliquotaCofins,
            double quantidadeVendida,
            double aliquotaReais,
            double valorCofins)
        {
            if (!this.ValidarItem(numeroItem, "DefinirCofinsNt"))
            {
                return false;
            }

            try
            {
                // Criar variável com Cofins
                VoCofinsOutrNfe vCofins = new VoCofinsOutrNfe
                {
                    // Definir os valros do imposto
                    Cst = cst,
                    ValorBaseCalculo = valorBaseCalculo,
                    AliquotaCofins = aliquotaCofins,
                    QuantidadeVendida = quantidadeVendida,
                    AliquotaReais = aliquotaReais,
                    ValorCofins = valorCofins,
                };

                // Definir o Cofins do produto
                int vIndiceItem = numeroItem - 1;

                if (this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Cofins == null)
                {
                    this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Cofins = new VoCofinsNfe();
                }

                this.Venda.DadosVenda.Itens[vIndiceItem].Imposto.Cofins.CofinsOutr = vCofins;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do COFINS Outr do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Cofins Substituição tributária
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá os impostos
        /// </param>
        /// <param name="valorBaseCalculo">
        /// Valor da base de cálculo da substituição tributária
        /// </param>
        /// <param name="aliquotaCofins">
        /// Valor da aliquota do Cofins da substituição tributária
        /// </param>
        /// <param name="quantidadeVendida">
        /// Quantidade vendida
        /// </param>
        /// <param name="aliquotaReais">
        /// Valor da aliquota do Cofins em Reais da substituição tributária
        /// </param>
        /// <param name="valor">
        /// Valor do Cofins da substituição tributária
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirCofinsSt(
            int numeroItem,
            double valorBaseCalculo,
            double aliquotaCofins,
            double quantidadeVendida,
            double aliquotaReais,
            double valor)
        {
            if (!this.ValidarItem(numeroItem, "DefinirCofinsNt"))
            {
                return false;
            }

            try
            {
                VoCofinsStNfe vCofinsSt = new VoCofinsStNfe
                {
                    ValorBaseCalculo = valorBaseCalculo,
                    AliquotaCofins = aliquotaCofins,
                    QuantidadeVendida = quantidadeVendida,
                    AliquotaReais = aliquotaReais,
                    Valor = valor
                };

                this.Venda.DadosVenda.Itens[numeroItem - 1].Imposto.CofinsSt = vCofinsSt;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do COFINS ST do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Issqn de um item da venda 
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá os impostos
        /// </param>
        /// <param name="valorBaseCalculo">
        /// Valor da base de cálculo do Issqn
        /// </param>
        /// <param name="aliquotaIssqn">
        /// Valor da aliquota do Issqn
        /// </param>
        /// <param name="valorIssqn">
        /// Valor do Issqn
        /// </param>
        /// <param name="codigoMunicipioFatoGerador">
        /// Código do município no Ibge
        /// </param>
        /// <param name="codigoItemListaServico">
        /// Código do item da lista de serviços
        /// </param>
        /// <param name="valorDeducaoBaseCalculo">
        /// Valor de dedução de base de cálculo
        /// </param>
        /// <param name="valorOutrasRetencoes">
        /// Valor de outras retenções
        /// </param>
        /// <param name="valorDescontoIncondicionado">
        /// Valor do desconto incondicional
        /// </param>
        /// <param name="valorDescontoCondicionado">
        /// Valor do desconto condicional
        /// </param>
        /// <param name="valorRetencaoIss">
        /// Valor da retenção do ISS
        /// </param>
        /// <param name="indicadorExigibilidadeIss">
        /// Indicador de exigibilidade do Iss
        /// </param>
        /// <param name="codigoServicoMunicipio">
        /// Código do serviço no município
        /// </param>
        /// <param name="codigoMunicipioIncidenciaImposto">
        /// Município pela Incidência do Imposto
        /// </param>
        /// <param name="codigoPais">
        /// Código do país
        /// </param>
        /// <param name="numeroProcesso">
        /// Numero do processo administrativo ou judicial
        /// </param>
        /// <param name="indicadorIncentivoFiscal">
        /// Indicador do incentivo fiscal
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIssqn(
            int numeroItem,
            double valorBaseCalculo,
            double aliquotaIssqn,
            double valorIssqn,
            string codigoMunicipioFatoGerador,
            string codigoItemListaServico,
            double valorDeducaoBaseCalculo,
            double valorOutrasRetencoes,
            double valorDescontoIncondicionado,
            double valorDescontoCondicionado,
            double valorRetencaoIss,
            string indicadorExigibilidadeIss,
            string codigoServicoMunicipio,
            string codigoMunicipioIncidenciaImposto,
            string codigoPais,
            string numeroProcesso,
            string indicadorIncentivoFiscal)
        {
            if (!this.ValidarItem(numeroItem, "DefinirIssqn"))
            {
                return false;
            }

            try
            {
                // Criar variável com Issqn
                VoIssqnNfe vIssqn = new VoIssqnNfe
                {
                    // Definir os valros do imposto
                    ValorBaseCalculo = valorBaseCalculo,
                    AliquotaIssqn = aliquotaIssqn,
                    ValorIssqn = valorIssqn,
                    CodigoMunicipioFatoGerador = codigoMunicipioFatoGerador,
                    CodigoItemListaServico = codigoItemListaServico,
                    ValorDeducaoBaseCalculo = valorDeducaoBaseCalculo,
                    ValorOutrasRetencoes = valorOutrasRetencoes,
                    ValorDescontoIncondicionado = valorDescontoIncondicionado,
                    ValorDescontoCondicionado = valorDescontoCondicionado,
                    ValorRetencaoIss = valorRetencaoIss,
                    IndicadorExigibilidadeIss = indicadorExigibilidadeIss,
                    CodigoServicoMunicipio = codigoServicoMunicipio,
                    CodigoMunicipioIncidenciaImposto = codigoMunicipioIncidenciaImposto,
                    CodigoPais = codigoPais,
                    NumeroProcesso = numeroProcesso,
                    IndicadorIncentivoFiscal = indicadorIncentivoFiscal
                };

                // Definir o Issqn do produto
                this.Venda.DadosVenda.Itens[numeroItem - 1].Imposto.Issqn = vIssqn;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do ISSQN do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Ipi simples nacional - Não tributado de um item da venda 
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá os impostos
        /// </param>
        /// <param name="classeEnquadramentoCigarrosEBebidas">
        /// Classe de enquadramento para cigarros e bebidas
        /// </param>
        /// <param name="cnpjProdutorMercadoria">
        /// CNPJ do produtor da mercadoria
        /// </param>
        /// <param name="codigoSeloControleIpi">
        /// Selo de controle do Ipi
        /// </param>
        /// <param name="quantidadeSeloControle">
        /// Quantidade de selo de controle
        /// </param>
        /// <param name="codigoEnquadramentoLegalIpi">
        /// Código de enquadramento legal do Ipi
        /// </param>
        /// <param name="cst">
        /// Código da situação tributária
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIpiNaoTributado(
            int numeroItem,
            string classeEnquadramentoCigarrosEBebidas,
            string cnpjProdutorMercadoria,
            string codigoSeloControleIpi,
            double quantidadeSeloControle,
            string codigoEnquadramentoLegalIpi,
            string cst)
        {
            if (!this.ValidarItem(numeroItem, "DefinirIpiNaoTributado"))
            {
                return false;
            }

            try
            {
                // Criar variável com Ipi
                VoIpiNfe vIpi = new VoIpiNfe
                {
                    // Definir os valros do imposto
                    ClasseEnquadramentoCigarrosEBebidas = classeEnquadramentoCigarrosEBebidas,
                    CnpjProdutorMercadoria = cnpjProdutorMercadoria,
                    CodigoSeloControleIpi = codigoSeloControleIpi,
                    QuantidadeSeloControle = quantidadeSeloControle,
                    CodigoEnquadramentoLegalIpi = codigoEnquadramentoLegalIpi,
                    IpiNaoTributado = new VoIpiNaoTributadoNfe { Cst = cst }
                };

                // Definir o Ipi do produto
                this.Venda.DadosVenda.Itens[numeroItem - 1].Imposto.Ipi = vIpi;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do IPI (NT) do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Ipi simples nacional - Tributado de um item da venda 
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá os impostos
        /// </param>
        /// <param name="classeEnquadramentoCigarrosEBebidas">
        /// Classe de enquadramento para cigarros e bebidas
        /// </param>
        /// <param name="cnpjProdutorMercadoria">
        /// CNPJ do produtor da mercadoria
        /// </param>
        /// <param name="codigoSeloControleIpi">
        /// Selo de controle do Ipi
        /// </param>
        /// <param name="quantidadeSeloControle">
        /// Quantidade de selo de controle
        /// </param>
        /// <param name="codigoEnquadramentoLegalIpi">
        /// Código de enquadramento legal do Ipi
        /// </param>
        /// <param name="cst">
        /// Código da situação tributária
        /// </param>
        /// <param name="valorIpi">
        /// Valor do Ipi
        /// </param>
        /// <param name="valorBaseCalculo">
        /// Valor da base de cálculo
        /// </param>
        /// <param name="aliquotaIpi">
        /// Aliquota do Ipi
        /// </param>
        /// <param name="quantidadeTotalUnidadePadrao">
        /// Quantidade de unidade padrão
        /// </param>
        /// <param name="valorUnidadeTributavel">
        /// Valor da unidade tributável
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIpiTributado(
            int numeroItem,
            string classeEnquadramentoCigarrosEBebidas,
            string cnpjProdutorMercadoria,
            string codigoSeloControleIpi,
            double quantidadeSeloControle,
            string codigoEnquadramentoLegalIpi,
            string cst,
            double valorIpi,
            double valorBaseCalculo,
            double aliquotaIpi,
            double quantidadeTotalUnidadePadrao,
            double valorUnidadeTributavel)
        {
            if (!this.ValidarItem(numeroItem, "DefinirIpiTributado"))
            {
                return false;
            }

            try
            {
                // Criar variável com Ipi
                VoIpiNfe vIpi = new VoIpiNfe
                {
                    // Definir os valros do imposto
                    ClasseEnquadramentoCigarrosEBebidas = classeEnquadramentoCigarrosEBebidas,
                    CnpjProdutorMercadoria = cnpjProdutorMercadoria,
                    CodigoEnquadramentoLegalIpi = codigoEnquadramentoLegalIpi,
                    CodigoSeloControleIpi = codigoSeloControleIpi,
                    QuantidadeSeloControle = quantidadeSeloControle,
                    IpiTrib = new VoIpiTributadoNfe()
                    {
                        Cst = cst,
                        ValorBaseCalculo = valorBaseCalculo,
                        AliquotaIpi = aliquotaIpi,
                        QuantidadeTotalUnidadePadrao = quantidadeTotalUnidadePadrao,
                        ValorUnidadeTributavel = valorUnidadeTributavel,
                        ValorIpi = valorIpi,
                    }
                };

                // Definir o Ipi do produto
                this.Venda.DadosVenda.Itens[numeroItem - 1].Imposto.Ipi = vIpi;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do IPI (Tributado) do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o Imposto de importação
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item que receberá os impostos
        /// </param>
        /// <param name="valorBaseCalculo">
        /// Valor da base de cálculo do Imposto de importação
        /// </param>
        /// <param name="valorDespesasAduaneiras">
        /// Valor das despesas aduaneiras do Imposto de importação
        /// </param>
        /// <param name="valorIi">
        /// Valor do Imposto de importação
        /// </param>
        /// <param name="valorImpostoOperacoesFinanceiras">
        /// Valor do imposto de operações finaceiras do Imposto de importação
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirImpostoImportacao(
            int numeroItem,
            double valorBaseCalculo,
            double valorDespesasAduaneiras,
            double valorIi,
            double valorImpostoOperacoesFinanceiras)
        {
            if (!this.ValidarItem(numeroItem, "DefinirImpostoImportacao"))
            {
                return false;
            }

            try
            {
                VoImpostoImportacaoNfe vImpostoImportacao = new VoImpostoImportacaoNfe
                {
                    ValorBaseCalculo = valorBaseCalculo,
                    ValorDespesasAduaneiras = valorDespesasAduaneiras,
                    ValorIi = valorIi,
                    ValorImpostoOperacoesFinanceiras = valorImpostoOperacoesFinanceiras
                };

                this.Venda.DadosVenda.Itens[numeroItem - 1].Imposto.ImpostoImportacao = vImpostoImportacao;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do II do item: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir fatura da venda
        /// </summary>
        /// <param name="numeroFatura">
        /// Número da fatura
        /// </param>
        /// <param name="valorOriginalFatura">
        /// Valor original da fatura
        /// </param>
        /// <param name="valorDesconto">
        /// Valor do desconto da fatura
        /// </param>
        /// <param name="valorLiquidoFatura">
        /// Valor líquido da fatura
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirFatura(
            string numeroFatura,
            double valorOriginalFatura,
            double valorDesconto,
            double valorLiquidoFatura)
        {
            try
            {
                // Criar variável com fatura
                VoFaturaNfe vFatura = new VoFaturaNfe
                {
                    // Definir os valros da fatura
                    NumeroFatura = numeroFatura,
                    ValorOriginalFatura = valorOriginalFatura,
                    ValorDesconto = valorDesconto,
                    ValorLiquidoFatura = valorLiquidoFatura,
                };

                // Garantir que a variável com cobrança exista
                if (Venda.DadosVenda.Cobranca == null)
                {
                    Venda.DadosVenda.Cobranca = new VoDadosCobrancaNfe();
                }

                // Definir a fatura
                Venda.DadosVenda.Cobranca.Fatura = vFatura;
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição da fatura: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir duplicata da venda
        /// </summary>
        /// <param name="numeroDuplicata">
        /// Número da duplicata
        /// </param>
        /// <param name="dataVencimento">
        /// Data do vencimento na duplicata
        /// </param>
        /// <param name="valorDuplicata">
        /// Valor da duplicata
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirDuplicata(
            string numeroDuplicata,
            DateTime dataVencimento,
            double valorDuplicata)
        {
            try
            {
                VoDuplicataNfe vDuplicata = new VoDuplicataNfe
                {
                    NumeroDuplicata = numeroDuplicata,
                    DataVencimento = dataVencimento,
                    ValorDuplicata = valorDuplicata,
                };

                // Garantir que a variável com cobrança exista
                if (Venda.DadosVenda.Cobranca == null)
                {
                    Venda.DadosVenda.Cobranca = new VoDadosCobrancaNfe();
                }

                // Acrescentar a duplicata
                Venda.DadosVenda.Cobranca.Duplicata.Add(vDuplicata);
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição da duplicata: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir informações adicionais
        /// </summary>
        /// <param name="informacoesAdicionaisInteresseFisco">
        /// Informações adicionais de interesse do fisco
        /// </param>
        /// <param name="informacoesComplementaresInteresseContribuinte">
        /// Informações complementares de interesse do contribuinte
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirInformacoesAdicionais(
            string informacoesAdicionaisInteresseFisco,
            string informacoesComplementaresInteresseContribuinte)
        {
            try
            {
                VoInformacoesAdicionaisNFe vInformacoesAdicionais = new VoInformacoesAdicionaisNFe
                {
                    InformacoesAdicionaisInteresseFisco = informacoesAdicionaisInteresseFisco,
                    InformacoesComplementaresInteresseContribuinte = informacoesComplementaresInteresseContribuinte
                };

                if (this.Venda.DadosVenda.InformacoesAdicionais == null)
                {
                    this.Venda.DadosVenda.InformacoesAdicionais = new VoInformacoesAdicionaisNFe();
                }

                this.Venda.DadosVenda.InformacoesAdicionais = vInformacoesAdicionais;

                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição das informações adicionais: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Adicionar campo de uso livre ao contribuinte
        /// </summary>
        /// <param name="identificacaoCampoContribuinte">
        /// Identificação do campo do contribuinte
        /// </param>
        /// <param name="conteudoCampoContribuinte">
        /// Conteúdo do campo do contribuinte
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool AdicionarCampoUsoLivreContribuinte(
            string identificacaoCampoContribuinte,
            string conteudoCampoContribuinte)
        {
            try
            {
                List<VoCampoUsoLivreContribuinteNfe> vCampoUsoLivreContribuinte = new List<VoCampoUsoLivreContribuinteNfe>
                {
                    new VoCampoUsoLivreContribuinteNfe
                    {
                        Identificacao = identificacaoCampoContribuinte,
                        Conteudo = conteudoCampoContribuinte
                    }
                };

                if (this.Venda.DadosVenda.InformacoesAdicionais == null)
                {
                    this.Venda.DadosVenda.InformacoesAdicionais = new VoInformacoesAdicionaisNFe();
                }

                if (this.Venda.DadosVenda.InformacoesAdicionais.CampoUsoLivreContribuinte != null)
                {
                    vCampoUsoLivreContribuinte.InsertRange(0, this.Venda.DadosVenda.InformacoesAdicionais.CampoUsoLivreContribuinte);
                }

                this.Venda.DadosVenda.InformacoesAdicionais.CampoUsoLivreContribuinte = vCampoUsoLivreContribuinte;

                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Adição do campo uso livre do contribuinte " + vErro.Message, null);
                return false;
            }
        }
        
        /// <summary>
        /// Adicionar campo de uso livre do Fisco
        /// </summary>
        /// <param name="identificacaoCampoFisco">
        /// Identificação do campo do Fisco
        /// </param>
        /// <param name="conteudoCampoFisco">
        /// Conteúdo do campo do Fisco
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool AdicionarCampoUsoLivreFisco(
            string identificacaoCampoFisco,
            string conteudoCampoFisco)
        {
            try
            {
                List<VoCampoUsoLivreFiscoNfe> vCampoUsoLivreFisco = new List<VoCampoUsoLivreFiscoNfe>
                {
                    new VoCampoUsoLivreFiscoNfe
                    {
                        Identificacao = identificacaoCampoFisco,
                        Conteudo = conteudoCampoFisco
                    }
                };

                if (this.Venda.DadosVenda.InformacoesAdicionais == null)
                {
                    this.Venda.DadosVenda.InformacoesAdicionais = new VoInformacoesAdicionaisNFe();
                }

                if (this.Venda.DadosVenda.InformacoesAdicionais.CampoUsoLivreFisco != null)
                {
                    vCampoUsoLivreFisco.InsertRange(0, this.Venda.DadosVenda.InformacoesAdicionais.CampoUsoLivreFisco);
                }

                this.Venda.DadosVenda.InformacoesAdicionais.CampoUsoLivreFisco = vCampoUsoLivreFisco;

                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Adição do campo uso livre do Fisco " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Adicionar processo referenciado
        /// </summary>
        /// <param name="identificadorProcessoOuAtoConcessorio">
        /// Identificador do processo ou ato concessorio
        /// </param>
        /// <param name="indicadorOrigemProcesso">
        /// Indicador da origem do processo
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool AdicionarProcessoReferenciado(
            string identificadorProcessoOuAtoConcessorio,
            string indicadorOrigemProcesso)
        {
            try
            {
                List<VoProcessoReferenciadoNfe> vProcessoReferenciado = new List<VoProcessoReferenciadoNfe>
                {
                    new VoProcessoReferenciadoNfe
                    {
                        IdentificadorProcessoOuAtoConcessorio = identificadorProcessoOuAtoConcessorio,
                        IndicadorOrigemProcesso = indicadorOrigemProcesso
                    }
                };

                if (this.Venda.DadosVenda.InformacoesAdicionais == null)
                {
                    this.Venda.DadosVenda.InformacoesAdicionais = new VoInformacoesAdicionaisNFe();
                }

                this.Venda.DadosVenda.InformacoesAdicionais.ProcessoReferenciado = vProcessoReferenciado;

                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Adição do processo referenciado " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir a fonte para cálculo dos impostos aproximados
        /// </summary>
        /// <param name="fonteCalculoImpostos">
        /// Fonte para cálculo dos impostos
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirFonteCalculoImpostos(string fonteCalculoImpostos)
        {
            try
            {
                this.Venda.DadosVenda.FonteCalculoImpostos = fonteCalculoImpostos;
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição de fonte para cálculo dos impostos aproximados" + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir as informações do comércio exterior
        /// </summary>
        /// <param name="siglaUfEmbarqueOuTransposicaoFronteira">
        /// Sigla do estado do embarque ou transposição da fronteira
        /// </param>
        /// <param name="descricaoLocalEmbarqueOuTransposicaoFronteira">
        /// Descrição do local do embarque ou transposição da fronteira
        /// </param>
        /// <param name="descricaoLocalDespacho">
        /// Descrição do local de despacho
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirInformacoesComercioExterior(
            string siglaUfEmbarqueOuTransposicaoFronteira,
            string descricaoLocalEmbarqueOuTransposicaoFronteira,
            string descricaoLocalDespacho)
        {
            try
            {
                VoInformacoesComercioExteriorNfe vInformacoesComercioExterior = new VoInformacoesComercioExteriorNfe
                {
                    SiglaUfEmbarqueOuTransposicaoFronteira = siglaUfEmbarqueOuTransposicaoFronteira,
                    DescricaoLocalEmbarqueOuTransposicaoFronteira = descricaoLocalEmbarqueOuTransposicaoFronteira,
                    DescricaoLocalDespacho = descricaoLocalDespacho
                };

                if (Venda.DadosVenda.InformacoesComercioExterior == null)
                {
                    Venda.DadosVenda.InformacoesComercioExterior = new VoInformacoesComercioExteriorNfe();
                }

                Venda.DadosVenda.InformacoesComercioExterior = vInformacoesComercioExterior;

                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição das informações do comércio exterior " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o transporte 
        /// </summary>
        /// <param name="modalidadeFrete">
        /// Modalidade do frete
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirTransporte(string modalidadeFrete)
        {
            try
            {
                VoInformacoesTransporteNfe vTransporte = new VoInformacoesTransporteNfe
                {
                    ModalidadeFrete = modalidadeFrete
                };

                if (this.Venda.DadosVenda.InformacoesTransporte == null)
                {
                    this.Venda.DadosVenda.InformacoesTransporte = new VoInformacoesTransporteNfe();
                }

                this.Venda.DadosVenda.InformacoesTransporte = vTransporte;

                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição das informações de transporte " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o transportador
        /// </summary>
        /// <param name="cnpjTransportador">
        /// CNPJ do transportador
        /// </param>
        /// <param name="cpfTransportador">
        /// CPF do transportador
        /// </param>
        /// <param name="razaoSocialOuNome">
        /// Razão social ou nome
        /// </param>
        /// <param name="inscricaoEstadualTransportador">
        /// Inscrição estadual do transportador
        /// </param>
        /// <param name="enderecoCompleto">
        /// Endereço completo do transportador
        /// </param>
        /// <param name="nomeMunicipio">
        /// Município do transportador
        /// </param>
        /// <param name="siglaUf">
        /// Sigla do estado do transportador
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirTransportador(
            string cnpjTransportador,
            string cpfTransportador,
            string razaoSocialOuNome,
            string inscricaoEstadualTransportador,
            string enderecoCompleto,
            string nomeMunicipio,
            string siglaUf
            )
        {
            try
            {
                VoTransportadorNfe vTransportador = new VoTransportadorNfe
                {
                    CnpjTransportador = cnpjTransportador,
                    CpfTransportador = cpfTransportador,
                    RazaoSocialOuNome = razaoSocialOuNome,
                    InscricaoEstadualTransportador = inscricaoEstadualTransportador,
                    EnderecoCompleto = enderecoCompleto,
                    NomeMunicipio = nomeMunicipio,
                    SiglaUf = siglaUf,
                };

                if (this.Venda.DadosVenda.InformacoesTransporte == null)
                {
                    this.Venda.DadosVenda.InformacoesTransporte = new VoInformacoesTransporteNfe();
                }

                this.Venda.DadosVenda.InformacoesTransporte.Transportador = vTransportador;
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do transportador" + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o ICMS retido de transporte
        /// </summary>
        /// <param name="valorServico">
        /// Valor do serviço
        /// </param>
        /// <param name="baseCalculoRetencaoIcms">
        /// Base de cálculo de retenção do Icms
        /// </param>
        /// <param name="aliquotaRetencao">
        /// Aliquota de retenção
        /// </param>
        /// <param name="valorIcmsRetido">
        /// Valor do Icms retido
        /// </param>
        /// <param name="cfop">
        /// Cfop
        /// </param>
        /// <param name="codigoMunicipioOcorrenciaFatoGeradorIcmsTransporte">
        /// Código do município de ocorrência do fato gerador do crédito de transporte
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIcmsRetidoTransporte(
            double valorServico,
            double baseCalculoRetencaoIcms,
            double aliquotaRetencao,
            double valorIcmsRetido,
            string cfop,
            string codigoMunicipioOcorrenciaFatoGeradorIcmsTransporte)
        {
            try
            {
                VoRetencaoIcmsTransporteNfe vRetencaoIcmsTransporte = new VoRetencaoIcmsTransporteNfe
                {
                    ValorServico = valorServico,
                    BaseCalculoRetencaoIcms = baseCalculoRetencaoIcms,
                    AliquotaRetencao = aliquotaRetencao,
                    ValorIcmsRetido = valorIcmsRetido,
                    Cfop = cfop,
                    CodigoMunicipioOcorrenciaFatoGeradorIcmsTransporte = codigoMunicipioOcorrenciaFatoGeradorIcmsTransporte
                };

                if (this.Venda.DadosVenda.InformacoesTransporte == null)
                {
                    this.Venda.DadosVenda.InformacoesTransporte = new VoInformacoesTransporteNfe();
                }

                this.Venda.DadosVenda.InformacoesTransporte.RetencaoIcmsTransporte = vRetencaoIcmsTransporte;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do ICMS retido de transporte " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir o veículo de transporte
        /// </summary>
        /// <param name="placaVeiculo">
        /// Placa do veículo
        /// </param>
        /// <param name="siglaUf">
        /// Sigla do estado do veículo
        /// </param>
        /// <param name="registoNacionalTransportadorCarga">
        /// Registro nacional do transportador de carga
        /// </param>
        ///<returns> Verdadeiro ou falso</returns>
        internal bool DefinirVeiculoTransporte(
            string placaVeiculo,
            string siglaUf,
            string registoNacionalTransportadorCarga)
        {
            try
            {
                VoVeiculoTransporteNfe vVeiculoTransporte = new VoVeiculoTransporteNfe
                {
                    PlacaVeiculo = placaVeiculo,
                    SiglaUf = siglaUf,
                    RegistoNacionalTransportadorCarga = registoNacionalTransportadorCarga
                };

                if (this.Venda.DadosVenda.InformacoesTransporte == null)
                {
                    this.Venda.DadosVenda.InformacoesTransporte = new VoInformacoesTransporteNfe();
                }

                this.Venda.DadosVenda.InformacoesTransporte.VeiculoTransporte = vVeiculoTransporte;

                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição do veículo de transporte " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Adicionar um volume de transporte
        /// </summary>
        /// <param name="quantidadeVolumesTransportados">
        /// Quantidade de volumes transportados
        /// </param>
        /// <param name="especieVolumesTransportados">
        /// Espécie dos volumes transportados
        /// </param>
        /// <param name="marcaVolumesTransportados">
        /// Marca dos volumes transportados
        /// </param>
        /// <param name="numeracaoProdutosTransportados">
        /// Numeração dos produtos transportados
        /// </param>
        /// <param name="pesoLiquido">
        /// Peso líquido dos volumes transportados
        /// </param>
        /// <param name="pesoBruto">
        /// Peso bruto dos volumes transportados
        /// </param>
        /// <param name="numeroLacres">
        /// Número dos lacres dos volumes transportados
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool AdicionarVolumeTransporte(
            double quantidadeVolumesTransportados,
            string especieVolumesTransportados,
            string marcaVolumesTransportados,
            string numeracaoProdutosTransportados,
            double pesoLiquido,
            double pesoBruto,
            string numeroLacres)
        {
            try
            {
                VoVolumesNfe vVolumesTransporte = new VoVolumesNfe
                {
                    QuantidadeVolumesTransportados = quantidadeVolumesTransportados,
                    EspecieVolumesTransportados = especieVolumesTransportados,
                    MarcaVolumesTransportados = marcaVolumesTransportados,
                    NumeracaoProdutosTransportados = numeracaoProdutosTransportados,
                    PesoLiquido = pesoLiquido,
                    PesoBruto = pesoBruto,
                    Lacres = new VoLacresNfe
                    {
                        NumeroLacres = numeroLacres
                    }
                };

                if (this.Venda.DadosVenda.InformacoesTransporte == null)
                {
                    this.Venda.DadosVenda.InformacoesTransporte = new VoInformacoesTransporteNfe();
                }

                this.Venda.DadosVenda.InformacoesTransporte.Volumes = vVolumesTransporte;

                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição dos volumes transportados " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir a identificação do local de retirada
        /// </summary>
        /// <param name="cnpj">
        /// Cnpj do local de retirada
        /// </param>
        /// <param name="cpf">
        /// Cpf do local de retirada
        /// </param>
        /// <param name="logradouro">
        /// Logradouro do local de retirada
        /// </param>
        /// <param name="numero">
        /// Número do local de retirada
        /// </param>
        /// <param name="complemento">
        /// Corplemento do local de retirada
        /// </param>
        /// <param name="bairro">
        /// Bairro do local de retirada
        /// </param>
        /// <param name="codigoMunicipio">
        /// Código do município do local de retirada
        /// </param>
        /// <param name="nomeMunicipio">
        /// Nome do município do local de retirada
        /// </param>
        /// <param name="siglaUf">
        /// Sigla do estado do endereço do local de retirada
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIdentificacaoLocalRetirada(
            string cnpj,
            string cpf,
            string logradouro,
            string numero,
            string complemento,
            string bairro,
            string codigoMunicipio,
            string nomeMunicipio,
            string siglaUf)
        {
            try
            {
                VoIdentificacaoLocalRetiradaNfe vLocalRetirada = new VoIdentificacaoLocalRetiradaNfe
                {
                    Cnpj = cnpj,
                    Cpf = cpf,
                    Logradouro = logradouro,
                    Numero = numero,
                    Complemento = complemento,
                    Bairro = bairro,
                    CodigoMunicipio = codigoMunicipio,
                    NomeMunicipio = nomeMunicipio,
                    SiglaUf = siglaUf
                };

                if (this.Venda.DadosVenda.LocalRetirada == null)
                {
                    this.Venda.DadosVenda.LocalRetirada = new VoIdentificacaoLocalRetiradaNfe();
                }

                this.Venda.DadosVenda.LocalRetirada = vLocalRetirada;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição da identificação do local de retirada: " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir a identificação do local de entrega
        /// </summary>
        /// <param name="cnpj">
        /// Cnpj do local de entrega
        /// </param>
        /// <param name="cpf">
        /// Cpf do local de entrega
        /// </param>
        /// <param name="logradouro">
        /// Logradouro do local de entrega
        /// </param>
        /// <param name="numero">
        /// Número do local de entrega
        /// </param>
        /// <param name="complemento">
        /// Corplemento do local de entrega
        /// </param>
        /// <param name="bairro">
        /// Bairro do local de entrega
        /// </param>
        /// <param name="codigoMunicipio">
        /// Código do município do local de entrega
        /// </param>
        /// <param name="nomeMunicipio">
        /// Nome do município do local de entrega
        /// </param>
        /// <param name="siglaUf">
        /// Sigla do estado do endereço do local de entrega
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirIdentificacaoLocalEntrega(
            string cnpj,
            string cpf,
            string logradouro,
            string numero,
            string complemento,
            string bairro,
            string codigoMunicipio,
            string nomeMunicipio,
            string siglaUf)
        {
            try
            {
                VoIdentificacaoLocalEntregaNfe vLocalEntrega = new VoIdentificacaoLocalEntregaNfe
                {
                    Cnpj = cnpj,
                    Cpf = cpf,
                    Logradouro = logradouro,
                    Numero = numero,
                    Complemento = complemento,
                    Bairro = bairro,
                    CodigoMunicipio = codigoMunicipio,
                    NomeMunicipio = nomeMunicipio,
                    SiglaUf = siglaUf
                };

                if (this.Venda.DadosVenda.LocalEntrega == null)
                {
                    this.Venda.DadosVenda.LocalEntrega = new VoIdentificacaoLocalEntregaNfe();
                }

                this.Venda.DadosVenda.LocalEntrega = vLocalEntrega;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição da identificação do local de entrega " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir a autorziação para obter xml
        /// </summary>
        /// <param name="cnpj">
        /// Cnpj da pessoa autorizada a obter o xml
        /// </param>
        /// <param name="cpf">
        /// Cpf da pessoa autorziada a obter o xml
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirAutorizacaoObterXml(string cnpj, string cpf)
        {
            try
            {
                VoAutorizacaoObterXmlNfe vAutorizacaoObterXml = new VoAutorizacaoObterXmlNfe
                {
                    Cnpj = cnpj,
                    Cpf = cpf,
                };

                if (this.Venda.DadosVenda.AutorizacaoObterXml == null)
                {
                    this.Venda.DadosVenda.AutorizacaoObterXml = new VoAutorizacaoObterXmlNfe();
                }

                this.Venda.DadosVenda.AutorizacaoObterXml = vAutorizacaoObterXml;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição da autorização para obter XML " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Definir as informações de compra
        /// </summary>
        /// <param name="notaEmpenho">
        /// Nota de empenho
        /// </param>
        /// <param name="pedido">
        /// Pedido
        /// </param>
        /// <param name="contrato">
        /// Contrato
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirInformacoesCompras(string notaEmpenho, string pedido, string contrato)
        {
            try
            {
                VoInformacoesComprasNfe vInformacoesCompras = new VoInformacoesComprasNfe
                {
                    NotaEmpenho = notaEmpenho,
                    Pedido = pedido,
                    Contrato = contrato
                };

                if (this.Venda.DadosVenda.InformacoesCompra == null)
                {
                    this.Venda.DadosVenda.InformacoesCompra = new VoInformacoesComprasNfe();
                }

                this.Venda.DadosVenda.InformacoesCompra = vInformacoesCompras;

                // Calcular os totais
                this.CalcularTotais();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Definição das informações de compra " + vErro.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Calcular a chave de acesso da NFe
        /// </summary>
        /// <param name="chaveAcesso">
        /// Variável de saída que recebe a chave de acesso da NFe
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool CalcularChaveAcesso(ref string chaveAcesso)
        {
            try
            {
                // Fazer as validações
                if (string.IsNullOrWhiteSpace(Venda.DadosVenda.IdentificacaoDocumento.CodigoUfEmitente))
                {
                    this.AdicionarErro("Código da Uf não definido. Impossível calcular a chave de acesso", null);
                    return false;
                }

                if (string.IsNullOrWhiteSpace(Venda.DadosVenda.IdentificacaoDocumento.CodigoSegurancaChaveAcesso))
                {
                    this.AdicionarErro("Código de segurança da chave de acesso não definido. Impossível calcular a chave de acesso", null);
                    return false;
                }

                // Obter todos os valores necessários para calcular a chave da NFe

                // Código da Uf
                string vCodigoEstado = Venda.DadosVenda.IdentificacaoDocumento.CodigoUfEmitente.PadLeft(2, '0');

                // Ano e mês da emissão da nota
                string vAno = string.Format("{0:00}", Venda.DadosVenda.IdentificacaoDocumento.DataEmissao.Year - 2000);
                string vMes = string.Format("{0:00}", Venda.DadosVenda.IdentificacaoDocumento.DataEmissao.Month);

                // Garantir dois dígitos para o ano e para o mês
                string vAnoMes = vAno + vMes;

                // Remover formatações do cnpj
                string vCnpj = this.RemoverFormatacaoCnpj(Venda.DadosVenda.Emitente.Cnpj);

                // Código do modelo do documento
                string vModelo = Venda.DadosVenda.IdentificacaoDocumento.CodigoModeloDocumento.PadLeft(2, '0');

                // Garantir três dígitos para a série
                string vSerie = string.Format("{0:000}", Venda.DadosVenda.IdentificacaoDocumento.Serie);

                // Garantir nove dígitos para o número do documento
                string vNumerodocumento = string.Format("{0:000000000}", Venda.DadosVenda.IdentificacaoDocumento.NumeroDocumento);

                // Tipo de emissão
                string vTpEmis = string.Format("{0:0}", Venda.DadosVenda.IdentificacaoDocumento.TipoEmissaoNfe);

                // Código de segurança da chave de acesso
                string vCodigoSegurancaChaveAcesso = Venda.DadosVenda.IdentificacaoDocumento.CodigoSegurancaChaveAcesso.PadLeft(8, '0');

                // Definir a string de entrada para o cálculo do digito de segurança.
                string vChave43 = vCodigoEstado + vAnoMes + vCnpj + vModelo + vSerie + vNumerodocumento + vTpEmis + vCodigoSegurancaChaveAcesso;

                // Cálculo Módulo 11
                string vDigitoVerificador = "";
                if (this.CalcularModulo11(vChave43, ref vDigitoVerificador))
                {
                    Venda.DadosVenda.ChaveAcesso = "NFe" + vChave43 + vDigitoVerificador;
                    Venda.DadosVenda.IdentificacaoDocumento.DigitoVerificadorChaveAcesso = vDigitoVerificador;
                    chaveAcesso = Venda.DadosVenda.ChaveAcesso;
                    return true;
                }
                return false;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Não foi possível fazer o cálculo da chave de acesso: " + vErro.Message + "\r" + vErro.StackTrace, null);
                return false;
            }
        }

        /// <summary>
        /// Obter a chave de acesso da NFe (sem o prefixo "NFe")
        /// </summary>
        /// <param name="chaveAcesso">
        /// Retorna a chave de acesso
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool ObterChaveAcesso(ref string chaveAcesso)
        {
            if (string.IsNullOrWhiteSpace(Venda.DadosVenda.ChaveAcesso))
            {
                this.AdicionarErro("Chave de acesso não calculada", null);
                return false;
            }

            chaveAcesso = Venda.DadosVenda.ChaveAcesso.Substring(3);
            return true;
        }

        /// <summary>
        /// Remover barras, hifens etc do cnpj
        /// </summary>
        /// <param name="texto">
        /// String de Entrada
        /// </param>
        /// <returns>
        /// String de Saída
        /// </returns>
        private string RemoverFormatacaoCnpj(string texto)
        {
            // Inicializar Variável de Saída
            string vStringSaida = "";

            // Remover formatação do cnpj
            vStringSaida = texto.Replace(".", "");
            vStringSaida = vStringSaida.Replace("-", "");
            vStringSaida = vStringSaida.Replace("/", "");
            vStringSaida = vStringSaida.Replace("(", "");
            vStringSaida = vStringSaida.Replace(")", "");
            vStringSaida = vStringSaida.Replace(" ", "");

            return vStringSaida;
        }

        /// <summary>
        /// Cálculo de módulo 11 da chave 43 da NF-e
        /// </summary>
        /// <param name="chaveNfe">
        /// Chave atéa  casa 43 da NFe utilizada para o cálculo do dígito verificador
        /// </param>
        /// <param name="digitoVerificador">
        /// Dígito verificador de acordo com o algoritimo Módulo 11
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        private bool CalcularModulo11(string chaveNfe, ref string digitoVerificador)
        {
            // Validar tamanho da chave
            if (chaveNfe.Length != 43)
            {
                this.AdicionarErro(
                    "Não é possível calcular o digito verificador. Comprimento da chave inválido. Chave: " + chaveNfe + ". Comprimento: " +
                    chaveNfe.Length,
                    null);
                return false;
            }

            try
            {
                const string StrPesos = "4329876543298765432987654329876543298765432";

                // Chave para calculo do digitoVerificador
                int vPeso;
                int vSomatorioTotal = 0;
                int chave;

                // calculo do dígito com o método de pesos
                for (int i = 0; i <= chaveNfe.Length - 1; i++)
                {
                    chave = Convert.ToInt32(chaveNfe[i].ToString());
                    vPeso = Convert.ToInt32(StrPesos[i].ToString());
                    vSomatorioTotal = vSomatorioTotal + (vPeso * chave);
                }

                // Resto da divisão
                int vRestoDivisao = vSomatorioTotal % 11;
                int vSubResultado = 11 - vRestoDivisao;
                if (vSubResultado == 0 || vSubResultado > 9)
                {
                    digitoVerificador = "0";
                    return true;
                }

                digitoVerificador = vSubResultado.ToString();
                return true;
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Erro no cálculo do dígito verificador da chave de acesso  " + chaveNfe + ": " + vErro.Message, vErro.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Remover acentuação da String
        /// </summary>
        /// <param name="texto">
        /// Texto a ser substituido
        /// </param>
        /// <returns>
        /// Texto convertido e sem acentuação
        /// </returns>
        private static string RemoverAcento(string texto)
        {
            string vstrSaida = "";
            const string ComAcento = "áàãâäéèêëíìîïóòõôöúùûüçÁÀÃÂÄÉÈÊËÍÌÎÏÓÒÕÖÔÚÙÛÜÇ";
            const string SemAcento = "aaaaaeeeeiiiiooooouuuucAAAAAEEEEIIIIOOOOOUUUUC";

            for (int i = 0; i < texto.Length; i++)
            {
                if (ComAcento.IndexOf(Convert.ToChar(texto.Substring(i, 1))) >= 0)
                {
                    int vIndex = ComAcento.IndexOf(Convert.ToChar(texto.Substring(i, 1)));
                    vstrSaida += SemAcento.Substring(vIndex, 1);
                }
                else
                {
                    vstrSaida += texto.Substring(i, 1);
                }
            }

            return vstrSaida;
        }

        /// <summary>
        /// Validar se um item pode receber os impostos
        /// </summary>
        /// <param name="numeroItem">
        /// Número do item a ser validado
        /// </param>
        /// <param name="rotina">
        /// Nome da rotina que pretender utilizar o item
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        private bool ValidarItem(int numeroItem, string rotina)
        {
            int vIndice = numeroItem - 1;
            if (numeroItem < 1)
            {
                this.AdicionarErro("Número do item inválido (" + rotina + ")", null);
                return false;
            }

            if (Venda == null)
            {
                this.AdicionarErro("Venda não iniciada ou não definida (" + rotina + ")", null);
                return false;
            }

            if (Venda.DadosVenda.Itens.Count < numeroItem)
            {
                this.AdicionarErro("Item não existente na venda (" + rotina + ")", null);
                return false;
            }

            if (Venda.DadosVenda.Itens[vIndice].Cancelado)
            {
                this.AdicionarErro("Operação não permitida para um item cancelado (" + rotina + ")", null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Calcular os totais da nota
        /// </summary>
        private void CalcularTotais()
        {
            double vValorProdutos = 0;
            double vValorOutrasDespesas = 0;
            double vValorSeguro = 0;
            double vValorFrete = 0;
            double vValorItensDescontos = 0;
            double vValorQuantidade = 0;
            double vValorAproximadoImpostosFederais = 0;
            double vValorAproximadoImpostosEstaduais = 0;
            double vValorAproximadoImpostosMunicipais = 0;

            foreach (VoItemNfe vItem in Venda.DadosVenda.Itens)
            {
                if (!vItem.Cancelado && vItem.Imposto != null && vItem.Imposto.Icms != null)
                {
                    vValorProdutos = vValorProdutos + (vItem.Produto.PrecoUnitario * vItem.Produto.Quantidade);
                    vValorOutrasDespesas = vValorOutrasDespesas + vItem.Produto.ValorOutrasDespesas;
                    vValorSeguro = vValorSeguro + vItem.Produto.ValorTotalSeguro;
                    vValorFrete = vValorFrete + vItem.Produto.ValorTotalFrete;
                    vValorItensDescontos = vValorItensDescontos + vItem.Produto.Desconto;
                    vValorQuantidade = vValorQuantidade + vItem.Produto.Quantidade;

                    vValorAproximadoImpostosFederais = vValorAproximadoImpostosFederais + vItem.Imposto.ValorAproximadoTributosFederais;
                    vValorAproximadoImpostosEstaduais = vValorAproximadoImpostosEstaduais + vItem.Imposto.ValorAproximadoTributosEstaduais;
                    vValorAproximadoImpostosMunicipais = vValorAproximadoImpostosMunicipais + vItem.Imposto.ValorAproximadoTributosMunicipais;
                }
            }

            this.Venda.DadosVenda.Totais.TotalQuantidade = vValorQuantidade;
            this.Venda.DadosVenda.Totais.TotaisIcms.ValorPodutosServicos = vValorProdutos;
            this.Venda.DadosVenda.Totais.TotaisIcms.ValorOutrasDespesas = vValorOutrasDespesas;
            this.Venda.DadosVenda.Totais.TotaisIcms.ValorSeguro = vValorSeguro;
            this.Venda.DadosVenda.Totais.TotaisIcms.ValorFrete = vValorFrete;
            this.Venda.DadosVenda.Totais.TotaisIcms.ValorDescontoItens = vValorItensDescontos;
            this.Venda.DadosVenda.Totais.TotaisIcms.ValorAproximadoTributosFederais = vValorAproximadoImpostosFederais;
            this.Venda.DadosVenda.Totais.TotaisIcms.ValorAproximadoTributosEstaduais = vValorAproximadoImpostosEstaduais;
            this.Venda.DadosVenda.Totais.TotaisIcms.ValorAproximadoTributosMunicipais = vValorAproximadoImpostosMunicipais;

            this.CalcularTotaisIcms();

            this.CalcularTotaisPis();

            this.CalcularTotaisCofins();

            this.CalcularTotaisIpi();

            this.CalcularTotaisIssqn();

            this.CalcularTotalNF();

        }

        /// <summary>
        /// Calcular os totais do Icms
        /// </summary>
        private void CalcularTotaisIcms()
        {
            double vIcmsBaseCalculo = 0;
            double vIcmsBaseCalculoSt = 0;
            double vValorIcms = 0;
            double vValorIcmsSt = 0;
            double vValorIcmsDesonerado = 0;

            foreach (VoItemNfe vItem in Venda.DadosVenda.Itens)
            {
                if (vItem.Cancelado || vItem.Imposto == null || vItem.Imposto.Icms == null)
                {
                    // Ainda não houve recolhimento de impostos para este item. 
                    continue;
                }

                if (vItem.Imposto.Icms.Icms00 != null)
                {
                    vIcmsBaseCalculo = vIcmsBaseCalculo + vItem.Imposto.Icms.Icms00.ValorBaseCalculoIcms;
                    vValorIcms = vValorIcms + vItem.Imposto.Icms.Icms00.ValorIcms;
                }

                if (vItem.Imposto.Icms.Icms10 != null)
                {
                    vIcmsBaseCalculo = vIcmsBaseCalculo + vItem.Imposto.Icms.Icms10.ValorBaseCalculoIcms;
                    vValorIcms = vValorIcms + vItem.Imposto.Icms.Icms10.ValorIcms;
                    vIcmsBaseCalculoSt = vIcmsBaseCalculoSt + vItem.Imposto.Icms.Icms10.ValorBaseCalculoIcmsSt;
                    vValorIcmsSt = vValorIcmsSt + vItem.Imposto.Icms.Icms10.ValorIcmsSt;
                }

                if (vItem.Imposto.Icms.Icms20 != null)
                {
                    vIcmsBaseCalculo = vIcmsBaseCalculo + vItem.Imposto.Icms.Icms20.ValorBaseCalculoIcms;
                    vValorIcms = vValorIcms + vItem.Imposto.Icms.Icms20.ValorIcms;
                    vValorIcmsDesonerado = vValorIcmsDesonerado + vItem.Imposto.Icms.Icms20.ValorIcmsDesonerado;
                }

                if (vItem.Imposto.Icms.Icms30 != null)
                {
                    vIcmsBaseCalculoSt = vIcmsBaseCalculoSt + vItem.Imposto.Icms.Icms30.ValorBaseCalculoIcmsSt;
                    vValorIcmsSt = vValorIcmsSt + vItem.Imposto.Icms.Icms30.ValorIcmsSt;
                    vValorIcmsDesonerado = vValorIcmsDesonerado + vItem.Imposto.Icms.Icms30.ValorIcmsDesonerado;
                }

                if (vItem.Imposto.Icms.Icms40 != null)
                {
                    vValorIcmsDesonerado = vValorIcmsDesonerado + vItem.Imposto.Icms.Icms40.ValorIcmsDesonerado;
                }

                if (vItem.Imposto.Icms.Icms51 != null)
                {
                    vIcmsBaseCalculo = vIcmsBaseCalculo + vItem.Imposto.Icms.Icms51.ValorBaseCalculoIcms;
                    vValorIcms = vValorIcms + vItem.Imposto.Icms.Icms51.ValorIcms;
                }

                if (vItem.Imposto.Icms.Icms70 != null)
                {
                    vIcmsBaseCalculo = vIcmsBaseCalculo + vItem.Imposto.Icms.Icms70.ValorBaseCalculoIcms;
                    vValorIcms = vValorIcms + vItem.Imposto.Icms.Icms70.ValorIcms;
                    vIcmsBaseCalculoSt = vIcmsBaseCalculoSt + vItem.Imposto.Icms.Icms70.ValorBaseCalculoIcmsSt;
                    vValorIcmsSt = vValorIcmsSt + vItem.Imposto.Icms.Icms70.ValorIcmsSt;
                    vValorIcmsDesonerado = vValorIcmsDesonerado + vItem.Imposto.Icms.Icms70.ValorIcmsDesonerado;
                }

                if (vItem.Imposto.Icms.Icms90 != null)
                {
                    vIcmsBaseCalculo = vIcmsBaseCalculo + vItem.Imposto.Icms.Icms90.ValorBaseCalculoIcms;
                    vValorIcms = vValorIcms + vItem.Imposto.Icms.Icms90.ValorIcms;
                    vIcmsBaseCalculoSt = vIcmsBaseCalculoSt + vItem.Imposto.Icms.Icms90.ValorBaseCalculoIcmsSt;
                    vValorIcmsSt = vValorIcmsSt + vItem.Imposto.Icms.Icms90.ValorIcmsSt;
                    vValorIcmsDesonerado = vValorIcmsDesonerado + vItem.Imposto.Icms.Icms90.ValorIcmsDesonerado;
                }

                if (vItem.Imposto.Icms.IcmsSn201 != null)
                {
                    vIcmsBaseCalculoSt = vIcmsBaseCalculoSt + vItem.Imposto.Icms.IcmsSn201.ValorBaseCalculoIcmsSt;
                    vValorIcmsSt = vValorIcmsSt + vItem.Imposto.Icms.IcmsSn201.ValorIcmsSt;
                }

                if (vItem.Imposto.Icms.IcmsSn202 != null)
                {
                    vIcmsBaseCalculoSt = vIcmsBaseCalculoSt + vItem.Imposto.Icms.IcmsSn202.ValorBaseCalculoIcmsSt;
                    vValorIcmsSt = vValorIcmsSt + vItem.Imposto.Icms.IcmsSn202.ValorIcmsSt;
                }

                if (vItem.Imposto.Icms.IcmsSn900 != null)
                {
                    vIcmsBaseCalculo = vIcmsBaseCalculo + vItem.Imposto.Icms.IcmsSn900.ValorBaseCalculoIcms;
                    vValorIcms = vValorIcms + vItem.Imposto.Icms.IcmsSn900.ValorIcms;
                    vIcmsBaseCalculoSt = vIcmsBaseCalculoSt + vItem.Imposto.Icms.IcmsSn900.ValorBaseCalculoIcmsSt;
                    vValorIcmsSt = vValorIcmsSt + vItem.Imposto.Icms.IcmsSn900.ValorIcmsSt;
                }
            }

            this.Venda.DadosVenda.Totais.TotaisIcms.ValorBaseCalculoIcms = vIcmsBaseCalculo;
            this.Venda.DadosVenda.Totais.TotaisIcms.ValorIcms = vValorIcms;
            this.Venda.DadosVenda.Totais.TotaisIcms.ValorBaseCalculoIcmsSt = vIcmsBaseCalculoSt;
            this.Venda.DadosVenda.Totais.TotaisIcms.ValorIcmsSt = vValorIcmsSt;
            this.Venda.DadosVenda.Totais.TotaisIcms.ValorIcmsDesonerado = vValorIcmsDesonerado;
        }

        /// <summary>
        /// Calcular os totais dos Pis
        /// </summary>
        internal void CalcularTotaisPis()
        {
            double vValorPisProdutos = 0;
            double vValorPisServicos = 0;
            double vValorPis = 0;
            bool vEncontradoPisProdutos = false;

            foreach (VoItemNfe vItem in Venda.DadosVenda.Itens)
            {
                if (vItem.Cancelado || vItem.Imposto == null || vItem.Imposto.Pis == null)
                {
                    // Ainda não houve recolhimento de impostos para este item. 
                    continue;
                }

                // Totalizar os pis de produtos
                if (vItem.Imposto.Icms != null)
                {
                    if (vItem.Imposto.Pis.PisAliq != null)
                    {
                        vValorPis = vValorPis + vItem.Imposto.Pis.PisAliq.ValorPis;
                    }

                    if (vItem.Imposto.Pis.PisQtde != null)
                    {
                        vValorPis = vValorPis + vItem.Imposto.Pis.PisQtde.ValorPis;
                    }

                    if (vItem.Imposto.Pis.PisOutr != null)
                    {
                        vValorPis = vValorPis + vItem.Imposto.Pis.PisOutr.ValorPis;
                    }
                }

                // Totalizar os pis de serviços
                if (vItem.Imposto.Issqn != null)
                {
                    vEncontradoPisProdutos = true;
                    if (vItem.Imposto.Pis.PisAliq != null)
                    {
                        vValorPisServicos = vValorPisServicos +
                                            vItem.Imposto.Pis.PisAliq.ValorPis;
                    }

                    if (vItem.Imposto.Pis.PisQtde != null)
                    {
                        vValorPisServicos = vValorPisServicos +
                                            vItem.Imposto.Pis.PisQtde.ValorPis;
                    }

                    if (vItem.Imposto.Pis.PisOutr != null)
                    {
                        vValorPisServicos = vValorPisServicos +
                                            vItem.Imposto.Pis.PisOutr.ValorPis;
                    }
                }
            }

            if (vEncontradoPisProdutos)
            {
                if (Venda.DadosVenda.Totais.TotaisIssqn == null)
                {
                    Venda.DadosVenda.Totais.TotaisIssqn = new VoTotaisIssqnNfe();
                }

                Venda.DadosVenda.Totais.TotaisIssqn.ValorPisServicos = vValorPisServicos;
            }

            vValorPisProdutos = vValorPis + vValorPisServicos;

            this.Venda.DadosVenda.Totais.TotaisIcms.ValorPis = vValorPisProdutos;
        }

        /// <summary>
        /// Calcular os totais dos Cofins
        /// </summary>
        internal void CalcularTotaisCofins()
        {
            double vValorCofinsProdutos = 0;
            double vValorCofinsServicos = 0;
            double vValorCofins = 0;
            bool vEncontradoCofinsProdutos = false;

            foreach (VoItemNfe vItem in Venda.DadosVenda.Itens)
            {
                if (vItem.Cancelado || vItem.Imposto == null || vItem.Imposto.Cofins == null)
                {
                    // Ainda não houve recolhimento de impostos para este item. 
                    continue;
                }

                // Totalizar os cofins de produtos
                if (vItem.Imposto.Icms != null)
                {
                    if (vItem.Imposto.Cofins.CofinsAliq != null)
                    {
                        vValorCofins = vValorCofins + vItem.Imposto.Cofins.CofinsAliq.ValorCofins;
                    }

                    if (vItem.Imposto.Cofins.CofinsQtde != null)
                    {
                        vValorCofins = vValorCofins + vItem.Imposto.Cofins.CofinsQtde.ValorCofins;
                    }

                    if (vItem.Imposto.Cofins.CofinsOutr != null)
                    {
                        vValorCofins = vValorCofins + vItem.Imposto.Cofins.CofinsOutr.ValorCofins;
                    }
                }

                // Totalizar os cofins de serviços
                if (vItem.Imposto.Issqn != null)
                {
                    vEncontradoCofinsProdutos = true;
                    if (vItem.Imposto.Cofins.CofinsAliq != null)
                    {
                        vValorCofinsServicos = vValorCofinsServicos +
                                            vItem.Imposto.Cofins.CofinsAliq.ValorCofins;
                    }

                    if (vItem.Imposto.Cofins.CofinsQtde != null)
                    {
                        vValorCofinsServicos = vValorCofinsServicos +
                                            vItem.Imposto.Cofins.CofinsQtde.ValorCofins;
                    }

                    if (vItem.Imposto.Cofins.CofinsOutr != null)
                    {
                        vValorCofinsServicos = vValorCofinsServicos +
                                            vItem.Imposto.Cofins.CofinsOutr.ValorCofins;
                    }
                }
            }

            if (vEncontradoCofinsProdutos)
            {
                if (Venda.DadosVenda.Totais.TotaisIssqn == null)
                {
                    Venda.DadosVenda.Totais.TotaisIssqn = new VoTotaisIssqnNfe();
                }

                Venda.DadosVenda.Totais.TotaisIssqn.ValorCofinsServicos =
                    vValorCofinsServicos;
            }

            vValorCofinsProdutos = vValorCofins + vValorCofinsServicos;

            this.Venda.DadosVenda.Totais.TotaisIcms.ValorCofins = vValorCofinsProdutos;
        }

        /// <summary>
        /// Calcular os totais de Ipi
        /// </summary>
        internal void CalcularTotaisIpi()
        {
            double vValorIpi = 0;
            foreach (VoItemNfe vItem in Venda.DadosVenda.Itens)
            {
                if (vItem.Cancelado || vItem.Imposto == null || vItem.Imposto.Ipi == null)
                {
                    // Ainda não houve recolhimento de impostos para este item. 
                    continue;
                }

                if (vItem.Imposto.Ipi.IpiTrib != null)
                {
                    vValorIpi = vValorIpi + vItem.Imposto.Ipi.IpiTrib.ValorIpi;
                }
            }

            this.Venda.DadosVenda.Totais.TotaisIcms.ValorIpi = vValorIpi;
        }

        /// <summary>
        /// Calcular os totais de Issqn
        /// </summary>
        internal void CalcularTotaisIssqn()
        {
            double vValorPisServicos = 0;
            double vValorBaseCalculo = 0;
            double vValorIssqn = 0;
            double vValorDeducao = 0;
            double vValorOutrasRetencoes = 0;
            double vValorDescontoIncondicionado = 0;
            double vValorDescontoCondicionado = 0;
            double vValorRetencao = 0;
            double vValorServicos = 0;
            bool vAchouIssqn = false;

            foreach (VoItemNfe vItem in Venda.DadosVenda.Itens)
            {
                if (vItem.Cancelado || vItem.Imposto == null || vItem.Imposto.Issqn == null)
                {
                    // Ainda não houve recolhimento de impostos para este item. 
                    continue;
                }

                if (vItem.Imposto.Issqn == null)
                {
                    continue;
                }

                vAchouIssqn = true;
                vValorBaseCalculo = vValorBaseCalculo + vItem.Imposto.Issqn.ValorBaseCalculo;
                vValorIssqn = vValorIssqn + vItem.Imposto.Issqn.ValorIssqn;
                vValorDeducao = vValorDeducao + vItem.Imposto.Issqn.ValorDeducaoBaseCalculo;
                vValorOutrasRetencoes = vValorOutrasRetencoes + vItem.Imposto.Issqn.ValorOutrasRetencoes;
                vValorDescontoIncondicionado = vValorDescontoIncondicionado + vItem.Imposto.Issqn.ValorDescontoIncondicionado;
                vValorDescontoCondicionado = vValorDescontoCondicionado + vItem.Imposto.Issqn.ValorDescontoCondicionado;
                vValorRetencao = vValorRetencao + vItem.Imposto.Issqn.ValorRetencaoIss;
                vValorServicos = vValorServicos +
                                 vItem.Produto.PrecoUnitario * vItem.Produto.Quantidade;

                if (vItem.Imposto.Issqn.IndicadorExigibilidadeIss == "2" ||
                    vItem.Imposto.Issqn.IndicadorExigibilidadeIss == "3")
                {
                    vValorPisServicos = vValorPisServicos +
                                        (vItem.Produto.PrecoUnitario * vItem.Produto.Quantidade);
                }
            }

            if (vAchouIssqn)
            {
                if (this.Venda.DadosVenda.Totais.TotaisIssqn == null)
                {
                    this.Venda.DadosVenda.Totais.TotaisIssqn = new VoTotaisIssqnNfe();
                }

                this.Venda.DadosVenda.Totais.TotaisIssqn.ValorServicos = vValorServicos;
                this.Venda.DadosVenda.Totais.TotaisIssqn.ValorBaseCalculoIssqn = vValorBaseCalculo;
                this.Venda.DadosVenda.Totais.TotaisIssqn.ValorIssqn = vValorIssqn;
                this.Venda.DadosVenda.Totais.TotaisIssqn.ValorDeducao = vValorDeducao;
                this.Venda.DadosVenda.Totais.TotaisIssqn.ValorOutrasRetencoes = vValorOutrasRetencoes;
                this.Venda.DadosVenda.Totais.TotaisIssqn.ValorDescontoIncondicionado = vValorDescontoIncondicionado;
                this.Venda.DadosVenda.Totais.TotaisIssqn.ValorDescontoCondicionado = vValorDescontoCondicionado;
                this.Venda.DadosVenda.Totais.TotaisIssqn.ValorRetencao = vValorRetencao;
                this.Venda.DadosVenda.Totais.TotaisIssqn.ValorPisServicos = vValorPisServicos;
            }
        }

        /// <summary>
        /// Calcular os totais da nota
        /// </summary>
        internal void CalcularTotalNF()
        {
            // Produtos
            double vValorProdutos = this.Venda.DadosVenda.Totais.TotaisIcms.ValorPodutosServicos;

            // Descontos dos produtos
            double vValorDescontos = this.Venda.DadosVenda.Totais.TotaisIcms.ValorDescontos;

            // Icms Desonerado
            double vValorIcmsDesonerado = this.Venda.DadosVenda.Totais.TotaisIcms.ValorIcmsDesonerado;

            // Icms de substituição tributária
            double vValorIcmsSt = this.Venda.DadosVenda.Totais.TotaisIcms.ValorIcmsSt;

            // Frete
            double vValorFrete = this.Venda.DadosVenda.Totais.TotaisIcms.ValorFrete;

            // Seguro
            double vValorSeguro = this.Venda.DadosVenda.Totais.TotaisIcms.ValorSeguro;

            // Outras despesas
            double vValorOutrasDespesas = this.Venda.DadosVenda.Totais.TotaisIcms.ValorOutrasDespesas;

            // Impostos de importação
            double vValorImpostoImportacao = this.Venda.DadosVenda.Totais.TotaisIcms.ValorImpostoImportacao;

            // Ipi
            double vValorIpi = this.Venda.DadosVenda.Totais.TotaisIcms.ValorIpi; 

            // Serviço
            double vValorServico;

            if (this.Venda.DadosVenda.Totais.TotaisIssqn != null)
            {
                vValorServico = this.Venda.DadosVenda.Totais.TotaisIssqn.ValorServicos;
                vValorDescontos =
                    vValorDescontos + this.Venda.DadosVenda.Totais.TotaisIssqn.ValorDescontoIncondicionado;
            }
            else
            {
                vValorServico = 0;
            }

            this.Venda.DadosVenda.Totais.TotaisIcms.ValorDescontoItens = vValorDescontos;

            double vValorTotalNfe = 0;
            vValorTotalNfe = vValorProdutos - vValorDescontos - vValorIcmsDesonerado + vValorIcmsSt
                   + vValorFrete + vValorSeguro + vValorOutrasDespesas + vValorImpostoImportacao
                   + vValorIpi + vValorServico;

            this.Venda.DadosVenda.Totais.TotaisIcms.ValorTotalNfe = vValorTotalNfe;
        }

        /// <summary>
        /// Ratear a parcela correspondente a acrescimo de subtotal para os itens da venda
        /// </summary>
        internal void RatearAcrescimoSubtotal()
        {
        }

        /// <summary>
        /// Ratear a parcela correspondente a desconto de subtotal para os itens da venda
        /// </summary>
        internal void RatearDescontoSubtotal()
        {
        }

        /// <summary>
        /// Definir o QR Code da NFC-e
        /// </summary>
        /// <param name="qrCode">
        /// O QR code 
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirQrCode(string qrCode)
        {
            Venda.InformacoesSuplementaresNfe.QrCode = qrCode;
            return true;
        }

        /// <summary>
        /// Criar o xml do lote de uma nota
        /// </summary>
        /// <param name="arquivoNfe">
        /// Arquivo xml da nota
        /// </param>
        /// <param name="arquivoLote">
        /// Retorna o nome do arquivo xml do lote
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool CriarLoteNfe(string arquivoNfe, ref string arquivoLote)
        {
            XmlDocument vArquivoXml = new XmlDocument();
            XmlNode vNoh = vArquivoXml.CreateXmlDeclaration("1.0", "UTF-8", null);
            vArquivoXml.AppendChild(vNoh);

            XmlNode vNohEnviNfe = vArquivoXml.CreateElement("enviNFe");
            Funcoes.AdicionarAtributo(vNohEnviNfe, "xmlns", @"http://www.portalfiscal.inf.br/nfe");
            Funcoes.AdicionarAtributo(vNohEnviNfe, "versao", "3.10");

            string vIdLote = (DateTime.Today.Year - 2000) + DateTime.Today.Month.ToString().PadLeft(2, '0') +
                            DateTime.Today.Day.ToString().PadLeft(2, '0') + DateTime.Now.Hour.ToString().PadLeft(2, '0') +
                            DateTime.Now.Minute.ToString().PadLeft(2, '0') + DateTime.Now.Second.ToString().PadLeft(2, '0');

            Funcoes.AdicionarTag(vNohEnviNfe, "idLote", vIdLote);
            Funcoes.AdicionarTag(vNohEnviNfe, "indSinc", "1");


            // Obter o nó da nota no arquivo da Nfe

            // Abrir xml do arquivoNfe
            XmlDocument vArquivoXmlNfe = new XmlDocument();
            vArquivoXmlNfe.XmlResolver = null;

            try
            {
                using (var arquivo = File.OpenRead(arquivoNfe)) // pela mesma API (File) que o gravou; Load(string) lê um URI
                    vArquivoXmlNfe.Load(arquivo);
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Erro ao criar o lote de transmissão da Nfe. Não foi possível carregar o Xml do arquivo " + arquivoNfe + ": " + vErro.Message, null);
                return false;
            }

            // Copiar o nó da nota para o xml do lote
            XmlNodeList vListaNfe = vArquivoXmlNfe.GetElementsByTagName("NFe");
            vNohEnviNfe.AppendChild(vNohEnviNfe.OwnerDocument.ImportNode(vListaNfe[0], true));
            vArquivoXml.AppendChild(vNohEnviNfe);

            // Obter o nome do arquivo do lote
            FileInfo vInfoArquivo = new FileInfo(arquivoNfe);
            arquivoLote = vInfoArquivo.DirectoryName + @"\" + vIdLote + "-lote.xml";

            File.WriteAllText(arquivoLote, vArquivoXml.InnerXml, Encoding.UTF8);

            return true;
        }

        /// <summary>
        /// Gravar o arquivo xml da inutilização
        /// </summary>
        /// <param name="ambiente">
        /// Ambiente de trabalho
        /// </param>
        /// <param name="uf">
        /// Nome da Uf da empresa
        /// </param>
        /// <param name="ano">
        /// Ano as duas posições finais
        /// </param>
        /// <param name="cnpj">
        /// Cnpj da empresa
        /// </param>
        /// <param name="modelo">
        /// Modelo da nota
        /// </param>
        /// <param name="serie">
        /// Série da nota
        /// </param>
        /// <param name="numeroInicial">
        /// Número inicial da nota
        /// </param>
        /// <param name="numeroFinal">
        /// Número final da nota
        /// </param>
        /// <param name="justificativa">
        /// Justificatica da inutilização
        /// </param>
        /// <param name="nomeArquivoDestino">
        /// Nome do arquivo para gravação da informação
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool GravarXmlInutilizacao(
            TipoAmbiente ambiente,
            UfHomologada uf,
            int ano,
            string cnpj,
            int modelo,
            int serie,
            int numeroInicial,
            int numeroFinal,
            string justificativa,
            string nomeArquivoDestino)
        {
            // Definir a string da chave 
            string vCodigoEstado = BllComunicacao.ObterCodigoUf(uf);
            string vStrChave = "ID" + vCodigoEstado.PadLeft(2, '0') + ano.ToString().PadLeft(2, '0') + cnpj.PadLeft(13, '0') +
                               modelo.ToString().PadLeft(2, '0') + serie.ToString().PadLeft(3, '0') +
                               numeroInicial.ToString().PadLeft(9, '0') + numeroFinal.ToString().PadLeft(9, '0');

            // Caixa do xml de inutilizacao da Nfe
            XmlDocument vArquivoXml = new XmlDocument();
            XmlNode vNoh = vArquivoXml.CreateXmlDeclaration("1.0", "UTF-8", null);
            vArquivoXml.AppendChild(vNoh);

            XmlNode vNohInutNfe = vArquivoXml.CreateElement("inutNFe");
            Funcoes.AdicionarAtributo(vNohInutNfe, "xmlns", @"http://www.portalfiscal.inf.br/nfe");
            Funcoes.AdicionarAtributo(vNohInutNfe, "versao", @"3.10");
            vArquivoXml.AppendChild(vNohInutNfe);

            // Montar todo o conteúdo do xml
            XmlNode vNohInnerXml = vArquivoXml.CreateElement("infInut");

            Funcoes.AdicionarAtributo(vNohInnerXml, "Id", vStrChave);
            Funcoes.AdicionarTag(vNohInnerXml, "tpAmb", (int)ambiente);
            Funcoes.AdicionarTag(vNohInnerXml, "xServ", "INUTILIZAR");
            Funcoes.AdicionarTag(vNohInnerXml, "cUF", vCodigoEstado);
            Funcoes.AdicionarTag(vNohInnerXml, "ano", ano);
            Funcoes.AdicionarTag(vNohInnerXml, "CNPJ", cnpj);
            Funcoes.AdicionarTag(vNohInnerXml, "mod", modelo);
            Funcoes.AdicionarTag(vNohInnerXml, "serie", serie);
            Funcoes.AdicionarTag(vNohInnerXml, "nNFIni", numeroInicial);
            Funcoes.AdicionarTag(vNohInnerXml, "nNFFin", numeroFinal);
            Funcoes.AdicionarTag(vNohInnerXml, "xJust", justificativa);

            // Adicionar o corpo como conteúdo para a tag principal
            vNohInutNfe.AppendChild(vNohInutNfe.OwnerDocument.ImportNode(vNohInnerXml, true));

            // Gravar o arquivo
            File.WriteAllText(nomeArquivoDestino, vArquivoXml.InnerXml, Encoding.UTF8);
            return true;
        }

        /// <summary>
        /// Serializar a venda em bllNfe.Venda para um arquivo
        /// </summary>
        /// <param name="nomeArquivo">
        /// Nome do arquivo para serialização
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool SerializarVendaParaArquivo(string nomeArquivo)
        {
            string vChaveAcesso = "";
            if (!CalcularChaveAcesso(ref vChaveAcesso))
            {
                return false;
            }

            try
            {
                LorviRex.Fiscal.Serializacao.SerializarDocumentoFiscal<VoVendaNfe> vSerializar = new LorviRex.Fiscal.Serializacao.SerializarDocumentoFiscal<VoVendaNfe>();
                XmlDocument vArquivoXml = vSerializar.Serializar(this.Venda, "NFe", false);
                File.WriteAllText(nomeArquivo, vArquivoXml.InnerXml, Encoding.UTF8);
            }
            catch (Exception vErro)
            {
                AdicionarErro("Problema na criação do XML de venda:" + vErro.Message, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Serializar o evento de cancelamento da Nota para um arquivo
        /// </summary>
        /// <param name="nomeArquivo">
        /// Nome do arquivo para serialização
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool SerializarCancelamentoParaArquivo(string nomeArquivo)
        {
            try
            {
                LorviRex.Fiscal.Serializacao.SerializarDocumentoFiscal<VoEventoCancelamentoNfe> vSerializar = new LorviRex.Fiscal.Serializacao.SerializarDocumentoFiscal<VoEventoCancelamentoNfe>();
                XmlDocument vArquivoXml = vSerializar.Serializar(this.CancelamentoVenda, "evento", false);
                File.WriteAllText(nomeArquivo, vArquivoXml.InnerXml, Encoding.UTF8);
            }
            catch (Exception vErro)
            {
                AdicionarErro("Problema na criação do XML de cancelamento:" + vErro.Message, null);
                return false;
            }

           return true;
        }

        /// <summary>
        /// Desserializar uma string de xml para uma venda
        /// </summary>
        /// <param name="xmlParaDesserializar">
        /// String de Entrada
        /// </param>
        /// <param name="vendaDesserializada">
        /// Variável de Saída
        /// </param>
        /// <returns>
        /// True: deu certo.
        /// False: deu erro.
        /// </returns>
        internal bool DesserializarVenda(string xmlParaDesserializar, ref VoVendaNfe vendaDesserializada)
        {
            try
            {
                LorviRex.Fiscal.Serializacao.SerializarDocumentoFiscal<VoVendaNfe> vSerialiadorVenda = new LorviRex.Fiscal.Serializacao.SerializarDocumentoFiscal<VoVendaNfe>();
                vSerialiadorVenda.SetNameSpace("nfce", "http://www.portalfiscal.inf.br/nfe");
                XmlDocument vXml = new XmlDocument();
                vXml.XmlResolver = null;
                vXml.LoadXml(xmlParaDesserializar);
                vendaDesserializada = vSerialiadorVenda.Deserializar(vXml.InnerXml, "NFe");
            }
            catch (Exception vErro)
            {
                AdicionarErro("Problema na desserialização do XML de venda:" + vErro.Message, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inicializar o cancelamento da venda
        /// </summary>
        /// <returns>
        /// Sim ou não
        /// </returns>
        internal bool IniciarCancelamentoVenda()
        {
            CancelamentoVenda = new VoEventoCancelamentoNfe();
            return true;
        }
        
        /// <summary>
        /// Definir os dados de cancelamento
        /// </summary>
        /// <param name="chaveNfe">
        /// Chave da Nfe
        /// </param>
        /// <param name="cnpj">
        /// Cnpj do emitente
        /// </param>
        /// <param name="uf">
        /// Nome da Uf
        /// </param>
        /// <param name="dataCancelamento">
        /// Data do cancelamento
        /// </param>
        /// <param name="numeroSequencialEvento">
        /// Número da sequência do evento
        /// </param>
        /// <param name="tipoAmbiente">
        /// Tipo do ambiente
        /// </param>
        /// <param name="justificativa">
        /// Justificativa
        /// </param>
        /// <param name="protocolo">
        /// Numero do protocolo para cancelamento
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool DefinirDadosCancelamento(
            string chaveNfe,
            string cnpj,
            UfHomologada uf,
            DateTime dataCancelamento,
            int numeroSequencialEvento,
            TipoAmbiente tipoAmbiente,
            string justificativa,
            string protocolo)
        {
            string vCodigoOrgao = BllComunicacao.ObterCodigoUf(uf);

            CancelamentoVenda.DadosCancelamento = new VoDadosCancelamentoNfe
                {
                    ChaveNfe = chaveNfe,
                    Cnpj = cnpj,
                    CodigoOrgao = vCodigoOrgao,
                    DataHora = dataCancelamento,
                    NumeroSequencialEvento = numeroSequencialEvento,
                    TipoAmbiente = ((int)tipoAmbiente).ToString(),
                    TipoEvento = "110111",
                    VersaoEvento = "1.00",
                    DetalheEvento = new VoDetalheEventoCancelamento
                        {
                            DescricaoEvento = "Cancelamento",
                            Justificativa = justificativa,
                            NumeroProtocolo = protocolo,
                            Versao = "1.00"
                        }
                };

            return true;
        }

        /// <summary>
        /// Calcula a chave de identificação do cancelamento
        /// </summary>
        /// <param name="idCancelamento">
        /// Retorna a chave de cancelamento sem o prefixo "ID"
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool CalcularIdCancelamento(ref string idCancelamento)
        {
            if (CancelamentoVenda == null)
            {
                AdicionarErro("Impossível definir os dados do cancelamento de Nfe. Cancelamento não iniciado.", null);
                return false;
            }

            CancelamentoVenda.DadosCancelamento.IdEvento = "ID" + CancelamentoVenda.DadosCancelamento.TipoEvento +
                                               CancelamentoVenda.DadosCancelamento.ChaveNfe +
                                               CancelamentoVenda.DadosCancelamento.NumeroSequencialEvento.ToString()
                                                                 .PadLeft(2, '0');

            idCancelamento = CancelamentoVenda.DadosCancelamento.IdEvento.Substring(2);
            return true;
        }

        /// <summary>
        /// Criar o xml envEvento para enviar apenas um evento de cancelamento
        /// </summary>
        /// <param name="arquivoXmlCancelamento">
        /// Arquivo xml do evento de cancelmento
        /// </param>
        /// <param name="idLote">
        /// ID do lote de resposta do evento de cancelamento da Nfe.
        /// </param>
        /// <returns>
        /// Verdadeiro ou falso
        /// </returns>
        internal bool CriarXmlLoteCancelamento(string arquivoXmlCancelamento, ref string idLote)
        {
            // Obter o contéudo do cancelamento
            XmlDocument vArquivoXml = new XmlDocument();
            XmlNode vNoh = vArquivoXml.CreateXmlDeclaration("1.0", "UTF-8", null);
            vArquivoXml.AppendChild(vNoh);

            XmlNode vNohEnviCancelamento = vArquivoXml.CreateElement("envEvento");
            Funcoes.AdicionarAtributo(vNohEnviCancelamento, "xmlns", @"http://www.portalfiscal.inf.br/nfe");
            Funcoes.AdicionarAtributo(vNohEnviCancelamento, "versao", "1.00");
            idLote = (DateTime.Today.Year - 2000) + DateTime.Today.Month.ToString().PadLeft(2, '0') +
                            DateTime.Today.Day.ToString().PadLeft(2, '0') + DateTime.Now.Hour.ToString().PadLeft(2, '0') +
                            DateTime.Now.Minute.ToString().PadLeft(2, '0') + DateTime.Now.Second.ToString().PadLeft(2, '0');

            Funcoes.AdicionarTag(vNohEnviCancelamento, "idLote", idLote);

            // Obter o nó do evento do arquivo de cancelamento já pronto

            // Abrir xml do arquivo de cancelamento
            XmlDocument vArquivoXmlNfe = new XmlDocument();
            vArquivoXmlNfe.XmlResolver = null;

            try
            {
                using (var arquivo = File.OpenRead(arquivoXmlCancelamento)) // pela mesma API (File) que o gravou; Load(string) lê um URI
                    vArquivoXmlNfe.Load(arquivo);
            }
            catch (Exception vErro)
            {
                this.AdicionarErro("Erro ao criar o lote de cancelamento. Não foi possível carregar o Xml do arquivo " + arquivoXmlCancelamento + ": " + vErro.Message, null);
                return false;
            }

            // Copiar o nó do cancelamento para o xml do lote
            XmlNodeList vListaCanelamento = vArquivoXmlNfe.GetElementsByTagName("evento");
            vNohEnviCancelamento.AppendChild(vNohEnviCancelamento.OwnerDocument.ImportNode(vListaCanelamento[0], true));
            vArquivoXml.AppendChild(vNohEnviCancelamento);

            File.WriteAllText(arquivoXmlCancelamento, vArquivoXml.InnerXml, Encoding.UTF8);
            return true;
        }

    }
}
