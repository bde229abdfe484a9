-- Banco de dados da loja (SQL Server 2008 ou mais novo), usado por todas as partes: as tabelas do modelo Entities
-- (JalbeRix, database-first: Database/Entities.csdl|ssdl|msl), as tabelas, a função e o procedimento que o código
-- chama em SQL direto, as views do modelo e as linhas de que uma loja nova precisa. Lotes separados por GO.
-- O stand-in stubs/SqlServer cria o banco a partir deste arquivo (README).

CREATE TABLE [dbo].[AcertoItem] (
    [Cod_Vendedor] int NULL,
    [codbar] nvarchar(20) NULL,
    [id_AcertoItem] int IDENTITY(1,1) NOT NULL,
    [id_Acertos] int NOT NULL,
    [qtd] decimal(18, 4) NOT NULL DEFAULT (0),
    [ValorUnitario] decimal(18, 4) NULL,
    CONSTRAINT [PK_AcertoItem] PRIMARY KEY ([id_AcertoItem])
)
GO

CREATE TABLE [dbo].[Acertos] (
    [CHV_NFE_Devolve] nvarchar(50) NULL,
    [Cpf_Cnpj] nvarchar(18) NULL,
    [Data] datetime NOT NULL DEFAULT (getdate()),
    [dtModify] datetime NOT NULL DEFAULT (getdate()),
    [id_Acertos] int IDENTITY(1,1) NOT NULL,
    [Obs] nvarchar(500) NULL,
    [Operator] nvarchar(30) NULL,
    [Tipo] nvarchar(10) NULL,
    [Cancelado] bit NOT NULL DEFAULT (0),
    CONSTRAINT [PK_Acertos] PRIMARY KEY ([id_Acertos])
)
GO

CREATE TABLE [dbo].[AdministradoraCDC] (
    [Cnpj] nvarchar(18) NULL,
    [CodigoAdministradora] int NOT NULL,
    [Empresa] nvarchar(60) NULL,
    CONSTRAINT [PK_AdministradoraCDC] PRIMARY KEY ([CodigoAdministradora])
)
GO

CREATE TABLE [dbo].[Aliquota] (
    [AliqCreditoSimples] decimal(18, 4) NULL,
    [csosn] nvarchar(4) NULL,
    [cst] nvarchar(4) NULL,
    [desc_aliquota] nvarchar(40) NULL,
    [dtmodify] datetime NOT NULL DEFAULT (getdate()),
    [id_aliq] int IDENTITY(1,1) NOT NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [operator] nvarchar(30) NULL,
    [reducao] decimal(18, 4) NULL,
    [seq_alteracao] bigint NULL,
    [Sigla] nvarchar(6) NULL,
    [tipo] nvarchar(10) NULL,
    [Valor] decimal(18, 4) NOT NULL DEFAULT (0),
    [AliqOriginal] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_Aliquota] PRIMARY KEY ([id_aliq])
)
GO

CREATE TABLE [dbo].[Buffer_Barras] (
    [codbar] nvarchar(20) NULL,
    [id_buffer_barras] int IDENTITY(1,1) NOT NULL,
    [qtd_etiquetas] int NOT NULL DEFAULT (0),
    CONSTRAINT [PK_Buffer_Barras] PRIMARY KEY ([id_buffer_barras])
)
GO

CREATE TABLE [dbo].[Buffer_cliente] (
    [id_cliente] int NOT NULL,
    CONSTRAINT [PK_Buffer_cliente] PRIMARY KEY ([id_cliente])
)
GO

CREATE TABLE [dbo].[Cliente] (
    [Apelido_Fantasia] nvarchar(60) NULL,
    [Bairro] nvarchar(20) NULL,
    [Cep] nvarchar(9) NULL,
    [Cidade] nvarchar(25) NULL,
    [CodMunicIBGE] nvarchar(7) NULL,
    [Comp_Endereco] nvarchar(7) NULL,
    [Cpf_Cnpj] nvarchar(18) NULL,
    [Dt_Cadastro] datetime NULL,
    [Dt_Nasc_Fund] datetime NULL,
    [Dt_Vencimento] datetime NULL,
    [DtModify] datetime NOT NULL DEFAULT (getdate()),
    [Email] nvarchar(100) NULL,
    [Empresa_Contato] nvarchar(60) NULL,
    [Endereco] nvarchar(40) NULL,
    [Estado] nvarchar(2) NULL,
    [Filtro] nvarchar(60) NULL,
    [Fisica_Juridica] decimal(1, 0) NOT NULL DEFAULT (0),
    [Historico] nvarchar(max) NULL,
    [Home_Page] nvarchar(100) NULL,
    [Id_Cliente] int IDENTITY(1,1) NOT NULL,
    [Id_TipoCliente] nvarchar(5) NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [Insc_Municipal] nvarchar(20) NULL,
    [Limite_Credito] decimal(18, 4) NULL,
    [Nome_Razao] nvarchar(60) NULL,
    [Num_Endereco] nvarchar(7) NULL,
    [Obs] nvarchar(500) NULL,
    [Operator] nvarchar(30) NULL,
    [Profissao_Ramo] nvarchar(40) NULL,
    [Restricao] bit NULL,
    [Rg_Inscricao] nvarchar(20) NULL,
    [seq_alteracao] bigint NULL,
    [Suframa] nvarchar(20) NULL,
    [TipoIE] int NOT NULL DEFAULT (0),
    [Id_Funcionario] int NULL,
    CONSTRAINT [PK_Cliente] PRIMARY KEY ([Id_Cliente])
)
GO

CREATE TABLE [dbo].[CliVend] (
    [coo] int NOT NULL,
    [cpf_cnpj] nvarchar(18) NULL,
    [cro] int NOT NULL,
    [endereco] nvarchar(60) NULL,
    [id_cliente] int NULL,
    [id_emissor] nvarchar(20) NOT NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [nome_razao] nvarchar(60) NULL,
    [seq_alteracao] bigint NULL,
    CONSTRAINT [PK_CliVend] PRIMARY KEY ([id_emissor], [coo], [cro])
)
GO

CREATE TABLE [dbo].[Comp_Cliente] (
    [Complemento] nvarchar(100) NULL,
    [Id_Cliente] int NOT NULL,
    [Id_Comp_Cliente] int IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_Comp_Cliente] PRIMARY KEY ([Id_Comp_Cliente])
)
GO

CREATE TABLE [dbo].[CompraItens] (
    [CFOP] nvarchar(5) NULL,
    [cod_aliq] nvarchar(10) NULL,
    [COD_CTA] nvarchar(60) NULL,
    [cod_nat] nvarchar(10) NULL,
    [codbar] nvarchar(20) NULL,
    [COFINS_ALIQ] decimal(18, 4) NULL,
    [COFINS_CST] nvarchar(4) NULL,
    [COFINS_QUANT_BC] decimal(18, 4) NULL,
    [COFINS_VL] decimal(18, 4) NULL,
    [COFINS_VL_BC] decimal(18, 4) NULL,
    [CST] nvarchar(4) NULL,
    [decimal_qtd] int NOT NULL DEFAULT (0),
    [Desconto] decimal(18, 4) NOT NULL DEFAULT (0),
    [Descricao] nvarchar(120) NULL,
    [Frete] decimal(18, 4) NOT NULL DEFAULT (0),
    [ICMS_ALIQ] decimal(18, 4) NULL,
    [ICMS_ALIQ_ST] decimal(18, 4) NULL,
    [ICMS_CST] nvarchar(4) NULL,
    [ICMS_VL] decimal(18, 4) NULL,
    [ICMS_VL_BC] decimal(18, 4) NULL,
    [ICMS_VL_BC_ST] decimal(18, 4) NULL,
    [ICMS_VL_ST] decimal(18, 4) NULL,
    [id_compra] int NOT NULL,
    [ind_mov] bit NULL,
    [IPI] decimal(18, 4) NOT NULL DEFAULT (0),
    [IPI_ALIQ] decimal(18, 4) NULL,
    [IPI_COD_ENQ] nvarchar(3) NULL,
    [IPI_CST] nvarchar(4) NULL,
    [IPI_IND_APUR] nvarchar(1) NULL,
    [IPI_VL] decimal(18, 4) NULL,
    [IPI_VL_BC] decimal(18, 4) NULL,
    [NAT_BC_CRED] nvarchar(2) NULL,
    [PIS_ALIQ] decimal(18, 4) NULL,
    [PIS_CST] nvarchar(4) NULL,
    [PIS_QUANT_BC] decimal(18, 4) NULL,
    [PIS_VL] decimal(18, 4) NULL,
    [PIS_VL_BC] decimal(18, 4) NULL,
    [quantidade] decimal(18, 4) NOT NULL DEFAULT (0),
    [Seguro] decimal(18, 4) NOT NULL DEFAULT (0),
    [seq_item] int NOT NULL,
    [sigla_unid] nvarchar(6) NULL,
    [SubTotal] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_CompraItens] PRIMARY KEY ([id_compra], [seq_item])
)
GO

CREATE TABLE [dbo].[Compras] (
    [CHV_NFE] nvarchar(50) NULL,
    [Cod_Fornecedor] int NULL,
    [cod_sit] int NOT NULL,
    [Despesas] decimal(18, 4) NOT NULL DEFAULT (0),
    [dt_nota] datetime NULL,
    [dt_recebimento] datetime NOT NULL DEFAULT (getdate()),
    [dtModify] datetime NOT NULL DEFAULT (getdate()),
    [Emitente] int NOT NULL DEFAULT (0),
    [Frete] decimal(18, 4) NOT NULL DEFAULT (0),
    [id_compra] int IDENTITY(1,1) NOT NULL,
    [ind_frt] int NULL,
    [ind_pgto] int NULL,
    [IPI] decimal(18, 4) NOT NULL DEFAULT (0),
    [Modelo] nvarchar(2) NULL,
    [NFe_XML] nvarchar(max) NULL,
    [Numero] int NOT NULL DEFAULT (0),
    [Operator] nvarchar(30) NULL,
    [Seguro] decimal(18, 4) NOT NULL DEFAULT (0),
    [Serie] nvarchar(3) NULL,
    [SubSerie] nvarchar(3) NULL,
    [vl_abat_nt] decimal(18, 4) NULL,
    [vl_desc] decimal(18, 4) NULL,
    [PDC_Sync] bit NOT NULL DEFAULT (0),
    CONSTRAINT [PK_Compras] PRIMARY KEY ([id_compra])
)
GO

CREATE TABLE [dbo].[Cor] (
    [cod_cor] nvarchar(10) NOT NULL,
    [desc_cor] nvarchar(30) NULL,
    [dtmodify] datetime NOT NULL DEFAULT (getdate()),
    [inativa] bit NOT NULL DEFAULT (0),
    [operator] nvarchar(30) NULL,
    [seq_alteracao] bigint NULL,
    CONSTRAINT [PK_Cor] PRIMARY KEY ([cod_cor])
)
GO

