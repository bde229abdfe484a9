/*
 * Entity Framework 6 context for the database named by the JetLojaEntities connection string. It
 * exposes one DbSet per mapped entity and wraps two stored procedures as methods. The model comes
 * from designer metadata named in the connection string, not from Code First. Entity reads and
 * writes go through the DbSets and reach the database on SaveChanges. The two procedure wrappers
 * run immediately through the same underlying ObjectContext.
 */
namespace JalbeRix
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    
    public partial class JetLojaEntities : DbContext
    {
        /// <summary>
        /// The name= form requires a JetLojaEntities entry in the application config. If that entry
        /// is missing, construction fails rather than creating a database by convention.
        /// </summary>
        public JetLojaEntities()
            : base("name=JetLojaEntities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // EF calls this only when it builds a Code First model, which happens if the
            // connection string carries no model metadata. The throw makes that setup fail at once
            // instead of inferring a model from the classes.
            throw new UnintentionalCodeFirstException();
        }
    
        /// <summary>
        /// DbContext assigns each DbSet property itself. Queries run when enumerated, and added or
        /// changed entities are written only on SaveChanges.
        /// </summary>
        public DbSet<Cliente> Cliente { get; set; }
        public DbSet<Cliente_Endereco> Cliente_Endereco { get; set; }
        public DbSet<Cliente_TipoPagamento> Cliente_TipoPagamento { get; set; }
        public DbSet<Ecf_Venda> Ecf_Venda { get; set; }
        public DbSet<Endereco> Endereco { get; set; }
        public DbSet<Ide> Ide { get; set; }
        public DbSet<Item_Lote> Item_Lote { get; set; }
        public DbSet<M_Item> M_Item { get; set; }
        public DbSet<Op> Op { get; set; }
        public DbSet<Op_Itens> Op_Itens { get; set; }
        public DbSet<Params> Params { get; set; }
        public DbSet<PrecoItem> PrecoItem { get; set; }
        public DbSet<Profiles> Profiles { get; set; }
        public DbSet<TipoPagamento> TipoPagamento { get; set; }
        public DbSet<Tributação> Tributação { get; set; }
        public DbSet<Vendas> Vendas { get; set; }
        public DbSet<CFOP> CFOP { get; set; }
        public DbSet<Associado> Associado { get; set; }
        public DbSet<Colaborador> Colaborador { get; set; }
        public DbSet<ControleClientes> ControleClientes { get; set; }
        public DbSet<Departamento> Departamento { get; set; }
        public DbSet<EntidadesResumida> EntidadesResumida { get; set; }
        public DbSet<EntidadesResumidas_Itens> EntidadesResumidas_Itens { get; set; }
        public DbSet<EntidadesResumidas_TFS> EntidadesResumidas_TFS { get; set; }
        public DbSet<GrupoAutorizados> GrupoAutorizados { get; set; }
        public DbSet<GrupoProduto> GrupoProduto { get; set; }
        public DbSet<GrupoUsuario> GrupoUsuario { get; set; }
        public DbSet<Mercadoria> Mercadoria { get; set; }
        public DbSet<Movimento> Movimento { get; set; }
        public DbSet<OutrosPagamentos> OutrosPagamentos { get; set; }
        public DbSet<SubGrupoProduto> SubGrupoProduto { get; set; }
        public DbSet<Tamanho> Tamanho { get; set; }
        public DbSet<Tipo_Cliente> Tipo_Cliente { get; set; }
        public DbSet<Turno> Turno { get; set; }
        public DbSet<Unidade> Unidade { get; set; }
        public DbSet<SAT_Item> SAT_Item { get; set; }
        public DbSet<SAT_Pag> SAT_Pag { get; set; }
        public DbSet<SAT_Pedido> SAT_Pedido { get; set; }
        public DbSet<SAT_SubItem> SAT_SubItem { get; set; }
        public DbSet<SubVend> SubVend { get; set; }
        public DbSet<TefCheque> TefCheque { get; set; }
        public DbSet<TefParcel> TefParcel { get; set; }
        public DbSet<TefVenda> TefVenda { get; set; }
        public DbSet<VendaCartaCorrecao> VendaCartaCorrecao { get; set; }
        public DbSet<VendaCliente> VendaCliente { get; set; }
        public DbSet<VendaItens> VendaItens { get; set; }
        public DbSet<VendaPag> VendaPag { get; set; }
        public DbSet<VendaRastro> VendaRastro { get; set; }
        public DbSet<VendaRef> VendaRef { get; set; }
        public DbSet<IcmsSentNoCadastro> IcmsSentNoCadastro { get; set; }
    
        /// <summary>
        /// Executes immediately, outside SaveChanges. A null idEmissor, modeloNota or idDocumento
        /// becomes a typed int parameter with no value, so EF can still declare it and the
        /// procedure receives NULL. numNota and numSerie are the caller's own ObjectParameter
        /// objects, passed through unchanged; any values the procedure writes to them are read from
        /// their Value after the call. The result is the rows-affected count that ExecuteFunction
        /// reports.
        /// </summary>
        public virtual int sp_GerarNumeracaoNFe(Nullable<int> idEmissor, Nullable<int> modeloNota, Nullable<int> idDocumento, ObjectParameter numNota, ObjectParameter numSerie)
        {
            var idEmissorParameter = idEmissor.HasValue ?
                new ObjectParameter("IdEmissor", idEmissor) :
                new ObjectParameter("IdEmissor", typeof(int));
    
            var modeloNotaParameter = modeloNota.HasValue ?
                new ObjectParameter("ModeloNota", modeloNota) :
                new ObjectParameter("ModeloNota", typeof(int));
    
            var idDocumentoParameter = idDocumento.HasValue ?
                new ObjectParameter("IdDocumento", idDocumento) :
                new ObjectParameter("IdDocumento", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("sp_GerarNumeracaoNFe", idEmissorParameter, modeloNotaParameter, idDocumentoParameter, numNota, numSerie);
        }
    
        /// <summary>
        /// Materializes each returned row into sp_SelecionarVendasSatNfe_Result by column name, and
        /// sends null filters as typed NULL parameters in the same way as above. An ObjectResult
        /// can be enumerated only once, so copy it with ToList before iterating it twice or after
        /// disposing the context.
        /// </summary>
        public virtual ObjectResult<sp_SelecionarVendasSatNfe_Result> sp_SelecionarVendasSatNfe(Nullable<int> operacao, Nullable<System.DateTime> dataInicio, Nullable<System.DateTime> dataFim)
        {
            var operacaoParameter = operacao.HasValue ?
                new ObjectParameter("Operacao", operacao) :
                new ObjectParameter("Operacao", typeof(int));
    
            var dataInicioParameter = dataInicio.HasValue ?
                new ObjectParameter("DataInicio", dataInicio) :
                new ObjectParameter("DataInicio", typeof(System.DateTime));
    
            var dataFimParameter = dataFim.HasValue ?
                new ObjectParameter("DataFim", dataFim) :
                new ObjectParameter("DataFim", typeof(System.DateTime));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<sp_SelecionarVendasSatNfe_Result>("sp_SelecionarVendasSatNfe", operacaoParameter, dataInicioParameter, dataFimParameter);
        }
    }
}
