/*
 * Reads, creates, updates and anonymizes customer records through an Entity Framework context, and
 * records the accessed customers in an LGPD audit log. Each search opens a fresh context, loads
 * matching Cliente rows (in most searches only those with inativa false) and attaches their
 * Fone_Cliente rows. It then starts a background thread that passes the returned ids and the
 * operacao text to LGPD_Log. New customers are inserted with a raw SqlCommand inside a transaction
 * built by PreencherCommandInsert, while existing ones are copied field by field onto the tracked
 * entity in PreencherCommandUpdate. LGPD_Log writes only when fn_LGPD_Level is above zero for at
 * least one id, and an empty operacao turns logging off.
 */
using NtClass;
using NtClass.Code;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading;

namespace JalbeRix.DAL {
    public partial class daoClientes {
        /// <summary>
        /// Accepts the id as text; anything int.TryParse rejects, such as "" or "12a", yields null
        /// instead of an exception, otherwise the int overload does the lookup.
        /// </summary>
        public static Cliente BuscaPorCodigo(string id_cliente, string operacao) {

            int id;
            if (int.TryParse(id_cliente, out id))
                return (BuscaPorCodigo(id, operacao));
            else
                return null;
        }

        public static Cliente BuscaPorCodigo(int id_cliente, string operacao) {
            // The id is appended so the audit summary names the record read, e.g. an operacao of
            // "Consulta" becomes "Consulta: id_cliente = 57".
            operacao = operacao + ": id_cliente = " + id_cliente;
            using (var context = new Entities(JetLojaSQL.StringConnection())) {
                // Inactive customers are filtered out, so an existing but inactive id returns null
                // just like an unknown one.
                Cliente cliente = context.Cliente.Where(i => (i.Id_Cliente.Equals(id_cliente)
                                                                && i.inativa == false
                                                                )).FirstOrDefault();
                if (cliente == null) {
                    return (null);
                } else {
                    // Phones are loaded with a separate query and assigned before the context is
                    // disposed, so callers can still read them after the using block ends.
                    cliente.Fone_Cliente = context.Fone_Cliente.Where(fc => fc.Id_Cliente == cliente.Id_Cliente).ToList();
                    Dictionary<int, string> loglgpd = new Dictionary<int, string>();
                    loglgpd.Add(cliente.Id_Cliente, "");
                    // Logging runs on its own thread so the lookup returns without waiting for the
                    // audit inserts; the dictionary value is empty, so the ClienteLOG row is
                    // written without Detalhes.
                    Thread thread = new Thread(() => LGPD_Log(loglgpd, operacao));
                    thread.Start();
                }
                return (cliente);
            }

        }
        /// <summary>
        /// Searches by document number, or by customer code when the cleaned input is short and
        /// numeric; both branches return a list, empty when nothing matches.
        /// </summary>
        public static List<Cliente> BuscaPorCpfCnpj(string CpfCnpj, string operacao) {
            CpfCnpj = Util.ChrTran(CpfCnpj, "/\\.,- ", "");
            int cpour;
            // Inputs of at most six characters that parse as int are treated as a customer code:
            // "4521" becomes BuscaPorCodigo(4521) and yields zero or one element, while an
            // 11-digit CPF such as "12345678909" is longer and goes to the prefix search below.
            if ((CpfCnpj.Length <= 6) && int.TryParse(CpfCnpj, out cpour)) {
                // An empty operacao stays empty, so LGPD_Log later skips logging for this search.
                if (!string.IsNullOrWhiteSpace(operacao))
                    operacao = operacao + ": id_cliente = " + cpour.ToString();
                List<Cliente> retlst = new List<Cliente>();
                Cliente cli = BuscaPorCodigo(cpour, operacao);
                if (cli != null)
                    retlst.Add(cli);
                return (retlst);
            } else {
                if (!string.IsNullOrWhiteSpace(operacao))
                    operacao = operacao + ": CPF = " + CpfCnpj;
                using (var context = new Entities(JetLojaSQL.StringConnection())) {
                    // StartsWith makes this a prefix match, so a partial number returns every
                    // active customer whose stored Cpf_Cnpj begins with it; rows with a null
                    // Cpf_Cnpj are excluded explicitly.
                    List<Cliente> clientes = context.Cliente.Where(i => (i.Cpf_Cnpj != null && i.Cpf_Cnpj.StartsWith(CpfCnpj)
                                                                    && i.inativa == false
                                                                    )).ToList();


                    // One extra query per customer fills Fone_Cliente, so the cost grows with the
                    // number of matches.
                    foreach (Cliente cli in clientes) {
                        cli.Fone_Cliente = context.Fone_Cliente.Where(fc => fc.Id_Cliente == cli.Id_Cliente).ToList();
                    }
                    // The ids become dictionary keys with empty details, one per returned
                    // customer, and are logged on a background thread.
                    Thread thread = new Thread(() => LGPD_Log(clientes.Select(c => c.Id_Cliente).ToDictionary(c => c, c => ""), operacao));
                    thread.Start();
                    return (clientes);
                }
            }
        }

