/*
 * Customer identification attached to one PedVend: CPF/CNPJ, name, address and an optional
 * id_cliente, alongside the coo, cro and id_emissor values.
 */
using System;

namespace JalbeRix
{
	using System;
	
	public partial class CliVend
	{
		public int coo { get; set; }
		public string cpf_cnpj { get; set; }
		public int cro { get; set; }
		public string endereco { get; set; }
		public Nullable<int> id_cliente { get; set; }
		public string id_emissor { get; set; }
		public bool inativa { get; set; }
		public string nome_razao { get; set; }
		public Nullable<long> seq_alteracao { get; set; }
	
		public virtual PedVend PedVend { get; set; }
	}
}
