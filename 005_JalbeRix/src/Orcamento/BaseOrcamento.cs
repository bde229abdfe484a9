/*
 * Defines the shared contract and data shapes for quote managers. Derived classes load the quote
 * list and the active quote, lock and unlock quotes, and react to a finished or cancelled sale.
 * The base keeps the active quote, the bindable list the derived classes fill, and the quotes
 * added to the current sale. The usual order is CarregarOrcamento, then EmitirOrcamento, and after
 * the sale VendaFinalizada or VendaCancelada with the cupom. The nested classes hold the quote,
 * customer, item, payment and exchange records and the cupom data handed back to the managers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalbeRix.Orcamento
{
    /// <summary>
    /// Base dos gerenciadores de orçamento (ArquivoORC, KhanSQL, NossaLojaORC, AnotaAi_API e MultiORC, que junta todos)
    /// </summary>
    public abstract class BaseOrcamento
    {
        /// <summary>
        /// Each manager reports its own type; for example, ArquivoORC initializes it to ArquivoORC.
        /// </summary>
        public abstract ParametrosSQL.Orcamento.TipoOrcamento TipoOrcamento { get; set; }

        /// <summary>
        /// false = os itens importados não podem ser alterados na venda, e ela é finalizada ao importar
        /// </summary>
        public bool EditarOrcamento { get; set; } = true;

        public orcamento OrcamentoAtivo { get; set; }

        /// <summary>
        /// ArquivoORC clears and refills this same instance, so a reference taken from
        /// ListaOrcamentos remains the list being updated.
        /// </summary>
        protected NtClass.Controls.ntGrid.SortableBindingList<orcamento> listaOrcamentos = new NtClass.Controls.ntGrid.SortableBindingList<orcamento>();
        public NtClass.Controls.ntGrid.SortableBindingList<orcamento> ListaOrcamentos
        {
            get { return listaOrcamentos; }
        }

        /// <summary>
        /// ListarOrcamentosVendidos returns this instance itself, so caller changes affect the list
        /// that VendaFinalizada reads.
        /// </summary>
        List<orcamento> orcamentosVendidos = new List<orcamento>();
        /// <summary>
        /// Orçamentos incluídos na venda atual
        /// </summary>
        public List<orcamento> ListarOrcamentosVendidos()
        {
            return orcamentosVendidos;
        }

        public abstract void CarregarListaOrcamentos();

        /// <summary>
        /// By default the date is ignored and the full list is loaded. ArquivoORC overrides this to
        /// filter by date.
        /// </summary>
        public virtual void CarregarListaOrcamentos(DateTime dataOrcamento)
        {
            CarregarListaOrcamentos();
        }

        public abstract bool CarregarOrcamento(string Codigo);
        public abstract bool BloquearOrcamento(orcamento orcamento, bool force);
        public abstract bool DesbloquearOrcamento(orcamento orcamento);
        public abstract void VendaFinalizada(bool sucesso, dadosCupom cupom);
        public abstract void VendaCancelada(dadosCupom cupom);

        /// <summary>
        /// Inclui o orçamento ativo na venda atual, bloqueando-o para as outras máquinas
        /// </summary>
        public bool EmitirOrcamento()
        {
            // Without an active quote or a non-blank code, nothing is locked or added.
            if (OrcamentoAtivo == null || string.IsNullOrWhiteSpace(OrcamentoAtivo.Codigo)) return false;
            // Locks with force, so a quote held by another machine is taken over. A manager's
            // BloquearOrcamento can still return false and stop the add.
            if (!BloquearOrcamento(OrcamentoAtivo, true)) return false;

            // Contains uses reference equality, since orcamento does not override Equals. Emitting
            // the same object twice adds it once, but a freshly reloaded copy with the same code
            // is added again.
            if (!orcamentosVendidos.Contains(OrcamentoAtivo))
                orcamentosVendidos.Add(OrcamentoAtivo);
            return true;
        }

        #region Classes
        public class orcamento
        {
            /// <summary>
            /// There is no parameterless constructor, so every quote is created with a manager
            /// type.
            /// </summary>
            public orcamento(ParametrosSQL.Orcamento.TipoOrcamento tipo_Orcamento)
            {
                tipoOrcamento = tipo_Orcamento;
            }

            public ParametrosSQL.Orcamento.TipoOrcamento tipoOrcamento { get; set; }
            public string Codigo { get; set; } = "";
            public DateTime DataHora { get; set; }
            public decimal Desconto { get; set; }
            public decimal Total { get; set; }
            public string Obs { get; set; } = "";
            public string BloqueadoPor { get; set; } = "";
            public bool Atacado { get; set; }
            public decimal? Gorjeta { get; set; }
            public clienteOrc Cliente { get; set; } = new clienteOrc();
            public List<itensOrc> ListaItens { get; set; } = new List<itensOrc>();
            public List<pagOrc> ListaPagamento { get; set; } = new List<pagOrc>();
            public List<trocaOrc> ListaTrocas { get; set; } = new List<trocaOrc>();

            public void Clear()
            {
                Codigo = "";
                // Resets every field. The three lists are emptied in place rather than replaced,
                // so any existing reference to them sees the change.
                DataHora = new DateTime();
                Desconto = 0;
                Total = 0;
                Obs = "";
                BloqueadoPor = "";
                Atacado = false;
                Gorjeta = null;
                Cliente = new clienteOrc();
                ListaItens.Clear();
                ListaPagamento.Clear();
                ListaTrocas.Clear();
            }

            /// <summary>
            /// Total dos itens (valor unitário x quantidade, menos o desconto de cada item)
            /// </summary>
            public void Recalcular()
            {
                // Each line is rounded to two decimals, using banker's rounding at the midpoint,
                // before the item discount is subtracted. The order-level Desconto is not applied.
                // Example: 3 x 0.333 = 0.999, which rounds to 1.00; minus a 0.10 discount gives
                // 0.90.
                Total = ListaItens.Sum(i => decimal.Round(i.Qtd * i.ValorUnitario, 2) - i.Desconto);
            }
        }

        public class clienteOrc
        {
            public string Codigo { get; set; } = "";
            public string Nome { get; set; } = "";
            public string CpfCnpj { get; set; } = "";
            public string RgIe { get; set; } = "";
            public string Tipo { get; set; } = "";
            public string Telefone { get; set; } = "";
            public string Email { get; set; } = "";
            public string CEP { get; set; } = "";
            public string UF { get; set; } = "";
            public string Municipio { get; set; } = "";
            public string Bairro { get; set; } = "";
            public string Endereco { get; set; } = "";
            public string Numero { get; set; } = "";
            public string Complemento { get; set; } = "";
        }

        public class itensOrc
        {
            public string CodBar { get; set; } = "";
            public string Descricao { get; set; } = "";
            public string SiglaUnidade { get; set; } = "";
            public string Tipo { get; set; } = "";
            public string Ncm { get; set; } = "";
            public string NcmEx { get; set; } = "";
            public string Cest { get; set; } = "";
            public string Aliquota { get; set; } = "";
            public string CstIcms { get; set; } = "";
            public string AliquotaPis { get; set; } = "";
            public string CstPis { get; set; } = "";
            public string AliquotaCofins { get; set; } = "";
            public string CstCofins { get; set; } = "";
            public decimal ValorUnitario { get; set; }
            public decimal Qtd { get; set; }
            public decimal Desconto { get; set; }
            public string Obs { get; set; } = "";
            public string CampoLivre { get; set; } = "";
            public int Cod_Vendedor { get; set; }

            public override string ToString()
            {
                // Formats as code, description, then quantity x unit price, for example "789 -
                // Arroz (2 x 5.50)". The numbers use the current culture's format.
                return CodBar + " - " + Descricao + " (" + Qtd.ToString() + " x " + ValorUnitario.ToString() + ")";
            }
        }

        /// <summary>
        /// Extends the quote item with sale-time fields for the cupom items in
        /// dadosCupom.ListaItens.
        /// </summary>
        public class itensCupom : itensOrc
        {
            public decimal SubTotal { get; set; }
            public decimal DescontoRateio { get; set; }
            public int Kit { get; set; }
            public DateTime DataHora { get; set; }
            public string Referencia { get; set; } = "";
            public string Vendedor_Nome { get; set; } = "";
        }

        public class pagOrc
        {
            public int Codigo { get; set; }
            public int CodigoInterno { get; set; }
            public string Descricao { get; set; } = "";
            public decimal ValorPago { get; set; }
            public int TipoPagamento { get; set; }
            public string Especial { get; set; } = "";
            public string Obs { get; set; } = "";
        }

        public class trocaOrc
        {
            public string CodBar { get; set; } = "";
            public string Descricao { get; set; } = "";
            public decimal Qtd { get; set; }
            public decimal ValorUnitario { get; set; }
            public int Cod_Vendedor { get; set; }
        }

        /// <summary>
        /// Dados do cupom emitido (ou cancelado), repassados aos gerenciadores de orçamento
        /// </summary>
        public class dadosCupom
        {
            public int Id_VendaSQL { get; set; }
            public string IdentificacaoCupom { get; set; } = "";
            public string ChaveDeAcesso { get; set; } = "";
            public DateTime DataHoraEmissao { get; set; }
            public DateTime? DataHoraEmissaoCancelamento { get; set; }
            public string XmlVenda { get; set; } = "";
            public string XmlCancelamento { get; set; } = "";
            public string JustificativaCancelamento { get; set; } = "";
            public decimal Desconto { get; set; }
            public decimal Total { get; set; }
            public clienteOrc Cliente { get; set; } = new clienteOrc();
            public List<itensCupom> ListaItens { get; set; } = new List<itensCupom>();
            public List<pagOrc> ListaPagamento { get; set; } = new List<pagOrc>();
            public List<trocaOrc> ListaTrocas { get; set; } = new List<trocaOrc>();
        }
        #endregion
    }
}
