/*
 * Looks up active employees (Inativa false) by numeric code or by a name substring.
 * CadastrarFuncionario inserts an employee through plain ADO.NET when the id is absent and then
 * reads the row back through the Entities lookup. Because of that read-back, the insert path and
 * the lookup path both need the two connection strings from WelroRelSQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using NtClass;
using System.Data.SqlClient;

namespace JalbeRix.DAL
{
    public class daoFuncionarios
    {

        public List<Funcionario> BuscaPorCodigo(string id_Funcionario)
        {
            // Text that does not parse as an int yields null rather than an empty list.
            if (!int.TryParse(id_Funcionario, out int res))
            {
                return null;
            }
            return (BuscaPorCodigo(res));
        }

        public List<Funcionario> BuscaPorCodigo(int id_Funcionario) // busca os dados do funcionario por meio do codigo;
        {
            using (var bd = new Entities(WelroRelSQL.StringConnection()))
            {
                // Yields a list, possibly empty, of active employees with this id.
                var funcionario = (from i in bd.Funcionario where i.Id_Funcionario.Equals(id_Funcionario) && i.Inativa == false select i);
                if (funcionario == null)
                    return (null);

                return (funcionario.ToList());
            }
        }

        public List<Funcionario> BuscaPorNome(string nome_Funcionario) // busca os dados do funcionario por meio do nome;                       
        {
            using (var bd = new Entities(WelroRelSQL.StringConnection()))
            {
                var funcionario = (from i in bd.Funcionario where i.Nome_Funcionario.Contains(nome_Funcionario) && i.Inativa == false select i);
                if (funcionario == null)
                    return (null);
                return (funcionario.ToList());
            }
        }

        public Funcionario CadastrarFuncionario(int id_Funcionario, string nome_Funcionario)
        {
            // Cria uma conexão com Banco de dados
            SqlConnection conn = null;
            SqlCommand command = null;
            SqlDataReader dr = null;
            string sqlstr;
            
            try
            {
                // Cria uma conexão com Banco de dados
                conn = new SqlConnection(WelroRelSQL.AdoStringConnection());
                conn.Open();

                // Parameterized existence check on the id alone.
                command = new SqlCommand("SELECT Id_Funcionario FROM Funcionario WHERE Id_Funcionario = @id", conn);
                command.Parameters.AddWithValue("@id", id_Funcionario);
                dr = command.ExecuteReader();
                // Inserts only when no row exists. An existing row keeps its current name even if
                // a different one is passed.
                if (dr.HasRows == false)
                {
                    // The reader must be released before another command runs on the same
                    // connection.
                    dr.Dispose();
                    // New rows get the fixed Operator value 'Imp ORC'. A null name is stored as an
                    // empty string.
                    sqlstr = "INSERT INTO Funcionario (Id_Funcionario, Nome_Funcionario, Operator) VALUES (@id, @nome, 'Imp ORC');";
                    command = new SqlCommand(sqlstr, conn);
                    command.Parameters.AddWithValue("@id", id_Funcionario);
                    command.Parameters.AddWithValue("@nome", nome_Funcionario ?? "");
                    command.ExecuteNonQuery();
                }
                dr.Dispose();

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (dr != null)
                    dr.Close();
                // The reader and connection are closed whether or not the insert ran or threw.
                if (conn != null && conn.State == ConnectionState.Open)
                    conn.Close();
            }
            // The read-back filters on Inativa false. If the id already belongs to an inactive
            // employee, nothing is inserted and the result is null.
            return BuscaPorCodigo(id_Funcionario).FirstOrDefault();
        }
    }
}