CREATE TABLE [dbo].[DAV_Item] (
    [cod_vendedor] int NULL,
    [codbar] nvarchar(20) NULL,
    [DataHora] datetime NOT NULL DEFAULT (getdate()),
    [decimal_qtd] int NOT NULL DEFAULT (0),
    [decimal_unit] int NOT NULL DEFAULT (0),
    [Desconto] decimal(18, 4) NOT NULL DEFAULT (0),
    [id_Dav] bigint NOT NULL,
    [id_Dav_item] int IDENTITY(1,1) NOT NULL,
    [id_dav_origem] bigint NULL,
    [qtd] decimal(18, 4) NOT NULL DEFAULT (0),
    [trunc_arredond] nvarchar(1) NULL,
    [ValorUnitario] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_DAV_Item] PRIMARY KEY ([id_Dav_item])
)
GO

CREATE TABLE [dbo].[DAV_Pedido] (
    [CCF] int NULL,
    [COO] int NULL,
    [CRO] int NULL,
    [DataEmissao] datetime NULL,
    [DataHora] datetime NOT NULL DEFAULT (getdate()),
    [Delivery] datetime NULL,
    [Desconto] decimal(18, 4) NOT NULL DEFAULT (0),
    [DtModify] datetime NOT NULL DEFAULT (getdate()),
    [ECF] int NULL,
    [id_Cliente] int NOT NULL,
    [id_dav] bigint IDENTITY(1,1) NOT NULL,
    [id_dav_destino] bigint NULL,
    [id_emissor] nvarchar(20) NULL,
    [id_Legenda] int NOT NULL,
    [obs] nvarchar(500) NULL,
    [Operator] nvarchar(30) NULL,
    CONSTRAINT [PK_DAV_Pedido] PRIMARY KEY ([id_dav])
)
GO

CREATE TABLE [dbo].[Deskjet_Cfg] (
    [id_deskjet_cfg] int IDENTITY(1,1) NOT NULL,
    [ntnumerohd] nvarchar(40) NULL,
    [sem_cor] bit NOT NULL DEFAULT (0),
    [sem_preco] bit NOT NULL DEFAULT (0),
    [tipo_etiqueta] nvarchar(20) NULL,
    CONSTRAINT [PK_Deskjet_Cfg] PRIMARY KEY ([id_deskjet_cfg])
)
GO

CREATE TABLE [dbo].[DocumentoECF] (
    [ccf] int NOT NULL DEFAULT (0),
    [cdc] int NOT NULL DEFAULT (0),
    [clx] int NOT NULL DEFAULT (0),
    [coo] int NOT NULL DEFAULT (0),
    [cro] int NOT NULL DEFAULT (0),
    [crz] int NOT NULL DEFAULT (0),
    [cs] int NULL,
    [Denominacao] nvarchar(2) NULL,
    [FinalEmissao] datetime NOT NULL,
    [gnf] int NOT NULL DEFAULT (0),
    [grg] int NOT NULL DEFAULT (0),
    [id_emissor] nvarchar(20) NOT NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [nfc] int NOT NULL DEFAULT (0),
    [seq_alteracao] bigint NULL,
    CONSTRAINT [PK_DocumentoECF] PRIMARY KEY ([id_emissor], [FinalEmissao])
)
GO

CREATE TABLE [dbo].[EmissorFiscal] (
    [Cliche] nvarchar(max) NULL,
    [CNPJ_Usuario] nvarchar(18) NULL,
    [CodigoNacional] nvarchar(20) NULL,
    [COOMudanca] int NOT NULL DEFAULT (0),
    [DataEHoraDoSB] datetime NOT NULL DEFAULT (getdate()),
    [DataMudanca] datetime NOT NULL,
    [DescontoISSQN] bit NOT NULL DEFAULT (0),
    [id_emissor] nvarchar(20) NOT NULL,
    [IE_Usuario] nvarchar(20) NULL,
    [IM_Usuario] nvarchar(20) NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [MarcaDoECF] nvarchar(20) NULL,
    [MFAdicional] nvarchar(1) NULL,
    [ModeloDoECF] nvarchar(20) NULL,
    [NumeroFabricacao] nvarchar(20) NULL,
    [NumeroSeqDoECF] int NOT NULL DEFAULT (0),
    [seq_alteracao] bigint NULL,
    [SerieMFD] nvarchar(20) NULL,
    [TipoDeECF] nvarchar(10) NULL,
    [VersaoDLL] nvarchar(20) NULL,
    [VersaoDoSB] nvarchar(20) NULL,
    CONSTRAINT [PK_EmissorFiscal] PRIMARY KEY ([id_emissor], [DataMudanca])
)
GO

CREATE TABLE [dbo].[Etiquetas_Cfg] (
    [espacamento] int NOT NULL DEFAULT (0),
    [id_etiquetas_cfg] int IDENTITY(1,1) NOT NULL,
    [margem_esquerda] int NOT NULL DEFAULT (0),
    [ntnumerohd] nvarchar(40) NULL,
    [qtd_etiquetas] int NOT NULL DEFAULT (0),
    [tam_etiqueta] int NOT NULL DEFAULT (0),
    [tipo_etiqueta] nvarchar(20) NULL,
    CONSTRAINT [PK_Etiquetas_Cfg] PRIMARY KEY ([id_etiquetas_cfg])
)
GO

CREATE TABLE [dbo].[Fone_Cliente] (
    [Fone_Cliente] nvarchar(20) NULL,
    [Id_Cliente] int NOT NULL,
    [Id_Fone_Cliente] int IDENTITY(1,1) NOT NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [seq_alteracao] bigint NULL,
    [Tipo_Telefone] int NOT NULL DEFAULT (0),
    CONSTRAINT [PK_Fone_Cliente] PRIMARY KEY ([Id_Fone_Cliente])
)
GO

CREATE TABLE [dbo].[Fone_Fornec] (
    [Cod_Fornecedor] int NOT NULL,
    [Fone_Fornecedor] nvarchar(20) NULL,
    [Id_Fone_Fornec] int IDENTITY(1,1) NOT NULL,
    [Tipo_Telefone] int NOT NULL DEFAULT (0),
    CONSTRAINT [PK_Fone_Fornec] PRIMARY KEY ([Id_Fone_Fornec])
)
GO

CREATE TABLE [dbo].[FormasPgto] (
    [APrazo] bit NOT NULL DEFAULT (0),
    [BandeiraCartao] nvarchar(20) NULL,
    [CadastrarCheque] bit NOT NULL DEFAULT (0),
    [CodAdmCDC] int NULL,
    [CodForma] int NOT NULL,
    [ConsultarCheque] int NOT NULL DEFAULT (0),
    [ContraVale] bit NOT NULL DEFAULT (0),
    [DescForma] nvarchar(40) NULL,
    [divida] bit NOT NULL DEFAULT (0),
    [dtmodify] datetime NOT NULL DEFAULT (getdate()),
    [Inativa] bit NOT NULL DEFAULT (0),
    [operator] nvarchar(30) NULL,
    [seq_alteracao] bigint NULL,
    [tef] int NOT NULL DEFAULT (0),
    [TipoFormaPagamento] int NOT NULL DEFAULT (0),
    [troca] bit NOT NULL DEFAULT (0),
    [CnpjReceb] nvarchar(18) NULL,
    [InstituicaoPgUf] nvarchar(2) NULL,
    [InstituicaoPgCnpj] nvarchar(18) NULL,
    CONSTRAINT [PK_FormasPgto] PRIMARY KEY ([CodForma])
)
GO

CREATE TABLE [dbo].[Fornecedor] (
    [Bairro] nvarchar(60) NULL,
    [Cep] nvarchar(9) NULL,
    [Cidade] nvarchar(60) NULL,
    [Cod_Fornecedor] int IDENTITY(1,1) NOT NULL,
    [Comp_Endereco] nvarchar(60) NULL,
    [Cpf_Cnpj] nvarchar(18) NULL,
    [Dtmodify] datetime NOT NULL DEFAULT (getdate()),
    [Email] nvarchar(100) NULL,
    [Endereco] nvarchar(60) NULL,
    [Estado] nvarchar(2) NULL,
    [Fisica_Juridica] decimal(1, 0) NOT NULL DEFAULT (0),
    [Home_Page] nvarchar(100) NULL,
    [Nome_Fornecedor] nvarchar(60) NULL,
    [Num_Endereco] nvarchar(10) NULL,
    [Obs] nvarchar(500) NULL,
    [Operator] nvarchar(30) NULL,
    [Representante] nvarchar(40) NULL,
    [Rg_Inscricao] nvarchar(20) NULL,
    [Transportadora] bit NOT NULL DEFAULT (0),
    CONSTRAINT [PK_Fornecedor] PRIMARY KEY ([Cod_Fornecedor])
)
GO

CREATE TABLE [dbo].[FrmVend] (
    [CadastrarCheque] bit NOT NULL DEFAULT (0),
    [cancelamento] nvarchar(10) NULL,
    [codforma] nvarchar(4) NULL,
    [ConsultarCheque] int NOT NULL DEFAULT (0),
    [ContraVale] bit NOT NULL DEFAULT (0),
    [coo] int NOT NULL,
    [cro] int NOT NULL,
    [descforma] nvarchar(40) NULL,
    [Divida] bit NOT NULL DEFAULT (0),
    [id_emissor] nvarchar(20) NOT NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [obs] nvarchar(500) NULL,
    [seq_alteracao] bigint NULL,
    [seq_item] int NOT NULL,
    [TEF] int NOT NULL DEFAULT (0),
    [Troca] bit NOT NULL DEFAULT (0),
    [valor] decimal(18, 4) NOT NULL DEFAULT (0),
    [valor_cancelado] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_FrmVend] PRIMARY KEY ([id_emissor], [coo], [cro], [seq_item])
)
GO

CREATE TABLE [dbo].[Funcionario] (
    [Comissao] decimal(18, 4) NULL,
    [DtModify] datetime NOT NULL DEFAULT (getdate()),
    [Id_Funcionario] int NOT NULL,
    [Inativa] bit NOT NULL DEFAULT (0),
    [Max_Desconto] decimal(18, 4) NULL,
    [Nome_Funcionario] nvarchar(40) NULL,
    [Obs] nvarchar(500) NULL,
    [Operator] nvarchar(30) NULL,
    [Seq_Alteracao] bigint NULL,
    CONSTRAINT [PK_Funcionario] PRIMARY KEY ([Id_Funcionario])
)
GO

CREATE TABLE [dbo].[FundoDeCaixa] (
    [CodForma] nvarchar(4) NULL,
    [coo] int NOT NULL,
    [cro] int NOT NULL,
    [CRZ] int NOT NULL DEFAULT (0),
    [DataEmissao] datetime NOT NULL DEFAULT (getdate()),
    [DescForma] nvarchar(40) NULL,
    [DtRef] datetime NOT NULL DEFAULT (getdate()),
    [GNF] int NULL,
    [id_emissor] nvarchar(20) NOT NULL,
    [id_turno] int NOT NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [obs] nvarchar(500) NULL,
    [operator] nvarchar(30) NULL,
    [seq_alteracao] bigint NULL,
    [Valor] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_FundoDeCaixa] PRIMARY KEY ([id_emissor], [coo], [cro])
)
GO

CREATE TABLE [dbo].[Grupo] (
    [desc_grupo] nvarchar(40) NULL,
    [dtmodify] datetime NOT NULL DEFAULT (getdate()),
    [id_grupo] int NOT NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [obs] nvarchar(500) NULL,
    [operator] nvarchar(30) NULL,
    [seq_alteracao] bigint NULL,
    CONSTRAINT [PK_Grupo] PRIMARY KEY ([id_grupo])
)
GO

