/*
 * Stores and queries TEF sale records, opening one short-lived context per call. Removal is
 * logical: Delete and CancelamentoFuncaoADM set inativa instead of removing rows. The key lookup
 * skips inactive rows, while the date search returns both active and inactive ones.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;

namespace JalbeRix.DAL
{
    /// <summary>
    /// Acesso a tabela BKTefVendas 
    /// </summary>
    public class daoTefVenda
    {
        public List<TefVenda> BuscaPorData(DateTime dataFiltro)
        {
			using (Entities context = new Entities(WelroRelSQL.StringConnection()))
			{
				// Time of day is discarded, giving the range from midnight to the next midnight,
				// end excluded.
				DateTime start = new DateTime(dataFiltro.Year, dataFiltro.Month, dataFiltro.Day, 0, 0, 0);
				DateTime finis = start.AddDays(1);
				var lista = context.TefVenda
					.Where(t => t.DTransacao >= (start) && t.DTransacao < (finis))
					.Select(t => t).ToList();
				return lista;
			}
		}

		public bool Insert(TefVenda venda) 
        {
            if (venda == null) return false;

			using (Entities context = new Entities(WelroRelSQL.StringConnection()))
			{
				context.TefVenda.Add(venda);
                // These adjustments run after Add but before SaveChanges, so the tracked entity is
                // saved with them: a zero-tick pre-dated value becomes null and rede is cut to its
                // first 40 characters.
                if (venda.DPreDatado != null && venda.DPreDatado.Value.Ticks == 0) venda.DPreDatado = null;
                if (venda.rede.Length > 40) venda.rede = venda.rede.Substring(0, 40);
				context.SaveChanges();
            }
			return true;
        }

        public TefVenda BuscaPorPK(string Id_Emissor, int COO, int COO_Cupom_Tef, int CRO )
        {
			using (Entities context = new Entities(WelroRelSQL.StringConnection()))
			{
				var transacao = context.TefVenda
					.Where(t => t.coo == COO && t.id_emissor == Id_Emissor && t.coo_cupom_tef == COO_Cupom_Tef && t.cro == CRO && t.inativa == false)
					.Select(t => t)
					.FirstOrDefault();
				return transacao;
            }

        }

		/// <summary>
		/// Funcão para deletar uma venda do Tef, aqui so ira marcar true para ativo = false e assim optido para o delate da instancia
		/// </summary>
		/// <param name="Id_Emissor"></param>
		/// <param name="COO"></param>
		/// <param name="COO_Cupom_Tef"></param>
		/// <param name="CRO"></param>
		/// <returns></returns>
		public bool Delete(string Id_Emissor, int COO, int COO_Cupom_Tef, int CRO)
        {

			TefVenda deletar = this.BuscaPorPK(Id_Emissor, COO, COO_Cupom_Tef, CRO);
			return Delete(deletar);
		}

		public bool Delete(TefVenda deletar)
		{
			if (deletar == null) return false;

			using (Entities context = new Entities(WelroRelSQL.StringConnection())){
				// Attaching first lets the context track the change to inativa; a row already
				// inactive is not found by BuscaPorPK, so the keyed Delete returns false for it.
				context.TefVenda.Attach(deletar);
				deletar.inativa = true;
				context.SaveChanges();
            }
			return true;
		}

		public void CancelamentoFuncaoADM(string nsu, DateTime timeStampTransacaoCancelada)
		{
			try
			{
				using (Entities context = new Entities(WelroRelSQL.StringConnection()))
				{
					var transacao = context.TefVenda
						.Where(t => t.NSU == nsu && t.DTransacao == timeStampTransacaoCancelada && t.inativa == false)
						.Select(t => t).ToList();
					
					// Only a single active match is deactivated; zero or several matches leave
					// everything unchanged, and any exception is logged rather than thrown.
					if (transacao.Count == 1) 
                    {
						transacao[0].inativa = true;
						context.SaveChanges();
                    }
				}
			}
			catch (Exception ex)
			{
				NtClass.Login.Log(ex.ToString(), "daoTefVenda.CancelamentoFuncaoADM");
			}
			return;
		}
	}
}
