/*
 * Holds the settings of one named connection and turns them into connection strings. LerParconex
 * must run first: it reads Parconex.ini from a folder and keeps the keys of the section whose name
 * matches the connection name. Until then every value is empty. The three builders produce
 * ADO.NET, Entity Framework and ODBC strings from the same values, using integrated security
 * whenever Usuario is empty. TestarConexão opens and closes an ADO.NET connection and keeps the
 * error message on failure.
 */
using System;
using System.Data.SqlClient;
using System.IO;

namespace NtClass.Code
{
    /// <summary>
    /// Parâmetros de conexão com o banco de dados. Lidos do arquivo Parconex.ini da pasta informada, na seção
    /// com o nome da conexão:
    /// [Retaguarda]
    /// Servidor=servidor\instancia (ou host,porta)
    /// BaseDados=nome do banco
    /// Usuario=usuário (vazio = segurança integrada)
    /// Senha=senha
    /// </summary>
    public class Parconex
    {
        public const string NomeArquivo = "Parconex.ini";

        private readonly string nomeConexao;
        /// <summary>
        /// The password has no getter; it is only written into the connection strings.
        /// </summary>
        private string senha = "";

        public Parconex(string nomeConexao)
        {
            this.nomeConexao = nomeConexao;
        }

        public string Servidor { get; private set; } = "";
        public string BaseDados { get; private set; } = "";
        public string Usuario { get; private set; } = "";
        public string TestarConexão_MensagemErro { get; private set; } = "";

        public void LerParconex(string diretorio)
        {
            string arquivo = Path.Combine(diretorio ?? "", NomeArquivo);
            // A missing file only records the message and leaves the values as they were.
            if (!File.Exists(arquivo))
            {
                TestarConexão_MensagemErro = "Arquivo de conexão não encontrado: " + arquivo;
                return;
            }
            bool secao = false;
            foreach (string linha in File.ReadAllLines(arquivo))
            {
                string l = linha.Trim();
                // A section header switches reading on or off. With nomeConexao "Retaguarda", "[
                // retaguarda ]" turns it on and any other header turns it off, so keys are taken
                // only up to the next section.
                if (l.StartsWith("[") && l.EndsWith("]"))
                {
                    secao = string.Equals(l.Substring(1, l.Length - 2).Trim(), nomeConexao, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                // Lines without '=' are skipped, and so are keys outside the matching section. The
                // value is everything after the first '=', so a password may itself contain '='.
                int igual = l.IndexOf('=');
                if (!secao || igual < 0)
                    continue;
                string valor = l.Substring(igual + 1).Trim();
                // Key names are compared in upper case, so "baseDados" also works. Unknown keys
                // are ignored, and a repeated key keeps its last value.
                switch (l.Substring(0, igual).Trim().ToUpper())
                {
                    case "SERVIDOR": Servidor = valor; break;
                    case "BASEDADOS": BaseDados = valor; break;
                    case "USUARIO": Usuario = valor; break;
                    case "SENHA": senha = valor; break;
                }
            }
        }

        public string AdoStringConnection()
        {
            SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder();
            sb.DataSource = Servidor;
            sb.InitialCatalog = BaseDados;
            if (string.IsNullOrEmpty(Usuario))
                sb.IntegratedSecurity = true;
            else
            {
                sb.UserID = Usuario;
                sb.Password = senha;
            }
            sb.Encrypt = false;
            return sb.ConnectionString;
        }

        /// <summary>String de conexão do Entity Framework (modelo Entities embutido no assembly do modelo).</summary>
        public string StringConnection()
        {
            // The ADO.NET string goes inside quotes after "provider connection string=", and the
            // metadata points to the Entities model resources.
            return "metadata=res://*/Entities.csdl|res://*/Entities.ssdl|res://*/Entities.msl;provider=System.Data.SqlClient;provider connection string=\""
                + AdoStringConnection() + "\"";
        }

        public string OdbcStringConnection()
        {
            // Example: Servidor "srv", BaseDados "db" and no user give "Driver={SQL
            // Server};Server=srv;Database=db;Trusted_Connection=Yes;".
            return "Driver={SQL Server};Server=" + Servidor + ";Database=" + BaseDados
                + (string.IsNullOrEmpty(Usuario) ? ";Trusted_Connection=Yes;" : ";Uid=" + Usuario + ";Pwd=" + senha + ";");
        }

        public bool TestarConexão()
        {
            try
            {
                using (SqlConnection conexao = new SqlConnection(AdoStringConnection()))
                {
                    conexao.Open();
                }
                // A success clears any message left by an earlier failure or by a missing file.
                TestarConexão_MensagemErro = "";
                return true;
            }
            catch (Exception ex)
            {
                TestarConexão_MensagemErro = ex.Message;
                return false;
            }
        }
    }
}
