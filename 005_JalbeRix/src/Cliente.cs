/*
 * Customer record with address, document, contact and credit fields. It links to a Tipo_Cliente
 * and an optional Funcionario, and holds collections of Comp_Cliente complements, DAV_Pedido
 * orders, Fone_Cliente phones and PagDivida entries. Three of its four dates are nullable, so an
 * unknown date stays null instead of falling back to DateTime's default.
 */
using System;
using System.Collections.Generic;

namespace JalbeRix
{
	using System;
	using System.Collections.Generic;
	
	public partial class Cliente
	{
		/// <summary>
		/// All four collections start as empty HashSets, so children can be added to a new instance
		/// right away.
		/// </summary>
		public Cliente()
		{
			this.Comp_Cliente = new HashSet<Comp_Cliente>();
			this.DAV_Pedido = new HashSet<DAV_Pedido>();
			this.Fone_Cliente = new HashSet<Fone_Cliente>();
			this.PagDivida = new HashSet<PagDivida>();
		}
	
		public string Apelido_Fantasia { get; set; }
		public string Bairro { get; set; }
		public string Cep { get; set; }
		public string Cidade { get; set; }
		public string CodMunicIBGE { get; set; }
		public string Comp_Endereco { get; set; }
		public string Cpf_Cnpj { get; set; }
		public Nullable<System.DateTime> Dt_Cadastro { get; set; }
		public Nullable<System.DateTime> Dt_Nasc_Fund { get; set; }
		public Nullable<System.DateTime> Dt_Vencimento { get; set; }
		public System.DateTime DtModify { get; set; }
		public string Email { get; set; }
		public string Empresa_Contato { get; set; }
		public string Endereco { get; set; }
		public string Estado { get; set; }
		public string Filtro { get; set; }
		/// <summary>
		/// Fisica_Juridica is a decimal rather than a bool, so code that reads it compares numeric
		/// values.
		/// </summary>
		public decimal Fisica_Juridica { get; set; }
		public string Historico { get; set; }
		public string Home_Page { get; set; }
		public int Id_Cliente { get; set; }
		public string Id_TipoCliente { get; set; }
		public bool inativa { get; set; }
		public string Insc_Municipal { get; set; }
		/// <summary>
		/// Limite_Credito and Restricao are nullable: null means not set, which is distinct from
		/// zero or false.
		/// </summary>
		public Nullable<decimal> Limite_Credito { get; set; }
		public string Nome_Razao { get; set; }
		public string Num_Endereco { get; set; }
		public string Obs { get; set; }
		public string Operator { get; set; }
		public string Profissao_Ramo { get; set; }
		public Nullable<bool> Restricao { get; set; }
		public string Rg_Inscricao { get; set; }
		public Nullable<long> seq_alteracao { get; set; }
		public string Suframa { get; set; }
		public int TipoIE { get; set; }
		/// <summary>
		/// Id_Funcionario is optional and sits alongside the Funcionario navigation property below.
		/// </summary>
		public Nullable<int> Id_Funcionario { get; set; }
	
		public virtual Tipo_Cliente Tipo_Cliente { get; set; }
		public virtual ICollection<Comp_Cliente> Comp_Cliente { get; set; }
		public virtual ICollection<DAV_Pedido> DAV_Pedido { get; set; }
		public virtual ICollection<Fone_Cliente> Fone_Cliente { get; set; }
		public virtual ICollection<PagDivida> PagDivida { get; set; }
		public virtual Funcionario Funcionario { get; set; }
	}
}