        public static List<Cliente> BuscaPorNome(string nome, string operacao) {
            // The trimmed search text goes into the audit summary, while the match itself uses the
            // untrimmed, upper-cased text.
            operacao = operacao + ": Nome = " + nome.Trim();
            nome = nome.ToUpper();
            using (var context = new Entities(JetLojaSQL.StringConnection())) {
                // Both sides are upper-cased so the substring match ignores letter case, e.g.
                // "silva" finds a Nome_Razao containing "SILVA".
                List<Cliente> clientes = context.Cliente.Where(i => i.Nome_Razao.ToUpper().Contains(nome)
                                                                && i.inativa == false
                                                                ).ToList();

                foreach (Cliente cli in clientes) {
                    cli.Fone_Cliente = context.Fone_Cliente.Where(fc => fc.Id_Cliente == cli.Id_Cliente).ToList();
                }
                Thread thread = new Thread(() => LGPD_Log(clientes.Select(c => c.Id_Cliente).ToDictionary(c => c, c => ""), operacao));
                thread.Start();

                return (clientes);
            }
        }

        public static List<Cliente> BuscaPorApelidoFantasia(string nome, string operacao) {
            // Same flow as BuscaPorNome, but matches Apelido_Fantasia and labels the audit text
            // "Apelido".
            operacao = operacao + ": Apelido = " + nome.Trim();
            nome = nome.ToUpper();
            using (var context = new Entities(JetLojaSQL.StringConnection())) {
                List<Cliente> clientes = context.Cliente.Where(i => i.Apelido_Fantasia.ToUpper().Contains(nome)
                                                                && i.inativa == false
                                                                ).ToList();

                foreach (Cliente cli in clientes) {
                    cli.Fone_Cliente = context.Fone_Cliente.Where(fc => fc.Id_Cliente == cli.Id_Cliente).ToList();
                }
                Thread thread = new Thread(() => LGPD_Log(clientes.Select(c => c.Id_Cliente).ToDictionary(c => c, c => ""), operacao));
                thread.Start();
                return (clientes);
            }
        }

        /// <summary>
        /// Returns every customer whose seq_alteracao is greater than lastSinc, including inactive
        /// ones, since this query has no inativa filter; passing the highest seq_alteracao already
        /// seen fetches only later changes.
        /// </summary>
        public static List<Cliente> BuscaPorSeqAlteracao(long lastSinc, string operacao) {
            using (var context = new Entities(JetLojaSQL.StringConnection())) {
                List<Cliente> clientes = context.Cliente.Where(c => (c.seq_alteracao > lastSinc)).ToList();
                foreach (Cliente cli in clientes) {
                    cli.Fone_Cliente = context.Fone_Cliente.Where(fc => fc.Id_Cliente == cli.Id_Cliente).ToList();
                }
                // operacao is passed through unchanged, so an empty value means LGPD_Log records
                // nothing for this sync.
                Thread thread = new Thread(() => LGPD_Log(clientes.Select(c => c.Id_Cliente).ToDictionary(c => c, c => ""), operacao));
                thread.Start();
                return (clientes);
            }
        }

        /// <summary>
        /// Returns true both when no customer has that CPF and after a successful anonymization;
        /// false means the customer has a non-zero debt total and nothing was changed.
        /// </summary>
        public static bool Anonimizar(string cpf, string operacao) {
            using (var context = new Entities(JetLojaSQL.StringConnection())) {
                // The lookup compares Cpf_Cnpj exactly and ignores inativa, so inactive customers
                // can be anonymized too; the cpf must match the stored text character for
                // character.
                Cliente clientes = context.Cliente.Where(c => c.Cpf_Cnpj == cpf).FirstOrDefault();
                if (clientes != null) {
                    clientes.Fone_Cliente = context.Fone_Cliente.Where(fc => fc.Id_Cliente == clientes.Id_Cliente).ToList();
                }
                if (clientes == null)
                    return (true);

                // Any non-zero DividaAtiva sum stops the method before any field is touched.
                if (DividaAtiva(clientes.Id_Cliente) != 0)
                    return (false);
                // The new name keeps only the code padded to six digits and the current date as
                // dd/MM/yyyy, e.g. id 42 gives "Cliente: 000042 anonimizado em " followed by the
                // date and " MinhaLGPD".
                clientes.Nome_Razao = "Cliente: " + clientes.Id_Cliente.ToString("000000") + " anonimizado em " + DateTime.Now.ToString("dd/MM/yyyy",System.Globalization.CultureInfo.InvariantCulture) + " MinhaLGPD";
                clientes.Apelido_Fantasia = "Anônimo";
                // Identifying fields are blanked; Endereco, Bairro, Cidade, Estado and Cep are
                // left as they are.
                clientes.Num_Endereco = "";
                clientes.Comp_Endereco = "";
                clientes.Cpf_Cnpj = "";
                clientes.Rg_Inscricao = "";
                clientes.Insc_Municipal = "";
                clientes.Suframa = "";
                clientes.Filtro = "";
                clientes.Historico = "";
                clientes.Home_Page = "";
                clientes.Email = "";

                clientes.Operator = Login.Operador;
                clientes.DtModify = DateTime.Now;
                // ToList copies the collection first, so removing phones from the context does not
                // alter the sequence being enumerated.
                foreach (Fone_Cliente fone in clientes.Fone_Cliente.ToList()) {
                    context.Fone_Cliente.Remove(fone);
                }
                // Field changes and phone deletions are saved together in one SaveChanges call,
                // before the log is written.
                context.SaveChanges();

                Dictionary<int, string> loglgpd = new Dictionary<int, string>();
                loglgpd.Add(clientes.Id_Cliente, "");
                Thread thread = new Thread(() => LGPD_Log(loglgpd, operacao));
                thread.Start();
                return (true);
            }
        }