CREATE TABLE [dbo].[GruposFiscais] (
    [AliqInterna_AC] decimal(18, 4) NULL,
    [AliqInterna_AL] decimal(18, 4) NULL,
    [AliqInterna_AM] decimal(18, 4) NULL,
    [AliqInterna_AP] decimal(18, 4) NULL,
    [AliqInterna_BA] decimal(18, 4) NULL,
    [AliqInterna_CE] decimal(18, 4) NULL,
    [AliqInterna_DF] decimal(18, 4) NULL,
    [AliqInterna_ES] decimal(18, 4) NULL,
    [AliqInterna_GO] decimal(18, 4) NULL,
    [AliqInterna_MA] decimal(18, 4) NULL,
    [AliqInterna_MG] decimal(18, 4) NULL,
    [AliqInterna_MS] decimal(18, 4) NULL,
    [AliqInterna_MT] decimal(18, 4) NULL,
    [AliqInterna_PA] decimal(18, 4) NULL,
    [AliqInterna_PB] decimal(18, 4) NULL,
    [AliqInterna_PE] decimal(18, 4) NULL,
    [AliqInterna_PI] decimal(18, 4) NULL,
    [AliqInterna_PR] decimal(18, 4) NULL,
    [AliqInterna_RJ] decimal(18, 4) NULL,
    [AliqInterna_RN] decimal(18, 4) NULL,
    [AliqInterna_RO] decimal(18, 4) NULL,
    [AliqInterna_RR] decimal(18, 4) NULL,
    [AliqInterna_RS] decimal(18, 4) NULL,
    [AliqInterna_SC] decimal(18, 4) NULL,
    [AliqInterna_SE] decimal(18, 4) NULL,
    [AliqInterna_SP] decimal(18, 4) NULL,
    [AliqInterna_TO] decimal(18, 4) NULL,
    [FCP_AC] decimal(18, 4) NULL,
    [FCP_AL] decimal(18, 4) NULL,
    [FCP_AM] decimal(18, 4) NULL,
    [FCP_AP] decimal(18, 4) NULL,
    [FCP_BA] decimal(18, 4) NULL,
    [FCP_CE] decimal(18, 4) NULL,
    [FCP_DF] decimal(18, 4) NULL,
    [FCP_ES] decimal(18, 4) NULL,
    [FCP_GO] decimal(18, 4) NULL,
    [FCP_MA] decimal(18, 4) NULL,
    [FCP_MG] decimal(18, 4) NULL,
    [FCP_MS] decimal(18, 4) NULL,
    [FCP_MT] decimal(18, 4) NULL,
    [FCP_PA] decimal(18, 4) NULL,
    [FCP_PB] decimal(18, 4) NULL,
    [FCP_PE] decimal(18, 4) NULL,
    [FCP_PI] decimal(18, 4) NULL,
    [FCP_PR] decimal(18, 4) NULL,
    [FCP_RJ] decimal(18, 4) NULL,
    [FCP_RN] decimal(18, 4) NULL,
    [FCP_RO] decimal(18, 4) NULL,
    [FCP_RR] decimal(18, 4) NULL,
    [FCP_RS] decimal(18, 4) NULL,
    [FCP_SC] decimal(18, 4) NULL,
    [FCP_SE] decimal(18, 4) NULL,
    [FCP_SP] decimal(18, 4) NULL,
    [FCP_TO] decimal(18, 4) NULL,
    [GrupoFiscal] nvarchar(40) NULL,
    [id_GrupoFiscal] int NOT NULL,
    CONSTRAINT [PK_GruposFiscais] PRIMARY KEY ([id_GrupoFiscal])
)
GO

CREATE TABLE [dbo].[IteVend] (
    [acrescimo] decimal(18, 4) NOT NULL DEFAULT (0),
    [cancelamento] nvarchar(10) NULL,
    [cod_aliq_emissor] nvarchar(10) NULL,
    [cod_vendedor] int NOT NULL,
    [codbar] nvarchar(20) NULL,
    [coo] int NOT NULL,
    [cro] int NOT NULL,
    [decimal_qtd] int NOT NULL DEFAULT (0),
    [decimal_unit] int NOT NULL DEFAULT (0),
    [desconto] decimal(18, 4) NOT NULL DEFAULT (0),
    [descricao] nvarchar(120) NULL,
    [id_emissor] nvarchar(20) NOT NULL,
    [id_merc] int NOT NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [ipi] decimal(18, 4) NULL,
    [kit] int NOT NULL DEFAULT (0),
    [kititem] int NOT NULL DEFAULT (0),
    [obs] nvarchar(500) NULL,
    [operator] nvarchar(30) NULL,
    [propria_terceiros] nvarchar(1) NULL,
    [qtd] decimal(18, 4) NOT NULL DEFAULT (0),
    [seq_alteracao] bigint NULL,
    [seq_item] int NOT NULL,
    [sigla_unid] nvarchar(6) NULL,
    [sub_item] int NULL,
    [subtotal] decimal(18, 4) NOT NULL DEFAULT (0),
    [trunc_arredond] nvarchar(1) NULL,
    [valorunitario] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_IteVend] PRIMARY KEY ([id_emissor], [coo], [cro], [seq_item])
)
GO

CREATE TABLE [dbo].[M_Item] (
    [AtalhoBalanca] nvarchar(10) NULL,
    [cod_cor] nvarchar(10) NULL,
    [cod_tamanho] nvarchar(10) NULL,
    [codbar] nvarchar(20) NOT NULL,
    [compra] decimal(18, 4) NULL,
    [Dias_Validade] int NULL,
    [dt_estoque] datetime NULL,
    [estoque] decimal(18, 4) NOT NULL DEFAULT (0),
    [id_merc] int NOT NULL,
    [id_mitem] int IDENTITY(1,1) NOT NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [isGTIN] bit NOT NULL DEFAULT (0),
    [qtd_embalagem] decimal(18, 4) NOT NULL DEFAULT (1),
    [referencia] nvarchar(30) NULL,
    [reserva_estoque] decimal(18, 4) NULL,
    [seq_alteracao] bigint NULL,
    [sub_item] int NOT NULL DEFAULT (0),
    [Adicional] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_M_Item] PRIMARY KEY ([id_mitem]),
    CONSTRAINT [UQ_M_Item_codbar] UNIQUE ([codbar])
)
GO

CREATE TABLE [dbo].[M_SubItem] (
    [codbarsub] nvarchar(20) NULL,
    [id_merc] int NOT NULL,
    [id_SubItem] int IDENTITY(1,1) NOT NULL,
    [quant] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_M_SubItem] PRIMARY KEY ([id_SubItem])
)
GO

CREATE TABLE [dbo].[Mercadoria] (
    [ANP_CODIF] nvarchar(20) NULL,
    [ANP_Descricao] nvarchar(120) NULL,
    [ANP_pGLP] decimal(18, 4) NULL,
    [ANP_pGNi] decimal(18, 4) NULL,
    [ANP_pGNn] decimal(18, 4) NULL,
    [ANP_vPart] decimal(18, 4) NULL,
    [cbenef] nvarchar(10) NULL,
    [cest] nvarchar(10) NULL,
    [clas_fisc] nvarchar(10) NULL,
    [clas_fisc_ex] nvarchar(3) NULL,
    [Cod_ANP_SIMP] nvarchar(20) NULL,
    [Cod_Servico] nvarchar(10) NULL,
    [Cod_Servico_Municipio] nvarchar(20) NULL,
    [cofins_aliq] decimal(18, 4) NULL,
    [cofins_cst] nvarchar(4) NULL,
    [cofins_NatRec] nvarchar(3) NULL,
    [DataCadastro] datetime NULL,
    [descricao] nvarchar(120) NULL,
    [detalhes] nvarchar(max) NULL,
    [dtmodify] datetime NOT NULL DEFAULT (getdate()),
    [estoque_minimo] decimal(18, 4) NULL,
    [foto] nvarchar(250) NULL,
    [IcmsSTAliq] decimal(18, 4) NULL,
    [IcmsSTpReducao] decimal(18, 4) NULL,
    [IcmsSTRetido] decimal(18, 4) NULL,
    [id_aliq] int NULL,
    [id_Fornecedor] int NULL,
    [id_grupo] int NULL,
    [id_GrupoFiscal] int NULL,
    [id_merc] int IDENTITY(1,1) NOT NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [IncentivoFiscal_ISSQN] bit NOT NULL DEFAULT (0),
    [ipi] decimal(18, 4) NULL,
    [mva_original] decimal(18, 4) NULL,
    [NatOp_ISSQN] int NOT NULL DEFAULT (0),
    [obs] nvarchar(500) NULL,
    [operator] nvarchar(30) NULL,
    [origem] nvarchar(20) NULL,
    [p_decimal] int NOT NULL DEFAULT (0),
    [pFCP] decimal(18, 4) NULL,
    [pis_aliq] decimal(18, 4) NULL,
    [pis_cst] nvarchar(4) NULL,
    [pis_NatRec] nvarchar(3) NULL,
    [propria_terceiros] nvarchar(1) NULL,
    [QtdMinAtacado] decimal(18, 4) NULL,
    [seq_alteracao] bigint NULL,
    [sigla_unidade] nvarchar(6) NULL,
    [tipo_merc] int NOT NULL DEFAULT (0),
    [truncar_arredondar] nvarchar(1) NULL,
    [venda] decimal(18, 4) NOT NULL DEFAULT (0),
    [VendaAtacado] decimal(18, 4) NULL,
    [Estoque_Ideal] decimal(18, 4) NULL,
    [descricaoEdit] bit NOT NULL DEFAULT (0),
    CONSTRAINT [PK_Mercadoria] PRIMARY KEY ([id_merc])
)
GO

CREATE TABLE [dbo].[MercFornecXML] (
    [cEAN_Fornec] nvarchar(20) NULL,
    [Cod_Fornecedor] int NOT NULL,
    [codbar] nvarchar(20) NULL,
    [cProd_Fornec] nvarchar(60) NULL,
    [id_MFX] int IDENTITY(1,1) NOT NULL,
    [Qtd] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_MercFornecXML] PRIMARY KEY ([id_MFX])
)
GO

CREATE TABLE [dbo].[Mesa_Item] (
    [cancelado] bit NOT NULL DEFAULT (0),
    [cod_vendedor] int NULL,
    [codbar] nvarchar(20) NULL,
    [DataHora] datetime NOT NULL DEFAULT (getdate()),
    [decimal_qtd] int NOT NULL DEFAULT (0),
    [decimal_unit] int NOT NULL DEFAULT (0),
    [Desconto] decimal(18, 4) NOT NULL DEFAULT (0),
    [id_mesa] nvarchar(10) NULL,
    [id_mesa_item] int IDENTITY(1,1) NOT NULL,
    [id_mesa_transfer] nvarchar(10) NULL,
    [qtd] decimal(18, 4) NOT NULL DEFAULT (0),
    [trunc_arredond] nvarchar(1) NULL,
    [ValorUnitario] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_Mesa_Item] PRIMARY KEY ([id_mesa_item])
)
GO

