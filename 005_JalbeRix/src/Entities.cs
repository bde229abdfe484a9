/*
 * Provides the program's Entity Framework 6 context over an existing database-first model. Tables
 * and views are DbSet properties, database functions are composable IQueryable methods, and stored
 * procedures are methods that run at once. Both constructors turn lazy loading off, so navigation
 * properties on the entity classes hold only what a query explicitly loaded. Every function and
 * procedure wrapper follows one pattern: wrap each argument in a named ObjectParameter (typed but
 * valueless when the argument is null), then hand them to the underlying ObjectContext.
 */
namespace JalbeRix
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    using System.Linq;
    
    public partial class Entities : DbContext
    {
        /// <summary>
        /// Resolves the connection through the configuration entry named Entities; the name= prefix
        /// makes EF fail when that entry is absent instead of treating the text as a database name.
        /// </summary>
        public Entities()
            : base("name=Entities")
        {
            // With lazy loading off, an unloaded collection such as PedVend.IteVend reads as empty
            // and an unloaded reference reads as null. Queries that need related rows must request
            // them explicitly, for example with Include.
            this.Configuration.LazyLoadingEnabled = false;
        }
    
        /// <summary>
        /// Accepts a name= reference or a full EF connection string that carries model metadata. A
        /// plain provider connection string makes EF switch to Code First, which ends in the throw
        /// in OnModelCreating.
        /// </summary>
        public Entities(string stringConnection)
            : base(stringConnection)
        {
            // Repeated because this constructor does not chain to the default one; without it,
            // contexts built from an explicit string would lazy-load while default ones would not.
            this.Configuration.LazyLoadingEnabled = false;
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // EF reaches this method only when it tries to build the model from the classes, which
            // happens when the context was opened without mapping metadata; the exception stops
            // that model from being used.
            throw new UnintentionalCodeFirstException();
        }
    
        /// <summary>
        /// Each set is the entry point for querying and adding rows of one mapped entity type. Add
        /// only stages a row in this context until SaveChanges runs.
        /// </summary>
        public virtual DbSet<AcertoItem> AcertoItem { get; set; }
        public virtual DbSet<Acertos> Acertos { get; set; }
        public virtual DbSet<AdministradoraCDC> AdministradoraCDC { get; set; }
        public virtual DbSet<Aliquota> Aliquota { get; set; }
        public virtual DbSet<Buffer_Barras> Buffer_Barras { get; set; }
        public virtual DbSet<Buffer_cliente> Buffer_cliente { get; set; }
        public virtual DbSet<Cliente> Cliente { get; set; }
        public virtual DbSet<CliVend> CliVend { get; set; }
        public virtual DbSet<Comp_Cliente> Comp_Cliente { get; set; }
        public virtual DbSet<CompraItens> CompraItens { get; set; }
        public virtual DbSet<Compras> Compras { get; set; }
        public virtual DbSet<Cor> Cor { get; set; }
        public virtual DbSet<DAV_Item> DAV_Item { get; set; }
        public virtual DbSet<DAV_Pedido> DAV_Pedido { get; set; }
        public virtual DbSet<Deskjet_Cfg> Deskjet_Cfg { get; set; }
        public virtual DbSet<DocumentoECF> DocumentoECF { get; set; }
        public virtual DbSet<EmissorFiscal> EmissorFiscal { get; set; }
        public virtual DbSet<Etiquetas_Cfg> Etiquetas_Cfg { get; set; }
        public virtual DbSet<Fone_Cliente> Fone_Cliente { get; set; }
        public virtual DbSet<Fone_Fornec> Fone_Fornec { get; set; }
        public virtual DbSet<FormasPgto> FormasPgto { get; set; }
        public virtual DbSet<Fornecedor> Fornecedor { get; set; }
        public virtual DbSet<FrmVend> FrmVend { get; set; }
        public virtual DbSet<Funcionario> Funcionario { get; set; }
        public virtual DbSet<FundoDeCaixa> FundoDeCaixa { get; set; }
        public virtual DbSet<Grupo> Grupo { get; set; }
        public virtual DbSet<GruposFiscais> GruposFiscais { get; set; }
        public virtual DbSet<IteVend> IteVend { get; set; }
        public virtual DbSet<M_Item> M_Item { get; set; }
        public virtual DbSet<M_SubItem> M_SubItem { get; set; }
        public virtual DbSet<Mercadoria> Mercadoria { get; set; }
        public virtual DbSet<MercFornecXML> MercFornecXML { get; set; }
        public virtual DbSet<Mesa_Item> Mesa_Item { get; set; }
        public virtual DbSet<Mesa_Pedido> Mesa_Pedido { get; set; }
        public virtual DbSet<NfeGuia> NfeGuia { get; set; }
        public virtual DbSet<Nta10> Nta10 { get; set; }
        public virtual DbSet<Nta11> Nta11 { get; set; }
        public virtual DbSet<OperacaoFiscalCfg> OperacaoFiscalCfg { get; set; }
        public virtual DbSet<OperacoesFiscais> OperacoesFiscais { get; set; }
        public virtual DbSet<PagDivida> PagDivida { get; set; }
        public virtual DbSet<Param_Geral> Param_Geral { get; set; }
        public virtual DbSet<Param_Imp> Param_Imp { get; set; }
        public virtual DbSet<PED_Cabecalho> PED_Cabecalho { get; set; }
        public virtual DbSet<PED_Item> PED_Item { get; set; }
        public virtual DbSet<PED_Sub> PED_Sub { get; set; }
        public virtual DbSet<PedVend> PedVend { get; set; }
        public virtual DbSet<Printer_Cfg> Printer_Cfg { get; set; }
        public virtual DbSet<ReducaoDetalhe> ReducaoDetalhe { get; set; }
        public virtual DbSet<ReducaoZ> ReducaoZ { get; set; }
        public virtual DbSet<RelatorioDinamico> RelatorioDinamico { get; set; }
        public virtual DbSet<Remetente> Remetente { get; set; }
        public virtual DbSet<SAT_Cliente> SAT_Cliente { get; set; }
        public virtual DbSet<SAT_Item> SAT_Item { get; set; }
        public virtual DbSet<SAT_Pag> SAT_Pag { get; set; }
        public virtual DbSet<SAT_Pedido> SAT_Pedido { get; set; }
        public virtual DbSet<SAT_SubItem> SAT_SubItem { get; set; }
        public virtual DbSet<SequenciaNFe> SequenciaNFe { get; set; }
        public virtual DbSet<SubVend> SubVend { get; set; }
        public virtual DbSet<Tamanho> Tamanho { get; set; }
        public virtual DbSet<TefCheque> TefCheque { get; set; }
        public virtual DbSet<Tipo_Cliente> Tipo_Cliente { get; set; }
        public virtual DbSet<Turno> Turno { get; set; }
        public virtual DbSet<Unidade> Unidade { get; set; }
        public virtual DbSet<VendaCartaCorrecao> VendaCartaCorrecao { get; set; }
        public virtual DbSet<VendaCliente> VendaCliente { get; set; }
        public virtual DbSet<VendaItens> VendaItens { get; set; }
        public virtual DbSet<VendaPag> VendaPag { get; set; }
        public virtual DbSet<VendaRastro> VendaRastro { get; set; }
        public virtual DbSet<VendaRef> VendaRef { get; set; }
        public virtual DbSet<Vendas> Vendas { get; set; }
        public virtual DbSet<VendasSub> VendasSub { get; set; }
        public virtual DbSet<VendaTransp> VendaTransp { get; set; }
        public virtual DbSet<zAlt_Mercadoria> zAlt_Mercadoria { get; set; }
        public virtual DbSet<vw_PagamentosPorMovimento> vw_PagamentosPorMovimento { get; set; }
        public virtual DbSet<vw_PagamentosPorReducao> vw_PagamentosPorReducao { get; set; }
        public virtual DbSet<vw_VendasPorMovimento> vw_VendasPorMovimento { get; set; }
        public virtual DbSet<vw_VendasPorReducao> vw_VendasPorReducao { get; set; }
        public virtual DbSet<BoletoCFG> BoletoCFG { get; set; }
        public virtual DbSet<VendasCancelamento> VendasCancelamento { get; set; }
        public virtual DbSet<TefParcel> TefParcel { get; set; }
        public virtual DbSet<TefVenda> TefVenda { get; set; }
        public virtual DbSet<Intermediador> Intermediador { get; set; }
        public virtual DbSet<OrcamentoItens> OrcamentoItens { get; set; }
        public virtual DbSet<Orcamentos> Orcamentos { get; set; }
        public virtual DbSet<NCM_NBS> NCM_NBS { get; set; }
    
        /// <summary>
        /// The DbFunction attribute lets this method also appear inside other LINQ to Entities
        /// queries, where EF translates the call rather than running the body.
        /// </summary>
        [DbFunction("Entities", "Inventario")]
        public virtual IQueryable<Inventario_Result> Inventario(string dtInicio, string dtFim)
        {
            // A null argument still yields a parameter, typed as string with no value, so the
            // function receives a database null. For example, Inventario(null, x) sends DtInicio
            // as null and DtFim as the given text. The dates travel as text exactly as passed;
            // nothing here parses or formats them.
            var dtInicioParameter = dtInicio != null ?
                new ObjectParameter("DtInicio", dtInicio) :
                new ObjectParameter("DtInicio", typeof(string));
    
            var dtFimParameter = dtFim != null ?
                new ObjectParameter("DtFim", dtFim) :
                new ObjectParameter("DtFim", typeof(string));
    
            // CreateQuery only builds an Entity SQL query naming the function. Nothing runs until
            // the result is enumerated, and any further Where or OrderBy is composed into the same
            // database command.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Inventario_Result>("[Entities].[Inventario](@DtInicio, @DtFim)", dtInicioParameter, dtFimParameter);
        }
    
        /// <summary>
        /// The parameterless ME_ functions and MovimentacaoEstoque follow the same deferred
        /// pattern. Callers can filter or project them before enumeration, and the database does
        /// that work.
        /// </summary>
        [DbFunction("Entities", "ME_Acertos")]
        public virtual IQueryable<ME_Acertos_Result> ME_Acertos()
        {
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<ME_Acertos_Result>("[Entities].[ME_Acertos]()");
        }
    
        [DbFunction("Entities", "ME_Entradas")]
        public virtual IQueryable<ME_Entradas_Result> ME_Entradas()
        {
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<ME_Entradas_Result>("[Entities].[ME_Entradas]()");
        }
    
        [DbFunction("Entities", "ME_VendasECF")]
        public virtual IQueryable<ME_VendasECF_Result> ME_VendasECF()
        {
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<ME_VendasECF_Result>("[Entities].[ME_VendasECF]()");
        }
    
        [DbFunction("Entities", "ME_VendasNFe")]
        public virtual IQueryable<ME_VendasNFe_Result> ME_VendasNFe()
        {
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<ME_VendasNFe_Result>("[Entities].[ME_VendasNFe]()");
        }
    
        [DbFunction("Entities", "ME_VendasPED")]
        public virtual IQueryable<ME_VendasPED_Result> ME_VendasPED()
        {
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<ME_VendasPED_Result>("[Entities].[ME_VendasPED]()");
        }
    
        [DbFunction("Entities", "ME_VendasSAT")]
        public virtual IQueryable<ME_VendasSAT_Result> ME_VendasSAT()
        {
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<ME_VendasSAT_Result>("[Entities].[ME_VendasSAT]()");
        }
    
        [DbFunction("Entities", "MovimentacaoEstoque")]
        public virtual IQueryable<MovimentacaoEstoque_Result> MovimentacaoEstoque()
        {
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<MovimentacaoEstoque_Result>("[Entities].[MovimentacaoEstoque]()");
        }
    
        /// <summary>
        /// Runs the procedure immediately and returns ExecuteFunction's count of affected rows, not
        /// data. All three arguments may be null at this layer.
        /// </summary>
        public virtual int sp_CorrigirNumeracaoNFe(Nullable<int> pModeloNota, Nullable<int> pSerieNota, Nullable<int> pNumeroNota)
        {
            // Same null handling as the functions: a missing value becomes a typed int parameter
            // with no value. For example, sp_CorrigirNumeracaoNFe(1, null, 10) passes pSerieNota
            // as a database null.
            var pModeloNotaParameter = pModeloNota.HasValue ?
                new ObjectParameter("pModeloNota", pModeloNota) :
                new ObjectParameter("pModeloNota", typeof(int));
    
            var pSerieNotaParameter = pSerieNota.HasValue ?
                new ObjectParameter("pSerieNota", pSerieNota) :
                new ObjectParameter("pSerieNota", typeof(int));
    
            var pNumeroNotaParameter = pNumeroNota.HasValue ?
                new ObjectParameter("pNumeroNota", pNumeroNota) :
                new ObjectParameter("pNumeroNota", typeof(int));
    
            // The procedure name is resolved against the context's default container, so it must
            // match the function import name exactly.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_CorrigirNumeracaoNFe", pModeloNotaParameter, pSerieNotaParameter, pNumeroNotaParameter);
        }
    
        /// <summary>
        /// Runs the procedure now and returns an ObjectResult that streams its rows. That result
        /// can be enumerated only once, so a caller that needs the rows twice should copy them
        /// first, for example with ToList.
        /// </summary>
        public virtual ObjectResult<sp_GerarNumeracaoNFe_Result> sp_GerarNumeracaoNFe(Nullable<int> pChaveAcesso, Nullable<int> pModeloNota, string pOperator)
        {
            var pChaveAcessoParameter = pChaveAcesso.HasValue ?
                new ObjectParameter("pChaveAcesso", pChaveAcesso) :
                new ObjectParameter("pChaveAcesso", typeof(int));
    
            var pModeloNotaParameter = pModeloNota.HasValue ?
                new ObjectParameter("pModeloNota", pModeloNota) :
                new ObjectParameter("pModeloNota", typeof(int));
    
            var pOperatorParameter = pOperator != null ?
                new ObjectParameter("pOperator", pOperator) :
                new ObjectParameter("pOperator", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_GerarNumeracaoNFe_Result>("sp_GerarNumeracaoNFe", pChaveAcessoParameter, pModeloNotaParameter, pOperatorParameter);
        }
    
        /// <summary>
        /// novo_Seq is passed through unchanged. The caller creates it with the name the procedure
        /// expects and, once the call returns, reads from its Value whatever the procedure wrote
        /// there.
        /// </summary>
        public virtual int sp_Novo_Seq_Alteracao(string tbl_Name, ObjectParameter novo_Seq)
        {
            var tbl_NameParameter = tbl_Name != null ?
                new ObjectParameter("Tbl_Name", tbl_Name) :
                new ObjectParameter("Tbl_Name", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_Novo_Seq_Alteracao", tbl_NameParameter, novo_Seq);
        }
    
        /// <summary>
        /// Takes no arguments and returns only the affected-row count. Any changes the procedure
        /// makes are not reflected in entities this context already tracks until they are queried
        /// again.
        /// </summary>
        public virtual int sp_RecalcularEstoque()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_RecalcularEstoque");
        }
    
        /// <summary>
        /// A null dtVenda is sent as a typed DateTime parameter with no value. The result is a
        /// single-pass ObjectResult, like that of sp_GerarNumeracaoNFe.
        /// </summary>
        public virtual ObjectResult<sp_SelecionarVendasSatNfe_Result> sp_SelecionarVendasSatNfe(Nullable<System.DateTime> dtVenda)
        {
            var dtVendaParameter = dtVenda.HasValue ?
                new ObjectParameter("dtVenda", dtVenda) :
                new ObjectParameter("dtVenda", typeof(System.DateTime));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_SelecionarVendasSatNfe_Result>("sp_SelecionarVendasSatNfe", dtVendaParameter);
        }
    }
}