        public static void LGPD_Log(Dictionary<int, string> id_clientes, string operacao) {
            // An empty operacao or an empty id set means nothing is logged, which is how callers
            // opt out.
            if (string.IsNullOrWhiteSpace(operacao))
                return;
            if (id_clientes.Count == 0)
                return;
            bool bLogCliente = false;
            using (var context = new Entities(JetLojaSQL.StringConnection())) {
                List<SqlParameter> parametros = new List<SqlParameter>();
                string sqlLog = "DECLARE @idLGPDlog bigint;\n";
                sqlLog += "INSERT INTO LGPD_Log (DataOcorrido, Resumo, Operador) VALUES (GETDATE(), @resumo, @operador);\n";
                parametros.Add(new SqlParameter("@resumo", operacao));
                // Login.Operador is read on whatever thread runs this, which for the searches is
                // the background thread; null is stored as "".
                parametros.Add(new SqlParameter("@operador", Login.Operador ?? ""));
                // SCOPE_IDENTITY returns the id of the header row inserted earlier in the same
                // batch, so every ClienteLOG row links to it.
                sqlLog += "SELECT @idLGPDlog = SCOPE_IDENTITY();\n";
                foreach (KeyValuePair<int, string> kvpCliente in id_clientes) {
                    // One query per customer; FirstOrDefault turns an empty result into 0, which
                    // counts as not logged.
                    int level = context.Database.SqlQuery<int>("SELECT dbo.fn_LGPD_Level(@p0)", kvpCliente.Key).FirstOrDefault();
                    if (level > 0) {
                        bLogCliente = true;
                        // Ids are ints formatted directly into the SQL text; an empty Value
                        // produces a row without Detalhes.
                        if (string.IsNullOrWhiteSpace(kvpCliente.Value))
                            sqlLog += string.Format("INSERT INTO ClienteLOG (id_Cliente, id_LGPD_Log) VALUES ({0}, @idLGPDlog);\n", kvpCliente.Key);
                        else {
                            // Parameter names come from the current count, so they stay unique:
                            // with @resumo and @operador already present, the first detail is
                            // @detalhes2 and the next @detalhes3.
                            string nomeParam = "@detalhes" + parametros.Count;
                            sqlLog += string.Format("INSERT INTO ClienteLOG (id_Cliente, id_LGPD_Log, Detalhes) VALUES ({0}, @idLGPDlog, {1});\n", kvpCliente.Key, nomeParam);
                            parametros.Add(new SqlParameter(nomeParam, kvpCliente.Value));
                        }
                    }
                }
                // If no customer has a positive level, the header row is not written either.
                if (bLogCliente) {
                    try {
                        // The batch runs as a single command; an exception is caught and
                        // discarded, so a logging failure never reaches the search or update that
                        // called this.
                        context.Database.ExecuteSqlCommand(sqlLog, parametros.ToArray());
                    } catch (Exception) {
                    }
                }
            }
        }

        /// <summary>
        /// Returns fn_LGPD_Level for one customer using its own context, or 0 when the query
        /// returns no row.
        /// </summary>
        public static int LGPD_Level(int id_clientes) {
            using (var context = new Entities(JetLojaSQL.StringConnection())) {
                return (context.Database.SqlQuery<int>("SELECT dbo.fn_LGPD_Level(@p0)", id_clientes).FirstOrDefault());
            }
        }