CREATE TABLE [dbo].[Mesa_Pedido] (
    [CER_cm] int NOT NULL DEFAULT (0),
    [COO_cm] int NOT NULL DEFAULT (0),
    [cpf_cnpj] nvarchar(18) NULL,
    [CRO_cm] int NOT NULL DEFAULT (0),
    [DataHora] datetime NOT NULL DEFAULT (getdate()),
    [Delivery] datetime NULL,
    [Desconto] decimal(18, 4) NOT NULL DEFAULT (0),
    [DtModify] datetime NOT NULL DEFAULT (getdate()),
    [ECF_cm] int NOT NULL DEFAULT (0),
    [id_emissor_cm] nvarchar(20) NULL,
    [id_mesa] nvarchar(10) NOT NULL,
    [nome_razao] nvarchar(60) NULL,
    [obs] nvarchar(500) NULL,
    [Operator] nvarchar(30) NULL,
    [pessoas] int NOT NULL DEFAULT (0),
    CONSTRAINT [PK_Mesa_Pedido] PRIMARY KEY ([id_mesa])
)
GO

CREATE TABLE [dbo].[NfeGuia] (
    [COD_SIT] int NOT NULL,
    [Fonte] nvarchar(60) NULL,
    [id_NfeGuia] int IDENTITY(1,1) NOT NULL,
    [IdOperacao] int NOT NULL DEFAULT (0),
    [Num_NFe] int NOT NULL DEFAULT (0),
    [Serie_NFe] int NOT NULL DEFAULT (0),
    CONSTRAINT [PK_NfeGuia] PRIMARY KEY ([id_NfeGuia])
)
GO

CREATE TABLE [dbo].[Nta10] (
    [C] nvarchar(30) NOT NULL,
    [D] nvarchar(100) NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [N] nvarchar(10) NULL,
    [P] nvarchar(10) NULL,
    [S] int NOT NULL DEFAULT (0),
    [seq_alteracao] bigint NULL,
    CONSTRAINT [PK_Nta10] PRIMARY KEY ([C])
)
GO

CREATE TABLE [dbo].[Nta11] (
    [C] nvarchar(30) NOT NULL,
    [D] nvarchar(100) NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [N] nvarchar(10) NULL,
    [P] nvarchar(10) NULL,
    [S] int NOT NULL DEFAULT (0),
    [seq_alteracao] bigint NULL,
    CONSTRAINT [PK_Nta11] PRIMARY KEY ([C])
)
GO

CREATE TABLE [dbo].[OperacaoFiscalCfg] (
    [campoNfe] nvarchar(30) NOT NULL,
    [id_GrupoFiscal] int NOT NULL,
    [id_OperacaoFiscal] int NOT NULL,
    [tipoNumerico] decimal(18, 4) NULL,
    [tipoTexto] nvarchar(100) NULL,
    CONSTRAINT [PK_OperacaoFiscalCfg] PRIMARY KEY ([id_OperacaoFiscal], [id_GrupoFiscal], [campoNfe])
)
GO

CREATE TABLE [dbo].[OperacoesFiscais] (
    [Destino] int NOT NULL DEFAULT (0),
    [dtModify] datetime NULL,
    [Finalidade] int NOT NULL DEFAULT (0),
    [id_OperacaoFiscal] int NOT NULL,
    [OperacaoFiscal] nvarchar(60) NULL,
    [Operator] nvarchar(30) NULL,
    [TipoOperacao] int NOT NULL DEFAULT (0),
    CONSTRAINT [PK_OperacoesFiscais] PRIMARY KEY ([id_OperacaoFiscal])
)
GO

CREATE TABLE [dbo].[PagDivida] (
    [CodForma] int NOT NULL,
    [DataPgto] datetime NOT NULL DEFAULT (getdate()),
    [dtModify] datetime NOT NULL DEFAULT (getdate()),
    [id_Cliente] int NOT NULL,
    [id_Funcionario] int NULL,
    [id_PagDivida] int IDENTITY(1,1) NOT NULL,
    [Operator] nvarchar(30) NULL,
    [ValorPago] decimal(18, 4) NOT NULL DEFAULT (0),
    [id_turno] int NULL,
    CONSTRAINT [PK_PagDivida] PRIMARY KEY ([id_PagDivida])
)
GO

CREATE TABLE [dbo].[Param_Geral] (
    [inativa] bit NOT NULL DEFAULT (0),
    [NomeParametro] nvarchar(60) NOT NULL,
    [ntNumeroHD] nvarchar(40) NOT NULL,
    [seq_alteracao] bigint NULL,
    [ValorParam] nvarchar(max) NULL,
    CONSTRAINT [PK_Param_Geral] PRIMARY KEY ([NomeParametro], [ntNumeroHD])
)
GO

CREATE TABLE [dbo].[Param_Imp] (
    [hd] nvarchar(40) NOT NULL,
    [modoimp] decimal(1, 0) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_Param_Imp] PRIMARY KEY ([hd])
)
GO

CREATE TABLE [dbo].[PED_Cabecalho] (
    [Cancelado] bit NOT NULL DEFAULT (0),
    [DataEmissao] datetime NOT NULL DEFAULT (getdate()),
    [dtmodify] datetime NOT NULL DEFAULT (getdate()),
    [DtRef] datetime NOT NULL DEFAULT (getdate()),
    [id_turno] int NOT NULL,
    [Modelo] nvarchar(2) NOT NULL,
    [Numero] int NOT NULL,
    [Operator] nvarchar(30) NULL,
    [Serie] nvarchar(3) NOT NULL,
    [SubSerie] nvarchar(3) NOT NULL,
    CONSTRAINT [PK_PED_Cabecalho] PRIMARY KEY ([Modelo], [Serie], [SubSerie], [Numero])
)
GO

CREATE TABLE [dbo].[PED_Item] (
    [cod_aliq] nvarchar(10) NULL,
    [codbar] nvarchar(20) NULL,
    [Decimal_qtd] int NOT NULL DEFAULT (0),
    [Decimal_unit] int NOT NULL DEFAULT (0),
    [descricao] nvarchar(120) NULL,
    [Kit] int NOT NULL DEFAULT (0),
    [Modelo] nvarchar(2) NOT NULL,
    [Numero] int NOT NULL,
    [qtd] decimal(18, 4) NOT NULL DEFAULT (0),
    [seq_item] int NOT NULL,
    [Serie] nvarchar(3) NOT NULL,
    [sigla_unid] nvarchar(6) NULL,
    [sub_item] int NOT NULL DEFAULT (0),
    [SubSerie] nvarchar(3) NOT NULL,
    [subtotal] decimal(18, 4) NOT NULL DEFAULT (0),
    [valorunitario] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_PED_Item] PRIMARY KEY ([Modelo], [Serie], [SubSerie], [Numero], [seq_item])
)
GO

CREATE TABLE [dbo].[PED_Sub] (
    [codbar] nvarchar(20) NULL,
    [id_Ped_sub] int IDENTITY(1,1) NOT NULL,
    [Modelo] nvarchar(2) NULL,
    [Numero] int NOT NULL DEFAULT (0),
    [quant_total] decimal(18, 4) NOT NULL DEFAULT (0),
    [seq_item] int NOT NULL DEFAULT (0),
    [Serie] nvarchar(3) NULL,
    [SubSerie] nvarchar(3) NULL,
    CONSTRAINT [PK_PED_Sub] PRIMARY KEY ([id_Ped_sub])
)
GO

CREATE TABLE [dbo].[PedVend] (
    [acrescimo] decimal(18, 4) NOT NULL DEFAULT (0),
    [cancela_acrescimo] nvarchar(10) NULL,
    [cancelado] nvarchar(10) NULL,
    [ccf] int NOT NULL DEFAULT (0),
    [coo] int NOT NULL,
    [cro] int NOT NULL,
    [crz] int NOT NULL DEFAULT (0),
    [Data_Inicio] datetime NOT NULL DEFAULT (getdate()),
    [desconto] decimal(18, 4) NOT NULL DEFAULT (0),
    [dtmodify] datetime NOT NULL DEFAULT (getdate()),
    [DtRef] datetime NULL,
    [id_emissor] nvarchar(20) NOT NULL,
    [id_troca] int NULL,
    [id_turno] int NOT NULL,
    [id_usuario] nvarchar(30) NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [mf_adicional] nvarchar(1) NULL,
    [MsgPromocional] nvarchar(200) NULL,
    [operator] nvarchar(30) NULL,
    [Ordem_Desc_Acres] nvarchar(10) NULL,
    [seq_alteracao] bigint NULL,
    [subtotal] decimal(18, 4) NOT NULL DEFAULT (0),
    [Tipo_Acrescimo] nvarchar(10) NULL,
    [Tipo_Desconto] nvarchar(10) NULL,
    [total_liquido] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_PedVend] PRIMARY KEY ([id_emissor], [coo], [cro])
)
GO

CREATE TABLE [dbo].[Printer_Cfg] (
    [calor_cabeca] int NOT NULL DEFAULT (0),
    [comport] int NOT NULL DEFAULT (0),
    [moeda] nvarchar(10) NULL,
    [nomeprint] nvarchar(100) NULL,
    [ntnumerohd] nvarchar(40) NOT NULL,
    [pageactive] int NOT NULL DEFAULT (0),
    [porta] nvarchar(60) NULL,
    [tipo_etiqueta] nvarchar(20) NOT NULL,
    [typeetique] int NOT NULL DEFAULT (0),
    CONSTRAINT [PK_Printer_Cfg] PRIMARY KEY ([ntnumerohd], [tipo_etiqueta])
)
GO

CREATE TABLE [dbo].[ReducaoDetalhe] (
    [CRO] int NOT NULL,
    [CRZ] int NOT NULL,
    [id_emissor] nvarchar(20) NOT NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [seq_alteracao] bigint NULL,
    [Totalizador] nvarchar(10) NOT NULL,
    [Valor] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_ReducaoDetalhe] PRIMARY KEY ([id_emissor], [CRO], [CRZ], [Totalizador])
)
GO

CREATE TABLE [dbo].[ReducaoZ] (
    [CCF] int NOT NULL DEFAULT (0),
    [CDC] int NOT NULL DEFAULT (0),
    [CFC] int NOT NULL DEFAULT (0),
    [CFD] int NOT NULL DEFAULT (0),
    [COO_Final] int NOT NULL DEFAULT (0),
    [COO_Inicial] int NOT NULL DEFAULT (0),
    [CRO] int NOT NULL,
    [CRZ] int NOT NULL,
    [DataHoraEmissao] datetime NOT NULL DEFAULT (getdate()),
    [DataMovimento] datetime NOT NULL DEFAULT (getdate()),
    [GNF] int NOT NULL DEFAULT (0),
    [GRG] int NOT NULL DEFAULT (0),
    [GT] decimal(18, 4) NOT NULL DEFAULT (0),
    [id_emissor] nvarchar(20) NOT NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [NCN] int NOT NULL DEFAULT (0),
    [NFC] int NOT NULL DEFAULT (0),
    [seq_alteracao] bigint NOT NULL DEFAULT (0),
    [VendaBruta] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_ReducaoZ] PRIMARY KEY ([id_emissor], [CRO], [CRZ])
)
GO

CREATE TABLE [dbo].[RelatorioDinamico] (
    [id_relatorio] int IDENTITY(1,1) NOT NULL,
    [lista_campos] nvarchar(max) NULL,
    [padrao] bit NOT NULL DEFAULT (0),
    [tela] nvarchar(60) NULL,
    [titulo] nvarchar(100) NULL,
    CONSTRAINT [PK_RelatorioDinamico] PRIMARY KEY ([id_relatorio])
)
GO

