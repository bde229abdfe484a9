/*
 * Defines the abstract contract for a TEF integration. Derived classes implement the sale,
 * cancellation, pre-authorization, administrative and confirmation operations, and report their
 * results by filling the public fields and properties of this base: messages, amounts, network
 * data, receipts and installments.
 */
using System;
using JalbeRix;
using JalbeRix.DAL;
using System.Collections.Generic;

namespace JetLojaVenda.Class.TEF
{
 public abstract class baseTef
    {
        protected baseTef()
        {
            
        }
        //Publicas
        public string MensagemErro = "";
        /// <summary>
        /// Message text meant for the operator, kept apart from MensagemErro.
        /// </summary>
        public string MensagemOperador = "";        
        public DateTime DataTransacao;
        public DateTime DataPreDatado;        
        public bool TransacaoConfirmada { get; set; } = false;
        public bool FalhaImpressao { get; set; } = false;
        public int Id_Gerenciador { get; set; }
        public bool PermiteMultiCartoes = false;

        public string Operacao = "";
        public decimal Valor = 0;
        public string Rede = "";
        public string Administradora { get; set; } = "";
        public string NSU = "";
        public string Autorizacao = "";
        public string Lote = "";

        //Modulo
        public int TipoTransacao = 0;
        public string IdTermPag { get; set; } = "";

        public daoFormasPgto.TipoFormaPagamento TipoPagamento { get; set; } = daoFormasPgto.TipoFormaPagamento.NaoForem;

        public string TipoParcelamento = "";
        public int QtdParcelas = 0;

        //Comprovantes
        public List<System.Text.StringBuilder> Comprovantes = new List<System.Text.StringBuilder>();

        /// <summary>
        /// Per-installment schedule with sequence, date, NSU and amount for each installment.
        /// </summary>
        public List<baseTefParcela> Parcelas = new List<baseTefParcela>();

        //Abstract
        public abstract bool VerificarTefAtivo(bool VerificarOperacaoPendente);
        public abstract bool FuncaoAdministrativa();
        public abstract bool Venda();
        public abstract bool Cancelamento();
        public abstract bool PreAutorizacao();
        /// <summary>
        /// Takes whether the coupon completed, which lets the implementation confirm or undo the
        /// sale.
        /// </summary>
        public abstract void ConfirmarVenda(bool CupomOK);
        public abstract void ConfirmarImpressao(bool ImpressaoOK);
        public abstract void CancelarTransacao();
    }

    public class baseTefParcela
    {
        public int Seq_Parcela { get; set; }
        public DateTime Dt_Parcela { get; set; }
        public string NsuParcela { get; set; }
        public decimal ValParcela { get; set; }
    }
}