        /// <summary>
        /// Flattened search result filled by BuscaPorComplemento and BuscarPorTelefone; each fills
        /// only one of Complemento or Telefone, and cliente holds the full entity loaded in the
        /// same context.
        /// </summary>
        public class pocoClienteComplemento {
            public int Id_Cliente { get; set; }
            public string Nome_Razao { get; set; }
            public string Complemento { get; set; }
            public string Telefone { get; set; }
            public Cliente cliente { get; set; }
        }
        /// <summary>
        /// Returns one entry per matching Comp_Cliente row, so a customer with several matching
        /// complements appears several times; complements of inactive or missing customers are
        /// skipped.
        /// </summary>
        public static List<pocoClienteComplemento> BuscaPorComplemento(string complement) {
            using (var context = new Entities(JetLojaSQL.StringConnection())) {
                // Contains is a plain substring match, without the upper-casing used in
                // BuscaPorNome.
                List<Comp_Cliente> complementos = context.Comp_Cliente.Where(i => (i.Complemento.Contains(complement))).ToList();
                List<pocoClienteComplemento> ret = new List<pocoClienteComplemento>();
                foreach (Comp_Cliente complemento in complementos) {
                    // One query per complement row loads its customer.
                    Cliente clientes = context.Cliente.Where(c => c.Id_Cliente == complemento.Id_Cliente).FirstOrDefault();
                    if (clientes == null || clientes.inativa)
                        continue;
                    pocoClienteComplemento cc = new pocoClienteComplemento();
                    cc.Id_Cliente = complemento.Id_Cliente;
                    cc.Nome_Razao = clientes.Nome_Razao;
                    cc.Complemento = complemento.Complemento;
                    cc.cliente = clientes;
                    ret.Add(cc);
                }
                return (ret);
            }
        }




        /// <summary>
        /// Same shape as BuscaPorComplemento but matches active phone rows; Telefone holds the
        /// stored number as written, and a customer with two matching phones yields two entries.
        /// </summary>
        public static List<pocoClienteComplemento> BuscarPorTelefone(string telefone) {
            using (var context = new Entities(JetLojaSQL.StringConnection())) {
                // The text is matched as a substring of the stored number, so a formatted input
                // only matches numbers stored with the same formatting.
                List<Fone_Cliente> telefones = context.Fone_Cliente.Where(i => (i.Fone_Cliente1.Contains(telefone) && i.inativa == false)).ToList();
                List<pocoClienteComplemento> ret = new List<pocoClienteComplemento>();
                foreach (Fone_Cliente fone in telefones) {
                    Cliente clientes = context.Cliente.Where(c => c.Id_Cliente == fone.Id_Cliente).FirstOrDefault();
                    if (clientes == null || clientes.inativa)
                        continue;
                    pocoClienteComplemento cc = new pocoClienteComplemento();
                    cc.Id_Cliente = fone.Id_Cliente;
                    cc.Nome_Razao = clientes.Nome_Razao;
                    cc.Telefone = fone.Fone_Cliente1;
                    cc.cliente = clientes;
                    ret.Add(cc);
                }
                return (ret);
            }
        }

