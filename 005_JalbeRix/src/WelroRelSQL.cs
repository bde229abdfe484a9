/*
 * Exposes one shared Parconex, built with "Retaguarda", through static members that each forward
 * to it. These cover the server and user names, reading settings from a directory, three kinds of
 * connection string, and a connection test with its error text. Because the field is static, every
 * caller in the process acts on that same instance, including callers going through JetLojaSQL.
 */
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Data.Common;
using NtClass.Code;


namespace JalbeRix
{
    // JetLojaSQL (used by 002, 003, 005, 006) is this same connection under its other name.
    public class JetLojaSQL : WelroRelSQL { }

    public class WelroRelSQL
    {

        /// <summary>
        /// Created once when the type is first used. Nothing in the class assigns it again, so the
        /// instance is never replaced, only acted on through the forwarding members.
        /// </summary>
        static Parconex parconex = new Parconex("Retaguarda");

        public static Parconex Parconex
        {
            get
            {
                return parconex;
            }
        }

        public static string Servidor
        {
            get
            {
                return parconex.Servidor;
            }
        }

        public static string Usuario
        {
            get
            {
                return parconex.Usuario;
            }
        }

        /// <summary>
        /// The default directory is the relative path ..\comum\, which is passed on unchanged.
        /// </summary>
        public static void LerParconex(string diretorio = "..\\comum\\")
        {
            parconex.LerParconex(diretorio);
        }

        public static string StringConnection()
        {
             
            return parconex.StringConnection();
        }

        public static string AdoStringConnection()
        {
            return parconex.AdoStringConnection();
        }

        public static string OdbcStringConnection()
        {
            return parconex.OdbcStringConnection();
        }

        public static bool TestarConexão()
        {
            return parconex.TestarConexão();
        }
        public static string TestarConexão_MensagemErro
        {
            get
            {
                return parconex.TestarConexão_MensagemErro;
            }
        }
    }
}