CREATE TABLE [dbo].[Remetente] (
    [Linha1] nvarchar(100) NULL,
    [Linha2] nvarchar(100) NULL,
    [Linha3] nvarchar(100) NULL,
    [Linha4] nvarchar(100) NULL,
    [Linha5] nvarchar(100) NULL,
    [Linha6] nvarchar(100) NULL,
    [ntNumeroHd] nvarchar(40) NOT NULL,
    [TipoEnvelope] int NULL,
    [Titulo] nvarchar(100) NULL,
    CONSTRAINT [PK_Remetente] PRIMARY KEY ([ntNumeroHd])
)
GO

CREATE TABLE [dbo].[SAT_Cliente] (
    [Bairro] nvarchar(60) NULL,
    [Cep] nvarchar(9) NULL,
    [Cidade] nvarchar(60) NULL,
    [Comp_Endereco] nvarchar(60) NULL,
    [cpf_cnpj] nvarchar(18) NULL,
    [email] nvarchar(100) NULL,
    [Endereco] nvarchar(60) NULL,
    [Estado] nvarchar(2) NULL,
    [id_cliente] int NULL,
    [id_SAT] int NOT NULL,
    [nome_razao] nvarchar(60) NULL,
    [Num_Endereco] nvarchar(10) NULL,
    CONSTRAINT [PK_SAT_Cliente] PRIMARY KEY ([id_SAT])
)
GO

CREATE TABLE [dbo].[SAT_Item] (
    [Acrescimo] decimal(18, 4) NULL,
    [AcrescimoRateio] decimal(18, 4) NOT NULL DEFAULT (0),
    [Cancelado] bit NOT NULL DEFAULT (0),
    [Descricao] nvarchar(120) NULL,
    [ICMS_Aliq] decimal(18, 4) NULL,
    [id_SAT] int NOT NULL,
    [Kit] int NOT NULL DEFAULT (0),
    [Obs] nvarchar(500) NULL,
    [OutrasDespesas] decimal(18, 4) NULL,
    [quantidade] decimal(18, 4) NOT NULL DEFAULT (0),
    [seq_item] int NOT NULL,
    [sigla_unid] nvarchar(6) NULL,
    [SubTotal] decimal(18, 4) NOT NULL DEFAULT (0),
    [ValorUnitario] decimal(18, 4) NOT NULL DEFAULT (0),
    [CFOP] nvarchar(5) NULL,
    [ICMS_CST] nvarchar(4) NULL,
    [ICMS_Vl_BC] decimal(18, 4) NULL,
    [ICMS_Aliq_ST] decimal(18, 4) NULL,
    [PIS_CST] nvarchar(4) NULL,
    [PIS_Vl_BC] decimal(18, 4) NULL,
    [PIS_Aliq] decimal(18, 4) NULL,
    [PIS_Aliq_ST] decimal(18, 4) NULL,
    [COFINS_CST] nvarchar(4) NULL,
    [COFINS_Vl_BC] decimal(18, 4) NULL,
    [COFINS_Aliq] decimal(18, 4) NULL,
    [COFINS_Aliq_ST] decimal(18, 4) NULL,
    [ISS_BaseCalculo] decimal(18, 4) NULL,
    [ISS_Aliq] decimal(18, 4) NULL,
    [ISS_Valor] decimal(18, 4) NULL,
    [ISS_CodigoListaServico] nvarchar(10) NULL,
    [ISS_CodigoServicoMun] nvarchar(20) NULL,
    [ISS_Deducao] decimal(18, 4) NULL,
    [ISS_IncentivoFiscal] bit NULL,
    [ISS_NaturezaOperacao] int NULL,
    [cod_vendedor] int NULL,
    [Desconto] decimal(18, 4) NULL,
    [DescontoRateio] decimal(18, 4) NOT NULL DEFAULT (0),
    [decimal_qtd] int NOT NULL DEFAULT (0),
    [decimal_unit] int NOT NULL DEFAULT (0),
    [codbar] nvarchar(20) NULL,
    [Sub_Item] int NOT NULL DEFAULT (0),
    CONSTRAINT [PK_SAT_Item] PRIMARY KEY ([id_SAT], [seq_item])
)
GO

CREATE TABLE [dbo].[SAT_Pag] (
    [CodForma] nvarchar(4) NULL,
    [ContraVale] bit NULL,
    [Divida] bit NULL,
    [ID_Administradora] nvarchar(20) NULL,
    [id_SAT] int NOT NULL,
    [id_SAT_Pag] int IDENTITY(1,1) NOT NULL,
    [obs] nvarchar(500) NULL,
    [TEF] int NOT NULL DEFAULT (0),
    [TipoFormaPagamento] int NOT NULL DEFAULT (0),
    [Troca] bit NOT NULL DEFAULT (0),
    [Valor] decimal(18, 4) NOT NULL DEFAULT (0),
    [AutorizacaoNSU] nvarchar(40) NULL,
    [CodAdmCDC] int NULL,
    [CadastrarCheque] bit NULL,
    [ConsultarCheque] bit NULL,
    [BandeiraCartao] nvarchar(20) NULL,
    CONSTRAINT [PK_SAT_Pag] PRIMARY KEY ([id_SAT_Pag])
)
GO

CREATE TABLE [dbo].[SAT_Pedido] (
    [CHV_SAT] nvarchar(50) NULL,
    [COD_SIT] int NOT NULL,
    [Despesas] decimal(18, 4) NULL,
    [DT_DOC] datetime NOT NULL DEFAULT (getdate()),
    [DtRef] datetime NULL,
    [id_SAT] int IDENTITY(1,1) NOT NULL,
    [id_troca] int NULL,
    [id_turno] int NULL,
    [NR_SAT] nvarchar(20) NULL,
    [NUM_CFE] nvarchar(10) NULL,
    [Operator] nvarchar(30) NULL,
    [SAT_XML] nvarchar(max) NULL,
    [Total_Liquido] decimal(18, 4) NOT NULL DEFAULT (0),
    [VL_ACRES] decimal(18, 4) NULL,
    [VL_DESC] decimal(18, 4) NULL,
    [PDC_Sync] bit NOT NULL DEFAULT (0),
    [PDC_SyncCanc] bit NOT NULL DEFAULT (0),
    [Justificativa] nvarchar(255) NULL,
    CONSTRAINT [PK_SAT_Pedido] PRIMARY KEY ([id_SAT])
)
GO

CREATE TABLE [dbo].[SAT_SubItem] (
    [codbar] nvarchar(20) NULL,
    [id_SAT] int NOT NULL,
    [id_SAT_SubItem] int IDENTITY(1,1) NOT NULL,
    [quantidade] decimal(18, 4) NOT NULL DEFAULT (0),
    [seq_item] int NOT NULL DEFAULT (0),
    CONSTRAINT [PK_SAT_SubItem] PRIMARY KEY ([id_SAT_SubItem])
)
GO

CREATE TABLE [dbo].[SequenciaNFe] (
    [modelo] int NOT NULL,
    [ProximoNumeroNota] int NOT NULL DEFAULT (0),
    [ProximoNumeroSerie] int NOT NULL DEFAULT (0),
    CONSTRAINT [PK_SequenciaNFe] PRIMARY KEY ([modelo])
)
GO

CREATE TABLE [dbo].[SubVend] (
    [codbar] nvarchar(20) NULL,
    [coo] int NOT NULL DEFAULT (0),
    [cro] int NOT NULL DEFAULT (0),
    [id_emissor] nvarchar(20) NULL,
    [id_subVend] int IDENTITY(1,1) NOT NULL,
    [quant_total] decimal(18, 4) NOT NULL DEFAULT (0),
    [seq_item] int NOT NULL DEFAULT (0),
    CONSTRAINT [PK_SubVend] PRIMARY KEY ([id_subVend])
)
GO

CREATE TABLE [dbo].[Tamanho] (
    [cod_tamanho] nvarchar(10) NOT NULL,
    [descricao] nvarchar(30) NULL,
    [dtmodify] datetime NOT NULL DEFAULT (getdate()),
    [inativa] bit NOT NULL DEFAULT (0),
    [operator] nvarchar(30) NULL,
    [seq_alteracao] bigint NULL,
    CONSTRAINT [PK_Tamanho] PRIMARY KEY ([cod_tamanho])
)
GO

CREATE TABLE [dbo].[TefCheque] (
    [Agencia] nvarchar(10) NULL,
    [Agencia_DC] nvarchar(2) NULL,
    [Banco] int NOT NULL DEFAULT (0),
    [C_Corrente] nvarchar(20) NULL,
    [C_Corrente_DC] nvarchar(2) NULL,
    [CMC7] nvarchar(40) NULL,
    [coo] int NOT NULL,
    [coo_cupom_tef] int NOT NULL,
    [cro] int NOT NULL,
    [Doc_Pessoa] nvarchar(18) NULL,
    [DPredatado] datetime NULL,
    [DT_Cheque] datetime NOT NULL DEFAULT (getdate()),
    [id_emissor] nvarchar(20) NOT NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [Num_Cheque] nvarchar(10) NULL,
    [Num_Cheque_DC] nvarchar(2) NULL,
    [seq_alteracao] bigint NULL,
    [TipoPessoa] int NOT NULL DEFAULT (0),
    CONSTRAINT [PK_TefCheque] PRIMARY KEY ([id_emissor], [coo], [coo_cupom_tef], [cro])
)
GO

CREATE TABLE [dbo].[Tipo_Cliente] (
    [Desc_TipoCliente] nvarchar(40) NULL,
    [DtModify] datetime NOT NULL DEFAULT (getdate()),
    [Id_TipoCliente] nvarchar(5) NOT NULL,
    [Inativa] bit NOT NULL DEFAULT (0),
    [Operator] nvarchar(30) NULL,
    [Seq_Alteracao] bigint NULL,
    CONSTRAINT [PK_Tipo_Cliente] PRIMARY KEY ([Id_TipoCliente])
)
GO

CREATE TABLE [dbo].[Turno] (
    [DescTurno] nvarchar(30) NULL,
    [dtmodify] datetime NULL,
    [HoraFim] nvarchar(8) NULL,
    [HoraInicio] nvarchar(8) NULL,
    [id_turno] int NOT NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [operator] nvarchar(30) NULL,
    [seq_alteracao] bigint NULL,
    CONSTRAINT [PK_Turno] PRIMARY KEY ([id_turno])
)
GO

CREATE TABLE [dbo].[Unidade] (
    [Desc_Unid] nvarchar(30) NULL,
    [dtmodify] datetime NOT NULL DEFAULT (getdate()),
    [inativa] bit NOT NULL DEFAULT (0),
    [operator] nvarchar(30) NULL,
    [q_decimal] int NOT NULL DEFAULT (0),
    [seq_alteracao] bigint NULL,
    [sigla_unid] nvarchar(6) NOT NULL,
    CONSTRAINT [PK_Unidade] PRIMARY KEY ([sigla_unid])
)
GO

CREATE TABLE [dbo].[VendaCartaCorrecao] (
    [DataHora] datetime NOT NULL DEFAULT (getdate()),
    [id_carta] int IDENTITY(1,1) NOT NULL,
    [Id_CCe] nvarchar(60) NULL,
    [id_venda] int NOT NULL,
    [Protocolo] nvarchar(20) NULL,
    [seq_Carta] int NOT NULL DEFAULT (0),
    [Texto] nvarchar(1000) NULL,
    [XmlCarta] nvarchar(max) NULL,
    [PDC_Sync] bit NOT NULL DEFAULT (0),
    CONSTRAINT [PK_VendaCartaCorrecao] PRIMARY KEY ([id_carta])
)
GO