        /// <summary>
        /// Fills a caller-owned command with a parameterized INSERT for Cliente and, when phones
        /// are present, a second INSERT for the first phone; nothing is executed here, and the
        /// caller must set the connection and transaction.
        /// </summary>
        private static void PreencherCommandInsert(SqlCommand insertCommand, Cliente dadosCliente) {
            insertCommand.CommandType = System.Data.CommandType.Text;
            // After the insert, @@identity is copied into the output parameter @NovoIdCliente so
            // the caller can read the new id.
            insertCommand.CommandText = "INSERT INTO Cliente " +
                                        "(Fisica_Juridica, Nome_Razao, Apelido_Fantasia, Cpf_Cnpj, Rg_Inscricao, Email, " +
                                         "Cep, Endereco, Num_Endereco, Comp_Endereco, Bairro, Cidade, Estado, CodMunicIBGE, " +
                                         "Dt_Cadastro, DtModify, Operator, TipoIE) " +
                                         " VALUES " +
                                        "(@PfPj, @Nome, @Apelido_Fantasia, @CpfCnpj, @RgInscricao, @Email, " +
                                         "@Cep, @Endereco, @Num_Endereco, @Comp_Endereco, @Bairro, @Cidade, @Estado, @CodMunicIBGE, " +
                                         "@Dt_Cadastro, @DtModify, @Operator, @TipoIE); " +
                                         " SET @NovoIdCliente = @@identity;";

            // Output parameters must be added before execution; their values can be read only
            // after ExecuteNonQuery.
            SqlParameter idCliente = new SqlParameter();
            idCliente.ParameterName = "@NovoIdCliente";
            idCliente.SqlDbType = System.Data.SqlDbType.Int;
            idCliente.Direction = System.Data.ParameterDirection.Output;

            insertCommand.Parameters.Add(idCliente);

            insertCommand.Parameters.AddWithValue("@PfPj", dadosCliente.Fisica_Juridica);
            // PadRight then Substring cut each value to the column width: a 70-character name
            // keeps its first 60, and a short one is padded and then trimmed back, so "Ana" stays
            // "Ana".
            insertCommand.Parameters.AddWithValue("@Nome", dadosCliente.Nome_Razao.PadRight(60, ' ').Substring(0,60).Trim());
            insertCommand.Parameters.AddWithValue("@Apelido_Fantasia", (dadosCliente.Apelido_Fantasia ?? "").PadRight(60, ' ').Substring(0, 60).Trim());
            // Separators are passed to ChrTran with an empty replacement; unlike the text fields,
            // no length cut is applied.
            insertCommand.Parameters.AddWithValue("@CpfCnpj", Util.ChrTran(dadosCliente.Cpf_Cnpj??"", "/-,.", ""));
            insertCommand.Parameters.AddWithValue("@RgInscricao", (dadosCliente.Rg_Inscricao ?? "").PadRight(20, ' ').Substring(0, 20).Trim());
            insertCommand.Parameters.AddWithValue("@Email", (dadosCliente.Email ?? "").Trim());
            insertCommand.Parameters.AddWithValue("@Cep", Util.ChrTran(dadosCliente.Cep ?? "", "/-.", ""));
            insertCommand.Parameters.AddWithValue("@Endereco", (dadosCliente.Endereco ?? "").PadRight(40, ' ').Substring(0, 40).Trim());
            insertCommand.Parameters.AddWithValue("@Num_Endereco", (dadosCliente.Num_Endereco ?? "").PadRight(7, ' ').Substring(0, 7).Trim());
            insertCommand.Parameters.AddWithValue("@Comp_Endereco", (dadosCliente.Comp_Endereco ?? "").PadRight(7, ' ').Substring(0, 7).Trim());
            insertCommand.Parameters.AddWithValue("@Bairro", (dadosCliente.Bairro ?? "").PadRight(20, ' ').Substring(0, 20).Trim());
            insertCommand.Parameters.AddWithValue("@Cidade", (dadosCliente.Cidade ?? "").PadRight(25, ' ').Substring(0, 25).Trim());
            insertCommand.Parameters.AddWithValue("@Estado", (dadosCliente.Estado ?? "").PadRight(2, ' ').Substring(0, 2).Trim());
            insertCommand.Parameters.AddWithValue("@CodMunicIBGE", (dadosCliente.CodMunicIBGE ?? "").PadRight(7, ' ').Substring(0, 7).Trim());


            // Only the first phone in the collection is inserted; it uses @NovoIdCliente, which
            // the earlier statement in the same batch has already set.
            if (dadosCliente.Fone_Cliente != null && dadosCliente.Fone_Cliente.Count > 0) {
                insertCommand.CommandText = insertCommand.CommandText + " INSERT INTO Fone_Cliente " +
                                                                        "(Id_Cliente, Tipo_Telefone, Fone_Cliente) " +
                                                                        "VALUES " +
                                                                        "(@NovoIdCliente, @TipoTelefone, @Telefone) " +
                                                                        "SET @NovoIdFone = @@identity";
                // ToList gives an indexable copy of the collection so element 0 can be read.
                insertCommand.Parameters.AddWithValue("@TipoTelefone", dadosCliente.Fone_Cliente.ToList()[0].Tipo_Telefone);
                insertCommand.Parameters.AddWithValue("@Telefone", dadosCliente.Fone_Cliente.ToList()[0].Fone_Cliente1.PadRight(20, ' ').Substring(0, 20).Trim());

                // @NovoIdFone returns the identity of the phone row; it exists only when a phone
                // was added, and CadastrarClienteVenda reads it under the same condition.
                SqlParameter idtel = new SqlParameter();
                idtel.ParameterName = "@NovoIdFone";
                idtel.SqlDbType = System.Data.SqlDbType.Int;
                idtel.Size = 4;
                idtel.Direction = System.Data.ParameterDirection.Output;
                insertCommand.Parameters.Add(idtel);
            }

            // Dt_Cadastro gets today's date without the time, while DtModify keeps the full
            // timestamp.
            insertCommand.Parameters.AddWithValue("@Dt_Cadastro", DateTime.Now.Date);
            insertCommand.Parameters.AddWithValue("@DtModify", DateTime.Now);
            insertCommand.Parameters.AddWithValue("@Operator", Login.Operador ?? "");
            insertCommand.Parameters.AddWithValue("@TipoIE",dadosCliente.TipoIE);
        }

