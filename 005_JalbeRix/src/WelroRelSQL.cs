using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Data.Common;
using NtClass.Code;


namespace JalbeRix
{
    public static class WelroRelSQL
    {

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
