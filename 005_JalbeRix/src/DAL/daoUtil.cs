using ntClass.Forms;

using System;
using System.Data.SqlClient;
using System.Text;
using System.Data.Entity.Validation;
using System.Windows.Forms;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;

namespace JalbeRix.DAL
{

    public class daoUtil
    {

        /// <summary>
        /// Usado para tratar os erros dos comandos SQL que retornam booleano.
        /// Vai tentar novamente a execução em caso de erros de conexão
        /// </summary>
        /// <param name="SalvaSQL">Comando para repetir em casos de erro de conexão</param>
        /// <returns></returns>
        public static bool TrataErroSQL(Action SalvaSQL)
        {
            bool retorno = false;
            int tentativas = 0;

            do
            {
                retorno = false;
                try
                {
                    SalvaSQL();
                    return true;
                }
                catch (Exception ex)
                {

                    // TentarNovamente either says whether to retry or rethrows. This method
                    // therefore returns false only after a retryable failure that the user chose
                    // not to repeat.
                    retorno = TentarNovamente(ex, ref tentativas);
                }
                finally
                {
                    // Runs after every attempt, including the successful one.
                    WaitWindow.ClearAll();
                }
            } while (retorno);

            return false;
        }

        /// <summary>
        /// Usado para tratar os erros dos comandos SQL que retornam uma lista de objeto.
        /// Vai tentar novamente a execução em caso de erros de conexão
        /// </summary>
        /// <typeparam name="T">Tipo de objeto que vai receber o retorno do comando</typeparam>
        /// <param name="SalvaSQL">Comando para repetir em casos de erro de conexão</param>
        /// <returns></returns>
        public static T TrataErroSQL<T>(Func<T> SalvaSQL)
        {
            bool retorno = false;
            int tentativas = 0;

            do
            {
                retorno = false;
                try
                {
                    return SalvaSQL();
                }
                catch (Exception ex)
                {
                    retorno = TentarNovamente(ex, ref tentativas);
                }
            } while (retorno);

            // Unlike the Action overload, the wait window is cleared only when giving up, not
            // after a successful call. default(T), which is null for reference types, means the
            // user declined.
            WaitWindow.ClearAll();
            return default(T);
        }