CREATE TABLE [dbo].[VendaCliente] (
    [cpf_cnpj] nvarchar(18) NULL,
    [email] nvarchar(100) NULL,
    [Endereco] nvarchar(120) NULL,
    [id_cliente] int NULL,
    [id_Venda] int NOT NULL,
    [nome_razao] nvarchar(60) NULL,
    [Entrega_Bairro] nvarchar(60) NULL,
    [Entrega_CEP] nvarchar(9) NULL,
    [Entrega_Cidade] nvarchar(60) NULL,
    [Entrega_CodMunic] nvarchar(7) NULL,
    [Entrega_Complemen] nvarchar(60) NULL,
    [Entrega_CpfCnpj] nvarchar(18) NULL,
    [Entrega_Email] nvarchar(100) NULL,
    [Entrega_IE] nvarchar(20) NULL,
    [Entrega_Logradouro] nvarchar(60) NULL,
    [Entrega_NomeRazao] nvarchar(60) NULL,
    [Entrega_Numero] nvarchar(60) NULL,
    [Entrega_Telefone] nvarchar(20) NULL,
    [Entrega_UF] nvarchar(2) NULL,
    CONSTRAINT [PK_VendaCliente] PRIMARY KEY ([id_Venda])
)
GO

CREATE TABLE [dbo].[VendaItens] (
    [Acrescimo] decimal(18, 4) NOT NULL DEFAULT (0),
    [AcrescimoRateio] decimal(18, 4) NOT NULL DEFAULT (0),
    [CanceladoItem] bit NOT NULL DEFAULT (0),
    [cBenef] nvarchar(10) NULL,
    [CFOP] nvarchar(5) NULL,
    [cod_aliq] nvarchar(10) NULL,
    [COD_CTA] nvarchar(60) NULL,
    [cod_nat] nvarchar(10) NULL,
    [cod_vendedor] int NOT NULL,
    [codbar] nvarchar(20) NULL,
    [CodmerNFe] nvarchar(60) NULL,
    [COFINS_ALIQ] decimal(18, 4) NULL,
    [COFINS_CST] nvarchar(4) NULL,
    [COFINS_QUANT_BC] decimal(18, 4) NULL,
    [COFINS_VL] decimal(18, 4) NULL,
    [COFINS_VL_BC] decimal(18, 4) NULL,
    [decimal_qtd] int NOT NULL DEFAULT (0),
    [decimal_unit] int NULL,
    [Desconto] decimal(18, 4) NOT NULL DEFAULT (0),
    [DescontoRateio] decimal(18, 4) NOT NULL DEFAULT (0),
    [Descricao] nvarchar(120) NULL,
    [DespesasRateio] decimal(18, 4) NULL,
    [Fcp_ST_Aliq] decimal(18, 4) NULL,
    [Fcp_ST_AliqRetido] decimal(18, 4) NULL,
    [Fcp_ST_AliqSuport] decimal(18, 4) NULL,
    [Fcp_ST_Bc] decimal(18, 4) NULL,
    [Fcp_ST_BcRetido] decimal(18, 4) NULL,
    [Fcp_ST_Valor] decimal(18, 4) NULL,
    [Fcp_ST_ValorRetido] decimal(18, 4) NULL,
    [FreteRateio] decimal(18, 4) NULL,
    [ICMS_ALIQ] decimal(18, 4) NULL,
    [ICMS_ALIQ_ST] decimal(18, 4) NULL,
    [ICMS_CST] nvarchar(4) NULL,
    [ICMS_Redu_BC] decimal(18, 4) NULL,
    [ICMS_ST_BcDest] decimal(18, 4) NULL,
    [ICMS_ST_BcOrig] decimal(18, 4) NULL,
    [ICMS_ST_ModBC] int NULL,
    [ICMS_ST_Mva] decimal(18, 4) NULL,
    [ICMS_ST_Redu] decimal(18, 4) NULL,
    [ICMS_ST_ValorDest] decimal(18, 4) NULL,
    [ICMS_ST_ValorOrig] decimal(18, 4) NULL,
    [ICMS_VL] decimal(18, 4) NULL,
    [ICMS_VL_BC] decimal(18, 4) NULL,
    [ICMS_VL_BC_ST] decimal(18, 4) NULL,
    [ICMS_VL_ST] decimal(18, 4) NULL,
    [IcmsEfet_Aliq] decimal(18, 4) NULL,
    [IcmsEfet_BC] decimal(18, 4) NULL,
    [IcmsEfet_pRed] decimal(18, 4) NULL,
    [IcmsEfet_Valor] decimal(18, 4) NULL,
    [id_Venda] int NOT NULL,
    [ind_mov] bit NOT NULL DEFAULT (0),
    [infAdProd] nvarchar(500) NULL,
    [IPI_ALIQ] decimal(18, 4) NULL,
    [IPI_COD_ENQ] nvarchar(3) NULL,
    [IPI_CST] nvarchar(4) NULL,
    [IPI_IND_APUR] nvarchar(1) NULL,
    [IPI_VL] decimal(18, 4) NULL,
    [IPI_VL_BC] decimal(18, 4) NULL,
    [ISS_Aliq] decimal(18, 4) NULL,
    [ISS_BaseCalculo] decimal(18, 4) NULL,
    [ISS_CodigoListaServico] nvarchar(10) NULL,
    [ISS_CodigoServicoMun] nvarchar(20) NULL,
    [ISS_Deducao] decimal(18, 4) NULL,
    [ISS_IncentivoFiscal] bit NULL,
    [ISS_NaturezaOperacao] int NULL,
    [ISS_Valor] decimal(18, 4) NULL,
    [Kit] int NOT NULL DEFAULT (0),
    [NAT_BC_CRED] nvarchar(2) NULL,
    [Obs] nvarchar(500) NULL,
    [pCredSN] decimal(18, 4) NULL,
    [pFcp] decimal(18, 4) NULL,
    [pFcpUfDest] decimal(18, 4) NULL,
    [pIcmsInter] decimal(18, 4) NULL,
    [pIcmsInterPart] decimal(18, 4) NULL,
    [pIcmsUfDest] decimal(18, 4) NULL,
    [pIpiDevol] decimal(18, 4) NULL,
    [PIS_ALIQ] decimal(18, 4) NULL,
    [PIS_CST] nvarchar(4) NULL,
    [PIS_QUANT_BC] decimal(18, 4) NULL,
    [PIS_VL] decimal(18, 4) NULL,
    [PIS_VL_BC] decimal(18, 4) NULL,
    [quantidade] decimal(18, 4) NOT NULL DEFAULT (0),
    [SeguroRateio] decimal(18, 4) NULL,
    [seq_item] int NOT NULL,
    [sigla_unid] nvarchar(6) NULL,
    [Sub_Item] int NULL,
    [SubTotal] decimal(18, 4) NOT NULL DEFAULT (0),
    [ValorUnitario] decimal(18, 4) NULL,
    [vBcFcp] decimal(18, 4) NULL,
    [vBcFcpUfDest] decimal(18, 4) NULL,
    [vBcUfDest] decimal(18, 4) NULL,
    [vCredIcmsSN] decimal(18, 4) NULL,
    [vFcp] decimal(18, 4) NULL,
    [vFcpUfDest] decimal(18, 4) NULL,
    [vICMSSubstituto] decimal(18, 4) NULL,
    [vIcmsUfDest] decimal(18, 4) NULL,
    [vIcmsUfRemet] decimal(18, 4) NULL,
    [vIpiDevol] decimal(18, 4) NULL,
    CONSTRAINT [PK_VendaItens] PRIMARY KEY ([id_Venda], [seq_item])
)
GO

CREATE TABLE [dbo].[VendaPag] (
    [AutorizacaoNSU] nvarchar(40) NULL,
    [BandeiraCartao] nvarchar(20) NULL,
    [CadastrarCheque] bit NOT NULL DEFAULT (0),
    [CodAdmCDC] int NULL,
    [CodForma] nvarchar(4) NULL,
    [ConsultarCheque] bit NOT NULL DEFAULT (0),
    [ContraVale] bit NOT NULL DEFAULT (0),
    [Divida] bit NOT NULL DEFAULT (0),
    [id_Venda] int NOT NULL,
    [id_VendaPag] int IDENTITY(1,1) NOT NULL,
    [obs] nvarchar(500) NULL,
    [TEF] int NOT NULL DEFAULT (0),
    [TipoFormaPagamento] int NOT NULL DEFAULT (0),
    [Troca] bit NOT NULL DEFAULT (0),
    [Valor] decimal(18, 4) NOT NULL DEFAULT (0),
    [Vencimento] datetime NULL,
    [AutorizacaoDH] datetime NULL,
    [idTermPag] nvarchar(40) NULL,
    [InstituicaoPgUf] nvarchar(2) NULL,
    [InstituicaoPgCnpj] nvarchar(18) NULL,
    CONSTRAINT [PK_VendaPag] PRIMARY KEY ([id_VendaPag])
)
GO

CREATE TABLE [dbo].[VendaRastro] (
    [CodAgregacao] nvarchar(20) NULL,
    [Fabricacao] datetime NOT NULL DEFAULT (getdate()),
    [id_Venda] int NOT NULL,
    [id_VendaRastro] int IDENTITY(1,1) NOT NULL,
    [NumeroLote] nvarchar(20) NULL,
    [Qtd] decimal(18, 4) NOT NULL DEFAULT (0),
    [seq_item] int NOT NULL DEFAULT (0),
    [Validade] datetime NOT NULL DEFAULT (getdate()),
    CONSTRAINT [PK_VendaRastro] PRIMARY KEY ([id_VendaRastro])
)
GO

CREATE TABLE [dbo].[VendaRef] (
    [ChaveNFeRef] nvarchar(50) NULL,
    [EcfCOO] int NULL,
    [EcfModelo] nvarchar(2) NULL,
    [EcfSeq] int NULL,
    [id_Venda] int NOT NULL,
    [id_VendaRef] int IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_VendaRef] PRIMARY KEY ([id_VendaRef])
)
GO