        /// <summary>
        /// Loads the stored row, copies each differing property from dadosCliente onto it, saves,
        /// and logs details that list every property of the entity after the changes; returns false
        /// when the id does not exist.
        /// </summary>
        private static bool PreencherCommandUpdate(Cliente dadosCliente, string operacao) {
            using (var context = new Entities(JetLojaSQL.StringConnection())) {
                Cliente currentCliente = context.Cliente.Where(c => c.Id_Cliente == dadosCliente.Id_Cliente).FirstOrDefault();
                if (currentCliente == null)
                    return (false);
                // Only values that differ are assigned; Cep and Cpf_Cnpj also pass through
                // ChrTran, but only when they differ from the stored value.
                if (currentCliente.Apelido_Fantasia != dadosCliente.Apelido_Fantasia)
                    currentCliente.Apelido_Fantasia = dadosCliente.Apelido_Fantasia;
                if (currentCliente.Bairro != dadosCliente.Bairro)
                    currentCliente.Bairro = dadosCliente.Bairro;
                // If the incoming Cep equals the stored one, the ChrTran cleanup is skipped and
                // the stored value is kept.
                if (currentCliente.Cep != dadosCliente.Cep)
                    currentCliente.Cep = Util.ChrTran(dadosCliente.Cep, " -", "");
                if (currentCliente.Cidade != dadosCliente.Cidade)
                    currentCliente.Cidade = dadosCliente.Cidade;
                if (currentCliente.CodMunicIBGE != dadosCliente.CodMunicIBGE)
                    currentCliente.CodMunicIBGE = dadosCliente.CodMunicIBGE;
                if (currentCliente.Comp_Endereco != dadosCliente.Comp_Endereco)
                    currentCliente.Comp_Endereco = dadosCliente.Comp_Endereco;
                if (currentCliente.Cpf_Cnpj != dadosCliente.Cpf_Cnpj)
                    currentCliente.Cpf_Cnpj = Util.ChrTran(dadosCliente.Cpf_Cnpj, " .,-/\\", "");
                if (currentCliente.DtModify != dadosCliente.DtModify)
                    currentCliente.DtModify = dadosCliente.DtModify;
                if (currentCliente.Dt_Cadastro != dadosCliente.Dt_Cadastro)
                    currentCliente.Dt_Cadastro = dadosCliente.Dt_Cadastro;
                if (currentCliente.Dt_Nasc_Fund != dadosCliente.Dt_Nasc_Fund)
                    currentCliente.Dt_Nasc_Fund = dadosCliente.Dt_Nasc_Fund;
                if (currentCliente.Dt_Vencimento != dadosCliente.Dt_Vencimento)
                    currentCliente.Dt_Vencimento = dadosCliente.Dt_Vencimento;
                if (currentCliente.Email != dadosCliente.Email)
                    currentCliente.Email = dadosCliente.Email;
                if (currentCliente.Empresa_Contato != dadosCliente.Empresa_Contato)
                    currentCliente.Empresa_Contato = dadosCliente.Empresa_Contato;
                if (currentCliente.Endereco != dadosCliente.Endereco)
                    currentCliente.Endereco = dadosCliente.Endereco;
                if (currentCliente.Estado != dadosCliente.Estado)
                    currentCliente.Estado = dadosCliente.Estado;
                if (currentCliente.Filtro != dadosCliente.Filtro)
                    currentCliente.Filtro = dadosCliente.Filtro;
                if (currentCliente.Fisica_Juridica != dadosCliente.Fisica_Juridica)
                    currentCliente.Fisica_Juridica = dadosCliente.Fisica_Juridica;
                if (currentCliente.Historico != dadosCliente.Historico)
                    currentCliente.Historico = dadosCliente.Historico;
                if (currentCliente.Home_Page != dadosCliente.Home_Page)
                    currentCliente.Home_Page = dadosCliente.Home_Page;
                if (currentCliente.Id_TipoCliente != dadosCliente.Id_TipoCliente)
                    currentCliente.Id_TipoCliente = dadosCliente.Id_TipoCliente;
                // Copying inativa means this update can also activate or deactivate the customer.
                if (currentCliente.inativa != dadosCliente.inativa)
                    currentCliente.inativa = dadosCliente.inativa;
                if (currentCliente.Insc_Municipal != dadosCliente.Insc_Municipal)
                    currentCliente.Insc_Municipal = dadosCliente.Insc_Municipal;
                if (currentCliente.Limite_Credito != dadosCliente.Limite_Credito)
                    currentCliente.Limite_Credito = dadosCliente.Limite_Credito;
                if (currentCliente.Nome_Razao != dadosCliente.Nome_Razao)
                    currentCliente.Nome_Razao = dadosCliente.Nome_Razao;
                if (currentCliente.Num_Endereco != dadosCliente.Num_Endereco)
                    currentCliente.Num_Endereco = dadosCliente.Num_Endereco;
                if (currentCliente.Obs != dadosCliente.Obs)
                    currentCliente.Obs = dadosCliente.Obs;
                if (currentCliente.Operator != dadosCliente.Operator)
                    currentCliente.Operator = dadosCliente.Operator;
                if (currentCliente.Profissao_Ramo != dadosCliente.Profissao_Ramo)
                    currentCliente.Profissao_Ramo = dadosCliente.Profissao_Ramo;
                if (currentCliente.Restricao != dadosCliente.Restricao)
                    currentCliente.Restricao = dadosCliente.Restricao;
                if (currentCliente.Rg_Inscricao != dadosCliente.Rg_Inscricao)
                    currentCliente.Rg_Inscricao = dadosCliente.Rg_Inscricao;
                if (currentCliente.Suframa != dadosCliente.Suframa)
                    currentCliente.Suframa = dadosCliente.Suframa;
                if (currentCliente.TipoIE != dadosCliente.TipoIE)
                    currentCliente.TipoIE = dadosCliente.TipoIE;
                // Current values are captured before SaveChanges into a name-to-value dictionary
                // used for the audit text.
                var entityEntryCliente = context.Entry<Cliente>(currentCliente);
                var dictCliente = entityEntryCliente.CurrentValues.PropertyNames.ToDictionary(pn => pn, pn => entityEntryCliente.CurrentValues[pn]);
                context.SaveChanges();
                Dictionary<int, string> loglgpd = new Dictionary<int, string>();
                StringBuilder sbUpdate = new StringBuilder();
                // Each property becomes one "Name = value" line, with null written as "null", e.g.
                // "Email = null"; the lines become the Detalhes of the ClienteLOG row.
                foreach (var kvp in dictCliente) {
                    if (kvp.Value != null)
                        sbUpdate.AppendLine(string.Format("{0} = {1}", kvp.Key, kvp.Value.ToString().Trim()));
                    else
                        sbUpdate.AppendLine(string.Format("{0} = {1}", kvp.Key, "null"));

                }
                loglgpd.Add(dadosCliente.Id_Cliente, sbUpdate.ToString());
                // Unlike the searches, this log call runs synchronously on the caller's thread,
                // and the appended suffix means operacao is never empty here.
                LGPD_Log(loglgpd, operacao+"-Atualização do cadastro");
                return (true);
            }
        }
        /// <summary>
        /// Values are stored as int in Tipo_Telefone: Prioritario is 0 and Outro is 5.
        /// </summary>
        public enum TipoFone { Prioritario, Residencial, Celular, Comercial, Fax, Outro };
        /// <summary>
        /// The explicit values 1, 2 and 9 are not contiguous, so other numbers cast to this enum
        /// match no named member.
        /// </summary>
        public enum TipoIE { Contribuinte = 1, Isento = 2, NaoContribuinte = 9 };
        /// <summary>
        /// One entry of a customer's financial history, holding its amount, outstanding balance and
        /// source record.
        /// </summary>
        public class pocoClienteFinanceiro {
            public DateTime Data { get; set; }
            public string Fonte { get; set; }
            public int ID { get; set; }
            /// <summary>
            /// Combines Fonte and ID into a key: Fonte "VD" with ID 15 gives "VD_15", while ID 0
            /// gives just "VD".
            /// </summary>
            public string Id_Venda {
                get {
                    if (ID == 0)
                        return (Fonte);
                    else
                        return (Fonte + "_" + ID.ToString());
                }
            }
            public decimal Valor { get; set; }
            public decimal SaldoDevedor { get; set; }
        }

