/*
 * Header record with date, document number, NF-e key, operator, type and a Cancelado flag. It
 * holds collections of its AcertoItem lines and of the PedVend, SAT_Pedido and Vendas rows linked
 * to it.
 */
using System;
using System.Collections.Generic;

namespace JalbeRix
{
	using System;
	using System.Collections.Generic;
	
	public partial class Acertos
	{
		/// <summary>
		/// Each collection starts as an empty HashSet, so children can be added to a new instance
		/// without null checks.
		/// </summary>
		public Acertos()
		{
			this.AcertoItem = new HashSet<AcertoItem>();
			this.PedVend = new HashSet<PedVend>();
			this.SAT_Pedido = new HashSet<SAT_Pedido>();
			this.Vendas = new HashSet<Vendas>();
		}
	
		public string CHV_NFE_Devolve { get; set; }
		public string Cpf_Cnpj { get; set; }
		public System.DateTime Data { get; set; }
		public System.DateTime dtModify { get; set; }
		public int id_Acertos { get; set; }
		public string Obs { get; set; }
		public string Operator { get; set; }
		public string Tipo { get; set; }
		public bool Cancelado { get; set; }
	
		public virtual ICollection<AcertoItem> AcertoItem { get; set; }
		public virtual ICollection<PedVend> PedVend { get; set; }
		public virtual ICollection<SAT_Pedido> SAT_Pedido { get; set; }
		public virtual ICollection<Vendas> Vendas { get; set; }
	}
}