CREATE TABLE [dbo].[Vendas] (
    [Acrescimo] decimal(18, 4) NULL,
    [CHV_NFE] nvarchar(50) NULL,
    [cNF] int NULL,
    [cod_sit] int NULL,
    [Desconto] decimal(18, 4) NULL,
    [Despesas] decimal(18, 4) NOT NULL DEFAULT (0),
    [dt_nota] datetime NULL,
    [dt_recebimento] datetime NOT NULL DEFAULT (getdate()),
    [dtModify] datetime NOT NULL DEFAULT (getdate()),
    [Emitente] int NOT NULL DEFAULT (0),
    [Fatura_Desconto] decimal(18, 4) NULL,
    [Fatura_Numero] nvarchar(60) NULL,
    [Fatura_ValorOrig] decimal(18, 4) NULL,
    [finNFe_B25] int NOT NULL DEFAULT (0),
    [Frete] decimal(18, 4) NOT NULL DEFAULT (0),
    [id_troca] int NULL,
    [id_turno] int NULL,
    [id_Venda] int IDENTITY(1,1) NOT NULL,
    [idDest_B11a] int NOT NULL DEFAULT (0),
    [ind_frt] int NULL,
    [ind_pgto] int NULL,
    [indFinal_B25a] bit NOT NULL DEFAULT (0),
    [indPres_B25b] int NOT NULL DEFAULT (0),
    [infAdFisco] nvarchar(max) NULL,
    [infCpl] nvarchar(max) NULL,
    [Modelo] nvarchar(2) NULL,
    [NaturezaOp_B04] nvarchar(60) NULL,
    [NFe_XML] nvarchar(max) NULL,
    [Numero] int NOT NULL DEFAULT (0),
    [Obs] nvarchar(max) NULL,
    [Operator] nvarchar(30) NULL,
    [ProtocoloAutorizacao] nvarchar(20) NULL,
    [Seguro] decimal(18, 4) NOT NULL DEFAULT (0),
    [Serie] nvarchar(3) NULL,
    [SubSerie] nvarchar(3) NULL,
    [TotalLiquido] decimal(18, 4) NULL,
    [Xml_Autorizacao] nvarchar(max) NULL,
    [PDC_Sync] bit NOT NULL DEFAULT (0),
    [Id_Intermed] int NULL,
    [DtRef] datetime NULL,
    CONSTRAINT [PK_Vendas] PRIMARY KEY ([id_Venda])
)
GO

CREATE TABLE [dbo].[VendasSub] (
    [codbar] nvarchar(20) NULL,
    [id_Venda] int NOT NULL,
    [id_VendasSub] int IDENTITY(1,1) NOT NULL,
    [quantidade] decimal(18, 4) NOT NULL DEFAULT (0),
    [seq_item] int NOT NULL DEFAULT (0),
    CONSTRAINT [PK_VendasSub] PRIMARY KEY ([id_VendasSub])
)
GO

CREATE TABLE [dbo].[VendaTransp] (
    [Cpf_Cnpj] nvarchar(18) NULL,
    [Endereco] nvarchar(60) NULL,
    [esp] nvarchar(60) NULL,
    [id_Venda] int NOT NULL,
    [IE] nvarchar(20) NULL,
    [marca] nvarchar(60) NULL,
    [Municipio] nvarchar(60) NULL,
    [Nome] nvarchar(60) NULL,
    [nVol] nvarchar(60) NULL,
    [pesoB] decimal(18, 4) NULL,
    [pesoL] decimal(18, 4) NULL,
    [qVol] int NULL,
    [UF] nvarchar(2) NULL,
    [veicPlaca] nvarchar(8) NULL,
    [veicRNTC] nvarchar(20) NULL,
    [veicUF] nvarchar(2) NULL,
    CONSTRAINT [PK_VendaTransp] PRIMARY KEY ([id_Venda])
)
GO

CREATE TABLE [dbo].[zAlt_Mercadoria] (
    [codbar_new] nvarchar(20) NULL,
    [codbar_old] nvarchar(20) NULL,
    [Data_Alteracao] datetime NOT NULL DEFAULT (getdate()),
    [descricao_new] nvarchar(60) NULL,
    [descricao_old] nvarchar(60) NULL,
    [id_alteracao] int IDENTITY(1,1) NOT NULL,
    [operator] nvarchar(30) NULL,
    CONSTRAINT [PK_zAlt_Mercadoria] PRIMARY KEY ([id_alteracao])
)
GO

CREATE TABLE [dbo].[BoletoCFG] (
    [id_BoletoCFG] int IDENTITY(1,1) NOT NULL,
    [DescricaoCFG] nvarchar(60) NULL,
    [pastaArqRemessa] nvarchar(250) NULL,
    [pastaArqRetorno] nvarchar(250) NULL,
    [banco] int NOT NULL DEFAULT (0),
    [agencia] nvarchar(10) NULL,
    [agenciaDV] nvarchar(2) NULL,
    [conta] nvarchar(20) NULL,
    [contaDV] nvarchar(2) NULL,
    [carteira] nvarchar(10) NULL,
    [carteiraTipo] int NOT NULL DEFAULT (0),
    [CnabTipo] int NOT NULL DEFAULT (0),
    [CfgDetalhada] nvarchar(max) NULL,
    [NossoNumeroSeq] int NOT NULL DEFAULT (0),
    CONSTRAINT [PK_BoletoCFG] PRIMARY KEY ([id_BoletoCFG])
)
GO

CREATE TABLE [dbo].[VendasCancelamento] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [IdCancelamento] nvarchar(60) NULL,
    [IdNotaCancelada] int NOT NULL DEFAULT (0),
    [Justificativa] nvarchar(255) NULL,
    [Modelo] nvarchar(2) NULL,
    [Protocolo] nvarchar(20) NULL,
    [XmlCancelamento] nvarchar(max) NULL,
    [XmlProtocolo] nvarchar(max) NULL,
    [DataHora] datetime NULL,
    [PDC_Sync] bit NOT NULL DEFAULT (0),
    CONSTRAINT [PK_VendasCancelamento] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[TefParcel] (
    [coo] int NOT NULL,
    [coo_cupom_tef] int NOT NULL,
    [cro] int NOT NULL,
    [Dt_Parcela] datetime NOT NULL DEFAULT (getdate()),
    [id_emissor] nvarchar(20) NOT NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [NsuParcela] nvarchar(20) NULL,
    [seq_alteracao] bigint NULL,
    [seq_parcela] int NOT NULL,
    [ValParcela] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_TefParcel] PRIMARY KEY ([id_emissor], [coo], [coo_cupom_tef], [cro], [seq_parcela])
)
GO

CREATE TABLE [dbo].[TefVenda] (
    [Administradora] nvarchar(40) NULL,
    [Autorizacao] int NULL,
    [coo] int NOT NULL,
    [coo_cupom_tef] int NOT NULL,
    [cro] int NOT NULL,
    [DPreDatado] datetime NULL,
    [DtModify] datetime NOT NULL DEFAULT (getdate()),
    [DTransacao] datetime NOT NULL DEFAULT (getdate()),
    [id_emissor] nvarchar(20) NOT NULL,
    [id_gerenciador] int NOT NULL,
    [inativa] bit NOT NULL DEFAULT (0),
    [Lote] nvarchar(20) NULL,
    [NSU] nvarchar(20) NULL,
    [Operacao] nvarchar(20) NULL,
    [Operator] nvarchar(30) NULL,
    [Origem] nvarchar(20) NULL,
    [rede] nvarchar(40) NULL,
    [seq_alteracao] bigint NULL,
    [TipoParcelamento] nvarchar(10) NULL,
    [TipoTransacao] int NOT NULL DEFAULT (0),
    [valor] decimal(18, 4) NOT NULL DEFAULT (0),
    [QtdParcelas] int NULL,
    [lanc_full] bit NOT NULL DEFAULT (0),
    CONSTRAINT [PK_TefVenda] PRIMARY KEY ([id_emissor], [coo], [coo_cupom_tef], [cro])
)
GO

CREATE TABLE [dbo].[Intermediador] (
    [Id_Intermed] int IDENTITY(1,1) NOT NULL,
    [Nome] nvarchar(60) NULL,
    [CNPJ_Intermed] nvarchar(18) NULL,
    [Id_CadIntTran] nvarchar(60) NULL,
    [Operator] nvarchar(30) NULL,
    [dtModify] datetime NOT NULL DEFAULT (getdate()),
    [ResponsavelPgto] bit NOT NULL DEFAULT (0),
    [UF_Intermed] nvarchar(2) NULL,
    CONSTRAINT [PK_Intermediador] PRIMARY KEY ([Id_Intermed])
)
GO

CREATE TABLE [dbo].[OrcamentoItens] (
    [codbar] nvarchar(20) NULL,
    [dadosJsonItem] nvarchar(max) NULL,
    [desconto] decimal(18, 4) NOT NULL DEFAULT (0),
    [descricao] nvarchar(120) NULL,
    [id_Orcamento] bigint NOT NULL,
    [id_OrcamentoItem] bigint IDENTITY(1,1) NOT NULL,
    [p_decimal] int NOT NULL DEFAULT (0),
    [q_decimal] int NOT NULL DEFAULT (0),
    [quantidade] decimal(18, 4) NOT NULL DEFAULT (0),
    [statusItem] int NOT NULL DEFAULT (0),
    [subTotal] decimal(18, 4) NOT NULL DEFAULT (0),
    [valorUnitario] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_OrcamentoItens] PRIMARY KEY ([id_OrcamentoItem])
)
GO

CREATE TABLE [dbo].[Orcamentos] (
    [AgendaPara] datetime NULL,
    [DadosJson] nvarchar(max) NULL,
    [DataPedido] datetime NOT NULL DEFAULT (getdate()),
    [id_Orcamento] bigint IDENTITY(1,1) NOT NULL,
    [Mesa] nvarchar(20) NULL,
    [NomeCliente] nvarchar(60) NULL,
    [Pedido] nvarchar(40) NULL,
    [Status] int NOT NULL DEFAULT (0),
    [TipoPedido] nvarchar(20) NULL,
    [Valor] decimal(18, 4) NOT NULL DEFAULT (0),
    CONSTRAINT [PK_Orcamentos] PRIMARY KEY ([id_Orcamento])
)
GO

CREATE TABLE [dbo].[NCM_NBS] (
    [Descricao] nvarchar(max) NULL,
    [Chave] nvarchar(10) NULL,
    [DtFim] datetime NULL,
    [DtInicio] datetime NULL,
    [Estadual] decimal(18, 4) NOT NULL DEFAULT (0),
    [Fonte] nvarchar(250) NULL,
    [id_ncm_nbs] nvarchar(10) NOT NULL,
    [id_ncmex] nvarchar(3) NOT NULL,
    [id_tabela] int NOT NULL,
    [ImportadosFederal] decimal(18, 4) NOT NULL DEFAULT (0),
    [Municipal] decimal(18, 4) NOT NULL DEFAULT (0),
    [NacionalFederal] decimal(18, 4) NOT NULL DEFAULT (0),
    [ValidadeIBPT] datetime NULL,
    [Versao] nvarchar(10) NULL,
    CONSTRAINT [PK_NCM_NBS] PRIMARY KEY ([id_tabela], [id_ncm_nbs], [id_ncmex])
)
GO
-- Registro de acessos aos dados de clientes (LGPD): gravado por daoClientes.LGPD_Log em SQL direto, fora do modelo.
CREATE TABLE [dbo].[LGPD_Log] (
    [id_LGPD_Log] bigint IDENTITY(1,1) NOT NULL,
    [DataOcorrido] datetime NOT NULL DEFAULT (getdate()),
    [Resumo] nvarchar(500) NULL,
    [Operador] nvarchar(30) NULL,
    CONSTRAINT [PK_LGPD_Log] PRIMARY KEY ([id_LGPD_Log])
)
GO

CREATE TABLE [dbo].[ClienteLOG] (
    [id_ClienteLOG] bigint IDENTITY(1,1) NOT NULL,
    [id_Cliente] int NOT NULL,
    [id_LGPD_Log] bigint NOT NULL,
    [Detalhes] nvarchar(max) NULL,
    CONSTRAINT [PK_ClienteLOG] PRIMARY KEY ([id_ClienteLOG])
)
GO