        /// <summary>
        /// Verifica se o serviço SQL Server está rodando e caso negativo tenta iniciar o mesmo, depois obtém o Aliquotas que não tem um relacionamento direto com o SAF. 
        /// </summary>
        /// <returns></returns>
        public static bool VerificarConexaoSqlServer()
        {
            try
            {
                var al = TrataErroSQL(daoAliquotas.ListaAliquotas);
                if (al != null) return true;
            }
            catch (Exception ex)
            {
                NtClass.Login.Log(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }

            try
            {
                var data = JetLojaSQL.Servidor.Split('\\');
                var machineName = data[0];
                // Servidor is split as "MACHINE\INSTANCE": "SRV\SQLEXPRESS" gives service
                // "MSSQL$SQLEXPRESS" on SRV. Without a backslash, data[1] throws and the empty
                // catch turns that into false.
                var serviceName = "MSSQL$" + data[1];
                var sc = new ServiceController(serviceName, machineName);

                // A service that is already running is left alone, so a failed query against a
                // running service ends in false. The fixed 5-second sleep is the only wait before
                // querying again.
                if (sc.Status != ServiceControllerStatus.Running){
                    sc.Start();
                    System.Threading.Thread.Sleep(5000);
                    var al = TrataErroSQL(daoAliquotas.ListaAliquotas);
                    return (al!=null);
                }
            }
            catch (Exception)
            {             
            }

            return false;
        }

        /// <summary>
        /// Verifica se o serviço SQL Server está rodando e caso negativo tenta iniciar o mesmo
        /// </summary>
        /// <returns></returns>
        public static void VerificarInstanciaSqlServer()
        {
            // The path is relative, so it resolves against the process's current directory.
            JetLojaSQL.LerParconex(@"..\comum\");
            var data = JetLojaSQL.Servidor.Split('\\');

            // GetServices() lists only the local machine's services, whatever machine Servidor
            // names.
            foreach (var item in ServiceController.GetServices())
            {
                // Keeps database-engine services: display names containing "SQL Server" but not
                // Agent, CEIP or "Active". ToUpper makes each check case-insensitive.
                if (item.DisplayName.ToUpper().Contains("SQL Server".ToUpper())
                    && !item.DisplayName.ToUpper().Contains("Active".ToUpper())
                    && !item.DisplayName.ToUpper().Contains("SQL Server Agent".ToUpper())
                    && !item.DisplayName.ToUpper().Contains("SQL Server CEIP".ToUpper())
                    )
                {
                    // When Servidor carries an instance name, only services whose display name
                    // contains it are considered.
                    if ((data.Length == 2) && !item.DisplayName.ToUpper().Contains(data[1].ToUpper()))
                    {
                        continue;
                    }

                    if (item.Status == ServiceControllerStatus.Paused || item.Status == ServiceControllerStatus.Stopped)
                    {
                        try
                        {
                            var sc = new ServiceController(item.DisplayName);
                            sc.Start();
                            sc.Refresh();

                            // Polls every 5 seconds until the service leaves StartPending. Start
                            // failures, such as missing permission, are swallowed by the empty
                            // catch.
                            while (sc.Status == ServiceControllerStatus.StartPending)
                            {
                                WaitWindow.NoWait("Inicializando " + sc.DisplayName, 5);
                                Thread.Sleep(5000);
                                sc.Refresh();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recebe uma exceção e dependendo do erro, retorna para tentar novamente. 
        /// </summary>
        /// <param name="ex">Exceção que aconteceu.</param>
        /// <param name="tentativas">Contador do número de tentativas</param>
        /// <returns></returns>
        static bool TentarNovamente(Exception ex, ref int tentativas)
        {
            bool TentaNovamente = false;

            // SqlExceptions are classified by error number. Entity exceptions count only when they
            // wrap a SqlException, and validation errors are logged and rethrown. Anything else is
            // unwrapped through InnerException until a match, or rethrown when nothing matches.
            if (ex is SqlException)
            {
                TentaNovamente = TentarNovamente((SqlException)ex);
            }
            else if (ex is System.Data.Entity.Core.EntitySqlException || ex is System.Data.Entity.Core.EntityException)
            {
                if (ex.InnerException is SqlException)
                    TentaNovamente = TentarNovamente((SqlException)ex.InnerException);
                else
                    throw ex;
            }
            else if (ex is DbEntityValidationException)
            {
                foreach (var dbFailedValidation in ((DbEntityValidationException)ex).EntityValidationErrors)
                {
                    foreach (var item in dbFailedValidation.ValidationErrors)
                    {
                        NtClass.Login.Log("DbEntityValidationException - PropertyName: " + item.PropertyName + "\nErrorMessage: " + item.ErrorMessage, "daoUtil.TrataErroSQL");
                    }
                }

                throw ex;
            }
            else
            {
                if (ex.InnerException != null)
                    return TentarNovamente(ex.InnerException, ref tentativas);

                throw ex;
            }

            if (TentaNovamente)
            {
                tentativas += 1;
                WaitWindow.NoWait("Falha de conexão com o SQL Server \nTentativa: " + tentativas.ToString(), 5);
                // Tries to start a stopped local SQL Server service before the next attempt.
                VerificarInstanciaSqlServer();

                // The first failure retries without asking. From the second failure on, the user
                // is asked every time, with no upper limit.
                if (tentativas >= 2)
                {
                    var Repetir = Message_Box.SN(
                            "Deseja tentar novamente ?" +
                            "\n\nExecutar esse programa como Administrador pode te ajudar a resolver esse problema",
                            "Falha na comunicação com o SQL Server", MessageBoxDefaultButton.Button1);

                    if (Repetir)
                    {
                        NtClass.Login.Log("Solicitou nova tentativa de conexão ao SQL Server. Tentativa: " + tentativas.ToString(), "daoUtil.TrataErroSQL");
                        return true;
                    }
                    else
                    {
                        NtClass.Login.Log("Desistiu de nova tentativa de conexão ao SQL Server. Tentativa: " + tentativas.ToString(), "daoUtil.TrataErroSQL");
                        TentaNovamente = false;
                    }
                }
            }
            else
                NtClass.Login.Log(ex.ToString(), "daoUtil.TrataErroSQL");

            return TentaNovamente;
        }

        /// <summary>
        /// Recebe uma exceção e dependendo do erro, retorna para tentar novamente. 
        /// </summary>
        /// <param name="ex">Exceção que aconteceu.</param>
        /// <returns></returns>
        static bool TentarNovamente(SqlException ex)
        {
            StringBuilder ErroDataBase = new StringBuilder();

            for (int i = 0; i < ex.Errors.Count; i++)
            {
                // These error numbers are treated as connection failures and retried; -2 is the
                // client-side timeout. A match returns at once, so entries examined before it are
                // never logged.
                if (ex.Errors[i].Number == -2) return true;

                if (ex.Errors[i].Number == 2) return true;

                if (ex.Errors[i].Number == 121) return true; //SQL Server - Time out semaphore

                if (ex.Errors[i].Number == 1232) return true;

                ErroDataBase.Append("SQL ERROR: Index #" + i + "\n" +
                    "Message: " + ex.Errors[i].Message + "\n" +
                    "Error Number: " + ex.Errors[i].Number + "\n" +
                    "LineNumber: " + ex.Errors[i].LineNumber + "\n" +
                    "Source: " + ex.Errors[i].Source + "\n" +
                    "Procedure: " + ex.Errors[i].Procedure + "\n");
            }

            // Every other error is logged together with the detail of each entry, then rethrown to
            // the caller.
            NtClass.Login.Log(ex.ToString(), "daoUtil.TrataErroSQL");
            NtClass.Login.Log(ErroDataBase.ToString(), "daoUtil.TrataErroSQL");
            throw ex;
        }
    }
}