        /// <summary>
        /// Saves a customer from a sale: a non-zero Id_Cliente updates the existing row through
        /// PreencherCommandUpdate, zero inserts a new one in a transaction, and a non-blank
        /// telefone is then stored as the prioritised phone.
        /// </summary>
        public static void CadastrarClienteVenda(Cliente c, string telefone, string operacao) {
            Dictionary<int, string> loglgpd = new Dictionary<int, string>();
            if (c.Id_Cliente != 0) {
                // The update runs inside daoUtil.TrataErroSQL.
                daoUtil.TrataErroSQL(() => { return (PreencherCommandUpdate(c, operacao)); });
            } else {
                // The raw SqlConnection needs a plain provider connection string, so the text from
                // the first "connection string" onward is kept, and quotes and the "connection
                // string=" label are removed.
                string cs = JetLojaSQL.StringConnection();
                int ini = cs.IndexOf("connection string");
                int len = cs.Length - ini;
                cs = cs.Substring(ini, len).Replace("\"", "").Replace("connection string=", "");
                using (SqlConnection conn = new SqlConnection()) {
                    conn.ConnectionString = cs;
                    conn.Open();

                    // The customer and the first phone are inserted in one transaction: any
                    // exception rolls both back and is rethrown to the caller.
                    using (SqlTransaction transaction = conn.BeginTransaction()) {
                        try {
                            using (SqlCommand insertCommand = new SqlCommand()) {
                                insertCommand.Connection = conn;
                                insertCommand.Transaction = transaction;
                                PreencherCommandInsert(insertCommand, c);
                                // The new id is read back only when at least one row was affected,
                                // and is copied onto c so the caller and the phone step below use
                                // it.
                                if (insertCommand.ExecuteNonQuery() > 0) {
                                    c.Id_Cliente = Convert.ToInt32(insertCommand.Parameters["@NovoIdCliente"].Value);
                                    if (c.Fone_Cliente != null && c.Fone_Cliente.Count > 0) {
                                        // The first phone entity gets the new customer id and the
                                        // phone identity returned by the batch, matching the
                                        // single phone inserted by PreencherCommandInsert.
                                        c.Fone_Cliente.ToList()[0].Id_Cliente = c.Id_Cliente;
                                        c.Fone_Cliente.ToList()[0].Id_Fone_Cliente = Convert.ToInt32(insertCommand.Parameters["@NovoIdFone"].Value);
                                    }
                                }
                            }
                            transaction.Commit();
                        } catch {
                            transaction.Rollback();
                            throw;
                        }
                    }
                }
                // Logged after the commit, synchronously, with "-Novo Cadastro" appended to
                // operacao.
                loglgpd.Add(c.Id_Cliente, "");
                LGPD_Log(loglgpd, operacao+"-Novo Cadastro");
            }
            // Aqui cadastra o telefone após inserir o novo cliente
            if (!string.IsNullOrWhiteSpace(telefone) && c.Id_Cliente != 0) {
                // CadastrarTelefones matches by the last seven digits, so a stored phone with the
                // same ending is updated instead of duplicated.
                CadastrarTelefones(c.Id_Cliente, telefone, TipoFone.Prioritario);
            }
        }