-- Nível de proteção LGPD dos dados de um cliente: 1 = pessoa física (cada acesso vai para ClienteLOG),
-- 0 = pessoa jurídica (Fisica_Juridica = 2) ou cliente que não existe.
CREATE FUNCTION [dbo].[fn_LGPD_Level] (@id_Cliente int)
RETURNS int
AS
BEGIN
    DECLARE @nivel int
    SET @nivel = 0
    SELECT @nivel = CASE WHEN Fisica_Juridica = 2 THEN 0 ELSE 1 END FROM Cliente WHERE Id_Cliente = @id_Cliente
    RETURN @nivel
END
GO

-- Próximo número (e série) do modelo em SequenciaNFe (65 NFC-e; e os internos: -1 código de mercadoria, -3 fundo de
-- caixa, -10 catraca, -11 cobrança PosControle). Um modelo sem linha em SequenciaNFe dá erro de severidade 16: quem
-- chama (daoRetaguarda.CodigoSequencial) cria a linha e chama de novo.
CREATE PROCEDURE [dbo].[sp_GerarNumeracaoNFe]
    @pChaveAcesso int,
    @pModeloNota int,
    @pOperator nvarchar(30)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @numNota int, @numSerie int
    SELECT @numNota = ProximoNumeroNota, @numSerie = ProximoNumeroSerie FROM SequenciaNFe WITH (UPDLOCK) WHERE modelo = @pModeloNota
    IF @numNota IS NULL
    BEGIN
        RAISERROR('Modelo %d sem numeração em SequenciaNFe', 16, 1, @pModeloNota)
        RETURN
    END
    UPDATE SequenciaNFe SET ProximoNumeroNota = ProximoNumeroNota + 1 WHERE modelo = @pModeloNota
    -- um documento fiscal (modelo > 0) reserva a sua linha em Vendas, que a emissão preenche (ntNFCe.SalvarSQL a procura)
    IF @pModeloNota > 0
        INSERT INTO Vendas (Modelo, Serie, Numero, Operator) VALUES (CONVERT(nvarchar(2), @pModeloNota), CONVERT(nvarchar(3), @numSerie), @numNota, @pOperator)
    SELECT @numNota AS numNota, @numSerie AS numSerie
END
GO

-- Movimento dos cupons do ECF (PedVend e seus pagamentos/itens; Modelo 2D), pela data de referência do cupom ...
CREATE VIEW [dbo].[vw_PagamentosPorMovimento] AS
SELECT p.DtRef AS DataRef, p.id_emissor, CONVERT(nvarchar(9), p.coo) AS COO, CONVERT(nvarchar(9), p.cro) AS CRO,
       CONVERT(nvarchar(8), p.Data_Inicio, 108) AS Hora, p.id_turno, f.codforma, f.descforma, f.valor, f.Divida, f.Troca, f.TEF,
       c.cpf_cnpj
FROM PedVend p
    JOIN FrmVend f ON f.id_emissor = p.id_emissor AND f.coo = p.coo AND f.cro = p.cro AND f.inativa = 0
    LEFT JOIN CliVend c ON c.id_emissor = p.id_emissor AND c.coo = p.coo AND c.cro = p.cro
WHERE p.inativa = 0
GO

-- ... e pela data do movimento da redução Z que fechou o cupom.
CREATE VIEW [dbo].[vw_PagamentosPorReducao] AS
SELECT r.DataMovimento AS DataRef, p.id_emissor, CONVERT(nvarchar(9), p.coo) AS COO, CONVERT(nvarchar(9), p.cro) AS CRO,
       CONVERT(nvarchar(8), p.Data_Inicio, 108) AS Hora, p.id_turno, f.codforma, f.descforma, f.valor, f.Divida, f.Troca, f.TEF,
       c.cpf_cnpj
FROM PedVend p
    JOIN ReducaoZ r ON r.id_emissor = p.id_emissor AND r.CRO = p.cro AND r.CRZ = p.crz
    JOIN FrmVend f ON f.id_emissor = p.id_emissor AND f.coo = p.coo AND f.cro = p.cro AND f.inativa = 0
    LEFT JOIN CliVend c ON c.id_emissor = p.id_emissor AND c.coo = p.coo AND c.cro = p.cro
WHERE p.inativa = 0
GO

CREATE VIEW [dbo].[vw_VendasPorMovimento] AS
SELECT p.id_emissor, CONVERT(nvarchar(9), p.coo) AS COO, CONVERT(nvarchar(9), p.cro) AS CRO, p.DtRef AS DataRef,
       CONVERT(nvarchar(8), p.Data_Inicio, 108) AS Hora, c.nome_razao AS NomeNaVenda, c.cpf_cnpj, i.codbar AS CodBar,
       i.descricao AS Descricao, i.valorunitario, i.qtd AS QTD, i.acrescimo AS AcrescimoItem, i.desconto AS DescontoItem,
       i.subtotal AS SubTotal, i.decimal_unit, i.decimal_qtd, cl.Nome_Razao AS NomeNoCadastro, p.id_turno, i.cod_vendedor,
       i.sigla_unid, p.operator, 'ECF' AS TipoVenda, '2D' AS Modelo, p.coo AS Numero, CONVERT(nvarchar(3), NULL) AS Serie,
       CONVERT(nvarchar(3), NULL) AS SubSerie, m.id_grupo, mi.referencia, mi.compra, m.tipo_merc, g.desc_grupo
FROM PedVend p
    JOIN IteVend i ON i.id_emissor = p.id_emissor AND i.coo = p.coo AND i.cro = p.cro AND i.inativa = 0
    LEFT JOIN CliVend c ON c.id_emissor = p.id_emissor AND c.coo = p.coo AND c.cro = p.cro
    LEFT JOIN Cliente cl ON cl.Id_Cliente = c.id_cliente
    LEFT JOIN M_Item mi ON mi.codbar = i.codbar
    LEFT JOIN Mercadoria m ON m.id_merc = i.id_merc
    LEFT JOIN Grupo g ON g.id_grupo = m.id_grupo
WHERE p.inativa = 0
GO

CREATE VIEW [dbo].[vw_VendasPorReducao] AS
SELECT p.id_emissor, CONVERT(nvarchar(9), p.coo) AS COO, CONVERT(nvarchar(9), p.cro) AS CRO, r.DataMovimento AS DataRef,
       CONVERT(nvarchar(8), p.Data_Inicio, 108) AS Hora, c.nome_razao AS NomeNaVenda, c.cpf_cnpj, i.codbar AS CodBar,
       i.descricao AS Descricao, i.valorunitario, i.qtd AS QTD, i.acrescimo AS AcrescimoItem, i.desconto AS DescontoItem,
       i.subtotal AS SubTotal, i.decimal_unit, i.decimal_qtd, cl.Nome_Razao AS NomeNoCadastro, p.id_turno, i.cod_vendedor,
       i.sigla_unid, p.operator, 'ECF' AS TipoVenda, '2D' AS Modelo, p.coo AS Numero, CONVERT(nvarchar(3), NULL) AS Serie,
       CONVERT(nvarchar(3), NULL) AS SubSerie, m.id_grupo, mi.referencia, mi.compra, m.tipo_merc, g.desc_grupo
FROM PedVend p
    JOIN ReducaoZ r ON r.id_emissor = p.id_emissor AND r.CRO = p.cro AND r.CRZ = p.crz
    JOIN IteVend i ON i.id_emissor = p.id_emissor AND i.coo = p.coo AND i.cro = p.cro AND i.inativa = 0
    LEFT JOIN CliVend c ON c.id_emissor = p.id_emissor AND c.coo = p.coo AND c.cro = p.cro
    LEFT JOIN Cliente cl ON cl.Id_Cliente = c.id_cliente
    LEFT JOIN M_Item mi ON mi.codbar = i.codbar
    LEFT JOIN Mercadoria m ON m.id_merc = i.id_merc
    LEFT JOIN Grupo g ON g.id_grupo = m.id_grupo
WHERE p.inativa = 0
GO

-- Linhas de uma loja nova: unidades, alíquotas, formas de pagamento e o turno que o caixa usa. As configurações
-- (Param_Geral) não têm linha: cada ParametroSQL_* traz o seu valor padrão e grava a linha quando é alterado.
INSERT INTO Unidade (sigla_unid, Desc_Unid, q_decimal, operator) VALUES ('UN', 'UNIDADE', 0, 'Inicial')
INSERT INTO Unidade (sigla_unid, Desc_Unid, q_decimal, operator) VALUES ('KG', 'QUILOGRAMA', 3, 'Inicial')
INSERT INTO Unidade (sigla_unid, Desc_Unid, q_decimal, operator) VALUES ('LT', 'LITRO', 3, 'Inicial')
GO
INSERT INTO Aliquota (Sigla, desc_aliquota, tipo, cst, csosn, Valor, AliqOriginal, operator) VALUES ('T18', 'TRIBUTADO 18%', 'ICMS', '00', '102', 18, 18, 'Inicial')
INSERT INTO Aliquota (Sigla, desc_aliquota, tipo, cst, csosn, Valor, AliqOriginal, operator) VALUES ('F', 'SUBSTITUICAO TRIBUTARIA', 'ICMS', '60', '500', 0, 0, 'Inicial')
INSERT INTO Aliquota (Sigla, desc_aliquota, tipo, cst, csosn, Valor, AliqOriginal, operator) VALUES ('I', 'ISENTO', 'ICMS', '40', '300', 0, 0, 'Inicial')
INSERT INTO Aliquota (Sigla, desc_aliquota, tipo, cst, csosn, Valor, AliqOriginal, operator) VALUES ('N', 'NAO TRIBUTADO', 'ICMS', '41', '400', 0, 0, 'Inicial')
INSERT INTO Aliquota (Sigla, desc_aliquota, tipo, cst, csosn, Valor, AliqOriginal, operator) VALUES ('S05', 'ISSQN 5%', 'ISSQN', '00', '', 5, 5, 'Inicial')
GO
INSERT INTO FormasPgto (CodForma, DescForma, TipoFormaPagamento, troca, divida, APrazo, operator) VALUES (1, 'DINHEIRO', 1, 0, 0, 0, 'Inicial')
INSERT INTO FormasPgto (CodForma, DescForma, TipoFormaPagamento, troca, divida, APrazo, operator) VALUES (2, 'CHEQUE', 2, 0, 0, 0, 'Inicial')
INSERT INTO FormasPgto (CodForma, DescForma, TipoFormaPagamento, troca, divida, APrazo, operator) VALUES (3, 'CARTAO DE CREDITO', 3, 0, 0, 0, 'Inicial')
INSERT INTO FormasPgto (CodForma, DescForma, TipoFormaPagamento, troca, divida, APrazo, operator) VALUES (4, 'CARTAO DE DEBITO', 4, 0, 0, 0, 'Inicial')
INSERT INTO FormasPgto (CodForma, DescForma, TipoFormaPagamento, troca, divida, APrazo, operator) VALUES (5, 'CREDITO LOJA', 5, 0, 1, 1, 'Inicial')
INSERT INTO FormasPgto (CodForma, DescForma, TipoFormaPagamento, troca, divida, APrazo, operator) VALUES (17, 'PIX', 17, 0, 0, 0, 'Inicial')
GO
INSERT INTO Turno (id_turno, DescTurno, HoraInicio, HoraFim, operator) VALUES (1, 'TURNO UNICO', '00:00', '23:59', 'Inicial')
GO