        /// <summary>
        /// Stores telefone for a customer with the given type, updating an existing phone whose
        /// cleaned digits end with the same last seven characters, or adding a new row otherwise.
        /// </summary>
        public static void CadastrarTelefones(int id_Cliente, string telefone, TipoFone tipoFone) {
            if (!string.IsNullOrWhiteSpace(telefone) && id_Cliente != 0) {
                string tel = Util.ChrTran(telefone, "+-(): ", "");
                // A number made only of zeros, e.g. "0000", is empty once the zeros are removed
                // and is ignored.
                if (string.IsNullOrWhiteSpace(tel.Replace("0", "")))
                    // Não vale a pena, telefone inválido
                    return;
                // Only the last seven characters are compared: "11987654321" becomes "7654321", so
                // a stored number with a different area code but the same ending counts as the
                // same phone.
                if (tel.Length > 7) tel = tel.Substring(tel.Length - 7);
                using (var context = new Entities(JetLojaSQL.StringConnection())) {
                    List<Fone_Cliente> fones = context.Fone_Cliente.Where(fc => fc.Id_Cliente == id_Cliente).ToList();
                    // If several stored phones end the same way, only the first one returned is
                    // updated.
                    Fone_Cliente fc = fones.Where(lf => Util.ChrTran(lf.Fone_Cliente1, "+-(): ", "").EndsWith(tel)).FirstOrDefault();
                    // When a prioritised phone is set, every existing prioritised phone is first
                    // demoted to Outro; if the matched phone is among them, it is set back to
                    // Prioritario below.
                    if (tipoFone == TipoFone.Prioritario) {
                        List<Fone_Cliente> outros = fones.Where(lf => lf.Tipo_Telefone == (int)TipoFone.Prioritario).ToList();
                        // Outros, vão para tipo = Outro, deixando apenas um prioritario
                        foreach (Fone_Cliente ffc in outros)
                            ffc.Tipo_Telefone = (int)TipoFone.Outro;
                    }
                    if (fc == null) {
                        fc = new Fone_Cliente();
                        fc.Id_Cliente = id_Cliente;
                        // The text as received is stored, not the cleaned digits.
                        fc.Fone_Cliente1 = telefone;
                        fc.Tipo_Telefone = (int)tipoFone;
                        context.Fone_Cliente.Add(fc);
                    } else {
                        fc.Fone_Cliente1 = telefone;
                        fc.Tipo_Telefone = (int)tipoFone;
                    }
                    // Demotions and the new or updated phone are saved together in one SaveChanges
                    // call.
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Sums Valor over ListaDividaAtiva for the customer; an empty list gives 0, which
        /// Anonimizar treats as no debt.
        /// </summary>
        public static decimal DividaAtiva(int id_cliente) {
            return (ListaDividaAtiva(id_cliente).Sum(s => s.Valor));
        }
    }
}
